/*
 * Records a home visit. The user searches patients by name through bsnPaciente.buscarPaciente,
 * double-clicks one to load it into the shared VisitaDom instance, then fills in date, result,
 * optional next appointment, discharge reason and notes and saves through bsnVisitaDom. The
 * window's handlers all work on VisitaDom.getInstance(). That instance is reset when the window
 * opens, after each successful save and on close, so one patient's data does not reach the next.
 * The visit fields stay disabled until a patient is loaded.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.Entidades;

namespace wpf_SIC
{
    /// <summary>
    /// Lógica de interacción para VisitaDomiciliaria.xaml
    /// </summary>
    public partial class VisitaDomiciliaria : Window
    {
        public VisitaDomiciliaria()
        {
            InitializeComponent();
            // Resets the shared visit before anything reads it, since an earlier use of the
            // instance may have left a patient in it.
            VisitaDom.reset();
            cargaCombo(cmbResultado, new bsnPaciente().obtieneresultadovisita(), "cveResultado");
            cargaCombo(cmbBaja, new bsnPaciente().obtieneMotivoBaja(), "cveMotivoBaja");
            // The calendar ends today, so a future visit date cannot be picked from it.
            dpFecVisita.DisplayDateEnd = DateTime.Now;
        }

        private void cargaCombo(ComboBox cmb, DataTable dt, string clave)
        {
            cmb.ItemsSource = dt.DefaultView;
            cmb.DisplayMemberPath = "descripcion";
            cmb.SelectedValuePath = clave;
        }

        private void btnBuscar_Click(object sender, RoutedEventArgs e)
        {
            // buscarPaciente reads its criteria from the shared Paciente instance.
            Paciente modeloEntidades = Paciente.getInstance();
            modeloEntidades.nombre = this.txtNombre.Text.Trim();
            modeloEntidades.aPaterno = this.txtPaterno.Text.Trim();
            modeloEntidades.aMaterno = this.txtMaterno.Text.Trim();

            DataTable dt = new bsnPaciente().buscarPaciente();

            if (dt != null && dt.Rows.Count > 0)
            {
                this.dataGridBusqueda.ItemsSource = dt.DefaultView;
                // The first column holds the key read by the double click.
                this.dataGridBusqueda.Columns[0].Visibility = Visibility.Collapsed;
            }
            else
            {
                this.dataGridBusqueda.ItemsSource = null;
                MessageBox.Show("No existe información de registro del paciente.", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Loads the chosen patient through obtenerDatosPacienteVisita and opens the visit fields.
        /// </summary>
        private void dataGridBusqueda_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.dataGridBusqueda.SelectedIndex < 0)
            {
                return;
            }
            VisitaDom visita = VisitaDom.getInstance();
            // Only the key is taken from the grid; the names and file number are reloaded from the
            // database below.
            visita.cvePaciente = ((DataRowView)this.dataGridBusqueda.Items[this.dataGridBusqueda.SelectedIndex]).Row["ID SIC"].ToString();

            DataTable dt = new bsnVisitaDom().obtenerDatosPacienteVisita(visita);
            // When no row comes back, nothing on screen changes.
            if (dt != null && dt.Rows.Count > 0)
            {
                visita.nombre = dt.Rows[0]["nombre"].ToString();
                visita.aPaterno = dt.Rows[0]["aPaterno"].ToString();
                visita.aMaterno = dt.Rows[0]["aMaterno"].ToString();
                visita.numExpediente = dt.Rows[0]["numExpediente"].ToString();
                lblPaciente.Content = visita.nombre + " " + visita.aPaterno + " " + visita.aMaterno;
                lblExp.Content = visita.numExpediente;
                gbVisita.IsEnabled = true;
            }
        }

        /// <summary>
        /// Saves the visit with the next visit number and status 1 (to upload). A discharge reason
        /// marks the patient as discharged (cveEstatusSis 3, as citasPte2 does) and is written on
        /// the patient's latest consultation; a patient with no consultation is not discharged.
        /// </summary>
        private void btnGrabar_Click(object sender, RoutedEventArgs e)
        {
            VisitaDom visita = VisitaDom.getInstance();
            // The patient, visit date and result are required; the next appointment, discharge
            // reason and notes may be left empty.
            if (string.IsNullOrEmpty(visita.cvePaciente) || dpFecVisita.SelectedDate == null || cmbResultado.SelectedValue == null)
            {
                MessageBox.Show("Favor de capturar los campos requeridos", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            try
            {
                // A discharge reason needs the latest consultation: without one nothing is written.
                int baja = Convert.ToInt32(cmbBaja.SelectedValue);
                // baja is 0 when no reason is chosen, because Convert.ToInt32 of null gives 0. A
                // cveCita of 0 is taken as no consultation, and this check runs before the visit
                // is saved, so a refusal leaves nothing written.
                int cveCita = new bsnPaciente().ultimaCita(visita.cvePaciente);
                if (baja > 0 && cveCita == 0)
                {
                    MessageBox.Show("El paciente no tiene consultas registradas; no es posible darlo de baja.", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                bsnVisitaDom bsnVisita = new bsnVisitaDom();
                visita.cveVisita = bsnVisita.obtenerConsecutivoVisita(visita);
                visita.fecVisita = dpFecVisita.SelectedDate.Value;
                visita.resultadovisita = Convert.ToInt32(cmbResultado.SelectedValue);
                // An empty next appointment is the year 1000, which is stored as NULL.
                visita.fecproxcita = dpFecProxCita.SelectedDate != null ? dpFecProxCita.SelectedDate.Value : new DateTime(1000, 1, 1);
                visita.observaciones = txtObservaciones.Text.Trim();
                visita.cveEstatus = 1;
                // fecCaptura is the moment of saving, while fecVisita is the date the user chose.
                visita.fecCaptura = DateTime.Now;

                if (bsnVisita.grabarRegistroPacienteVisitaDomiciliaria(visita))
                {
                    // The discharge runs only after the visit is stored and uses the cveCita found
                    // before saving; the success message follows these two calls without reading
                    // their results.
                    if (baja > 0)
                    {
                        visita.cveEstatusSis = 3;
                        bsnVisita.actualizarEstatusSIS(visita);
                        bsnVisita.actualizaMotivoBajaUltimaConsulta(visita.cvePaciente, cveCita, baja);
                    }
                    MessageBox.Show("Se registró exitosamente la visita domiciliaria del paciente.", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    // Clearing after a save resets the shared visit and disables the fields but
                    // keeps the search results, so another patient can be picked.
                    limpiar();
                }
                else
                {
                    MessageBox.Show("No fue posible registrar la visita domiciliaria.", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            catch (Exception ex)
            {
                // Any exception from loading, numbering or saving is logged and reported with the
                // same message as a failed save.
                utileria.BasicLog.EscribeEntradaLog("ERROR: " + ex.Message);
                MessageBox.Show("No fue posible registrar la visita domiciliaria.", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void limpiar()
        {
            VisitaDom.reset();
            lblPaciente.Content = string.Empty;
            lblExp.Content = string.Empty;
            dpFecVisita.SelectedDate = null;
            dpFecProxCita.SelectedDate = null;
            cmbResultado.SelectedIndex = -1;
            // SelectedIndex -1 leaves SelectedValue null, which btnGrabar_Click reads as no
            // discharge reason.
            cmbBaja.SelectedIndex = -1;
            txtObservaciones.Text = string.Empty;
            gbVisita.IsEnabled = false;
        }

        private void btnLimpiar_Click(object sender, RoutedEventArgs e)
        {
            limpiar();
            // Besides the visit, this also empties the search boxes and the grid.
            txtNombre.Text = string.Empty;
            txtPaterno.Text = string.Empty;
            txtMaterno.Text = string.Empty;
            dataGridBusqueda.ItemsSource = null;
        }

        private void btnSalir_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Resets the shared visit so a patient selected here is not left in it after the
            // window closes.
            VisitaDom.reset();
        }
    }
}
