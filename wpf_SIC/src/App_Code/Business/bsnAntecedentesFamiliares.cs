/*
 * Reads, inserts and replaces a patient's family-history rows in table DAntecedentesFam by passing
 * parameterized SQL to DataConexion.EjecutaSPconParametros. Each public method rebuilds its own
 * query text, connection object and parameter array before use. Failures are caught and reported
 * as a null table or as false, not thrown. actualizaFamiliares combines the other two: it deletes
 * every row for the patient and then inserts the current list again.
 */
using System;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using wpf_SIC.App_Code.Entidades;
using System.Data;

namespace wpf_SIC.App_Code.Business
{
    class bsnAntecedentesFamiliares:bsn
    {
        /// <summary>
        /// Shared query buffer. Every method assigns a new StringBuilder before appending, so text
        /// from an earlier call never carries into the next one.
        /// </summary>
        StringBuilder consulta;
        public bsnAntecedentesFamiliares()
        {
        }
        /// <summary>
        /// Returns the antecedent/relative key pairs stored for one patient, or null when anything
        /// in the query throws. Callers must check for null before reading rows.
        /// </summary>
        public DataTable obtenerAntecedentesFamiliares(string cvePaciente)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("select cveAntecedente, cveFamiliar from DAntecedentesFam  ");
                consulta.Append("where cvePaciente = @cvePaciente ");
                parametersOleDb = new OleDbParameter[1];

                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);

            }
            catch (Exception error)
            {

                error.Message.ToString();
                sqlDT = null;
            }

            return sqlDT;
        }

        public bool grabarAntecedentesFamiliares(AntecedentesFamiliares objFamiliares, string cvePaciente)
        {
            try
            {
                // Each entry becomes its own INSERT on a new DataConexion. An empty list inserts
                // nothing and still returns true.
                for (int i = 0; i < objFamiliares.lAntFamiliares.Count; i++)
                {
                    consulta = new StringBuilder();
                    datacon = new DataConexion();
                    consulta.Append("INSERT INTO DAntecedentesFam (cvePaciente, cveAntecedente, cveFamiliar, fecActualizacion, cveEstatus) ");
                    consulta.Append("values (@cvePaciente, @cveAntecedente, @cveFamiliar, @fecActualizacion, @cveEstatus)");
                    // Parameters are created in the same order as the placeholders in the VALUES
                    // list. Keep both in step when changing columns, since OleDb matches
                    // parameters by position rather than by name.
                    parametersOleDb = new OleDbParameter[5];


                    parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                    parametersOleDb[1] = new OleDbParameter("@cveAntecedente", objFamiliares.lAntFamiliares[i].cveAntecedente.ToString());
                    parametersOleDb[2] = new OleDbParameter("@cveFamiliar", objFamiliares.lAntFamiliares[i].cveFamiliar.ToString());
                    // The timestamp is sent as text in day/month/year 24-hour form, so how it is
                    // stored depends on how the database parses that string.
                    parametersOleDb[3] = new OleDbParameter("@fecActualizacion", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
                    parametersOleDb[4] = new OleDbParameter("@cveEstatus", 1);//estatus inicial

                    datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);

                }

                // Reached only when every row was sent without an exception. If a later row
                // throws, the rows before it have already been sent and false is returned.
                return true;
            }
            catch (Exception error)
            {
                error.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// When eliminarFamiliares reports false, nothing is inserted and the method still returns
        /// true. Otherwise the result is whatever the reinsertion returns.
        /// </summary>
        public bool actualizaFamiliares(AntecedentesFamiliares objFamiliares, string cvePaciente)
        {
            //primero borro los registros y despues ejecuto una insercion, esto por que asi es mas facil actualizar
            try
            {
                if (eliminarFamiliares(cvePaciente))
                {
                    return grabarAntecedentesFamiliares(objFamiliares, cvePaciente);
                }
                return true;
            }
            catch (Exception err)
            {
                err.Message.ToString();
                return false;
            }
         }

        /// <summary>
        /// Removes every row of the patient regardless of cveEstatus, so it must run before
        /// reinserting to avoid duplicate pairs.
        /// </summary>
        public bool eliminarFamiliares(string cvePaciente)
        {
            try
            {
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("DELETE * FROM DAntecedentesFam WHERE cvePaciente = @cvePaciente");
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
