/*
 * Runs the read-only report queries for a patient program whose tables hold diabetes,
 * hypertension, obesity, dyslipidemia and syndrome data: a patient's baseline row, their
 * appointments, a report header, a home-visit list, nominal and UNEME lists, unit data and lookup
 * catalogs. Every query method follows the same steps: build the SQL text in consulta, open a new
 * DataConexion, attach OleDb parameters when there are any, and run it through
 * EjecutaSPconParametros, or through EjecutaSPConsulta for the catalogs. The resulting DataTable
 * goes into the inherited sqlDT and is returned. The nominal report instead writes its filters
 * straight into the SQL text, built by retornaWhere and its helper methods.
 */
using System;
using System.Linq;
using System.Text;

namespace wpf_SIC.App_Code.Business
{
    /// <summary>
    /// Derives from bsn, which supplies the datacon, parametersOleDb and sqlDT fields that every
    /// method here overwrites on each call.
    /// </summary>
    class bsnReportes : bsn
    {
        /// <summary>
        /// Holds the SQL text of the query being built; each method assigns a new StringBuilder
        /// before appending, so text from an earlier call never carries over.
        /// </summary>
        private StringBuilder consulta = null;

        public bsnReportes()
        { 
        }

        #region Pacientes Basales

        /// <summary>
        /// Returns the baseline row of one patient in one unit from rpacientesbasales, with one
        /// group of intake date, years of evolution and lab or vital values per condition. If
        /// anything throws, the method returns null, so callers must check for null before reading
        /// rows.
        /// </summary>
        public System.Data.DataTable reportePaciente(string cvePaciente, string clues)
        {
            try
            {
                consulta = new StringBuilder();
                // A new connection object is made for every call rather than reused between
                // queries.
                datacon = new DataConexion();

                consulta.Append("select cvePaciente, nombre, aPaterno, aMaterno, edad, cveSexo, talla, ");
                consulta.Append("fecIngresodm, aniosEvolucdm, tipo, glucemia, hbA1c1, ");
                consulta.Append("fecIngresohta, aniosEvoluchta,	sistolica, diastolica, ");
                consulta.Append("fecIngresoobe, aniosEvolucobe, peso, imc, cc, ");
                consulta.Append("fecIngresoDislip, aniosEvolucDislip, colesTotal, colesLDL, colesHDL, trigliceridos, ");
                consulta.Append("fecIngresosm, aniosEvolucsm, clues "); 
                consulta.Append("from rpacientesbasales rep ");
                // The patient key alone is not the filter; the unit code is matched too, so the
                // same key in another unit gives no row.
                consulta.Append("where rep.cvePaciente = @cvePaciente and rep.clues = @clues "); 

                // OleDb binds parameters by position, not by name, so this array must follow the
                // order in which @cvePaciente and @clues appear in the text above.
                parametersOleDb = new System.Data.OleDb.OleDbParameter[2];
                parametersOleDb[0] = new System.Data.OleDb.OleDbParameter("@cvePaciente", cvePaciente);
                parametersOleDb[1] = new System.Data.OleDb.OleDbParameter("@clues", clues);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception ex)
            {
                // The message is read into a local and not passed on; the caller learns of the
                // failure only from the null result set on the next line.
                string msg = ex.Message.ToString();
                sqlDT = null;
            }

            return sqlDT;
        }

        #endregion

        #region Pacientes Citas

        /// <summary>
        /// Lists every appointment of one patient in one unit from RPACIENTESCITAS, with
        /// measurements, control flags and treatment fields, using the same two positional
        /// parameters as reportePaciente.
        /// </summary>
        public System.Data.DataTable reportePacienteCitas(string cvePaciente, string clues) 
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("select cvePaciente, cveCita, fecCita, peso, imc, preobesidad, cc, sistolica, diastolica, glucemia, cveMedicion, ");
                consulta.Append("hbA1c1, fondoOjo, revisPies, colesTotal, colesLDL, colesHDL, trigliceridos, albuminuria, creatinina, ");
                consulta.Append("controlDM, controlHTA, controlObesidad, controlDislip, controlSindrome, ");
                consulta.Append("noFarma, farma, gam, comp, gradoTabaco, cveReferencia, cveMotivoBaja, influenza ");
                consulta.Append("from RPACIENTESCITAS rep ");
                consulta.Append("where rep.cvePaciente = @cvePaciente and rep.clues = @clues "); 
                // Newest appointment first, so row 0 of the returned table is the most recent
                // visit.
                consulta.Append("order by rep.feccita desc ");

                parametersOleDb = new System.Data.OleDb.OleDbParameter[2];
                parametersOleDb[0] = new System.Data.OleDb.OleDbParameter("@cvePaciente", cvePaciente);
                parametersOleDb[1] = new System.Data.OleDb.OleDbParameter("@clues", clues);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception ex)
            {
                string msg = ex.Message.ToString();
            }

            return sqlDT;
        }


        /// <summary>
        /// Reads the report header of one patient in one unit: the header status esis and
        /// maxFecCita, the latest appointment date kept in the view.
        /// </summary>
        public System.Data.DataTable reportePacienteEncabezado(string cvePaciente, string clues)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // The key column of RPACIENTESENCABEZADO is spelled cvePacient here and in the
                // join of reporteVisitaDomiciliaria; the parameter is still named @cvePaciente,
                // which OleDb ignores since it binds by position.
                consulta.Append("select cvePacient, esis, clues, maxFecCita ");
                consulta.Append("from RPACIENTESENCABEZADO rep ");
                consulta.Append("where rep.cvePacient = @cvePaciente and rep.clues = @clues ");

                parametersOleDb = new System.Data.OleDb.OleDbParameter[2];
                parametersOleDb[0] = new System.Data.OleDb.OleDbParameter("@cvePaciente", cvePaciente);
                parametersOleDb[1] = new System.Data.OleDb.OleDbParameter("@clues", clues);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception ex)
            {
                string msg = ex.Message.ToString();
            }

            return sqlDT;
        }

        /// <summary>
        /// Patients of one unit for the home-visit report: contact data, the status of the report
        /// header (eSis) and the SIS status, by which the window picks the rows to visit.
        /// </summary>
        public System.Data.DataTable reporteVisitaDomiciliaria(string clues)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("select DP.cvePaciente, DP.nombre, DP.aPaterno, DP.aMaterno, DP.edad, DP.domicilioPrimario, DP.domicilioSecundario, ");
                consulta.Append("DP.telefono, DP.telefonoFijo, rep.esis as eSis, DP.cveEstatusSis, rep.maxFecCita ");
                // The inner join keeps only patients that have both a header row and a DPaciente
                // row; the header supplies the unit filter and status, and DPaciente supplies the
                // contact fields.
                consulta.Append("from RPACIENTESENCABEZADO rep inner join DPaciente DP on rep.cvePacient = DP.cvePaciente ");
                consulta.Append("where rep.clues = @clues order by DP.aPaterno ");

                parametersOleDb = new System.Data.OleDb.OleDbParameter[1];
                parametersOleDb[0] = new System.Data.OleDb.OleDbParameter("@clues", clues);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception ex)
            {
                string msg = ex.Message.ToString();
            }

            return sqlDT;
        }

        #endregion

        #region Reporte Nominales y Criterios

        /// <summary>
        /// Builds the nominal list of one unit. tipoCita chooses the source and column set, and the
        /// remaining arguments become WHERE filters. Unlike the other queries, no parameters are
        /// bound: every filter value is written into the SQL text. Any exception, including a
        /// FormatException from a non-numeric filter code, is caught below and returns null.
        /// </summary>
        public System.Data.DataTable reporteNominal(string clues, string tipoCita, string padecimiento, string gpoEdad, string estatusPaciente, bool hoy, string fechaInicio, string fechaFin) 
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                // Type "1" reads RPACIENTESNOMINALFINAL with patient data and every appointment
                // field, and it is the only branch sorted by paternal surname.
                if (tipoCita == "1")
                {
                    consulta.Append("select cvePaciente, nombre, aPaterno, aMaterno, estatus, edad, cveSexo, diabeticos, hipertensos, obe, dislip, sindrome, ");
                    consulta.Append("cveCita, FecCita, peso, imc, preobesidad, cc, sistolica, diastolica, glucemia, cveMedicion, hbA1c1, ");
                    consulta.Append("fondoOjo, revisPies, colesTotal, colesLDL, colesHDL, trigliceridos, albuminuria, creatinina, ");
                    consulta.Append("controlDM, controlHTA, controlObesidad, controlDislip, controlSindrome, noFarma, medicamentos, gam, complicaciones, ");
                    consulta.Append("gradoTabaco, cveReferencia, cveMotivoBaja, influenza ");
                    consulta.Append("from RPACIENTESNOMINALFINAL ");

                    // The last argument is always 1 in all three branches; retornaWhere hands it
                    // to its helpers, whose results do not depend on it.
                    string wheres = this.retornaWhere(clues, padecimiento, gpoEdad, estatusPaciente, hoy, fechaInicio, fechaFin, 1);
                    if (wheres.Length > 0)
                    {
                        consulta.Append(wheres);
                    }
                    
                    consulta.Append(" order by aPaterno asc ");
                }
                else if (tipoCita == "2")
                {
                    consulta.Append("select cvePaciente, nombre, aPaterno, aMaterno, estatus, edad, cveSexo, diabeticos, hipertensos, obe, dislip, sindrome, ");
                    consulta.Append("cveCita, FecCita, peso, imc, preobesidad, cc, sistolica, diastolica, glucemia, cveMedicion, hbA1c1, ");
                    consulta.Append("fondoOjo, revisPies, colesTotal, colesLDL, colesHDL, trigliceridos, albuminuria, creatinina, ");
                    consulta.Append("controlDM, controlHTA, controlObesidad, controlDislip, controlSindrome, noFarma, medicamentos, gam, complicaciones, ");
                    consulta.Append("gradoTabaco, cveReferencia, cveMotivoBaja, influenza ");
                    // Type "2" selects the same columns as type "1" but from
                    // RPACIENTESNOMINALFINALULTIMACITA, and it adds no ORDER BY.
                    consulta.Append("from RPACIENTESNOMINALFINALULTIMACITA ");

                    string wheres = this.retornaWhere(clues, padecimiento, gpoEdad, estatusPaciente, hoy, fechaInicio, fechaFin, 1);
                    if (wheres.Length > 0)
                    {
                        consulta.Append(wheres);
                    }                 
                }
                else if (tipoCita == "3")
                {
                    // Type "3" returns only keys and indicator columns for counting. Each iif maps
                    // a stored -1 to 0 and keeps any other value, so a fondoOjo of -1 comes back
                    // as fondo 0, while 1 stays 1.
                    consulta.Append("select cvePaciente, diabeticos, hipertensos, obe, dislip, sindrome, ");
                    consulta.Append("iif(preobesidad = -1, 0, preobesidad) as sobrepeso, ");
                    consulta.Append("iif(fondoOjo = -1, 0, fondoOjo) as fondo, ");
                    consulta.Append("iif(revisPies = -1, 0, revisPies) as pies, ");
                    consulta.Append("iif(albuminuria = -1, 0, albuminuria) as microal,");
                    consulta.Append("iif(controlDM = -1, 0, controlDM) as cDM, ");
                    consulta.Append("iif(controlHTA = -1, 0, controlHTA) as chta, ");
                    consulta.Append("iif(controlObesidad = -1, 0, controlObesidad) as cobe, ");
                    consulta.Append("iif(controlDislip = -1, 0, controlDislip) as cdislip, ");
                    consulta.Append("iif(controlSindrome = -1, 0, controlSindrome) as csm, ");
                    consulta.Append("noFarma, medicamentos, complicaciones, ");
                    consulta.Append("iif(gam = -1, 0, gam) as gamec, ");
                    consulta.Append("iif(gradoTabaco = -1, 0, gradoTabaco) as gtabaco, ");
                    consulta.Append("iif(cveReferencia = -1, 0, cveReferencia) as referencia, ");
                    consulta.Append("iif(cveMotivoBaja = -1, 0, cveMotivoBaja) as baja, ");
                    consulta.Append("iif(influenza = -1, 0, influenza) as vacuna ");
                    consulta.Append("from RPACIENTESNOMINALFINALULTIMACITA ");

                    string wheres = this.retornaWhere(clues, padecimiento, gpoEdad, estatusPaciente, hoy, fechaInicio, fechaFin, 1);
                    if (wheres.Length > 0)
                    {
                        consulta.Append(wheres);
                    }
                }

                // The array is empty because all filter values have already been written into the
                // text by retornaWhere.
                parametersOleDb = new System.Data.OleDb.OleDbParameter[0];
                
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception ex)
            {
                string msg = ex.Message.ToString();
                // A failed query, or a bad filter code, returns null, as reportePaciente does.
                sqlDT = null;
            }

            return sqlDT;
        }


        public System.Data.DataTable reporteCriteriosUNEME(string clues, string tipoCita)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("select cvePaciente, nombre, aPaterno, aMaterno, estatus, edad, cveSexo, ");
                consulta.Append("diabeticos, hipertensos, obe, dislip, sindrome, ");
                consulta.Append("cveCita, FecCita, peso, imc, preobesidad, cc, sistolica, diastolica, ");
                consulta.Append("glucemia, cveMedicion,	hbA1c1,	fondoOjo, revisPies, colesTotal, colesLDL, colesHDL, ");
                consulta.Append("trigliceridos, albuminuria, creatinina, controlDM, controlHTA, controlObesidad, controlDislip, ");
                consulta.Append("controlSindrome, noFarma, medicamentos, gam, complicaciones, gradoTabaco, cveReferencia, ");
                consulta.Append("cveMotivoBaja, influenza, domicilioprimario, domiciliosecundario, telefonofijo, celular, email ");

                if (tipoCita == "1")
                {
                    consulta.Append("from RUNEMEPACIENTESFINAL where clues = @clues ");
                }
                else if (tipoCita == "2")
                {
                    consulta.Append("from RUNEMEPACIENTESFINAL2 where clues = @clues ");
                }
                else if (tipoCita == "3")
                {
                    consulta.Append("from RUNEMEPACIENTESFINAL3 where clues = @clues ");
                }

                // Each branch appends one @clues marker, so exactly one parameter is bound.
                parametersOleDb = new System.Data.OleDb.OleDbParameter[1];
                parametersOleDb[0] = new System.Data.OleDb.OleDbParameter("@clues", clues);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception ex)
            {
                string msg = ex.Message.ToString();
            }

            return sqlDT;
        }

        #endregion

        #region WHERE'S

        /// <summary>
        /// Assembles the WHERE clause for reporteNominal. It always starts with the unit filter,
        /// then adds "AND " plus a predicate for each filter given. For example, clues "U1",
        /// padecimiento "1", gpoEdad "2", no status and no dates give "WHERE clues = 'U1' AND
        /// hipertensos = 1 AND  edad between 31 and 40 ". A quote inside clues is doubled, so U'1
        /// becomes 'U''1'.
        /// </summary>
        public string retornaWhere(string clues, string padecimiento, string gpoEdad, string estatusPaciente, bool hoy, string fecInicio, string fecFin, int tipo)
        {
            string where = string.Empty;
            where = "WHERE clues = '" + (clues ?? string.Empty).Replace("'", "''") + "' ";

            // A null or empty code skips the whole filter, "AND " included.
            if (!string.IsNullOrEmpty(padecimiento))
            {
                where += "AND ";
                where += this.retornaWherePadecimiento(padecimiento, tipo);
            }

            if (!string.IsNullOrEmpty(gpoEdad))
            {
                where += "AND ";
                where += this.retornaWhereGpoEdad(gpoEdad, tipo);
            }

            if (!string.IsNullOrEmpty(estatusPaciente))
            {
                where += "AND ";
                where += this.retornaWhereEstatusPaciente(estatusPaciente);
            }

            // The date filter is added when hoy is set, or when both range ends are given; only
            // one end of the range adds nothing.
            if ((!string.IsNullOrEmpty(fecInicio) && !string.IsNullOrEmpty(fecFin)) || hoy)
            {
                where += "AND ";
                where += this.retornaWhereFechas(hoy, fecInicio, fecFin, tipo);
            }

            return where;
        }

        /// <summary>
        /// Maps condition codes 1 to 5 to a single flag column equal to 1: hypertension,
        /// dyslipidemia, obesity, syndrome and diabetes, in that order. Convert.ToInt32 throws on
        /// non-numeric text, and that exception reaches the caller's catch. A number outside 1 to 5
        /// gives an empty string.
        /// </summary>
        public string retornaWherePadecimiento(string padecimiento, int tipo)
        {
            string wherePadec = string.Empty;

            if (!string.IsNullOrEmpty(padecimiento))
            {
                int padecimientoInt = Convert.ToInt32(padecimiento);

                switch (padecimientoInt)
                {
                    case 1: wherePadec = " hipertensos = 1 ";
                        break;
                    case 2: wherePadec = " dislip = 1 ";
                        break;
                    case 3: wherePadec = " obe= 1 ";
                        break;
                    case 4: wherePadec = " sindrome = 1 ";
                        break;
                    case 5: wherePadec = " diabeticos = 1 ";
                        break;
                    default:
                        break;
                }
            }

            return wherePadec;
        }

        /// <summary>
        /// Maps age group codes to inclusive ranges of ten years. Code 1 is 20 to 30, and each
        /// following code covers the next decade, so code 3 gives 41 to 50. Code 9 has no upper
        /// bound, and codes outside 1 to 9 give an empty string.
        /// </summary>
        public string retornaWhereGpoEdad(string gpoEdad, int tipo)
        {
            string whereGpoEdad = string.Empty;

            if (!string.IsNullOrEmpty(gpoEdad))
            {
                int gpoEdadInt = Convert.ToInt32(gpoEdad);

                switch (gpoEdadInt)
                {
                    // BETWEEN includes both ends, so an age of 30 falls in group 1 and an age of
                    // 31 in group 2.
                    case 1: whereGpoEdad = " edad between 20 and 30 ";
                        break;
                    case 2: whereGpoEdad = " edad between 31 and 40 ";
                        break;
                    case 3: whereGpoEdad = " edad between 41 and 50 ";
                        break;
                    case 4: whereGpoEdad = " edad between 51 and 60 ";
                        break;
                    case 5: whereGpoEdad = " edad between 61 and 70 ";
                        break;
                    case 6: whereGpoEdad = " edad between 71 and 80 ";
                        break;
                    case 7: whereGpoEdad = " edad between 81 and 90 ";
                        break;
                    case 8: whereGpoEdad = " edad between 91 and 100 ";
                        break;
                    case 9: whereGpoEdad = " edad >= 101 ";
                        break;
                    default:
                        break;
                }
            }

            return whereGpoEdad;
        }

        /// <summary>
        /// Codes 1 to 4 become an equality test on estatus with the same number; any other number
        /// gives an empty string, and non-numeric text throws.
        /// </summary>
        public string retornaWhereEstatusPaciente(string estatusPaciente)
        {
            string whereEstatusPacuiente = string.Empty;

            if (!string.IsNullOrEmpty(estatusPaciente))
            {
                int estatusPacienteInt = Convert.ToInt32(estatusPaciente);

                switch (estatusPacienteInt)
                {
                    case 1: whereEstatusPacuiente = " estatus = 1 ";
                        break;
                    case 2: whereEstatusPacuiente = " estatus = 2 ";
                        break;
                    case 3: whereEstatusPacuiente = " estatus = 3 ";
                        break;
                    case 4: whereEstatusPacuiente = " estatus = 4 ";
                        break;
                    default:
                        break;
                }
            }

            return whereEstatusPacuiente;
        }

        /// <summary>
        /// Builds the appointment date predicate. hoy takes precedence over the range, and when
        /// neither applies the result is empty.
        /// </summary>
        public string retornaWhereFechas(bool hoy, string inicio, string fin, int tipo)
        {
            string whereFecha = string.Empty;

            if (hoy)
            {
                 // Uses the machine's current date in month-first order between # marks, the date
                 // literal form this SQL dialect uses, and matches only appointments on that date.
                 whereFecha = "fecCita = #" + DateTime.Now.ToString("MM/dd/yyyy") + "#";
            }
            else if (!string.IsNullOrEmpty(inicio) && !string.IsNullOrEmpty(fin))
            {
                // Both ends are parsed with DateTime.Parse in the current culture and written
                // again month first. In a day-first culture, day 5 of month 3 typed as 05/03
                // becomes 03/05 in the query. Both ends are included in the range, and text that
                // cannot be parsed throws a FormatException.
                whereFecha = " fecCita between #" + DateTime.Parse(inicio).ToString("MM/dd/yyyy") + "# and #" + DateTime.Parse(fin).ToString("MM/dd/yyyy") + "# ";
            }

            return whereFecha;
        }

        #endregion

        #region DatosUnidad

        public System.Data.DataTable obtieneDatosUnidad(string clues)
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("select clues, descripcion from cunidadmedica ");
                consulta.Append("where clues = @clues ");

                parametersOleDb = new System.Data.OleDb.OleDbParameter[1];
                parametersOleDb[0] = new System.Data.OleDb.OleDbParameter("@clues", clues);

                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception ex)
            {
                string msg = ex.Message.ToString();
            }

            return sqlDT;

        }

        #endregion

        #region Combos

        /// <summary>
        /// Loads the age group catalog (key and description) through EjecutaSPConsulta, since the
        /// query takes no parameters. The keys are separate from the hard-coded ranges in
        /// retornaWhereGpoEdad.
        /// </summary>
        public System.Data.DataTable obtenerGruposEdad()
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("SELECT cveGrupo, descripcion FROM CGrupoEdad");

                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }
            catch (Exception ex)
            {
                string msg = ex.Message.ToString();
            }

            return sqlDT;
        }

        /// <summary>
        /// Reads the condition catalog from CPatologia; obtenerPadecimientos below reads
        /// CPatologiaReporte instead, so the two lists can differ.
        /// </summary>
        public System.Data.DataTable obtenerPadecimientos1()
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("SELECT cvePatologia, descripcion FROM CPatologia");

                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }
            catch (Exception ex)
            {
                string msg = ex.Message.ToString();
            }

            return sqlDT;
        }
        /// <summary>
        /// Loads the patient status catalog as key and description pairs from CEstatusPaciente.
        /// </summary>
        public System.Data.DataTable obtenerEstatusPaciente()
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("SELECT cveEstatus, descripcion FROM CEstatusPaciente");

                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }
            catch (Exception ex)
            {
                string msg = ex.Message.ToString();
            }

            return sqlDT;
        }

        /// <summary>
        /// Loads the consultation type catalog from CTipoConsulta as key and description pairs.
        /// </summary>
        public System.Data.DataTable obtenerTipoConsulta()
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("SELECT cveTipo, descripcion FROM CTipoConsulta");

                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }
            catch (Exception ex)
            {
                string msg = ex.Message.ToString();
            }

            return sqlDT;

        }

        /// <summary>
        /// Same shape as obtenerTipoConsulta, but it reads CTipoConsultaUNEME.
        /// </summary>
        public System.Data.DataTable obtenerTipoConsultaUNEME()
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("SELECT cveTipo, descripcion FROM CTipoConsultaUNEME");

                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }
            catch (Exception ex)
            {
                string msg = ex.Message.ToString();
            }

            return sqlDT;

        }

        /// <summary>
        /// Reads the condition list from CPatologiaReporte rather than CPatologia.
        /// </summary>
        public System.Data.DataTable obtenerPadecimientos()
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("SELECT cvePatologia, descripcion FROM CPatologiaReporte");

                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }
            catch (Exception ex)
            {
                string msg = ex.Message.ToString();
            }

            return sqlDT;

        }

        /// <summary>
        /// Loads the control type catalog from CTipoControl as key and description pairs.
        /// </summary>
        public System.Data.DataTable obtenerTipoControl()
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("SELECT cveControl, descripcion FROM CTipoControl");

                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }
            catch (Exception ex)
            {
                string msg = ex.Message.ToString();
            }

            return sqlDT;
        }

        /// <summary>
        /// Loads the next-date type catalog from CFechaProxima. Like every catalog method here, it
        /// builds a fresh query and connection on each call and returns the table left in sqlDT.
        /// </summary>
        public System.Data.DataTable obtenerTipoFechaProxima()
        {
            try
            {
                consulta = new StringBuilder();
                datacon = new DataConexion();

                consulta.Append("SELECT cveTipoFecha, descripcion FROM CFechaProxima");

                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }
            catch (Exception ex)
            {
                string msg = ex.Message.ToString();
            }

            return sqlDT;
        }

        #endregion
    }
}
