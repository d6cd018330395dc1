/*
 * Registers local medical units with the server. It sends the units returned by obtenerUMs in an
 * encrypted ReqUM request and posts it as JSON. On an error-free reply it decrypts the session key
 * and then the body, as the other sync strategies do. Each returned unit whose accion equals the
 * success code is marked as registered locally by its clues. No timeout is set on this web
 * request, so the HttpWebRequest default applies.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using System.Management;
using System.Windows;
using System.Data;

using wpf_SIC.App_Code.EntidadesSync;
using wpf_SIC.App_Code.Cifrado;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.ClasesAplicacion;

namespace wpf_SIC.App_Code.wsSIC
{
    class procesaMetodoRegistraUM : IProcesaPeticion
    {
        public bool ProcesaPeticion(Request request)
        {
            // Set to true once the server's reply has been decrypted and processed.
            bool estatus= false;

            ReqUM reqUM = new ReqUM();

            String numSerieDisp = new bsnAcceso().obtenerDispositivo();
            // The request and the reply share the ReqUM shape, so one class serializes the
            // outgoing list and reads the server's verdicts.
            reqUM.AUnidadMed = new bsnSincronizar().obtenerUMs();

            request.header.cveDispositivo = numSerieDisp;
            request.header.cveRefDisp = numSerieDisp;
            request.body.datos = JsonConvert.SerializeObject(reqUM);
            // cifraRequest works on the body already assigned, so the payload has to be set first.
            request.cifraRequest();
            string jsonStringRequest = JsonConvert.SerializeObject(request);
            byte[] byteArrayRequest = Encoding.UTF8.GetBytes(jsonStringRequest);
            /*fin paquetear request*/

            /*Preparar la petición*/
            HttpWebRequest webRequest = WebRequest.Create(VariablesGlobales.wsRegistraUM) as HttpWebRequest;
            webRequest.Method = "POST";
            webRequest.ContentType = "application/json";
            Stream streamRequest = webRequest.GetRequestStream();
            streamRequest.Write(byteArrayRequest, 0, byteArrayRequest.Length);
            streamRequest.Close();
            /*fin preparar la petición */

            /*obtengo la respuesta */
            HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
            string jsonStringResponse = (new StreamReader(webResponse.GetResponseStream())).ReadToEnd();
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
                    ReqUM resp = JsonConvert.DeserializeObject<ReqUM>(datosDecifradosBase64);
                    List<syncUM> aUnidadesMedicas= resp.AUnidadMed;

                    foreach (syncUM unidadMed in aUnidadesMedicas)
                    {
                        // Units with accion of zero or below are skipped, and a positive value
                        // other than the success code is also left unchanged.
                        if (unidadMed.accion > 0)
                        {
                            if (unidadMed.accion == int.Parse(VariablesGlobales.datoSatisfactorio))
                            {
                                // Only the clues code is passed, so the local unit is located by
                                // that code alone.
                                new bsnSincronizar().actualizarUMsatisfactorio(unidadMed.clues);
                            }
                        }

                    }
                    // Set after the loop, so any decoded reply counts as success even when no unit
                    // was accepted. The appointment upload, by contrast, needs at least one
                    // accepted record.
                    estatus = true;

                   
                }
            }

            return estatus;
        }
    }
}
