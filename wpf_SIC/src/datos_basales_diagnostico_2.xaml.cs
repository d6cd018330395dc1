/*
 * Drives the WPF window that captures a patient's baseline dyslipidemia data and derives the
 * metabolic syndrome entry. It reads the current patient from the Paciente singleton and reaches
 * the database only through the bsnBasales, bsnPaciente and bsnControl classes. The constructor
 * fills the header labels, loads any stored dyslipidemia record and then decides which controls
 * and buttons are enabled. LostFocus handlers check each field as the user leaves it, clearing the
 * value and returning focus on failure, and date or year changes recompute the metabolic syndrome
 * fields from the stored entry dates. Saving checks the whole form, writes or updates the
 * dyslipidemia record, then inserts, updates or deletes the metabolic syndrome record by the
 * stored condition count before opening the appointments window.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Reflection;
using wpf_SIC.App_Code.Entidades;
using wpf_SIC.App_Code.Business;
using utileriaFechas;

namespace wpf_SIC
{
    /// <summary>
    /// Lógica de interacción para datos_basales_diagnostico_2.xaml
    /// </summary>
    public partial class datos_basales_diagnostico_2 : Window
    {
        /// <summary>
        /// Win32 system-command identifier of the Close item in a window's system menu.
        /// Window_Loaded deletes that item, which removes the title-bar close action and leaves
        /// Cancelar and the navigation buttons as the ways to leave this screen.
        /// </summary>
        private const UInt32 SC_CLOSE = 0xF060;

        /// <summary>
        /// Returns the handle of the window's system menu; with revert false it returns the current
        /// menu, which can then be edited.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hwnd, bool revert);

        /// <summary>
        /// Removes a menu item; with flags 0 (MF_BYCOMMAND), position is read as a command
        /// identifier such as SC_CLOSE rather than as an index.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool DeleteMenu(IntPtr hMenu, UInt32 position, UInt32 flags);

        public datos_basales_diagnostico_2()
        {
            InitializeComponent();
            // Defaults run first: they disable the metabolic syndrome fields and the Siguiente
            // button, and cap both date pickers' calendars at today.
            cargaCamposDefault();
            // Dyslipidemia detail fields start locked and open only after a valid entry date is
            // typed, or for empty values when cargaBasalDislip loads a stored record below; that
            // is why this call must come before the load.
            habilitaCamposDislipidemia(false);
            // Paciente is a shared singleton; this window reads and updates it instead of keeping
            // its own patient state.
            Paciente datosPaciente = Paciente.getInstance();
            lblClues.Content = varGlobales.clue;
            lblUnidadSalud.Content = varGlobales.descripUnidadMed;
            lblExp.Content = datosPaciente.numExpediente;
            // The full name is the three name parts joined by single spaces, so a missing part
            // leaves a double space.
            lblPaciente.Content = datosPaciente.nombre + " " + datosPaciente.aPaterno + " " + datosPaciente.aMaterno;
            // A patient without a key has nothing stored yet, so the loads and the metabolic
            // syndrome calculation are skipped and the form keeps its defaults.
            if (!string.IsNullOrEmpty(datosPaciente.cvePaciente))
            {
                bsnBasales bsnBasal = new bsnBasales();
                DataTable dtBasalDislip = bsnBasal.obtenerBasalDislipidemia(datosPaciente.cvePaciente);
                if (dtBasalDislip != null && dtBasalDislip.Rows.Count > 0)
                {
                    cargaBasalDislip(dtBasalDislip);
                    // Marks the record as existing so btnGrabar_Click updates it instead of
                    // inserting a second one.
                    datosPaciente.existeBasalDislipidemia = true;
                }
                DataTable dtBasalSM = bsnBasal.obtenerBasalSM(datosPaciente.cvePaciente);
                // existeBasalSM does the same for the metabolic syndrome record.
                if (dtBasalSM != null && dtBasalSM.Rows.Count > 0)
                {
                    datosPaciente.existeBasalSM = true;
                }
                // Fills the metabolic syndrome fields from stored data when the patient already
                // has three or more conditions.
                calcularSindromeMetabolico(datosPaciente.cvePaciente);
            }
            if (!string.IsNullOrEmpty(datosPaciente.cvePaciente))
            {
                bsnPaciente bsnPac = new bsnPaciente();
                int estatusPaciente = bsnPac.obtenerEstatusSincronizacionPaciente(datosPaciente.cvePaciente);
                // With a synchronization status of 10 the user may go straight to the next screen
                // but can no longer cancel the registration.
                if (estatusPaciente == 10)
                {
                    btnSiguiente.IsEnabled = true;
                    btnCancelar.IsEnabled = false;
                }
                // A disabled entry-date picker means cargaBasalDislip loaded a stored date, so an
                // existing dyslipidemia record also lets the user move ahead without saving.
                if (!dpDislipidemiaIngreso.IsEnabled)
                    btnSiguiente.IsEnabled = true;
            }
            bsnBasales bsnBas = new bsnBasales();
            // Any stored row in the baseline tables disables Cancelar. This matches
            // btnCancelar_Click, which only deletes when this same count is 0.
            if (bsnBas.registroEnTablas(datosPaciente.cvePaciente) > 0)
                btnCancelar.IsEnabled = false;
        }
        /// <summary>
        /// Locks or unlocks the dyslipidemia detail inputs together. The entry-date picker and the
        /// evolution-years box are not touched: the picker gates the others, and the evolution box
        /// is filled by code.
        /// </summary>
        private void habilitaCamposDislipidemia(bool estatus)
        {
            txtAnioDxDislipidemia.IsEnabled = estatus;
            rbPesquisaDislipidemia.IsEnabled = estatus;
            rbSintomaDislipidemia.IsEnabled = estatus;
            chkTrataFarmaDislipidemia.IsEnabled = estatus;
            chkTrataNoFarmaDislipidemia.IsEnabled = estatus;
            txtColesTotal.IsEnabled = estatus;
            txtColesLDL.IsEnabled = estatus;
            txtColesHDL.IsEnabled = estatus;
            txtTrigliceridos.IsEnabled = estatus;
        }
        /// <summary>
        /// Puts the controls in their initial state. DisplayDateEnd only limits what the calendar
        /// pop-up shows, so a typed date after today still has to be rejected by validaDislipidemia
        /// and dpSMIngreso_LostFocus.
        /// </summary>
        public void cargaCamposDefault()
        {
            dpDislipidemiaIngreso.DisplayDateEnd = DateTime.Now;
            dpSMIngreso.DisplayDateEnd = DateTime.Now;
            dpSMIngreso.IsEnabled = false;
            btnSiguiente.IsEnabled = false;
            dpDislipidemiaIngreso.IsEnabled = true;
            txtAnioEvolDislipidemia.IsEnabled = false;
            dpSMIngreso.IsEnabled = false;
            txtAnioDxSM.IsEnabled = false;
            txtAnioEvolSM.IsEnabled = false;
        }
        /// <summary>
        /// Copies the first row of a stored dyslipidemia record into the form. Numeric columns use
        /// -1 for no value, which becomes an empty box. Each box that ends up with a value is
        /// disabled so stored data can't be edited, while empty ones stay open for capture. The
        /// detection radio buttons and treatment checkboxes are set, but their enabled state is
        /// left as it was.
        /// </summary>
        private void cargaBasalDislip(DataTable dt)
        {
            // The date goes in as text, so the picker parses it under the current culture; a
            // DBNull becomes empty text, which leaves the picker enabled.
            dpDislipidemiaIngreso.Text = Convert.ToString(dt.Rows[0]["fecIngreso"]);
            dpDislipidemiaIngreso.IsEnabled = (string.IsNullOrEmpty(dpDislipidemiaIngreso.Text)) ? true : false;
            // Example: an anioDx of -1 leaves the box empty and enabled; any other number is shown
            // and the box is locked.
            txtAnioDxDislipidemia.Text = (Convert.ToInt32(dt.Rows[0]["anioDx"]) == -1) ? string.Empty : Convert.ToString(dt.Rows[0]["anioDx"]);
            txtAnioDxDislipidemia.IsEnabled = (string.IsNullOrEmpty(txtAnioDxDislipidemia.Text)) ? true : false;
            txtAnioEvolDislipidemia.Text = (Convert.ToInt32(dt.Rows[0]["aniosEvoluc"]) == -1) ? string.Empty : Convert.ToString(dt.Rows[0]["aniosEvoluc"]);
            cargaTipoDeteccion(Convert.ToString(dt.Rows[0]["tipoDeteccion"]), rbPesquisaDislipidemia, rbSintomaDislipidemia);
            chkTrataFarmaDislipidemia.IsChecked = (Convert.ToInt32(dt.Rows[0]["trataFarma"]) == 1) ? true : false;
            chkTrataNoFarmaDislipidemia.IsChecked = (Convert.ToInt32(dt.Rows[0]["trataNoFarma"]) == 1) ? true : false;
            txtColesTotal.Text = (Convert.ToInt32(dt.Rows[0]["colesTotal"]) == -1) ? string.Empty : Convert.ToString(dt.Rows[0]["colesTotal"]);
            txtColesTotal.IsEnabled = (string.IsNullOrEmpty(txtColesTotal.Text)) ? true : false;
            txtColesLDL.Text = (Convert.ToInt32(dt.Rows[0]["colesLDL"]) == -1) ? string.Empty : Convert.ToString(dt.Rows[0]["colesLDL"]);
            txtColesLDL.IsEnabled = (string.IsNullOrEmpty(txtColesLDL.Text)) ? true : false;
            txtColesHDL.Text = (Convert.ToInt32(dt.Rows[0]["colesHDL"]) == -1) ? string.Empty : Convert.ToString(dt.Rows[0]["colesHDL"]);
            txtColesHDL.IsEnabled = (string.IsNullOrEmpty(txtColesHDL.Text)) ? true : false;
            txtTrigliceridos.Text = (Convert.ToInt32(dt.Rows[0]["trigliceridos"]) == -1) ? string.Empty : Convert.ToString(dt.Rows[0]["trigliceridos"]);
            txtTrigliceridos.IsEnabled = (string.IsNullOrEmpty(txtTrigliceridos.Text)) ? true : false;
            Paciente paciente = Paciente.getInstance();
            bsnBasales bsnBasal = new bsnBasales();
            // Lab values still missing are taken from the record returned by
            // obtenerBasalDislipidemiaCita1, but only into boxes that are still empty, so values
            // from the baseline record win.
            DataTable dtBasalDislipidemiaCita1 = bsnBasal.obtenerBasalDislipidemiaCita1(paciente.cvePaciente);
            if (dtBasalDislipidemiaCita1 != null && dtBasalDislipidemiaCita1.Rows.Count > 0)
            {
                if (string.IsNullOrEmpty(txtColesTotal.Text))
                {
                    txtColesTotal.Text = (Convert.ToInt32(dtBasalDislipidemiaCita1.Rows[0]["colesTotal"]) == -1) ? string.Empty : Convert.ToString(dtBasalDislipidemiaCita1.Rows[0]["colesTotal"]);
                    txtColesTotal.IsEnabled = (string.IsNullOrEmpty(txtColesTotal.Text)) ? true : false;
                }
                if (string.IsNullOrEmpty(txtColesLDL.Text))
                {
                    txtColesLDL.Text = (Convert.ToInt32(dtBasalDislipidemiaCita1.Rows[0]["colesLDL"]) == -1) ? string.Empty : Convert.ToString(dtBasalDislipidemiaCita1.Rows[0]["colesLDL"]);
                    txtColesLDL.IsEnabled = (string.IsNullOrEmpty(txtColesLDL.Text)) ? true : false;
                }
                if (string.IsNullOrEmpty(txtColesHDL.Text))
                {
                    txtColesHDL.Text = (Convert.ToInt32(dtBasalDislipidemiaCita1.Rows[0]["colesHDL"]) == -1) ? string.Empty : Convert.ToString(dtBasalDislipidemiaCita1.Rows[0]["colesHDL"]);
                    txtColesHDL.IsEnabled = (string.IsNullOrEmpty(txtColesHDL.Text)) ? true : false;
                }
                if (string.IsNullOrEmpty(txtTrigliceridos.Text))
                {
                    txtTrigliceridos.Text = (Convert.ToInt32(dtBasalDislipidemiaCita1.Rows[0]["trigliceridos"]) == -1) ? string.Empty : Convert.ToString(dtBasalDislipidemiaCita1.Rows[0]["trigliceridos"]);
                    txtTrigliceridos.IsEnabled = (string.IsNullOrEmpty(txtTrigliceridos.Text)) ? true : false;
                }
            }
        }
        /// <summary>
        /// Maps the stored detection code to the radio buttons: 0 checks pesquisa, 1 checks
        /// síntoma, and any other number, including the -1 written by determinaDeteccionRealizada,
        /// leaves both as they are.
        /// </summary>
        private void cargaTipoDeteccion(string tipoDeteccion, RadioButton rbPesq, RadioButton rbSintoma)
        {
            if (Convert.ToInt32(tipoDeteccion) == 0) rbPesq.IsChecked = true;
            else if (Convert.ToInt32(tipoDeteccion) == 1) rbSintoma.IsChecked = true;
        }
        /// <summary>
        /// Counts calendar years from year tb to the current year and ignores months. A year three
        /// before the current one gives "3", the current year gives "0", and a later year gives a
        /// negative number.
        /// </summary>
        private string calculaAniosEvolucion(int tb)
        {
            return (DateTime.Now.Year - tb).ToString();
        }
        /// <summary>
        /// Accepts only text that int.Parse reads as a whole number in the current culture, so
        /// "12.5" or a value outside the int range returns false. The exception message is kept in
        /// a local and then discarded.
        /// </summary>
        private bool esNumerico(string numero)
        {
            try
            {
                int res = int.Parse(numero);
                return true;
            }
            catch (Exception ex)
            {
                string mensajeError = ex.Message.ToString();
                return false;
            }
        }
        /// <summary>
        /// True when DateTime.Parse accepts the text under the current culture. This checks only
        /// the format; the callers apply the range rules.
        /// </summary>
        private bool esFechaValida(string fecha)
        {
            try
            {
                DateTime fechaNac = DateTime.Parse(fecha);
                return true;
            }
            catch (Exception ee)
            {
                string mensajeError = ee.Message.ToString();
                return false;
            }
        }
        /// <summary>
        /// Restores the placeholder text "fecha" in a DatePicker. WPF exposes neither the inner
        /// text box nor its Watermark property publicly, so both are reached by reflection on the
        /// non-public _textBox field and Watermark property. If either is absent nothing happens,
        /// and any exception is swallowed. Callers run this after clearing a date so the empty
        /// picker shows the placeholder again.
        /// </summary>
        private void loadFec(DatePicker dp)
        {
            try
            {
                FieldInfo fi = dp.GetType().GetField("_textBox", BindingFlags.NonPublic | BindingFlags.Instance);
                if (fi != null)
                {
                    DatePickerTextBox dtb = (DatePickerTextBox)fi.GetValue(dp);
                    if (dtb != null)
                    {
                        PropertyInfo pi = dtb.GetType().GetProperty("Watermark", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (pi != null)
                        {
                            pi.SetValue(dtb, "fecha", null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string mensajeError = ex.Message.ToString();
            }
        }
        /// <summary>
        /// Sets the placeholder as soon as the picker is loaded, before the user types anything.
        /// </summary>
        private void dpDislipidemiaIngreso_Loaded(object sender, RoutedEventArgs e)
        {
            loadFec((DatePicker)sender);
        }
        /// <summary>
        /// Checks the dyslipidemia entry date in this order: it parses, it is not after today, it
        /// is not before 01/01/1900, and it is not earlier than the birth date plus ten years. Only
        /// when all pass does it return true, unlock the detail fields and recompute the metabolic
        /// syndrome with the new condition counted. Each failure shows a message, clears the
        /// picker, restores its placeholder, returns focus and locks the details. An empty picker
        /// only gets its placeholder back and returns false.
        /// </summary>
        private bool validaDislipidemia()
        {
            bool res = false;
            operacionesFechas operaFechas = operacionesFechas.getInstance();
            if (!string.IsNullOrEmpty(dpDislipidemiaIngreso.Text))
            {
                if (esFechaValida(dpDislipidemiaIngreso.Text))
                {
                    // Today is formatted as dd/MM/yyyy to match the DD/MM/AAAA pattern passed to
                    // the comparison, so both dates are given in the same form.
                    if (!operaFechas.fechaMayorQue("DD/MM/AAAA", dpDislipidemiaIngreso.Text, DateTime.Now.ToString("dd/MM/yyyy")))
                    {
                        if (!operaFechas.fechaMenorQue("DD/MM/AAAA", dpDislipidemiaIngreso.Text, "01/01/1900"))
                        {
                            Paciente varNacimiento = Paciente.getInstance();
                            // Example: for a patient born on a given day, the same day ten years
                            // later is accepted and one day earlier fails this check.
                            DateTime mayor10Fec = varNacimiento.fecNacimiento.AddYears(10);
                            if (operaFechas.fechaMenorQue("DD/MM/AAAA", dpDislipidemiaIngreso.Text, mayor10Fec.ToString("dd/MM/yyyy")))
                            {
                                MessageBox.Show("La fecha de ingreso no puede ser menor a 10 años a la fecha de nacimiento.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                dpDislipidemiaIngreso.Text = string.Empty;
                                loadFec(dpDislipidemiaIngreso);
                                // Focus is queued on the dispatcher so it runs after the current
                                // focus change finishes; calling Focus directly inside a LostFocus
                                // handler would be undone when the new element takes focus.
                                dpDislipidemiaIngreso.Dispatcher.BeginInvoke(new Action(() => dpDislipidemiaIngreso.Focus()));
                                habilitaCamposDislipidemia(false);
                            }
                            else
                            {
                                res = true;
                                habilitaCamposDislipidemia(true);
                                // Goes through calcularSindromeMetabolicoDesdeDislipidemia, which
                                // adds one to the stored count because the dyslipidemia being
                                // typed is not saved yet.
                                calcularSindromeMetabolicoDesdeDislipidemia(varNacimiento.cvePaciente);
                            }
                        }
                        else
                        {
                            MessageBox.Show("La fecha de ingreso no debe ser menor al año 1900.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            habilitaCamposDislipidemia(false);
                            dpDislipidemiaIngreso.Text = string.Empty;
                            loadFec(dpDislipidemiaIngreso);
                            dpDislipidemiaIngreso.Dispatcher.BeginInvoke(new Action(() => dpDislipidemiaIngreso.Focus()));
                        }
                    }
                    else
                    {
                        MessageBox.Show("La fecha de ingreso debe ser menor a la fecha actual.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        habilitaCamposDislipidemia(false);
                        dpDislipidemiaIngreso.Text = string.Empty;
                        loadFec(dpDislipidemiaIngreso);
                        dpDislipidemiaIngreso.Dispatcher.BeginInvoke(new Action(() => dpDislipidemiaIngreso.Focus()));
                    }
                }
                else
                {
                    MessageBox.Show("La fecha de ingreso es inválida.", "Fecha inválida.", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    habilitaCamposDislipidemia(false);
                    dpDislipidemiaIngreso.Text = string.Empty;
                    loadFec(dpDislipidemiaIngreso);
                    dpDislipidemiaIngreso.Dispatcher.BeginInvoke(new Action(() => dpDislipidemiaIngreso.Focus()));
                }
            }
            else loadFec(dpDislipidemiaIngreso);
            return res;
        }

        private void dpDislipidemiaIngreso_LostFocus(object sender, RoutedEventArgs e)
        {
            // The date is checked first, then calcularSindromeMetabolico runs whatever the result.
            // When three or more conditions are already stored, its values replace those just
            // written by the check's own calculation.
            validaDislipidemia();
            Paciente paciente = Paciente.getInstance();
            calcularSindromeMetabolico(paciente.cvePaciente);
        }
        /// <summary>
        /// Fills the metabolic syndrome fields when the stored condition count is at least 3; the
        /// count is read from the first column of the first row returned by esSindromeMetabolico.
        /// The entry date is the latest of the stored entry dates and the typed dyslipidemia date.
        /// The diagnosis year is the largest of the stored diagnosis years and the typed
        /// dyslipidemia year. Evolution years come from the latest entry date's year, not from the
        /// diagnosis year. Below 3 the fields are left as they are.
        /// </summary>
        private void calcularSindromeMetabolico(string cvePaciente)
        {
            bsnBasales bsnBasal = new bsnBasales();
            DataTable dtSM = bsnBasal.esSindromeMetabolico(cvePaciente);
            int numPadecimientos = Convert.ToInt32((dtSM.Rows[0])[0]);
            if (dtSM != null && dtSM.Rows.Count > 0 && numPadecimientos >= 3)
            {
                DataTable dtFechasIngreso = null;
                dtFechasIngreso = obtieneFechasIngreso(cvePaciente);
                if (!string.IsNullOrEmpty(dpDislipidemiaIngreso.Text))
                {
                    // The typed date is added as an extra row of the returned table, so it
                    // competes with the stored dates without being saved.
                    DataRow drFechaIngreso = dtFechasIngreso.NewRow();
                    drFechaIngreso["fecIngreso"] = dpDislipidemiaIngreso.Text;
                    dtFechasIngreso.Rows.Add(drFechaIngreso);
                }
                DateTime mayorFecha;
                // Starts at DateTime's minimum value, so any real date replaces it; if the table
                // has no rows, the picker gets that minimum date.
                mayorFecha = new DateTime();
                DateTime fechaRow;
                // Keeps the maximum by comparing each parsed row with the running best, so row
                // order does not matter.
                foreach (DataRow item in dtFechasIngreso.Rows)
                {
                    fechaRow = Convert.ToDateTime(item["fecIngreso"].ToString());
                    if (fechaRow > mayorFecha)
                        mayorFecha = fechaRow;
                }
                dpSMIngreso.Text = mayorFecha.ToString("dd/MM/yyyy");
                {
                    DataTable dtFechasDX = null;
                    // Diagnosis years come from a second query whose fec column is read as an
                    // integer; the typed dyslipidemia year is added as an extra row in the same
                    // way as the date above.
                    dtFechasDX = new bsnBasales().obtenerFechasIngresoAnioDX(cvePaciente);
                    if (!string.IsNullOrEmpty(txtAnioDxDislipidemia.Text))
                    {
                        DataRow drFecha = dtFechasDX.NewRow();
                        drFecha["fec"] = txtAnioDxDislipidemia.Text;
                        dtFechasDX.Rows.Add(drFecha);
                    }
                    // Starts at 0, so with no stored or typed years the diagnosis year box shows
                    // 0.
                    int mayorFechaAnio = 0;
                    int item;
                    foreach (DataRow row in dtFechasDX.Rows)
                    {
                        item = Convert.ToInt32(row["fec"].ToString());
                        if (item > mayorFechaAnio)
                            mayorFechaAnio = item;
                    }
                    txtAnioDxSM.Text = mayorFechaAnio.ToString();
                    // Example: a latest entry date two years before the current year gives "2",
                    // even when the diagnosis year shown is older.
                    txtAnioEvolSM.Text = calculaAniosEvolucion(mayorFecha.Year);
                }
            }
        }

        /// <summary>
        /// Version used while a new dyslipidemia date is being checked. When the picker holds a
        /// date, the stored count is raised by one, so two stored conditions reach the threshold of
        /// 3. It shares the latest-entry-date logic with calcularSindromeMetabolico, but sets the
        /// diagnosis year to that date's year instead of reading stored diagnosis years.
        /// </summary>
        private void calcularSindromeMetabolicoDesdeDislipidemia(string cvePaciente)
        {
            bsnBasales bsnBasal = new bsnBasales();
            DataTable dtSM = bsnBasal.esSindromeMetabolico(cvePaciente);
            int numPadecimientos = Convert.ToInt32((dtSM.Rows[0])[0]);
            if (!string.IsNullOrEmpty(dpDislipidemiaIngreso.Text) && dtSM.Rows.Count > 0)
            {
                numPadecimientos++;
                if (numPadecimientos >= 3)
                {
                    DataTable dtFechasIngreso = null;
                    dtFechasIngreso = obtieneFechasIngreso(cvePaciente);
                    if (!string.IsNullOrEmpty(dpDislipidemiaIngreso.Text))
                    {
                        DataRow drFechaIngreso = dtFechasIngreso.NewRow();
                        drFechaIngreso["fecIngreso"] = dpDislipidemiaIngreso.Text;
                        dtFechasIngreso.Rows.Add(drFechaIngreso);
                    }
                    DateTime mayorFecha;
                    mayorFecha = new DateTime();
                    DateTime fechaRow;
                    foreach (DataRow item in dtFechasIngreso.Rows)
                    {
                        fechaRow = Convert.ToDateTime(item["fecIngreso"].ToString());
                        if (fechaRow > mayorFecha)
                            mayorFecha = fechaRow;
                    }
                    dpSMIngreso.Text = mayorFecha.ToString("dd/MM/yyyy");
                    // The diagnosis year and the evolution years both come from the same latest
                    // entry date here.
                    txtAnioDxSM.Text = mayorFecha.Year.ToString();
                    txtAnioEvolSM.Text = calculaAniosEvolucion(mayorFecha.Year);
                }
            }
        }
        /// <summary>
        /// Lets through only keystrokes whose character code is 48–57, the ASCII digits 0–9;
        /// setting Handled to true drops the input before it reaches the box. Pasted text does not
        /// raise this event, so the LostFocus handlers still check esNumerico.
        /// </summary>
        private void txtAnioDxDislipidemia_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int c = Convert.ToInt32(Convert.ToChar(e.Text));
            if (c >= 48 && c <= 57)
                e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// Same digit-only filter as txtAnioDxDislipidemia_PreviewTextInput.
        /// </summary>
        private void txtAnioEvolDislipidemia_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int c = Convert.ToInt32(Convert.ToChar(e.Text));
            if (c >= 48 && c <= 57)
                e.Handled = false;
            else
                e.Handled = true;
        }
        /// <summary>
        /// Same digit-only filter; signs and decimal points are rejected here, so the ranges below
        /// are checked on whole numbers.
        /// </summary>
        private void txtColesTotal_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int c = Convert.ToInt32(Convert.ToChar(e.Text));
            if (c >= 48 && c <= 57)
                e.Handled = false;
            else
                e.Handled = true;
        }
        /// <summary>
        /// Total cholesterol must be a whole number from 10 to 2000 inclusive; out-of-range or
        /// non-numeric text is cleared and focus returns. Example: 9 and 2001 are rejected, while
        /// 10 and 2000 pass. Unlike the LDL and HDL handlers, this one does not run
        /// validaNoMayorCTotal.
        /// </summary>
        private void txtColesTotal_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtColesTotal.Text))
            {
                if (esNumerico(txtColesTotal.Text))
                {
                    if (Convert.ToDouble(txtColesTotal.Text) < 10 || Convert.ToDouble(txtColesTotal.Text) > 2000)
                    {
                        txtColesTotal.Text = string.Empty;
                        MessageBox.Show("El valor debe estar entre 10 y 2000", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        txtColesTotal.Dispatcher.BeginInvoke(new Action(() => txtColesTotal.Focus()));
                    }
                }
                else
                {
                    MessageBox.Show("El valor capturado es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    txtColesTotal.Text = string.Empty;
                    txtColesTotal.Dispatcher.BeginInvoke(new Action(() => txtColesTotal.Focus()));
                }
            }
        }
        /// <summary>
        /// Same digit-only filter for LDL.
        /// </summary>
        private void txtColesLDL_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int c = Convert.ToInt32(Convert.ToChar(e.Text));
            if (c >= 48 && c <= 57)
                e.Handled = false;
            else
                e.Handled = true;
        }
        /// <summary>
        /// Cross-checks the three cholesterol values once all of them are filled: HDL plus LDL must
        /// lie within 20 of the total, inclusive. Example: a total of 200 allows sums from 180 to
        /// 220, so HDL 50 plus LDL 130 (180) passes, while HDL 40 plus LDL 100 (140) clears both
        /// boxes and returns focus to LDL. The dialog's answer is not read, so either button leads
        /// to the same reset.
        /// </summary>
        private void validaNoMayorCTotal()
        {
            if (!string.IsNullOrEmpty(txtColesHDL.Text) && !string.IsNullOrEmpty(txtColesLDL.Text) && !string.IsNullOrEmpty(txtColesTotal.Text))
            {
                double cHDL = Convert.ToDouble(txtColesHDL.Text);
                double cLDL = Convert.ToDouble(txtColesLDL.Text);
                double sumacHDLcLDL = cHDL + cLDL;
                double cTotal = Convert.ToDouble(txtColesTotal.Text);
                if (sumacHDLcLDL > (cTotal + 20) || sumacHDLcLDL < (cTotal - 20))
                {
                    MessageBox.Show("La suma de CHDL y CLDL no puede ser mayor que Colesterol Total", "SIC v3.0", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                    txtColesLDL.Text = string.Empty;
                    txtColesHDL.Text = string.Empty;
                    txtColesLDL.Dispatcher.BeginInvoke(new Action(() => txtColesLDL.Focus()));
                }
            }
        }

        /// <summary>
        /// LDL must be from 10 to 500. The sum check runs afterwards in every case; if this box was
        /// just cleared, its own emptiness test skips it.
        /// </summary>
        private void txtColesLDL_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtColesLDL.Text))
            {
                if (esNumerico(txtColesLDL.Text))
                {
                    if (Convert.ToDouble(txtColesLDL.Text) < 10 || Convert.ToDouble(txtColesLDL.Text) > 500)
                    {
                        txtColesLDL.Text = string.Empty;
                        MessageBox.Show("El valor debe estar entre 10 y 500 ", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        txtColesLDL.Dispatcher.BeginInvoke(new Action(() => txtColesLDL.Focus()));
                    }
                }
                else
                {
                    MessageBox.Show("El valor capturado es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    txtColesLDL.Text = string.Empty;
                    txtColesLDL.Dispatcher.BeginInvoke(new Action(() => txtColesLDL.Focus()));
                }
            }
            validaNoMayorCTotal();
        }
        /// <summary>
        /// Same digit-only filter for HDL.
        /// </summary>
        private void txtColesHDL_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int c = Convert.ToInt32(Convert.ToChar(e.Text));
            if (c >= 48 && c <= 57)
                e.Handled = false;
            else
                e.Handled = true;
        }
        /// <summary>
        /// HDL must be from 10 to 200; the same sum check as for LDL then runs.
        /// </summary>
        private void txtColesHDL_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtColesHDL.Text))
            {
                if (esNumerico(txtColesHDL.Text))
                {
                    if (Convert.ToDouble(txtColesHDL.Text) < 10 || Convert.ToDouble(txtColesHDL.Text) > 200)
                    {
                        txtColesHDL.Text = string.Empty;
                        MessageBox.Show("El valor debe estar entre 10 y 200", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        txtColesHDL.Dispatcher.BeginInvoke(new Action(() => txtColesHDL.Focus()));
                    }
                }
                else
                {
                    MessageBox.Show("El valor capturado es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    txtColesHDL.Text = string.Empty;
                    txtColesHDL.Dispatcher.BeginInvoke(new Action(() => txtColesHDL.Focus()));
                }
            }
            validaNoMayorCTotal();
        }
        /// <summary>
        /// Same digit-only filter for triglycerides.
        /// </summary>
        private void txtTrigliceridos_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int c = Convert.ToInt32(Convert.ToChar(e.Text));
            if (c >= 48 && c <= 57)
                e.Handled = false;
            else
                e.Handled = true;
        }
        /// <summary>
        /// Triglycerides share the 10–2000 range of total cholesterol and have no cross-field
        /// check.
        /// </summary>
        private void txtTrigliceridos_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtTrigliceridos.Text))
            {
                if (esNumerico(txtTrigliceridos.Text))
                {
                    if (Convert.ToDouble(txtTrigliceridos.Text) < 10 || Convert.ToDouble(txtTrigliceridos.Text) > 2000)
                    {
                        txtTrigliceridos.Text = string.Empty;
                        MessageBox.Show("El valor debe estar entre 10 y 2000", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        txtTrigliceridos.Dispatcher.BeginInvoke(new Action(() => txtTrigliceridos.Focus()));
                    }
                }
                else
                {
                    MessageBox.Show("El valor capturado es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    txtTrigliceridos.Text = string.Empty;
                    txtTrigliceridos.Dispatcher.BeginInvoke(new Action(() => txtTrigliceridos.Focus()));
                }
            }
        }
        /// <summary>
        /// Sets the placeholder on the metabolic syndrome date picker when it loads.
        /// </summary>
        private void dpSMIngreso_Loaded(object sender, RoutedEventArgs e)
        {
            loadFec((DatePicker)sender);
        }
        /// <summary>
        /// Applies the same format, future-date and 1900 checks to the metabolic syndrome entry
        /// date, plus a lower bound fixed in the code. A date that passes is left as typed and
        /// nothing is recomputed.
        /// </summary>
        private void dpSMIngreso_LostFocus(object sender, RoutedEventArgs e)
        {  
            if (!string.IsNullOrEmpty(dpSMIngreso.Text))
            {
                if (esFechaValida(dpSMIngreso.Text))
                {
                    if (!operacionesFechas.getInstance().fechaMayorQue("DD/MM/AAAA", dpSMIngreso.Text, DateTime.Now.ToString("dd/MM/yyyy")))
                    {
                        if (!operacionesFechas.getInstance().fechaMenorQue("DD/MM/AAAA", dpSMIngreso.Text, "01/01/1900"))
                        {
                            if (operacionesFechas.getInstance().fechaMenorQue("DD/MM/AAAA", dpSMIngreso.Text, "25/09/1988"))
                            {
                                MessageBox.Show("La fecha de ingreso no debe ser menor a la fecha de nacimiento.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                dpSMIngreso.Text = string.Empty;
                                loadFec(dpSMIngreso);
                                dpSMIngreso.Dispatcher.BeginInvoke(new Action(() => dpSMIngreso.Focus()));
                            }
                        }
                        else
                        {
                            MessageBox.Show("La fecha de ingreso no debe ser menor al año 1900.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            dpSMIngreso.Text = string.Empty;
                            loadFec(dpSMIngreso);
                            dpSMIngreso.Dispatcher.BeginInvoke(new Action(() => dpSMIngreso.Focus()));
                        }
                    }
                    else
                    {
                        MessageBox.Show("La fecha de ingreso debe ser menor a la fecha actual.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        dpSMIngreso.Text = string.Empty;
                        loadFec(dpSMIngreso);
                        dpSMIngreso.Dispatcher.BeginInvoke(new Action(() => dpSMIngreso.Focus()));
                    }
                }
                else
                {
                    MessageBox.Show("La fecha de ingreso es inválida.", "Fecha inválida.", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    dpSMIngreso.Text = string.Empty;
                    loadFec(dpSMIngreso);
                    dpSMIngreso.Dispatcher.BeginInvoke(new Action(() => dpSMIngreso.Focus()));
                }
            }
            else loadFec(dpSMIngreso);
        }

        /// <summary>
        /// Same digit-only filter for the metabolic syndrome diagnosis year.
        /// </summary>
        private void txtAnioDxSM_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int c = Convert.ToInt32(Convert.ToChar(e.Text));
            if (c >= 48 && c <= 57)
                e.Handled = false;
            else
                e.Handled = true;
        }
        /// <summary>
        /// Same digit-only filter for the metabolic syndrome evolution years.
        /// </summary>
        private void txtAnioEvolSM_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int c = Convert.ToInt32(Convert.ToChar(e.Text));
            if (c >= 48 && c <= 57)
                e.Handled = false;
            else
                e.Handled = true;
        }
        private void btnLimpiar_Click(object sender, RoutedEventArgs e)
        {
            limpiar();
        }
        /// <summary>
        /// Clears the form without touching stored data. The dyslipidemia section is reset and
        /// locked unless tienePadecimiento reports exactly 1 for DBasalDislipidemia, so a stored
        /// record stays on screen. The metabolic syndrome fields are reset only when their date
        /// picker is already empty.
        /// </summary>
        private void limpiar()
        {
            Paciente paciente = Paciente.getInstance();
            int cantPadecimientos = new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalDislipidemia");
            if (cantPadecimientos != 1)
            {
                dpDislipidemiaIngreso.Text = string.Empty;
                txtAnioDxDislipidemia.Text = string.Empty;
                txtAnioEvolDislipidemia.Text = string.Empty;
                rbPesquisaDislipidemia.IsChecked = false;
                rbSintomaDislipidemia.IsChecked = false;
                chkTrataFarmaDislipidemia.IsChecked = false;
                chkTrataNoFarmaDislipidemia.IsChecked = false;
                txtColesTotal.Text = string.Empty;
                txtColesLDL.Text = string.Empty;
                txtColesHDL.Text = string.Empty;
                txtTrigliceridos.Text = string.Empty;
                habilitaCamposDislipidemia(false);
                loadFec(dpDislipidemiaIngreso);
            }
            if(string.IsNullOrEmpty(dpSMIngreso.Text))
            {
                dpSMIngreso.Text = string.Empty;
                txtAnioDxSM.Text = string.Empty;
                txtAnioEvolSM.Text = string.Empty;
                loadFec(dpSMIngreso);
            }
            
        }

        /// <summary>
        /// Checks the dyslipidemia diagnosis year: numeric, not after the current year, and at
        /// least the birth year plus 10. Example: for birth year B, B+9 is rejected and B+10 is
        /// accepted, which fills the evolution years and recomputes the metabolic syndrome. Each
        /// failure clears both year boxes, and clearing the diagnosis year by hand also clears the
        /// evolution years.
        /// </summary>
        private void txtAnioDxDislipidemia_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtAnioDxDislipidemia.Text))
            {
                if (esNumerico(txtAnioDxDislipidemia.Text))
                {
                    DateTime varAnioA = DateTime.Now;
                    int anioActual = varAnioA.Year;
                    int anioCaptura = Convert.ToInt32(txtAnioDxDislipidemia.Text);
                    if (anioCaptura <= anioActual)
                    {
                        Paciente paciente = Paciente.getInstance();
                        int anioNac = paciente.fecNacimiento.Year;
                        if (anioCaptura < (anioNac+10))
                        {
                            MessageBox.Show("El valor capturado para el año de diagnóstico no debe ser menor a 10 años de la fecha de nacimiento", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            txtAnioDxDislipidemia.Text = string.Empty;
                            txtAnioEvolDislipidemia.Text = string.Empty;
                            txtAnioDxDislipidemia.Dispatcher.BeginInvoke(new Action(() => txtAnioDxDislipidemia.Focus()));
                        }
                        else
                        {
                            txtAnioEvolDislipidemia.Text = calculaAniosEvolucion(anioCaptura);
                            calcularSindromeMetabolico(paciente.cvePaciente);
                        }
                    }
                    else
                    {
                        MessageBox.Show("El valor capturado para el año de diagnóstico debe ser menor al año actual", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        txtAnioDxDislipidemia.Text = string.Empty;
                        txtAnioEvolDislipidemia.Text = string.Empty;
                        txtAnioDxDislipidemia.Dispatcher.BeginInvoke(new Action(() => txtAnioDxDislipidemia.Focus()));

                    }
                }
                else
                {
                    MessageBox.Show("El valor capturado para el año de diagnóstico es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    txtAnioDxDislipidemia.Text = string.Empty;
                    txtAnioEvolDislipidemia.Text = string.Empty;
                    txtAnioDxDislipidemia.Dispatcher.BeginInvoke(new Action(() => txtAnioDxDislipidemia.Focus()));
                }
            }
            else
                txtAnioEvolDislipidemia.Text = string.Empty;
        }

        /// <summary>
        /// Checks the metabolic syndrome diagnosis year: numeric, not after the current year, and
        /// strictly after the birth year, in which case the evolution years are recomputed. An
        /// empty box changes nothing.
        /// </summary>
        private void txtAnioDxSM_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtAnioDxSM.Text))
            {
                if (esNumerico(txtAnioDxSM.Text))
                {
                    DateTime varAnioA = DateTime.Now;
                    int anioActual = varAnioA.Year;
                    int anioCaptura = Convert.ToInt32(txtAnioDxSM.Text);
                    if (anioCaptura <= anioActual)
                    {
                        Paciente paciente= Paciente.getInstance();
                        int anioNac = paciente.fecNacimiento.Year;
                        if (anioCaptura > anioNac)
                            txtAnioEvolSM.Text = calculaAniosEvolucion(anioCaptura);
                        else
                        {
                            MessageBox.Show("El valor capturado para el año de diagnóstico no debe ser menor a la fecha de nacimiento", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            txtAnioDxDislipidemia.Text = string.Empty;
                            txtAnioEvolDislipidemia.Text = string.Empty;
                            txtAnioDxDislipidemia.Dispatcher.BeginInvoke(new Action(() => txtAnioDxDislipidemia.Focus()));
                        }
                    }
                    else
                    {
                        MessageBox.Show("El valor capturado para el año de diagnóstico debe ser menor al año actual", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        txtAnioDxSM.Text = string.Empty;
                        txtAnioEvolSM.Text = string.Empty;
                        txtAnioDxSM.Dispatcher.BeginInvoke(new Action(() => txtAnioDxSM.Focus()));
                    }
                }
                else
                {
                    MessageBox.Show("El valor capturado para el año de diagnóstico es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    txtAnioDxSM.Text = string.Empty;
                    txtAnioEvolSM.Text = string.Empty;
                    txtAnioDxSM.Dispatcher.BeginInvoke(new Action(() => txtAnioDxSM.Focus()));
                }

            }
        }

        /// <summary>
        /// Saves the screen once validarCampos passes and the user confirms. The dyslipidemia
        /// record is inserted or updated only when an entry date is present, and a failed save
        /// stops here with a message. The metabolic syndrome record is then brought in line with
        /// the stored condition count: at 3 or more it is inserted or updated from the form, and
        /// below 3 any existing record is deleted.
        /// </summary>
        private void btnGrabar_Click(object sender, RoutedEventArgs e)
        {
            if (validarCampos())
            {
                MessageBoxResult mbr = MessageBox.Show("Se registrará al paciente con sus datos personales, sus datos de contacto y su diagnóstico basal. Una vez guardados, no puede modificar los datos personales del paciente. ¿Desea continuar?", "SIC v3.0", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);

                if (mbr == MessageBoxResult.Yes)
                {
                    Paciente paciente = Paciente.getInstance();
                    // Starts true, so an empty dyslipidemia date means nothing to save rather than
                    // a failure.
                    bool guardadoDislip = true;
                    if (!paciente.existeBasalDislipidemia)
                    {
                        // On insert, the result goes into both the flag and guardadoDislip, so a
                        // successful insert also sets existeBasalDislipidemia and a later save
                        // updates instead of inserting again.
                        if (!string.IsNullOrEmpty(dpDislipidemiaIngreso.Text))
                            guardadoDislip = paciente.existeBasalDislipidemia = new bsnBasales().grabarBasalDislipidemia(llenaObjBasalDislip(), paciente.cvePaciente);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(dpDislipidemiaIngreso.Text))
                            guardadoDislip = new bsnBasales().actualizarBasalDislipidemia(llenaObjBasalDislip(), paciente.cvePaciente);
                    }
                    if (!guardadoDislip)
                    {
                        MessageBox.Show("No se pudo guardar el diagnóstico basal de dislipidemia.", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                    bsnBasales bsnBasal = new bsnBasales();
                    // The condition count is read after the dyslipidemia save has been written, so
                    // no +1 adjustment is applied here.
                    DataTable dtSM = bsnBasal.esSindromeMetabolico(paciente.cvePaciente);
                    if (dtSM != null && dtSM.Rows.Count > 0)
                    {
                        int numPadecimientos = Convert.ToInt32((dtSM.Rows[0])[0]);
                        if (numPadecimientos >= 3)
                        {
                            // llenaObjBasalSM parses the metabolic syndrome fields without empty
                            // checks, so this branch relies on calcularSindromeMetabolico having
                            // filled them.
                            if (!paciente.existeBasalSM)
                                paciente.existeBasalSM = new bsnBasales().grabarBasalSM(llenaObjBasalSM(), paciente.cvePaciente);
                            else
                                paciente.existeBasalSM = new bsnBasales().actualizarBasalSM(llenaObjBasalSM(), paciente.cvePaciente);
                        }
                        else
                        {
                            // The first cell of existeRegistroSM is compared with 1; only then is
                            // the stored metabolic syndrome record deleted.
                            DataTable dtSM2 = bsnBasal.existeRegistroSM(paciente.cvePaciente);
                            if (dtSM2 != null && dtSM2.Rows.Count > 0)
                            {
                                int existeRegistroSM = Convert.ToInt32((dtSM2.Rows[0])[0]);
                                if (existeRegistroSM == 1)
                                {
                                    new bsnBasales().eliminarSindromeMetabolico(paciente.cvePaciente);
                                }
                            }
                        }
                    }
                    MessageBox.Show("Se registró y/o actualizó exitosamente el paciente con sus datos personales, antecedentes y datos de diagnóstico basal.", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    // The success message and the move to the appointments screen happen once the
                    // dyslipidemia save has succeeded.
                    siguientePagina();
                }

            }

        }
        /// <summary>
        /// Two rules gate saving. First, the stored condition flags from tienePadecimiento for five
        /// baseline tables, plus 1 for a typed dyslipidemia date, must add up to more than zero.
        /// Second, when a dyslipidemia date is typed, at least one of fecIngresodm, fecIngresohta,
        /// fecIngresoobe or the typed date must equal fecIngresoUnidad from obtieneBasalesFechas.
        /// An empty unit date passes, while an empty result table fails.
        /// </summary>
        private bool validarCampos()
        {
            int cantPadecimientos = 0;
            Paciente paciente = Paciente.getInstance();
            cantPadecimientos += new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalDislipidemia");
            cantPadecimientos += (!string.IsNullOrEmpty(dpDislipidemiaIngreso.Text)) ? 1 : 0;
            cantPadecimientos += new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalDM");
            cantPadecimientos += new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalHTA");
            cantPadecimientos += new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalObesidad");
            cantPadecimientos += new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalSM");
            if (cantPadecimientos == 0)
            {
                MessageBox.Show("Es obligatorio que registre al menos un padecimiento para poder concluir el registro del paciente.", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            if (!string.IsNullOrEmpty(dpDislipidemiaIngreso.Text))
            {
                bsnPaciente bsnPac = new bsnPaciente();
                int contDatos = 0;
                DataTable dtBasalesFechas = bsnPac.obtieneBasalesFechas(paciente.cvePaciente);
                if (dtBasalesFechas.Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(dtBasalesFechas.Rows[0]["fecIngresoUnidad"].ToString()))
                    {
                        DateTime fechaIngreso = DateTime.Parse(dtBasalesFechas.Rows[0]["fecIngresoUnidad"].ToString());
                        if (!string.IsNullOrEmpty(dtBasalesFechas.Rows[0]["fecIngresodm"].ToString()))
                            if (DateTime.Parse(dtBasalesFechas.Rows[0]["fecIngresodm"].ToString()) == fechaIngreso)
                                contDatos++;
                        if (!string.IsNullOrEmpty(dtBasalesFechas.Rows[0]["fecIngresohta"].ToString()))
                            if (DateTime.Parse(dtBasalesFechas.Rows[0]["fecIngresohta"].ToString()) == fechaIngreso)
                                contDatos++;
                        if (!string.IsNullOrEmpty(dtBasalesFechas.Rows[0]["fecIngresoobe"].ToString()))
                            if (DateTime.Parse(dtBasalesFechas.Rows[0]["fecIngresoobe"].ToString()) == fechaIngreso)
                                contDatos++;
                        if (!string.IsNullOrEmpty(dpDislipidemiaIngreso.Text))
                            if ((DateTime.Parse(dpDislipidemiaIngreso.Text) == fechaIngreso))
                                contDatos++;
                    }
                    else
                    {
                        contDatos++;
                    }
                }
                // Example: a fecIngresoUnidad equal to the stored fecIngresohta gives contDatos 1
                // and passes; if none of the four dates match, contDatos stays 0 and the save is
                // refused.
                if (contDatos == 0)
                {
                    MessageBox.Show("Al menos un padecimiento debe coincidir con la fecha de ingreso al tratamiento en la unidad.", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Hides this window rather than closing it, so Window_Closed does not run and this
        /// instance stays alive while the appointments screen is shown.
        /// </summary>
        private void siguientePagina()
        {
            citasPte1 citasPte1 = new citasPte1();
            this.Hide();
            citasPte1.Show();
        }
        /// <summary>
        /// Builds the dyslipidemia record in the shared BBasalDislipidemia instance and overwrites
        /// each property every time. validaDislipidemia runs first and may clear an invalid date
        /// with a message. An empty date is then stored as the fixed year-1000 date, and each empty
        /// box as -1, the same value cargaBasalDislip turns back into empty text.
        /// </summary>
        private BBasalDislipidemia llenaObjBasalDislip()
        {
            BBasalDislipidemia objBasal = BBasalDislipidemia.getInstance();
            validaDislipidemia();
            objBasal.fecIngreso = (string.IsNullOrEmpty(dpDislipidemiaIngreso.Text)) ? new System.DateTime(1000, 1, 1) : DateTime.Parse(dpDislipidemiaIngreso.Text);
            objBasal.anioDx = (!string.IsNullOrEmpty(txtAnioDxDislipidemia.Text)) ? Convert.ToInt32(txtAnioDxDislipidemia.Text) : -1;
            objBasal.aniosEvol = (!string.IsNullOrEmpty(txtAnioEvolDislipidemia.Text)) ? Convert.ToInt32(txtAnioEvolDislipidemia.Text) : -1;
            // Stores -1 when neither radio button is checked.
            objBasal.tipoDeteccion=determinaDeteccionRealizada(rbPesquisaDislipidemia, rbSintomaDislipidemia);
            objBasal.trataFarma=(chkTrataFarmaDislipidemia.IsChecked==true)?1:0;
            objBasal.trataNoFarma=(chkTrataNoFarmaDislipidemia.IsChecked==true)?1:0;
            objBasal.colesterolTotal = (!string.IsNullOrEmpty(txtColesTotal.Text)) ? Convert.ToInt32(txtColesTotal.Text) : -1;
            objBasal.colesterolLDL = (!string.IsNullOrEmpty(txtColesLDL.Text)) ? Convert.ToInt32(txtColesLDL.Text) : -1;
            objBasal.colesterolHDL = (!string.IsNullOrEmpty(txtColesHDL.Text)) ? Convert.ToInt32(txtColesHDL.Text) : -1;
            objBasal.trigliceridos = (!string.IsNullOrEmpty(txtTrigliceridos.Text)) ? Convert.ToInt32(txtTrigliceridos.Text) : -1;
            // Formatting the current time to seconds and parsing it back with the same culture
            // gives the current time cut to whole seconds.
            objBasal.fecCaptura = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture);
            objBasal.fecActualizacion = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture);
            return objBasal;
        }
        /// <summary>
        /// Builds the metabolic syndrome record in the shared BBasalSM instance with no fallback
        /// for empty values; all three fields must hold parseable text.
        /// </summary>
        private BBasalSM llenaObjBasalSM()
        {
            BBasalSM objBasal = BBasalSM.getInstance();
            objBasal.fecIngreso = DateTime.Parse(dpSMIngreso.Text);
            objBasal.anioDx = Convert.ToInt32(txtAnioDxSM.Text);
            objBasal.aniosEvol = Convert.ToInt32(txtAnioEvolSM.Text);
            objBasal.fecCaptura = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture);
            objBasal.fecActualizacion = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture);
            return objBasal;
        }
        /// <summary>
        /// Stored entry dates used by both metabolic syndrome calculations; callers add rows to its
        /// fecIngreso column.
        /// </summary>
        private DataTable obtieneFechasIngreso(string cvePaciente)
        {
            return new bsnBasales().obtenerFechasIngreso(cvePaciente);
        }
        /// <summary>
        /// Inverse of cargaTipoDeteccion: pesquisa wins if both are checked, and -1 means neither
        /// is checked.
        /// </summary>
        private int determinaDeteccionRealizada(RadioButton pesquisa, RadioButton sintomatologia)
        {
            int res = -1;
            if (pesquisa.IsChecked == true) res = 0;
            else
                if (sintomatologia.IsChecked == true) res = 1;
            return res;
        }
        private void btnAnterior_Click(object sender, RoutedEventArgs e)
        {
            anterior();
        }
        /// <summary>
        /// Goes back by creating a new instance of the previous screen rather than reshowing an
        /// earlier one, then hides this window.
        /// </summary>
        private void anterior()
        {
            datos_basales_diagnostico ant = new datos_basales_diagnostico();
            this.Hide();
            ant.Show();
        }
        /// <summary>
        /// Same move as siguientePagina but without saving; the constructor enables this button
        /// only for the status or stored-date cases.
        /// </summary>
        private void btnSiguiente_Click(object sender, RoutedEventArgs e)
        {
            citasPte1 ant = new citasPte1();
            this.Hide();
            ant.Show();
        }

        /// <summary>
        /// Clears the Homonimo singleton's selecciono flag when this window closes; hiding it
        /// through the navigation buttons does not reach this handler.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Homonimo controlHomonimo = Homonimo.getInstance();
            controlHomonimo.selecciono = false;
        }
        /// <summary>
        /// The native window handle exists once the window is loaded, so the system menu is edited
        /// here rather than in the constructor.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowInteropHelper helper = new WindowInteropHelper(this);
            IntPtr hMenu = GetSystemMenu(helper.Handle, false);
            DeleteMenu(hMenu, SC_CLOSE, 0x0);
        }
        /// <summary>
        /// Abandons the registration only when registroEnTablas reports no stored baseline rows;
        /// otherwise the click does nothing.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            Paciente paciente = Paciente.getInstance();
            bsnBasales bsnBasal = new bsnBasales();
            if (bsnBasal.registroEnTablas(paciente.cvePaciente) == 0)
            {
                MessageBoxResult mbr = MessageBox.Show("Esta por cerrar la pantalla 'Alta de paciente – Datos de diagnóstico basal' por lo que se perderá la información guardada hasta ahora, ¿Desea continuar?", "SICv3.0", MessageBoxButton.YesNo);
                if (mbr == MessageBoxResult.Yes)
                {
                    bsnPaciente bsnPaciente = new bsnPaciente();
                    bsnPaciente.eliminarRegistroPaciente(3);
                    // limpiar runs before Paciente.reset because it still reads the patient key
                    // from the singleton.
                    limpiar();
                    MessageBox.Show("La información del paciente ha sido eliminada.", "SICv3.0", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    wpf_SIC.App_Code.Entidades.Paciente.reset();
                    // Close raises Window_Closed, and the registration window is then opened as a
                    // new instance.
                    Close();
                    registro regPte = new registro();
                    regPte.Show();
                }
            }
        }
    }
}
