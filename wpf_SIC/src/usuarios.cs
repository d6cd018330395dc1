/*
 * Holds one user record and a chain of location keys as settable properties: institution, entity,
 * jurisdiction, municipality, locality and medical unit. Its methods query a Jet OLE DB database
 * through the static oldbCon. Callers set the keys first and then call a method, because each
 * method reads those properties as query parameters. Cascading lists therefore work by storing
 * each selected key before asking for the next level. Each query opens its own connection and
 * closes it in finally. Most queries swallow exceptions and return an empty DataSet or DataTable,
 * while the insert and delete methods report "OK" or a message string.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Data;
using System.Data.OleDb;

public class usuarios
{
    /// <summary>
    /// Backing field of cveUsuario, which serves as the user key for insertarUsuario,
    /// insertarCluePersonalizar and the DUsuarios lookups by user.
    /// </summary>
    string _cveUsuario;
    string _nombre;
    string _contraseña;
    string _correo_e;
    int _rol;
    /// <summary>
    /// Static, so one logged-in user name and password are shared by every instance in the process
    /// rather than stored per record.
    /// </summary>
    static string _usuarioLogueado;
    static string _passUsuarioLogueado;
    string _cveInstitucion;
    string _cveEntidad;
    string _cveJurisdiccion;
    string _cveMunicipio;
    string _cveLocalidad;
    string _clues;
    string _cveUnidad;
    string _nombreUnidad;
    string _fechaNacimiento;
    string _aPaterno;
    string _aMaterno;
    string _rfc;
    string _salt;
    
    public int estatusClues { get; set; }
    public int creadoSiva { get; set; }
    public string cveUsuario
    {
        get { return _cveUsuario; }
        set { _cveUsuario = value; }
    }
    public string nombre
    {
        get { return _nombre; }
        set { _nombre = value; }
    }

    public string contraseña
    {
        get { return _contraseña; }
        set { _contraseña = value; }
    }

    public string correoElectronico
    {
        get { return _correo_e; }
        set { _correo_e = value; }
    }

    /// <summary>
    /// insertarUsuario does not write this value; the rol column it stores comes from
    /// varGlobales.esClues instead.
    /// </summary>
    public int rol
    {
        get { return _rol; }
        set { _rol = value; }
    }

    public static string usuarioLogueado
    {
        get { return _usuarioLogueado; }
        set { _usuarioLogueado = value; }
    }

    public static string passUsuarioLogueado
    {
        get { return _passUsuarioLogueado; }
        set { _passUsuarioLogueado = value; }
    }

    /// <summary>
    /// First key of the location chain, read by most of the filtered catalog queries below, so it
    /// must be set before calling them.
    /// </summary>
    public string cveEntidad
    {
        get { return _cveEntidad; }
        set { _cveEntidad = value; }
    }

    public string cveInstitucion
    {
        get { return _cveInstitucion; }
        set { _cveInstitucion = value; }
    }

    public string cveJurisdiccion
    {
        get { return _cveJurisdiccion; }
        set { _cveJurisdiccion = value; }
    }

    public string cveMunicipio
    {
        get { return _cveMunicipio; }
        set { _cveMunicipio = value; }
    }

    public string cveLocalidad
    {
        get { return _cveLocalidad; }
        set { _cveLocalidad = value; }
    }

    /// <summary>
    /// Unit code used as the key by obtDatosClues and by the DPersonalizar insert and delete; the
    /// insert methods store null when it is null or empty.
    /// </summary>
    public string clues
    {
        get { return _clues; }
        set { _clues = value; }
    }

    public string cveUnidadMedica
    {
        get { return _cveUnidad; }
        set { _cveUnidad = value; }
    }

    public string nombreUnidad
    {
        get { return _nombreUnidad; }
        set { _nombreUnidad = value; }
    }

    public string fechaNacimiento
    {
        get { return _fechaNacimiento; }
        set { _fechaNacimiento = value; }
    }

    public string aPaterno
    {
        get { return _aPaterno; }
        set { _aPaterno = value; }
    }

    public string aMaterno
    {
        get { return _aMaterno; }
        set { _aMaterno = value; }
    }

    public string rfc
    {
        get { return _rfc; }
        set { _rfc = value; }
    }

    /// <summary>
    /// Stored as given by insertarUsuario and read back per user by obtenerSalt.
    /// </summary>
    public string salt
    {
        get { return _salt; }
        set { _salt = value; }
    }

    /// <summary>
    /// Loads the whole institution catalog ordered by key into table "CInstitucion". It takes no
    /// filter, so it can fill the first list before any key is set. When opening or filling fails,
    /// the exception is dropped and the DataSet may hold no table.
    /// </summary>
    public DataSet llenarcboInstitucion()
    {
        DataSet dsCatalogo = new DataSet();
        OleDbConnection conec = new OleDbConnection(oldbCon);
        try
        {
            conec.Open();

            string strSql = "select cveInstitucion,descripcion from CInstitucion order by cveInstitucion ";
            OleDbDataAdapter adapter = new OleDbDataAdapter(strSql, conec);
            adapter.Fill(dsCatalogo, "CInstitucion");
            conec.Close();
        }
        catch (Exception) { }
        finally
        {
            if (conec.State == ConnectionState.Open)
            {
                conec.Close();
            }
        }

        return dsCatalogo;

    }
    /// <summary>
    /// Lists entities from CEntidad ordered by name, but stores them under table name "CEstado",
    /// which is the name callers must use to read them.
    /// </summary>
    public DataSet llenacboEntidad()//Aqui traes el estado. 
    {
        DataSet dsCatalogo = new DataSet();
        OleDbConnection conec = new OleDbConnection(oldbCon);
        try
        {
            conec.Open();

            string strSql = "select  cveEntidad, descripcion from CEntidad order by descripcion";
            OleDbDataAdapter adapter = new OleDbDataAdapter(strSql, conec);
            adapter.Fill(dsCatalogo, "CEstado");
        }
        catch (Exception) { }
        finally
        {
            if (conec.State == ConnectionState.Open)
            {
                conec.Close();
            }
        }

        return dsCatalogo;

    }

    /// <summary>
    /// Returns the jurisdictions of the entity held in cveEntidad, ordered by name, in table
    /// "CJurisdiccion".
    /// </summary>
    public DataSet llenacboJuris()
    {
        DataSet dsCatalogo = new DataSet();
        OleDbConnection conec = new OleDbConnection(oldbCon);
        try
        {
            conec.Open();

            string strSql = "select cveJurisdiccion,descripcion from CJurisdiccion where cveEntidad = @cveEntidad  order by descripcion";
            OleDbDataAdapter adapter = new OleDbDataAdapter(strSql, conec);
            // OleDb binds parameters by position, not by name, so the AddWithValue calls must
            // follow the order of the placeholders in the SQL text. This holds for every
            // parameterized query in this class.
            adapter.SelectCommand.Parameters.AddWithValue("@cveEntidad", cveEntidad);
            adapter.Fill(dsCatalogo, "CJurisdiccion");
        }
        catch (Exception) { }
        finally
        {
            if (conec.State == ConnectionState.Open)
            {
                conec.Close();
            }
        }

        return dsCatalogo;
    }
    /// <summary>
    /// Filters municipalities by both cveEntidad and cveJurisdiccion, so both keys must already
    /// hold the values selected in the two previous lists.
    /// </summary>
    public DataSet llenacboMpio()
    {
        DataSet dsCatalogo = new DataSet();
        OleDbConnection conec = new OleDbConnection(oldbCon);
        try
        {
            conec.Open();

            string strSql = "select cveMunicipio,descripcion from CMunicipio where cveEntidad = @cveEntidad and cveJurisdiccion=@cveJurisdiccion  order by descripcion";
            OleDbDataAdapter adapter = new OleDbDataAdapter(strSql, conec);
            adapter.SelectCommand.Parameters.AddWithValue("@cveEntidad", cveEntidad);
            adapter.SelectCommand.Parameters.AddWithValue("@cveJurisdiccion", cveJurisdiccion);
            adapter.Fill(dsCatalogo, "CMunicipio");

        }
        catch (Exception) { }
        finally
        {
            if (conec.State == ConnectionState.Open)
            {
                conec.Close();
            }
        }

        return dsCatalogo;
    }

    public DataSet llenacboLocalidad()
    {
        DataSet dsCatalogo = new DataSet();
        OleDbConnection conec = new OleDbConnection(oldbCon);
        try
        {
            conec.Open();

            string strSql = "select cveLocalidad,descripcion from CLocalidad where cveEstado = @cveEntidad and cveJurisdiccion=@cveJurisdiccion and cveMunicipio=@cveMunicipio  order by descripcion";
            OleDbDataAdapter adapter = new OleDbDataAdapter(strSql, conec);
            adapter.SelectCommand.Parameters.AddWithValue("@cveEntidad", cveEntidad);
            adapter.SelectCommand.Parameters.AddWithValue("@cveJurisdiccion", cveJurisdiccion);
            adapter.SelectCommand.Parameters.AddWithValue("@cveMunicipio", cveMunicipio);
            adapter.Fill(dsCatalogo, "CLocalidad");

        }
        catch (Exception) { }
        finally
        {
            if (conec.State == ConnectionState.Open)
            {
                conec.Close();
            }
        }

        return dsCatalogo;
    }

    /// <summary>
    /// Returns key and code pairs for units matching all five location keys, including
    /// cveInstitucion; unlike cboLlenarUnidadMedica, the rows come back unordered.
    /// </summary>
    public DataSet llenacboclues()
    {
        DataSet dsCatalogo = new DataSet();
        OleDbConnection conec = new OleDbConnection(oldbCon);
        try
        {
            conec.Open();

            string strSql = "select cveUnidadMedica,clues from CUnidadMedica where cveInstitucion=@cveInstitucion and cveEntidad = @cveEntidad and cveJurisdiccion=@cveJurisdiccion and cveMunicipio=@cveMunicipio and cveLocalidad=@cveLocalidad";
            OleDbDataAdapter adapter = new OleDbDataAdapter(strSql, conec);
            adapter.SelectCommand.Parameters.AddWithValue("@cveInstitucion", cveInstitucion);
            adapter.SelectCommand.Parameters.AddWithValue("@cveEntidad", cveEntidad);
            adapter.SelectCommand.Parameters.AddWithValue("@cveJurisdiccion", cveJurisdiccion);
            adapter.SelectCommand.Parameters.AddWithValue("@cveMunicipio", cveMunicipio);
            adapter.SelectCommand.Parameters.AddWithValue("@cveLocalidad", cveLocalidad);
            adapter.Fill(dsCatalogo, "CUnidadMedica");
        }
        catch (Exception) { }
        finally
        {
            if (conec.State == ConnectionState.Open)
            {
                conec.Close();
            }
        }

        return dsCatalogo;
    }

    /// <summary>
    /// Narrows the same five keys plus cveUnidadMedica to one unit's name and code. Fill without a
    /// table name puts the rows in the default table "Table".
    /// </summary>
    public DataSet obtieneDescripcionClues()
    {
        DataSet dsCatalogo = new DataSet();
        OleDbConnection conec = new OleDbConnection(oldbCon);
        try
        {
            conec.Open();

            string strSql = "select descripcion,clues from CUnidadMedica where cveInstitucion=@cveInstitucion and  cveEntidad = @cveEntidad and cveJurisdiccion=@cveJurisdiccion and cveMunicipio=@cveMunicipio and cveLocalidad=@cveLocalidad and cveUnidadMedica=@cveUnidadMedica  order by descripcion";
            OleDbDataAdapter adapter = new OleDbDataAdapter(strSql, conec);
            adapter.SelectCommand.Parameters.AddWithValue("@cveInstitucion", cveInstitucion);
            adapter.SelectCommand.Parameters.AddWithValue("@cveEntidad", cveEntidad);
            adapter.SelectCommand.Parameters.AddWithValue("@cveJurisdiccion", cveJurisdiccion);
            adapter.SelectCommand.Parameters.AddWithValue("@cveMunicipio", cveMunicipio);
            adapter.SelectCommand.Parameters.AddWithValue("@cveLocalidad", cveLocalidad);
            adapter.SelectCommand.Parameters.AddWithValue("@cveUnidadMedica", cveUnidadMedica);
            adapter.Fill(dsCatalogo);
        }
        catch (Exception) { }
        finally
        {
            if (conec.State == ConnectionState.Open)
            {
                conec.Close();
            }
        }

        return dsCatalogo;
    }

    /// <summary>
    /// Reads the short entity name from CEstado for cveEntidad, but stores the rows under table
    /// name "CJurisdiccion", so callers must look there.
    /// </summary>
    public DataSet obtenerDescripcionCortaEnt()
    {
        DataSet dsCatalogo = new DataSet();
        OleDbConnection conec = new OleDbConnection(oldbCon);
        try
        {
            conec.Open();

            string strSql = "select descripcionCorta from CEstado where cveEntidad = @cveEntidad";
            OleDbDataAdapter adapter = new OleDbDataAdapter(strSql, conec);
            adapter.SelectCommand.Parameters.AddWithValue("@cveEntidad", cveEntidad);
            adapter.Fill(dsCatalogo, "CJurisdiccion");
        }
        catch (Exception) { }
        finally
        {
            if (conec.State == ConnectionState.Open)
            {
                conec.Close();
            }
        }

        return dsCatalogo;
    }

    /// <summary>
    /// Takes the same five-key filter as llenacboclues but returns the unit name instead of its
    /// code, ordered by name, in the default table "Table".
    /// </summary>
    public DataSet cboLlenarUnidadMedica()
    {
        DataSet dsCatalogo = new DataSet();
        OleDbConnection conec = new OleDbConnection(oldbCon);
        try
        {
            conec.Open();

            string strSql = "select cveUnidadMedica, descripcion from CUnidadMedica where cveInstitucion=@cveInstitucion and  cveEntidad = @cveEntidad and cveJurisdiccion=@cveJurisdiccion and cveMunicipio=@cveMunicipio and cveLocalidad=@cveLocalidad  order by descripcion";
            OleDbDataAdapter adapter = new OleDbDataAdapter(strSql, conec);
            adapter.SelectCommand.Parameters.AddWithValue("@cveInstitucion", cveInstitucion);
            adapter.SelectCommand.Parameters.AddWithValue("@cveEntidad", cveEntidad);
            adapter.SelectCommand.Parameters.AddWithValue("@cveJurisdiccion", cveJurisdiccion);
            adapter.SelectCommand.Parameters.AddWithValue("@cveMunicipio", cveMunicipio);
            adapter.SelectCommand.Parameters.AddWithValue("@cveLocalidad", cveLocalidad);
            adapter.Fill(dsCatalogo);
        }
        catch (Exception) { }
        finally
        {
            if (conec.State == ConnectionState.Open)
            {
                conec.Close();
            }
        }

        return dsCatalogo;
    }

    /// <summary>
    /// Inserts one DUsuarios row built from this instance's properties. It returns "OK" when
    /// exactly one row is affected, "Hubo un error" for any other count, and the exception text
    /// when opening or executing throws.
    /// </summary>
    public string insertarUsuario(usuarios u)
    {
        string resultado = "";
        string consulta = "insert into DUsuarios(usuario,contrasena,nombre,aPaterno,aMaterno,clues,rol,email,fechaNacimiento,rfc,salt)  values(@usuario,@contrasena,@nombre,@aPaterno,@aMaterno,@clues,@rol,@email,@fechaNacimiento,@rfc,@salt)";
        OleDbConnection connection = new OleDbConnection(oldbCon);
        try
        {
            connection = new OleDbConnection(oldbCon);
            OleDbCommand command = new OleDbCommand(consulta, connection);

            // Values are added in the same order as the column list, which positional binding
            // requires; moving one call would shift every later value into the wrong column.
            command.Parameters.AddWithValue("@usuario", cveUsuario);
            command.Parameters.AddWithValue("@contrasena", contraseña);
            command.Parameters.AddWithValue("@nombre", nombre);
            command.Parameters.AddWithValue("@aPaterno", aPaterno);
            // An optional field that is null or empty is sent as DBNull, so the column is left
            // null rather than holding an empty string. The same rule applies to clues, email,
            // birth date and rfc below.
            if (aMaterno == null || aMaterno == "")
            {
                command.Parameters.AddWithValue("@aMaterno", DBNull.Value);
            }
            else
            {
                command.Parameters.AddWithValue("@aMaterno", aMaterno);
            }

            if (clues == null || clues == "")
            {
                command.Parameters.AddWithValue("@clues", DBNull.Value);
            }
            else
            {
                command.Parameters.AddWithValue("@clues", clues);
            }
            // The role text depends only on varGlobales.esClues: "clues" when it is true, and
            // "UnidadSalud" otherwise.
            command.Parameters.AddWithValue("@rol", varGlobales.esClues ? "clues" : "UnidadSalud");

            if (correoElectronico == null || correoElectronico == "")
            {
                command.Parameters.AddWithValue("@email", DBNull.Value);
            }
            else
            {
                command.Parameters.AddWithValue("@email", correoElectronico);
            }

            if(fechaNacimiento == null || fechaNacimiento == "")
            {
                command.Parameters.AddWithValue("@fechaNacimiento", DBNull.Value);
            }
            else
            {
                command.Parameters.AddWithValue("@fechaNacimiento", fechaNacimiento);
            }

            if (rfc == null || rfc == "")
            {
                command.Parameters.AddWithValue("@rfc", DBNull.Value);
            }
            else
            {
                command.Parameters.AddWithValue("@rfc", rfc);
            }
            command.Parameters.AddWithValue("@salt", salt);
            // The connection is opened only after every parameter is built, so it stays open just
            // for the insert and is closed in finally.
            connection.Open();
            resultado = command.ExecuteNonQuery() == 1 ? "OK" : "Hubo un error";
        }
        catch (Exception e)
        {
            resultado = e.Message;
        }
        finally
        {
            if (connection.State == ConnectionState.Open)
            {
                connection.Close();
            }
        }
        return resultado;
    }

    /// <summary>
    /// Tells whether any row of the given table has the given value in the given column. Table and
    /// column names cannot be parameters, so they are spliced into the SQL inside brackets, and
    /// only names made of word characters are accepted. For example, "DUsuarios" and "usuario"
    /// pass, while a null name or one with a space or bracket returns false without running a
    /// query. Query errors also yield false, so false means absent or unknown.
    /// </summary>
    public bool validarExisteRegistro(string tabla, string campo, string valor)
    {
        OleDbConnection conexion = new OleDbConnection(oldbCon);
        bool existe = false;
        try
        {
            if (tabla == null || campo == null || !Regex.IsMatch(tabla, @"^\w+$") || !Regex.IsMatch(campo, @"^\w+$"))
            {
                return false;
            }
            string strSql = "select count(*) as existe from [" + tabla + "] where [" + campo + "]=@campo";
            conexion = new OleDbConnection(oldbCon);
            OleDbDataAdapter adaptador = new OleDbDataAdapter(strSql, conexion);
            adaptador.SelectCommand.Parameters.AddWithValue("@campo", valor);
            conexion.Open();
            DataTable regExiste = new DataTable();
            adaptador.Fill(regExiste);
            conexion.Close();
            // count(*) always produces one row. Its first cell, such as "2", is parsed and
            // compared with zero.
            if (regExiste != null && int.Parse(regExiste.Rows[0][0].ToString()) > 0)
            {
                existe = true;
            }
            else
            {
                existe = false;
            }
        }
        catch (Exception) { existe = false; }
        finally
        {
            if (conexion.State == ConnectionState.Open)
            {
                conexion.Close();
            }
        }
        return existe;
    }

    /// <summary>
    /// Returns the clues and user of the DPersonalizar row with the highest idPersonalizar. An
    /// empty table means there are no rows or the query failed.
    /// </summary>
    public DataTable obtenerReg()
    {
        OleDbConnection conexion = new OleDbConnection(oldbCon);
        DataTable dt = new DataTable();
        try
        {
            string strSql = "SELECT clues,usuario from DPersonalizar where idPersonalizar=(select max(idPersonalizar) from DPersonalizar) ;";
            conexion = new OleDbConnection(oldbCon);
            OleDbDataAdapter adaptador = new OleDbDataAdapter(strSql, conexion);
            conexion.Open();
            adaptador.Fill(dt);
            conexion.Close();
        }
        catch (Exception) { }
        finally
        {
            if (conexion.State == ConnectionState.Open)
            {
                conexion.Close();
            }
        }
        return dt;
    }

    /// <summary>
    /// Returns true only when the row with the highest idPersonalizar has this clue. For example,
    /// with row 1 holding "A" and row 2 holding "B", the argument "B" gives true and "A" gives
    /// false; an empty table gives false.
    /// </summary>
    public bool contarRegistros(string clue)
    {
        DataTable dt = new DataTable();
        dt = obtenerReg();
        bool res = false;
        if (dt != null && dt.Rows.Count > 0)
        {
            if (dt.Rows[0]["clues"].ToString() == clue)
            {
                res = true;
            }
        }
        return res;
    }

    /// <summary>
    /// Returns the number of DPersonalizar rows, read from the single row that count(*) produces in
    /// the default table.
    /// </summary>
    public int NumeroPersonalizacion()
    {
        DataSet dsdatos = new DataSet();
        OleDbConnection conec = new OleDbConnection(oldbCon);
        try
        {
            conec.Open();

            string strSql = "SELECT Count(*) AS NumPersonalizacion FROM DPersonalizar";
            OleDbDataAdapter adapter = new OleDbDataAdapter(strSql, conec);
            adapter.Fill(dsdatos);
        }
        catch (Exception) { }
        finally
        {
            if (conec.State == ConnectionState.Open)
            {
                conec.Close();
            }
        }

        return Convert.ToInt32(dsdatos.Tables[0].Rows[0][0].ToString());
    }

    /// <summary>
    /// Looks up the user and clue stored in DUsuarios for cveUsuario; an unknown user yields a
    /// "DUsuarios" table with no rows.
    /// </summary>
    public DataSet obtenerClueUsuario()
    {
        DataSet dt = new DataSet();
        OleDbConnection conec = new OleDbConnection(oldbCon);
        try
        {
            conec.Open();

            string strSql = "select usuario, clues from DUsuarios where usuario = @usuario";
            OleDbDataAdapter adapter = new OleDbDataAdapter(strSql, conec);
            adapter.SelectCommand.Parameters.AddWithValue("@usuario", cveUsuario);
            adapter.Fill(dt, "DUsuarios");
        }
        catch (Exception) { }
        finally
        {
            if (conec.State == ConnectionState.Open)
            {
                conec.Close();
            }
        }

        return dt;
    }

    /// <summary>
    /// Returns the stored contrasena for cveUsuario exactly as insertarUsuario wrote it. The salt
    /// from the same row comes separately through obtenerSalt.
    /// </summary>
    public DataSet obtenerContrasenaUsuario()
    {
        DataSet dt = new DataSet();
        OleDbConnection conec = new OleDbConnection(oldbCon);
        try
        {
            conec.Open();

            string strSql = "select usuario, contrasena from DUsuarios where usuario = @usuario";
            OleDbDataAdapter adapter = new OleDbDataAdapter(strSql, conec);
            adapter.SelectCommand.Parameters.AddWithValue("@usuario", cveUsuario);
            adapter.Fill(dt, "DUsuarios");
        }
        catch (Exception) { }
        finally
        {
            if (conec.State == ConnectionState.Open)
            {
                conec.Close();
            }
        }

        return dt;
    }

    /// <summary>
    /// Reads only the salt column for cveUsuario, in table "DUsuarios".
    /// </summary>
    public DataSet obtenerSalt()
    {
        DataSet dt = new DataSet();
        OleDbConnection conec = new OleDbConnection(oldbCon);
        try
        {
            conec.Open();

            string strSql = "select salt from DUsuarios where usuario = @usuario";
            OleDbDataAdapter adapter = new OleDbDataAdapter(strSql, conec);
            adapter.SelectCommand.Parameters.AddWithValue("@usuario", cveUsuario);
            adapter.Fill(dt, "DUsuarios");
        }
        catch (Exception) { }
        finally
        {
            if (conec.State == ConnectionState.Open)
            {
                conec.Close();
            }
        }

        return dt;
    }
    /// <summary>
    /// Looks up one unit by cveUnidadMedica alone and adds its municipality and locality names. The
    /// municipality join matches on entity, jurisdiction and municipality. The locality join
    /// matches the locality key plus those three keys through CMunicipio, using cveEstado as the
    /// entity column. Both joins are inner, so a unit whose municipality or locality is missing
    /// from the catalogs returns no row.
    /// </summary>
    public DataSet obtenerDescLocalidadClues()
    {
        DataSet dsdatos = new DataSet();
        OleDbConnection conec = new OleDbConnection(oldbCon);
        try
        {
            conec.Open();

            string strSql = "SELECT CUnidadMedica.cveUnidadMedica, CUnidadMedica.clues, CUnidadMedica.cveMunicipio, CMunicipio.descripcion as desMpio, CUnidadMedica.cveLocalidad, CLocalidad.descripcion as desLocalidad  FROM (CUnidadMedica INNER JOIN CMunicipio ON (CUnidadMedica.cveJurisdiccion = CMunicipio.cveJurisdiccion) AND (CUnidadMedica.cveMunicipio = CMunicipio.cveMunicipio)  AND (CUnidadMedica.cveEntidad = CMunicipio.cveEntidad)) INNER JOIN CLocalidad ON (CUnidadMedica.cveLocalidad = CLocalidad.cveLocalidad) AND (CMunicipio.cveMunicipio = CLocalidad.cveMunicipio)  AND (CMunicipio.cveJurisdiccion = CLocalidad.cveJurisdiccion) AND (CMunicipio.cveEntidad = CLocalidad.cveEstado)  WHERE (((CUnidadMedica.cveUnidadMedica)=@cveUnidadMedica))";
            OleDbDataAdapter adapter = new OleDbDataAdapter(strSql, conec);
            adapter.SelectCommand.Parameters.AddWithValue("@cveUnidadMedica", cveUnidadMedica);
            adapter.Fill(dsdatos, "CUnidadMedica");
        }
        catch (Exception) { }
        finally
        {
            if (conec.State == ConnectionState.Open)
            {
                conec.Close();
            }
        }

        return dsdatos;
    }

    /// <summary>
    /// Adds a DPersonalizar row linking clues and cveUsuario, with cveEstatus fixed at 1. Null or
    /// empty values go in as DBNull, and the result string follows the same convention as
    /// insertarUsuario.
    /// </summary>
    public string insertarCluePersonalizar()
    {
        string resultado = "";
        string consulta = "insert into DPersonalizar(clues,usuario,cveEstatus)  values(@clues,@usuario,@cveEstatus)";
        OleDbConnection connection = new OleDbConnection(oldbCon);
        try
        {
            connection = new OleDbConnection(oldbCon);
            OleDbCommand command = new OleDbCommand(consulta, connection);

            if (clues == null || clues == "")
            {
                command.Parameters.AddWithValue("@clues", DBNull.Value);
            }
            else
            {
                command.Parameters.AddWithValue("@clues", clues);
            }
            if (cveUsuario == null || cveUsuario == "")
            {
                command.Parameters.AddWithValue("@usuario", DBNull.Value);
            }
            else
            {
                command.Parameters.AddWithValue("@usuario", cveUsuario);
            }
            command.Parameters.AddWithValue("@cveEstatus", 1);

            connection.Open();
            resultado = command.ExecuteNonQuery() == 1 ? "OK" : "Hubo un error";
        }
        catch (Exception e)
        {
            resultado = e.Message;
        }
        finally
        {
            if (connection.State == ConnectionState.Open)
            {
                connection.Close();
            }
        }
        return resultado;
    }

    public string eliminarCluePersonalizado()
    {
        string resultado = "";
        // Deletion is skipped when the clue belongs to the row with the highest idPersonalizar. In
        // that case the method returns its initial empty result without touching the table.
        if (!contarRegistros(clues))
        {
            string consulta = "delete from DPersonalizar where clues=@clues";
            OleDbConnection connection = new OleDbConnection(oldbCon);
            try
            {
                connection = new OleDbConnection(oldbCon);
                OleDbCommand command = new OleDbCommand(consulta, connection);

                if (clues == null || clues == "")
                {
                    command.Parameters.AddWithValue("@clues", DBNull.Value);
                }
                else
                {
                    command.Parameters.AddWithValue("@clues", clues);
                }

                connection.Open();
                // Every DPersonalizar row with this clue is removed, so two matching rows still
                // report "OK", while zero matches report "Hubo un error".
                resultado = command.ExecuteNonQuery() >= 1 ? "OK" : "Hubo un error";
            }
            catch (Exception e)
            {
                resultado = e.Message;
            }
            finally
            {
                if (connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
            }
        }
        return resultado;
    }

    /// <summary>
    /// Checks DUsuarios for varGlobales.nombreUsuario rather than cveUsuario. A returned row means
    /// the user exists; an empty table means the user is absent or the query failed.
    /// </summary>
    public DataTable obtIdUsuario()
    {
        OleDbConnection conexion = new OleDbConnection(oldbCon);
        DataTable dt = new DataTable();
        try
        {
            string strSql = "select usuario from DUsuarios where usuario = @usuario";
            conexion = new OleDbConnection(oldbCon);
            OleDbDataAdapter adaptador = new OleDbDataAdapter(strSql, conexion);
            adaptador.SelectCommand.Parameters.AddWithValue("@usuario", varGlobales.nombreUsuario);
            conexion.Open();
            adaptador.Fill(dt);
            conexion.Close();
        }
        catch (Exception) { }
        finally
        {
            if (conexion.State == ConnectionState.Open)
            {
                conexion.Close();
            }
        }
        return dt;
    }

    /// <summary>
    /// Proposes the next unit key as the current maximum plus one, so a maximum of 57 gives 58. On
    /// an empty table, max returns Null, which reads back as an empty string, so the result is 1.
    /// If the query or the parse throws, the result stays 0.
    /// </summary>
    public int obtConsecutivoUnidadMedica()
    {
        int resultado = 0;
        OleDbConnection conexion = new OleDbConnection(oldbCon);
        DataTable dt = new DataTable();
        try
        {
            string strSql = "select max(cveUnidadMedica) as cveUnidadMedica from CUnidadMedica";

            OleDbDataAdapter adaptador = new OleDbDataAdapter(strSql, conexion);
            conexion.Open();
            adaptador.Fill(dt);
            conexion.Close();
            if (dt != null && dt.Rows.Count > 0)
            {
                string tengoDato = dt.Rows[0]["cveUnidadMedica"].ToString();
                if (tengoDato != "")
                {
                    resultado = int.Parse(tengoDato) + 1;
                }
                else
                {
                    resultado = 1;
                }
            }
            else { resultado = 1; }
        }
        catch (Exception) { }
        finally
        {
            if (conexion.State == ConnectionState.Open)
            {
                conexion.Close();
            }
        }
        return resultado;
    }

    /// <summary>
    /// Runs the cascade in reverse: given clues, it returns that unit's institution, entity,
    /// jurisdiction, municipality, locality and unit keys, which match the properties the catalog
    /// queries read.
    /// </summary>
    public DataTable obtDatosClues()
    {
        OleDbConnection conexion = new OleDbConnection(oldbCon);
        DataTable dt = new DataTable();
        try
        {
            string strSql = "select cveInstitucion,cveEntidad,cveJurisdiccion,cveMunicipio,cveLocalidad,cveUnidadMedica from CUnidadMedica where clues = @clues";
            conexion = new OleDbConnection(oldbCon);
            OleDbDataAdapter adaptador = new OleDbDataAdapter(strSql, conexion);
            adaptador.SelectCommand.Parameters.AddWithValue("@clues", clues);
            conexion.Open();
            adaptador.Fill(dt);
            conexion.Close();
        }
        catch (Exception) { }
        finally
        {
            if (conexion.State == ConnectionState.Open)
            {
                conexion.Close();
            }
        }
        return dt;
    }

    /// <summary>
    /// Lists the units under the entity, jurisdiction and municipality keys, without the
    /// institution filter, ordered by code. Code and name are joined by a space into descripcion;
    /// under Jet the + operator yields Null when either side is Null.
    /// </summary>
    public DataSet llenacboUM()
    {
        DataSet dsCatalogo = new DataSet();
        OleDbConnection conec = new OleDbConnection(oldbCon);
        try
        {
            conec.Open();
            
            string strSql = "select cveUnidadMedica,clues + ' ' + descripcion as descripcion from CUnidadMedica where cveEntidad = @cveEntidad and cveJurisdiccion=@cveJurisdiccion and cveMunicipio=@cveMunicipio  order by clues";
            OleDbDataAdapter adapter = new OleDbDataAdapter(strSql, conec);
            adapter.SelectCommand.Parameters.AddWithValue("@cveEntidad", cveEntidad);
            adapter.SelectCommand.Parameters.AddWithValue("@cveJurisdiccion", cveJurisdiccion);
            adapter.SelectCommand.Parameters.AddWithValue("@cveMunicipio", cveMunicipio);
            adapter.Fill(dsCatalogo, "CUnidadMedica");
        }
        catch (Exception) { }
        finally
        {
            if (conec.State == ConnectionState.Open)
            {
                conec.Close();
            }
        }

        return dsCatalogo;
    }

    /// <summary>
    /// Uses the same filter and order as llenacboUM but returns only the name; rows are still
    /// sorted by clues even though that column is not selected.
    /// </summary>
    public DataSet llenacboUMSinClues()
    {
        DataSet dsCatalogo = new DataSet();
        OleDbConnection conec = new OleDbConnection(oldbCon);
        try
        {
            conec.Open();

            string strSql = "select cveUnidadMedica, descripcion  from CUnidadMedica where cveEntidad = @cveEntidad and cveJurisdiccion=@cveJurisdiccion and cveMunicipio=@cveMunicipio  order by clues";
            OleDbDataAdapter adapter = new OleDbDataAdapter(strSql, conec);
            adapter.SelectCommand.Parameters.AddWithValue("@cveEntidad", cveEntidad);
            adapter.SelectCommand.Parameters.AddWithValue("@cveJurisdiccion", cveJurisdiccion);
            adapter.SelectCommand.Parameters.AddWithValue("@cveMunicipio", cveMunicipio);
            adapter.Fill(dsCatalogo, "CUnidadMedica");
        }
        catch (Exception) { }
        finally
        {
            if (conec.State == ConnectionState.Open)
            {
                conec.Close();
            }
        }

        return dsCatalogo;
    }

    /// <summary>
    /// Returns the name of the first unit whose clues equals varGlobales.clue rather than the clues
    /// property. It returns null when no unit matches or the query throws.
    /// </summary>
    public string obtenerDescripcionUnidadM()
    {
        string tengoDato = null;
        OleDbConnection conexion = new OleDbConnection(oldbCon);
        DataTable dt = new DataTable();
        try
        {
            string strSql = "select descripcion from CUnidadMedica where clues = @clues";
            conexion = new OleDbConnection(oldbCon);
            OleDbDataAdapter adaptador = new OleDbDataAdapter(strSql, conexion);
            adaptador.SelectCommand.Parameters.AddWithValue("@clues", varGlobales.clue);
            conexion.Open();
            adaptador.Fill(dt);
            conexion.Close();
            if (dt != null && dt.Rows.Count > 0)
            {
                tengoDato = dt.Rows[0]["descripcion"].ToString();
            }
        }
        catch (Exception error)
        {
            error.ToString();
        }
        finally
        {
            if (conexion.State == ConnectionState.Open)
            {
                conexion.Close();
            }
        }
        return tengoDato;
    }

    /// <summary>
    /// Connection string every query builds its connection from: the Jet 4.0 provider on a fixed
    /// .mdb path with a database password. Because it is a public static field, reassigning it
    /// redirects every later query of every instance.
    /// </summary>
    public static string oldbCon = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=C:\\SIC\\SIC.mdb; Jet OLEDB:Database Password=<DB_PASSWORD>;";
}
