/*
 * Reads and writes patient records in a local OleDb database. It creates, updates and deletes
 * DPaciente rows along with their dependent tables, reads synchronization and treatment dates,
 * searches patients by name, and loads lookup lists for combo boxes. Each method builds its SQL in
 * the consulta field, adds parameters when it needs them, and runs the statement through a new
 * DataConexion. The result is then returned as the sqlDT table, reduced to one scalar, or reported
 * as a bool. Several methods take their criteria from the Paciente.getInstance() singleton, and
 * several filter by varGlobales.clue, so both must be set before calling them. Write methods catch
 * every exception and return false, while readers that reduce to a scalar let exceptions reach the
 * caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using wpf_SIC.App_Code.Entidades;
using System.Security.Cryptography;
using System.Text;
using utileriaFechas;
using System.Collections.Generic;

namespace wpf_SIC.App_Code.Business
{
    /// <summary>
    /// Derives from bsn, which supplies the datacon, sqlDT and parametersOleDb members used below.
    /// Every method overwrites them, so what sqlDT holds belongs to the most recent call made on
    /// this instance.
    /// </summary>
    public class bsnPaciente: bsn
    {
        /// <summary>
        /// Holds the SQL text being assembled. Each method that uses it assigns a new StringBuilder
        /// before appending, so text from an earlier call never ends up in the next statement.
        /// </summary>
        StringBuilder consulta;
       
        /// <summary>
        /// Needs no setup, because each method creates its own DataConexion when it runs.
        /// </summary>
        public bsnPaciente()
        { 

        }
        // Creamos un ID unico para el paciente con los datos de clues, nombre, apaterno y edad
        public string generaIdPaciente(Paciente paciente)
        {
            // Joins the unit code, first name, paternal surname and age with no separator, so only
            // the combined text matters. Two patients with the same four values always get the
            // same id, and aMaterno and birth date play no part in it.
            string message = varGlobales.clue + paciente.nombre + paciente.aPaterno + paciente.edad;  
            // SHA-256 yields a 32-byte digest for input of any length, so the id length never
            // depends on how long the names are.
            HashAlgorithm sha = HashAlgorithm.Create("SHA-256");
            // UTF-8 stores accented letters such as Ñ or É as multi-byte sequences, so the same
            // name typed with or without accents gives different ids.
            byte[] data = Encoding.UTF8.GetBytes(message);
            byte[] result = sha.ComputeHash(data);
            // Base64 of 32 bytes is 44 characters: 10 full three-byte groups give 40 characters,
            // and the 2 leftover bytes give 3 more plus one '=' pad. The text may contain '+' and
            // '/'.
            string sBase64 = Convert.ToBase64String(result); // String Base64
            return sBase64;
        }
        /// <summary>
        /// Metodo que construye una CURP correcta dependiendo de los datos que envie como parametro 
        /// </summary>
        /// <returns></returns>
        public string construyeCURP(string paterno, string materno, string nombre, string fecNacimiento, string sexo, string entidad)
        {
            // The CURP comes wholly from CURPLib.CURPCompleta. No checks are added here, so format
            // rules and the handling of empty inputs are those of the library.
            string curp = string.Empty;
            //Instancia CURPLib
            CURPLib.CURPLib mc = new CURPLib.CURPLib();
            //Obtenemos la CURP
            curp = mc.CURPCompleta(paterno, materno, nombre, fecNacimiento, sexo, entidad);                  

            return curp;
        }


        /// <summary>
        /// metodo que concatena en un metodo de permita eliminar la información del paciente cuando es diferente a sic local.
        /// </summary>
        /// <returns></returns>
        public bool borrarInfoBd(string[] tablas)
        {
            // Deletes every row of each table named in tablas, one statement per table, in array
            // order. With an empty array nothing runs and the result is true.
            try
            {
                for (int i = 0; i < tablas.Length; i++)
                {
                    // A fresh builder and DataConexion for each table keep each DELETE separate.
                    // If one throws, the loop ends there and tables later in the array are not
                    // touched.
                    consulta = new StringBuilder();
                    datacon = new DataConexion();
                    consulta.Append("delete from " + tablas[i].ToString() + "");
                    datacon.EjecutaSPConsulta(consulta.ToString());
                }
                return true;
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();
                // false only says that some table failed; it does not tell the caller which table
                // or how many were already emptied.
                return false;
            }
        }
        /// <summary>
        /// metodo que verifica las modificaciones de cada seccion del paciente, si existen cambios se activa la leyenda 
        /// actualiza.
        /// </summary>
        /// <returns></returns>
        public DataTable verificarEstatusSincronizacionConFecha(string cvePaciente)
        {
            try
            {
                // Returns the raw table with cveEstatus and fecSincronizacion for the patient, so
                // the caller handles zero rows or null values itself.
                // obtenerEstatusSincronizacionPaciente and verificarEstatusSincronizacion instead
                // reduce each column to a scalar.
                datacon = new DataConexion();
                consulta = new StringBuilder();
                consulta.Append("select cveEstatus, fecSincronizacion from DPaciente where cvepaciente = @cvePaciente ");
                parametersOleDb = new OleDbParameter[] {
                    new OleDbParameter("@cvePaciente", cvePaciente),                    
                };                
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception ex)
            {

                string error = ex.Message.ToString();
            }
            return sqlDT;
        }

        /// <summary>
        /// metodo que verifica las modificaciones de cada seccion del paciente, si existen cambios se activa la leyenda 
        /// actualiza.
        /// </summary>
        /// <returns></returns>
        public string verificarEstatusSincronizacion(Paciente paciente)
        {       
            // Reduces the result to text. A missing patient row and a NULL fecSincronizacion both
            // come back as an empty string, because DBNull.ToString() is empty, so callers cannot
            // tell the two cases apart. Only the first row is read.
            datacon = new DataConexion();
            consulta = new StringBuilder();
            consulta.Append("select fecSincronizacion from DPaciente where cvepaciente = @cvePaciente ");
            parametersOleDb = new OleDbParameter[] {
                    new OleDbParameter("@cvePaciente", paciente.cvePaciente),                    
                };                
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            string fecSincronizacionPaciente = string.Empty;
            if (sqlDT.Rows.Count > 0)
            {
                fecSincronizacionPaciente = sqlDT.Rows[0][0].ToString();
            }
            return fecSincronizacionPaciente;
        }

        /// <summary>
        /// metodo que verifica las modificaciones de cada seccion del paciente, si existen cambios se activa la leyenda 
        /// actualiza.
        /// </summary>
        /// <returns></returns>
        public int obtenerEstatusSincronizacionPaciente(string paciente)
        {
            // Maps the DPaciente status to an int: 0 when no row matches, 1 when the column is
            // NULL or empty, and otherwise its numeric value. For example, a stored 2 returns 2,
            // while a NULL returns 1, not 0.
            datacon = new DataConexion();
            consulta = new StringBuilder();
            consulta.Append("select cveestatus from DPaciente where cvepaciente = @cvePaciente ");
            parametersOleDb = new OleDbParameter[] {
                    new OleDbParameter("@cvePaciente", paciente),                    
                };
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            int cveestatus = 0;
            if (sqlDT.Rows.Count > 0)
            {
                // Going through the text form lets IsNullOrEmpty catch DBNull. A non-numeric value
                // would make Convert.ToInt32 throw, and with no try block that exception reaches
                // the caller.
                cveestatus = string.IsNullOrEmpty(sqlDT.Rows[0][0].ToString()) ? 1 : Convert.ToInt32(sqlDT.Rows[0][0].ToString());
            }
            return cveestatus;
        }

        /// <summary>
        /// metodo que verifica las modificaciones de cada seccion del paciente, si existen cambios se activa la leyenda 
        /// actualiza.
        /// </summary>
        /// <returns></returns>
        public int obtenerEstatusSincronizacionDiagnostico(Paciente paciente)
        {
            // Applies the same 0 / 1 / value mapping to DDiagnostico. There is no ORDER BY, so a
            // patient with several diagnosis rows gets the status of whichever row the database
            // returns first.
            datacon = new DataConexion();
            consulta = new StringBuilder();
            consulta.Append("select cveestatus from DDiagnostico where cvepaciente = @cvePaciente ");
            parametersOleDb = new OleDbParameter[] {
                    new OleDbParameter("@cvePaciente", paciente.cvePaciente),                    
                };
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            int cveestatus = 0;
            if (sqlDT.Rows.Count > 0)
            {
                cveestatus = string.IsNullOrEmpty(sqlDT.Rows[0][0].ToString()) ? 1 : Convert.ToInt32(sqlDT.Rows[0][0].ToString());
            }
            return cveestatus;
        }


        /// <summary>
        /// metodo que verifica las modificaciones de cada seccion del paciente, si existen cambios se activa la leyenda 
        /// actualiza.
        /// </summary>
        /// <returns></returns>
        public int obtenerEstatusSincronizacionAntecedentes(Paciente paciente)
        {
            // Applies the same 0 / 1 / value mapping to DAntecedentes, again reading only the
            // first row returned for the patient.
            datacon = new DataConexion();
            consulta = new StringBuilder();
            consulta.Append("select cveestatus from DAntecedentes where cvepaciente = @cvePaciente ");
            parametersOleDb = new OleDbParameter[] {
                    new OleDbParameter("@cvePaciente", paciente.cvePaciente),                    
                };
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            int cveestatus = 0;
            if (sqlDT.Rows.Count > 0)
            {
                cveestatus = string.IsNullOrEmpty(sqlDT.Rows[0][0].ToString()) ? 1 : Convert.ToInt32(sqlDT.Rows[0][0].ToString());
            }
            return cveestatus;
        }

        /// <summary>
        /// metodo que guarda un registro del paciente en la bd
        /// </summary>
        /// <param name="paciente">entidad paciente</param>
        public bool grabarRegistroPaciente(Paciente paciente)
        {           
            try
            {
                // Inserts one DPaciente row from the entity; cvePaciente must already be filled
                // in. A duplicate key or any other failure is caught and reported as false.
                consulta = new StringBuilder();
                datacon = new DataConexion();
                //idOrigen es local
                consulta.Append("INSERT INTO DPaciente(cvePaciente, nombre, aPaterno, aMaterno, fecNacimiento, ");
                consulta.Append("cveSexo, curp, numExpediente, etnia, talla, domicilioPrimario, domicilioSecundario, clues, edad, ");
                // clues is taken from varGlobales.clue rather than from the entity, and idOrigen
                // is always written as 1.
                consulta.Append("cveEstatus, cveEstatusSis, cveAfiliacion, numAfiliacion, telefono, cveEntidad, idOrigen, ");
                // fecActualizacion and fecCaptura are sent as day-first text in the form
                // dd/MM/yyyy HH:mm:ss. fecNacimiento and fecEstimada go in as the entity's own
                // values.
                consulta.Append("fecActualizacion, fecCaptura, fecEstimada, email, telefonoFijo) ");
                consulta.Append("values(@cve, @nombre, @aPaterno, @aMaterno, @fecNacimiento,");
                consulta.Append("@cveSexo, @curp, @numExpediente, @etnia, @talla, @domicilioPrimario, @domicilioSecundario, @clues, @edad, ");
                consulta.Append("@cveEstatus, @cveEstatusSis, @cveAfiliacion, @numAfiliacion, @telefono, @cveEntidad, @idOrigen, ");
                consulta.Append("@fecActualizacion, @fecCaptura, @fecEstimada, @email, @telefonoFijo) ");
                // Twenty-six values are listed in the same order as the twenty-six columns and
                // VALUES placeholders. OleDb binds parameters by position, so a new column needs
                // its parameter at the matching spot. A curp longer than 18 characters is cut to
                // its first 18, and a null curp throws on Length, which the catch turns into
                // false.
                parametersOleDb = new OleDbParameter[] {                    
                    new OleDbParameter("@cve", paciente.cvePaciente),
                    new OleDbParameter("@nombre", paciente.nombre),
                    new OleDbParameter("@aPaterno", paciente.aPaterno),
                    new OleDbParameter("@aMaterno", paciente.aMaterno),
                    new OleDbParameter("@fecNacimiento", paciente.fecNacimiento),
                    new OleDbParameter("@cveSexo", paciente.cveSexo),                    
                    new OleDbParameter("@curp", paciente.curp.Length > 18 ? paciente.curp.Substring(0,18) : paciente.curp),
                    new OleDbParameter("@numExpediente", paciente.numExpediente),
                    new OleDbParameter("@etnia", paciente.etnia),
                    new OleDbParameter("@talla", paciente.talla),
                    new OleDbParameter("@domicilioPrimario", paciente.domicilioPrimario),
                    new OleDbParameter("@domicilioSecundario", paciente.domicilioSecundario),
                    new OleDbParameter("@clues", varGlobales.clue),
                    new OleDbParameter("@edad", paciente.edad),
                    new OleDbParameter("@cveEstatus", paciente.cveEstatus),
                    new OleDbParameter("@cveEstatusSis", paciente.cveEstatusSis),
                    new OleDbParameter("@cveAfiliacion", paciente.cveAfiliacion),
                    new OleDbParameter("@numAfiliacion", paciente.numAfiliacion),
                    new OleDbParameter("@telefono", paciente.telefono),
                    new OleDbParameter("@cveEntidad", paciente.cveentidad),
                    new OleDbParameter("@idOrigen", 1),
                    new OleDbParameter("@fecActualizacion", paciente.fecActualizacion.ToString("dd/MM/yyyy HH:mm:ss")),
                    new OleDbParameter("@fecCaptura", paciente.fecCaptura.ToString("dd/MM/yyyy HH:mm:ss")),
                    new OleDbParameter("@fecEstimada", paciente.fecEstimada),
                    new OleDbParameter("@email", paciente.email),
                    new OleDbParameter("@telefonoFijo", paciente.telefonoFijo),
                };

                // The same helper runs this INSERT as well as the queries, and the table it
                // returns is ignored here.
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();
                return false;
            }
        }       
        
        /// <summary>
        /// metodo que actualiza inicio y reingreso de tratamiento
        /// </summary>
        /// <param name="paciente">entidad paciente</param>
        public bool actualizarInicioTratamiento(Paciente paciente)
        {
            try
            {
                // Sets only fecIngreso and fecReingreso for the patient. A date whose Year is 1000
                // is stored as NULL, and any other date is stored as given.
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("UPDATE DPaciente ");
                consulta.Append("SET fecIngreso = @fecIngreso, fecReingreso = @fecReingreso ");                                
                consulta.Append("WHERE cvePaciente = @cve");
                // The (object) cast is needed because both branches of ?: must share a type, and
                // DBNull and DateTime have none in common except object.
                parametersOleDb = new OleDbParameter[] {
                    new OleDbParameter("@fecIngreso", paciente.fecIngreso.Year == 1000 ? (object)DBNull.Value : paciente.fecIngreso),
                    new OleDbParameter("@fecReingreso", paciente.fecReingreso.Year == 1000 ? (object)DBNull.Value : paciente.fecReingreso),
                    new OleDbParameter("@cve", paciente.cvePaciente),                    
                };

                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// metodo que retorna las fechas de inicio de cada paso de los modulos basales
        /// </summary>
        /// <param name="paciente">entidad paciente</param>
        public DataTable obtieneBasalesFechas(string cvePaciente)
        {
            try
            {
                // Returns the six fecIngreso columns from BASALES for one patient. There is no
                // clues filter, so the patient key alone selects the rows.
                datacon = new DataConexion();
                consulta = new StringBuilder();
                consulta.Append("select fecIngresodm, fecIngresohta, fecIngresoobe, fecIngresoDislip, fecIngresosm, fecIngresoUnidad ");
                consulta.Append("from BASALES where cvePaciente = @cvePaciente ");
                parametersOleDb = new OleDbParameter[] {
                    new OleDbParameter("@cvePaciente", cvePaciente),                    
                };
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception ex)
            {

                string error = ex.Message.ToString();
            }
            return sqlDT;
        }


        /// <summary>
        /// metodo que retorna la fecha de reingreso y de ingreso de tratamiento
        /// </summary>
        /// <param name="paciente">entidad paciente</param>
        public DataTable obtieneInicioTratamiento(string paciente)
        {
            try
            {
                // Reads the pair written by actualizarInicioTratamiento. Values stored there as
                // NULL come back as DBNull, so callers must test for it before converting.
                // consultarFechasInicioTratamiento runs the same query on a trimmed key.
                datacon = new DataConexion();
                consulta = new StringBuilder();
                consulta.Append("SELECT fecIngreso, fecReingreso FROM DPaciente where cvepaciente = @cvePaciente ");
                parametersOleDb = new OleDbParameter[] {
                    new OleDbParameter("@cvePaciente", paciente),                    
                };
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);

            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();                
            }
            return sqlDT;
        }


        /// <summary>
        /// metodo que actualiza la informacion local con la que trae la funcionalidad de descarga del paciente en la 
        /// informacion general.
        /// </summary>
        /// <returns></returns>
        public bool actualizarRegistroPaciente(Paciente paciente)
        {   
            try
            {   
                // Overwrites the editable DPaciente columns for the patient's key. clues,
                // cveEstatusSis, idOrigen, fecCaptura, fecIngreso and fecReingreso are not in the
                // SET list, so their stored values stay as they are.
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("UPDATE DPaciente ");
                consulta.Append("SET nombre = @nombre, aPaterno = @aPaterno, aMaterno = @aMaterno, fecNacimiento = @fecNacimiento, ");
                consulta.Append("cveSexo = @cveSexo, curp = @curp, numExpediente = @numExpediente, etnia = @etnia, talla = @talla, ");
                consulta.Append("domicilioPrimario = @domicilioPrimario, domicilioSecundario = @domicilioSecundario, edad = @edad, cveEstatus = @cveEstatus, ");
                consulta.Append("cveAfiliacion = @cveAfiliacion, numAfiliacion = @numAfiliacion, telefono = @telefono, cveEntidad = @cveEntidad, ");
                consulta.Append("fecActualizacion = @fecActualizacion, fecEstimada = @fecEstimada, email = @email, telefonoFijo = @telefonoFijo ");                
                consulta.Append("WHERE cvePaciente = @cve");
                // The order follows the SET clause, with @cve last because the WHERE comes after
                // it. Unlike grabarRegistroPaciente, fecNacimiento is sent as dd/MM/yyyy text, so
                // any time part is dropped. curp is again cut to 18 characters.
                parametersOleDb = new OleDbParameter[] {
                    new OleDbParameter("@nombre", paciente.nombre),
                    new OleDbParameter("@aPaterno", paciente.aPaterno),
                    new OleDbParameter("@aMaterno", paciente.aMaterno),
                    new OleDbParameter("@fecNacimiento", paciente.fecNacimiento.ToString("dd/MM/yyyy")),
                    new OleDbParameter("@cveSexo", paciente.cveSexo),                    
                    new OleDbParameter("@curp", paciente.curp.Length > 18 ? paciente.curp.Substring(0,18) : paciente.curp),
                    new OleDbParameter("@numExpediente", paciente.numExpediente),
                    new OleDbParameter("@etnia", paciente.etnia),
                    new OleDbParameter("@talla", paciente.talla),
                    new OleDbParameter("@domicilioPrimario", paciente.domicilioPrimario),
                    new OleDbParameter("@domicilioSecundario", paciente.domicilioSecundario),                    
                    new OleDbParameter("@edad", paciente.edad),
                    new OleDbParameter("@cveEstatus", paciente.cveEstatus),
                    new OleDbParameter("@cveAfiliacion", paciente.cveAfiliacion),
                    new OleDbParameter("@numAfiliacion", paciente.numAfiliacion),
                    new OleDbParameter("@telefono", paciente.telefono),
                    new OleDbParameter("@cveEntidad", paciente.cveentidad),
                    new OleDbParameter("@fecActualizacion", paciente.fecActualizacion.ToString("dd/MM/yyyy HH:mm:ss")),
                    new OleDbParameter("@fecEstimada", paciente.fecEstimada),
                    new OleDbParameter("@email", paciente.email),
                    new OleDbParameter("@telefonoFijo", paciente.telefonoFijo),                    
                    new OleDbParameter("@cve", paciente.cvePaciente),
                };
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();
                return false;
            }
        }
        /// <summary>
        /// metodo que elimina un registro del paciente en la bd, desde la consulta expediente.
        /// </summary>
        /// <returns></returns>        
        public bool eliminarRegistroPaciente(int seccion)
        {
            try
            {
                // The patient and appointment keys come from the shared Paciente singleton, not
                // from a parameter, so the singleton must describe the record to delete before
                // this is called.
                Paciente paciente = Paciente.getInstance();                

                string[] tablas = null;

                // seccion decides how many dependent tables are cleared along with the patient.
                // Each list that includes DPaciente puts it last, after its child tables. A
                // seccion outside 1 to 6 leaves tablas null, so the loop throws before any delete
                // and the method returns false.
                if (seccion == 1)
                {
                    tablas = new string[] { "DPaciente" };
                }
                //1=sección , 1-2
                else if (seccion == 2)
                {
                    tablas = new string[] { "DAntecedentesPers", "DAntecedentesFam", "DPaciente" };
                }
                //2=sección, 2-3
                else if (seccion == 3)
                {
                    // Sections 3 and 4 remove the same eight tables and differ only in the order
                    // of the basal tables.
                    tablas = new string[] { "DBasalSM", "DBasalDislipidemia", "DBasalDM", "DBasalHTA", "DBasalObesidad", "DAntecedentesPers", "DAntecedentesFam", "DPaciente" };
                }  
                else if (seccion == 4)
                {
                    tablas = new string[] { "DBasalSM", "DBasalDislipidemia", "DBasalObesidad", "DBasalHTA", "DBasalDM", "DAntecedentesPers", "DAntecedentesFam", "DPaciente" };
                } else if (seccion == 5)
                {
                    // Section 5 also clears DTraNoFarma and DControl, but only for the current
                    // cveCita, through the filter chosen in the loop below.
                    tablas = new string[] { "DTraNoFarma", "DControl", "DBasalSM", "DBasalDislipidemia", "DBasalObesidad", "DBasalHTA", "DBasalDM", "DAntecedentesPers", "DAntecedentesFam", "DPaciente" };
                }
                else if (seccion == 6)
                {
                    // Section 6 keeps the patient row and removes only the DTraNoFarma and
                    // DControl rows of the current appointment.
                    tablas = new string[] { "DTraNoFarma", "DControl"};
                }  
                
                for (int i = 0; i < tablas.Length; i++)
                {
                    consulta = new StringBuilder();
                    datacon = new DataConexion();
                    // Rows of these two tables are also filtered by cveCita, while every other
                    // table loses all rows of the patient. DELETE * FROM is the Access form of the
                    // statement.
                    if (tablas[i].ToString() == "DTraNoFarma" || tablas[i].ToString() == "DControl")
                    {
                        consulta.Append("DELETE * FROM ").Append(tablas[i].ToString());
                        consulta.Append(" WHERE cvePaciente = @cvePaciente and cveCita = @cveCita ");
                        parametersOleDb = new OleDbParameter[] {
                        new OleDbParameter("@cvePaciente", paciente.cvePaciente),
                        new OleDbParameter("@cveCita", paciente.cveCita),
                        };
                    }
                    else
                    {
                        consulta.Append("DELETE * FROM ").Append(tablas[i].ToString());
                        consulta.Append(" WHERE cvePaciente = @cvePaciente");
                        parametersOleDb = new OleDbParameter[] {
                        new OleDbParameter("@cvePaciente", paciente.cvePaciente),                        
                        };
                    }
                    // Each table gets its own statement and DataConexion. A failure stops the
                    // loop, and tables earlier in the list have already been processed by then.
                    datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                }
                return true;
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();
                return false;
            }
        }        

        /// <summary>
        /// metodo que verifica si el paciente existe en la tabla DPaciente
        /// </summary>
        /// <returns>existe el paciente</returns>      
        public int existePaciente(string cvePac)
        {
            // Counts DPaciente rows with this key inside the current unit, so a patient stored
            // under another clues counts as 0. A null key is sent as an empty string. COUNT(*)
            // always returns one row, so Rows[0][0] is present whenever the query succeeds, and
            // the result can exceed 1 if the key repeats.
            datacon = new DataConexion();            
            parametersOleDb = new OleDbParameter[] {
                new OleDbParameter("@cvePaciente", cvePac ?? string.Empty),
                new OleDbParameter("@clues", varGlobales.clue),
            };
            sqlDT = datacon.EjecutaSPconParametros("select count(*) from dpaciente where cvepaciente = @cvePaciente and clues = @clues", parametersOleDb);
            int existe = Convert.ToInt32(sqlDT.Rows[0][0]);
            return existe;
        }       

        /// <summary>
        /// metodo que verifica si el paciente esta dado de baja por defuncion
        /// </summary>
        /// <returns>defuncion</returns>      
        public int defuncion(string cvePaciente)
        {
            // Returns the cveMotivoBaja of the patient's highest-numbered DControl appointment:
            // the inner query finds MAX(cveCita) and the outer join picks that row. A NULL reason
            // becomes -1. For example, appointments 1, 2 and 3 with a NULL reason on 3 give -1,
            // even if appointment 2 has a reason.
            datacon = new DataConexion();
            int motivoBaja = 0;            
            string datos = "select iif(ISNULL(dc.cvemotivobaja), -1, dc.cveMotivoBaja) as motivo from dcontrol dc "+
                "inner join ( "+
                "select dc.cvePaciente, Max(dc.cveCita) as cita from dpaciente dp inner join dcontrol dc on dp.cvepaciente = dc.cvepaciente where dp.cvepaciente = @cvePaciente group by dc.cvepaciente)" +
                " as TEMP on "+
                "dc.cvepaciente = temp.cvepaciente and "+
                "dc.cvecita = temp.cita ";
            parametersOleDb = new OleDbParameter[] {
                new OleDbParameter("@cvePaciente", cvePaciente ?? string.Empty),
            };
            sqlDT = datacon.EjecutaSPconParametros(datos, parametersOleDb);
            // If the query returns no table or no rows, as for a patient without DControl rows,
            // motivoBaja keeps its initial 0.
            if (sqlDT != null && sqlDT.Rows.Count > 0)
            {
                motivoBaja = Convert.ToInt32(sqlDT.Rows[0][0]);
            }            
            return motivoBaja;
        }

        /// <summary>
        /// metodo que verifica la ultima cita del paciente con el fin de hacer la distincion, con el comentario special.
        /// </summary>
        /// <returns>ultima cita</returns>      
        public int ultimaCita(string cvePaciente)
        {
            // MAX over no rows is NULL, and the IIF turns that into 0. A patient without DControl
            // rows returns 0, while one with appointments 1 to 4 returns 4. Unlike existePaciente,
            // there is no clues filter here.
            datacon = new DataConexion();
            parametersOleDb = new OleDbParameter[] {
                new OleDbParameter("@cvePaciente", cvePaciente ?? string.Empty),
            };
            sqlDT = datacon.EjecutaSPconParametros("SELECT IIF(ISNULL(MAX(cveCita) ),0,MAX(cveCita)) as UltiCita FROM DControl WHERE cvePaciente = @cvePaciente", parametersOleDb);
            int ultiCita = Convert.ToInt32(sqlDT.Rows[0][0]);
            return ultiCita;
        }



        #region CONSULTA ESPECIALIDAD (COMBOS!!!)
       
        /// <summary>
        /// metodo que obtiene la lista de Operadora Celular
        /// </summary>
        /// <returns>lista de Operadora Celular</returns> 
        public DataTable obtieneOperadoraCelular()
        {
            try
            {
                // Lookup rows for a combo, returned as key and description and sorted by
                // Descripcion so the list reads alphabetically.
                datacon = new DataConexion();
                consulta = new StringBuilder();
                consulta.Append("SELECT cveOpCelular, Descripcion FROM COperadoraCelular ORDER BY Descripcion ASC");
                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();
            }
            return sqlDT;
        }       

        /// <summary>
        /// metodo que obtiene la lista de instituciones para control paciente
        /// </summary>
        /// <returns>lista de institucion</returns> 
        public DataTable obtieneAfiliacion()
        {
            try
            {
                datacon = new DataConexion();
                consulta = new StringBuilder();
                // Only institutions 1 and 15 are offered; every other CInstitucion row is left out
                // of the list.
                consulta.Append("SELECT cveInstitucion, descripcion FROM CInstitucion where cveinstitucion in (1,15)");                
                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();
            }
            return sqlDT;
        }       

        /// <summary>
        /// metodo que obtiene la lista de la referencia de un paciente en la consulta
        /// </summary>
        /// <returns>lista de la referencia</returns> 
        public DataTable obtieneReferencia()
        {
            try
            {
                datacon = new DataConexion();
                consulta = new StringBuilder();
                // Lists CReferencia rows in key order rather than by description.
                consulta.Append("SELECT cveReferencia, descripcion FROM CReferencia order by cveReferencia asc");
                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();
            }
            return sqlDT;
        }

        /// <summary>
        /// metodo que obtiene la lista del motivo de baja.
        /// </summary>
        /// <returns>lista del motivos de baja</returns> 
        public DataTable obtieneMotivoBaja()
        {
            try
            {
                datacon = new DataConexion();
                consulta = new StringBuilder();
                // Lists every CMotivoBaja row in key order. defuncion reads the same cveMotivoBaja
                // column from DControl and adds its own -1 and 0 results.
                consulta.Append("SELECT cveMotivoBaja, descripcion FROM CMotivoBaja order by cveMotivoBaja asc");
                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();
            }
            return sqlDT;
        }

        /// <summary>
        /// metodo que obtiene la lista de los grado de tabaco
        /// </summary>
        /// <returns>lista de grado de tabaco</returns> 
        public DataTable obtieneGradoTabaco()
        {
            try
            {
                datacon = new DataConexion();
                consulta = new StringBuilder();
                // Lists CGradoTabaco rows sorted by cveGrado.
                consulta.Append("SELECT cveGrado, descripcion FROM CGradoTabaco order by cveGrado asc");
                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();
            }
            return sqlDT;
        }

        /// <summary>
        /// metodo que obtiene la lista de entidad
        /// </summary>
        /// <returns>lista de entidad</returns> 
        public DataTable obtieneEntidad()
        {
            try
            {
                datacon = new DataConexion();
                consulta = new StringBuilder();
                // Limits the list to rows with cveEntidad up to 32, so rows with higher keys never
                // reach the combo.
                consulta.Append("SELECT cveEntidad, descripcion FROM CEntidad where cveEntidad <= 32");
                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();
            }
            return sqlDT;
        }

        /// <summary>
        /// metodo que obtiene la lista del resultado de la visita
        /// </summary>
        /// <returns>lista de resultado de la visita</returns> 
        public DataTable obtieneresultadovisita()
        {
            try
            {
                datacon = new DataConexion();
                consulta = new StringBuilder();
                // There is no ORDER BY here, so rows come in whatever order the database returns
                // them.
                consulta.Append("SELECT cveResultado, descripcion FROM CResultadovisita");
                sqlDT = datacon.EjecutaSPConsulta(consulta.ToString());
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();
            }
            return sqlDT;
        }
        #endregion

        #region METODOS QUE CONSULTAN MODULOS (CONSULTA ESPECIALIDAD)

        /// <summary>
        /// metodo que obtiene la lista de pacientes totales
        /// </summary> 
        /// <returns>lista de pacientes totales</returns>
        public DataTable buscarPaciente()
        {
            // Search criteria are read from the Paciente singleton. Whichever of nombre, aPaterno
            // and aMaterno are filled narrow the result, and empty ones are ignored.
            Paciente paciente = Paciente.getInstance();
            
            try
            {
                List<OleDbParameter> parametros = new List<OleDbParameter>();
                consulta = new StringBuilder();
                // The aliases become the DataTable column names. In Access's Format, mm is the
                // month, so the birth date comes out as day/month/year text.
                consulta.Append("SELECT P.cvePaciente as [ID SIC], P.nombre as [Nombre(s)], P.aPaterno as  [Apellido Paterno],  P.aMaterno as [Apellido Materno], ");
                consulta.Append(" Format(P.fecNacimiento, 'dd/mm/yyyy') as [Fecha de Nacimiento], P.edad, P.numExpediente AS Expediente, P.SIS as [Estatus SIS] ");
                consulta.Append("FROM PACIENTESTOTALES AS P ");
                
                //no se mostraran los pacientes que esten dados de baja                
                consulta.Append("WHERE P.motivo NOT In (3) and P.clues = @clues");
                // @clues is added first because it is the first placeholder. Each optional filter
                // below appends its SQL text and its parameter together, which keeps the list in
                // placeholder order.
                parametros.Add(new OleDbParameter("@clues", varGlobales.clue));
                
                // Each filled name becomes a LIKE pattern wrapped in %, so a match anywhere in the
                // field counts: nombre AR finds every nombre containing AR. With all three fields
                // empty, only the unit and motivo conditions apply.
                if (!string.IsNullOrEmpty(paciente.nombre))
                {
                    consulta.Append(" AND P.nombre like @nombre ");
                    parametros.Add(new OleDbParameter("@nombre", "%" + paciente.nombre + "%"));
                }
                if (!string.IsNullOrEmpty(paciente.aPaterno))
                {
                    consulta.Append(" AND P.aPaterno like @aPaterno");
                    parametros.Add(new OleDbParameter("@aPaterno", "%" + paciente.aPaterno + "%"));
                }
                if (!string.IsNullOrEmpty(paciente.aMaterno))
                {
                    consulta.Append(" AND P.aMaterno like @aMaterno");
                    parametros.Add(new OleDbParameter("@aMaterno", "%" + paciente.aMaterno + "%"));
                }
                // Results are sorted by both surnames and then first name, whatever filters were
                // applied.
                consulta.Append(" order by P.aPaterno, P.aMaterno, P.nombre ");
                datacon = new DataConexion();
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametros.ToArray());
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();
            }
            return sqlDT;
        }


        /// <summary>
        /// metodo que obtiene la lista de pacientes totales en los cuales se presenta homonimia
        /// </summary> 
        /// <returns>lista de pacientes totales</returns>
        public DataTable buscarPacienteHomonimo()
        {
            // Looks for exact matches on nombre, aPaterno and edad within the unit, the same
            // fields countPacienteHomonimos counts. This list, however, reads PACIENTESTOTALES and
            // hides rows whose motivo is 3, so it can hold fewer rows than that count. Null names
            // are sent as empty strings, which match only empty stored names.
            Paciente paciente = Paciente.getInstance();

            try
            {
                consulta = new StringBuilder();
                consulta.Append("SELECT P.cvePaciente as [ID SIC], P.nombre as [Nombre(s)], P.aPaterno as  [Apellido Paterno],  P.aMaterno as [Apellido Materno], ");
                consulta.Append(" Format(P.fecNacimiento, 'dd/mm/yyyy') as [Fecha de Nacimiento], P.edad, P.numExpediente AS Expediente, P.SIS as [Estatus SIS] ");
                consulta.Append("FROM PACIENTESTOTALES AS P ");

                //no se mostraran los pacientes que esten dados de baja                
                consulta.Append("WHERE P.motivo NOT In (3) and P.clues = @clues");                
                consulta.Append(" AND P.nombre = @nombre ");
                consulta.Append(" AND P.aPaterno = @aPaterno");
                consulta.Append(" AND P.edad = @edad");                
                consulta.Append(" order by P.aPaterno, P.aMaterno, P.nombre ");
                parametersOleDb = new OleDbParameter[] {
                    new OleDbParameter("@clues", varGlobales.clue),
                    new OleDbParameter("@nombre", paciente.nombre ?? string.Empty),
                    new OleDbParameter("@aPaterno", paciente.aPaterno ?? string.Empty),
                    new OleDbParameter("@edad", paciente.edad),
                };
                datacon = new DataConexion();
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();
            }
            return sqlDT;
        }


        /// <summary>
        /// metodo que obtiene un paciente de acuerdo al cvePaciente del mismo.
        /// </summary>         
        /// <returns>paciente</returns>
        public DataTable buscarPacienteHistorico(string cvePaciente)
        {
            // The LEFT JOIN yields one row per DControl appointment. A patient with no
            // appointments still gives one row, where # cita shows 0 and Fecha cita is empty.
            Paciente paciente = Paciente.getInstance();            
            try
            {   
                consulta = new StringBuilder();
                consulta.Append("SELECT DP.cvePaciente AS [ID SIC], Format(DP.fecNacimiento,'dd/MM/yyyy') AS [Fecha Nacimiento], DP.nombre AS [Nombre(s)], ");
                consulta.Append("DP.aPaterno AS [Apellido Paterno], DP.aMaterno AS [Apellido Materno], ");
                consulta.Append("IIF(DC.cveCita Is Null, 0, DC.cveCita) AS [# cita], Format(DC.fecCita,'dd/MM/yyyy') AS [Fecha cita], ");
                // Each control code becomes a short label: 1 gives C, 2 gives NC and 3 gives NE.
                // Any other value falls to the empty last branch of the nested IIF.
                consulta.Append("IIF(controlDM	 = 1, 'C', IIF(controlDM = 2, 'NC', IIF(controlDM = 3, 'NE', ))) as [DM], ");
                consulta.Append("IIF(controlHTA	 = 1, 'C', IIF(controlHTA = 2, 'NC', IIF(controlHTA = 3, 'NE', ))) as [HTA], ");
                consulta.Append("IIF(controlObesidad = 1, 'C', IIF(controlObesidad = 2, 'NC', IIF(controlObesidad = 3, 'NE', ))) as [Obes], ");
                consulta.Append("IIF(controlDislip = 1, 'C', IIF(controlDislip = 2, 'NC', IIF(controlDislip = 3, 'NE', ))) as [Dislip], ");
                consulta.Append("IIF(controlSindrome = 1, 'C', IIF(controlSindrome = 2, 'NC', IIF(controlSindrome = 3, 'NE', ))) as [SM] ");
                consulta.Append("FROM DPaciente AS DP LEFT JOIN DControl AS DC ON DP.cvePaciente = DC.cvePaciente WHERE DP.cvePaciente = @cvePaciente");
                // The clues condition returns nothing for a patient of another unit, even when the
                // key exists.
                consulta.Append(" and DP.clues = @clues");
                parametersOleDb = new OleDbParameter[] {
                    new OleDbParameter("@cvePaciente", cvePaciente ?? string.Empty),
                    new OleDbParameter("@clues", varGlobales.clue),
                };
                datacon = new DataConexion();
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();                
            }
            return sqlDT;
        }

        /// <summary>
        /// metodo que obtiene los datos del paciente
        /// </summary> 
        /// <returns>datos del paciente</returns>
        public DataTable obtenerDatosPaciente(Paciente paciente)
        {
            try
            {
                // Returns the full editable record plus idOrigen. cvePaciente is sixth in this
                // column list, which differs from obtenerDatosPacienteExistente, so code that
                // reads columns by index must match the method it called.
                datacon = new DataConexion();
                consulta = new StringBuilder();
                consulta.Append("SELECT nombre, aPaterno, aMaterno, fecNacimiento, curp, cvePaciente, ");
                consulta.Append("numExpediente, talla, cveSexo, etnia, domicilioPrimario, domicilioSecundario, ");
                consulta.Append("edad, telefono, telefonoFijo, cveAfiliacion, numAfiliacion, cveEntidad, idOrigen, fecEstimada, email ");
                consulta.Append("FROM DPaciente WHERE cvePaciente = @cvePaciente");
                parametersOleDb = new OleDbParameter[] {
                    new OleDbParameter("@cvePaciente", paciente.cvePaciente ?? string.Empty),
                };
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();
            }
            return sqlDT;
        }


        /// <summary>
        /// metodo que obtiene los datos de un paciente existente
        /// </summary> 
        /// <returns>datos del paciente</returns>
        public DataTable obtenerDatosPacienteExistente(Paciente paciente)
        {
            try
            {
                // Returns the same record without idOrigen, with cvePaciente first and
                // telefonoFijo last. Neither this method nor obtenerDatosPaciente filters by
                // clues.
                datacon = new DataConexion();
                consulta = new StringBuilder();
                consulta.Append("SELECT cvePaciente, nombre, aPaterno, aMaterno, fecNacimiento, curp, ");
                consulta.Append("numExpediente, talla, cveSexo, etnia, domicilioPrimario, domicilioSecundario, ");
                consulta.Append("edad, telefono, cveAfiliacion, numAfiliacion, cveEntidad, fecEstimada, email, telefonoFijo ");
                consulta.Append("FROM DPaciente WHERE cvePaciente = @cvePaciente");
                parametersOleDb = new OleDbParameter[] {
                    new OleDbParameter("@cvePaciente", paciente.cvePaciente ?? string.Empty),
                };
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();
            }
            return sqlDT;
        }

        /// <summary>
        /// metodo que obtiene la entidad, jurisdiccion, municipio y localidad de la unidad medica
        /// </summary> 
        /// <returns>datos de la unidad medica</returns>
        public DataTable obtenerDatosUM(string clues)
        {
            try
            {
                // Returns the CEntidad, CJurisdiccion, CMunicipio and CLocalidad descriptions
                // (ent, jur, mun, loc) for one unit, and Access needs the nested parentheses to
                // chain the joins. The first two are inner joins, so a unit lacking either returns
                // no row. The last two are left joins, so missing ones come back as NULL.
                datacon = new DataConexion();
                consulta = new StringBuilder();
                consulta.Append("SELECT CEntidad.descripcion AS ent, CJurisdiccion.descripcion AS jur, CMunicipio.descripcion AS mun, CLocalidad.descripcion AS loc ");
                consulta.Append("FROM ((((CUnidadMedica INNER JOIN CEntidad ON CUnidadMedica.cveEntidad = CEntidad.cveEntidad) ");
                consulta.Append("INNER JOIN CJurisdiccion ON CUnidadMedica.cveEntidad = CJurisdiccion.cveEntidad ");
                consulta.Append("and CunidadMedica.cveJurisdiccion = CJurisdiccion.cveJurisdiccion) ");
                consulta.Append("left JOIN CMunicipio ON CUnidadMedica.cveEntidad = CMunicipio.cveEntidad  ");
                consulta.Append("and CunidadMedica.cveJurisdiccion = CMunicipio.cveJurisdiccion ");
                consulta.Append("and CunidadMedica.cveMunicipio = CMunicipio.cveMunicipio) ");
                consulta.Append("left JOIN CLocalidad ON CUnidadMedica.cveEntidad = CLocalidad.cveEntidad ");
                consulta.Append("and CunidadMedica.cveJurisdiccion = CLocalidad.cveJurisdiccion ");
                consulta.Append("and CunidadMedica.cveMunicipio = CLocalidad.cveMunicipio ");
                consulta.Append("and CunidadMedica.cveLocalidad = CLocalidad.cveLocalidad) ");
                // The key goes into the SQL as a quoted literal, with each single quote doubled:
                // an input of A'B becomes 'A''B'. A null clues becomes an empty literal.
                consulta.Append("WHERE CUnidadMedica.clues = '").Append((clues ?? string.Empty).Replace("'", "''")).Append("'");
                sqlDT = datacon.EjecutaSPConsulta1(consulta.ToString());
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();
            }
            return sqlDT;
        }

        /// <summary>
        /// metodo que actualiza el estatus del SIS
        /// </summary>
        /// <returns></returns>        
        public bool actualizarRegistroPacienteStatusSIS(Paciente paciente)
        {
            try
            {
                // Changes only cveEstatusSis, which actualizarRegistroPaciente leaves untouched.
                // grabarRegistroPaciente is the only other method here that writes this column.
                consulta = new StringBuilder();
                datacon = new DataConexion();
                consulta.Append("UPDATE DPaciente ");
                consulta.Append("SET cveEstatusSis = @cveEstatusSis ");
                consulta.Append("WHERE cvePaciente = @cve");
                parametersOleDb = new OleDbParameter[] {
                    new OleDbParameter("@cveEstatusSis", paciente.cveEstatusSis),                    
                    new OleDbParameter("@cve", paciente.cvePaciente),
                };
                datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
                return true;
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();
                return false;
            }
        }


        /// <summary>
        /// Counts DPaciente rows in the current unit that share nombre, aPaterno and edad with the
        /// given entity. aMaterno is not compared, so two people who differ only in that surname
        /// count as homonyms. The entity's own row is counted too if it is already stored.
        /// </summary>
        internal int countPacienteHomonimos(Paciente paciente)
        {            
            //se presenta homonimia
            datacon = new DataConexion();
            consulta = new StringBuilder();
            consulta.Append("select count(*) from DPaciente where ");
            consulta.Append("clues = @clues and ");
            consulta.Append("nombre = @nombre and ");
            consulta.Append("apaterno = @aPaterno and ");
            consulta.Append("edad = @edad ");
            parametersOleDb = new OleDbParameter[] { 
                new OleDbParameter("@clues",varGlobales.clue),         
                new OleDbParameter("@nombre",paciente.nombre),         
                new OleDbParameter("@aPaterno",paciente.aPaterno),         
                new OleDbParameter("@edad",paciente.edad),                
            };
            // Unlike buscarPacienteHomonimo, there is no try block here, so a query error reaches
            // the caller.
            sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            int count = 0;
            if (sqlDT.Rows.Count > 0)
            {
                count = Convert.ToInt32(sqlDT.Rows[0][0].ToString());
            }
            return count;
        }

        /// <summary>
        /// metodo que consulta la fecha de ingreso y reingreso de un paciente
        /// </summary>
        /// <returns>fechas</returns>
        public DataTable consultarFechasInicioTratamiento(string cvePaciente)
        {
            try
            {
                // Runs the same query as obtieneInicioTratamiento, but trims the key first so
                // padded keys still match. A null key throws on Trim, and the catch absorbs that.
                datacon = new DataConexion();
                consulta = new StringBuilder();
                consulta.Append("select fecIngreso, fecReingreso from dpaciente where cvepaciente = @cvePaciente ");
                parametersOleDb = new OleDbParameter[] {
                    new OleDbParameter("@cvePaciente", cvePaciente.Trim()),
                };
                sqlDT = datacon.EjecutaSPconParametros(consulta.ToString(), parametersOleDb);
            }
            catch (Exception ex)
            {
                string error = ex.Message.ToString();
            }
            return sqlDT;
        }
        
        #endregion
    }
}
