/*
 * Drives a WPF form that records, for the patient held by the Paciente singleton, family history
 * as six rows of five checkboxes, ten personal checkboxes, and either a first-admission or a
 * readmission date. The constructor fills the header labels and, when the patient already has a
 * cvePaciente, loads saved rows through the bsn business classes and ticks the matching boxes; a
 * synchronization status of 10 then locks the first-admission controls. Date pickers are validated
 * when they lose focus, and checkbox handlers keep the two dates mutually exclusive and make each
 * row's last column clear and disable the other four. Grabar validates, saves personal history,
 * treatment dates and family history in that order, then opens the next window. The numeric codes
 * written by cargaCapturaAntFamiliares and cargaCapturaAntPersonales must match the ones read back
 * by habilitarCheckBox and habilitarCheckBoxPersonales.
 */
namespace wpf_SIC
{
    using System;
    using System.Data;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using System.Windows.Controls.Primitives;
    using wpf_SIC.App_Code.Business;
    using wpf_SIC.App_Code.Entidades;
    using utileriaFechas;
    using wpf_SIC.Reportes;
    using System.Windows.Threading;
    using System.Reflection;

    public partial class antecedentes_personales_familiares : Window
    {
        #region Miembros de la clase
        /// <summary>
        /// Win32 command identifier of the system-menu Close item; Window_Loaded passes it to
        /// DeleteMenu with flags 0 (by command), so it is matched against item identifiers rather
        /// than menu positions.
        /// </summary>
        private const UInt32 SC_CLOSE = 0xF060;

        /// <summary>
        /// True when synchronization status 10 locked the first-admission checkbox.
        /// </summary>
        private bool ingresoBloqueado;

        /// <summary>
        /// With revert false this returns the window's own system menu handle, which can then be
        /// modified.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hwnd, bool revert);

        /// <summary>
        /// Removes one item from a menu; Window_Loaded uses it to drop Close from this window's
        /// system menu.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool DeleteMenu(IntPtr hMenu, uint position, uint flags);
        #endregion

        /// <summary>
        /// InitializeComponent must run first because every later line uses named controls. Both
        /// pickers start disabled; ticking the matching checkbox enables them. Saved data are
        /// loaded only for a patient that already has a cvePaciente, and the existe flags set on
        /// the singleton decide whether btnGrabar_Click later updates or inserts.
        /// </summary>
        public antecedentes_personales_familiares()
        {
            this.InitializeComponent();
            Paciente paciente = Paciente.getInstance();
            this.lblExp.Content = paciente.numExpediente;
            this.lblPaciente.Content = paciente.nombre + " " + paciente.aPaterno + " " + paciente.aMaterno;
            this.lblClues.Content = varGlobales.clue;
            this.lblUnidadSalud.Content = varGlobales.descripUnidadMed;
            this.dpIngreso.IsEnabled = false;
            // DisplayDateEnd only limits the calendar popup to today; dates typed into the box are
            // checked separately in dpIngreso_LostFocus.
            this.dpIngreso.DisplayDateEnd = DateTime.Now;

            this.dpReingreso.IsEnabled = false;
            this.dpReingreso.DisplayDateEnd = DateTime.Now;
            // Applies the watermark to both empty pickers at startup; Window_Loaded repeats this
            // for any picker whose checkbox is still clear.
            this.loadFec(this.dpIngreso);
            this.loadFec(this.dpReingreso);
            if (!String.IsNullOrEmpty(paciente.cvePaciente))
            {
                // Three separate queries; each table is used only when it is non-null and has
                // rows, so a patient with nothing saved keeps the cleared form and both existe
                // flags unchanged.
                DataTable dtFamiliares = new bsnAntecedentesFamiliares().obtenerAntecedentesFamiliares(paciente.cvePaciente);
                DataTable dtPersonales = new bsnAntecedentesPersonales().obtenerAntecedentesPersonales(paciente.cvePaciente);
                DataTable dtTratamiento = new bsnPaciente().obtieneInicioTratamiento(paciente.cvePaciente);
                if (dtFamiliares != null && dtFamiliares.Rows.Count > 0)
                {
                    // Setting the flag here makes a later save go through actualizaFamiliares
                    // instead of inserting a second set of family rows.
                    paciente.existeAntecedentesFamiliares = true;
                    cargarAntecedentesFamiliares(dtFamiliares);
                }

                if (dtPersonales != null && dtPersonales.Rows.Count > 0)
                {
                    paciente.existeAntecedentesPersonales = true;
                    cargarAntecedentesPersonales(dtPersonales);
                }

                // cargarInicioTratamiento reads only the first row of this table.
                if (dtTratamiento != null && dtTratamiento.Rows.Count > 0)
                {
                    cargarInicioTratamiento(dtTratamiento);
                }
            }

            // Checked after the loaders so this lock overrides the enabled state that
            // cargarInicioTratamiento may have just given to dpIngreso.
            if (!String.IsNullOrEmpty(paciente.cvePaciente))
            {
                int estatus = new bsnPaciente().obtenerEstatusSincronizacionPaciente(paciente.cvePaciente);
                // Status 10 keeps Siguiente usable, freezes the first-admission checkbox and
                // picker, records that in ingresoBloqueado, and disables Cancelar so
                // btnCancelar_Click cannot run for this patient.
                if (estatus == 10)
                {
                    this.btnSiguiente.IsEnabled = true;
                    this.ingresoBloqueado = true;
                    this.chkIngreso.IsEnabled = false;
                    this.dpIngreso.IsEnabled = false;
                    this.btnCancelar.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Uses reflection to reach the DatePicker's non-public _textBox field and set that
        /// DatePickerTextBox's non-public Watermark property to the text shown while the picker is
        /// empty. Callers invoke it after emptying Text. If the field or property is not found
        /// nothing changes, and any exception is caught and discarded so the form carries on
        /// without a watermark.
        /// </summary>
        private void loadFec(DatePicker dp)
        {
            try
            {
                FieldInfo fi = dp.GetType().GetField("_textBox", BindingFlags.NonPublic | BindingFlags.Instance);
                if (fi != null)
                {
                    DatePickerTextBox tb = fi.GetValue(dp) as DatePickerTextBox;
                    if (tb != null)
                    {
                        PropertyInfo pi = tb.GetType().GetProperty("Watermark", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (pi != null)
                        {
                            pi.SetValue(tb, "fecha", null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
        }

        /// <summary>
        /// Clearing only resets the screen; nothing already saved is removed.
        /// </summary>
        private void btnLimpiar_Click(object sender, RoutedEventArgs e)
        {
            this.limpiar();
        }

        /// <summary>
        /// Unticks every family and personal checkbox and restores both picker watermarks, touching
        /// no stored data.
        /// </summary>
        private void limpiar()
        {
            this.chkEnfCardioAbuelos.IsChecked = false;
            this.chkEnfCardioPadres.IsChecked = false;
            this.chkEnfCardioTios.IsChecked = false;
            this.chkEnfCardioHermanos.IsChecked = false;
            this.chkEnfCardioSA.IsChecked = false;

            this.chkHTAabuelos.IsChecked = false;
            this.chkHTApadres.IsChecked = false;
            this.chkHTAtios.IsChecked = false;
            this.chkHTAhermanos.IsChecked = false;
            this.chkHTAsa.IsChecked = false;

            this.chkDMabuelos.IsChecked = false;
            this.chkDMpadres.IsChecked = false;
            this.chkDMtios.IsChecked = false;
            this.chkDMhermanos.IsChecked = false;
            this.chkDMsa.IsChecked = false;

            this.chkDislipAbuelos.IsChecked = false;
            this.chkDislipPadres.IsChecked = false;
            this.chkDislipTios.IsChecked = false;
            this.chkDislipHermanos.IsChecked = false;
            this.chkDislipSA.IsChecked = false;

            this.chkObeAbuelos.IsChecked = false;
            this.chkObePadres.IsChecked = false;
            this.chkObeTios.IsChecked = false;
            this.chkObeHermanos.IsChecked = false;
            this.chkObeNinguno.IsChecked = false;

            this.chkEnfCerebAbuelos.IsChecked = false;
            this.chkEnfCerebPadres.IsChecked = false;
            this.chkEnfCerebTios.IsChecked = false;
            this.chkEnfCerebHermanos.IsChecked = false;
            this.chkEnfCerebSA.IsChecked = false;

            // A date checkbox that is disabled, by the status-10 lock or because the other date is
            // ticked, keeps its tick and its picker text.
            if (this.chkIngreso.IsEnabled)
            {
                this.chkIngreso.IsChecked = false;
                this.dpIngreso.Text = string.Empty;
            }
            if (this.chkReingreso.IsEnabled)
            {
                this.chkReingreso.IsChecked = false;
                this.dpReingreso.Text = string.Empty;
            }

            this.chkEnfCerebro.IsChecked = false;
            this.chkEnfCardio.IsChecked = false;
            this.chkSobrepeso.IsChecked = false;
            this.chkSedentarismo.IsChecked = false;
            this.chkTabaquismo.IsChecked = false;
            this.chkAlcoholismo.IsChecked = false;
            this.chkVIH.IsChecked = false;
            this.chkTuberculosis.IsChecked = false;
            this.chkPostMenopausia.IsChecked = false;
            this.chkTerapiaReemplazo.IsChecked = false;

            // Reapplied last because the date Text may just have been emptied.
            this.loadFec(this.dpIngreso);
            this.loadFec(this.dpReingreso);
        }

        /// <summary>
        /// Returns true when DateTime.Parse accepts the text under the current culture and false on
        /// any exception, including null or unparsable input; the parsed value itself is thrown
        /// away.
        /// </summary>
        private bool esFechaValida(string fecha)
        {
            try
            {
                DateTime.Parse(fecha);
                return true;
            }
            catch (Exception ex) { ex.Message.ToString(); }
            return false;
        }

        /// <summary>
        /// Checks run in this order: the text parses, it is not after today, it is not before 1900,
        /// and it is not earlier than ten years after the patient's fecNacimiento. The first
        /// failing check shows its message, empties the picker, restores the watermark and returns
        /// focus to it. An empty picker only gets its watermark back.
        /// </summary>
        private void dpIngreso_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(this.dpIngreso.Text))
            {
                if (esFechaValida(this.dpIngreso.Text))
                {
                    // Today is formatted as day/month/four-digit year to match the DD/MM/AAAA
                    // pattern passed to operacionesFechas along with the typed text.
                    if (!operacionesFechas.getInstance().fechaMayorQue("DD/MM/AAAA", this.dpIngreso.Text, DateTime.Now.ToString("dd/MM/yyyy")))
                    {
                        if (!operacionesFechas.getInstance().fechaMenorQue("DD/MM/AAAA", this.dpIngreso.Text, "01/01/1900"))
                        {
                            Paciente paciente = Paciente.getInstance();
                            // Example: a birth date on the 15th of month M in year Y gives a
                            // threshold of the 15th of month M in year Y+10, and an admission date
                            // before that threshold is rejected.
                            DateTime minValidY10 = paciente.fecNacimiento.AddYears(10);
                            if (operacionesFechas.getInstance().fechaMenorQue("DD/MM/AAAA", this.dpIngreso.Text, minValidY10.ToString("dd/MM/yyyy")))
                            {
                                MessageBox.Show("La fecha de ingreso no debe ser menor a 10 años de la fecha de nacimiento.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                this.dpIngreso.Text = string.Empty;
                                this.loadFec(this.dpIngreso);
                                // Focus is queued on the dispatcher instead of set directly, so it
                                // runs after the focus change that raised LostFocus has finished
                                // and the user lands back in this picker.
                                this.dpIngreso.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    this.dpIngreso.Focus();
                                }));
                            }
                        }
                        else
                        {
                            MessageBox.Show("La fecha de ingreso no debe ser menor al año 1900.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            this.dpIngreso.Text = string.Empty;
                            this.loadFec(this.dpIngreso);
                            this.dpIngreso.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.dpIngreso.Focus();
                            }));
                        }
                    }
                    else
                    {
                        MessageBox.Show("La fecha de ingreso debe ser menor a la fecha actual.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        this.dpIngreso.Text = string.Empty;
                        this.loadFec(this.dpIngreso);
                        this.dpIngreso.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.dpIngreso.Focus();
                        }));
                    }
                }
                else
                {
                    MessageBox.Show("La fecha de ingreso es inválida.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    this.dpIngreso.Text = string.Empty;
                    this.loadFec(this.dpIngreso);
                    this.dpIngreso.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.dpIngreso.Focus();
                    }));
                }
            }
            else
            {
                loadFec(this.dpIngreso);
            }
        }

        /// <summary>
        /// Applies the same checks as dpIngreso_LostFocus. For a patient with cveCita above 0 it
        /// adds one more: the readmission date may not be earlier than four calendar months after
        /// the latest next-appointment date returned by bsnControl.
        /// </summary>
        private void dpReingreso_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(this.dpReingreso.Text))
            {
                if (esFechaValida(this.dpReingreso.Text))
                {
                    if (!operacionesFechas.getInstance().fechaMayorQue("DD/MM/AAAA", this.dpReingreso.Text, DateTime.Now.ToString("dd/MM/yyyy")))
                    {
                        if (!operacionesFechas.getInstance().fechaMenorQue("DD/MM/AAAA", this.dpReingreso.Text, "01/01/1900"))
                        {
                            #region validarFechas
                            Paciente paciente = Paciente.getInstance();
                            #region validaFehas1
                            DateTime minValidY10 = paciente.fecNacimiento.AddYears(10);
                            if (operacionesFechas.getInstance().fechaMenorQue("DD/MM/AAAA", this.dpReingreso.Text, minValidY10.ToString("dd/MM/yyyy")))
                            {
                                MessageBox.Show("La fecha de ingreso no debe ser menor a 10 años de la fecha de nacimiento.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                this.dpReingreso.Text = string.Empty;
                                this.loadFec(this.dpReingreso);
                                // Both pickers belong to this window's thread and share its
                                // dispatcher, so queuing through dpIngreso still moves focus back
                                // to dpReingreso after the current focus change.
                                this.dpIngreso.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    this.dpReingreso.Focus();
                                }));
                            }
                            #endregion
                            #region validaFehas2
                            else if (paciente.cveCita > 0)
                            {
                                // Reached only when the ten-year check passed, because this sits
                                // in an else-if branch after it.
                                DateTime maxFecProxCita = new wpf_SIC.App_Code.Business.bsnControl().obtieneMaxFechaProxCita(paciente.cvePaciente);
                                // AddMonths counts calendar months, not days. A latest next
                                // appointment on the 10th of month M puts the earliest accepted
                                // readmission on the 10th of month M+4, and the number of days in
                                // between depends on the months crossed.
                                if (DateTime.Parse(this.dpReingreso.Text) < maxFecProxCita.AddMonths(4))
                                {
                                    MessageBox.Show("La fecha de reingreso no puede ser menor a 120 días de la fecha de próxima cita"
                                      , "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                    this.dpReingreso.Text = string.Empty;
                                    this.loadFec(this.dpReingreso);
                                    this.dpIngreso.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        this.dpReingreso.Focus();
                                    }));
                                }

                            }
                            #endregion
                            #endregion
                        }
                        else
                        {
                            MessageBox.Show("La fecha de ingreso no debe ser menor al año 1900.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            this.dpReingreso.Text = string.Empty;
                            this.loadFec(this.dpReingreso);
                            this.dpIngreso.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.dpReingreso.Focus();
                            }));
                        }
                    }
                    else
                    {
                        MessageBox.Show("La fecha de ingreso debe ser menor a la fecha actual.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        this.dpReingreso.Text = string.Empty;
                        this.loadFec(this.dpReingreso);
                        this.dpIngreso.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.dpReingreso.Focus();
                        }));
                    }
                }
                else
                {
                    MessageBox.Show("La fecha de ingreso es inválida.", "Fecha inválida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    this.dpReingreso.Text = string.Empty;
                    this.loadFec(this.dpReingreso);
                    this.dpIngreso.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.dpReingreso.Focus();
                    }));
                }
            }
            else
            {
                loadFec(this.dpReingreso);
            }
        }

        /// <summary>
        /// Saves only after validarCampos passes. Personal history goes first, updated when
        /// existeAntecedentesPersonales is set and otherwise inserted with the flag then set. The
        /// treatment dates come next, then family history by the same rule, and finally navigation.
        /// Because each flag is set after its insert, a second save in the same session takes the
        /// update path.
        /// </summary>
        private void btnGrabar_Click(object sender, RoutedEventArgs e)
        {
            if (validarCampos())
            {
                Paciente paciente = Paciente.getInstance();
                if (paciente.existeAntecedentesPersonales)
                    new bsnAntecedentesPersonales().actualizaAntecedentesFamiliares(cargaCapturaAntPersonales(), paciente.cvePaciente);
                else
                {
                    new bsnAntecedentesPersonales().grabarAntecedentesPersonales(cargaCapturaAntPersonales(), paciente.cvePaciente);
                    paciente.existeAntecedentesPersonales = true;
                }
                // DateTime.Parse uses the current culture, the same parse that esFechaValida
                // accepted on LostFocus. An unticked date is stored on the singleton as January 1
                // of year 1000.
                if ((bool)this.chkIngreso.IsChecked)
                {
                    paciente.fecIngreso = DateTime.Parse(this.dpIngreso.Text);
                }
                else
                {
                    paciente.fecIngreso = new DateTime(1000, 1, 1);
                }
                if ((bool)this.chkReingreso.IsChecked)
                {
                    paciente.fecReingreso = DateTime.Parse(this.dpReingreso.Text);
                }
                else
                {
                    paciente.fecReingreso = new DateTime(1000, 1, 1);
                }
                // actualizarInicioTratamiento receives the whole singleton, so fecIngreso and
                // fecReingreso have to be assigned just before this call.
                new bsnPaciente().actualizarInicioTratamiento(paciente);

                // Same insert-or-update choice as for personal history, driven here by
                // existeAntecedentesFamiliares.
                if (paciente.existeAntecedentesFamiliares)
                    new bsnAntecedentesFamiliares().actualizaFamiliares(this.cargaCapturaAntFamiliares(), paciente.cvePaciente);
                else
                {
                    new bsnAntecedentesFamiliares().grabarAntecedentesFamiliares(this.cargaCapturaAntFamiliares(), paciente.cvePaciente);
                    paciente.existeAntecedentesFamiliares = true;
                }
                siguientePagina();
            }
        }

        /// <summary>
        /// Returns false at the first blocking problem after showing a message and moving focus: no
        /// date checkbox ticked, or a ticked one with an empty picker. An entirely blank family or
        /// personal section is not an error; the user is asked to confirm, and only No stops the
        /// save.
        /// </summary>
        private bool validarCampos()
        {
            if ((bool)!this.chkIngreso.IsChecked && (bool)!this.chkReingreso.IsChecked)
            {
                MessageBox.Show("Debe capturar al menos una fecha de ingreso o reingreso", "Campos requerido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                this.chkIngreso.Focus();
                return false;
            }
            if ((bool)this.chkIngreso.IsChecked && string.IsNullOrEmpty(this.dpIngreso.Text))
            {
                MessageBox.Show("Favor de capturar la fecha de ingreso de inicio al tratamiento", "Campos requerido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                this.dpIngreso.Focus();
                return false;
            }
            if ((bool)this.chkReingreso.IsChecked && string.IsNullOrEmpty(this.dpReingreso.Text))
            {
                MessageBox.Show("Favor de capturar la fecha de reingreso de inicio al tratamiento", "Campos requerido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                this.dpReingreso.Focus();
                return false;
            }
            // All 30 family checkboxes, six rows of five, must be clear for this confirmation to
            // appear; a single tick anywhere skips it.
            if ((bool)!this.chkEnfCardioAbuelos.IsChecked && (bool)!this.chkEnfCardioPadres.IsChecked && (bool)!this.chkEnfCardioTios.IsChecked &&
                (bool)!this.chkEnfCardioHermanos.IsChecked && (bool)!this.chkEnfCardioSA.IsChecked && (bool)!this.chkHTAabuelos.IsChecked
                && (bool)!this.chkHTApadres.IsChecked && (bool)!this.chkHTAtios.IsChecked && (bool)!this.chkHTAhermanos.IsChecked
                 && (bool)!this.chkHTAsa.IsChecked && (bool)!this.chkDMabuelos.IsChecked && (bool)!this.chkDMpadres.IsChecked
                 && (bool)!this.chkDMtios.IsChecked && (bool)!this.chkDMhermanos.IsChecked && (bool)!this.chkDMsa.IsChecked
                 && (bool)!this.chkDislipAbuelos.IsChecked && (bool)!this.chkDislipPadres.IsChecked && (bool)!this.chkDislipTios.IsChecked
                 && (bool)!this.chkDislipHermanos.IsChecked && (bool)!this.chkDislipSA.IsChecked
                 && (bool)!this.chkEnfCerebAbuelos.IsChecked && (bool)!this.chkEnfCerebPadres.IsChecked && (bool)!this.chkEnfCerebTios.IsChecked
                 && (bool)!this.chkEnfCerebHermanos.IsChecked && (bool)!this.chkEnfCerebSA.IsChecked
                 && (bool)!this.chkObeAbuelos.IsChecked && (bool)!this.chkObePadres.IsChecked && (bool)!this.chkObeTios.IsChecked
                 && (bool)!this.chkObeHermanos.IsChecked && (bool)!this.chkObeNinguno.IsChecked
                 )
            {
                MessageBoxResult confirmacion = MessageBox.Show("Todos los campos de antecedentes familiares se dejaron en blanco. ¿Deseas continuar?", "Campos vacíos", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                if (confirmacion == MessageBoxResult.No)
                {
                    return false;
                }
            }
            // Covers the ten personal checkboxes. chkPostMenopausia and chkTerapiaReemplazo count
            // as clear here even when Window_Loaded has disabled them.
            if ((bool)!this.chkEnfCerebro.IsChecked && (bool)!this.chkEnfCardio.IsChecked && (bool)!this.chkSedentarismo.IsChecked
                 && (bool)!this.chkSobrepeso.IsChecked && (bool)!this.chkTabaquismo.IsChecked && (bool)!this.chkAlcoholismo.IsChecked
                 && (bool)!this.chkVIH.IsChecked && (bool)!this.chkTuberculosis.IsChecked && (bool)!this.chkPostMenopausia.IsChecked
                 && (bool)!this.chkTerapiaReemplazo.IsChecked)
            {
                MessageBoxResult confirmacion = MessageBox.Show("Todos los campos de antecedentes personales se dejaron en blanco. ¿Deseas continuar?", "Campos vacíos", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                if (confirmacion == MessageBoxResult.No)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the family record from ticked boxes only, as pairs of cveAntecedente and
        /// cveFamiliar: the row gives cveAntecedente 1 to 6 and the column gives cveFamiliar 1 to
        /// 5. Example: chkDMtios adds (3, 3) and chkObeNinguno adds (5, 5). These pairs must stay
        /// identical to the switch in habilitarCheckBox, or saved data reload into the wrong boxes.
        /// </summary>
        private AntecedentesFamiliares cargaCapturaAntFamiliares()
        {
            AntecedentesFamiliares familiares = new AntecedentesFamiliares();
            agregarAntecedente(familiares, this.chkEnfCardioAbuelos, 1, 1);
            agregarAntecedente(familiares, this.chkEnfCardioPadres, 1, 2);
            agregarAntecedente(familiares, this.chkEnfCardioTios, 1, 3);
            agregarAntecedente(familiares, this.chkEnfCardioHermanos, 1, 4);
            agregarAntecedente(familiares, this.chkEnfCardioSA, 1, 5);

            agregarAntecedente(familiares, this.chkHTAabuelos, 2, 1);
            agregarAntecedente(familiares, this.chkHTApadres, 2, 2);
            agregarAntecedente(familiares, this.chkHTAtios, 2, 3);
            agregarAntecedente(familiares, this.chkHTAhermanos, 2, 4);
            agregarAntecedente(familiares, this.chkHTAsa, 2, 5);

            agregarAntecedente(familiares, this.chkDMabuelos, 3, 1);
            agregarAntecedente(familiares, this.chkDMpadres, 3, 2);
            agregarAntecedente(familiares, this.chkDMtios, 3, 3);
            agregarAntecedente(familiares, this.chkDMhermanos, 3, 4);
            agregarAntecedente(familiares, this.chkDMsa, 3, 5);

            agregarAntecedente(familiares, this.chkDislipAbuelos, 4, 1);
            agregarAntecedente(familiares, this.chkDislipPadres, 4, 2);
            agregarAntecedente(familiares, this.chkDislipTios, 4, 3);
            agregarAntecedente(familiares, this.chkDislipHermanos, 4, 4);
            agregarAntecedente(familiares, this.chkDislipSA, 4, 5);

            agregarAntecedente(familiares, this.chkObeAbuelos, 5, 1);
            agregarAntecedente(familiares, this.chkObePadres, 5, 2);
            agregarAntecedente(familiares, this.chkObeTios, 5, 3);
            agregarAntecedente(familiares, this.chkObeHermanos, 5, 4);
            agregarAntecedente(familiares, this.chkObeNinguno, 5, 5);

            agregarAntecedente(familiares, this.chkEnfCerebAbuelos, 6, 1);
            agregarAntecedente(familiares, this.chkEnfCerebPadres, 6, 2);
            agregarAntecedente(familiares, this.chkEnfCerebTios, 6, 3);
            agregarAntecedente(familiares, this.chkEnfCerebHermanos, 6, 4);
            agregarAntecedente(familiares, this.chkEnfCerebSA, 6, 5);
            return familiares;
        }

        /// <summary>
        /// Personal items use cveAntecedente 7 to 16, following the six family codes. Each code
        /// must match habilitarCheckBoxPersonales; for example, 9 is chkSedentarismo and 10 is
        /// chkSobrepeso in both places.
        /// </summary>
        private AntecedentesPersonales cargaCapturaAntPersonales()
        {
            AntecedentesPersonales personal = new AntecedentesPersonales();
            agregarPersonales(personal, this.chkEnfCerebro, 7);
            agregarPersonales(personal, this.chkEnfCardio, 8);
            agregarPersonales(personal, this.chkSedentarismo, 9);
            agregarPersonales(personal, this.chkSobrepeso, 10);
            agregarPersonales(personal, this.chkTabaquismo, 11);
            agregarPersonales(personal, this.chkAlcoholismo, 12);
            agregarPersonales(personal, this.chkVIH, 13);
            agregarPersonales(personal, this.chkTuberculosis, 14);
            agregarPersonales(personal, this.chkPostMenopausia, 15);
            agregarPersonales(personal, this.chkTerapiaReemplazo, 16);
            return personal;
        }

        /// <summary>
        /// Appends a pair only when the box is ticked, so a form with nothing ticked yields an
        /// empty LAntFamiliares list rather than entries marked false.
        /// </summary>
        private void agregarAntecedente(AntecedentesFamiliares familiares, CheckBox chk, int cveAnt, int cveFam)
        {
            if ((bool)chk.IsChecked)
            {
                familiares.LAntFamiliares.Add(new familiaresXpadecimiento
                {
                    cveAntecedente = cveAnt,
                    cveFamiliar = cveFam
                });
            }
        }

        /// <summary>
        /// A ticked box adds one padecimiento carrying only its code to lAntPersonales; unticked
        /// boxes add nothing.
        /// </summary>
        private void agregarPersonales(AntecedentesPersonales personal, CheckBox chk, int cveAnt)
        {
            if ((bool)chk.IsChecked)
            {
                personal.lAntPersonales.Add(new padecimiento
                {
                    cveAntecedente = cveAnt
                });
            }
        }

        /// <summary>
        /// Each row's cveAntecedente and cveFamiliar columns are converted to int and passed to
        /// habilitarCheckBox. Codes outside the known ranges tick nothing. Loading only adds ticks,
        /// so boxes already checked stay checked.
        /// </summary>
        private void cargarAntecedentesFamiliares(DataTable dtFamiliares)
        {
            int cveAnt;
            int cveFam;
            foreach (DataRow res in dtFamiliares.Rows)
            {
                cveAnt = Convert.ToInt32(res["cveAntecedente"]);
                cveFam = Convert.ToInt32(res["cveFamiliar"]);
                habilitarCheckBox(cveAnt, cveFam);
            }
        }

        /// <summary>
        /// Personal rows carry only cveAntecedente; each one goes through
        /// habilitarCheckBoxPersonales, which ignores unknown codes.
        /// </summary>
        private void cargarAntecedentesPersonales(DataTable dtPersonales)
        {
            int cveAnt;
            foreach (DataRow res in dtPersonales.Rows)
            {
                cveAnt = Convert.ToInt32(res["cveAntecedente"]);
                habilitarCheckBoxPersonales(cveAnt);
            }
        }

        /// <summary>
        /// Uses the first row only. A database null converts to an empty string, so a missing date
        /// leaves its checkbox unticked and its picker disabled, while a present date is placed in
        /// the picker text and ticks its checkbox.
        /// </summary>
        private void cargarInicioTratamiento(DataTable dtTratamiento)
        {

            this.dpIngreso.Text = string.IsNullOrEmpty(dtTratamiento.Rows[0]["fecIngreso"].ToString()) ? string.Empty : dtTratamiento.Rows[0]["fecIngreso"].ToString(); ;
            if (!string.IsNullOrEmpty(this.dpIngreso.Text))
            {
                this.chkIngreso.IsChecked = true;
                this.dpIngreso.IsEnabled = true;
            }
            else
            {
                this.chkIngreso.IsChecked = false;
                this.dpIngreso.IsEnabled = false;
            }

            this.dpReingreso.Text = string.IsNullOrEmpty(dtTratamiento.Rows[0]["fecReingreso"].ToString()) ? string.Empty : dtTratamiento.Rows[0]["fecReingreso"].ToString();
            if (!string.IsNullOrEmpty(this.dpReingreso.Text))
            {
                this.chkReingreso.IsChecked = true;
                this.dpReingreso.IsEnabled = true;
            }
            else
            {
                this.chkReingreso.IsChecked = false;
                this.dpReingreso.IsEnabled = false;
            }

            // Once either date has been saved Cancelar is disabled, which matches
            // btnCancelar_Click acting only for a patient with no saved dates.
            if (!string.IsNullOrEmpty(this.dpIngreso.Text) || !string.IsNullOrEmpty(this.dpReingreso.Text))
            {
                this.btnCancelar.IsEnabled = false;
            }
        }

        /// <summary>
        /// Reverses cargaCapturaAntFamiliares: ant selects the row (1 to 6) and fam the column (1
        /// to 5). Example: (4, 2) ticks chkDislipPadres. It only sets boxes to true and never
        /// clears any, and an unknown ant or fam leaves everything unchanged.
        /// </summary>
        private void habilitarCheckBox(int ant, int fam)
        {
            switch (ant)
            {
                case 1:
                    #region enf cardio
                    switch (fam)
                    {
                        case 1:
                            this.chkEnfCardioAbuelos.IsChecked = true;
                            break;
                        case 2:
                            this.chkEnfCardioPadres.IsChecked = true;
                            break;
                        case 3:
                            this.chkEnfCardioTios.IsChecked = true;
                            break;
                        case 4:
                            this.chkEnfCardioHermanos.IsChecked = true;
                            break;
                        case 5:
                            this.chkEnfCardioSA.IsChecked = true;
                            break;
                    }
                    #endregion
                    break;
                case 2:
                    #region hipertensión
                    switch (fam)
                    {
                        case 1:
                            this.chkHTAabuelos.IsChecked = true;
                            break;
                        case 2:
                            this.chkHTApadres.IsChecked = true;
                            break;
                        case 3:
                            this.chkHTAtios.IsChecked = true;
                            break;
                        case 4:
                            this.chkHTAhermanos.IsChecked = true;
                            break;
                        case 5:
                            this.chkHTAsa.IsChecked = true;
                            break;
                    }
                    #endregion
                    break;
                case 3:
                    #region diabetes
                    switch (fam)
                    {
                        case 1:
                            this.chkDMabuelos.IsChecked = true;
                            break;
                        case 2:
                            this.chkDMpadres.IsChecked = true;
                            break;
                        case 3:
                            this.chkDMtios.IsChecked = true;
                            break;
                        case 4:
                            this.chkDMhermanos.IsChecked = true;
                            break;
                        case 5:
                            this.chkDMsa.IsChecked = true;
                            break;
                    }
                    #endregion
                    break;
                case 4:
                    #region dislipidemia
                    switch (fam)
                    {
                        case 1:
                            this.chkDislipAbuelos.IsChecked = true;
                            break;
                        case 2:
                            this.chkDislipPadres.IsChecked = true;
                            break;
                        case 3:
                            this.chkDislipTios.IsChecked = true;
                            break;
                        case 4:
                            this.chkDislipHermanos.IsChecked = true;
                            break;
                        case 5:
                            this.chkDislipSA.IsChecked = true;
                            break;
                    }
                    #endregion
                    break;
                case 5:
                    #region obesidad
                    switch (fam)
                    {
                        case 1:
                            this.chkObeAbuelos.IsChecked = true;
                            break;
                        case 2:
                            this.chkObePadres.IsChecked = true;
                            break;
                        case 3:
                            this.chkObeTios.IsChecked = true;
                            break;
                        case 4:
                            this.chkObeHermanos.IsChecked = true;
                            break;
                        case 5:
                            this.chkObeNinguno.IsChecked = true;
                            break;
                    }
                    #endregion
                    break;
                case 6:
                    #region enfCerebro
                    switch (fam)
                    {
                        case 1:
                            this.chkEnfCerebAbuelos.IsChecked = true;
                            break;
                        case 2:
                            this.chkEnfCerebPadres.IsChecked = true;
                            break;
                        case 3:
                            this.chkEnfCerebTios.IsChecked = true;
                            break;
                        case 4:
                            this.chkEnfCerebHermanos.IsChecked = true;
                            break;
                        case 5:
                            this.chkEnfCerebSA.IsChecked = true;
                            break;
                    }
                    #endregion
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Maps personal codes 7 to 16 back to their checkboxes, mirroring
        /// cargaCapturaAntPersonales; any other value changes nothing.
        /// </summary>
        private void habilitarCheckBoxPersonales(int ant)
        {
            switch (ant)
            {
                case 7:
                    this.chkEnfCerebro.IsChecked = true;
                    break;
                case 8:
                    this.chkEnfCardio.IsChecked = true;
                    break;
                case 9:
                    this.chkSedentarismo.IsChecked = true;
                    break;
                case 10:
                    this.chkSobrepeso.IsChecked = true;
                    break;
                case 11:
                    this.chkTabaquismo.IsChecked = true;
                    break;
                case 12:
                    this.chkAlcoholismo.IsChecked = true;
                    break;
                case 13:
                    this.chkVIH.IsChecked = true;
                    break;
                case 14:
                    this.chkTuberculosis.IsChecked = true;
                    break;
                case 15:
                    this.chkPostMenopausia.IsChecked = true;
                    break;
                case 16:
                    this.chkTerapiaReemplazo.IsChecked = true;
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Ticks one date checkbox and writes fec as day/month/four-digit year. tipoIngreso 1 fills
        /// the first-admission picker, 2 fills the readmission picker, and any other value does
        /// nothing.
        /// </summary>
        private void habilitarInicioTratamiento(int tipoIngreso, DateTime fec)
        {
            if (tipoIngreso == 1)
            {
                this.chkIngreso.IsChecked = true;
                this.dpIngreso.Text = fec.ToString("dd/MM/yyyy");
            }
            else if (tipoIngreso == 2)
            {
                this.chkReingreso.IsChecked = true;
                this.dpReingreso.Text = fec.ToString("dd/MM/yyyy");
            }
        }

        private void btnAnterior_Click(object sender, RoutedEventArgs e)
        {
            anterior();
        }

        /// <summary>
        /// Opens a new registro window and hides this one instead of closing it, so this instance
        /// stays alive out of view.
        /// </summary>
        private void anterior()
        {
            registro frm = new registro();
            this.Hide();
            frm.Show();
        }

        private void btnSiguiente_Click(object sender, RoutedEventArgs e)
        {
            siguientePagina();
        }

        /// <summary>
        /// Shared by btnSiguiente_Click and the end of a successful save. It builds a new
        /// datos_basales_diagnostico window each time and hides this one.
        /// </summary>
        private void siguientePagina()
        {
            datos_basales_diagnostico frm = new datos_basales_diagnostico();
            this.Hide();
            frm.Show();
        }

        /// <summary>
        /// Ticking first admission enables its picker and moves focus there, and disables both
        /// readmission controls so only one kind of date can be entered.
        /// </summary>
        private void chkIngreso_Checked(object sender, RoutedEventArgs e)
        {
            this.dpIngreso.IsEnabled = true;
            this.dpIngreso.Focus();
            this.chkReingreso.IsEnabled = false;
            this.dpReingreso.IsEnabled = false;
        }

        /// <summary>
        /// Mirror of chkIngreso_Checked: enables and focuses the readmission picker and disables
        /// the first-admission checkbox and picker.
        /// </summary>
        private void chkReingreso_Checked(object sender, RoutedEventArgs e)
        {
            this.dpReingreso.IsEnabled = true;
            this.dpReingreso.Focus(); chkIngreso.IsEnabled = false;
            dpIngreso.IsEnabled = false;
        }

        /// <summary>
        /// Unticking empties the date, disables the picker and makes the readmission checkbox
        /// usable again. The watermark is reapplied because Text was just emptied.
        /// </summary>
        private void chkIngreso_Unchecked(object sender, RoutedEventArgs e)
        {
            this.dpIngreso.Text = string.Empty;
            this.dpIngreso.IsEnabled = false;
            this.chkReingreso.IsEnabled = true;
            this.loadFec(this.dpIngreso);
        }

        /// <summary>
        /// Unlike chkIngreso_Unchecked, this re-enables the other checkbox only while
        /// ingresoBloqueado is false, which keeps the status-10 lock in place.
        /// </summary>
        private void chkReingreso_Unchecked(object sender, RoutedEventArgs e)
        {
            this.dpReingreso.Text = string.Empty;
            this.dpReingreso.IsEnabled = false;
            this.chkIngreso.IsEnabled = !this.ingresoBloqueado;
            this.loadFec(this.dpReingreso);
        }

        /// <summary>
        /// The last column of each family row excludes the other four: ticking it unticks and
        /// disables them, so the screen cannot combine it with another box in that row. The HTA,
        /// DM, Dislip and EnfCereb handlers below follow the same pattern.
        /// </summary>
        private void chkEnfCardioSA_Checked(object sender, RoutedEventArgs e)
        {
            this.chkEnfCardioAbuelos.IsChecked = false;
            this.chkEnfCardioPadres.IsChecked = false;
            this.chkEnfCardioTios.IsChecked = false;
            this.chkEnfCardioHermanos.IsChecked = false;
            this.chkEnfCardioAbuelos.IsEnabled = false;
            this.chkEnfCardioPadres.IsEnabled = false;
            this.chkEnfCardioTios.IsEnabled = false;
            this.chkEnfCardioHermanos.IsEnabled = false;
        }

        /// <summary>
        /// Same exclusion as chkEnfCardioSA_Checked, applied to the four HTA relative boxes.
        /// </summary>
        private void chkHTAsa_Checked(object sender, RoutedEventArgs e)
        {
            this.chkHTAabuelos.IsChecked = false;
            this.chkHTApadres.IsChecked = false;
            this.chkHTAtios.IsChecked = false;
            this.chkHTAhermanos.IsChecked = false;
            this.chkHTAabuelos.IsEnabled = false;
            this.chkHTApadres.IsEnabled = false;
            this.chkHTAtios.IsEnabled = false;
            this.chkHTAhermanos.IsEnabled = false;
        }

        private void chkDMsa_Checked(object sender, RoutedEventArgs e)
        {
            this.chkDMabuelos.IsChecked = false;
            this.chkDMpadres.IsChecked = false;
            this.chkDMtios.IsChecked = false;
            this.chkDMhermanos.IsChecked = false;
            this.chkDMabuelos.IsEnabled = false;
            this.chkDMpadres.IsEnabled = false;
            this.chkDMtios.IsEnabled = false;
            this.chkDMhermanos.IsEnabled = false;
        }

        private void chkDislipSA_Checked(object sender, RoutedEventArgs e)
        {
            this.chkDislipAbuelos.IsChecked = false;
            this.chkDislipPadres.IsChecked = false;
            this.chkDislipTios.IsChecked = false;
            this.chkDislipHermanos.IsChecked = false;
            this.chkDislipAbuelos.IsEnabled = false;
            this.chkDislipPadres.IsEnabled = false;
            this.chkDislipTios.IsEnabled = false;
            this.chkDislipHermanos.IsEnabled = false;
        }

        private void chkEnfCerebSA_Checked(object sender, RoutedEventArgs e)
        {
            this.chkEnfCerebAbuelos.IsChecked = false;
            this.chkEnfCerebPadres.IsChecked = false;
            this.chkEnfCerebTios.IsChecked = false;
            this.chkEnfCerebHermanos.IsChecked = false;
            this.chkEnfCerebAbuelos.IsEnabled = false;
            this.chkEnfCerebPadres.IsEnabled = false;
            this.chkEnfCerebTios.IsEnabled = false;
            this.chkEnfCerebHermanos.IsEnabled = false;
        }

        /// <summary>
        /// Re-enables the four relative checkboxes. They stay unticked because the Checked handler
        /// cleared them, so the user has to tick them again.
        /// </summary>
        private void chkEnfCardioSA_Unchecked(object sender, RoutedEventArgs e)
        {
            this.chkEnfCardioAbuelos.IsEnabled = true;
            this.chkEnfCardioPadres.IsEnabled = true;
            this.chkEnfCardioTios.IsEnabled = true;
            this.chkEnfCardioHermanos.IsEnabled = true;
            this.chkEnfCardioSA.IsChecked = false;
        }

        private void chkHTAsa_Unchecked(object sender, RoutedEventArgs e)
        {
            this.chkHTAabuelos.IsEnabled = true;
            this.chkHTApadres.IsEnabled = true;
            this.chkHTAtios.IsEnabled = true;
            this.chkHTAhermanos.IsEnabled = true;
            this.chkHTAsa.IsChecked = false;
        }

        private void chkDMsa_Unchecked(object sender, RoutedEventArgs e)
        {
            this.chkDMabuelos.IsEnabled = true;
            this.chkDMpadres.IsEnabled = true;
            this.chkDMtios.IsEnabled = true;
            this.chkDMhermanos.IsEnabled = true;
            this.chkDMsa.IsChecked = false;
        }

        private void chkDislipSA_Unchecked(object sender, RoutedEventArgs e)
        {
            this.chkDislipAbuelos.IsEnabled = true;
            this.chkDislipPadres.IsEnabled = true;
            this.chkDislipTios.IsEnabled = true;
            this.chkDislipHermanos.IsEnabled = true;
            this.chkDislipSA.IsChecked = false;
        }

        private void chkEnfCerebSA_Unchecked(object sender, RoutedEventArgs e)
        {
            this.chkEnfCerebAbuelos.IsEnabled = true;
            this.chkEnfCerebPadres.IsEnabled = true;
            this.chkEnfCerebTios.IsEnabled = true;
            this.chkEnfCerebHermanos.IsEnabled = true;
            this.chkEnfCerebSA.IsChecked = false;
        }

        /// <summary>
        /// Runs once the window has a native handle, which WindowInteropHelper needs. Removing
        /// SC_CLOSE from the system menu also disables the title-bar close button, so the window is
        /// left through its own buttons.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowInteropHelper helper = new WindowInteropHelper(this);
            IntPtr menu = GetSystemMenu(helper.Handle, false);
            DeleteMenu(menu, SC_CLOSE, 0);

            Paciente paciente = Paciente.getInstance();
            // When cveSexo is 0 these two checkboxes are disabled. A tick loaded by the
            // constructor stays in place, since only IsEnabled changes here.
            if (paciente.cveSexo == 0)
            {
                this.chkPostMenopausia.IsEnabled = false;
                this.chkTerapiaReemplazo.IsEnabled = false;
            }
            // Watermarks are restored only for pickers whose checkbox is clear, so a loaded date
            // is left as it is.
            if (!(bool)this.chkIngreso.IsChecked)
            {
                this.loadFec(this.dpIngreso);
            }
            if (!(bool)this.chkReingreso.IsChecked)
            {
                this.loadFec(this.dpReingreso);
            }
        }

        /// <summary>
        /// The Ninguno column of the Obe row works like the SA columns: ticking it clears and
        /// disables the other four Obe boxes.
        /// </summary>
        private void chkObeNinguno_Checked(object sender, RoutedEventArgs e)
        {
            this.chkObeAbuelos.IsChecked = false;
            this.chkObePadres.IsChecked = false;
            this.chkObeTios.IsChecked = false;
            this.chkObeHermanos.IsChecked = false;
            this.chkObeAbuelos.IsEnabled = false;
            this.chkObePadres.IsEnabled = false;
            this.chkObeTios.IsEnabled = false;
            this.chkObeHermanos.IsEnabled = false;
        }

        /// <summary>
        /// Re-enables the other four Obe checkboxes without ticking them again.
        /// </summary>
        private void chkObeNinguno_Unchecked(object sender, RoutedEventArgs e)
        {
            this.chkObeAbuelos.IsEnabled = true;
            this.chkObePadres.IsEnabled = true;
            this.chkObeTios.IsEnabled = true;
            this.chkObeHermanos.IsEnabled = true;
            this.chkObeNinguno.IsChecked = false;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Re-reads the saved treatment dates from the database rather than from the screen, using
        /// the first row. It asks for confirmation only when neither date has been saved; if either
        /// exists, the click does nothing. On Yes it calls eliminarRegistroPaciente(1), clears the
        /// form, resets the Paciente singleton, closes this window and opens a new registro window.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            Paciente paciente = Paciente.getInstance();
            DataTable consultarFechas = new bsnPaciente().consultarFechasInicioTratamiento(paciente.cvePaciente);
            string fechaInicio = string.IsNullOrEmpty(consultarFechas.Rows[0]["fecIngreso"].ToString()) ? string.Empty : consultarFechas.Rows[0]["fecIngreso"].ToString();
            string fechaReingreso = string.IsNullOrEmpty(consultarFechas.Rows[0]["fecReingreso"].ToString()) ? string.Empty : consultarFechas.Rows[0]["fecReingreso"].ToString();
            if (string.IsNullOrEmpty(fechaInicio) && string.IsNullOrEmpty(fechaReingreso))
            {
                MessageBoxResult res = MessageBox.Show("Esta por cerrar la pantalla 'Antecedentes personales,"
                + " familiares' por lo que se perderá la información guardada hasta ahora, "
                + "¿Desea continuar?", "SICv3.0", MessageBoxButton.YesNo);
                if (res == MessageBoxResult.Yes)
                {
                    new bsnPaciente().eliminarRegistroPaciente(1);
                    limpiar();
                    MessageBox.Show("La información del paciente ha sido eliminada.", "SICv3.0", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    // The singleton is reset before the new registro window is constructed, so
                    // that window is built after this patient's data are gone from it.
                    Paciente.reset();
                    this.Close();
                    var registro = new registro();
                    registro.Show();
                }
            }
        }
    }
}
