/*
 * Loads a patient report into a local RDLC viewer on a background thread while a second thread
 * animates the progress bar. The constructor takes the patient key from the Paciente singleton,
 * then starts both threads. The report thread fetches header, patient and appointment tables from
 * bsnReportes and binds them as "encabezado", "pacientes" and "citas" data sources. It queues the
 * viewer refresh on the dispatcher. The two threads share only _isprocesingReport: the report
 * thread clears it, and the progress thread then leaves its loop and hides the bar.
 */
using Microsoft.Reporting.WinForms;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Threading;
using wpf_SIC.App_Code.Entidades;
using wpf_SIC.App_Code.Business;

namespace wpf_SIC.Reportes
{
    /// <summary>
    /// Lógica de interacción para repPacienteCaptura.xaml
    /// </summary>
    public partial class repPacienteCaptura : Window
    {
        Thread tVerReporte;
        Thread tprogrssBar;
        bool _isprocesingReport;
        bool _isReportViewerLoaded;
        /// <summary>
        /// Static, so every instance of this window shares one key; the constructor overwrites it
        /// with the singleton's current value before the report thread starts reading it.
        /// </summary>
        static string cvePaciente;
        public repPacienteCaptura()
        {
            InitializeComponent();
            Paciente objPaciente = Paciente.getInstance();
            cvePaciente = objPaciente.cvePaciente;
            tVerReporte = new Thread(new ThreadStart(verReportePaciente));
            // Set before either thread starts so the progress loop sees true on its first check
            // instead of exiting at once.
            _isprocesingReport = true;
            tVerReporte.Start();
            progressBar1.Visibility = Visibility.Visible;
            tprogrssBar = new Thread(delegate () { ActualizaProgess(); });
            tprogrssBar.Start();
        }
        /// <summary>
        /// Only records that the viewer has loaded; nothing else in this class reads the flag.
        /// </summary>
        protected void ReportViewer_Load(Object sender, EventArgs e)
        {
            if (!_isReportViewerLoaded)
            {
                _isReportViewerLoaded = true;
            }
        }

        private void ActualizaProgess()
        {
            double ValorProgress = 0;
            // The loop polls _isprocesingReport, which the report thread sets to false on every
            // path: success, error, no data and no patient key.
            while (_isprocesingReport)
            {

                // The bar belongs to the UI thread, so each update is queued at Background
                // priority; the delegate captures the variable ValorProgress, so it shows the
                // value current when it runs, not when it was queued.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (SendOrPostCallback)delegate (object UpdateBarValue)
                {
                    progressBar1.SetValue(ProgressBar.ValueProperty, ValorProgress);
                },
                null);
               
                // Steps by one every 10 ms and wraps at 100, so one sweep lasts about a second:
                // after 99 the next step gives 100, which is reset to 0.
                ValorProgress += 1;
                if (ValorProgress == 100)
                    ValorProgress = 0;
                Thread.Sleep(10);
            }

            //despues de terminado el proceso, ocultar la barra de progreso
            _isprocesingReport = false;
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (SendOrPostCallback)delegate (object Update)
            {
                progressBar1.SetValue(ProgressBar.VisibilityProperty, Visibility.Hidden);
            }, null);
        }

        void verReportePaciente()
        {
            // With no patient key nothing loads, and the flag is cleared after the block.
            if (!String.IsNullOrEmpty(cvePaciente))
            {
                try
                {
                    //se elimina los datasource previos.
                    rptViewerReportePac.LocalReport.DataSources.Clear();
                    // Each query uses a new bsnReportes instance and passes the patient key
                    // together with varGlobales.clue.
                    System.Data.DataTable dtReportePacienteEncabezado = new bsnReportes().reportePacienteEncabezado(cvePaciente.ToString(), varGlobales.clue);      //recupera los datos del encabezado.

                    System.Data.DataTable dtReportePaciente = new bsnReportes().reportePaciente(cvePaciente.ToString(), varGlobales.clue);        //recupera los datos del paciente.
                    // verifica que el resulset regrese registros...
                    if (dtReportePaciente.Rows.Count == 0 && dtReportePaciente.Rows.Count == 0)
                    {
                        _isprocesingReport = false;
                        MessageBox.Show("No existe información de pacientes registrados en la base de datos local o no tiene registrada al menos una cita.", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Information);

                        rptViewerReportePac.Clear();
                        return;
                    }
                    System.Data.DataTable dtReporteCitas = new bsnReportes().reportePacienteCitas(cvePaciente.ToString(), varGlobales.clue);        //recupera los datos de citas programadas.
                    // These names must match the dataset names inside the embedded report
                    // definition, or the report will not find its data.
                    ReportDataSource reportDataSourceEncabezado = new ReportDataSource("encabezado", dtReportePacienteEncabezado);

                    rptViewerReportePac.LocalReport.DataSources.Add(reportDataSourceEncabezado);
                    ReportDataSource reportDataSourcePaciente = new ReportDataSource("pacientes", dtReportePaciente);

                    rptViewerReportePac.LocalReport.DataSources.Add(reportDataSourcePaciente);
                    ReportDataSource reportDataSourceCitas = new ReportDataSource("citas", dtReporteCitas);

                    rptViewerReportePac.LocalReport.DataSources.Add(reportDataSourceCitas);

                    // The report definition is read from a resource embedded in the assembly under
                    // this full name.
                    rptViewerReportePac.LocalReport.ReportEmbeddedResource = "wpf_SIC.Reportes.repPaciente.rdlc";
                    // Refresh, zoom and visibility changes run later on the dispatcher; the flag
                    // is cleared right after queuing, so the bar may hide before rendering ends.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (SendOrPostCallback)delegate (object UpdateBarValue)
                    {
                        //muestra el reporte
                        rptViewerReportePac.LocalReport.Refresh();
                        rptViewerReportePac.RefreshReport();
                        rptViewerReportePac.ZoomPercent = 80;
                        rptViewerReportePac.Visible = true;
                    },
                    null);
                    _isprocesingReport = false;
                }
                catch (Exception exec)
                {
                    exec.Message.ToString();
                    // Clearing the flag here too lets the progress loop end on any exception.
                    _isprocesingReport = false;
                }
            }
            _isprocesingReport = false;
        }

        private void rptViewerReportePac_Load(object sender, EventArgs e)
        {

        }
    }
}
