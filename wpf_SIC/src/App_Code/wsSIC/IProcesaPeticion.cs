/*
 * Implements one synchronization call per class behind the IProcesaPeticion interface. Each call
 * follows the same steps: it reads the device key, builds a payload, fills the request header and
 * body, calls cifraRequest, posts the whole request as JSON, and reads a Response back. Only when
 * the response header has no error codes does it decrypt the session key with the client's X509
 * private key, AES-decrypt the body, and Base64-decode that body into UTF-8 JSON. The typed result
 * then updates local data through bsnSincronizar or the Sincronizando singleton. Network,
 * decryption and parsing failures are not caught here, so they reach the caller as exceptions.
 */
using Newtonsoft.Json;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.Cifrado;
using wpf_SIC.App_Code.ClasesAplicacion;
using wpf_SIC.App_Code.EntidadesSync;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;

namespace wpf_SIC.App_Code.wsSIC
{
    interface IProcesaPeticion
    {
        /// <summary>
        /// Returns true only when the server reported no errors and the decrypted body could be
        /// processed. Implementations write into the request object they are given.
        /// </summary>
        bool ProcesaPeticion(Request request);
    }

    /// <summary>
    /// Sends the current clues and asks the server how many patients this device still has to
    /// download.
    /// </summary>
    class procesaMetodoVerificarPacientesFaltantes : IProcesaPeticion
    {
        public bool ProcesaPeticion(Request request)
        {
            Boolean bString = false;
            DescargaDatos obj = new DescargaDatos();

            bsnAcceso accesoBsn = new bsnAcceso();
            string cveDispositivo = accesoBsn.obtenerDispositivo();
            
            // varGlobales.clue must already be set before this call, because it is the only data
            // sent.
            obj.clues = varGlobales.clue;

            // Se establecen campos del request
            request.header.cveDispositivo = cveDispositivo;
            request.header.cveRefDisp = cveDispositivo;
            request.body.datos = JsonConvert.SerializeObject(obj);
            // Called after the header and datos are assigned, so whatever cifraRequest does to the
            // request works on the final values.
            request.cifraRequest();

            string responseStringData = JsonConvert.SerializeObject(request);
            byte[] data = Encoding.UTF8.GetBytes(responseStringData);

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(VariablesGlobales.wsVerificaPacientesFaltantes);

            httpWebRequest.Method = "POST";
             httpWebRequest.ContentType = "application/json";
             // HttpWebRequest.Timeout is in milliseconds. A timeout raises a WebException out of
             // GetResponse.
             httpWebRequest.Timeout = VariablesGlobales.timeout;
            Stream requestStream = httpWebRequest.GetRequestStream();

            requestStream.Write(data, 0, data.Length);
            // The request stream must be closed before GetResponse, or the body is not complete
            // when the request is sent.
            requestStream.Close();
            // GetResponse throws WebException for non-success HTTP status codes, so error statuses
            // never reach the AerrorCode check.
            WebResponse response = httpWebRequest.GetResponse();

            string responseString = new StreamReader(response.GetResponseStream()).ReadToEnd();

            Response responseJSON = new Response();
            responseJSON = JsonConvert.DeserializeObject<Response>(responseString);

            // An empty error-code list is the only success signal. Any code means the method
            // returns false without touching local data.
            if (responseJSON.header.AerrorCode.Count == 0)
            {

                // cveSesion is Base64 text holding the session key encrypted for this client.
                // After X509Decrypt, the key bytes are turned back into a string with
                // convierteByteToBase64String before they go to desencripta_AES.
                byte[] contrasInByte = Convert.FromBase64String(responseJSON.header.cveSesion);
                byte[] password = Cifrado.Crypto.X509Decrypt(contrasInByte, VariablesGlobales.llavePrivada, VariablesGlobales.passwordLlavePrivada);
                string datosEnc = Cifrado.Crypto.desencripta_AES(responseJSON.body.datos, Cifrado.Crypto.convierteByteToBase64String(password));

                // An empty decryption result is treated as failure and leaves the return value
                // false.
                if (!String.IsNullOrEmpty(datosEnc))
                {
                    
                    // The decrypted text is itself Base64, so it is decoded twice: once to get the
                    // bytes, then as UTF-8 to get the JSON.
                    byte[] bytesJson = Convert.FromBase64String(datosEnc);

                    String json = Encoding.UTF8.GetString(bytesJson);

                    EntidadesSync.DescargaDatos result = JsonConvert.DeserializeObject<EntidadesSync.DescargaDatos>(json);

                    int totalPacDescargar = result.totalDescarga;                    
                    
                    // A count of 0 skips the singleton and the insert, but the method still
                    // returns true because the exchange succeeded.
                    if (totalPacDescargar > 0)
                    {
                        EntidadesSync.Sincronizando sync = wpf_SIC.App_Code.EntidadesSync.Sincronizando.getInstance();
                        // The count is stored in the shared Sincronizando instance before
                        // insertarPacientesDescarga runs, so the rest of the sync code can read
                        // how many patients are expected.
                        sync.pacientesDescargar = totalPacDescargar;

                        bsnSincronizar syncBsn = new bsnSincronizar();
                        syncBsn.insertarPacientesDescarga();
                    }
                    bString = true;
                }
            }
            return bString;
        }
    }

    /// <summary>
    /// Uploads the locally pending antecedents. It then marks as synchronized each patient the
    /// server reports as stored correctly.
    /// </summary>
    class procesaMetodoEnviarAntecedentes : IProcesaPeticion
    {
        public bool ProcesaPeticion(Request request)
        {
            Boolean bsnString = false;
            ReqAntecedente obj = new ReqAntecedente();

            bsnAcceso accesoBsn = new bsnAcceso();
            string cveDispositivo = accesoBsn.obtenerDispositivo();

            bsnSincronizar syncBsn = new bsnSincronizar();
            // The same bsnSincronizar instance is reused after the response to mark records as
            // done.
            List<AntecedentesSync> lstAntecedentesSync = syncBsn.obtenerAntecedentes();
            obj.AAntecedentes = lstAntecedentesSync;

            // Se establecen campos del request
            request.header.cveDispositivo = cveDispositivo;
            request.header.cveRefDisp = cveDispositivo;
            request.body.datos = JsonConvert.SerializeObject(obj);
            request.cifraRequest();

            string responseStringData = JsonConvert.SerializeObject(request);
            byte[] data = Encoding.UTF8.GetBytes(responseStringData);

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(VariablesGlobales.wsEnviarAntecedentes);

            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";
            httpWebRequest.Timeout = VariablesGlobales.timeout;
            Stream requestStream = httpWebRequest.GetRequestStream();

            requestStream.Write(data, 0, data.Length);
            requestStream.Close();
            WebResponse response = httpWebRequest.GetResponse();

            string responseString = new StreamReader(response.GetResponseStream()).ReadToEnd();

            Response responseJSON = new Response();
            responseJSON = JsonConvert.DeserializeObject<Response>(responseString);

            if (responseJSON.header.AerrorCode.Count == 0)
            {

                byte[] contrasInByte = Convert.FromBase64String(responseJSON.header.cveSesion);
                byte[] password = Cifrado.Crypto.X509Decrypt(contrasInByte, VariablesGlobales.llavePrivada, VariablesGlobales.passwordLlavePrivada);
                string datosEnc = Cifrado.Crypto.desencripta_AES(responseJSON.body.datos, Cifrado.Crypto.convierteByteToBase64String(password));

                if (!String.IsNullOrEmpty(datosEnc))
                {

                    byte[] bytesJson = Convert.FromBase64String(datosEnc);

                    String json = Encoding.UTF8.GetString(bytesJson);

                    EntidadesSync.ReqAntecedente result = JsonConvert.DeserializeObject<EntidadesSync.ReqAntecedente>(json);

                    List<AntecedentesSync> listAntSync = result.AAntecedentes;                                        
                    
                    // Success is set before the loop, so the method returns true even when no item
                    // matches the satisfactory code.
                    bsnString = true;

                    foreach (AntecedentesSync ant in listAntSync)
                    {                        
                        // datoSatisfactorio is a string and is parsed on every pass. A non-numeric
                        // value throws FormatException. A matching item updates both the personal
                        // and the family antecedents of that patient.
                        if (ant.accion == int.Parse(VariablesGlobales.datoSatisfactorio))
                        {
                            // Se verifica el resultado satisfactorio para actualizar los antecedentes
                            syncBsn.actualizarAntecedentesPersonSatisfactorio(ant.cvePaciente);
                            syncBsn.actualizarAntecedentesFamSatisfactorio(ant.cvePaciente);
                        }
                    }
                }
            }
            return bsnString;
        }
    }

    /// <summary>
    /// Works like the missing-patients check. It fills consultasDescargar and calls
    /// insertarConsultasDescarga instead.
    /// </summary>
    class procesaMetodoVerificarConsultasFaltantes : IProcesaPeticion
    {
        public bool ProcesaPeticion(Request request)
        {
            Boolean bsnString = false;
            DescargaDatos obj = new DescargaDatos();

            bsnAcceso accesoBsn = new bsnAcceso();
            string cveDispositivo = accesoBsn.obtenerDispositivo();

            obj.clues = varGlobales.clue;

            // Se establecen campos del request
            request.header.cveDispositivo = cveDispositivo;
            request.header.cveRefDisp = cveDispositivo;
            request.body.datos = JsonConvert.SerializeObject(obj);
            request.cifraRequest();

            string responseStringData = JsonConvert.SerializeObject(request);
            byte[] data = Encoding.UTF8.GetBytes(responseStringData);

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(VariablesGlobales.wsVerificaConsultasFaltantes);

            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";
            httpWebRequest.Timeout = VariablesGlobales.timeout;
            Stream requestStream = httpWebRequest.GetRequestStream();

            requestStream.Write(data, 0, data.Length);
            requestStream.Close();
            WebResponse response = httpWebRequest.GetResponse();

            string responseString = new StreamReader(response.GetResponseStream()).ReadToEnd();

            Response responseJSON = new Response();
            responseJSON = JsonConvert.DeserializeObject<Response>(responseString);

            if (responseJSON.header.AerrorCode.Count == 0)
            {

                byte[] contrasInByte = Convert.FromBase64String(responseJSON.header.cveSesion);
                byte[] password = Cifrado.Crypto.X509Decrypt(contrasInByte, VariablesGlobales.llavePrivada, VariablesGlobales.passwordLlavePrivada);
                string datosEnc = Cifrado.Crypto.desencripta_AES(responseJSON.body.datos, Cifrado.Crypto.convierteByteToBase64String(password));

                if (!String.IsNullOrEmpty(datosEnc))
                {

                    byte[] bytesJson = Convert.FromBase64String(datosEnc);

                    String json = Encoding.UTF8.GetString(bytesJson);

                    EntidadesSync.DescargaDatos result = JsonConvert.DeserializeObject<EntidadesSync.DescargaDatos>(json);

                    int totalConDescargar = result.totalDescarga;

                    if (totalConDescargar > 0)
                    {
                        EntidadesSync.Sincronizando sync = wpf_SIC.App_Code.EntidadesSync.Sincronizando.getInstance();
                        // Only a positive count is recorded. A count of 0 keeps whatever value the
                        // singleton already held.
                        sync.consultasDescargar = totalConDescargar;

                        bsnSincronizar syncBsn = new bsnSincronizar();
                        syncBsn.insertarConsultasDescarga();
                    }
                    bsnString = true;
                }
            }

            return bsnString;
        }
    }

    // metodo de envio 
    class procesaMetodoConfirmarVisitasRecibidos : IProcesaPeticion
    {
        public bool ProcesaPeticion(Request request)
        {        
            Boolean bsnString = false;
            reqVisitasConfirmar obj = new reqVisitasConfirmar();

            bsnAcceso accesoBsn = new bsnAcceso();
            string cveDispositivo = accesoBsn.obtenerDispositivo();

            obj.clues = varGlobales.clue;

            bsnSincronizar syncBsn = new bsnSincronizar();
            // Holds visit confirmations, not antecedents. The list goes into AVisConfirmar.
            List<ConfirmarVisitasRecibidas> lstAntecedentesSync = syncBsn.obtenerVisitasConfirmadas();
            obj.AVisConfirmar = lstAntecedentesSync;

            // Se establecen campos del request
            request.header.cveDispositivo = cveDispositivo;
            request.header.cveRefDisp = cveDispositivo;
            request.body.datos = JsonConvert.SerializeObject(obj);
            request.cifraRequest();

            string responseStringData = JsonConvert.SerializeObject(request);
            byte[] data = Encoding.UTF8.GetBytes(responseStringData);

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(VariablesGlobales.wsConfirmarVisitasRecibidas);

            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";
            httpWebRequest.Timeout = VariablesGlobales.timeout;
            Stream requestStream = httpWebRequest.GetRequestStream();

            requestStream.Write(data, 0, data.Length);
            requestStream.Close();
            WebResponse response = httpWebRequest.GetResponse();

            string responseString = new StreamReader(response.GetResponseStream()).ReadToEnd();

            Response responseJSON = new Response();
            responseJSON = JsonConvert.DeserializeObject<Response>(responseString);

            if (responseJSON.header.AerrorCode.Count == 0)
            {

                byte[] contrasInByte = Convert.FromBase64String(responseJSON.header.cveSesion);
                byte[] password = Cifrado.Crypto.X509Decrypt(contrasInByte, VariablesGlobales.llavePrivada, VariablesGlobales.passwordLlavePrivada);
                string datosEnc = Cifrado.Crypto.desencripta_AES(responseJSON.body.datos, Cifrado.Crypto.convierteByteToBase64String(password));

                if (!String.IsNullOrEmpty(datosEnc))
                {

                    byte[] bytesJson = Convert.FromBase64String(datosEnc);

                    String json = Encoding.UTF8.GetString(bytesJson);

                    EntidadesSync.reqVisitasConfirmar result = JsonConvert.DeserializeObject<EntidadesSync.reqVisitasConfirmar>(json);

                    // Unlike the other calls, success here also requires a non-null, non-empty
                    // confirmation list. A decrypted body with no items returns false.
                    if (result.AVisConfirmar != null)
                    {
                        if (result.AVisConfirmar.Count > 0)
                        {
                            foreach (var item in result.AVisConfirmar)
                            {
                                if (item.accion == int.Parse(VariablesGlobales.datoSatisfactorio))
                                {
                                    // The whole server item is passed on, so the local update can
                                    // use any of its fields, not just a key.
                                    syncBsn.actualizarVisitaDomiciliariaSatisfactorioDescarga(item);
                                }
                            }
                            bsnString = true;
                        }
                    }
                }
            }

            return bsnString;
        }
    }    
}
