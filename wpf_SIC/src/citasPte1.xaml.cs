/*
 * Runs the first screen of a patient visit. It fills the measurement fields from a stored visit
 * part or from the patient's basal records, and re-evaluates the control labels and warning lights
 * whenever a field loses focus. On save it copies the fields into the Citas singleton, stores them
 * through bsnControl and opens citasPte2. State is shared through the Paciente, Citas, Homonimo
 * and BBasalSM singletons, so every method reads whatever those instances hold at that moment. The
 * constructor clears and loads the screen, then Window_Loaded fills the header, the basal values
 * and the read-only mode. The syndrome result is derived from the exact texts of the four
 * condition labels, so those texts act as shared state between methods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.Entidades;
using MessageBox = System.Windows.MessageBox;
using utileriaFechas;

namespace wpf_SIC
{
    public partial class citasPte1 : Window
    {
        /// <summary>
        /// Win32 call that returns the handle of this window's system menu; with revert false it
        /// returns the current menu so that items can be removed from it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hwnd, bool revert);
        /// <summary>
        /// Win32 call that removes one menu item; the flags value 0 passed in Window_Loaded means
        /// position is read as a command identifier such as SC_CLOSE, not as an index.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool DeleteMenu(IntPtr hMenu, uint position, uint flags);

        #region variables
        /// <summary>
        /// Command identifier of the Close item in the system menu; Window_Loaded passes it to
        /// DeleteMenu.
        /// </summary>
        private const uint SC_CLOSE = 0xF060;
        #endregion

        #region constructor
        /// <summary>
        /// Order matters here: limpiarPantalla resets every field before the control and light
        /// checks read them, and cargaRevisionPies binds the combo before cargarControl sets its
        /// SelectedValue from the stored row.
        /// </summary>
        public citasPte1()
        {
            // Creates the XAML controls; every control access below depends on this running first.
            InitializeComponent();
            gbPacControl.IsEnabled = true;

            // Header labels are read from static fields on varGlobales and are not changed again
            // by this window.
            lblClues.Content = varGlobales.clue;
            lblUnidadSalud.Content = varGlobales.descripUnidadMed;

            // The same Paciente instance is read by every method in this window, so its
            // cvePaciente, cveCita and nuevaConsulta values decide which data is loaded.
            Paciente paciente = Paciente.getInstance();
            limpiarPantalla();

            // With all fields empty, each condition label ends as No Estimado for a recorded
            // condition or Sin diagnóstico otherwise, except where a method leaves the label as it
            // was.
            validaControlDiabetes();
            validaControlDislipidemia();
            validaControlHipertension();
            validaControlObesidad();
            // Runs after the four condition checks because it reads their label texts through the
            // validaPatologia methods.
            validaControlSindrome();
            //semaforos
            validaSemaforoDislipidemia();
            // On empty fields these calls mostly reset their lights to white and clear the text
            // beside them.
            validaSemaforoDM();
            validaSemaforoHTA();
            validaSemaforoObesidad();

            // Must run before cargarControl so that cmbRevPies already has items when its
            // SelectedValue is set from the stored row.
            cargaRevisionPies(cmbRevPies);

            // Stored data is loaded only for an existing visit that is not a new consultation. The
            // constructor runs before Window_Loaded, so this data is in place before the basal
            // values are read.
            if ((!string.IsNullOrEmpty(paciente.cvePaciente)) && paciente.cveCita > 0 && !paciente.nuevaConsulta)
            {
                // Both tables are looked up with the visit keys held in the shared Paciente.
                bsnControl objControl = new bsnControl();
                DataTable dtControlPte = objControl.obtenerCitaPte1(paciente);
                DataTable dtTrataNoFarma = objControl.obtenerTrataNoFarmaco(paciente);
                // A null or empty table leaves the screen as limpiarPantalla left it.
                if (dtControlPte != null)
                {
                    if (dtControlPte.Rows.Count > 0)
                    {
                        cargarControl(dtControlPte);
                        // btnActualizar_Click reads this flag to choose an update instead of an
                        // insert, and btnCancelar_Click reads it to decide whether to offer
                        // deletion.
                        paciente.existeCitaPte1 = true;
                    }
                }
                if (dtTrataNoFarma != null)
                {
                    if (dtTrataNoFarma.Rows.Count > 0)
                    {
                        // Checks one treatment box per stored row.
                        cargarTrataNoFarma(dtTrataNoFarma);
                    }
                }
            }
        }
        #endregion

        #region metodos
        /// <summary>
        /// In the basal data, -1 means no value. A stored glucose value always selects fasting.
        /// </summary>
        private void cargaBasalDM(DataTable dt)
        {
            //Basal Diabetes Mellitus
            txtGlucemia.Text = Convert.ToInt32(dt.Rows[0]["glucemia"]) == -1 ? string.Empty : dt.Rows[0]["glucemia"].ToString();
            // The glucose text is set before the radio buttons, so the Ayuno state follows whether
            // a value was loaded.
            if (!string.IsNullOrEmpty(txtGlucemia.Text))
            {
                rbAyuno.IsChecked = true;
            }
            else
            {
                rbAyuno.IsChecked = false;
            }
            // The -1 test goes through Convert.ToInt32, which rounds, so only a stored value that
            // rounds to -1 leaves the field empty; any other value is shown with its stored text.
            txthba1c.Text = Convert.ToInt32(dt.Rows[0]["hbA1c1"]) == -1 ? string.Empty : dt.Rows[0]["hbA1c1"].ToString();
            // The combo and txtRevPies both hold the cveRevPies code: -1 becomes 0 for the combo
            // and empty text for the box.
            cmbRevPies.SelectedValue = Convert.ToInt32(dt.Rows[0]["tipoRevPies"]) == -1 ? 0 : dt.Rows[0]["tipoRevPies"];
            txtRevPies.Text = Convert.ToInt32(dt.Rows[0]["tipoRevPies"]) == -1 ? string.Empty : dt.Rows[0]["tipoRevPies"].ToString();
            // Only an exact 1 checks the box; any other stored value, including -1, leaves it
            // unchecked.
            chkFondoOjo.IsChecked = ((Convert.ToInt32(dt.Rows[0]["fondoDeOjo"]) == 1) ? true : false);
            // The light is refreshed after the fields are filled because validaSemaforoDM reads
            // txtGlucemia, txthba1c and the radio buttons.
            validaSemaforoDM();
            Paciente paciente = Paciente.getInstance();
            bsnControl objControl = new bsnControl();
            // The control and syndrome labels are recomputed only when the patient has the
            // DBasalDM record; otherwise the labels set in the constructor stay.
            if (objControl.tienePadecimiento(paciente.cvePaciente, "DBasalDM") == 1)
            {
                validaControlDiabetes();
                validaControlSindrome();
            }
        }

        /// <summary>
        /// Loads both pressures from the basal row, with -1 meaning empty, refreshes the light and,
        /// for patients with DBasalHTA, recomputes the hypertension and syndrome labels.
        /// </summary>
        private void cargaBasalHTA(DataTable dt)
        {
            txtSistolica.Text = Convert.ToInt32(dt.Rows[0]["sistolica"]) == -1 ? string.Empty : dt.Rows[0]["sistolica"].ToString();
            txtDiastolica.Text = Convert.ToInt32(dt.Rows[0]["diastolica"]) == -1 ? string.Empty : dt.Rows[0]["diastolica"].ToString();
            // Called only after both assignments because the light needs the systolic and
            // diastolic values together to pick a color.
            validaSemaforoHTA();

            Paciente paciente = Paciente.getInstance();
            bsnControl objControl = new bsnControl();
            if (objControl.tienePadecimiento(paciente.cvePaciente, "DBasalHTA") == 1)
            {
                validaControlHipertension();
                validaControlSindrome();
            }
        }

        /// <summary>
        /// Loads peso, IMC and txtcc from the basal row, with -1 meaning empty, refreshes the light
        /// and, for patients with DBasalObesidad, recomputes the obesity and syndrome labels.
        /// </summary>
        private void cargaBasalObe(DataTable dt)
        {
            // The "0.#" format keeps at most one decimal, so a stored 80.27 is shown as 80.3.
            txtPeso.Text = Convert.ToInt32(dt.Rows[0]["peso"]) == -1 ? string.Empty : Convert.ToDouble(dt.Rows[0]["peso"]).ToString("0.#");
            // IMC is taken as stored here; it is not recomputed from peso and talla as
            // txtPeso_LostFocus does.
            txtIMC.Text = Convert.ToInt32(dt.Rows[0]["imc"]) == -1 ? string.Empty : dt.Rows[0]["imc"].ToString();
            txtcc.Text = Convert.ToInt32(dt.Rows[0]["cc"]) == -1 ? string.Empty : dt.Rows[0]["cc"].ToString();
            validaSemaforoObesidad();
            Paciente paciente = Paciente.getInstance();
            bsnControl objControl = new bsnControl();
            // Without the DBasalObesidad record the labels from the constructor stay as they were.
            if (objControl.tienePadecimiento(paciente.cvePaciente, "DBasalObesidad") == 1)
            {
                validaControlObesidad();
                validaControlSindrome();
            }
        }

        /// <summary>
        /// Loads the four lipid values from the basal row, with -1 meaning empty, and recomputes
        /// the lipid and syndrome labels only when the patient has DBasalDislipidemia; the lipid
        /// light is not refreshed here.
        /// </summary>
        private void cargaBasalDislip(DataTable dt)
        {
            txtCTotal.Text = Convert.ToInt32(dt.Rows[0]["colesTotal"]) == -1 ? string.Empty : dt.Rows[0]["colesTotal"].ToString();
            txtCLDL.Text = Convert.ToInt32(dt.Rows[0]["colesLDL"]) == -1 ? string.Empty : dt.Rows[0]["colesLDL"].ToString();
            txtCHDL.Text = Convert.ToInt32(dt.Rows[0]["colesHDL"]) == -1 ? string.Empty : dt.Rows[0]["colesHDL"].ToString();
            txtTrigliceridos.Text = Convert.ToInt32(dt.Rows[0]["trigliceridos"]) == -1 ? string.Empty : dt.Rows[0]["trigliceridos"].ToString();
            Paciente paciente = Paciente.getInstance();
            bsnControl objControl = new bsnControl();
            // With no DBasalDislipidemia record the values are shown but the labels from the
            // constructor are kept.
            if (objControl.tienePadecimiento(paciente.cvePaciente, "DBasalDislipidemia") == 1)
            {
                validaControlDislipidemia();
                validaControlSindrome();
            }
        }
        #endregion

        #region eventos
        /// <summary>
        /// Runs after the constructor. It fills the header and date limits and, for a visit with no
        /// key yet, the basal values; then it decides whether the screen is read-only.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The native window handle exists by the time Loaded fires, so GetSystemMenu receives
            // a real handle here.
            WindowInteropHelper wih = new WindowInteropHelper(this);
            IntPtr IwndHandle = GetSystemMenu(wih.Handle, false);
            // Removes Close from the system menu, so the window can be left only through the
            // navigation buttons.
            DeleteMenu(IwndHandle, SC_CLOSE, 0);
            Paciente paciente = Paciente.getInstance();
            // The three name parts are joined with single spaces, so an empty surname still leaves
            // its separator.
            lbNombre.Text = paciente.nombre + " " + paciente.aPaterno + " " + paciente.aMaterno;
            lbNumExpediente.Text = paciente.numExpediente;
            // Visit key 0 shows nothing rather than the number 0.
            lbConsulta.Text = paciente.cveCita == 0 ? string.Empty : paciente.cveCita.ToString();
            // The visit calendar shows only the last 90 days up to today, the same window that
            // validaFecCita enforces on typed text.
            txtFecCita.DisplayDateEnd = DateTime.Now;
            txtFecCita.DisplayDateStart = DateTime.Now.AddDays(-90);
            // The next-visit calendar starts at today; validaFecProxCita also requires it to be
            // after the visit date.
            dPFecProxCita.DisplayDateStart = DateTime.Now;
            // loadFec runs again after the limits are set so that both pickers show the
            // placeholder text.
            loadFec(txtFecCita);
            loadFec(dPFecProxCita);
            // Next stays disabled here; it is enabled only in the read-only case below, and a
            // successful save navigates on its own through grabar.
            btnSiguiente.IsEnabled = false;

            // Visit key 0 means no visit exists yet, so the fields are filled from the patient's
            // basal records.
            if (paciente.cveCita == 0)
            {
                // Each basal table is fetched separately, and each loader runs only when its table
                // has a row.
                bsnBasales objBasales = new bsnBasales();
                DataTable dtGlucemia = objBasales.obtenerBasalDM(paciente.cvePaciente);
                DataTable dtTA = objBasales.obtenerBasalHTA(paciente.cvePaciente);
                DataTable dtPeso = objBasales.obtenerBasalObesidad(paciente.cvePaciente);
                DataTable dtColest = objBasales.obtenerBasalDislipidemia(paciente.cvePaciente);
                //Diabetes
                if (dtGlucemia != null)
                {
                    if (dtGlucemia.Rows.Count > 0)
                    {
                        cargaBasalDM(dtGlucemia);
                    }
                }
                //Hipertensión
                if (dtTA != null)
                {
                    if (dtTA.Rows.Count > 0)
                    {
                        cargaBasalHTA(dtTA);
                    }
                }
                //Obesidad
                if (dtPeso != null)
                {
                    if (dtPeso.Rows.Count > 0)
                    {
                        cargaBasalObe(dtPeso);
                    }
                }
                //Dislipidemia
                if (dtColest != null)
                {
                    if (dtColest.Rows.Count > 0)
                    {
                        cargaBasalDislip(dtColest);
                    }
                }
            }
            int cvePadResultado;
            if (!paciente.nuevaConsulta)
            {
                // Only an existing consultation has a synchronization status to check; a new
                // consultation keeps the screen editable.
                cvePadResultado = new bsnControl().obtenerEstatusSincronizacionConsulta(paciente);
                // Sync status 10 makes the screen read-only and allows only going forward.
                if (cvePadResultado == 10)
                {
                    // Locks every input that llenaObjCita reads, so nothing can be saved from this
                    // screen.
                    inhabilitaCapturaMediciones();
                    cboLimpiar.IsEnabled = false;
                    btnActualizar.IsEnabled = false;
                    btnSiguiente.IsEnabled = true;
                }
            }

            // IMC is computed from peso and talla in txtPeso_LostFocus, so it is never typed in.
            this.txtIMC.IsEnabled = false;

            // BeginInvoke queues the focus call on the dispatcher, so it runs after this handler
            // returns and the window is in place.
            txtFecCita.Dispatcher.BeginInvoke(new Action(() => txtFecCita.Focus()));
        }

        /// <summary>
        /// Each row's cveTraNoFarma code checks the matching box; a repeated code checks the same
        /// box again, and codes outside 1 to 4 are ignored.
        /// </summary>
        private void cargarTrataNoFarma(DataTable dtTrataNoFarma)
        {
            int noFarma;
            foreach (DataRow row in dtTrataNoFarma.Rows)
            {
                noFarma = Convert.ToInt32(row["cveTraNoFarma"]);
                habilitarCheckBox(noFarma);
            }
        }

        /// <summary>
        /// The codes 1 to 4 are the same ones cargaListaTrataNoFarma writes when saving, so loaded
        /// and saved treatments match one to one.
        /// </summary>
        private void habilitarCheckBox(int noFarma)
        {
            switch (noFarma)
            {
                case 1:
                    this.chknfAlimCorrecta.IsChecked = true;
                    break;
                case 2:
                    this.chknfActFisica.IsChecked = true;
                    break;
                case 3:
                    this.chknfhabTab.IsChecked = true;
                    break;
                case 4:
                    this.chknfhabAlcoh.IsChecked = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Resets the five lights to white with a one-pixel stroke and clears the four text labels
        /// next to them; lblTFG and lblRenal are not cleared here.
        /// </summary>
        private void cargarDefectoSemaforos()
        {
            SolidColorBrush mySolidBrush0 = new SolidColorBrush();
            mySolidBrush0.Color = Colors.White;

            sobrepeso.StrokeThickness = 1;
            sobrepeso.Stroke = mySolidBrush0;
            sobrepeso.Fill = mySolidBrush0;

            //2
            SolidColorBrush mySolidBrush1 = new SolidColorBrush();
            mySolidBrush1.Color = Colors.White;
            prehipertenso.StrokeThickness = 1;
            prehipertenso.Stroke = mySolidBrush1;
            prehipertenso.Fill = mySolidBrush1;

            //3
            SolidColorBrush mySolidBrush2 = new SolidColorBrush();
            mySolidBrush2.Color = Colors.White;
            prediabetico.StrokeThickness = 1;
            prediabetico.Stroke = mySolidBrush2;
            prediabetico.Fill = mySolidBrush2;

            //4
            SolidColorBrush mySolidBrush3 = new SolidColorBrush();
            mySolidBrush3.Color = Colors.White;
            danioRenal.StrokeThickness = 1;
            danioRenal.Stroke = mySolidBrush3;
            danioRenal.Fill = mySolidBrush3;

            //5
            SolidColorBrush mySolidBrush4 = new SolidColorBrush();
            mySolidBrush4.Color = Colors.White;
            predislipidemia.StrokeThickness = 1;
            predislipidemia.Stroke = mySolidBrush3;
            predislipidemia.Fill = mySolidBrush3;

            lblPrediabetes.Content = string.Empty;
            lblPrehipertenso.Content = string.Empty;
            lblPreobesidad.Content = string.Empty;
            lblDislipidemia.Content = string.Empty;
        }

        /// <summary>
        /// Binds the combo to the catalog rows: items show descripcion and SelectedValue returns
        /// cveRevPies, the code that txtRevPies and llenaObjCita use. The table is used without a
        /// null check, so obtieneRevisionPies must return one.
        /// </summary>
        private void cargaRevisionPies(ComboBox cmbRevPies)
        {
            bsnBasales objBasales = new bsnBasales();
            DataTable dt = objBasales.obtieneRevisionPies();
            cmbRevPies.ItemsSource = dt.DefaultView;
            cmbRevPies.DisplayMemberPath = "descripcion";
            cmbRevPies.SelectedValuePath = "cveRevPies";
        }

        /// <summary>
        /// Disables every input read by llenaObjCita, including the measurement type buttons, the
        /// control labels and the treatment boxes, so a synchronized visit can be viewed but not
        /// changed.
        /// </summary>
        private void inhabilitaCapturaMediciones()
        {
            txtFecCita.IsEnabled = false;
            dPFecProxCita.IsEnabled = false;
            txtPeso.IsEnabled = false;
            txtIMC.IsEnabled = false;
            txtcc.IsEnabled = false;
            txtSistolica.IsEnabled = false;
            txtDiastolica.IsEnabled = false;
            txtGlucemia.IsEnabled = false;
            rbAyuno.IsEnabled = false;
            rbCasual.IsEnabled = false;
            txthba1c.IsEnabled = false;
            chkFondoOjo.IsEnabled = false;
            cmbRevPies.IsEnabled = false;
            txtRevPies.IsEnabled = false;
            txtCTotal.IsEnabled = false;
            txtCLDL.IsEnabled = false;
            txtCHDL.IsEnabled = false;
            txtTrigliceridos.IsEnabled = false;
            chkMicroalbuminuria.IsEnabled = false;
            txtCreatinina.IsEnabled = false;
            lblCDiabetes.IsEnabled = false;
            lblCHipertension.IsEnabled = false;
            lblCObesidad.IsEnabled = false;
            lblCDislipidemia.IsEnabled = false;
            lblCSindrome.IsEnabled = false;
            chknfAlimCorrecta.IsEnabled = false;
            chknfActFisica.IsEnabled = false;
            chknfhabTab.IsEnabled = false;
            chknfhabAlcoh.IsEnabled = false;
        }

        /// <summary>
        /// The next window is created and shown before this one closes, so the user never sees the
        /// screen empty between the two windows.
        /// </summary>
        private void siguientePagina()
        {
            this.Hide();
            citasPte2 main = new citasPte2();
            main.Show();
            this.Close();
        }

        /// <summary>
        /// Going back does not save; whatever was typed on this screen is dropped when the window
        /// closes.
        /// </summary>
        private void anteriorPagina()
        {
            Paciente paciente = Paciente.getInstance();
            this.Hide();
            datos_basales_diagnostico_2 regreso = new datos_basales_diagnostico_2();
            regreso.Show();
            this.Close();
        }

        /// <summary>
        /// Resets every captured value and the treatment boxes, then reruns the five control checks
        /// so the labels match the empty fields. It does not touch the database or the Paciente and
        /// Citas singletons.
        /// </summary>
        private void limpiarPantalla()
        {
            cargarDefectoSemaforos();
            txtFecCita.Text = string.Empty;
            dPFecProxCita.Text = string.Empty;
            // loadFec runs after emptying the text so that both pickers show the placeholder
            // again.
            loadFec(dPFecProxCita);
            loadFec(txtFecCita);
            txtPeso.Text = string.Empty;
            txtIMC.Text = string.Empty;
            txtIMC.IsEnabled = false;
            txtcc.Text = string.Empty;
            txtSistolica.Text = string.Empty;
            txtDiastolica.Text = string.Empty;
            txtGlucemia.Text = string.Empty;
            rbAyuno.IsChecked = false;
            rbCasual.IsChecked = false;
            txthba1c.Text = string.Empty;
            chkFondoOjo.IsChecked = false;
            // Index -1 clears the combo selection.
            cmbRevPies.SelectedIndex = -1;
            txtRevPies.Text = string.Empty;
            txtCTotal.Text = string.Empty;
            txtCLDL.Text = string.Empty;
            txtCHDL.Text = string.Empty;
            txtTrigliceridos.Text = string.Empty;
            chkMicroalbuminuria.IsChecked = false;
            txtCreatinina.Text = string.Empty;
            lblCDiabetes.Text = string.Empty;
            lblCHipertension.Text = string.Empty;
            lblCObesidad.Text = string.Empty;
            lblCDislipidemia.Text = string.Empty;
            lblCSindrome.Text = string.Empty;
            chknfAlimCorrecta.IsChecked = false;
            chknfActFisica.IsChecked = false;
            chknfhabTab.IsChecked = false;
            chknfhabAlcoh.IsChecked = false;
            // Each control check reads tienePadecimiento again, so the labels reflect the
            // patient's current records, not just the cleared fields.
            validaControlDiabetes();
            validaControlDislipidemia();
            validaControlHipertension();
            validaControlObesidad();
            validaControlSindrome();
        }

        /// <summary>
        /// Sets the DatePicker placeholder text through reflection on non-public members. If those
        /// members are not found, nothing changes, and any exception is swallowed.
        /// </summary>
        private void loadFec(DatePicker dp) //CAMBIAR TEXTO POR WATERMARK
        {
            try//CAMBIA EL TEXTO DEL WATERMARK DEL DATE PICKER
            {
                // The private field is looked up by its name; if it is absent or not yet set, the
                // checks below leave the picker unchanged.
                var tbFieldInfo = dp.GetType().GetField("_textBox", BindingFlags.NonPublic | BindingFlags.Instance);
                if (tbFieldInfo != null)
                {
                    var tb = (DatePickerTextBox)tbFieldInfo.GetValue(dp);
                    if (tb != null)
                    {
                        var tbType = tb.GetType();
                        // Watermark is also non-public, so it is reached through reflection as
                        // well.
                        var propInfo = tbType.GetProperty("Watermark", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (propInfo != null)
                        {
                            // Every picker gets the same placeholder text, "Fecha".
                            propInfo.SetValue(tb, "Fecha", null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed, so a failure here only leaves the default
                // placeholder.
                ex.Message.ToString();
            }
        }

        /// <summary>
        /// Runs on LostFocus of txtFecCita. Empty text passes here and is caught later by
        /// validaCampos.
        /// </summary>
        private void validaFecCita(string fec)
        {
            if (!string.IsNullOrEmpty(fec))
            {
                // Today is formatted day-first to match the "DD/MM/AAAA" layout passed to
                // operacionesFechas, so the typed text is compared in that same layout.
                string fechaHoy = DateTime.Now.ToString("dd/MM/yyyy");
                if (utileriaFechas.operacionesFechas.getInstance().fechaMayorQue("DD/MM/AAAA", fec, fechaHoy))
                {
                    MessageBox.Show("No puede ingresar una fecha de consulta médica mayor al día de hoy. Por favor revise la información.", "Fecha no válida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    txtFecCita.Text = string.Empty;
                    txtFecCita.Dispatcher.BeginInvoke(new Action(() => txtFecCita.Focus()));
                    loadFec(txtFecCita);
                    // The return skips the 90-day check, since the field has already been cleared.
                    return;
                }
                
                // The 90-day limit applies only to dates on or after this fixed date. Older dates
                // pass without a warning.
                DateTime fechaMinima = new DateTime(2015,12,26);
                // fechaMaxima is the oldest date allowed: 90 days before now. For a day D, a visit
                // on D minus 91 days is rejected and one on D minus 90 days passes, because only
                // dates strictly earlier than that fail.
                DateTime fechaMaxima = DateTime.Now.AddDays(-90);
                string fechaMaximaString = fechaMaxima.ToString("dd/MM/yyyy");

                // DateTime.Parse uses the current culture while operacionesFechas uses the
                // explicit layout, so both must read the text the same way; text that Parse cannot
                // read throws here.
                if (DateTime.Parse(fec) >= fechaMinima && utileriaFechas.operacionesFechas.getInstance().fechaMenorQue("DD/MM/AAAA", fec, fechaMaximaString))
                {
                    MessageBox.Show("No puede ingresar una fecha de consulta con una antigüedad mayor a 90 días. Por favor revise la información.", "Fecha no válida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    txtFecCita.Text = string.Empty;
                    txtFecCita.Dispatcher.BeginInvoke(new Action(() => txtFecCita.Focus()));
                    loadFec(txtFecCita);
                }
            }
        }

        /// <summary>
        /// Requires the next visit to fall strictly after the visit date, and does nothing while
        /// either date is empty. The next-visit value is read again from dPFecProxCita.Text.
        /// </summary>
        private void validaFecProxCita(string fec)
        {
            if (!string.IsNullOrEmpty(fec))
            {
                string fechaHoy = DateTime.Now.ToString("dd/MM/yyyy");
                if (!string.IsNullOrEmpty(txtFecCita.Text))
                {
                    // The text is parsed with the current culture. A date that cannot be parsed
                    // throws here.
                    DateTime fechaCita = DateTime.Parse(txtFecCita.Text);
                    DateTime fechaProximaCitaCapturada = DateTime.Parse(dPFecProxCita.Text);

                    // A next visit on the same day as the visit is rejected as equal; the day
                    // after passes.
                    if (fechaProximaCitaCapturada <= fechaCita)
                    {
                        MessageBox.Show("No puede ingresar una fecha de próxima cita menor o igual a la fecha de la cita. Por favor revise la información.", "Fecha no válida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        dPFecProxCita.Text = string.Empty;
                        dPFecProxCita.Dispatcher.BeginInvoke(new Action(() => dPFecProxCita.Focus()));
                        loadFec(dPFecProxCita);
                    }
                }
            }
        }

        private bool tryToParseDouble(string value)
        {
            double returnValue;
            bool outDouble = double.TryParse(value, out returnValue);
            if (outDouble == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// int.TryParse rejects text such as "12.5" or a number beyond the int range, so callers
        /// treat those as invalid input.
        /// </summary>
        private bool tryToParseInt(string value)
        {
            int returnValue;
            bool outInt = int.TryParse(value, out returnValue);
            if (outInt == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts 1 to 3 digits, optionally followed by a dot and 1 to 3 decimals. Example:
        /// "105.5" passes and "1000" fails.
        /// </summary>
        private bool validaFormatoDecimal(string texto)
        {
            // Empty text returns false, but both callers check for empty text before calling.
            if (!string.IsNullOrEmpty(texto))
            {
                // The dot is a literal inside [.], so a comma decimal separator fails the pattern.
                string sPattern = "^[0-9]{1,3}([.][0-9]{1,3})?$";
                Regex myRegex = new Regex(sPattern);
                Match value = myRegex.Match(texto);
                if (value.Success)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Checks exactly one of five buttons for the codes "0" to "3" and "-1", the reverse of
        /// determinaValueRbtn below; any other text leaves all five buttons unchanged.
        /// </summary>
        private void determinaRbtn(RadioButton rb0, RadioButton rb1, RadioButton rb2, RadioButton rb3, RadioButton rb4, string valor)
        {
            if (valor == "0")
            {
                rb0.IsChecked = true;
                rb1.IsChecked = false;
                rb2.IsChecked = false;
                rb3.IsChecked = false;
                rb4.IsChecked = false;
            }
            if (valor == "1")
            {
                rb0.IsChecked = false;
                rb1.IsChecked = true;
                rb2.IsChecked = false;
                rb3.IsChecked = false;
                rb4.IsChecked = false;
            }
            if (valor == "2")
            {
                rb0.IsChecked = false;
                rb1.IsChecked = false;
                rb2.IsChecked = true;
                rb3.IsChecked = false;
                rb4.IsChecked = false;
            }
            if (valor == "3")
            {
                rb0.IsChecked = false;
                rb1.IsChecked = false;
                rb2.IsChecked = false;
                rb3.IsChecked = true;
                rb4.IsChecked = false;
            }
            if (valor == "-1")
            {
                rb0.IsChecked = false;
                rb1.IsChecked = false;
                rb2.IsChecked = false;
                rb3.IsChecked = false;
                rb4.IsChecked = true;
            }
        }

        /// <summary>
        /// Returns the code of the first checked button in parameter order; with none checked it
        /// returns -1, the same code as rb5.
        /// </summary>
        private int determinaValueRbtn(RadioButton rb1, RadioButton rb2, RadioButton rb3, RadioButton rb4, RadioButton rb5)
        {
            int value = -1;
            if (rb1.IsChecked == true)
            {
                value = 0;
            }
            else if (rb2.IsChecked == true)
            {
                value = 1;
            }
            else if (rb3.IsChecked == true)
            {
                value = 2;
            }
            else if (rb4.IsChecked == true)
            {
                value = 3;
            }
            else if (rb5.IsChecked == true)
            {
                value = -1;
            }
            return value;
        }

        /// <summary>
        /// Only "0" and "1" change the buttons; any other stored code, such as -1, leaves both as
        /// limpiarPantalla left them.
        /// </summary>
        private void determinaRbtn(RadioButton rbNo, RadioButton rbSi, string valor)
        {
            if (valor == "0")
            {
                rbNo.IsChecked = true;
                rbSi.IsChecked = false;
            }
            if (valor == "1")
            {
                rbSi.IsChecked = true;
                rbNo.IsChecked = false;
            }
        }

        /// <summary>
        /// The parameter order is (Si, No): a checked No gives 0, a checked Si gives 1 and neither
        /// gives -1. No is tested first.
        /// </summary>
        private int determinaValueRbtn(RadioButton rbSi, RadioButton rbNo)
        {
            int value = -1;
            if (rbNo.IsChecked == true)
            {
                value = 0;
            }
            else if (rbSi.IsChecked == true)
            {
                value = 1;
            }
            return value;
        }

        /// <summary>
        /// Returns false to stop the save. Only the visit date is mandatory. For each recorded
        /// condition an empty key field asks Yes or No: No focuses the field and aborts, while Yes
        /// refreshes that condition's label and continues. The last question works the other way
        /// round, because there Yes means go back and fill in the date.
        /// </summary>
        private bool validaCampos()
        {
            if (string.IsNullOrEmpty(txtFecCita.Text))
            {
                MessageBox.Show("Favor de ingresar campo Fecha de consulta", "Campo requerido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                // Focus is set directly here, because no message box is still open when the method
                // returns.
                txtFecCita.Focus();
                return false;
            }
            Paciente paciente = Paciente.getInstance();
            bsnControl objControl = new bsnControl();
            MessageBoxResult result;
            // Each block makes its own tienePadecimiento call, so a patient without that record
            // skips its questions entirely.
            if (objControl.tienePadecimiento(paciente.cvePaciente, "DBasalHTA") == 1)
            {
                if (string.IsNullOrEmpty(txtSistolica.Text))
                {
                    result = System.Windows.MessageBox.Show("No capturo el campo Sistólica,  ¿Desea continuar?", "SIC v3.0 - Hipertensión Arterial", MessageBoxButton.YesNo);
                    if (result == MessageBoxResult.Yes)
                    {
                        validaControlHipertension();
                    }
                    else if (result == MessageBoxResult.No)
                    {
                        txtSistolica.Dispatcher.BeginInvoke(new Action(() => txtSistolica.Focus()));
                        return false;
                    }
                }
                // Systolic and diastolic are asked about separately, so an empty pair can raise
                // two questions in a row.
                if (string.IsNullOrEmpty(txtDiastolica.Text))
                {
                    result = System.Windows.MessageBox.Show("No capturo el campo Diastólica,  ¿Desea continuar?", "SIC v3.0 - Hipertensión Arterial", MessageBoxButton.YesNo);
                    if (result == MessageBoxResult.Yes)
                    {
                        validaControlHipertension();
                    }
                    else if (result == MessageBoxResult.No)
                    {
                        txtDiastolica.Dispatcher.BeginInvoke(new Action(() => txtDiastolica.Focus()));
                        return false;
                    }
                }
            }
            if (objControl.tienePadecimiento(paciente.cvePaciente, "DBasalDM") == 1)
            {
                if (string.IsNullOrEmpty(txtGlucemia.Text))
                {
                    result = System.Windows.MessageBox.Show("No capturo el campo Glucemia (mg/dL) y Tipo de medición , ¿Desea continuar?", "SIC v3.0 - Diabetes Mellitus", MessageBoxButton.YesNo);
                    if (result == MessageBoxResult.Yes)
                    {
                        validaControlDiabetes();
                    }
                    else if (result == MessageBoxResult.No)
                    {
                        txtGlucemia.Dispatcher.BeginInvoke(new Action(() => txtGlucemia.Focus()));
                        return false;
                    }
                }
                // This check also runs when glucose is empty and the user chose to continue, so a
                // second question about the type can follow.
                if (rbAyuno.IsChecked == false && rbCasual.IsChecked == false)
                {
                    result = System.Windows.MessageBox.Show("No capturo el campo Tipo de medición , ¿Desea continuar?", "SIC v3.0 - Diabetes Mellitus", MessageBoxButton.YesNo);
                    if (result == MessageBoxResult.Yes)
                    {
                        validaControlDiabetes();
                    }
                    else if (result == MessageBoxResult.No)
                    {
                        rbAyuno.Dispatcher.BeginInvoke(new Action(() => rbAyuno.Focus()));
                        return false;
                    }
                }
            }

            if (objControl.tienePadecimiento(paciente.cvePaciente, "DBasalDislipidemia") == 1)
            {
                if (string.IsNullOrEmpty(txtCTotal.Text))
                {
                    result = System.Windows.MessageBox.Show("No capturo el campo Colesterol Total ¿Desea continuar?", "SIC v3.0 - Dislipidemia", MessageBoxButton.YesNo);
                    if (result == MessageBoxResult.Yes)
                    {
                        validaControlDislipidemia();
                    }
                    else if (result == MessageBoxResult.No)
                    {
                        txtCTotal.Dispatcher.BeginInvoke(new Action(() => txtCTotal.Focus()));
                        return false;
                    }
                }
                if (string.IsNullOrEmpty(txtTrigliceridos.Text))
                {
                    result = System.Windows.MessageBox.Show("No capturo el campo Triglicéridos, ¿Desea continuar?", "SIC v3.0 - Dislipidemia", MessageBoxButton.YesNo);
                    if (result == MessageBoxResult.Yes)
                    {
                        validaControlDislipidemia();
                    }
                    else if (result == MessageBoxResult.No)
                    {
                        txtTrigliceridos.Dispatcher.BeginInvoke(new Action(() => txtTrigliceridos.Focus()));
                        return false;
                    }
                }
            }
            if (objControl.tienePadecimiento(paciente.cvePaciente, "DBasalObesidad") == 1)
            {
                // Only peso is asked about; IMC and txtcc are not checked.
                if (string.IsNullOrEmpty(txtPeso.Text))
                {
                    result = System.Windows.MessageBox.Show("No capturo el campo Peso, ¿Desea continuar?", "SIC v3.0 - Obesidad", MessageBoxButton.YesNo);
                    if (result == MessageBoxResult.Yes)
                    {
                        validaControlObesidad();
                    }
                    else if (result == MessageBoxResult.No)
                    {
                        txtPeso.Dispatcher.BeginInvoke(new Action(() => txtPeso.Focus()));
                        return false;
                    }
                }
            }

            // A No answer falls through to return true, so the visit is saved without a next date.
            if (string.IsNullOrEmpty(dPFecProxCita.Text))
            {
                result = System.Windows.MessageBox.Show("No ha registrado Fecha de próxima cita. Es importante contar con esta información. ¿Desea registrarla?", "SIC v3.0", MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    dPFecProxCita.Dispatcher.BeginInvoke(new Action(() => dPFecProxCita.Focus()));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies every field into the Citas singleton and turns each empty field into -1. The
        /// visit date is the picked day plus the current hour, minute and second; the
        /// format-and-parse round trip uses the same culture both ways, so it returns that same
        /// value. Example: a picked day with the clock at 14:05:09 is saved as that day at
        /// 14:05:09. An empty next-visit field is saved as the fixed DateTime built on that line.
        /// The conversions assume the LostFocus handlers left only valid numbers; other text
        /// throws.
        /// </summary>
        private void llenaObjCita()
        {
            // btnActualizar_Click passes this same instance to grabar after this method fills it.
            Citas citas = Citas.getInstance();
            //fechaCita
            citas.fecha = DateTime.ParseExact(DateTime.Parse(txtFecCita.Text).AddHours(DateTime.Now.Hour).AddMinutes(DateTime.Now.Minute).AddSeconds(DateTime.Now.Second).ToString("dd/MM/yyyy HH:mm:ss"),
                                         "dd/MM/yyyy HH:mm:ss",
                                         System.Globalization.CultureInfo.CurrentCulture);

            //fechaProxCita
            citas.fecFPC = !string.IsNullOrEmpty(dPFecProxCita.Text) ? DateTime.Parse(dPFecProxCita.Text) : new DateTime(1000, 1, 1);

            //Medicion
            citas.peso = string.IsNullOrEmpty(txtPeso.Text) ? -1 : Convert.ToDouble(txtPeso.Text);
            // IMC is saved from its text box as shown, with the two decimals produced in
            // txtPeso_LostFocus or the stored text.
            citas.imc = string.IsNullOrEmpty(txtIMC.Text) ? -1 : Convert.ToDouble(txtIMC.Text);
            citas.cc = string.IsNullOrEmpty(txtcc.Text) ? -1 : Convert.ToDouble(txtcc.Text);
            // The saved flags come from the return codes of the light methods, so saving also
            // repaints the lights as a side effect.
            citas.preobesidad = validaSemaforoObesidad();

            citas.taSistolica = string.IsNullOrEmpty(txtSistolica.Text) ? -1 : Convert.ToInt32(txtSistolica.Text);
            citas.taDiastolica = string.IsNullOrEmpty(txtDiastolica.Text) ? -1 : Convert.ToInt32(txtDiastolica.Text);
            citas.prehipertenso = validaSemaforoHTA();
            citas.glucemia = string.IsNullOrEmpty(txtGlucemia.Text) ? -1 : Convert.ToInt32(txtGlucemia.Text);
            // With neither button checked this saves -1.
            citas.tipoMedicion = determinaValueRbtn(rbAyuno, rbCasual);

            Paciente paciente = Paciente.getInstance();
            // The last stored HbA1c and the date of the last visit decide whether an empty field
            // may reuse the earlier value.
            DataTable dt = new bsnControl().obtieneUltimHemoglobina(paciente.cvePaciente);
            if (dt != null && dt.Rows.Count > 0)
            {
                // An empty hbA1c1 column becomes -1 here, so reusing it can still save -1.
                double hbA1cBasal = string.IsNullOrEmpty(dt.Rows[0]["hbA1c1"].ToString()) ? -1 : Convert.ToDouble(dt.Rows[0]["hbA1c1"].ToString());
                // fecHba1c is default(DateTime), the smallest DateTime, so with no fecUltCita the
                // three-month test below is false for any real visit date.
                DateTime fecHba1c = default(DateTime);
                // Convert.ToDateTime reads the column text with the current culture.
                DateTime fecUltCita = !string.IsNullOrEmpty(dt.Rows[0]["fecUltCita"].ToString()) ? Convert.ToDateTime(dt.Rows[0]["fecUltCita"].ToString()) : fecHba1c;
                // If the last HbA1c was recorded less than three months before this visit, an
                // empty field reuses the basal value instead of saving -1.
                if (citas.fecha < fecUltCita.AddMonths(3))
                {
                    if (string.IsNullOrEmpty(txthba1c.Text))
                    {
                        citas.hbA1c = hbA1cBasal;
                    }
                    else
                    {
                        citas.hbA1c = string.IsNullOrEmpty(txthba1c.Text) ? -1 : Convert.ToDouble(txthba1c.Text);
                    }
                }
                else
                {
                    citas.hbA1c = string.IsNullOrEmpty(txthba1c.Text) ? -1 : Convert.ToDouble(txthba1c.Text);
                }
            }
            else
            {
                citas.hbA1c = string.IsNullOrEmpty(txthba1c.Text) ? -1 : Convert.ToDouble(txthba1c.Text);
            }
            citas.prediabetico = validaSemaforoDM();
            // Only a checked box gives 1; unchecked or indeterminate gives 0.
            citas.fondoOjo = (chkFondoOjo.IsChecked == true) ? 1 : 0;
            // The foot-review values start at 1, so a selection of 0 or none is stored as -1.
            // Convert.ToInt32 of a null SelectedValue gives 0.
            citas.revisionPies = (Convert.ToInt32(cmbRevPies.SelectedValue) > 0) ? Convert.ToInt32(cmbRevPies.SelectedValue) : -1;

            // Lipid values are saved as integers, matching the int-only filters on those boxes.
            citas.colestTotal = string.IsNullOrEmpty(txtCTotal.Text) ? -1 : Convert.ToInt32(txtCTotal.Text);
            citas.colestLDL = string.IsNullOrEmpty(txtCLDL.Text) ? -1 : Convert.ToInt32(txtCLDL.Text);
            citas.colestHDL = string.IsNullOrEmpty(txtCHDL.Text) ? -1 : Convert.ToInt32(txtCHDL.Text);
            citas.trigliceridos = string.IsNullOrEmpty(txtTrigliceridos.Text) ? -1 : Convert.ToInt32(txtTrigliceridos.Text);
            citas.microalbuminuria = (chkMicroalbuminuria.IsChecked == true) ? 1 : 0;
            // Creatinine is the only lab value here saved as a double.
            citas.creatinina = string.IsNullOrEmpty(txtCreatinina.Text) ? -1 : Convert.ToDouble(txtCreatinina.Text);
            // Proteinuria has no input here and is always saved as -1.
            citas.proteinuria = -1;

            // The control codes are read back from the label texts, so they reflect the last
            // validaControl run rather than a fresh evaluation.
            citas.controlDM = asignaValorControl(lblCDiabetes);
            citas.controlHTA = asignaValorControl(lblCHipertension);
            citas.controlDislip = asignaValorControl(lblCDislipidemia);
            citas.controlObesidad = asignaValorControl(lblCObesidad);
            // validaControlSindrome runs again here and repaints lblCSindrome; its return code is
            // saved as it is, including 0 or -1.
            citas.controlSindrome = validaControlSindrome();

            citas.LtraNoFarma = cargaListaTrataNoFarma();
        }

        /// <summary>
        /// Builds one entry per checked box, in code order 1 to 4; an empty list means no box is
        /// checked.
        /// </summary>
        private List<tratamientoNoFarmacologico> cargaListaTrataNoFarma()
        {
            List<tratamientoNoFarmacologico> lNoFarma = new List<tratamientoNoFarmacologico>();
            if (chknfAlimCorrecta.IsChecked == true)
            {
                lNoFarma.Add(new tratamientoNoFarmacologico() { cveTrataNoFarma = 1 });
            }
            if (chknfActFisica.IsChecked == true)
            {
                lNoFarma.Add(new tratamientoNoFarmacologico() { cveTrataNoFarma = 2 });
            }
            if (chknfhabTab.IsChecked == true)
            {
                lNoFarma.Add(new tratamientoNoFarmacologico() { cveTrataNoFarma = 3 });
            }
            if (chknfhabAlcoh.IsChecked == true)
            {
                lNoFarma.Add(new tratamientoNoFarmacologico() { cveTrataNoFarma = 4 });
            }
            return lNoFarma;
        }

        /// <summary>
        /// accion 1 takes a new consecutive visit key and inserts the record. accion 2 updates the
        /// existing record. Status 3 is used when a synchronization status already exists. The
        /// treatments are saved only after the visit is saved.
        /// </summary>
        private void grabar(Paciente paciente, Citas cita, int accion)
        {
            if (accion == 1)
            {
                // The new key is written into the shared Paciente before the insert, so
                // grabarCitaPte1 and the treatment save both use it.
                paciente.cveCita = new bsnControl().obtenerConsecutivo(paciente);
                cita.cveEstatus = 1;

                // Formatting DateTime.Now to whole seconds and parsing it back drops the fraction
                // of a second, so the stored timestamps are whole seconds.
                cita.fecActualizacion = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"),
                                        "dd/MM/yyyy HH:mm:ss",
                                        System.Globalization.CultureInfo.CurrentCulture);

                cita.fecCaptura = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"),
                                        "dd/MM/yyyy HH:mm:ss",
                                        System.Globalization.CultureInfo.CurrentCulture);

                // When grabarCitaPte1 returns false, this method shows no message and the window
                // stays open.
                if (new bsnControl().grabarCitaPte1(cita, paciente))
                {
                    // The header shows the new key once the insert succeeds.
                    lbConsulta.Text = paciente.cveCita.ToString();
                    paciente.existeCitaPte1 = true;
                    // Treatments are inserted only after the visit row exists; navigation follows
                    // whatever this call returns.
                    new bsnControl().grabarTratamientoNoFarmaco(cita, paciente);
                    siguientePagina();
                }
            }
            else if (accion == 2)
            {
                // An empty synchronization status keeps status 1; any status text switches the
                // visit to 3.
                if (string.IsNullOrEmpty(new bsnControl().verificarEstatusSincronizacion(paciente)))
                {
                    cita.cveEstatus = 1;
                }
                else
                {
                    cita.cveEstatus = 3;
                }

                // Only the update time changes on an update; fecCaptura keeps the value already
                // held in the Citas instance.
                cita.fecActualizacion = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"),
                                        "dd/MM/yyyy HH:mm:ss",
                                        System.Globalization.CultureInfo.CurrentCulture);

                // The treatment list is refreshed only after the visit update succeeds.
                if (new bsnControl().actualizarCitaPte1(cita, paciente))
                {
                    // actualizarListas receives the table name DTraNoFarma as a string key.
                    new bsnControl().actualizarListas(cita, paciente, "DTraNoFarma");
                    siguientePagina();
                }
            }
        }

        /// <summary>
        /// Fills the screen from the stored part-1 row, where Apeso, Aimc and the other measurement
        /// columns hold the values. Empty columns become empty text. The control labels take the
        /// stored codes instead of being recalculated, and the lights and TFG are then recomputed
        /// from the filled fields.
        /// </summary>
        private void cargarControl(DataTable dt)
        {
            // The stored dates are assigned as the text their column values produce in the current
            // culture.
            txtFecCita.Text = string.IsNullOrEmpty(dt.Rows[0]["fecCita"].ToString()) ? string.Empty : dt.Rows[0]["fecCita"].ToString();
            dPFecProxCita.Text = string.IsNullOrEmpty(dt.Rows[0]["fecProxCita"].ToString()) ? string.Empty : dt.Rows[0]["fecProxCita"].ToString();
            // Weight uses the same "0.#" one-decimal format as cargaBasalObe.
            txtPeso.Text = string.IsNullOrEmpty(dt.Rows[0]["Apeso"].ToString()) ? string.Empty : Convert.ToDouble(dt.Rows[0]["Apeso"]).ToString("0.#");
            txtIMC.Text = string.IsNullOrEmpty(dt.Rows[0]["Aimc"].ToString()) ? string.Empty : dt.Rows[0]["Aimc"].ToString();
            txtcc.Text = string.IsNullOrEmpty(dt.Rows[0]["Acc"].ToString()) ? string.Empty : dt.Rows[0]["Acc"].ToString();
            txtSistolica.Text = string.IsNullOrEmpty(dt.Rows[0]["Asistolica"].ToString()) ? string.Empty : dt.Rows[0]["Asistolica"].ToString();
            txtDiastolica.Text = string.IsNullOrEmpty(dt.Rows[0]["Adiastolica"].ToString()) ? string.Empty : dt.Rows[0]["Adiastolica"].ToString();
            txtGlucemia.Text = string.IsNullOrEmpty(dt.Rows[0]["Aglucemia"].ToString()) ? string.Empty : dt.Rows[0]["Aglucemia"].ToString();
            // The stored code 0 selects Casual and 1 selects Ayuno. This matches
            // determinaValueRbtn(rbAyuno, rbCasual) when saving.
            determinaRbtn(rbCasual, rbAyuno, dt.Rows[0]["cveMedicion"].ToString());
            txthba1c.Text = string.IsNullOrEmpty(dt.Rows[0]["AhbA1c1"].ToString()) ? string.Empty : dt.Rows[0]["AhbA1c1"].ToString();
            // fondoOjo, ArevisPies and albuminuria are converted without an empty check, so those
            // columns must hold numbers.
            chkFondoOjo.IsChecked = ((Convert.ToInt32(dt.Rows[0]["fondoOjo"]) == 1) ? true : false);
            txtRevPies.Text = Convert.ToInt32(dt.Rows[0]["ArevisPies"]) == -1 ? string.Empty : dt.Rows[0]["ArevisPies"].ToString();
            // When no item's cveRevPies equals the stored value, the combo shows no selection
            // while txtRevPies shows the code.
            cmbRevPies.SelectedValue = dt.Rows[0]["ArevisPies"];
            txtCTotal.Text = string.IsNullOrEmpty(dt.Rows[0]["AcolesTotal"].ToString()) ? string.Empty : dt.Rows[0]["AcolesTotal"].ToString();
            txtCLDL.Text = string.IsNullOrEmpty(dt.Rows[0]["AcolesLDL"].ToString()) ? string.Empty : dt.Rows[0]["AcolesLDL"].ToString();
            txtCHDL.Text = string.IsNullOrEmpty(dt.Rows[0]["AcolesHDL"].ToString()) ? string.Empty : dt.Rows[0]["AcolesHDL"].ToString();
            txtTrigliceridos.Text = string.IsNullOrEmpty(dt.Rows[0]["Atrigliceridos"].ToString()) ? string.Empty : dt.Rows[0]["Atrigliceridos"].ToString();
            chkMicroalbuminuria.IsChecked = ((Convert.ToInt32(dt.Rows[0]["albuminuria"]) == 1) ? true : false);
            txtCreatinina.Text = string.IsNullOrEmpty(dt.Rows[0]["Acreatinina"].ToString()) ? string.Empty : dt.Rows[0]["Acreatinina"].ToString();
            // Runs after peso and creatinine are set, since the clearance needs both; it also
            // paints the renal light.
            calculaTFG();
            // asignaValorControl paints each label's colors and returns its text, and the
            // assignment puts that text in place.
            lblCDiabetes.Text = asignaValorControl(dt.Rows[0]["controlDM"].ToString(), lblCDiabetes);
            lblCHipertension.Text = asignaValorControl(dt.Rows[0]["controlHTA"].ToString(), lblCHipertension);
            lblCObesidad.Text = asignaValorControl(dt.Rows[0]["controlObesidad"].ToString(), lblCObesidad);
            lblCDislipidemia.Text = asignaValorControl(dt.Rows[0]["controlDislip"].ToString(), lblCDislipidemia);
            lblCSindrome.Text = asignaValorControl(dt.Rows[0]["controlSindrome"].ToString(), lblCSindrome);
            // Only the lights are refreshed, so the stored control codes stay on screen until a
            // field loses focus.
            validaSemaforoDM();
            validaSemaforoHTA();
            validaSemaforoObesidad();
            validaSemaforoDislipidemia();
        }

        /// <summary>
        /// Maps a stored control code to the label text and colors: 1 is controlled, 2 is not
        /// controlled, 3 is not estimated, and -1 is no diagnosis. Any other code leaves the colors
        /// unchanged and returns empty text.
        /// </summary>
        private string asignaValorControl(string valor, TextBlock tb)
        {
            string resultado = string.Empty;
            SolidColorBrush mySolidBrush = new SolidColorBrush();
            if (valor == "1")
            {
                resultado = "Controlada";
                mySolidBrush.Color = Colors.LimeGreen;
                tb.Background = mySolidBrush;
                tb.Foreground = System.Windows.Media.Brushes.White;
            }
            else if (valor == "2")
            {
                resultado = "No Controlada";
                mySolidBrush.Color = Colors.Red;
                tb.Background = mySolidBrush;
                tb.Foreground = System.Windows.Media.Brushes.White;
            }
            else if (valor == "3")
            {
                resultado = "No Estimado";
                mySolidBrush.Color = Colors.Brown;
                tb.Background = mySolidBrush;
                tb.Foreground = System.Windows.Media.Brushes.White;
            }
            else if (valor == "-1")
            {
                resultado = "Sin diagnóstico";
                // The light grey brush is parsed from an ARGB hex string on each call.
                tb.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFEFEFEF");
                tb.Foreground = System.Windows.Media.Brushes.White;
            }
            return resultado;
        }

        /// <summary>
        /// Reverse of the label texts. "Sin diagnóstico", empty text and any other text all map to
        /// -1.
        /// </summary>
        private int asignaValorControl(TextBlock tb)
        {
            // The third test is a plain if rather than else if; since the three texts differ, at
            // most one can match, so the result is the same.
            int valor = -1;
            if (tb.Text == "Controlada")
                valor = 1;
            else if (tb.Text == "No Controlada")
                valor = 2;
            if (tb.Text == "No Estimado")
                valor = 3;
            return valor;
        }

        /// <summary>
        /// HbA1c takes precedence over glucose: below 7 counts as controlled. A fasting glucose
        /// from 70 to 130 is controlled, below 70 is not estimated, and above 130 is not
        /// controlled.
        /// </summary>
        private void validaControlDiabetes()
        {
            Paciente paciente = Paciente.getInstance();
            SolidColorBrush mySolidBrush = new SolidColorBrush();
            // Each call queries tienePadecimiento again, so the label always follows the patient's
            // current record.
            if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalDM") == 1)
            {
                if (!string.IsNullOrEmpty(txthba1c.Text))
                {
                    // Example: 6.9 gives Controlada and 7.0 gives No Controlada.
                    if (Convert.ToDouble(txthba1c.Text) < 7)
                    {
                        mySolidBrush.Color = Colors.LimeGreen;
                        lblCDiabetes.Text = "Controlada";
                        lblCDiabetes.Background = mySolidBrush;
                        lblCDiabetes.Foreground = System.Windows.Media.Brushes.White;
                    }
                    else
                    {
                        lblCDiabetes.Text = "No Controlada";
                        mySolidBrush.Color = Colors.Red;
                        lblCDiabetes.Background = mySolidBrush;
                        lblCDiabetes.Foreground = System.Windows.Media.Brushes.White;
                    }
                    // The light is refreshed only in branches that had a value or no diagnosis;
                    // with both fields empty it is left as it was.
                    validaSemaforoDM();
                }
                else if (!string.IsNullOrEmpty(txtGlucemia.Text))
                {
                    if (rbAyuno.IsChecked == true)
                    {
                        if ((Convert.ToDouble(txtGlucemia.Text) >= 70 && Convert.ToDouble(txtGlucemia.Text) <= 130) && rbAyuno.IsChecked == true)
                        {
                            mySolidBrush.Color = Colors.LimeGreen;
                            lblCDiabetes.Text = "Controlada";
                            lblCDiabetes.Background = mySolidBrush;
                            lblCDiabetes.Foreground = System.Windows.Media.Brushes.White;
                        }
                        // A fasting value from 70 to 130 keeps the Controlada set above, since
                        // neither test below matches; 69 gives No Estimado and 131 gives No
                        // Controlada.
                        if (Convert.ToDouble(txtGlucemia.Text) < 70)
                        {
                            mySolidBrush.Color = Colors.Brown;
                            lblCDiabetes.Text = "No Estimado";
                            lblCDiabetes.Background = mySolidBrush;
                            lblCDiabetes.Foreground = System.Windows.Media.Brushes.White;
                        }
                        else if (Convert.ToDouble(txtGlucemia.Text) > 130)
                        {
                            mySolidBrush.Color = Colors.Red;
                            lblCDiabetes.Text = "No Controlada";
                            lblCDiabetes.Background = mySolidBrush;
                            lblCDiabetes.Foreground = System.Windows.Media.Brushes.White;
                        }
                    }
                    else if (rbAyuno.IsChecked == false)
                    {
                        mySolidBrush.Color = Colors.Brown;
                        lblCDiabetes.Text = "No Estimado";
                        lblCDiabetes.Background = mySolidBrush;
                        lblCDiabetes.Foreground = System.Windows.Media.Brushes.White;
                    }
                    validaSemaforoDM();
                }
                else
                {
                    mySolidBrush.Color = Colors.Brown;
                    lblCDiabetes.Text = "No Estimado";
                    lblCDiabetes.Background = mySolidBrush;
                    lblCDiabetes.Foreground = System.Windows.Media.Brushes.White;
                }
            }
            else
            {
                // Foreground is not set here, so the label keeps the text color it already had.
                lblCDiabetes.Text = "Sin diagnóstico";
                lblCDiabetes.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFEFEFEF");
                validaSemaforoDM();
            }
        }

        /// <summary>
        /// For patients with DBasalHTA both pressures are needed, and with either one empty the
        /// label reads No Estimado. Example without DBasalDM: 138/88 gives Controlada and 138/90
        /// gives No Controlada.
        /// </summary>
        private void validaControlHipertension()
        {
            Paciente paciente = Paciente.getInstance();
            if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalHTA") == 1)
            {
                SolidColorBrush mySolidBrush = new SolidColorBrush();
                if (!string.IsNullOrEmpty(txtSistolica.Text) && !string.IsNullOrEmpty(txtDiastolica.Text))
                {
                    // Patients who also have diabetes face the stricter target: below 130/80
                    // instead of below 140/90. Both values must be under the limit.
                    if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalDM") == 1)
                    {
                        if (Convert.ToDouble(txtSistolica.Text) < 130)
                        {
                            if (Convert.ToDouble(txtDiastolica.Text) < 80)
                            {
                                mySolidBrush.Color = Colors.LimeGreen;
                                lblCHipertension.Text = "Controlada";
                                lblCHipertension.Background = mySolidBrush;
                                lblCHipertension.Foreground = System.Windows.Media.Brushes.White;
                            }
                            else
                            {
                                mySolidBrush.Color = Colors.Red;
                                lblCHipertension.Text = "No Controlada";
                                lblCHipertension.Background = mySolidBrush;
                                lblCHipertension.Foreground = System.Windows.Media.Brushes.White;
                            }
                        }
                        else
                        {
                            mySolidBrush.Color = Colors.Red;
                            lblCHipertension.Text = "No Controlada";
                            lblCHipertension.Background = mySolidBrush;
                            lblCHipertension.Foreground = System.Windows.Media.Brushes.White;
                        }
                    }
                    else
                    { 
                    if (Convert.ToDouble(txtSistolica.Text) < 140)
                    {
                        if (Convert.ToDouble(txtDiastolica.Text) < 90)
                        {
                            mySolidBrush.Color = Colors.LimeGreen;
                            lblCHipertension.Text = "Controlada";
                            lblCHipertension.Background = mySolidBrush;
                            lblCHipertension.Foreground = System.Windows.Media.Brushes.White;
                        }
                        else
                        {
                            mySolidBrush.Color = Colors.Red;
                            lblCHipertension.Text = "No Controlada";
                            lblCHipertension.Background = mySolidBrush;
                            lblCHipertension.Foreground = System.Windows.Media.Brushes.White;
                        }
                    }
                    else
                    {
                        mySolidBrush.Color = Colors.Red;
                        lblCHipertension.Text = "No Controlada";
                        lblCHipertension.Background = mySolidBrush;
                        lblCHipertension.Foreground = System.Windows.Media.Brushes.White;
                    }
                    }
                    // The light is refreshed only after a full pair has been judged.
                    validaSemaforoHTA();
                }
                else
                {
                    mySolidBrush.Color = Colors.Brown;
                    lblCHipertension.Text = "No Estimado";
                    lblCHipertension.Background = mySolidBrush;
                    lblCHipertension.Foreground = System.Windows.Media.Brushes.White;
                }
            }
            else
            {
                lblCHipertension.Text = "Sin diagnóstico";
                lblCHipertension.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFEFEFEF");
                validaSemaforoHTA();
            }
        }

        /// <summary>
        /// For patients with DBasalObesidad, judges the current weight against the basal weight
        /// when both exist, and falls back to IMC when the basal weight is not positive; without
        /// the record the label reads Sin diagnóstico.
        /// </summary>
        private void validaControlObesidad()
        {
            Paciente paciente = Paciente.getInstance();
            SolidColorBrush mySolidBrush = new SolidColorBrush();

            if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalObesidad") == 1)
            {
                if (!string.IsNullOrEmpty(txtPeso.Text))
                {
                    bsnControl objControl = new bsnControl();
                    // The basal weight is fetched on every evaluation, not cached in the window.
                    DataTable dtPeso = objControl.obtenerPesoBasal(paciente);
                    if (dtPeso != null)
                    {
                        if (dtPeso.Rows.Count > 0)
                        {
                            // A basal weight of zero or less means there is no usable basal value,
                            // so the BMI rule (BMI of 30 or more is not controlled) is used
                            // instead.
                            if (Convert.ToDouble(dtPeso.Rows[0]["peso"]) > 0)
                            {
                                double pesoBasal = Convert.ToDouble(dtPeso.Rows[0]["peso"]);
                                // The goal is a 5% loss from the basal weight. Example: a basal of
                                // 100 kg gives a limit of 95 kg, so 95.0 counts as controlled and
                                // 95.1 does not.
                                double pesoReduccion = pesoBasal * 0.05;
                                double pesoControlado = pesoBasal - pesoReduccion;
                                double pesoActual = Convert.ToDouble(txtPeso.Text);

                                if (pesoActual > pesoControlado)
                                {
                                    lblCObesidad.Text = "No Controlada";
                                    mySolidBrush.Color = Colors.Red;
                                    lblCObesidad.Background = (SolidColorBrush)mySolidBrush;
                                    lblCObesidad.Foreground = System.Windows.Media.Brushes.White;
                                }
                                else
                                {
                                    lblCObesidad.Text = "Controlada";
                                    mySolidBrush.Color = Colors.LimeGreen;
                                    lblCObesidad.Background = (SolidColorBrush)mySolidBrush;
                                    lblCObesidad.Foreground = System.Windows.Media.Brushes.White;
                                }
                            }
                            else if (!string.IsNullOrEmpty(txtIMC.Text))
                            {
                                double imcActual = Convert.ToDouble(txtIMC.Text);
                                if (imcActual >= 30)
                                {
                                    lblCObesidad.Text = "No Controlada";
                                    mySolidBrush.Color = Colors.Red;
                                    lblCObesidad.Background = (SolidColorBrush)mySolidBrush;
                                    lblCObesidad.Foreground = System.Windows.Media.Brushes.White;
                                }
                                else
                                {
                                    lblCObesidad.Text = "Controlada";
                                    mySolidBrush.Color = Colors.LimeGreen;
                                    lblCObesidad.Background = (SolidColorBrush)mySolidBrush;
                                    lblCObesidad.Foreground = System.Windows.Media.Brushes.White;
                                }
                            }
                            // The light is refreshed only when the basal table had a row.
                            validaSemaforoObesidad();
                        }
                    }
                }

                // This runs after the weight branch and overrides it only when weight, BMI and
                // waist are all empty. When weight is empty but waist is set, the label keeps its
                // previous value.
                if (string.IsNullOrEmpty(txtIMC.Text) && string.IsNullOrEmpty(txtcc.Text) && string.IsNullOrEmpty(txtPeso.Text))
                {
                    mySolidBrush.Color = Colors.Brown;
                    lblCObesidad.Background = (SolidColorBrush)mySolidBrush;
                    lblCObesidad.Text = "No Estimado";
                    lblCObesidad.Foreground = System.Windows.Media.Brushes.White;
                }
            }
            else
            {
                lblCObesidad.Text = "Sin diagnóstico";
                lblCObesidad.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFEFEFEF");
                validaSemaforoObesidad();
            }
        }

        /// <summary>
        /// Counts each filled lipid field as in or out of range, and a single out-of-range value
        /// makes the label No Controlada. Example for cveSexo 0: total 180, Tg 160, LDL 90 and HDL
        /// 45 give one value out of range, so the label is No Controlada.
        /// </summary>
        private void validaControlDislipidemia()
        {
            Paciente paciente = Paciente.getInstance();
            SolidColorBrush mySolidBrush = new SolidColorBrush();
            if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalDislipidemia") == 1)
            {
                int CTotal = 0;
                int Tg = 0;
                int CLDL = 0;
                int CHDL = 0;
                int ok = 0, noOk = 0;

                if (!string.IsNullOrEmpty(txtCTotal.Text))
                {
                    CTotal = Convert.ToInt32(txtCTotal.Text);
                    // Limit 200: 199 counts as in range and 200 as out of range; Tg uses 150 and
                    // LDL 100 the same way.
                    if (CTotal < 200)
                    {
                        ok++;
                    }
                    else if (CTotal >= 200)
                    {
                        noOk++;
                    }
                }
                if (!string.IsNullOrEmpty(txtTrigliceridos.Text))
                {
                    Tg = Convert.ToInt32(txtTrigliceridos.Text);
                    if (Tg < 150)
                    {
                        ok++;
                    }
                    else if (Tg >= 150)
                    {
                        noOk++;
                    }
                }
                if (!string.IsNullOrEmpty(txtCLDL.Text))
                {
                    CLDL = Convert.ToInt32(txtCLDL.Text);
                    if (CLDL < 100)
                    {
                        ok++;
                    }
                    else if (CLDL >= 100)
                    {
                        noOk++;
                    }
                }
                if (!string.IsNullOrEmpty(txtCHDL.Text))
                {
                    CHDL = Convert.ToInt32(txtCHDL.Text);
                    // For HDL, cveSexo 1 needs more than 50 and cveSexo 0 needs more than 40. Any
                    // other cveSexo value counts toward neither ok nor noOk.
                    if (paciente.cveSexo == 1)
                    {
                        if (CHDL > 50)
                        {
                            ok++;
                        }
                        else if (CHDL <= 50)
                        {
                            noOk++;
                        }
                    }
                    if (paciente.cveSexo == 0)
                    {
                        if (CHDL > 40)
                        {
                            ok++;
                        }
                        else if (CHDL <= 40)
                        {
                            noOk++;
                        }
                    }
                }

                // Only noOk decides here; any mix with at least one filled field and nothing out
                // of range gives Controlada.
                if (noOk > 0)
                {
                    lblCDislipidemia.Text = "No Controlada";
                    mySolidBrush.Color = Colors.Red;
                    lblCDislipidemia.Background = mySolidBrush;
                    lblCDislipidemia.Foreground = System.Windows.Media.Brushes.White;
                }
                else
                {
                    lblCDislipidemia.Text = "Controlada";
                    mySolidBrush.Color = Colors.LimeGreen;
                    lblCDislipidemia.Background = mySolidBrush;
                    lblCDislipidemia.Foreground = System.Windows.Media.Brushes.White;
                }

                // A field left empty keeps its 0, so "No Estimado" is shown only when all four
                // lipid fields are empty. This overrides the "Controlada" set just above.
                if (CTotal == 0 && Tg == 0 && CLDL == 0 && CHDL == 0)
                {
                    lblCDislipidemia.Text = "No Estimado";
                    mySolidBrush.Color = Colors.Brown;
                    lblCDislipidemia.Background = mySolidBrush;
                    lblCDislipidemia.Foreground = System.Windows.Media.Brushes.White;
                }
            }
            else
            {
                lblCDislipidemia.Text = "Sin diagnóstico";
                lblCDislipidemia.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFEFEFEF");
            }

        }

        /// <summary>
        /// This reads the number of basal conditions from the database and decides the syndrome
        /// status from the current control labels. It returns 1 for controlled, 2 for not
        /// controlled, 3 for not estimated, 0 when no rule matched, and -1 when no branch ran.
        /// </summary>
        private int validaControlSindrome()
        {
            int cvePad = -1;
            Paciente paciente = Paciente.getInstance();
            bsnBasales objBasales = new bsnBasales();
            // The first cell of the result is read as the count of conditions compared below.
            DataTable dtSindrome = objBasales.esSindromeMetabolico(paciente.cvePaciente);
            // Row 0 must exist. An empty result table throws here.
            int cantControlados = Convert.ToInt32(dtSindrome.Rows[0][0]);
            // A count under 3 gives Sin diagnóstico, and the method returns its initial -1.
            if (cantControlados >= 3)
            {
                // With exactly 3 conditions including diabetes, diabetes must be controlled before
                // the other two conditions are weighed. If diabetes is not controlled or not
                // estimated, that decides the result alone.
                if (cantControlados == 3)
                {
                    if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalDM") == 1)
                    {
                        // validaPatologiaDM reads lblCDiabetes, so validaControlDiabetes must have
                        // run before this for the result to be current.
                        if (validaPatologiaDM() == 1)
                        {
                            int pHipertension = validaPatologiaHTA();
                            int pObesidad = validaPatologiaObesidad();
                            int pDislipidemia = validaPatologiaDislipidemia();
                            // The pairs are tried in order, and the first pair whose two records
                            // both exist decides the result.
                            if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalHTA") == 1 && new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalObesidad") == 1)
                            {
                                cvePad = validaDosPatologias(pHipertension, pObesidad);
                            }
                            else if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalObesidad") == 1 && new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalDislipidemia") == 1)
                            {
                                cvePad = validaDosPatologias(pObesidad, pDislipidemia);
                            }
                            else if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalHTA") == 1 && new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalDislipidemia") == 1)
                            {
                                cvePad = validaDosPatologias(pHipertension, pDislipidemia);
                            }
                        }
                        else if (validaPatologiaDM() == 0)
                        {
                            // validaTresPatologias(0,0,0) always gives No Controlada and returns
                            // 2, and (-1,-1,-1) below gives No Estimado and returns 3.
                            cvePad = validaTresPatologias(0, 0, 0);
                        }
                        else if (validaPatologiaDM() == -1)
                        {
                            cvePad = validaTresPatologias(-1, -1, -1);
                        }
                    }
                    else
                    {
                        // Without DBasalDM all three other records must exist; otherwise cvePad
                        // stays -1 and the label is left as it was.
                        int pHipertension = validaPatologiaHTA();
                        int pObesidad = validaPatologiaObesidad();
                        int pDislipidemia = validaPatologiaDislipidemia();

                        if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalHTA") == 1 && new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalObesidad") == 1 && new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalDislipidemia") == 1)
                        {
                            cvePad = validaTresPatologias(pHipertension, pObesidad, pDislipidemia);
                        }
                    }
                }
                else if (cantControlados == 4 && new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalDM") == 1)
                {
                    if (validaPatologiaDM() == 1)
                    {
                        int pHipertension = validaPatologiaHTA();
                        int pObesidad = validaPatologiaObesidad();
                        int pDislipidemia = validaPatologiaDislipidemia();
                        // Diabetes is already known to be controlled here, so 1 is passed for it,
                        // and two controlled conditions are enough to count as "Controlada".
                        cvePad = validaCuatroPatologias(1, pHipertension, pObesidad, pDislipidemia);
                    }
                    else if (validaPatologiaDM() == 0)
                    {
                        // (0,0,0,0) gives 2 and (-1,-1,-1,-1) gives 3, so a diabetes result other
                        // than controlled decides the syndrome alone.
                        cvePad = validaCuatroPatologias(0, 0, 0, 0);
                    }
                    else if (validaPatologiaDM() == -1)
                    {
                        cvePad = validaCuatroPatologias(-1, -1, -1, -1);
                    }
                }
            }
            else
            {
                lblCSindrome.Text = "Sin diagnóstico";
                lblCSindrome.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFEFEFEF");
            }
            return cvePad;
        }

        /// <summary>
        /// "Sin diagnóstico" and empty text also give -1 here, the same value as "No Estimado".
        /// </summary>
        private int validaPatologiaDM()
        {
            int cve = -1;
            if (lblCDiabetes.Text == "Controlada")
            {
                cve = 1;
            }
            else if (lblCDiabetes.Text == "No Controlada")
            {
                cve = 0;
            }
            else if (lblCDiabetes.Text == "No Estimado")
            {
                cve = -1;
            }
            return cve;
        }

        /// <summary>
        /// Same mapping for lblCHipertension: Controlada is 1, No Controlada is 0, and any other
        /// text is -1.
        /// </summary>
        private int validaPatologiaHTA()
        {
            int cve = -1;
            if (lblCHipertension.Text == "Controlada")
            {
                cve = 1;
            }
            else if (lblCHipertension.Text == "No Controlada")
            {
                cve = 0;
            }
            else if (lblCHipertension.Text == "No Estimado")
            {
                cve = -1;
            }
            return cve;
        }

        /// <summary>
        /// Same mapping for lblCObesidad; an empty label, as left by validaNoObesidad after No,
        /// gives -1.
        /// </summary>
        private int validaPatologiaObesidad()
        {
            int cve = -1;
            if (lblCObesidad.Text == "Controlada")
            {
                cve = 1;
            }
            else if (lblCObesidad.Text == "No Controlada")
            {
                cve = 0;
            }
            else if (lblCObesidad.Text == "No Estimado")
            {
                cve = -1;
            }
            return cve;
        }

        /// <summary>
        /// Same mapping for lblCDislipidemia; an empty label, as left by validaNoDislipidemia after
        /// No, gives -1.
        /// </summary>
        private int validaPatologiaDislipidemia()
        {
            int cve = -1;
            if (lblCDislipidemia.Text == "Controlada")
            {
                cve = 1;
            }
            else if (lblCDislipidemia.Text == "No Controlada")
            {
                cve = 0;
            }
            else if (lblCDislipidemia.Text == "No Estimado")
            {
                cve = -1;
            }
            return cve;
        }

        /// <summary>
        /// Any single controlled condition makes the whole result controlled. Otherwise any
        /// uncontrolled condition makes it not controlled. If neither holds, the result is not
        /// estimated.
        /// </summary>
        private int validaDosPatologias(int p1, int p2)
        {
            SolidColorBrush mySolidBrush = new SolidColorBrush();
            // cve stays 0 and the label stays unchanged only when neither value is 1, 0 or -1.
            int cve = 0;
            // Example: (1,0) gives 1, (0,-1) gives 2 and (-1,-1) gives 3.
            if (p1 == 1 || p2 == 1)
            {
                lblCSindrome.Text = "Controlada";
                mySolidBrush.Color = Colors.LimeGreen;
                lblCSindrome.Background = (SolidColorBrush)mySolidBrush;
                lblCSindrome.Foreground = System.Windows.Media.Brushes.White;
                cve = 1;
            }
            else if (p1 == 0 || p2 == 0)
            {
                lblCSindrome.Text = "No Controlada";
                mySolidBrush.Color = Colors.Red;
                lblCSindrome.Background = (SolidColorBrush)mySolidBrush;
                lblCSindrome.Foreground = System.Windows.Media.Brushes.White;
                cve = 2;
            }
            else if (p1 == -1 || p2 == -1)
            {
                lblCSindrome.Text = "No Estimado";
                mySolidBrush.Color = Colors.Brown;
                lblCSindrome.Background = (SolidColorBrush)mySolidBrush;
                lblCSindrome.Foreground = System.Windows.Media.Brushes.White;
                cve = 3;
            }
            return cve;
        }

        /// <summary>
        /// Majority rule over three values. Example: (1,1,0) gives controlled and (0,0,-1) gives
        /// not controlled. A mix of one 1, one 0 and one -1 gives not estimated.
        /// </summary>
        private int validaTresPatologias(int p1, int p2, int p3)
        {
            SolidColorBrush mySolidBrush = new SolidColorBrush();
            int cve = 0;
            // Each counter adds one for every argument equal to its code; values other than 1, 0
            // and -1 count in none of them.
            int num_cont = ((p1 == 1) ? 1 : 0) + ((p2 == 1) ? 1 : 0) + ((p3 == 1) ? 1 : 0);
            int num_no_cont = ((p1 == 0) ? 1 : 0) + ((p2 == 0) ? 1 : 0) + ((p3 == 0) ? 1 : 0);
            int num_no_est = ((p1 == -1) ? 1 : 0) + ((p2 == -1) ? 1 : 0) + ((p3 == -1) ? 1 : 0);

            if (num_cont >= 2)
            {
                lblCSindrome.Text = "Controlada";
                mySolidBrush.Color = Colors.LimeGreen;
                lblCSindrome.Background = (SolidColorBrush)mySolidBrush;
                lblCSindrome.Foreground = System.Windows.Media.Brushes.White;
                cve = 1;
            }
            else if (num_no_cont >= 2)
            {
                lblCSindrome.Text = "No Controlada";
                mySolidBrush.Color = Colors.Red;
                lblCSindrome.Background = (SolidColorBrush)mySolidBrush;
                lblCSindrome.Foreground = System.Windows.Media.Brushes.White;
                cve = 2;
            }
            else if ((num_no_est >= 2) || ((num_cont == 1) && (num_no_cont == 1) && (num_no_est == 1)))
            {
                lblCSindrome.Text = "No Estimado";
                mySolidBrush.Color = Colors.Brown;
                lblCSindrome.Background = (SolidColorBrush)mySolidBrush;
                lblCSindrome.Foreground = System.Windows.Media.Brushes.White;
                cve = 3;
            }
            // Every combination of three values drawn from 1, 0 and -1 matches one branch, so 0 is
            // returned only for other values.
            return cve;
        }

        /// <summary>
        /// The same majority rule applied to four values. A 2-2 tie resolves to controlled, because
        /// num_cont is checked first.
        /// </summary>
        private int validaCuatroPatologias(int p1, int p2, int p3, int p4)
        {
            int cve = 0;
            int num_cont = ((p1 == 1) ? 1 : 0) + ((p2 == 1) ? 1 : 0) + ((p3 == 1) ? 1 : 0) + ((p4 == 1) ? 1 : 0);
            int num_no_cont = ((p1 == 0) ? 1 : 0) + ((p2 == 0) ? 1 : 0) + ((p3 == 0) ? 1 : 0) + ((p4 == 0) ? 1 : 0);
            int num_no_est = ((p1 == -1) ? 1 : 0) + ((p2 == -1) ? 1 : 0) + ((p3 == -1) ? 1 : 0) + ((p4 == -1) ? 1 : 0);

            SolidColorBrush mySolidBrush = new SolidColorBrush();
            // Example: (1,1,0,0) gives 1, (1,0,0,-1) gives 2 and (1,0,-1,-1) gives 3.
            if (num_cont >= 2)
            {
                lblCSindrome.Text = "Controlada";
                mySolidBrush.Color = Colors.LimeGreen;
                lblCSindrome.Background = (SolidColorBrush)mySolidBrush;
                lblCSindrome.Foreground = System.Windows.Media.Brushes.White;
                cve = 1;
            }
            else if (num_no_cont >= 2)
            {
                lblCSindrome.Text = "No Controlada";
                mySolidBrush.Color = Colors.Red;
                lblCSindrome.Background = (SolidColorBrush)mySolidBrush;
                lblCSindrome.Foreground = System.Windows.Media.Brushes.White;
                cve = 2;
            }
            else if ((num_no_est >= 2) || ((num_cont == 1) && (num_no_cont == 1) && (num_no_est == 1)))
            {
                lblCSindrome.Text = "No Estimado";
                mySolidBrush.Color = Colors.Brown;
                lblCSindrome.Background = (SolidColorBrush)mySolidBrush;
                lblCSindrome.Foreground = System.Windows.Media.Brushes.White;
                cve = 3;
            }
            // With four values from 1, 0 and -1, at most one controlled and one not controlled
            // leaves at least two not estimated, so one branch always matches.
            return cve;
        }

        /// <summary>
        /// Used after a new diagnosis is confirmed in validaNoDislipidemia. It sets only the label
        /// text, not its colors. Controlada needs total under 200, Tg under 150, LDL under 100 and
        /// HDL above the cveSexo limit; if the first three are not all in range, the label is left
        /// unchanged.
        /// </summary>
        private void validaControlDislipidemiaConfirmada()
        {
            Paciente paciente = Paciente.getInstance();
            int CTotal = 0;
            int Tg = 0;
            int CLDL = 0;
            int CHDL = 0;
            if (!string.IsNullOrEmpty(txtCTotal.Text) && !string.IsNullOrEmpty(txtTrigliceridos.Text) && !string.IsNullOrEmpty(txtCHDL.Text) && !string.IsNullOrEmpty(txtCLDL.Text))
            {
                CTotal = Convert.ToInt32(txtCTotal.Text);
                Tg = Convert.ToInt32(txtTrigliceridos.Text);
                CHDL = Convert.ToInt32(txtCHDL.Text);
                CLDL = Convert.ToInt32(txtCLDL.Text);
                if (CTotal < 200 && Tg < 150 && CLDL < 100)
                {
                    if (paciente.cveSexo == 0)
                    { //hombre
                        if (CHDL > 40 && CHDL > 0)
                            lblCDislipidemia.Text = "Controlada";
                        else
                            lblCDislipidemia.Text = "No Controlada";
                    }
                    if (paciente.cveSexo == 1)
                    { //mujer
                        if (CHDL > 50 && CHDL > 0)
                            lblCDislipidemia.Text = "Controlada";
                        else
                            lblCDislipidemia.Text = "No Controlada";
                    }
                }
            }
            // If any of the four fields is empty, none is parsed and all stay 0, so the label
            // becomes No Estimado even when three fields hold values.
            if (CTotal == 0 && Tg == 0 && CLDL == 0 && CHDL == 0)
            {
                lblCDislipidemia.Text = "No Estimado";
            }
        }

        /// <summary>
        /// Counts the labels reading exactly Controlada among the four conditions; the syndrome
        /// label is not included.
        /// </summary>
        private int contabilizaControlados()
        {
            int controlados = 0;
            if (lblCDiabetes.Text == "Controlada")
                controlados++;
            if (lblCHipertension.Text == "Controlada")
                controlados++;
            if (lblCDislipidemia.Text == "Controlada")
                controlados++;
            if (lblCObesidad.Text == "Controlada")
                controlados++;
            return controlados;
        }

        /// <summary>
        /// Counts the labels reading exactly No Controlada among the same four conditions.
        /// </summary>
        private int contabilizaNoControlados()
        {
            int nocontrolados = 0;
            if (lblCDiabetes.Text == "No Controlada")
                nocontrolados++;
            if (lblCHipertension.Text == "No Controlada")
                nocontrolados++;
            if (lblCDislipidemia.Text == "No Controlada")
                nocontrolados++;
            if (lblCObesidad.Text == "No Controlada")
                nocontrolados++;
            return nocontrolados;
        }

        /// <summary>
        /// Offers to record a hypertension diagnosis only when both values reach 140/90. The
        /// control label is then set directly, with the same targets used in
        /// validaControlHipertension.
        /// </summary>
        private void validaNoHipertension()
        {
            Paciente paciente = Paciente.getInstance();
            // tienePadecimiento must return exactly 0, and both pressures must be filled, before
            // any question is asked.
            if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalHTA") == 0 && (!string.IsNullOrEmpty(txtSistolica.Text) && !string.IsNullOrEmpty(txtDiastolica.Text)))
            {
                int resultadoSis = int.Parse(txtSistolica.Text);
                int resultadoDia = int.Parse(txtDiastolica.Text);
                // Both values must reach their limits: 150/85 does not raise the question.
                if (resultadoSis >= 140 && resultadoDia >= 90)
                {
                    MessageBoxResult dialogResult = MessageBox.Show("El paciente cuenta con una Sistólica mayor o " +
                               "igual a 140 y una Diastólica mayor o " +
                               "igual a 90. ¿Desea confirmar el diagnóstico " +
                               "de hipertensión?", "SIC v3.0", MessageBoxButton.YesNo);
                    switch (dialogResult)
                    {
                        case MessageBoxResult.Yes:
                            // The basal record is saved first, so the later tienePadecimiento
                            // calls in validaSemaforoHTA and below see the new diagnosis.
                            insertaHipertension();
                            validaSemaforoHTA();
                            if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalDM") == 1)
                            {
                                if (Convert.ToDouble(txtSistolica.Text) < 130 && Convert.ToDouble(txtDiastolica.Text) < 80)
                                {
                                    lblCHipertension.Text = "Controlada";
                                }
                                else
                                {
                                    lblCHipertension.Text = "No Controlada";
                                }
                            }
                            else
                            {
                                if (Convert.ToDouble(txtSistolica.Text) < 140 && Convert.ToDouble(txtDiastolica.Text) < 90)
                                {
                                    lblCHipertension.Text = "Controlada";
                                }
                                else
                                {
                                    lblCHipertension.Text = "No Controlada";
                                }
                            }
                            break;
                        case MessageBoxResult.No:
                            // Declining only empties the label text; no record is written.
                            lblCHipertension.Text = string.Empty;
                            validaSemaforoHTA();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// For a patient without DBasalObesidad whose IMC is 30 or more, offers to record the
        /// diagnosis. After Yes it saves the basal row and sets only the label text, using the same
        /// 5% weight and IMC rules as validaControlObesidad.
        /// </summary>
        private void validaNoObesidad()
        {
            Paciente paciente = Paciente.getInstance();
            if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalObesidad") == 0 && !string.IsNullOrEmpty(txtIMC.Text))
            {
                if (Convert.ToDouble(txtIMC.Text) >= 30)
                {
                    MessageBoxResult dialogResult = MessageBox.Show("El paciente cuenta con un IMC mayor o " +
                               "igual a 30, ¿Desea confirmar el diagnóstico " +
                               "de obesidad?", "SIC v3.0", MessageBoxButton.YesNo);
                    switch (dialogResult)
                    {
                        case MessageBoxResult.Yes:
                            insertaObesidad();
                            validaSemaforoObesidad();
                            if (!string.IsNullOrEmpty(txtPeso.Text))
                            {
                                bsnControl objControl = new bsnControl();
                                DataTable dtPeso = objControl.obtenerPesoBasal(paciente);
                                if (dtPeso != null)
                                {
                                    if (dtPeso.Rows.Count > 0)
                                    {
                                        if (Convert.ToDouble(dtPeso.Rows[0]["peso"]) > 0)
                                        {
                                            double pesoBasal = Convert.ToDouble(dtPeso.Rows[0]["peso"]);
                                            double pesoReduccion = pesoBasal * 0.05;
                                            double pesoControlado = pesoBasal - pesoReduccion;
                                            double pesoActual = Convert.ToDouble(txtPeso.Text);

                                            if (pesoActual > pesoControlado)
                                            {
                                                lblCObesidad.Text = "No Controlada";
                                            }
                                            else
                                            {
                                                lblCObesidad.Text = "Controlada";
                                            }
                                        }
                                        else if (!string.IsNullOrEmpty(txtIMC.Text))
                                        {
                                            double imcActual = Convert.ToDouble(txtIMC.Text);
                                            if (imcActual >= 30)
                                            {
                                                lblCObesidad.Text = "No Controlada";
                                            }
                                            else
                                            {
                                                lblCObesidad.Text = "Controlada";
                                            }
                                        }
                                    }
                                }
                            }
                            // With peso, IMC and txtcc all empty this overrides the text set
                            // above; IMC was required to start this path, so it is normally not
                            // empty here.
                            if (string.IsNullOrEmpty(txtIMC.Text) && string.IsNullOrEmpty(txtcc.Text) && string.IsNullOrEmpty(txtPeso.Text))
                                lblCObesidad.Text = "No Estimado";
                            break;
                        case MessageBoxResult.No:
                            // Declining empties the label text and refreshes the overweight light.
                            lblCObesidad.Text = string.Empty;
                            validaSemaforoObesidad();
                            break;
                    }
                }
            }
        }

        private void validaNoDislipidemia()
        {
            Paciente paciente = Paciente.getInstance();
            int CTotal, Tg, CLDL, CHDL;
            // All four lipid fields must be filled and tienePadecimiento must return exactly 0
            // before anything is checked.
            if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalDislipidemia") == 0 && (!string.IsNullOrEmpty(txtCTotal.Text) && !string.IsNullOrEmpty(txtTrigliceridos.Text) && !string.IsNullOrEmpty(txtCLDL.Text) && !string.IsNullOrEmpty(txtCHDL.Text)))
            {
                CTotal = Convert.ToInt32(txtCTotal.Text);
                Tg = Convert.ToInt32(txtTrigliceridos.Text);
                CLDL = Convert.ToInt32(txtCLDL.Text);
                CHDL = Convert.ToInt32(txtCHDL.Text);

                // Each value must be strictly above its limit, and HDL strictly below its limit,
                // unlike the 200/150/100 limits used for the control status.
                if (CTotal > 200 && Tg > 150 && CLDL > 100)
                {
                    // cveSexo 0 uses HDL below 40 and cveSexo 1 uses HDL below 50; any other
                    // cveSexo asks nothing.
                    if (paciente.cveSexo == 0 && CHDL < 40)
                    {
                        MessageBoxResult dialogResult = MessageBox.Show("El paciente cuenta con colesterol total mayor a 200, trigliceridos mayor a 150 colesterol LDL mayor a 100" +
                                " y colesterol HDL menor a 40 ¿Desea confirmar el diagnóstico de dislipidemia?", "SIC v3.0", MessageBoxButton.YesNo);
                        switch (dialogResult)
                        {
                            case MessageBoxResult.Yes:
                                // The label is computed from the current fields before the basal
                                // row is saved.
                                validaControlDislipidemiaConfirmada();
                                insertaDislipidemia();
                                break;
                            case MessageBoxResult.No:
                                // Declining empties the label text and writes no record.
                                lblCDislipidemia.Text = string.Empty;
                                break;
                        }
                    }
                    else if (paciente.cveSexo == 1 && CHDL < 50)
                    {
                        MessageBoxResult dialogResult = MessageBox.Show("El paciente cuenta con colesterol total mayor a 200, trigliceridos mayor a 150 colesterol LDL mayor a 100" +
                                " y colesterol HDL menor a 50 ¿Desea confirmar el diagnóstico de dislipidemia?", "SIC v3.0", MessageBoxButton.YesNo);
                        switch (dialogResult)
                        {
                            case MessageBoxResult.Yes:
                                validaControlDislipidemiaConfirmada();
                                insertaDislipidemia();
                                break;
                            case MessageBoxResult.No:
                                lblCDislipidemia.Text = string.Empty;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a basal row dated now with anioDx as the current year, aniosEvol 0, tipoDeteccion
        /// -1 and both treatment flags 0, holding the current pressures; insertaSM then checks
        /// whether enough conditions now exist.
        /// </summary>
        private void insertaHipertension()
        {
            Paciente paciente = Paciente.getInstance();
            BBasalHTA basales = new BBasalHTA();
            basales.fecIngreso = DateTime.Now;
            basales.anioDx = DateTime.Now.Year;
            basales.aniosEvol = 0;
            // The caller has already checked that both pressure fields are filled.
            basales.sistolica = Convert.ToInt32(txtSistolica.Text);
            basales.diastolica = Convert.ToInt32(txtDiastolica.Text);

            basales.fecCaptura = DateTime.Now;
            basales.fecActualizacion = DateTime.Now;
            basales.tipoDeteccion = -1;
            basales.trataFarma = 0;
            basales.trataNoFarma = 0;

            new bsnBasales().grabarBasalHTA(basales, paciente.cvePaciente);
            insertaSM();
        }

        /// <summary>
        /// Same pattern as insertaHipertension, with empty peso, IMC or txtcc saved as -1.
        /// </summary>
        private void insertaObesidad()
        {
            Paciente paciente = Paciente.getInstance();
            BBasalObesidad basales = new BBasalObesidad();
            basales.fecIngreso = DateTime.Now;
            basales.anioDx = DateTime.Now.Year;
            basales.aniosEvol = 0;
            basales.peso = string.IsNullOrEmpty(txtPeso.Text) ? -1 : Convert.ToDouble(txtPeso.Text);
            basales.imc = string.IsNullOrEmpty(txtIMC.Text) ? -1 : Convert.ToDouble(txtIMC.Text);
            basales.cc = string.IsNullOrEmpty(txtcc.Text) ? -1 : Convert.ToDouble(txtcc.Text);
            basales.fecActualizacion = DateTime.Now;
            basales.fecCaptura = DateTime.Now;
            basales.tipoDeteccion = -1;
            basales.trataFarma = 0;
            basales.trataNoFarma = 0;
            new bsnBasales().grabarBasalObesidad(basales, paciente.cvePaciente);
            insertaSM();
        }

        /// <summary>
        /// Same pattern again, with each empty lipid field saved as -1.
        /// </summary>
        private void insertaDislipidemia()
        {
            Paciente paciente = Paciente.getInstance();
            BBasalDislipidemia basales = new BBasalDislipidemia();
            basales.fecIngreso = DateTime.Now;
            basales.anioDx = DateTime.Now.Year;
            basales.aniosEvol = 0;
            basales.colesterolTotal = string.IsNullOrEmpty(txtCTotal.Text) ? -1 : Convert.ToInt32(txtCTotal.Text);
            basales.colesterolLDL = string.IsNullOrEmpty(txtCLDL.Text) ? -1 : Convert.ToInt32(txtCLDL.Text);
            basales.colesterolHDL = string.IsNullOrEmpty(txtCHDL.Text) ? -1 : Convert.ToInt32(txtCHDL.Text);
            basales.trigliceridos = string.IsNullOrEmpty(txtTrigliceridos.Text) ? -1 : Convert.ToInt32(txtTrigliceridos.Text);
            basales.fecCaptura = DateTime.Now;
            basales.fecActualizacion = DateTime.Now;
            basales.tipoDeteccion = -1;
            basales.trataFarma = 0;
            basales.trataNoFarma = 0;
            new bsnBasales().grabarBasalDislipidemia(basales, paciente.cvePaciente);
            insertaSM();
        }

        /// <summary>
        /// A metabolic syndrome record is created when three or more of the four conditions are
        /// recorded and none exists yet. This assumes tienePadecimiento returns 0 or 1.
        /// </summary>
        private void insertaSM()
        {
            int cont = 0;
            Paciente paciente = Paciente.getInstance();
            cont += new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalDislipidemia");
            cont += new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalDM");
            cont += new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalHTA");
            cont += new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalObesidad");
            // Example: DBasalDM and DBasalHTA already recorded plus a newly saved DBasalObesidad
            // gives 3, so the row is written when DBasalSM is still 0.
            if (cont >= 3)
            {
                if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalSM") == 0)
                {
                    new bsnBasales().grabarBasalSM(llenaObjBasalSM(), paciente.cvePaciente);
                }
            }
        }

        /// <summary>
        /// Fills the shared BBasalSM instance rather than a new object, so fields set on it
        /// elsewhere are kept and sent along.
        /// </summary>
        private BBasalSM llenaObjBasalSM()
        {
            BBasalSM SM = BBasalSM.getInstance();
            SM.fecIngreso = DateTime.Now;
            SM.anioDx = DateTime.Now.Year;
            SM.aniosEvol = 0;
            SM.fecCaptura = DateTime.Now;
            SM.fecActualizacion = DateTime.Now; ;
            return SM;
        }

        /// <summary>
        /// Returns false for text that is not an int or lies outside 50 to 300; empty text is valid
        /// and resets the pressure light. Example: 49 fails and 50 passes.
        /// </summary>
        private bool validaSistolica()
        {
            if (!string.IsNullOrEmpty(txtSistolica.Text))
            {
                if (tryToParseInt(txtSistolica.Text))
                {
                    if (Convert.ToDouble(txtSistolica.Text) < 50 || Convert.ToDouble(txtSistolica.Text) > 300)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                //semaforo volver al color original
                SolidColorBrush mySolidBrush2 = new SolidColorBrush();
                mySolidBrush2.Color = Colors.White;
                prehipertenso.StrokeThickness = 1;
                prehipertenso.Stroke = mySolidBrush2;
                prehipertenso.Fill = mySolidBrush2;
                lblPrehipertenso.Content = string.Empty;
            }
            return true;
        }

        /// <summary>
        /// Same pattern with the range 20 to 150; empty text resets the same pressure light.
        /// </summary>
        private bool validaDiastolica()
        {
            if (!string.IsNullOrEmpty(txtDiastolica.Text))
            {
                if (tryToParseInt(txtDiastolica.Text))
                {
                    if (Convert.ToDouble(txtDiastolica.Text) < 20 || Convert.ToDouble(txtDiastolica.Text) > 150)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                //semaforo volver al color original
                SolidColorBrush mySolidBrush2 = new SolidColorBrush();
                mySolidBrush2.Color = Colors.White;
                prehipertenso.StrokeThickness = 1;
                prehipertenso.Stroke = mySolidBrush2;
                prehipertenso.Fill = mySolidBrush2;
                lblPrehipertenso.Content = string.Empty;
            }
            return true;
        }

        /// <summary>
        /// Only for patients without DBasalDM, shows information messages for fasting 100 to 125,
        /// fasting 126 and above, and casual 200 and above. It changes no field, label or light.
        /// </summary>
        private void validarGlucemia()
        {
            Paciente paciente = Paciente.getInstance();
            if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalDM") == 0)
            {
                if (!string.IsNullOrEmpty(txtGlucemia.Text))
                {
                    double resultado = Convert.ToDouble(txtGlucemia.Text);
                    if ((resultado >= 100 && resultado <= 125) && rbAyuno.IsChecked == true)
                    {
                        MessageBox.Show("El paciente cuenta con una glucosa en ayuno entre 100 y 125, por lo que presenta prediabetes.", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    // The fasting bands do not overlap, so at most one fasting message appears;
                    // with neither type checked no message appears.
                    if (resultado >= 126 && rbAyuno.IsChecked == true)
                    {
                        MessageBox.Show("El paciente presenta una glucosa en ayuno mayor o igual a 126. Por favor revise su caso para confirmar el diagnóstico de diabetes mellitus.", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    if (resultado >= 200 && rbCasual.IsChecked == true)
                    {
                        MessageBox.Show("El paciente presenta una glucosa casual mayor o igual a 200. Por favor revise su caso para confirmar el diagnóstico de diabetes mellitus.", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
            }
        }

        /// <summary>
        /// For patients without a hypertension diagnosis, this returns 1 for the prehypertension
        /// band, 0 for 140/90 or above, and -1 otherwise. Patients with a diagnosis always get -1;
        /// only the light changes.
        /// </summary>
        private int validaSemaforoHTA()
        {
            int resultado = -1;
            Paciente paciente = Paciente.getInstance();
            // Exactly 0 means no record. The light is reset to white first, so a missing pressure
            // leaves it blank.
            if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalHTA") == 0)
            {
                SolidColorBrush mySolidBrush = new SolidColorBrush();
                mySolidBrush.Color = Colors.White;
                prehipertenso.StrokeThickness = 1;
                prehipertenso.Stroke = mySolidBrush;
                prehipertenso.Fill = mySolidBrush;
                resultado = -1;
                lblPrehipertenso.Content = string.Empty;
                if (!string.IsNullOrEmpty(txtSistolica.Text) && !string.IsNullOrEmpty(txtDiastolica.Text))
                {
                    // These three checks run in order, and a later match overwrites an earlier
                    // one. Example: 125/95 first turns green on the systolic value, then red on
                    // the diastolic, and the final result is 0.
                    if (Convert.ToDouble(txtSistolica.Text) < 130 || Convert.ToDouble(txtDiastolica.Text) < 85)
                    {
                        mySolidBrush.Color = Colors.LimeGreen;
                        prehipertenso.StrokeThickness = 1;
                        prehipertenso.Stroke = mySolidBrush;
                        prehipertenso.Fill = mySolidBrush;
                        lblPrehipertenso.Content = "TA <130/85";
                        resultado = -1;
                    }
                    // Yellow needs a value in 130 to 139 or 85 to 89, with neither value above the
                    // red limits. Example: 135/80 turns green on the diastolic, then yellow on the
                    // systolic, and returns 1.
                    if ((Convert.ToDouble(txtSistolica.Text) > 129 && Convert.ToDouble(txtSistolica.Text) < 140) ||
                         (Convert.ToDouble(txtDiastolica.Text) > 84 && Convert.ToDouble(txtDiastolica.Text) < 90))
                    {
                        mySolidBrush.Color = Colors.Yellow;
                        prehipertenso.StrokeThickness = 1;
                        prehipertenso.Stroke = mySolidBrush;
                        prehipertenso.Fill = mySolidBrush;
                        lblPrehipertenso.Content = "TA 130-139/85-89";
                        resultado = 1;
                    }
                    if (Convert.ToDouble(txtSistolica.Text) > 139 || Convert.ToDouble(txtDiastolica.Text) > 89)
                    {
                        mySolidBrush.Color = Colors.Red;
                        prehipertenso.StrokeThickness = 1;
                        prehipertenso.Stroke = mySolidBrush;
                        prehipertenso.Fill = mySolidBrush;
                        lblPrehipertenso.Content = "TA >=140/90";
                        resultado = 0;
                    }
                }
            }
            else if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalHTA") == 1)
            {
                if (!string.IsNullOrEmpty(txtSistolica.Text) && !string.IsNullOrEmpty(txtDiastolica.Text))
                {
                    SolidColorBrush mySolidBrush = new SolidColorBrush();
                    if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalDM") == 1)
                    {
                        if (Convert.ToDouble(txtSistolica.Text) < 130)
                        {
                            if (Convert.ToDouble(txtDiastolica.Text) < 80)
                            {
                                mySolidBrush.Color = Colors.LimeGreen;
                                prehipertenso.StrokeThickness = 1;
                                prehipertenso.Stroke = mySolidBrush;
                                prehipertenso.Fill = mySolidBrush;
                                lblPrehipertenso.Content = "TA HTA + DM <130/80";
                            }
                            else
                            {
                                mySolidBrush.Color = Colors.Red;
                                prehipertenso.StrokeThickness = 1;
                                prehipertenso.Stroke = mySolidBrush;
                                prehipertenso.Fill = mySolidBrush;
                                lblPrehipertenso.Content = "TA HTA + DM >= 130/80";
                            }
                        }
                        else
                        {
                            mySolidBrush.Color = Colors.Red;
                            prehipertenso.StrokeThickness = 1;
                            prehipertenso.Stroke = mySolidBrush;
                            prehipertenso.Fill = mySolidBrush;
                            lblPrehipertenso.Content = "TA HTA + DM >= 130/80";
                        }
                    }
                    else
                    {
                        if (Convert.ToDouble(txtSistolica.Text) < 140)
                        {
                            if (Convert.ToDouble(txtDiastolica.Text) < 90)
                            {
                                mySolidBrush.Color = Colors.LimeGreen;
                                prehipertenso.StrokeThickness = 1;
                                prehipertenso.Stroke = mySolidBrush;
                                prehipertenso.Fill = mySolidBrush;
                                lblPrehipertenso.Content = "TA <140/90";
                            }
                            else
                            {
                                mySolidBrush.Color = Colors.Red;
                                prehipertenso.StrokeThickness = 1;
                                prehipertenso.Stroke = mySolidBrush;
                                prehipertenso.Fill = mySolidBrush;
                                lblPrehipertenso.Content = "TA >= 140/90";
                            }
                        }
                        else
                        {
                            mySolidBrush.Color = Colors.Red;
                            prehipertenso.StrokeThickness = 1;
                            prehipertenso.Stroke = mySolidBrush;
                            prehipertenso.Fill = mySolidBrush;
                            lblPrehipertenso.Content = "TA >= 140/90";
                        }
                    }
                }
            }
            return resultado;
        }

        /// <summary>
        /// Returns 1 for overweight (BMI 25 to 29.9), 0 for a BMI above 29.9, and -1 otherwise. It
        /// always returns -1 when an obesity diagnosis exists.
        /// </summary>
        private int validaSemaforoObesidad()
        {
            int resultado = -1;
            Paciente paciente = Paciente.getInstance();
            if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalObesidad") == 0)
            {
                if (!string.IsNullOrEmpty(txtIMC.Text))
                {
                    double resultado2 = Convert.ToDouble(txtIMC.Text);
                    // Example: 27.5 gives yellow and 1, 31 gives red and 0, and 22 gives green and
                    // -1.
                    if ((resultado2 >= 25 && resultado2 <= 29.9))
                    {
                        SolidColorBrush mySolidBrush = new SolidColorBrush();
                        mySolidBrush.Color = Colors.Yellow;
                        sobrepeso.StrokeThickness = 1;
                        sobrepeso.Stroke = mySolidBrush;
                        sobrepeso.Fill = mySolidBrush;
                        lblPreobesidad.Content = "IMC >=25 y <30";
                        resultado = 1;
                    }
                    else if (resultado2 > 29)
                    {
                        SolidColorBrush mySolidBrush = new SolidColorBrush();
                        mySolidBrush.Color = Colors.Red;
                        sobrepeso.StrokeThickness = 1;
                        sobrepeso.Stroke = mySolidBrush;
                        sobrepeso.Fill = mySolidBrush;
                        lblPreobesidad.Content = "IMC >=30";
                        resultado = 0;
                    }
                    else if (resultado2 < 25)
                    { //ok
                        SolidColorBrush mySolidBrush = new SolidColorBrush();
                        mySolidBrush.Color = Colors.LimeGreen;
                        sobrepeso.StrokeThickness = 1;
                        sobrepeso.Stroke = mySolidBrush;
                        sobrepeso.Fill = mySolidBrush;
                        lblPreobesidad.Content = "IMC <25";
                        resultado = -1;
                    }
                }
                else
                {
                    SolidColorBrush mySolidBrush = new SolidColorBrush();
                    mySolidBrush.Color = Colors.White;
                    sobrepeso.StrokeThickness = 1;
                    sobrepeso.Stroke = mySolidBrush;
                    sobrepeso.Fill = mySolidBrush;
                    resultado = -1;
                    lblPreobesidad.Content = string.Empty;
                }
            }
            else if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalObesidad") == 1)
            {
                // With a record, the light follows the 5% weight rule and needs a positive basal
                // weight; otherwise it is left as it was.
                if (!string.IsNullOrEmpty(txtPeso.Text))
                {
                    bsnControl objControl = new bsnControl();
                    DataTable dtPeso = objControl.obtenerPesoBasal(paciente);
                    if (dtPeso != null)
                    {
                        if (dtPeso.Rows.Count > 0)
                        {
                            if (Convert.ToDouble(dtPeso.Rows[0]["peso"]) > 0)
                            {
                                double pesoBasal = Convert.ToDouble(dtPeso.Rows[0]["peso"]);
                                double pesoReduccion = pesoBasal * 0.05;
                                double pesoControlado = pesoBasal - pesoReduccion;
                                double pesoActual = Convert.ToDouble(txtPeso.Text);

                                if (pesoActual > pesoControlado)
                                {
                                    SolidColorBrush mySolidBrush = new SolidColorBrush();
                                    mySolidBrush.Color = Colors.Red;
                                    sobrepeso.StrokeThickness = 1;
                                    sobrepeso.Stroke = mySolidBrush;
                                    sobrepeso.Fill = mySolidBrush;
                                    lblPreobesidad.Content = "Reducción de < 5% peso";
                                }
                                else
                                {
                                    SolidColorBrush mySolidBrush = new SolidColorBrush();
                                    mySolidBrush.Color = Colors.LimeGreen;
                                    sobrepeso.StrokeThickness = 1;
                                    sobrepeso.Stroke = mySolidBrush;
                                    sobrepeso.Fill = mySolidBrush;
                                    lblPreobesidad.Content = "Reducción de >= 5% peso";
                                }
                            }
                        }
                    }
                }
            }
            return resultado;
        }

        /// <summary>
        /// For patients without a diabetes diagnosis, this returns 1 for fasting 100 to 125 and 0
        /// for fasting 126 or more, or casual 200 or more. Diagnosed patients always get -1.
        /// </summary>
        private int validaSemaforoDM()
        {
            int resultado = -1;
            Paciente paciente = Paciente.getInstance();
            if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalDM") == 0)
            {
                if (!string.IsNullOrEmpty(txtGlucemia.Text))
                {
                    // Glucose is read as an int, matching the digit-only keystroke filter on that
                    // box.
                    int resultado2 = Convert.ToInt32(txtGlucemia.Text);
                    // These tests run in sequence and a later match overwrites an earlier one;
                    // with one type checked only one test can match.
                    if (resultado2 >= 100 && (rbAyuno.IsChecked == true) && resultado2 <= 125 && (rbAyuno.IsChecked == true))
                    {
                        SolidColorBrush mySolidBrush0 = new SolidColorBrush();
                        mySolidBrush0.Color = Colors.Yellow;
                        prediabetico.StrokeThickness = 1;
                        prediabetico.Stroke = mySolidBrush0;
                        prediabetico.Fill = mySolidBrush0;
                        lblPrediabetes.Content = "Glucosa Ayuno 100-125";
                        resultado = 1;
                    }
                    // Example: fasting 126 gives red and 0, and casual 199 gives green and -1.
                    if (resultado2 > 125 && (rbAyuno.IsChecked == true))
                    {
                        SolidColorBrush mySolidBrush0 = new SolidColorBrush();
                        mySolidBrush0.Color = Colors.Red;
                        prediabetico.StrokeThickness = 1;
                        prediabetico.Stroke = mySolidBrush0;
                        prediabetico.Fill = mySolidBrush0;
                        lblPrediabetes.Content = "Glucosa Ayuno >=126 ";
                        resultado = 0;
                    }
                    if (resultado2 > 199 && (rbCasual.IsChecked == true))
                    {
                        SolidColorBrush mySolidBrush0 = new SolidColorBrush();
                        mySolidBrush0.Color = Colors.Red;
                        prediabetico.StrokeThickness = 1;
                        prediabetico.Stroke = mySolidBrush0;
                        prediabetico.Fill = mySolidBrush0;
                        lblPrediabetes.Content = "Glucosa Casual >= 200 ";
                        resultado = 0;
                    }
                    if (resultado2 < 100 && (rbAyuno.IsChecked == true))
                    {
                        SolidColorBrush mySolidBrush0 = new SolidColorBrush();
                        mySolidBrush0.Color = Colors.LimeGreen;
                        prediabetico.StrokeThickness = 1;
                        prediabetico.Stroke = mySolidBrush0;
                        prediabetico.Fill = mySolidBrush0;
                        lblPrediabetes.Content = "Glucosa Ayuno <100";
                        resultado = -1;
                    }
                    if (resultado2 < 200 && (rbCasual.IsChecked == true))
                    {
                        SolidColorBrush mySolidBrush0 = new SolidColorBrush();
                        mySolidBrush0.Color = Colors.LimeGreen;
                        prediabetico.StrokeThickness = 1;
                        prediabetico.Stroke = mySolidBrush0;
                        prediabetico.Fill = mySolidBrush0;
                        lblPrediabetes.Content = "Glucosa Casual <200";
                        resultado = -1;
                    }
                }
                else
                {
                    SolidColorBrush mySolidBrush0 = new SolidColorBrush();
                    mySolidBrush0.Color = Colors.White;
                    prediabetico.StrokeThickness = 1;
                    prediabetico.Stroke = mySolidBrush0;
                    prediabetico.Fill = mySolidBrush0;
                    resultado = -1;
                    lblPrediabetes.Content = string.Empty;
                }
            }
            else if (new bsnControl().tienePadecimiento(paciente.cvePaciente, "DBasalDM") == 1)
            {
                if (!string.IsNullOrEmpty(txthba1c.Text))
                {
                    if (Convert.ToDouble(txthba1c.Text) < 7)
                    {
                        SolidColorBrush mySolidBrush = new SolidColorBrush();
                        mySolidBrush.Color = Colors.LimeGreen;
                        prediabetico.StrokeThickness = 1;
                        prediabetico.Stroke = mySolidBrush;
                        prediabetico.Fill = mySolidBrush;
                        lblPrediabetes.Content = "HbA1c < 7";
                    }
                    else
                    {
                        SolidColorBrush mySolidBrush = new SolidColorBrush();
                        mySolidBrush.Color = Colors.Red;
                        prediabetico.StrokeThickness = 1;
                        prediabetico.Stroke = mySolidBrush;
                        prediabetico.Fill = mySolidBrush;
                        lblPrediabetes.Content = "HbA1c >= 7";
                    }
                }
                else if (!string.IsNullOrEmpty(txtGlucemia.Text) && rbAyuno.IsChecked == true)
                {
                    // Example: fasting 70 and 130 are green, and 69 and 131 are red; a casual
                    // value paints nothing here.
                    if ((Convert.ToDouble(txtGlucemia.Text) >= 70 && Convert.ToDouble(txtGlucemia.Text) <= 130) && (rbAyuno.IsChecked == true))
                    {
                        SolidColorBrush mySolidBrush = new SolidColorBrush();
                        mySolidBrush.Color = Colors.LimeGreen;
                        prediabetico.StrokeThickness = 1;
                        prediabetico.Stroke = mySolidBrush;
                        prediabetico.Fill = mySolidBrush;
                        lblPrediabetes.Content = "Glucosa Ayuno 70 -130";
                    }
                    else
                    {
                        SolidColorBrush mySolidBrush = new SolidColorBrush();
                        mySolidBrush.Color = Colors.Red;
                        prediabetico.StrokeThickness = 1;
                        prediabetico.Stroke = mySolidBrush;
                        prediabetico.Fill = mySolidBrush;
                        lblPrediabetes.Content = "Glucosa Ayuno <70 y >130";
                    }
                }
                resultado = -1;
            }
            return resultado;
        }

        /// <summary>
        /// Any value outside range turns the light red and returns 0. If at least one value is in
        /// range and none is out, it turns green. If all fields are empty, the light keeps its
        /// earlier state.
        /// </summary>
        private int validaSemaforoDislipidemia()
        {
            int resultado = -1;
            int CTotal = 0, TG = 0, CLDL = 0, CHDL = 0;
            int ok = 0, noOk = 0;

            if (!string.IsNullOrEmpty(txtCTotal.Text))
            {
                CTotal = Convert.ToInt32(txtCTotal.Text);
                if (CTotal < 200)
                {
                    ok++;
                }
                else if (CTotal >= 200)
                {
                    noOk++;
                }
            }
            if (!string.IsNullOrEmpty(txtTrigliceridos.Text))
            {
                TG = Convert.ToInt32(txtTrigliceridos.Text);
                if (TG < 150)
                {
                    ok++;
                }
                else if (TG >= 150)
                {
                    noOk++;
                }
            }
            if (!string.IsNullOrEmpty(txtCLDL.Text))
            {
                CLDL = Convert.ToInt32(txtCLDL.Text);
                if (CLDL < 100)
                {
                    ok++;
                }
                else if (CLDL >= 100)
                {
                    noOk++;
                }
            }
            if (!string.IsNullOrEmpty(txtCHDL.Text))
            {
                CHDL = Convert.ToInt32(txtCHDL.Text);
                // cveSexo decides the HDL limit in the same way as validaControlDislipidemia.
                Paciente paciente = Paciente.getInstance();
                if (paciente.cveSexo == 1) //mujer
                {
                    if (CHDL > 50)
                    {
                        ok++;
                    }
                    else if (CHDL <= 50)
                    {
                        noOk++;
                    }
                }
                if (paciente.cveSexo == 0) //hombre
                {
                    if (CHDL > 40)
                    {
                        ok++;
                    }
                    else if (CHDL <= 40)
                    {
                        noOk++;
                    }
                }
            }

            // Red wins over green, so a single out-of-range value outweighs any number of values
            // in range.
            if (noOk > 0)
            {
                SolidColorBrush mySolidBrush = new SolidColorBrush();
                mySolidBrush.Color = Colors.Red;
                predislipidemia.StrokeThickness = 1;
                predislipidemia.Stroke = mySolidBrush;
                predislipidemia.Fill = mySolidBrush;
                lblDislipidemia.Content = "Uno o más parámetros de lípidos esta fuera de los rangos normales";
                resultado = 0;
            }
            else if (ok >= 1)
            {
                SolidColorBrush mySolidBrush = new SolidColorBrush();
                mySolidBrush.Color = Colors.LimeGreen;
                predislipidemia.StrokeThickness = 1;
                predislipidemia.Stroke = mySolidBrush;
                predislipidemia.Fill = mySolidBrush;
                lblDislipidemia.Content = "Los parámetros de lípidos están en los rangos normales ";
                resultado = -1;
            }
            return resultado;
        }

        /// <summary>
        /// Paints one of three lights selected by tipo: 1 is sobrepeso, 2 is prehipertenso and 3 is
        /// prediabetico. resultado 1 gives red and any other value white; other tipo values do
        /// nothing.
        /// </summary>
        private void cargaEstatusSemaforo(int tipo, int resultado)
        {
            if (tipo == 1)
            {
                SolidColorBrush mySolidBrush = new SolidColorBrush();
                if (resultado == 1)
                {
                    mySolidBrush.Color = Colors.Red;
                }
                else
                {
                    mySolidBrush.Color = Colors.White;
                }
                sobrepeso.StrokeThickness = 1;
                sobrepeso.Stroke = mySolidBrush;
                sobrepeso.Fill = mySolidBrush;
            }
            else if (tipo == 2)
            {
                SolidColorBrush mySolidBrush = new SolidColorBrush();
                if (resultado == 1)
                {
                    mySolidBrush.Color = Colors.Red;
                }
                else
                {
                    mySolidBrush.Color = Colors.White;
                }
                prehipertenso.StrokeThickness = 1;
                prehipertenso.Stroke = mySolidBrush;
                prehipertenso.Fill = mySolidBrush;
            }
            else if (tipo == 3)
            {
                SolidColorBrush mySolidBrush = new SolidColorBrush();
                if (resultado == 1)
                {
                    mySolidBrush.Color = Colors.Red;
                }
                else
                {
                    mySolidBrush.Color = Colors.White;
                }
                prediabetico.StrokeThickness = 1;
                prediabetico.Stroke = mySolidBrush;
                prediabetico.Fill = mySolidBrush;
            }
        }
        #endregion

        /// <summary>
        /// A new insert is made when there is no saved part 1 for this visit, or when a new
        /// consultation is flagged.
        /// </summary>
        private void btnActualizar_Click(object sender, RoutedEventArgs e) 
        { //Guarda datos
            // Both singletons are fetched before validation, and llenaObjCita fills the same Citas
            // instance that grabar receives.
            Paciente paciente = Paciente.getInstance();
            Citas cita = Citas.getInstance();

            if (validaCampos())
            {
                llenaObjCita();
                // With an empty cvePaciente nothing is saved and no message is shown.
                if (!string.IsNullOrEmpty(paciente.cvePaciente))
                {
                    // existeCitaPte1 is set by the constructor load or by a successful insert, and
                    // nuevaConsulta forces an insert even when a part 1 exists.
                    if (paciente.existeCitaPte1 && paciente.cveCita > 0)
                    {
                        if (!paciente.nuevaConsulta)
                        {
                            grabar(paciente, cita, 2);
                        }
                        else
                        {
                            grabar(paciente, cita, 1);
                        }
                    }
                    else
                    {
                        grabar(paciente, cita, 1);
                    }
                }
            }
        }

        protected void btnLimpiar_Click(object sender, EventArgs e)
        {//Borrar datos capturados en pantalla.
            MessageBoxResult result;
            // Only Yes clears the screen; No and Cancel both leave it as it is.
            result = MessageBox.Show("Se limpiarán los datos capturados en pantalla, ¿Desea continuar?", "SIC v3.0", MessageBoxButton.YesNoCancel);
            if (result == MessageBoxResult.Yes)
            {
                limpiarPantalla();
            }
        }

        private void btnAnterior_Click(object sender, RoutedEventArgs e)
        {  //Regresa a formulario anterior
            anteriorPagina();
        }

        /// <summary>
        /// Validates the value, then refreshes the light, the hypertension label and the syndrome
        /// label in that order, since the syndrome check reads the label.
        /// </summary>
        private void txtSistolica_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!validaSistolica())
            {
                // The field is cleared before the message, so the refresh below sees it empty.
                txtSistolica.Text = string.Empty;
                MessageBox.Show("El valor debe estar entre 50 y 300 ", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                txtSistolica.Dispatcher.BeginInvoke(new Action(() => txtSistolica.Focus()));
            }
            validaSemaforoHTA();
            validaControlHipertension();
            validaControlSindrome();
        }

        private void txtDiastolica_LostFocus(object sender, RoutedEventArgs e)
        {

            if (!validaDiastolica())
            {
                txtDiastolica.Text = string.Empty;
                MessageBox.Show("El valor debe estar entre 20 y 150 ", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                txtDiastolica.Dispatcher.BeginInvoke(new Action(() => txtDiastolica.Focus()));
            }
            // Asks for the diastolic value whenever a systolic exists without it, including right
            // after an invalid diastolic was cleared, so two messages can appear in a row.
            if (!string.IsNullOrEmpty(txtSistolica.Text) && string.IsNullOrEmpty(txtDiastolica.Text))
            {
                MessageBox.Show("Debe capturar el valor para la presión arterial diastólica", "SICv3.0", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                txtDiastolica.Dispatcher.BeginInvoke(new Action(() => txtDiastolica.Focus()));
            }

            validaSemaforoHTA();
            validaControlHipertension();
            validaControlSindrome();
        }

        private void txtFecCita_LostFocus(object sender, RoutedEventArgs e)
        {
            validaFecCita(txtFecCita.Text);
        }

        private void txtPeso_LostFocus(object sender, RoutedEventArgs e)
        {
            Paciente paciente = Paciente.getInstance();
            if (!string.IsNullOrEmpty(txtPeso.Text))
            {
                if (tryToParseDouble(txtPeso.Text))
                {
                    // Weight must lie between 20 and 750; an out-of-range value is cleared and
                    // focus returns to the box.
                    if (Convert.ToDouble(txtPeso.Text) < 20 || Convert.ToDouble(txtPeso.Text) > 750)
                    {
                        MessageBox.Show("El valor debe estar entre 20 y 750 ", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        txtPeso.Text = string.Empty;
                        txtPeso.Dispatcher.BeginInvoke(new Action(() => txtPeso.Focus()));
                    }
                    else if (paciente.talla > 0)
                    {
                        // BMI is weight divided by height squared, so talla must be in meters.
                        // Example: 80 kg at 1.70 m gives 80 / 2.89 = 27.68.
                        double tallaCuadrado = paciente.talla * paciente.talla;
                        // The "##.00" format gives two decimals, so 27.68 is shown as typed in the
                        // example above.
                        txtIMC.Text = (Convert.ToDouble(txtPeso.Text) / tallaCuadrado).ToString("##.00");
                        // calculaTFG reruns because its formula uses the weight.
                        calculaTFG();
                    }
                }
                else
                {
                    // Text that is not a number is cleared without a message.
                    txtPeso.Text = string.Empty;
                    txtPeso.Dispatcher.BeginInvoke(new Action(() => txtPeso.Focus()));
                }
            }
            else
            {
                // An empty weight also clears IMC and the obesity label text and resets the
                // overweight light.
                lblCObesidad.Text = string.Empty;
                txtIMC.Text = string.Empty;
                SolidColorBrush mySolidBrush = new SolidColorBrush();
                mySolidBrush.Color = Colors.White;
                sobrepeso.StrokeThickness = 1;
                sobrepeso.Stroke = mySolidBrush;
                sobrepeso.Fill = mySolidBrush;
                lblPreobesidad.Content = string.Empty;
            }
            // Runs in every branch, so the labels always match whatever the box ends up holding.
            validaControlObesidad();
            validaControlSindrome();
        }

        private void dPFecProxCita_LostFocus(object sender, RoutedEventArgs e)
        {
            validaFecProxCita(dPFecProxCita.Text);
        }

        /// <summary>
        /// Three separate failures share one message: format, parsing and range. Example: "39.5"
        /// passes the format and parse checks but fails the 40 limit, while "1000" fails the
        /// format.
        /// </summary>
        private void txtcc_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtcc.Text))
            {
                if (validaFormatoDecimal(txtcc.Text))
                {
                    if (tryToParseDouble(txtcc.Text))
                    {
                        if (Convert.ToDouble(txtcc.Text) < 40
                            || Convert.ToDouble(txtcc.Text) > 250)
                        {
                            MessageBox.Show("El valor debe estar entre 40 y 250 ", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            txtcc.Text = string.Empty;
                            txtcc.Dispatcher.BeginInvoke(new Action(() => txtcc.Focus()));
                        }
                    }
                    else
                    {
                        MessageBox.Show("El valor debe estar entre 40 y 250 ", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        txtcc.Text = string.Empty;
                        txtcc.Dispatcher.BeginInvoke(new Action(() => txtcc.Focus()));
                    }
                }
                else
                {
                    MessageBox.Show("El valor debe estar entre 40 y 250 ", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    txtcc.Text = string.Empty;
                    txtcc.Dispatcher.BeginInvoke(new Action(() => txtcc.Focus()));
                }
            }
            validaControlObesidad();
            validaControlSindrome();
        }

        private void txtGlucemia_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtGlucemia.Text))
            {
                if (tryToParseInt(txtGlucemia.Text))
                {
                    // An out-of-range value is cleared before validarGlucemia runs, so that check
                    // then sees an empty field and shows no message.
                    if (Convert.ToDouble(txtGlucemia.Text) < 20 || Convert.ToDouble(txtGlucemia.Text) > 999)
                    {
                        txtGlucemia.Text = string.Empty;
                        MessageBox.Show("El valor debe estar entre 20 y 999 ", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        txtGlucemia.Dispatcher.BeginInvoke(new Action(() => txtGlucemia.Focus()));
                    }
                    validarGlucemia();
                }
                else
                {
                    txtGlucemia.Text = string.Empty;
                    txtGlucemia.Dispatcher.BeginInvoke(new Action(() => txtGlucemia.Focus()));
                }
            }
            else
            {
                // Clearing glucose also clears the measurement type and the prediabetes light.
                rbAyuno.IsChecked = false;
                rbCasual.IsChecked = false;
                SolidColorBrush mySolidBrush = new SolidColorBrush();
                mySolidBrush.Color = Colors.White;
                prediabetico.StrokeThickness = 1;
                prediabetico.Stroke = mySolidBrush;
                prediabetico.Fill = mySolidBrush;
                lblPrediabetes.Content = string.Empty;
            }
            // Runs after any clearing above, so the labels reflect the final text.
            validaControlDiabetes();
            validaControlSindrome();
        }

        private void txtCTotal_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtCTotal.Text))
            {
                if (tryToParseInt(txtCTotal.Text))
                {
                    // Total cholesterol must lie between 10 and 2000; text that is not an int is
                    // cleared without a message.
                    if (Convert.ToDouble(txtCTotal.Text) < 10 || Convert.ToDouble(txtCTotal.Text) > 2000)
                    {
                        txtCTotal.Text = string.Empty;
                        MessageBox.Show("El valor debe estar entre 10 y 2000", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        txtCTotal.Dispatcher.BeginInvoke(new Action(() => txtCTotal.Focus()));
                    }
                }
                else
                {
                    txtCTotal.Text = string.Empty;
                    txtCTotal.Dispatcher.BeginInvoke(new Action(() => txtCTotal.Focus()));
                }
            }
            validaSemaforoDislipidemia();
            validaControlDislipidemia();

            validaControlSindrome();
        }

        private void txtCLDL_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtCLDL.Text))
            {
                if (tryToParseInt(txtCLDL.Text))
                {
                    // LDL must lie between 10 and 500.
                    if (Convert.ToDouble(txtCLDL.Text) < 10 || Convert.ToDouble(txtCLDL.Text) > 500)
                    {
                        txtCLDL.Text = string.Empty;
                        MessageBox.Show("El valor debe estar entre 10 y 500", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        txtCLDL.Dispatcher.BeginInvoke(new Action(() => txtCLDL.Focus()));
                    }
                }
                else
                {
                    txtCLDL.Text = string.Empty;
                    txtCLDL.Dispatcher.BeginInvoke(new Action(() => txtCLDL.Focus()));
                }
            }
            validaSemaforoDislipidemia();
            validaControlDislipidemia();
            validaControlSindrome();
            // The sum check runs last and does nothing until HDL, LDL and total all hold values.
            validaNoMayorCTotal();
        }

        /// <summary>
        /// Compares HDL plus LDL against total cholesterol and clears both parts when they
        /// disagree.
        /// </summary>
        private void validaNoMayorCTotal()
        {
            if (!string.IsNullOrEmpty(txtCHDL.Text) && !string.IsNullOrEmpty(txtCLDL.Text) && !string.IsNullOrEmpty(txtCTotal.Text))
            {
                double c_hdl = Convert.ToDouble(txtCHDL.Text);
                double c_ldl = Convert.ToDouble(txtCLDL.Text);
                double c_hdl_ldl = c_hdl + c_ldl;
                double c_total = Convert.ToDouble(txtCTotal.Text);
                // The check allows HDL plus LDL to differ from total cholesterol by up to 20.
                // Example: a total of 200 accepts sums from 180 to 220. Failing the check clears
                // both LDL and HDL.
                if (c_hdl_ldl > (c_total + 20) || c_hdl_ldl < (c_total - 20))
                {
                    MessageBox.Show("La suma de CHDL y CLDL no puede ser mayor que Colesterol Total", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    txtCLDL.Text = string.Empty;
                    txtCHDL.Text = string.Empty;
                    txtCLDL.Dispatcher.BeginInvoke(new Action(() => txtCLDL.Focus()));
                }
            }
        }

        private void txtCHDL_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtCHDL.Text))
            {
                // A decimal such as 45.5 passes the keystroke filter but fails tryToParseInt, so
                // it is cleared without a message.
                if (tryToParseInt(txtCHDL.Text))
                {
                    if (Convert.ToDouble(txtCHDL.Text) < 10 || Convert.ToDouble(txtCHDL.Text) > 200)
                    {
                        txtCHDL.Text = string.Empty;
                        MessageBox.Show("El valor debe estar entre 10 y 200", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        txtCHDL.Dispatcher.BeginInvoke(new Action(() => txtCHDL.Focus()));
                    }
                }
                else
                {
                    txtCHDL.Text = string.Empty;
                    txtCHDL.Dispatcher.BeginInvoke(new Action(() => txtCHDL.Focus()));
                }
            }
            validaSemaforoDislipidemia();
            validaControlDislipidemia();
            validaControlSindrome();
            validaNoMayorCTotal();
        }

        private void txtTrigliceridos_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtTrigliceridos.Text))
            {
                if (tryToParseInt(txtTrigliceridos.Text))
                {
                    // Triglycerides must lie between 10 and 2000; an out-of-range value is cleared
                    // after the message.
                    if (Convert.ToDouble(txtTrigliceridos.Text) < 10 || Convert.ToDouble(txtTrigliceridos.Text) > 2000)
                    {
                        MessageBox.Show("El valor debe estar entre 10 y 2000", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        txtTrigliceridos.Text = string.Empty;
                        txtTrigliceridos.Dispatcher.BeginInvoke(new Action(() => txtTrigliceridos.Focus()));
                    }
                }
                else
                {
                    MessageBox.Show("El valor debe estar entre 50 y 800 ", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    txtTrigliceridos.Text = string.Empty;
                    txtTrigliceridos.Dispatcher.BeginInvoke(new Action(() => txtTrigliceridos.Focus()));
                }
            }
            validaSemaforoDislipidemia();
            validaControlDislipidemia();
            validaControlSindrome();
        }

        private void txthba1c_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txthba1c.Text))
            {
                // The format is checked before the range: "6.55" passes the pattern and the 3 to
                // 20 range, while "6,5" fails the pattern.
                if (validaFormatoDecimal(txthba1c.Text))
                {
                    if (tryToParseDouble(txthba1c.Text))
                    {
                        if (Convert.ToDouble(txthba1c.Text) < 3 || Convert.ToDouble(txthba1c.Text) > 20)
                        {
                            MessageBox.Show("El valor debe estar entre 3 y 20", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            txthba1c.Text = string.Empty;
                            txthba1c.Dispatcher.BeginInvoke(new Action(() => txthba1c.Focus()));
                        }
                    }
                    else
                    {
                        MessageBox.Show("El valor debe estar entre 3 y 20", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        txthba1c.Text = string.Empty;
                        txthba1c.Dispatcher.BeginInvoke(new Action(() => txthba1c.Focus()));
                    }
                }
                else
                {
                    MessageBox.Show("El valor debe estar entre 3 y 20", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    txthba1c.Text = string.Empty;
                    txthba1c.Dispatcher.BeginInvoke(new Action(() => txthba1c.Focus()));
                }
            }
            else
            {
                // Emptying HbA1c resets the prediabetes light, and validaControlDiabetes then
                // falls back to glucose.
                SolidColorBrush mySolidBrush = new SolidColorBrush();
                mySolidBrush.Color = Colors.White;
                prediabetico.StrokeThickness = 1;
                prediabetico.Stroke = mySolidBrush;
                prediabetico.Fill = mySolidBrush;
                lblPrediabetes.Content = string.Empty;
            }
            validaControlDiabetes();
            validaControlSindrome();
        }

        private void txtCreatinina_LostFocus(object sender, RoutedEventArgs e)
        {
            // Creatinine must lie between 0.2 and 9. Only an in-range value reruns calculaTFG, and
            // emptying the field clears both renal labels and the light.
            if (!string.IsNullOrEmpty(txtCreatinina.Text))
            {
                if (tryToParseDouble(txtCreatinina.Text))
                {
                    double resultado = Convert.ToDouble(txtCreatinina.Text);
                    if (resultado < 0.2 || resultado > 9)
                    {
                        MessageBox.Show("El valor debe estar entre 0.2 y 9.0", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        txtCreatinina.Text = string.Empty;
                        txtCreatinina.Dispatcher.BeginInvoke(new Action(() => txtCreatinina.Focus()));
                    }
                    else
                    {
                        calculaTFG();
                    }
                }
                else
                {
                    txtCreatinina.Text = string.Empty;
                    txtCreatinina.Dispatcher.BeginInvoke(new Action(() => txtCreatinina.Focus()));
                }
            }
            else
            {
                lblTFG.Content = string.Empty;
                lblRenal.Content = string.Empty;
                SolidColorBrush mySolidBrush = new SolidColorBrush();
                mySolidBrush.Color = Colors.White;
                danioRenal.StrokeThickness = 1;
                danioRenal.Stroke = mySolidBrush;
                danioRenal.Fill = mySolidBrush;
            }
        }

        /// <summary>
        /// Cockcroft-Gault clearance: (140 - age) * weight / (72 * creatinine), times 0.85 when
        /// cveSexo is 1. Example: age 60, weight 70 kg, creatinine 1.0 gives 80 * 70 / 72 = 77.78
        /// ml/min, or 66.11 for cveSexo 1. It returns -1 when creatinine or weight is empty.
        /// </summary>
        private double calculaTFG()
        {
            //TGF Cockroft-Gault =(140 - edad) x (peso en Kg) / ([72] x creatinina plasmática) -> × 0.85 si es mujer.
            double resultado = -1;
            if (!string.IsNullOrEmpty(txtCreatinina.Text) && tryToParseDouble(txtCreatinina.Text))
            {
                double creatinina = Convert.ToDouble(txtCreatinina.Text);
                Paciente paciente = Paciente.getInstance();
                int edad = paciente.edad;
                // With the weight empty nothing is painted and -1 is returned, so the renal labels
                // keep their earlier content.
                if (!string.IsNullOrEmpty(txtPeso.Text))
                {
                    double peso = Convert.ToDouble(txtPeso.Text);
                    // factor stays 0 for any cveSexo other than 0 or 1, so the result is 0 and is
                    // shown as stage 5.
                    double factor = 0;

                    if (paciente.cveSexo == 0)
                    {
                        factor = 1;
                    }
                    else if (paciente.cveSexo == 1)
                    {
                        factor = 0.85;
                    }
                    // The ages are taken from the Paciente singleton as they stand; an age above
                    // 140 gives a negative value, which also lands in stage 5.
                    resultado = (((140 - Convert.ToDouble(edad)) * Convert.ToDouble(peso)) / (72 * (Convert.ToDouble(txtCreatinina.Text.Trim())))) * factor;
                    // The stage decides the color and text, and lblTFG then shows the raw value
                    // with up to two decimals.
                    int cvePad = devuelve_estadio(resultado);
                    mostrarResultTFG(cvePad);
                    lblTFG.Content = "TFG Cockroft Gault = " + resultado.ToString("0.##") + " ml/min ";
                }
            }
            return resultado;
        }

        /// <summary>
        /// This maps a clearance value to the stage shown by mostrarResultTFG: -1 stays -1, 90 and
        /// above is 1, 60 to 89.99 is 2, 30 to 59.99 is 3, and 15 to 29.99 is 4.
        /// </summary>
        public int devuelve_estadio(double TFG)
        {
            // estadio starts at 0. A NaN input matches no test and keeps it; any other number
            // either meets a band or falls below 15.
            int estadio = 0;
            if (TFG == -1) { estadio = -1; }
            else if (TFG >= 90) { estadio = 1; }
            else if (TFG >= 60 & TFG < 90) { estadio = 2; }
            else if (TFG >= 30 & TFG < 60) { estadio = 3; }
            else if (TFG >= 15 & TFG < 30) { estadio = 4; }
            // This test is separate from the else-if chain, so -1 also passes TFG < 15 and ends as
            // stage 5. Stage -1 is never returned.
            if (TFG < 15) { estadio = 5; }
            return estadio;
        }

        /// <summary>
        /// Maps a stage code to a label and a color: 1 is green, 2 is yellow, and 3 to 5 are red.
        /// -1, 0 and unknown codes give white, and stage 0 reuses the stage 1 text.
        /// </summary>
        private void mostrarResultTFG(int estadio)
        {
            SolidColorBrush mySolidBrush = new SolidColorBrush();
            switch (estadio)
            {
                case -1:
                    lblRenal.Content = "Sin medición";
                    mySolidBrush.Color = Colors.White;
                    danioRenal.StrokeThickness = 1;
                    danioRenal.Stroke = mySolidBrush;
                    danioRenal.Fill = mySolidBrush;
                    break;
                case 0:
                    lblRenal.Content = "TFG >= 90: 'Estadio 0-1: TFG ≥ 90'";
                    mySolidBrush.Color = Colors.White;
                    danioRenal.StrokeThickness = 1;
                    danioRenal.Stroke = mySolidBrush;
                    danioRenal.Fill = mySolidBrush;
                   break;
                case 1:
                    lblRenal.Content = "TFG >= 90: 'Estadio 0-1: TFG ≥ 90'";
                    mySolidBrush.Color = Colors.LimeGreen;
                    danioRenal.StrokeThickness = 1;
                    danioRenal.Stroke = mySolidBrush;
                    danioRenal.Fill = mySolidBrush;
                    break;
                case 2:
                    lblRenal.Content = "TFG 60–89: 'Estadio 2: TFG 60 – 89'";
                    mySolidBrush.Color = Colors.Yellow;
                    danioRenal.StrokeThickness = 1;
                    danioRenal.Stroke = mySolidBrush;
                    danioRenal.Fill = mySolidBrush;
                    break;
                case 3:
                    lblRenal.Content = "TFG 30–59: 'Estadio 3: TFG 30 – 59'";
                    mySolidBrush.Color = Colors.Red;
                    danioRenal.StrokeThickness = 1;
                    danioRenal.Stroke = mySolidBrush;
                    danioRenal.Fill = mySolidBrush;
                    break;
                case 4:
                    lblRenal.Content = "TFG 15–29: 'Estadio 4: TFG 15 – 29'";
                    mySolidBrush.Color = Colors.Red;
                    danioRenal.StrokeThickness = 1;
                    danioRenal.Stroke = mySolidBrush;
                    danioRenal.Fill = mySolidBrush;
                    break;
                case 5:
                    lblRenal.Content = "TFG <15: 'Estadio 5: TFG < 15'";
                    mySolidBrush.Color = Colors.Red;
                    danioRenal.StrokeThickness = 1;
                    danioRenal.Stroke = mySolidBrush;
                    danioRenal.Fill = mySolidBrush;
                    break;
                default:
                    lblRenal.Content = "No determinado";
                    mySolidBrush.Color = Colors.White;
                    danioRenal.StrokeThickness = 1;
                    danioRenal.Stroke = mySolidBrush;
                    danioRenal.Fill = mySolidBrush;
                    break;
            }
        }

        private void txtRevPies_LostFocus(object sender, RoutedEventArgs e)
        {
            int valor;
            if (!string.IsNullOrEmpty(txtRevPies.Text))
            {
                if (tryToParseInt(txtRevPies.Text))
                {
                    valor = Convert.ToInt32(txtRevPies.Text);
                    // The typed value selects the combo item with the same cveRevPies.
                    if (valor < 1 || valor > 5)
                    {
                        MessageBox.Show("El valor capturado para revisión de pies es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        txtRevPies.Text = string.Empty;
                        txtRevPies.Dispatcher.BeginInvoke(new Action(() => txtRevPies.Focus()));
                    }
                    else
                    {
                        cmbRevPies.SelectedValue = valor;
                    }
                }
                else
                {
                    MessageBox.Show("El valor capturado para revisión de pies es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    txtRevPies.Text = string.Empty;
                    txtRevPies.Dispatcher.BeginInvoke(new Action(() => txtRevPies.Focus()));
                }
            }
            else
            {
                // Empty text clears the combo selection.
                cmbRevPies.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Copies the selected cveRevPies back into the text box, keeping the two controls in step
        /// in this direction.
        /// </summary>
        private void cmbRevPies_LostFocus(object sender, RoutedEventArgs e)
        {
            if (cmbRevPies.SelectedValue != null)
            {
                txtRevPies.Text = cmbRevPies.SelectedValue.ToString();
            }
        }

        /// <summary>
        /// Checking either type reruns the glucose messages and labels, because the same number is
        /// judged differently for fasting and casual readings.
        /// </summary>
        private void rbAyuno_Checked(object sender, RoutedEventArgs e)
        {
            validarGlucemia();
            validaControlDiabetes();
            validaControlSindrome();
        }

        private void rbCasual_Checked(object sender, RoutedEventArgs e)
        {
            validarGlucemia();
            validaControlDiabetes();
            validaControlSindrome();
        }

        private void txtPeso_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Convert.ToChar throws when e.Text is not exactly one character. Only digits 0 to 9
            // and "." (46) are allowed.
            int ascci = Convert.ToInt32(Convert.ToChar(e.Text)); //presione [,]
            if ((ascci >= 48 && ascci <= 57) || ascci == 46)
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Same filter as txtPeso: digits and "." only.
        /// </summary>
        private void txtcc_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int ascci = Convert.ToInt32(Convert.ToChar(e.Text)); //presione [,]
            if ((ascci >= 48 && ascci <= 57) || ascci == 46)
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Digits only; "." is rejected because the value is later parsed as an int.
        /// </summary>
        private void txtSistolica_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int ascci = Convert.ToInt32(Convert.ToChar(e.Text));
            if (ascci >= 48 && ascci <= 57)
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Digits only, as for the systolic box.
        /// </summary>
        private void txtDiastolica_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int ascci = Convert.ToInt32(Convert.ToChar(e.Text));
            if (ascci >= 48 && ascci <= 57)
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Digits only, since glucose is parsed as an int.
        /// </summary>
        private void txtGlucemia_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int ascci = Convert.ToInt32(Convert.ToChar(e.Text));
            if (ascci >= 48 && ascci <= 57)
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Digits and "." are allowed, since HbA1c takes up to three decimals.
        /// </summary>
        private void txthba1c_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int ascci = Convert.ToInt32(Convert.ToChar(e.Text));
            if ((ascci >= 48 && ascci <= 57) || ascci == 46)
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Digits only, since total cholesterol is parsed as an int.
        /// </summary>
        private void txtCTotal_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int ascci = Convert.ToInt32(Convert.ToChar(e.Text));
            if (ascci >= 48 && ascci <= 57)
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Digits only, since LDL is parsed as an int.
        /// </summary>
        private void txtCLDL_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int ascci = Convert.ToInt32(Convert.ToChar(e.Text));
            if (ascci >= 48 && ascci <= 57)
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Digits and "." pass this filter, but LostFocus then parses the value as an int.
        /// </summary>
        private void txtCHDL_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int ascci = Convert.ToInt32(Convert.ToChar(e.Text));
            if ((ascci >= 48 && ascci <= 57) || ascci == 46)
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Digits only, since triglycerides are parsed as an int.
        /// </summary>
        private void txtTrigliceridos_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int ascci = Convert.ToInt32(Convert.ToChar(e.Text));
            if (ascci >= 48 && ascci <= 57)
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Digits and "." are allowed, since creatinine is a decimal such as 1.2.
        /// </summary>
        private void txtCreatinina_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int ascci = Convert.ToInt32(Convert.ToChar(e.Text));
            if ((ascci >= 48 && ascci <= 57) || ascci == 46)
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Same digit-and-dot filter as the creatinine box.
        /// </summary>
        private void txtMicroalbuminuria_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int ascci = Convert.ToInt32(Convert.ToChar(e.Text));
            if ((ascci >= 48 && ascci <= 57) || ascci == 46)
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }

        private void txtRevPies_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int ascci = Convert.ToInt32(Convert.ToChar(e.Text));
            // Only the digits 1 to 5 (ASCII 49 to 53) are allowed, matching the range checked on
            // LostFocus.
            if (ascci >= 49 && ascci <= 53)
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Each of these buttons only recomputes the clearance; the formula in calculaTFG does not
        /// read them.
        /// </summary>
        private void rbPNegativo_Checked(object sender, RoutedEventArgs e)
        {
            calculaTFG();
        }

        private void rbPPositivo_Checked(object sender, RoutedEventArgs e)
        {
            calculaTFG();
        }

        private void rbP2Positivo_Checked(object sender, RoutedEventArgs e)
        {
            calculaTFG();
        }

        private void rbP3Positivo_Checked(object sender, RoutedEventArgs e)
        {
            calculaTFG();
        }

        private void rbPNoSeSabe_Checked(object sender, RoutedEventArgs e)
        {
            calculaTFG();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Closing the window clears the homonym selection flag.
            Homonimo homonimos = Homonimo.getInstance();
            homonimos.selecciono = false;
        }

        /// <summary>
        /// In this code, Next is enabled only in the read-only case set in Window_Loaded.
        /// </summary>
        private void btnSiguiente_Click(object sender, RoutedEventArgs e)
        {
            siguientePagina();
        }

        /// <summary>
        /// The warning and deletion apply only to a visit with no saved part 1 that is not a new
        /// consultation; otherwise the click does nothing.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            Paciente paciente = Paciente.getInstance();
            if (!paciente.existeCitaPte1 && !paciente.nuevaConsulta)
            {
                MessageBoxResult result = MessageBox.Show("Esta por cerrar la pantalla 'Información de la Cita' por lo que se perderá la información guardada hasta ahora, ¿Desea continuar?", "SICv3.0", MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    // Record type 4 is deleted before the Paciente singleton is reset and the
                    // window closes.
                    new bsnPaciente().eliminarRegistroPaciente(4);
                    // The form is cleared and the singleton reset before the menu window opens, so
                    // the next screen starts with no patient loaded.
                    this.limpiarPantalla();
                    MessageBox.Show("La información del paciente ha sido eliminada.", "SICv3.0", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    Paciente.reset();
                    this.Close();
                    // The menu window is created after this window closes, and the new window
                    // takes over from there.
                    registro menu = new registro();
                    menu.Show();
                }
            }
        }
    }
}
