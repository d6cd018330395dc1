/*
 * Reads, inserts and replaces a patient's personal-history rows in DAntecedentesPers, with a new
 * DataConexion for each statement and the SQL and parameters kept in the consulta and
 * parametersOleDb fields. Replacing deletes every row of the patient and then inserts the new
 * list. Each inserted row starts at status 1, and the sync tests expect 10 once it has been
 * uploaded. Failures are caught inside each method and come back as a false result rather than
 * being thrown.
 */
using System;
using System.Data.OleDb;
using System.Text;
using wpf_SIC.App_Code.Entidades;
using System.Data;

namespace wpf_SIC.App_Code.Business
{
    /// <summary>
    /// Antecedentes personales del paciente (DAntecedentesPers), con el mismo manejo que
    /// bsnAntecedentesFamiliares.
    /// </summary>
    class bsnAntecedentesPersonales:bsn
    {
        StringBuilder consulta;
        public bsnAntecedentesPersonales()
        {
        }
        public DataTable obtenerAntecedentesPersonales(string cvePaciente)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("select cveAntecedente from DAntecedentesPers ");
                consulta.Append("where cvePaciente = @cvePaciente ");
                parametersOleDb = new OleDbParameter[1];

                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception error)
            {
                error.Message.ToString();
            }

            return sqlDT;
        }

        public bool grabarAntecedentesPersonales(AntecedentesPersonales objPersonales, string cvePaciente)
        {
            try
            {
                // An empty list inserts nothing and still returns true; if one insert throws, the
                // rows already inserted stay stored and false is returned.
                for (int i = 0; i < objPersonales.lAntPersonales.Count; i++)
                {
                    consulta = new StringBuilder();
                    datacon = new DataConexion();
                    consulta.Append("INSERT INTO DAntecedentesPers (cvePaciente, cveAntecedente, cveEstatus, fecActualizacion) ");
                    consulta.Append("values (@cvePaciente, @cveAntecedente, @cveEstatus, @fecActualizacion)");
                    // OleDb binds parameters by their position, not by their names, so the order
                    // of this array must follow the order of the placeholders in the statement.
                    parametersOleDb = new OleDbParameter[4];

                    parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                    parametersOleDb[1] = new OleDbParameter("@cveAntecedente", objPersonales.lAntPersonales[i].cveAntecedente.ToString());
                    parametersOleDb[2] = new OleDbParameter("@cveEstatus", 1);//estatus inicial
                    // The timestamp is sent as text in day/month/year 24-hour form, and turning it
                    // into a date is left to the database.
                    parametersOleDb[3] = new OleDbParameter("@fecActualizacion", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));

                    datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                }

                return true;
            }
            catch (Exception error)
            {
                error.Message.ToString();
                return false;
            }
        }

        public bool actualizaAntecedentesFamiliares(AntecedentesPersonales objPersonales, string cvePaciente)
        {
            //primero borro los registros y despues ejecuto una insercion, como en los familiares
            try
            {
                // Deleting first makes the new list replace the stored one instead of adding
                // duplicate keys; when the delete reports failure the insert is skipped, so the
                // old rows are kept.
                if (eliminarPersonales(cvePaciente))
                {
                    grabarAntecedentesPersonales(objPersonales, cvePaciente);
                }
                return true;
            }
            catch (Exception err)
            {
                err.Message.ToString();
                return false;
            }
        }

        public bool eliminarPersonales(string cvePaciente)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                // Removes all of the patient's history rows whatever their status, including rows
                // already marked as sent.
                consulta.Append("DELETE * FROM DAntecedentesPers WHERE cvePaciente = @cvePaciente");
                parametersOleDb = new OleDbParameter[1];

                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);

                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception error)
            {
                error.Message.ToString();
                return false;
            }
        }
    }
}
