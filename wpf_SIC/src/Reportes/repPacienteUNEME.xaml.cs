/*
 * A WPF window that fills a combo box with consultation types and, on a button click, builds a
 * local RDLC report from two tables fetched for the global clinic code and the selected type. A
 * second thread animates a progress bar meanwhile. The two threads share _isprocesingReport: the
 * click handler sets it, the report worker clears it on each exit path, and the progress loop
 * spins until it is cleared and then hides the bar. Report refresh and progress updates are posted
 * to the window's Dispatcher.
 */
using System;
using System.Data;
using System.Windows;
using System.Threading;
using System.Windows.Controls;
using Microsoft.Reporting.WinForms;
using wpf_SIC.App_Code.Business;
using System.Windows.Threading;

namespace wpf_SIC.Reportes
{
    /// <summary>
    /// Interaction logic for repPacienteUNEME.xaml
    /// </summary>
    public partial class repPacienteUNEME : Window
    {
        /// <summary>
        /// One pair of threads is created per click: one builds the report and the other animates
        /// the progress bar.
        /// </summary>
        Thread tVerReporte, tprogrssBar;
        /// <summary>
        /// This flag is true while a report is being built, and the progress loop keeps running
        /// until it becomes false.
        /// </summary>
        private bool _isprocesingReport = false;
        private bool _isReportViewerLoaded = false;        

        /// <summary>
        /// Holds the selected cveTipo as a string, which is passed as a filter to
        /// reporteCriteriosUNEME.
        /// </summary>
        private string cita;

        public repPacienteUNEME()
        {
            InitializeComponent();
        }

        protected void ReportViewer_Load(object sender, EventArgs e)
        {
            if (!_isReportViewerLoaded)
            {
                _isReportViewerLoaded = true;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {          
           
            cargaTipoConsultas();

            // Picks the row whose cveTipo equals 1, which depends on SelectedValuePath having been
            // set during loading.
            cmbConsultas.SelectedValue = 1;
            
        }

        public void cargaTipoConsultas()
        {
            try
            {
                DataTable dtResTipo = new bsnReportes().obtenerTipoConsultaUNEME();
                // The combo box shows the "descripcion" column, and SelectedValue returns the
                // row's "cveTipo".
                this.cmbConsultas.ItemsSource = dtResTipo.DefaultView;
                this.cmbConsultas.DisplayMemberPath = "descripcion";
                this.cmbConsultas.SelectedValuePath = "cveTipo";
            }
            catch (Exception ex)
            { ex.Message.ToString(); }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            rptViewer.Reset();
        }

        private void ActualizaProgess()
        {
            double ValorProgress = 0;

            // The delegate captures ValorProgress itself, so each posted call reads the value
            // current when it runs, not when it was posted.
            SendOrPostCallback progressBarHandler = delegate { progressBar1.SetValue(ProgressBar.ValueProperty, ValorProgress); };

            while (_isprocesingReport == true)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Background, progressBarHandler, null);
                // The value cycles from 0 to 99 and wraps back to 0 at 100. With a 10 ms sleep,
                // one sweep takes about one second.
                ValorProgress++;
                if (ValorProgress == 100)
                { ValorProgress = 0; }
                Thread.Sleep(10);
            }
            _isprocesingReport = false;

            // Hiding the bar is posted to the Dispatcher because this code runs on the progress
            // thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new SendOrPostCallback(delegate
            {
                this.progressBar1.SetValue(ProgressBar.VisibilityProperty, Visibility.Hidden);
            }), null);
        }

        private void verReporteReferencia()
        {
            // With no clinic code set, nothing runs and the flag is only cleared.
            if (String.IsNullOrEmpty(varGlobales.clue))
            { _isprocesingReport = false; }
            else
            {
                try
                {
                    rptViewer.LocalReport.DataSources.Clear();
                    // Both tables are keyed by varGlobales.clue, and the criteria table is also
                    // filtered by cita.
                    DataTable dtUneme = new bsnReportes().reporteCriteriosUNEME(varGlobales.clue, cita);
                    DataTable dtUnidad = new bsnReportes().obtieneDatosUnidad(varGlobales.clue);

                    // If there are no rows, a message is shown and processing ends before any data
                    // source is attached.
                    if (dtUneme.Rows.Count == 0)
                    { MessageBox.Show("No existen pacientes registrados en la base de datos local con los criterios seleccionados", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Asterisk); rptViewer.Clear(); _isprocesingReport = false; return; }

                    // The names "dtUneme" and "dtUnidad" must match the dataset names in the
                    // embedded RDLC.
                    ReportDataSource rsCaptura = new ReportDataSource("dtUneme", dtUneme);
                    rptViewer.LocalReport.DataSources.Add(rsCaptura);
                    ReportDataSource dtUnidadSistema = new ReportDataSource("dtUnidad", dtUnidad);
                    rptViewer.LocalReport.DataSources.Add(dtUnidadSistema);

                    rptViewer.LocalReport.ReportEmbeddedResource = "wpf_SIC.Reportes.repPacienteUNEME.rdlc";

                    // The refresh and display steps are posted to the UI thread's Dispatcher at
                    // Background priority.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new SendOrPostCallback(delegate
                    {
                        rptViewer.LocalReport.Refresh();
                        rptViewer.RefreshReport();
                        rptViewer.ZoomPercent = 80;
                        rptViewer.Visible = true;
                    }), null);

                    _isprocesingReport = false;
                }
                catch (Exception ex)
                { ex.Message.ToString(); _isprocesingReport = false; }
            }
        }

        private void btnVerReporte_Click(object sender, RoutedEventArgs e)
        {
            if (this.cmbConsultas.SelectedValue != null)
            {
                // cita is read on the UI thread before the worker starts, so the worker uses the
                // value selected at click time.
                cita = this.cmbConsultas.SelectedValue.ToString();
                this.rptViewer.Clear();
                // The flag is set before the worker thread starts, so a quick empty-result path
                // clears it after it is set.
                _isprocesingReport = true;
                tVerReporte = new Thread(verReporteReferencia);
                tVerReporte.Start();
                // The bar is made visible before the progress thread starts stepping its value.
                progressBar1.Visibility = Visibility.Visible;
                Action act = delegate { ActualizaProgess(); };
                tprogrssBar = new Thread(new ThreadStart(act));
                tprogrssBar.Start();
            }
        }

        private void rptViewer_Load(object sender, EventArgs e)
        {

        }
    }
}
