/*
 * Drives a first-run activation window that either skips straight to the login window or binds a
 * device to a selected medical unit. On load it asks bsnAcceso whether a validated jurisdiction
 * already exists, and if not it fills the entity combo. Choosing an entity, then a jurisdiction,
 * then a unit fills each next combo in turn and finally the unit's code label. The validate button
 * checks every field and sends the AES-encrypted, Base64 activation code to bsnAcceso. If the code
 * is accepted, it stores a device record and the database path, then closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.Cifrado;
using wpf_SIC.App_Code.EntidadesSync;

namespace wpf_SIC
{
    /// <summary>
    /// Interaction logic for activador.xaml
    /// </summary>
    public partial class activador : Window
    {
        public activador()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //Verificar si ya existe una registro
            bsnAcceso objAcceso = new bsnAcceso();
           // The first row of the result is read directly, so the query must return at least one
           // row with a "validado" column.
           System.Data.DataTable dt= objAcceso.existeJurisdiccionValidada();
           // A value of 1 means activation was already done, so the login window opens and this
           // window closes before any combo is loaded.
           if (int.Parse(dt.Rows[0]["validado"].ToString()) == 1)
           {
               log_in ventanaLogin = new log_in();
               ventanaLogin.Show();
               this.Close();
               return;
           }

            cargaEntidades();

        }

        private void btnValidar_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // The code must be exactly 20 characters, and all three combos, the unit code
                // label and the database path must be filled before anything is sent to bsnAcceso.
                if (txtCodigo.Text.Length == 20
                    && cmbEntidad.SelectedIndex > -1
                    && cmbJurisdiccion.SelectedIndex > -1
                    && cmbUnidadMedica.SelectedIndex > -1
                    && !string.IsNullOrEmpty(lblCluesDesc.Content.ToString())
                    && !string.IsNullOrEmpty(txtAcceso.Text)
                )
                {

                    //verificar si el código existe en el servicio de activación de servicios
                    string code = txtCodigo.Text;

                    //Encriptar la clave de activación
                    byte[] inputAsByteArray = Crypto.encripta_AES(code, "<AES_KEY_PLACEHOLDER>");
                    //convertir a base 64
                    string BD_inputAsBase64String = Crypto.convierteByteToBase64String(inputAsByteArray);
                    string cveEntidadx = cmbEntidad.SelectedValue.ToString();
                    string cveJurisdiccionx = cmbJurisdiccion.SelectedValue.ToString();

                    bsnAcceso objAcceso = new bsnAcceso();
                    // The encrypted code is checked together with the entity and jurisdiction
                    // keys, so a correct code under another jurisdiction counts as unknown.
                    System.Data.DataTable dt = objAcceso.activaSoftware(int.Parse(cveEntidadx), int.Parse(cveJurisdiccionx), BD_inputAsBase64String);
                    // An "existe" count above zero means the code was accepted; zero shows the
                    // invalid-code message.
                    if (int.Parse(dt.Rows[0]["existe"].ToString()) > 0)
                    {

                        syncDispositivo objDispositivo = new syncDispositivo();
                        // Builds an 18-character timestamp: four-digit year, then two digits each
                        // for month, day, hour, minute and second, then milliseconds padded to
                        // four digits. For example, 7 ms becomes "0007".
                        string fi = DateTime.Now.Year.ToString("0000") + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00")
                                + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("0000");

                        // The unit code plus the timestamp gives each installation a distinct key
                        // before it is encoded to Base64 and run through Crypto.cifraInstalacion.
                        string claveDispositivo = lblCluesDesc.Content.ToString() + fi;

                        
                            string claveCifrada = Crypto.cifraInstalacion(Crypto.convierteStringtoStringBase64(claveDispositivo));
                            

                            objDispositivo.cveDispositivo = claveCifrada;
                            objDispositivo.clues = lblCluesDesc.Content.ToString();

                            // Rebuilds the installation time from the timestamp's fixed offsets
                            // (year 0–4, month 4–6, day 6–8, hour 8–10, minute 10–12, second
                            // 12–14, milliseconds 14–18). The stored date therefore matches the
                            // key text exactly.
                            DateTime fechaInstalacion = new DateTime(Convert.ToInt32(fi.Substring(0, 4)),
                                            Convert.ToInt32(fi.Substring(4, 2)), Convert.ToInt32(fi.Substring(6, 2)), Convert.ToInt32(fi.Substring(8, 2)), Convert.ToInt32(fi.Substring(10, 2)), Convert.ToInt32(fi.Substring(12, 2)), Convert.ToInt32(fi.Substring(14, 4)));
                            objDispositivo.fechaInstalacion = fechaInstalacion;


                            //Actualizar dispositivo
                            if (objAcceso.actualizarJurisdiccion(int.Parse(cveEntidadx), int.Parse(cveJurisdiccionx),
                                objDispositivo))
                               
                            {
                                int localizacion = 0;
                                // Only the exact path C:\SIC\SIC.mdb, after trimming, is stored
                                // with location 0; any other text, including a different letter
                                // case, is stored as 1.
                                if (txtAcceso.Text.Trim() == @"C:\SIC\SIC.mdb")
                                    localizacion = 0;
                                else
                                    localizacion = 1;

                                if (objAcceso.actualizarRutaBd(txtAcceso.Text.Trim(), localizacion))
                                {
                                    // The window closes only if both the jurisdiction update and
                                    // the path update return true; otherwise it stays open with no
                                    // message.
                                    this.Close();
                                }
                            }
                            else
                            {
                                enviarMsj();
                            }
                        }
                        
                    

                    else
                    {

                        enviarMsj();
                    }
                }
                else
                {
                    MessageBox.Show("Favor de capturar los campos requeridos", "Campo inválido", MessageBoxButton.OK, MessageBoxImage.Warning);
                }


            }
            catch (Exception ex)
            {
                // Any exception, such as a non-numeric combo key or an empty result table, ends
                // the handler without a message to the user.
                var e1 = ex.Message.ToString();
            }
        }

        private void enviarMsj()
        {

         // Shown both when the code is not accepted and when the device record cannot be stored.
         MessageBox.Show("El código de activación es incorrecto, favor de verificar", "Código inválido", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void cargaEntidades()
        {
            try
            {
                bsnAcceso objAcceso = new bsnAcceso();
                System.Data.DataTable dtEntidades = objAcceso.cargaEntidades();

                // Binds the rows through their default view; "descripcion" is shown and
                // "cveEntidad" becomes SelectedValue, which the entity handler parses as an
                // integer.
                cmbEntidad.ItemsSource = dtEntidades.DefaultView;
                cmbEntidad.DisplayMemberPath = "descripcion";
                cmbEntidad.SelectedValuePath = "cveEntidad";
            }
            catch (Exception ex)
            {
                var y = ex.Message.ToString();
            }
        }

        private void cargaJurisdiccionesxEntidad(string entidad)
        {
            try
            {
                bsnAcceso objAcceso = new bsnAcceso();
                System.Data.DataTable dtJurisdicciones = objAcceso.cargaJurisdiccionesxEntidad(entidad);

                // The jurisdiction key column "cveJurisdiccion" is what the jurisdiction handler
                // and btnValidar_Click later parse with int.Parse.
                cmbJurisdiccion.ItemsSource = dtJurisdicciones.DefaultView;
                cmbJurisdiccion.DisplayMemberPath = "descripcion";
                cmbJurisdiccion.SelectedValuePath = "cveJurisdiccion";
            }
            catch (Exception ex)
            {
                var y = ex.Message.ToString();
            }
        }

        private void cmbEntidad_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The null check stops work when the selection is cleared, for example by
            // limpiaPantalla. Keys of zero or less are also ignored.
            if (cmbEntidad.SelectedValue != null && Convert.ToInt32(cmbEntidad.SelectedValue.ToString()) > 0)
            {
                cargaJurisdiccionesxEntidad(cmbEntidad.SelectedValue.ToString());
                // Clears every selection below the entity, together with the unit code and
                // activation code, so a new entity always starts a fresh choice.
                cmbJurisdiccion.SelectedIndex = -1;
                cmbUnidadMedica.SelectedIndex = -1;
                lblCluesDesc.Content = String.Empty;
                txtCodigo.Text = string.Empty;
            }
        }

        private void cmbJurisdiccion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both keys are needed because units are loaded by entity and jurisdiction together.
            if (cmbEntidad.SelectedValue != null 
                && Convert.ToInt32(cmbEntidad.SelectedValue.ToString()) > 0
                && cmbJurisdiccion.SelectedValue != null
                && Convert.ToInt32(cmbJurisdiccion.SelectedValue.ToString()) > 0)
            {
                cargarUnidadesxJurisdiccion(cmbEntidad.SelectedValue.ToString(), cmbJurisdiccion.SelectedValue.ToString());
                cmbUnidadMedica.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Cargar Unidades que pertenecen a una jurisdicción en un combo
        /// </summary>
        /// <param name="cveJurisdiccion"></param>
        private void cargarUnidadesxJurisdiccion(string cveEntidad, string cveJurisdiccion)
        {
            try
            {
                bsnAcceso objAcceso = new bsnAcceso();
                System.Data.DataTable dtUnidades = objAcceso.cargaUnidadesxJurisdiccion(cveEntidad, cveJurisdiccion);
                cmbUnidadMedica.ItemsSource = dtUnidades.DefaultView;
                cmbUnidadMedica.DisplayMemberPath = "descripcion";
                // The unit key column is "cveunidadmedica", in lowercase; the unit handler reads
                // it back through SelectedValue.
                cmbUnidadMedica.SelectedValuePath = "cveunidadmedica";
            }
            catch (Exception ex)
            { 
            var y = ex.Message.ToString();
            }
        }

        /// <summary>
        /// Cargar la descripción de la unidad seleccionada
        /// </summary>
        /// <param name="cveEntidad"></param>
        /// <param name="cveJurisdiccion"></param>
        /// <param name="unidad"></param>
        private void cargarUnidadMedica(string cveEntidad, string cveJurisdiccion, string unidad)
        {
            try
            {
                bsnAcceso objAcceso = new bsnAcceso();
                System.Data.DataTable dtUnidad = objAcceso.cargaDescripcionUnidades(cveEntidad, cveJurisdiccion, unidad);
                // Only the first column of the first row is used as the unit code. When nothing is
                // found, the label keeps its earlier value.
                if (dtUnidad != null && dtUnidad.Rows.Count > 0)
                {
                    lblCluesDesc.Content = dtUnidad.Rows[0][0].ToString();
                }
            }
            catch (Exception ex)
            {
                var y = ex.Message.ToString();
            }
        }

        private void cmbUnidadMedica_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every level must hold a positive key before the unit code is looked up, so a partial
            // selection leaves the label unchanged.
            if (cmbEntidad.SelectedValue != null
                    && Convert.ToInt32(cmbEntidad.SelectedValue.ToString()) > 0
                    && cmbJurisdiccion.SelectedValue != null
                    && Convert.ToInt32(cmbJurisdiccion.SelectedValue.ToString()) > 0
                    && cmbUnidadMedica.SelectedValue != null
                    && Convert.ToInt32(cmbUnidadMedica.SelectedValue.ToString()) > 0)
            {
                cargarUnidadMedica(cmbEntidad.SelectedValue.ToString(),
                    cmbJurisdiccion.SelectedValue.ToString(), cmbUnidadMedica.SelectedValue.ToString());
            }
        }

        private void btnLimpiar_Click(object sender, RoutedEventArgs e)
        {
            limpiaPantalla();
        }

        /// <summary>
        /// Reinicia pantalla principal
        /// </summary>
        private void limpiaPantalla()
        {
            // Setting the indexes to -1 makes SelectedValue null, so the selection handlers skip
            // their reloads; the lists already loaded in the combos stay in place.
            cmbEntidad.SelectedIndex = -1;
            cmbJurisdiccion.SelectedIndex = -1;
            cmbUnidadMedica.SelectedIndex = -1;
            lblCluesDesc.Content = String.Empty;
            txtCodigo.Text = string.Empty;

        }
    }
}
