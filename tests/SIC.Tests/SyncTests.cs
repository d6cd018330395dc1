extern alias servicio;

using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.ClasesAplicacion;
using wpf_SIC.App_Code.Entidades;
using wpf_SIC.App_Code.EntidadesSync;
using wpf_SIC.App_Code.wsSIC;
using Xunit;

namespace SIC.Tests
{
    // MainWindow's "Sincronizar": syncSIC.ejecutaProcesoSync against the SICService stand-in, then
    // the pending-changes check and the run's totals, as MainWindow.llamarObjetos reads them.
    public class SyncTests
    {
        // VariablesGlobales as Inicializar fills it, with the stand-in's address on this port and
        // the development keys of stubs/SICService.
        private static void Configura(int puerto)
        {
            VariablesGlobales.Inicializar();
            foreach (FieldInfo ws in typeof(VariablesGlobales).GetFields().Where(f => f.Name.StartsWith("ws")))
                ws.SetValue(null, "http://127.0.0.1:" + puerto + "/v3/SICService.svc/" + ws.GetValue(null));
            VariablesGlobales.certificadoCliente = Path.Combine(AppContext.BaseDirectory, "servidor.cer");
            VariablesGlobales.llavePrivada = Path.Combine(AppContext.BaseDirectory, "cliente.p12");
            VariablesGlobales.passwordLlavePrivada = "sicdev";
            VariablesGlobales.direccionLog = Path.Combine(Path.GetTempPath(), "sic-sync-");
        }

        // The stand-in on a free port of this machine, with empty storage.
        private static HttpListener Servicio()
        {
            int puerto = PuertoLibre();
            HttpListener servicio = servicio::SICService.Servicio.Iniciar(puerto);
            Configura(puerto);
            return servicio;
        }

        private static int PuertoLibre()
        {
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            int puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            return puerto;
        }

        // MainWindow.llamarObjetos; a loop that never ends fails here instead of hanging the run.
        private static DataRow Sincroniza()
        {
            Task sync = Task.Run(() => new syncSIC().ejecutaProcesoSync());
            Assert.True(sync.Wait(TimeSpan.FromSeconds(60)), "la sincronización no terminó");
            Assert.Equal(0, new bsnSincronizar().hayCambiosPendientes());
            DataRow totales = new bsnSincronizar().obtenerDatosSincronizacion().Rows[0];
            Sincronizando.reset();
            return totales;
        }

        private static string Estatus(string tabla, string cvePaciente)
        {
            DataTable filas = new DataConexion().EjecutaSPconParametros("SELECT cveEstatus FROM " + tabla + " WHERE cvePaciente = @cvePaciente", new[] { new OleDbParameter("@cvePaciente", cvePaciente) });
            return string.Join(",", filas.Rows.Cast<DataRow>().Select(f => f[0].ToString()));
        }

        private static string Totales(DataRow fila, params string[] columnas)
        {
            return string.Join(",", columnas.Select(c => fila[c].ToString()));
        }

        // Device A uploads a patient with history and baselines, its consultation with drugs,
        // non-drug treatments and complications, and a home visit; device B of the same unit
        // receives them all and confirms them, then receives A's later edit of the patient.
        [Fact]
        public void UnDispositivoSubeYOtroDeLaMismaUnidadRecibeYConfirma()
        {
            HttpListener servicio = Servicio();
            try
            {
                string baseA = BaseDatos.Activada("DISPOSITIVO-A");
                Paciente paciente = Captura.Completo("RAUL", "SOTO", "VEGA", DateTime.Today.AddDays(-40), DateTime.Today.AddDays(-3).AddHours(15));
                VisitaDom visita = new VisitaDom { cvePaciente = paciente.cvePaciente, cveVisita = 1, fecVisita = DateTime.Today.AddHours(11), resultadovisita = 1, fecproxcita = new DateTime(1000, 1, 1), observaciones = "Se le encontró", cveEstatus = 1, fecCaptura = DateTime.Now };
                Assert.True(new bsnVisitaDom().grabarRegistroPacienteVisitaDomiciliaria(visita));

                DataRow subida = Sincroniza();
                Assert.Equal("1,1,0,1,1,0,1,1,0,0,0,0", Totales(subida, "pacientesTotales", "pacientesEnviados", "pacientesEnviadosError", "consultasTotales", "consultasEnviadas", "consultasEnviadasError", "visitasTotales", "visitasEnviadas", "visitasEnviadasError", "pacientesDescarga", "consultasDescarga", "visitasDescarga"));
                foreach (string tabla in new[] { "DPaciente", "DControl", "DTraFarma", "DTraNoFarma", "DComplicaciones", "DResultadoVisDom", "DAntecedentesFam", "DAntecedentesPers" })
                    Assert.All(Estatus(tabla, paciente.cvePaciente).Split(','), e => Assert.Equal("10", e));
                Assert.Null(new bsnSincronizar().obtenerDatosDispositivoInstalacion());
                Assert.Equal("MCSSA000003", new bsnAcceso().cargaUnidadesxJurisdiccion("15", "3").Rows[0]["clues"]);
                // log_in's USB restore syncs before login, with no unit: the synced visit is not sent again.
                varGlobales.clue = null;
                Assert.Equal("0,0", Totales(Sincroniza(), "visitasTotales", "visitasEnviadas"));

                string baseB = BaseDatos.Activada("DISPOSITIVO-B");
                DataRow descarga = Sincroniza();
                Assert.Equal("0,1,1,0,1,1,0,1,1,0", Totales(descarga, "pacientesTotales", "pacientesDescarga", "pacientesDescOk", "pacientesDescError", "consultasDescarga", "consultasDescOk", "consultasDescError", "visitasDescarga", "visitasDescOk", "visitasDescError"));
                Assert.Equal("10", Estatus("DPaciente", paciente.cvePaciente));
                Assert.Equal("10", Estatus("DControl", paciente.cvePaciente));
                Assert.Equal("10,10", Estatus("DTraFarma", paciente.cvePaciente));
                Assert.Equal("10,10", Estatus("DTraNoFarma", paciente.cvePaciente));
                Assert.Equal("10", Estatus("DComplicaciones", paciente.cvePaciente));
                Assert.Equal("10", Estatus("DResultadoVisDom", paciente.cvePaciente));
                Assert.Equal("10,10", Estatus("DAntecedentesFam", paciente.cvePaciente));
                Assert.Equal("10,10", Estatus("DAntecedentesPers", paciente.cvePaciente));
                DataRow recibido = new bsnPaciente().obtenerDatosPaciente(paciente).Rows[0];
                Assert.Equal("SOTO VEGA 1.62", recibido["aPaterno"] + " " + recibido["aMaterno"] + " " + recibido["talla"]);
                foreach (string basal in new[] { "DBasalDM", "DBasalHTA", "DBasalObesidad", "DBasalDislipidemia", "DBasalSM" })
                    Assert.Equal(1, new bsnControl().tienePadecimiento(paciente.cvePaciente, basal));

                // A edits the patient (registro: status 3 once synced) and replaces its history;
                // B gets the update and the new history.
                BaseDatos.Usar(baseA);
                paciente.domicilioPrimario = "Calle Dos 20";
                paciente.cveEstatus = string.IsNullOrEmpty(new bsnPaciente().verificarEstatusSincronizacion(paciente)) ? 1 : 3;
                Assert.True(new bsnPaciente().actualizarRegistroPaciente(paciente));
                Captura.Antecedentes(paciente, DateTime.Today.AddDays(-40), new[] { 9 }, new[,] { { 3, 2 } });
                Assert.Equal("1,1", Totales(Sincroniza(), "pacientesTotales", "pacientesEnviados"));
                BaseDatos.Usar(baseB);
                Assert.Equal("1,1", Totales(Sincroniza(), "pacientesDescarga", "pacientesDescOk"));
                Assert.Equal("Calle Dos 20", new bsnPaciente().obtenerDatosPaciente(paciente).Rows[0]["domicilioPrimario"]);
                Assert.Equal("10", Estatus("DAntecedentesFam", paciente.cvePaciente));
                Assert.Equal("10", Estatus("DAntecedentesPers", paciente.cvePaciente));
            }
            finally
            {
                servicio.Stop();
            }
        }

        // Rows the upload counts must also be in its batch, or the loop does not end: a baseline
        // stored with no admission date (the screens' empty date) and a consultation saved through
        // its first part only.
        [Fact]
        public void BasalSinFechaYConsultaSinSegundaParteSeSuben()
        {
            HttpListener servicio = Servicio();
            try
            {
                BaseDatos.Activada();
                Paciente paciente = Captura.Registro("ANA", "RIOS", "MAR", 60);
                Captura.Basales(paciente, DateTime.Today.AddDays(-10), null, null);
                BBasalDM dm = BBasalDM.getInstance();
                dm.fecIngreso = new DateTime(1000, 1, 1);
                Assert.True(new bsnBasales().actualizarBasalDM(dm, paciente.cvePaciente));
                Captura.ConsultaParte1(paciente, DateTime.Today.AddHours(9));

                DataRow subida = Sincroniza();
                Assert.Equal("1,1,1,1", Totales(subida, "pacientesTotales", "pacientesEnviados", "consultasTotales", "consultasEnviadas"));
                Assert.Equal("10", Estatus("DPaciente", paciente.cvePaciente));
                Assert.Equal("10", Estatus("DControl", paciente.cvePaciente));
            }
            finally
            {
                servicio.Stop();
            }
        }

        // The upload of pending history and treatment of synced patients takes only the chosen
        // unit's patients, on every branch of its condition.
        [Fact]
        public void LaSubidaDeUnaUnidadNoTomaPendientesDeOtra()
        {
            BaseDatos.Activada();
            Captura.Completo("LUZ", "PAZ", "SOL", DateTime.Today.AddDays(-20), DateTime.Today.AddDays(-1).AddHours(9));
            BaseDatos.Ejecutar("UPDATE DPaciente SET cveEstatus = 10; UPDATE DControl SET cveEstatus = 10");
            Assert.Single(new bsnSincronizar().obtenerAntecedentes());
            Assert.Single(new bsnSincronizar().obtenerInfComplementariaCita());
            varGlobales.clue = "DFSSA000002";
            Assert.Empty(new bsnSincronizar().obtenerAntecedentes());
            Assert.Empty(new bsnSincronizar().obtenerInfComplementariaCita());
        }

        // MainWindow's catch: with no service listening the sync throws its message and nothing
        // local is marked as sent; pressing Sincronizar again once the service answers ends, even
        // with the download target a run that failed later (after verificarPacFaltantes) leaves.
        [Fact]
        public void SinServicioFallaSinMarcarNadaYElReintentoTermina()
        {
            int puerto = PuertoLibre();
            Configura(puerto);
            BaseDatos.Activada();
            Paciente paciente = Captura.Completo("LUZ", "MORA", "PAZ", DateTime.Today.AddDays(-20), DateTime.Today.AddDays(-1).AddHours(10));
            Exception error = Assert.Throws<Exception>(() => new syncSIC().ejecutaProcesoSync());
            Assert.False(string.IsNullOrEmpty(error.Message));
            Assert.Equal("1", Estatus("DPaciente", paciente.cvePaciente));
            Assert.Equal("1", Estatus("DControl", paciente.cvePaciente));
            Assert.Equal(2, new bsnSincronizar().hayCambiosPendientes());
            Assert.NotNull(new bsnSincronizar().obtenerDatosDispositivoInstalacion());

            Sincronizando.getInstance().pacientesDescargar = 1;
            HttpListener servicio = servicio::SICService.Servicio.Iniciar(puerto);
            try
            {
                Assert.Equal("1,1,0", Totales(Sincroniza(), "pacientesEnviados", "consultasEnviadas", "pacientesDescarga"));
            }
            finally
            {
                servicio.Stop();
            }
        }
    }
}
