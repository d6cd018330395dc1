/*
 * Uploads pending home visits with the same encrypt, POST and decrypt exchange as the other sync
 * strategies. Progress is recorded in the shared Sincronizando instance and in two stored
 * counters, one for accepted visits and one for rejected ones. Each round fetches the visits still
 * reported as new. The loop compares the sum of both counters with the count taken at the start.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using wpf_SIC.App_Code.EntidadesSync;
using wpf_SIC.App_Code.Cifrado;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.ClasesAplicacion;

namespace wpf_SIC.App_Code.wsSIC
{
    /// <summary>
    /// Sends pending home visits to the web service in repeated batches until the local
    /// uploaded-count reaches the number pending at the start, or a reply brings an error or no
    /// data.
    /// </summary>
    class procesaMetodoEnviarVisitaDomiciliaria : IProcesaPeticion
    {
        public bool ProcesaPeticion(Request request)
        {
            bool estatus = false;
            // The pending count is taken once, before any upload, and placed in the shared
            // Sincronizando object ahead of actualizarVisitasTotales; later rounds do not recount
            // it.
            int numVisitas = new bsnSincronizar().visitasPorSincronizar();
            // Holds the sum of the success and failure counters, refreshed only after a reply has
            // been decoded.
            int visitaSincronizadas = 0;
            Sincronizando instanciaSincronizando = Sincronizando.getInstance();
            instanciaSincronizando.visitasTotales = numVisitas;
            new bsnSincronizar().actualizarVisitasTotales();
            do
            {
                reqVisitaDomSync reqSync = new reqVisitaDomSync();
                String numSerieDisp = new bsnAcceso().obtenerDispositivo();

                /*obtengo la totalidad de los datos a sincronizar*/
                reqSync.AVisita = new bsnSincronizar().obtenerVisitasNuevas();

                request.header.cveDispositivo = numSerieDisp;
                request.header.cveRefDisp = numSerieDisp;
                request.body.datos = JsonConvert.SerializeObject(reqSync);
                // Must follow the assignment of body.datos, since the request is serialized right
                // after with its encrypted payload.
                request.cifraRequest();
                string jsonStringRequest = JsonConvert.SerializeObject(request);
                byte[] byteArrayRequest = Encoding.UTF8.GetBytes(jsonStringRequest);
                /*fin paquetear request*/

                /*Preparar la petición*/
                HttpWebRequest webRequest = WebRequest.Create(VariablesGlobales.wsEnviarVisitaDomiciliaria) as HttpWebRequest;
                webRequest.Method = "POST";
                webRequest.ContentType = "application/json";
                webRequest.Timeout = VariablesGlobales.timeout;
                Stream streamRequest = webRequest.GetRequestStream();
                streamRequest.Write(byteArrayRequest, 0, byteArrayRequest.Length);
                streamRequest.Close();
                /*fin preparar la petición */

                /*obtengo la respuesta */
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                string jsonStringResponse = (new StreamReader(webResponse.GetResponseStream())).ReadToEnd();
                // The response is closed after its body is read, so each round releases its
                // connection before the next POST.
                webResponse.Close();
                Response response = new Response();
                response = JsonConvert.DeserializeObject<Response>(jsonStringResponse);
                /*fin de obtener la respuesta */

                /*obtener llave de sesión */
                if (response.header.AerrorCode.Count == 0)
                {
                    byte[] strByteLlaveSesion = Convert.FromBase64String(response.header.cveSesion);
                    byte[] byteDescifLlaveSesion = Crypto.X509Decrypt(strByteLlaveSesion, VariablesGlobales.llavePrivada, VariablesGlobales.passwordLlavePrivada);
                    string datosDecifrados = Crypto.desencripta_AES(response.body.datos, Crypto.convierteByteToBase64String(byteDescifLlaveSesion));
                    if (!String.IsNullOrEmpty(datosDecifrados))
                    {
                        byte[] datosDescifradosBin = Convert.FromBase64String(datosDecifrados);
                        string datosDecifradosBase64 = Encoding.UTF8.GetString(datosDescifradosBin);
                        reqVisitaDomSync resp = JsonConvert.DeserializeObject<reqVisitaDomSync>(datosDecifradosBase64);
                        List<syncVisitaDomiciliaria> aVisitaDomSync = resp.AVisita;

                        foreach (syncVisitaDomiciliaria visita in aVisitaDomSync)
                        {
                            int visitasSincronizadas = 0;
                            if (visita.accion == int.Parse(VariablesGlobales.datoSatisfactorio))
                            {
                                visitasSincronizadas = new bsnSincronizar().obtenerNumActualVisitaSubida(1);
                                new bsnSincronizar().actualizarVisitaDomiciliariaSatisfactorio(visita);
                                // The success counter is read, then set to its value plus one:
                                // with counter 1 at 3, counter 1 becomes 4.
                                new bsnSincronizar().actualizarVisitaSubida(1, visitasSincronizadas + 1);
                            }
                            else
                            {
                                // Any accion other than the success code increments failure
                                // counter 2 by the same read-then-write step; the visit record
                                // itself is not updated.
                                visitasSincronizadas = new bsnSincronizar().obtenerNumActualVisitaSubida(2);
                                new bsnSincronizar().actualizarVisitaSubida(2, visitasSincronizadas + 1);
                            }
                        }
                        // Both counters are read back from storage rather than kept in memory, and
                        // this method does not reset them. For example, with 4 successes and 1
                        // failure stored and 5 visits pending at the start, the loop ends.
                        visitaSincronizadas = new bsnSincronizar().obtenerNumActualVisitaSubida(1) + new bsnSincronizar().obtenerNumActualVisitaSubida(2);

                    }
                    else
                    {
                        // An empty decrypted body ends the loop even while visits remain pending.
                        break;
                    }
                }
                else
                {
                    // An error code in the reply header also ends the loop without raising an
                    // exception.
                    break;
                }
            } while (visitaSincronizadas < numVisitas);

            return estatus;
        }
    }
}
