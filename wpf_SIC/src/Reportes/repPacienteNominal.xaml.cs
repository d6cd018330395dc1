/*
 * Shows the nominal patient report for the current unit. On load it fills the visit-type,
 * condition, age-group and status combos from bsnReportes. On request it passes the chosen filters
 * and the unit's clue to bsnReportes.reporteNominal and binds the resulting table to the report
 * viewer. The visit type and a unit are required, and the other filters may be empty. Clearing the
 * filters keeps the visit type, and closing the window resets the viewer.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Reporting.WinForms;
using wpf_SIC.App_Code.Business;

namespace wpf_SIC.Reportes
{
    /// <summary>
    /// Interaction logic for repPacienteNominal.xaml
    /// </summary>
    public partial class repPacienteNominal : Window
    {
        public repPacienteNominal()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // If loading any combo fails, the combos after it are skipped and no message is
                // shown; the visit type is still preselected below.
                cargaCombo(cmbTipoCita, new bsnReportes().obtenerTipoConsulta(), "cveTipo");
                cargaCombo(cmbPadecimiento, new bsnReportes().obtenerPadecimientos(), "cvePatologia");
                cargaCombo(cmbGrupoEdad, new bsnReportes().obtenerGruposEdad(), "cveGrupo");
                cargaCombo(cmbEstatus, new bsnReportes().obtenerEstatusPaciente(), "cveEstatus");
            }
            catch (Exception ex)
            { ex.Message.ToString(); }

            // Preselects visit type 1, so the report can be run without choosing a type first.
            cmbTipoCita.SelectedValue = 1;
        }

        private void cargaCombo(ComboBox cmb, DataTable dt, string clave)
        {
            // Each combo lists the descripcion column and gives the given key column as
            // SelectedValue, which btnVerReporte_Click reads.
            cmb.ItemsSource = dt.DefaultView;
            cmb.DisplayMemberPath = "descripcion";
            cmb.SelectedValuePath = clave;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            rptViewer.Reset();
        }

        private void btnLimpiar_Click(object sender, RoutedEventArgs e)
        {
            // The visit type is not cleared, so the report can still be run after clearing.
            cmbPadecimiento.SelectedIndex = -1;
            cmbGrupoEdad.SelectedIndex = -1;
            cmbEstatus.SelectedIndex = -1;
            chkHoy.IsChecked = false;
            dpFechaInicio.SelectedDate = null;
            dpFechaFin.SelectedDate = null;
        }

        /// <summary>
        /// An empty filter is left out of the query; the date range applies only with both dates
        /// or with "hoy".
        /// </summary>
        private void btnVerReporte_Click(object sender, RoutedEventArgs e)
        {
            // Without a visit type, or with no unit in varGlobales.clue, the click does nothing
            // and shows no message.
            if (this.cmbTipoCita.SelectedValue == null || String.IsNullOrEmpty(varGlobales.clue))
            {
                return;
            }
            try
            {
                string tipoCita = cmbTipoCita.SelectedValue.ToString();
                string padecimiento = cmbPadecimiento.SelectedValue == null ? string.Empty : cmbPadecimiento.SelectedValue.ToString();
                string gpoEdad = cmbGrupoEdad.SelectedValue == null ? string.Empty : cmbGrupoEdad.SelectedValue.ToString();
                string estatus = cmbEstatus.SelectedValue == null ? string.Empty : cmbEstatus.SelectedValue.ToString();
                // Dates are passed as short-date text in the current culture's format, not as
                // DateTime values.
                string fechaInicio = dpFechaInicio.SelectedDate == null ? string.Empty : dpFechaInicio.SelectedDate.Value.ToShortDateString();
                string fechaFin = dpFechaFin.SelectedDate == null ? string.Empty : dpFechaFin.SelectedDate.Value.ToShortDateString();

                rptViewer.Clear();
                // Clearing the sources first keeps the previous run's table from staying bound
                // next to the new one.
                rptViewer.LocalReport.DataSources.Clear();
                DataTable dtNominal = new bsnReportes().reporteNominal(varGlobales.clue, tipoCita, padecimiento, gpoEdad, estatus, chkHoy.IsChecked == true, fechaInicio, fechaFin);

                // On an empty result the viewer stays cleared from the step above.
                if (dtNominal == null || dtNominal.Rows.Count == 0)
                {
                    MessageBox.Show("No existen pacientes registrados en la base de datos local con los criterios seleccionados", "SIC v3.0", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                // The name "dtNominal" must match the dataset name inside the embedded report
                // definition; type 3 (the indicators) has its own definition, its columns differ.
                string reporte = "wpf_SIC.Reportes.repPacienteNominal.rdlc";
                if (tipoCita == "3")
                {
                    reporte = "wpf_SIC.Reportes.repPacienteNominalIndicadores.rdlc";
                }
                rptViewer.LocalReport.DataSources.Add(new ReportDataSource("dtNominal", dtNominal));
                rptViewer.LocalReport.ReportEmbeddedResource = reporte;
                rptViewer.LocalReport.Refresh();
                rptViewer.RefreshReport();
                rptViewer.ZoomPercent = 80;
                rptViewer.Visible = true;
            }
            catch (Exception ex)
            { ex.Message.ToString(); }
        }
    }
}
