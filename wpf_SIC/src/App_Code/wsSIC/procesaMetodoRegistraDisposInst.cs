/*
 * Registers this device installation with the web service in a single encrypted POST and reports
 * whether the service accepted it. The installation data from bsnSincronizar is serialized into
 * the request body, which cifraRequest encrypts and signs. The reply's session key is decrypted
 * with the private key and then used to decrypt the body into a syncDispositivo. The local
 * installation record is updated and true is returned only when that reply carries the success
 * action.
 */
using System;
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
    class procesaMetodoRegistraDisposInst : IProcesaPeticion
    {

        public bool ProcesaPeticion(Request request)
        {
            Boolean result = false;
            syncDispositivo syncDispo = new syncDispositivo();

            string dispositivo = (new bsnAcceso()).obtenerDispositivo();

            syncDispo = (new bsnSincronizar()).obtenerDatosDispositivoInstalacion();

            //Armo el request
            request.header.cveDispositivo = dispositivo;
            request.header.cveRefDisp = dispositivo;
            request.body.datos = JsonConvert.SerializeObject(syncDispo);
            request.cifraRequest();

            string json = JsonConvert.SerializeObject(request);


            //Envio el request
            var data = Encoding.UTF8.GetBytes(json);
            // No Timeout is set here, so the HttpWebRequest default of 100 seconds applies.
            var webRequest = (HttpWebRequest)HttpWebRequest.Create(VariablesGlobales.wsRegDispInst);
            webRequest.Method = "POST";
            webRequest.ContentType = "application/json";
            var stream = webRequest.GetRequestStream();
            stream.Write(data, 0, data.Length);
            stream.Close();

            //Leo la respuesta
            var response = webRequest.GetResponse();
            var sr = new StreamReader(response.GetResponseStream()).ReadToEnd();

            //Leo el response y checo si no trae errores
            Response response1 = new Response();
            response1 = JsonConvert.DeserializeObject<Response>(sr);

            // An error code in the reply header, an empty decrypted body or a null reply each
            // leaves the result false.
            if (response1.header.AerrorCode.Count == 0)
            {
                byte[] myCveSesion = Convert.FromBase64String(response1.header.cveSesion);
                byte[] cveSesion = Crypto.X509Decrypt(myCveSesion, VariablesGlobales.llavePrivada, VariablesGlobales.passwordLlavePrivada);
                String datos = Crypto.desencripta_AES(response1.body.datos, Crypto.convierteByteToBase64String(cveSesion));

                if (!string.IsNullOrEmpty(datos))
                {
                    byte[] aDatosIn = Convert.FromBase64String(datos);
                    String datoStr = Encoding.UTF8.GetString(aDatosIn);

                    syncDispositivo res = JsonConvert.DeserializeObject<syncDispositivo>(datoStr);
                    // An action of zero or less counts as no answer, and a positive action other
                    // than datoSatisfactorio also returns false.
                    if (res != null && res.accion > 0)
                    {
                        // The installation record is updated with the cveDispositivo returned in
                        // the reply, not with the local device value.
                        if (res.accion == int.Parse(VariablesGlobales.datoSatisfactorio))
                        {
                            (new bsnSincronizar()).actualizarDispositivoInstalacion(res.cveDispositivo);
                            result = true;
                        }
                    }
                }
            }
            return result;
        }
    }
}
