/*
 * Captures the second part of a patient visit: ten drug slots, each a code text box paired with a
 * drug combo, plus tobacco grade, referral, discharge reason, flu and group-session flags,
 * complication checkboxes and the next-visit date. The constructor fills the lookup combos and,
 * for an existing visit, reloads the saved values. Window_Loaded then fills the patient header and
 * dates, and it can lock the whole screen depending on the first part's sync status. Text boxes
 * and combos mirror each other through LostFocus and SelectionChanged handlers, and the fSeleccion
 * field tells a handler whether code or the user changed a combo. Grabar gathers everything into
 * the Citas singleton, saves through bsnControl, and on success siguientePagina resets the shared
 * singletons and opens the capture report.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.Entidades;
using wpf_SIC.Reportes;

namespace wpf_SIC
{
    /// <summary>
    /// Lógica de interacción para citasPte2.xaml
    /// </summary>
    public partial class citasPte2 : Window
    {
        /// <summary>
        /// GetSystemMenu with revert false returns the handle of this window's own system menu.
        /// Window_Loaded passes that handle to DeleteMenu, and the two imports are called nowhere
        /// else in this class.
        /// </summary>
        [DllImport("user32.dll")]
        static extern IntPtr GetSystemMenu(IntPtr hwnd, bool revert);
        [DllImport("user32.dll")]
        static extern bool DeleteMenu(IntPtr hMenu, uint position, uint flags);
        /// <summary>
        /// Passed to DeleteMenu with flags 0, which in Win32 means MF_BYCOMMAND, so the value is
        /// matched as the command id of the Close item and not as a menu position.
        /// </summary>
        private const uint SC_CLOSE = 0xF060;

        /// <summary>
        /// Raised to 1 just before code assigns a drug combo's SelectedValue, in
        /// ingresarValorEnCombo and cargaDatosEnCombos. Each cmbMedicN_SelectionChanged handler
        /// reads it to tell that change from a user pick, then sets it back to 0. One flag serves
        /// all ten combos, so it has to be raised immediately before the one assignment it covers,
        /// or the wrong handler consumes it.
        /// </summary>
        public int fSeleccion;
        /// <summary>
        /// Starts at 0 and is set to 1 by cargaDatosEnCombos whenever a saved drug code is put into
        /// a combo.
        /// </summary>
        public int fDespuesDeConsulta;

        /// <summary>
        /// Order matters here. The lookup combos are filled before any saved visit is loaded,
        /// because cargaPte2Cita and cargaListBoxFarma select items through SelectedValue, which
        /// can only match rows already present in ItemsSource. The patient and visit come from the
        /// Paciente singleton. Window_Loaded runs afterwards for the header, the dates and the
        /// locks.
        /// </summary>
        public citasPte2()
        {
            this.InitializeComponent();

            // Insert code required on object creation below this point.
            Paciente paciente = Paciente.getInstance();
            // Runs while the combos still have no ItemsSource. In practice it blanks the text
            // boxes and checkboxes and locks combos 2 to 10, while the SelectedIndex resets have
            // nothing to clear yet.
            limpiarPantalla();
            lblClues.Content = varGlobales.clue;
            lblUnidadSalud.Content = varGlobales.descripUnidadMed;
            //cargar combobox medicamentos
            obtenerMedicamentos(cmbMedic1);
            obtenerMedicamentos(cmbMedic2);
            obtenerMedicamentos(cmbMedic3);
            obtenerMedicamentos(cmbMedic4);
            obtenerMedicamentos(cmbMedic5);
            obtenerMedicamentos(cmbMedic6);
            obtenerMedicamentos(cmbMedic7);
            obtenerMedicamentos(cmbMedic8);
            obtenerMedicamentos(cmbMedic9);
            obtenerMedicamentos(cmbMedic10);

            // fDespuesDeConsulta is a field, so it is still 0 here in the constructor. Every combo
            // starts empty and only the first one is enabled.
            if (fDespuesDeConsulta == 0)
            {
                cmbMedic1.SelectedIndex = -1;
                cmbMedic2.SelectedIndex = -1;
                cmbMedic3.SelectedIndex = -1;
                cmbMedic4.SelectedIndex = -1;
                cmbMedic5.SelectedIndex = -1;
                cmbMedic6.SelectedIndex = -1;
                cmbMedic7.SelectedIndex = -1;
                cmbMedic8.SelectedIndex = -1;
                cmbMedic9.SelectedIndex = -1;
                cmbMedic10.SelectedIndex = -1;

                // Combo 1 stays enabled. Each later combo is unlocked by the SelectionChanged
                // handler of the combo before it, so drugs are chosen in slot order.
                cmbMedic2.IsEnabled = false;
                cmbMedic3.IsEnabled = false;
                cmbMedic4.IsEnabled = false;
                cmbMedic5.IsEnabled = false;
                cmbMedic6.IsEnabled = false;
                cmbMedic7.IsEnabled = false;
                cmbMedic8.IsEnabled = false;
                cmbMedic9.IsEnabled = false;
                cmbMedic10.IsEnabled = false;
            }

            //cargar combobox referencia
            obtenerReferencias(cmbReferencia);
            //cargar combobox motivo Baja
            obtenerMotivosBajas(cmbBaja);
            //cargar combobox grado Tabaco
            obtenerGradoTabaco(cmbGradoTabaco);
            
            // Saved data is loaded only for a known patient whose visit is not a new one.
            // Otherwise the screen stays blank.
            if(!string.IsNullOrEmpty(paciente.cvePaciente) && !paciente.nuevaConsulta)
            {
                //cargar consultas en la cita Pte 2
                DataTable dt = new bsnControl().obtenerCitaPte2(paciente);
                // Three separate reads for the same patient and visit: the part-two header row,
                // the saved drug rows and the complication codes. Each result is checked and
                // applied on its own below, so any one of them can be missing without affecting
                // the other two.
                DataTable dtFarma = new bsnControl().obtenerTrataFarmaco(paciente);
                DataTable dtCom = new bsnControl().obtenerComplicaciones(paciente);
 
                // A null or empty header result leaves the blank screen from limpiarPantalla and
                // does not touch existeCitaPte2 on the singleton.
                if (dt != null && dt.Rows.Count > 0)
                {
                    cargaPte2Cita(dt);
                    // Grabar reads this flag to choose between replacing the saved lists and
                    // inserting new ones.
                    paciente.existeCitaPte2 = true;
                }
                if (dtFarma != null && dtFarma.Rows.Count > 0)
                {
                    // Drug rows fill code boxes and combos in row order. Each combo that receives
                    // a code raises SelectionChanged on the fSeleccion path, which unlocks the
                    // next slot.
                    cargaListBoxFarma(dtFarma);
                    // Once saved drug rows exist, Cancel is turned off, because that button
                    // deletes the record.
                    paciente.existeCitaPte2Cancelar = true;
                    if (paciente.existeCitaPte2Cancelar)
                        btnCancelar.IsEnabled = false;
                }
                if (dtCom != null && dtCom.Rows.Count > 0)
                {
                    // Complications saved for this visit are checked and locked, the same
                    // treatment Window_Loaded gives to those of the previous visit.
                    cargaCompl(dtCom);
                }
            }
        }

        /// <summary>
        /// Expects a non-null table with a cveComplicacion column. Each row's code is converted to
        /// int and handed to habilitarCheckBox, which ignores codes outside 1 to 8. Rows are
        /// handled independently, so a duplicate code simply checks the same box twice. Example:
        /// rows holding 2 and 5 check and lock chkRenal and chkCardiovascular.
        /// </summary>
        private void cargaCompl(DataTable dtCom)
        {
            int cveCom;
            foreach (DataRow row in dtCom.Rows)
            {
                // Convert.ToInt32 accepts a numeric column or a numeric string, so the column
                // value must not be null here.
                cveCom = Convert.ToInt32(row["cveComplicacion"]);
                habilitarCheckBox(cveCom);
            }

        }

        /// <summary>
        /// Maps stored complication codes 1 to 8 onto their checkboxes. Each box is checked and
        /// disabled so a recorded complication cannot be unchecked. Unknown codes are ignored. The
        /// mapping must stay the same as in cargaComplicaciones.
        /// </summary>
        private void habilitarCheckBox(int cveCom)
        {

            int intCveCom = cveCom;
            // The switch only ever checks and disables a box and never reverses either, so
            // repeated calls for the same code, as the constructor and Window_Loaded can both
            // make, leave the same state.
            switch (intCveCom)
            {
                case 1:
                    chkRetinopatia.IsChecked = true;
                    chkRetinopatia.IsEnabled = false;
                    break;
                case 2:
                    chkRenal.IsChecked = true;
                    chkRenal.IsEnabled = false;
                    break;
                case 3:
                    chkNeuropatia.IsChecked = true;
                    chkNeuropatia.IsEnabled = false;
                    break;
                case 4:
                    chkPieDiabetico.IsChecked = true;
                    chkPieDiabetico.IsEnabled = false;
                    break;
                case 5:
                    chkCardiovascular.IsChecked = true;
                    chkCardiovascular.IsEnabled = false;
                    break;
                case 6:
                    chkCerebrovascular.IsChecked = true;
                    chkCerebrovascular.IsEnabled = false;
                    break;
                case 7:
                    chkApnea.IsChecked = true;
                    chkApnea.IsEnabled = false;
                    break;
                case 8:
                    chkOtra.IsChecked = true;
                    chkOtra.IsEnabled = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs after the constructor, once the native window exists, which the system-menu change
        /// needs. It fills the patient header and the visit dates, then applies the lock that
        /// depends on the first part's sync status, and last loads the previous visit's
        /// complications.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Removes Close from the window's system menu. SC_CLOSE is the standard Win32 Close
            // command id, so the user has to leave through the screen's own buttons.
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(this);
            // WindowInteropHelper.Handle is non-zero only after the native window has been
            // created, which is why this happens in Loaded and not in the constructor.
            IntPtr hMenu = GetSystemMenu(helper.Handle, false);
            DeleteMenu(hMenu, SC_CLOSE, 0);

            Paciente p = Paciente.getInstance();
            // String concatenation treats a null part as empty, so a missing surname still lets
            // the rest of the name show, with an extra space.
            lbNombre.Text = p.nombre + " " + p.aPaterno + " " + p.aMaterno;
            lbNumExpediente.Text = p.numExpediente;
            lbConsulta.Text = p.cveCita.ToString();

            // Reads the stored visit date and next-visit date, using row 0 only. A null or empty
            // result leaves both date fields as they were and the next-visit field editable,
            // without the custom watermark.
            DataTable dt = new bsnControl().obtenerFechasCita(p);

            if (dt != null && dt.Rows.Count > 0)
            {
                // Dates arrive as the column value's ToString text. validaFecProxCita later parses
                // txtFecCita with DateTime.Parse, so this text has to be parseable under the
                // current culture.
                txtFecCita.Text = dt.Rows[0]["fecCita"].ToString();
                txtFecProxCita.Text = dt.Rows[0]["fecProxCita"].ToString();

                // An empty stored next-visit date stays editable and shows the watermark. A stored
                // date is locked.
                if (string.IsNullOrEmpty(txtFecProxCita.Text))
                    loadFec(txtFecProxCita);
                else
                    txtFecProxCita.IsEnabled = false;
            }

            // Sync status of the first part of this visit. The value 10 is the only one tested
            // here.
            int estatusPte1 = new bsnControl().obtenerEstatusSincronizacionConsulta(p);

            // A sync status of 10 for the first part makes the whole screen read-only: inputs,
            // Save, Clear and Cancel are all turned off. Any other status enables only the flu
            // checkbox here.
            if(estatusPte1 == 10)
            {
                // Grabar is reached only through btnActualizar, so disabling that button keeps a
                // locked visit from being saved from this screen. btnAnterior is not disabled, so
                // the user can still go back.
                inhabilitaCapturaMediciones();
                btnActualizar.IsEnabled = false;
                cboLimpiar.IsEnabled = false;
                btnCancelar.IsEnabled = false;
            }
            else
            {
                chkInfluenza.IsEnabled = true;
            }

            // From the second visit on, complications from the previous visit are pre-checked and
            // locked through cargaCompl.
            int maxCita = new bsnControl().obtenerMaxCita(p);
            if(maxCita > 1)
            {
                // The returned table goes straight into cargaCompl, which reads its rows, so it
                // must not be null. Because cargaComplicaciones reads only IsChecked, these
                // locked, checked boxes are included in the list saved with the current visit.
                // Example: maxCita 3 with previous codes 1 and 7 checks and locks chkRetinopatia
                // and chkApnea.
                DataTable dtCompl = new bsnControl().obtenerComplicacionesCitaAnterior(p);
                cargaCompl(dtCompl);
            }
        }

        /// <summary>
        /// Order matters: the duplicate check and the 1 to 27 range check may blank the box first,
        /// and ingresarValorEnCombo then receives the text left after them.
        /// </summary>
        private void txtFarma1_LostFocus(object sender, RoutedEventArgs e)
        {
            // Example: box 1 holds "30" and no other box has it. The duplicate check passes, the
            // range check blanks the box and warns, and ingresarValorEnCombo receives an empty
            // string and leaves combo 1 as it was. With "12", both checks pass and combo 1 is
            // cleared and then set to 12.
            if (!string.IsNullOrEmpty(txtFarma1.Text))
            {
                validaNoIgualCveFarma(txtFarma1, 1);
                validaPermitidosCveFarma(txtFarma1);
                ingresarValorEnCombo(txtFarma1.Text, 1);
            }
            else
            {
                // An empty box empties combo 1, because -1 matches no cveTraFarma item and the
                // selection is dropped. Any SelectionChanged that follows finds no selection and
                // writes nothing back.
                cmbMedic1.SelectedValue = -1;
            }
        }

        /// <summary>
        /// Slot 2 version of txtFarma1_LostFocus: duplicate check, range check, then the code goes
        /// into combo 2.
        /// </summary>
        private void txtFarma2_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtFarma2.Text))
            {
                validaNoIgualCveFarma(txtFarma2, 2);
                validaPermitidosCveFarma(txtFarma2);
                ingresarValorEnCombo(txtFarma2.Text, 2);
            }
            else
            {
                cmbMedic2.SelectedValue = -1;
            }
        }

        /// <summary>
        /// Slot 3: same sequence as slot 1, pairing box 3 with combo 3.
        /// </summary>
        private void txtFarma3_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtFarma3.Text))
            {
                validaNoIgualCveFarma(txtFarma3, 3);
                validaPermitidosCveFarma(txtFarma3);
                ingresarValorEnCombo(txtFarma3.Text, 3);
            }
            else
            {
                cmbMedic3.SelectedValue = -1;
            }
        }

        /// <summary>
        /// Slot 4: same sequence, pairing box 4 with combo 4.
        /// </summary>
        private void txtFarma4_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtFarma4.Text))
            {
                validaNoIgualCveFarma(txtFarma4, 4);
                validaPermitidosCveFarma(txtFarma4);
                ingresarValorEnCombo(txtFarma4.Text, 4);
            }
            else
            {
                cmbMedic4.SelectedValue = -1;
            }
        }

        /// <summary>
        /// Slot 5: same sequence, pairing box 5 with combo 5.
        /// </summary>
        private void txtFarma5_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtFarma5.Text))
            {
                validaNoIgualCveFarma(txtFarma5, 5);
                validaPermitidosCveFarma(txtFarma5);
                ingresarValorEnCombo(txtFarma5.Text, 5);
            }
            else
            {
                cmbMedic5.SelectedValue = -1;
            }
        }

        /// <summary>
        /// Slot 6: same sequence, pairing box 6 with combo 6.
        /// </summary>
        private void txtFarma6_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtFarma6.Text))
            {
                validaNoIgualCveFarma(txtFarma6, 6);
                validaPermitidosCveFarma(txtFarma6);
                ingresarValorEnCombo(txtFarma6.Text, 6);
            }
            else
            {
                cmbMedic6.SelectedValue = -1;
            }
        }

        /// <summary>
        /// Slot 7: same sequence, pairing box 7 with combo 7.
        /// </summary>
        private void txtFarma7_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtFarma7.Text))
            {
                validaNoIgualCveFarma(txtFarma7, 7);
                validaPermitidosCveFarma(txtFarma7);
                ingresarValorEnCombo(txtFarma7.Text, 7);
            }
            else
            {
                cmbMedic7.SelectedValue = -1;
            }
        }

        /// <summary>
        /// Slot 8: same sequence, pairing box 8 with combo 8.
        /// </summary>
        private void txtFarma8_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtFarma8.Text))
            {
                validaNoIgualCveFarma(txtFarma8, 8);
                validaPermitidosCveFarma(txtFarma8);
                ingresarValorEnCombo(txtFarma8.Text, 8);
            }
            else
            {
                cmbMedic8.SelectedValue = -1;
            }
        }

        /// <summary>
        /// Slot 9: same sequence, pairing box 9 with combo 9.
        /// </summary>
        private void txtFarma9_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtFarma9.Text))
            {
                validaNoIgualCveFarma(txtFarma9, 9);
                validaPermitidosCveFarma(txtFarma9);
                ingresarValorEnCombo(txtFarma9.Text, 9);
            }
            else
            {
                cmbMedic9.SelectedValue = -1;
            }
        }

        /// <summary>
        /// Slot 10: same sequence, pairing box 10 with combo 10, the last slot.
        /// </summary>
        private void txtFarma10_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtFarma10.Text))
            {
                validaNoIgualCveFarma(txtFarma10, 10);
                validaPermitidosCveFarma(txtFarma10);
                ingresarValorEnCombo(txtFarma10.Text, 10);
            }
            else
            {
                cmbMedic10.SelectedValue = -1;
            }
        }

        /// <summary>
        /// Typing is limited by txtGradoTabaco_PreviewTextInput, and this handler maps the finished
        /// text to a grade. Example: " IV " trims to "IV", so flag is 4 and grade 4 is selected.
        /// "VI" passes the key filter but matches no case, so flag stays 0 and the text is
        /// rejected.
        /// </summary>
        private void txtGradoTabaco_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtGradoTabaco.Text))
            {
                int flag = 0;
                // Only uppercase "I" to "V" map to grades 1 to 5. Any other text is rejected and
                // the box is cleared.
                string v = txtGradoTabaco.Text.Trim();

                switch (v)
                {
                case "I":
                        flag = 1;
                        break;
                case "II":
                        flag = 2;
                        break;
                case "III":
                        flag = 3;
                        break;
                case "IV":
                        flag = 4;
                        break;
                case "V":
                        flag = 5;
                        break;
                    default:
                        break;
                }

                // flag keeps its initial 0 for any text the switch does not match, so this range
                // test alone separates valid input from invalid input.
                if(flag >= 1 && flag <= 5)
                    cmbGradoTabaco.SelectedValue = flag;
                else
                {
                    // The text and the combo are both cleared so they stay in step, and Grabar
                    // then stores -1 for the grade.
                    MessageBox.Show("El valor capturado para grado de adicción al tabaco es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    txtGradoTabaco.Text = string.Empty;
                    cmbGradoTabaco.SelectedIndex = -1;

                    // Focus is queued on the dispatcher because changing focus inside a LostFocus
                    // handler would be undone by the focus change still in progress.
                    this.txtGradoTabaco.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        txtGradoTabaco.Focus();
                    }));
                }
            }
            else
            {
                // An empty box empties the combo as well, which Grabar then saves as -1.
                cmbGradoTabaco.SelectedIndex = -1;
            }
            
        }
        
        /// <summary>
        /// Example: typing "4" selects referral 4. Typing "44" passes the key filter one digit at a
        /// time but converts to 44, which is out of range, so the box and the combo are cleared and
        /// focus is queued back.
        /// </summary>
        private void txtReferencia_LostFocus(object sender, RoutedEventArgs e)
        {
            if(!string.IsNullOrEmpty(txtReferencia.Text))
            {
                // The key filter lets through digits only, so this converts a string of digits.
                // Only the values 1 to 4 are valid.
                int valor = Convert.ToInt32(txtReferencia.Text);

                if(valor >= 1 && valor <= 4)
                    cmbReferencia.SelectedValue = valor;
                else
                {
                    MessageBox.Show("El valor capturado para referencia es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    txtReferencia.Text = string.Empty;
                    cmbReferencia.SelectedIndex = -1;

                    this.txtReferencia.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        txtReferencia.Focus();
                    }));
                }
            }
            else
            {
                cmbReferencia.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Example: "2" selects reason 2, while "66" gets through the key filter digit by digit,
        /// converts to 66 and is rejected, clearing both the box and the combo.
        /// </summary>
        private void txtBaja_LostFocus(object sender, RoutedEventArgs e)
        {
            if(!string.IsNullOrEmpty(txtBaja.Text))
            {
                // Valid reasons for discharge are 1 to 6, the same range insertarEstatusSis
                // handles.
                int valor = Convert.ToInt32(txtBaja.Text);

                if (valor >= 1 && valor <= 6)
                    cmbBaja.SelectedValue = valor;
                else
                {
                    MessageBox.Show("El valor capturado para motivo de baja es inválido", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    txtBaja.Text = string.Empty;
                    cmbBaja.SelectedIndex = -1;

                    this.txtBaja.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        txtBaja.Focus();
                    }));
                }
            }
            else
            {
                cmbBaja.SelectedIndex = -1;
            }
        }
        
        /// <summary>
        /// Mirrors the combo's grade 1 to 5 back into the box as a Roman numeral.
        /// </summary>
        private void cmbGradoTabaco_LostFocus(object sender, RoutedEventArgs e)
        {
            // Runs when the combo loses focus, so a grade picked from the list shows up in the
            // text box. With no selection, SelectedValue is null and the box is left alone, and a
            // grade outside 1 to 5 leaves it unchanged too. Example: grade 3 writes "III".
            if (cmbGradoTabaco.SelectedValue != null)
            {
                int valor = Convert.ToInt32(cmbGradoTabaco.SelectedValue);
                int flag = valor;
                switch (flag)
                {
                    case 1:
                        txtGradoTabaco.Text = "I";
                        break;
                    case 2:
                        txtGradoTabaco.Text = "II";
                        break;
                    case 3:
                        txtGradoTabaco.Text = "III";
                        break;
                    case 4:
                        txtGradoTabaco.Text = "IV";
                        break;
                    case 5:
                        txtGradoTabaco.Text = "V";
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Copies the selected cveReferencia key into the box as text, so a pick of key 2 shows
        /// "2". With nothing selected the box keeps its text.
        /// </summary>
        private void cmbReferencia_LostFocus(object sender, RoutedEventArgs e)
        {
            if(cmbReferencia.SelectedValue != null)
            {
                txtReferencia.Text = cmbReferencia.SelectedValue.ToString();
            }
        }

        /// <summary>
        /// Same mirroring for the discharge reason: the selected cveMotivoBaja key becomes the text
        /// of txtBaja.
        /// </summary>
        private void cmbBaja_LostFocus(object sender, RoutedEventArgs e)
        {
            if(cmbBaja.SelectedValue != null)
            {
                txtBaja.Text = cmbBaja.SelectedValue.ToString();
            }
        }

        /// <summary>
        /// Lets through only the character codes 73, 105, 86 and 118, which are I, i, V and v.
        /// Every other keystroke is marked handled and never reaches the box. The lowercase letters
        /// pass here, but txtGradoTabaco_LostFocus compares case-sensitively, so "iv" is turned
        /// away there.
        /// </summary>
        private void txtGradoTabaco_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // e.Text is read as a single character, and the test compares that character's UTF-16
            // code.
            int intV = Convert.ToInt32(Convert.ToChar(e.Text));

            if (intV == 73 || intV == 105 || intV == 86 || intV == 118)
                e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// Accepts only the digits 1 to 4 (ASCII 49 to 52), one per keystroke.
        /// </summary>
        private void txtReferencia_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int referencia = Convert.ToInt32(Convert.ToChar(e.Text));

            // Example: "4" is 52 and passes, while "5" is 53 and is blocked.
            if (referencia >= 49 && referencia <= 52)
                e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// Accepts only the digits 1 to 6 (ASCII 49 to 54).
        /// </summary>
        private void txtBaja_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int baja = Convert.ToInt32(Convert.ToChar(e.Text));

            // Example: "6" is 54 and passes, "7" is 55 and is blocked, and "0" is 48 and is
            // blocked as well.
            if (baja >= 49 && baja <= 54)
                e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// Digits 0 to 9 only (ASCII 48 to 57). The range 1 to 27 is enforced later, on LostFocus.
        /// </summary>
        private void txtFarma1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int intV = Convert.ToInt32(Convert.ToChar(e.Text));

            // Example: "0" is 48 and passes, so "05" can be typed, while "a" is 97 and is blocked.
            if (intV >= 48 && intV <= 57)
                e.Handled = false;
            else
                e.Handled = true;
        }
        /// <summary>
        /// Same digit filter as txtFarma1_PreviewTextInput, for box 2.
        /// </summary>
        private void txtFarma2_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int intV = Convert.ToInt32(Convert.ToChar(e.Text));

            if (intV >= 48 && intV <= 57)
                e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// Same digit filter, for box 3.
        /// </summary>
        private void txtFarma3_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int intV = Convert.ToInt32(Convert.ToChar(e.Text));

            if (intV >= 48 && intV <= 57)
                e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// Same digit filter, for box 4.
        /// </summary>
        private void txtFarma4_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int intV = Convert.ToInt32(Convert.ToChar(e.Text));

            if (intV >= 48 && intV <= 57)
                e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// Same digit filter, for box 5.
        /// </summary>
        private void txtFarma5_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int intV = Convert.ToInt32(Convert.ToChar(e.Text));

            if (intV >= 48 && intV <= 57)
                e.Handled = false;
            else
                e.Handled = true;
        }
        /// <summary>
        /// Same digit filter, for box 6.
        /// </summary>
        private void txtFarma6_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int intV = Convert.ToInt32(Convert.ToChar(e.Text));

            if (intV >= 48 && intV <= 57)
                e.Handled = false;
            else
                e.Handled = true;
        }
        /// <summary>
        /// Same digit filter, for box 7.
        /// </summary>
        private void txtFarma7_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int intV = Convert.ToInt32(Convert.ToChar(e.Text));

            if (intV >= 48 && intV <= 57)
                e.Handled = false;
            else
                e.Handled = true;
        }
        /// <summary>
        /// Same digit filter, for box 8.
        /// </summary>
        private void txtFarma8_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int intV = Convert.ToInt32(Convert.ToChar(e.Text));

            if (intV >= 48 && intV <= 57)
                e.Handled = false;
            else
                e.Handled = true;
        }
        /// <summary>
        /// Same digit filter, for box 9.
        /// </summary>
        private void txtFarma9_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int intV = Convert.ToInt32(Convert.ToChar(e.Text));

            if (intV >= 48 && intV <= 57)
                e.Handled = false;
            else
                e.Handled = true;
        }
        /// <summary>
        /// Same digit filter, for box 10.
        /// </summary>
        private void txtFarma10_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int intV = Convert.ToInt32(Convert.ToChar(e.Text));

            if (intV >= 48 && intV <= 57)
                e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// Disables every capture control on the screen: the ten code boxes and ten combos, the
        /// tobacco, referral and discharge pairs, flu, group sessions, the next-visit date and all
        /// eight complication boxes. Buttons are left to the caller.
        /// </summary>
        private void inhabilitaCapturaMediciones()
        {
            txtFarma1.IsEnabled = false;
            txtFarma2.IsEnabled = false;
            txtFarma3.IsEnabled = false;
            txtFarma4.IsEnabled = false;
            txtFarma5.IsEnabled = false;
            txtFarma6.IsEnabled = false;
            txtFarma7.IsEnabled = false;
            txtFarma8.IsEnabled = false;
            txtFarma9.IsEnabled = false;
            txtFarma10.IsEnabled = false;
            cmbMedic1.IsEnabled = false;
            cmbMedic2.IsEnabled = false;
            cmbMedic3.IsEnabled = false;
            cmbMedic4.IsEnabled = false;
            cmbMedic5.IsEnabled = false;
            cmbMedic6.IsEnabled = false;
            cmbMedic7.IsEnabled = false;
            cmbMedic8.IsEnabled = false;
            cmbMedic9.IsEnabled = false;
            cmbMedic10.IsEnabled = false;
            cmbGradoTabaco.IsEnabled = false;
            txtGradoTabaco.IsEnabled = false;
            cmbReferencia.IsEnabled = false;
            txtReferencia.IsEnabled = false;
            cmbBaja.IsEnabled = false;
            txtBaja.IsEnabled = false;
            chkInfluenza.IsEnabled = false;
            txtFecProxCita.IsEnabled = false;
            chkGAM.IsEnabled = false;
            chkRetinopatia.IsEnabled = false;
            chkRenal.IsEnabled = false;
            chkNeuropatia.IsEnabled = false;
            chkPieDiabetico.IsEnabled = false;
            chkApnea.IsEnabled = false;
            chkCardiovascular.IsEnabled = false;
            chkCerebrovascular.IsEnabled = false;
            chkOtra.IsEnabled = false;
        }

        #region Grabar en variable de aplicación

        /// <summary>
        /// Reads the whole screen into the Citas singleton, updates the patient's status, saves
        /// through bsnControl and, when the save succeeds, moves on through siguientePagina.
        /// Nothing is saved when the patient key is empty.
        /// </summary>
        private void Grabar()
        {
            Paciente p = Paciente.getInstance();
            // Citas is the holder passed together with p to each bsnControl save call below.
            // siguientePagina and btnCancelar_Click reset it.
            Citas c = Citas.getInstance();

            // An empty next-visit date is stored as the year 1000, January 1, rather than as null.
            c.fecFPC = !string.IsNullOrEmpty(txtFecProxCita.Text) ? DateTime.Parse(txtFecProxCita.Text) : new DateTime(1000, 1, 1);
            // An empty or non-positive selection is stored as -1. Convert.ToInt32 of a null
            // SelectedValue gives 0, which also becomes -1.
            c.gradoTabaco = Convert.ToInt32(cmbGradoTabaco.SelectedValue) <= 0 ? -1 : Convert.ToInt32(cmbGradoTabaco.SelectedValue);
            // Example: referral 3 is stored as 3, while no selection gives Convert.ToInt32(null),
            // which is 0 and is stored as -1. The discharge value on the next line follows the
            // same rule and is later passed as text to insertarEstatusSis.
            c.referencia = Convert.ToInt32(cmbReferencia.SelectedValue) <= 0 ? -1 : Convert.ToInt32(cmbReferencia.SelectedValue);
            c.baja = Convert.ToInt32(cmbBaja.SelectedValue) <= 0 ? -1 : Convert.ToInt32(cmbBaja.SelectedValue);
            // IsChecked is a nullable bool, so only true gives 1, and both false and null give 0.
            c.influenza = chkInfluenza.IsChecked == true ? 1 : 0;
            c.sesiones = chkGAM.IsChecked == true ? 1 : 0;
            // Both lists are built from the controls as they are at save time. Drugs come in slot
            // order without repeats, and complications in code order 1 to 8, including locked
            // boxes.
            c.LtraFarma = cargaFarmacos();
            c.Lcomplicaciones = cargaComplicaciones();
            // Runs before the visit is saved and calls the patient update even when no reason is
            // chosen (baja -1). Any reason from 1 to 6 sets cveEstatusSis to 3.
            insertarEstatusSis(c.baja.ToString(), p);

            // With no patient key, nothing is saved and no message appears, although
            // insertarEstatusSis has already run by this point.
            if (!string.IsNullOrEmpty(p.cvePaciente))
            {
                // Formats the current time and parses it back with the same pattern, which drops
                // the fractional seconds.
                c.fecActualizacion = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", CultureInfo.CurrentCulture);
                // An existing part two is updated, and then the drug and complication lists are
                // refreshed through actualizarListas. A new one gets its lists inserted instead.
                // In both cases the screen advances only if actualizarCitaPte2 returns true.
                if (p.existeCitaPte2)
                {
                    // If actualizarCitaPte2 returns false, no message is shown and the window
                    // stays open with its data, so the user can try the save again.
                    if (new bsnControl().actualizarCitaPte2(c, p))
                    {
                        //Eliminar los registros capturados en la pantalla para actualizar los nuevos capturados en la 2ª captura del comp
                        new bsnControl().actualizarListas(c, p, "DTraFarma");
                        // The table name chooses which list actualizarListas replaces. The drug
                        // list is refreshed on the line before, and the complication list here.
                        new bsnControl().actualizarListas(c, p, "DComplicaciones");

                        MessageBox.Show("Se registró y/o actualizó exitosamente la cita del paciente.", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        // Marks the visit as existing, so a later construction of this screen
                        // takes the reload path in the constructor.
                        p.nuevaConsulta = false;
                        siguientePagina();
                    }
                }
                else
                {
                    // The same actualizarCitaPte2 call serves a new part two. The difference is
                    // that its lists are inserted afterwards instead of replaced.
                    if (new bsnControl().actualizarCitaPte2(c, p))
                    {
                        // Set before the lists are saved, so a second save on this instance takes
                        // the update path.
                        p.existeCitaPte2 = true;
                        // Inserts the drug list, then the complication list, both read from c.
                        new bsnControl().grabarTratamientoFarmaco(c, p);
                        new bsnControl().grabarComplicaciones(c, p);

                        MessageBox.Show("Se registró y/o actualizó exitosamente la cita del paciente.", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        p.nuevaConsulta = false;
                        siguientePagina();
                    }
                }

            }
        }

        /// <summary>
        /// Parses the discharge reason with int.Parse, so the text has to be numeric. Reasons 1 to
        /// 6 all set cveEstatusSis to 3, while -1 or any other number leaves the current value. In
        /// every non-empty case the patient row is updated afterwards. Example: "4" sets 3 and
        /// saves it, and "-1" saves whatever status was already there.
        /// </summary>
        private void insertarEstatusSis(string baja, Paciente paciente)
        {
            if(!string.IsNullOrEmpty(baja))
            {
                switch (int.Parse(baja))
                {
              case 1:
                        paciente.cveEstatusSis = 3;
                        break;
                    case 2:
                        paciente.cveEstatusSis = 3;
                        break;
                    case 3:
                        paciente.cveEstatusSis = 3;
                        break;
                    case 4:
                        paciente.cveEstatusSis = 3;
                        break;
                    case 5:
                        paciente.cveEstatusSis = 3;
                        break;
                    case 6:
                        paciente.cveEstatusSis = 3;
                        break;
                    default:
                        break;
                }

                // Persists whatever cveEstatusSis holds at this moment, whether it was just set to
                // 3 or left from before.
                new bsnPaciente().actualizarRegistroPacienteStatusSIS(paciente);

            }
            
        }

        /// <summary>
        /// Code order must match habilitarCheckBox: 1 retinopathy, 2 renal, 3 neuropathy, 4
        /// diabetic foot, 5 cardiovascular, 6 cerebrovascular, 7 apnea, 8 other.
        /// </summary>
        private List<complicaciones> cargaComplicaciones()
        {
            // Disabled boxes still count, because only IsChecked is read. Example: retinopathy and
            // apnea checked give codes 1 and 7, in that order. Nothing checked gives an empty
            // list, not null.
            List<complicaciones> cl = new List<complicaciones>();

            if (chkRetinopatia.IsChecked == true)
                cl.Add(new complicaciones { cveComplic = 1 });

            if (chkRenal.IsChecked == true)
                cl.Add(new complicaciones { cveComplic = 2 });

            if (chkNeuropatia.IsChecked == true)
                cl.Add(new complicaciones { cveComplic = 3 });

            if (chkPieDiabetico.IsChecked == true)
                cl.Add(new complicaciones { cveComplic = 4 });

            if (chkCardiovascular.IsChecked == true)
                cl.Add(new complicaciones { cveComplic = 5 });

            if (chkCerebrovascular.IsChecked == true)
                cl.Add(new complicaciones { cveComplic = 6 });

            if (chkApnea.IsChecked == true)
                cl.Add(new complicaciones { cveComplic = 7 });

            if (chkOtra.IsChecked == true)
                cl.Add(new complicaciones { cveComplic = 8 });

            return cl;
        }

        /// <summary>
        /// Resets the shared capture singletons before closing, so the next patient starts clean,
        /// and then opens the capture report.
        /// </summary>
        private void siguientePagina()
        {
            // Resets the seven capture singletons listed here and Citas, eight in all. Paciente is
            // not reset.
            AntecedentesFamiliares.reset();
            AntecedentesPersonales.reset();
            BBasalDislipidemia.reset();
            BBasalDM.reset();
            BBasalHTA.reset();
            BBasalObesidad.reset();
            BBasalSM.reset();
            Citas.reset();

            // Close raises Closed, so Window_Closed clears the homonym flag before the message box
            // appears. The report window is then opened on its own.
            Hide();
            Close();
            MessageBox.Show("Ha finalizado la captura del paciente", "Termino de captura", MessageBoxButton.OK, MessageBoxImage.Asterisk);

            repPacienteCaptura reporte = new repPacienteCaptura();
            reporte.Show();

        }

        /// <summary>
        /// Resets all inputs and locks combos 2 to 10 again, so drug entry restarts from slot 1.
        /// </summary>
        private void limpiarPantalla()
        {
            // Leaves the visit date and the next-visit date as they are and re-enables nothing.
            // Complication boxes locked by cargaCompl are unchecked but stay disabled.
            cmbReferencia.SelectedIndex = -1;
            txtReferencia.Text = string.Empty;
            cmbBaja.SelectedIndex = -1;
            txtBaja.Text = string.Empty;
            cmbGradoTabaco.SelectedIndex = -1;
            txtGradoTabaco.Text = string.Empty;
            chkInfluenza.IsChecked = false;
            chkGAM.IsChecked = false;
            chkRetinopatia.IsChecked = false;
            chkPieDiabetico.IsChecked = false;
            chkApnea.IsChecked = false;
            chkRenal.IsChecked = false;
            chkCardiovascular.IsChecked = false;
            chkNeuropatia.IsChecked = false;
            chkCerebrovascular.IsChecked = false;
            chkOtra.IsChecked = false;

            txtFarma1.Text = string.Empty;
            txtFarma2.Text = string.Empty;
            txtFarma3.Text = string.Empty;
            txtFarma4.Text = string.Empty;
            txtFarma5.Text = string.Empty;
            txtFarma6.Text = string.Empty;
            txtFarma7.Text = string.Empty;
            txtFarma8.Text = string.Empty;
            txtFarma9.Text = string.Empty;
            txtFarma10.Text = string.Empty;

            // Combos are cleared after their text boxes. Any SelectionChanged raised here finds no
            // selection and writes nothing, but if fSeleccion was still 1 the handler enables the
            // next combo. That is why the locks below come after these resets.
            cmbMedic1.SelectedIndex = -1;
            cmbMedic2.SelectedIndex = -1;
            cmbMedic3.SelectedIndex = -1;
            cmbMedic4.SelectedIndex = -1;
            cmbMedic5.SelectedIndex = -1;
            cmbMedic6.SelectedIndex = -1;
            cmbMedic7.SelectedIndex = -1;
            cmbMedic8.SelectedIndex = -1;
            cmbMedic9.SelectedIndex = -1;
            cmbMedic10.SelectedIndex = -1;

            cmbMedic2.IsEnabled = false;
            cmbMedic3.IsEnabled = false;
            cmbMedic4.IsEnabled = false;
            cmbMedic5.IsEnabled = false;
            cmbMedic6.IsEnabled = false;
            cmbMedic7.IsEnabled = false;
            cmbMedic8.IsEnabled = false;
            cmbMedic9.IsEnabled = false;
            cmbMedic10.IsEnabled = false;
        }

        /// <summary>
        /// Selects the stored code in a slot's combo only when the box received a code. A slot
        /// stored as -1 has an empty box, so its combo stays unselected. Example: box 3 shows "7",
        /// the flag is raised and combo 3 gets "7", and its handler then unlocks combo 4 and lowers
        /// the flag.
        /// </summary>
        private void cargaDatosEnCombos(TextBox tb, ComboBox cmb, string valorCombo)
        {
            if (!string.IsNullOrEmpty(tb.Text))
            {
                // Marks the selection as made by code so the SelectionChanged handler does not
                // echo it back into a code box. fDespuesDeConsulta is set to 1 as well.
                fSeleccion = 1;
                fDespuesDeConsulta = 1;
                cmb.SelectedValue = valorCombo;
            }

        }


        /// <summary>
        /// Reads only the first row. An empty tobacco, referral or discharge value selects "-1",
        /// which matches no item, and leaves its text box blank.
        /// </summary>
        private void cargaPte2Cita(DataTable dt)
        {
            // Example: AgradoTabaco "3" selects grade 3 and writes "III" below. A value outside 1
            // to 5 still goes to the combo, but the switch leaves the box text as it was.
            cmbGradoTabaco.SelectedValue = string.IsNullOrEmpty(dt.Rows[0]["AgradoTabaco"].ToString()) ? "-1" : dt.Rows[0]["AgradoTabaco"].ToString();

            int flag = string.IsNullOrEmpty(dt.Rows[0]["AgradoTabaco"].ToString()) ? -1 : Convert.ToInt32(dt.Rows[0]["AgradoTabaco"].ToString());

            switch (flag)
            {
                case -1:
                    txtGradoTabaco.Text = string.Empty;
                    break;
                case 1:
                    txtGradoTabaco.Text = "I";
                    break;
                case 2:
                    txtGradoTabaco.Text = "II";
                    break;
                case 3:
                    txtGradoTabaco.Text = "III";
                    break;
                case 4:
                    txtGradoTabaco.Text = "IV";
                    break;
                case 5:
                    txtGradoTabaco.Text = "V";
                    break;
                default:
                    break;
            }

            // The stored referral key is used twice, as the combo's SelectedValue and as the text
            // of txtReferencia, so both show the same key, for example "2". Setting Text from code
            // raises no LostFocus, so the 1 to 4 check does not run on loaded values.
            cmbReferencia.SelectedValue = string.IsNullOrEmpty(dt.Rows[0]["AcveReferencia"].ToString()) ? "-1" : dt.Rows[0]["AcveReferencia"].ToString();
            txtReferencia.Text = string.IsNullOrEmpty(dt.Rows[0]["AcveReferencia"].ToString()) ? string.Empty : dt.Rows[0]["AcveReferencia"].ToString();

            // The discharge reason is loaded the same way, into cmbBaja and txtBaja.
            cmbBaja.SelectedValue = string.IsNullOrEmpty(dt.Rows[0]["AcveMotivoBaja"].ToString()) ? "-1" : dt.Rows[0]["AcveMotivoBaja"].ToString();
            txtBaja.Text = string.IsNullOrEmpty(dt.Rows[0]["AcveMotivoBaja"].ToString()) ? string.Empty : dt.Rows[0]["AcveMotivoBaja"].ToString();

            // influenza and numSesionesGAM are treated as flags: only 1 ticks the box.
            chkInfluenza.IsChecked = Convert.ToInt32(dt.Rows[0]["influenza"]) == 1 ? true : false;
            chkGAM.IsChecked = Convert.ToInt32(dt.Rows[0]["numSesionesGAM"]) == 1 ? true : false;
        }

        private void cargaListBoxFarma(DataTable dtFarma)
        {
            Citas c = Citas.getInstance();

            // Rows are mapped by position to slots 1 to 10; any row past the tenth falls to the
            // default case and is ignored.
            for (int i = 0; i < dtFarma.Rows.Count; i++)
            {
                // Example: four rows with codes 5, -1, 12 and 3 put "5", a blank, "12" and "3" in
                // boxes 1 to 4. Combos 1, 3 and 4 get their codes, and combo 2 stays empty.
                switch (i)
                {
                    case 0:
                        // A stored code of "-1" means an empty slot, so the box is left blank. The
                        // raw value is still passed to the combo, where it matches no item.
                        txtFarma1.Text = dtFarma.Rows[i]["cveTraFarma"].ToString() == "-1" ? string.Empty : dtFarma.Rows[i]["cveTraFarma"].ToString();
                        cargaDatosEnCombos(txtFarma1, cmbMedic1, dtFarma.Rows[i]["cveTraFarma"].ToString());
                        break;
                    case 1:
                        txtFarma2.Text = dtFarma.Rows[i]["cveTraFarma"].ToString() == "-1" ? string.Empty : dtFarma.Rows[i]["cveTraFarma"].ToString();
                        cargaDatosEnCombos(txtFarma2, cmbMedic2, dtFarma.Rows[i]["cveTraFarma"].ToString());
                        break;
                    case 2:
                        txtFarma3.Text = dtFarma.Rows[i]["cveTraFarma"].ToString() == "-1" ? string.Empty : dtFarma.Rows[i]["cveTraFarma"].ToString();
                        cargaDatosEnCombos(txtFarma3, cmbMedic3, dtFarma.Rows[i]["cveTraFarma"].ToString());
                        break;
                    case 3:
                        txtFarma4.Text = dtFarma.Rows[i]["cveTraFarma"].ToString() == "-1" ? string.Empty : dtFarma.Rows[i]["cveTraFarma"].ToString();
                        cargaDatosEnCombos(txtFarma4, cmbMedic4, dtFarma.Rows[i]["cveTraFarma"].ToString());
                        break;
                    case 4:
                        txtFarma5.Text = dtFarma.Rows[i]["cveTraFarma"].ToString() == "-1" ? string.Empty : dtFarma.Rows[i]["cveTraFarma"].ToString();
                        cargaDatosEnCombos(txtFarma5, cmbMedic5, dtFarma.Rows[i]["cveTraFarma"].ToString());
                        break;
                    case 5:
                        txtFarma6.Text = dtFarma.Rows[i]["cveTraFarma"].ToString() == "-1" ? string.Empty : dtFarma.Rows[i]["cveTraFarma"].ToString();
                        cargaDatosEnCombos(txtFarma6, cmbMedic6, dtFarma.Rows[i]["cveTraFarma"].ToString());
                        break;
                    case 6:
                        txtFarma7.Text = dtFarma.Rows[i]["cveTraFarma"].ToString() == "-1" ? string.Empty : dtFarma.Rows[i]["cveTraFarma"].ToString();
                        cargaDatosEnCombos(txtFarma7, cmbMedic7, dtFarma.Rows[i]["cveTraFarma"].ToString());
                        break;
                    case 7:
                        txtFarma8.Text = dtFarma.Rows[i]["cveTraFarma"].ToString() == "-1" ? string.Empty : dtFarma.Rows[i]["cveTraFarma"].ToString();
                        cargaDatosEnCombos(txtFarma8, cmbMedic8, dtFarma.Rows[i]["cveTraFarma"].ToString());
                        break;
                    case 8:
                        txtFarma9.Text = dtFarma.Rows[i]["cveTraFarma"].ToString() == "-1" ? string.Empty : dtFarma.Rows[i]["cveTraFarma"].ToString();
                        cargaDatosEnCombos(txtFarma9, cmbMedic9, dtFarma.Rows[i]["cveTraFarma"].ToString());
                        break;
                    case 9:
                        txtFarma10.Text = dtFarma.Rows[i]["cveTraFarma"].ToString() == "-1" ? string.Empty : dtFarma.Rows[i]["cveTraFarma"].ToString();
                        cargaDatosEnCombos(txtFarma10, cmbMedic10, dtFarma.Rows[i]["cveTraFarma"].ToString());
                        break;
                    default:
                        break;
                }

            }
        }

        /// <summary>
        /// Builds the drug list in slot order 1 to 10 from boxes that have a code and a selected
        /// combo; numTextBox records which slot each code came from.
        /// </summary>
        private List<medicamentos> cargaFarmacos()
        {
            // Example: box 1 "5" with combo 1 selected, box 2 "8" with combo 2 empty, and box 3
            // "12" selected give two entries: code 5 from slot 1 and code 12 from slot 3.
            List<medicamentos> lf = new List<medicamentos>();

            agregarListaFarmacos(lf, txtFarma1, 1, cmbMedic1);
            agregarListaFarmacos(lf, txtFarma2, 2, cmbMedic2);
            agregarListaFarmacos(lf, txtFarma3, 3, cmbMedic3);
            agregarListaFarmacos(lf, txtFarma4, 4, cmbMedic4);
            agregarListaFarmacos(lf, txtFarma5, 5, cmbMedic5);
            agregarListaFarmacos(lf, txtFarma6, 6, cmbMedic6);
            agregarListaFarmacos(lf, txtFarma7, 7, cmbMedic7);
            agregarListaFarmacos(lf, txtFarma8, 8, cmbMedic8);
            agregarListaFarmacos(lf, txtFarma9, 9, cmbMedic9);
            agregarListaFarmacos(lf, txtFarma10, 10, cmbMedic10);

            return lf;
        }

        private void agregarListaFarmacos(List<medicamentos> lista, TextBox txtFarma, int numTextBox, ComboBox cmbMedic)
        {
            // Skips a code already in the list, so a repeated code is stored once, under its first
            // slot number. A slot is only kept when its box has text and its combo has a
            // selection.
            medicamentos lf = lista.Find(x => x.cveFarma == (string.IsNullOrEmpty(txtFarma.Text) ? -1 : Convert.ToInt32(txtFarma.Text)));
            // Convert.ToInt32 needs the box to hold digits only, which the key filter enforces.
            // Example: the list already holds code 5 from slot 1 and box 4 also says "5", so Find
            // returns that entry and slot 4 is skipped.
            if (lf == null && !string.IsNullOrEmpty(txtFarma.Text) && cmbMedic.SelectedIndex != -1)
                lista.Add(new medicamentos { cveFarma = Convert.ToInt32(txtFarma.Text), numTextBox = numTextBox });
        }

        /// <summary>
        /// numCombo must be 1 to 10 whenever value is non-empty, since it indexes lstCmb at
        /// numCombo - 1. An empty value does nothing at all. Example: ingresarValorEnCombo("12", 4)
        /// clears combo 4, raises the flag and selects 12, and cmbMedic4_SelectionChanged then
        /// unlocks combo 5.
        /// </summary>
        private void ingresarValorEnCombo(string value, int numCombo)
        {

            if (!string.IsNullOrEmpty(value))
            {
                switch (numCombo)
                {
                    // This clearing happens while fSeleccion is still 0, so the combo's handler
                    // runs its user path. With no selection, the duplicate check and the
                    // write-back both do nothing.
                    case 1:
                        // The combo for this box is emptied first so that it can take the new
                        // code below.
                        cmbMedic1.SelectedIndex = -1;
                        break;
                    case 2:
                        cmbMedic2.SelectedIndex = -1;
                        break;
                    case 3:
                        cmbMedic3.SelectedIndex = -1;
                        break;
                    case 4:
                        cmbMedic4.SelectedIndex = -1;
                        break;
                    case 5:
                        cmbMedic5.SelectedIndex = -1;
                        break;
                    case 6:
                        cmbMedic6.SelectedIndex = -1;
                        break;
                    case 7:
                        cmbMedic7.SelectedIndex = -1;
                        break;
                    case 8:
                        cmbMedic8.SelectedIndex = -1;
                        break;
                    case 9:
                        cmbMedic9.SelectedIndex = -1;
                        break;
                    case 10:
                        cmbMedic10.SelectedIndex = -1;
                        break;
                    default:
                        break;
                }
            }

            // Puts the code into the combo that matches the code box, so box N and combo N stay
            // paired as cargaFarmacos expects.
            ComboBox[] lstCmb = { cmbMedic1, cmbMedic2, cmbMedic3, cmbMedic4, cmbMedic5, cmbMedic6, cmbMedic7, cmbMedic8, cmbMedic9, cmbMedic10 };
            if (!string.IsNullOrEmpty(value))
            {
                // Raised before the assignment because setting SelectedValue fires
                // SelectionChanged at once; the handler sees the flag and skips writing the
                // value back into a code box.
                fSeleccion = 1;
                lstCmb[numCombo - 1].SelectedValue = value;
            }
        }

        /// <summary>
        /// The edited combo is compared with each other combo that has a selection. comparaCombos
        /// clears the edited one on the first match, and every later comparison then finds it empty
        /// and does nothing. Example: combo 3 picks the drug already in combo 1, so combo 3 is
        /// cleared, box 3 is blanked and a warning is shown.
        /// </summary>
        private void validarMismoMedicamento(ComboBox cmb, int numCmb)
        {
            // Slot 1 against slots 2 to 10.
            if (numCmb == 1)
            {
                if (cmbMedic2.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic1, cmbMedic2, 1);
                }

                if (cmbMedic3.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic1, cmbMedic3, 1);
                }

                if (cmbMedic4.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic1, cmbMedic4, 1);
                }

                if (cmbMedic5.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic1, cmbMedic5, 1);
                }

                if (cmbMedic6.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic1, cmbMedic6, 1);
                }

                if (cmbMedic7.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic1, cmbMedic7, 1);
                }

                if (cmbMedic8.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic1, cmbMedic8, 1);
                }

                if (cmbMedic9.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic1, cmbMedic9, 1);
                }

                if (cmbMedic10.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic1, cmbMedic10, 1);
                }
            }

            // Slot 2 against slot 1 and slots 3 to 10.
            if (numCmb == 2)
            {
                if (cmbMedic1.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic2, cmbMedic1, 2);
                }

                if (cmbMedic3.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic2, cmbMedic3, 2);
                }

                if (cmbMedic4.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic2, cmbMedic4, 2);
                }

                if (cmbMedic5.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic2, cmbMedic5, 2);
                }

                if (cmbMedic6.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic2, cmbMedic6, 2);
                }

                if (cmbMedic7.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic2, cmbMedic7, 2);
                }

                if (cmbMedic8.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic2, cmbMedic8, 2);
                }

                if (cmbMedic9.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic2, cmbMedic9, 2);
                }

                if (cmbMedic10.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic2, cmbMedic10, 2);
                }
            }

            // Slot 3 against every other slot.
            if (numCmb == 3)
            {
                if (cmbMedic1.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic3, cmbMedic1, 3);
                }

                if (cmbMedic2.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic3, cmbMedic2, 3);
                }

                if (cmbMedic4.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic3, cmbMedic4, 3);
                }

                if (cmbMedic5.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic3, cmbMedic5, 3);
                }

                if (cmbMedic6.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic3, cmbMedic6, 3);
                }

                if (cmbMedic7.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic3, cmbMedic7, 3);
                }

                if (cmbMedic8.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic3, cmbMedic8, 3);
                }

                if (cmbMedic9.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic3, cmbMedic9, 3);
                }

                if (cmbMedic10.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic3, cmbMedic10, 3);
                }
            }

            // Slot 4 against every other slot.
            if (numCmb == 4)
            {
                if (cmbMedic1.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic4, cmbMedic1, 4);
                }

                if (cmbMedic2.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic4, cmbMedic2, 4);
                }

                if (cmbMedic3.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic4, cmbMedic3, 4);
                }

                if (cmbMedic5.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic4, cmbMedic5, 4);
                }

                if (cmbMedic6.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic4, cmbMedic6, 4);
                }

                if (cmbMedic7.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic4, cmbMedic7, 4);
                }

                if (cmbMedic8.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic4, cmbMedic8, 4);
                }

                if (cmbMedic9.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic4, cmbMedic9, 4);
                }

                if (cmbMedic10.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic4, cmbMedic10, 4);
                }
            }

            // Slot 5 against every other slot.
            if (numCmb == 5)
            {
                if (cmbMedic1.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic5, cmbMedic1, 5);
                }

                if (cmbMedic2.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic5, cmbMedic2, 5);
                }

                if (cmbMedic3.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic5, cmbMedic3, 5);
                }

                if (cmbMedic4.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic5, cmbMedic4, 5);
                }

                if (cmbMedic6.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic5, cmbMedic6, 5);
                }

                if (cmbMedic7.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic5, cmbMedic7, 5);
                }

                if (cmbMedic8.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic5, cmbMedic8, 5);
                }

                if (cmbMedic9.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic5, cmbMedic9, 5);
                }

                if (cmbMedic10.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic5, cmbMedic10, 5);
                }
            }

            // Slot 6 against every other slot.
            if (numCmb == 6)
            {
                if (cmbMedic1.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic6, cmbMedic1, 6);
                }

                if (cmbMedic2.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic6, cmbMedic2, 6);
                }

                if (cmbMedic3.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic6, cmbMedic3, 6);
                }

                if (cmbMedic4.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic6, cmbMedic4, 6);
                }

                if (cmbMedic5.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic6, cmbMedic5, 6);
                }

                if (cmbMedic7.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic6, cmbMedic7, 6);
                }

                if (cmbMedic8.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic6, cmbMedic8, 6);
                }

                if (cmbMedic9.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic6, cmbMedic9, 6);
                }

                if (cmbMedic10.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic6, cmbMedic10, 6);
                }
            }

            // Slot 7 against every other slot.
            if (numCmb == 7)
            {
                if (cmbMedic1.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic7, cmbMedic1, 7);
                }

                if (cmbMedic2.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic7, cmbMedic2, 7);
                }

                if (cmbMedic3.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic7, cmbMedic3, 7);
                }

                if (cmbMedic4.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic7, cmbMedic4, 7);
                }

                if (cmbMedic5.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic7, cmbMedic5, 7);
                }

                if (cmbMedic6.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic7, cmbMedic6, 7);
                }

                if (cmbMedic8.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic7, cmbMedic8, 7);
                }

                if (cmbMedic9.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic7, cmbMedic9, 7);
                }

                if (cmbMedic10.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic7, cmbMedic10, 7);
                }
            }

            // Slot 8 against every other slot.
            if (numCmb == 8)
            {
                if (cmbMedic1.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic8, cmbMedic1, 8);
                }

                if (cmbMedic2.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic8, cmbMedic2, 8);
                }

                if (cmbMedic3.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic8, cmbMedic3, 8);
                }

                if (cmbMedic4.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic8, cmbMedic4, 8);
                }

                if (cmbMedic5.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic8, cmbMedic5, 8);
                }

                if (cmbMedic6.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic8, cmbMedic6, 8);
                }

                if (cmbMedic7.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic8, cmbMedic7, 8);
                }

                if (cmbMedic9.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic8, cmbMedic9, 8);
                }

                if (cmbMedic10.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic8, cmbMedic10, 8);
                }
            }

            // Slot 9 against every other slot.
            if (numCmb == 9)
            {
                if (cmbMedic1.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic9, cmbMedic1, 9);
                }

                if (cmbMedic2.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic9, cmbMedic2, 9);
                }

                if (cmbMedic3.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic9, cmbMedic3, 9);
                }

                if (cmbMedic4.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic9, cmbMedic4, 9);
                }

                if (cmbMedic5.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic9, cmbMedic5, 9);
                }

                if (cmbMedic6.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic9, cmbMedic6, 9);
                }

                if (cmbMedic7.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic9, cmbMedic7, 9);
                }

                if (cmbMedic8.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic9, cmbMedic8, 9);
                }

                if (cmbMedic10.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic9, cmbMedic10, 9);
                }
            }

            // Slot 10 against slots 1 to 9.
            if (numCmb == 10)
            {
                if (cmbMedic1.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic10, cmbMedic1, 10);
                }

                if (cmbMedic2.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic10, cmbMedic2, 10);
                }

                if (cmbMedic3.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic10, cmbMedic3, 10);
                }

                if (cmbMedic4.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic10, cmbMedic4, 10);
                }

                if (cmbMedic5.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic10, cmbMedic5, 10);
                }

                if (cmbMedic6.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic10, cmbMedic6, 10);
                }

                if (cmbMedic7.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic10, cmbMedic7, 10);
                }

                if (cmbMedic8.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic10, cmbMedic8, 10);
                }

                if (cmbMedic9.SelectedIndex != -1)
                {
                    comparaCombos(cmbMedic10, cmbMedic9, 10);
                }
            }
        }

        /// <summary>
        /// Clears the edited combo, blanks its matching code box, warns, then queues focus back to
        /// the edited combo; cmb must have the edited slot and c must be its number 1 to 10. The
        /// caller checks that cmb2 has a selection before each call.
        /// </summary>
        private void comparaCombos(ComboBox cmb, ComboBox cmb2, int c)
        {
            // Values are compared as text from SelectedValue.ToString. The SelectedIndex test
            // comes first, so a combo already cleared by an earlier match is not read again.
            // Clearing cmb here raises its SelectionChanged once more, and that nested call finds
            // no selection and writes nothing.
            if (cmb.SelectedIndex != -1 && cmb.SelectedValue.ToString() == cmb2.SelectedValue.ToString())
            {
                cmb.SelectedIndex = -1;

                switch (c)
                {
                    case 1:
                        txtFarma1.Text = string.Empty;
                        break;
                    case 2:
                        txtFarma2.Text = string.Empty;
                        break;
                    case 3:
                        txtFarma3.Text = string.Empty;
                        break;
                    case 4:
                        txtFarma4.Text = string.Empty;
                        break;
                    case 5:
                        txtFarma5.Text = string.Empty;
                        break;
                    case 6:
                        txtFarma6.Text = string.Empty;
                        break;
                    case 7:
                        txtFarma7.Text = string.Empty;
                        break;
                    case 8:
                        txtFarma8.Text = string.Empty;
                        break;
                    case 9:
                        txtFarma9.Text = string.Empty;
                        break;
                    case 10:
                        txtFarma10.Text = string.Empty;
                        break;
                    default:
                        break;
                }

                MessageBox.Show("El medicamento ya se ha seleccionado", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                cmb.Dispatcher.BeginInvoke((Action)(() =>
                {
                    cmb.Focus();
                }));
            }
        }

        /// <summary>
        /// Writes a drug code picked in a combo into the first empty code box, so code boxes fill
        /// in slot order whatever combo was used.
        /// </summary>
        private void ingresarValorTbMedicamentos(string value)
        {
            // Example: boxes 1 and 2 hold codes and box 3 is empty, so a pick in any combo writes
            // into box 3. If the combo's own box already had a code, its handler blanks that box
            // first, so re-picking in combo 1 while box 1 holds "5" puts the new code back into
            // box 1. Setting Text from code raises no LostFocus.
            TextBox[] lstTxt = { txtFarma1, txtFarma2, txtFarma3, txtFarma4, txtFarma5, txtFarma6, txtFarma7, txtFarma8, txtFarma9, txtFarma10 };
            for (int i = 0, len = lstTxt.Length; i < len; i++)
            {
                if (string.IsNullOrEmpty(lstTxt[i].Text))
                {
                    // These checks run on a box that is known to be empty, so they return without
                    // effect; the value is written after them.
                    validaPermitidosCveFarma(lstTxt[i]);
                    validaNoIgualCveFarma(lstTxt[i], (i + 1));
                    lstTxt[i].Text = value;
                    break;
                }
            }
        }

        /// <summary>
        /// Drug codes must be from 1 to 27. Out of range, the box is blanked and refocused.
        /// </summary>
        private void validaPermitidosCveFarma(TextBox tb)
        {
            // Example: "0" and "28" are rejected, while "1" and "27" are kept. A blank box is left
            // alone.
            if (!string.IsNullOrEmpty(tb.Text))
            {
                if (Convert.ToInt32(tb.Text) < 1 || Convert.ToInt32(tb.Text) > 27)
                {
                    tb.Text = string.Empty;
                    MessageBox.Show("El valor debe estar entre 1 y 27", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    tb.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        tb.Focus();
                    }));
                }
            }
        }

        /// <summary>
        /// Compares the edited box with the other nine as text, so "05" and "5" count as different
        /// codes. On a match the edited box is blanked and refocused.
        /// </summary>
        private void validaNoIgualCveFarma(TextBox tb, int textBox)
        {
            // tb must be txtFarmaN for textBox N, because the comparison reads txtFarmaN directly
            // and only the clearing goes through tb. Example: boxes 2 and 7 both say "14", so
            // editing box 2 blanks it and warns. An empty edited box is never compared, so two
            // blank boxes do not count as a repeat.
            if (textBox == 1 && !string.IsNullOrEmpty(tb.Text))
            {
                if (txtFarma1.Text == txtFarma2.Text || txtFarma1.Text == txtFarma3.Text || txtFarma1.Text == txtFarma4.Text || txtFarma1.Text == txtFarma5.Text || txtFarma1.Text == txtFarma6.Text
                     || txtFarma1.Text == txtFarma7.Text || txtFarma1.Text == txtFarma8.Text || txtFarma1.Text == txtFarma9.Text || txtFarma1.Text == txtFarma10.Text)
                {
                    tb.Text = string.Empty;
                    MessageBox.Show("La clave capturada no se puede repetir", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    tb.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        tb.Focus();
                    }));
                }
            }

            // Box 2 against the other nine boxes.
            if (textBox == 2 && !string.IsNullOrEmpty(tb.Text))
            {
                if (txtFarma2.Text == txtFarma1.Text || txtFarma2.Text == txtFarma3.Text || txtFarma2.Text == txtFarma4.Text || txtFarma2.Text == txtFarma5.Text || txtFarma2.Text == txtFarma6.Text
                     || txtFarma2.Text == txtFarma7.Text || txtFarma2.Text == txtFarma8.Text || txtFarma2.Text == txtFarma9.Text || txtFarma2.Text == txtFarma10.Text)
                {
                    tb.Text = string.Empty;
                    MessageBox.Show("La clave capturada no se puede repetir", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    tb.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        tb.Focus();
                    }));
                }
            }

            if (textBox == 3 && !string.IsNullOrEmpty(tb.Text))
            {
                if (txtFarma3.Text == txtFarma1.Text || txtFarma3.Text == txtFarma2.Text || txtFarma3.Text == txtFarma4.Text || txtFarma3.Text == txtFarma5.Text || txtFarma3.Text == txtFarma6.Text
                     || txtFarma3.Text == txtFarma7.Text || txtFarma3.Text == txtFarma8.Text || txtFarma3.Text == txtFarma9.Text || txtFarma3.Text == txtFarma10.Text)
                {
                    tb.Text = string.Empty;
                    MessageBox.Show("La clave capturada no se puede repetir", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    tb.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        tb.Focus();
                    }));
                }
            }

            if (textBox == 4 && !string.IsNullOrEmpty(tb.Text))
            {
                if (txtFarma4.Text == txtFarma1.Text || txtFarma4.Text == txtFarma2.Text || txtFarma4.Text == txtFarma3.Text || txtFarma4.Text == txtFarma5.Text || txtFarma4.Text == txtFarma6.Text
                     || txtFarma4.Text == txtFarma7.Text || txtFarma4.Text == txtFarma8.Text || txtFarma4.Text == txtFarma9.Text || txtFarma4.Text == txtFarma10.Text)
                {
                    tb.Text = string.Empty;
                    MessageBox.Show("La clave capturada no se puede repetir", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    tb.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        tb.Focus();
                    }));
                }
            }

            if (textBox == 5 && !string.IsNullOrEmpty(tb.Text))
            {
                if (txtFarma5.Text == txtFarma1.Text || txtFarma5.Text == txtFarma2.Text || txtFarma5.Text == txtFarma3.Text || txtFarma5.Text == txtFarma4.Text || txtFarma5.Text == txtFarma6.Text
                     || txtFarma5.Text == txtFarma7.Text || txtFarma5.Text == txtFarma8.Text || txtFarma5.Text == txtFarma9.Text || txtFarma5.Text == txtFarma10.Text)
                {
                    tb.Text = string.Empty;
                    MessageBox.Show("La clave capturada no se puede repetir", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    tb.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        tb.Focus();
                    }));
                }
            }

            if (textBox == 6 && !string.IsNullOrEmpty(tb.Text))
            {
                if (txtFarma6.Text == txtFarma1.Text || txtFarma6.Text == txtFarma2.Text || txtFarma6.Text == txtFarma3.Text || txtFarma6.Text == txtFarma4.Text || txtFarma6.Text == txtFarma5.Text
                     || txtFarma6.Text == txtFarma7.Text || txtFarma6.Text == txtFarma8.Text || txtFarma6.Text == txtFarma9.Text || txtFarma6.Text == txtFarma10.Text)
                {
                    tb.Text = string.Empty;
                    MessageBox.Show("La clave capturada no se puede repetir", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    tb.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        tb.Focus();
                    }));
                }
            }

            if (textBox == 7 && !string.IsNullOrEmpty(tb.Text))
            {
                if (txtFarma7.Text == txtFarma1.Text || txtFarma7.Text == txtFarma2.Text || txtFarma7.Text == txtFarma3.Text || txtFarma7.Text == txtFarma4.Text || txtFarma7.Text == txtFarma5.Text
                     || txtFarma7.Text == txtFarma6.Text || txtFarma7.Text == txtFarma8.Text || txtFarma7.Text == txtFarma9.Text || txtFarma7.Text == txtFarma10.Text)
                {
                    tb.Text = string.Empty;
                    MessageBox.Show("La clave capturada no se puede repetir", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    tb.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        tb.Focus();
                    }));
                }
            }

            if (textBox == 8 && !string.IsNullOrEmpty(tb.Text))
            {
                if (txtFarma8.Text == txtFarma1.Text || txtFarma8.Text == txtFarma2.Text || txtFarma8.Text == txtFarma3.Text || txtFarma8.Text == txtFarma4.Text || txtFarma8.Text == txtFarma5.Text
                     || txtFarma8.Text == txtFarma6.Text || txtFarma8.Text == txtFarma7.Text || txtFarma8.Text == txtFarma9.Text || txtFarma8.Text == txtFarma10.Text)
                {
                    tb.Text = string.Empty;
                    MessageBox.Show("La clave capturada no se puede repetir", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    tb.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        tb.Focus();
                    }));
                }
            }

            if (textBox == 9 && !string.IsNullOrEmpty(tb.Text))
            {
                if (txtFarma9.Text == txtFarma1.Text || txtFarma9.Text == txtFarma2.Text || txtFarma9.Text == txtFarma3.Text || txtFarma9.Text == txtFarma4.Text || txtFarma9.Text == txtFarma5.Text
                     || txtFarma9.Text == txtFarma6.Text || txtFarma9.Text == txtFarma7.Text || txtFarma9.Text == txtFarma8.Text || txtFarma9.Text == txtFarma10.Text)
                {
                    tb.Text = string.Empty;
                    MessageBox.Show("La clave capturada no se puede repetir", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    tb.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        tb.Focus();
                    }));
                }
            }

            // Box 10 against boxes 1 to 9.
            if (textBox == 10 && !string.IsNullOrEmpty(tb.Text))
            {
                if (txtFarma10.Text == txtFarma1.Text || txtFarma10.Text == txtFarma2.Text || txtFarma10.Text == txtFarma3.Text || txtFarma10.Text == txtFarma4.Text || txtFarma10.Text == txtFarma5.Text
                     || txtFarma10.Text == txtFarma6.Text || txtFarma10.Text == txtFarma7.Text || txtFarma10.Text == txtFarma8.Text || txtFarma10.Text == txtFarma9.Text)
                {
                    tb.Text = string.Empty;
                    MessageBox.Show("La clave capturada no se puede repetir", "Valor inválido", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    tb.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        tb.Focus();
                    }));
                }
            }
        }
        #endregion

        /// <summary>
        /// Sets the DatePicker's private watermark text by reflection. If the field or property is
        /// not found, nothing changes, and any exception is caught and ignored.
        /// </summary>
        private void loadFec(DatePicker dp)
        {
            try
            {
                // Get field info of _textBox object
                System.Reflection.FieldInfo _textBox = dp.GetType().GetField("_textBox", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (_textBox != null)
                {
                    // Get DatePickerTextBox object for the DatePicker
                    System.Windows.Controls.Primitives.DatePickerTextBox datePickerTextBox = (System.Windows.Controls.Primitives.DatePickerTextBox)_textBox.GetValue(dp);
                    if (datePickerTextBox != null)
                    {
                        // Get the info of the DatePickerTextBox's Watermark property object
                        System.Reflection.PropertyInfo property = datePickerTextBox.GetType().GetProperty("Watermark", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                        if (property != null)
                        {
                            // "fecha" is the text shown while the date box is empty.
                            property.SetValue(datePickerTextBox, "fecha", null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message.ToString();
            }
        }

        #region Combobox

        /// <summary>
        /// Every slot combo gets its own view of the drug table, with SelectedValue bound to
        /// cveTraFarma, so a slot's value is compared with the typed code.
        /// </summary>
        public void obtenerMedicamentos(ComboBox cmb)
        {
            // Runs a new query on every call, so each of the ten combos holds its own table, with
            // descripcion shown and cveTraFarma as the value.
            DataTable dt = new bsnControl().obtenerMedicamentos();

            cmb.ItemsSource = dt.DefaultView;
            cmb.DisplayMemberPath = "descripcion";
            cmb.SelectedValuePath = "cveTraFarma";
        }

        public void obtenerReferencias(ComboBox cmb)
        {
            // Referral keys come from cveReferencia, and txtReferencia accepts 1 to 4 against
            // them.
            DataTable dt = new bsnPaciente().obtieneReferencia();

            cmb.ItemsSource = dt.DefaultView;
            cmb.DisplayMemberPath = "descripcion";
            cmb.SelectedValuePath = "cveReferencia";
        }

        public void obtenerMotivosBajas(ComboBox cmb)
        {
            // Discharge reason keys, which txtBaja and insertarEstatusSis handle as 1 to 6.
            DataTable dt = new bsnPaciente().obtieneMotivoBaja();

            cmb.ItemsSource = dt.DefaultView;
            cmb.DisplayMemberPath = "descripcion";
            cmb.SelectedValuePath = "cveMotivoBaja";
        }

        private void obtenerGradoTabaco(ComboBox cmb)
        {
            DataTable dt = new bsnPaciente().obtieneGradoTabaco();

            cmb.ItemsSource = dt.DefaultView;
            cmb.DisplayMemberPath = "descripcion";
            cmb.SelectedValuePath = "cveGrado";
        }

        private void cmbMedic1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // fSeleccion is 1 when code, not the user, set this combo's value
            // (ingresarValorEnCombo or cargaDatosEnCombos). In that case the duplicate check and
            // the write-back to a code box are skipped: only the next combo is unlocked and the
            // flag is reset to 0 for the next user change.
            if (fSeleccion == 0)
            {
                // User path. Example: box 1 holds "5" and the user picks drug 9 in combo 1. The
                // duplicate check passes, box 1 is blanked, "9" goes into the first empty box (box
                // 1 here), and combo 2 is unlocked. A duplicate pick is cleared by comparaCombos
                // instead, so the selection test below fails and nothing is written.
                validarMismoMedicamento(cmbMedic1, 1);

                if (cmbMedic1.SelectedIndex > -1)
                {
                    if (string.IsNullOrEmpty(txtFarma1.Text))
                    {
                        ingresarValorTbMedicamentos(cmbMedic1.SelectedValue.ToString());
                        cmbMedic2.IsEnabled = true;
                    }
                    else
                    {
                        txtFarma1.Text = string.Empty;
                        ingresarValorTbMedicamentos(cmbMedic1.SelectedValue.ToString());
                        cmbMedic2.IsEnabled = true;
                    }
                }
            }
            else
            {
                // Unlocks the next slot so drugs are entered in order, one combo at a time.
                cmbMedic2.IsEnabled = true;
                fSeleccion = 0;
            }
        }

        private void cmbMedic2_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (fSeleccion == 0)
            {
                // Slot 2: same steps as cmbMedic1_SelectionChanged, unlocking combo 3.
                validarMismoMedicamento(cmbMedic2, 2);

                if (cmbMedic2.SelectedIndex > -1)
                {
                    if (string.IsNullOrEmpty(txtFarma2.Text))
                    {
                        ingresarValorTbMedicamentos(cmbMedic2.SelectedValue.ToString());
                        cmbMedic3.IsEnabled = true;
                    }
                    else
                    {
                        txtFarma2.Text = string.Empty;
                        ingresarValorTbMedicamentos(cmbMedic2.SelectedValue.ToString());
                        cmbMedic3.IsEnabled = true;
                    }
                }
            }
            else
            {
                cmbMedic3.IsEnabled = true;
                fSeleccion = 0;
            }
        }

        private void cmbMedic3_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (fSeleccion == 0)
            {
                // Slot 3: same steps, unlocking combo 4.
                validarMismoMedicamento(cmbMedic3, 3);

                if (cmbMedic3.SelectedIndex > -1)
                {
                    if (string.IsNullOrEmpty(txtFarma3.Text))
                    {
                        ingresarValorTbMedicamentos(cmbMedic3.SelectedValue.ToString());
                        cmbMedic4.IsEnabled = true;
                    }
                    else
                    {
                        txtFarma3.Text = string.Empty;
                        ingresarValorTbMedicamentos(cmbMedic3.SelectedValue.ToString());
                        cmbMedic4.IsEnabled = true;
                    }
                }
            }
            else
            {
                cmbMedic4.IsEnabled = true;
                fSeleccion = 0;
            }
        }

        private void cmbMedic4_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (fSeleccion == 0)
            {
                // Slot 4: same steps, unlocking combo 5.
                validarMismoMedicamento(cmbMedic4, 4);

                if (cmbMedic4.SelectedIndex > -1)
                {
                    if (string.IsNullOrEmpty(txtFarma4.Text))
                    {
                        ingresarValorTbMedicamentos(cmbMedic4.SelectedValue.ToString());
                        cmbMedic5.IsEnabled = true;
                    }
                    else
                    {
                        txtFarma4.Text = string.Empty;
                        ingresarValorTbMedicamentos(cmbMedic4.SelectedValue.ToString());
                        cmbMedic5.IsEnabled = true;
                    }
                }
            }
            else
            {
                cmbMedic5.IsEnabled = true;
                fSeleccion = 0;
            }
        }

        private void cmbMedic5_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (fSeleccion == 0)
            {
                // Slot 5: same steps, unlocking combo 6.
                validarMismoMedicamento(cmbMedic5, 5);

                if (cmbMedic5.SelectedIndex > -1)
                {
                    if (string.IsNullOrEmpty(txtFarma5.Text))
                    {
                        ingresarValorTbMedicamentos(cmbMedic5.SelectedValue.ToString());
                        cmbMedic6.IsEnabled = true;
                    }
                    else
                    {
                        txtFarma5.Text = string.Empty;
                        ingresarValorTbMedicamentos(cmbMedic5.SelectedValue.ToString());
                        cmbMedic6.IsEnabled = true;
                    }
                }
            }
            else
            {
                cmbMedic6.IsEnabled = true;
                fSeleccion = 0;
            }
        }

        private void cmbMedic6_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (fSeleccion == 0)
            {
                // Slot 6: same steps, unlocking combo 7.
                validarMismoMedicamento(cmbMedic6, 6);

                if (cmbMedic6.SelectedIndex > -1)
                {
                    if (string.IsNullOrEmpty(txtFarma6.Text))
                    {
                        ingresarValorTbMedicamentos(cmbMedic6.SelectedValue.ToString());
                        cmbMedic7.IsEnabled = true;
                    }
                    else
                    {
                        txtFarma6.Text = string.Empty;
                        ingresarValorTbMedicamentos(cmbMedic6.SelectedValue.ToString());
                        cmbMedic7.IsEnabled = true;
                    }
                }
            }
            else
            {
                cmbMedic7.IsEnabled = true;
                fSeleccion = 0;
            }
        }

        private void cmbMedic7_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (fSeleccion == 0)
            {
                // Slot 7: same steps, unlocking combo 8.
                validarMismoMedicamento(cmbMedic7, 7);
                if (cmbMedic7.SelectedIndex > -1)
                {
                    if (string.IsNullOrEmpty(txtFarma7.Text))
                    {
                        ingresarValorTbMedicamentos(cmbMedic7.SelectedValue.ToString());
                        cmbMedic8.IsEnabled = true;
                    }
                    else
                    {
                        txtFarma7.Text = string.Empty;
                        ingresarValorTbMedicamentos(cmbMedic7.SelectedValue.ToString());
                        cmbMedic8.IsEnabled = true;
                    }
                }
            }
            else
            {
                cmbMedic8.IsEnabled = true;
                fSeleccion = 0;
            }
        }

        private void cmbMedic8_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (fSeleccion == 0)
            {
                // Slot 8: same steps, unlocking combo 9.
                validarMismoMedicamento(cmbMedic8, 8);
                if (cmbMedic8.SelectedIndex > -1)
                {
                    if (string.IsNullOrEmpty(txtFarma8.Text))
                    {
                        ingresarValorTbMedicamentos(cmbMedic8.SelectedValue.ToString());
                        cmbMedic9.IsEnabled = true;
                    }
                    else
                    {
                        txtFarma8.Text = string.Empty;
                        ingresarValorTbMedicamentos(cmbMedic8.SelectedValue.ToString());
                        cmbMedic9.IsEnabled = true;
                    }
                }
            }
            else
            {
                cmbMedic9.IsEnabled = true;
                fSeleccion = 0;
            }
        }


        private void cmbMedic9_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (fSeleccion == 0)
            {
                // Slot 9: same steps, unlocking combo 10.
                validarMismoMedicamento(cmbMedic9, 9);
                if (cmbMedic9.SelectedIndex > -1)
                {
                    if (string.IsNullOrEmpty(txtFarma9.Text))
                    {
                        ingresarValorTbMedicamentos(cmbMedic9.SelectedValue.ToString());
                        cmbMedic10.IsEnabled = true;
                    }
                    else
                    {
                        txtFarma9.Text = string.Empty;
                        ingresarValorTbMedicamentos(cmbMedic9.SelectedValue.ToString());
                        cmbMedic10.IsEnabled = true;
                    }
                }
            }
            else
            {
                cmbMedic10.IsEnabled = true;
                fSeleccion = 0;
            }
        }

        private void cmbMedic10_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (fSeleccion == 0)
            {
                // Last slot: same steps, with no further combo to unlock.
                validarMismoMedicamento(cmbMedic10, 10);
                if (cmbMedic10.SelectedIndex > -1)
                {
                    if (string.IsNullOrEmpty(txtFarma10.Text))
                    {
                        ingresarValorTbMedicamentos(cmbMedic10.SelectedValue.ToString());
                    }
                    else
                    {
                        txtFarma10.Text = string.Empty;
                        ingresarValorTbMedicamentos(cmbMedic10.SelectedValue.ToString());
                    }
                }
            }
            else
            {
                // Only the flag is lowered here, since slot 10 has no next combo.
                fSeleccion = 0;
            }
        }

        #endregion

        #region Eventos botones

        private void btnActualizar_Click(object sender, RoutedEventArgs e)
        {
            // Saving and moving on both happen inside Grabar. Window_Loaded disables this button
            // when it locks the screen.
            Grabar();
        }

        /// <summary>
        /// Only Yes clears the screen; No and Cancel leave it unchanged. Locked complication boxes
        /// get unchecked but stay disabled.
        /// </summary>
        protected void btnLimpiar_Click(object sender, System.EventArgs e)
        {
            MessageBoxResult m = MessageBox.Show("Se limpiarán los datos capturados en pantalla, ¿Desea continuar?", "Limpiar Pantalla", MessageBoxButton.YesNoCancel);
            if (m == MessageBoxResult.Yes)
            {
                limpiarPantalla();
            }
        }

        /// <summary>
        /// Keeps the visit as an existing one so part one reloads its saved data. This window is
        /// only hidden, not closed.
        /// </summary>
        private void btnAnterior_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Paciente p = Paciente.getInstance();
            p.nuevaConsulta = false;
            
            Hide();
            // Each click creates a new citasPte1 window, while this one stays hidden but alive.
            citasPte1 ctaPte1 = new citasPte1();
            ctaPte1.Show();
        }

        #endregion

        private void txtFecProxCita_LostFocus(object sender, RoutedEventArgs e)
        {
            // Runs the date rule every time the date picker loses focus.
            validaFecProxCita(txtFecProxCita.Text);
        }

        /// <summary>
        /// The next visit must be strictly later than the visit date. Otherwise it is cleared, the
        /// watermark is restored and focus is queued back.
        /// </summary>
        private void validaFecProxCita(string fec)
        {
             // fec only decides whether the check runs, and the next-visit date itself is read
             // again from txtFecProxCita. Both texts must parse under the current culture.
             // Example: a next visit on the same day as the visit is rejected, and one day later
             // is accepted.
             if (!string.IsNullOrEmpty(fec) && !string.IsNullOrEmpty(txtFecCita.Text))
            {
                DateTime fecCita = DateTime.Parse(txtFecCita.Text);
                DateTime fecProxCita = DateTime.Parse(txtFecProxCita.Text);

                if(fecProxCita <= fecCita )
                {

                    MessageBox.Show("No puede ingresar una fecha de próxima cita menor o igual a la fecha de la cita. Por favor revise la información.", "Fecha no válida", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    txtFecProxCita.Text = string.Empty;

                    this.txtFecProxCita.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        txtFecProxCita.Focus();

                    }));
                    // The watermark is set again because the box has just been emptied.
                    loadFec(txtFecProxCita);
                }
            }
        }

        /// <summary>
        /// Clears the homonym selection flag whenever this window closes, including the close done
        /// in siguientePagina.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Homonimo homonimo = Homonimo.getInstance();
            homonimo.selecciono = false;
        }

        /// <summary>
        /// Only allowed before any drug rows were saved. After a Yes, it deletes through
        /// eliminarRegistroPaciente(6), clears the screen, resets Citas and returns to the registro
        /// window.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            Paciente p = Paciente.getInstance();
            // When saved drug rows exist, existeCitaPte2Cancelar is true and a click does nothing,
            // with no message. The constructor also disables the button in that case.
            if(!p.existeCitaPte2Cancelar)
            {
                MessageBoxResult m = MessageBox.Show("Esta por cerrar la pantalla 'Información de la Cita' por lo que se perderá la información de la cita guardada hasta ahora, ¿Desea continuar?", "SICv3.0", MessageBoxButton.YesNo);
                if (m == MessageBoxResult.Yes)
                {
                    // The deletion runs first, and the screen is cleared and the confirmation
                    // shown only afterwards.
                    new bsnPaciente().eliminarRegistroPaciente(6);
                    limpiarPantalla();
                    MessageBox.Show("La información de la cita ha sido eliminada.", "SICv3.0", MessageBoxButton.OK, MessageBoxImage.Asterisk);

                    // Only Citas is reset here, unlike siguientePagina, which resets eight
                    // singletons. Close raises Window_Closed before the registro window opens.
                    Citas.reset();
                    this.Close();
                    registro r = new registro();
                    r.Show();
                }
            }
        }
    }
}
