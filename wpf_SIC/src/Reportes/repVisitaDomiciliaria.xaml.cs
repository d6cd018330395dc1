/*
 * Builds a home-visit patient report on a background thread while a second thread animates a
 * progress bar. Window_Loaded sets the shared _isprocesingReport flag and starts both threads. The
 * progress loop posts values to the UI dispatcher until the flag is cleared, then hides the bar.
 * The report thread fetches a DataTable for varGlobales.clue, copies rows matching eSis = 2 and
 * cveEstatusSis < 3 into a new table, and binds that table to the embedded rdlc report. It then
 * posts the viewer refresh to the UI thread; every exit path of that method clears the flag, and
 * closing the window resets the viewer.
 */
using System;
using System.Data;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Reporting.WinForms;
using System.Threading;

namespace wpf_SIC.Reportes
{
    /// <summary>
    /// Lógica de interacción para repVisitaDomiciliaria.xaml
    /// </summary>
    public partial class repVisitaDomiciliaria : Window
    {
        /// <summary>
        /// Background thread that runs verReportePadecimiento.
        /// </summary>
        private Thread tVerReporte;
        /// <summary>
        /// Background thread that runs the ActualizaProgess animation loop.
        /// </summary>
        private Thread tprogrssBar;
        /// <summary>
        /// Shared between both threads: it is set true before they start, ActualizaProgess loops
        /// while it holds, and each path of verReportePadecimiento sets it false.
        /// </summary>
        private bool _isprocesingReport = false;
        /// <summary>
        /// Records that the viewer's Load event has fired at least once.
        /// </summary>
        private bool _isReportViewerLoaded = false;
        /// <summary>
        /// When it equals "1", verReportePadecimiento takes the first filtering branch instead of
        /// the second.
        /// </summary>
        private string cita = string.Empty;

        public repVisitaDomiciliaria()
        {
            InitializeComponent();
        }

        #region Events

        protected void ReportViewer_Load(object sender, EventArgs e)
        {
            // The flag is only ever raised here, so later loads leave it true.
            if (!_isReportViewerLoaded)
            {
                _isReportViewerLoaded = true;
            }
        }


        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The flag must be true before the progress thread starts, or its while loop would
            // exit at once and hide the bar.
            _isprocesingReport = true;
            tVerReporte = new Thread(new ThreadStart(verReportePadecimiento));
            tVerReporte.Start();
            // This handler runs on the UI thread, so the bar can be shown directly here.
            progressBar1.Visibility = Visibility.Visible;
            Action act = () => ActualizaProgess();
            tprogrssBar = new Thread(new ThreadStart(act));
            tprogrssBar.Start();

         
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            rptViewer.Reset();
        }

        private void ActualizaProgess()
        {
            // Cycles through 0 to 99 while the report is being built.
            double ValorProgress = 0;
            while (_isprocesingReport)
            {
                // The progress bar belongs to the UI thread, so each update is posted to the
                // dispatcher. The delegate captures the variable, so it reads whatever value
                // ValorProgress holds when it runs.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                new System.Threading.SendOrPostCallback(delegate
                {
                    progressBar1.SetValue(ProgressBar.ValueProperty, ValorProgress);
                }), null);

                ValorProgress++;
                // After 99 the increment gives 100, which wraps to 0. With a 10 ms sleep per step,
                // one sweep takes about a second plus dispatch time.
                if (ValorProgress == 100)
                {
                    ValorProgress = 0;
                }
                Thread.Sleep(10);
            }


            // The loop has already ended because the flag is false; the bar is then hidden through
            // the dispatcher.
            _isprocesingReport = false;
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background,
        new System.Threading.SendOrPostCallback(delegate
        {
            progressBar1.SetValue(ProgressBar.VisibilityProperty, Visibility.Hidden);
        }), null);
        }

        private void verReportePadecimiento()
        {
           
                // Without a clue no query is made; the else branch only clears the flag so the
                // progress bar stops.
                if (!String.IsNullOrEmpty(varGlobales.clue))
                {
                    try
                    {
                        rptViewer.LocalReport.DataSources.Clear();

                        DataTable dtPacientesBaseGeneral = new App_Code.Business.bsnReportes().reporteVisitaDomiciliaria(varGlobales.clue);

                        rptViewer.LocalReport.DataSources.Clear();

                        // With no rows, a message is shown, the viewer is cleared, and the method
                        // returns before the dispatcher refresh.
                        if (dtPacientesBaseGeneral.Rows.Count == 0 && dtPacientesBaseGeneral.Rows.Count == 0)
                        {
                            _isprocesingReport = false;
                            MessageBox.Show("No existe información de pacientes", "Mensaje", MessageBoxButton.OK, MessageBoxImage.Information);
                            rptViewer.Clear();
                            return;
                        }

                    
                        if (cita == "1") //casos que vayan primero a cita
                        {
                            // Clone copies only the schema, so the matching rows can be added by
                            // value through ItemArray.
                            DataTable tablaGenerada = dtPacientesBaseGeneral.Clone();
                            DataRow[] foundRows;
                            // Keeps, for example, a row with eSis 2 and cveEstatusSis 1, and drops
                            // one with cveEstatusSis 3.
                            foundRows = dtPacientesBaseGeneral.Select("eSis = 2 and cveEstatusSis < 3");

                            for (int i = 0; i < foundRows.Length; i++)
                            {
                                tablaGenerada.Rows.Add(foundRows[i].ItemArray);
                            }

                            if (tablaGenerada != null)
                            {
                                if (tablaGenerada.Rows.Count > 0)
                                {
                                    // The name must match the dataset name the rdlc report
                                    // expects, or the report finds no data.
                                    ReportDataSource reportDataSource = new ReportDataSource("dtPacientes", tablaGenerada);
                                    reportDataSource.Name = "dtPacientes";
                                    reportDataSource.Value = tablaGenerada;
                                    rptViewer.LocalReport.DataSources.Add(reportDataSource);
                                    // Loads the report definition from a resource embedded in the
                                    // assembly.
                                    rptViewer.LocalReport.ReportEmbeddedResource = "wpf_SIC.Reportes.rptVisitaDomiciliaria.rdlc";


                                    // Processes the report in Excel format on this background
                                    // thread, before the UI thread refreshes the viewer.
                                    rptViewer.LocalReport.Render("Excel");
                                   
                                }
                                else
                                {
                                    MessageBox.Show("No existe información de pacientes", "Mensaje", MessageBoxButton.OK, MessageBoxImage.Information);
                                    rptViewer.Clear();
                                }
                            }
                            else
                            {
                                MessageBox.Show("No existe información de pacientes", "Mensaje", MessageBoxButton.OK, MessageBoxImage.Information);
                                rptViewer.Clear();
                            }
                            
                        }
                        else
                        {
                            // Applies the same filter and binding as the branch above.
                            DataTable tablaGenerada = dtPacientesBaseGeneral.Clone();
                            DataRow[] foundRows;
                            foundRows = dtPacientesBaseGeneral.Select("eSis = 2 and cveEstatusSis < 3");

                            for (int i = 0; i < foundRows.Length; i++)
                            {
                                tablaGenerada.Rows.Add(foundRows[i].ItemArray);
                            }

                            if (tablaGenerada != null)
                            {
                                if (tablaGenerada.Rows.Count > 0)
                                {

                                    ReportDataSource reportDataSource = new ReportDataSource("dtPacientes", tablaGenerada);
                                    reportDataSource.Name = "dtPacientes";
                                    reportDataSource.Value = tablaGenerada;
                                    rptViewer.LocalReport.DataSources.Add(reportDataSource);
                                    rptViewer.LocalReport.ReportEmbeddedResource = "wpf_SIC.Reportes.rptVisitaDomiciliaria.rdlc";

                                    rptViewer.LocalReport.Render("Excel");
                                }
                                else
                                {
                                    MessageBox.Show("No existe información de pacientes", "Mensaje", MessageBoxButton.OK, MessageBoxImage.Information);
                                    rptViewer.Clear();
                                }
                            }
                            else
                            {
                                MessageBox.Show("No existe información de pacientes", "Mensaje", MessageBoxButton.OK, MessageBoxImage.Information);
                                rptViewer.Clear();
                            }
                        }
 
                        // The refresh and zoom run on the UI thread at background priority, after
                        // this thread has bound the data.
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                        new System.Threading.SendOrPostCallback(delegate
                        {
                            this.rptViewer.LocalReport.Refresh();
                            this.rptViewer.RefreshReport();
                            this.rptViewer.ZoomPercent = 80;
                            rptViewer.Visible = true;
                        }), null);
                        // Clearing the flag ends the progress loop, even though the posted refresh
                        // may still be pending.
                        _isprocesingReport = false;
                    }
                    catch (Exception ex)
                    {
                        // Clearing the flag here stops the progress bar after a failure, and the
                        // message tells why no report came.
                        _isprocesingReport = false;
                        MessageBox.Show("¡Hubo un error al generar el reporte! " + ex.Message, "Reporte no generado", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    // No clue means no report, so only the progress animation is stopped.
                    _isprocesingReport = false;
                }
        }
    }
}
