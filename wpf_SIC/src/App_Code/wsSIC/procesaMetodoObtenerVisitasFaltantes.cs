using Newtonsoft.Json;
using System;
using System.Collections.Generic;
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
    #region procesaMetodoObtenerVisitasFaltantes
    /***********************************************************************************************
        * Class Name: procesaMetodoObtenerVisitasFaltantes
        * Function: Esta clase implementa la interfaz IProcesaPeticion a traves de la cual se 
        *           implementa el metodo ProcesaPeticion para interactuar con el web 
        *           service obtenerVisitasFaltantes.
        * ******************************************************************************************/
    class procesaMetodoObtenerVisitasFaltantes : IProcesaPeticion
    {

        /*******************************************************************************************
            * Function Name: ProcesaPeticion
            * Parameters: Request
            * Return Type: bool
            * Function: Este metodo es para procesar el metodo obtenerVisitasFaltantes del web 
            *           service, Este servicio solo regresa visitas que se hayan capturado en el 
            *           web o codigo abierto y se insertar en la BD del dispositivo movil.
        *******************************************************************************************/
        public bool ProcesaPeticion(Request request)
        {
            // Never set to true, so this method always returns false whatever was downloaded.
            bool blnProceso = false;

            #region PeticionWebService

            // Creamos objeto que se va a serializar a JSON para el request
            reqVisitaDomSync objDescargaVis = new reqVisitaDomSync();
            int intNumDescargados = 0;
            
            // Obtenemos el total de visitas que se marco en el web service deberan descargarse            
            Sincronizando objSinc = Sincronizando.getInstance();
            // The target comes from procesaMetodoVerificarVisitasFaltantes; if that count is 0 the
            // do-while still sends one request.
            int intTotalVisitasDescargar = objSinc.visitasDescargar;

            // Each pass requests one more batch. It stops when the stored counters for saved
            // plus failed visits reach the target. A response with errors or an empty batch leaves
            // the counters as they were, and the loop ends.
            int intNumAntes;
            do
            {
                intNumAntes = intNumDescargados;
                // Creamos objeto que se va a serializar a JSON para el request
                // Reinciciamos el objeto de visitas a descargar.
                objDescargaVis = new reqVisitaDomSync();


                // Obtenemos el id del dispositivo.
                bsnAcceso objUtil = new bsnAcceso();
                string dispositivo = objUtil.obtenerDispositivo();

                #region LIMPIAMOS OBJETO VISITAS
                // The request goes out with an empty visit list; only the device id in the header
                // tells the server which client is asking.
                objDescargaVis.AVisita = new List<syncVisitaDomiciliaria>();
                #endregion LIMPIAMOS OBJETO VISITAS

                request.header.cveDispositivo = dispositivo;
                request.header.cveRefDisp = dispositivo;
                // The body must be set before cifraRequest encrypts it; every pass re-encrypts the
                // same request object.
                request.body.datos = JsonConvert.SerializeObject(objDescargaVis);

                // Cifrar el bloque del body
                request.cifraRequest();

                // convertimos el Request a json.
                string strJson = JsonConvert.SerializeObject(request);
                byte[] byteDataPost = UTF8Encoding.UTF8.GetBytes(strJson);

                // Creamos la peticion al web service
                HttpWebRequest requestWeb = (HttpWebRequest)WebRequest.Create(VariablesGlobales.wsObtenerVisitasFaltantes);
                requestWeb.Method = "POST";
                requestWeb.ContentType = "application/json";
                requestWeb.Timeout = VariablesGlobales.timeout;

                Stream stream = requestWeb.GetRequestStream();
                stream.Write(byteDataPost, 0, byteDataPost.Length);
                stream.Close();

                // Obtenemos la instancia de nuestra repsuesta del web service
                string strResultado;
                using (WebResponse response = requestWeb.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    strResultado = reader.ReadToEnd();
                }

                Response objResp = new Response();
                objResp = JsonConvert.DeserializeObject<Response>(strResultado);
                #endregion

                #region RespuestaWebService
                // Obtenemos la respuesta y extraemos el arreglo de bytes.
                if (objResp.header.AerrorCode.Count == 0)
                {
                    //Se desencripta AES la respuesta que viene en el body
                    byte[] bytesEncriptados = System.Convert.FromBase64String(objResp.header.cveSesion);

                    //Obtenemos la llave AES que se mandó cifrada en la cabecera (cveSesion) se cifro del lado del WS con la llave publica
                    byte[] bytesLlaveAESDescifrada = Crypto.X509Decrypt(bytesEncriptados, VariablesGlobales.llavePrivada, VariablesGlobales.passwordLlavePrivada);
                    //Llave AES que mandó el WS cifrada con la LLaveCORE en la cabecera, ya descifrada en base64 y en texto plano, con ellá desencriptamos el bloque del DATA de la respuesta del WS
                    string llaveAESDescifrada = Crypto.convierteByteToBase64String(bytesLlaveAESDescifrada);

                    // The response body is decrypted with the AES key recovered from cveSesion; an
                    // empty result skips the batch.
                    string resultadoDesencriptado = Crypto.desencripta_AES(objResp.body.datos, llaveAESDescifrada);

                    if (!string.IsNullOrEmpty(resultadoDesencriptado))
                    {

                        // The decrypted text is Base64, which wraps the UTF-8 JSON of the visit
                        // batch.
                        byte[] bytesEncriptadosDatos = Convert.FromBase64String(resultadoDesencriptado);

                        string strJsonRespDesc = System.Text.Encoding.UTF8.GetString(bytesEncriptadosDatos);

                        // Deserealizamos la cadena json
                        reqVisitaDomSync objDescargaObtenReg = JsonConvert.DeserializeObject<reqVisitaDomSync>(strJsonRespDesc);

                        // A null AVisita in the response makes the foreach throw; that exception
                        // is not caught here.
                        List<syncVisitaDomiciliaria> objListRespuesta = objDescargaObtenReg.AVisita;

                        int visitasExitosas = 0;
                        int visitasFallidas = 0;

                        foreach (syncVisitaDomiciliaria visitaDom in objListRespuesta)
                        {
                            bool resp;
                            // Only visits whose accion equals the configured insert action are
                            // stored; all others are ignored and count toward neither counter.
                            if ((visitaDom.accion > 0) &&
                                (visitaDom.accion == int.Parse(VariablesGlobales.datoInsertar)))
                            {
                                resp = true;
                                //se obtiene numero actual en inserción de eventos
                                visitasExitosas = new bsnSincronizar().obtenerNumActualVisDescarga(1);
                                visitasFallidas = new bsnSincronizar().obtenerNumActualVisDescarga(2);

                                // One save per visit. A success adds one to counter 1 and a
                                // failure adds one to counter 2, so every insert-action visit is
                                // counted once either way.
                                resp = new bsnSincronizar().grabarVisitaPorDescarga(visitaDom);

                                if (resp == true)
                                {                                    
                                    new bsnSincronizar().actualizarVisitaDescarga(1, visitasExitosas + 1);

                                }
                                else if (resp == false)
                                {
                                    new bsnSincronizar().actualizarVisitaDescarga(2, visitasFallidas + 1);
                                }
                            }
                        }
                        //una vez grabados la totalidad de registros del lote se obtiene numero registros de la ultima ejecución. 
                        intNumDescargados = new bsnSincronizar().obtenerNumActualVisDescarga(1) + new bsnSincronizar().obtenerNumActualVisDescarga(2);
                    }
                }
                #endregion

            } while (intNumDescargados < intTotalVisitasDescargar && intNumDescargados > intNumAntes);

            return blnProceso;
        }

        #endregion
    }

}
