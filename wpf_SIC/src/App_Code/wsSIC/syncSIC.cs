/*
 * Runs one synchronization pass made of seventeen fixed steps, one after another, on a single
 * thread. Each step object is wrapped in a fresh ProcesaMetodo and run with correProceso against
 * the same Request instance. A step only starts after the previous one has returned. The first
 * exception stops the whole pass and is raised to the caller as a plain Exception.
 */
using System;
using Newtonsoft.Json;

namespace wpf_SIC.App_Code.wsSIC
{
    public class syncSIC
    {
        
        public syncSIC()
        {
            
        }
        /// <summary>
        /// Returns true once every step has finished. There is no path that returns false, so a
        /// caller learns of a failure only through the exception.
        /// </summary>
        public bool ejecutaProcesoSync()
        {
            try
            {
                // Each run starts its own tallies: the callers reset them only after a success, and a
                // download target left by a failed run kept the next run's loop waiting for rows.
                EntidadesSync.Sincronizando.reset();
                // A single Request is created here and handed to all seventeen steps, so anything
                // one step stores on it is seen by the steps that come after.
                Request r1 = new Request();

                procesaMetodoRegistraDisposInst met1 = new procesaMetodoRegistraDisposInst();
                procesaMetodoObtenerUM met2 = new procesaMetodoObtenerUM();
                procesaMetodoRegistraUM met3 = new procesaMetodoRegistraUM();
                procesaMetodoEnviarPaciente met4 = new procesaMetodoEnviarPaciente();
                procesaMetodoEnviarAntecedentes met5 = new procesaMetodoEnviarAntecedentes();
                procesaMetodoVerificarPacientesFaltantes met6 = new procesaMetodoVerificarPacientesFaltantes();
                procesaMetodoObtenerPacientesFaltantes met7 = new procesaMetodoObtenerPacientesFaltantes();
                procesaMetodoConfirmarPacientesRecibidos met8 = new procesaMetodoConfirmarPacientesRecibidos();
                procesaMetodoEnviarConsulta met9 = new procesaMetodoEnviarConsulta();
                procesaMetodoEnviarInfComp met10 = new procesaMetodoEnviarInfComp();
                procesaMetodoVerificarConsultasFaltantes met11 = new procesaMetodoVerificarConsultasFaltantes();
                procesaMetodoObtenerConsultasFaltantes met12 = new procesaMetodoObtenerConsultasFaltantes();
                procesaMetodoConfirmarConsultasRecibidas met13 = new procesaMetodoConfirmarConsultasRecibidas();
                procesaMetodoEnviarVisitaDomiciliaria met14 = new procesaMetodoEnviarVisitaDomiciliaria();
                procesaMetodoVerificarVisitasFaltantes met15 = new procesaMetodoVerificarVisitasFaltantes();
                procesaMetodoObtenerVisitasFaltantes met16 = new procesaMetodoObtenerVisitasFaltantes();
                procesaMetodoConfirmarVisitasRecibidos met17 = new procesaMetodoConfirmarVisitasRecibidos();

                // The order below is the order in which the steps run. For patients, consultations
                // and visits, the verify, obtain and confirm steps each come after their send
                // step. Moving a line changes what the earlier steps have already done when a
                // later step runs.
                ProcesaMetodo ipeticion = new ProcesaMetodo(met1);
                ipeticion.correProceso(r1);
                ipeticion = new ProcesaMetodo(met2);
                ipeticion.correProceso(r1);
                ipeticion = new ProcesaMetodo(met3);
                ipeticion.correProceso(r1);
                ipeticion = new ProcesaMetodo(met4);
                ipeticion.correProceso(r1);
                ipeticion = new ProcesaMetodo(met5);
                ipeticion.correProceso(r1);
                ipeticion = new ProcesaMetodo(met6);
                ipeticion.correProceso(r1);
                ipeticion = new ProcesaMetodo(met7);
                ipeticion.correProceso(r1);
                ipeticion = new ProcesaMetodo(met8);
                ipeticion.correProceso(r1);
                ipeticion = new ProcesaMetodo(met9);
                ipeticion.correProceso(r1);
                ipeticion = new ProcesaMetodo(met10);
                ipeticion.correProceso(r1);
                ipeticion = new ProcesaMetodo(met11);
                ipeticion.correProceso(r1);
                ipeticion = new ProcesaMetodo(met12);
                ipeticion.correProceso(r1);
                ipeticion = new ProcesaMetodo(met13);
                ipeticion.correProceso(r1);
                ipeticion = new ProcesaMetodo(met14);
                ipeticion.correProceso(r1);
                ipeticion = new ProcesaMetodo(met15);
                ipeticion.correProceso(r1);
                ipeticion = new ProcesaMetodo(met16);
                ipeticion.correProceso(r1);
                ipeticion = new ProcesaMetodo(met17);
                ipeticion.correProceso(r1);

                // This line is reached only when all seventeen correProceso calls return. If any
                // of them throws, the catch below raises a new Exception that carries only the
                // original message, so callers lose the original exception type and stack trace.
                return true;

            }
            catch(Exception e)
                {throw new Exception(e.Message);}

        }
    }
}
