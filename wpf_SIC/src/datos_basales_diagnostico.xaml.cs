/*
 * Drives a WPF window that captures baseline diagnosis data for three conditions (Diabetes
 * Mellitus, hypertension and obesity) for the patient held in the shared Paciente instance. The
 * constructor fills the foot-review catalog, loads any stored baseline rows through bsnBasales,
 * locks inputs that already hold stored values and sets the navigation buttons from stored state.
 * A section's inputs stay locked until its admission date passes the checks that run when the date
 * picker loses focus. Per-keystroke PreviewTextInput filters and per-field LostFocus range checks
 * clear bad values and return focus to the field. Saving first requires one admission date to
 * match the unit admission date, then inserts or updates each section whose date is filled and
 * opens datos_basales_diagnostico_2.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Reflection;
using System.Runtime.InteropServices;
using utileriaFechas;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.Entidades;

namespace wpf_SIC
{
    /// <summary>
    /// Interaction logic for datos_basales_diagnostico.xaml
    /// </summary>
    public partial class datos_basales_diagnostico : Window
    {

        /// <summary>
        /// Win32 system-menu command id for Close; Window_Loaded passes it to DeleteMenu so that
        /// entry is removed from this window's system menu.
        /// </summary>
        private const uint SC_CLOSE = 0xF060;

        /// <summary>
        /// Returns the handle of a window's system menu; with revert false it returns the current
        /// menu so it can be edited rather than reset to the default.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hwnd, bool revert);

        /// <summary>
        /// Removes a system-menu item. Window_Loaded passes flags 0, which makes position be read
        /// as a command id (SC_CLOSE) rather than as a zero-based index.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool DeleteMenu(IntPtr hMenu, uint position, uint flags);

        /// <summary>
        /// The setup order matters. Controls can only be touched after InitializeComponent, and
        /// cargaRevisionPies must bind the combo before cargaBasalDM sets its SelectedValue. The
        /// three habilitaCampos calls lock every section, then cargaCamposDefault re-enables the
        /// three date pickers and disables Next, so the loads below lock only the inputs they fill.
        /// </summary>
        public datos_basales_diagnostico()
        {
            InitializeComponent();
            lblClues.Content = varGlobales.clue;
            lblUnidadSalud.Content = varGlobales.descripUnidadMed;
            cargaRevisionPies(cmbRevPies);
            habilitaCamposDM(false);
            habilitaCamposHTA(false);
            habilitaCamposObesidad(false);
            cargaCamposDefault();
            // The patient is the shared Paciente instance filled by earlier windows; the
            // existeBasal flags set below are read later by btnGrabar_Click to choose between
            // insert and update.
            wpf_SIC.App_Code.Entidades.Paciente pac = wpf_SIC.App_Code.Entidades.Paciente.getInstance();
            lblExp.Content = pac.numExpediente;
            lblPaciente.Content = pac.nombre + " " + pac.aPaterno + " " + pac.aMaterno;
            // Without a patient key nothing can be stored yet, so loading and the button rules are
            // skipped and the form opens blank with Next disabled.
            if (!String.IsNullOrEmpty(pac.cvePaciente))
            {
                // Each section is fetched separately; a null or empty table leaves that section
                // blank, unlocked only at its date picker, and its exists flag untouched.
                DataTable dtDM = new bsnBasales().obtenerBasalDM(pac.cvePaciente);
                DataTable dtHTA = new bsnBasales().obtenerBasalHTA(pac.cvePaciente);
                DataTable dtObesidad = new bsnBasales().obtenerBasalObesidad(pac.cvePaciente);

                if (dtDM != null && dtDM.Rows.Count > 0)
                {
                    // Fills the DM inputs from the stored row and marks the section as existing,
                    // so a later save updates the row instead of inserting a second one.
                    cargaBasalDM(dtDM);
                    pac.existeBasalDM = true;
                }
                if (dtHTA != null && dtHTA.Rows.Count > 0)
                {
                    cargaBasalHTA(dtHTA);
                    pac.existeBasalHTA = true;
                }
                if (dtObesidad != null && dtObesidad.Rows.Count > 0)
                {
                    cargaBasalObe(dtObesidad);
                    pac.existeBasalObesidad = true;
                }
                // Once at least one condition is recorded for the patient, Cancel is disabled;
                // btnCancelar_Click itself also acts only when that count is 0.
                if ((new bsnBasales().tieneAlMenosUnPadecimiento(pac.cvePaciente) > 0))
                {
                    btnCancelar.IsEnabled = false;
                }
            }

            if (!String.IsNullOrEmpty(pac.cvePaciente))
            {
                // A synchronization status of exactly 10 allows moving on without saving and
                // blocks Cancel; any other value leaves both buttons as already set.
                int estatus = new bsnPaciente().obtenerEstatusSincronizacionPaciente(pac.cvePaciente);
                if (estatus == 10)
                {
                    btnSiguiente.IsEnabled = true;
                    btnCancelar.IsEnabled = false;
                }

                // A date picker is disabled only when a cargaBasal call loaded a non-empty stored
                // date, since cargaCamposDefault enabled all three. So Next turns on when any one
                // section was saved before; for example a stored DM row with a date disables
                // dpDMIngreso and enables Next even with no HTA or obesity rows.
                if (!dpDMIngreso.IsEnabled || !dpHTAIngreso.IsEnabled || !dpObesidadIngreso.IsEnabled)
                {
                    btnSiguiente.IsEnabled = true;
                }
            }

        }

        #region Metodos
        /// <summary>
        /// DisplayDateEnd limits the calendar popup to today; typed dates are checked separately by
        /// the validaFecIngreso methods. The evolution boxes stay disabled because their values are
        /// computed from the diagnosis year by the LostFocus handlers.
        /// </summary>
        public void cargaCamposDefault()
        {
            btnSiguiente.IsEnabled = false;
            dpDMIngreso.DisplayDateEnd = DateTime.Now;
            dpHTAIngreso.DisplayDateEnd = DateTime.Now;
            dpObesidadIngreso.DisplayDateEnd = DateTime.Now;
            // Index -1 clears the selection so no foot-review option is preselected before stored
            // data is loaded.
            cmbRevPies.SelectedIndex = -1;
            dpDMIngreso.IsEnabled = true;
            dpHTAIngreso.IsEnabled = true;
            dpObesidadIngreso.IsEnabled = true;
            txtAnioEvolDM.IsEnabled = false;
            txtAnioEvolHTA.IsEnabled = false;
            txtAnioEvolObes.IsEnabled = false;
        }

        /// <summary>
        /// Toggles every editable DM input except the admission date picker and the computed
        /// evolution box. It is called with true only after validaFecIngresoDM accepts a date, and
        /// with false on a rejected date or when limpiar clears the section.
        /// </summary>
        private void habilitaCamposDM(bool estatus)
        {
            txtTipoDM.IsEnabled = estatus;
            txtAnioDxDM.IsEnabled = estatus;
            rbPesquisaDM.IsEnabled = estatus;
            rbSintomaDM.IsEnabled = estatus;
            chkTrataFarmaDM.IsEnabled = estatus;
            chkTrataNoFarmaDM.IsEnabled = estatus;
            txtGlucemia.IsEnabled = estatus;
            txtHemoglobina.IsEnabled = estatus;
            txtRevPies.IsEnabled = estatus;
            cmbRevPies.IsEnabled = estatus;
            chkFondoOjo.IsEnabled = estatus;
        }

        /// <summary>
        /// Same role as habilitaCamposDM for the hypertension inputs; the admission picker and the
        /// evolution box are left alone.
        /// </summary>
        private void habilitaCamposHTA(bool estatus)
        {
            txtAnioDxHTA.IsEnabled = estatus;
            rbPesquisaHTA.IsEnabled = estatus;
            rbSintomaHTA.IsEnabled = estatus;
            chkTrataFarmaHTA.IsEnabled = estatus;
            chkTrataNoFarmaHTA.IsEnabled = estatus;
            txtSistolica.IsEnabled = estatus;
            txtDiastolica.IsEnabled = estatus;
        }

        /// <summary>
        /// Same role for the obesity inputs; txtIMC is not toggled here because its value is
        /// computed by txtPeso_LostFocus from the weight.
        /// </summary>
        private void habilitaCamposObesidad(bool estatus)
        {
            txtAnioDxObes.IsEnabled = estatus;
            rbPesquisaObes.IsEnabled = estatus;
            rbSintomaObes.IsEnabled = estatus;
            chkTrataFarmaObes.IsEnabled = estatus;
            chkTrataNoFarmaObes.IsEnabled = estatus;
            txtPeso.IsEnabled = estatus;
            txtCC.IsEnabled = estatus;
        }

        /// <summary>
        /// Reads only row 0 of the stored obesity baseline. A stored -1 stands for "no value" and
        /// becomes an empty box; each box is enabled only when it ends up empty, so stored values
        /// are read-only while missing ones can still be entered. Gaps in weight, BMI and waist are
        /// then filled from the appointment-1 record.
        /// </summary>
        private void cargaBasalObe(DataTable dt)
        {
            // The date comes from the cell's string form; an empty cell leaves the picker enabled
            // so a date can be typed, while a stored date locks it, which the constructor uses to
            // enable Next.
            dpObesidadIngreso.Text = dt.Rows[0]["fecIngreso"].ToString();
            dpObesidadIngreso.IsEnabled = String.IsNullOrEmpty(dpObesidadIngreso.Text) ? true : false;
            txtAnioDxObes.Text = Convert.ToInt32(dt.Rows[0]["anioDx"]) == -1 ? string.Empty : dt.Rows[0]["anioDx"].ToString();
            txtAnioDxObes.IsEnabled = String.IsNullOrEmpty(txtAnioDxObes.Text) ? true : false;
            // The evolution box's IsEnabled is not changed here, so it stays disabled as set by
            // cargaCamposDefault.
            txtAnioEvolObes.Text = Convert.ToInt32(dt.Rows[0]["aniosEvoluc"]) == -1 ? string.Empty : dt.Rows[0]["aniosEvoluc"].ToString();
            // The radio buttons are set but stay disabled from the constructor until a valid
            // admission date unlocks the section.
            cargaTipoDeteccion(dt.Rows[0]["tipoDeteccion"].ToString(), rbPesquisaObes, rbSintomaObes);
            // Only a stored 1 checks the box; 0, -1 or any other number leaves it unchecked.
            chkTrataFarmaObes.IsChecked = Convert.ToInt32(dt.Rows[0]["trataFarma"]) == 1 ? true : false;
            chkTrataNoFarmaObes.IsChecked = Convert.ToInt32(dt.Rows[0]["trataNoFarma"]) == 1 ? true : false;
            // Weight is shown with at most one decimal through "0.#": a stored 72.5 shows "72.5"
            // and 70 shows "70".
            txtPeso.Text = Convert.ToInt32(dt.Rows[0]["peso"]) == -1 ? string.Empty : Convert.ToDouble(dt.Rows[0]["peso"]).ToString("0.#");
            txtPeso.IsEnabled = String.IsNullOrEmpty(txtPeso.Text) ? true : false;
            txtIMC.Text = Convert.ToInt32(dt.Rows[0]["imc"]) == -1 ? string.Empty : dt.Rows[0]["imc"].ToString();
            txtIMC.IsEnabled = String.IsNullOrEmpty(txtIMC.Text) ? true : false;
            txtCC.Text = Convert.ToInt32(dt.Rows[0]["cc"]) == -1 ? string.Empty : dt.Rows[0]["cc"].ToString();
            txtCC.IsEnabled = String.IsNullOrEmpty(txtCC.Text) ? true : false;
            //buscando valores en la cita 1 si es que existieran y estan en nulo
            wpf_SIC.App_Code.Entidades.Paciente pac = wpf_SIC.App_Code.Entidades.Paciente.getInstance();
            // The appointment-1 fallback only writes into boxes still empty after the baseline
            // row, so a baseline value is never overwritten. A -1 in the appointment-1 row keeps
            // the box empty and enabled.
            DataTable dt1 = new bsnBasales().obtenerBasalObesidadCita1(pac.cvePaciente);
            if (dt1 != null && dt1.Rows.Count > 0)
            { 
                if (String.IsNullOrEmpty(txtPeso.Text))
                {
                    txtPeso.Text= Convert.ToInt32(dt1.Rows[0]["peso"]) == -1 ? string.Empty : Convert.ToDouble(dt1.Rows[0]["peso"]).ToString("0.#");
                    txtPeso.IsEnabled = String.IsNullOrEmpty(txtPeso.Text) ? true : false;
                }
                if (String.IsNullOrEmpty(txtIMC.Text))
                {
                    txtIMC.Text = Convert.ToInt32(dt1.Rows[0]["imc"]) == -1 ? string.Empty : dt1.Rows[0]["imc"].ToString();
                    txtIMC.IsEnabled = String.IsNullOrEmpty(txtIMC.Text) ? true : false;
                }
                if (String.IsNullOrEmpty(txtCC.Text))
                {
                    txtCC.Text = Convert.ToInt32(dt1.Rows[0]["cc"]) == -1 ? string.Empty : dt1.Rows[0]["cc"].ToString();
                    txtCC.IsEnabled = String.IsNullOrEmpty(txtCC.Text) ? true : false;
                }
            }

        }

        /// <summary>
        /// Same pattern as cargaBasalObe for hypertension: row 0 fills the form, -1 means empty,
        /// filled boxes are locked, and systolic and diastolic gaps are filled from the
        /// appointment-1 record.
        /// </summary>
        private void cargaBasalHTA(DataTable dt)
        {
            dpHTAIngreso.Text = dt.Rows[0]["fecIngreso"].ToString();
            dpHTAIngreso.IsEnabled = String.IsNullOrEmpty(dpHTAIngreso.Text) ? true : false;
            txtAnioDxHTA.Text = Convert.ToInt32(dt.Rows[0]["anioDx"]) == -1 ? string.Empty : dt.Rows[0]["anioDx"].ToString();
            txtAnioDxHTA.IsEnabled = String.IsNullOrEmpty(txtAnioDxHTA.Text) ? true : false;
            txtAnioEvolHTA.Text = Convert.ToInt32(dt.Rows[0]["aniosEvoluc"]) == -1 ? string.Empty : dt.Rows[0]["aniosEvoluc"].ToString();
            cargaTipoDeteccion(dt.Rows[0]["tipoDeteccion"].ToString(), rbPesquisaHTA, rbSintomaHTA);
            chkTrataFarmaHTA.IsChecked = Convert.ToInt32(dt.Rows[0]["trataFarma"]) == 1 ? true : false;
            chkTrataNoFarmaHTA.IsChecked = Convert.ToInt32(dt.Rows[0]["trataNoFarma"]) == 1 ? true : false;   
            txtSistolica.Text = Convert.ToInt32(dt.Rows[0]["sistolica"]) == -1 ? string.Empty : dt.Rows[0]["sistolica"].ToString();
            txtSistolica.IsEnabled = String.IsNullOrEmpty(txtSistolica.Text) ? true : false;
            txtDiastolica.Text = Convert.ToInt32(dt.Rows[0]["diastolica"]) == -1 ? string.Empty : dt.Rows[0]["diastolica"].ToString();
            txtDiastolica.IsEnabled = String.IsNullOrEmpty(txtDiastolica.Text) ? true : false;
            //buscando valores en la cita 1 si es que existieran y estan en nulo
            wpf_SIC.App_Code.Entidades.Paciente pac = wpf_SIC.App_Code.Entidades.Paciente.getInstance();
            // Queried by the same patient key as the baseline row; only systolic and diastolic are
            // taken from it.
            DataTable dt1 = new bsnBasales().obtenerBasalHTACita1(pac.cvePaciente);
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                if (String.IsNullOrEmpty(txtSistolica.Text))
                {
                    txtSistolica.Text = Convert.ToInt32(dt1.Rows[0]["sistolica"]) == -1 ? string.Empty : dt1.Rows[0]["sistolica"].ToString();
                    txtSistolica.IsEnabled = String.IsNullOrEmpty(txtSistolica.Text) ? true : false;
                }
                if (String.IsNullOrEmpty(txtDiastolica.Text))
                {
                    txtDiastolica.Text = Convert.ToInt32(dt1.Rows[0]["diastolica"]) == -1 ? string.Empty : dt1.Rows[0]["diastolica"].ToString();
                    txtDiastolica.IsEnabled = String.IsNullOrEmpty(txtDiastolica.Text) ? true : false;
                }
            }

        }

        /// <summary>
        /// Same row-0 pattern for diabetes, but with no appointment-1 fallback; any DM value
        /// missing here stays empty and editable.
        /// </summary>
        private void cargaBasalDM(DataTable dt)
        {
            dpDMIngreso.Text = dt.Rows[0]["fecIngreso"].ToString();
            dpDMIngreso.IsEnabled = String.IsNullOrEmpty(dpDMIngreso.Text) ? true : false;
            txtAnioDxDM.Text = Convert.ToInt32(dt.Rows[0]["anioDx"]) == -1 ? string.Empty : dt.Rows[0]["anioDx"].ToString();
            txtAnioDxDM.IsEnabled = String.IsNullOrEmpty(txtAnioDxDM.Text) ? true : false;
            txtAnioEvolDM.Text = Convert.ToInt32(dt.Rows[0]["aniosEvoluc"]) == -1 ? string.Empty : dt.Rows[0]["aniosEvoluc"].ToString();
            cargaTipoDeteccion(dt.Rows[0]["tipoDeteccion"].ToString(), rbPesquisaDM, rbSintomaDM);
            chkTrataFarmaDM.IsChecked = Convert.ToInt32(dt.Rows[0]["trataFarma"]) == 1 ? true : false;
            chkTrataNoFarmaDM.IsChecked = Convert.ToInt32(dt.Rows[0]["trataNoFarma"]) == 1 ? true : false;
            // The DM type box accepts only 1 or 2 when typed, which the PreviewTextInput and
            // LostFocus handlers enforce.
            txtTipoDM.Text = Convert.ToInt32(dt.Rows[0]["tipo"]) == -1 ? string.Empty : dt.Rows[0]["tipo"].ToString();
            txtTipoDM.IsEnabled = String.IsNullOrEmpty(txtTipoDM.Text) ? true : false;
            txtGlucemia.Text = Convert.ToInt32(dt.Rows[0]["glucemia"]) == -1 ? string.Empty : dt.Rows[0]["glucemia"].ToString();
            txtGlucemia.IsEnabled = String.IsNullOrEmpty(txtGlucemia.Text) ? true : false;
            txtHemoglobina.Text = Convert.ToInt32(dt.Rows[0]["hbA1c1"]) == -1 ? string.Empty : dt.Rows[0]["hbA1c1"].ToString();
            txtHemoglobina.IsEnabled = String.IsNullOrEmpty(txtHemoglobina.Text) ? true : false;
            // Foot review is stored as a catalog key and shown both in the combo and in the text
            // box so the two agree. A stored -1 gives the combo 0 and the text box an empty
            // string; llenaObjBasalDM keeps only values above 0, so an unset review is saved back
            // as -1.
            cmbRevPies.SelectedValue = Convert.ToInt32(dt.Rows[0]["tipoRevPies"]) == -1 ? 0 : dt.Rows[0]["tipoRevPies"];
            txtRevPies.Text = Convert.ToInt32(dt.Rows[0]["tipoRevPies"]) == -1 ? string.Empty : dt.Rows[0]["tipoRevPies"].ToString();
            txtRevPies.IsEnabled = String.IsNullOrEmpty(txtRevPies.Text) ? true : false;
            // As with the treatment flags, only a stored 1 checks the eye-fundus box.
            chkFondoOjo.IsChecked = Convert.ToInt32(dt.Rows[0]["fondoDeOjo"]) == 1 ? true : false;

        }

        /// <summary>
        /// Maps a stored detection code to the radio pair: 0 checks pesquisa, 1 checks
        /// sintomatologia, and any other value (such as the -1 saved when neither was chosen)
        /// leaves both as they were. determinaDeteccionRealizada does the reverse mapping when
        /// saving.
        /// </summary>
        private void cargaTipoDeteccion(string tipoDeteccion, RadioButton rbPesq, RadioButton rbSintoma)
        {
            if (Convert.ToInt32(tipoDeteccion) == 0)
            {
                rbPesq.IsChecked = true;
            }
            else if (Convert.ToInt32(tipoDeteccion) == 1)
            {
                rbSintoma.IsChecked = true;
            }
        }

        /// <summary>
        /// Binds the catalog's DataView: items show the "descripcion" column and SelectedValue
        /// yields "cveRevPies", the key that txtRevPies_LostFocus and cmbRevPies_LostFocus copy
        /// between the combo and the text box.
        /// </summary>
        private void cargaRevisionPies(ComboBox cmbRevPies)
        {
            DataTable dt = new bsnBasales().obtieneRevisionPies();
            cmbRevPies.ItemsSource = dt.DefaultView;
            cmbRevPies.DisplayMemberPath = "descripcion";
            cmbRevPies.SelectedValuePath = "cveRevPies";
        }

        /// <summary>
        /// Reaches the DatePicker's private text box through reflection and sets its non-public
        /// Watermark property to "fecha" as the placeholder. It runs from each picker's Loaded
        /// handler and again whenever a validator or limpiar empties a date. If either member is
        /// not found the null checks skip the change, and any exception is caught and dropped, so a
        /// failure only leaves the default placeholder.
        /// </summary>
        private void loadFec(DatePicker dp)
        {
            try
            {
                FieldInfo _textBoxField = dp.GetType().GetField("_textBox", BindingFlags.NonPublic | BindingFlags.Instance);
                if (_textBoxField != null)
                {
                    DatePickerTextBox textbox = (DatePickerTextBox)_textBoxField.GetValue(dp);
                    if (textbox != null)
                    {
                        PropertyInfo _waterMarkProperty = textbox.GetType().GetProperty("Watermark", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (_waterMarkProperty != null)
                        {
                            _waterMarkProperty.SetValue(textbox, "fecha", null);
                        }

                    }
                }
            }
            catch (Exception e)
            {
                e.Message.ToString();
            }
        }

        /// <summary>
        /// DateTime.Parse uses the current culture; any exception, for text such as "abc" or an
        /// impossible day, yields false instead of propagating.
        /// </summary>
        private bool esFechaValida(String fecha)
        {
            try
            {
                DateTime.Parse(fecha);
                return true;
            }
            catch (Exception e)
            {
                e.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// int.Parse with its default style allows surrounding whitespace and a leading sign, so
        /// "-5" and " 12 " count as numeric while "12.5", an empty string and values beyond the int
        /// range do not. Callers apply their own ranges to reject negatives.
        /// </summary>
        private bool esNumerico(String numero)
        {
            try
            {
                int.Parse(numero);
                return true;
            }
            catch (Exception e)
            {
                e.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Accepts one to three integer digits, optionally followed by a literal dot and one to
        /// three fraction digits. "7.5", "120" and "95.25" pass; "1234", "7.", ".5" and "7,5" fail;
        /// null or empty returns false without running the regex.
        /// </summary>
        private bool validaFormatoDecimal(string texto)
        {
            if (!String.IsNullOrEmpty(texto))
            {
                string patron = "^[0-9]{1,3}([.][0-9]{1,3})?$";

                Regex regex = new Regex(patron);

                Match match = regex.Match(texto);
                if (match.Success)
                {
                    /*Then it is a number: */
                    return true;
                }
                else
                {
                    /*Then it's not*/
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Wraps double.TryParse with the current culture. Unlike validaFormatoDecimal it imposes
        /// no digit limits, so glucose and weight, which use only this check, accept any text the
        /// culture parses as a double.
        /// </summary>
        private bool tryToParse(string value)
        {
            double m;
            bool tryparse = double.TryParse(value, out m);
            if (tryparse)
            {
                /*Then it is a number: */
                return true;
            }
            else
            {
                /*Then it's not*/
                return false;
            }

        }
        #endregion

        #region Eventos Campos Diabetes Mellitus
        /// <summary>
        /// Loaded is when the picker's template, and so its inner text box, is available for
        /// loadFec to reach.
        /// </summary>
        private void dpDMIngreso_Loaded(object sender, RoutedEventArgs e)
        {
            loadFec(dpDMIngreso);
        }

        /// <summary>
        /// Allows only the characters '1' (code 49) and '2' (code 50); anything else is marked
        /// handled and never inserted. The check is per keystroke, so "12" gets through here and is
        /// rejected by txtTipoDM_LostFocus. Convert.ToChar expects e.Text to be exactly one
        /// character.
        /// </summary>
        private void txtTipoDM_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int asciiCode = Convert.ToInt32((Convert.ToChar(e.Text)));
            if (asciiCode >= 49 && asciiCode <= 50)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Allows digits '0' to '9' (codes 48 to 57) only; length and the year range are checked in
        /// txtAnioDxDM_LostFocus.
        /// </summary>
        private void txtAnioDxDM_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int asciiCode = Convert.ToInt32((Convert.ToChar(e.Text)));
            if (asciiCode >= 48 && asciiCode <= 57)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Digit-only filter for the evolution box, which is disabled by default and normally
        /// filled by calculaAniosEvolucion.
        /// </summary>
        private void txtAnioEvolDM_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int asciiCode = Convert.ToInt32((Convert.ToChar(e.Text)));
            if (asciiCode >= 48 && asciiCode <= 57)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }

        }

        /// <summary>
        /// Digits only, so glucose cannot be typed with a decimal point; the 20 to 999 range is
        /// checked on LostFocus.
        /// </summary>
        private void txtGlucemia_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int asciiCode = Convert.ToInt32((Convert.ToChar(e.Text)));
            if (asciiCode >= 48 && asciiCode <= 57)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }

        }

        /// <summary>
        /// Digits plus '.' (code 46). The filter lets repeated dots through one at a time, so
        /// "7.5.1" can be typed and is then rejected by validaFormatoDecimal in
        /// txtHemoglobina_LostFocus.
        /// </summary>
        private void txtHemoglobina_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int asciiCode = Convert.ToInt32((Convert.ToChar(e.Text)));
            if ((asciiCode >= 48 && asciiCode <= 57) || asciiCode == 46)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }
         
        /// <summary>
        /// Allows '1' to '5' (codes 49 to 53), matching the 1 to 5 range that txtRevPies_LostFocus
        /// checks before selecting the catalog item.
        /// </summary>
        private void txtRevPies_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int asciiCode = Convert.ToInt32((Convert.ToChar(e.Text)));
            if (asciiCode >= 49 && asciiCode <= 53)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }


        #endregion

        #region Eventos Campos Hipertension
        /// <summary>
        /// Restores the custom placeholder once the HTA picker's template is ready.
        /// </summary>
        private void dpHTAIngreso_Loaded(object sender, RoutedEventArgs e)
        {
            loadFec(dpHTAIngreso);
        }

        /// <summary>
        /// Digit-only filter for the HTA diagnosis year; range checks are in
        /// txtAnioDxHTA_LostFocus.
        /// </summary>
        private void txtAnioDxHTA_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int asciiCode = Convert.ToInt32((Convert.ToChar(e.Text)));
            if (asciiCode >= 48 && asciiCode <= 57)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Digit-only filter for the HTA evolution box, which stays disabled and is filled by
        /// calculaAniosEvolucion.
        /// </summary>
        private void txtAnioEvolHTA_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {

            int asciiCode = Convert.ToInt32((Convert.ToChar(e.Text)));
            if (asciiCode >= 48 && asciiCode <= 57)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Digits only; because no sign or dot can be typed, the text normally reaches esNumerico
        /// and the 50 to 300 range check as a plain integer.
        /// </summary>
        private void txtSistolica_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int asciiCode = Convert.ToInt32((Convert.ToChar(e.Text)));
            if (asciiCode >= 48 && asciiCode <= 57)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Digits only for diastolic pressure, checked against 20 to 150 on LostFocus.
        /// </summary>
        private void txtDiastolica_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int asciiCode = Convert.ToInt32((Convert.ToChar(e.Text)));
            if (asciiCode >= 48 && asciiCode <= 57)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        #endregion

        #region Eventos campos Obesidad
        /// <summary>
        /// Restores the custom placeholder once the obesity picker's template is ready.
        /// </summary>
        private void dpObesidadIngreso_Loaded(object sender, RoutedEventArgs e)
        {
            loadFec(dpObesidadIngreso);
        }

        /// <summary>
        /// Digit-only filter for the obesity diagnosis year; range checks are in
        /// txtAnioDxObes_LostFocus.
        /// </summary>
        private void txtAnioDxObes_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int asciiCode = Convert.ToInt32((Convert.ToChar(e.Text)));
            if (asciiCode >= 48 && asciiCode <= 57)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }

        }

        /// <summary>
        /// Digit-only filter for the obesity evolution box, normally computed rather than typed.
        /// </summary>
        private void txtAnioEvolObes_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int asciiCode = Convert.ToInt32((Convert.ToChar(e.Text)));
            if (asciiCode >= 48 && asciiCode <= 57)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Digits plus '.', since weight may have decimals; txtPeso_LostFocus parses the whole text
        /// and checks 20 to 750.
        /// </summary>
        private void txtPeso_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int asciiCode = Convert.ToInt32((Convert.ToChar(e.Text)));
            if ((asciiCode >= 48 && asciiCode <= 57) || asciiCode == 46)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Digits plus '.' for waist; the format is confirmed by validaFormatoDecimal on LostFocus.
        /// </summary>
        private void txtCC_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int asciiCode = Convert.ToInt32((Convert.ToChar(e.Text)));
            if ((asciiCode >= 48 && asciiCode <= 57) || asciiCode == 46)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }
        #endregion

        #region Validacion campo fecha de ingreso
        /// <summary>
        /// Runs the admission-date checks in order: non-empty, parseable, not after today, not
        /// before 01/01/1900, and not before the birth date plus ten years. Only when all pass are
        /// the HTA inputs enabled and true returned. Every rejection shows a message, locks the
        /// section, empties the date, restores the placeholder and queues focus back to the picker.
        /// </summary>
        private bool validaFecIngresoHTA()
        {
            bool exito = false;
            if (!String.IsNullOrEmpty(dpHTAIngreso.Text))
            {
                if (esFechaValida(dpHTAIngreso.Text))
                {
                    // Today is formatted dd/MM/yyyy so both strings follow the day/month/year
                    // layout named in the first argument.
                    if (utileriaFechas.operacionesFechas.getInstance().fechaMayorQue("DD/MM/AAAA", dpHTAIngreso.Text, DateTime.Now.ToString("dd/MM/yyyy")))
                    {
                        MessageBox.Show("La fecha de ingreso debe ser menor a la fecha actual.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        habilitaCamposHTA(false);
                        dpHTAIngreso.Text = String.Empty;
                        loadFec(dpHTAIngreso);
                        // Focus is queued through the dispatcher so it runs after the current
                        // LostFocus processing ends instead of competing with the focus move
                        // already under way.
                        dpHTAIngreso.Dispatcher.BeginInvoke(new Action(() => { dpHTAIngreso.Focus(); }));
                    }
                    else
                    {
                        if (utileriaFechas.operacionesFechas.getInstance().fechaMenorQue("DD/MM/AAAA", dpHTAIngreso.Text, "01/01/1900"))
                        {
                            MessageBox.Show("La fecha de ingreso no debe ser menor al año 1900.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            habilitaCamposHTA(false);
                            dpHTAIngreso.Text = String.Empty;
                            loadFec(dpHTAIngreso);
                            dpHTAIngreso.Dispatcher.BeginInvoke(new Action(() => { dpHTAIngreso.Focus(); }));
                        }
                        else
                        {
                            wpf_SIC.App_Code.Entidades.Paciente pac = wpf_SIC.App_Code.Entidades.Paciente.getInstance();
                            // The minimum admission date is the full birth date shifted by ten
                            // years; for someone born on 15 March of year N, 14 March of year N+10
                            // is rejected and 15 March of year N+10 passes the birth-date check.
                            DateTime nueva = pac.fecNacimiento.AddYears(10);
                            if (utileriaFechas.operacionesFechas.getInstance().fechaMenorQue("DD/MM/AAAA", dpHTAIngreso.Text, nueva.ToString("dd/MM/yyyy")))
                            {
                                MessageBox.Show("La fecha de ingreso no puede ser menor a 10 años a la fecha de nacimiento.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                habilitaCamposHTA(false);
                                dpHTAIngreso.Text = String.Empty;
                                loadFec(dpHTAIngreso);
                                dpHTAIngreso.Dispatcher.BeginInvoke(new Action(() => { dpHTAIngreso.Focus(); }));
                            }
                            else
                            {
                                // The only path that unlocks the HTA inputs.
                                exito = true;
                                habilitaCamposHTA(true);
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show("La fecha de ingreso es inválida.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    habilitaCamposHTA(false);
                    dpHTAIngreso.Text = String.Empty;
                    loadFec(dpHTAIngreso);
                    dpHTAIngreso.Dispatcher.BeginInvoke(new Action(() => { dpHTAIngreso.Focus(); }));
                }
            }
            else
            {
                // An empty date only restores the placeholder; the section's inputs keep their
                // current enabled state and the result is false.
                loadFec(dpHTAIngreso);
            }
            return exito;
        }

        /// <summary>
        /// Same ordered checks as validaFecIngresoHTA applied to the obesity admission date;
        /// success unlocks the obesity inputs.
        /// </summary>
        private bool validaFecIngresoObesidad()
        {
            bool exito = false;
            if (!String.IsNullOrEmpty(dpObesidadIngreso.Text))
            {
                if (esFechaValida(dpObesidadIngreso.Text))
                {
                    if (utileriaFechas.operacionesFechas.getInstance().fechaMayorQue("DD/MM/AAAA", dpObesidadIngreso.Text, DateTime.Now.ToString("dd/MM/yyyy")))
                    {
                        MessageBox.Show("La fecha de ingreso debe ser menor a la fecha actual.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        habilitaCamposObesidad(false);
                        dpObesidadIngreso.Text = String.Empty;
                        loadFec(dpObesidadIngreso);
                        dpObesidadIngreso.Dispatcher.BeginInvoke(new Action(() => { dpObesidadIngreso.Focus(); }));
                    }
                    else
                    {
                        if (utileriaFechas.operacionesFechas.getInstance().fechaMenorQue("DD/MM/AAAA", dpObesidadIngreso.Text, "01/01/1900"))
                        {
                            MessageBox.Show("La fecha de ingreso no debe ser menor al año 1900.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            habilitaCamposObesidad(false);
                            dpObesidadIngreso.Text = String.Empty;
                            loadFec(dpObesidadIngreso);
                            dpObesidadIngreso.Dispatcher.BeginInvoke(new Action(() => { dpObesidadIngreso.Focus(); }));
                        }
                        else
                        {
                            wpf_SIC.App_Code.Entidades.Paciente pac = wpf_SIC.App_Code.Entidades.Paciente.getInstance();
                            DateTime nueva = pac.fecNacimiento.AddYears(10);
                            if (utileriaFechas.operacionesFechas.getInstance().fechaMenorQue("DD/MM/AAAA", dpObesidadIngreso.Text, nueva.ToString("dd/MM/yyyy")))
                            {
                                MessageBox.Show("La fecha de ingreso no puede ser menor a 10 años a la fecha de nacimiento", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                habilitaCamposObesidad(false);
                                dpObesidadIngreso.Text = String.Empty;
                                loadFec(dpObesidadIngreso);
                                dpObesidadIngreso.Dispatcher.BeginInvoke(new Action(() => { dpObesidadIngreso.Focus(); }));
                            }
                            else
                            {
                                exito = true;
                                habilitaCamposObesidad(true);
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show("La fecha de ingreso es inválida.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    habilitaCamposObesidad(false);
                    dpObesidadIngreso.Text = String.Empty;
                    loadFec(dpObesidadIngreso);
                    dpObesidadIngreso.Dispatcher.BeginInvoke(new Action(() => { dpObesidadIngreso.Focus(); }));
                }
            }
            else
            {
                loadFec(dpObesidadIngreso);
            }
            return exito;
        }

        /// <summary>
        /// Same ordered checks for the DM admission date; success unlocks the DM inputs, including
        /// the foot-review combo and text box.
        /// </summary>
        private bool validaFecIngresoDM()
        {
            bool exito = false;
            if (!String.IsNullOrEmpty(dpDMIngreso.Text))
            {
                if (esFechaValida(dpDMIngreso.Text))
                {
                    if (utileriaFechas.operacionesFechas.getInstance().fechaMayorQue("DD/MM/AAAA", dpDMIngreso.Text, DateTime.Now.ToString("dd/MM/yyyy")))
                    {
                        MessageBox.Show("La fecha de ingreso debe ser menor a la fecha actual.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        habilitaCamposDM(false);
                        dpDMIngreso.Text = String.Empty; 
                        loadFec(dpDMIngreso);
                        dpDMIngreso.Dispatcher.BeginInvoke(new Action(() => { dpDMIngreso.Focus(); }));
                    }
                    else
                    {
                        if (utileriaFechas.operacionesFechas.getInstance().fechaMenorQue("DD/MM/AAAA", dpDMIngreso.Text, "01/01/1900"))
                        {
                            MessageBox.Show("La fecha de ingreso no debe ser menor al año 1900.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            habilitaCamposDM(false);
                            dpDMIngreso.Text = String.Empty; 
                            loadFec(dpDMIngreso);
                            dpDMIngreso.Dispatcher.BeginInvoke(new Action(() => { dpDMIngreso.Focus(); }));
                        }
                        else
                        {
                            wpf_SIC.App_Code.Entidades.Paciente pac = wpf_SIC.App_Code.Entidades.Paciente.getInstance();
                            DateTime nueva = pac.fecNacimiento.AddYears(10);
                            if (utileriaFechas.operacionesFechas.getInstance().fechaMenorQue("DD/MM/AAAA", dpDMIngreso.Text, nueva.ToString("dd/MM/yyyy")))
                            {
                                MessageBox.Show("La fecha de ingreso no puede ser menor a 10 años a la fecha de nacimiento", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                habilitaCamposDM(false);
                                dpDMIngreso.Text = String.Empty; 
                                loadFec(dpDMIngreso);
                                dpDMIngreso.Dispatcher.BeginInvoke(new Action(() => { dpDMIngreso.Focus(); }));
                            }
                            else
                            {
                                exito = true;
                                habilitaCamposDM(true);
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show("La fecha de ingreso es inválida.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    habilitaCamposDM(false);
                    dpDMIngreso.Text = String.Empty;
                    loadFec(dpDMIngreso);
                    dpDMIngreso.Dispatcher.BeginInvoke(new Action(() => { dpDMIngreso.Focus(); }));
                }
            }
            else
            {
                loadFec(dpDMIngreso);
            }
            return exito;
        }

        /// <summary>
        /// Each date is validated when its picker loses focus, so a section unlocks only after the
        /// user leaves a valid date.
        /// </summary>
        private void dpHTAIngreso_LostFocus(object sender, RoutedEventArgs e)
        {
            validaFecIngresoHTA();
        }

        private void dpObesidadIngreso_LostFocus(object sender, RoutedEventArgs e)
        {
            validaFecIngresoObesidad();
        }

        private void dpDMIngreso_LostFocus(object sender, RoutedEventArgs e)
        {
            validaFecIngresoDM();
        }
        #endregion

        #region Validacion año de diagnostico
        /// <summary>
        /// Years of evolution are the current calendar year minus the diagnosis year: a diagnosis
        /// seven years ago gives "7", and one in the current year gives "0". The LostFocus checks
        /// reject future years, so the result is not negative there.
        /// </summary>
        private string calculaAniosEvolucion(int tb)
        {
            return (DateTime.Now.Year - tb).ToString();
        }

        /// <summary>
        /// Validates the DM diagnosis year and derives years of evolution. Any rejection clears
        /// both the year and the evolution box and queues focus back to the year box, so a stale
        /// evolution value never remains beside a rejected year.
        /// </summary>
        private void txtAnioDxDM_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(txtAnioDxDM.Text))
            {
                if (esNumerico(txtAnioDxDM.Text))
                {
                    int anioActual = DateTime.Now.Year;
                    int anioDX = Convert.ToInt32(txtAnioDxDM.Text);
                    // The current year itself is accepted.
                    if (anioDX <= anioActual)
                    {
                        wpf_SIC.App_Code.Entidades.Paciente pac = wpf_SIC.App_Code.Entidades.Paciente.getInstance();
                        int anioNac = pac.fecNacimiento.Year;
                        // Only years are compared here, unlike the admission-date check, which
                        // uses the full birth date plus ten years. With birth year N, N+9 is
                        // rejected and N+10 is accepted.
                        if (anioDX < (anioNac + 10))
                        {
                            MessageBox.Show("El valor capturado para el año de diagnóstico no debe ser menor a 10 años de la fecha de nacimiento", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            txtAnioDxDM.Text = string.Empty;
                            txtAnioEvolDM.Text = string.Empty;
                            txtAnioDxDM.Dispatcher.BeginInvoke(new Action(() => { txtAnioDxDM.Focus(); }));
                        }
                        else
                        {
                            txtAnioEvolDM.Text = calculaAniosEvolucion(anioDX);
                        }
                    }
                    else
                    {
                        MessageBox.Show("El valor capturado para el año de diagnóstico debe ser menor al año actual", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        txtAnioDxDM.Text = string.Empty;
                        txtAnioEvolDM.Text = string.Empty;
                        txtAnioDxDM.Dispatcher.BeginInvoke(new Action(() => { txtAnioDxDM.Focus(); }));
                    }
                }
                else
                {
                    MessageBox.Show("El valor capturado para el año de diagnóstico es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    txtAnioDxDM.Text = string.Empty;
                    txtAnioEvolDM.Text = string.Empty;
                    txtAnioDxDM.Dispatcher.BeginInvoke(new Action(() => { txtAnioDxDM.Focus(); }));
                }
            }
            else
            {
                // Clearing the year also clears evolution, so llenaObjBasalDM saves -1 for both.
                txtAnioEvolDM.Text = string.Empty;
            }
        }

        /// <summary>
        /// Same year checks and evolution calculation for hypertension, with the same clearing of
        /// both boxes on rejection.
        /// </summary>
        private void txtAnioDxHTA_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(txtAnioDxHTA.Text))
            {
                if (esNumerico(txtAnioDxHTA.Text))
                {
                    int anioDX = Convert.ToInt32(txtAnioDxHTA.Text);
                    int anioActual = DateTime.Now.Year;
                    if (anioDX <= anioActual)
                    {
                        wpf_SIC.App_Code.Entidades.Paciente pac = wpf_SIC.App_Code.Entidades.Paciente.getInstance();
                        int anioNac = pac.fecNacimiento.Year;
                        if (anioDX < (anioNac + 10))
                        {
                            MessageBox.Show("El valor capturado para el año de diagnóstico no debe ser menor a 10 años de la fecha de nacimiento", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            txtAnioDxHTA.Text = string.Empty;
                            txtAnioEvolHTA.Text = string.Empty;
                            txtAnioDxHTA.Dispatcher.BeginInvoke(new Action(() => { txtAnioDxHTA.Focus(); }));
                        }
                        else
                        {
                            txtAnioEvolHTA.Text = calculaAniosEvolucion(anioDX);
                        }
                    }
                    else
                    {
                        MessageBox.Show("El valor capturado para el año de diagnóstico debe ser menor al año actual", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        txtAnioDxHTA.Text = string.Empty;
                        txtAnioEvolHTA.Text = string.Empty;
                        txtAnioDxHTA.Dispatcher.BeginInvoke(new Action(() => { txtAnioDxHTA.Focus(); }));
                    }
                }
                else
                {
                    MessageBox.Show("El valor capturado para el año de diagnóstico es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    txtAnioDxHTA.Text = string.Empty;
                    txtAnioEvolHTA.Text = string.Empty;
                    txtAnioDxHTA.Dispatcher.BeginInvoke(new Action(() => { txtAnioDxHTA.Focus(); }));
                }
            }
            else
            {
                txtAnioEvolHTA.Text = string.Empty;
            }
        }

        /// <summary>
        /// Same year checks and evolution calculation for obesity.
        /// </summary>
        private void txtAnioDxObes_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(txtAnioDxObes.Text))
            {
                if (esNumerico(txtAnioDxObes.Text))
                {
                    int anioDX = Convert.ToInt32(txtAnioDxObes.Text);
                    int anioActual = DateTime.Now.Year;
                    if (anioDX <= anioActual)
                    {
                        wpf_SIC.App_Code.Entidades.Paciente pac = wpf_SIC.App_Code.Entidades.Paciente.getInstance();
                        int anioNac = pac.fecNacimiento.Year;
                        if (anioDX < (anioNac + 10))
                        {
                            MessageBox.Show("El valor capturado para el año de diagnóstico no debe ser menor a 10 años de la fecha de nacimiento", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            txtAnioDxObes.Text = string.Empty;
                            txtAnioEvolObes.Text = string.Empty;
                            txtAnioDxObes.Dispatcher.BeginInvoke(new Action(() => { txtAnioDxObes.Focus(); }));
                        }
                        else
                        {
                            txtAnioEvolObes.Text = calculaAniosEvolucion(anioDX);
                        }
                    }
                    else
                    {
                        MessageBox.Show("El valor capturado para el año de diagnóstico debe ser menor al año actual", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        txtAnioDxObes.Text = string.Empty;
                        txtAnioEvolObes.Text = string.Empty;
                        txtAnioDxObes.Dispatcher.BeginInvoke(new Action(() => { txtAnioDxObes.Focus(); }));
                    }
                }
                else
                {
                    MessageBox.Show("El valor capturado para el año de diagnóstico es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    txtAnioDxObes.Text = string.Empty;
                    txtAnioEvolObes.Text = string.Empty;
                    txtAnioDxObes.Dispatcher.BeginInvoke(new Action(() => { txtAnioDxObes.Focus(); }));
                }
            }
            else
            {
                txtAnioEvolObes.Text = string.Empty;
            }
        }
        #endregion

        #region Validacion de campos especificos
        /// <summary>
        /// The DM type must parse as an int and be 1 or 2; anything else is cleared with focus
        /// returned. An empty box is left alone and is saved as -1.
        /// </summary>
        private void txtTipoDM_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(txtTipoDM.Text))
            {
                if (esNumerico(txtTipoDM.Text))
                {
                    int valor = Convert.ToInt32(txtTipoDM.Text);
                    if (valor < 1 || valor > 2)
                    {
                        MessageBox.Show("El valor capturado para el tipo de Diabetes Mellitus es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        txtTipoDM.Text = string.Empty;
                        txtTipoDM.Dispatcher.BeginInvoke(new Action(() => { txtTipoDM.Focus(); }));
                    }
                }
                else
                {
                    MessageBox.Show("El valor capturado para el tipo de Diabetes Mellitus es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    txtTipoDM.Text = string.Empty;
                    txtTipoDM.Dispatcher.BeginInvoke(new Action(() => { txtTipoDM.Focus(); }));
                }
            }
        }
        /// <summary>
        /// Accepts a foot-review key from 1 to 5 and selects the matching combo item by its
        /// "cveRevPies" value; an empty box clears the combo selection. Together with
        /// cmbRevPies_LostFocus this keeps the text and the combo showing the same key.
        /// </summary>
        private void txtRevPies_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(txtRevPies.Text))
            {
                if (esNumerico(txtRevPies.Text))
                {
                    int valor = Convert.ToInt32(txtRevPies.Text);
                    if (valor < 1 || valor > 5)
                    {
                        MessageBox.Show("El valor capturado para revisión de pies es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        txtRevPies.Text = string.Empty;
                        txtRevPies.Dispatcher.BeginInvoke(new Action(() => { txtRevPies.Focus(); }));
                    }
                    else
                    {
                        cmbRevPies.SelectedValue= valor;
                    }
                }
                else
                {
                    MessageBox.Show("El valor capturado para revisión de pies es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    txtRevPies.Text = string.Empty;
                    txtRevPies.Dispatcher.BeginInvoke(new Action(() => { txtRevPies.Focus(); }));
                }
            }
            else
            {
                cmbRevPies.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Clears the sections that have no stored record.
        /// </summary>
        private void btnLimpiar_Click(object sender, RoutedEventArgs e)
        {
            limpiar();
        }

        /// <summary>
        /// Asks bsnControl per section ("DBasalDM", "DBasalHTA", "DBasalObesidad") whether that
        /// condition is stored; only sections where the result is not 1 are emptied and locked, so
        /// saved sections survive. btnCancelar_Click also calls this before resetting the patient.
        /// </summary>
        private void limpiar()
        {
            wpf_SIC.App_Code.Entidades.Paciente pac = wpf_SIC.App_Code.Entidades.Paciente.getInstance();
            if (new bsnControl().tienePadecimiento(pac.cvePaciente, "DBasalDM") != 1)
            {
                dpDMIngreso.Text = String.Empty;
                txtTipoDM.Text = String.Empty;
                txtAnioDxDM.Text = String.Empty;
                txtAnioEvolDM.Text = String.Empty;
                rbPesquisaDM.IsChecked = false;
                rbSintomaDM.IsChecked = false;
                chkTrataFarmaDM.IsChecked = false;
                chkTrataNoFarmaDM.IsChecked = false;
                txtGlucemia.Text = String.Empty;
                txtHemoglobina.Text = String.Empty;
                txtRevPies.Text = String.Empty;
                cmbRevPies.SelectedIndex = -1;
                chkFondoOjo.IsChecked = false;
                // The section is locked after clearing; with its date empty it unlocks again only
                // when validaFecIngresoDM accepts a new date.
                habilitaCamposDM(false);
                loadFec(dpDMIngreso);
            }
            if (new bsnControl().tienePadecimiento(pac.cvePaciente, "DBasalHTA") != 1)
            {
                dpHTAIngreso.Text = string.Empty;
                txtAnioDxHTA.Text = string.Empty;
                txtAnioEvolHTA.Text = string.Empty;
                rbPesquisaHTA.IsChecked = false;
                rbSintomaHTA.IsChecked = false;
                chkTrataFarmaHTA.IsChecked = false;
                chkTrataNoFarmaHTA.IsChecked = false;
                txtSistolica.Text = string.Empty;
                txtDiastolica.Text = string.Empty;
                habilitaCamposHTA(false);
            }
            if (new bsnControl().tienePadecimiento(pac.cvePaciente, "DBasalObesidad") != 1)
            {
                dpObesidadIngreso.Text = string.Empty;
                txtAnioDxObes.Text = string.Empty;
                txtAnioEvolObes.Text = string.Empty;
                rbPesquisaObes.IsChecked = false;
                rbSintomaObes.IsChecked = false;
                chkTrataFarmaObes.IsChecked = false;
                chkTrataNoFarmaObes.IsChecked = false;
                txtPeso.Text = string.Empty;
                txtIMC.Text = string.Empty;
                txtCC.Text = string.Empty;
                // Besides locking the obesity inputs, this block restores the placeholder on both
                // the HTA and the obesity pickers.
                habilitaCamposObesidad(false);
                loadFec(dpHTAIngreso);
                loadFec(dpObesidadIngreso);
            }
        }

        /// <summary>
        /// Hemoglobin goes through three checks: the digit pattern of validaFormatoDecimal, a
        /// double parse, and the inclusive range 3 to 20. "7.5" is kept, "25" passes the pattern
        /// but fails the range, and "7.5.1" fails the pattern; each failure clears the box and
        /// returns focus.
        /// </summary>
        private void txtHemoglobina_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(txtHemoglobina.Text))
            {
                if (!this.validaFormatoDecimal(txtHemoglobina.Text))
                {
                    MessageBox.Show("El valor capturado es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    txtHemoglobina.Text = string.Empty;
                    txtHemoglobina.Dispatcher.BeginInvoke(new Action(() => { txtHemoglobina.Focus(); }));
                }
                else
                {
                    if (tryToParse(txtHemoglobina.Text))
                    {
                        if (Convert.ToDouble(txtHemoglobina.Text) < 3 || Convert.ToDouble(txtHemoglobina.Text) > 20)
                        {
                            MessageBox.Show("El valor debe estar entre 3 y 20", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            txtHemoglobina.Text = string.Empty;
                            txtHemoglobina.Dispatcher.BeginInvoke(new Action(() => { txtHemoglobina.Focus(); }));
                        }
                    }
                    else
                    {
                        MessageBox.Show("El valor capturado es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        txtHemoglobina.Text = string.Empty;
                        txtHemoglobina.Dispatcher.BeginInvoke(new Action(() => { txtHemoglobina.Focus(); }));
                    }
                }
            }
        }

        /// <summary>
        /// Glucose is checked only by a double parse and the inclusive range 20 to 999, so "20" and
        /// "999" are kept and "19.9" is rejected. Here the text is cleared before the message box
        /// appears.
        /// </summary>
        private void txtGlucemia_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(txtGlucemia.Text))
            {
                if (tryToParse(txtGlucemia.Text))
                {
                    if (Convert.ToDouble(txtGlucemia.Text) < 20 || Convert.ToDouble(txtGlucemia.Text) > 999)
                    {
                        txtGlucemia.Text = string.Empty;
                        MessageBox.Show("El valor debe estar entre 20 y 999 ", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        txtGlucemia.Dispatcher.BeginInvoke(new Action(() => { txtGlucemia.Focus(); }));
                    }
                }
                else
                {
                    MessageBox.Show("El valor capturado es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    txtGlucemia.Text = string.Empty;
                    txtGlucemia.Dispatcher.BeginInvoke(new Action(() => { txtGlucemia.Focus(); }));
                }
            }
        }

        /// <summary>
        /// Systolic must be an int by esNumerico and within 50 to 300 inclusive; "-5" passes
        /// esNumerico but fails the range. Keeping this an integer matters because llenaObjBasalHTA
        /// converts the text with Convert.ToInt32.
        /// </summary>
        private void txtSistolica_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(txtSistolica.Text))
            {
                if (esNumerico(txtSistolica.Text))
                {
                    if (Convert.ToDouble(txtSistolica.Text) < 50 || Convert.ToDouble(txtSistolica.Text) > 300)
                    {
                        txtSistolica.Text = string.Empty;
                        MessageBox.Show("El valor debe estar entre 50 y 300 ", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        txtSistolica.Dispatcher.BeginInvoke(new Action(() => { txtSistolica.Focus(); }));
                    }
                }
                else
                {
                    MessageBox.Show("El valor capturado es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    txtSistolica.Text = string.Empty;
                    txtSistolica.Dispatcher.BeginInvoke(new Action(() => { txtSistolica.Focus(); }));
                }
            }
        }

        /// <summary>
        /// Diastolic follows the same integer and inclusive-range rule with bounds 20 and 150.
        /// </summary>
        private void txtDiastolica_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(txtDiastolica.Text))
            {
                if (esNumerico(txtDiastolica.Text))
                {
                    if (Convert.ToDouble(txtDiastolica.Text) < 20 || Convert.ToDouble(txtDiastolica.Text) > 150)
                    {
                        txtDiastolica.Text = string.Empty;
                        MessageBox.Show("El valor debe estar entre 20 y 150 ", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        txtDiastolica.Dispatcher.BeginInvoke(new Action(() => { txtDiastolica.Focus(); }));
                    }
                }
                else
                {
                    MessageBox.Show("El valor capturado es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    txtDiastolica.Text = string.Empty;
                    txtDiastolica.Dispatcher.BeginInvoke(new Action(() => { txtDiastolica.Focus(); }));
                }
            }
        }

        /// <summary>
        /// Weight must parse and fall within 20 to 750; an accepted weight recomputes BMI as weight
        /// divided by the square of the patient's stored height. Any rejected or empty weight also
        /// clears BMI, so BMI is not left over from an earlier weight.
        /// </summary>
        private void txtPeso_LostFocus(object sender, RoutedEventArgs e)
        {
            wpf_SIC.App_Code.Entidades.Paciente pac = wpf_SIC.App_Code.Entidades.Paciente.getInstance();
            if (!String.IsNullOrEmpty(txtPeso.Text))
            {
                if (tryToParse(txtPeso.Text))
                {
                    if (Convert.ToDouble(txtPeso.Text) < 20 || Convert.ToDouble(txtPeso.Text) > 750)
                    {
                        MessageBox.Show("El valor debe estar entre 20 y 750 ", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        txtPeso.Text = string.Empty;
                        txtIMC.Text = string.Empty;
                        txtPeso.Dispatcher.BeginInvoke(new Action(() => { txtPeso.Focus(); }));
                    }
                    else
                    {
                        // With a height of 0 or below, BMI is not recomputed and keeps its current
                        // text.
                        if (pac.talla > 0)
                        {
                            double talla = pac.talla * pac.talla;
                            // Example: weight 70 and height 1.75 give 1.75 × 1.75 = 3.0625, and 70
                            // / 3.0625 = 22.857…, shown as "22.86" by the "##.00" format.
                            txtIMC.Text = (Convert.ToDouble(txtPeso.Text) / talla).ToString("##.00");
                        }
                    }
                }
                else
                {
                    MessageBox.Show("El valor capturado es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    txtPeso.Text = string.Empty;
                    txtIMC.Text = string.Empty;
                    txtPeso.Dispatcher.BeginInvoke(new Action(() => { txtPeso.Focus(); }));
                }
            }
            else
            {
                txtIMC.Text = string.Empty;
            }

        }

        /// <summary>
        /// Waist must match validaFormatoDecimal and fall within 40 to 250 inclusive. "95.5" is
        /// kept; "1000" fails the pattern because it has four integer digits and gets the same
        /// range message as an out-of-range value.
        /// </summary>
        private void txtCC_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(txtCC.Text))
            {
                if (!this.validaFormatoDecimal(txtCC.Text))
                {
                    MessageBox.Show("El valor debe estar entre 40 y 250 ", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    txtCC.Text = string.Empty;
                    txtCC.Dispatcher.BeginInvoke(new Action(() => { txtCC.Focus(); }));
                }
                else
                {
                    if (tryToParse(txtCC.Text))
                    {
                        if (Convert.ToDouble(txtCC.Text) < 40 || Convert.ToDouble(txtCC.Text) > 250)
                        {
                            MessageBox.Show("El valor debe estar entre 40 y 250 ", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            txtCC.Text = string.Empty;
                            txtCC.Dispatcher.BeginInvoke(new Action(() => { txtCC.Focus(); }));
                        }
                    }
                    else
                    {
                        MessageBox.Show("El valor capturado es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        txtCC.Text = string.Empty;
                        txtCC.Dispatcher.BeginInvoke(new Action(() => { txtCC.Focus(); }));
                    }
                }
            }
        }
        #endregion

        #region Botones (Inferior)
        private void btnAnterior_Click(object sender, RoutedEventArgs e)
        {
            anterior();
        }

        /// <summary>
        /// Opens a new instance of the previous window and hides this one rather than closing it;
        /// patient data travels through the shared Paciente instance, not through the window
        /// objects.
        /// </summary>
        private void anterior()
        {
            antecedentes_personales_familiares fem = new antecedentes_personales_familiares();
            this.Hide();
            fem.Show();
        }

        /// <summary>
        /// Turns the radio pair back into the stored code: pesquisa gives 0, sintomatologia gives
        /// 1, and neither gives -1. If both were checked, pesquisa would win because it is tested
        /// first.
        /// </summary>
        private int determinaDeteccionRealizada(RadioButton pesquisa, RadioButton sintomatologia)
        {
            int valor = -1;
            if (pesquisa.IsChecked == true)
            {
                valor = 0;
            }
            else if (sintomatologia.IsChecked == true)
            {
                valor = 1;
            }
            return valor;
        } 

        #region Boton Grabar
        /// <summary>
        /// Saves each section whose admission date is filled in. Sections with no stored row are
        /// inserted, and those already on record are updated. An insert's result becomes the
        /// patient's exists flag for that section. A save that returns false keeps the user on this
        /// page with a message.
        /// </summary>
        private void btnGrabar_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is saved unless validaCampos finds an admission date matching the unit
            // admission date, or all three dates are empty.
            if (validaCampos())
            {
                wpf_SIC.App_Code.Entidades.Paciente pac = wpf_SIC.App_Code.Entidades.Paciente.getInstance();

                #region validacion de cero padecimientos y que no haya guardado la cita1
                // The warning appears only when all three dates are empty and bsnControl reports
                // no stored dyslipidemia; No stops before any save. Yes continues, and since no
                // date is filled nothing is written before moving to the next page.
                if (string.IsNullOrEmpty(dpDMIngreso.Text) && string.IsNullOrEmpty(dpHTAIngreso.Text) && string.IsNullOrEmpty(dpObesidadIngreso.Text) && new bsnControl().tienePadecimiento(pac.cvePaciente, "DBasalDislipidemia") == 0)
                {
                    MessageBoxResult respuesta = MessageBox.Show("El paciente no tiene ningún padecimiento capturado, ¿Desea continuar?", "SIC v3.0", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                    if (respuesta == MessageBoxResult.No)
                    {
                        return;
                    }
                }
                #endregion

                // Each &= always evaluates its right side, so a failed DM save does not skip HTA
                // or obesity; any single false makes guardado false.
                bool guardado = true;
                if (!pac.existeBasalDM)
                {
                    if (!String.IsNullOrEmpty(dpDMIngreso.Text))
                    {
                        // The insert result is stored in the exists flag before it is combined, so
                        // a second click updates instead of inserting again, while a failed insert
                        // leaves the flag false and the next click retries the insert.
                        guardado &= pac.existeBasalDM = new bsnBasales().grabarBasalDM(llenaObjBasalDM(), pac.cvePaciente);
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(dpDMIngreso.Text))
                    {
                        // An already existing section is updated in place; its exists flag is left
                        // as it is.
                        guardado &= new bsnBasales().actualizarBasalDM(llenaObjBasalDM(), pac.cvePaciente);
                    }
                }

                if (!pac.existeBasalHTA)
                {
                    if (!String.IsNullOrEmpty(dpHTAIngreso.Text))
                    {
                        guardado &= pac.existeBasalHTA = new bsnBasales().grabarBasalHTA(llenaObjBasalHTA(), pac.cvePaciente);
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(dpHTAIngreso.Text))
                    {
                        guardado &= new bsnBasales().actualizarBasalHTA(llenaObjBasalHTA(), pac.cvePaciente);
                    }
                }

                if (!pac.existeBasalObesidad)
                {
                    if (!String.IsNullOrEmpty(dpObesidadIngreso.Text))
                    {
                        guardado &= pac.existeBasalObesidad = new bsnBasales().grabarBasalObesidad(llenaObjBasalObesidad(), pac.cvePaciente);
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(dpObesidadIngreso.Text))
                    {
                        guardado &= new bsnBasales().actualizarBasalObesidad(llenaObjBasalObesidad(), pac.cvePaciente);
                    }
                }
                // On failure the user stays on this page; sections that did save remain saved and
                // keep their flags, so the next attempt updates them.
                if (!guardado)
                {
                    MessageBox.Show("No se pudo guardar el diagnóstico basal.", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                siguientePagina();
            }
        }

        /// <summary>
        /// Runs only when at least one admission date is filled; with all three empty it returns
        /// true without a query. It counts how many of the stored dyslipidemia date and the three
        /// picker dates equal the unit admission date. For example, a unit date D with a DM date of
        /// D gives a count of 1 and passes, while dates of D-1 and D-2 with no dyslipidemia match
        /// give 0 and fail. An empty unit date in the row counts as one match; a query with no rows
        /// leaves the count at 0.
        /// </summary>
        private bool validaCampos()
        {
            if (!String.IsNullOrEmpty(dpDMIngreso.Text) || !String.IsNullOrEmpty(dpHTAIngreso.Text) || !String.IsNullOrEmpty(dpObesidadIngreso.Text))
            {
                int contador = 0;

                wpf_SIC.App_Code.Entidades.Paciente pac = wpf_SIC.App_Code.Entidades.Paciente.getInstance();
                DataTable dt = new bsnPaciente().obtieneBasalesFechas(pac.cvePaciente);
                if (dt.Rows.Count > 0)
                {
                    if (!String.IsNullOrEmpty(dt.Rows[0]["fecIngresoUnidad"].ToString()))
                    {
                        // Dates are compared by equality of their parsed DateTime values, both
                        // parsed with the current culture.
                        DateTime fecIngreso = DateTime.Parse(dt.Rows[0]["fecIngresoUnidad"].ToString());
                        if (!String.IsNullOrEmpty(dt.Rows[0]["fecIngresoDislip"].ToString()) && (DateTime.Parse(dt.Rows[0]["fecIngresoDislip"].ToString())) == fecIngreso)
                        {
                            contador++;
                        }

                        if (!String.IsNullOrEmpty(dpDMIngreso.Text) && (DateTime.Parse(dpDMIngreso.Text)) == fecIngreso)
                        {
                            contador++;
                        }

                        if (!String.IsNullOrEmpty(dpHTAIngreso.Text) && (DateTime.Parse(dpHTAIngreso.Text)) == fecIngreso)
                        {
                            contador++;
                        }

                        if (!String.IsNullOrEmpty(dpObesidadIngreso.Text) && (DateTime.Parse(dpObesidadIngreso.Text)) == fecIngreso)
                        {
                            contador++;
                        }
                    }
                    else
                    {
                        contador++;
                    }
                }
                if (contador == 0)
                {
                    MessageBox.Show("Al menos un padecimiento debe coincidir con la fecha de ingreso al tratamiento en la unidad.", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return false;
                }

            }
            return true;

        }

        /// <summary>
        /// Opens a new page-two window and hides this one, which is also where a successful save
        /// ends.
        /// </summary>
        private void siguientePagina()
        {
            datos_basales_diagnostico_2 dbd2 = new datos_basales_diagnostico_2();
            this.Hide();
            dbd2.Show();
        }

        /// <summary>
        /// Fills the object returned by BBasalDM.getInstance() from the form, overwriting its
        /// fields on each call. validaFecIngresoDM runs first and may show a message and empty the
        /// date; in that case fecIngreso falls back to 1 January 1000. Empty numeric boxes become
        /// -1 and checkboxes become 1 or 0. The Convert calls rely on the LostFocus checks having
        /// left only numeric text.
        /// </summary>
        private BBasalDM llenaObjBasalDM()
        {
            BBasalDM bDM = BBasalDM.getInstance();
            validaFecIngresoDM();
            bDM.fecIngreso = string.IsNullOrEmpty(dpDMIngreso.Text) ? new DateTime(1000, 1, 1) : DateTime.Parse(dpDMIngreso.Text);
            bDM.tipoDM = !String.IsNullOrEmpty(txtTipoDM.Text) ? Convert.ToInt32(txtTipoDM.Text) : -1;
            bDM.anioDx = !String.IsNullOrEmpty(txtAnioDxDM.Text) ? Convert.ToInt32(txtAnioDxDM.Text) : -1;
            bDM.aniosEvol = !String.IsNullOrEmpty(txtAnioEvolDM.Text) ? Convert.ToInt32(txtAnioEvolDM.Text) : -1;
            bDM.tipoDeteccion = determinaDeteccionRealizada(rbPesquisaDM, rbSintomaDM);
            bDM.trataFarma = chkTrataFarmaDM.IsChecked == true ? 1 : 0;
            bDM.trataNoFarma = chkTrataNoFarmaDM.IsChecked == true ? 1 : 0;
            bDM.glucemia = !String.IsNullOrEmpty(txtGlucemia.Text) ? Convert.ToDouble(txtGlucemia.Text) : -1;
            bDM.hbA1c = !String.IsNullOrEmpty(txtHemoglobina.Text) ? Convert.ToDouble(txtHemoglobina.Text) : -1;
            // An unselected combo has a null SelectedValue, which Convert.ToInt32 turns into 0, so
            // it is saved as -1; a selected key such as 3 is saved as 3.
            bDM.revPies = Convert.ToInt32(cmbRevPies.SelectedValue) > 0 ? Convert.ToInt32(cmbRevPies.SelectedValue) : -1;
            bDM.fondoOjo = chkFondoOjo.IsChecked == true ? 1 : 0;
            // Formatting now to the second and parsing it back with the same pattern and culture
            // yields the current local time with the fraction of a second dropped.
            bDM.fecCaptura = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", CultureInfo.CurrentCulture);
            bDM.fecActualizacion = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", CultureInfo.CurrentCulture);

            return bDM;
        }

        /// <summary>
        /// Hypertension counterpart of llenaObjBasalDM with the same date revalidation, 1 January
        /// 1000 fallback and -1 for empty boxes. Systolic and diastolic are converted as ints,
        /// matching the integer-only checks on those boxes.
        /// </summary>
        private BBasalHTA llenaObjBasalHTA()
        {
            BBasalHTA bHTA = BBasalHTA.getInstance();
            validaFecIngresoHTA();
            bHTA.fecIngreso = string.IsNullOrEmpty(dpHTAIngreso.Text)?new DateTime(1000, 1, 1): DateTime.Parse(dpHTAIngreso.Text);
            bHTA.anioDx = !String.IsNullOrEmpty(txtAnioDxHTA.Text) ? Convert.ToInt32(txtAnioDxHTA.Text) : -1;
            bHTA.aniosEvol = !String.IsNullOrEmpty(txtAnioEvolHTA.Text) ? Convert.ToInt32(txtAnioEvolHTA.Text) : -1;
            bHTA.tipoDeteccion = determinaDeteccionRealizada(rbPesquisaHTA, rbSintomaHTA);
            bHTA.trataFarma = chkTrataFarmaHTA.IsChecked == true ? 1 : 0;
            bHTA.trataNoFarma = chkTrataNoFarmaHTA.IsChecked == true ? 1 : 0;
            bHTA.sistolica = !String.IsNullOrEmpty(txtSistolica.Text) ? Convert.ToInt32(txtSistolica.Text) : -1;
            bHTA.diastolica = !String.IsNullOrEmpty(txtDiastolica.Text) ? Convert.ToInt32(txtDiastolica.Text) : -1;
            bHTA.fecCaptura = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", CultureInfo.CurrentCulture);
            bHTA.fecActualizacion = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", CultureInfo.CurrentCulture);

            return bHTA;
        }

        /// <summary>
        /// Obesity counterpart with the same revalidation and fallbacks; BMI is read from the box
        /// as last computed by txtPeso_LostFocus, not recalculated here.
        /// </summary>
        private BBasalObesidad llenaObjBasalObesidad()
        {
            BBasalObesidad bObe = BBasalObesidad.getInstance();
            validaFecIngresoObesidad();
            bObe.fecIngreso = string.IsNullOrEmpty(dpObesidadIngreso.Text) ? new DateTime(1000, 1, 1) : DateTime.Parse(dpObesidadIngreso.Text);
            bObe.anioDx = !String.IsNullOrEmpty(txtAnioDxObes.Text) ? Convert.ToInt32(txtAnioDxObes.Text) : -1;
            bObe.aniosEvol = !String.IsNullOrEmpty(txtAnioEvolObes.Text) ? Convert.ToInt32(txtAnioEvolObes.Text) : -1;
            bObe.tipoDeteccion = determinaDeteccionRealizada(rbPesquisaObes, rbSintomaObes);
            bObe.trataFarma = chkTrataFarmaObes.IsChecked == true ? 1 : 0;
            bObe.trataNoFarma = chkTrataNoFarmaObes.IsChecked == true ? 1 : 0;
            bObe.peso = !String.IsNullOrEmpty(txtPeso.Text) ? Convert.ToDouble(txtPeso.Text) : -1;
            bObe.imc = !String.IsNullOrEmpty(txtIMC.Text) ? Convert.ToDouble(txtIMC.Text) : -1;
            bObe.cc = !String.IsNullOrEmpty(txtCC.Text) ? Convert.ToDouble(txtCC.Text) : -1;
            bObe.fecCaptura = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", CultureInfo.CurrentCulture);
            bObe.fecActualizacion = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", CultureInfo.CurrentCulture);

            return bObe;
        }
        #endregion
        #endregion

        /// <summary>
        /// Copies the selected catalog key into the text box so it shows the same value as the
        /// combo; with no selection the text is left unchanged.
        /// </summary>
        private void cmbRevPies_LostFocus(object sender, RoutedEventArgs e)
        {
            if (cmbRevPies.SelectedValue != null)
            {
                txtRevPies.Text = cmbRevPies.SelectedValue.ToString();
            }
           
        }

        /// <summary>
        /// Moves on without saving; the constructor enables this button only when a section was
        /// already stored or the synchronization status is 10.
        /// </summary>
        private void btnSiguiente_Click(object sender, RoutedEventArgs e)
        {
            siguientePagina();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The window handle exists once Loaded fires; removing Close from the system menu also
        /// disables the title-bar close button, so the window is left through its own buttons.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            IntPtr hMenu = GetSystemMenu(hwnd, false);
            DeleteMenu(hMenu, SC_CLOSE, 0x0);
        }

        /// <summary>
        /// Abandons a new registration only while the patient has no recorded condition; with one
        /// or more recorded, the click does nothing.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            //validar si ya guardo información en este padecimiento en cita 0
            //eliminar el registro creado en el inicio del formulario de Paciente
            wpf_SIC.App_Code.Entidades.Paciente pac = wpf_SIC.App_Code.Entidades.Paciente.getInstance();
            int tieneNoPadecimientos = new bsnBasales().tieneAlMenosUnPadecimiento(pac.cvePaciente);
            if (tieneNoPadecimientos == 0)
            {
                MessageBoxResult respuesta = MessageBox.Show("Esta por cerrar la pantalla 'Alta de paciente – Datos de diagnóstico basal' por lo que se perderá la información guardada hasta ahora, ¿Desea continuar?", "SICv3.0", MessageBoxButton.YesNo);
                if (respuesta == MessageBoxResult.Yes)
                {
                    // limpiar runs before Paciente.reset() because it still reads pac.cvePaciente;
                    // after the reset this window closes and a new registro window opens.
                    new bsnPaciente().eliminarRegistroPaciente(2);
                    limpiar();
                    MessageBox.Show("La información del paciente ha sido eliminada.", "SICv3.0", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    wpf_SIC.App_Code.Entidades.Paciente.reset();
                    Close();
                    registro reg = new registro();
                    reg.Show();
                }
            }
        }
    }
}
