/*
 * Uploads pending consultations to the web service in rounds until the stored success and failure
 * tallies reach the pending count taken at the start. Before the loop it records that count in the
 * shared Sincronizando object and saves it. On each pass it fetches new consultations, then
 * encrypts and posts them. It decrypts the reply with the session key and AES. For each returned
 * item it adds one to counter 1, after updating the consultation row, or to counter 2 for any
 * other result.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.wsSIC;
using wpf_SIC.App_Code.Cifrado;
using wpf_SIC.App_Code.EntidadesSync;
using wpf_SIC.App_Code.ClasesAplicacion;
using System.IO;
using System.Net;

namespace wpf_SIC.App_Code.wsSIC
{
    class procesaMetodoEnviarConsulta : IProcesaPeticion
    {

        public bool ProcesaPeticion(Request request)
        {
            bool result = false;

            bsnSincronizar bsSinc = new bsnSincronizar();
            // The pending total is read once. The loop condition compares against this fixed value
            // and does not count again.
            int totRegistrosPend = bsSinc.consultasPorSincronizar();
            // Starts at zero, so with nothing pending the do-while still posts one batch and then
            // exits, because 0 < 0 is false.
            int totRegistrosActuales = 0;

            Sincronizando sincr = Sincronizando.getInstance();
            sincr.consultasTotales = totRegistrosPend;
            bsSinc.actualizarConsultaTotales();

            do
            {
                //metemos los datos en el cuerpo
                ReqConsultas reqConsulta = new ReqConsultas();
                bsnAcceso ba = new bsnAcceso();
                String cveDisp = ba.obtenerDispositivo();
                reqConsulta.AConsulta = bsSinc.obtenerConsultasNuevas();
                // The same request object is reused on every pass, and its header keys and datos
                // are overwritten before cifraRequest runs again.
                request.header.cveDispositivo = cveDisp;
                request.header.cveRefDisp = cveDisp;

                //llenado del cuerpo con todos los valores oficiales
                request.body.datos = JsonConvert.SerializeObject(reqConsulta);
                request.cifraRequest();

                //al servidor
                string json = JsonConvert.SerializeObject(request);
                byte[] data = Encoding.UTF8.GetBytes(json);

                HttpWebRequest wsRequest = (HttpWebRequest)WebRequest.Create(VariablesGlobales.wsEnviarConsulta);
                wsRequest.Method = "POST";
                wsRequest.ContentType = "application/json";
                wsRequest.Timeout = VariablesGlobales.timeout;

                Stream body = wsRequest.GetRequestStream();
                body.Write(data, 0, data.Length);
                body.Close();

                WebResponse wsResponse = wsRequest.GetResponse();
                string outcome = new StreamReader(wsResponse.GetResponseStream()).ReadToEnd();
                wsResponse.Close();
                Response resp = new Response();
                resp = JsonConvert.DeserializeObject<Response>(outcome);

                // When the server returns any error code the loop stops instead of sending again
                // with the same counters.
                if (resp.header.AerrorCode.Count == 0)
                {

                    //descifrado de llaves
                    byte[] llaveCifrada = Convert.FromBase64String(resp.header.cveSesion);
                    // The session key comes as base64 wrapped with the configured private key. The
                    // AES key it yields is passed on as base64 text.
                    byte[] llaveAES = Crypto.X509Decrypt(llaveCifrada, VariablesGlobales.llavePrivada, VariablesGlobales.passwordLlavePrivada);

                    //descifrado de datos
                    String datosResp = Crypto.desencripta_AES(resp.body.datos, Crypto.convierteByteToBase64String(llaveAES));
                    // An empty decrypted payload stops it too.
                    if (!string.IsNullOrEmpty(datosResp))
                    {
                        // The decrypted text is base64 of UTF-8 JSON, decoded in two steps.
                        byte[] datosBytesResp = Convert.FromBase64String(datosResp);
                        string datos2Response = Encoding.UTF8.GetString(datosBytesResp);

                        RespConsultas respObj = JsonConvert.DeserializeObject<RespConsultas>(datos2Response);
                        List<entConsultaResp> lstConsultaResp = respObj.AConsulta;
                        int consultasRecibidas;

                        foreach (entConsultaResp consultaResp in lstConsultaResp)
                        {
                            consultasRecibidas = 0;

                            if (consultaResp.accion == int.Parse(VariablesGlobales.datoSatisfactorio))
                            {
                                //acción del CRUD
                                consultasRecibidas = bsSinc.obtenerNumActualConsultaSubida(1);
                                bsSinc.actualizarConsultaSatisfactorio(consultaResp);
                                // Each success or failure adds one to its own counter.
                                bsSinc.actualizarConsultaSubida(1, consultasRecibidas + 1);

                            }
                            else
                            {
                                // Any other accion value counts in counter 2 and leaves the
                                // consultation row unchanged.
                                consultasRecibidas = bsSinc.obtenerNumActualConsultaSubida(2);
                                bsSinc.actualizarConsultaSubida(2, consultasRecibidas + 1);
                            }
                        }

                        // Progress is the sum of both stored counters. With 10 pending, a reply of
                        // 6 successes and 1 failure gives 7, so another batch is sent.
                        totRegistrosActuales = bsSinc.obtenerNumActualConsultaSubida(1) + bsSinc.obtenerNumActualConsultaSubida(2);
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }

            } while (totRegistrosActuales < totRegistrosPend);

            return result;
        }
    }
}
