/*
 * Runs SQL against a Jet database file through OLE DB, plus one SqlClient overload that works on a
 * caller's SqlConnection. Every OLE DB method opens its own connection from one of two static
 * connection strings. Each either closes that connection before returning or passes that duty to a
 * returned data reader. Methods whose names end in 1 use oldbCon1, and the others use oldbCon.
 * Errors come back in three forms: Ejecutar returns the exception text, TraeDatosQueryDataReader
 * returns null, and the other methods throw a new Exception holding only the original message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using wpf_SIC.App_Code.Business;
using System.Data.OleDb;

public class DataConexion
{
    /// <summary>
    /// Fixed database path, used only by EjecutaSPconParametros1 and EjecutaSPConsulta1.
    /// </summary>
    public static String oldbCon1 = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=C:\\SIC\\SIC.mdb; Jet OLEDB:Database Password=DB_PASSWORD_PLACEHOLDER;";
    /// <summary>
    /// A static initializer runs once, when DataConexion is first used, so the path returned by
    /// bsnAcceso.recuperaBD() at that moment is kept for the life of the process.
    /// </summary>
    public static String oldbCon = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + bsnAcceso.recuperaBD() + "; Jet OLEDB:Database Password=DB_PASSWORD_PLACEHOLDER;";
    public bool exito;
    public DataConexion()
    {
    }


    /// <summary>
    /// Returns the rows-affected count as text, such as "3", or the exception text on failure; a
    /// caller tells them apart by whether the result parses as a number.
    /// </summary>
    public string Ejecutar(string sQuery)
    {
        // The Jet OLE DB string is opened through the OLE DB provider. The error is returned as
        // text rather than thrown.
        OleDbConnection oSQLconexion = new OleDbConnection(oldbCon);
        try
        {
            OleDbCommand oCommand = new OleDbCommand(sQuery, oSQLconexion);
            oSQLconexion.Open();
            string fans = oCommand.ExecuteNonQuery().ToString();
            oSQLconexion.Close();
            return fans;
        }
        catch (Exception ex)
        {
            oSQLconexion.Close();
            return ex.ToString();
        }
    }

    /// <summary>
    /// On success the reader owns the connection through CommandBehavior.CloseConnection, so the
    /// caller must close or dispose the reader to release it. On failure the error is discarded and
    /// null is returned.
    /// </summary>
    public IDataReader TraeDatosQueryDataReader(string sQuery)
    {
        OleDbConnection oSQLconexion = new OleDbConnection(oldbCon);
        try
        {
            OleDbCommand oCommand = new OleDbCommand(sQuery, oSQLconexion);
            oSQLconexion.Open();
            IDataReader dr = oCommand.ExecuteReader(CommandBehavior.CloseConnection);
            return dr;
        }
        catch
        {
            oSQLconexion.Close();
            return null;
        }
    }

    public DataSet TraeDatosQueryDataSet(string sQuery)
    {
        OleDbConnection oSQLconexion = new OleDbConnection(oldbCon);
        try
        {
            DataSet oDataSet = new DataSet("DS");
            // Fill opens a closed connection itself and closes it again afterwards, so no Open
            // call is needed. The rows land in a table named TablaFuente inside a DataSet named
            // DS.
            OleDbDataAdapter oDataAdapter = new OleDbDataAdapter(sQuery, oSQLconexion);
            oDataAdapter.Fill(oDataSet, "TablaFuente");
            return oDataSet;
        }
        catch (Exception ex)
        {
            oSQLconexion.Close();
            throw new Exception(ex.Message.ToString());
        }
    }
    /// <summary>
    /// The OLE DB provider binds parameters by position, not by name, so the order of the array
    /// must match what the command expects. Returns the rows-affected count as text.
    /// </summary>
    public string EjecutarParameter(string sQuery, SqlParameter[] Parameters)
    {
        string res = "";
        OleDbConnection oSQLconexion = new OleDbConnection(oldbCon);
        try
        {
            oSQLconexion.Open();
            OleDbCommand oCommand = new OleDbCommand(sQuery, oSQLconexion);
            // Each SqlParameter is copied into an OLE DB parameter with the same name, value and
            // direction.
            oCommand.CommandType = CommandType.StoredProcedure;
            foreach (SqlParameter param in Parameters)
            {
                oCommand.Parameters.AddWithValue(param.ParameterName, param.Value).Direction = param.Direction;
            }
            res = oCommand.ExecuteNonQuery().ToString();
            oSQLconexion.Close();
        }
        catch (Exception ex)
        {
            oSQLconexion.Close();
            throw new Exception(ex.Message.ToString());
        }

        return res;
    }

    /// <summary>
    /// The reader reaches the caller through LocalReader and keeps the connection open until the
    /// caller closes it. If anything fails, LocalReader keeps its previous value and an exception
    /// is thrown.
    /// </summary>
    public void EjecutarParameterDr(string sQuery, SqlParameter[] Parameters, ref IDataReader LocalReader)
    {
        OleDbConnection oSQLconexion = new OleDbConnection(oldbCon);
        try
        {
            oSQLconexion.Open();
            OleDbCommand oCommand = new OleDbCommand(sQuery, oSQLconexion);
            oCommand.CommandType = CommandType.StoredProcedure;
            // As in EjecutarParameter, each SqlParameter is copied into an OLE DB parameter.
            foreach (SqlParameter param in Parameters)
            {
                oCommand.Parameters.AddWithValue(param.ParameterName, param.Value).Direction = param.Direction;
            }
            LocalReader = oCommand.ExecuteReader(CommandBehavior.CloseConnection);
        }
        catch (Exception ex)
        {
            oSQLconexion.Close();
            throw new Exception(ex.Message.ToString());
        }
    }

    /// <summary>
    /// The OleDbParameter objects are attached to this command and never removed, so the same
    /// instances cannot be added to a later call's command; build new ones each time.
    /// </summary>
    public DataTable EjecutaSPconParametros(string consulta, OleDbParameter[] Parameters)
    {
        OleDbCommand cmd = new OleDbCommand();
        DataTable dt = new DataTable();
        OleDbConnection oSQLconexion = new OleDbConnection(oldbCon);
        try
        {
            oSQLconexion.Open();
            cmd.Connection = oSQLconexion;
            cmd.CommandType = CommandType.Text;
            // 100 seconds here and in EjecutaSPconParametros1; the other command methods allow 10.
            cmd.CommandTimeout = 100;
            cmd.CommandText = consulta;

            foreach (OleDbParameter param in Parameters)
            {
                cmd.Parameters.Add(param);
            }

            // DataTable.Load reads the reader to its end and closes it. The finally block then
            // closes the connection whether or not Open or Load threw.
            dt.Load(cmd.ExecuteReader());

        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
        finally
        {
            if (oSQLconexion.State == ConnectionState.Open)
            {
                oSQLconexion.Close();
            }
        }
        return dt;
    }

    /// <summary>
    /// Same steps as EjecutaSPconParametros, but against the fixed path in oldbCon1.
    /// </summary>
    public DataTable EjecutaSPconParametros1(string consulta, OleDbParameter[] Parameters)
    {
        OleDbCommand cmd = new OleDbCommand();
        DataTable dt = new DataTable();
        OleDbConnection oSQLconexion = new OleDbConnection(oldbCon1);
        try
        {
            oSQLconexion.Open();

            cmd.Connection = oSQLconexion;
            cmd.CommandType = CommandType.Text;
            cmd.CommandTimeout = 100;
            cmd.CommandText = consulta;
            foreach (OleDbParameter param in Parameters)
            {
                cmd.Parameters.Add(param);
            }
            dt.Load(cmd.ExecuteReader());

        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
        finally
        {
            if (oSQLconexion.State == ConnectionState.Open)
            {
                oSQLconexion.Close();
            }
        }
        return dt;
    }

    /// <summary>
    /// The caller's SqlConnection must already be open; it is neither opened nor closed here. A
    /// failure sets exito to false and rethrows, so any call that returns normally returns true.
    /// </summary>
    public bool EjecutaSPconParametros(string sp, SqlParameter[] Parameters, SqlConnection sqlCon)
    {
        SqlCommand cmd = new SqlCommand();
        DataTable dt = new DataTable();
        exito = true;
        try
        {
            cmd.Connection = sqlCon;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 10;
            cmd.CommandText = sp;

            foreach (SqlParameter param in Parameters)
            {
                cmd.Parameters.Add(param);
            }

            dt.Load(cmd.ExecuteReader());

        }
        catch (Exception ex)
        {
            exito = false;
            throw new Exception(ex.Message.ToString());
        }
        return exito;
    }

    /// <summary>
    /// Plain SQL text against oldbCon1 with a 10-second timeout; the result set is loaded into the
    /// returned DataTable.
    /// </summary>
    public DataTable EjecutaSPConsulta1(string consulta)
    {
        OleDbCommand cmd = new OleDbCommand();
        DataTable dt = new DataTable();
        OleDbConnection oSQLconexion = new OleDbConnection(oldbCon1);
        try
        {
            oSQLconexion.Open();
            cmd.Connection = oSQLconexion;
            cmd.CommandType = CommandType.Text;
            cmd.CommandTimeout = 10;
            cmd.CommandText = consulta;
            dt.Load(cmd.ExecuteReader());
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
        finally
        {
            if (oSQLconexion.State == ConnectionState.Open)
            {
                oSQLconexion.Close();
            }
        }
        return dt;
    }

    /// <summary>
    /// Same as EjecutaSPConsulta1, but against the path held in oldbCon.
    /// </summary>
    public DataTable EjecutaSPConsulta(string consulta)
    {
        OleDbCommand cmd = new OleDbCommand();
        DataTable dt = new DataTable();
        OleDbConnection oSQLconexion = new OleDbConnection(oldbCon);
        try
        {
            oSQLconexion.Open();
            cmd.Connection = oSQLconexion;
            cmd.CommandType = CommandType.Text;
            cmd.CommandTimeout = 10;
            cmd.CommandText = consulta;
            dt.Load(cmd.ExecuteReader());
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message.ToString());
        }
        finally
        {
            if (oSQLconexion.State == ConnectionState.Open)
            {
                oSQLconexion.Close();
            }
        }
        return dt;
    }
}
