/*
 * Tests that drive the capture windows' business calls (bsnPaciente, bsnControl, bsnBasales,
 * bsnAntecedentes*, bsnVisitaDom, bsnSincronizar) in the order the windows make them, then read
 * the rows back with the same queries the windows use. Each test first calls BaseDatos.Activada
 * and builds its patients through the Captura helpers, which return the Paciente or Citas the
 * later steps edit. Several business calls take no key and work on shared singletons (Paciente,
 * BBasalHTA, BBasalSM, VisitaDom), so a test resets a singleton and fills its fields before the
 * call that reads it. Status values follow one rule: 1 for a record never synced, 3 when a synced
 * one is edited, 10 once marked synced.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.Entidades;
using wpf_SIC.App_Code.EntidadesSync;
using Xunit;

namespace SIC.Tests
{
    // The patient wizard (registro → antecedentes → datos basales 1 y 2 → citasPte1 → citasPte2) and
    // the home visit, through the business classes as the windows call them (see Captura).
    public class CapturaTests
    {
        /// <summary>
        /// Relative to today rather than a fixed date, so the 90-day and age rules the windows
        /// apply to the admission date hold whenever the tests run.
        /// </summary>
        private static readonly DateTime Ingreso = DateTime.Today.AddDays(-30);

        /// <summary>
        /// Joins the named columns of each row with commas and sorts the strings, so assertions do
        /// not depend on row order; e.g. cveAntecedente 2 and cveFamiliar 1 give "2,1", and "11"
        /// sorts before "9" because the comparison is on strings.
        /// </summary>
        private static List<string> Columna(DataTable tabla, params string[] columnas)
        {
            return tabla.Rows.Cast<DataRow>().Select(fila => string.Join(",", columnas.Select(c => fila[c].ToString()))).OrderBy(x => x).ToList();
        }

        // registro.grabar (new, then edited), btnBuscar_Click and ResultadoBusqueda's load of the row picked.
        [Fact]
        public void RegistroGrabaActualizaBuscaYCargaAlPaciente()
        {
            // Called at the start of every test, before any business class is used.
            BaseDatos.Activada();
            Paciente paciente = Captura.Registro("MARÍA", "PÉREZ", "GÓMEZ", 45);
            bsnPaciente negocio = new bsnPaciente();
            // A patient never synced has an empty sync date and an empty
            // verificarEstatusSincronizacion result; the edit rule in
            // PacienteYConsultaSincronizadosQuedanEnEstatusTresAlEditarse turns that empty string
            // into status 1.
            Assert.Equal(string.Empty, negocio.verificarEstatusSincronizacionConFecha(paciente.cvePaciente).Rows[0]["fecSincronizacion"].ToString());
            Assert.Equal(string.Empty, negocio.verificarEstatusSincronizacion(paciente));
            paciente.domicilioPrimario = "Calle Dos 20";
            paciente.cveEstatus = 1;
            Assert.True(negocio.actualizarRegistroPaciente(paciente));

            // buscarPaciente takes no arguments and reads its criteria from the Paciente
            // singleton, so the singleton is reset first and only the name and part of the surname
            // are set; the lowercase "maría" and "pér" must still find "MARÍA PÉREZ".
            Paciente.reset();
            Paciente criterios = Paciente.getInstance();
            criterios.nombre = "maría";
            criterios.aPaterno = "pér";
            DataTable encontrados = negocio.buscarPaciente();
            Assert.Single(encontrados.Rows);
            // Captura.Registro derives the birth date from the age as today minus 45 years minus
            // one day, and the search shows it as dd/MM/yyyy; e.g. run on 15/06/2025 it expects
            // "14/06/1980".
            Assert.Equal(DateTime.Today.AddYears(-45).AddDays(-1).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), encontrados.Rows[0]["Fecha de Nacimiento"]);
            Assert.Equal("EXP-PÉREZ", encontrados.Rows[0]["Expediente"]);

            Paciente elegido = Paciente.getInstance();
            // The picked row's "ID SIC" column is the key obtenerDatosPaciente reads from the
            // singleton.
            elegido.cvePaciente = encontrados.Rows[0]["ID SIC"].ToString();
            DataTable datos = negocio.obtenerDatosPaciente(elegido);
            Assert.Equal("Calle Dos 20", datos.Rows[0]["domicilioPrimario"]);
            // The stored birth date parses back to the same value, and edad stays 45, the age
            // given to Captura.Registro.
            Assert.Equal(DateTime.Today.AddYears(-45).AddDays(-1), DateTime.Parse(datos.Rows[0]["fecNacimiento"].ToString()));
            Assert.Equal(45, Convert.ToInt32(datos.Rows[0]["edad"].ToString()));
            // Height 1.62 and idOrigen 1 are the values Captura.Registro saves.
            Assert.Equal(1.62, Convert.ToDouble(datos.Rows[0]["talla"].ToString()));
            Assert.Equal(1, Convert.ToInt32(datos.Rows[0]["idOrigen"].ToString()));
            Assert.Equal(32, negocio.obtieneEntidad().Rows.Count);
            // A patient with no consultation gives ultimaCita 0.
            Assert.Equal(0, negocio.ultimaCita(elegido.cvePaciente));
        }

        // registro.llenarCampos: the same name, surname and age give the same key; saving the
        // homonym under another key (grabarsubsecuente) makes two, which ResultadoBusqueda lists.
        [Fact]
        public void HomonimoSeGrabaConOtraClaveYSeListanAmbos()
        {
            BaseDatos.Activada();
            string primera = Captura.Registro("JUAN", "SOTO", "LARA", 50).cvePaciente;
            Paciente.reset();
            Paciente homonimo = Paciente.getInstance();
            homonimo.nombre = "JUAN";
            homonimo.aPaterno = "SOTO";
            homonimo.aMaterno = "MENA";
            homonimo.edad = 50;
            bsnPaciente negocio = new bsnPaciente();
            // The key is built from name, paternal surname and age only: the homonym with maternal
            // surname MENA gets the same key as the stored LARA.
            Assert.Equal(primera, negocio.generaIdPaciente(homonimo));
            Assert.Equal(1, negocio.existePaciente(primera));
            // defuncion gives 0 for a patient with no discharge reason.
            Assert.Equal(0, negocio.defuncion(primera));
            Assert.Equal(1, negocio.countPacienteHomonimos(homonimo));

            // "No" in the dialog: another key (generaRandomUltimoDigito), then grabarsubsecuente.
            homonimo.cvePaciente = primera.Substring(1) + "Q";
            Assert.Equal(0, negocio.existePaciente(homonimo.cvePaciente));
            // These fields are filled by hand as registro.grabar fills them, since this save does
            // not go through Captura.Registro.
            homonimo.fecNacimiento = DateTime.Today.AddYears(-50);
            homonimo.domicilioPrimario = "Calle Tres 3";
            homonimo.domicilioSecundario = homonimo.telefono = homonimo.email = string.Empty;
            homonimo.cveEstatus = 1;
            homonimo.fecCaptura = homonimo.fecActualizacion = DateTime.Now;
            Assert.True(negocio.grabarRegistroPaciente(homonimo));
            // Two rows now share name, paternal surname and age, and buscarPacienteHomonimo
            // returns both, sorted so LARA comes before MENA.
            Assert.Equal(2, negocio.countPacienteHomonimos(homonimo));
            Assert.Equal(new[] { "LARA", "MENA" }, Columna(negocio.buscarPacienteHomonimo(), "Apellido Materno"));
        }

        // registro.llenarCampos: a patient discharged by death (reason 3 on the last consultation)
        // is refused re-entry, and the searches no longer show it.
        [Fact]
        public void PacienteDadoDeBajaPorDefuncionNoReingresa()
        {
            BaseDatos.Activada();
            // The last argument is the discharge reason saved on the consultation; 3 makes the
            // patient deceased.
            Paciente paciente = Captura.Completo("LUIS", "RIOS", "VEGA", Ingreso, DateTime.Today.AddHours(9), 3);
            bsnPaciente negocio = new bsnPaciente();
            // Regenerating the key from the same data finds the stored patient, which is the check
            // registro.llenarCampos makes before refusing.
            Assert.Equal(1, negocio.existePaciente(negocio.generaIdPaciente(paciente)));
            Assert.Equal(3, negocio.defuncion(paciente.cvePaciente));
            Assert.Equal(1, negocio.ultimaCita(paciente.cvePaciente));
            // With a death discharge on the last consultation (ultimaCita 1), both searches return
            // no rows.
            Assert.Empty(negocio.buscarPaciente().Rows);
            Assert.Empty(negocio.buscarPacienteHomonimo().Rows);
        }

        // antecedentes_personales_familiares.btnGrabar_Click (first save, then again after Anterior),
        // read back as its constructor reads them.
        [Fact]
        public void AntecedentesSeGrabanYAlVolverSeReemplazan()
        {
            BaseDatos.Activada();
            Paciente paciente = Captura.Registro("ROSA", "DIAZ", "CANO", 60);
            // Personal antecedents 9 and 11, family pairs given as {antecedent, relative}: {3,2}
            // and {2,1}.
            Captura.Antecedentes(paciente, Ingreso, new[] { 9, 11 }, new[,] { { 3, 2 }, { 2, 1 } });
            Assert.Equal(new[] { "11", "9" }, Columna(new bsnAntecedentesPersonales().obtenerAntecedentesPersonales(paciente.cvePaciente), "cveAntecedente"));
            Assert.Equal(new[] { "2,1", "3,2" }, Columna(new bsnAntecedentesFamiliares().obtenerAntecedentesFamiliares(paciente.cvePaciente), "cveAntecedente", "cveFamiliar"));

            // The second save replaces both lists rather than adding to them, and moves the
            // admission date to Ingreso plus two days with no re-admission date.
            Captura.Antecedentes(paciente, Ingreso.AddDays(2), new[] { 12 }, new[,] { { 5, 5 } });
            Assert.Equal(new[] { "12" }, Columna(new bsnAntecedentesPersonales().obtenerAntecedentesPersonales(paciente.cvePaciente), "cveAntecedente"));
            Assert.Equal(new[] { "5,5" }, Columna(new bsnAntecedentesFamiliares().obtenerAntecedentesFamiliares(paciente.cvePaciente), "cveAntecedente", "cveFamiliar"));
            DataTable tratamiento = new bsnPaciente().obtieneInicioTratamiento(paciente.cvePaciente);
            Assert.Equal(Ingreso.AddDays(2), DateTime.Parse(tratamiento.Rows[0]["fecIngreso"].ToString()));
            Assert.Equal(string.Empty, tratamiento.Rows[0]["fecReingreso"].ToString());
        }

        // datos_basales_diagnostico.btnGrabar_Click: DM, HTA and obesity saved, then HTA edited,
        // read back as its constructor reads them.
        [Fact]
        public void BasalesDeDiabetesHipertensionYObesidad()
        {
            BaseDatos.Activada();
            Paciente paciente = Captura.Registro("EVA", "MORA", "SOLIS", 52);
            Captura.Antecedentes(paciente, Ingreso, new[] { 9 }, new[,] { { 3, 2 } });
            // The three dates are for DM, HTA and obesity, in that order; passing null skips that
            // disease (see the other tests).
            Captura.Basales(paciente, Ingreso, Ingreso, Ingreso);
            // The HTA singleton still holds what Captura.Basales set, so only the systolic value
            // changes before the update.
            BBasalHTA hta = BBasalHTA.getInstance();
            hta.sistolica = 128;
            Assert.True(new bsnBasales().actualizarBasalHTA(hta, paciente.cvePaciente));

            bsnBasales basales = new bsnBasales();
            DataTable dm = basales.obtenerBasalDM(paciente.cvePaciente);
            Assert.Equal(Ingreso, DateTime.Parse(dm.Rows[0]["fecIngreso"].ToString()));
            Assert.Equal(2, Convert.ToInt32(dm.Rows[0]["tipo"]));
            Assert.Equal(140, Convert.ToInt32(dm.Rows[0]["glucemia"]));
            // Formatted with the invariant culture so the expected "7.5" does not depend on the
            // machine's decimal separator.
            Assert.Equal("7.5", Convert.ToDouble(dm.Rows[0]["hbA1c1"]).ToString(CultureInfo.InvariantCulture));
            Assert.Equal(1, Convert.ToInt32(dm.Rows[0]["tipoRevPies"]));
            // the foot-check combo selects the stored value only if both have the same type
            Assert.Equal(basales.obtieneRevisionPies().Columns["cveRevPies"].DataType, dm.Columns["tipoRevPies"].DataType);
            // The update rewrites the one HTA row instead of adding a second.
            Assert.Single(basales.obtenerBasalHTA(paciente.cvePaciente).Rows);
            Assert.Equal(128, Convert.ToInt32(basales.obtenerBasalHTA(paciente.cvePaciente).Rows[0]["sistolica"]));
            Assert.Equal(82.5, Convert.ToDouble(basales.obtenerBasalObesidad(paciente.cvePaciente).Rows[0]["peso"]));
            // DM, HTA and obesity count as three diseases.
            Assert.Equal(3, basales.tieneAlMenosUnPadecimiento(paciente.cvePaciente));
        }

        // datos_basales_diagnostico_2.btnGrabar_Click: dyslipidemia; with three diseases the
        // metabolic syndrome is saved (once, also when the step is reopened and saved again),
        // with fewer a stored one is removed.
        [Fact]
        public void DislipidemiaYSindromeMetabolicoConTresPadecimientos()
        {
            BaseDatos.Activada();
            Paciente tres = Captura.Registro("ELSA", "NAVA", "PAZ", 61);
            Captura.Antecedentes(tres, Ingreso, new[] { 9 }, new[,] { { 3, 2 } });
            // HTA is dated three days after DM and obesity is skipped; with dyslipidemia the
            // patient has three diseases.
            Captura.Basales(tres, Ingreso, Ingreso.AddDays(3), null);
            Captura.Dislipidemia(tres, Ingreso);
            // Saving the dyslipidemia step a second time must not add a second SM row (checked at
            // the end of the test).
            Captura.Dislipidemia(tres, Ingreso);
            bsnBasales basales = new bsnBasales();
            Assert.Equal(3, Convert.ToInt32(basales.esSindromeMetabolico(tres.cvePaciente).Rows[0][0]));
            Assert.Equal(240, Convert.ToInt32(basales.obtenerBasalDislipidemia(tres.cvePaciente).Rows[0]["colesTotal"]));
            DataTable sm = basales.obtenerBasalSM(tres.cvePaciente);
            // The SM admission date comes back as Ingreso plus three days, the HTA date passed
            // above.
            Assert.Equal(Ingreso.AddDays(3), DateTime.Parse(sm.Rows[0]["fecIngreso"].ToString()));
            // The year of diagnosis stored for SM is one year before the admission year.
            Assert.Equal(Ingreso.Year - 1, Convert.ToInt32(sm.Rows[0]["anioDx"]));

            Paciente dos = Captura.Registro("ELSA", "NAVA", "ROSAS", 40);
            Captura.Antecedentes(dos, Ingreso, new[] { 9 }, new[,] { { 3, 2 } });
            // Only DM: with dyslipidemia this patient reaches two diseases.
            Captura.Basales(dos, Ingreso, null, null);
            // An SM row is stored first so the next dyslipidemia save has one to remove.
            Assert.True(basales.grabarBasalSM(BBasalSM.getInstance(), dos.cvePaciente));
            Captura.Dislipidemia(dos, Ingreso);
            // With two diseases the dyslipidemia save leaves no SM row for this patient.
            Assert.Equal(0, Convert.ToInt32(basales.existeRegistroSM(dos.cvePaciente).Rows[0][0]));
            // The removal for the second patient leaves the first patient's single SM row in
            // place.
            Assert.Single(basales.obtenerBasalSM(tres.cvePaciente).Rows);
        }

        // citasPte1.grabar (new, then edited after Anterior) and citasPte2.Grabar, read back as
        // the two windows read them; then a new consultation from registro (Nueva consulta).
        [Fact]
        public void ConsultaSeGrabaSeEditaYSeAgregaOtra()
        {
            BaseDatos.Activada();
            Paciente paciente = Captura.Registro("ANA", "LOPEZ", "RUIZ", 55);
            Captura.Antecedentes(paciente, Ingreso, new[] { 9 }, new[,] { { 3, 2 } });
            Captura.Basales(paciente, Ingreso, Ingreso, Ingreso);
            Captura.Dislipidemia(paciente, null);
            // Part 1 of the first consultation, two days ago at 10:00; the returned Citas is
            // edited below.
            Citas cita = Captura.ConsultaParte1(paciente, DateTime.Today.AddDays(-2).AddHours(10));
            bsnControl control = new bsnControl();
            // The first consultation of a patient gets cveCita 1.
            Assert.Equal(1, paciente.cveCita);
            Assert.Equal(string.Empty, control.verificarEstatusSincronizacion(paciente));
            cita.peso = 78;
            // The non-pharmacological list is replaced by a single item with code 3;
            // actualizarListas then rewrites the "DTraNoFarma" rows from it.
            cita.LtraNoFarma = new List<tratamientoNoFarmacologico> { new tratamientoNoFarmacologico { cveTrataNoFarma = 3 } };
            Assert.True(control.actualizarCitaPte1(cita, paciente));
            Assert.True(control.actualizarListas(cita, paciente, "DTraNoFarma"));
            // citasPte2 opens on the part 1 just saved: cargaPte2Cita reads both flags with a bare Convert.
            DataTable carga = control.obtenerCitaPte2(paciente);
            Assert.Equal(new[] { 0, 0 }, new[] { Convert.ToInt32(carga.Rows[0]["influenza"]), Convert.ToInt32(carga.Rows[0]["numSesionesGAM"]) });
            Captura.ConsultaParte2(paciente, cita);

            DataTable parte1 = control.obtenerCitaPte1(paciente);
            // The weight comes back as a double; "0.#" turns 78 into "78".
            Assert.Equal("78", Convert.ToDouble(parte1.Rows[0]["Apeso"]).ToString("0.#"));
            Assert.Equal("135", parte1.Rows[0]["Asistolica"].ToString());
            Assert.Equal(string.Empty, parte1.Rows[0]["Aproteinuria"].ToString());
            // The next appointment is one month after the consultation day, at midnight.
            Assert.Equal(DateTime.Today.AddDays(-2).AddMonths(1), DateTime.Parse(parte1.Rows[0]["fecProxCita"].ToString()));
            Assert.Equal(new[] { "3" }, Columna(control.obtenerTrataNoFarmaco(paciente), "cveTraNoFarma"));
            DataTable parte2 = control.obtenerCitaPte2(paciente);
            // Smoking grade 2, influenza 1 and the pharmacological pairs {1,1} and {8,2} are what
            // Captura.ConsultaParte2 saves; no discharge reason is set.
            Assert.Equal("2", parte2.Rows[0]["AgradoTabaco"].ToString());
            Assert.Equal(string.Empty, parte2.Rows[0]["AcveMotivoBaja"].ToString());
            Assert.Equal(1, Convert.ToInt32(parte2.Rows[0]["influenza"]));
            Assert.Equal(new[] { "1,1", "8,2" }, Columna(control.obtenerTrataFarmaco(paciente), "cveTraFarma", "cveTextBox"));

            DataTable ultima = control.obtieneUltimHemoglobina(paciente.cvePaciente);
            Assert.Equal(DateTime.Today.AddDays(-2).AddHours(10), DateTime.Parse(ultima.Rows[0]["fecUltCita"].ToString()));
            // The last hemoglobin is read from the consultation just saved, with its date and
            // time.
            Assert.Equal(7.1, Convert.ToDouble(ultima.Rows[0]["hbA1c1"].ToString()));
            // nuevaConsulta makes Captura.Consulta add consultation 2 instead of editing
            // consultation 1.
            paciente.nuevaConsulta = true;
            Captura.Consulta(paciente, DateTime.Today.AddHours(8));
            Assert.Equal(2, control.obtenerMaxCita(paciente));
            Assert.Equal(new[] { "3" }, Columna(control.obtenerComplicaciones(paciente), "cveComplicacion"));
            // Complication 3 appears both on the new consultation and on the one before it.
            Assert.Equal(new[] { "3" }, Columna(control.obtenerComplicacionesCitaAnterior(paciente), "cveComplicacion"));
            // The new consultation has status 1, never synced.
            Assert.Equal(1, control.obtenerEstatusSincronizacionConsulta(paciente));
        }

        // antecedentes.btnCancelar_Click deletes a new patient with no admission date;
        // citasPte2.btnCancelar_Click deletes the consultation's part 1, the patient stays.
        [Fact]
        public void CancelarBorraAlPacienteNuevoOLaConsulta()
        {
            BaseDatos.Activada();
            bsnPaciente negocio = new bsnPaciente();
            Paciente nuevo = Captura.Registro("IVAN", "GIL", "LEON", 33);
            DataTable fechas = negocio.consultarFechasInicioTratamiento(nuevo.cvePaciente);
            // Both dates empty: the patient has no admission date, the case in which antecedentes'
            // Cancel deletes it.
            Assert.Equal(string.Empty, fechas.Rows[0]["fecIngreso"].ToString() + fechas.Rows[0]["fecReingreso"]);
            // eliminarRegistroPaciente receives no key, only a number; with 1 the new patient is
            // gone.
            Assert.True(negocio.eliminarRegistroPaciente(1));
            Assert.Equal(0, negocio.existePaciente(nuevo.cvePaciente));

            // The same names can be registered again once the earlier row is deleted.
            Paciente paciente = Captura.Registro("IVAN", "GIL", "LEON", 34);
            Captura.Antecedentes(paciente, Ingreso, new[] { 9 }, new[,] { { 3, 2 } });
            Captura.Basales(paciente, Ingreso, null, null);
            Captura.ConsultaParte1(paciente, DateTime.Today.AddHours(10));
            // With 6 the consultation's part 1 and its non-pharmacological list are deleted while
            // the patient remains.
            Assert.True(negocio.eliminarRegistroPaciente(6));
            Assert.Empty(new bsnControl().obtenerCitaPte1(paciente).Rows);
            Assert.Empty(new bsnControl().obtenerTrataNoFarmaco(paciente).Rows);
            Assert.Equal(1, negocio.existePaciente(paciente.cvePaciente));
        }

        // VisitaDomiciliaria: combos, Buscar, pick, Grabar with a discharge reason, which goes on
        // the latest consultation; for a patient with none (ultimaCita 0) Grabar writes nothing.
        [Fact]
        public void VisitaDomiciliariaConMotivoDeBaja()
        {
            BaseDatos.Activada();
            bsnPaciente negocio = new bsnPaciente();
            // A patient with no consultation gives ultimaCita 0, so the visit's discharge reason
            // has no consultation to go on.
            Assert.Equal(0, negocio.ultimaCita(Captura.Registro("OLGA", "NIETO", "REAL", 40).cvePaciente));
            // OLGA CRUZ has one consultation five days ago, with no discharge reason.
            Paciente paciente = Captura.Completo("OLGA", "CRUZ", "REAL", Ingreso, DateTime.Today.AddDays(-5).AddHours(9));
            // Three visit results and six discharge reasons fill the window's combos.
            Assert.Equal(3, negocio.obtieneresultadovisita().Rows.Count);
            Assert.Equal(6, negocio.obtieneMotivoBaja().Rows.Count);
            Paciente.reset();
            // Only the paternal surname is set, so OLGA NIETO is not found.
            Paciente.getInstance().aPaterno = "CRUZ";
            DataTable encontrados = negocio.buscarPaciente();

            VisitaDom.reset();
            VisitaDom visita = VisitaDom.getInstance();
            visita.cvePaciente = encontrados.Rows[0]["ID SIC"].ToString();
            Assert.Equal("EXP-CRUZ", new bsnVisitaDom().obtenerDatosPacienteVisita(visita).Rows[0]["numExpediente"]);
            bsnVisitaDom visitas = new bsnVisitaDom();
            // The first visit of a patient gets consecutive number 1; after saving, the next one
            // is 2.
            visita.cveVisita = visitas.obtenerConsecutivoVisita(visita);
            visita.fecVisita = DateTime.Today;
            visita.resultadovisita = 2;
            // A year-1000 next-appointment date is saved and read back by the sync query as
            // default(DateTime).
            visita.fecproxcita = new DateTime(1000, 1, 1);
            visita.observaciones = "No se encontraba";
            visita.cveEstatus = 1;
            visita.fecCaptura = DateTime.Now;
            Assert.True(visitas.grabarRegistroPacienteVisitaDomiciliaria(visita));
            visita.cveEstatusSis = 3;
            // SIS status 3 is then shown by the patient search as "Estatus SIS".
            Assert.True(visitas.actualizarEstatusSIS(visita));
            // Reason 1 is written on the consultation ultimaCita returns, which obtenerCitaPte2
            // reads back as AcveMotivoBaja.
            Assert.True(visitas.actualizaMotivoBajaUltimaConsulta(visita.cvePaciente, negocio.ultimaCita(visita.cvePaciente), 1));

            // Exactly one new visit is waiting to be synced.
            syncVisitaDomiciliaria guardada = new bsnSincronizar().obtenerVisitasNuevas().Single();
            Assert.Equal(1, guardada.cveVisDom);
            Assert.Equal(DateTime.Today, guardada.fecVis);
            Assert.Equal(default(DateTime), guardada.fecpc);
            Assert.Equal(2, visitas.obtenerConsecutivoVisita(visita));
            Assert.Equal("3", negocio.buscarPaciente().Rows[0]["Estatus SIS"].ToString());
            Assert.Equal("1", new bsnControl().obtenerCitaPte2(paciente).Rows[0]["AcveMotivoBaja"].ToString());
        }

        // registro.grabar and citasPte1.grabar (editing): a patient or consultation already
        // synced (status 10, with its sync date) is stored with status 3 when edited.
        [Fact]
        public void PacienteYConsultaSincronizadosQuedanEnEstatusTresAlEditarse()
        {
            BaseDatos.Activada();
            Paciente paciente = Captura.Registro("PAZ", "LUNA", "SOL", 70);
            Citas cita = Captura.ConsultaParte1(paciente, DateTime.Today.AddHours(10));
            bsnSincronizar sincronizar = new bsnSincronizar();
            // Marking the patient and the consultation as synced (the consultation by its
            // idConsulta as hashConsulta) sets both statuses to 10.
            sincronizar.actualizarPacientesSatisfactorio(paciente.cvePaciente);
            sincronizar.actualizarConsultaSatisfactorio(new entConsultaResp { hashConsulta = cita.idConsulta });
            bsnPaciente negocio = new bsnPaciente();
            bsnControl control = new bsnControl();
            Assert.Equal(10, negocio.obtenerEstatusSincronizacionPaciente(paciente.cvePaciente));
            Assert.Equal(10, control.obtenerEstatusSincronizacionConsulta(paciente));

            // The edit rule: an empty sync result means never synced, so status 1; here the
            // patient is synced, so 3.
            paciente.cveEstatus = string.IsNullOrEmpty(negocio.verificarEstatusSincronizacion(paciente)) ? 1 : 3;
            Assert.True(negocio.actualizarRegistroPaciente(paciente));
            cita.cveEstatus = string.IsNullOrEmpty(control.verificarEstatusSincronizacion(paciente)) ? 1 : 3;
            Assert.True(control.actualizarCitaPte1(cita, paciente));
            Assert.Equal(3, negocio.obtenerEstatusSincronizacionPaciente(paciente.cvePaciente));
            Assert.Equal(3, control.obtenerEstatusSincronizacionConsulta(paciente));
        }

        // datos_basales_diagnostico.validaCampos: obtieneBasalesFechas gives the unit admission
        // date and the disease dates as equal dates when they were captured on the same day, and
        // no unit date (which passes the rule) for a patient with only a re-admission.
        [Fact]
        public void FechasDePadecimientosSeComparanConElIngresoALaUnidad()
        {
            BaseDatos.Activada();
            Paciente paciente = Captura.Registro("SARA", "VERA", "LIMA", 48);
            Captura.Antecedentes(paciente, Ingreso, new[] { 9 }, new[,] { { 3, 2 } });
            Captura.Basales(paciente, Ingreso.AddDays(1), Ingreso, null);
            DataTable fechas = new bsnPaciente().obtieneBasalesFechas(paciente.cvePaciente);
            // The unit admission date is compared with the disease dates as the window's
            // validation does.
            DateTime unidad = DateTime.Parse(fechas.Rows[0]["fecIngresoUnidad"].ToString());
            // Only the date part is kept: Ingreso formatted with the short date pattern and parsed
            // back.
            Assert.Equal(DateTime.Parse(Ingreso.ToString("d")), unidad);
            // HTA was captured on the admission day, so its date equals the unit date; DM, a day
            // later, does not.
            Assert.Equal(unidad, DateTime.Parse(fechas.Rows[0]["fecIngresohta"].ToString()));
            Assert.NotEqual(unidad, DateTime.Parse(fechas.Rows[0]["fecIngresodm"].ToString()));
            // No dyslipidemia was captured, so its date is empty.
            Assert.Equal(string.Empty, fechas.Rows[0]["fecIngresoDislip"].ToString());

            // A year-1000 admission date with a re-admission date leaves fecIngresoUnidad empty.
            paciente.fecIngreso = new DateTime(1000, 1, 1);
            paciente.fecReingreso = Ingreso;
            Assert.True(new bsnPaciente().actualizarInicioTratamiento(paciente));
            Assert.Equal(string.Empty, new bsnPaciente().obtieneBasalesFechas(paciente.cvePaciente).Rows[0]["fecIngresoUnidad"].ToString());
        }

        // citasPte1 stores the consultation time with the 24-hour clock: one captured after noon
        // keeps its hour, when saved and when edited.
        [Fact]
        public void ConsultaCapturadaDespuesDelMediodiaConservaSuHora()
        {
            BaseDatos.Activada();
            Paciente paciente = Captura.Registro("TEO", "ORTA", "PINO", 39);
            // 15.5 hours is 15:30, an afternoon time whose hour would change if written with a
            // 12-hour clock.
            Citas cita = Captura.ConsultaParte1(paciente, DateTime.Today.AddHours(15.5));
            bsnControl control = new bsnControl();
            Assert.Equal(DateTime.Today.AddHours(15.5), DateTime.Parse(control.obtenerCitaPte1(paciente).Rows[0]["fecCita"].ToString()));
            // 12:05 is the noon edge case; the edited time must still read back with hour 12.
            cita.fecha = DateTime.Today.AddHours(12).AddMinutes(5);
            Assert.True(control.actualizarCitaPte1(cita, paciente));
            Assert.Equal(12, DateTime.Parse(control.obtenerCitaPte1(paciente).Rows[0]["fecCita"].ToString()).Hour);
        }
    }
}
