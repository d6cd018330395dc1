using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.Cifrado;
using wpf_SIC.App_Code.ClasesAplicacion;
using wpf_SIC.App_Code.EntidadesSync;
using wpf_SIC.App_Code.wsSIC;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace wpf_SIC.App_Code.wsSIC
{
    /// <summary>
    /// Client for the call that confirms which locally sent consultations the service received. It
    /// sends the clinic's clues and the pending consultations, then marks the confirmed ones as
    /// synced.
    /// </summary>
    class procesaMetodoConfirmarConsultasRecibidas : IProcesaPeticion
    {
        /// <summary>
        /// Returns true only when the service reports no error codes and the decrypted payload
        /// holds at least one consultation. In every other case it returns false, even when nothing
        /// threw.
        /// </summary>
        public bool ProcesaPeticion(Request request)
        {
            var boolrespuesta = false;
            //se crea la entidad 'entRequest' para cargar los datos que se quieren usar al ser serializado
            reqConsultasConfirmar entRequest = new reqConsultasConfirmar();
            //se llena la entidad 'entRequest' con los datos a consumir del web-service

            string dispositivo = new bsnAcceso().obtenerDispositivo();

            entRequest.clues = varGlobales.clue;
            // These are the consultations whose receipt is being asked about. The service answers
            // with the same list shape, reqConsultasConfirmar, each entry carrying its own accion.
            entRequest.AConConfirmar = new bsnSincronizar().obtenerConsultasConfirmadas();

            request.header.cveDispositivo = dispositivo;
            request.header.cveRefDisp = dispositivo;
            // The inner payload is serialized into body.datos before cifraRequest, so it is the
            // part that gets encrypted. The outer envelope is serialized afterwards, so it carries
            // the encrypted body.
            request.body.datos = JsonConvert.SerializeObject(entRequest);
            //se realiza el cifrado de la información.
            request.cifraRequest();
            //se convierte la entidad a un string con formato JSON
            string jsonBody = JsonConvert.SerializeObject(request);
            //se convierte el String a un arreglo de bytes para ser consumido en el web-service
            byte[] postData = Encoding.UTF8.GetBytes(jsonBody);
            //se crea el request con sus diferentes atributos
            HttpWebRequest wRequest = (HttpWebRequest)WebRequest.Create(VariablesGlobales.wsConfirmarConsultasRecibidas);
            wRequest.Method = "POST";
            wRequest.ContentType = "application/json";
            wRequest.Timeout = VariablesGlobales.timeout;
            //se escribe el request
            Stream pdata = wRequest.GetRequestStream();
            pdata.Write(postData, 0, postData.Length);
            pdata.Close();
            //se hace la consulta del getResponse
            WebResponse response = wRequest.GetResponse();
            //se convierte el response en un Stream para poder leerlo
            Stream resp = response.GetResponseStream();
            var Request = new StreamReader(resp);
            //se lee la información obtenida en el web-service
            var respuesta = Request.ReadToEnd();

            //se inicializa la clase respuesta
            Response wResponse = new Response();
            //se deserealiza el string respueta para cargar los datos en la clase 'wResponse'
            wResponse = JsonConvert.DeserializeObject<Response>(respuesta);
            // Decryption runs only when the header lists no error codes. The session key arrives
            // encrypted in cveSesion; it is decrypted with the local private key and then used as
            // the AES key for body.datos.
            if (wResponse.header.AerrorCode.Count == 0)
            {
                //se descifran los datos obtenidos.
                //se obtiene el Base 64 de la llave encriptada
                var keyBase64 = Convert.FromBase64String(wResponse.header.cveSesion);
                //se manda a desencriptar con la llave privada
                var llaveBase64 = Crypto.X509Decrypt(keyBase64, VariablesGlobales.llavePrivada, VariablesGlobales.passwordLlavePrivada);
                //se obtiene el Base64 de los datos recibidos por el web-service
                var jsonencriptado = Crypto.desencripta_AES(wResponse.body.datos, Crypto.convierteByteToBase64String(llaveBase64));
                // The AES output is itself Base64 text of UTF-8 JSON, which is why a second decode
                // follows. An empty result skips the update and returns false.
                if (!string.IsNullOrEmpty(jsonencriptado))
                {
                    //se convierte el texto Base64 a texto UTF-8
                    byte[] datos = Convert.FromBase64String(jsonencriptado);
                    string decoded = Encoding.UTF8.GetString(datos);
                    //se deserealiza el form cifrado para obtener los datos
                    reqConsultasConfirmar Aconsulta = JsonConvert.DeserializeObject<reqConsultasConfirmar>(decoded);
                    //se validan que los datos no sean nulos
                    if (Aconsulta.AConConfirmar != null && Aconsulta.AConConfirmar.Count > 0)
                    {
                        // Only entries whose accion equals datoSatisfactorio (10) are stored as
                        // synced. The rest stay as they were locally and are not touched here.
                        foreach (ConfirmarConsultasRecibidas entidad in Aconsulta.AConConfirmar)
                        {
                            //se verifica que el web-service haya confirmado la consulta
                            if (entidad.accion == int.Parse(VariablesGlobales.datoSatisfactorio))
                            {
                                //se guarda el estatus de la consulta.
                                new bsnSincronizar().actualizarConsultaSatisfactorioDescarga(entidad);
                            }
                        }
                        // This is set once the list is non-empty, even if no entry matched
                        // datoSatisfactorio.
                        boolrespuesta = true;
                    }
                }
            }

            return boolrespuesta;
        }
    }
}
