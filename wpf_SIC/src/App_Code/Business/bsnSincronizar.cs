/*
 * Prepares pending local records to be sent and stores records received, keeping per-run counters
 * in DSincronizacion. The upload methods select rows whose cveEstatus is 1 or 3 and map them to
 * sync objects. Once each item is confirmed, the matching actualizar…Satisfactorio call sets it to
 * 10. The download methods insert or update received rows with cveEstatus 4, and the
 * obtener…Confirmados/Confirmadas queries later gather those status-4 keys. Consultations, history
 * and treatment details are only picked up once their patient is at 10, so patients have to be
 * uploaded and marked first. Every counter method targets the DSincronizacion row whose key
 * insertarSincronizacion stored in the Sincronizando singleton, so that insert must come first in
 * a run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using wpf_SIC.App_Code.EntidadesSync;
using System.Data;

namespace wpf_SIC.App_Code.Business
{
    /// <summary>
    /// Stateful data-access class. Every method rebuilds its SQL in consulta and replaces datacon
    /// and parametersOleDb, and usually sqlDT as well. An instance must therefore not run two
    /// methods at once. A method that calls another, as obtenerPacienteNuevos calls the five basal
    /// readers, loses whatever the outer method had left in those shared fields.
    /// </summary>
    class bsnSincronizar : bsn
    {
        /// <summary>
        /// SQL text under construction. Each method assigns a fresh builder before appending, so no
        /// text carries over from one call to the next. The obtenerNumActual… counter readers
        /// declare a local string of the same name that hides this field inside them.
        /// </summary>
        private StringBuilder consulta;

        #region validate
        /// <summary>
        /// Maps the first CJurisdiccionActivador row that has validado '1' and accion 1 into a
        /// syncDispositivo. Returns null when no row matches or the query yields no table. When
        /// several rows match, only the first one returned is used, because the query has no ORDER
        /// BY.
        /// </summary>
        public syncDispositivo obtenerDatosDispositivoInstalacion()
        {
            syncDispositivo dispositivo = null;
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("select cveDispositivo, clues, fechaInstalacion, accion from CJurisdiccionActivador where validado = '1' and accion = 1");
            // The result is held in the inherited sqlDT field, so it is read immediately below,
            // before any other call on this instance can overwrite it.
            sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            if (sqlDT != null && sqlDT.Rows.Count > 0)
            {
                dispositivo = new syncDispositivo();
                dispositivo.cveDispositivo = sqlDT.Rows[0]["cveDispositivo"].ToString();
                dispositivo.clues = sqlDT.Rows[0]["clues"].ToString();
                // DateTime.Parse reads the text with the current culture, so the stored value must
                // be in a form that culture accepts. A value it cannot read throws out of the
                // method, because nothing here catches it.
                dispositivo.fechaInstalacion = DateTime.Parse(sqlDT.Rows[0]["fechaInstalacion"].ToString());
                // Given the filter in the query, this is always 1 for a row that was returned.
                dispositivo.accion = Convert.ToInt32(sqlDT.Rows[0]["accion"].ToString());
            }

            return dispositivo;
        }

        /// <summary>
        /// Sets accion to 10 on the activation row with this key, which takes the row out of the
        /// accion = 1 filter of obtenerDatosDispositivoInstalacion, so the same device row is not
        /// returned again. An exception from the update is caught and not rethrown.
        /// </summary>
        public DataTable actualizarDispositivoInstalacion(string cvedispositivo)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                // The only placeholder is the key, so the one-element array below lines up with
                // it.
                consulta.Append("UPDATE CJurisdiccionActivador set accion = 10 WHERE cvedispositivo = @cvedispositivo");
                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@cvedispositivo", cvedispositivo);
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
            }
            return sqlDT;
        }

        /// <summary>
        /// Lists each distinct clues value of DPersonalizar rows with cveEstatus 1, tagged with
        /// accion 1. The list is empty when no unit is pending. The distinct keyword means a unit
        /// with several rows appears only once.
        /// </summary>
        public List<syncUM> obtenerUMs()
        {
            List<syncUM> lUM = new List<syncUM>();
            string clue = varGlobales.clue;
            if (string.IsNullOrEmpty(clue))
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("SELECT distinct DPersonalizar.clues FROM DPersonalizar WHERE cveEstatus = 1");
                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
                if (sqlDT != null && sqlDT.Rows.Count > 0)
                {
                    foreach (DataRow row in sqlDT.Rows)
                    {
                        lUM.Add(new syncUM { clues = row["clues"].ToString(), accion = 1 });
                    }
                }
            }
            else
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("SELECT distinct DPersonalizar.clues FROM DPersonalizar WHERE cveEstatus = 1");
                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
                if (sqlDT != null && sqlDT.Rows.Count > 0)
                {
                    foreach (DataRow row in sqlDT.Rows)
                    {
                        lUM.Add(new syncUM { clues = row["clues"].ToString(), accion = 1 });
                    }
                }
            }
            return lUM;
        }

        /// <summary>
        /// Sets cveEstatus to 10 on every DPersonalizar row of the unit. This drops the unit from
        /// obtenerUMs, whose query requires status 1.
        /// </summary>
        public DataTable actualizarUMsatisfactorio(string clues)
        {
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("UPDATE DPersonalizar set cveEstatus = 10 WHERE clues = @clues");
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@clues", clues);
            datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            return sqlDT;
        }

        /// <summary>
        /// Returns the latest fechaActualizacion of CUnidadMedica as text. If there is none, it
        /// returns the fixed default below.
        /// </summary>
        public string obtenerFechaMaxima()
        {
            string fecha = string.Empty;
            consulta = new StringBuilder();
            datacon = new DataConexion();
            // cdate turns each value into a date before max compares them, so the order is
            // chronological rather than alphabetical. As plain text, a day-first "31/01" would
            // rank above "01/12" of the same year.
            consulta.Append("select max(cdate(fechaActualizacion)) as fecha from CUnidadMedica");
            DataTable dt = datacon.EjecutaSPConsulta(consulta.ToString());
            // An aggregate always returns one row, which holds a DBNull on an empty table; that
            // case takes the fixed default below, as a query that returns nothing does.
            if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["fecha"] != DBNull.Value)
            {
                // The value is a date returned by the aggregate. ToString renders it in the
                // current culture's format, and that text goes back into fechaActualizacion
                // through insertarUnidadMedica.
                fecha = dt.Rows[0]["fecha"].ToString();
            }
            else
            {
                fecha = "01/01/2014";
            }
            return fecha;
        }

        /// <summary>
        /// Returns true when CUnidadMedica already holds a row matching um on cveInstitucion,
        /// cveEntidad, cveJurisdiccion, cveMunicipio, cveLocalidad and clues together.
        /// cveUnidadMedica and descripcion take no part in the match.
        /// </summary>
        public bool existeUnidadMedicaAccess(entUnidadMedicaReq um)
        {
            bool existe = false;
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("SELECT count(*) as existe FROM CUnidadMedica ");
            consulta.Append("WHERE cveInstitucion = @cveInstitucion and cveEntidad = @cveEntidad and cveJurisdiccion = @cveJurisdiccion ");
            consulta.Append("and cveMunicipio = @cveMunicipio and cveLocalidad = @cveLocalidad and clues = @clues ");
            // OleDb binds parameters by position, not by name, so the array order must follow the
            // order in which the placeholders appear in the SQL text. Here both run from
            // cveInstitucion to clues; swapping two entries would compare each value against the
            // wrong column.
            parametersOleDb = new OleDbParameter[6];
            parametersOleDb[0] = new OleDbParameter("@cveInstitucion", um.cveInstitucion);
            parametersOleDb[1] = new OleDbParameter("@cveEntidad", um.cveEntidad);
            parametersOleDb[2] = new OleDbParameter("@cveJurisdiccion", um.cveJurisdiccion);
            parametersOleDb[3] = new OleDbParameter("@cveMunicipio", um.cveMunicipio);
            parametersOleDb[4] = new OleDbParameter("@cveLocalidad", um.cveLocalidad);
            parametersOleDb[5] = new OleDbParameter("@clues", um.clues);
            DataTable dt = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            // count(*) always yields exactly one row, so Rows[0] exists whenever dt is not null. A
            // count of 0 leaves existe false, and any count above 0, including duplicates, makes
            // it true.
            if (dt != null && int.Parse(dt.Rows[0][0].ToString()) > 0)
            {
                existe = true;
            }
            return existe;
        }

        /// <summary>
        /// Inserts one CUnidadMedica row, using fecha as its fechaActualizacion. Returns true when
        /// the command ran, and false, with nothing rethrown, if it threw. It does not look for an
        /// existing row itself; existeUnidadMedicaAccess is the check for that.
        /// </summary>
        public bool insertarUnidadMedica(entUnidadMedicaReq um, string fecha)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("INSERT INTO CUnidadMedica(cveInstitucion, cveEntidad, cveJurisdiccion, ");
                consulta.Append("cveMunicipio, cveLocalidad, cveUnidadMedica, clues, descripcion, fechaActualizacion) ");
                consulta.Append("values(@cveInstitucion, @cveEntidad, @cveJurisdiccion, ");
                consulta.Append("@cveMunicipio, @cveLocalidad, @cveUnidadMedica, @clues, @descripcion, @fechaActualizacion)");
                parametersOleDb = new OleDbParameter[9];
                parametersOleDb[0] = new OleDbParameter("@cveInstitucion", um.cveInstitucion);
                parametersOleDb[1] = new OleDbParameter("@cveEntidad", um.cveEntidad);
                parametersOleDb[2] = new OleDbParameter("@cveJurisdiccion", um.cveJurisdiccion);
                parametersOleDb[3] = new OleDbParameter("@cveMunicipio", um.cveMunicipio);
                parametersOleDb[4] = new OleDbParameter("@cveLocalidad", um.cveLocalidad);
                parametersOleDb[5] = new OleDbParameter("@cveUnidadMedica", um.cveUnidadMedica);
                parametersOleDb[6] = new OleDbParameter("@clues", um.clues);
                parametersOleDb[7] = new OleDbParameter("@descripcion", um.descripcion);
                // fecha is stored as the string given. obtenerFechaMaxima reads this column back
                // through cdate, so the text must be something cdate can convert, or the max query
                // will fail on it.
                parametersOleDb[8] = new OleDbParameter("@fechaActualizacion", fecha);
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Total number of pending items (status 1 or 3) for the current unit: patients, plus
        /// consultations, plus home visits. The outer SUM adds the three counts, so 2 patients, 5
        /// consultations and 1 visit give 8. Consultations and visits are tied to the unit through
        /// their patient's clues.
        /// </summary>
        public int hayCambiosPendientes()
        {
            consulta = new StringBuilder();
            datacon = new DataConexion();
            string clue = varGlobales.clue;
            consulta.Append("SELECT SUM(c) as cuenta FROM(SELECT COUNT(*) as c FROM DPaciente  WHERE DPaciente.cveEstatus in (1,3) and clues = '").Append(clue).Append("' ");
            // UNION ALL keeps duplicate rows. A plain UNION would merge two equal counts into one
            // row, so counts of 3 and 3 would sum to 3 instead of 6.
            consulta.Append("UNION ALL ");
            consulta.Append("SELECT COUNT(*) as c FROM DPACIENTE DP INNER JOIN DControl DC ON DP.cvePaciente = DC.cvePaciente WHERE DC.cveEstatus in (1,3) AND DP.clues = '").Append(clue).Append("' ");
            consulta.Append("UNION ALL ");
            consulta.Append("SELECT COUNT(*) as c FROM DResultadoVisDom V INNER JOIN DPaciente DP on V.cvePaciente = DP.cvePaciente WHERE V.cveEstatus in (1,3) and DP.clues = '").Append(clue).Append("')");
            sqlDT = datacon.EjecutaSPConsulta1(consulta.ToString());
            // The outer aggregate always returns one row, so Rows[0][0] exists. It is read as text
            // and converted to Int32.
            int total = Convert.ToInt32(sqlDT.Rows[0][0].ToString());
            return total;
        }

        /// <summary>
        /// The same three-part pending total as hayCambiosPendientes, but with no unit filter.
        /// Consultations and visits are counted from their own tables without joining DPaciente, so
        /// their rows count even when no matching patient row exists.
        /// </summary>
        public int hayCambiosPendientesFromLogin()
        {
            datacon = new DataConexion();
            sqlDT = datacon.EjecutaSPConsulta("SELECT SUM(c) as cuenta FROM(SELECT COUNT(*) as c FROM DPaciente  WHERE DPaciente.cveEstatus in (1,3) UNION ALL SELECT COUNT(*) as c FROM DControl WHERE DControl.cveEstatus in (1,3) UNION ALL SELECT COUNT(*) as c FROM DResultadoVisDom WHERE DResultadoVisDom.cveEstatus in (1,3)) ");
            int total = Convert.ToInt32(sqlDT.Rows[0][0].ToString());
            return total;
        }

        #endregion validate

        #region procesos Upload
        /// <summary>
        /// Starts a run. It builds a new key and a timestamp, stores both in the Sincronizando
        /// singleton, and inserts the DSincronizacion row that every later counter method finds by
        /// that key. Returns false, without rethrowing, if the insert fails. The singleton already
        /// holds the new key at that point.
        /// </summary>
        public bool insertarSincronizacion()
        {
            try
            {
                // getInstance hands back the shared Sincronizando object, so the key written here
                // is the one every counter and total method of this class reads afterwards.
                Sincronizando sinc = Sincronizando.getInstance();
                // The key is the current time as digits: a four-digit year, then month, day, hour,
                // minute and second at two digits each, then milliseconds padded to four digits.
                // That makes 18 digits in all, and 45 ms ends the key in 0045.
                sinc.cveSincronizacion = DateTime.Now.Year.ToString("0000") + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00") + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("0000");
                // Format then parse with the same pattern to drop sub-second precision.
                sinc.fecSincronizacion = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture);
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("INSERT INTO DSincronizacion ");
                consulta.Append("(cveSincronizacion, fecSincronizacion, pacientesTotales) ");
                consulta.Append("values (@cveSincronizacion, @fecSincronizacion, @pacientesTotal) ");
                parametersOleDb = new OleDbParameter[3];
                parametersOleDb[0] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
                parametersOleDb[1] = new OleDbParameter("@fecSincronizacion", sinc.fecSincronizacion);
                // pacientesTotales is taken from the singleton as it stands at this moment. Only
                // these three columns are set by the insert; the other counters are written later
                // by their own update methods.
                parametersOleDb[2] = new OleDbParameter("@pacientesTotal", sinc.pacientesTotales);
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Returns the number of DSincronizacion rows with the current run key, which is 1 once
        /// insertarSincronizacion has succeeded. It returns 0 without querying when the singleton
        /// holds no key yet.
        /// </summary>
        public int existeRegistroSincronizacion()
        {
            int existe = 0;
            Sincronizando sinc = Sincronizando.getInstance();
            if (!string.IsNullOrEmpty(sinc.cveSincronizacion))
            {
                datacon = new DataConexion();
                consulta = new StringBuilder();
                consulta.Append("select count(*) from DSincronizacion where cveSincronizacion = @cveSincronizacion ");
                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                // count(*) always returns one row, so Rows[0][0] is safe to read whenever the data
                // call returns a table.
                existe = Convert.ToInt32(sqlDT.Rows[0][0].ToString());
            }
            return existe;
        }

        /// <summary>
        /// Counts the distinct pending patients that have at least one DControl row. The inner join
        /// leaves out patients with no consultation. The distinct subquery keeps a patient with
        /// three consultations from being counted three times.
        /// </summary>
        public int pacientePorSincronizar()
        {
            consulta = new StringBuilder();
            datacon = new DataConexion();
            string clue = varGlobales.clue;
            consulta.Append("select count(temp.cvePaciente) from (select distinct dp.cvePaciente ");
            consulta.Append("FROM DPaciente dp inner join DControl dc on dp.cvepaciente = dc.cvepaciente ");
            // With no unit selected, the count covers every unit. Otherwise the clues placeholder
            // restricts it to the selected one.
            if (string.IsNullOrEmpty(clue))
            {
                consulta.Append("WHERE dp.cveEstatus In (1,3)) as temp ");
                // An empty array keeps the data call the same when the query has no placeholder.
                parametersOleDb = new OleDbParameter[0];
            }
            else
            {
                consulta.Append("WHERE dp.cveEstatus In (1,3) and dp.clues = @clues) as temp ");
                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@clues", clue);
            }
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            // The outer count always returns one row, so Rows[0][0] holds the total, 0 included.
            int total = Convert.ToInt32(sqlDT.Rows[0][0].ToString());
            return total;
        }

        /// <summary>
        /// Counts pending consultations (status 1 or 3) whose patient is already at 10.
        /// Consultations of a patient who is still pending are left out until
        /// actualizarPacientesSatisfactorio marks that patient.
        /// </summary>
        public int consultasPorSincronizar()
        {
            consulta = new StringBuilder();
            datacon = new DataConexion();
            string clue = varGlobales.clue;
            consulta.Append("select count(dc.hashConsulta) ");
            consulta.Append("FROM DPaciente dp inner join DControl dc on dp.cvepaciente = dc.cvepaciente ");
            // Only the filtered branch appends a placeholder, so only that branch gets a
            // one-element parameter array.
            if (string.IsNullOrEmpty(clue))
            {
                consulta.Append("WHERE dc.cveEstatus In (1,3) and dp.cveEstatus = 10 ");
                parametersOleDb = new OleDbParameter[0];
            }
            else
            {
                consulta.Append("WHERE dc.cveEstatus In (1,3) and dp.cveEstatus = 10 and dp.clues = @clues");
                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@clues", clue);
            }
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            int total = Convert.ToInt32(sqlDT.Rows[0][0].ToString());
            return total;
        }

        /// <summary>
        /// Counts pending home visits whose patient is already at 10, with the same unit handling
        /// as consultasPorSincronizar.
        /// </summary>
        public int visitasPorSincronizar()
        {
            consulta = new StringBuilder();
            datacon = new DataConexion();
            string clue = varGlobales.clue;
            consulta.Append("select count(dc.cvePaciente) FROM DPaciente dp inner join DResultadoVisDom dc on dp.cvepaciente = dc.cvepaciente ");
            if (string.IsNullOrEmpty(clue))
            {
                consulta.Append("WHERE dc.cveEstatus In (1,3) and dp.cveEstatus = 10 ");
                parametersOleDb = new OleDbParameter[0];
            }
            else
            {
                consulta.Append("WHERE dc.cveEstatus In (1,3) and dp.cveEstatus = 10 and dp.clues = @clues");
                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@clues", clue);
            }
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            int total = Convert.ToInt32(sqlDT.Rows[0][0].ToString());
            return total;
        }

        /// <summary>
        /// Builds upload objects for up to 1000 pending patients that have at least one
        /// consultation, each carrying its five baseline records. Rows stay at status 1 or 3 until
        /// actualizarPacientesSatisfactorio sets them to 10. A repeated call therefore returns the
        /// same patients again until they are marked, and covers more than 1000 patients only
        /// across several mark-and-repeat passes.
        /// </summary>
        public List<PacienteSync> obtenerPacienteNuevos()
        {
            List<PacienteSync> lPaciente = new List<PacienteSync>();
            consulta = new StringBuilder();
            datacon = new DataConexion();
            string clue = varGlobales.clue;
            // The DControl join yields one row per consultation, and distinct collapses them, so a
            // patient with four consultations appears once. The top 1000 limit applies after that
            // collapse.
            consulta.Append("select distinct top 1000 dp.cvePaciente, dp.nombre, dp.aPaterno, dp.aMaterno, dp.cveEntidad, ");
            // fecNacimiento leaves the query as day/month/year text and is read back below with
            // the matching exact pattern. The format string here and the ParseExact pattern have
            // to change together.
            consulta.Append("Format(dp.fecNacimiento,'dd/mm/yyyy') as fecNacim, dp.fecEstimada,dp.edad, dp.cveSexo,dp.curp, ");
            consulta.Append("dp.cveAfiliacion, dp.numAfiliacion, dp.numExpediente, dp.etnia, dp.talla, ");
            consulta.Append("dp.domicilioPrimario, dp.domicilioSecundario, dp.clues, dp.idOrigen, dp.cveEstatusSis, ");
            consulta.Append("dp.telefono, dp.telefonoFijo, dp.email, dp.cveEstatus, dp.fecIngreso, dp.fecReingreso, ");
            // The capture and update stamps also leave as formatted text. They are read back with
            // DateTime.Parse, which follows the current culture.
            consulta.Append("Format(dp.fecCaptura, 'dd/mm/yyyy hh:mm:ss') as fecCap, Format(dp.fecActualizacion,'dd/mm/yyyy hh:mm:ss') as fecAct ");
            consulta.Append("FROM DPaciente dp inner join DControl dc on dp.cvepaciente = dc.cvepaciente WHERE dp.cveEstatus In (1,3) ");
            // Starts with no parameters. The unit filter below replaces the array with a
            // one-element array for the single placeholder it appends.
            parametersOleDb = new OleDbParameter[0];
            if (!string.IsNullOrEmpty(clue))
            {
                // Appended after the status condition, so it narrows the same join to the selected
                // unit's patients.
                consulta.Append("and dp.clues = @clues");
                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@clues", clue);
            }
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);

            // The foreach below keeps its own reference to this table's rows. The basal readers
            // called inside it reassign sqlDT, but they do not disturb the iteration.
            if (sqlDT != null && sqlDT.Rows.Count > 0)
            {
                foreach (DataRow row in sqlDT.Rows)
                {
                    string cvePaciente = row["cvePaciente"].ToString();
                    // Each row has its own try block. A row whose columns fail to convert, such as
                    // a DBNull in a field passed to Convert.ToInt32, is skipped and the loop goes
                    // on, so the list can be shorter than the rows selected.
                    try
                    {
                        // The five baseline readers each run their own query per patient, so n
                        // patients cost 5n extra queries. Each reader returns null when the
                        // patient has no row of that kind, and the object then carries null for
                        // it.
                        lPaciente.Add(new PacienteSync
                        {
                            cvePaciente = cvePaciente,
                            nombre = row["nombre"].ToString(),
                            aPaterno = row["aPaterno"].ToString(),
                            aMaterno = row["aMaterno"].ToString(),
                            cveEnt = Convert.ToInt32(row["cveEntidad"]),
                            fecnac = DateTime.ParseExact(row["fecNacim"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture),
                            fecEst = Convert.ToInt32(row["fecEstimada"]),
                            edad = Convert.ToInt32(row["edad"]),
                            sexo = Convert.ToInt32(row["cveSexo"]),
                            curp = row["curp"].ToString(),
                            cveAfi = Convert.ToInt32(row["cveAfiliacion"]),
                            numAfi = row["numAfiliacion"].ToString(),
                            exped = row["numExpediente"].ToString(),
                            etnia = Convert.ToInt32(row["etnia"]),
                            talla = Convert.ToDouble(row["talla"]),
                            domPrim = row["domicilioPrimario"].ToString(),
                            domSec = row["domicilioSecundario"].ToString(),
                            clues = row["clues"].ToString(),
                            idOrig = Convert.ToInt32(row["idOrigen"]),
                            cveEstSis = Convert.ToInt32(row["cveEstatusSis"]),
                            tel = row["telefono"].ToString(),
                            telFijo = row["telefonoFijo"].ToString(),
                            email = row["email"].ToString(),
                            fecIng = !string.IsNullOrEmpty(row["fecIngreso"].ToString()) ? DateTime.Parse(row["fecIngreso"].ToString()) : default(DateTime),
                            fecReing = !string.IsNullOrEmpty(row["fecReingreso"].ToString()) ? DateTime.Parse(row["fecReingreso"].ToString()) : default(DateTime),
                            fecCap = DateTime.Parse(row["fecCap"].ToString()),
                            fechaAct = DateTime.Parse(row["fecAct"].ToString()),
                            fecSyn = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture),
                            accion = Convert.ToInt32(row["cveEstatus"]),
                            bDM = obtenerBasalDM(cvePaciente),
                            bHTA = obtenerBasalHTA(cvePaciente),
                            bObe = obtenerBasalObesidad(cvePaciente),
                            bDisl = obtenerBasalDislipidemia(cvePaciente),
                            bSM = obtenerBasalSM(cvePaciente)
                        });
                    }
                    catch (Exception er)
                    {
                        string error = er.Message.ToString();
                    }
                }
            }

            return lPaciente;
        }

        /// <summary>
        /// Collects pending family and personal history for patients already at status 10, as one
        /// object per patient holding both lists. Patients whose two lists both come back empty are
        /// left out.
        /// </summary>
        public List<AntecedentesSync> obtenerAntecedentes()
        {
            List<AntecedentesSync> lAnt = new List<AntecedentesSync>();
            consulta = new StringBuilder();
            datacon = new DataConexion();
            string clue = varGlobales.clue;

            // The two left joins give one row per pairing of a family entry with a personal entry,
            // so 2 family and 3 personal entries produce 6 joined rows. distinct reduces them to a
            // single patient key.
            consulta.Append("SELECT distinct temp.cvePaciente ");
            consulta.Append("FROM ((select cvePaciente, clues from dpaciente where cveestatus = 10)  AS temp left JOIN DAntecedentesFam ON temp.cvePaciente = DAntecedentesFam.cvePaciente) left JOIN DAntecedentesPers ON temp.cvePaciente = DAntecedentesPers.cvePaciente ");
            // The OR is in parentheses, so the unit condition appended after it applies to both
            // history tables.
            consulta.Append("where (DAntecedentesFam.cveestatus = 1 or DAntecedentesPers.cveestatus = 1) ");
            // Starts with no parameters; the filter below adds the one placeholder it needs.
            parametersOleDb = new OleDbParameter[0];
            if (!string.IsNullOrEmpty(clue))
            {
                consulta.Append("and temp.clues = @clues");
                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@clues", clue);
            }
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);

            if (sqlDT != null && sqlDT.Rows.Count > 0)
            {
                foreach (DataRow row in sqlDT.Rows)
                {
                    string cvePaciente = row["cvePaciente"].ToString();
                    // Each patient costs two further queries. Both apply the same status-1 filter
                    // as the outer query, so the lists hold exactly the entries that are still
                    // pending.
                    List<entFamSync> lfam = obtenerAntFamiliares(cvePaciente);
                    List<entPersSync> lpers = obtenerAntPersonales(cvePaciente);
                    if (lfam.Count > 0 || lpers.Count > 0)
                    {
                        lAnt.Add(new AntecedentesSync
                        {
                            cvePaciente = cvePaciente,
                            AFam = lfam,
                            APers = lpers
                        });
                    }
                }
            }
            return lAnt;
        }

        /// <summary>
        /// Every pending family history row, across all patients and units, returned as the raw
        /// table. Unlike obtenerAntFamiliares, it neither filters by patient nor maps rows to
        /// objects.
        /// </summary>
        public DataTable obtenerAntFamiliaresGnral()
        {
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("SELECT cveAntecedente, cveFamiliar, fecActualizacion ");
            consulta.Append("FROM DAntecedentesFam WHERE cveEstatus = 1 ");
            sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            return sqlDT;
        }

        /// <summary>
        /// Every pending personal history row, across all patients and units, returned as the raw
        /// table without mapping.
        /// </summary>
        public DataTable obtenerAntPersonalesGnral()
        {
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("SELECT cveAntecedente, fecActualizacion ");
            consulta.Append("FROM DAntecedentesPers WHERE cveEstatus = 1 ");
            sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            return sqlDT;
        }

        /// <summary>
        /// Pending family history entries of one patient, mapped to entFamSync. The list is empty
        /// when there are none. A key that does not convert to Int32 or a date text that
        /// DateTime.Parse cannot read throws out of the method.
        /// </summary>
        public List<entFamSync> obtenerAntFamiliares(string cvePaciente)
        {
            List<entFamSync> lFam = new List<entFamSync>();
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("SELECT cveAntecedente, cveFamiliar, fecActualizacion ");
            consulta.Append("FROM DAntecedentesFam WHERE cveEstatus = 1 and cvePaciente = @cvePaciente");
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            if (sqlDT != null && sqlDT.Rows.Count > 0)
            {
                foreach (DataRow row in sqlDT.Rows)
                {
                    lFam.Add(new entFamSync
                    {
                        cveAnt = Convert.ToInt32(row["cveAntecedente"]),
                        cveFam = Convert.ToInt32(row["cveFamiliar"]),
                        fecAct = DateTime.Parse(row["fecActualizacion"].ToString())
                    });
                }
            }
            return lFam;
        }

        /// <summary>
        /// Pending personal history entries of one patient, mapped to entPersSync. The list is
        /// empty when there are none. Conversion failures throw to the caller.
        /// </summary>
        public List<entPersSync> obtenerAntPersonales(string cvePaciente)
        {
            List<entPersSync> lPers = new List<entPersSync>();
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("SELECT cveAntecedente, fecActualizacion ");
            consulta.Append("FROM DAntecedentesPers WHERE cveEstatus = 1 and cvePaciente = @cvePaciente");
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            if (sqlDT != null && sqlDT.Rows.Count > 0)
            {
                foreach (DataRow row in sqlDT.Rows)
                {
                    lPers.Add(new entPersSync
                    {
                        cveAnt = Convert.ToInt32(row["cveAntecedente"]),
                        fecAct = DateTime.Parse(row["fecActualizacion"].ToString())
                    });
                }
            }
            return lPers;
        }

        /// <summary>
        /// Reads the patient's DBasalDM row into a bDM and returns null when there is none. Every
        /// column except fecIngreso is converted directly, so a NULL in any of them throws to the
        /// caller. In obtenerPacienteNuevos, that exception skips the patient.
        /// </summary>
        public bDM obtenerBasalDM(string cvePaciente)
        {
            bDM basalDM = null;
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("SELECT fecIngreso, anioDx, aniosEvoluc, tipoDeteccion, trataFarma, trataNoFarma, fecCaptura, ");
            consulta.Append("tipo, glucemia, hbA1c1, tipoRevPies, fondoDeOjo ");
            consulta.Append("FROM DBasalDM WHERE cvePaciente = @cvePaciente");
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            // Only Rows[0] is read. The query has no ORDER BY, so if a patient had two baseline
            // rows, which one is used depends on the database.
            if (sqlDT != null && sqlDT.Rows.Count > 0)
            {
                basalDM = new bDM();
                // A baseline saved without fecIngreso (NULL, see bsnBasales) is sent with the
                // year-1000 date the capture screens use for "no date"; converting the NULL would
                // drop the patient from obtenerPacienteNuevos while pacientePorSincronizar still
                // counts it, and the upload loop would never end.
                basalDM.fecIng = sqlDT.Rows[0]["fecIngreso"] == DBNull.Value ? new DateTime(1000, 1, 1) : Convert.ToDateTime(sqlDT.Rows[0]["fecIngreso"]);
                basalDM.anioDx = Convert.ToInt32(sqlDT.Rows[0]["anioDx"]);
                basalDM.aniosEvol = Convert.ToInt32(sqlDT.Rows[0]["aniosEvoluc"]);
                basalDM.tipoDet = Convert.ToInt32(sqlDT.Rows[0]["tipoDeteccion"]);
                basalDM.trataFar = Convert.ToInt32(sqlDT.Rows[0]["trataFarma"]);
                basalDM.trataNoFar = Convert.ToInt32(sqlDT.Rows[0]["trataNoFarma"]);
                // fecCaptura is parsed from its text form with the current culture, whereas
                // fecIngreso above is converted from the column value itself.
                basalDM.fecCap = DateTime.Parse(sqlDT.Rows[0]["fecCaptura"].ToString());
                basalDM.tipo = Convert.ToInt32(sqlDT.Rows[0]["tipo"]);
                // Convert.ToInt32 rounds a fractional value half to even rather than truncating
                // it, so 110.5 becomes 110 and 111.5 becomes 112. hbA1c1, read next, stays a
                // Double.
                basalDM.gluc = Convert.ToInt32(sqlDT.Rows[0]["glucemia"]);
                basalDM.hbA1c1 = Convert.ToDouble(sqlDT.Rows[0]["hbA1c1"]);
                basalDM.tRevPies = Convert.ToInt32(sqlDT.Rows[0]["tipoRevPies"]);
                basalDM.fondoOjo = Convert.ToInt32(sqlDT.Rows[0]["fondoDeOjo"]);
            }
            return basalDM;
        }

        /// <summary>
        /// Same pattern as obtenerBasalDM, for DBasalHTA with sistolica and diastolica as its own
        /// columns. It returns null when the patient has no row, and any NULL other than fecIngreso
        /// throws to the caller.
        /// </summary>
        public bHTA obtenerBasalHTA(string cvePaciente)
        {
            bHTA basalHTA = null;
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("SELECT fecIngreso, anioDx, aniosEvoluc, tipoDeteccion, trataFarma, trataNoFarma, fecCaptura, ");
            consulta.Append("sistolica, diastolica ");
            consulta.Append("FROM DBasalHTA WHERE cvePaciente = @cvePaciente");
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            if (sqlDT != null && sqlDT.Rows.Count > 0)
            {
                basalHTA = new bHTA();
                basalHTA.fecIng = sqlDT.Rows[0]["fecIngreso"] == DBNull.Value ? new DateTime(1000, 1, 1) : Convert.ToDateTime(sqlDT.Rows[0]["fecIngreso"]);
                basalHTA.anioDx = Convert.ToInt32(sqlDT.Rows[0]["anioDx"]);
                basalHTA.aniosEvol = Convert.ToInt32(sqlDT.Rows[0]["aniosEvoluc"]);
                basalHTA.tipoDet = Convert.ToInt32(sqlDT.Rows[0]["tipoDeteccion"]);
                basalHTA.trataFar = Convert.ToInt32(sqlDT.Rows[0]["trataFarma"]);
                basalHTA.trataNoFar = Convert.ToInt32(sqlDT.Rows[0]["trataNoFarma"]);
                basalHTA.fecCap = DateTime.Parse(sqlDT.Rows[0]["fecCaptura"].ToString());
                basalHTA.sisto = Convert.ToInt32(sqlDT.Rows[0]["sistolica"]);
                basalHTA.diasto = Convert.ToInt32(sqlDT.Rows[0]["diastolica"]);
            }
            return basalHTA;
        }

        /// <summary>
        /// Same pattern for DBasalObesidad. Its measure columns are read as Double.
        /// </summary>
        public bObe obtenerBasalObesidad(string cvePaciente)
        {
            bObe basObesidad = null;
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("SELECT fecIngreso, anioDx, aniosEvoluc, tipoDeteccion, trataFarma, trataNoFarma, fecCaptura, ");
            consulta.Append("peso, imc, cc ");
            consulta.Append("FROM DBasalObesidad WHERE cvePaciente = @cvePaciente");
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            if (sqlDT != null && sqlDT.Rows.Count > 0)
            {
                basObesidad = new bObe();
                basObesidad.fecIng = sqlDT.Rows[0]["fecIngreso"] == DBNull.Value ? new DateTime(1000, 1, 1) : Convert.ToDateTime(sqlDT.Rows[0]["fecIngreso"]);
                basObesidad.anioDx = Convert.ToInt32(sqlDT.Rows[0]["anioDx"]);
                basObesidad.aniosEvol = Convert.ToInt32(sqlDT.Rows[0]["aniosEvoluc"]);
                basObesidad.tipoDet = Convert.ToInt32(sqlDT.Rows[0]["tipoDeteccion"]);
                basObesidad.trataFar = Convert.ToInt32(sqlDT.Rows[0]["trataFarma"]);
                basObesidad.trataNoFar = Convert.ToInt32(sqlDT.Rows[0]["trataNoFarma"]);
                basObesidad.fecCap = DateTime.Parse(sqlDT.Rows[0]["fecCaptura"].ToString());
                // peso, imc and cc are kept as Double, so their decimals are not rounded the way
                // the Int32 fields are.
                basObesidad.pes = Convert.ToDouble(sqlDT.Rows[0]["peso"]);
                basObesidad.imc = Convert.ToDouble(sqlDT.Rows[0]["imc"]);
                basObesidad.cc = Convert.ToDouble(sqlDT.Rows[0]["cc"]);
            }
            return basObesidad;
        }

        /// <summary>
        /// Same pattern for DBasalDislipidemia, with the four lipid columns read as Int32.
        /// </summary>
        public bDislp obtenerBasalDislipidemia(string cvePaciente)
        {
            bDislp basDislp = null;
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("SELECT fecIngreso, anioDx, aniosEvoluc, tipoDeteccion, trataFarma, trataNoFarma, fecCaptura, ");
            consulta.Append("colesTotal, colesLDL, colesHDL, trigliceridos ");
            consulta.Append("FROM DBasalDislipidemia WHERE cvePaciente = @cvePaciente");
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            if (sqlDT != null && sqlDT.Rows.Count > 0)
            {
                basDislp = new bDislp();
                basDislp.fecIng = sqlDT.Rows[0]["fecIngreso"] == DBNull.Value ? new DateTime(1000, 1, 1) : Convert.ToDateTime(sqlDT.Rows[0]["fecIngreso"]);
                basDislp.anioDx = Convert.ToInt32(sqlDT.Rows[0]["anioDx"]);
                basDislp.aniosEvol = Convert.ToInt32(sqlDT.Rows[0]["aniosEvoluc"]);
                basDislp.tipoDet = Convert.ToInt32(sqlDT.Rows[0]["tipoDeteccion"]);
                basDislp.trataFar = Convert.ToInt32(sqlDT.Rows[0]["trataFarma"]);
                basDislp.trataNoFar = Convert.ToInt32(sqlDT.Rows[0]["trataNoFarma"]);
                basDislp.fecCap = DateTime.Parse(sqlDT.Rows[0]["fecCaptura"].ToString());
                // The lipid values go through Convert.ToInt32, so a stored 189.5 would become 190
                // and 188.5 would become 188 under round-half-to-even.
                basDislp.cTotal = Convert.ToInt32(sqlDT.Rows[0]["colesTotal"]);
                basDislp.cLDL = Convert.ToInt32(sqlDT.Rows[0]["colesLDL"]);
                basDislp.cHDL = Convert.ToInt32(sqlDT.Rows[0]["colesHDL"]);
                basDislp.triglic = Convert.ToInt32(sqlDT.Rows[0]["trigliceridos"]);
            }
            return basDislp;
        }

        /// <summary>
        /// Reads fecIngreso, anioDx, aniosEvoluc and fecCaptura from the first DBasalSM row of the
        /// patient. Returns null when there is none.
        /// </summary>
        public basalsync obtenerBasalSM(string cvePaciente)
        {
            basalsync basSM = null;
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("SELECT fecIngreso, anioDx, aniosEvoluc, fecCaptura ");
            consulta.Append("FROM DBasalSM WHERE cvePaciente = @cvePaciente");
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            if (sqlDT != null && sqlDT.Rows.Count > 0)
            {
                basSM = new basalsync();
                basSM.fecIng = Convert.ToDateTime(sqlDT.Rows[0]["fecIngreso"]);
                basSM.anioDx = Convert.ToInt32(sqlDT.Rows[0]["anioDx"]);
                basSM.aniosEvol = Convert.ToInt32(sqlDT.Rows[0]["aniosEvoluc"]);
                basSM.fecCap = DateTime.Parse(sqlDT.Rows[0]["fecCaptura"].ToString());
            }
            return basSM;
        }

        /// <summary>
        /// Marks the patient as sent (10) and stamps fecSincronizacion. This removes the patient
        /// from every pending-patient query in this class. It also makes the patient's
        /// consultations and visits eligible for consultasPorSincronizar, visitasPorSincronizar,
        /// obtenerConsultasNuevas and obtenerAntecedentes.
        /// </summary>
        public DataTable actualizarPacientesSatisfactorio(string cvePaciente)
        {
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("UPDATE DPaciente set cveEstatus = 10, fecSincronizacion = @fecSincronizacion WHERE cvePaciente = @cvePaciente");
            // The placeholders are bound by position, so fecSincronizacion must stay first and
            // cvePaciente second, as they appear in the SQL.
            parametersOleDb = new OleDbParameter[2];
            // Same whole-second trimming as the run timestamp.
            parametersOleDb[0] = new OleDbParameter("@fecSincronizacion", DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture));
            parametersOleDb[1] = new OleDbParameter("@cvePaciente", cvePaciente);
            datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            return sqlDT;
        }

        /// <summary>
        /// The update is keyed only by patient, so every DAntecedentesPers row of that patient ends
        /// at 10, whatever its previous status.
        /// </summary>
        public DataTable actualizarAntecedentesPersonSatisfactorio(string cvePaciente)
        {
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("UPDATE DAntecedentesPers set cveEstatus = 10 WHERE cvePaciente = @cvePaciente");
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
            datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            return sqlDT;
        }

        /// <summary>
        /// Every DAntecedentesFam row of the patient ends at 10, which drops them from
        /// obtenerAntFamiliares and from the outer query of obtenerAntecedentes.
        /// </summary>
        public DataTable actualizarAntecedentesFamSatisfactorio(string cvePaciente)
        {
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("UPDATE DAntecedentesFam set cveEstatus = 10 WHERE cvePaciente = @cvePaciente");
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
            datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            return sqlDT;
        }

        /// <summary>
        /// Writes one upload counter of the current run: tipo 1 sets pacientesEnviados and tipo 2
        /// sets pacientesEnviadosError. The value replaces the stored one rather than adding to it.
        /// A running total is kept by reading with obtenerNumActualPacSubida, adding, and writing
        /// back here. A failed update is caught and not rethrown.
        /// </summary>
        public void actualizarPacSubida(int tipo, int paciente)
        {
            Sincronizando sinc = Sincronizando.getInstance();
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                if (tipo == 1)
                {
                    consulta.Append("UPDATE DSincronizacion set pacientesEnviados =  @pacientesEnviados ");
                    consulta.Append("WHERE cveSincronizacion = @cveSincronizacion ");
                    parametersOleDb = new OleDbParameter[2];
                    parametersOleDb[0] = new OleDbParameter("@pacientesEnviados", paciente);
                    parametersOleDb[1] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
                }
                else if (tipo == 2)
                {
                    consulta.Append("UPDATE DSincronizacion set pacientesEnviadosError =  @pacientesEnviadosError ");
                    consulta.Append("WHERE cveSincronizacion = @cveSincronizacion ");
                    parametersOleDb = new OleDbParameter[2];
                    parametersOleDb[0] = new OleDbParameter("@pacientesEnviadosError", paciente);
                    parametersOleDb[1] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
                }
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
            }
        }

        /// <summary>
        /// Reads one upload counter of the current run: tipo 1 reads pacientesEnviados and tipo 2
        /// reads pacientesEnviadosError. The row is found by the key held in the Sincronizando
        /// singleton.
        /// </summary>
        public int obtenerNumActualPacSubida(int tipo)
        {
            Sincronizando sinc = Sincronizando.getInstance();
            datacon = new DataConexion();
            // This local string hides the consulta field for the rest of the method; the
            // StringBuilder field is left as it was.
            string consulta = string.Empty;
            if (tipo == 1)
            {
                consulta = "SELECt pacientesEnviados FROM DSincronizacion WHERE cveSincronizacion = @cveSincronizacion ";
            }
            else if (tipo == 2)
            {
                consulta = "SELECt pacientesEnviadosError FROM DSincronizacion WHERE cveSincronizacion = @cveSincronizacion ";
            }
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
            sqlDT = datacon.EjecutaSPconParametros(consulta, parametersOleDb);
            // Rows[0] assumes the run row exists, that is, that insertarSincronizacion succeeded
            // for this key. With no matching row, indexing the empty table throws to the caller.
            int numero = Convert.ToInt32(sqlDT.Rows[0][0]);
            return numero;
        }

        /// <summary>
        /// Inserts a received patient with cveEstatus 4. That value keeps the patient out of the
        /// upload queries, which want 1 or 3, and makes obtenerPacientesConfirmados return it.
        /// Returns false, with nothing rethrown, if the insert fails. For a patient already stored,
        /// actualizarPacientePorDescarga updates the row instead.
        /// </summary>
        public bool grabarPacientePorDescarga(entPacienteDescarga paciente)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("INSERT INTO DPaciente(cvePaciente, nombre, aPaterno, aMaterno, cveEntidad, ");
                consulta.Append("fecNacimiento, fecEstimada, edad, cveSexo, curp, cveAfiliacion, numAfiliacion, ");
                consulta.Append("numExpediente, etnia, talla, domicilioPrimario, domicilioSecundario, clues, idOrigen, ");
                consulta.Append("cveEstatusSis, telefono, telefonoFijo, email, cveEstatus, fecIngreso, fecReingreso, ");
                consulta.Append("fecCaptura, fecActualizacion, fecSincronizacion) ");
                consulta.Append("values(@cvePaciente, @nombre, @aPaterno, @aMaterno, @cveEntidad, ");
                consulta.Append("@fecNacimiento, @fecEstimada, @edad, @cveSexo, @curp, @cveAfiliacion, @numAfiliacion, ");
                consulta.Append("@numExpediente, @etnia, @talla, @domicilioPrimario, @domicilioSecundario, @clues, @idOrigen, ");
                consulta.Append("@cveEstatusSis, @telefono, @telefonoFijo, @email, @cveEstatus, @fecIngreso, @fecReingreso, ");
                consulta.Append("@fecCaptura, @fecActualizacion, @fecSincronizacion) ");
                // 29 placeholders, bound by position. The array must follow the column list
                // exactly, one entry per column from cvePaciente through fecSincronizacion.
                parametersOleDb = new OleDbParameter[29];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);
                parametersOleDb[1] = new OleDbParameter("@nombre", paciente.nombre);
                parametersOleDb[2] = new OleDbParameter("@aPaterno", paciente.aPaterno);
                parametersOleDb[3] = new OleDbParameter("@aMaterno", paciente.aMaterno);
                parametersOleDb[4] = new OleDbParameter("@cveEntidad", paciente.cveEnt);
                // Values such as fecnac, fecCap, fechaAct and fecSyn go in as the objects
                // received. The provider infers each parameter's type from the value, so DateTime
                // fields are sent as dates, not as text.
                parametersOleDb[5] = new OleDbParameter("@fecNacimiento", paciente.fecnac);
                parametersOleDb[6] = new OleDbParameter("@fecEstimada", paciente.fecEst);
                parametersOleDb[7] = new OleDbParameter("@edad", paciente.edad);
                parametersOleDb[8] = new OleDbParameter("@cveSexo", paciente.sexo);
                // The optional text and code fields pass through the objectNull helpers. Keys,
                // birth data, clues and the capture and sync stamps go in unchanged.
                parametersOleDb[9] = new OleDbParameter("@curp", objectNull.nulosString(paciente.curp));
                parametersOleDb[10] = new OleDbParameter("@cveAfiliacion", objectNull.nulosMenosUno(paciente.cveAfi));
                parametersOleDb[11] = new OleDbParameter("@numAfiliacion", objectNull.nulosString(paciente.numAfi));
                parametersOleDb[12] = new OleDbParameter("@numExpediente", objectNull.nulosString(paciente.exped));
                parametersOleDb[13] = new OleDbParameter("@etnia", objectNull.nulosMenosUno(paciente.etnia));
                parametersOleDb[14] = new OleDbParameter("@talla", paciente.talla);
                parametersOleDb[15] = new OleDbParameter("@domicilioPrimario", objectNull.nulosString(paciente.domPrim));
                parametersOleDb[16] = new OleDbParameter("@domicilioSecundario", objectNull.nulosString(paciente.domSec));
                parametersOleDb[17] = new OleDbParameter("@clues", paciente.clues);
                parametersOleDb[18] = new OleDbParameter("@idOrigen", paciente.idOrig);
                parametersOleDb[19] = new OleDbParameter("@cveEstatusSis", paciente.cveEstSis);
                parametersOleDb[20] = new OleDbParameter("@telefono", objectNull.nulosString(paciente.tel));
                parametersOleDb[21] = new OleDbParameter("@telefonoFijo", objectNull.nulosString(paciente.telFijo));
                parametersOleDb[22] = new OleDbParameter("@email", objectNull.nulosString(paciente.email));
                // The constant 4, rather than any status carried by the received object.
                parametersOleDb[23] = new OleDbParameter("@cveEstatus", 4);
                parametersOleDb[24] = new OleDbParameter("@fecIngreso", objectNull.nulosFechas(paciente.fecIng));
                parametersOleDb[25] = new OleDbParameter("@fecReingreso", objectNull.nulosFechas(paciente.fecReing));
                parametersOleDb[26] = new OleDbParameter("@fecCaptura", paciente.fecCap);
                parametersOleDb[27] = new OleDbParameter("@fecActualizacion", paciente.fechaAct);
                parametersOleDb[28] = new OleDbParameter("@fecSincronizacion", paciente.fecSyn);
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Inserts a received dyslipidemia baseline for the patient. Returns true when the command
        /// ran and false if it threw. fecActualizacion is filled from fecCap, so both columns start
        /// out equal.
        /// </summary>
        public bool grabarPacBasalDislipDescarga(bDislpDescarga objBasalDislip, string cvePaciente)
        {
            bool response;
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("INSERT INTO DBasalDislipidemia (cvePaciente, fecIngreso, anioDx, aniosEvoluc, tipoDeteccion, ");
                consulta.Append("trataFarma, trataNoFarma, colesTotal, colesLDL, colesHDL, trigliceridos, fecCaptura, fecActualizacion) ");
                consulta.Append("values (@cvePaciente, @fecIngreso, @anioDx, @aniosEvoluc, @tipoDeteccion, ");
                consulta.Append("@trataFarma, @trataNoFarma, @colesTotal, @colesLDL, @colesHDL, @trigliceridos, @fecCaptura, @fecActualizacion) ");

                parametersOleDb = new OleDbParameter[13];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                // Dates go in as formatted text. fecIngreso is day/month/year with no time. The
                // capture stamp adds 24-hour time through HH, so 2 pm is written as 14, not 02.
                parametersOleDb[1] = new OleDbParameter("@fecIngreso", objBasalDislip.fecIng.ToString("dd/MM/yyyy"));
                parametersOleDb[2] = new OleDbParameter("@anioDx", objectNull.nulosMenosUno(objBasalDislip.anioDx));
                parametersOleDb[3] = new OleDbParameter("@aniosEvoluc", objectNull.nulosMenosUno(objBasalDislip.aniosEvol));
                parametersOleDb[4] = new OleDbParameter("@tipoDeteccion", objectNull.nulosMenosUno(objBasalDislip.tipoDet));
                parametersOleDb[5] = new OleDbParameter("@trataFarma", objectNull.nulosMenosUno(objBasalDislip.trataFar));
                parametersOleDb[6] = new OleDbParameter("@trataNoFarma", objectNull.nulosMenosUno(objBasalDislip.trataNoFar));
                parametersOleDb[7] = new OleDbParameter("@colesTotal", objectNull.nulosMenosUno(objBasalDislip.cTotal));
                parametersOleDb[8] = new OleDbParameter("@colesLDL", objectNull.nulosMenosUno(objBasalDislip.cLDL));
                parametersOleDb[9] = new OleDbParameter("@colesHDL", objectNull.nulosMenosUno(objBasalDislip.cHDL));
                parametersOleDb[10] = new OleDbParameter("@trigliceridos", objectNull.nulosMenosUno(objBasalDislip.triglic));
                parametersOleDb[11] = new OleDbParameter("@fecCaptura", objBasalDislip.fecCap.ToString("dd/MM/yyyy HH:mm:ss"));
                parametersOleDb[12] = new OleDbParameter("@fecActualizacion", objBasalDislip.fecCap.ToString("dd/MM/yyyy HH:mm:ss"));
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                response = true;
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
                response = false;
            }
            return response;
        }

        /// <summary>
        /// Inserts a received DM baseline in the same way as the dyslipidemia insert. hbA1c1 is the
        /// one decimal value and goes through nulosDouble; the whole-number fields go through
        /// nulosMenosUno.
        /// </summary>
        public bool grabarPacBasalDmDescarga(bDMDescarga objBasalDM, string cvePaciente)
        {
            bool response;
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("INSERT INTO DBasalDM (cvePaciente, fecIngreso, tipo, anioDx, aniosEvoluc, ");
                consulta.Append("tipoDeteccion, trataFarma, trataNoFarma, glucemia, hbA1c1, tipoRevPies, fondoDeOjo, ");
                consulta.Append("fecCaptura, fecActualizacion) ");
                consulta.Append("values (@cvePaciente, @fecIngreso, @tipo, @anioDx, @aniosEvoluc, ");
                consulta.Append("@tipoDeteccion, @trataFarma, @trataNoFarma, @glucemia, @hbA1c1, @tipoRevPies, @fondoDeOjo, ");
                consulta.Append("@fecCaptura, @fecActualizacion) ");

                // 14 placeholders in column order. tipo sits third in both the column list and the
                // array, so moving it in one without the other would shift every later value into
                // the wrong column.
                parametersOleDb = new OleDbParameter[14];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                parametersOleDb[1] = new OleDbParameter("@fecIngreso", objBasalDM.fecIng.ToString("dd/MM/yyyy"));
                parametersOleDb[2] = new OleDbParameter("@tipo", objectNull.nulosMenosUno(objBasalDM.tipo));
                parametersOleDb[3] = new OleDbParameter("@anioDx", objectNull.nulosMenosUno(objBasalDM.anioDx));
                parametersOleDb[4] = new OleDbParameter("@aniosEvoluc", objectNull.nulosMenosUno(objBasalDM.aniosEvol));
                parametersOleDb[5] = new OleDbParameter("@tipoDeteccion", objectNull.nulosMenosUno(objBasalDM.tipoDet));
                parametersOleDb[6] = new OleDbParameter("@trataFarma", objectNull.nulosMenosUno(objBasalDM.trataFar));
                parametersOleDb[7] = new OleDbParameter("@trataNoFarma", objectNull.nulosMenosUno(objBasalDM.trataNoFar));
                parametersOleDb[8] = new OleDbParameter("@glucemia", objectNull.nulosMenosUno(objBasalDM.gluc));
                parametersOleDb[9] = new OleDbParameter("@hbA1c1", objectNull.nulosDouble(objBasalDM.hbA1c1));
                parametersOleDb[10] = new OleDbParameter("@tipoRevPies", objectNull.nulosMenosUno(objBasalDM.tRevPies));
                parametersOleDb[11] = new OleDbParameter("@fondoDeOjo", objectNull.nulosMenosUno(objBasalDM.fondoOjo));
                parametersOleDb[12] = new OleDbParameter("@fecCaptura", objBasalDM.fecCap.ToString("dd/MM/yyyy HH:mm:ss"));
                parametersOleDb[13] = new OleDbParameter("@fecActualizacion", objBasalDM.fecCap.ToString("dd/MM/yyyy HH:mm:ss"));
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                response = true;
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
                response = false;
            }
            return response;
        }

        /// <summary>
        /// Inserts a received HTA baseline with sistolica and diastolica. Text dates are built as
        /// in the other basal inserts, and fecActualizacion is copied from fecCap.
        /// </summary>
        public bool grabarPacBasalHTADescarga(bHTADescarga objBasalHTA, string cvePaciente)
        {
            bool response;
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("INSERT INTO DBasalHTA (cvePaciente, fecIngreso, anioDx, aniosEvoluc, ");
                consulta.Append("tipoDeteccion, trataFarma, trataNoFarma, sistolica, diastolica, ");
                consulta.Append("fecCaptura, fecActualizacion) ");
                consulta.Append("values (@cvePaciente, @fecIngreso, @anioDx, @aniosEvoluc, ");
                consulta.Append("@tipoDeteccion, @trataFarma, @trataNoFarma, @sistolica, @diastolica, ");
                consulta.Append("@fecCaptura, @fecActualizacion) ");

                parametersOleDb = new OleDbParameter[11];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                parametersOleDb[1] = new OleDbParameter("@fecIngreso", objBasalHTA.fecIng.ToString("dd/MM/yyyy"));
                parametersOleDb[2] = new OleDbParameter("@anioDx", objectNull.nulosMenosUno(objBasalHTA.anioDx));
                parametersOleDb[3] = new OleDbParameter("@aniosEvoluc", objectNull.nulosMenosUno(objBasalHTA.aniosEvol));
                parametersOleDb[4] = new OleDbParameter("@tipoDeteccion", objectNull.nulosMenosUno(objBasalHTA.tipoDet));
                parametersOleDb[5] = new OleDbParameter("@trataFarma", objectNull.nulosMenosUno(objBasalHTA.trataFar));
                parametersOleDb[6] = new OleDbParameter("@trataNoFarma", objectNull.nulosMenosUno(objBasalHTA.trataNoFar));
                parametersOleDb[7] = new OleDbParameter("@sistolica", objectNull.nulosMenosUno(objBasalHTA.sisto));
                parametersOleDb[8] = new OleDbParameter("@diastolica", objectNull.nulosMenosUno(objBasalHTA.diasto));
                parametersOleDb[9] = new OleDbParameter("@fecCaptura", objBasalHTA.fecCap.ToString("dd/MM/yyyy HH:mm:ss"));
                parametersOleDb[10] = new OleDbParameter("@fecActualizacion", objBasalHTA.fecCap.ToString("dd/MM/yyyy HH:mm:ss"));
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                response = true;
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
                response = false;
            }
            return response;
        }

        /// <summary>
        /// Inserts a received obesity baseline. peso, imc and cc go through nulosDouble, and the
        /// codes through nulosMenosUno.
        /// </summary>
        public bool grabarPacBasalObeDescarga(bObeDescarga objBasalObes, string cvePaciente)
        {
            bool response;
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("INSERT INTO DBasalObesidad (cvePaciente, fecIngreso, anioDx, aniosEvoluc, ");
                consulta.Append("tipoDeteccion, trataFarma, trataNoFarma, peso, imc, cc, ");
                consulta.Append("fecCaptura, fecActualizacion) ");
                consulta.Append("values (@cvePaciente, @fecIngreso, @anioDx, @aniosEvoluc, ");
                consulta.Append("@tipoDeteccion, @trataFarma, @trataNoFarma, @peso, @imc, @cc, ");
                consulta.Append("@fecCaptura, @fecActualizacion) ");

                parametersOleDb = new OleDbParameter[12];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                parametersOleDb[1] = new OleDbParameter("@fecIngreso", objBasalObes.fecIng.ToString("dd/MM/yyyy"));
                parametersOleDb[2] = new OleDbParameter("@anioDx", objectNull.nulosMenosUno(objBasalObes.anioDx));
                parametersOleDb[3] = new OleDbParameter("@aniosEvoluc", objectNull.nulosMenosUno(objBasalObes.aniosEvol));
                parametersOleDb[4] = new OleDbParameter("@tipoDeteccion", objectNull.nulosMenosUno(objBasalObes.tipoDet));
                parametersOleDb[5] = new OleDbParameter("@trataFarma", objectNull.nulosMenosUno(objBasalObes.trataFar));
                parametersOleDb[6] = new OleDbParameter("@trataNoFarma", objectNull.nulosMenosUno(objBasalObes.trataNoFar));
                parametersOleDb[7] = new OleDbParameter("@peso", objectNull.nulosDouble(objBasalObes.pes));
                parametersOleDb[8] = new OleDbParameter("@imc", objectNull.nulosDouble(objBasalObes.imc));
                parametersOleDb[9] = new OleDbParameter("@cc", objectNull.nulosDouble(objBasalObes.cc));
                parametersOleDb[10] = new OleDbParameter("@fecCaptura", objBasalObes.fecCap.ToString("dd/MM/yyyy HH:mm:ss"));
                parametersOleDb[11] = new OleDbParameter("@fecActualizacion", objBasalObes.fecCap.ToString("dd/MM/yyyy HH:mm:ss"));
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                response = true;
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
                response = false;
            }
            return response;
        }

        /// <summary>
        /// Inserts a received SM baseline: only the dates and the two year fields, with
        /// fecActualizacion copied from fecCap.
        /// </summary>
        public bool grabarPacBasalSMDescarga(basalsyncDescarga objBasalSM, string cvePaciente)
        {
            bool response;
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("INSERT INTO DBasalSM (cvePaciente, fecIngreso, anioDx, aniosEvoluc, fecCaptura, fecActualizacion) ");
                consulta.Append("values (@cvePaciente, @fecIngreso, @anioDx, @aniosEvoluc, @fecCaptura, @fecActualizacion) ");

                parametersOleDb = new OleDbParameter[6];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                parametersOleDb[1] = new OleDbParameter("@fecIngreso", objBasalSM.fecIng.ToString("dd/MM/yyyy"));
                parametersOleDb[2] = new OleDbParameter("@anioDx", objectNull.nulosMenosUno(objBasalSM.anioDx));
                parametersOleDb[3] = new OleDbParameter("@aniosEvoluc", objectNull.nulosMenosUno(objBasalSM.aniosEvol));
                parametersOleDb[4] = new OleDbParameter("@fecCaptura", objBasalSM.fecCap.ToString("dd/MM/yyyy HH:mm:ss"));
                parametersOleDb[5] = new OleDbParameter("@fecActualizacion", objBasalSM.fecCap.ToString("dd/MM/yyyy HH:mm:ss"));
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                response = true;
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
                response = false;
            }
            return response;
        }

        /// <summary>
        /// Inserts each received family history entry of the patient. Returns true when all of them
        /// went in, and true at once for an empty list. Each entry is its own command. If one
        /// fails, the method returns false and the entries inserted before it stay in the table.
        /// </summary>
        public bool grabarAntecedentesFamiliares(List<entFamSyncDescarga> lFam, string cvePaciente)
        {
            try
            {
                foreach (entFamSyncDescarga antFam in lFam)
                {
                    consulta = new StringBuilder();
                    datacon = new DataConexion();
                    consulta.Append("INSERT INTO DAntecedentesFam (cvePaciente, cveAntecedente, cveFamiliar, cveEstatus, fecActualizacion) ");
                    consulta.Append("values (@cvePaciente, @cveAntecedente, @cveFamiliar, @cveEstatus, @fecActualizacion) ");

                    parametersOleDb = new OleDbParameter[5];
                    parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                    parametersOleDb[1] = new OleDbParameter("@cveAntecedente", antFam.cveAnt);
                    parametersOleDb[2] = new OleDbParameter("@cveFamiliar", antFam.cveFam);
                    // Stored directly at 10, so obtenerAntFamiliares and obtenerAntecedentes,
                    // which both filter on status 1, never send received history back.
                    parametersOleDb[3] = new OleDbParameter("@cveEstatus", 10);
                    // fecAct is written as day/month/year text with 24-hour time.
                    parametersOleDb[4] = new OleDbParameter("@fecActualizacion", antFam.fecAct.ToString("dd/MM/yyyy HH:mm:ss"));
                    datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                }
                return true;
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Inserts each received personal history entry at status 10, one command per entry. A
        /// failure returns false and keeps the earlier inserts. An empty list returns true.
        /// </summary>
        public bool grabarAntecedentesPersonales(List<entPersSyncDescarga> lPers, string cvePaciente)
        {
            try
            {
                foreach (entPersSyncDescarga antPer in lPers)
                {
                    consulta = new StringBuilder();
                    datacon = new DataConexion();
                    consulta.Append("INSERT INTO DAntecedentesPers (cvePaciente, cveAntecedente, cveEstatus, fecActualizacion) ");
                    consulta.Append("values (@cvePaciente, @cveAntecedente, @cveEstatus, @fecActualizacion) ");

                    parametersOleDb = new OleDbParameter[4];
                    parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                    parametersOleDb[1] = new OleDbParameter("@cveAntecedente", antPer.cveAnt);
                    parametersOleDb[2] = new OleDbParameter("@cveEstatus", 10);
                    parametersOleDb[3] = new OleDbParameter("@fecActualizacion", antPer.fecAct.ToString("dd/MM/yyyy HH:mm:ss"));
                    datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                }
                return true;
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Overwrites a stored patient with received values and sets cveEstatus to 4. nombre,
        /// aPaterno, aMaterno, cveEntidad, fecNacimiento, fecEstimada, cveSexo, clues, idOrigen and
        /// fecCaptura are not in the SET list and keep their stored values. Returns false if the
        /// update throws.
        /// </summary>
        public bool actualizarPacientePorDescarga(entPacienteDescarga paciente)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("UPDATE DPaciente set edad = @edad, curp = @curp, cveAfiliacion = @cveAfiliacion, numAfiliacion = @numAfiliacion, ");
                consulta.Append("numExpediente = @numExpediente, etnia = @etnia, talla = @talla, domicilioPrimario = @domicilioPrimario, ");
                consulta.Append("domicilioSecundario = @domicilioSecundario, cveEstatusSis = @cveEstatusSis, telefono = @telefono, ");
                consulta.Append("telefonoFijo = @telefonoFijo, email = @email, cveEstatus = 4, fecIngreso = @fecIngreso, ");
                consulta.Append("fecReingreso = @fecReingreso, fecActualizacion = @fecActualizacion, fecSincronizacion = @fecSincronizacion ");
                consulta.Append("WHERE cvePaciente = @cvePaciente ");
                // 18 placeholders: the 17 SET values in statement order, then cvePaciente for the
                // WHERE. cveEstatus is a literal in the SQL and takes no slot.
                parametersOleDb = new OleDbParameter[18];
                parametersOleDb[0] = new OleDbParameter("@edad", objectNull.nulosMenosUno(paciente.edad));
                parametersOleDb[1] = new OleDbParameter("@curp", objectNull.nulosString(paciente.curp));
                parametersOleDb[2] = new OleDbParameter("@cveAfiliacion", objectNull.nulosMenosUno(paciente.cveAfi));
                parametersOleDb[3] = new OleDbParameter("@numAfiliacion", objectNull.nulosString(paciente.numAfi));
                parametersOleDb[4] = new OleDbParameter("@numExpediente", objectNull.nulosString(paciente.exped));
                parametersOleDb[5] = new OleDbParameter("@etnia", objectNull.nulosMenosUno(paciente.etnia));
                parametersOleDb[6] = new OleDbParameter("@talla", objectNull.nulosDouble(paciente.talla));
                parametersOleDb[7] = new OleDbParameter("@domicilioPrimario", objectNull.nulosString(paciente.domPrim));
                parametersOleDb[8] = new OleDbParameter("@domicilioSecundario", objectNull.nulosString(paciente.domSec));
                parametersOleDb[9] = new OleDbParameter("@cveEstatusSis", objectNull.nulosMenosUno(paciente.cveEstSis));
                parametersOleDb[10] = new OleDbParameter("@telefono", objectNull.nulosString(paciente.tel));
                parametersOleDb[11] = new OleDbParameter("@telefonoFijo", objectNull.nulosString(paciente.telFijo));
                parametersOleDb[12] = new OleDbParameter("@email", objectNull.nulosString(paciente.email));
                parametersOleDb[13] = new OleDbParameter("@fecIngreso", objectNull.nulosFechas(paciente.fecIng));
                parametersOleDb[14] = new OleDbParameter("@fecReingreso", objectNull.nulosFechas(paciente.fecReing));
                parametersOleDb[15] = new OleDbParameter("@fecActualizacion", objectNull.nulosFechas(paciente.fechaAct));
                parametersOleDb[16] = new OleDbParameter("@fecSincronizacion", objectNull.nulosFechas(paciente.fecSyn));
                parametersOleDb[17] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
                return false;
            }
        }
        #endregion procesos Upload

        /// <summary>
        /// Returns up to 1000 pending consultations (status 1 or 3) whose patient is already at 10,
        /// mapped to ConsultasSync with the row status as accion. The query and the whole mapping
        /// loop sit in one try block. A row that fails to convert ends the loop, and the method
        /// returns the consultations mapped before it.
        /// </summary>
        public List<ConsultasSync> obtenerConsultasNuevas()
        {
            List<ConsultasSync> listConsult = new List<ConsultasSync>();
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                string clue = varGlobales.clue;
                consulta.Append("SELECT top 1000 DC.cvePaciente, DC.cveCita, DC.hashConsulta, DC.fecCita, DC.fecProxCita, DC.peso, DC.imc, ");
                consulta.Append("DC.cc, DC.preobesidad, DC.sistolica, DC.diastolica, DC.prehipertenso, DC.glucemia, ");
                consulta.Append("DC.cveMedicion, DC.hbA1c1, DC.prediabetico, DC.fondoOjo, DC.revisPies, DC.colesTotal, ");
                consulta.Append("DC.colesLDL, DC.colesHDL, DC.trigliceridos, DC.albuminuria, DC.creatinina, DC.proteinuria, ");
                consulta.Append("DC.numSesionesGAM, DC.gradoTabaco, DC.cveReferencia, DC.cveMotivoBaja, DC.influenza, ");
                consulta.Append("DC.controlDM, DC.controlHTA, DC.controlObesidad, DC.controlDislip, DC.controlSindrome, ");
                consulta.Append("DC.cveEstatus as accion, DC.fecCaptura, DC.fechaActualizacion ");
                consulta.Append("FROM DControl DC INNER JOIN DPaciente DP ON DC.cvePaciente = DP.cvePaciente ");
                // Requiring the patient at 10 matches consultasPorSincronizar, so that count and
                // this selection agree apart from the 1000 cap.
                consulta.Append("WHERE DP.cveEstatus = 10 AND DC.cveEstatus in (1,3) ");
                parametersOleDb = new OleDbParameter[0];
                if (!string.IsNullOrEmpty(clue))
                {
                    // The leading space keeps the appended filter separate from the preceding
                    // condition text.
                    consulta.Append(" and dp.clues = @clues");
                    parametersOleDb = new OleDbParameter[1];
                    parametersOleDb[0] = new OleDbParameter("@clues", clue);
                }
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                if (sqlDT != null && sqlDT.Rows.Count > 0)
                {
                    foreach (DataRow row in sqlDT.Rows)
                    {
                        // An empty fecProxCita becomes default(DateTime). fecSync is DateTime.Now
                        // with its fractional seconds, unlike the patient stamps, which are
                        // trimmed to whole seconds.
                        listConsult.Add(new ConsultasSync
                        {
                            cvePaciente = row["cvePaciente"].ToString(),
                            cveCita = Convert.ToInt32(row["cveCita"]),
                            hashConsulta = row["hashConsulta"].ToString(),
                            fecCita = DateTime.Parse(row["fecCita"].ToString()),
                            fecPC = !string.IsNullOrEmpty(row["fecProxCita"].ToString()) ? DateTime.Parse(row["fecProxCita"].ToString()) : default(DateTime),
                            pes = Convert.ToDouble(row["peso"]),
                            imc = Convert.ToDouble(row["imc"]),
                            cc = Convert.ToDouble(row["cc"]),
                            preobe = Convert.ToInt32(row["preobesidad"]),
                            sisto = Convert.ToInt32(row["sistolica"]),
                            diasto = Convert.ToInt32(row["diastolica"]),
                            prehip = Convert.ToInt32(row["prehipertenso"]),
                            gluc = Convert.ToInt32(row["glucemia"]),
                            cveMed = Convert.ToInt32(row["cveMedicion"]),
                            hbA1c1 = Convert.ToDouble(row["hbA1c1"]),
                            predia = Convert.ToInt32(row["prediabetico"]),
                            fondoOjo = Convert.ToInt32(row["fondoOjo"]),
                            tRevPies = Convert.ToInt32(row["revisPies"]),
                            cTotal = Convert.ToInt32(row["colesTotal"]),
                            cLDL = Convert.ToInt32(row["colesLDL"]),
                            cHDL = Convert.ToInt32(row["colesHDL"]),
                            triglic = Convert.ToInt32(row["trigliceridos"]),
                            albuminuria = Convert.ToInt32(row["albuminuria"]),
                            creatinina = Convert.ToDouble(row["creatinina"]),
                            proteinuria = Convert.ToInt32(row["proteinuria"]),
                            // citasPte2 fills these five; a consultation saved through citasPte1 only has
                            // them empty and goes without them rather than stop the batch.
                            gam = row["numSesionesGAM"] == DBNull.Value ? -1 : Convert.ToInt32(row["numSesionesGAM"]),
                            tabaco = row["gradoTabaco"] == DBNull.Value ? -1 : Convert.ToInt32(row["gradoTabaco"]),
                            referencia = row["cveReferencia"] == DBNull.Value ? -1 : Convert.ToInt32(row["cveReferencia"]),
                            motivoBaja = row["cveMotivoBaja"] == DBNull.Value ? -1 : Convert.ToInt32(row["cveMotivoBaja"]),
                            influenza = row["influenza"] == DBNull.Value ? -1 : Convert.ToInt32(row["influenza"]),
                            cDM = Convert.ToInt32(row["controlDM"]),
                            cHTA = Convert.ToInt32(row["controlHTA"]),
                            cObe = Convert.ToInt32(row["controlObesidad"]),
                            cDis = Convert.ToInt32(row["controlDislip"]),
                            cSM = Convert.ToInt32(row["controlSindrome"]),
                            accion = Convert.ToInt32(row["accion"]),
                            fecCap = DateTime.Parse(row["fecCaptura"].ToString()),
                            fecAct = DateTime.Parse(row["fechaActualizacion"].ToString()),
                            fecSync = DateTime.Now,
                        });
                    }
                }
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
            }
            return listConsult;
        }

        /// <summary>
        /// For consultations already sent, with both the consultation and its patient at 10, that
        /// still have pending treatments or complications, builds one object per consultation
        /// holding its three pending lists. Three extra queries run per consultation.
        /// </summary>
        public List<InfComplemCita> obtenerInfComplementariaCita()
        {
            List<InfComplemCita> listInfComplCit = new List<InfComplemCita>();
            consulta = new StringBuilder();
            datacon = new DataConexion();
            string clue = varGlobales.clue;
            consulta.Append("SELECT temp.cvePaciente, temp.cveCita, temp.hashConsulta ");
            // The inner subquery keeps only consultations whose row and patient are already at 10.
            // Details of a consultation not yet sent therefore wait until
            // actualizarConsultaSatisfactorio marks it.
            consulta.Append("FROM (((select dc.cvePaciente, dc.cveCita, dc.hashConsulta, dp.clues from dcontrol dc inner join dpaciente dp on dc.cvepaciente = dp.cvepaciente where dp.cveestatus = 10 and dc.cveEstatus = 10)  AS temp ");
            consulta.Append("left JOIN DComplicaciones ON (temp.cveCita = DComplicaciones.cveCita) AND (temp.cvePaciente = DComplicaciones.cvePaciente)) ");
            consulta.Append("left JOIN DTraFarma ON (temp.cveCita = DTraFarma.cveCita) AND (temp.cvePaciente = DTraFarma.cvePaciente)) ");
            consulta.Append("left JOIN DTraNoFarma ON (temp.cveCita = DTraNoFarma.cveCita) AND (temp.cvePaciente = DTraNoFarma.cvePaciente) ");
            // The OR is in parentheses, so the unit filter appended after it applies to all three
            // detail tables.
            consulta.Append("where (DTraFarma.cveestatus = 1 or DTraNoFarma.cveestatus = 1 or DComplicaciones.cveestatus =1) ");
            parametersOleDb = new OleDbParameter[0];
            if (!string.IsNullOrEmpty(clue))
            {
                // Applied after the parenthesised OR, so the unit condition narrows the whole
                // result.
                consulta.Append("and temp.clues = @clues ");
                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@clues", clue);
            }
            // The three left joins multiply rows: 2 drug entries, 1 non-drug entry and 3
            // complications give 6 rows for one consultation. Grouping on the three keys returns
            // that consultation once.
            consulta.Append("group by temp.cvePaciente, temp.cveCita, temp.hashConsulta ");
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            if (sqlDT != null && sqlDT.Rows.Count > 0)
            {
                // One try covers the whole loop. A consultation whose detail read throws ends the
                // loop, and the list built so far is returned.
                try
                {
                    foreach (DataRow row in sqlDT.Rows)
                    {
                        string cvePaciente = row["cvePaciente"].ToString();
                        // cveCita is converted once here and passed as an Int32 to all three
                        // detail queries.
                        int cveCita = Convert.ToInt32(row["cveCita"]);
                        string hashConsulta = row["hashConsulta"].ToString();
                        List<trataNoFarma> lNoFar = obtenerTratamientoNoFarma(cvePaciente, cveCita);
                        List<trataFarma> lFar = obtenerTratamientoFarma(cvePaciente, cveCita);
                        List<complicacioneSync> lcomplic = obtenerComplicaciones(cvePaciente, cveCita);
                        if (lNoFar.Count > 0 || lFar.Count > 0 || lcomplic.Count > 0)
                        {
                            listInfComplCit.Add(new InfComplemCita
                            {
                                cvePaciente = cvePaciente,
                                cveCita = cveCita,
                                hashConsulta = hashConsulta,
                                ATratNoFar = lNoFar,
                                ATratFar = lFar,
                                AComplic = lcomplic
                            });
                        }
                    }
                }
                catch (Exception er)
                {
                    string error = er.Message.ToString();
                }
            }
            return listInfComplCit;
        }

        /// <summary>
        /// Pending DTraFarma entries of one consultation, identified by cvePaciente together with
        /// cveCita. A NULL in either column throws on conversion.
        /// </summary>
        public List<trataFarma> obtenerTratamientoFarma(string cvePaciente, int cveCita)
        {
            List<trataFarma> lFar = new List<trataFarma>();
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("SELECT cveTraFarma, fecActualizacion FROM DTraFarma WHERE cveEstatus = 1 and cvePaciente = @cvePaciente and cveCita = @cveCita");
            parametersOleDb = new OleDbParameter[2];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
            parametersOleDb[1] = new OleDbParameter("@cveCita", cveCita);
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            if (sqlDT != null && sqlDT.Rows.Count > 0)
            {
                foreach (DataRow row in sqlDT.Rows)
                {
                    lFar.Add(new trataFarma { cveTraFar = Convert.ToInt32(row["cveTraFarma"]), fecAct = Convert.ToDateTime(row["fecActualizacion"]) });
                }
            }
            return lFar;
        }

        /// <summary>
        /// Every pending DTraFarma row, across all patients and units, returned as the raw table.
        /// </summary>
        public DataTable obtenerTratamientoFarmaGnral()
        {
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("SELECT cveTraFarma, fecActualizacion FROM DTraFarma WHERE cveEstatus = 1 ");
            sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            return sqlDT;
        }

        /// <summary>
        /// Pending DTraNoFarma entries of one consultation, keyed by patient and cveCita. The list
        /// is empty when there are none.
        /// </summary>
        public List<trataNoFarma> obtenerTratamientoNoFarma(string cvePaciente, int cveCita)
        {
            List<trataNoFarma> lNoFar = new List<trataNoFarma>();
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("SELECT cveTraNoFarma, fecActualizacion FROM DTraNoFarma WHERE cveEstatus = 1 and cvePaciente = @cvePaciente and cveCita = @cveCita");
            parametersOleDb = new OleDbParameter[2];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
            parametersOleDb[1] = new OleDbParameter("@cveCita", cveCita);
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            if (sqlDT != null && sqlDT.Rows.Count > 0)
            {
                foreach (DataRow row in sqlDT.Rows)
                {                    
                    lNoFar.Add(new trataNoFarma { cveTraNoFar = Convert.ToInt32(row["cveTraNoFarma"]), fecAct = Convert.ToDateTime(row["fecActualizacion"]) });
                }
            }
            return lNoFar;
        }

        /// <summary>
        /// Every pending DTraNoFarma row, across all patients and units, returned as the raw table.
        /// </summary>
        public DataTable obtenerTratamientoNoFarmaGnral()
        {
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("SELECT cveTraNoFarma, fecActualizacion FROM DTraNoFarma WHERE cveEstatus = 1 ");
            sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            return sqlDT;
        }

        /// <summary>
        /// Pending DComplicaciones entries of one consultation, keyed by patient and cveCita. The
        /// list is empty when there are none.
        /// </summary>
        public List<complicacioneSync> obtenerComplicaciones(string cvePaciente, int cveCita)
        {
            List<complicacioneSync> listComplicacion = new List<complicacioneSync>();
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("SELECT cveComplicacion, fecActualizacion FROM DComplicaciones WHERE cveEstatus = 1 and cvePaciente = @cvePaciente and cveCita = @cveCita");
            parametersOleDb = new OleDbParameter[2];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
            parametersOleDb[1] = new OleDbParameter("@cveCita", cveCita);
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            if (sqlDT != null && sqlDT.Rows.Count > 0)
            {
                foreach (DataRow row in sqlDT.Rows)
                {
                    listComplicacion.Add(new complicacioneSync { cveComp = Convert.ToInt32(row["cveComplicacion"]), fecAct = Convert.ToDateTime(row["fecActualizacion"]) });
                }
            }
            return listComplicacion;
        }

        /// <summary>
        /// Every pending DComplicaciones row, across all patients and units, returned as the raw
        /// table.
        /// </summary>
        public DataTable obtenerComplicacionesGnral()
        {
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("SELECT cveComplicacion, fecActualizacion FROM DComplicaciones WHERE cveEstatus = 1 ");
            sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            return sqlDT;
        }

        /// <summary>
        /// Sets the consultation with this hashConsulta to 10 and stamps the sync time in whole
        /// seconds. The match uses the hash alone, so every DControl row carrying that hash is
        /// updated. A failing update is caught and not rethrown.
        /// </summary>
        public DataTable actualizarConsultaSatisfactorio(entConsultaResp cita)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("UPDATE DControl set cveEstatus = 10, fecSincronizacion = @fecSincronizacion WHERE hashConsulta = @hashConsulta");
                parametersOleDb = new OleDbParameter[2];
                parametersOleDb[0] = new OleDbParameter("@fecSincronizacion", DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture));
                parametersOleDb[1] = new OleDbParameter("@hashConsulta", cita.hashConsulta);
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
            }
            return sqlDT;
        }

        /// <summary>
        /// Sets every DTraFarma row of the consultation (patient plus cveCita) to 10. Because
        /// obtenerInfComplementariaCita selects a consultation while any one of its three detail
        /// tables is pending, the consultation drops out of it only once the other two are marked
        /// as well.
        /// </summary>
        public DataTable actualizarTrataFarmaSatisfactorio(entInfCompCita info)
        {
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("UPDATE DTraFarma set cveEstatus = 10 WHERE cvePaciente = @cvePaciente and cveCita = @cveCita");
            parametersOleDb = new OleDbParameter[2];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", info.cvePaciente);
            parametersOleDb[1] = new OleDbParameter("@cveCita", info.cveCita);
            datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            return sqlDT;
        }

        /// <summary>
        /// Sets every DTraNoFarma row of the consultation to 10, keyed by patient and cveCita.
        /// </summary>
        public DataTable actualizarTrataNoFarmaSatisfactorio(entInfCompCita info)
        {
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("UPDATE DTraNoFarma set cveEstatus = 10 WHERE cvePaciente = @cvePaciente and cveCita = @cveCita");
            parametersOleDb = new OleDbParameter[2];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", info.cvePaciente);
            parametersOleDb[1] = new OleDbParameter("@cveCita", info.cveCita);
            datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            return sqlDT;
        }

        /// <summary>
        /// Sets every DComplicaciones row of the consultation to 10, keyed by patient and cveCita.
        /// </summary>
        public DataTable actualizarComplicacionesSatisfactorio(entInfCompCita info)
        {
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("UPDATE DComplicaciones set cveEstatus = 10 WHERE cvePaciente = @cvePaciente and cveCita = @cveCita");
            parametersOleDb = new OleDbParameter[2];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", info.cvePaciente);
            parametersOleDb[1] = new OleDbParameter("@cveCita", info.cveCita);
            datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            return sqlDT;
        }

        /// <summary>
        /// Copies consultasTotales from the singleton into the current run's row, so that value
        /// must be set on Sincronizando before the call. A failure is caught and not rethrown.
        /// </summary>
        public void actualizarConsultaTotales()
        {
            Sincronizando sinc = Sincronizando.getInstance();
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("UPDATE DSincronizacion set consultasTotales =  @consultasTotales ");
                consulta.Append("WHERE cveSincronizacion = @cveSincronizacion ");
                parametersOleDb = new OleDbParameter[2];
                parametersOleDb[0] = new OleDbParameter("@consultasTotales", sinc.consultasTotales);
                parametersOleDb[1] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
            }
        }

        /// <summary>
        /// Reads a consultation upload counter of the current run: tipo 1 reads consultasEnviadas
        /// and tipo 2 reads consultasEnviadasError. It needs the run row to exist, as
        /// obtenerNumActualPacSubida does.
        /// </summary>
        public int obtenerNumActualConsultaSubida(int tipo)
        {
            Sincronizando sinc = Sincronizando.getInstance();
            datacon = new DataConexion();
            string consulta = string.Empty;
            if (tipo == 1)
            {
                consulta = "SELECt consultasEnviadas FROM DSincronizacion WHERE cveSincronizacion = @cveSincronizacion ";
            }
            else if (tipo == 2)
            {
                consulta = "SELECt consultasEnviadasError FROM DSincronizacion WHERE cveSincronizacion = @cveSincronizacion ";
            }
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
            sqlDT = datacon.EjecutaSPconParametros(consulta, parametersOleDb);
            int numero = Convert.ToInt32(sqlDT.Rows[0][0]);
            return numero;
        }

        /// <summary>
        /// Writes a consultation upload counter: tipo 1 writes consultasEnviadas and tipo 2 writes
        /// consultasEnviadasError. The argument named paciente carries the consultation count, and
        /// the value replaces the stored one.
        /// </summary>
        public void actualizarConsultaSubida(int tipo, int paciente)
        {
            Sincronizando sinc = Sincronizando.getInstance();
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                if (tipo == 1)
                {
                    consulta.Append("UPDATE DSincronizacion set consultasEnviadas =  @consultasEnviadas ");
                    consulta.Append("WHERE cveSincronizacion = @cveSincronizacion ");
                    parametersOleDb = new OleDbParameter[2];
                    parametersOleDb[0] = new OleDbParameter("@consultasEnviadas", paciente);
                    parametersOleDb[1] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
                }
                else if (tipo == 2)
                {
                    consulta.Append("UPDATE DSincronizacion set consultasEnviadasError =  @consultasEnviadasError ");
                    consulta.Append("WHERE cveSincronizacion = @cveSincronizacion ");
                    parametersOleDb = new OleDbParameter[2];
                    parametersOleDb[0] = new OleDbParameter("@consultasEnviadasError", paciente);
                    parametersOleDb[1] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
                }
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
            }
        }

        /// <summary>
        /// Inserts a received consultation with cveEstatus 4, which keeps it out of
        /// obtenerConsultasNuevas and puts it in obtenerConsultasConfirmadas. The keys and fecCita
        /// go in unchanged; the other dates and every measurement pass through the objectNull
        /// helpers. Returns false on any exception.
        /// </summary>
        public bool grabarConsultaPorDescarga(ConsultasSyncDescarga cSync)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("INSERT INTO DControl(cvePaciente, cveCita, hashConsulta, fecCita, fecProxCita, ");
                consulta.Append("peso, imc, cc, preobesidad, sistolica, diastolica, prehipertenso, glucemia, ");
                consulta.Append("cveMedicion, hbA1c1, prediabetico, fondoOjo, revisPies, colesTotal, colesLDL, ");
                consulta.Append("colesHDL, trigliceridos, albuminuria, creatinina, proteinuria, numSesionesGAM, ");
                consulta.Append("gradoTabaco, cveReferencia, cveMotivoBaja, influenza, controlDM, controlHTA, ");
                consulta.Append("controlObesidad, controlDislip, controlSindrome, cveEstatus, fecCaptura, ");
                consulta.Append("fechaActualizacion, fecSincronizacion) ");
                consulta.Append("values (@cvePaciente, @cveCita, @hashConsulta, @fecCita, @fecProxCita, ");
                consulta.Append("@peso, @imc, @cc, @preobesidad, @sistolica, @diastolica, @prehipertenso, @glucemia, ");
                consulta.Append("@cveMedicion, @hbA1c1, @prediabetico, @fondoOjo, @revisPies, @colesTotal, @colesLDL, ");
                consulta.Append("@colesHDL, @trigliceridos, @albuminuria, @creatinina, @proteinuria, @numSesionesGAM, ");
                consulta.Append("@gradoTabaco, @cveReferencia, @cveMotivoBaja, @influenza, @controlDM, @controlHTA, ");
                consulta.Append("@controlObesidad, @controlDislip, @controlSindrome, @cveEstatus, @fecCaptura, ");
                consulta.Append("@fechaActualizacion, @fecSincronizacion) ");

                // 39 placeholders, one per column in list order. Index 35, cveEstatus, is the
                // constant 4 rather than a field of cSync.
                parametersOleDb = new OleDbParameter[39];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cSync.cvePaciente);
                parametersOleDb[1] = new OleDbParameter("@cveCita", cSync.cveCita);
                parametersOleDb[2] = new OleDbParameter("@hashConsulta", cSync.hashConsulta);
                parametersOleDb[3] = new OleDbParameter("@fecCita", cSync.fecCita);
                parametersOleDb[4] = new OleDbParameter("@fecProxCita", objectNull.nulosFechas(cSync.fecPC));
                parametersOleDb[5] = new OleDbParameter("@peso", objectNull.nulosDouble(cSync.pes));
                parametersOleDb[6] = new OleDbParameter("@imc", objectNull.nulosDouble(cSync.imc));
                parametersOleDb[7] = new OleDbParameter("@cc", objectNull.nulosDouble(cSync.cc));
                parametersOleDb[8] = new OleDbParameter("@preobesidad", objectNull.nulosMenosUno(cSync.preobe));
                parametersOleDb[9] = new OleDbParameter("@sistolica", objectNull.nulosMenosUno(cSync.sisto));
                parametersOleDb[10] = new OleDbParameter("@diastolica", objectNull.nulosMenosUno(cSync.diasto));
                parametersOleDb[11] = new OleDbParameter("@prehipertenso", objectNull.nulosMenosUno(cSync.prehip));
                parametersOleDb[12] = new OleDbParameter("@glucemia", objectNull.nulosMenosUno(cSync.gluc));
                parametersOleDb[13] = new OleDbParameter("@cveMedicion", objectNull.nulosMenosUno(cSync.cveMed));
                parametersOleDb[14] = new OleDbParameter("@hbA1c1", objectNull.nulosDouble(cSync.hbA1c1));
                parametersOleDb[15] = new OleDbParameter("@prediabetico", objectNull.nulosMenosUno(cSync.predia));
                parametersOleDb[16] = new OleDbParameter("@fondoOjo", objectNull.nulosMenosUno(cSync.fondoOjo));
                parametersOleDb[17] = new OleDbParameter("@revisPies", objectNull.nulosMenosUno(cSync.tRevPies));
                parametersOleDb[18] = new OleDbParameter("@colesTotal", objectNull.nulosMenosUno(cSync.cTotal));
                parametersOleDb[19] = new OleDbParameter("@colesLDL", objectNull.nulosMenosUno(cSync.cLDL));
                parametersOleDb[20] = new OleDbParameter("@colesHDL", objectNull.nulosMenosUno(cSync.cHDL));
                parametersOleDb[21] = new OleDbParameter("@trigliceridos", objectNull.nulosMenosUno(cSync.triglic));
                parametersOleDb[22] = new OleDbParameter("@albuminuria", objectNull.nulosMenosUno(cSync.albuminuria));
                parametersOleDb[23] = new OleDbParameter("@creatinina", objectNull.nulosDouble(cSync.creatinina));
                parametersOleDb[24] = new OleDbParameter("@proteinuria", objectNull.nulosMenosUno(cSync.proteinuria));
                parametersOleDb[25] = new OleDbParameter("@numSesionesGAM", objectNull.nulosMenosUno(cSync.gam));
                parametersOleDb[26] = new OleDbParameter("@gradoTabaco", objectNull.nulosMenosUno(cSync.tabaco));
                parametersOleDb[27] = new OleDbParameter("@cveReferencia", objectNull.nulosMenosUno(cSync.referencia));
                parametersOleDb[28] = new OleDbParameter("@cveMotivoBaja", objectNull.nulosMenosUno(cSync.motivoBaja));
                parametersOleDb[29] = new OleDbParameter("@influenza", objectNull.nulosMenosUno(cSync.influenza));
                parametersOleDb[30] = new OleDbParameter("@controlDM", objectNull.nulosMenosUno(cSync.cDM));
                parametersOleDb[31] = new OleDbParameter("@controlHTA", objectNull.nulosMenosUno(cSync.cHTA));
                parametersOleDb[32] = new OleDbParameter("@controlObesidad", objectNull.nulosMenosUno(cSync.cObe));
                parametersOleDb[33] = new OleDbParameter("@controlDislip", objectNull.nulosMenosUno(cSync.cDis));
                parametersOleDb[34] = new OleDbParameter("@controlSindrome", objectNull.nulosMenosUno(cSync.cSM));
                parametersOleDb[35] = new OleDbParameter("@cveEstatus", 4);
                parametersOleDb[36] = new OleDbParameter("@fecCaptura", objectNull.nulosFechas(cSync.fecCap));
                parametersOleDb[37] = new OleDbParameter("@fechaActualizacion", objectNull.nulosFechas(cSync.fecAct));
                parametersOleDb[38] = new OleDbParameter("@fecSincronizacion", objectNull.nulosFechas(cSync.fecSync));

                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Inserts the consultation's received drug entries at status 10, so they are not read back
        /// for upload. cveTextBox is numbered from 1 in list order, so three drugs get 1, 2 and 3.
        /// A failure returns false and leaves the earlier inserts in place.
        /// </summary>
        public bool grabarMedicamentosDescarga(ConsultasSyncDescarga cd)
        {
            try
            {
                // number starts again at 1 on every call, so the numbering runs per consultation,
                // not across consultations.
                int number = 1;
                foreach (trataFarmaDescarga ahora in cd.ATratFar)
                {
                    consulta = new StringBuilder();
                    datacon = new DataConexion();
                    consulta.Append("INSERT INTO DTraFarma (cvePaciente, cveCita, cveTraFarma, cveTextBox, cveEstatus, fecActualizacion) ");
                    consulta.Append("values (@cvePaciente, @cveCita, @cveTraFarma, @cveTextBox, @cveEstatus, @fecActualizacion) ");

                    parametersOleDb = new OleDbParameter[6];
                    parametersOleDb[0] = new OleDbParameter("@cvePaciente", cd.cvePaciente);
                    parametersOleDb[1] = new OleDbParameter("@cveCita", cd.cveCita);
                    parametersOleDb[2] = new OleDbParameter("@cveTraFarma", ahora.cveTraFar);
                    parametersOleDb[3] = new OleDbParameter("@cveTextBox", number);
                    parametersOleDb[4] = new OleDbParameter("@cveEstatus", 10);
                    parametersOleDb[5] = new OleDbParameter("@fecActualizacion", ahora.fecAct.ToString("dd/MM/yyyy HH:mm:ss"));
                    datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                    number++;
                }
                return true;
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Inserts the consultation's received non-drug treatments at status 10, one command each.
        /// A failure returns false and keeps the earlier inserts.
        /// </summary>
        public bool grabarTrataNoFarmaDescarga(ConsultasSyncDescarga cd)
        {
            try
            {
                foreach (trataNoFarmaDescarga noFarma in cd.ATratNoFar)
                {
                    consulta = new StringBuilder();
                    datacon = new DataConexion();
                    consulta.Append("INSERT INTO DTraNoFarma (cvePaciente, cveCita, cveTraNoFarma, cveEstatus, fecActualizacion) ");
                    consulta.Append("values (@cvePaciente, @cveCita, @cveTraNoFarma, @cveEstatus, @fecActualizacion) ");

                    parametersOleDb = new OleDbParameter[5];
                    parametersOleDb[0] = new OleDbParameter("@cvePaciente", cd.cvePaciente);
                    parametersOleDb[1] = new OleDbParameter("@cveCita", cd.cveCita);
                    parametersOleDb[2] = new OleDbParameter("@cveTraNoFarma", noFarma.cveTraNoFar);
                    parametersOleDb[3] = new OleDbParameter("@cveEstatus", 10);
                    parametersOleDb[4] = new OleDbParameter("@fecActualizacion", noFarma.fecAct.ToString("dd/MM/yyyy HH:mm:ss"));
                    datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                }
                return true;
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Inserts the consultation's received complications at status 10, one command each. A
        /// failure returns false and keeps the earlier inserts.
        /// </summary>
        public bool grabarComplicacionesDescarga(ConsultasSyncDescarga cd)
        {
            try
            {
                foreach (complicacioneSyncDescarga comp in cd.AComplic)
                {
                    consulta = new StringBuilder();
                    datacon = new DataConexion();
                    consulta.Append("INSERT INTO DComplicaciones (cvePaciente, cveCita, cveComplicacion, cveEstatus, fecActualizacion) ");
                    consulta.Append("values (@cvePaciente, @cveCita, @cveComplicacion, @cveEstatus, @fecActualizacion) ");

                    parametersOleDb = new OleDbParameter[5];
                    parametersOleDb[0] = new OleDbParameter("@cvePaciente", cd.cvePaciente);
                    parametersOleDb[1] = new OleDbParameter("@cveCita", cd.cveCita);
                    parametersOleDb[2] = new OleDbParameter("@cveComplicacion", comp.cveComp);
                    parametersOleDb[3] = new OleDbParameter("@cveEstatus", 10);
                    parametersOleDb[4] = new OleDbParameter("@fecActualizacion", comp.fecAct.ToString("dd/MM/yyyy HH:mm:ss"));
                    datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                }
                return true;
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Sets a consultation to 10 by hash and patient together, the pair that
        /// obtenerConsultasConfirmadas supplies, and stamps the sync time in whole seconds. A
        /// failure is caught and not rethrown.
        /// </summary>
        public DataTable actualizarConsultaSatisfactorioDescarga(ConfirmarConsultasRecibidas confirma)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("UPDATE DControl set cveEstatus = 10, fecSincronizacion = @fecSincronizacion WHERE hashConsulta = @hashConsulta and cvePaciente = @cvePaciente ");
                parametersOleDb = new OleDbParameter[3];
                parametersOleDb[0] = new OleDbParameter("@fecSincronizacion", DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture));
                parametersOleDb[1] = new OleDbParameter("@hashConsulta", confirma.hashConsulta);
                parametersOleDb[2] = new OleDbParameter("@cvePaciente", confirma.cvePaciente);
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
            }
            return sqlDT;
        }

        /// <summary>
        /// Up to 1000 pending home visits (status 1 or 3, as visitasPorSincronizar counts them);
        /// the unit filter is added only when a unit is selected.
        /// </summary>
        public List<syncVisitaDomiciliaria> obtenerVisitasNuevas()
        {
            List<syncVisitaDomiciliaria> listVisita = new List<syncVisitaDomiciliaria>();
            consulta = new StringBuilder();
            datacon = new DataConexion();
            string clue = varGlobales.clue;
            consulta.Append("SELECT top 1000 VIS.cvePaciente, VIS.cveVisitaDom, VIS.fecvisita,  VIS.resultadovisita, VIS.fecproxcita, ");
            consulta.Append("VIS.observaciones, VIS.cveEstatus, VIS.fecCaptura ");
            // The DPaciente join is there so that the unit filter appended below can test the
            // patient's clues.
            consulta.Append("FROM DResultadoVisDom VIS INNER JOIN DPaciente DP ON DP.cvepaciente = VIS.cvePaciente WHERE VIS.cveEstatus in (1,3) ");
            parametersOleDb = new OleDbParameter[0];
            if (!string.IsNullOrEmpty(clue))
            {
                consulta.Append("and DP.clues = @clues");
                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@clues", clue);
            }
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            if (sqlDT != null && sqlDT.Rows.Count > 0)
            {
                foreach (DataRow row in sqlDT.Rows)
                {
                    // fecvisita, fecproxcita and fecCaptura fall back to default(DateTime) when
                    // empty, and observaciones falls back to an empty string. cveVisitaDom,
                    // resultadovisita and cveEstatus must hold numbers, or Convert throws out of
                    // the method, since this loop has no try.
                    listVisita.Add(new syncVisitaDomiciliaria
                    {
                        cvePaciente = row["cvePaciente"].ToString(),
                        cveVisDom = Convert.ToInt32(row["cveVisitaDom"]),
                        fecVis = !string.IsNullOrEmpty(row["fecvisita"].ToString()) ? DateTime.Parse(row["fecvisita"].ToString()) : default(DateTime),
                        resultvis = Convert.ToInt32(row["resultadovisita"]),
                        fecpc = !string.IsNullOrEmpty(row["fecproxcita"].ToString()) ? DateTime.Parse(row["fecproxcita"].ToString()) : default(DateTime),
                        observ = string.IsNullOrEmpty(row["observaciones"].ToString()) ? string.Empty : row["observaciones"].ToString(),
                        fecCap = !string.IsNullOrEmpty(row["fecCaptura"].ToString()) ? DateTime.Parse(row["fecCaptura"].ToString()) : default(DateTime),
                        fecSync = DateTime.Now,
                        accion = Convert.ToInt32(row["cveEstatus"])
                    });
                }
            }
            return listVisita;
        }

        /// <summary>
        /// Sets one visit, identified by patient and cveVisitaDom, to 10. Unlike the patient and
        /// consultation updates, it stamps no sync time.
        /// </summary>
        public DataTable actualizarVisitaDomiciliariaSatisfactorio(syncVisitaDomiciliaria visita)
        {
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("UPDATE DResultadoVisDom set cveEstatus = 10 ");
            consulta.Append("WHERE cvePaciente = @cvePaciente and cveVisitaDom = @cveVisitaDom");
            parametersOleDb = new OleDbParameter[2];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", visita.cvePaciente);
            parametersOleDb[1] = new OleDbParameter("@cveVisitaDom", visita.cveVisDom);
            datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            return sqlDT;
        }

        /// <summary>
        /// The same status-10 update, keyed from the fields of a confirmation object.
        /// </summary>
        public DataTable actualizarVisitaDomiciliariaSatisfactorioDescarga(ConfirmarVisitasRecibidas visita)
        {
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("UPDATE DResultadoVisDom set cveEstatus = 10 ");
            consulta.Append("WHERE cvePaciente = @cvePaciente and cveVisitaDom = @cveVisitaDom");
            parametersOleDb = new OleDbParameter[2];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", visita.cvePaciente);
            parametersOleDb[1] = new OleDbParameter("@cveVisitaDom", visita.cveVisitaDom);
            datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            return sqlDT;
        }

        /// <summary>
        /// Copies visitasTotales from the singleton into the current run's row. A failure is caught
        /// and not rethrown.
        /// </summary>
        public void actualizarVisitasTotales()
        {
            Sincronizando sinc = Sincronizando.getInstance();
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("UPDATE DSincronizacion set visitasTotales =  @visitasTotales ");
                consulta.Append("WHERE cveSincronizacion = @cveSincronizacion ");
                parametersOleDb = new OleDbParameter[2];
                parametersOleDb[0] = new OleDbParameter("@visitasTotales", sinc.visitasTotales);
                parametersOleDb[1] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
            }
        }

        /// <summary>
        /// Reads a visit upload counter of the current run: tipo 1 reads visitasEnviadas and tipo 2
        /// reads visitasEnviadasError. It needs the run row to exist.
        /// </summary>
        public int obtenerNumActualVisitaSubida(int tipo)
        {
            Sincronizando sinc = Sincronizando.getInstance();
            datacon = new DataConexion();
            string consulta = string.Empty;
            if (tipo == 1)
            {
                consulta = "SELECt visitasEnviadas FROM DSincronizacion WHERE cveSincronizacion = @cveSincronizacion ";
            }
            else if (tipo == 2)
            {
                consulta = "SELECt visitasEnviadasError FROM DSincronizacion WHERE cveSincronizacion = @cveSincronizacion ";
            }
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
            sqlDT = datacon.EjecutaSPconParametros(consulta, parametersOleDb);
            int numero = Convert.ToInt32(sqlDT.Rows[0][0]);
            return numero;
        }

        /// <summary>
        /// Writes a visit upload counter: tipo 1 writes visitasEnviadas and tipo 2 writes
        /// visitasEnviadasError. The value replaces the stored one.
        /// </summary>
        public void actualizarVisitaSubida(int tipo, int paciente)
        {
            Sincronizando sinc = Sincronizando.getInstance();
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                if (tipo == 1)
                {
                    consulta.Append("UPDATE DSincronizacion set visitasEnviadas =  @visitasEnviadas ");
                    consulta.Append("WHERE cveSincronizacion = @cveSincronizacion ");
                    parametersOleDb = new OleDbParameter[2];
                    parametersOleDb[0] = new OleDbParameter("@visitasEnviadas", paciente);
                    parametersOleDb[1] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
                }
                else if (tipo == 2)
                {
                    consulta.Append("UPDATE DSincronizacion set visitasEnviadasError =  @visitasEnviadasError ");
                    consulta.Append("WHERE cveSincronizacion = @cveSincronizacion ");
                    parametersOleDb = new OleDbParameter[2];
                    parametersOleDb[0] = new OleDbParameter("@visitasEnviadasError", paciente);
                    parametersOleDb[1] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
                }
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
            }
        }

        /// <summary>
        /// Lists patients stored by download (status 4) for the selected unit, or for all units
        /// when none is selected, each tagged with accion 4. Nothing here changes their status.
        /// </summary>
        public List<ConfirmarPacientesRecibidos> obtenerPacientesConfirmados()
        {
            List<ConfirmarPacientesRecibidos> listConf = new List<ConfirmarPacientesRecibidos>();
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("SELECT cvePaciente FROM DPaciente WHERE cveEstatus = 4  ");
            parametersOleDb = new OleDbParameter[0];
            if (!string.IsNullOrEmpty(varGlobales.clue))
            {
                consulta.Append("and clues = @clues");
                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@clues", varGlobales.clue);
            }
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            if (sqlDT != null && sqlDT.Rows.Count > 0)
            {
                foreach (DataRow row in sqlDT.Rows)
                {
                    listConf.Add(new ConfirmarPacientesRecibidos { cvePaciente = row["cvePaciente"].ToString(), accion = 4 });
                }
            }
            return listConf;
        }

        /// <summary>
        /// Lists consultations at status 4, filtered by the unit of their patient when one is
        /// selected. Each keeps the hash, patient and cveCita needed to identify it.
        /// </summary>
        public List<ConfirmarConsultasRecibidas> obtenerConsultasConfirmadas()
        {
            List<ConfirmarConsultasRecibidas> listConf = new List<ConfirmarConsultasRecibidas>();
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("select dc.cvePaciente, dc.hashconsulta, dc.cveCita from dpaciente dp inner join dcontrol dc on dp.cvepaciente = dc.cvepaciente ");
            consulta.Append("where dc.cveestatus = 4  ");
            parametersOleDb = new OleDbParameter[0];
            if (!string.IsNullOrEmpty(varGlobales.clue))
            {
                consulta.Append("and dp.clues = @clues");
                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@clues", varGlobales.clue);
            }
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            if (sqlDT != null && sqlDT.Rows.Count > 0)
            {
                foreach (DataRow row in sqlDT.Rows)
                {
                    // hashconsulta is looked up by the lowercase alias the query uses. DataRow
                    // lookup by name falls back to a case-insensitive match, so either spelling
                    // finds the column.
                    listConf.Add(new ConfirmarConsultasRecibidas
                    {
                        cvePaciente = row["cvePaciente"].ToString(),
                        hashConsulta = row["hashconsulta"].ToString(),
                        cveCita = Convert.ToInt32(row["cveCita"].ToString()),
                        accion = 4
                    });
                }
            }
            return listConf;
        }

        /// <summary>
        /// Lists home visits at status 4, with the unit taken from their patient when one is
        /// selected, as patient plus cveVisitaDom pairs.
        /// </summary>
        public List<ConfirmarVisitasRecibidas> obtenerVisitasConfirmadas()
        {
            List<ConfirmarVisitasRecibidas> listConf = new List<ConfirmarVisitasRecibidas>();
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("SELECT dr.cvePaciente, dr.cveVisitaDom FROM DResultadoVisDom  dr inner join DPaciente dp on dr.cvePaciente = dp.cvePaciente ");
            consulta.Append("WHERE dr.cveEstatus = 4 ");
            parametersOleDb = new OleDbParameter[0];
            if (!string.IsNullOrEmpty(varGlobales.clue))
            {
                consulta.Append("and dp.clues = @clues");
                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@clues", varGlobales.clue);
            }
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            if (sqlDT != null && sqlDT.Rows.Count > 0)
            {
                foreach (DataRow row in sqlDT.Rows)
                {
                    listConf.Add(new ConfirmarVisitasRecibidas
                    {
                        cvePaciente = row["cvePaciente"].ToString(),
                        cveVisitaDom = Convert.ToInt32(row["cveVisitaDom"].ToString()),
                        accion = 4
                    });
                }
            }
            return listConf;
        }

        #region proceso actualizado

        /// <summary>
        /// Despite its name, updates the current run row rather than inserting: it writes
        /// sinc.pacientesDescargar into pacientesDescarga.
        /// </summary>
        public void insertarPacientesDescarga()
        {
            Sincronizando sinc = Sincronizando.getInstance();
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("UPDATE DSincronizacion set pacientesDescarga =  @pacientesDescarga ");
                consulta.Append("WHERE cveSincronizacion = @cveSincronizacion ");
                parametersOleDb = new OleDbParameter[2];
                parametersOleDb[0] = new OleDbParameter("@pacientesDescarga", sinc.pacientesDescargar);
                parametersOleDb[1] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
            }
        }

        /// <summary>
        /// Reads a patient download counter of the current run: tipo 1 reads pacientesDescOk and
        /// tipo 2 reads pacientesDescError.
        /// </summary>
        public int obtenerNumActualPacDescarga(int tipo)
        {
            Sincronizando sinc = Sincronizando.getInstance();
            datacon = new DataConexion();
            string consulta = string.Empty;
            if (tipo == 1)
            {
                consulta = "SELECt pacientesDescOk FROM DSincronizacion WHERE cveSincronizacion = @cveSincronizacion ";
            }
            else if (tipo == 2)
            {
                consulta = "SELECt pacientesDescError FROM DSincronizacion WHERE cveSincronizacion = @cveSincronizacion ";
            }
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
            sqlDT = datacon.EjecutaSPconParametros(consulta, parametersOleDb);
            int numero = Convert.ToInt32(sqlDT.Rows[0][0]);
            return numero;
        }

        /// <summary>
        /// Writes a patient download counter: tipo 1 writes pacientesDescOk and tipo 2 writes
        /// pacientesDescError. The value replaces the stored one, and a failure is caught.
        /// </summary>
        public void actualizarPacDescarga(int tipo, int paciente)
        {
            Sincronizando sinc = Sincronizando.getInstance();
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                if (tipo == 1)
                {
                    consulta.Append("UPDATE DSincronizacion set pacientesDescOk =  @pacientesDescOk ");
                    consulta.Append("WHERE cveSincronizacion = @cveSincronizacion ");
                    parametersOleDb = new OleDbParameter[2];
                    parametersOleDb[0] = new OleDbParameter("@pacientesDescOk", paciente);
                    parametersOleDb[1] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
                }
                else if (tipo == 2)
                {
                    consulta.Append("UPDATE DSincronizacion set pacientesDescError =  @pacientesDescError ");
                    consulta.Append("WHERE cveSincronizacion = @cveSincronizacion ");
                    parametersOleDb = new OleDbParameter[2];
                    parametersOleDb[0] = new OleDbParameter("@pacientesDescError", paciente);
                    parametersOleDb[1] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
                }
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
            }
        }

        /// <summary>
        /// Updates the current run row with sinc.consultasDescargar as consultasDescarga.
        /// </summary>
        public void insertarConsultasDescarga()
        {
            Sincronizando sinc = Sincronizando.getInstance();
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("UPDATE DSincronizacion set consultasDescarga =  @consultasDescarga ");
                consulta.Append("WHERE cveSincronizacion = @cveSincronizacion ");
                parametersOleDb = new OleDbParameter[2];
                parametersOleDb[0] = new OleDbParameter("@consultasDescarga", sinc.consultasDescargar);
                parametersOleDb[1] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
            }
        }

        /// <summary>
        /// Reads a consultation download counter: tipo 1 reads consultasDescOk and tipo 2 reads
        /// consultasDescError.
        /// </summary>
        public int obtenerNumActualConsultaDescarga(int tipo)
        {
            Sincronizando sinc = Sincronizando.getInstance();
            datacon = new DataConexion();
            string consulta = string.Empty;
            if (tipo == 1)
            {
                consulta = "SELECt consultasDescOk FROM DSincronizacion WHERE cveSincronizacion = @cveSincronizacion ";
            }
            else if (tipo == 2)
            {
                consulta = "SELECt consultasDescError FROM DSincronizacion WHERE cveSincronizacion = @cveSincronizacion ";
            }
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
            sqlDT = datacon.EjecutaSPconParametros(consulta, parametersOleDb);
            int numero = Convert.ToInt32(sqlDT.Rows[0][0]);
            return numero;
        }

        /// <summary>
        /// Writes a consultation download counter: tipo 1 writes consultasDescOk and tipo 2 writes
        /// consultasDescError. The value replaces the stored one.
        /// </summary>
        public void actualizarConsultaDescarga(int tipo, int cons)
        {
            Sincronizando sinc = Sincronizando.getInstance();
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                if (tipo == 1)
                {
                    consulta.Append("UPDATE DSincronizacion set consultasDescOk =  @consultasDescOk ");
                    consulta.Append("WHERE cveSincronizacion = @cveSincronizacion ");
                    parametersOleDb = new OleDbParameter[2];
                    parametersOleDb[0] = new OleDbParameter("@consultasDescOk", cons);
                    parametersOleDb[1] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
                }
                else if (tipo == 2)
                {
                    consulta.Append("UPDATE DSincronizacion set consultasDescError =  @consultasDescError ");
                    consulta.Append("WHERE cveSincronizacion = @cveSincronizacion ");
                    parametersOleDb = new OleDbParameter[2];
                    parametersOleDb[0] = new OleDbParameter("@consultasDescError", cons);
                    parametersOleDb[1] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
                }
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
            }
        }

        /// <summary>
        /// Updates the current run row with sinc.visitasDescargar as visitasDescarga.
        /// </summary>
        public void insertarVisitasDescarga()
        {
            Sincronizando sinc = Sincronizando.getInstance();
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("UPDATE DSincronizacion set visitasDescarga =  @visitasDescarga ");
                consulta.Append("WHERE cveSincronizacion = @cveSincronizacion ");
                parametersOleDb = new OleDbParameter[2];
                parametersOleDb[0] = new OleDbParameter("@visitasDescarga", sinc.visitasDescargar);
                parametersOleDb[1] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
            }
        }

        /// <summary>
        /// Reads a visit download counter: tipo 1 reads visitasDescOk and tipo 2 reads
        /// visitasDescError.
        /// </summary>
        public int obtenerNumActualVisDescarga(int tipo)
        {
            Sincronizando sinc = Sincronizando.getInstance();
            datacon = new DataConexion();
            string consulta = string.Empty;
            if (tipo == 1)
            {
                consulta = "SELECt visitasDescOk FROM DSincronizacion WHERE cveSincronizacion = @cveSincronizacion ";
            }
            else if (tipo == 2)
            {
                consulta = "SELECt visitasDescError FROM DSincronizacion WHERE cveSincronizacion = @cveSincronizacion ";
            }
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
            sqlDT = datacon.EjecutaSPconParametros(consulta, parametersOleDb);
            int numero = Convert.ToInt32(sqlDT.Rows[0][0]);
            return numero;
        }

        /// <summary>
        /// Inserts a received home visit with cveEstatus 4, which puts it in
        /// obtenerVisitasConfirmadas and keeps it out of obtenerVisitasNuevas. fecproxcita and
        /// observaciones go through the objectNull helpers; the other dates go in unchanged.
        /// Returns false on any exception.
        /// </summary>
        public bool grabarVisitaPorDescarga(syncVisitaDomiciliaria visita)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("INSERT INTO DResultadoVisDom(cvePaciente, cveVisitaDom, fecVisita, ");
                consulta.Append("resultadovisita, fecproxcita, observaciones, cveEstatus, fecCaptura, fecSincronizacion) ");
                consulta.Append("values(@cvePaciente, @cveVisitaDom, @fecVisita, ");
                consulta.Append("@resultadovisita, @fecproxcita, @observaciones, @cveEstatus, @fecCaptura, @fecSincronizacion) ");

                parametersOleDb = new OleDbParameter[9];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", visita.cvePaciente);
                parametersOleDb[1] = new OleDbParameter("@cveVisitaDom", visita.cveVisDom);
                parametersOleDb[2] = new OleDbParameter("@fecVisita", visita.fecVis);
                parametersOleDb[3] = new OleDbParameter("@resultadovisita", visita.resultvis);
                parametersOleDb[4] = new OleDbParameter("@fecproxcita", objectNull.nulosFechas(visita.fecpc));
                parametersOleDb[5] = new OleDbParameter("@observaciones", objectNull.nulosString(visita.observ));
                parametersOleDb[6] = new OleDbParameter("@cveEstatus", 4);
                parametersOleDb[7] = new OleDbParameter("@fecCaptura", visita.fecCap);
                parametersOleDb[8] = new OleDbParameter("@fecSincronizacion", visita.fecSync);
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Writes a visit download counter: tipo 1 writes visitasDescOk and tipo 2 writes
        /// visitasDescError. The value replaces the stored one, and a failure is caught.
        /// </summary>
        public void actualizarVisitaDescarga(int tipo, int visitas)
        {
            Sincronizando sinc = Sincronizando.getInstance();
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
                if (tipo == 1)
                {
                    consulta.Append("UPDATE DSincronizacion set visitasDescOk =  @visitasDescOk ");
                    consulta.Append("WHERE cveSincronizacion = @cveSincronizacion ");
                    parametersOleDb = new OleDbParameter[2];
                    parametersOleDb[0] = new OleDbParameter("@visitasDescOk", visitas);
                    parametersOleDb[1] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
                }
                else if (tipo == 2)
                {
                    consulta.Append("UPDATE DSincronizacion set visitasDescError =  @visitasDescError ");
                    consulta.Append("WHERE cveSincronizacion = @cveSincronizacion ");
                    parametersOleDb = new OleDbParameter[2];
                    parametersOleDb[0] = new OleDbParameter("@visitasDescError", visitas);
                    parametersOleDb[1] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
                }
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception er)
            {
                string error = er.Message.ToString();
            }
        }

        #endregion proceso actualizado

        /// <summary>
        /// Returns one row holding the eighteen counters of the current run: total, sent, send
        /// errors, to download, downloaded and download errors, for each of patients, consultations
        /// and visits. There are no rows when the key matches no run.
        /// </summary>
        public DataTable obtenerDatosSincronizacion()
        {
            Sincronizando sinc = Sincronizando.getInstance();
            consulta = new StringBuilder();
            datacon = new DataConexion();
            consulta.Append("select pacientesTotales, pacientesEnviados, pacientesEnviadosError, ");
            consulta.Append("pacientesDescarga, pacientesDescOk, pacientesDescError, ");
            consulta.Append("consultasTotales, consultasEnviadas, consultasEnviadasError, ");
            consulta.Append("consultasDescarga, consultasDescOk, consultasDescError, ");
            consulta.Append("visitasTotales, visitasEnviadas, visitasEnviadasError, ");
            consulta.Append("visitasDescarga, visitasDescOk, visitasDescError ");
            consulta.Append("from DSincronizacion where cveSincronizacion = @cveSincronizacion ");
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cveSincronizacion", sinc.cveSincronizacion);
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            return sqlDT;
        }
    }
}
