/*
 * Runs the login window: it checks the entered name against CLUES and user tables, verifies the
 * salted password hash, records the session in varGlobales and opens MainWindow modally, then
 * resets the shared singletons and shuts down when login came from the button. A second path swaps
 * in a database located by buscarSICusb, synchronizes it on one thread while another animates a
 * progress bar, then copies the result back to that path and restores the local original. The two
 * threads share the IsCanceled flag, which the sync thread sets when done and the animation thread
 * clears after stopping.
 */
#pragma warning disable 1591

using System;
using System.Net;
using System.Threading;
using System.Windows;
using wpf_SIC.App_Code;

namespace wpf_SIC {
    /// <summary>
    /// log_in
    /// </summary>
    public partial class log_in : System.Windows.Window, System.Windows.Markup.IComponentConnector {

        /// <summary>
        /// Set true by llamarObjetos when synchronization ends, successfully or not;
        /// DoLongRunningProcess polls it every 50 ms to stop the animation and then sets it back to
        /// false.
        /// </summary>
        private bool IsCanceled;
        /// <summary>
        /// Static, so the label cycle position persists across windows; see UpdateProgressBar for
        /// how it cycles.
        /// </summary>
        private static int countText=0;

        /// <summary>
        /// Static path from buscarSICusb, stored in btnRestaurar_Click before any thread starts so
        /// llamarObjetos can copy the synchronized database back to it from its own thread.
        /// </summary>
        private static string rutaUSB;

        /// <summary>
        /// One usuarios object reused by every login attempt; ingresar overwrites its cveUsuario,
        /// clues and other fields before using them.
        /// </summary>
        private usuarios usuario = new usuarios();

        /// <summary>
        /// log_in
        /// </summary>
        public log_in() {
            // Loads the XAML controls; everything below uses them, including the focus request
            // queued through the dispatcher so it runs after the constructor returns.
            InitializeComponent();
             // Verificando bloqueo de algún usuario
            if (new App_Code.Business.bsnAcceso().verificarCliente() == 0)
            { 
                // verificarCliente returning 0 enables both restore buttons; any other value
                // leaves them disabled.
                btnRestauraBD.IsEnabled = true;
                btnRestaurar.IsEnabled = true;
            }
            else
            { 
                btnRestauraBD.IsEnabled = false;
                btnRestaurar.IsEnabled = false;
            }

            // Mandando el foco al screen
            this.txtUsuario.Dispatcher.BeginInvoke((Action)(() => txtUsuario.Focus()));
        }

        /// <summary>
        /// ingresar hides this window and shows MainWindow modally, returning only after it closes;
        /// so IsVisible false here means a login succeeded and the session has ended.
        /// </summary>
        private void btnIngresar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ingresar();
            // Un ingreso fallido deja la ventana visible y abierta, como con la tecla Enter.
            if (this.IsVisible)
            {
                return;
            }

            //reset todos los objetos con variables estáticas (singleton)
            App_Code.Entidades.Paciente.reset();
            App_Code.Entidades.AntecedentesFamiliares.reset();
            App_Code.Entidades.AntecedentesPersonales.reset();
            App_Code.Entidades.BBasalDislipidemia.reset();
            App_Code.Entidades.BBasalDM.reset();
            App_Code.Entidades.BBasalHTA.reset();
            App_Code.Entidades.BBasalObesidad.reset();
            App_Code.Entidades.BBasalSM.reset();
            App_Code.Entidades.Citas.reset();
            App_Code.EntidadesSync.Sincronizando.reset();

            // Cerrando aplicación
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// If an original database was already set aside, it is simply put back; otherwise, when
        /// buscarSICusb returns a path, the local database is renamed aside and the USB one is
        /// renamed into its place before synchronizing.
        /// </summary>
        private void btnRestaurar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //Verificar si existe SIC original
            var genera = App_Code.Entidades.entGeneraBD.getInstance();
            string sicUsb = genera.buscarSICusb();
            // Kept in the static field because both the sync thread and the no-internet branch
            // copy back to this path.
            rutaUSB = sicUsb;

            // A preserved original means an earlier swap was not undone; this branch deletes the
            // current database and restores the original without synchronizing.
            if (genera.existeSICorignal())
            {
                genera.eliminarSIC();
                genera.regresarSICoriginal();
                System.Windows.MessageBox.Show("¡La restauración de la BD ORIGINAL se ha realizado exitosamente!", "Restauración realizada", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                // Verificando que exista USB
                if (!string.IsNullOrEmpty(sicUsb))
                {
                    // Renombrar SIC original
                    genera.renombrarSICoriginal();
                    // Renombrar SIC (USB)
                    genera.renombrarSICusb(sicUsb);

                    // The swap is done before the connection test, so both outcomes below must
                    // copy back and restore the original.
                    if (verificarConexionInternet())
                    {
                        // Made visible on the UI thread before the threads start; HideProgressBar
                        // collapses both when the animation thread stops.
                        progressBar1.Visibility = Visibility.Visible;
                        lbl_progressBar1.Visibility = Visibility.Visible;

                        // Ejecutando hilo de proceso en segundo plano de barra progreso
                        Action action = () => this.DoLongRunningProcess();
                        // New threads are foreground by default, so the process stays alive until
                        // both finish.
                        Thread backgroundThread = new Thread(action.Invoke);
                        backgroundThread.Start();


                        // Ejecutando hilo de proceso en segundo plano de método web
                        Thread backgroundThreadWS = new Thread(llamarObjetos);
                        // llamarObjetos runs the synchronization and sets IsCanceled, which is
                        // what ends the animation thread started above.
                        backgroundThreadWS.Start();
                    }
                    else 
                    {
                        // Without a connection nothing is synchronized, but the swapped-in
                        // database still goes through the same copy-back, delete and restore
                        // sequence used in llamarObjetos.
                        var genera2 = App_Code.Entidades.entGeneraBD.getInstance();
                        // Copiar base  de datos sincronizada en USB
                        genera2.copiaBDsincronizada(rutaUSB);

                        genera2.eliminarSIC();
                        genera2.regresarSICoriginal();
                        System.Windows.MessageBox.Show("¡La sincronización no se puede realizar porque no existe conexión a internet !", "Sincronización fallida", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
        }

        
        #region Código sincronización

        /// <summary>
        /// Opens a stream to the address under the urlVerificaConexionLogin setting and disposes it
        /// at once; any exception, such as a missing setting, a name lookup failure or an HTTP
        /// error, yields false.
        /// </summary>
        public static bool verificarConexionInternet()
        {
            try
            {
                using (var client = new WebClient())
                using (client.OpenRead(System.Configuration.ConfigurationManager.AppSettings["urlVerificaConexionLogin"]))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Runs on its own thread: asks the web service to synchronize, reports the outcome of
        /// hayCambiosPendientesFromLogin, then copies the database back to rutaUSB and restores the
        /// original. The normal and exception paths both end with the same copy-delete-restore
        /// sequence and set IsCanceled, so the progress animation stops either way.
        /// </summary>
        private void llamarObjetos() 
        {
            try
            {
                // Enviando petición de sincronización
                App_Code.wsSIC.syncSIC objSinc = new App_Code.wsSIC.syncSIC();
                objSinc.ejecutaProcesoSync();

                // Obteniendo resultado de la sincronización
                int resultado = (new App_Code.Business.bsnSincronizar()).hayCambiosPendientesFromLogin();

                // 0 leads to the success summary; any other value shows the notice about patients
                // without captured appointments.
                if (resultado == 0)
                {
                    // Obteniendo datos de sincronización
                    System.Data.DataTable dtDatosSinc = (new App_Code.Business.bsnSincronizar()).obtenerDatosSincronizacion();
                    string mesAuxiliar = "Se realizó la sincronización exitosamente: ";

                    // Generando mensaje auxiliar
                    if (dtDatosSinc != null && dtDatosSinc.Rows.Count > 0)
                    {
                        // Only row 0 is read; all six columns must be present and convertible,
                        // otherwise the exception path below runs.
                        int pacSubida = Convert.ToInt32(dtDatosSinc.Rows[0]["pacientesTotales"]);
                        int conSubida = Convert.ToInt32(dtDatosSinc.Rows[0]["consultasTotales"]);
                        int visSubida = Convert.ToInt32(dtDatosSinc.Rows[0]["visitasTotales"]);
                        int pacDescarga = Convert.ToInt32(dtDatosSinc.Rows[0]["pacientesDescarga"]);
                        int conDescarga = Convert.ToInt32(dtDatosSinc.Rows[0]["consultasDescarga"]);
                        int visDescarga = Convert.ToInt32(dtDatosSinc.Rows[0]["visitasDescarga"]);

                        // Each part is appended only when its count is positive. Example:
                        // pacSubida 2, visSubida 1 and all others 0 give the opening text followed
                        // by Se subió 2 paciente(s), 1 visitas(s) domiciliarias, with no download
                        // part.
                        if (pacSubida > 0 || conSubida > 0 || visSubida > 0)
                        {
                            mesAuxiliar += "Se subió ";
                        }

                        if (pacSubida > 0)
                        {
                            mesAuxiliar += pacSubida + " paciente(s), ";
                        }

                        if (conSubida > 0)
                        {
                            mesAuxiliar += conSubida + " consulta(s), ";
                        }

                        if (visSubida > 0)
                        {
                            mesAuxiliar += visSubida + " visitas(s) domiciliarias ";
                        }

                        // Checked independently of the upload counts, so with nothing uploaded the
                        // text goes straight from the colon to y se descargó.
                        if (pacDescarga > 0 || conDescarga > 0 || visDescarga > 0)
                        {
                            mesAuxiliar += "y se descargó ";
                        }

                        if (pacDescarga > 0)
                        {
                            mesAuxiliar += pacDescarga + " paciente(s), ";
                        }

                        if (conDescarga > 0)
                        {
                            mesAuxiliar += conDescarga + " consulta(s), ";
                        }

                        if (visDescarga > 0)
                        {
                            mesAuxiliar += visDescarga + " visitas(s) domiciliarias ";
                        }
                    }

                    System.Windows.MessageBox.Show(mesAuxiliar, "Resultado de la sincronización SICv3.0", MessageBoxButton.OK, MessageBoxImage.Information);

                    App_Code.EntidadesSync.Sincronizando.reset();
                }
                else
                {
                    string mesAuxiliar = string.Empty;
                    mesAuxiliar = "Existen paciente por sincronizar pero no tienen información de citas capturadas, favor de verificar ";
                    System.Windows.MessageBox.Show(mesAuxiliar, "Resultado de la sincronización", MessageBoxButton.OK, MessageBoxImage.Information);
                    App_Code.EntidadesSync.Sincronizando.reset();
                }

                // Copy-back runs before eliminarSIC and regresarSICoriginal, the same order as the
                // no-internet branch of btnRestaurar_Click.
                var genera = App_Code.Entidades.entGeneraBD.getInstance();
                // Copiar base  de datos sincronizada en USB
                genera.copiaBDsincronizada(rutaUSB);

                genera.eliminarSIC();
                genera.regresarSICoriginal();

                // Cerrando barra de progreso
                IsCanceled = true;
            }
            catch (Exception ex)
            {
                // Repeats the copy-delete-restore sequence and stops the animation before showing
                // the error, so the original database is put back even when synchronization
                // failed.
                var genera = App_Code.Entidades.entGeneraBD.getInstance();
                // Copiar base  de datos sincronizada en USB
                genera.copiaBDsincronizada(rutaUSB);

                genera.eliminarSIC();
                genera.regresarSICoriginal();

                // Cerrando barra de progreso
                IsCanceled = true;

                System.Windows.MessageBox.Show("¡La sincronización tuvo errores! " + ex.Message, "Sincronización", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // Animates the progress bar until the synchronization finishes
        void DoLongRunningProcess()
        {
            // Runs on the animation thread; DisableBeginButton and the other helpers queue their
            // UI changes through the Dispatcher because WPF controls may only be touched on the UI
            // thread.
            DisableBeginButton();

            // count runs 0 to 99 and wraps to 0; at one step per 50 ms a full sweep takes about 5
            // seconds, repeated until IsCanceled turns true.
            var count = 0;

            while (!IsCanceled)
            {
                UpdateProgressBar(count);
                count++;
                if (count == 100)
                {
                    count = 0;
                }
                Thread.Sleep(50);
            }

            // Reset so a later synchronization can run its animation loop again; then inputs are
            // re-enabled and the bar hidden.
            IsCanceled = false;
            EnableBeginButton();

            // Ocultando progreso bar
            HideProgressBar();
        }

        // Enables the button when called on the UI thread
        void EnableBeginButton()
        {
            // Background priority queues the change behind normal UI work, and BeginInvoke returns
            // without waiting for it.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.SendOrPostCallback(delegate
            {
                txtUsuario.IsEnabled = true;
                pswContrasena.IsEnabled = true;
                btnIngresar.IsEnabled = true;
            }), null);
        }

        // Disables the button when called on the UI thread
        void DisableBeginButton()
        {
            // Locks user, password and login button while synchronization runs, so neither the
            // button nor Enter in the password box can start a login.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.SendOrPostCallback(delegate
            {
                txtUsuario.IsEnabled = false;
                pswContrasena.IsEnabled = false;
                btnIngresar.IsEnabled = false;
            }), null);
        }

        // Updates the progress bar on the UI thread
        void UpdateProgressBar(double value)
        {
            // Actualizando el valor
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.SendOrPostCallback(delegate
            {
                // value is the 0 to 99 counter from DoLongRunningProcess, captured by the delegate
                // and applied when the dispatcher runs it.
                progressBar1.SetValue(System.Windows.Controls.Primitives.RangeBase.ValueProperty, value);
            }), null);

            // Actualizando label cada x cantidad de ticks
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.SendOrPostCallback(delegate
            {
                // countText goes 0, 1, 2, 3; at 3 it is set to 0 and then incremented, so after
                // the first pass it cycles 1, 2, 3. Every branch sets the same label text, and the
                // counter is changed only inside these UI-thread delegates.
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

        // Hide progress bar when called on the UI thread
        void HideProgressBar()
        {
            this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Background,
                new System.Threading.SendOrPostCallback(
                    delegate
                    {
                        // RangeBase.VisibilityProperty is the inherited UIElement visibility
                        // property, so the same field also works for the label below.
                        progressBar1.SetValue(System.Windows.Controls.Primitives.RangeBase.VisibilityProperty, System.Windows.Visibility.Collapsed);
                        lbl_progressBar1.SetValue(System.Windows.Controls.Primitives.RangeBase.VisibilityProperty, System.Windows.Visibility.Collapsed);
                    }
                ),
                null);
        }

        #endregion

        /// <summary>
        /// restauraBDSincronizada result: 0 reports success, 1 means a database already exists and
        /// asks before calling sobreescribirBD, -1 shows nothing, any other value reports an error.
        /// </summary>
        private void btnRestauraBD_Click(object sender, RoutedEventArgs e)
        {

            // Restauración BD (instalación)
            try
            {
                var genera = App_Code.Entidades.entGeneraBD.getInstance();
                switch (genera.restauraBDSincronizada())
                {
                    case 0:
                        System.Windows.MessageBox.Show("¡La restauración se ha realizado exitosamente!", "Restauración realizada", MessageBoxButton.OK, MessageBoxImage.Information);
                        break;
                    case 1:
                        MessageBoxResult result = System.Windows.MessageBox.Show("¡Ya existe una base de datos!. ¿Desea reemplazarla?", "Restauración no realizada", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                        // sobreescribirBD runs only after Yes because && short-circuits; a
                        // non-zero result from it shows no message.
                        if (result == MessageBoxResult.Yes && genera.sobreescribirBD() == 0)
                        {
                            System.Windows.MessageBox.Show("¡La restauración se ha realizado exitosamente!", "Restauración realizada", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        break;
                    case -1:
                        break;
                    default:
                        System.Windows.MessageBox.Show("¡Hubo un error al restaurar la base de datos!", "Restauración no realizada", MessageBoxButton.OK, MessageBoxImage.Error);
                        break;
                }
            }
            catch (Exception t1)
            {
                // The exception text is read and discarded, so a failure here shows no message.
                t1.Message.ToString();
            }
        }

        
        /// <summary>
        /// Enter calls ingresar directly; the singleton resets and Shutdown that follow it in
        /// btnIngresar_Click do not run on this path.
        /// </summary>
        private void pswContrasena_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ingresar();
            }
        }

        /// <summary>
        /// The name must exist as a CLUES in CUnidadMedica or as a user in DUsuarios, its
        /// activation entity and jurisdiction must accept it through cluesValida, and the salted
        /// password hash must match. A CLUES without a user gets a DUsuarios record created on its
        /// first login.
        /// </summary>
        private void ingresar()
        {
            string salt = string.Empty;
            // A fresh salt on each call: 16 random non-zero bytes, Base64-encoded to 24
            // characters; it is replaced by the stored salt when the name is a known user who is
            // not a CLUES.
            byte[] salt1 = new byte[16];
            new System.Security.Cryptography.RNGCryptoServiceProvider().GetNonZeroBytes(salt1);
            salt = System.Convert.ToBase64String(salt1);

            // Empty fields stop here with a message and focus on the missing field; a name made
            // only of spaces passes this check.
            if (txtUsuario.Text == "")
            {
                System.Windows.MessageBox.Show("Campo Usuario es obligatorio ", "Campo requerido", MessageBoxButton.OK, MessageBoxImage.Information);
                txtUsuario.Focus();
                return;
            }
            if (pswContrasena.Password == "")
            {
                System.Windows.MessageBox.Show("Campo Contraseña es obligatorio ", "Campo requerido", MessageBoxButton.OK, MessageBoxImage.Information);
                pswContrasena.Focus();
                return;
            }
            try
            {
                string paramPAssword = "<default-password>";

                // Hashes the initial paramPAssword with the fresh salt; for a CLUES this stays the
                // expected value, so the entered password matches only if it equals that initial
                // value under the same salt.
                paramPAssword = extensiones.clsGeneral.getHashedPassUsingSalt(paramPAssword, salt);

                // All three lookups use the trimmed, uppercased text, so case and surrounding
                // spaces do not matter.
                bool ExisteClue = usuario.validarExisteRegistro("CUnidadMedica", "clues", txtUsuario.Text.Trim().ToUpper());
                bool ExisteUsuario = usuario.validarExisteRegistro("DUsuarios", "usuario", txtUsuario.Text.Trim().ToUpper());
                bool ExisteCluePersonalizado = usuario.validarExisteRegistro("DPersonalizar", "clues", txtUsuario.Text.Trim().ToUpper());
                // Set before the access checks, so it holds this result even when the login then
                // fails.
                varGlobales.esClues = ExisteClue;
                if (ExisteClue || ExisteUsuario)
                {
                    System.Data.DataTable result = (new App_Code.Business.bsnAcceso()).obtieneDatosActivacion();

                    // No activation row, or no row from cluesValida below, ends the attempt
                    // without a message, since neither check has an else.
                    if (result != null && result.Rows.Count > 0)
                    {
                        int cveEntidad = int.Parse(result.Rows[0]["cveEntidad"].ToString());
                        int cveJurisdiccion = int.Parse(result.Rows[0]["cveJurisdiccion"].ToString());
                        string clues = txtUsuario.Text;

                        System.Data.DataTable existeClueJurisdiccion = (new App_Code.Business.bsnAcceso()).cluesValida(cveEntidad, cveJurisdiccion, clues);

                        if (existeClueJurisdiccion != null && existeClueJurisdiccion.Rows.Count > 0)
                        {
                            // An existe count of 0 rejects the name as outside the activated
                            // jurisdiction.
                            if (int.Parse(existeClueJurisdiccion.Rows[0]["existe"].ToString()) > 0)
                            {
                                usuario.cveUsuario = txtUsuario.Text.Trim().ToUpper();
                                // For a known user who is not a CLUES, the stored hash and salt
                                // replace the computed ones; if the name is both, the entered
                                // password is still compared with the initial-value hash under the
                                // fresh salt.
                                if (!ExisteClue)
                                {
                                    if (ExisteUsuario)
                                    {
                                        System.Data.DataSet ds = new System.Data.DataSet();
                                        ds = usuario.obtenerContrasenaUsuario();

                                        System.Data.DataSet ds2 = new System.Data.DataSet();
                                        ds2 = usuario.obtenerSalt();

                                        paramPAssword = ds.Tables[0].Rows[0]["contrasena"].ToString();
                                        salt = ds2.Tables[0].Rows[0]["salt"].ToString();
                                    }
                                }

                                // Both sides now use the same salt and hash function, so equal
                                // strings mean the entered password matches.
                                string pwdStore = extensiones.clsGeneral.getHashedPassUsingSalt(pswContrasena.Password, salt);

                                if (pwdStore == paramPAssword)
                                {
                                    System.Data.DataTable dt = new System.Data.DataTable();
                                    // Known users take this branch; the later ExisteClue &&
                                    // !ExisteUsuario branch covers a CLUES with no user record, so
                                    // at most one of them runs.
                                    if (ExisteUsuario)
                                    {
                                        if (ExisteClue)
                                        {
                                            varGlobales.clue = txtUsuario.Text.Trim().ToUpper();
                                        }
                                        else
                                        {
                                            System.Data.DataTable dt2 = new System.Data.DataTable();
                                            // A user who is not a CLUES takes the clue from the
                                            // clues column of obtenerReg's first row; with no row,
                                            // varGlobales.clue keeps its previous value.
                                            dt2 = usuario.obtenerReg();
                                            if (dt2 != null && dt2.Rows.Count > 0)
                                            {
                                                varGlobales.clue = dt2.Rows[0]["clues"].ToString();
                                            }
                                        }
                                        varGlobales.nombreUsuario = txtUsuario.Text.Trim().ToUpper();
                                        usuario.clues = varGlobales.clue;

                                        // For a CLUES, an existing DPersonalizar entry is
                                        // replaced, with insertarCluePersonalizar running only
                                        // when eliminarCluePersonalizado returns a non-empty
                                        // string; with no entry it is inserted directly.
                                        if (ExisteClue)
                                        {
                                            if (ExisteCluePersonalizado)
                                            {
                                                if (usuario.eliminarCluePersonalizado() != "")
                                                {
                                                    usuario.insertarCluePersonalizar();
                                                }
                                            }
                                            else
                                            {
                                                usuario.insertarCluePersonalizar();
                                            }
                                        }

                                        dt = usuario.obtIdUsuario();
                                        // Row 0 is read without a count check; an empty result
                                        // throws, which ends the attempt with no message.
                                        varGlobales.idUsuario = dt.Rows[0]["usuario"].ToString();
                                        varGlobales.descripUnidadMed = usuario.obtenerDescripcionUnidadM();

                                        // Hidden rather than closed: ShowDialog blocks until
                                        // MainWindow closes, and btnIngresar_Click then sees
                                        // IsVisible false.
                                        this.Hide();
                                        MainWindow w = new MainWindow();
                                        w.ShowDialog();
                                    }

                                    if (ExisteClue && !ExisteUsuario)
                                    {
                                        // Stores the hash of the initial password under the fresh
                                        // salt, plus that salt, with the CLUES as user, name and
                                        // both surnames; later logins find this record and compare
                                        // against that stored hash and salt.
                                        usuario.contraseña = paramPAssword;

                                        usuario.clues = txtUsuario.Text.Trim().ToUpper();
                                        usuario.nombre = txtUsuario.Text.Trim().ToUpper();
                                        usuario.aPaterno = txtUsuario.Text.Trim().ToUpper();
                                        usuario.aMaterno = txtUsuario.Text.Trim().ToUpper();
                                        usuario.salt = salt;

                                        // Only an OK result continues; anything else ends the
                                        // attempt without a message.
                                        if (usuario.insertarUsuario(usuario).Equals("OK"))
                                        {
                                            if (ExisteCluePersonalizado)
                                            {
                                                if (usuario.eliminarCluePersonalizado() != "")
                                                {
                                                    usuario.insertarCluePersonalizar();
                                                }
                                            }
                                            else
                                            {
                                                usuario.insertarCluePersonalizar();
                                            }
                                            varGlobales.clue = txtUsuario.Text.Trim().ToUpper();
                                            varGlobales.nombreUsuario = txtUsuario.Text.Trim().ToUpper();
                                            dt = usuario.obtIdUsuario();
                                            varGlobales.idUsuario = dt.Rows[0]["usuario"].ToString();
                                            varGlobales.descripUnidadMed = usuario.obtenerDescripcionUnidadM();

                                            this.Hide();
                                            MainWindow w = new MainWindow();
                                            w.ShowDialog();
                                        }
                                    }
                                }
                                else
                                {
                                    System.Windows.MessageBox.Show("La contraseña ingresada es incorrecta", "Contraseña no válida", MessageBoxButton.OK, MessageBoxImage.Error);
                                    // Only the password is cleared, so the name stays for a retry.
                                    pswContrasena.Clear();
                                    pswContrasena.Focus();
                                }
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("Solo se pueden capturar pacientes de las CLUES de la jurisdicción que activo en el sistema", "Error de acceso", MessageBoxButton.OK, MessageBoxImage.Warning);
                                // Both fields are cleared but focus is not moved.
                                txtUsuario.Text = string.Empty;
                                pswContrasena.Clear();
                            }
                        }
                    }
                }
                else
                {
                    // Reached when the trimmed, uppercased name is neither a CLUES nor a user.
                    System.Windows.MessageBox.Show("La clues no esta registrada, favor de verificar", "CLUES no válida", MessageBoxButton.OK, MessageBoxImage.Error);
                    txtUsuario.Text = string.Empty;
                    pswContrasena.Clear();
                    txtUsuario.Focus();
                }
            }
            catch (Exception)
            {
            }
        }        
    }
}

#pragma warning restore 1591
