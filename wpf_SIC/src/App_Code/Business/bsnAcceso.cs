/*
 * Reads and writes the local Access database's configuration and activation tables through OLE DB.
 * CBaseDatos holds a path and a servidor value, CJurisdiccionActivador holds the activation rows,
 * and CEntidad, CJurisdiccion and CUnidadMedica are catalogue tables. Each instance method builds
 * its SQL in the consulta builder, creates a fresh DataConexion and stores its result in sqlDT.
 * datacon, sqlDT and parametersOleDb are not declared here, so they come from bsn, and each call
 * overwrites what the previous call left in them. The static recuperaBD opens its own connection
 * to the fixed file, so it can run before any DataConexion is made. The count and list methods
 * return the raw DataTable and leave reading the values to the caller.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;
using wpf_SIC.App_Code.EntidadesSync;

namespace wpf_SIC.App_Code.Business
{
    class bsnAcceso : bsn
    {
        /// <summary>
        /// Shared by all instance methods and rebuilt at the start of each one, so text from an
        /// earlier query never carries over into the next.
        /// </summary>
        StringBuilder consulta;
        public bsnAcceso() { }

        /// <summary>
        /// Reads the stored path from the first row of CBaseDatos. It expects at least one row: an
        /// empty table makes Rows[0] throw, and nothing here catches it.
        /// </summary>
        public string obtenerRutaBd()
        {
            string ruta = string.Empty;
            consulta = new StringBuilder();
            datacon = new DataConexion();

            consulta.Append("SELECT acceso FROM CBaseDatos");
            sqlDT = datacon.EjecutaSPConsulta1(consulta.ToString());

            ruta = sqlDT.Rows[0][0].ToString();

            return ruta;
        }

        /// <summary>
        /// Returns the device key of the first row with validado = '1', the flag that
        /// actualizarJurisdiccion sets; with no such row, Rows[0] throws. Unlike the other reads it
        /// calls EjecutaSPConsulta rather than EjecutaSPConsulta1.
        /// </summary>
        public string obtenerDispositivo()
        {
            string cveDispositivo = string.Empty;
            consulta = new StringBuilder();
            datacon = new DataConexion();

            consulta.Append("SELECT cveDispositivo FROM CJurisdiccionActivador where validado = '1'");
            sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());

            cveDispositivo = sqlDT.Rows[0][0].ToString();

            return cveDispositivo;
        }

        /// <summary>
        /// Checks whether the entity, jurisdiction and key triple exists in CJurisdiccionActivador.
        /// The result is a one-row table whose existe column holds the match count, for example 1
        /// for a matching key and 0 otherwise; the caller reads that value.
        /// </summary>
        public DataTable activaSoftware(int cveEntidad, int cveJuridiccion, string clave)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("SELECT COUNT(*) AS existe FROM CJurisdiccionActivador ");
                consulta.Append("WHERE cveEntidad = @cveEntidad and cveJurisdiccion = @cveJurisdiccion and clave = @clave");
                // The array is filled in the same order the names appear in the SQL, since OLE DB
                // matches parameters by position rather than by name.
                parametersOleDb = new OleDbParameter[3];
                parametersOleDb[0] = new OleDbParameter("@cveEntidad", cveEntidad);
                parametersOleDb[1] = new OleDbParameter("@cveJurisdiccion", cveJuridiccion);
                parametersOleDb[2] = new OleDbParameter("@clave", clave);
                sqlDT = datacon.EjecutaSPconParametros1(consulta.ToString(), parametersOleDb);
            }
            catch (Exception ex)
            {
                // On an exception the message is discarded and sqlDT is returned as it stood
                // before this call, possibly the table of an earlier query on this instance; the
                // other DataTable methods below behave the same way.
                ex.Message.ToString();
            }
            return sqlDT;
        }

        /// <summary>
        /// Loads every CEntidad row as key and description pairs, ordered by cveEntidad.
        /// </summary>
        public DataTable cargaEntidades()
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("SELECT cveEntidad, descripcion FROM CEntidad order by cveEntidad");
                sqlDT = datacon.EjecutaSPConsulta1(consulta.ToString());
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return sqlDT;
        }

        /// <summary>
        /// Static and independent of DataConexion, with its own hard-coded connection to the fixed
        /// database file, so it can find the configured path before any other connection exists.
        /// The connection is closed before returning.
        /// </summary>
        public static string recuperaBD()
        {
            string ruta = string.Empty;
            OleDbCommand comm = new OleDbCommand();
            DataTable consulta = new DataTable();

            String constr = @"Provider=Microsoft.Jet.OLEDB.4.0; Data Source=C:\SIC\SIC.mdb; Jet OLEDB:Database Password=YOUR_DB_PASSWORD;";
            using (OleDbConnection conn = new OleDbConnection(constr))
            {
                conn.Open();

                comm.Connection = conn;
                comm.CommandType = CommandType.Text;
                // A ten-second command timeout bounds how long the query may wait on the file.
                comm.CommandTimeout = 10;
                comm.CommandText = "select acceso from cbasedatos";
                // Load has to run inside the using block, because the reader needs the connection
                // open; the table is fully filled before the connection is disposed.
                consulta.Load(comm.ExecuteReader());
            }

            // Unlike obtenerRutaBd, an empty table yields an empty string here instead of
            // throwing.
            if (consulta != null && consulta.Rows.Count > 0)
            {
                ruta = consulta.Rows[0][0].ToString();
            }

            return ruta;
        }

        /// <summary>
        /// Lists the jurisdictions of one entity ordered by key, leaving out the row whose
        /// cvejurisdiccion is 88.
        /// </summary>
        public DataTable cargaJurisdiccionesxEntidad(string cveEntidad)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("select cveJurisdiccion, descripcion from cjurisdiccion where " +
                    "cvejurisdiccion <> 88 and cveEntidad = @cveEntidad ORDER BY cveJurisdiccion");
                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@cveEntidad", cveEntidad);
                sqlDT = datacon.EjecutaSPconParametros1(consulta.ToString(), parametersOleDb);
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return sqlDT;
        }

        /// <summary>
        /// Marks the activation row for the given entity and jurisdiction as validated and stores
        /// the device key, clues and install time, also setting accion to 1. It returns true
        /// whenever no exception is raised, even when the WHERE clause matched no row, because the
        /// affected row count is not read.
        /// </summary>
        public bool actualizarJurisdiccion(int cveEntidad, int cveJuridiccion, syncDispositivo objDisp)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("UPDATE CJurisdiccionActivador SET cveDispositivo = @cveDispositivo, validado = 1, ");
                consulta.Append("clues = @clues, fechaInstalacion = @fechaInstalacion, accion = 1 ");
                consulta.Append("WHERE cveEntidad = @cveEntidad and cveJurisdiccion = @cveJurisdiccion");
                // Five parameters in the order of the placeholders: the three SET values first,
                // then the two WHERE keys.
                parametersOleDb = new OleDbParameter[5];
                parametersOleDb[0] = new OleDbParameter("@cveDispositivo", objDisp.cveDispositivo);
                parametersOleDb[1] = new OleDbParameter("@clues", objDisp.clues);
                // The text is read back according to Jet's date parsing.
                parametersOleDb[2] = new OleDbParameter("@fechaInstalacion", objDisp.fechaInstalacion.ToString("dd/MM/yyyy HH:mm:ss"));
                parametersOleDb[3] = new OleDbParameter("@cveEntidad", cveEntidad);
                parametersOleDb[4] = new OleDbParameter("@cveJurisdiccion", cveJuridiccion);
                datacon.EjecutaSPconParametros1(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// With no WHERE clause the update writes acceso and servidor to every row of CBaseDatos,
        /// while obtenerRutaBd, recuperaBD and verificarCliente each read only the first row.
        /// </summary>
        public bool actualizarRutaBd(string acceso, int servidor)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("UPDATE CBaseDatos SET acceso = @acceso, servidor = @servidor ");
                parametersOleDb = new OleDbParameter[2];
                parametersOleDb[0] = new OleDbParameter("@acceso", acceso);
                parametersOleDb[1] = new OleDbParameter("@servidor", servidor);
                datacon.EjecutaSPconParametros1(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Returns the servidor value of the first CBaseDatos row as an int, or 0 when the query
        /// gives null or no rows. Text that is not a number, including an empty value, makes
        /// Convert.ToInt32 throw, and that is not caught here.
        /// </summary>
        public int verificarCliente()
        {
            int valorCliente = 0;

            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("select servidor from CBaseDatos ");
            sqlDT = datacon.EjecutaSPConsulta1(consulta.ToString());

            if (sqlDT!=null  && sqlDT.Rows.Count > 0)
            {
                valorCliente = Convert.ToInt32(sqlDT.Rows[0][0].ToString());
            }
            
            return valorCliente;
        }
    
        /// <summary>
        /// Lists the units of one entity and jurisdiction that have cveinstitucion = 1, with key,
        /// clues and description per row.
        /// </summary>
        public DataTable cargaUnidadesxJurisdiccion(string cveEntidad, string cveJuridiccion)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("select cveunidadmedica, clues, descripcion from " +
                    "cunidadmedica where cveinstitucion = 1 and cveentidad = @cveEntidad and cvejurisdiccion = @cveJurisdiccion");
                parametersOleDb = new OleDbParameter[2];
                parametersOleDb[0] = new OleDbParameter("@cveEntidad", cveEntidad);
                parametersOleDb[1] = new OleDbParameter("@cveJurisdiccion", cveJuridiccion);
                sqlDT = datacon.EjecutaSPconParametros1(consulta.ToString(), parametersOleDb);
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }

            return sqlDT;
        }

        /// <summary>
        /// Looks up the clues of a single unit under the same cveinstitucion = 1 filter; an unknown
        /// unit key gives an empty table.
        /// </summary>
        public DataTable cargaDescripcionUnidades(string cveEntidad, string cveJuridiccion, string unidad)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("select clues from cunidadmedica where cveinstitucion = 1 and " +
                    "cveentidad = @cveEntidad and cvejurisdiccion = @cveJurisdiccion and cveUnidadMedica = @cveUnidadMedica");
                parametersOleDb = new OleDbParameter[3];
                parametersOleDb[0] = new OleDbParameter("@cveEntidad", cveEntidad);
                parametersOleDb[1] = new OleDbParameter("@cveJurisdiccion", cveJuridiccion);
                parametersOleDb[2] = new OleDbParameter("@cveUnidadMedica", unidad);
                sqlDT = datacon.EjecutaSPconParametros1(consulta.ToString(), parametersOleDb);
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }

            return sqlDT;
        }

        /// <summary>
        /// Returns a one-row table whose validado column counts the activated rows; a value of 0
        /// means no row has been activated.
        /// </summary>
        public DataTable existeJurisdiccionValidada()
        {
            try
            {
                datacon = new DataConexion();
                consulta = new StringBuilder();

                consulta.Append("SELECT COUNT(*) AS validado FROM CJurisdiccionActivador WHERE validado = '1' ");
                sqlDT = datacon.EjecutaSPConsulta1(consulta.ToString());
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return sqlDT;
        }

        /// <summary>
        /// Returns the entity and jurisdiction keys of each activated row, the same rows that
        /// existeJurisdiccionValidada counts.
        /// </summary>
        public DataTable obtieneDatosActivacion()
        {
            try
            {
                datacon = new DataConexion();
                consulta = new StringBuilder();

                consulta.Append("SELECT cveEntidad, cveJurisdiccion FROM CJurisdiccionActivador WHERE validado = '1'");
                sqlDT = datacon.EjecutaSPConsulta1(consulta.ToString());
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return sqlDT;
        }

        /// <summary>
        /// Counts CUnidadMedica rows matching entity, jurisdiction and clues into an existe column,
        /// as activaSoftware does; unlike the unit lists, it does not filter on cveinstitucion.
        /// </summary>
        public DataTable cluesValida(int cveEntidad, int cveJurisdiccion, string clues)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("SELECT count(*) as existe FROM CUnidadMedica WHERE cveEntidad = @cveEntidad and " +
                    "cveJurisdiccion = @cveJurisdiccion and clues = @clues");
                parametersOleDb = new OleDbParameter[3];
                parametersOleDb[0] = new OleDbParameter("@cveEntidad", cveEntidad);
                parametersOleDb[1] = new OleDbParameter("@cveJurisdiccion", cveJurisdiccion);
                // A null clues is sent as an empty string, so the count is then taken against ''.
                parametersOleDb[2] = new OleDbParameter("@clues", clues ?? string.Empty);
                sqlDT = datacon.EjecutaSPconParametros1(consulta.ToString(), parametersOleDb);
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return sqlDT;
        }
    }
}
