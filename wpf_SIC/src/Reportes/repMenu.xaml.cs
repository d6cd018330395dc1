/*
 * Menu window whose button handlers each create a new report window. Every handler but one opens
 * it modally with ShowDialog, which blocks this menu until that report closes; the patient report
 * opens modeless with Show.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace wpf_SIC.Reportes
{
    /// <summary>
    /// Lógica de interacción para repMenu.xaml
    /// </summary>
    public partial class repMenu : Window
    {
        public repMenu()
        {
            // Loads the XAML so the named buttons exist before any click handler touches them.
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #region TSU
        private void btnRep1Agregado_Click(object sender, RoutedEventArgs e)
        {
            // Each click builds a fresh window, so nothing carries over between openings.
            repPacienteNominal frm = new repPacienteNominal();
            frm.ShowDialog();
        }

        private void btnRep3Referencia_Click(object sender, RoutedEventArgs e)
        {
            repPacienteUNEME frm = new repPacienteUNEME();
            frm.ShowDialog();
        }

        private void btnRepPaciente_Click(object sender, RoutedEventArgs e)
        {
            btnRep1Agregado.IsEnabled = false;
            btnRep3Referencia.IsEnabled = false;
            repPaciente frm = new repPaciente();
            // Show returns at once, so the two buttons disabled above are re-enabled right away
            // and stay clickable while this window is open.
            frm.Show();
            btnRep1Agregado.IsEnabled = true;
            btnRep3Referencia.IsEnabled = true;
        }

        private void btnRepPadecimiento_Click(object sender, RoutedEventArgs e)
        {
            repPacientePadecimiento frm = new repPacientePadecimiento();
            frm.ShowDialog();
        }

        private void btnRepVisitaDomiciliaria_Click(object sender, RoutedEventArgs e)
        {
            repVisitaDomiciliaria frm = new repVisitaDomiciliaria();
            frm.ShowDialog();
        }
        #endregion



    }
}
