/*
 * Reads, inserts, updates and deletes a patient's baseline records in five condition tables
 * (DBasalDM, DBasalHTA, DBasalObesidad, DBasalDislipidemia and DBasalSM), reads first-appointment
 * readings from DControl, and counts how many of those rows a patient has. Each method starts by
 * replacing the consulta builder and the datacon connection object. It then fills the inherited
 * parametersOleDb array and passes the SQL text to EjecutaSPconParametros, or to EjecutaSPConsulta
 * when there is nothing to bind. Query results land in the inherited sqlDT field and are returned
 * from it. All calls on one instance share consulta, datacon, parametersOleDb and sqlDT, so the
 * state of each call lasts only until the next call begins. Writes report true when no exception
 * occurred. Several reads replace sqlDT with an empty DataTable on error, while others leave it as
 * it was.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;

namespace wpf_SIC.App_Code.Business
{
    /// <summary>
    /// Data access for each patient's baseline records of DM, HTA, Obesidad, Dislipidemia and SM,
    /// plus the first-visit readings in DControl. Every method builds a fresh query and connection,
    /// and swallows exceptions.
    /// </summary>
    class bsnBasales:bsn
    {
        /// <summary>
        /// Holds the SQL text under construction. Every method assigns a new StringBuilder before
        /// appending, so fragments from an earlier query never carry into the next one.
        /// </summary>
        private StringBuilder consulta;

        /// <summary>
        /// Empty on purpose in effect: connection, query text and parameters are all created inside
        /// each method, so constructing the object opens nothing and touches no database.
        /// </summary>
        public bsnBasales()
        {

        }

        //Basal DM
        public DataTable obtieneRevisionPies()
        {
            // Returns every row of the CRevisionPies catalogue with its cveRevPies and descripcion
            // columns. Creating the connection and running the query both sit inside the try, so a
            // failure to connect is caught here just like a failing query.
            try
            {
                // A new connection object is created on every call, so no connection state is
                // carried over between queries.
                datacon = new DataConexion();
                // The catalogue query has no WHERE clause and no placeholders, which is why it
                // goes through EjecutaSPConsulta rather than the parameterized call used by every
                // other method in this class.
                consulta = new StringBuilder();
                consulta.Append("SELECT cveRevPies, descripcion FROM CRevisionPies");
                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }
            catch (Exception ex)
            { ex.Message.ToString(); }
            return sqlDT;
        }
        /// <summary>
        /// Returns the patient's DBasalDM rows: six columns shared with the HTA, Obesidad and
        /// Dislipidemia reads, followed by tipo, glucemia, hbA1c1, tipoRevPies and fondoDeOjo. A
        /// patient key that matches nothing yields a table with no rows.
        /// </summary>
        public DataTable obtenerBasalDM(string cvePaciente)
        {
            try
            {
                // Building the query text and creating the connection do not depend on each other.
                // Their order differs between methods with no effect.
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // Each fragment ends in a space (or a comma and a space), so the pieces stay
                // separate words once Append joins them. Dropping that trailing space would fuse
                // two keywords or column names into one invalid token.
                consulta.Append(
                    "select fecIngreso, anioDx, aniosEvoluc, tipoDeteccion, trataFarma, trataNoFarma, ");
                consulta.Append(
                    "tipo, glucemia, hbA1c1, tipoRevPies, fondoDeOjo ");
                consulta.Append(
                    "from DBasalDM  ");
                consulta.Append(
                    "where cvePaciente = @cvePaciente ");

                // One entry is enough because the statement contains exactly one placeholder,
                // @cvePaciente in the WHERE clause.
                parametersOleDb = new OleDbParameter[1];

                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                // The patient key is passed as a parameter, never concatenated into the SQL text.
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception e)
            {
                e.Message.ToString();
                // Replacing sqlDT with a new DataTable that has no columns means an error returns
                // zero rows. By row count alone, that looks the same as a patient with no DM
                // baseline.
                sqlDT = new DataTable();
            }

            return sqlDT;
        }

        //Basal HTA
        public DataTable obtenerBasalHTA(string cvePaciente)
        {
            // Same shape as obtenerBasalDM, but the columns after the six shared ones are
            // sistolica and diastolica from DBasalHTA. The query uses a single bound parameter,
            // the patient key.
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append(
                    "select fecIngreso, anioDx, aniosEvoluc, tipoDeteccion, trataFarma, trataNoFarma, ");
                // sistolica and diastolica are also read from DControl by obtenerBasalHTACita1,
                // under the same column names.
                consulta.Append(
                    "sistolica, diastolica ");
                consulta.Append(
                    "from DBasalHTA  ");
                consulta.Append(
                    "where cvePaciente = @cvePaciente ");

                parametersOleDb = new OleDbParameter[1];

                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception e)
            {
                e.Message.ToString();
                // On error the caller receives an empty, column-less table, so its row count reads
                // as zero just as for a patient without an HTA row.
                sqlDT = new DataTable();
            }

            return sqlDT;
        }
        /// <summary>
        /// Reads blood pressure from DControl instead of DBasalHTA. The filter cveCita = 1 limits
        /// it to the first appointment, giving the first-visit counterpart of the baseline
        /// pressures returned by obtenerBasalHTA.
        /// </summary>
        public DataTable obtenerBasalHTACita1(string cvePaciente)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // DControl also carries weight and lipid columns, which the other two Cita1
                // methods read. This query asks only for the two pressure values.
                consulta.Append(
                    "select sistolica, diastolica from DControl ");
                // cveCita = 1 is written into the SQL as a literal, so the patient key is the only
                // value bound as a parameter.
                consulta.Append(
                    "where cvePaciente = @cvePaciente and cveCita = 1 ");

                parametersOleDb = new OleDbParameter[1];

                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                // If DControl holds more than one cveCita = 1 row for the patient, each one is
                // returned. Nothing in the query limits the result to a single row.
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception e)
            {
                e.Message.ToString();
            }

            return sqlDT;
        }

        //Basal Obesidad
        public DataTable obtenerBasalObesidad(string cvePaciente)
        {
            // Returns the six shared columns plus peso, imc and cc from DBasalObesidad, bound by
            // the single patient-key parameter in the same way as the DM and HTA reads.
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append(
                    "select fecIngreso, anioDx, aniosEvoluc, tipoDeteccion, trataFarma, trataNoFarma, ");
                // These three column names are the same ones obtenerBasalObesidadCita1 reads from
                // DControl, so baseline and first-visit values line up by name.
                consulta.Append("peso, imc, cc ");
                consulta.Append(
                    "from DBasalObesidad  ");
                consulta.Append(
                    "where cvePaciente = @cvePaciente ");

                parametersOleDb = new OleDbParameter[1];

                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception e)
            {
                e.Message.ToString();
                // An error leaves the caller with an empty, column-less table, giving zero rows
                // like a patient without an Obesidad record.
                sqlDT = new DataTable();
            }

            return sqlDT;
        }
        /// <summary>
        /// First-visit counterpart of obtenerBasalObesidad. It reads DControl rather than
        /// DBasalObesidad and returns only peso, imc and cc.
        /// </summary>
        public DataTable obtenerBasalObesidadCita1(string cvePaciente)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // Only the row for appointment 1 is read, which holds weight, BMI and waist (cc)
                // from the first visit.
                consulta.Append(
                    "select peso, imc, cc from DControl ");
                // As in the other Cita1 reads, the appointment number is a literal in the SQL and
                // only the patient key is bound.
                consulta.Append(
                    "where cvePaciente = @cvePaciente and cveCita = 1 ");

                parametersOleDb = new OleDbParameter[1];

                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                // Several cveCita = 1 rows for the same patient would all come back; the query
                // does not collapse them.
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception e)
            {
                e.Message.ToString();
            }

            return sqlDT;
        }

        //Basal Dislipidemia
        public DataTable obtenerBasalDislipidemia(string cvePaciente)
        {
            // Returns the six shared columns plus colesTotal, colesLDL, colesHDL and trigliceridos
            // from DBasalDislipidemia for the given patient key.
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append(
                    "select fecIngreso, anioDx, aniosEvoluc, tipoDeteccion, trataFarma, trataNoFarma, ");
                // These four lipid columns use the same names as the ones
                // obtenerBasalDislipidemiaCita1 reads from DControl.
                consulta.Append(
                    "colesTotal, colesLDL, colesHDL, trigliceridos ");
                consulta.Append(
                    "from DBasalDislipidemia  ");
                consulta.Append(
                    "where cvePaciente = @cvePaciente ");

                parametersOleDb = new OleDbParameter[1];

                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception e)
            {
                e.Message.ToString();
                // An error yields an empty, column-less table, with zero rows as for a patient
                // without a Dislipidemia record.
                sqlDT = new DataTable();
            }

            return sqlDT;
        }
        /// <summary>
        /// First-visit counterpart of obtenerBasalDislipidemia. It reads the same four lipid
        /// columns from DControl, limited to appointment 1.
        /// </summary>
        public DataTable obtenerBasalDislipidemiaCita1(string cvePaciente)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // Only the row for appointment 1 is read, which holds the lipid panel from the
                // first visit.
                consulta.Append(
                    "select colesTotal, colesLDL, colesHDL, trigliceridos from DControl ");
                // cveCita = 1 is a literal, so one parameter, the patient key, is all the
                // statement binds.
                consulta.Append(
                    "where cvePaciente = @cvePaciente and cveCita = 1 ");

                parametersOleDb = new OleDbParameter[1];

                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                // The result holds one row per matching DControl row, so duplicate
                // first-appointment rows would all appear.
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception e)
            {
                e.Message.ToString();
            }

            return sqlDT;
        }

        //Basal Sindrome Metabolico
        public DataTable obtenerBasalSM(string cvePaciente)
        {
            // Reads only fecIngreso, anioDx and aniosEvoluc from DBasalSM. These are the same
            // three data columns, besides the timestamps, that grabarBasalSM writes.
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append(
                    "select fecIngreso, anioDx, aniosEvoluc ");
                consulta.Append(
                    "from DBasalSM  ");
                consulta.Append(
                    "where cvePaciente = @cvePaciente ");

                parametersOleDb = new OleDbParameter[1];

                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception e)
            {
                e.Message.ToString();
                // An error yields an empty, column-less table, so the row count reads zero as for
                // a patient with no SM record.
                sqlDT = new DataTable();
            }

            return sqlDT;
        }

        //Grabar DM
        public Boolean grabarBasalDM(Entidades.BBasalDM objBasalDM, string cvePaciente)
        {
            // Inserts one DBasalDM row built from the entity's fields. It does not look for an
            // existing row first, so calling it twice adds a second row unless the database itself
            // refuses the duplicate.
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // In this column list tipo comes third, right after fecIngreso. The SET list in
                // actualizarBasalDM places tipo after trataNoFarma, so each parameter array has to
                // follow its own statement's order.
                consulta.Append("INSERT INTO DBasalDM (cvePaciente, fecIngreso, tipo, anioDx, aniosEvoluc, ");
                consulta.Append("tipoDeteccion, trataFarma, trataNoFarma, glucemia, hbA1c1, tipoRevPies, fondoDeOjo, ");
                consulta.Append("fecCaptura, fecActualizacion) ");

                consulta.Append("values (@cvePaciente, @fecIngreso, @tipo, @anioDx, @aniosEvoluc, ");
                consulta.Append("@tipoDeteccion, @trataFarma, @trataNoFarma, @glucemia, @hbA1c1, @tipoRevPies, @fondoDeOjo, ");
                consulta.Append("@fecCaptura, @fecActualizacion) ");

                // Fourteen entries, one for each placeholder in the VALUES list. Writing past
                // index 13 would raise IndexOutOfRangeException, which the catch turns into a
                // false return.
                parametersOleDb = new OleDbParameter[14];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                // OLE DB binds parameters by position, not by name, so this array must follow the
                // order of the placeholders in the VALUES list exactly. A fecIngreso whose year is
                // 1000 is written as NULL; any other date is sent as a "dd/MM/yyyy" string.
                parametersOleDb[1] = new OleDbParameter("@fecIngreso", objBasalDM.fecIngreso.Year != 1000 ? objBasalDM.fecIngreso.ToString("dd/MM/yyyy") : (object)DBNull.Value);
                // Entity and column names differ in several places: tipoDM goes to tipo, aniosEvol
                // to aniosEvoluc, hbA1c to hbA1c1, revPies to tipoRevPies and fondoOjo to
                // fondoDeOjo. Match by position and column, not by the entity's field name.
                parametersOleDb[2] = new OleDbParameter("@tipo", objBasalDM.tipoDM);
                // anioDx and aniosEvoluc are both stored exactly as given. Nothing here works out
                // one from the other or from fecIngreso.
                parametersOleDb[3] = new OleDbParameter("@anioDx", objBasalDM.anioDx);
                parametersOleDb[4] = new OleDbParameter("@aniosEvoluc", objBasalDM.aniosEvol);
                parametersOleDb[5] = new OleDbParameter("@tipoDeteccion", objBasalDM.tipoDeteccion);
                parametersOleDb[6] = new OleDbParameter("@trataFarma", objBasalDM.trataFarma);
                parametersOleDb[7] = new OleDbParameter("@trataNoFarma", objBasalDM.trataNoFarma);
                parametersOleDb[8] = new OleDbParameter("@glucemia", objBasalDM.glucemia);
                parametersOleDb[9] = new OleDbParameter("@hbA1c1", objBasalDM.hbA1c);
                parametersOleDb[10] = new OleDbParameter("@tipoRevPies", objBasalDM.revPies);
                parametersOleDb[11] = new OleDbParameter("@fondoDeOjo", objBasalDM.fondoOjo);
                // Timestamps are sent as "dd/MM/yyyy HH:mm:ss" strings, so the database has to
                // read them in day-first order. For example, 3 February reads as "03/02/...".
                parametersOleDb[12] = new OleDbParameter("@fecCaptura", objBasalDM.fecCaptura.ToString("dd/MM/yyyy HH:mm:ss"));
                // fecActualizacion is written on insert too, taken from the entity rather than
                // from the current clock. A new row therefore carries whatever update time the
                // caller set.
                parametersOleDb[13] = new OleDbParameter("@fecActualizacion", objBasalDM.fecActualizacion.ToString("dd/MM/yyyy HH:mm:ss"));

                // True only means the insert ran without throwing. Any exception is swallowed and
                // turned into false.
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception e)
            {
                e.Message.ToString();
                return false;
            }
        }

        //Grabar HTA
        public Boolean grabarBasalHTA(Entidades.BBasalHTA objBasalHTA, string cvePaciente)
        {
            // Inserts one DBasalHTA row with the shared columns plus sistolica and diastolica.
            // Like the DM insert, it does not check whether the patient already has a row.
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

                // Eleven entries: the patient key, fecIngreso, five shared values (anioDx through
                // trataNoFarma), the two pressure values and the two timestamps, 1+1+5+2+2.
                parametersOleDb = new OleDbParameter[11];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                // The array order must match the VALUES list, because OLE DB binds by position. A
                // fecIngreso with year 1000 is stored as NULL.
                parametersOleDb[1] = new OleDbParameter("@fecIngreso", objBasalHTA.fecIngreso.Year != 1000 ? objBasalHTA.fecIngreso.ToString("dd/MM/yyyy") : (object)DBNull.Value);
                parametersOleDb[2] = new OleDbParameter("@anioDx", objBasalHTA.anioDx);
                parametersOleDb[3] = new OleDbParameter("@aniosEvoluc", objBasalHTA.aniosEvol);
                parametersOleDb[4] = new OleDbParameter("@tipoDeteccion", objBasalHTA.tipoDeteccion);
                parametersOleDb[5] = new OleDbParameter("@trataFarma", objBasalHTA.trataFarma);
                parametersOleDb[6] = new OleDbParameter("@trataNoFarma", objBasalHTA.trataNoFarma);
                parametersOleDb[7] = new OleDbParameter("@sistolica", objBasalHTA.sistolica);
                parametersOleDb[8] = new OleDbParameter("@diastolica", objBasalHTA.diastolica);
                // Both timestamps use the same day-first format with seconds that the DM insert
                // uses, so rows from either table are stored in one layout.
                parametersOleDb[9] = new OleDbParameter("@fecCaptura", objBasalHTA.fecCaptura.ToString("dd/MM/yyyy HH:mm:ss"));
                parametersOleDb[10] = new OleDbParameter("@fecActualizacion", objBasalHTA.fecActualizacion.ToString("dd/MM/yyyy HH:mm:ss"));

                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception e)
            {
                e.Message.ToString();
                return false;
            }
        }

        //Grabar Obesidad
        public Boolean grabarBasalObesidad(Entidades.BBasalObesidad objBasalObes, string cvePaciente)
        {
            // Inserts one DBasalObesidad row with the shared columns plus peso, imc and cc,
            // without checking for an existing row.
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

                // Twelve entries: key, fecIngreso, five shared values, the three body measures and
                // two timestamps, 1+1+5+3+2.
                parametersOleDb = new OleDbParameter[12];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                // The array order must match the VALUES list, because OLE DB binds by position. A
                // fecIngreso with year 1000 is stored as NULL.
                parametersOleDb[1] = new OleDbParameter("@fecIngreso", objBasalObes.fecIngreso.Year != 1000 ? objBasalObes.fecIngreso.ToString("dd/MM/yyyy") : (object)DBNull.Value);
                parametersOleDb[2] = new OleDbParameter("@anioDx", objBasalObes.anioDx);
                parametersOleDb[3] = new OleDbParameter("@aniosEvoluc", objBasalObes.aniosEvol);
                parametersOleDb[4] = new OleDbParameter("@tipoDeteccion", objBasalObes.tipoDeteccion);
                parametersOleDb[5] = new OleDbParameter("@trataFarma", objBasalObes.trataFarma);
                parametersOleDb[6] = new OleDbParameter("@trataNoFarma", objBasalObes.trataNoFarma);
                parametersOleDb[7] = new OleDbParameter("@peso", objBasalObes.peso);
                // imc is stored as the entity supplies it. Nothing here computes it from peso, so
                // the two can disagree if the caller passes inconsistent values.
                parametersOleDb[8] = new OleDbParameter("@imc", objBasalObes.imc);
                parametersOleDb[9] = new OleDbParameter("@cc", objBasalObes.cc);
                parametersOleDb[10] = new OleDbParameter("@fecCaptura", objBasalObes.fecCaptura.ToString("dd/MM/yyyy HH:mm:ss"));
                parametersOleDb[11] = new OleDbParameter("@fecActualizacion", objBasalObes.fecActualizacion.ToString("dd/MM/yyyy HH:mm:ss"));

                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception e)
            {
                e.Message.ToString();
                return false;
            }
        }

        //Grabar Dislipidemia
        public Boolean grabarBasalDislipidemia(Entidades.BBasalDislipidemia objBasalDislip, string cvePaciente)
        {
            // Inserts one DBasalDislipidemia row with the shared columns plus the four lipid
            // values. Like the other inserts, it does no existence check.
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("INSERT INTO DBasalDislipidemia (cvePaciente, fecIngreso, anioDx, aniosEvoluc, ");
                consulta.Append("tipoDeteccion, trataFarma, trataNoFarma, colesTotal, colesLDL, colesHDL, trigliceridos, ");
                consulta.Append("fecCaptura, fecActualizacion) ");

                consulta.Append("values (@cvePaciente, @fecIngreso, @anioDx, @aniosEvoluc, ");
                consulta.Append("@tipoDeteccion, @trataFarma, @trataNoFarma, @colesTotal, @colesLDL, @colesHDL, @trigliceridos, ");
                consulta.Append("@fecCaptura, @fecActualizacion) ");

                // Thirteen entries: key, fecIngreso, five shared values, four lipid values and two
                // timestamps, 1+1+5+4+2.
                parametersOleDb = new OleDbParameter[13];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                // The array order must match the VALUES list, because OLE DB binds by position. A
                // fecIngreso with year 1000 is stored as NULL.
                parametersOleDb[1] = new OleDbParameter("@fecIngreso", objBasalDislip.fecIngreso.Year != 1000 ? objBasalDislip.fecIngreso.ToString("dd/MM/yyyy") : (object)DBNull.Value);
                parametersOleDb[2] = new OleDbParameter("@anioDx", objBasalDislip.anioDx);
                parametersOleDb[3] = new OleDbParameter("@aniosEvoluc", objBasalDislip.aniosEvol);
                parametersOleDb[4] = new OleDbParameter("@tipoDeteccion", objBasalDislip.tipoDeteccion);
                parametersOleDb[5] = new OleDbParameter("@trataFarma", objBasalDislip.trataFarma);
                parametersOleDb[6] = new OleDbParameter("@trataNoFarma", objBasalDislip.trataNoFarma);
                // The entity fields colesterolTotal, colesterolLDL and colesterolHDL map to the
                // shortened columns colesTotal, colesLDL and colesHDL.
                parametersOleDb[7] = new OleDbParameter("@colesTotal", objBasalDislip.colesterolTotal);
                parametersOleDb[8] = new OleDbParameter("@colesLDL", objBasalDislip.colesterolLDL);
                parametersOleDb[9] = new OleDbParameter("@colesHDL", objBasalDislip.colesterolHDL);
                parametersOleDb[10] = new OleDbParameter("@trigliceridos", objBasalDislip.trigliceridos);
                parametersOleDb[11] = new OleDbParameter("@fecCaptura", objBasalDislip.fecCaptura.ToString("dd/MM/yyyy HH:mm:ss"));
                parametersOleDb[12] = new OleDbParameter("@fecActualizacion", objBasalDislip.fecActualizacion.ToString("dd/MM/yyyy HH:mm:ss"));

                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception e)
            {
                e.Message.ToString();
                return false;
            }
        }

        //Grabar Sindrome Metabolico
        public Boolean grabarBasalSM(Entidades.BBasalSM objBasalSM, string cvePaciente)
        {
            // Inserts the patient's DBasalSM row. The insert does not look for an earlier row, and
            // existeRegistroSM reports how many already exist.
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // This stores only the dates and the diagnosis years. SM has no lab columns.
                consulta.Append("INSERT INTO DBasalSM (cvePaciente, fecIngreso, anioDx, aniosEvoluc, fecCaptura, fecActualizacion) ");

                consulta.Append("values (@cvePaciente, @fecIngreso, @anioDx, @aniosEvoluc, @fecCaptura, @fecActualizacion) ");

                // Six entries: key, fecIngreso, anioDx, aniosEvoluc and the two timestamps.
                parametersOleDb = new OleDbParameter[6];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);
                // This date is always formatted as "dd/MM/yyyy", with no year-1000 check, so this
                // insert never stores a NULL fecIngreso.
                parametersOleDb[1] = new OleDbParameter("@fecIngreso", objBasalSM.fecIngreso.ToString("dd/MM/yyyy"));
                parametersOleDb[2] = new OleDbParameter("@anioDx", objBasalSM.anioDx);
                parametersOleDb[3] = new OleDbParameter("@aniosEvoluc", objBasalSM.aniosEvol);
                // The capture and update timestamps use the same "dd/MM/yyyy HH:mm:ss" layout as
                // the other inserts.
                parametersOleDb[4] = new OleDbParameter("@fecCaptura", objBasalSM.fecCaptura.ToString("dd/MM/yyyy HH:mm:ss"));
                parametersOleDb[5] = new OleDbParameter("@fecActualizacion", objBasalSM.fecActualizacion.ToString("dd/MM/yyyy HH:mm:ss"));

                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception e)
            {
                e.Message.ToString();
                return false;
            }
        }

        //Actualizar DM
        public Boolean actualizarBasalDM(Entidades.BBasalDM objBasalDM, string cvePaciente)
        {
            // Overwrites the patient's DBasalDM values with those of the entity. fecCaptura is
            // left out of the SET list, so the original capture time survives every update.
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("update DBasalDM ");
                consulta.Append("set fecIngreso = @fecIngreso, anioDx = @anioDx, aniosEvoluc = @aniosEvoluc, ");
                consulta.Append("tipoDeteccion = @tipoDeteccion, trataFarma = @trataFarma, trataNoFarma = @trataNoFarma, ");
                consulta.Append("tipo = @tipo, glucemia = @glucemia, hbA1c1 = @hbA1c1, tipoRevPies = @tipoRevPies, fondoDeOjo = @fondoDeOjo, ");
                consulta.Append("fecActualizacion = @fecActualizacion ");
                consulta.Append("where cvePaciente = @cvePaciente ");

                // Thirteen entries: twelve SET values (fecIngreso through fecActualizacion) plus
                // the key for the WHERE clause.
                parametersOleDb = new OleDbParameter[13];
                // Because OLE DB binds by position, @fecIngreso comes first and @cvePaciente last
                // here, matching the SET list and then the WHERE clause. Reordering these entries
                // would write values into the wrong columns. A year of 1000 becomes NULL, as on
                // insert.
                parametersOleDb[0] = new OleDbParameter("@fecIngreso", objBasalDM.fecIngreso.Year != 1000 ? objBasalDM.fecIngreso.ToString("dd/MM/yyyy") : (object)DBNull.Value);
                parametersOleDb[1] = new OleDbParameter("@anioDx", objBasalDM.anioDx);
                parametersOleDb[2] = new OleDbParameter("@aniosEvoluc", objBasalDM.aniosEvol);
                parametersOleDb[3] = new OleDbParameter("@tipoDeteccion", objBasalDM.tipoDeteccion);
                parametersOleDb[4] = new OleDbParameter("@trataFarma", objBasalDM.trataFarma);
                parametersOleDb[5] = new OleDbParameter("@trataNoFarma", objBasalDM.trataNoFarma);
                // Here tipo follows trataNoFarma, not fecIngreso as in the insert, because this
                // array follows this statement's SET order.
                parametersOleDb[6] = new OleDbParameter("@tipo", objBasalDM.tipoDM);
                parametersOleDb[7] = new OleDbParameter("@glucemia", objBasalDM.glucemia);
                parametersOleDb[8] = new OleDbParameter("@hbA1c1", objBasalDM.hbA1c);
                parametersOleDb[9] = new OleDbParameter("@tipoRevPies", objBasalDM.revPies);
                parametersOleDb[10] = new OleDbParameter("@fondoDeOjo", objBasalDM.fondoOjo);
                // fecActualizacion is the only timestamp refreshed, and it comes from the entity
                // rather than the clock.
                parametersOleDb[11] = new OleDbParameter("@fecActualizacion", objBasalDM.fecActualizacion.ToString("dd/MM/yyyy HH:mm:ss"));
                parametersOleDb[12] = new OleDbParameter("@cvePaciente", cvePaciente);

                // The WHERE clause matches every DBasalDM row of the patient. True is returned
                // even when no row matched, so an update never creates a row.
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception e)
            {
                e.Message.ToString();
                return false;
            }
        }

        //Actualizar HTA
        public Boolean actualizarBasalHTA(Entidades.BBasalHTA objBasalHTA, string cvePaciente)
        {
            // Overwrites the patient's DBasalHTA values. fecCaptura is not in the SET list and
            // keeps its stored value.
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("update DBasalHTA ");
                // This fragment ends in a comma with no space before the next fragment's
                // trataFarma. The comma alone separates the two assignments, so the joined text
                // stays valid.
                consulta.Append("set fecIngreso = @fecIngreso, anioDx = @anioDx, aniosEvoluc = @aniosEvoluc, tipoDeteccion = @tipoDeteccion,");
                consulta.Append("trataFarma = @trataFarma, trataNoFarma = @trataNoFarma, sistolica = @sistolica, diastolica = @diastolica, ");
                consulta.Append("fecActualizacion = @fecActualizacion ");
                consulta.Append("where cvePaciente = @cvePaciente ");

                // Ten entries: nine SET values (fecIngreso through fecActualizacion) followed by
                // the key.
                parametersOleDb = new OleDbParameter[10];
                // Positional binding: this order follows the SET list, with @cvePaciente last for
                // the WHERE clause. A fecIngreso with year 1000 is stored as NULL.
                parametersOleDb[0] = new OleDbParameter("@fecIngreso", objBasalHTA.fecIngreso.Year != 1000 ? objBasalHTA.fecIngreso.ToString("dd/MM/yyyy") : (object)DBNull.Value);
                parametersOleDb[1] = new OleDbParameter("@anioDx", objBasalHTA.anioDx);
                parametersOleDb[2] = new OleDbParameter("@aniosEvoluc", objBasalHTA.aniosEvol);
                parametersOleDb[3] = new OleDbParameter("@tipoDeteccion", objBasalHTA.tipoDeteccion);
                parametersOleDb[4] = new OleDbParameter("@trataFarma", objBasalHTA.trataFarma);
                parametersOleDb[5] = new OleDbParameter("@trataNoFarma", objBasalHTA.trataNoFarma);
                parametersOleDb[6] = new OleDbParameter("@sistolica", objBasalHTA.sistolica);
                parametersOleDb[7] = new OleDbParameter("@diastolica", objBasalHTA.diastolica);
                parametersOleDb[8] = new OleDbParameter("@fecActualizacion", objBasalHTA.fecActualizacion.ToString("dd/MM/yyyy HH:mm:ss"));
                parametersOleDb[9] = new OleDbParameter("@cvePaciente", cvePaciente);

                // This updates every DBasalHTA row of the patient. True is returned even if none
                // matched.
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception e)
            {
                e.Message.ToString();
                return false;
            }
        }

        //Actualizar Obesidad
        public Boolean actualizarBasalObesidad(Entidades.BBasalObesidad objBasalObes, string cvePaciente)
        {
            // Overwrites the patient's DBasalObesidad values. fecCaptura is not part of the
            // update.
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("update DBasalObesidad ");
                consulta.Append("set fecIngreso = @fecIngreso, anioDx = @anioDx, aniosEvoluc = @aniosEvoluc, ");
                consulta.Append("tipoDeteccion = @tipoDeteccion, trataFarma = @trataFarma, trataNoFarma = @trataNoFarma, ");
                consulta.Append("peso = @peso, imc = @imc, cc = @cc, fecActualizacion = @fecActualizacion ");
                // This final fragment has no trailing space, so anything appended after it would
                // run straight into the placeholder name.
                consulta.Append("where cvePaciente = @cvePaciente");

                // Eleven entries: ten SET values, namely six shared ones, peso, imc, cc and
                // fecActualizacion, plus the key.
                parametersOleDb = new OleDbParameter[11];
                // Positional binding: the order matches SET peso, imc, cc and then the WHERE key.
                // A fecIngreso with year 1000 is stored as NULL.
                parametersOleDb[0] = new OleDbParameter("@fecIngreso", objBasalObes.fecIngreso.Year != 1000 ? objBasalObes.fecIngreso.ToString("dd/MM/yyyy") : (object)DBNull.Value);
                parametersOleDb[1] = new OleDbParameter("@anioDx", objBasalObes.anioDx);
                parametersOleDb[2] = new OleDbParameter("@aniosEvoluc", objBasalObes.aniosEvol);
                parametersOleDb[3] = new OleDbParameter("@tipoDeteccion", objBasalObes.tipoDeteccion);
                parametersOleDb[4] = new OleDbParameter("@trataFarma", objBasalObes.trataFarma);
                parametersOleDb[5] = new OleDbParameter("@trataNoFarma", objBasalObes.trataNoFarma);
                parametersOleDb[6] = new OleDbParameter("@peso", objBasalObes.peso);
                parametersOleDb[7] = new OleDbParameter("@imc", objBasalObes.imc);
                parametersOleDb[8] = new OleDbParameter("@cc", objBasalObes.cc);
                parametersOleDb[9] = new OleDbParameter("@fecActualizacion", objBasalObes.fecActualizacion.ToString("dd/MM/yyyy HH:mm:ss"));
                parametersOleDb[10] = new OleDbParameter("@cvePaciente", cvePaciente);

                // This updates every DBasalObesidad row of the patient. True is returned even if
                // none matched.
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception e)
            {
                e.Message.ToString();
                return false;
            }
        }

        //Actualizar Dislipidemia
        public Boolean actualizarBasalDislipidemia(Entidades.BBasalDislipidemia objBasalDislip, string cvePaciente)
        {
            // Overwrites the patient's DBasalDislipidemia values. fecCaptura is not touched.
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();
            
                consulta.Append("update DBasalDislipidemia ");
                consulta.Append("set fecIngreso = @fecIngreso, anioDx = @anioDx, aniosEvoluc = @aniosEvoluc, ");
                consulta.Append("tipoDeteccion = @tipoDeteccion, trataFarma = @trataFarma, trataNoFarma = @trataNoFarma, ");
                consulta.Append("colesTotal = @colesTotal, colesLDL = @colesLDL, colesHDL = @colesHDL, trigliceridos = @trigliceridos,  ");
                consulta.Append("fecActualizacion = @fecActualizacion ");
                consulta.Append("where cvePaciente = @cvePaciente");

                // Twelve entries: six shared values, four lipid values and fecActualizacion make
                // eleven SET values, with the key as the twelfth.
                parametersOleDb = new OleDbParameter[12];
                // Positional binding: the four lipid values keep the column order of the SET list,
                // and @cvePaciente stays last. A fecIngreso with year 1000 is stored as NULL.
                parametersOleDb[0] = new OleDbParameter("@fecIngreso", objBasalDislip.fecIngreso.Year != 1000 ? objBasalDislip.fecIngreso.ToString("dd/MM/yyyy") : (object)DBNull.Value);
                parametersOleDb[1] = new OleDbParameter("@anioDx", objBasalDislip.anioDx);
                parametersOleDb[2] = new OleDbParameter("@aniosEvoluc", objBasalDislip.aniosEvol);
                parametersOleDb[3] = new OleDbParameter("@tipoDeteccion", objBasalDislip.tipoDeteccion);
                parametersOleDb[4] = new OleDbParameter("@trataFarma", objBasalDislip.trataFarma);
                parametersOleDb[5] = new OleDbParameter("@trataNoFarma", objBasalDislip.trataNoFarma);
                parametersOleDb[6] = new OleDbParameter("@colesTotal", objBasalDislip.colesterolTotal);
                parametersOleDb[7] = new OleDbParameter("@colesLDL", objBasalDislip.colesterolLDL);
                parametersOleDb[8] = new OleDbParameter("@colesHDL", objBasalDislip.colesterolHDL);
                parametersOleDb[9] = new OleDbParameter("@trigliceridos", objBasalDislip.trigliceridos);
                parametersOleDb[10] = new OleDbParameter("@fecActualizacion", objBasalDislip.fecActualizacion.ToString("dd/MM/yyyy HH:mm:ss"));
                parametersOleDb[11] = new OleDbParameter("@cvePaciente", cvePaciente);

                // This updates every DBasalDislipidemia row of the patient. True is returned even
                // if none matched.
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception e)
            {
                e.Message.ToString();
                return false;
            }
        }

        //Actualizar Sindrome Metabolico
        public Boolean actualizarBasalSM(Entidades.BBasalSM objBasalSM, string cvePaciente)
        {
            // Overwrites fecIngreso, anioDx, aniosEvoluc and fecActualizacion on the patient's
            // DBasalSM rows. fecCaptura keeps its stored value.
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("update DBasalSM ");
                consulta.Append("set fecIngreso = @fecIngreso, anioDx = @anioDx, aniosEvoluc = @aniosEvoluc, fecActualizacion = @fecActualizacion ");
                consulta.Append("where cvePaciente = @cvePaciente");

                // Five entries: the four SET values in order, then the key.
                parametersOleDb = new OleDbParameter[5];
                // Unlike the other conditions, this date is always formatted, with no year-1000
                // check, so a NULL fecIngreso can never be written here.
                parametersOleDb[0] = new OleDbParameter("@fecIngreso", objBasalSM.fecIngreso.ToString("dd/MM/yyyy"));
                parametersOleDb[1] = new OleDbParameter("@anioDx", objBasalSM.anioDx);
                parametersOleDb[2] = new OleDbParameter("@aniosEvoluc", objBasalSM.aniosEvol);
                parametersOleDb[3] = new OleDbParameter("@fecActualizacion", objBasalSM.fecActualizacion.ToString("dd/MM/yyyy HH:mm:ss"));
                parametersOleDb[4] = new OleDbParameter("@cvePaciente", cvePaciente);

                // This updates every DBasalSM row of the patient. True is returned even if none
                // matched.
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception e)
            {
                e.Message.ToString();
                return false;
            }
        }

        //Verificar si existe registro en DBasalSM
        public DataTable existeRegistroSM(string cvePaciente)
        {
            // Returns the count as a DataTable, not a number, so the caller reads Rows[0][0]
            // itself. On error it gets an empty table with no row at index 0.
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // The result is a one-row table holding the count. 0 means no SM record exists.
                consulta.Append("select count(*) from DBasalSM where cvePaciente = @cvePaciente");

                // count(*) has no alias in this query, so the result column is best read by
                // position rather than by name.
                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception e)
            {
                e.Message.ToString();
                sqlDT = new DataTable();
            }

            return sqlDT;
        }

        //Eliminar Sindrome Metabolico de DBasalSM
        public Boolean eliminarSindromeMetabolico(string cvePaciente)
        {
            // Deletes only the SM baseline. The patient's DM, HTA, Obesidad, Dislipidemia and
            // DControl rows are left as they are.
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // This removes all DBasalSM rows of the patient. True is returned even when there
                // was nothing to delete.
                consulta.Append("delete from DBasalSM where cvePaciente = @cvePaciente");

                parametersOleDb = new OleDbParameter[1];
                // The key is the only filter, so when the patient has several DBasalSM rows they
                // are all deleted together. The statement cannot target just one of them.
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);

                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception e)
            {
                e.Message.ToString();
                return false;
            }
        }

        //Esta en Sindrome Metabolico
        public DataTable esSindromeMetabolico(string cvePaciente)
        {
            // Returns a one-row table with a total column. No threshold is applied here, and the
            // method only reports the summed count.
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // This adds the row counts of the four condition tables, excluding DBasalSM. For
                // example, a patient with one DM row and one HTA row gets total = 2. A patient
                // with no rows gets 0.
                consulta.Append("select SUM(sm) as total from (");

                // All four branches use the same placeholder name, @cvePaciente, and only one
                // parameter is supplied for it below.
                consulta.Append("select count(*) as sm from DBasalDM where cvePaciente = @cvePaciente ");
                consulta.Append("union all ");

                consulta.Append("select count(*) as sm from DBasalHTA where cvePaciente = @cvePaciente ");
                consulta.Append("union all ");

                consulta.Append("select count(*) as sm from DBasalObesidad where cvePaciente = @cvePaciente ");
                consulta.Append("union all ");

                // The closing parenthesis ends the derived table. SUM then folds the four
                // single-row counts into one row, so the result always has exactly one row when
                // the query succeeds.
                consulta.Append("select count(*) as sm from DBasalDislipidemia where cvePaciente = @cvePaciente )");

                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception e)
            {
                e.Message.ToString();
                sqlDT = new DataTable();
            }

            return sqlDT;
        }

        //Obtener las fechas de ingreso
        public DataTable obtenerFechasIngreso(string cvePaciente)
        {
            // Gathers the entry dates into one column named fecIngreso, which takes its name from
            // the first branch of the union.
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // UNION ALL returns one fecIngreso per row from DM, HTA and Obesidad only,
                // duplicates kept. With no ORDER BY, the row order is not fixed.
                consulta.Append("select fecIngreso from DBasalDM where cvePaciente = @cvePaciente union all ");
                consulta.Append("select fecIngreso from DBasalHTA where cvePaciente = @cvePaciente union all ");
                consulta.Append("select fecIngreso from DBasalObesidad where cvePaciente = @cvePaciente ");

                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);

                // A fecIngreso stored as NULL, which the inserts write for the year-1000 case,
                // comes back as DBNull in its row rather than being dropped.
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception e)
            {
                e.Message.ToString();
            }

            return sqlDT;
        }

        //Obtener los años de diagnóstico
        public DataTable obtenerFechasIngresoAnioDX(string cvePaciente)
        {
            // Returns diagnosis years, not dates, in a single column named fec. The alias set on
            // the first branch names the column for the whole union.
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // An anioDx of -1 is reported as 0. For example, stored rows of 2015 and -1 return
                // 2015 and 0. Dislipidemia and SM rows are not included.
                consulta.Append("select iif(anioDx = -1,0,anioDx) as fec from DBasalDM where cvePaciente = @cvePaciente union all ");
                consulta.Append("select iif(anioDx = -1,0,anioDx) as fec from DBasalHTA where cvePaciente = @cvePaciente union all ");
                consulta.Append("select iif(anioDx = -1,0,anioDx) as fec from DBasalObesidad where cvePaciente = @cvePaciente ");

                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);

                // The union keeps one row per matching baseline row, so a patient with DM and HTA
                // rows both diagnosed in 2015 gets two rows holding 2015.
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception e)
            {
                e.Message.ToString();
            }

            return sqlDT;
        }

        //Obtener si el paciente esta en algun padecimiento
        public int tieneAlMenosUnPadecimiento(string cvePaciente)
        {
            // This stays 0 unless the count is read successfully.
            int respuesta = 0;
            // Returns the summed row count across all five condition tables as an int, so any
            // value above 0 means at least one baseline row exists.
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // This is the same sum as esSindromeMetabolico, plus DBasalSM. A patient present
                // only in DBasalSM gets 1.
                consulta.Append("select SUM(sm) as total from (");

                consulta.Append("select count(*) as sm from DBasalDM where cvePaciente = @cvePaciente ");
                consulta.Append("union all ");

                consulta.Append("select count(*) as sm from DBasalHTA where cvePaciente = @cvePaciente ");
                consulta.Append("union all ");

                consulta.Append("select count(*) as sm from DBasalObesidad where cvePaciente = @cvePaciente ");
                consulta.Append("union all ");

                consulta.Append("select count(*) as sm from DBasalDislipidemia where cvePaciente = @cvePaciente ");
                consulta.Append("union all ");

                consulta.Append("select count(*) as sm from DBasalSM where cvePaciente = @cvePaciente )");

                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);

                // SUM over five single-row counts always produces one row, so Rows[0] exists
                // whenever the query itself ran. ToString followed by Convert.ToInt32 turns the
                // stored number into an int.
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                // The single row holds the summed count. If the query or the conversion throws,
                // the method returns the initial 0, so a failure reads the same as "no condition".
                respuesta = Convert.ToInt32(sqlDT.Rows[0][0].ToString());
            }
            catch (Exception e)
            {
                e.Message.ToString();
            }

            return respuesta;
        }

        /// <summary>
        /// Returns the number of DControl rows for the patient as an int. For example, a patient
        /// with rows for appointments 1 and 2 gets 2.
        /// </summary>
        public int registroEnTablas(string cvePaciente)
        {
            // This stays 0 unless the count is read successfully, so a failure reads the same as
            // "no control rows".
            int respuesta = 0;
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // This counts every DControl row for the patient across all appointments.
                consulta.Append("select count(*) from dcontrol where cvePaciente = @cvePaciente ");

                parametersOleDb = new OleDbParameter[1];
                parametersOleDb[0] = new OleDbParameter("@cvePaciente", cvePaciente);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                // count(*) always yields one row, so Rows[0][0] exists after a successful query.
                // The value goes through ToString and is parsed back by Convert.ToInt32.
                respuesta = Convert.ToInt32(sqlDT.Rows[0][0].ToString());
            }
            catch (Exception e)
            {
                e.Message.ToString();
            }

            return respuesta;
        }

    }
}
