/*
 * A search window that finds patients by name, lists the matches in a grid and, on a double click,
 * builds a local RDLC report for the chosen patient. The name boxes are checked and normalized
 * when they lose focus, and the search criteria are written to the shared Paciente instance before
 * the search runs. The double click stores the row's key in the static cvePaciente, sets
 * _isprocesingReport, and starts two threads. The first, verReportePaciente, loads three tables,
 * binds them to the viewer and posts the refresh to the UI thread. The second, ActualizaProgess,
 * animates the bar until that flag is cleared.
 */
using System;
using System.Data;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.Entidades;
using System.Text.RegularExpressions;
using Microsoft.Reporting.WinForms;

namespace wpf_SIC.Reportes
{
    /// <summary>
    /// Lógica de interacción para RepPaciente.xaml
    /// </summary>
    public partial class repPaciente : Window
    {

        //hilo para el reporte y su progressbar
        private Thread tVerReporte;
        private Thread tprogrssBar;

        //Determina si el thread del reporte esta en ejecución
        private bool _isprocesingReport = false;
        private bool _isReportViewerLoaded = false;

        //atributo que contendrá la cve del paciente seleccionado
        private static String cvePaciente;

        public repPaciente()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the flag on the first load; later loads leave it true.
        /// </summary>
        protected void ReportViewer_Load(object sender, EventArgs e)
        {
            if (!_isReportViewerLoaded)
            {
                _isReportViewerLoaded = true;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Cycles the bar while _isprocesingReport is true and hides it once the flag drops. The
        /// posted delegate captures the variable ValorProgress, not its value at posting time, so
        /// the UI may show a later number than the one that was current when the delegate was
        /// queued.
        /// </summary>
        private void ActualizaProgess()
        {
            double ValorProgress = 0;

            while (this._isprocesingReport == true)
            {              
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action<object>(delegate(object a)
                {
                    progressBar1.SetValue(ProgressBar.ValueProperty, ValorProgress);
                }), null);
                ValorProgress++;
                // The bar wraps without ever resting at 100: after 99 is posted, the increment
                // gives 100, which is reset to 0 at once.
                if (ValorProgress == 100)
                    ValorProgress = 0;
                // With a 10 ms pause, one sweep of 100 steps takes at least about one second.
                System.Threading.Thread.Sleep(10);
            }
            _isprocesingReport = false;
            // The bar is only hidden here; the double-click handler makes it visible again for the
            // next run.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action<object>(delegate(object a)
                {
                    progressBar1.SetValue(ProgressBar.VisibilityProperty, System.Windows.Visibility.Hidden);

                }), null);
        }

        /// <summary>
        /// Runs on the worker thread. When the patient table comes back empty, it shows a message
        /// and clears the viewer without querying appointments. Otherwise it binds header, patient
        /// and appointment tables and hands the refresh to the dispatcher.
        /// </summary>
        private void verReportePaciente()
        {
            // When no patient has been chosen, nothing happens but clearing the flag.
            if (!string.IsNullOrEmpty(cvePaciente))
            {
                try
                {
                    // Clearing first keeps a second report from adding more sources under the same
                    // names as the previous run.
                    this.rptViewerReportePac.LocalReport.DataSources.Clear();
                    
                    DataTable dtEncabezado = new bsnReportes().reportePacienteEncabezado(cvePaciente.ToString(), varGlobales.clue);
                    DataTable dv = new bsnReportes().reportePaciente(cvePaciente.ToString(), varGlobales.clue);
                    // Only the patient table decides the empty case; an empty header table does
                    // not stop the report.
                    if (dv.Rows.Count == 0 && dv.Rows.Count == 0)
                    {
                        _isprocesingReport = false;
                        System.Windows.MessageBox.Show("No existen pacientes registrados en la base de datos local con los criterios seleccionados o no tienen registrada al menos una cita.", "Mensaje", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                        this.rptViewerReportePac.Clear();
                        return;
                    }

                    // Appointments are queried only once the patient table is known to have rows.
                    DataTable dtCitas = new bsnReportes().reportePacienteCitas(cvePaciente.ToString(), varGlobales.clue);

                    // Agrega el conjunto de datos (y su tabla) a la colección que usa el informe para generarse.
                    ReportDataSource rdsEncabezado = new ReportDataSource("encabezado", dtEncabezado);
                    this.rptViewerReportePac.LocalReport.DataSources.Add(rdsEncabezado); 

                    // The names "encabezado", "pacientes" and "citas" must match the dataset names
                    // declared inside the embedded RDLC, or the report cannot find its data.
                    ReportDataSource rds = new ReportDataSource("pacientes", dv);
                    this.rptViewerReportePac.LocalReport.DataSources.Add(rds);

                    ReportDataSource rdsCitas = new ReportDataSource("citas", dtCitas);
                    this.rptViewerReportePac.LocalReport.DataSources.Add(rdsCitas); 

                    // The embedded resource name is the default namespace, the folder and the file
                    // name, joined by dots.
                    this.rptViewerReportePac.LocalReport.ReportEmbeddedResource = "wpf_SIC.Reportes.repPaciente.rdlc";
                   
                    // Refreshing, zooming and showing the viewer are queued on the UI thread at
                    // Background priority.
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action<object>(delegate(object a)
                    {                        
                        this.rptViewerReportePac.LocalReport.Refresh(); 
                        this.rptViewerReportePac.RefreshReport();
                        this.rptViewerReportePac.ZoomPercent = 80; 
                        
                        rptViewerReportePac.Visible = true;
                    }), null);
                    // The flag is cleared right after queuing, so the progress bar can stop before
                    // the queued refresh has run.
                    _isprocesingReport = false;
                }
                catch (Exception e1)
                {
                    // Any failure in the queries or the binding ends here. Clearing the flag lets
                    // the progress loop finish and hide the bar.
                    string men = e1.Message.ToString();
                    _isprocesingReport = false;
                }
            }
            else
            {
                _isprocesingReport = false;
            }
        }

        /// <summary>
        /// Validates the trimmed text against letters, spaces and apostrophes. Anything else,
        /// including blank input (the + needs at least one character), empties the box. Uppercase
        /// acute vowels are folded, so "ÁLVAREZ" becomes "ALVAREZ", while lowercase "é" and "Ñ" are
        /// kept.
        /// </summary>
        private void txtNombre_LostFocus(object sender, RoutedEventArgs e)
        {
            string expresion = "^([ \u00C0-\u01FFa-zA-Z'])+$";
            Regex re = new Regex(expresion);

            if (!re.IsMatch(this.txtNombre.Text.Trim()))
            {
                this.txtNombre.Text = string.Empty;
            }
            else
            {
                this.txtNombre.Text = this.txtNombre.Text.Replace("Á", "A");
                this.txtNombre.Text = this.txtNombre.Text.Replace("É", "E");
                this.txtNombre.Text = this.txtNombre.Text.Replace("Í", "I");
                this.txtNombre.Text = this.txtNombre.Text.Replace("Ó", "O");
                this.txtNombre.Text = this.txtNombre.Text.Replace("Ú", "U");
            }
            this.txtNombre.Text = this.txtNombre.Text.Trim();
        }

        /// <summary>
        /// Same rule as txtNombre_LostFocus, applied to txtPaterno.
        /// </summary>
        private void txtPaterno_LostFocus(object sender, RoutedEventArgs e)
        {
            string expresion = "^([ \u00C0-\u01FFa-zA-Z'])+$";
            Regex re = new Regex(expresion);

            if (!re.IsMatch(this.txtPaterno.Text.Trim()))
            {
                this.txtPaterno.Text = string.Empty;
            }
            else
            {
                this.txtPaterno.Text = this.txtPaterno.Text.Replace("Á", "A");
                this.txtPaterno.Text = this.txtPaterno.Text.Replace("É", "E");
                this.txtPaterno.Text = this.txtPaterno.Text.Replace("Í", "I");
                this.txtPaterno.Text = this.txtPaterno.Text.Replace("Ó", "O");
                this.txtPaterno.Text = this.txtPaterno.Text.Replace("Ú", "U");
            }
            this.txtPaterno.Text = this.txtPaterno.Text.Trim();
        }

        /// <summary>
        /// Same rule as txtNombre_LostFocus, applied to txtMaterno.
        /// </summary>
        private void txtMaterno_LostFocus(object sender, RoutedEventArgs e)
        {
            string expresion = "^([ \u00C0-\u01FFa-zA-Z'])+$";
            Regex re = new Regex(expresion);

            if (!re.IsMatch(this.txtMaterno.Text.Trim()))
            {
                this.txtMaterno.Text = string.Empty;
            }
            else
            {
                this.txtMaterno.Text = this.txtMaterno.Text.Replace("Á", "A");
                this.txtMaterno.Text = this.txtMaterno.Text.Replace("É", "E");
                this.txtMaterno.Text = this.txtMaterno.Text.Replace("Í", "I");
                this.txtMaterno.Text = this.txtMaterno.Text.Replace("Ó", "O");
                this.txtMaterno.Text = this.txtMaterno.Text.Replace("Ú", "U");
            }
            this.txtMaterno.Text = this.txtMaterno.Text.Trim();
        }

        /// <summary>
        /// The criteria are stored on the instance from Paciente.getInstance() before
        /// buscarPaciente is called, and that call receives no arguments.
        /// </summary>
        private void btnBuscar_Click(object sender, RoutedEventArgs e)
        {            
            Paciente modeloEntidades = Paciente.getInstance();
            modeloEntidades.nombre = this.txtNombre.Text.Trim();
            modeloEntidades.aPaterno = this.txtPaterno.Text.Trim();
            modeloEntidades.aMaterno = this.txtMaterno.Text.Trim();        

            DataTable dt = new bsnPaciente().buscarPaciente();

            if (dt.Rows.Count > 0)
            {
                this.dataGridBusqueda.ItemsSource = dt.DefaultView;
                // Column 0 is only hidden from view; the row data stays in the DataRowView, which
                // is where the double-click handler reads "ID SIC".
                this.dataGridBusqueda.Columns[0].Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                System.Windows.MessageBox.Show("No existe información de registro del paciente.", "SIC - Sistema Nominal de Información en Crónicas", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Resets the form. cvePaciente keeps the last selected key.
        /// </summary>
        private void btnLimpiar_Click(object sender, RoutedEventArgs e)
        {
            this.txtNombre.Text = string.Empty;
            this.txtPaterno.Text = string.Empty;
            this.txtMaterno.Text = string.Empty;
            this.dataGridBusqueda.Columns.Clear();
            this.dataGridBusqueda.ItemsSource = null;
            this.rptViewerReportePac.Reset();
        }

        private void dataGridBusqueda_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {                       
                if (this.dataGridBusqueda.SelectedItems.Count > 0)
                {
                    // The key is read through Items[SelectedIndex], which assumes the grid is
                    // bound to the DataView set by btnBuscar_Click; with several rows selected,
                    // SelectedIndex gives the first one.
                    cvePaciente = ((DataRowView)this.dataGridBusqueda.Items[this.dataGridBusqueda.SelectedIndex]).Row["ID SIC"].ToString();
                    
                    // The report is built on its own thread, and a second thread animates the bar.
                    // A double click starts a new pair each time, and earlier pairs are not
                    // stopped.
                    // ActualizaProgess reads this flag, and verReportePaciente clears it on every
                    // exit path, including the catch; it is set before the worker starts.
                    _isprocesingReport = true;
                    tVerReporte = new Thread(verReportePaciente);
                    tVerReporte.Start();
                    // The bar is shown on the UI thread before the progress thread starts posting
                    // values to it.
                    this.progressBar1.Visibility = System.Windows.Visibility.Visible;
                    

                    tprogrssBar = new Thread(() => ActualizaProgess());
                    tprogrssBar.Start();
                }
            }
            catch (Exception ex)
            {
                // Exceptions raised while reading the row or starting the threads are caught here
                // and not shown to the user.
                string men = ex.Message.ToString();
            }
        }

        private void rptViewerReportePac_Load(object sender, EventArgs e)
        {

        }
    }
}
