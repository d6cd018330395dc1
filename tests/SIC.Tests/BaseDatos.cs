using System;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.EntidadesSync;
using Xunit;

// Every test that opens a database switches SIC_DB_DIR, which is one value for the process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SIC.Tests
{
    /// <summary>
    /// A fresh database built from the shipped wpf_SIC/db/SIC.sql through the Jet stand-in, in
    /// a temporary folder that SIC_DB_DIR points at.
    /// </summary>
    public static class BaseDatos
    {
        public const string Clues = "DFSSA000001";

        public static string Nueva()
        {
            // As App.Application_Startup: dates as dd/MM/yyyy, with "/" whatever the machine's culture.
            CultureInfo cultura = new CultureInfo(CultureInfo.CurrentCulture.Name);
            cultura.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy";
            cultura.DateTimeFormat.DateSeparator = "/";
            CultureInfo.CurrentCulture = cultura;
            string carpeta = Path.Combine(Path.GetTempPath(), "sic-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(carpeta);
            Usar(carpeta);
            File.Create(Path.Combine(carpeta, "SIC.mdb")).Dispose();
            Ejecutar(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "SIC.sql")));
            return carpeta;
        }

        public static void Usar(string carpeta)
        {
            Environment.SetEnvironmentVariable("SIC_DB_DIR", carpeta);
        }

        /// <summary>
        /// A database past activation: the test's own activator row and unit, then the program's
        /// activation step (bsnAcceso.actualizarJurisdiccion), as activador does after a right code.
        /// </summary>
        public static string Activada(string dispositivo = "DISPOSITIVO-A")
        {
            string carpeta = Nueva();
            Ejecutar("INSERT INTO CJurisdiccionActivador (cveEntidad, cveJurisdiccion, clave, validado) VALUES (9, 1, 'CLAVE-DE-PRUEBA', '0');" +
                     "INSERT INTO CJurisdiccion (cveEntidad, cveJurisdiccion, descripcion) VALUES (9, 1, 'JURISDICCION UNO');" +
                     "INSERT INTO CUnidadMedica (cveInstitucion, cveEntidad, cveJurisdiccion, cveMunicipio, cveLocalidad, cveUnidadMedica, clues, descripcion, fechaActualizacion) " +
                     "VALUES (1, 9, 1, 1, 1, 1, '" + Clues + "', 'CENTRO DE SALUD UNO', '01/01/2014')");
            new bsnAcceso().actualizarJurisdiccion(9, 1, new syncDispositivo { cveDispositivo = dispositivo, clues = Clues, fechaInstalacion = DateTime.Now });
            varGlobales.clue = Clues;
            return carpeta;
        }

        public static void Ejecutar(string sql)
        {
            OleDbConnection con = new OleDbConnection(@"Data Source=C:\SIC\SIC.mdb");
            con.Open();
            foreach (string sentencia in sql.Split(';'))
                if (sentencia.Trim().Length > 0)
                    new OleDbCommand(sentencia, con).ExecuteNonQuery();
            con.Close();
        }
    }
}
