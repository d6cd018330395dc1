/*
 * Tests that run each report query of bsnReportes, and the history of bsnPaciente, on three
 * patients captured through the Captura helpers, then check selected values and row order.
 * Capturados builds those patients and returns their keys in a fixed order (LOPEZ, ZAPATA, NUNEZ)
 * that every test indexes. Campos loads a report definition from the Reportes folder next to the
 * test binaries and checks that one of its datasets names exactly the columns the queries return,
 * in the same order.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.Entidades;
using Xunit;

namespace SIC.Tests
{
    // The report jobs, through bsnReportes (and bsnPaciente for the history) as the report windows
    // call them, on patients captured as the capture windows do, and each report definition's
    // fields against the columns its query returns.
    public class ReportesTests
    {
        /// <summary>
        /// Fixed dates, so report columns such as dates and years of evolution have known values.
        /// </summary>
        private static readonly DateTime Ingreso = new DateTime(2024, 1, 10);
        /// <summary>
        /// The second LOPEZ consultation, at 09:15 on 12/02/2024.
        /// </summary>
        private static readonly DateTime Segunda = new DateTime(2024, 2, 12, 9, 15, 0);

        // LOPEZ: the four diseases (and so SM), consultations on 10/01/2024 and 12/02/2024.
        // ZAPATA, 66: hypertension only, one consultation today that discharges him (reason 3).
        // NUNEZ: registered, no consultation.
        private static string[] Capturados()
        {
            // Called first, before any patient is captured.
            BaseDatos.Activada();
            Paciente lopez = Captura.Completo("ANA", "LOPEZ", "RUIZ", Ingreso, Ingreso.AddHours(10.5));
            // nuevaConsulta makes the next Captura.Consulta add consultation 2.
            lopez.nuevaConsulta = true;
            Captura.Consulta(lopez, Segunda);
            string cveLopez = lopez.cvePaciente;
            Paciente zapata = Captura.Registro("LUIS", "ZAPATA", "MORA", 66);
            // Only the HTA date is given, so ZAPATA has hypertension only.
            Captura.Basales(zapata, null, Ingreso, null);
            Captura.Dislipidemia(zapata, null);
            // The third argument is the discharge reason, 3, on his only consultation.
            Captura.Consulta(zapata, DateTime.Now, 3);
            string cveZapata = zapata.cvePaciente;
            return new[] { cveLopez, cveZapata, Captura.Registro("EVA", "NUNEZ", "PAZ", 40).cvePaciente };
        }

        /// <summary>
        /// Compares the distinct column names of all the tables, in order of appearance, with the
        /// DataField values of the dataset named dataSet; the comparison is on sequences, so order
        /// matters, and when two query forms share a dataset their columns are joined before
        /// comparing.
        /// </summary>
        private static void Campos(string rdlc, string dataSet, params DataTable[] tablas)
        {
            XNamespace ns = "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition";
            XElement definicion = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Reportes", rdlc)).Root.Element(ns + "DataSets")
                .Elements(ns + "DataSet").Single(d => (string)d.Attribute("Name") == dataSet);
            Assert.Equal(tablas.SelectMany(t => t.Columns.Cast<DataColumn>()).Select(c => c.ColumnName).Distinct(),
                definicion.Descendants(ns + "DataField").Select(c => c.Value));
        }

        /// <summary>
        /// Keeps the row order of the query, unlike the sorting helper of CapturaTests, so tests
        /// check the order the report shows.
        /// </summary>
        private static string[] Columna(DataTable tabla, string columna)
        {
            return tabla.Rows.Cast<DataRow>().Select(r => r[columna].ToString()).ToArray();
        }

        [Fact]
        public void ReportePacienteDaSuEncabezadoSusBasalesYSusCitasDeLaUltimaALaPrimera()
        {
            string[] cve = Capturados();
            bsnReportes reportes = new bsnReportes();
            DataTable encabezado = reportes.reportePacienteEncabezado(cve[0], BaseDatos.Clues);
            DataTable pacientes = reportes.reportePaciente(cve[0], BaseDatos.Clues);
            DataTable citas = reportes.reportePacienteCitas(cve[0], BaseDatos.Clues);

            Assert.Equal(3, encabezado.Rows[0]["esis"]);
            // maxFecCita is the second consultation's full date and time.
            Assert.Equal(Segunda, encabezado.Rows[0]["maxFecCita"]);
            DataRow basal = pacientes.Rows.Cast<DataRow>().Single();
            // Years of evolution are counted from 2021 to the current year, so this expected value
            // changes each year.
            Assert.Equal(new object[] { 2, DateTime.Now.Year - 2021, 140, 150, 82.5, 240, Ingreso },
                new[] { basal["tipo"], basal["aniosEvolucdm"], basal["glucemia"], basal["sistolica"], basal["peso"], basal["colesTotal"], basal["fecIngresosm"] });
            // Consultations come last to first: 2, then 1.
            Assert.Equal(new[] { "2", "1" }, Columna(citas, "cveCita"));
            Assert.Equal(new object[] { 2, 2, 1, 1 }, new[] { citas.Rows[0]["noFarma"], citas.Rows[0]["farma"], citas.Rows[0]["comp"], citas.Rows[0]["gam"] });
            // A patient with no consultation has no report (the window says so).
            Assert.Equal(0, reportes.reportePaciente(cve[2], BaseDatos.Clues).Rows.Count);

            Campos("repPaciente.rdlc", "encabezado", encabezado);
            Campos("repPaciente.rdlc", "pacientes", pacientes);
            Campos("repPaciente.rdlc", "citas", citas);
        }

        [Fact]
        public void ReporteUNEMEDaCadaTipoDeConsultaConElDomicilioYLaUnidad()
        {
            string[] cve = Capturados();
            bsnReportes reportes = new bsnReportes();
            // Three consultation types, with keys 1 to 3.
            Assert.Equal(new[] { "1", "2", "3" }, Columna(reportes.obtenerTipoConsultaUNEME(), "cveTipo"));
            DataTable primera = reportes.reporteCriteriosUNEME(BaseDatos.Clues, "1");
            DataTable segunda = reportes.reporteCriteriosUNEME(BaseDatos.Clues, "2");
            DataTable unidad = reportes.obtieneDatosUnidad(BaseDatos.Clues);

            // Both patients have a consultation of type 1; ordering by "is ZAPATA" puts LOPEZ
            // first whatever order the query returns.
            Assert.Equal(new[] { cve[0], cve[1] }, Columna(primera, "cvePaciente").OrderBy(c => c == cve[1]));
            DataRow fila = segunda.Rows.Cast<DataRow>().Single();
            // Only LOPEZ has a second consultation; FecCita holds the date without the time.
            Assert.Equal(new object[] { cve[0], 2, Segunda.Date, 3, 1, 1, 1, 1, 1, 2, 1, "Calle Uno 10", "5512345678" },
                new[] { fila["cvePaciente"], fila["cveCita"], fila["FecCita"], fila["estatus"], fila["diabeticos"], fila["hipertensos"], fila["obe"], fila["dislip"],
                        fila["sindrome"], fila["medicamentos"], fila["complicaciones"], fila["domicilioprimario"], fila["celular"] });
            // No patient has a third consultation.
            Assert.Equal(0, reportes.reporteCriteriosUNEME(BaseDatos.Clues, "3").Rows.Count);
            Assert.Equal("CENTRO DE SALUD UNO", unidad.Rows[0]["descripcion"]);

            Campos("repPacienteUNEME.rdlc", "dtUneme", primera);
            Campos("repPacienteUNEME.rdlc", "dtUnidad", unidad);
        }

        // Every consultation, the last one, its indicators; then each filter of retornaWhere,
        // the date range (as #MM/dd/yyyy# literals) and "hoy", the way repPacienteNominal passes them.
        [Fact]
        public void ReporteNominalDaCadaFormaYAplicaSusFiltros()
        {
            string[] cve = Capturados();
            bsnReportes reportes = new bsnReportes();
            // dia is the second consultation's date in the current culture's short format, passed
            // as both start and end of the range.
            string c = BaseDatos.Clues, dia = Segunda.ToShortDateString();
            // The second argument picks the report form: "1" every consultation, "2" the last one,
            // "3" the indicators.
            DataTable todas = reportes.reporteNominal(c, "1", "", "", "", false, "", "");
            DataTable ultima = reportes.reporteNominal(c, "2", "", "", "", false, "", "");
            DataTable indicadores = reportes.reporteNominal(c, "3", "", "", "", false, "", "");

            Assert.Equal(new[] { "LOPEZ", "LOPEZ", "ZAPATA" }, Columna(todas, "aPaterno"));
            Assert.Equal(new[] { "1", "3", "4" }, Columna(todas, "estatus").OrderBy(e => e));
            // LOPEZ's last consultation is 2 and ZAPATA's is 1; the ordering puts "1" last.
            Assert.Equal(new[] { "2", "1" }, Columna(ultima, "cveCita").OrderBy(x => x == "1"));
            DataRow lopez = indicadores.Select("cvePaciente = '" + cve[0] + "'").Single();
            Assert.Equal(new object[] { 2, 0, 0, 1, 1, 2 }, new[] { lopez["sobrepeso"], lopez["referencia"], lopez["baja"], lopez["vacuna"], lopez["gamec"], lopez["cDM"] });
            // ZAPATA's discharge reason 3 appears as baja.
            Assert.Equal(3, indicadores.Select("cvePaciente = '" + cve[1] + "'").Single()["baja"]);

            // A filter value in the third position keeps LOPEZ, in the fourth or fifth keeps
            // ZAPATA.
            Assert.Equal(new[] { cve[0] }, Columna(reportes.reporteNominal(c, "2", "5", "", "", false, "", ""), "cvePaciente"));
            Assert.Equal(new[] { cve[1] }, Columna(reportes.reporteNominal(c, "2", "", "5", "", false, "", ""), "cvePaciente"));
            Assert.Equal(new[] { cve[1] }, Columna(reportes.reporteNominal(c, "3", "", "", "4", false, "", ""), "cvePaciente"));
            // A range of one day keeps only the consultation on 12/02/2024.
            Assert.Equal(new[] { "2" }, Columna(reportes.reporteNominal(c, "1", "", "", "", false, dia, dia), "cveCita"));
            // The flag keeps the consultation captured today, ZAPATA's.
            Assert.Equal(new[] { cve[1] }, Columna(reportes.reporteNominal(c, "1", "", "", "", true, "", ""), "cvePaciente"));

            // Both forms feed the same dataset, so their columns are checked together.
            Campos("repPacienteNominal.rdlc", "dtNominal", todas, ultima);
            Campos("repPacienteNominalIndicadores.rdlc", "dtNominal", indicadores);
        }

        // repPacientePadecimiento: each disease of its combo finds the patients that have it, with
        // their control of that disease in the codes of the control combo (1 C, 2 NC).
        [Fact]
        public void ReportePorPadecimientoDaLosPacientesDeCadaPadecimientoYSuControl()
        {
            string[] cve = Capturados();
            bsnReportes reportes = new bsnReportes();
            Assert.Equal(new[] { "1", "2", "3", "4", "5" }, Columna(reportes.obtenerPadecimientos1(), "cvePatologia"));
            // Counts of last-consultation rows per disease code: 2 for code 1 and 1 for each of
            // the others.
            Assert.Equal(new[] { 2, 1, 1, 1, 1 }, new[] { "1", "2", "3", "4", "5" }
                .Select(p => reportes.reporteNominal(BaseDatos.Clues, "2", p, "", "", false, "", "").Rows.Count));
            DataTable obesidad = reportes.reporteNominal(BaseDatos.Clues, "2", "3", "", "", false, "", "");
            // Control code 2 is the one obtenerTipoControl describes as "No controlado".
            Assert.Equal(new[] { "2" }, Columna(obesidad, "controlObesidad"));
            Assert.Equal("No controlado", reportes.obtenerTipoControl().Select("cveControl = 2").Single()["descripcion"]);

            Campos("rptPadecimiento.rdlc", "dtPacientes", obesidad);
        }

        // repVisitaDomiciliaria keeps the readmitted patients (eSis 2) who are not discharged.
        [Fact]
        public void ReporteVisitaDomiciliariaDaLosReingresosSinBaja()
        {
            string[] cve = Capturados();
            // ORTIZ gets a re-admission date equal to the second consultation's date.
            Paciente ortiz = Captura.Completo("RAUL", "ORTIZ", "SOLIS", Ingreso, Segunda);
            ortiz.fecReingreso = Segunda.Date;
            Assert.True(new bsnPaciente().actualizarInicioTratamiento(ortiz));

            DataTable pacientes = new bsnReportes().reporteVisitaDomiciliaria(BaseDatos.Clues);
            // Rows come in surname order, with eSis 3, 2 and 4.
            Assert.Equal(new[] { "LOPEZ", "ORTIZ", "ZAPATA" }, Columna(pacientes, "aPaterno"));
            Assert.Equal(new[] { "3", "2", "4" }, Columna(pacientes, "eSis"));
            Assert.Equal(new[] { "0", "0", "3" }, Columna(pacientes, "cveEstatusSis"));
            // The report keeps eSis 2 with SIS status below 3; only ORTIZ passes that filter.
            Assert.Equal(ortiz.cvePaciente, pacientes.Select("eSis = 2 and cveEstatusSis < 3").Single()["cvePaciente"]);

            Campos("rptVisitaDomiciliaria.rdlc", "dtPacientes", pacientes);
        }

        // ResultadoBusquedaHisto: one row per consultation with each disease's control as C/NC/NE,
        // and one row without consultation for a patient that has none.
        [Fact]
        public void HistoricoDaElControlDeCadaConsulta()
        {
            string[] cve = Capturados();
            DataTable historico = new bsnPaciente().buscarPacienteHistorico(cve[0]);
            Assert.Equal(new[] { "1", "2" }, Columna(historico, "# cita"));
            // Consultation dates are formatted as dd/MM/yyyy.
            Assert.Equal(new[] { "10/01/2024", "12/02/2024" }, Columna(historico, "Fecha cita"));
            // Controls of the first consultation, as C or NC.
            Assert.Equal(new[] { "NC", "C", "NC", "NC", "NC" }, new[] { "DM", "HTA", "Obes", "Dislip", "SM" }.Select(c => historico.Rows[0][c].ToString()));

            DataRow sinCitas = new bsnPaciente().buscarPacienteHistorico(cve[2]).Rows.Cast<DataRow>().Single();
            // A patient with no consultation still gives one row, with # cita 0 and DBNull in the
            // disease columns.
            Assert.Equal(new object[] { 0, DBNull.Value }, new[] { sinCitas["# cita"], sinCitas["DM"] });
        }
    }
}
