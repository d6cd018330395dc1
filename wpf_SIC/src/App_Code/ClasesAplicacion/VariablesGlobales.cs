/*
 * Builds the program's shared settings from the application configuration file and the running
 * executable's folder, and keeps them in static fields that other code reads, such as the
 * consultation-confirmation handler. Inicializar must run first; until it does, every string here
 * is null and timeout is 0. It resolves certificate, private-key and log paths against the
 * executable folder, sets fixed status codes and a request timeout, and forms each web-service
 * endpoint by appending an operation name to one configured base address.
 */
using System;
using System.IO;

namespace wpf_SIC.App_Code.ClasesAplicacion
{
    class VariablesGlobales
    {
        /// <summary>
        /// These hold absolute file paths, plus the key password, and Inicializar fills them; the
        /// confirmation handler passes llavePrivada and passwordLlavePrivada to Crypto.X509Decrypt
        /// to recover the session key.
        /// </summary>
        public static string certificadoCliente;
        public static string certificadoServidor;
        public static string llavePrivada;
        public static string passwordLlavePrivada;
        public static string direccionLog;

        /// <summary>
        /// Status codes are kept as strings, so callers convert them with int.Parse, as the
        /// confirmation handler does when it compares a returned accion with datoSatisfactorio.
        /// </summary>
        public static string datoActualizar;
        public static string datoInsertar;
        public static string datoSatisfactorio;
        /// <summary>
        /// This value is assigned directly to HttpWebRequest.Timeout, which counts milliseconds, so
        /// 1000000 allows about 16.7 minutes per request.
        /// </summary>
        public static int timeout;

        //WebService
        public static string wsRegDispInst;
        public static string wsObtenerUM;
        public static string wsRegistraUM;
        //Pacientes-----------------
        public static string wsEnviarPaciente;
        public static string wsEnviarAntecedentes;
        public static string wsVerificaPacientesFaltantes;
        public static string wsObtenerPacientesFaltantes;
        public static string wsConfirmarPacientesRecibidos;
        //Consultas-----------------
        public static string wsEnviarConsulta;
        public static string wsEnviarInfComplementCita;
        public static string wsVerificaConsultasFaltantes;
        public static string wsObtenerConsultasFaltantes;
        public static string wsConfirmarConsultasRecibidas;
        //Visitas-------------
        public static string wsEnviarVisitaDomiciliaria;
        public static string wsVerificaVisitasFaltantes;
        public static string wsObtenerVisitasFaltantes;
        public static string wsConfirmarVisitasRecibidas;

        /// <summary>
        /// Each setting is read once per call. A missing AppSettings key yields null, which string
        /// concatenation treats as empty, so the path or URL then ends up as just the folder or
        /// just the operation name.
        /// </summary>
        public static void Inicializar()
        {
            certificadoCliente = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
            // Starts from the executable's folder and deletes every "\Debug" and "\Release"
            // substring. For example, C:\app\bin\Debug plus a setting of \cert\cte.cer gives
            // C:\app\bin\cert\cte.cer. No separator is inserted, so the setting has to begin with
            // one.
            certificadoCliente = certificadoCliente.Replace("\\Debug", "").Replace("\\Release", "").Replace("\\Release", "") + System.Configuration.ConfigurationManager.AppSettings["pathCertCte"];

            certificadoServidor = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
            certificadoServidor = certificadoServidor.Replace("\\Debug", "").Replace("\\Release", "") + System.Configuration.ConfigurationManager.AppSettings["pathCertSvr"];
            llavePrivada = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
            llavePrivada = llavePrivada.Replace("\\Debug", "").Replace("\\Release", "") + System.Configuration.ConfigurationManager.AppSettings["pathPrivKeyTHSD"];
            passwordLlavePrivada = System.Configuration.ConfigurationManager.AppSettings["passwordPrivateKey"];
            direccionLog = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
            direccionLog = direccionLog.Replace("\\Debug","").Replace("\\Release", "") + System.Configuration.ConfigurationManager.AppSettings["pathLog"];

            datoInsertar = "2";
            datoActualizar = "3";
            datoSatisfactorio = "10";
            /*******WEBSERVICE*********/
            string direccionWebService = System.Configuration.ConfigurationManager.AppSettings["urlWebService"];
            timeout = 1000000;
            /****************************
             *    MAPEO DE WEB-SERVICE
             * ***************************/
            //Registro y Actualizacion de contraseña.
            wsRegDispInst = direccionWebService + "registraDisposInst";
            // Each endpoint is the base address with the operation name appended directly, so
            // urlWebService must already end with its separator; a base ending in "/" yields base
            // + "obtenerUM".
            wsObtenerUM = direccionWebService + "obtenerUM";
            wsRegistraUM = direccionWebService + "registraUM";

            /*----Pacientes---*/
            wsEnviarPaciente = direccionWebService + "enviarPaciente";
            wsEnviarAntecedentes = direccionWebService + "enviarAntecedentes";
            wsVerificaPacientesFaltantes = direccionWebService + "verificarPacFaltantes";
            wsObtenerPacientesFaltantes = direccionWebService + "obtenerPacFaltantes";
            wsConfirmarPacientesRecibidos = direccionWebService + "confirmarPacRecibidos";

            /*---Consulta----*/
            wsEnviarConsulta = direccionWebService + "enviarConsulta";
            wsEnviarInfComplementCita = direccionWebService + "enviarinfCompCita";
            wsVerificaConsultasFaltantes = direccionWebService + "verificarConsultasFaltantes";
            wsObtenerConsultasFaltantes = direccionWebService + "obtenerConsultasFaltantes";
            wsConfirmarConsultasRecibidas = direccionWebService + "confirmarConsultasRecibidos";

            /*---Visitas--*/
            wsEnviarVisitaDomiciliaria = direccionWebService + "enviarVisitaDomiciliaria";
            wsVerificaVisitasFaltantes = direccionWebService + "verificarVisitasFaltantes";
            wsObtenerVisitasFaltantes = direccionWebService + "obtenerVisitasFaltantes";
            wsConfirmarVisitasRecibidas = direccionWebService + "confirmarVisitasRecibidos";
        }
    }
}
