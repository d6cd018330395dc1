/*
 * Main menu window: it shows location labels for varGlobales.clue, opens the registration,
 * home-visit and report windows, and runs synchronization and backup. The constructor starts an
 * endless polling thread that sets the view model's onConection code each second from internet
 * reachability and pending changes. Synchronization runs on two threads: llamarObjetos does the
 * work and sets IsCanceled when it ends, while DoLongRunningProcess animates the progress bar
 * until it sees that flag, then clears it and re-enables the buttons. Control updates from
 * DoLongRunningProcess go through Dispatcher.BeginInvoke. The close command is removed, so
 * btnSalir is the exit path.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Net;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.Entidades;
using wpf_SIC.utileria;
using System.Runtime.InteropServices;
using System.Data.SqlClient;

namespace wpf_SIC
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Win32 system-menu command id for Close. Window_Loaded deletes it so the title bar close
        /// button no longer closes the window.
        /// </summary>
        private const uint SC_CLOSE = 0xF060;

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hwnd, bool revert);

        [DllImport("user32.dll")]
        private static extern bool DeleteMenu(IntPtr hMenu, uint position, uint flags);

        /// <summary>
        /// Set by llamarObjetos when synchronization ends, on success or failure, and polled by the
        /// loop in DoLongRunningProcess, which resets it to false afterwards. It is a plain field
        /// shared across threads.
        /// </summary>
        bool IsCanceled = false;
        /// <summary>
        /// Static counter advanced by UpdateProgressBar's dispatcher callback. The constructor
        /// zeroes it.
        /// </summary>
        static int countText;

        /// <summary>
        /// Bound as DataContext. The polling thread writes onConection here, and the setter raises
        /// PropertyChanged for the view.
        /// </summary>
        MainWindowViewModel viewModelBase;
        
        public MainWindow()
        {
            InitializeComponent();

            viewModelBase = new MainWindowViewModel();
            this.DataContext = viewModelBase;
            countText = 0;
            try
            {
                // The thread is not marked as background and its loop never exits, so it runs for
                // the life of the process.
                Thread objThread = new Thread(new ThreadStart(hiloMethod));
                objThread.Start();
                
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
           
            }
        }
        /// <summary>
        /// Status codes: 1 online with no pending changes, 2 offline with none, 3 online with
        /// changes pending, 4 offline with changes pending. When verificarCliente returns anything
        /// but 0, the previous code stays as it was.
        /// </summary>
        private void hiloMethod( ) {
            while (true)
            {
                if (new bsnAcceso().verificarCliente() == 0)
                {
                    bool conexion= verificarConexionInternet();
                    // Pending changes are counted even when offline, because codes 2 and 4 differ
                    // only by this count.
                    int hayCambios = new bsnSincronizar().hayCambiosPendientes();

                    if (conexion)
                    {
                        if (hayCambios > 0)
                        {
                            viewModelBase.onConection = "3";
                        }
                        else
                        {
                            viewModelBase.onConection = "1";
                        }
                    }
                    else
                    {
                        if (hayCambios > 0)
                        {
                            viewModelBase.onConection = "4";
                        }
                        else
                        {
                            viewModelBase.onConection = "2";
                        }

                    }
                }

                // One pass per second. Each pass makes one web request plus the business-layer
                // calls above.
                Thread.Sleep(1000);
            }
            
        }


        /// <summary>
        /// Runs once the window handle exists, which GetSystemMenu needs.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //// Delete the close option from the system menu
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(this);
            IntPtr hMenu = GetSystemMenu(helper.Handle, false);
            DeleteMenu(hMenu, SC_CLOSE, 0);

            lblClue.Content = varGlobales.clue;
            lblUnidadMed.Content = varGlobales.descripUnidadMed;

            // Only the first row is used, and a null or empty table leaves the labels as designed.
            // Municipality and locality fall back to "Sin dato" when blank.
            DataTable dt = new bsnPaciente().obtenerDatosUM(varGlobales.clue);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    lblEntidad.Content = dt.Rows[0]["ent"].ToString();
                    lblJurisdiccion.Content = dt.Rows[0]["jur"].ToString();
                    lblMunicipio.Content = (string.IsNullOrEmpty(dt.Rows[0]["mun"].ToString())) ? "Sin dato" : dt.Rows[0]["mun"].ToString();
                    lblLocalidad.Content = (string.IsNullOrEmpty(dt.Rows[0]["loc"].ToString())) ? "Sin dato" : dt.Rows[0]["loc"].ToString();
                }
            }

            // A result of 1 disables synchronization and backup, and any other value enables them.
            // The polling thread, by contrast, updates status only when the result is 0.
            int bloqueado = new bsnAcceso().verificarCliente();

            if (bloqueado == 1)
            {
                btnSincronizar.IsEnabled = false;
                btnGeneraRespaldo.IsEnabled = false;
            }
            else
            {
                btnSincronizar.IsEnabled = true;
                btnGeneraRespaldo.IsEnabled = true;
            }

        }

        private void btnRegistro_Click(object sender, RoutedEventArgs e)
        {
            // Clears the shared patient and homonym state so the new window does not open on the
            // previous patient.
            Paciente.reset();
            Homonimo.reset();
            registro ventanaRegistro = new registro();
            ventanaRegistro.Show();
        }

        private void btnReportes_Click(object sender, RoutedEventArgs e)
        {
            Reportes.repMenu ventanaRegistro = new Reportes.repMenu();
            ventanaRegistro.ShowDialog();
        }

        private void btnSincronizar_Click(object sender, RoutedEventArgs e)
        {
            // The connectivity check runs on the UI thread and blocks it until the request
            // completes or fails.
            if (verificarConexionInternet() == true)
            {
                // DoLongRunningProcess disables these again through the dispatcher.
                // EnableBeginButton turns them back on only after llamarObjetos sets IsCanceled.
                btnRegistro.IsEnabled = false;
                btnVisitaDomiciliaria.IsEnabled = false;
                btnReportes.IsEnabled = false;
                btnSincronizar.IsEnabled = false;
                btnGeneraRespaldo.IsEnabled = false;

                btnSalir.IsEnabled = false;
                progressBar1.Visibility = System.Windows.Visibility.Visible;
                lbl_progressBar1.Visibility = System.Windows.Visibility.Visible;
              
                // This thread only animates the progress bar until IsCanceled becomes true. The
                // synchronization itself runs on thrLlamarObjetos, which sets that flag.
                Action a = () =>
                {
                    this.DoLongRunningProcess();
                };

                Thread thrLongRunningProcess = new Thread(new ThreadStart(a));
                thrLongRunningProcess.Start();

                Thread thrLlamarObjetos = new Thread(new ThreadStart(llamarObjetos));
                thrLlamarObjetos.Start();
            }
            else
            {
                MessageBox.Show("¡La sincronización no se puede realizar porque no existe conexión a internet !"
                    , "Sincronización fallida", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Runs the synchronization and then counts pending changes. Zero means everything was sent
        /// and a summary is shown; a nonzero count shows a warning about patients without captured
        /// appointments. Both branches reset the Sincronizando state. IsCanceled is set after the
        /// try body and in the catch, and that is what stops the progress animation.
        /// </summary>
        private void llamarObjetos()
        {
            try
            {
                App_Code.wsSIC.syncSIC sync = new App_Code.wsSIC.syncSIC();
                
                sync.ejecutaProcesoSync();

                int hayCambios = new bsnSincronizar().hayCambiosPendientes();

                if (hayCambios == 0)
                {
                    DataTable dtResultado = new bsnSincronizar().obtenerDatosSincronizacion();
                    String msg = "Se realizó la sincronización exitosamente: ";

                    if (dtResultado != null)
                    {
                        if (dtResultado.Rows.Count > 0)
                        {

                            // Upload counts come from the "Totales" columns and download counts
                            // from the "Descarga" columns of the first row. Convert.ToInt32 throws
                            // on DBNull, which lands in the catch.
                            int pacientesSubida = Convert.ToInt32(dtResultado.Rows[0]["pacientesTotales"]);
                            int consultasSubida = Convert.ToInt32(dtResultado.Rows[0]["consultasTotales"]);
                            int visitasSubida = Convert.ToInt32(dtResultado.Rows[0]["visitasTotales"]);

                            int pacientesDescarga = Convert.ToInt32(dtResultado.Rows[0]["pacientesDescarga"]);
                            int consultasDescarga = Convert.ToInt32(dtResultado.Rows[0]["consultasDescarga"]);
                            int visitasDescarga = Convert.ToInt32(dtResultado.Rows[0]["visitasDescarga"]);

                            // Example: 2 patients and 1 visit uploaded and nothing downloaded give
                            // "...exitosamente: Se subió 2 paciente(s), 1 visitas(s) domiciliarias
                            // ". With all six counts at zero, only the opening sentence remains.
                            if (pacientesSubida > 0 || consultasSubida > 0 || visitasSubida > 0)
                            {
                                msg += "Se subió ";
                            }

                            if (pacientesSubida > 0)
                            {
                                msg += pacientesSubida + " paciente(s), ";
                            }

                            if (consultasSubida > 0)
                            {
                                msg += consultasSubida + " consulta(s), ";
                            }

                            if (visitasSubida > 0)
                            {
                                msg += visitasSubida + " visitas(s) domiciliarias ";
                            }

                            // The download part is appended only when something came down. Its
                            // items use the same order and separators as the upload part.
                            if (pacientesDescarga > 0 || consultasDescarga > 0 || visitasDescarga > 0)
                            {
                                msg += "y se descargó ";
                                if (pacientesDescarga > 0)
                                {
                                    msg += pacientesDescarga + " paciente(s), ";
                                }

                                if (consultasDescarga > 0)
                                {
                                    msg += consultasDescarga + " consulta(s), ";
                                }

                                if (visitasDescarga > 0)
                                {
                                    msg += visitasDescarga + " visitas(s) domiciliarias ";
                                }
                            }
                        }
                    }

                    // Shown from the worker thread and blocks it until dismissed. IsCanceled is
                    // set only after the user clicks OK, so the progress bar keeps animating
                    // behind the message.
                    MessageBox.Show(msg, "Resultado de la sincronización SICv3.0", MessageBoxButton.OK, MessageBoxImage.Asterisk);

                    App_Code.EntidadesSync.Sincronizando.reset();
                }
                else
                {
                    String msg = string.Empty;
                    msg = "Existen paciente por sincronizar pero no tienen información de citas capturadas, favor de verificar ";
                    MessageBox.Show(msg, "Resultado de la sincronización", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    App_Code.EntidadesSync.Sincronizando.reset();
                }

                IsCanceled = true;

            }
            catch (Exception ex)
            {
                IsCanceled = true;
                MessageBox.Show("¡La sincronización tuvo errores! " + ex.Message, 
                    "Sincronización", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }


        /// <summary>
        /// Counts as online when the URL under the appSettings key urlVerificaConexion can be
        /// opened. Any exception, including one from a missing setting, yields false. The stream is
        /// opened and disposed, never read.
        /// </summary>
        public static Boolean verificarConexionInternet()
        {
            try
            {
                using (var client = new WebClient())
                {
                    using (var stream = client.OpenRead(System.Configuration.ConfigurationManager.AppSettings["urlVerificaConexion"]))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Runs on its own thread and touches controls only through the dispatcher helpers. The bar
        /// climbs from 0 to 99 in steps of 50 ms, about five seconds per sweep, and wraps to 0
        /// until IsCanceled is set.
        /// </summary>
        private void DoLongRunningProcess()
        {
            // Disable the buttons
            DisableBeginButton();

            // This holds the amount for the operation 
            int iPercentComplete = 0;

            // Loop until the operation is complete
            while (IsCanceled == false)
            {
                // Update the progress bar
                UpdateProgressBar(iPercentComplete);

                // Update the next percentage
                iPercentComplete++;

                // Reset the percentage
                if (iPercentComplete == 100)
                {
                    iPercentComplete = 0;
                }


                // Let some time pass
                Thread.Sleep(50);

            }

            // Cleared so the next synchronization starts this loop again instead of exiting at
            // once.
            IsCanceled = false;

            // Enable the buttons
            EnableBeginButton();

            HideProgressBar();
        }

        /// <summary>
        /// Posted at Background priority, so it runs after progress updates already queued at that
        /// priority.
        /// </summary>
        private void EnableBeginButton()
        {
            // Make sure the call is on the right thread
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.SendOrPostCallback(delegate
                { 
                    // Enable the buttons
                    btnRegistro.IsEnabled = true;
                    btnReportes.IsEnabled = true;
                    btnSincronizar.IsEnabled = true;
                    btnVisitaDomiciliaria.IsEnabled = true;
                    btnGeneraRespaldo.IsEnabled = true;
                    btnSalir.IsEnabled = true;
                }), null);
        }

        private void DisableBeginButton()
        {
            // Make sure the call is on the right thread
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.SendOrPostCallback(delegate
                {
                    // Disable the buttons
                    btnRegistro.IsEnabled = false;
                    btnReportes.IsEnabled = false;
                    btnSincronizar.IsEnabled = false;
                    btnVisitaDomiciliaria.IsEnabled = false;
                    btnGeneraRespaldo.IsEnabled = false;
                    btnSalir.IsEnabled = false;
                }), null); 
        }

        /// <summary>
        /// Queues two dispatcher calls per tick: one sets the bar value, the other sets the label
        /// text and advances countText.
        /// </summary>
        private void UpdateProgressBar(double iValue)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.SendOrPostCallback(delegate
                {
                    progressBar1.SetValue(System.Windows.Controls.Primitives.RangeBase.ValueProperty, iValue);

                }), null);

            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.SendOrPostCallback(delegate
            {

                // countText goes 0, 1, 2, 3, and the reset to 0 is followed by the increment, so
                // it then cycles 1, 2, 3.
                if (countText == 0)
                {
                    lbl_progressBar1.SetValue(System.Windows.Controls.Label.ContentProperty, "Sincronización en proceso");
                }
                else if (countText == 1)
                {
                    lbl_progressBar1.SetValue(System.Windows.Controls.Label.ContentProperty, "Sincronización en proceso");
                }

                else if (countText == 2)
                {
                    lbl_progressBar1.SetValue(System.Windows.Controls.Label.ContentProperty, "Sincronización en proceso");
                }
                else if (countText == 3)
                {
                    lbl_progressBar1.SetValue(System.Windows.Controls.Label.ContentProperty, "Sincronización en proceso");
                    countText = 0;
                }
                countText++;

            }), null);
        }

        /// <summary>
        /// Collapses both the bar and its label. btnSincronizar_Click makes them visible again on
        /// the next run.
        /// </summary>
        private void HideProgressBar()
        {
            // Make sure the call is on the right thread
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.SendOrPostCallback(delegate
                {
                    // Hide the progress bar
                    progressBar1.SetValue(System.Windows.Controls.Primitives.RangeBase.VisibilityProperty, Visibility.Collapsed);
                    lbl_progressBar1.SetValue(System.Windows.Controls.Primitives.RangeBase.VisibilityProperty, Visibility.Collapsed);
                }), null);
        }

        private void btnGeneraRespaldo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                entGeneraBD entGenera = entGeneraBD.getInstance();
                int resultado = entGenera.generaRespaldoBD();

                // Only 0 and 1 get a message. A -1, from a cancelled folder dialog or a failure
                // already logged by generaRespaldoBD, shows nothing.
                switch (resultado)
                {
                    case 0:
                        MessageBox.Show("¡Base de datos LOCAL se ha generado exitosamente!", "Respaldo generado", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        break;
                    case 1:
                        MessageBox.Show("¡Ya existe una base de datos LOCAL en la ruta elegida!", "Base de datos LOCAL no generado", MessageBoxButton.OK, MessageBoxImage.Warning);
                        break;
                }
            }
            catch (Exception ex)
            {
                String error = ex.Message.ToString();
                utileria.BasicLog.EscribeEntradaLog("ERROR: " + error); 
            }
        }

        private void VisitaDomiciliaria_Click(object sender, RoutedEventArgs e)
        {
            // Only Paciente is reset here, while btnRegistro_Click also resets Homonimo.
            Paciente.reset();
            VisitaDomiciliaria ventanaVisitas = new VisitaDomiciliaria();
            ventanaVisitas.Show();
        }

        /// <summary>
        /// Clears the static state of every shared entity, then shuts the application down. Kill
        /// follows because the constructor's polling thread is a foreground thread in an endless
        /// loop and would otherwise keep the process alive.
        /// </summary>
        private void btnSalir_Click(object sender, RoutedEventArgs e)
        {
            
            Paciente.reset();
            AntecedentesFamiliares.reset();
            AntecedentesPersonales.reset();
            BBasalDislipidemia.reset();
            BBasalDM.reset();
            BBasalHTA.reset();
            BBasalObesidad.reset();
            BBasalSM.reset();
            Citas.reset();
            App_Code.EntidadesSync.Sincronizando.reset();

            Application.Current.Shutdown();
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }
}
