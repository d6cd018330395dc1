/*
 * Reports the device's confirmed patients to the confirmation web service and marks as successful
 * each patient the server confirms. The body carries the clue and the list from
 * obtenerPacientesConfirmados, and the device key is written into both header fields. The request
 * is then encrypted, serialized as JSON and posted. The reply is decrypted in two stages: the
 * session key with the configured private key, then the data with AES under that key.
 */
using Newtonsoft.Json;
using System;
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
    class procesaMetodoConfirmarPacientesRecibidos : IProcesaPeticion
    {

        public bool ProcesaPeticion(Request request)
        {
            bool result = false;

            reqPacientesConfirmar reqPac = new reqPacientesConfirmar();
            bsnAcceso ba = new bsnAcceso();
            String cveDisp = ba.obtenerDispositivo();

            //construcción del cuerpo
            reqPac.clues = varGlobales.clue;
            reqPac.APacConfirmar = new bsnSincronizar().obtenerPacientesConfirmados();

            request.header.cveDispositivo = cveDisp;
            request.header.cveRefDisp = cveDisp;

            request.body.datos = JsonConvert.SerializeObject(reqPac);
            // Runs after body.datos is filled, so the JSON sent below carries whatever
            // cifraRequest made from the finished body.
            request.cifraRequest();

            //al servidor
            string json = JsonConvert.SerializeObject(request);
            byte[] data = Encoding.UTF8.GetBytes(json);

            HttpWebRequest wsRequest = (HttpWebRequest)WebRequest.Create(VariablesGlobales.wsConfirmarPacientesRecibidos);
            wsRequest.Method = "POST";
            wsRequest.ContentType = "application/json";
            wsRequest.Timeout = VariablesGlobales.timeout;

            Stream body = wsRequest.GetRequestStream();
            body.Write(data, 0, data.Length);
            body.Close();

            WebResponse wsResponse = wsRequest.GetResponse();
            string outcome = new StreamReader(wsResponse.GetResponseStream()).ReadToEnd();
            Response resp = new Response();
            resp = JsonConvert.DeserializeObject<Response>(outcome);

            // Only a reply with an empty error-code list is processed. Any error code leaves
            // result false and changes no patient.
            if (resp.header.AerrorCode.Count == 0)
            {

                //descifrado de llaves
                byte[] llaveCifrada = Convert.FromBase64String(resp.header.cveSesion);
                // The session key arrives as base64 and is unwrapped with the private key and its
                // password. The AES key is turned back into base64 text because desencripta_AES
                // takes it in that form.
                byte[] llaveAES = Crypto.X509Decrypt(llaveCifrada, VariablesGlobales.llavePrivada, VariablesGlobales.passwordLlavePrivada);

                //descifrado de datos
                String datosResp = Crypto.desencripta_AES(resp.body.datos, Crypto.convierteByteToBase64String(llaveAES));
                if (!string.IsNullOrEmpty(datosResp))
                {
                    // The decrypted text is itself base64 of UTF-8 JSON, so it is decoded in two
                    // steps before it is deserialized.
                    byte[] datosBytesResp = Convert.FromBase64String(datosResp);
                    string datos2Response = Encoding.UTF8.GetString(datosBytesResp);

                    reqPacientesConfirmar respObj = JsonConvert.DeserializeObject<reqPacientesConfirmar>(datos2Response);

                    if (respObj.APacConfirmar != null)
                    {
                        if (respObj.APacConfirmar.Count > 0)
                        {
                            foreach (ConfirmarPacientesRecibidos ConfirmarRecibidos in respObj.APacConfirmar)
                            {
                                // Only entries whose accion equals the numeric value of
                                // datoSatisfactorio are marked, and all other entries are skipped.
                                // int.Parse throws if that setting is not an integer.
                                if (ConfirmarRecibidos.accion == int.Parse(VariablesGlobales.datoSatisfactorio))
                                {
                                    new bsnSincronizar().actualizarPacientesSatisfactorio(ConfirmarRecibidos.cvePaciente);
                                }
                            }

                            // Set whenever the returned list has at least one entry, even if none
                            // of them matched the success value.
                            result = true;

                        }
                    }
                }
            }

            // False when the server sent error codes, when the decrypted data was empty, or when
            // the list was null or empty. Network and parsing exceptions are not caught here.
            return result;
        }
    }
}
