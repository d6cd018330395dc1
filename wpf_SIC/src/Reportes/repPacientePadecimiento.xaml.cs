/*
 * Builds a report of patients with a chosen condition. On load, the window fills the condition and
 * control-type combo boxes from bsnReportes. The button handler copies the selections into static
 * fields, then starts one thread that builds the report and another that animates the progress
 * bar. The two threads share the _isprocesingReport flag: the report thread clears it when it
 * finishes, fails or has no clue, which ends the progress loop and hides the bar. The report
 * thread fetches the rows, may filter them by a per-condition control column, binds them to an
 * embedded RDLC and refreshes the viewer through the dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Reporting.WinForms;
using wpf_SIC.App_Code.Business;
using System.Threading;
using System.Data;
using wpf_SIC.App_Code;

namespace wpf_SIC.Reportes
{
    /// <summary>
    /// Lógica de interacción para repPacientePadecimiento.xaml
    /// </summary>
    public partial class repPacientePadecimiento : System.Windows.Window
    {
        Thread tVerReporte;
        Thread tprogrssBar;
        /// <summary>
        /// Shared between threads: set true in the click handler before either thread starts,
        /// cleared by the report thread, and polled by the progress loop.
        /// </summary>
        bool _isprocesingReport = false;
        private bool _isReportViewerLoaded;
        /// <summary>
        /// Static, so shared by every instance of this window; the click handler sets both before
        /// the report thread reads them.
        /// </summary>
        static string padecimiento;
        static string control;

        #region load

        public repPacientePadecimiento()
        {
            InitializeComponent();
        }

        protected void ReportViewer_Load(object sender, EventArgs e)
        {
            // Check if this is the first time the ReportViewer has loaded
            if (!_isReportViewerLoaded)
            {
                _isReportViewerLoaded = true;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            cmbPadec.Visibility = Visibility.Visible;
            filtro1.Visibility = Visibility.Visible;
            btnVerReporte.Visibility = Visibility.Visible;
            cargaPadecimiento();
            cargaControl();
            // Preselects control key 3, which the click handler treats as no control filter.
            cmbControl.SelectedValue = 3;
            // Leaves the viewer empty until the button builds a report.
            rptViewer.Clear();
           
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            rptViewer.Reset();
        }
        #endregion

        #region generaReporte

        /// <summary>
        /// Runs on its own thread, queueing one bar update to the UI dispatcher about every 10 ms
        /// for as long as the flag stays true.
        /// </summary>
        void ActualizaProgess()
        {
            double ValorProgress = 0;
            while (_isprocesingReport)
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.SendOrPostCallback(delegate
                {
                    progressBar1.SetValue(System.Windows.Controls.Primitives.RangeBase.ValueProperty, ValorProgress);
                }), null);
                ValorProgress++;
                // Wraps the value so the bar cycles (98, 99, then 0), taking at least about a
                // second per sweep.
                if (ValorProgress == 100)
                {
                    ValorProgress = 0;
                }
                Thread.Sleep(10);

            }
            this._isprocesingReport = false;
            // Hides the bar on the UI thread once the report thread has cleared the flag.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                                                   new System.Threading.SendOrPostCallback(delegate
                                                   {
                                                       progressBar1.SetValue(System.Windows.Controls.Primitives.RangeBase.VisibilityProperty, Visibility.Hidden);
                                                   }), null);

        }

        private void verReportePadecimiento()
        {
            // Without a clue no data is loaded, but the flag is still cleared so the progress loop
            // ends.
            if (!string.IsNullOrEmpty(varGlobales.clue))
            {
                try
                {
                    this.rptViewer.LocalReport.DataSources.Clear();

                    // The last consultation of the patients with the chosen condition; a control
                    // key keeps those whose control of that condition (1 C, 2 NC) matches it.
                    DataTable dtPacientes = new bsnReportes().reporteNominal(varGlobales.clue, "2", padecimiento, string.Empty, string.Empty, false, string.Empty, string.Empty);
                    if (control != string.Empty)
                    {
                        string columnaControl = string.Empty;
                        // Maps the condition key to its control column. For example, padecimiento
                        // "5" with control "1" gives the filter "controlDM = 1".
                        switch (padecimiento)
                        {
                            case "1":
                                columnaControl = "controlHTA";
                                break;
                            case "2":
                                columnaControl = "controlDislip";
                                break;
                            case "3":
                                columnaControl = "controlObesidad";
                                break;
                            case "4":
                                columnaControl = "controlSindrome";
                                break;
                            case "5":
                                columnaControl = "controlDM";
                                break;
                            default:
                                break;
                        }
                        // Applies the expression as a DataView row filter over current rows and
                        // copies the matches into a new table.
                        dtPacientes = new DataView(dtPacientes, columnaControl + " = " + control, null, DataViewRowState.CurrentRows).ToTable();
                    }
                    this.rptViewer.LocalReport.DataSources.Clear();

                    if (dtPacientes.Rows.Count == 0 && dtPacientes.Rows.Count == 0)
                    {
                        System.Windows.MessageBox.Show("No existe información de pacientes", "Mensaje", MessageBoxButton.OK, MessageBoxImage.Information);
                        rptViewer.Clear();
                    }

                    // The data source name is what the local report uses to match its dataset.
                    ReportDataSource dataSource1 = new ReportDataSource("dtPacientes", dtPacientes);
                    dataSource1.Name = "dtPacientes";
                    dataSource1.Value = dtPacientes;

                    this.rptViewer.LocalReport.DataSources.Add(dataSource1);

                    this.rptViewer.LocalReport.ReportEmbeddedResource = "wpf_SIC.Reportes.rptPadecimiento.rdlc";

                    this.rptViewer.LocalReport.Render("Excel");

                    // The refresh and display steps touch the viewer on the UI thread, queued at
                    // Background priority.
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                                                    new System.Threading.SendOrPostCallback(delegate
                                                    {
                                                        this.rptViewer.LocalReport.Refresh();
                                                        rptViewer.RefreshReport();
                                                        rptViewer.ZoomPercent = 80;
                                                        rptViewer.Visible = true;
                                                    }), null);

                    // Clearing the flag ends the ActualizaProgess loop, which then hides the bar.
                    _isprocesingReport = false;
                }
                catch (Exception exe)
                {
                    exe.Message.ToString();
                    // On any exception the message is not shown; only the flag is cleared so the
                    // progress bar stops.
                    _isprocesingReport = false;
                }

            }
            else
            {
                _isprocesingReport = false;
            }
        }
        #region combos

        /// <summary>
        /// Rows show descripcion, and their cvePatologia value later becomes the padecimiento key
        /// that selects the control column.
        /// </summary>
        void cargaPadecimiento()
        {
            try
            {
                DataTable dt = new bsnReportes().obtenerPadecimientos1();
                this.cmbPadec.ItemsSource = dt.DefaultView;
                this.cmbPadec.DisplayMemberPath = "descripcion";
                this.cmbPadec.SelectedValuePath = "cvePatologia";
            }
            catch (Exception exe)
            {
                exe.Message.ToString();
            }
        }

        /// <summary>
        /// Rows show descripcion, and their cveControl value is used as the control filter, except
        /// for key 3.
        /// </summary>
        void cargaControl()
        {
            try
            {
                DataTable dt = new bsnReportes().obtenerTipoControl();
                this.cmbControl.ItemsSource = dt.DefaultView;
                this.cmbControl.DisplayMemberPath = "descripcion";
                this.cmbControl.SelectedValuePath = "cveControl";
            }
            catch (Exception exe)
            {
                exe.Message.ToString();
            }
        }


        #endregion

        private void btnVerReporte_Click(object sender, RoutedEventArgs e)
        {
            if(cmbPadec.SelectedValue != null)
            { 
                padecimiento = cmbPadec.SelectedValue.ToString();
                if (cmbControl.SelectedValue != null)
                {
                    // Control key 3 means every patient, so control stays empty and the report
                    // thread skips the row filter.
                    if (Convert.ToInt32(cmbControl.SelectedValue) != 3)
                    {
                        control = cmbControl.SelectedValue.ToString();
                    }
                    else
                    {
                        control = string.Empty;
                    }
                }
                else
                {
                    control = string.Empty;
                }

                // A condition key of -1 starts neither thread.
                if(Convert.ToInt32(padecimiento) != -1)
                {
                    // Set before the threads start so the progress loop does not see false and
                    // exit at once.
                    _isprocesingReport = true;

                    tVerReporte = new Thread(verReportePadecimiento);
                    tVerReporte.Start();


                    // Shown here on the UI thread; the progress thread only changes its value and
                    // later hides it.
                    progressBar1.Visibility = Visibility.Visible;

                    Action act = () => ActualizaProgess();
                    tprogrssBar = new Thread(act.Invoke);
                    tprogrssBar.Start();
                }

            }
            else
            {
                // Only the condition combo is checked, because the control combo falls back to no
                // filter when empty.
                System.Windows.MessageBox.Show("Debe seleccionar al menos un criterio de búsqueda", "Mensaje", MessageBoxButton.OK, MessageBoxImage.Information);
            }

        }
        #endregion
    }
}
