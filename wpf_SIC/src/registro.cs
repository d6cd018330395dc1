/*
 * Runs the patient registration window. When the shared Paciente singleton already holds a patient
 * key, the stored row is loaded into the form, and fields that were already synchronized are
 * locked. Each field is checked as focus leaves it, and a CURP key is rebuilt from the names,
 * birth date, sex and birth-state code after most changes. Saving goes through grabar:
 * validaCamposRegistro checks the form, llenarCampos copies the controls into Paciente and
 * resolves key collisions, bsnPaciente inserts or updates the row, and siguientePagina opens the
 * next screen modally before closing this one. The Paciente and Homonimo singletons carry state
 * between this window and the search and next-screen windows, and limpiarPantalla and
 * btnCancelar_Click reset Paciente.
 */
namespace wpf_SIC {
    using System;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Interop;
    using wpf_SIC.App_Code.Business;
    using wpf_SIC.App_Code.Entidades;
    using wpf_SIC.Reportes;

    /// <summary>
    /// Interaction logic for registro.xaml
    /// </summary>
    public partial class registro : Window {
        /// <summary>
        /// Builds the form from the shared Paciente. When Paciente carries a cvePaciente, the
        /// stored row is loaded, the patient is marked as existing and the data group is enabled.
        /// Otherwise the form stays empty for a new capture.
        /// </summary>
        public registro() {
            this.InitializeComponent();
            Paciente paciente = Paciente.getInstance();
            // Mode 1 enables Limpiar, Nueva Consulta and Grabar without touching the data group
            // box. Limpiar is turned off again three lines below and stays off until
            // verificarCancelar sees input.
            this.habilitaDeshabilitaBotones(true, 1);
            this.lblClues.Content = varGlobales.clue;
            this.lblUnidadSalud.Content = varGlobales.descripUnidadMed;
            this.btnLimpiar.IsEnabled = false;
            // The state combo has to be filled before cargaRegistro runs, because cargaRegistro
            // sets its SelectedValue, and a value that is not among the items selects nothing.
            this.obtieneEntidad(this.cmbEntidad);
            if (!string.IsNullOrEmpty(paciente.cvePaciente)) {
                // A null table leads to limpiarPantalla in the else branch. A table with zero rows
                // leaves the form untouched.
                DataTable dtPaciente = new bsnPaciente().obtenerDatosPaciente(paciente);
                if (dtPaciente != null) {
                    if (dtPaciente.Rows.Count > 0) {
                        this.cargaRegistro(dtPaciente);
                        paciente.existePaciente = true;
                        // Mode 2 also enables the gbDatosPaciente group, so the loaded fields can
                        // be edited.
                        this.habilitaDeshabilitaBotones(true, 2);
                        // Verificar si el paciente tiene cargado información proveniente de MIDO
                        if (paciente.idOrigen != 1) {
                            // Origin code 2 shows an informational notice. Origin 1 and any other
                            // value show nothing.
                            if (paciente.idOrigen == 2) {
                                MessageBox.Show("Paciente referenciado de MIDO.", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                        }
                    }
                }
                else {
                    // Reached when obtenerDatosPaciente returned null rather than an empty table.
                    this.limpiarPantalla();
                }
            }
        }

        /// <summary>
        /// Referencia el manejo del cerrado de la ventana
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="revert"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hwnd, bool revert);

        /// <summary>
        /// Referencia el manejo del cerrado de la ventana
        /// </summary>
        /// <param name="hMenu"></param>
        /// <param name="position"></param>
        /// <param name="flags"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool DeleteMenu(IntPtr hMenu, uint position, uint flags);

        /// <summary>
        /// Manejo del cerrado de la ventana
        /// </summary>
        private const uint SC_CLOSE = 0xF060;
        /// <summary>
        /// Set to 1 by cargaRegistro each time a stored row is loaded into the form.
        /// </summary>
        public int finicio;

        /// <summary>
        /// Carga inicial de datos de la ventana
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void This_Loaded(object sender, RoutedEventArgs e) {
            // The window handle exists by the time Loaded fires, so the system menu can be fetched
            // here.
            WindowInteropHelper wih = new WindowInteropHelper(this);
            IntPtr menu = GetSystemMenu(wih.Handle, false);
            // Removing SC_CLOSE from the system menu takes away the window's Close command. That
            // leaves Cancelar and the navigation buttons as the ways this code closes the window,
            // and those reset the shared Paciente state or carry it forward.
            DeleteMenu(menu, SC_CLOSE, 0);
            // Caps the calendar popup at today. Dates typed into the picker are checked separately
            // in dPFecNacimiento_LostFocus.
            this.dPFecNacimiento.DisplayDateEnd = DateTime.Now;
            Paciente paciente = Paciente.getInstance();
            this.btnSiguiente.IsEnabled = false;
            // Nueva Consulta needs a loaded patient key. Ver Histórico also needs a positive
            // cveCita.
            this.btnNuevaConsulta.IsEnabled = !string.IsNullOrEmpty(paciente.cvePaciente);
            this.btnVerHistorico.IsEnabled = !string.IsNullOrEmpty(paciente.cvePaciente) && paciente.cveCita > 0;
            this.txtEdad.IsEnabled = false;
            this.txtNumAfiliacion.IsEnabled = false;
            // Restores the picker's placeholder text. See loadFec.
            this.loadFec();
            if (!string.IsNullOrEmpty(paciente.cvePaciente)) {
                // A non-empty fecSincronizacion marks the patient as already synchronized. In that
                // case each field below is enabled only while its stored value is empty, so
                // synchronized data is locked but missing data can still be filled in.
                DataTable dtSincroniza = new bsnPaciente().verificarEstatusSincronizacionConFecha(paciente.cvePaciente);
                if (!string.IsNullOrEmpty(dtSincroniza.Rows[0]["fecSincronizacion"].ToString())) {
                    DataTable dtPaciente = new bsnPaciente().obtenerDatosPaciente(paciente);
                    this.txtNombre.IsEnabled = string.IsNullOrEmpty(dtPaciente.Rows[0]["nombre"].ToString()) ? true : false;
                    this.txtPaterno.IsEnabled = string.IsNullOrEmpty(dtPaciente.Rows[0]["aPaterno"].ToString()) ? true : false;
                    this.txtMaterno.IsEnabled = string.IsNullOrEmpty(dtPaciente.Rows[0]["aMaterno"].ToString()) ? true : false;
                    // The birth date stays editable when it is empty or equals the fixed
                    // placeholder date compared here. Any other stored date locks the picker.
                    this.dPFecNacimiento.IsEnabled = !string.IsNullOrEmpty(dtPaciente.Rows[0]["fecNacimiento"].ToString()) && DateTime.Parse(dtPaciente.Rows[0]["fecNacimiento"].ToString()) != new DateTime(2001, 1, 1) ? false : true;
                    // Evita que las fechas que quedan con el valor inicializado 01/01/2001 no queden registradas el 01/01/2001
                    this.dPFecNacimiento.Text = this.dPFecNacimiento.Text == "01/01/2001" ? string.Empty : dPFecNacimiento.Text;
                    this.txtCURP.IsEnabled = string.IsNullOrEmpty(dtPaciente.Rows[0]["curp"].ToString()) ? true : false;
                    this.txtEdad.IsEnabled = false;
                    this.chkFecEstimada.IsEnabled = false;
                    // A stored cveEntidad of -1 counts as empty, so an unset birth state stays
                    // editable in both the combo and the text box.
                    this.cmbEntidad.IsEnabled = string.IsNullOrEmpty(dtPaciente.Rows[0]["cveEntidad"].ToString()) || Convert.ToInt32(dtPaciente.Rows[0]["cveEntidad"].ToString()) == -1;
                    this.txtEntidad.IsEnabled = string.IsNullOrEmpty(dtPaciente.Rows[0]["cveEntidad"].ToString()) || Convert.ToInt32(dtPaciente.Rows[0]["cveEntidad"].ToString()) == -1;
                    // cargaRegistro copies -1 into the text box for an unset state. That value is
                    // blanked here so the user sees an empty field.
                    this.txtEntidad.Text = this.txtEntidad.Text == "-1" ? string.Empty : this.txtEntidad.Text;
                    // The SPSS box is derived from whether an affiliation number was loaded. Once
                    // it is checked, both the box and the number are locked.
                    this.chkSPSS.IsChecked = string.IsNullOrEmpty(this.txtNumAfiliacion.Text) ? false : true;
                    this.chkSPSS.IsEnabled = this.chkSPSS.IsChecked == true ? false : true;
                    this.txtNumAfiliacion.IsEnabled = this.chkSPSS.IsChecked == true ? false : true;
                    this.txtDomPrim.IsEnabled = string.IsNullOrEmpty(dtPaciente.Rows[0]["domicilioPrimario"].ToString()) ? true : false;
                    this.txtExpendiente.IsEnabled = string.IsNullOrEmpty(dtPaciente.Rows[0]["numExpediente"].ToString()) ? true : false;
                    this.txtTalla.IsEnabled = string.IsNullOrEmpty(dtPaciente.Rows[0]["talla"].ToString()) ? true : false;
                    this.txtDom2.IsEnabled = string.IsNullOrEmpty(dtPaciente.Rows[0]["domicilioSecundario"].ToString()) ? true : false;
                    this.txtNumFijo.IsEnabled = string.IsNullOrEmpty(dtPaciente.Rows[0]["telefonoFijo"].ToString()) ? true : false;
                    this.txtTelefono.IsEnabled = string.IsNullOrEmpty(dtPaciente.Rows[0]["telefono"].ToString()) ? true : false;
                    this.txtEmail.IsEnabled = string.IsNullOrEmpty(dtPaciente.Rows[0]["email"].ToString()) ? true : false;
                    // Ethnicity stays editable only when it is empty or -1, the value
                    // cargaRegistro maps to neither option checked.
                    this.rbEtniaNo.IsEnabled = string.IsNullOrEmpty(dtPaciente.Rows[0]["etnia"].ToString()) || Convert.ToInt32(dtPaciente.Rows[0]["etnia"].ToString()) == -1;
                    this.rbEtniaSi.IsEnabled = string.IsNullOrEmpty(dtPaciente.Rows[0]["etnia"].ToString()) || Convert.ToInt32(dtPaciente.Rows[0]["etnia"].ToString()) == -1;
                    // Sex is locked for synchronized patients whatever value was stored.
                    this.rbHombre.IsEnabled = false;
                    this.rbMujer.IsEnabled = false;
                    this.btnVerHistorico.IsEnabled = true;
                    // Siguiente is disabled at the top of this handler, so only this synchronized
                    // branch turns it on.
                    this.btnSiguiente.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// URL que identifica al evento clic del botón Buscar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBuscar_Click(object sender, RoutedEventArgs e) {
            // The trimmed names are written onto the shared Paciente before buscarPaciente runs,
            // and buscarPaciente receives no arguments.
            Paciente paciente = Paciente.getInstance();
            paciente.nombre = this.txtNombre.Text.Trim();
            paciente.aPaterno = this.txtPaterno.Text.Trim();
            paciente.aMaterno = this.txtMaterno.Text.Trim();
            DataTable dtBusqueda = new bsnPaciente().buscarPaciente();
            if (dtBusqueda.Rows.Count > 0) {
                // This window hides while ResultadoBusqueda is open modally. It is shown again
                // only if Homonimo.selecciono is false after the dialog closes; otherwise it stays
                // hidden.
                this.Hide();
                ResultadoBusqueda resultadoBusqueda = new ResultadoBusqueda();
                resultadoBusqueda.ShowDialog();
                Homonimo homonimo = Homonimo.getInstance();
                if (!homonimo.selecciono) {
                    this.Show();
                }
            }
            else {
                // An empty result leaves the window visible so the user can capture the patient by
                // hand.
                MessageBox.Show("No existe información de registro del Paciente, favor de capturarlo.", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// URL que identifica al evento clic del botón Limpiar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLimpiar_Click(object sender, RoutedEventArgs e) {
            MessageBoxResult res = MessageBox.Show("Se limpiarán los datos capturados en pantalla, ¿Desea continuar?", "Limpiar Pantalla", MessageBoxButton.YesNoCancel);
            // Only Yes clears the form. No and Cancel both leave it untouched.
            if (res == MessageBoxResult.Yes) {
                this.limpiarPantalla();
            }
        }

        /// <summary>
        /// URL que identifica al evento clic del botón Nueva Consulta
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNuevaConsulta_Click(object sender, RoutedEventArgs e) {
            MessageBoxResult res = MessageBox.Show("Se registrará una nueva consulta del paciente, ¿Desea continuar?", "Nueva Consulta", MessageBoxButton.YesNoCancel);
            if (res == MessageBoxResult.Yes) {
                Paciente paciente = Paciente.getInstance();
                // The nuevaConsulta flag travels on the shared Paciente to citasPte1. This window
                // is hidden, not closed, and citasPte1 opens modeless.
                paciente.nuevaConsulta = true;
                this.Hide();
                citasPte1 citapte1 = new citasPte1();
                citapte1.Show();
            }
        }

        /// <summary>
        /// URL que identifica al evento clic del botón Grabar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGrabar_Click(object sender, RoutedEventArgs e) {
            this.grabar();
        }

        /// <summary>
        /// URL que identifica al evento clic del botón Ver Histórico
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnVerHistorico_Click(object sender, RoutedEventArgs e) {
            // The history window opens modeless and the capture report opens modally right after
            // it, so both are on screen together. This handler returns when the report closes.
            ResultadoBusquedaHisto historico = new ResultadoBusquedaHisto();
            historico.Show();
            repPacienteCaptura reporte = new repPacienteCaptura();
            reporte.ShowDialog();
        }

        /// <summary>
        /// URL que identifica al evento clic del botón Siguiente
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSiguiente_Click(object sender, RoutedEventArgs e) {
            this.siguientePagina();
        }

        /// <summary>
        /// URL que identifica al evento perder el foco del control txtNombre
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtNombre_LostFocus(object sender, RoutedEventArgs e) {
            // Accepts letters, accented Latin letters in the U+00C0–U+01FF block, spaces and the
            // characters - . / '. Text that does not match, including empty text, is cleared.
            string patron = "^([ \u00c0-\u01ffa-zA-Z-./'])+$";
            Regex regex = new Regex(patron);
            if (!regex.IsMatch(this.txtNombre.Text.Trim())) {
                this.txtNombre.Text = string.Empty;
            } else {
                // Only uppercase accented vowels and Ü are replaced with plain letters. Lowercase
                // accented letters stay as typed.
                this.txtNombre.Text = this.txtNombre.Text.Replace("Á", "A").Replace("É", "E").Replace("Í", "I").Replace("Ó", "O").Replace("Ú", "U").Replace("Ü", "U");
            }
            // Trimming after the check keeps leading and trailing spaces out of the CURP builder.
            this.txtNombre.Text = this.txtNombre.Text.Trim();

            // The name, date, state and sex handlers all regenerate the CURP. generaCURP returns
            // an empty string until all its inputs are present, which blanks the CURP box.
            this.txtCURP.Text = this.generaCURP();
            // Enables Cancelar and Limpiar once any key field has content.
            this.verificarCancelar();
        }
        /// <summary>
        /// URL que identifica al evento perder el foco del control txtPaterno
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPaterno_LostFocus(object sender, RoutedEventArgs e) {
            string patron = "^([ \u00c0-\u01ffa-zA-Z-./'])+$";
            Regex regex = new Regex(patron);
            // Same character rule as the given name. An empty or non-matching paternal surname is
            // cleared.
            if (!regex.IsMatch(this.txtPaterno.Text.Trim())) {
                this.txtPaterno.Text = string.Empty;
            } else {
                this.txtPaterno.Text = this.txtPaterno.Text.Replace("Á", "A").Replace("É", "E").Replace("Í", "I").Replace("Ó", "O").Replace("Ú", "U").Replace("Ü", "U");
            }
            this.txtPaterno.Text = this.txtPaterno.Text.Trim();

            // A paternal surname of exactly two letters is padded with X inside generaCURP.
            this.txtCURP.Text = this.generaCURP();
            this.verificarCancelar();
        }
        /// <summary>
        /// URL que identifica al evento perder el foco del control txtMaterno
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtMaterno_LostFocus(object sender, RoutedEventArgs e) {

            // An empty maternal surname becomes X before validation. X passes the pattern and
            // later turns into XX inside generaCURP.
            this.txtMaterno.Text = string.IsNullOrEmpty(txtMaterno.Text) ? "X" : txtMaterno.Text;

            string patron = "^([ \u00c0-\u01ffa-zA-Z-./'])+$";
            Regex regex = new Regex(patron);
            if (!regex.IsMatch(this.txtMaterno.Text.Trim())) {
                this.txtMaterno.Text = string.Empty;
            } else {
                // Only uppercase accented vowels and Ü are normalized, as in the other name
                // fields.
                this.txtMaterno.Text = this.txtMaterno.Text.Replace("Á", "A").Replace("É", "E").Replace("Í", "I").Replace("Ó", "O").Replace("Ú", "U").Replace("Ü", "U");
            }
            this.txtMaterno.Text = this.txtMaterno.Text.Trim();
            this.txtCURP.Text = this.generaCURP();
            this.verificarCancelar();
        }
        /// <summary>
        /// URL que identifica al evento perder el foco del control dPFecNacimiento
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dPFecNacimiento_LostFocus(object sender, RoutedEventArgs e) {
            // An empty picker goes to the else branch, which clears the age and restores the
            // placeholder text.
            if (!string.IsNullOrEmpty(this.dPFecNacimiento.Text)) {
                // fechaMayorQue compares the picker text, read as DD/MM/AAAA, with today's date
                // formatted dd/MM/yyyy. A birth date later than today goes to the outer else
                // branch.
                if (!utileriaFechas.operacionesFechas.getInstance().fechaMayorQue("DD/MM/AAAA", this.dPFecNacimiento.Text, DateTime.Now.ToString("dd/MM/yyyy"))) {
                    DateTime hoy = DateTime.Today;
                    DateTime cumpleanos = Convert.ToDateTime(this.dPFecNacimiento.Text);

                    // The year difference is the age the patient reaches this year. If this year's
                    // birthday is still ahead, one is subtracted. Example: born in year Y with the
                    // birthday not yet reached in year Y+24 gives 24 - 1 = 23.
                    int edad = hoy.Year - cumpleanos.Year;
                    if (cumpleanos > hoy.AddYears(-edad)) edad--;

                    // Ages from 10 to 130 inclusive are accepted. The non-short-circuit & behaves
                    // like && here because both sides are plain comparisons.
                    if (edad >= 10 & edad <= 130) {
                        this.txtEdad.Text = Convert.ToString(edad);
                        this.txtCURP.Text = this.generaCURP();
                    } else {
                        MessageBox.Show("La edad no puede ser menor a 10 años o mayor a 130 años", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Information);
                        this.dPFecNacimiento.Text = string.Empty;
                        this.txtEdad.Text = string.Empty;
                        // Focus is queued through the dispatcher so it runs after the current
                        // focus change finishes. A direct Focus call inside LostFocus would be
                        // followed by the move to the next control.
                        dPFecNacimiento.Dispatcher.BeginInvoke(new Action(() => dPFecNacimiento.Focus()));
                        // Clearing the text removes the placeholder, so loadFec puts it back.
                        this.loadFec();
                    }
                } else {
                    MessageBox.Show("La fecha de nacimiento debe ser menor a la fecha actual", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Information);
                    this.dPFecNacimiento.Text = string.Empty;
                    this.txtEdad.Text = string.Empty;
                    dPFecNacimiento.Dispatcher.BeginInvoke(new Action(() => dPFecNacimiento.Focus()));
                    this.loadFec();

                }
            }
            else {
                // An empty date also clears the age, so the two fields never disagree.
                this.dPFecNacimiento.Text = string.Empty;
                this.txtEdad.Text = string.Empty;
                this.loadFec();
            }
            this.verificarCancelar();
        }
        /// <summary>
        /// URL que identifica al evento perder el foco del control txtCURP
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCURP_LostFocus(object sender, RoutedEventArgs e) {

        }
        /// <summary>
        /// URL que identifica al evento perder el foco del control txtEdad
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtEdad_LostFocus(object sender, RoutedEventArgs e) {
            // [0-99] is the digit class, so this accepts one or two digits. Three digits, letters
            // or empty text clear the box.
            string patron = "^[0-99]{1,2}$";
            Regex regex = new Regex(patron);
            if (!regex.IsMatch(this.txtEdad.Text.Trim())) {
                this.txtEdad.Text = string.Empty;
            } else {
                if (!string.IsNullOrEmpty(this.txtEdad.Text)) {
                    Int16 edad = Convert.ToInt16(this.txtEdad.Text);
                    // Ages under 20 clear both the age and the birth date, and focus returns to
                    // the date picker.
                    if (edad < 20) {
                        MessageBox.Show("La edad no puede ser menor a 20 años", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Information);
                        this.dPFecNacimiento.Text = string.Empty;
                        this.txtEdad.Text = string.Empty;
                        this.dPFecNacimiento.Dispatcher.BeginInvoke(new Action(() => dPFecNacimiento.Focus()));
                        this.loadFec();
                    }
                }
            }
        }
        /// <summary>
        /// URL que identifica al evento perder el foco del control txtTalla
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtTalla_LostFocus(object sender, RoutedEventArgs e) {
            if (!string.IsNullOrEmpty(this.txtTalla.Text)) {
                // Accepts 1 or 2, optionally followed by a dot and one or two digits. Example:
                // 1.75 matches; 0.9 and 175 do not.
                string expresion = "^[1-2]([.][0-9]{1,2})?$";
                Regex regex = new Regex(expresion);
                Match match = regex.Match(this.txtTalla.Text);
                if (!match.Success) {
                    //En sintaxis no "encuentra" con la expresión regular que validan entonces vacía el textbox.
                    this.txtTalla.Text = string.Empty;
                    this.txtTalla.Dispatcher.BeginInvoke(new Action(() => txtTalla.Focus()));

                } else {
                    //En sintaxis es válido, se verifica que esté en un rango más o menos válido.
                    if (Convert.ToDouble(this.txtTalla.Text) < 0.5 || Convert.ToDouble(this.txtTalla.Text) > 2.1) {
                        this.txtTalla.Text = string.Empty;
                        this.txtTalla.Dispatcher.BeginInvoke(new Action(() => txtTalla.Focus()));
                    }
                }
            } else {
                //En caso de que el campo estuviese vacío, no hay nada que hacer aquí. Se valida si fue obligatorio al grabar.
            }
            // Talla is one of the fields verificarCancelar watches.
            this.verificarCancelar();
        }
        /// <summary>
        /// URL que identifica al evento perder el foco del control txtNumFijo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtNumFijo_LostFocus(object sender, RoutedEventArgs e) {
            // Non-empty numbers shorter than 10 characters trigger a warning and a refocus. The
            // text is kept so the user can correct it.
            if (!string.IsNullOrEmpty(txtNumFijo.Text) && txtNumFijo.Text.Length < 10) {
                MessageBox.Show("El número de teléfono fijo debe tener al menos 10 caracteres", "Campo requerido", MessageBoxButton.OK, MessageBoxImage.Information);
                this.txtNumFijo.Dispatcher.BeginInvoke(new Action(() => txtNumFijo.Focus()));
            }
        }

        /// <summary>
        /// URL que identifica al evento perder el foco del control txtTelefono
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtTelefono_LostFocus(object sender, RoutedEventArgs e) {
            // Same length rule as the landline: the text stays and focus returns to the box.
            if (!string.IsNullOrEmpty(txtTelefono.Text) && txtTelefono.Text.Length < 10) {
                MessageBox.Show("El número de teléfono celular debe tener al menos 10 caracteres", "Campo requerido", MessageBoxButton.OK, MessageBoxImage.Information);
                this.txtTelefono.Dispatcher.BeginInvoke(new Action(() => txtTelefono.Focus()));
            }
        }

        /// <summary>
        /// URL que identifica al evento perder el foco del control txtEmail
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtEmail_LostFocus(object sender, RoutedEventArgs e) {
            if (!string.IsNullOrEmpty(this.txtEmail.Text)) {
                // An invalid address is cleared and focus returns. An empty address is allowed and
                // is not checked.
                if (!this.validacionEmail(this.txtEmail.Text)) {
                    MessageBox.Show("El correo electrónico capturado es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Information);
                    this.txtEmail.Text = string.Empty;
                    this.txtEmail.Dispatcher.BeginInvoke(new Action(() => txtEmail.Focus()));
                }
            }
        }
        /// <summary>
        /// URL que identifica al evento perder el foco del control txtEntidad
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtEntidad_LostFocus(object sender, RoutedEventArgs e) {
            if (!string.IsNullOrEmpty(this.txtEntidad.Text)) {
                // The box takes digits through its PreviewTextInput, so the text is read as a
                // number; 07 yields 7.
                int cveEntidad = Convert.ToInt32(this.txtEntidad.Text);
                // The accepted range 1 to 32 matches the cases in generaClaveEntidad.
                if (cveEntidad >= 1 && cveEntidad <= 32) {
                    this.cmbEntidad.SelectedValue = cveEntidad;
                    this.txtCURP.Text = this.generaCURP();
                } else {
                    MessageBox.Show("El valor capturado para la entidad de nacimiento es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Information);
                    this.txtEntidad.Text = string.Empty;
                    // An out-of-range value clears both the text box and the combo, so the two
                    // stay in step.
                    this.cmbEntidad.SelectedIndex = -1;
                    this.txtEntidad.Dispatcher.BeginInvoke(new Action(() => txtEntidad.Focus()));
                }
            } else {
                // Emptying the text box also clears the combo selection.
                this.cmbEntidad.SelectedIndex = -1;
            }
            this.verificarCancelar();
        }

        /// <summary>
        /// URL que identifica al evento perder el foco del control cmbEntidad
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbEntidad_LostFocus(object sender, RoutedEventArgs e) {
            if (this.cmbEntidad.SelectedValue != null) {
                string cve = this.cmbEntidad.SelectedValue.ToString();
                // Single-digit keys are zero-padded so the text box shows two digits; 7 becomes
                // 07. generaClaveEntidad reads the padded text back as 7.
                this.txtEntidad.Text = cve.Length == 1 ? "0" + cve : cve;
                this.txtCURP.Text = this.generaCURP();
            }
        }

        /// <summary>
        /// URL que identifica al evento text input del txtEdad
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtEdad_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e) {
            // Codes 48 to 57 are the ASCII digits 0 to 9. Any other character is marked handled
            // and never reaches the box.
            int keyVal = Convert.ToInt32(Convert.ToChar(e.Text));
            if (keyVal >= 48 && keyVal <= 57) {
                e.Handled = false;
            } else {
                e.Handled = true;
            }
        }
        /// <summary>
        /// URL que identifica al evento text input de txtTalla
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtTalla_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e) {
            int keyVal = Convert.ToInt32(Convert.ToChar(e.Text));
            // Digits and code 46, the ASCII dot, are let through for values such as 1.75. The
            // pattern check runs on LostFocus.
            if ((keyVal >= 48 && keyVal <= 57) || keyVal == 46) {
                e.Handled = false;
            } else {
                e.Handled = true;
            }
        }

        /// <summary>
        /// URL que identifica al evento text input de txtNombre
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtNombre_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e) {
            int keyVal = Convert.ToInt32(Convert.ToChar(e.Text));
            // Codes 65 to 90 and 97 to 122 are ASCII A–Z and a–z, and 241 is ñ. Each of those sets
            // Handled to false, so the character reaches the box.
            if (keyVal < 65 || keyVal > 90) {
                if (keyVal < 97 || keyVal > 122) {
                    if (keyVal != 165 && keyVal != 241) /* Ñ - ñ */ {
                        if (keyVal < 45 && keyVal > 47 && keyVal == 161) {
                            e.Handled = true;
                        } else {
                            e.Handled = false;
                        }
                    } else {
                        e.Handled = false;
                    }
                } else {
                    e.Handled = false;
                }
            } else {
                e.Handled = false;
            }
        }

        /// <summary>
        /// URL que identifica al evento text input de txtPaterno
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPaterno_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e) {
            int keyVal = Convert.ToInt32(Convert.ToChar(e.Text));
            if (keyVal < 65 || keyVal > 90) {
                if (keyVal < 97 || keyVal > 122) {
                    if (keyVal != 165 && keyVal != 241) /*Ñ- ñ*/ {
                        if (keyVal < 45 && keyVal > (47)) {
                            e.Handled = true;
                        } else {
                            e.Handled = false;
                        }
                    } else {
                        e.Handled = false;
                    }
                } else {
                    e.Handled = false;
                }
            } else {
                e.Handled = false;
            }
        }
        /// <summary>
        /// URL que identifica al evento text input de txtMaterno
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtMaterno_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e) {
            int keyVal = Convert.ToInt32(Convert.ToChar(e.Text));
            if (keyVal < 65 || keyVal > 90) {
                if (keyVal < 97 || keyVal > 122) {
                    if (keyVal != 165 && keyVal != 241) /*Ñ - ñ*/ {
                        if (keyVal < 45 && keyVal > (47)) {
                            e.Handled = true;
                        } else {
                            e.Handled = false;
                        }
                    } else {
                        e.Handled = false;
                    }
                } else {
                    e.Handled = false;
                }
            } else {
                e.Handled = false;
            }
        }

        /// <summary>
        /// URL que identifica al evento text input del txtTelefono
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtTelefono_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e) {
            int keyVal = Convert.ToInt32(Convert.ToChar(e.Text));
            // Digits only. The minimum length is checked on LostFocus.
            if (keyVal >= 48 && keyVal <= 57) {
                e.Handled = false;
            } else {
                e.Handled = true;
            }
        }

        /// <summary>
        /// URL que identifica al evento text input del txtEntidad
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtEntidad_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e) {
            int keyVal = Convert.ToInt32(Convert.ToChar(e.Text));
            // Digits only. The range 1 to 32 is checked on LostFocus.
            if (keyVal >= 48 && keyVal <= 57) {
                e.Handled = false;
            } else {
                e.Handled = true;
            }
        }
        /// <summary>
        /// URL que identifica al evento selectionchanged de cmbEntidad
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbEntidad_SelectionChanged(object sender, SelectionChangedEventArgs e) {

        }

        /// <summary>
        /// URL que identifica al evento checked de rbhombre
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbHombre_Checked(object sender, RoutedEventArgs e) {
            // Choosing a sex supplies the last missing input generaCURP waits for.
            this.txtCURP.Text = this.generaCURP();
            this.verificarCancelar();
        }

        /// <summary>
        /// URL que identifica al evento checked de rbMujer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbMujer_Checked(object sender, RoutedEventArgs e) {
            this.txtCURP.Text = this.generaCURP();
            this.verificarCancelar();
        }

        /// <summary>
        /// URL que identifica al evento checked de chkSPSS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkSPSS_Checked(object sender, RoutedEventArgs e) {
            // Checked and Unchecked share this body, and it reads IsChecked itself. Unchecking
            // disables the affiliation number and empties it, so no stale number is saved.
            if (this.chkSPSS.IsChecked == true) {
                this.txtNumAfiliacion.IsEnabled = true;
            } else {
                this.txtNumAfiliacion.IsEnabled = false;
                this.txtNumAfiliacion.Text = string.Empty;
            }
        }
        /// <summary>
        /// URL que identifica al evento unchecked de chkSPSS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkSPSS_Unchecked(object sender, RoutedEventArgs e) {
            // Same body as chkSPSS_Checked, so either event leaves the affiliation box consistent
            // with the check state.
            if (this.chkSPSS.IsChecked == true) {
                this.txtNumAfiliacion.IsEnabled = true;
            } else {
                this.txtNumAfiliacion.IsEnabled = false;
                this.txtNumAfiliacion.Text = string.Empty;
            }
        }

        /// <summary>
        /// URL que identifica al evento grabarsubsecuente
        /// </summary>
        private void grabarsubsecuente() {
            // Se consume la clase paciente para asignar los valores de los campos y se manda a guardar
            Paciente paciente = Paciente.getInstance();
            // Reached from llenarCampos once a homonym key has been placed on
            // paciente.cvePaciente. The names, birth date and estimated-date flag were already
            // copied there, so this copies the remaining controls and inserts the row.
            if (this.validaCamposRegistro()) {
                // On the homonym paths pacExistente is still false here, so the insert goes ahead.
                // llenarCampos sets it to true only after this returns.
                if (!paciente.pacExistente) {
                    // A checked SPSS box stores affiliation code 15. Unchecked stores -1.
                    paciente.cveAfiliacion = this.chkSPSS.IsChecked == true ? 15 : -1;
                    paciente.numAfiliacion = this.txtNumAfiliacion.Text;
                    // Convert.ToInt32 of a null SelectedValue is 0, so no selection is stored as
                    // -1.
                    paciente.cveentidad = Convert.ToInt32(this.cmbEntidad.SelectedValue) <= 0 ? -1 : Convert.ToInt32(this.cmbEntidad.SelectedValue);
                    paciente.edad = this.recuperaEdad(this.txtEdad);
                    paciente.numExpediente = this.txtExpendiente.Text;
                    // rbMujer is the first argument, so mujer is 1, hombre is 0 and neither is -1.
                    // cargaRegistro reads cveSexo back with the same mapping.
                    paciente.cveSexo = this.asignaCveRdBtn(this.rbMujer, this.rbHombre);
                    // validaCamposRegistro has already required a non-empty talla before this
                    // parse.
                    paciente.talla = Double.Parse(this.txtTalla.Text);
                    paciente.curp = this.txtCURP.Text;
                    paciente.etnia = this.asignaCveRdBtn(this.rbEtniaSi, this.rbEtniaNo);
                    paciente.domicilioPrimario = this.txtDomPrim.Text;
                    paciente.domicilioSecundario = this.txtDom2.Text;
                    paciente.telefono = this.txtTelefono.Text;
                    paciente.telefonoFijo = this.txtNumFijo.Text;
                    paciente.email = this.txtEmail.Text;
                    // Formatting DateTime.Now to whole seconds and parsing it back with the same
                    // culture drops the fractional seconds from the stored timestamp.
                    paciente.fecActualizacion = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", CultureInfo.CurrentCulture);
                    paciente.fecCaptura = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", CultureInfo.CurrentCulture);
                    paciente.cveEstatus = 1;
                    paciente.cveEstatusSis = 0;
                    // After a successful insert, the appointment and antecedent flags start from
                    // zero for the next screens. siguientePagina then blocks until those screens
                    // close.
                    if (new bsnPaciente().grabarRegistroPaciente(paciente)) {
                        paciente.existePaciente = true;
                        paciente.cveCita = 0;
                        paciente.existeAntecedentesPersonales = false;
                        paciente.existeAntecedentesFamiliares = false;
                        paciente.existeCitaPte1 = false;
                        paciente.existeCitaPte2 = false;
                        this.siguientePagina();
                    }

                }
            }
        }

        /// <summary>
        /// URL que identifica al evento grabar
        /// </summary>
        private void grabar() {
            // Se consume la clase paciente para asignar los valores de los campos y se manda a guardar
            Paciente paciente = Paciente.getInstance();
            // The new-patient branch runs when there is no key yet. The update branch runs for a
            // loaded patient that is not marked deceased. Any other state does nothing after
            // validation.
            if (this.validaCamposRegistro()) {
                if (string.IsNullOrEmpty(paciente.cvePaciente)) {
                    // llenarCampos generates the key, resolves collisions and may itself insert a
                    // homonym or load an existing record.
                    this.llenarCampos(paciente);
                    // llenarCampos sets pacExistente when a collision was resolved by loading a
                    // record or inserting a homonym, so no second insert happens here. A deceased
                    // patient sets defuncion and is not inserted either.
                    if (!paciente.pacExistente && !paciente.defuncion) {
                        paciente.cveEstatus = 1;
                        paciente.cveEstatusSis = 0;
                        paciente.fecCaptura = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", CultureInfo.CurrentCulture);
                        paciente.fecActualizacion = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", CultureInfo.CurrentCulture);
                        if (new bsnPaciente().grabarRegistroPaciente(paciente)) {
                            paciente.existePaciente = true;
                            // pacExistente is set together with existePaciente so the stored
                            // record is treated as existing.
                            paciente.pacExistente = true;
                            paciente.cveCita = 0;
                            paciente.existeAntecedentesPersonales = false;
                            paciente.existeAntecedentesFamiliares = false;
                            paciente.existeCitaPte1 = false;
                            paciente.existeCitaPte2 = false;
                            this.siguientePagina();
                        }
                    }
                } else if (paciente.existePaciente == true && !paciente.defuncion) {
                    this.llenarCampos(paciente);
                    // An empty synchronization status keeps status 1. Any status text means the
                    // row was synchronized before, so the update is stored with status 3.
                    if (string.IsNullOrEmpty(new bsnPaciente().verificarEstatusSincronizacion(paciente))){
                        paciente.cveEstatus = 1;
                    } else {
                        paciente.cveEstatus = 3;
                    }                    
                    paciente.fecActualizacion = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", CultureInfo.CurrentCulture);
                    // The update keeps the key that was loaded into Paciente. llenarCampos does
                    // not regenerate it because existePaciente is true.
                    if (new bsnPaciente().actualizarRegistroPaciente(paciente)) {
                        this.siguientePagina();
                    }
                }
            }
        }

        /// <summary>
        /// URL que identifica al evento siguientePagina
        /// </summary>
        private void siguientePagina() {
            // Oculta la pantalla actual y muestra antecedentes_personales_familiares
            this.Hide();
            antecedentes_personales_familiares antecedentesPersonalesFamiliaches = new antecedentes_personales_familiares();
            // ShowDialog blocks until the next screen closes, and only then does this window
            // close. Callers such as llenarCampos therefore resume and run their remaining lines
            // after the whole next screen is finished.
            antecedentesPersonalesFamiliaches.ShowDialog();
            this.Close();
        }

        /// <summary>
        /// URL que identifica al evento validaCamposRegistro
        /// </summary>
        private bool validaCamposRegistro() {
            // Checks run in the order written. The first failure shows its message, moves focus to
            // the field and returns false. Convert.ToInt32 of a null SelectedValue is 0, so an
            // unselected combo fails this first check.
            if (Convert.ToInt32(this.cmbEntidad.SelectedValue) <= 0) {
                MessageBox.Show("Favor de seleccionar la entidad de nacimiento", "Campo requerido", MessageBoxButton.OK, MessageBoxImage.Information);
                this.cmbEntidad.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(this.txtEntidad.Text)) {
                MessageBox.Show("Favor de capturar la entidad de nacimiento", "Campo requerido", MessageBoxButton.OK, MessageBoxImage.Information);
                // An empty state text box sends focus to the combo, whose LostFocus refills the
                // text box.
                this.cmbEntidad.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(this.dPFecNacimiento.Text)) {
                MessageBox.Show("Favor de capturar la fecha de nacimiento", "Campo requerido", MessageBoxButton.OK, MessageBoxImage.Information);
                this.dPFecNacimiento.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(this.txtNombre.Text)) {
                MessageBox.Show("Favor de capturar un Nombre(s)", "Campo requerido", MessageBoxButton.OK, MessageBoxImage.Information);
                this.txtNombre.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(this.txtPaterno.Text)) {
                MessageBox.Show("Favor de capturar el Apellido Paterno", "Campos requerido", MessageBoxButton.OK, MessageBoxImage.Information);
                this.txtPaterno.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(this.txtMaterno.Text)) {
                MessageBox.Show("Favor de capturar el Apellido Materno", "Campos requerido", MessageBoxButton.OK, MessageBoxImage.Information);
                this.txtMaterno.Focus();
                return false;
            }
            // At least one sex must be chosen. The same choice is also what lets generaCURP build
            // a key.
            if (this.rbHombre.IsChecked == false && this.rbMujer.IsChecked == false) {
                MessageBox.Show("Favor de seleccionar el sexo", "Campo requerido", MessageBoxButton.OK, MessageBoxImage.Information);
                this.rbHombre.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(this.txtTalla.Text)) {
                MessageBox.Show("Favor de capturar la talla", "Campo requerido", MessageBoxButton.OK, MessageBoxImage.Information);
                this.txtTalla.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(this.txtDomPrim.Text)) {
                MessageBox.Show("Favor de capturar el domicilio primario", "Campo requerido", MessageBoxButton.OK, MessageBoxImage.Information);
                this.txtDomPrim.Focus();
                return false;
            }
            // An affiliation number is required only while SPSS is checked, and it must then be at
            // least 10 characters.
            if (this.chkSPSS.IsChecked == true) {
                if (string.IsNullOrEmpty(this.txtNumAfiliacion.Text)) {
                    MessageBox.Show("Favor de capturar el número de afiliación SPSS", "Campo requerido", MessageBoxButton.OK, MessageBoxImage.Information);
                    this.txtNumAfiliacion.Focus();
                    return false;
                }
                if (this.txtNumAfiliacion.Text.Length < 10) {
                    MessageBox.Show("El número de afiliación SPSS debe tener al menos 10 caracteres", "Campo requerido", MessageBoxButton.OK, MessageBoxImage.Information);
                    this.txtNumAfiliacion.Focus();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// URL que identifica al evento validacionEmail
        /// </summary>
        /// <param name="email"></param>
        private bool validacionEmail(string email) {
            string expresion;
            expresion = "\\w+([-+.']\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*";
            if (Regex.IsMatch(email, expresion)) {
                if (Regex.Replace(email, expresion, String.Empty).Length == 0) {
                    return true;
                } else {
                    return false;
                }
            } else {
                return false;
            }
        }

        /// <summary>
        /// URL que identifica al evento cveRdBtn
        /// </summary>
        /// <param name="rd1"></param>
        /// <param name="rd2"></param>
        private int asignaCveRdBtn(RadioButton rd1, RadioButton rd2) {
            // Returns 1 when the first button is checked, 0 when the second is, and -1 when
            // neither is. This is the inverse of habilitaRbtn.
            int res = 0;
            if (rd1.IsChecked == true) {
                res = 1;
            } else if (rd2.IsChecked == true) {
                res = 0;
            } else {
                res = -1;
            }
            return res;
        }

        /// <summary>
        /// URL que identifica al evento llenarCampos
        /// </summary>
        /// <param name="paciente"></param>
        private void llenarCampos(Paciente paciente) {
            // Names and birth date are copied first because generaIdPaciente and the homonym
            // queries below read them from paciente.
            paciente.nombre = this.txtNombre.Text;
            paciente.aPaterno = this.txtPaterno.Text;
            paciente.aMaterno = this.txtMaterno.Text;
            // validaCamposRegistro has already required a non-empty date, so this parse sees
            // picker text.
            paciente.fecNacimiento = DateTime.Parse(this.dPFecNacimiento.Text);
            paciente.fecEstimada = this.chkFecEstimada.IsChecked == true ? 1 : 0;
            paciente.cveentidad = Convert.ToInt32(this.cmbEntidad.SelectedValue) <= 0 ? -1 : Convert.ToInt32(this.cmbEntidad.SelectedValue);
            paciente.edad = this.recuperaEdad(this.txtEdad);
            // A key is generated only for a patient not yet marked existing. A loaded patient
            // keeps its stored key.
            if (!paciente.existePaciente) {
                paciente.cvePaciente = new bsnPaciente().generaIdPaciente(paciente);
            }
            // A positive existe means the generated key is already stored, which sends the save
            // into the homonym branches below. existeDef is checked against that same key.
            Int32 existe = new bsnPaciente().existePaciente(paciente.cvePaciente);
            Int32 existeDef = new bsnPaciente().defuncion(paciente.cvePaciente);
            if (existe > 0) {
                // This branch runs only while no collision has been resolved yet and the stored
                // key has no positive defunción value.
                if (!paciente.pacExistente && existeDef <= 0) {
                    Int32 existeHomonimos = new bsnPaciente().countPacienteHomonimos(paciente);
                    // With exactly one similar patient, the user chooses between loading that
                    // record, registering a homonym, or cancelling. Any other count goes to the
                    // Homonimo-driven branch.
                    if (existeHomonimos == 1) {
                        MessageBoxResult mensajeCargaPaciente = MessageBox.Show("El paciente ya existe en la base de datos local, ¿Desea cargar su información?. " +
                        "\r\r" + "Si da clic en el botón 'Sí' entonces se mostrará la información del paciente existente en la base de datos local y podrá actualizar su información que no haya sido sincronizada para aquellos campos que sean editables. " +
                        "\r\r" + "Si da clic en el botón 'No' entonces se dará de alta un paciente homónimo con los datos capturados. " +
                        "\r\r" + " Si da clic en el botón 'Cancelar' entonces regresará a la pantalla inicial.", "SIC v3.0", MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation);
                        if (mensajeCargaPaciente == MessageBoxResult.Yes) {
                            DataTable dtPacienteExistente = new bsnPaciente().obtenerDatosPacienteExistente(paciente);
                            if (dtPacienteExistente != null && dtPacienteExistente.Rows.Count > 0) {
                                // The stored key replaces the generated one after the last
                                // appointment is looked up. The form is refilled, and the patient
                                // becomes existing, so the next Grabar uses grabar's update
                                // branch.
                                paciente.cveCita = new bsnPaciente().ultimaCita(dtPacienteExistente.Rows[0]["cvePaciente"].ToString());
                                this.cargaRegistro(dtPacienteExistente);
                                paciente.cvePaciente = dtPacienteExistente.Rows[0]["cvePaciente"].ToString();
                                paciente.existePaciente = true;
                                this.habilitaDeshabilitaBotones(true, 2);
                            }
                        } else if (mensajeCargaPaciente == MessageBoxResult.No) {
                            MessageBoxResult mensajeGeneraPaciente = MessageBox.Show("Se dará de alta un paciente homónimo con los datos capturados. ¿Desea continuar?.", "SIC v3.0", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                            if (mensajeGeneraPaciente == MessageBoxResult.Yes) {
                                // A new hashed key is used only if it is non-empty and not already
                                // stored. If it fails either check, nothing is saved on this path
                                // and the field copy below still runs.
                                string cvePaciente = this.generaRandomUltimoDigito(paciente);
                                if (!string.IsNullOrEmpty(cvePaciente) && new bsnPaciente().existePaciente(cvePaciente) == 0) {
                                    paciente.cvePaciente = string.Empty;
                                    paciente.cvePaciente = cvePaciente;
                                    // Inserts with the new key and opens the next screen. Control
                                    // returns here only after that screen closes.
                                    this.grabarsubsecuente();
                                }
                            } else if (mensajeGeneraPaciente == MessageBoxResult.No) {
                                // Clearing resets the form and the shared patient, and the return
                                // skips the field copy below.
                                this.limpiarPantalla();
                                return;
                            }
                        } else if (mensajeCargaPaciente == MessageBoxResult.Cancel) {
                            // Cancel clears the form and returns without copying fields.
                            this.limpiarPantalla();
                            return;
                        }
                    } else {
                        Homonimo homonimo = Homonimo.getInstance();
                        // When nothing was selected in the search dialog and no new patient was
                        // requested, the user is offered the list of similar patients.
                        if (homonimo.selecciono == false && homonimo.generaNuevoPaciente == false) {
                            MessageBoxResult mensajeHomonimos = MessageBox.Show("Existe más de un paciente con datos personales similares (CLUES, nombre(s), apellido paterno, edad) en la base de datos local, ¿Desea verlos?", "SIC v3.0", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                            if (mensajeHomonimos == MessageBoxResult.Yes) {
                                // paciente.homonimo is set before ResultadoBusqueda opens modally.
                                // If a row is picked there, this window is hidden.
                                DataTable dtHomonimos = new bsnPaciente().buscarPacienteHomonimo();
                                if (dtHomonimos.Rows.Count > 0) {
                                    paciente.homonimo = true;
                                    ResultadoBusqueda resultados = new ResultadoBusqueda();
                                    resultados.ShowDialog();
                                    if (homonimo.selecciono == true) {
                                        this.Hide();
                                    }
                                }
                            } else {
                                // Declining the list leads to the same homonym confirmation and
                                // hashed-key insert as the single-match path.
                                MessageBoxResult resulMensajeHomonimo = MessageBox.Show("Se dará de alta un paciente homónimo con los datos capturados. ¿Desea continuar?.", "SIC v3.0", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                                if (resulMensajeHomonimo == MessageBoxResult.Yes) {
                                    string cvePaciente = this.generaRandomUltimoDigito(paciente);
                                    if (!string.IsNullOrEmpty(cvePaciente) && new bsnPaciente().existePaciente(cvePaciente) == 0) {
                                        paciente.cvePaciente = string.Empty;
                                        paciente.cvePaciente = cvePaciente;
                                        this.grabarsubsecuente();
                                    }
                                } else if (resulMensajeHomonimo == MessageBoxResult.No) {
                                    this.limpiarPantalla();
                                    return;
                                }
                            }
                        } else if (homonimo.selecciono == false && homonimo.generaNuevoPaciente == true) {
                            MessageBoxResult resulMensajeHomoGuarda = MessageBox.Show("Se dará de alta un paciente homónimo con los datos capturados. ¿Desea continuar?.", "SIC v3.0", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                            if (resulMensajeHomoGuarda == MessageBoxResult.Yes) {
                                string cvePaciente = this.generaRandomUltimoDigito(paciente);
                                if (!string.IsNullOrEmpty(cvePaciente) && new bsnPaciente().existePaciente(cvePaciente) == 0) {
                                    paciente.cvePaciente = string.Empty;
                                    paciente.cvePaciente = cvePaciente;
                                    this.grabarsubsecuente();
                                    // The request flag is cleared once a fresh key has been used,
                                    // so a later save does not repeat this branch.
                                    homonimo.generaNuevoPaciente = false;
                                }
                            } else if (resulMensajeHomoGuarda == MessageBoxResult.No) {
                                this.limpiarPantalla();
                                return;
                            }
                        }
                    }
                    // Setting pacExistente makes grabar skip its own insert after this returns.
                    // The record was already inserted by grabarsubsecuente or loaded from the
                    // database, or the user chose to view the list.
                    paciente.pacExistente = true;
                } else if (!paciente.pacExistente && existeDef == 3) {
                    paciente.defuncion = true;
                    this.limpiarPantalla();
                    MessageBox.Show("No se permite el reingreso de pacientes dados de baja por defunción", "Paciente dado de baja", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
            }
            // The remaining fields are copied on every path that did not return early, including
            // when the key was not found (existe of 0).
            paciente.telefono = this.txtTelefono.Text;
            paciente.cveAfiliacion = this.chkSPSS.IsChecked == true ? 15 : -1;
            paciente.numAfiliacion = this.txtNumAfiliacion.Text;
            paciente.cveSexo = this.asignaCveRdBtn(this.rbMujer, this.rbHombre);
            paciente.curp = this.txtCURP.Text;
            paciente.numExpediente = this.txtExpendiente.Text;
            paciente.etnia = this.asignaCveRdBtn(this.rbEtniaSi, this.rbEtniaNo);
            // The talla was validated as non-empty before llenarCampos was called.
            paciente.talla = Double.Parse(this.txtTalla.Text);
            paciente.domicilioPrimario = this.txtDomPrim.Text;
            paciente.domicilioSecundario = this.txtDom2.Text;
            paciente.fecActualizacion = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", CultureInfo.CurrentCulture);
            paciente.cveentidad = Convert.ToInt32(this.cmbEntidad.SelectedValue) <= 0 ? -1 : Convert.ToInt32(this.cmbEntidad.SelectedValue);
            paciente.email = this.txtEmail.Text;
            paciente.telefonoFijo = this.txtNumFijo.Text;

        }

        /// <summary>
        /// URL que identifica al evento recuperaEdad
        /// </summary>
        /// <param name="txt"></param>
        private int recuperaEdad(TextBox txt) {
            int edad = -1;
            // Returns the typed age, or -1 when the box is empty or holds more than 110. Example:
            // 45 gives 45, and 120 gives -1.
            if (!string.IsNullOrEmpty(this.txtEdad.Text) && (Convert.ToInt32(this.txtEdad.Text) <= 110)) {
                edad = Convert.ToInt32(txt.Text);
            }
            return edad;
        }

        /// <summary>
        /// Clears only controls that are enabled, so fields locked for a synchronized patient keep
        /// their values. Buttons then return to the new-capture state, the placeholder is restored,
        /// and the shared Paciente is reset last.
        /// </summary>
        private void limpiarPantalla() {
            this.chkFecEstimada.IsChecked = false;
            if (this.txtEmail.IsEnabled) {
                this.txtEmail.Text = string.Empty;
            }
            if (this.txtTelefono.IsEnabled) {
                this.txtTelefono.Text = string.Empty;
            }
            if (this.chkSPSS.IsEnabled) {
                this.chkSPSS.IsChecked = false;
            }
            if (this.txtNumAfiliacion.IsEnabled) {
                this.txtNumAfiliacion.Text = string.Empty;
            }
            if (this.txtCURP.IsEnabled) {
                this.txtCURP.Text = string.Empty;
            }
            if (this.txtExpendiente.IsEnabled) {
                this.txtExpendiente.Text = string.Empty;
            }
            if (this.txtTalla.IsEnabled) {
                this.txtTalla.Text = string.Empty;
            }
            if (this.rbEtniaSi.IsEnabled) {
                this.rbEtniaSi.IsChecked = false;
            }
            if (this.rbEtniaNo.IsEnabled) {
                this.rbEtniaNo.IsChecked = false;
            }
            if (this.cmbEntidad.IsEnabled) {
                this.cmbEntidad.SelectedIndex = -1;
                this.txtEntidad.Text = string.Empty;
            }
            if (this.txtNombre.IsEnabled) {
                this.txtNombre.Text = string.Empty;
            }
            if (this.txtPaterno.IsEnabled) {
                this.txtPaterno.Text = string.Empty;
            }
            if (this.txtMaterno.IsEnabled) {
                this.txtMaterno.Text = string.Empty;
            }
            if (this.dPFecNacimiento.IsEnabled) {
                // The age is cleared together with the date so the two never disagree.
                this.dPFecNacimiento.Text = string.Empty;
                this.txtEdad.Text = string.Empty;
            }
            if (this.rbHombre.IsEnabled) {
                this.rbHombre.IsChecked = false;
            }
            if (this.rbMujer.IsEnabled) {
                this.rbMujer.IsChecked = false;
            }
            if (this.txtDomPrim.IsEnabled) {
                this.txtDomPrim.Text = string.Empty;
            }
            if (this.txtDom2.IsEnabled) {
                this.txtDom2.Text = string.Empty;
            }
            if (this.txtNumFijo.IsEnabled) {
                this.txtNumFijo.Text = string.Empty;
            }
            // Nueva Consulta, Siguiente and Ver Histórico need a loaded patient, so they are
            // disabled. Grabar stays available for a new capture.
            this.btnNuevaConsulta.IsEnabled = false;
            this.btnSiguiente.IsEnabled = false;
            this.btnVerHistorico.IsEnabled = false;
            this.btnGrabar.IsEnabled = true;
            this.loadFec();
            // The shared Paciente is reset after the controls are cleared.
            Paciente.reset();
        }

        /// <summary>
        /// Both modes set Limpiar, Nueva Consulta and Grabar. Only mode 2 also switches the
        /// gbDatosPaciente group box.
        /// </summary>
        private void habilitaDeshabilitaBotones(bool habilitado, int numCarga) {
            this.btnLimpiar.IsEnabled = habilitado;
            this.btnNuevaConsulta.IsEnabled = habilitado;
            this.btnGrabar.IsEnabled = habilitado;
            if (numCarga == 2) {
                this.gbDatosPaciente.IsEnabled = habilitado;
            }
        }
        /// <summary>
        /// Value 1 checks the first button, 0 checks the second, and -1 clears both. Any other
        /// value leaves both buttons as they were.
        /// </summary>
        private void habilitaRbtn(RadioButton rbSi, RadioButton rbNo, int valor) {
            if (valor == 1) {
                rbSi.IsChecked = true;
                rbNo.IsChecked = false;
            } else if (valor == 0) {
                rbSi.IsChecked = false;
                rbNo.IsChecked = true;
            } else if (valor == -1) {
                rbSi.IsChecked = false;
                rbNo.IsChecked = false;
            }
        }

        /// <summary>
        /// Reads only row 0, so the table must have at least one row. Callers check the row count
        /// first or come from a non-empty lookup.
        /// </summary>
        private void cargaRegistro(DataTable dtPaciente) {
            this.txtTelefono.Text = dtPaciente.Rows[0]["telefono"].ToString();
            this.txtNombre.Text = dtPaciente.Rows[0]["nombre"].ToString();
            this.txtPaterno.Text = dtPaciente.Rows[0]["aPaterno"].ToString();
            this.txtMaterno.Text = dtPaciente.Rows[0]["aMaterno"].ToString();
            this.dPFecNacimiento.Text = dtPaciente.Rows[0]["fecNacimiento"].ToString();
            // A stored age of -1, the value recuperaEdad saves for unknown or out-of-range ages,
            // is shown as empty.
            this.txtEdad.Text = Convert.ToInt32(dtPaciente.Rows[0]["edad"]) == -1 ? string.Empty : dtPaciente.Rows[0]["edad"].ToString();
            this.txtExpendiente.Text = dtPaciente.Rows[0]["numExpediente"].ToString();
            // A talla that does not convert to a positive integer is shown as empty.
            this.txtTalla.Text = Convert.ToInt32(dtPaciente.Rows[0]["talla"]) > 0 ? dtPaciente.Rows[0]["talla"].ToString() : string.Empty;
            // cveSexo 1 checks Mujer, 0 checks Hombre and -1 checks neither. This mirrors
            // asignaCveRdBtn(rbMujer, rbHombre) used when saving.
            this.habilitaRbtn(this.rbMujer, this.rbHombre, Convert.ToInt32(dtPaciente.Rows[0]["cveSexo"].ToString()));
            this.finicio = 1;
            this.habilitaRbtn(this.rbEtniaSi, this.rbEtniaNo, Convert.ToInt32(dtPaciente.Rows[0]["etnia"].ToString()));
            this.txtDomPrim.Text = dtPaciente.Rows[0]["domicilioPrimario"].ToString();
            this.txtDom2.Text = dtPaciente.Rows[0]["domicilioSecundario"].ToString();
            // Any affiliation code other than -1, such as the 15 stored on save, checks the SPSS
            // box.
            this.chkSPSS.IsChecked = Convert.ToInt32(dtPaciente.Rows[0]["cveAfiliacion"]) == -1 ? false : true;
            this.txtNumAfiliacion.Text = dtPaciente.Rows[0]["numAfiliacion"].ToString();
            // An empty stored state becomes -1 for the combo.
            this.cmbEntidad.SelectedValue = string.IsNullOrEmpty(dtPaciente.Rows[0]["cveEntidad"].ToString()) ? "-1" : dtPaciente.Rows[0]["cveEntidad"].ToString();
            // Single-character keys are zero-padded, so 5 shows as 05. The two-character value -1
            // is copied as is and blanked later in This_Loaded for synchronized patients.
            this.txtEntidad.Text = dtPaciente.Rows[0]["cveEntidad"].ToString().Length == 1 ? "0" + dtPaciente.Rows[0]["cveEntidad"].ToString() : dtPaciente.Rows[0]["cveEntidad"].ToString();
            this.chkFecEstimada.IsChecked = Convert.ToInt32(dtPaciente.Rows[0]["fecEstimada"]) == 1 ? true : false;
            this.txtEmail.Text = dtPaciente.Rows[0]["email"].ToString();
            this.txtNumFijo.Text = dtPaciente.Rows[0]["telefonoFijo"].ToString();
            this.txtCURP.Text = dtPaciente.Rows[0]["curp"].ToString();
        }

        private void loadFec() {
            try {
                // Looks up the DatePicker's non-public _textBox field and its non-public Watermark
                // property by name. If either lookup returns null, nothing changes.
                System.Reflection.FieldInfo fi = dPFecNacimiento.GetType().GetField("_textBox", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (fi != null) {
                    DatePickerTextBox d = (DatePickerTextBox)fi.GetValue(dPFecNacimiento);
                    if (d != null) {
                        System.Reflection.PropertyInfo pi = d.GetType().GetProperty("Watermark", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                        if (pi != null) { pi.SetValue(d, "fecha", null); }
                    }
                }
            } catch (Exception ex) {
                // Any reflection failure is swallowed, and the picker keeps whatever placeholder
                // it had.
                ex.Message.ToString();
            }
        }
        /// <summary>
        /// Binds the combo to the state table's view. The descripcion column is displayed and the
        /// cveEntidad column is the SelectedValue used across this window.
        /// </summary>
        public void obtieneEntidad(ComboBox cmb) {
            DataTable dtEntidad = new bsnPaciente().obtieneEntidad();
            cmb.ItemsSource = dtEntidad.DefaultView;
            cmb.DisplayMemberPath = "descripcion";
            cmb.SelectedValuePath = "cveEntidad";
        }

        /// <summary>
        /// privado que genera un cvepaciente aleatorio para el homonimo.
        /// </summary>
        /// <param name="paciente"></param>
        private string generaRandomUltimoDigito(Paciente paciente) {
            // Returns an empty string when the patient has no key yet. Callers treat an empty
            // result as a failed attempt and save nothing.
            string cvePacienteHash = string.Empty;
            if (!string.IsNullOrEmpty(paciente.cvePaciente)) {
                string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
                // Picks one character from the 36 letters and digits with a new Random on each
                // call.
                var random = new Random();
                var result = new string(
                    Enumerable.Repeat(chars, 1)
                              .Select(s => s[random.Next(s.Length)])
                              .ToArray());
                // The hashed text is the unit's clue, given name, paternal surname, age and the
                // random character. Only that character varies between calls, so the same patient
                // data can produce at most 36 distinct keys.
                string cadena = varGlobales.clue + paciente.nombre + paciente.aPaterno + paciente.edad + result;
                //7er - Generacion del Hash
                System.Security.Cryptography.HashAlgorithm algoritmo = System.Security.Cryptography.HashAlgorithm.Create("SHA-256");
                byte[] bytes = Encoding.UTF8.GetBytes(cadena);
                byte[] hash_bytes = algoritmo.ComputeHash(bytes);
                // SHA-256 yields 32 bytes, which Base64 encodes as 44 characters ending in one =
                // sign.
                cvePacienteHash = Convert.ToBase64String(hash_bytes);
            }
            return cvePacienteHash;
        }
        /// <summary>
        /// Returns H, M or X for the CURP. Inside generaCURP a sex is required before this is
        /// called, so the X branch is not reached from there.
        /// </summary>
        private string generaSexo() {
            string res = string.Empty;
            if (this.rbHombre.IsChecked == true) {
                res = "H";
            } else if (this.rbMujer.IsChecked == true) {
                res = "M";
            } else {
                res = "X";
            }
            return res;
        }
        /// <summary>
        /// Maps state keys 1 to 32 to the two-letter codes used in the CURP, and any other number
        /// to an empty string. A zero-padded text such as 07 converts to 7, and non-numeric text
        /// throws, which generaCURP's catch absorbs.
        /// </summary>
        private string generaClaveEntidad(string cveEntidad) {
            string res = string.Empty;
            int cve = Convert.ToInt32(cveEntidad);
            switch (cve) {
                case 1:
                    res = "AS";
                    break;
                case 2:
                    res = "BC";
                    break;
                case 3:
                    res = "BS";
                    break;
                case 4:
                    res = "CC";
                    break;
                case 5:
                    res = "CL";
                    break;
                case 6:
                    res = "CM";
                    break;
                case 7:
                    res = "CS";
                    break;
                case 8:
                    res = "CH";
                    break;
                case 9:
                    res = "DF";
                    break;
                case 10:
                    res = "DG";
                    break;
                case 11:
                    res = "GT";
                    break;
                case 12:
                    res = "GR";
                    break;
                case 13:
                    res = "HG";
                    break;
                case 14:
                    res = "JC";
                    break;
                case 15:
                    res = "MC";
                    break;
                case 16:
                    res = "MN";
                    break;
                case 17:
                    res = "MS";
                    break;
                case 18:
                    res = "NT";
                    break;
                case 19:
                    res = "NL";
                    break;
                case 20:
                    res = "OC";
                    break;
                case 21:
                    res = "PL";
                    break;
                case 22:
                    res = "QT";
                    break;
                case 23:
                    res = "QR";
                    break;
                case 24:
                    res = "SP";
                    break;
                case 25:
                    res = "SL";
                    break;
                case 26:
                    res = "SR";
                    break;
                case 27:
                    res = "TC";
                    break;
                case 28:
                    res = "TS";
                    break;
                case 29:
                    res = "TL";
                    break;
                case 30:
                    res = "VZ";
                    break;
                case 31:
                    res = "YN";
                    break;
                case 32:
                    res = "ZS";
                    break;
            }
            return res;
        }

        /// <summary>
        /// privado que genera la curp de un paciente.
        /// </summary>
        private string generaCURP() {
            // Returns an empty string unless the paternal and maternal surnames, given name, birth
            // date and state key are all present and a sex is chosen. Any exception is also
            // swallowed into an empty or partly built result.
            string curp = string.Empty;
            //AAArr -YYMMDD - SV -LLL - Hm
            try {
                string cveEntidad = string.Empty;
                if (!string.IsNullOrEmpty(this.txtEntidad.Text)) {
                    cveEntidad = this.txtEntidad.Text;
                }
                if (!string.IsNullOrEmpty(this.txtPaterno.Text) && !string.IsNullOrEmpty(this.txtMaterno.Text) &&
                    !string.IsNullOrEmpty(this.txtNombre.Text) && !string.IsNullOrEmpty(this.dPFecNacimiento.Text) &&
                    !string.IsNullOrEmpty(cveEntidad)) {
                    // Removes the MA. DE LOS prefix before trimming; MA. DE LOS ANGELES becomes
                    // ANGELES.
                    string nombre = this.txtNombre.Text.Replace("MA. DE LOS", "");
                    string n100 = nombre.Trim();
                    // A leading Ñ is replaced with X in each name part. The Replace calls further
                    // down then turn any remaining Ñ into X as well.
                    string apaterno = this.txtPaterno.Text.Substring(0, 1) == "Ñ" ? "X" + this.txtPaterno.Text.Substring(1, (this.txtPaterno.Text.Length) - 1) : this.txtPaterno.Text;
                    string amaterno = this.txtMaterno.Text.Substring(0, 1) == "Ñ" ? "X" + this.txtMaterno.Text.Substring(1, (this.txtMaterno.Text.Length) - 1) : this.txtMaterno.Text;
                    string n1001 = n100.Substring(0, 1) == "Ñ" ? "X" + n100.Substring(1, (n100.Trim().Length) - 1) : n100;
                    //Verificar si el campo no tiene al menos 3 caracteres agregar una X
                    if (apaterno.Length == 2) {
                        apaterno += "X";
                    }
                    if (amaterno.Length == 2) {
                        amaterno += "X";
                    }
                    // Slashes, hyphens, dots and Ñ become X in each part before it reaches
                    // construyeCURP.
                    string val1 = apaterno.Replace('/', 'X');
                    string val2 = val1.Replace('-', 'X');
                    string val3 = val2.Replace('.', 'X');
                    string val4 = val3.Replace("Ñ", "X");
                    string val5 = amaterno.Replace('/', 'X');
                    string val6 = val5.Replace('-', 'X');
                    string val7 = val6.Replace('.', 'X');
                    string val8 = val7.Replace("Ñ", "X");
                    // A maternal surname of just X, which is what an empty field becomes on
                    // LostFocus, is passed on as XX.
                    if (val8 == "X") {
                        val8 += "X";
                    }
                    string val9 = n1001.Replace('/', 'X');
                    string val10 = val9.Replace('-', 'X');
                    string val11 = val10.Replace(".", "X");
                    string val12 = val11.Replace("Ñ", "X");
                    // Counts the checked sex buttons. No CURP is built until one of them is
                    // checked.
                    int i = 0;
                    i += this.rbHombre.IsChecked == true ? 1 : 0;
                    i += this.rbMujer.IsChecked == true ? 1 : 0;
                    if (i > 0) {
                        // A given name that is exactly MARIA or JOSE, in any case, is replaced
                        // with XX. A compound name such as MARIA LUISA is passed on unchanged.
                        val12 = val12.ToUpper() == "MARIA" || val12.ToUpper() == "JOSE" ? "XX" : val12;
                        // The birth date is formatted yy/MM/dd and passed to construyeCURP
                        // together with the sex letter and the two-letter state code.
                        curp = new bsnPaciente().construyeCURP(val4, val8, val12, Convert.ToDateTime(this.dPFecNacimiento.Text).ToString("yy/MM/dd"), this.generaSexo(), this.generaClaveEntidad(cveEntidad));
                        // A slash as the second character of the paternal surname replaces the
                        // key's second character with X; ABCD becomes AXCD. A one-character
                        // surname throws here, and the catch returns the key as built so far.
                        if (this.txtPaterno.Text.Substring(1, 1) == "/") {
                            var n1 = curp.Substring(0, 1);
                            var n2 = curp.Substring(2, curp.Length - 2);
                            curp = n1 + "X" + n2;
                        }
                        // Counts vowels in the cleaned paternal surname after its first letter.
                        string resEnt = val4.Substring(1, (val4.Length) - 1);
                        int cveEnt = 0;
                        for (int s = 0; s < resEnt.Length; s++) {
                            string dd = resEnt.Substring(s, 1);
                            if (dd == "A" || dd == "E" || dd == "I" || dd == "O" || dd=="U") {
                                cveEnt += 1;
                            }
                        }
                        // With no such vowel, X is inserted at the second position and the fourth
                        // character is dropped, so the length is kept; ABCDEFG becomes AXBCEFG.
                        if (cveEnt == 0) {
                            var n1 = curp.Substring(0, 1) + "X" + curp.Substring(1, 2);
                            var n2 = curp.Substring(4, curp.Length - 4);
                            curp = n1 + n2;
                        }

                        //VERIFICA SI LA CURP GENERADA NO ES PALABRA INCOVENIENTE
                        string palabraSust;
                        // The four-letter word is the key's first four letters. If a substitute
                        // comes back, it replaces the first four characters of the key.
                        palabraSust = new PalabrasIncovenientes().obtenerPalabraSustituida(curp.Substring(0, 4));
                        // A non-empty substitute replaces the first four characters, and the rest
                        // of the key is kept as is.
                        if (!string.IsNullOrEmpty(palabraSust)) {
                            curp = palabraSust + curp.Substring(4, curp.Length - 4);
                        }

                        //VERIFICA SI LA CURP ES MAYOR A 18 DIGITOS
                        if (curp.Length > 18) {
                            curp = verificaErrorCURP(curp, val4, val8, val12);
                        }


                    }
                }
            } catch (Exception ex) {
                string error = ex.Message.ToString();
            }
            return curp;
        }

        /// <summary>
        /// privado que rearma la curp con las dos primeras letras del paterno, la primera del materno y la primera del nombre, seguidas de 14 caracteres de la curp a partir de la sexta posición
        /// </summary>
        /// <param name="curp"></param>
        /// <param name="paterno"></param>
        /// <param name="materno"></param>
        /// <param name="nombre"></param>
        string verificaErrorCURP(string curp, string paterno, string materno, string nombre) {
            string curpSubs = string.Empty;
            // Builds four letters from the first two characters of the paternal surname and the
            // first character of the maternal surname and of the given name. It then appends 14
            // characters starting at index 5, giving 18 in total. Example: a 19-character key
            // keeps indexes 5 to 18 after the new four letters.
            string v1 = (paterno.Substring(0, 2)) + (materno.Substring(0, 1)) + (nombre.Substring(0, 1));

            curpSubs = v1 + curp.Substring(5, 14);
            return curpSubs;
        }

        /// <summary>
        /// privado que valida que la afiliacion spss sea de mas de 10 digitos
        /// </summary>
        private void txtNumAfiliacion_LostFocus(object sender, RoutedEventArgs e) {
            // Same length warning as the Grabar validation, shown earlier when focus leaves the
            // box. The text is kept.
            if (!string.IsNullOrEmpty(txtNumAfiliacion.Text) && txtNumAfiliacion.Text.Length < 10) {
                MessageBox.Show("El número de afiliación SPSS debe tener al menos 10 caracteres", "Campo requerido", MessageBoxButton.OK, MessageBoxImage.Information);
                this.txtNumAfiliacion.Dispatcher.BeginInvoke(new Action(() => txtNumAfiliacion.Focus()));
            }
        }

        /// <summary>
        /// URL que identifica al evento cancelar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancelar_Click(object sender, RoutedEventArgs e) {
            // Only Yes resets the shared Paciente and closes. No leaves both the form and the
            // shared state untouched.
            MessageBoxResult r = MessageBox.Show("Esta por cerrar la pantalla por lo que se perderá la información capturada, ¿Desea continuar?", "SICv3.0", MessageBoxButton.YesNo);
            if (r == MessageBoxResult.Yes) {
                Paciente.reset();
                this.Close();
            }
        }
        /// <summary>
        /// privado que habilique el boton de cancelar
        /// </summary>
        private void verificarCancelar() {
            // Enables Cancelar and Limpiar as soon as any watched field has content or a sex is
            // chosen. This method never disables them; limpiarPantalla does not disable them
            // either.
            if (!(string.IsNullOrEmpty(this.dPFecNacimiento.Text) &&
                    string.IsNullOrEmpty(this.txtEntidad.Text) &&
                    string.IsNullOrEmpty(this.txtNombre.Text) &&
                    string.IsNullOrEmpty(this.txtPaterno.Text) &&
                    string.IsNullOrEmpty(this.txtMaterno.Text) &&
                    string.IsNullOrEmpty(this.txtTalla.Text) &&
                    string.IsNullOrEmpty(this.txtDomPrim.Text) &&
                    this.rbHombre.IsChecked != true &&
                    this.rbMujer.IsChecked != true)) {
                this.btnCancelar.IsEnabled = true;
                this.btnLimpiar.IsEnabled = true;
            }
        }
    }
}
