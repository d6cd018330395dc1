/*
 * Downloads patients from a web service in repeated passes and stores them locally. Each pass
 * POSTs the Request after cifraRequest and reads the reply. It then decrypts the reply in two
 * steps: the session key through Crypto.X509Decrypt, then the body through Crypto.desencripta_AES
 * under that key. The result is parsed into entPacienteDescarga items. Each item whose accion
 * matches the insert or update code is written through bsnSincronizar, and its outcome is counted
 * in two stored counters: slot 1 for success, slot 2 for failure. Passes repeat while the
 * counters' sum trails Sincronizando's pacientesDescargar and keeps growing.
 */
namespace wpf_SIC.App_Code.wsSIC
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Text;
    using wpf_SIC.App_Code.Business;
    using wpf_SIC.App_Code.Cifrado;
    using wpf_SIC.App_Code.ClasesAplicacion;
    using wpf_SIC.App_Code.EntidadesSync;

    internal class procesaMetodoObtenerPacientesFaltantes : IProcesaPeticion
    {
        /// <summary>
        /// Returns false on every path that completes, whatever was saved; progress shows only in
        /// the stored counters. Exceptions from the HTTP call, decryption or parsing are not caught
        /// here.
        /// </summary>
        public bool ProcesaPeticion(Request request)
        {
            bool retorna = false;
            // Starts at 0, so after the first pass any stored total above 0 counts as progress.
            int numPacientesActual = 0;

            Sincronizando obj = Sincronizando.getInstance();
            // Target total, read once from the shared Sincronizando instance. For example, with a
            // target of 10 and counters summing 6 after a first pass that began at 0, another pass
            // runs; the loop stops once the sum reaches 10.
            int numPacientes = obj.pacientesDescargar;

            // The loop exits when the stored counters reach the target, or when a pass leaves the
            // count unchanged: an error reply, or a body that fails to decrypt.
            int numPacientesAntes;
            do
            {
                // If a pass stores nothing, including when every item is skipped for its accion,
                // numPacientesActual still equals this snapshot.
                numPacientesAntes = numPacientesActual;
                //recuperar los registros de los pacientes
                ReqPaciente objPacientes = new ReqPaciente();
                // The same device key goes into both cveDispositivo and cveRefDisp of the header.
                string strcveDisp = new bsnAcceso().obtenerDispositivo();

                //asignar lo requerido
                objPacientes.APaciente = new List<PacienteSync>();

                //instanciar post y obtener registros del cliente
                request.header.cveDispositivo = strcveDisp;
                request.header.cveRefDisp = strcveDisp;
                // The same request object is reused on every pass, so its header and body.datos
                // are reassigned here before cifraRequest runs again. The body carries only an
                // empty APaciente list.
                request.body.datos = JsonConvert.SerializeObject(objPacientes);

                //cifrar peticion
                request.cifraRequest();

                /// convertir la peticion a formato JSON y convertir en arreglo de bytes
                string myJson = JsonConvert.SerializeObject(request);
                // This serializes the whole Request after cifraRequest has run, as UTF-8 bytes.
                byte[] array = System.Text.Encoding.UTF8.GetBytes(myJson);
                /// crear peticion al webservice
                HttpWebRequest peticion = (HttpWebRequest)WebRequest.Create(
                    VariablesGlobales.wsObtenerPacientesFaltantes);
                peticion.Method = "POST";
                peticion.ContentType = "application/json";
                // HttpWebRequest.Timeout is in milliseconds and covers GetRequestStream and
                // GetResponse; when it expires, a WebException escapes this method.
                peticion.Timeout = VariablesGlobales.timeout;

                /// enviar peticion por POST
                Stream dataStream = peticion.GetRequestStream();
                dataStream.Write(array, 0, array.Length);
                // The request stream has to be closed before GetResponse so that the body is
                // complete when the request is sent.
                dataStream.Close();

                /// recuperar la respuesta
                WebResponse RespuestaRemota = peticion.GetResponse();
                // GetResponse throws WebException for HTTP error statuses, so only successful
                // replies reach this read.
                string myObjson = new StreamReader(RespuestaRemota.GetResponseStream()).ReadToEnd();
                RespuestaRemota.Close();

                ///convertir respuesta a tipo Response
                Response Rp = new Response();
                Rp = JsonConvert.DeserializeObject<Response>(myObjson);

                // Only an empty AerrorCode list counts as success, so the header must carry a
                // non-null list; cveSesion and body.datos are read only on this path.
                if (Rp.header.AerrorCode.Count == 0)
                {
                    //descifrar llave de sesion y desifrar body
                    byte[] cveSesionCifrada = Convert.FromBase64String(Rp.header.cveSesion);

                    // cveSesion is Base64 text of an encrypted session key, which is decrypted
                    // with the private key and password held in VariablesGlobales. The key bytes
                    // are then re-encoded to Base64 because desencripta_AES takes the key in that
                    // form.
                    byte[] cveSesionDescifrada = Crypto.X509Decrypt(
                        cveSesionCifrada,
                        VariablesGlobales.llavePrivada,
                        VariablesGlobales.passwordLlavePrivada);

                    // A null or empty result stops the pass with no saves; a non-empty result is
                    // itself Base64 text wrapping UTF-8 JSON.
                    string cadenaDescifrada = Crypto.desencripta_AES(
                        Rp.body.datos,
                        Crypto.convierteByteToBase64String(cveSesionDescifrada));

                    //si se descifra la cadena 
                    if (!string.IsNullOrEmpty(cadenaDescifrada))
                    {
                        //traducir de base 64
                        byte[] arrayRecibo = Convert.FromBase64String(cadenaDescifrada);
                        //convertir a objeto
                        string objJSon = Encoding.UTF8.GetString(arrayRecibo);

                        //si hay pcientes los inserta o actualiza
                        entPacienteReqListaDescarga objPacientesResp = JsonConvert.DeserializeObject<entPacienteReqListaDescarga>(objJSon);
                        // The reply is read as entPacienteReqListaDescarga, and APaciente must be
                        // present because a null list makes the foreach throw. An empty list saves
                        // nothing, leaves the counters as they were and ends the loop.
                        List<entPacienteDescarga> pacientes = objPacientesResp.APaciente;

                        // These hold the stored counters as read just before each save, not a
                        // running tally kept by this call.
                        int pacientesExitosos = 0;
                        int pacientesFallidos = 0;
                        foreach (entPacienteDescarga item in pacientes)
                        {
                            /// verificar el caso
                            /// 
                            if (item.accion > 0)
                            {
                                // Both codes come from VariablesGlobales as strings and are parsed
                                // for every item; int.Parse throws FormatException on a
                                // non-numeric setting. Items with accion of 0 or less, including
                                // the -1 default when the reply omits accion, are skipped and
                                // never counted.
                                if (item.accion == int.Parse(VariablesGlobales.datoInsertar))
                                {
                                    /// 1.- insertar el paciente
                                    bool correcto = false;
                                    // Counters are re-read for each item so that the +1 below
                                    // builds on the stored value; for example, slot 1 at 4 plus a
                                    // successful insert writes 5.
                                    pacientesExitosos = new bsnSincronizar().obtenerNumActualPacDescarga(1);
                                    pacientesFallidos = new bsnSincronizar().obtenerNumActualPacDescarga(2);

                                    // The patient row is saved first; basal records and
                                    // antecedents follow only when that save succeeds, all keyed
                                    // by item.cvePaciente.
                                    correcto = new bsnSincronizar().grabarPacientePorDescarga(item);
                                    if (correcto)
                                    {
                                        if (item.bDisl != null)
                                        {                                                                                        /// 3.-p basal dislipidemia 
                                            // The results of the basal and antecedent saves are
                                            // ignored, so the counters reflect only the patient
                                            // row.
                                            new bsnSincronizar().grabarPacBasalDislipDescarga(item.bDisl, item.cvePaciente);
                                        }

                                        if (item.bDM != null)
                                        {
                                            /// 4.-p basal dm
                                            new bsnSincronizar().grabarPacBasalDmDescarga(item.bDM, item.cvePaciente);
                                        }

                                        if (item.bHTA != null)
                                        {
                                            /// 5.-p basal hta
                                            new bsnSincronizar().grabarPacBasalHTADescarga(item.bHTA, item.cvePaciente);
                                        }

                                        if (item.bObe != null)
                                        {
                                            /// 6.-p basal obesidad
                                            new bsnSincronizar().grabarPacBasalObeDescarga(item.bObe, item.cvePaciente);
                                        }

                                        if (item.bSM != null)
                                        {
                                            /// 7.- p basal del padecimiento default
                                            new bsnSincronizar().grabarPacBasalSMDescarga(item.bSM, item.cvePaciente);
                                        }

                                        if (item.AFam != null && item.AFam.Count > 0)
                                        {
                                            /// 9.- antecedentes familiares
                                            new bsnSincronizar().grabarAntecedentesFamiliares(item.AFam, item.cvePaciente);
                                        }

                                        if (item.APers != null && item.APers.Count > 0)
                                        {
                                            /// 10.- antecedentes personales
                                            new bsnSincronizar().grabarAntecedentesPersonales(item.APers, item.cvePaciente);
                                        }
                                    }

                                    if (correcto)
                                    {
                                        // Slot 1 counts successful patients and slot 2 failed
                                        // ones; their sum is what the loop compares with
                                        // pacientesDescargar.
                                        new bsnSincronizar().actualizarPacDescarga(1, pacientesExitosos + 1);
                                    }
                                    else if (!correcto)
                                    {
                                        new bsnSincronizar().actualizarPacDescarga(2, pacientesFallidos + 1);
                                    }
                                }

                                if (item.accion == int.Parse(VariablesGlobales.datoActualizar))
                                {
                                    bool correcto = false;

                                    pacientesExitosos = new bsnSincronizar().
                                        obtenerNumActualPacDescarga(1);
                                    pacientesFallidos = new bsnSincronizar().
                                        obtenerNumActualPacDescarga(2);

                                    // Unlike the insert path, the basal and antecedent writes
                                    // below run whether or not the patient update succeeded.
                                    correcto = new bsnSincronizar().
                                        actualizarPacientePorDescarga(item);

                                    if (item.bDisl != null)
                                    {
                                        // Each basal record is written only when tienePadecimiento
                                        // returns 0 for this patient and the given name; any other
                                        // result leaves the stored basal untouched.
                                        if (new bsnControl().tienePadecimiento(item.cvePaciente, "DBasalDislipidemia") == 0)
                                        {
                                            /// 3.-p basal dislipidemia 
                                            new bsnSincronizar().grabarPacBasalDislipDescarga(item.bDisl, item.cvePaciente);
                                        }
                                    }
                                    if (item.bDM != null)
                                    {
                                        if (new bsnControl().tienePadecimiento(item.cvePaciente, "DBasalDM") == 0)
                                        {
                                            /// 4.-p basal dm
                                            new bsnSincronizar().grabarPacBasalDmDescarga(item.bDM, item.cvePaciente);
                                        }
                                    }
                                    if (item.bHTA != null)
                                    {
                                        if (new bsnControl().tienePadecimiento(item.cvePaciente, "DBasalHTA") == 0)
                                        {
                                            /// 5.-p basal hta
                                            new bsnSincronizar().grabarPacBasalHTADescarga(item.bHTA, item.cvePaciente);
                                        }
                                    }
                                    if (item.bObe != null)
                                    {
                                        if (new bsnControl().tienePadecimiento(item.cvePaciente, "DBasalObesidad") == 0)
                                        {
                                            /// 6.-p basal obesidad
                                            new bsnSincronizar().grabarPacBasalObeDescarga(item.bObe, item.cvePaciente);
                                        }
                                    }
                                    if (item.bSM != null)
                                    {
                                        if (new bsnControl().tienePadecimiento(item.cvePaciente, "DBasalSM") == 0)
                                        {
                                            /// 7.-p basal metabolico
                                            new bsnSincronizar().grabarPacBasalSMDescarga(item.bSM, item.cvePaciente);
                                        }
                                    }

                                    if (item.AFam != null && item.AFam.Count > 0)
                                    {
                                        //eliminar los antecedentes familiares para actualizarlos
                                        if (new bsnAntecedentesFamiliares().eliminarFamiliares(item.cvePaciente))
                                        {
                                            /// 9.- antecedentes familiares
                                            new bsnSincronizar().grabarAntecedentesFamiliares(item.AFam, item.cvePaciente);
                                        }
                                    }

                                    if (item.APers != null && item.APers.Count > 0)
                                    {
                                        //eliminar los antecedentes personales para actualizarlos
                                        if (new bsnAntecedentesPersonales().eliminarPersonales(item.cvePaciente))
                                        {
                                            /// 10.- antecedentes personales
                                            new bsnSincronizar().grabarAntecedentesPersonales(item.APers, item.cvePaciente);
                                        }
                                    }

                                    if (correcto)
                                    {
                                        // As in the insert path, this counts by the patient
                                        // update's result alone.
                                        new bsnSincronizar().actualizarPacDescarga(1, pacientesExitosos + 1);
                                    }
                                    else if (!correcto)
                                    {
                                        new bsnSincronizar().actualizarPacDescarga(2, pacientesFallidos + 1);
                                    }
                                }
                            }
                        }
                        // The loop measures progress by the stored total of both slots, read once
                        // after all items of the pass; that total includes counts stored by
                        // earlier passes.
                        numPacientesActual = new bsnSincronizar().obtenerNumActualPacDescarga(1) + new bsnSincronizar().obtenerNumActualPacDescarga(2);
                    }
                }
            } while (numPacientesActual < numPacientes && numPacientesActual > numPacientesAntes);
            return retorna;
        }
    }
}
