/*
 * Creates a complete patient record in an activated test database by calling the program's
 * business classes in the same order as the capture windows. Completo runs Registro, Antecedentes,
 * Basales, Dislipidemia and Consulta in turn. Registro sets paciente.cvePaciente, and every later
 * step reads that key. Before writing, each step reads the database to decide between inserting
 * and updating, and the existence flags it then sets on Paciente make a repeated call take the
 * update branch. Registro resets the shared Paciente singleton and ConsultaParte1 resets the Citas
 * singleton. Every write sits inside an Assert, so a failing business call stops the test at that
 * step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.Entidades;
using Xunit;

namespace SIC.Tests
{
    /// <summary>
    /// Builds a captured patient through the program's business classes, with the calls, order and
    /// arguments of the capture windows: registro → antecedentes_personales_familiares →
    /// datos_basales_diagnostico → datos_basales_diagnostico_2 → citasPte1 → citasPte2. Each step
    /// checks what its window checks, so a silent failure stops there. Needs an activated database
    /// (BaseDatos.Activada). The windows share the Paciente and Citas singletons; so does this.
    /// </summary>
    public static class Captura
    {
        /// <summary>
        /// A patient with history, the four diseases (so also metabolic syndrome) admitted on
        /// <paramref name="ingreso"/> and one consultation on <paramref name="fechaCita"/>.
        /// </summary>
        public static Paciente Completo(string nombre, string aPaterno, string aMaterno, DateTime ingreso, DateTime fechaCita, int baja = -1)
        {
            // The age is 58, and Registro turns it into a birth date whose 58th birthday was
            // yesterday.
            Paciente paciente = Registro(nombre, aPaterno, aMaterno, 58);
            // The personal history keys are 9 and 11. Each family row is a pair of antecedent key
            // and relative key, so two family rows are stored.
            Antecedentes(paciente, ingreso, new[] { 9, 11 }, new[,] { { 3, 2 }, { 2, 1 } });
            // DM, hypertension and obesity all get the same admission date. Together with
            // dyslipidemia in the next call, the patient has four stored diseases, enough for the
            // metabolic syndrome branch in Dislipidemia.
            Basales(paciente, ingreso, ingreso, ingreso);
            Dislipidemia(paciente, ingreso);
            // The default baja of -1 is outside 1 to 6, so the patient's SIS status stays at the 0
            // set by Registro.
            Consulta(paciente, fechaCita, baja);
            return paciente;
        }

        // registro.grabar, new patient: llenarCampos (key, existePaciente, defuncion), then the insert.
        public static Paciente Registro(string nombre, string aPaterno, string aMaterno, int edad)
        {
            // The reset comes before getInstance so the fields are filled on the singleton as it
            // stands after the reset, not on a patient left by an earlier call.
            Paciente.reset();
            Paciente paciente = Paciente.getInstance();
            bsnPaciente negocio = new bsnPaciente();
            paciente.nombre = nombre;
            paciente.aPaterno = aPaterno;
            paciente.aMaterno = aMaterno;
            // Today minus edad years minus one day, so the birth date and edad agree (58 years old
            // with the birthday just passed).
            paciente.fecNacimiento = DateTime.Today.AddYears(-edad).AddDays(-1);
            paciente.fecEstimada = 0;
            paciente.cveentidad = 9;
            paciente.edad = edad;
            // The key is generated from the object as filled so far, so the name, birth and entity
            // fields are set before this call.
            paciente.cvePaciente = negocio.generaIdPaciente(paciente);
            // Both checks must return 0 for registro to go on to the insert; any other value fails
            // the test here, before anything is written.
            Assert.Equal(0, negocio.existePaciente(paciente.cvePaciente));
            Assert.Equal(0, negocio.defuncion(paciente.cvePaciente));
            paciente.telefono = "5512345678";
            paciente.cveAfiliacion = -1;
            paciente.cveSexo = 1;
            paciente.numExpediente = "EXP-" + aPaterno;
            paciente.etnia = 0;
            paciente.talla = 1.62;
            paciente.domicilioPrimario = "Calle Uno 10";
            paciente.domicilioSecundario = string.Empty;
            paciente.email = string.Empty;
            paciente.cveEstatus = 1;
            paciente.cveEstatusSis = 0;
            // Capture and update times share one value, already trimmed to whole seconds.
            paciente.fecCaptura = paciente.fecActualizacion = Segundos(DateTime.Now);
            Assert.True(negocio.grabarRegistroPaciente(paciente));
            // After a successful insert these flags mark the patient as stored. cveCita stays 0
            // until ConsultaParte1 asks for the next number.
            paciente.existePaciente = true;
            paciente.pacExistente = true;
            paciente.cveCita = 0;
            return paciente;
        }

        // antecedentes_personales_familiares: the constructor's reads set the flags, then btnGrabar_Click.
        public static void Antecedentes(Paciente paciente, DateTime ingreso, int[] personales, int[,] familiares)
        {
            // These reads happen before any write: an existing row makes the step below update
            // instead of insert.
            paciente.existeAntecedentesFamiliares = new bsnAntecedentesFamiliares().obtenerAntecedentesFamiliares(paciente.cvePaciente).Rows.Count > 0;
            paciente.existeAntecedentesPersonales = new bsnAntecedentesPersonales().obtenerAntecedentesPersonales(paciente.cvePaciente).Rows.Count > 0;

            AntecedentesPersonales personal = new AntecedentesPersonales();
            foreach (int clave in personales)
                personal.lAntPersonales.Add(new padecimiento { cveAntecedente = clave });
            if (paciente.existeAntecedentesPersonales)
                Assert.True(new bsnAntecedentesPersonales().actualizaAntecedentesFamiliares(personal, paciente.cvePaciente));
            else
                Assert.True(new bsnAntecedentesPersonales().grabarAntecedentesPersonales(personal, paciente.cvePaciente));
            // The flag is set after the write, so a second call on the same patient takes the
            // update branch.
            paciente.existeAntecedentesPersonales = true;

            paciente.fecIngreso = ingreso.Date;
            paciente.fecReingreso = new DateTime(1000, 1, 1);
            // The admission date passed to Antecedentes is written to the patient through
            // actualizarInicioTratamiento, between the personal and family history writes.
            Assert.True(new bsnPaciente().actualizarInicioTratamiento(paciente));

            AntecedentesFamiliares familiar = new AntecedentesFamiliares();
            // Each row of familiares adds one item: column 0 is the antecedent key and column 1
            // the relative key.
            for (int i = 0; i < familiares.GetLength(0); i++)
                familiar.LAntFamiliares.Add(new familiaresXpadecimiento { cveAntecedente = familiares[i, 0], cveFamiliar = familiares[i, 1] });
            if (paciente.existeAntecedentesFamiliares)
                Assert.True(new bsnAntecedentesFamiliares().actualizaFamiliares(familiar, paciente.cvePaciente));
            else
                Assert.True(new bsnAntecedentesFamiliares().grabarAntecedentesFamiliares(familiar, paciente.cvePaciente));
            paciente.existeAntecedentesFamiliares = true;
        }

        // datos_basales_diagnostico: the constructor's reads set the flags, then btnGrabar_Click
        // for each disease whose admission date is given (null is an empty date picker).
        public static void Basales(Paciente paciente, DateTime? dm, DateTime? hta, DateTime? obesidad)
        {
            // One existence read per disease decides whether each block below updates or inserts.
            bsnBasales basales = new bsnBasales();
            paciente.existeBasalDM = basales.obtenerBasalDM(paciente.cvePaciente).Rows.Count > 0;
            paciente.existeBasalHTA = basales.obtenerBasalHTA(paciente.cvePaciente).Rows.Count > 0;
            paciente.existeBasalObesidad = basales.obtenerBasalObesidad(paciente.cvePaciente).Rows.Count > 0;
            // One trimmed timestamp is shared by all three disease records written in this call.
            DateTime ahora = Segundos(DateTime.Now);
            if (dm != null)
            {
                BBasalDM bDM = BBasalDM.getInstance();
                bDM.fecIngreso = dm.Value.Date;
                bDM.tipoDM = 2;
                // With an admission five years ago, anioDx is eight years back and aniosEvol is 8,
                // because aniosEvol counts from the current year, not from admission.
                bDM.anioDx = dm.Value.Year - 3;
                bDM.aniosEvol = DateTime.Now.Year - bDM.anioDx;
                bDM.tipoDeteccion = 0;
                bDM.trataFarma = 1;
                bDM.trataNoFarma = 1;
                bDM.glucemia = 140;
                bDM.hbA1c = 7.5;
                bDM.revPies = 1;
                bDM.fondoOjo = 0;
                bDM.fecCaptura = bDM.fecActualizacion = ahora;
                // The call's result becomes the flag: true after a successful write, so the Assert
                // checks the write and a later call updates.
                paciente.existeBasalDM = paciente.existeBasalDM ? basales.actualizarBasalDM(bDM, paciente.cvePaciente) : basales.grabarBasalDM(bDM, paciente.cvePaciente);
                Assert.True(paciente.existeBasalDM);
            }
            if (hta != null)
            {
                BBasalHTA bHTA = BBasalHTA.getInstance();
                bHTA.fecIngreso = hta.Value.Date;
                bHTA.anioDx = hta.Value.Year - 1;
                bHTA.aniosEvol = DateTime.Now.Year - bHTA.anioDx;
                bHTA.tipoDeteccion = 1;
                bHTA.trataFarma = 1;
                bHTA.trataNoFarma = 0;
                bHTA.sistolica = 150;
                bHTA.diastolica = 95;
                bHTA.fecCaptura = bHTA.fecActualizacion = ahora;
                paciente.existeBasalHTA = paciente.existeBasalHTA ? basales.actualizarBasalHTA(bHTA, paciente.cvePaciente) : basales.grabarBasalHTA(bHTA, paciente.cvePaciente);
                Assert.True(paciente.existeBasalHTA);
            }
            if (obesidad != null)
            {
                BBasalObesidad bObe = BBasalObesidad.getInstance();
                bObe.fecIngreso = obesidad.Value.Date;
                bObe.anioDx = obesidad.Value.Year;
                bObe.aniosEvol = DateTime.Now.Year - bObe.anioDx;
                bObe.tipoDeteccion = 0;
                bObe.trataFarma = 0;
                bObe.trataNoFarma = 1;
                bObe.peso = 82.5;
                // The BMI is derived from Registro's height: 82.5 / (1.62 × 1.62) = 31.4358…,
                // rounded to 31.44.
                bObe.imc = Math.Round(82.5 / (paciente.talla * paciente.talla), 2);
                bObe.cc = 104;
                bObe.fecCaptura = bObe.fecActualizacion = ahora;
                paciente.existeBasalObesidad = paciente.existeBasalObesidad ? basales.actualizarBasalObesidad(bObe, paciente.cvePaciente) : basales.grabarBasalObesidad(bObe, paciente.cvePaciente);
                Assert.True(paciente.existeBasalObesidad);
            }
        }

        // datos_basales_diagnostico_2.btnGrabar_Click: dyslipidemia, then metabolic syndrome with
        // three or more diseases (dates and years as calcularSindromeMetabolico derives them), or
        // else its removal.
        public static void Dislipidemia(Paciente paciente, DateTime? ingreso)
        {
            bsnBasales basales = new bsnBasales();
            paciente.existeBasalDislipidemia = basales.obtenerBasalDislipidemia(paciente.cvePaciente).Rows.Count > 0;
            paciente.existeBasalSM = basales.obtenerBasalSM(paciente.cvePaciente).Rows.Count > 0;
            DateTime ahora = Segundos(DateTime.Now);
            // When ingreso is null, anioDx stays 0, and the syndrome's year then comes only from
            // the stored rows read below.
            int anioDx = 0;
            if (ingreso != null)
            {
                BBasalDislipidemia bDis = BBasalDislipidemia.getInstance();
                bDis.fecIngreso = ingreso.Value.Date;
                // Diagnosis year two years before admission; aniosEvol again counts from the
                // current year.
                bDis.anioDx = ingreso.Value.Year - 2;
                bDis.aniosEvol = DateTime.Now.Year - bDis.anioDx;
                bDis.tipoDeteccion = 0;
                bDis.trataFarma = 1;
                bDis.trataNoFarma = 1;
                bDis.colesterolTotal = 240;
                bDis.colesterolLDL = 160;
                bDis.colesterolHDL = 38;
                bDis.trigliceridos = 210;
                bDis.fecCaptura = bDis.fecActualizacion = ahora;
                paciente.existeBasalDislipidemia = paciente.existeBasalDislipidemia ? basales.actualizarBasalDislipidemia(bDis, paciente.cvePaciente) : basales.grabarBasalDislipidemia(bDis, paciente.cvePaciente);
                Assert.True(paciente.existeBasalDislipidemia);
                anioDx = bDis.anioDx;
            }
            // The first cell of this query is read as the patient's disease count; three or more
            // selects the syndrome branch.
            int padecimientos = Convert.ToInt32(basales.esSindromeMetabolico(paciente.cvePaciente).Rows[0][0]);
            if (padecimientos >= 3)
            {
                BBasalSM bSM = BBasalSM.getInstance();
                // Starting from MinValue lets any stored admission date replace it, which leaves
                // the latest one. Parsing relies on the dd/MM/yyyy culture set by BaseDatos.Nueva.
                bSM.fecIngreso = DateTime.MinValue;
                foreach (DataRow fila in basales.obtenerFechasIngreso(paciente.cvePaciente).Rows)
                    bSM.fecIngreso = Convert.ToDateTime(fila["fecIngreso"].ToString()) > bSM.fecIngreso ? Convert.ToDateTime(fila["fecIngreso"].ToString()) : bSM.fecIngreso;
                // A dyslipidemia admission later than every stored date becomes the syndrome's
                // admission date.
                if (ingreso != null && ingreso.Value.Date > bSM.fecIngreso)
                    bSM.fecIngreso = ingreso.Value.Date;
                // anioDx is the largest of the dyslipidemia year and each row's fec, parsed as an
                // integer. If the rows hold Completo's other diagnosis years (ingreso year −3, −1
                // and 0), the result is the admission year.
                bSM.anioDx = anioDx;
                foreach (DataRow fila in basales.obtenerFechasIngresoAnioDX(paciente.cvePaciente).Rows)
                    bSM.anioDx = Math.Max(bSM.anioDx, Convert.ToInt32(fila["fec"].ToString()));
                // Years of evolution count from the syndrome's admission year, not from anioDx.
                bSM.aniosEvol = DateTime.Now.Year - bSM.fecIngreso.Year;
                bSM.fecCaptura = bSM.fecActualizacion = ahora;
                paciente.existeBasalSM = paciente.existeBasalSM ? basales.actualizarBasalSM(bSM, paciente.cvePaciente) : basales.grabarBasalSM(bSM, paciente.cvePaciente);
                Assert.True(paciente.existeBasalSM);
            }
            else if (Convert.ToInt32(basales.existeRegistroSM(paciente.cvePaciente).Rows[0][0]) == 1)
            {
                // With fewer than three diseases and a syndrome row already stored, that row is
                // deleted rather than left stale.
                Assert.True(basales.eliminarSindromeMetabolico(paciente.cvePaciente));
            }
        }

        /// <summary>
        /// A consultation on <paramref name="fecha"/>: part 1 and part 2 (see below). Returns the
        /// consultation; its number is paciente.cveCita.
        /// </summary>
        public static Citas Consulta(Paciente paciente, DateTime fecha, int baja = -1)
        {
            // Part 1 assigns the consultation number and inserts the row, and part 2 then updates
            // that same row, so this order is required.
            Citas cita = ConsultaParte1(paciente, fecha);
            ConsultaParte2(paciente, cita, baja);
            return cita;
        }

        // citasPte1.grabar, new consultation: the measurements of llenaObjCita (the time of day of
        // fecha kept, as citasPte1 stores it), the next number, part 1 and its non-drug treatments.
        public static Citas ConsultaParte1(Paciente paciente, DateTime fecha)
        {
            // citasPte1.llenaObjCita
            Citas.reset();
            Citas cita = Citas.getInstance();
            // fecha keeps its time of day, trimmed to whole seconds, while fecFPC is one month
            // after its date part only.
            cita.fecha = Segundos(fecha);
            cita.fecFPC = fecha.Date.AddMonths(1);
            cita.peso = 80.5;
            // 30.67 is 80.5 / 1.62² rounded to two places, which agrees with Registro's height.
            cita.imc = 30.67;
            cita.cc = 102;
            cita.preobesidad = 2;
            cita.taSistolica = 135;
            cita.taDiastolica = 85;
            cita.prehipertenso = 2;
            cita.glucemia = 126;
            cita.tipoMedicion = 1;
            // The last HbA1c is only checked to be non-null; its value is not used, and hbA1c is
            // set just below.
            Assert.NotNull(new bsnControl().obtieneUltimHemoglobina(paciente.cvePaciente));
            cita.hbA1c = 7.1;
            cita.prediabetico = 3;
            cita.fondoOjo = 1;
            cita.revisionPies = 2;
            cita.colestTotal = 210;
            cita.colestLDL = 130;
            cita.colestHDL = 42;
            cita.trigliceridos = 180;
            cita.microalbuminuria = 0;
            cita.creatinina = 1.1;
            cita.proteinuria = -1;
            cita.controlDM = 2;
            cita.controlHTA = 1;
            cita.controlDislip = 2;
            cita.controlObesidad = 2;
            cita.controlSindrome = 2;
            cita.LtraNoFarma = new List<tratamientoNoFarmacologico> { new tratamientoNoFarmacologico { cveTrataNoFarma = 1 }, new tratamientoNoFarmacologico { cveTrataNoFarma = 2 } };

            // citasPte1.grabar(accion 1)
            bsnControl control = new bsnControl();
            // The next consultation number is stored on paciente because grabarCitaPte1 and every
            // later consultation call take the patient object.
            paciente.cveCita = control.obtenerConsecutivo(paciente);
            cita.cveEstatus = 1;
            cita.fecActualizacion = cita.fecCaptura = Segundos(DateTime.Now);
            Assert.True(control.grabarCitaPte1(cita, paciente));
            paciente.existeCitaPte1 = true;
            // The non-drug treatments (keys 1 and 2) are written after the part-1 row they belong
            // to.
            Assert.True(control.grabarTratamientoNoFarmaco(cita, paciente));
            return cita;
        }

        // citasPte2: the constructor's read of part 2 (for a consultation that is not new), then
        // Grabar: drugs, complications, referral; a discharge reason (baja 1-6) makes the
        // patient's SIS status 3.
        public static void ConsultaParte2(Paciente paciente, Citas cita, int baja = -1)
        {
            // For a consultation that is not new, part 2 is read first to decide between updating
            // and inserting the lists below.
            bsnControl control = new bsnControl();
            // citasPte2: the constructor reads part 2 of this consultation (unless it is a new one)
            if (!paciente.nuevaConsulta)
                paciente.existeCitaPte2 = control.obtenerCitaPte2(paciente).Rows.Count > 0;
            // citasPte2.Grabar
            cita.gradoTabaco = 2;
            cita.referencia = -1;
            // A baja outside 1 to 6, such as the default -1, leaves cveEstatusSis as it is.
            cita.baja = baja;
            cita.influenza = 1;
            cita.sesiones = 1;
            cita.LtraFarma = new List<medicamentos> { new medicamentos { cveFarma = 1, numTextBox = 1 }, new medicamentos { cveFarma = 8, numTextBox = 2 } };
            cita.Lcomplicaciones = new List<complicaciones> { new complicaciones { cveComplic = 3 } };
            if (baja >= 1 && baja <= 6)
                paciente.cveEstatusSis = 3;
            // The SIS status is written on every save, whether or not baja changed it.
            Assert.True(new bsnPaciente().actualizarRegistroPacienteStatusSIS(paciente));
            cita.fecActualizacion = Segundos(DateTime.Now);
            // Part 2 is written as an update of the row inserted in ConsultaParte1.
            Assert.True(control.actualizarCitaPte2(cita, paciente));
            // The first save inserts the drug and complication lists and sets the flag, so a
            // repeat save replaces them through actualizarListas, named by table.
            if (paciente.existeCitaPte2)
            {
                Assert.True(control.actualizarListas(cita, paciente, "DTraFarma"));
                Assert.True(control.actualizarListas(cita, paciente, "DComplicaciones"));
            }
            else
            {
                paciente.existeCitaPte2 = true;
                Assert.True(control.grabarTratamientoFarmaco(cita, paciente));
                Assert.True(control.grabarComplicaciones(cita, paciente));
            }
            // Clearing nuevaConsulta makes a later ConsultaParte2 on this patient read part 2
            // before saving.
            paciente.nuevaConsulta = false;
            // citasPte2.siguientePagina
            Citas.reset();
        }

        // The windows trim a time to whole seconds through "dd/MM/yyyy HH:mm:ss".
        private static DateTime Segundos(DateTime fecha)
        {
            // The round trip through text drops the fractional seconds, so 10:15:30.742 becomes
            // 10:15:30. It depends on the current culture using "/" as the date separator, which
            // BaseDatos.Nueva sets.
            return DateTime.ParseExact(fecha.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", CultureInfo.CurrentCulture);
        }
    }
}
