using Newtonsoft.Json;
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Windows;

using wpf_SIC.App_Code.ClasesAplicacion;
using wpf_SIC.App_Code.EntidadesSync;
using wpf_SIC.App_Code.Cifrado;

using wpf_SIC.App_Code.Business;

using wpf_SIC.App_Code.Entidades;


namespace wpf_SIC.App_Code.wsSIC
{
    #region procesaMetodoVerificarVisitasFaltantes
    /***********************************************************************************************
        * Class Name: procesaMetodoVerificarVisitasFaltantes
        * Function: Esta clase implementa la interfaz IProcesaPeticion a traves de la cual se 
        *           implementa el metodo ProcesaPeticion para interactuar con el web 
        *           service VerificarVisitasFaltantes.
        * ******************************************************************************************/
    class procesaMetodoVerificarVisitasFaltantes : IProcesaPeticion
    {
        /*******************************************************************************************
            * Function Name: ProcesaPeticion
            * Parameters: Request
            * Return Type: bool
            * Function: Este metodo es para procesar el metodo verificarVisitasFaltantes del web 
            *           service, Este servicio nos regresa la instruccion si se tiene que ejecutar
            *           el metodo obtenerVisitasFaltantes de Inmediato.
        *******************************************************************************************/
        public bool ProcesaPeticion(Request request)
        {
            // Stays false unless a response with no error codes decrypts to a non-empty result, so
            // the caller sees false both for a server error and for an undecryptable body.
            bool blnProceso = false;
            #region PeticionWebService

            // Creamos objeto que se va a serializar a JSON para el request
            DescargaDatos dtoEnviar = new DescargaDatos();

            // Obtenemos los registros para mandar al web service
            bsnAcceso objUtil = new bsnAcceso();
            // The same device id fills both header fields; the request object is changed in place
            // before it is encrypted.
            string dispositivo = objUtil.obtenerDispositivo();

            dtoEnviar.clues = varGlobales.clue;
            request.header.cveDispositivo = dispositivo;
            request.header.cveRefDisp = dispositivo;
            // The payload carries only the clinic code; the body is serialized to JSON and then
            // encrypted as a block by cifraRequest, so it must be set before that call.
            request.body.datos = JsonConvert.SerializeObject(dtoEnviar);

            // Cifrar el bloque del body
            request.cifraRequest();

            // convertimos el Request a json.
            string strJson = JsonConvert.SerializeObject(request);
            // The whole envelope goes out as UTF-8 JSON, with the header in clear and the body
            // encrypted.
            byte[] byteDataPost = UTF8Encoding.UTF8.GetBytes(strJson);

            // Creamos la peticion al web service
            HttpWebRequest requestWeb = (HttpWebRequest)WebRequest.Create(VariablesGlobales.wsVerificaVisitasFaltantes);
            requestWeb.Method = "POST";
            requestWeb.ContentType = "application/json";
            requestWeb.Timeout = VariablesGlobales.timeout;

            Stream stream = requestWeb.GetRequestStream();
            stream.Write(byteDataPost, 0, byteDataPost.Length);
            stream.Close();

            // Obtenemos la instancia de nuestra repsuesta del web service
            WebResponse response = requestWeb.GetResponse();
            // The response and reader are not disposed here, so the connection is released only
            // when they are collected.
            string strResultado = new StreamReader(response.GetResponseStream()).ReadToEnd();

            Response objResp = new Response();
            objResp = JsonConvert.DeserializeObject<Response>(strResultado);
            #endregion

            #region RespuestaWebService

            // Obtenemos la respuesta y extraemos el arreglo de bytes.
            if (objResp.header.AerrorCode.Count == 0)
            {
                // cveSesion holds the AES session key, Base64-encoded and encrypted for this
                // client's certificate; it is decrypted with the private key and passed on as
                // Base64 text.
                byte[] bytesEncriptados = System.Convert.FromBase64String(objResp.header.cveSesion);
                /*******************DESCIFRAMOS CON MI LLAVE PRIVADA LA LLAVE AES************************/
                byte[] bytesLlaveAESDescifrada = Crypto.X509Decrypt(bytesEncriptados, VariablesGlobales.llavePrivada, VariablesGlobales.passwordLlavePrivada);
                string llaveAESDescifrada = Crypto.convierteByteToBase64String(bytesLlaveAESDescifrada);
                string resultadoDesencriptado = Crypto.desencripta_AES(objResp.body.datos, llaveAESDescifrada);
                // An empty result from desencripta_AES is taken as a decryption failure and leaves
                // the method returning false.
                if (!string.IsNullOrEmpty(resultadoDesencriptado)) // Si el resultado del metodo Desencriptar no es nulo o vacio (SI NO HA MARCADO ERROR)
                {
                    // The decrypted AES output is itself Base64, which wraps the UTF-8 JSON of
                    // DescargaDatos.
                    byte[] bytesJsonDescifrado = Convert.FromBase64String(resultadoDesencriptado);
                    //Convertimos el arreglo de bytes descifrado en texto JSON
                    string strJsonRespDesc = System.Text.Encoding.UTF8.GetString(bytesJsonDescifrado);

                    // Deserealizamos la cadena json
                    DescargaDatos dtoRecibir = JsonConvert.DeserializeObject<DescargaDatos>(strJsonRespDesc);
                    
                    // Grabaremos el total de visitas para descargar 
                    int intRegDescargar = dtoRecibir.totalDescarga;

                    // With a count of zero nothing is stored and the method still returns true, so
                    // the caller can tell "nothing pending" apart from a failure.
                    if (intRegDescargar > 0)
                    {                        
                        Sincronizando objSinc = Sincronizando.getInstance();
                        // The pending count is kept in the shared Sincronizando instance, and the
                        // download loop in procesaMetodoObtenerVisitasFaltantes reads it as its
                        // target.
                        objSinc.visitasDescargar = intRegDescargar;
                        bsnSincronizar objBSinc = new bsnSincronizar();
                        objBSinc.insertarVisitasDescarga();
                    }
                    blnProceso = true;
                }
            }
            #endregion

            return blnProceso;
        }
        #endregion
    }
}
