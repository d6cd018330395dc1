/*
 * Starts the application. It initializes global settings and forces a day/month/year short date on
 * the current thread's culture. It then asks the access layer whether the jurisdiction is
 * validated, and opens the login window when the first row's validado is 1, or the activation
 * window otherwise.
 */
using System.Data;
using System.Windows;
using wpf_SIC.App_Code.ClasesAplicacion;
using wpf_SIC.App_Code.Business;
using System.Threading;
using System.Globalization;

namespace wpf_SIC
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            VariablesGlobales.Inicializar();
            // The new culture is built from the current culture's name, so only the date pattern
            // and separator set below differ once it replaces the thread culture.
            CultureInfo culture = new CultureInfo(Thread.CurrentThread.CurrentCulture.Name);
            culture.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy";
            culture.DateTimeFormat.DateSeparator = "/";
            Thread.CurrentThread.CurrentCulture = culture;
            DataTable dt = new bsnAcceso().existeJurisdiccionValidada();
            // Needs at least one row with an integer validado; an empty table or a non-numeric
            // value throws here.
            int validado = int.Parse(dt.Rows[0]["validado"].ToString());

            if (validado == 1)
            {
                log_in window = new log_in();
                window.Show();
            }
            else
            {
                activador window = new activador();
                window.Show();
            }
        }
    }
}
