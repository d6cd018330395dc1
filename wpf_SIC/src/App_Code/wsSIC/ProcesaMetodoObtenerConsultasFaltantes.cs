/*
 * Pulls consultation records from a web service in repeated POST calls and saves them in the local
 * store. Each pass puts the device key from bsnAcceso into the shared Request header, serializes
 * an empty ReqConsultas as the body, lets Request encrypt itself, posts it and reads back a
 * Response. For an error-free Response, the header's session key is decrypted with the client's
 * private key and used to AES-decrypt the body. bsnSincronizar saves each record and its child
 * lists, and keeps the success and failure counters that decide whether another pass runs.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.Cifrado;
using wpf_SIC.App_Code.ClasesAplicacion;
using wpf_SIC.App_Code.EntidadesSync;
using Newtonsoft.Json;

namespace wpf_SIC.App_Code.wsSIC
{
    class procesaMetodoObtenerConsultasFaltantes : IProcesaPeticion
    {
        /// <summary>
        /// The caller's Request is reused: on every pass its header device keys and body.datos are
        /// overwritten before cifraRequest runs again.
        /// </summary>
        public bool ProcesaPeticion(Request request) {
            bool procesa = false;
            int cantdadDescargada = 0;
            Sincronizando sincronizando = Sincronizando.getInstance();
            // Read once from the Sincronizando singleton, so later changes to consultasDescargar
            // do not affect a loop that is already running.
            int totConsultas = sincronizando.consultasDescargar;
            // The loop repeats until the local successful-plus-failed count reaches the target in
            // Sincronizando. If the server stops returning records, or answers with errors,
            // cantdadDescargada does not grow and the loop ends.
            int cantidadAntes;
            do
            {
            // Example with a target of 50: passes that raise the counters to 20 and then 35
            // continue. A third pass that adds nothing leaves the count at 35, so 35 > 35 fails
            // and the loop stops short of the target.
            cantidadAntes = cantdadDescargada;
            ReqConsultas reqConsulta = new ReqConsultas();
            //Obtener numero de dispositivo
            String cveDispo = new bsnAcceso().obtenerDispositivo();
            // The list stays empty, so the server is sent no records; the header carries what
            // identifies the device.
            reqConsulta.AConsulta = new System.Collections.Generic.List<ConsultasSync>();
            request.header.cveDispositivo = cveDispo;
            request.header.cveRefDisp = cveDispo;
            request.body.datos = JsonConvert.SerializeObject(reqConsulta);

            // Runs after body.datos is filled and before serialization, so the encrypted form is
            // what gets posted.
            request.cifraRequest();

            //Se serializa el objeto a JSON
            var json = JsonConvert.SerializeObject(request);

            //Se utiliza el formato UTF8 en el Stream
            Byte[] byteJson = Encoding.UTF8.GetBytes(json);

            //Creacion del request para Obtener Consultas
            HttpWebRequest requestServer = (HttpWebRequest)WebRequest.Create(VariablesGlobales.wsObtenerConsultasFaltantes);

            requestServer.Method = "POST";
            requestServer.ContentType = "application/json";
            requestServer.Timeout = VariablesGlobales.timeout;

            //Se manda el request
            Stream postStream = requestServer.GetRequestStream();
            postStream.Write(byteJson, 0, byteJson.Length);
            postStream.Close();

            //Se recibe la respuesta por parte del HttpWebRequest
            WebResponse resp = requestServer.GetResponse();
            // GetResponse throws a WebException on an HTTP error status or a timeout. Nothing here
            // catches it, so it ends ProcesaPeticion.
            String valorJSON = new StreamReader(resp.GetResponseStream()).ReadToEnd();
            resp.Close();

            //Se Serializa la respuesta recibida
            Response response = new Response();
            response = JsonConvert.DeserializeObject<Response>(valorJSON);

            // Only a response with no error codes is processed. Any error leaves cantdadDescargada
            // unchanged and the loop ends.
            if (response.header.AerrorCode.Count == 0)
            {
                //Desencriptar response
                byte[] cveSesionEncriptada = Convert.FromBase64String(response.header.cveSesion);
                // The decrypted key bytes are turned back into a Base64 string because
                // desencripta_AES takes the key in that form.
                byte[] cveSesion = Crypto.X509Decrypt(cveSesionEncriptada, VariablesGlobales.llavePrivada, VariablesGlobales.passwordLlavePrivada);
                String bodyDescifrado = Crypto.desencripta_AES(response.body.datos, Cifrado.Crypto.convierteByteToBase64String(cveSesion));
                // An empty decrypted body skips the batch, so the count does not grow and the loop
                // ends.
                if (!String.IsNullOrEmpty(bodyDescifrado))
                {
                    //Capa de aplicacion
                    Byte[] byteBody = Convert.FromBase64String(bodyDescifrado);

                    // The AES output is itself Base64; decoding it and reading the bytes as UTF-8
                    // gives the JSON of ReqConsultasDescarga.
                    String cadenaConvertida = Encoding.UTF8.GetString(byteBody);

                    ReqConsultasDescarga consultaSync = JsonConvert.DeserializeObject<ReqConsultasDescarga>(cadenaConvertida);
                    foreach (ConsultasSyncDescarga consulta in consultaSync.AConsulta)
                    {
                        // Only records whose accion equals the numeric setting datoInsertar are
                        // saved; any accion of 0 or below is skipped. int.Parse throws if that
                        // setting is not a number.
                        if (consulta.accion > 0 && consulta.accion == int.Parse(VariablesGlobales.datoInsertar))
                        {
                            bool insertado = true;
                            // The counters are read before the save, so the stored value becomes
                            // the old one plus one; for example, 7 successes become 8 after a
                            // successful grabarConsultaPorDescarga.
                            int consultasExitosas = new bsnSincronizar().obtenerNumActualConsultaDescarga(1);
                            int consultasFallidas = new bsnSincronizar().obtenerNumActualConsultaDescarga(2);
                            insertado = new bsnSincronizar().grabarConsultaPorDescarga(consulta);
                            // Child lists are saved whenever they are non-null and non-empty,
                            // whether or not the main record was saved.
                            if (consulta.ATratFar != null && consulta.ATratFar.Count > 0)
                            {
                                new bsnSincronizar().grabarMedicamentosDescarga(consulta);
                            }
                            if (consulta.ATratNoFar != null && consulta.ATratNoFar.Count > 0)
                            {
                                new bsnSincronizar().grabarTrataNoFarmaDescarga(consulta);
                            }
                            if (consulta.AComplic != null && consulta.AComplic.Count > 0)
                            {
                                new bsnSincronizar().grabarComplicacionesDescarga(consulta);
                            }
                            if (insertado == true)
                            {
                                new bsnSincronizar().actualizarConsultaDescarga(1, consultasExitosas + 1);
                            }
                            else if (insertado == false)
                            {
                                new bsnSincronizar().actualizarConsultaDescarga(2, consultasFallidas + 1);
                            }
                        }
                    }
                    // The count comes from the stored counters rather than from the size of this
                    // batch, so records skipped by the accion check add nothing to it.
                    cantdadDescargada = new bsnSincronizar().obtenerNumActualConsultaDescarga(1) + new bsnSincronizar().obtenerNumActualConsultaDescarga(2);
                }
            }
            } while (cantdadDescargada < totConsultas && cantdadDescargada > cantidadAntes);
            return procesa;
        }
    }
}
