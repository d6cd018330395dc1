/*
 * Shows the result of a patient search and turns a chosen row into the shared patient record. The
 * constructor runs one of two bsnPaciente searches, picked by the Paciente singleton's homonimo
 * flag, and fills the grid with Busqueda items. A double-click loads the full patient into that
 * same Paciente singleton, sets Homonimo.selecciono and opens registro. Closing the window clears
 * Paciente and then either repeats that load for the selected row or flags Homonimo to create a
 * new patient.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using wpf_SIC.App_Code.Entidades;
using System.Data;
using wpf_SIC.App_Code.Business;
using System.Collections.ObjectModel;

namespace wpf_SIC
{
    /// <summary>
    /// Lógica de interacción para ResultadoBusqueda.xaml
    /// </summary>
    public partial class ResultadoBusqueda : Window
    {
        public ResultadoBusqueda()
        {
            try
            {
                InitializeComponent();

                #region AVISO DE BUSQUEDA
                Paciente objPaciente = Paciente.getInstance();

                DataTable dtBusqueda = null;
                // Neither search takes arguments; homonimo on the shared Paciente only decides
                // which query runs.
                if (objPaciente.homonimo)
                {
                    dtBusqueda = new bsnPaciente().buscarPacienteHomonimo();
                }
                else
                {
                    dtBusqueda = new bsnPaciente().buscarPaciente();
                }
                // A result of zero rows leaves the grid empty. Any exception, including a null
                // table, is shown in a message, and the window still opens blank.
                if (dtBusqueda.Rows.Count > 0)
                {
                    #region RESULTADO DE BUSQUEDA
                    // Jalamos los datos de la busqueda

                    ObservableCollection<Busqueda> busquedaPacientes = new ObservableCollection<Busqueda>();
                    Busqueda busqueda;

                    // Each row becomes one Busqueda, in table order; column names must match these
                    // headings exactly, since a missing one throws ArgumentException.
                    foreach (DataRow dr in dtBusqueda.Rows)
                    {
                        busqueda = new Busqueda();
                        busqueda.cvePaciente = dr["ID SIC"].ToString();
                        busqueda.nombre = dr["Nombre(s)"].ToString();
                        busqueda.paterno = dr["Apellido Paterno"].ToString();
                        busqueda.materno = dr["Apellido Materno"].ToString();
                        // Dates and ages are copied as text via ToString, so the grid shows them
                        // as the table formats them and DBNull becomes an empty string.
                        busqueda.fecNacimiento = dr["Fecha de Nacimiento"].ToString();
                        busqueda.edad = dr["edad"].ToString();
                        busqueda.expediente = dr["Expediente"].ToString();
                        busqueda.estatusSis = dr["Estatus SIS"].ToString();
                        busquedaPacientes.Add(busqueda);
                    }

                    // Cargamos el Resultado en el dataGrid.
                    dataGridBusqueda.DataContext = busquedaPacientes;
                    #endregion
                }
                #endregion
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        private void dataGridBusqueda_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The sender must be the grid itself; Window_Closed passes dataGridBusqueda for
                // this reason.
                var currentRow = sender as DataGrid;

                // The cast expects the selected item to be one of the Busqueda objects built in
                // the constructor.
                Busqueda paciente = (Busqueda)currentRow.SelectedValue;
                if (!string.IsNullOrEmpty(paciente.cvePaciente))
                {
                    Paciente objPaciente = Paciente.getInstance();
                    // obtenerDatosPaciente receives objPaciente, so its key and pacExistente are
                    // set before the query.
                    objPaciente.cvePaciente = paciente.cvePaciente;
                    objPaciente.pacExistente = true;
                    //Obtenemos los datos completos del paciente
                    DataTable dtPaciente = new bsnPaciente().obtenerDatosPaciente(objPaciente);

                    if (dtPaciente != null && dtPaciente.Rows.Count > 0)
                    {
                        // Only the first row is read; any further rows are ignored.
                        objPaciente.nombre = dtPaciente.Rows[0]["nombre"].ToString();
                        objPaciente.aPaterno = dtPaciente.Rows[0]["aPaterno"].ToString();
                        objPaciente.aMaterno = dtPaciente.Rows[0]["aMaterno"].ToString();

                        // DateTime.Parse and Convert.ToInt32 use the current culture and throw on
                        // empty values; such a failure aborts the load, clears Paciente and is
                        // shown in a message.
                        objPaciente.fecNacimiento = DateTime.Parse(dtPaciente.Rows[0]["fecNacimiento"].ToString());
                        objPaciente.edad = Convert.ToInt32(dtPaciente.Rows[0]["edad"].ToString());
                        objPaciente.curp = dtPaciente.Rows[0]["curp"].ToString();
                        objPaciente.numExpediente = dtPaciente.Rows[0]["numExpediente"].ToString();
                        // An empty talla becomes 0; otherwise it is parsed with the current
                        // culture, e.g. "1.65" gives 1.65 where the decimal separator is a period.
                        objPaciente.talla = string.IsNullOrEmpty(dtPaciente.Rows[0]["talla"].ToString()) ? 0 : Convert.ToDouble(dtPaciente.Rows[0]["talla"].ToString());
                        objPaciente.cveSexo = Convert.ToInt32(dtPaciente.Rows[0]["cveSexo"].ToString());
                        objPaciente.etnia = Convert.ToInt32(dtPaciente.Rows[0]["etnia"].ToString());
                        objPaciente.domicilioPrimario = dtPaciente.Rows[0]["domicilioPrimario"].ToString();
                        objPaciente.domicilioSecundario = dtPaciente.Rows[0]["domicilioSecundario"].ToString();
                        objPaciente.idOrigen = Convert.ToInt32(dtPaciente.Rows[0]["idOrigen"].ToString());
                        // The appointment key comes from a separate ultimaCita query, not from
                        // dtPaciente.
                        objPaciente.cveCita = new bsnPaciente().ultimaCita(objPaciente.cvePaciente.ToString());
                        objPaciente.cveAfiliacion = Convert.ToInt32(dtPaciente.Rows[0]["cveAfiliacion"].ToString());

                        // The selection flag is set before registro is shown, and only when the
                        // patient data loaded.
                        Homonimo hom = Homonimo.getInstance();
                        hom.selecciono = true;
                        registro vRegistro = new registro();
                        vRegistro.Show();
                    }

                    this.Hide();
                }
            }
            catch (Exception ex)
            {
                // Any other exception type is caught here with no message and leaves Paciente
                // filled as far as it got.
                if (ex is FormatException || ex is OverflowException)
                {
                    Paciente.reset();
                    MessageBox.Show(ex.Message);
                }
            }


        }

        /// <summary>
        /// Closing clears the shared Paciente first. If a row is still selected, it is loaded and
        /// registro opened as a double-click does, otherwise the next step is set to create a new
        /// patient.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Homonimo hom = Homonimo.getInstance();
            Paciente.reset();
            if (dataGridBusqueda.SelectedIndex > -1)
            {
                // The event args are null, which is harmless because the handler never reads them.
                dataGridBusqueda_MouseDoubleClick(dataGridBusqueda, null);
            }
            else
            {
                hom.selecciono = false;
                hom.generaNuevoPaciente = true;
            }
        }
    }
}
