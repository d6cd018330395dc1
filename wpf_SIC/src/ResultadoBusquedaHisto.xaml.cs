/*
 * Shows the current patient's history records in a grid as soon as the window opens. The
 * constructor builds the controls, then runs the search. The search takes the patient key from the
 * shared Paciente instance, asks bsnPaciente for a table, and either binds it to the grid or shows
 * a notice.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.Entidades;

namespace wpf_SIC
{
    public partial class ResultadoBusquedaHisto : Window
    {
        public ResultadoBusquedaHisto()
        {
            try
            {
                InitializeComponent();
                // Must run after InitializeComponent, because dataGridBusqueda is created there.
                buscaPaciente();
            }
            catch (Exception e)
            {
                
                e.Message.ToString();
            }
        }

        public void buscaPaciente()
        {
            Paciente oPaciente = Paciente.getInstance();
            bsnPaciente oBsnPaciente = new bsnPaciente();
            DataTable dtTabla = new DataTable();
            dtTabla = oBsnPaciente.buscarPacienteHistorico(oPaciente.cvePaciente);
            if (dtTabla.Rows.Count > 0)
            {
                // Binding DefaultView gives the grid one row per table row.
                dataGridBusqueda.ItemsSource = dtTabla.DefaultView;
            }
            else
            {
                // With no rows, ItemsSource is never set, so the grid stays empty behind this
                // message.
                System.Windows.MessageBox.Show("No existe información de registros histórico.", "SIC - Sistema Nominal de Información en Crónicas", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
         }
    }
}
