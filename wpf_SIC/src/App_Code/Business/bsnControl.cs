/*
 * Reads and writes a patient's visit records in an OleDb database: one DControl row per visit, its
 * linked rows in DTraNoFarma, DTraFarma and DComplicaciones, and the catalog tables those rows
 * point to. Most methods build their SQL text in the consulta builder, fill the parametersOleDb
 * array, and pass both to a new DataConexion, keeping the result in the shared sqlDT field. A
 * visit is keyed by the pair paciente.cvePaciente and paciente.cveCita, so that pair has to be set
 * before any per-visit call. Step one inserts or updates the clinical measurements, step two
 * updates the remaining DControl columns, and list tables are rewritten by a delete followed by
 * re-inserts. Write methods report failure by returning false, and read methods return a
 * DataTable.
 */
using System;
using System.Text;
using System.Data;
using System.Security.Cryptography;
using System.Data.OleDb;

using wpf_SIC.App_Code.Entidades;
using System.IO.Compression;


namespace wpf_SIC.App_Code.Business
{
    /// <summary>
    /// Holds state between calls: consulta here and the inherited datacon, sqlDT and
    /// parametersOleDb are overwritten by every query method. One instance therefore runs one query
    /// at a time, and a DataTable it returns is the same object kept in sqlDT until the next query
    /// replaces it.
    /// </summary>
    class bsnControl : bsn
    {
        /// <summary>
        /// Each query method assigns a new builder before appending, so SQL text from an earlier
        /// call never carries over into the next statement.
        /// </summary>
        private StringBuilder consulta;//variable para armar la cadena sql
        //----------------------------------------------------------

        //Constructor
        public bsnControl()
        {
            
        }//constructor

        //------------------------------------------------------------------
        //Permite obtener la última hemoglobina de la fecha mas reciente
        public DataTable obtieneUltimHemoglobina(string cvePaciente)
        {
            // The inner query finds the latest fecCita for the patient, and joining DControl back
            // on that patient and date picks up the hbA1c1 stored for that visit. The result has
            // the columns fecUltCita and hbA1c1. A patient with no visits gives an empty table,
            // and two visits sharing the latest fecCita give two rows.
            datacon = new DataConexion();
            consulta = new StringBuilder();
            
            consulta.Append("select temp.f as fecUltCita, hbA1c1 from DControl DC inner join ");
            consulta.Append("(select cvePaciente,  MAX(fecCita) AS f from DControl ");
            consulta.Append("where cvepaciente = @cvePaciente ");
            consulta.Append("group by cvePaciente ) as TEMP ");
            consulta.Append("ON DC.cvePaciente = TEMP.cvePaciente and DC.fecCita = TEMP.f ");

            // One parameter for the single @cvePaciente placeholder, which appears only inside the
            // grouped subquery; the outer join filters through it.
            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);

            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            return sqlDT;
        }


        //------------------------------------------------------------------
        //Permite obtner la máxima fecha de la cita
        public DateTime obtieneMaxFechaCita(string cvePaciente)
        {
            datacon = new DataConexion();
            consulta = new StringBuilder();

            // MAX over no matching rows still returns one row whose cell is NULL, not an empty
            // table. That is why Rows[0] is read below without checking the row count.
            consulta.Append("select MAX(fecCita) from DControl where cvepaciente = @cvePaciente");

            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);

            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);

            // A NULL cell turns into an empty string and maps to new DateTime(), which is
            // DateTime.MinValue. Callers can compare against that value to detect a patient with
            // no visits. Any other value is turned back into text and parsed with DateTime.Parse
            // under the current culture.
            DateTime fecMax = !string.IsNullOrEmpty(sqlDT.Rows[0][0].ToString()) ? DateTime.Parse(sqlDT.Rows[0][0].ToString()) : new DateTime();
            return fecMax;
        }

        //------------------------------------------------------------------
        //Permite obtener la máxima fecha de la próxima cita
        public DateTime obtieneMaxFechaProxCita(string cvePaciente)
        {
            datacon = new DataConexion();
            consulta = new StringBuilder();

            // Same shape as obtieneMaxFechaCita, but over fecProxCita. The write methods store
            // NULL for a year-1000 fecFPC, and MAX ignores those NULLs, so only next-visit dates
            // that were actually stored count.
            consulta.Append("select MAX(fecProxCita) from DControl where cvepaciente = @cvePaciente");

            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);

            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);

            // No stored next date gives DateTime.MinValue. Otherwise the latest fecProxCita across
            // all the patient's visits is returned, not the one from the current visit.
            DateTime fecMax = !string.IsNullOrEmpty(sqlDT.Rows[0][0].ToString()) ? DateTime.Parse(sqlDT.Rows[0][0].ToString()) : new DateTime();
            return fecMax;
        }

        //Permite saber si el paciente en la consulta actual tiene diagnostico HTA, DM, DislipidemiaD
        public int tienePadecimiento(string paciente, string tabla)
        {
            datacon = new DataConexion();
            consulta = new StringBuilder();

            // The table name is appended as text because parameters can only carry values, not
            // identifiers. The count covers every row the patient has in that table across all
            // visits, since no cveCita filter is applied.
            consulta.Append("select count(*) as diagnosticado from ").Append(tabla);
            consulta.Append(" where cvePaciente = @cvePaciente");

            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente);

            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);

            // COUNT(*) always yields exactly one row, so Rows[0] exists. A result of 0 means the
            // patient has no row in the table, and any positive number means at least one.
            int diagnosticado = Convert.ToInt32(sqlDT.Rows[0][0].ToString());
            return diagnosticado;

        }//tiene diagnosticoHTA

        //Permite obtener la fecha de sincronización de la consulta, si no existe la consulta regresa una cadena vacía
        public string verificarEstatusSincronizacion(Paciente paciente)
        {
            datacon = new DataConexion();
            consulta = new StringBuilder();

            // Looks up one visit by patient and cita number. fecSincronizacion is returned as
            // text, so a NULL column gives an empty string, just as a missing visit does.
            consulta.Append("select fecSincronizacion from DControl where cvepaciente = @cvePaciente "); 
            consulta.Append("and cveCita = @cveCita ");

            parametersOleDb = new OleDbParameter[2];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);
            parametersOleDb[1] = new OleDbParameter("@cveCita", paciente.cveCita);

            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);

            string fecSincronizacion = string.Empty;
            // Only the first row is read; the patient and cita pair is expected to match at most
            // one DControl row.
            if(sqlDT.Rows.Count > 0)
            {
                fecSincronizacion = sqlDT.Rows[0][0].ToString();
            }
            
            return fecSincronizacion;

        }//verificarEstatusSincronizacion

        //------------------------------------------------------------------
        public int obtenerEstatusSincronizacionConsulta(Paciente paciente)
        {
            datacon = new DataConexion();

            consulta = new StringBuilder();

            // Reads the status column of one visit, keyed the same way as
            // verificarEstatusSincronizacion.
            consulta.Append("select cveestatus from dcontrol ");
            consulta.Append("where cvepaciente = @cvePaciente and cvecita = @cveCita ");

            parametersOleDb = new OleDbParameter[2];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);
            parametersOleDb[1] = new OleDbParameter("@cveCita", paciente.cveCita);

            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);

            int cveEstatus = 0;
            if (sqlDT.Rows.Count > 0)
            {
                // There are three outcomes. With no matching visit the result stays 0. A visit
                // whose cveestatus is NULL gives 1. Otherwise the stored number is returned, so a
                // stored 2 gives 2.
                cveEstatus = string.IsNullOrEmpty(sqlDT.Rows[0][0].ToString()) ? 1 : Convert.ToInt32(sqlDT.Rows[0][0].ToString());
            }

            return cveEstatus;

        }//obtenerEstatusSincronizacionConsulta

        //-------------------------------------------------------------------------------------------------
        //Permite obtener el consecutivo de la cita
        public int obtenerConsecutivo(Paciente paciente)
        {
            datacon = new DataConexion();
            consulta = new StringBuilder();

            // Takes the highest cita number stored for the patient across all visits.
            consulta.Append("SELECT MAX(cveCita) AS maxcveCita FROM DControl WHERE cvePaciente = @cvePaciente");

            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);

            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);

            // The next cita number is the current maximum plus 1. A patient with visits 1, 2 and 3
            // gets 4. A patient with none gets 1, because MAX returns NULL and that becomes an
            // empty string. The number is not reserved, so it stays the next free one only until
            // another row for the patient is inserted.
            int consCita = string.IsNullOrEmpty(sqlDT.Rows[0][0].ToString()) ? 1 : Convert.ToInt32(sqlDT.Rows[0][0].ToString()) + 1;
            
            return consCita;
        }

        //------------------------------------------------------------------
        //Permite obtener la máxima cita del paciente
        public int obtenerMaxCita(Paciente paciente)
        {
            datacon = new DataConexion();
            consulta = new StringBuilder();

            // Same query as obtenerConsecutivo.
            consulta.Append("SELECT MAX(cveCita) AS maxcveCita FROM DControl WHERE cvePaciente = @cvePaciente");

            parametersOleDb = new OleDbParameter[1];
            parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);

            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);

            // Returns the maximum itself rather than the next number, for example 3 for a patient
            // with visits 1, 2 and 3.
            int maxcveCita = Convert.ToInt32(sqlDT.Rows[0][0].ToString());

            return maxcveCita;

        }//obtenerMaxCita


        //--------------------------------------------------------------------
        //Método para generar el Id de la consulta
        public string generaIdConsulta(Paciente paciente, Citas cita)
        {
            // The hash input joins, in order, the clinic value from varGlobales.clue, the patient
            // key, the visit date and measurements, the current hour, minute, second and
            // millisecond, and the device string from bsnAcceso. Parts are concatenated without
            // separators or padding, so a time of 9:05:03.007 adds the text "9537". Because the
            // clock is part of the input, two calls for the same visit give different ids.
            string valor = varGlobales.clue.ToString() +
                paciente.cvePaciente +
                cita.fecha +
                cita.peso +
                cita.imc +
                cita.cc +
                cita.taSistolica +
                cita.taDiastolica +
                cita.glucemia +
                cita.hbA1c +
                DateTime.Now.Hour.ToString() +
                DateTime.Now.Minute.ToString() +
                DateTime.Now.Second.ToString() +
                DateTime.Now.Millisecond.ToString() +
                (new bsnAcceso()).obtenerDispositivo();

            // SHA-256 produces 32 bytes whatever the input length. Base64 turns them into 44
            // characters ending in a single '=', because 32 bytes are 10 full 3-byte groups plus 2
            // leftover bytes, and the leftover group encodes to three characters and one pad.
            HashAlgorithm hash = HashAlgorithm.Create("SHA-256");
            byte[] bytes = Encoding.UTF8.GetBytes(valor);
            byte[] hashBytes = hash.ComputeHash(bytes);
            return Convert.ToBase64String(hashBytes);
        }//generaIdConsulta


        //------------------------------------------------------------------------------------
        //Permite grabar los datos de la cita - pasos 1
        public bool grabarCitaPte1(Citas cita, Paciente paciente)
        {
            try
            {
                //Generar id consulta - se genera desde este paso, y no se vuelve a modificar
                cita.idConsulta = generaIdConsulta(paciente, cita);

                    // cita.idConsulta was assigned above, before any database work. The caller's
                    // object therefore keeps the new id even when the insert then throws and false
                    // is returned.
                    consulta = new StringBuilder();
                    datacon = new DataConexion();

                    // The column list and the values list name the same 33 columns in the same
                    // order. The parameter array below follows that order one for one, because
                    // OleDb providers bind parameters by position rather than by name. Adding a
                    // column means adding its parameter at the matching index.
                    consulta.Append("INSERT INTO DControl (cvePaciente, cveCita, hashConsulta, fecCita, fecProxCita, peso, imc, cc, preobesidad, ");
                    consulta.Append("sistolica, diastolica, prehipertenso, glucemia, cveMedicion, hbA1c1, prediabetico, fondoOjo, ");
                    consulta.Append("revisPies, colesTotal, colesLDL, colesHDL, trigliceridos, albuminuria, creatinina, proteinuria, controlDM, controlHTA, controlObesidad, controlDislip, controlSindrome, ");
                    consulta.Append("cveEstatus, fecCaptura, fechaActualizacion) ");
                    consulta.Append("values (@cvePaciente, @cveCita, @hashConsulta, @fecCita, @fecProxCita, @peso, @imc, @cc, @preobesidad, ");
                    consulta.Append("@sistolica, @diastolica, @prehipertenso, @glucemia, @cveMedicion, @hbA1c1, @prediabetico, @fondoOjo, ");
                    consulta.Append("@revisPies, @colesTotal, @colesLDL, @colesHDL, @trigliceridos, @albuminuria, @creatinina, @proteinuria, @controlDM, @controlHTA, @controlObesidad, @controlDislip, @controlSindrome, ");
                    consulta.Append("@cveEstatus, @fecCaptura, @fechaActualizacion) ");

                    parametersOleDb = new OleDbParameter[33];
                    parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);
                    // The cita number comes from paciente.cveCita, not from cita, so the caller
                    // must already have set it to the new visit's number. obtenerConsecutivo
                    // computes the next free one.
                    parametersOleDb[1] = new OleDbParameter("@cveCita", paciente.cveCita);
                    parametersOleDb[2] = new OleDbParameter("@hashConsulta", cita.idConsulta);

                    // Dates are sent as text in day/month/year order with a 24-hour time, not as
                    // DateTime values, so the database must read them in that order. fecCaptura
                    // and fechaActualizacion below use the same form.
                    parametersOleDb[3] = new OleDbParameter("@fecCita", cita.fecha.ToString("dd/MM/yyyy HH:mm:ss"));

                    // A fecFPC whose year is 1000 is written as NULL. Any other date is sent as
                    // day/month/year text with no time part. The update methods apply the same
                    // rule.
                    parametersOleDb[4] = new OleDbParameter("@fecProxCita", cita.fecFPC.Year != 1000 ? (object)cita.fecFPC.ToString("dd/MM/yyyy") : (object)DBNull.Value);

                    parametersOleDb[5] = new OleDbParameter("@peso", cita.peso);
                    parametersOleDb[6] = new OleDbParameter("@imc", cita.imc);
                    parametersOleDb[7] = new OleDbParameter("@cc", cita.cc);
                    parametersOleDb[8] = new OleDbParameter("@preobesidad", cita.preobesidad);
                    parametersOleDb[9] = new OleDbParameter("@sistolica", cita.taSistolica);
                    parametersOleDb[10] = new OleDbParameter("@diastolica", cita.taDiastolica);
                    parametersOleDb[11] = new OleDbParameter("@prehipertenso", cita.prehipertenso);
                    parametersOleDb[12] = new OleDbParameter("@glucemia", cita.glucemia);
                    parametersOleDb[13] = new OleDbParameter("@cveMedicion", cita.tipoMedicion);
                    parametersOleDb[14] = new OleDbParameter("@hbA1c1", cita.hbA1c);
                    parametersOleDb[15] = new OleDbParameter("@prediabetico", cita.prediabetico);
                    parametersOleDb[16] = new OleDbParameter("@fondoOjo", cita.fondoOjo);
                    parametersOleDb[17] = new OleDbParameter("@revisPies", cita.revisionPies);
                    parametersOleDb[18] = new OleDbParameter("@colesTotal", cita.colestTotal);
                    parametersOleDb[19] = new OleDbParameter("@colesLDL", cita.colestLDL);
                    parametersOleDb[20] = new OleDbParameter("@colesHDL", cita.colestHDL);
                    parametersOleDb[21] = new OleDbParameter("@trigliceridos", cita.trigliceridos);
                    parametersOleDb[22] = new OleDbParameter("@albuminuria", cita.microalbuminuria);
                    parametersOleDb[23] = new OleDbParameter("@creatinina", cita.creatinina);
                    parametersOleDb[24] = new OleDbParameter("@proteinuria", cita.proteinuria);

                    // The five control flags are copied from cita unchanged; this class does not
                    // compute them.
                    parametersOleDb[25] = new OleDbParameter("@controlDM", cita.controlDM);
                    parametersOleDb[26] = new OleDbParameter("@controlHTA", cita.controlHTA);
                    parametersOleDb[27] = new OleDbParameter("@controlObesidad", cita.controlObesidad);
                    parametersOleDb[28] = new OleDbParameter("@controlDislip", cita.controlDislip);
                    parametersOleDb[29] = new OleDbParameter("@controlSindrome", cita.controlSindrome);

                    parametersOleDb[30] = new OleDbParameter("@cveEstatus", cita.cveEstatus);

                    parametersOleDb[31] = new OleDbParameter("@fecCaptura", cita.fecCaptura.ToString("dd/MM/yyyy HH:mm:ss"));
                    parametersOleDb[32] = new OleDbParameter("@fechaActualizacion", cita.fecActualizacion.ToString("dd/MM/yyyy HH:mm:ss"));

                    // A single INSERT per call. If the id generation or the insert throws, the
                    // catch below turns it into false.
                    datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                
                return true;
            }

            catch (Exception c)
            {
                c.Message.ToString();
                // Callers learn of any failure only through this false result.
                return false;
            }
        }


        //Grabar información del tratamiento no farmaco
        public bool grabarTratamientoNoFarmaco(Citas objCita, Paciente paciente)
        {
            try
            {
                // Runs one INSERT per entry of LtraNoFarma, in list order, each through its own
                // DataConexion. An empty list inserts nothing and returns true.
                for (int i = 0; i < objCita.LtraNoFarma.Count; i++)
                {
                    consulta = new StringBuilder();
                    datacon = new DataConexion();

                    consulta.Append("INSERT INTO DTraNoFarma (cvePaciente, cveCita, cveTraNoFarma, fecActualizacion, cveEstatus) ");
                    consulta.Append("values (@cvePaciente, @cveCita, @cveTraNoFarma, @fecActualizacion, @cveEstatus) ");

                    parametersOleDb = new OleDbParameter[5];
                    parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);
                    parametersOleDb[1] = new OleDbParameter("@cveCita", paciente.cveCita);
                    // The catalog key is sent as its string form.
                    parametersOleDb[2] = new OleDbParameter("@cveTraNoFarma", objCita.LtraNoFarma[i].cveTrataNoFarma.ToString());
                    // Each row gets the current time as its update stamp and a fixed status of 1.
                    // DControl, by contrast, takes fecActualizacion and cveEstatus from the cita.
                    parametersOleDb[3] = new OleDbParameter("@fecActualizacion", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
                    parametersOleDb[4] = new OleDbParameter("@cveEstatus", 1);

                    datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                }
                return true;
            }

            catch (Exception c)
            {
                c.Message.ToString();
                return false;
            }
        }

        //--------------------------------------------------------------------------------------
        //Actualizar a 1 paso de cirugía
        public bool actualizarCitaPte1(Citas cita, Paciente paciente)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // Rewrites every step-one column of an existing visit. hashConsulta and fecCaptura
                // are not in the SET list, so the id and capture time written by grabarCitaPte1
                // survive updates.
                consulta.Append("UPDATE DControl set fecCita = @fecCita, fecProxCita = @fecProxCita, peso = @peso, imc = @imc, cc = @cc, preobesidad = @preobesidad, ");
                consulta.Append("sistolica = @sistolica, diastolica = @diastolica, prehipertenso = @prehipertenso, ");
                consulta.Append("glucemia = @glucemia, cveMedicion = @cveMedicion, hbA1c1 = @hbA1c1, prediabetico = @prediabetico, fondoOjo = @fondoOjo, ");
                consulta.Append("revisPies = @revisPies, colesTotal = @colesTotal, colesLDL = @colesLDL, colesHDL = @colesHDL, trigliceridos = @trigliceridos, ");
                consulta.Append("albuminuria = @albuminuria, creatinina = @creatinina, proteinuria = @proteinuria, ");
                consulta.Append("controlDM = @controlDM, controlHTA = @controlHTA, controlObesidad = @controlObesidad, controlDislip = @controlDislip,  controlSindrome = @controlSindrome, ");
                consulta.Append("cveEstatus = @cveEstatus, fechaActualizacion = @fechaActualizacion ");
                consulta.Append("WHERE cvePaciente = @cvePaciente AND cveCita = @cveCita");

                // There are 31 parameters: the 29 SET values in SET order, followed by the two
                // WHERE keys. Because OleDb matches by position, the keys must stay last and any
                // new SET column has to be inserted before them.
                parametersOleDb = new OleDbParameter[31];
                parametersOleDb[0] = new OleDbParameter("@fecCita", cita.fecha.ToString("dd/MM/yyyy HH:mm:ss"));

                // Same year-1000 rule as the insert, so clearing the next date on screen stores
                // NULL again.
                parametersOleDb[1] = new OleDbParameter("@fecProxCita", cita.fecFPC.Year != 1000 ? (object)cita.fecFPC.ToString("dd/MM/yyyy") : (object)DBNull.Value);

                parametersOleDb[2] = new OleDbParameter("@peso", cita.peso);
                parametersOleDb[3] = new OleDbParameter("@imc", cita.imc);
                parametersOleDb[4] = new OleDbParameter("@cc", cita.cc);
                parametersOleDb[5] = new OleDbParameter("@preobesidad", cita.preobesidad);
                parametersOleDb[6] = new OleDbParameter("@sistolica", cita.taSistolica);
                parametersOleDb[7] = new OleDbParameter("@diastolica", cita.taDiastolica);
                parametersOleDb[8] = new OleDbParameter("@prehipertenso", cita.prehipertenso);
                parametersOleDb[9] = new OleDbParameter("@glucemia", cita.glucemia);
                parametersOleDb[10] = new OleDbParameter("@cveMedicion", cita.tipoMedicion);
                parametersOleDb[11] = new OleDbParameter("@hbA1c1", cita.hbA1c);
                parametersOleDb[12] = new OleDbParameter("@prediabetico", cita.prediabetico);
                parametersOleDb[13] = new OleDbParameter("@fondoOjo", cita.fondoOjo);
                parametersOleDb[14] = new OleDbParameter("@revisPies", cita.revisionPies);
                parametersOleDb[15] = new OleDbParameter("@colesTotal", cita.colestTotal);
                parametersOleDb[16] = new OleDbParameter("@colesLDL", cita.colestLDL);
                parametersOleDb[17] = new OleDbParameter("@colesHDL", cita.colestHDL);
                parametersOleDb[18] = new OleDbParameter("@trigliceridos", cita.trigliceridos);
                parametersOleDb[19] = new OleDbParameter("@albuminuria", cita.microalbuminuria);
                parametersOleDb[20] = new OleDbParameter("@creatinina", cita.creatinina);
                parametersOleDb[21] = new OleDbParameter("@proteinuria", cita.proteinuria);
                parametersOleDb[22] = new OleDbParameter("@controlDM", cita.controlDM);
                parametersOleDb[23] = new OleDbParameter("@controlHTA", cita.controlHTA);
                parametersOleDb[24] = new OleDbParameter("@controlObesidad", cita.controlObesidad);
                parametersOleDb[25] = new OleDbParameter("@controlDislip", cita.controlDislip);
                parametersOleDb[26] = new OleDbParameter("@controlSindrome", cita.controlSindrome);
                parametersOleDb[27] = new OleDbParameter("@cveEstatus", cita.cveEstatus);
                parametersOleDb[28] = new OleDbParameter("@fechaActualizacion", cita.fecActualizacion.ToString("dd/MM/yyyy HH:mm:ss"));

                parametersOleDb[29] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);
                parametersOleDb[30] = new OleDbParameter("@cveCita", paciente.cveCita);

                // The update is keyed only by paciente's cvePaciente and cveCita; nothing from
                // cita selects the row.
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);

                return true;
            }

            catch (Exception c)
            {
                c.Message.ToString();
                return false;
            }
        }

        //-----------------------------------------------------------------
        //Obtener datos cita - paso 1-cirugía
        public DataTable obtenerCitaPte1(Paciente paciente)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // Numeric columns holding -1 come back as an empty string instead of the number.
                // For example, peso = -1 gives Apeso = '' while peso = 72.5 gives 72.5. Callers
                // must read the A-prefixed aliases, not the raw column names, for every field
                // wrapped this way, including ArevisPies.
                consulta.Append("SELECT fecCita, fecProxCita, ");
                consulta.Append("IIf(peso = -1, '', peso) AS Apeso, IIF(imc = -1, '', imc) AS Aimc, IIf(cc = -1, '', cc) AS Acc, preobesidad, ");
                consulta.Append("IIf(sistolica = -1, '', sistolica) AS Asistolica, IIf(diastolica = -1, '', diastolica) AS Adiastolica, prehipertenso, ");
                consulta.Append("IIf(glucemia = -1, '', glucemia) AS Aglucemia, cveMedicion, IIf(hbA1c1 = -1,'', hbA1c1) AS AhbA1c1, prediabetico, ");
                consulta.Append("fondoOjo, revisPies As ArevisPies, ");
                consulta.Append("IIf(colesTotal = -1, '', colesTotal) AS  AcolesTotal, IIf(colesLDL = -1,'', colesLDL) AS AcolesLDL, ");
                consulta.Append("IIf(colesHDL = -1, '',colesHDL) AS AcolesHDL, IIf(trigliceridos = -1, '', trigliceridos) AS Atrigliceridos, ");
                // albuminuria is returned as stored, without the -1 mapping applied to creatinina
                // and proteinuria.
                consulta.Append("albuminuria, IIf(creatinina = -1, '', creatinina) AS Acreatinina, IIf(proteinuria = -1, '', proteinuria) AS Aproteinuria, ");
                consulta.Append("controlDM, controlHTA, controlObesidad, controlDislip,  controlSindrome ");
                consulta.Append("FROM DControl WHERE cvePaciente = @cvePaciente AND cveCita = @cveCita");

                parametersOleDb = new OleDbParameter[2];
                // Keyed by the visit pair, so the table has at most one row for a well-formed key
                // and none for a visit not yet saved.
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);
                parametersOleDb[1] = new OleDbParameter("@cveCita", paciente.cveCita);


                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }

            catch (Exception c)
            {
                c.Message.ToString();
            }
     
            return sqlDT;
        }

        //-------------------------------------------------------------------
        //Obtiene el catalogo de tratamientos no farmaco
        public DataTable obtenerCTrataNoFarma()
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // A catalog read with no parameters, sent through EjecutaSPConsulta. It returns
                // every key with its description, in the order the database yields them.
                consulta.Append("SELECT cveTraNoFarma, descripcion FROM CTraNoFarma");

                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }

            catch (Exception c)
            {
                c.Message.ToString();
            }

            return sqlDT;
        }


        //Obtener los tratamientos no farmaco almacenados
        public DataTable obtenerTrataNoFarmaco(Paciente paciente)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // Returns the keys saved for one visit by grabarTratamientoNoFarmaco, one row per
                // list entry.
                consulta.Append("SELECT cveTraNoFarma FROM DTraNoFarma ");
                consulta.Append("WHERE cvePaciente = @cvePaciente AND cveCita = @cveCita");

                parametersOleDb = new OleDbParameter[2];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);
                parametersOleDb[1] = new OleDbParameter("@cveCita", paciente.cveCita);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }

            catch (Exception c)
            {
                c.Message.ToString();
            }

            return sqlDT;
        }

        //-------------------------------------------------------------------
        //Obtiene el catalogo de proteinuria
        public DataTable obtenerProteinuria()
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // Returns the proteinuria catalog, keys and descriptions, with no filter.
                consulta.Append("SELECT cveProteinuria, descripcion FROM CProteinuria");

                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }

            catch (Exception c)
            {
                c.Message.ToString();
            }

            return sqlDT;
        }
        //--------------------------------------------------------------------------------------
        //Actualizar datos cita - paso 2
        public bool actualizarCitaPte2(Citas cita, Paciente paciente)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // Step two touches only its own columns plus fecProxCita and fechaActualizacion,
                // so the measurements written in step one are kept. fecProxCita is written by both
                // steps, and whichever call runs last wins.
                consulta.Append("UPDATE DControl SET gradoTabaco = @gradoTabaco, cveReferencia = @cveReferencia, ");
                consulta.Append("cveMotivoBaja = @cveMotivoBaja, influenza = @influenza, fecProxCita = @fecProxCita, ");
                 consulta.Append("numSesionesGAM = @numSesionesGAM, fechaActualizacion = @fechaActualizacion ");
                consulta.Append("WHERE cvePaciente = @cvePaciente AND cveCita = @cveCita");


                // Nine parameters: the seven SET values in SET order, then the two WHERE keys,
                // matching OleDb's positional binding.
                parametersOleDb = new OleDbParameter[9];
                parametersOleDb[0] = new OleDbParameter("@gradoTabaco", cita.gradoTabaco);
                parametersOleDb[1] = new OleDbParameter("@cveReferencia", cita.referencia);
                parametersOleDb[2] = new OleDbParameter("@cveMotivoBaja", cita.baja);
                parametersOleDb[3] = new OleDbParameter("@influenza", cita.influenza);

                // A year-1000 fecFPC again becomes NULL; otherwise a date-only day/month/year
                // string is sent.
                parametersOleDb[4] = new OleDbParameter("@fecProxCita", cita.fecFPC.Year != 1000 ? (object)cita.fecFPC.ToString("dd/MM/yyyy") : (object)DBNull.Value);

                parametersOleDb[5] = new OleDbParameter("@numSesionesGAM", cita.sesiones);
                parametersOleDb[6] = new OleDbParameter("@fechaActualizacion", cita.fecActualizacion.ToString("dd/MM/yyyy HH:mm:ss"));
                parametersOleDb[7] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);
                parametersOleDb[8] = new OleDbParameter("@cveCita", paciente.cveCita);

                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);

                return true;
            }

            catch (Exception c)
            {
                c.Message.ToString();
                return false;
            }
        }

        //Grabar información del tratamiento farmaco
        public bool grabarTratamientoFarmaco(Citas objCita, Paciente paciente)
        {
            try
            {
                // Runs one INSERT per entry of LtraFarma, each through its own DataConexion. An
                // empty list inserts nothing and returns true.
                for(int i = 0; i < objCita.LtraFarma.Count; i++)
                {
                    consulta = new StringBuilder();
                    datacon = new DataConexion();

                    consulta.Append("INSERT INTO DTraFarma (cvePaciente, cveCita, cveTraFarma, cveTextBox, fecActualizacion, cveEstatus) ");
                    consulta.Append("values (@cvePaciente, @cveCita, @cveTraFarma, @cveTextBox, @fecActualizacion, @cveEstatus)");

                    parametersOleDb = new System.Data.OleDb.OleDbParameter[6];
                    parametersOleDb[0] = new System.Data.OleDb.OleDbParameter("@cvePaciente", paciente.cvePaciente);
                    parametersOleDb[1] = new System.Data.OleDb.OleDbParameter("@cveCita", paciente.cveCita);
                    // Both the drug key and numTextBox are sent as text. numTextBox is stored as
                    // cveTextBox and returned by obtenerTrataFarmaco, so callers can tell which
                    // input each drug came from.
                    parametersOleDb[2] = new System.Data.OleDb.OleDbParameter("@cveTraFarma", objCita.LtraFarma[i].cveFarma.ToString());
                    parametersOleDb[3] = new OleDbParameter("@cveTextBox", objCita.LtraFarma[i].numTextBox.ToString());
                    // The update stamp is the time of this insert, not cita.fecActualizacion, and
                    // the status is fixed at 1.
                    parametersOleDb[4] = new System.Data.OleDb.OleDbParameter("@fecActualizacion", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
                    parametersOleDb[5] = new OleDbParameter("@cveEstatus", 1);

                    datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                }
                return true;
            }

            catch (Exception c)
            {
                c.Message.ToString();
                return false;
            }
        }

        //Grabar información de las complicaciones
        public bool grabarComplicaciones(Citas objCita, Paciente paciente)
        {
            try
            {
                // Runs one INSERT per entry of Lcomplicaciones, with the current time and status
                // 1. An empty list inserts nothing and returns true.
                for (int i = 0; i < objCita.Lcomplicaciones.Count; i++)
                {
                    consulta = new StringBuilder();
                    datacon = new DataConexion();

                    consulta.Append("INSERT INTO DComplicaciones (cvePaciente, cveCita, cveComplicacion, fecActualizacion, cveEstatus) ");
                    consulta.Append("values (@cvePaciente, @cveCita, @cveComplicacion, @fecActualizacion, @cveEstatus)");

                    parametersOleDb = new System.Data.OleDb.OleDbParameter[5];
                    parametersOleDb[0] = new System.Data.OleDb.OleDbParameter("@cvePaciente", paciente.cvePaciente);
                    parametersOleDb[1] = new System.Data.OleDb.OleDbParameter("@cveCita", paciente.cveCita);
                    parametersOleDb[2] = new System.Data.OleDb.OleDbParameter("@cveComplicacion", objCita.Lcomplicaciones[i].cveComplic.ToString());
                    parametersOleDb[3] = new System.Data.OleDb.OleDbParameter("@fecActualizacion", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
                    parametersOleDb[4] = new OleDbParameter("@cveEstatus", 1);

                    datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                }
                return true;
            }

            catch (Exception c)
            {
                c.Message.ToString();
                return false;
            }
        }



        //-----------------------------------------------------------------
        //Obtener datos cita - paso 2-cirugía
        public DataTable obtenerCitaPte2(Paciente paciente)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // cveReferencia, cveMotivoBaja and gradoTabaco come back as an empty string when
                // they hold -1, under A-prefixed aliases. numSesionesGAM and influenza are
                // returned exactly as stored.
                consulta.Append("SELECT numSesionesGAM, influenza, IIf(cveReferencia = -1, '', cveReferencia) AS AcveReferencia, ");
                consulta.Append("IIf(cveMotivoBaja = -1, '', cveMotivoBaja) AS AcveMotivoBaja, IIf(gradoTabaco = -1, '', gradoTabaco) AS AgradoTabaco ");
                consulta.Append("FROM DControl WHERE cvePaciente = @cvePaciente AND cveCita = @cveCita");

                parametersOleDb = new OleDbParameter[2];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);
                parametersOleDb[1] = new OleDbParameter("@cveCita", paciente.cveCita);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }

            catch (Exception c)
            {
                c.Message.ToString();
            }

            return sqlDT;
        }

        //-------------------------------------------------------------------
        //Obtiene el catalogo de complicaciones
        public DataTable obtenerCComplicaciones()
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // Returns the full complications catalog, keys and descriptions, with no filter.
                consulta.Append("SELECT cveComplicacion, descripcion FROM CComplicaciones");

                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }

            catch (Exception c)
            {
                c.Message.ToString();
            }

            return sqlDT;
        }


        //obtener las complicaciones almacenadas
        public DataTable obtenerComplicaciones(Paciente paciente)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // Returns the complication keys saved for the current visit, one row per entry
                // inserted by grabarComplicaciones.
                consulta.Append("SELECT cveComplicacion FROM DComplicaciones ");
                consulta.Append("WHERE cvePaciente = @cvePaciente AND cveCita = @cveCita");

                parametersOleDb = new OleDbParameter[2];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);
                parametersOleDb[1] = new OleDbParameter("@cveCita", paciente.cveCita);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }

            catch (Exception c)
            {
                c.Message.ToString();
            }

            return sqlDT;
        }

        //obtener las complicaciones almacenadas de la cita anterior
        public DataTable obtenerComplicacionesCitaAnterior(Paciente paciente)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // Same query as obtenerComplicaciones.
                consulta.Append("SELECT cveComplicacion FROM DComplicaciones ");
                consulta.Append("WHERE cvePaciente = @cvePaciente AND cveCita = @cveCita");

                parametersOleDb = new OleDbParameter[2];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);
                // Uses the previous cita number, so cveCita 5 reads the complications saved for
                // visit 4. This relies on visits being numbered consecutively, as
                // obtenerConsecutivo produces them.
                parametersOleDb[1] = new OleDbParameter("@cveCita", paciente.cveCita - 1);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }

            catch (Exception c)
            {
                c.Message.ToString();
            }

            return sqlDT;
        }


        //-------------------------------------------------------------------
        //Obtiene el catalogo de tratamientos farmacos por grupo
        public DataTable obtenerCTrataFarmacoxGrupo(int grupo)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // The int grupo is appended as its digits into the WHERE clause rather than passed
                // as a parameter. Results are sorted by cveTraFarma, so each group's drugs come
                // back in key order.
                consulta.Append("SELECT cveTraFarma, descripcion FROM CTraFarma WHERE cveGrupo = ").Append(grupo);
                consulta.Append(" ORDER BY cveTraFarma");                   

                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }

            catch (Exception c)
            {
                c.Message.ToString();
            }

            return sqlDT;
        }

        //obtener tratamientos fármaco almacenadas
        public DataTable obtenerTrataFarmaco(Paciente paciente)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // Returns one row per drug saved for the visit, each with the cveTextBox recorded
                // beside it by grabarTratamientoFarmaco.
                consulta.Append("SELECT cveTraFarma, cveTextBox FROM DTraFarma ");
                consulta.Append("WHERE cvePaciente = @cvePaciente AND cveCita = @cveCita");

                parametersOleDb = new OleDbParameter[2];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);
                parametersOleDb[1] = new OleDbParameter("@cveCita", paciente.cveCita);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }

            catch (Exception c)
            {
                c.Message.ToString();
            }

            return sqlDT;
        }

        //-------------------------------------------------------------------
        //Obtiene la descripción de la tabla de referencia
        public DataTable obtenerDescripReferencia(int clave)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // The int clave is appended as digits. A key with no catalog entry gives an empty
                // table rather than an error.
                consulta.Append("SELECT descripcion FROM CReferencia WHERE cveReferencia = ").Append(clave);

                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }

            catch (Exception c)
            {
                c.Message.ToString();
            }

            return sqlDT;
        }


        //-------------------------------------------------------------------
        //Obtiene la descripción de la tabla motivos de baja
        public DataTable obtenerDescripBja(int clave)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // Same pattern as obtenerDescripReferencia, against the discharge-reason catalog.
                // An unknown key gives an empty table.
                consulta.Append("SELECT descripcion FROM CMotivoBaja WHERE cveMotivoBaja = ").Append(clave);

                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }

            catch (Exception c)
            {
                c.Message.ToString();
            }

            return sqlDT;
        }


        //Obtener los días de las próximas citas
        public DataTable obtenerFecCita(Paciente paciente)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // Returns only fecProxCita for one visit. The table is empty when the visit does
                // not exist and holds DBNull when no next date was stored, because of the
                // year-1000 rule.
                consulta.Append("SELECT fecProxCita FROM DControl ");
                consulta.Append("WHERE cvePaciente = @cvePaciente AND cveCita = @cveCita");

                parametersOleDb = new OleDbParameter[2];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);
                parametersOleDb[1] = new OleDbParameter("@cveCita", paciente.cveCita);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }

            catch (Exception c)
            {
                c.Message.ToString();
            }

            return sqlDT;
        }


        //Actualizar los datos de las listar - tablas relacionadas
        public bool actualizarListas(Citas objCita, Paciente paciente, string tabla)
        {
            
            try
            {
                // Rows of the given table are deleted first and the current list is inserted
                // afterwards; the result of the re-insert is returned.
                if (eliminarRegistrosTabla(paciente, tabla))
                {
                    // tabla decides which list of objCita is re-inserted: DTraNoFarma uses
                    // LtraNoFarma, DTraFarma uses LtraFarma, and DComplicaciones uses
                    // Lcomplicaciones. The names are compared with case-sensitive Equals, so they
                    // must match exactly.
                    if (tabla.Equals("DTraNoFarma"))
                    {
                        return grabarTratamientoNoFarmaco(objCita, paciente);
                    }

                    else if (tabla.Equals("DTraFarma"))
                    {
                        return grabarTratamientoFarmaco(objCita, paciente);
                    }

                    else if (tabla.Equals("DComplicaciones"))
                    {
                        return grabarComplicaciones(objCita, paciente);
                    }
                }
                return true;
            }

            catch (Exception c)
            {
                c.Message.ToString();
                return false;
            }
            
        }

        //Eliminar registros relacionados a ciertos criterios

        public bool eliminarRegistrosTabla(Paciente paciente, string tabla)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // DELETE * FROM is the Access form of DELETE. Every row for the patient and cita
                // in the named table is removed. Deleting zero rows is not an error, so a visit
                // with no rows in that table still returns true.
                consulta.Append("DELETE * FROM ").Append(tabla);
                consulta.Append(" WHERE cvePaciente = @cvePaciente AND cveCita = @cveCita");

                parametersOleDb = new OleDbParameter[2];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);
                // Only the current visit's rows are removed; rows from other citas of the same
                // patient are kept.
                parametersOleDb[1] = new OleDbParameter("@cveCita", paciente.cveCita);

                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }

            catch (Exception c)
            {
                c.Message.ToString();
                return false;
            }
        }

        //-------------------------------------------------------------------
        //Lista de todos los medicamentos
        public DataTable obtenerMedicamentos()
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // Returns the whole drug catalog across every cveGrupo, in ascending key order.
                // obtenerCTrataFarmacoxGrupo returns a single group.
                consulta.Append("SELECT cveTraFarma, descripcion FROM CTraFarma ORDER BY cveTraFarma ASC");                  

                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }

            catch (Exception c)
            {
                c.Message.ToString();
            }

            return sqlDT;
        }

        //obtener los datos del paso 2.2
        //-------------------------------------------------------------------
        //Peso basal
        public DataTable obtenerPesoBasal(Paciente paciente)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // Filters by patient only, with no cita key, so every baseline row the patient has
                // in DBasalObesidad is returned.
                consulta.Append("SELECT peso FROM DBasalObesidad WHERE cvePaciente = @cvePaciente ");

                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }

            catch (Exception c)
            {
                c.Message.ToString();
            }

            return sqlDT;
        }

        
        
        //obtener las fechas de la cita
        public DataTable obtenerFechasCita(Paciente paciente)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // Returns both dates of one visit, whereas obtenerFecCita returns only
                // fecProxCita. fecProxCita may be DBNull here for the same reason.
                consulta.Append("SELECT fecCita, fecProxCita FROM DControl WHERE cvePaciente = @cvePaciente and cveCita = @cveCita ");

                parametersOleDb = new OleDbParameter[2];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", paciente.cvePaciente);
                parametersOleDb[1] = new OleDbParameter("@cveCita", paciente.cveCita);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }

            catch (Exception c)
            {
                c.Message.ToString();
            }

            return sqlDT;
        }
            
    }
}
