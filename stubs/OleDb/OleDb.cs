// Stand-in for the Jet 4.0 OLE DB provider (System.Data.OleDb), written on SQLite for the Linux
// tests; the WPF program on Windows keeps the real package. It has only the members the program
// calls. The connection string's Data Source is taken by its file name (the part after the last
// '\' or '/') inside the folder named by the environment variable SIC_DB_DIR (the Data Source as
// given when the variable is unset); Provider and password are ignored. A missing file is an
// error, as in Jet. The Jet SQL the program writes is turned into SQLite SQL in JetSql.cs.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : IDisposable
    {
        private readonly string connectionString;
        internal SqliteConnection sqlite;

        public OleDbConnection(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public ConnectionState State
        {
            get { return sqlite == null ? ConnectionState.Closed : ConnectionState.Open; }
        }

        public void Open()
        {
            string source = Regex.Match(connectionString ?? string.Empty, @"Data Source\s*=\s*([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value.Trim();
            string dir = Environment.GetEnvironmentVariable("SIC_DB_DIR");
            string path = dir == null ? source : Path.Combine(dir, source.Substring(source.LastIndexOfAny(new[] { '\\', '/' }) + 1));
            if (!File.Exists(path))
                throw new InvalidOperationException("Could not find file '" + path + "'.");
            SqliteConnection con = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Mode = SqliteOpenMode.ReadWrite, Pooling = false }.ToString());
            con.Open();
            JetSql.Register(con);
            sqlite = con;
        }

        public void Close()
        {
            if (sqlite != null)
            {
                sqlite.Close();
                sqlite = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }

    public sealed class OleDbParameter
    {
        public OleDbParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }

        public string ParameterName { get; set; }
        public object Value { get; set; }
        public ParameterDirection Direction { get; set; }
    }

    public sealed class OleDbParameterCollection
    {
        internal readonly List<OleDbParameter> items = new List<OleDbParameter>();

        public OleDbParameter Add(OleDbParameter value)
        {
            items.Add(value);
            return value;
        }

        // Takes only OleDbParameter objects, like the real collection (anything else is an invalid cast).
        public int Add(object value)
        {
            items.Add((OleDbParameter)value);
            return items.Count - 1;
        }

        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            return Add(new OleDbParameter(parameterName, value));
        }
    }

    public sealed class OleDbCommand
    {
        public OleDbCommand() : this(null, null)
        {
        }

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
            CommandTimeout = 30;
        }

        public OleDbConnection Connection { get; set; }
        public CommandType CommandType { get; set; }
        public int CommandTimeout { get; set; }
        public string CommandText { get; set; }
        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        public int ExecuteNonQuery()
        {
            using (SqliteCommand cmd = Prepare())
            {
                return cmd.ExecuteNonQuery();
            }
        }

        // The rows are read whole into a table whose column types follow Jet's (see JetSql.Read).
        public DbDataReader ExecuteReader()
        {
            using (SqliteCommand cmd = Prepare())
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                return JetSql.Read(reader).CreateDataReader();
            }
        }

        // The rows are read already, so CloseConnection closes the connection at once.
        public DbDataReader ExecuteReader(CommandBehavior behavior)
        {
            DbDataReader reader = ExecuteReader();
            if ((behavior & CommandBehavior.CloseConnection) != 0)
                Connection.Close();
            return reader;
        }

        private SqliteCommand Prepare()
        {
            if (Connection == null || Connection.sqlite == null)
                throw new InvalidOperationException("The command needs an open connection.");
            SqliteCommand cmd = Connection.sqlite.CreateCommand();
            cmd.CommandText = JetSql.Translate(CommandText);
            cmd.CommandTimeout = CommandTimeout;
            JetSql.Bind(cmd, CommandText, Parameters.items);
            return cmd;
        }
    }

    public sealed class OleDbDataAdapter
    {
        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            SelectCommand = new OleDbCommand(selectCommandText, selectConnection);
        }

        public OleDbCommand SelectCommand { get; set; }

        public int Fill(DataSet dataSet)
        {
            return Fill(dataSet, "Table");
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            return Fill(dataSet.Tables[srcTable] ?? dataSet.Tables.Add(srcTable));
        }

        // Opens the connection when it is closed and closes it again afterwards.
        public int Fill(DataTable dataTable)
        {
            OleDbConnection con = SelectCommand.Connection;
            bool opened = con.State != ConnectionState.Open;
            if (opened)
                con.Open();
            try
            {
                int before = dataTable.Rows.Count;
                dataTable.Load(SelectCommand.ExecuteReader());
                return dataTable.Rows.Count - before;
            }
            finally
            {
                if (opened)
                    con.Close();
            }
        }
    }
}
