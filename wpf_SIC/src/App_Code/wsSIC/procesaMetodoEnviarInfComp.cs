/*
 * Uploads complementary appointment data in a single call. It reads the device serial and pending
 * records from local storage, places them in the request, encrypts it and posts it as JSON to the
 * configured endpoint. When the reply header has no errors, the session key is decrypted with the
 * private key and then used to AES-decrypt the body, which holds Base64 of UTF-8 JSON. Each
 * returned record whose accion matches the success code gets its pharmacological treatment,
 * non-pharmacological treatment and complications marked as synced locally.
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
using wpf_SIC.App_Code.Entidades;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.ClasesAplicacion;

namespace wpf_SIC.App_Code.wsSIC
{
    class procesaMetodoEnviarInfComp : IProcesaPeticion
    {
        /// <summary>
        /// Returns true only if at least one returned record was marked as synced; an error reply,
        /// an empty decrypted body or no successful records all leave it false.
        /// </summary>
        public bool ProcesaPeticion(Request request)
        {
            bool estatus = false;
            ReqInfCompCita reintentaInfCompCita = new ReqInfCompCita();

            String numSerieDisp = new bsnAcceso().obtenerDispositivo();
            reintentaInfCompCita.AInfComplCita = new bsnSincronizar().obtenerInfComplementariaCita();

            request.header.cveDispositivo = numSerieDisp;
            request.header.cveRefDisp = numSerieDisp;
            request.body.datos = JsonConvert.SerializeObject(reintentaInfCompCita);
            // Encryption must run after body.datos is assigned and before the request is
            // serialized, or the JSON sent would not carry the encrypted payload.
            request.cifraRequest();
            string jsonStringRequest = JsonConvert.SerializeObject(request);
            byte[] byteArrayRequest = Encoding.UTF8.GetBytes(jsonStringRequest);
            /*fin paquetear request*/
            /*Preparar la petición*/
            HttpWebRequest webRequest = WebRequest.Create(VariablesGlobales.wsEnviarInfComplementCita) as HttpWebRequest;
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
            Response response = new Response();
            response = JsonConvert.DeserializeObject<Response>(jsonStringResponse);
            /*fin de obtener la respuesta */

            /*obtener llave de sesión */
            if (response.header.AerrorCode.Count == 0)
            {
                // The server's cveSesion is a Base64 session key encrypted for this client's
                // certificate. After decryption it is re-encoded as Base64, because
                // desencripta_AES takes the key as text.
                byte[] strByteLlaveSesion = Convert.FromBase64String(response.header.cveSesion);
                byte[] byteDescifLlaveSesion = Crypto.X509Decrypt(strByteLlaveSesion, VariablesGlobales.llavePrivada, VariablesGlobales.passwordLlavePrivada);
                string datosDecifrados = Crypto.desencripta_AES(response.body.datos, Crypto.convierteByteToBase64String(byteDescifLlaveSesion));
                if (!String.IsNullOrEmpty(datosDecifrados))
                {
                    byte[] datosDescifradosBin = Convert.FromBase64String(datosDecifrados);
                    string datosDecifradosBase64 = Encoding.UTF8.GetString(datosDescifradosBin);
                    RespInfCompCita resp = JsonConvert.DeserializeObject<RespInfCompCita>(datosDecifradosBase64);
                    List<entInfCompCita> aInfComplCita = resp.AInfComplCita;

                    foreach (entInfCompCita citaInfComp in aInfComplCita)
                    {

                        // datoSatisfactorio is held as text, so it is parsed to an int for each
                        // comparison.
                        if (citaInfComp.accion== int.Parse(VariablesGlobales.datoSatisfactorio))
                        {
                                new bsnSincronizar().actualizarTrataFarmaSatisfactorio(citaInfComp);
                                new bsnSincronizar().actualizarTrataNoFarmaSatisfactorio(citaInfComp);
                                new bsnSincronizar().actualizarComplicacionesSatisfactorio(citaInfComp);
                                estatus = true;
                        }
                    }
                }
            }

            return estatus;
        }
    }
}
