/*
 * Reads and writes one patient's home-visit data through parameterized OleDb statements run by
 * DataConexion.EjecutaSPconParametros. It loads the patient row from DPaciente and computes the
 * next visit number and the latest appointment number. It also inserts a visit result into
 * DResultadoVisDom and updates status and discharge reason in DPaciente and DControl. Every method
 * builds a fresh query in the shared consulta field and fresh parameters in base-class fields, so
 * calls on one object must not overlap. The three write methods report only whether an exception
 * occurred, not how many rows changed.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using wpf_SIC.App_Code.Entidades;
using System.Data.OleDb;

namespace wpf_SIC.App_Code.Business
{
    class bsnVisitaDom:bsn
    {
        /// <summary>
        /// Rebuilt from scratch by each method before use, so no query text carries over between
        /// calls.
        /// </summary>
        StringBuilder consulta;



        //Constructor.
        public bsnVisitaDom()
        {

        }


        public DataTable obtenerDatosPacienteVisita(VisitaDom visita)
        {
            try
            {
                datacon = new DataConexion();
                consulta = new StringBuilder();
                consulta.Append("SELECT nombre, aPaterno, aMaterno, fecNacimiento, curp, cvePaciente, ");
                consulta.Append("numExpediente, talla, cveSexo, etnia, domicilioPrimario, domicilioSecundario, ");
                consulta.Append("edad, telefono, telefonoFijo, cveAfiliacion, numAfiliacion, cveEntidad, idOrigen, fecEstimada, email ");
                consulta.Append("FROM DPaciente WHERE cvePaciente = @cvePaciente ");
                

                // OleDb binds parameters by position, not by name, so the array order must follow
                // the order of the placeholders in the SQL.
                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", visita.cvePaciente);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);


            }
            catch (Exception Ex)
            {
                Ex.Message.ToString();
            }
            // On an exception sqlDT is not reassigned, so the caller gets whatever the field held
            // before this call.
            return sqlDT;
        }

        public int obtenerConsecutivoVisita(VisitaDom paciente)
        {
            datacon = new DataConexion(); consulta = new StringBuilder();
            // The returned value is the next cveVisitaDom for this patient, the column that
            // grabarRegistroPacienteVisitaDomiciliaria fills from visita.cveVisita.
            consulta.Append("SELECT MAX(cveVisitaDom) AS maxcveVisita FROM DResultadoVisDom WHERE cvePaciente = @cvePaciente");
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);

            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            // MAX over no rows yields NULL, which becomes an empty string, so the first visit gets
            // 1. With existing visits 1, 2 and 3 the result is 3 + 1 = 4. There is no try block
            // here, so database errors reach the caller.
            int consecutivo = string.IsNullOrEmpty(sqlDT.Rows[0][0].ToString()) ? 1 : Convert.ToInt32(sqlDT.Rows[0][0].ToString()) + 1;

            return consecutivo;

        }


        public bool grabarRegistroPacienteVisitaDomiciliaria(VisitaDom visita)
        {
            bool respuesta;
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("INSERT INTO DResultadoVisDom(cvePaciente, cveVisitaDom, fecVisita, resultadovisita, fecproxcita, observaciones, cveEstatus, fecCaptura) ");
                consulta.Append("values (@cvePaciente, @cveVisitaDom, @fecVisita, @resultadovisita, @fecproxcita, @observaciones, @cveEstatus, @fecCaptura) ");

                parametersOleDb = new OleDbParameter[8];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", visita.cvePaciente);
                parametersOleDb[1] = new OleDbParameter("@cveVisitaDom", visita.cveVisita);
                // A year of 1000 marks an unset date and is stored as NULL. Other dates are sent
                // as dd/MM/yyyy HH:mm:ss text, leaving the conversion to the database.
                parametersOleDb[2] = new OleDbParameter("@fecVisita", visita.fecVisita.Year != 1000 ? visita.fecVisita.ToString("dd/MM/yyyy HH:mm:ss") : (object)DBNull.Value);
                parametersOleDb[3] = new OleDbParameter("@resultadovisita", visita.resultadovisita);
                // Same year-1000 check, but only the day part is sent.
                parametersOleDb[4] = new OleDbParameter("@fecproxcita", visita.fecproxcita.Year != 1000 ? visita.fecproxcita.ToString("dd/MM/yyyy") : (object)DBNull.Value);
                parametersOleDb[5] = new OleDbParameter("@observaciones", visita.observaciones);
                parametersOleDb[6] = new OleDbParameter("@cveEstatus", visita.cveEstatus);
                // fecCaptura has no year-1000 check and is always sent as text.
                parametersOleDb[7] = new OleDbParameter("@fecCaptura", visita.fecCaptura.ToString("dd/MM/yyyy HH:mm:ss"));


                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                respuesta = true;
            }
            catch (Exception Ex)
            {
                Ex.Message.ToString();
                respuesta = false;
            }

            return respuesta;
        }


        public bool actualizarEstatusSIS(VisitaDom visita)
        {
            bool respuesta;
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("UPDATE DPaciente ");
                consulta.Append("SET cveEstatusSis = @cveEstatusSis, fecActualizacion = @fecActualizacion ");
                consulta.Append("WHERE cvePaciente = @cvePaciente");
                

                parametersOleDb = new OleDbParameter[3];
                parametersOleDb[0] = new OleDbParameter("@cveEstatusSis", visita.cveEstatusSis);
                // The timestamp comes from the clock here, not from visita. Position, not name,
                // decides binding, so this name without @ still fills the second placeholder.
                parametersOleDb[1] = new OleDbParameter("fecActualizacion", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
                parametersOleDb[2] = new OleDbParameter("@cvePaciente", visita.cvePaciente);

                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                // Returns true even if no DPaciente row matched cvePaciente, since the
                // affected-row count is not checked.
                respuesta = true;
            }
            catch (Exception Ex)
            {
                Ex.Message.ToString();
                respuesta = false;
            }

            return respuesta;
        }

        public int obtenerMaxCita(VisitaDom paciente)
        {
            datacon = new DataConexion(); 
            consulta = new StringBuilder();
            consulta.Append("SELECT MAX(cveCita) AS maxcveCita FROM DControl WHERE cvePaciente = @cvePaciente");
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);

            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            // When the patient has no DControl rows, MAX returns NULL and the empty string makes
            // Convert.ToInt32 throw FormatException. With no try block, that exception reaches the
            // caller.
            int cveCita = Convert.ToInt32(sqlDT.Rows[0][0].ToString());

            return cveCita;

        }


        /// <summary>
        /// Takes the latest cveCita (VisitaDomiciliaria passes bsnPaciente.ultimaCita), so the
        /// discharge reason lands on the latest appointment only.
        /// </summary>
        public bool actualizaMotivoBajaUltimaConsulta(string cvePaciente, int cveCita, int motivoBaja )
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("UPDATE DControl SET cveMotivoBaja = @cveMotivoBaja ");
                consulta.Append("WHERE cvePaciente = @cvePaciente AND cveCita = @cveCita");

                // The parameters follow the SQL order: cveMotivoBaja from SET first, then
                // cvePaciente and cveCita from WHERE.
                parametersOleDb = new OleDbParameter[3];
                parametersOleDb[0] = new OleDbParameter("@cveMotivoBaja", motivoBaja);
                parametersOleDb[1] = new OleDbParameter("@cvePaciente", cvePaciente);
                parametersOleDb[2] = new OleDbParameter("@cveCita", cveCita);

                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception Ex)
            {
                Ex.Message.ToString();
                return false;
            }
        }



    }
}
