/*
 * Uploads pending patients to the web service in repeated encrypted POST requests. Each pass
 * fetches a batch from bsnSincronizar, puts it in the shared Request, and encrypts and signs it
 * with cifraRequest. The reply is decrypted with the private key into a list of patients with
 * action codes. Each code adds one to one of two stored counters, and successful patients are also
 * marked as synced. Passes go on until the counters together reach the pending count taken at the
 * start.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Data;
using System.Windows;
using Newtonsoft.Json;
using wpf_SIC;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.ClasesAplicacion;
using wpf_SIC.App_Code.Cifrado;
using wpf_SIC.App_Code.EntidadesSync;

namespace wpf_SIC.App_Code.wsSIC
{
    class procesaMetodoEnviarPaciente : IProcesaPeticion
    {

        public bool ProcesaPeticion(Request request)
        {
            Boolean result = false;

            // The count of pending patients read once here is the loop's target; it is not re-read
            // between passes.
            int numPaciente = (new bsnSincronizar()).pacientePorSincronizar();

            int totalSincronizados = 0;

            Sincronizando sync = Sincronizando.getInstance();
            // Stores the starting count in the object returned by Sincronizando.getInstance.
            sync.pacientesTotales = numPaciente;
            

            (new bsnSincronizar()).insertarSincronizacion();

            // One pass per batch: build, encrypt, send, decrypt the reply, then update the stored
            // counters.
            do
            {
                ReqPaciente reqPaciente = new ReqPaciente();
                string dispositivo = (new bsnAcceso()).obtenerDispositivo();

                reqPaciente.APaciente = (new bsnSincronizar()).obtenerPacienteNuevos();


                //Armo el request
                request.header.cveDispositivo = dispositivo;
                // Both ids are written back in plain form on every pass because cifraDatos
                // encrypts these header fields in place. Without this, a second pass would encrypt
                // values that are already ciphertext.
                request.header.cveRefDisp = dispositivo;
                request.body.datos = JsonConvert.SerializeObject(reqPaciente);
                // This must run after datos is set. It makes a fresh session key, encrypts the
                // body and both ids with it, encrypts the key with the client certificate, and
                // signs the result.
                request.cifraRequest();

                string json = JsonConvert.SerializeObject(request);


                //Envio el request
                var data = Encoding.UTF8.GetBytes(json);
                var webRequest = (HttpWebRequest)HttpWebRequest.Create(VariablesGlobales.wsEnviarPaciente);
                webRequest.Method = "POST";
                webRequest.ContentType = "application/json";
                webRequest.Timeout = VariablesGlobales.timeout;
                var stream = webRequest.GetRequestStream();
                stream.Write(data, 0, data.Length);
                stream.Close();

                //Leo la respuesta
                var response = webRequest.GetResponse();
                // GetResponse throws a WebException on an error HTTP status, and nothing here
                // catches it, so the exception leaves the method. Otherwise the whole reply body
                // is read as text.
                var sr = new StreamReader(response.GetResponseStream()).ReadToEnd();
                response.Close();

                //Leo el response y checo si no trae errores
                Response response1 = new Response();
                response1 = JsonConvert.DeserializeObject<Response>(sr);

                // On a response error or an empty body the loop stops instead of sending again
                // with the same counters.
                if (response1.header.AerrorCode.Count == 0)
                {
                    // The session key arrives Base64-encoded and encrypted for this client. It is
                    // decrypted with the private key and re-encoded to Base64 because
                    // desencripta_AES takes the key as text.
                    byte[] myCveSesion = Convert.FromBase64String(response1.header.cveSesion);
                    byte[] cveSesion = Crypto.X509Decrypt(myCveSesion, VariablesGlobales.llavePrivada, VariablesGlobales.passwordLlavePrivada);
                    String datos = Crypto.desencripta_AES(response1.body.datos, Crypto.convierteByteToBase64String(cveSesion));

                    if (!string.IsNullOrEmpty(datos))
                    {
                        // The AES output is itself Base64 text holding the UTF-8 JSON of a
                        // ReqPaciente.
                        byte[] aDatosIn = Convert.FromBase64String(datos);
                        String datoStr = Encoding.UTF8.GetString(aDatosIn);

                        ReqPaciente res = JsonConvert.DeserializeObject<ReqPaciente>(datoStr);

                        List<PacienteSync> listaRespuesta = res.APaciente;

                        // Counter 1 holds successes and counter 2 failures; each patient adds one
                        // to its own counter.
                        foreach (PacienteSync pac in listaRespuesta)
                        {
                            int totalActual = 0;
                            
                            // int.Parse throws a FormatException if datoSatisfactorio is not
                            // numeric.
                            if (pac.accion == int.Parse(VariablesGlobales.datoSatisfactorio))
                            {
                                // Worked example: with 3 successes and 2 failures stored, a new
                                // success writes 4 into counter 1, so the counters keep separate
                                // tallies.
                                totalActual = (new bsnSincronizar()).obtenerNumActualPacSubida(1);
                                (new bsnSincronizar()).actualizarPacientesSatisfactorio(pac.cvePaciente);
                                (new bsnSincronizar()).actualizarPacSubida(1, totalActual + 1);
                            }
                            else
                            {
                                totalActual = (new bsnSincronizar()).obtenerNumActualPacSubida(2);
                                (new bsnSincronizar()).actualizarPacSubida(2, totalActual + 1);
                            }
                        }
                        // The loop test uses the stored counters, not this batch's size. With 10
                        // pending and counters starting at zero, a batch of 6 successes and 1
                        // failure gives 7, so another pass follows.
                        totalSincronizados = (new bsnSincronizar()).obtenerNumActualPacSubida(1) + (new bsnSincronizar()).obtenerNumActualPacSubida(2);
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

            } while (totalSincronizados < numPaciente);

            return result;
        }
    }
}
