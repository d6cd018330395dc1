// Part of the Jet OLE DB stand-in on SQLite (see OleDb.cs): what Jet does that SQLite does not,
// done here so that the program's SQL reaches SQLite unchanged in meaning:
// - text rewrites: DELETE * FROM, SELECT [DISTINCT] TOP n (as LIMIT n), ISNULL(x) as a function,
//   IIf with an empty last argument (Null), #MM/dd/yyyy# literals, and in CREATE TABLE the
//   COUNTER type and case-insensitive TEXT columns (COLLATE NOCASE);
// - user functions Format, CDate and DateValue with Access semantics, IsNull, and a LIKE and
//   NOCASE that ignore case beyond ASCII, as Jet's text comparison does;
// - column types of the results as Jet gives them (Int32, Double, DateTime, String).
//
// Dates: a DATETIME value is stored as text "yyyy-MM-dd HH:mm:ss", which sorts and compares as
// dates do (MAX(fecCita), BETWEEN #...#). The program writes dates as DateTime values and as
// strings "dd/MM/yyyy" or "dd/MM/yyyy HH:mm:ss"; like Jet, a string becomes a date only where it
// goes into a DATETIME column (the INSERT column list or UPDATE SET of the table named), and is
// kept as written in a TEXT column (e.g. CUnidadMedica.fechaActualizacion, read through CDate).
// Reading back, DATETIME columns and date expressions (MAX, CDate) come as DateTime, as Jet
// returns them, so Convert.ToDateTime and DateTime.Parse(value.ToString()) work in any culture.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    internal static class JetSql
    {
        private const string Stored = "yyyy-MM-dd HH:mm:ss";
        private static readonly string[] Readable = { Stored, "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-dd", "d/M/yyyy H:m:s", "d/M/yyyy H:m", "d/M/yyyy" };
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        private const RegexOptions Ci = RegexOptions.IgnoreCase;

        internal static void Register(SqliteConnection con)
        {
            con.CreateCollation("NOCASE", (x, y) => string.Compare(x, y, Inv, CompareOptions.IgnoreCase));
            con.CreateFunction("like", (string pattern, string value) => pattern == null || value == null ? (int?)null
                : Regex.IsMatch(value, "^" + Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$", Ci | RegexOptions.Singleline | RegexOptions.CultureInvariant) ? 1 : 0);
            con.CreateFunction("Format", (object value, string format) => Format(value, format ?? string.Empty));
            con.CreateFunction("CDate", (object value) => value == null ? null : ToDate(value).ToString(Stored, Inv));
            con.CreateFunction("DateValue", (object value) => value == null ? null : ToDate(value).Date.ToString(Stored, Inv));
            con.CreateFunction("IsNull", (object value) => value == null ? -1 : 0);
        }

        internal static string Translate(string sql)
        {
            // Leading comment lines are dropped; string literals and [names] are set aside so that
            // the rewrites leave them alone.
            List<string> kept = new List<string>();
            string s = Regex.Replace(sql ?? string.Empty, @"^(\s*--[^\n]*\n)+", string.Empty);
            s = Regex.Replace(s, @"'(?:[^']|'')*'|""[^""]*""|\[[^\]]*\]", m => { kept.Add(m.Value); return "\u0001" + (kept.Count - 1) + "\u0002"; });
            s = Regex.Replace(s, @"^\s*DELETE\s+\*\s+FROM\b", "DELETE FROM", Ci);
            s = Regex.Replace(s, @"\bISNULL\s*\(", "\"IsNull\"(", Ci);
            s = Regex.Replace(s, @",\s*\)", ", NULL)");
            s = Regex.Replace(s, @"#(\d{1,2})/(\d{1,2})/(\d{4})#", m => "'" + new DateTime(int.Parse(m.Groups[3].Value), int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value)).ToString(Stored, Inv) + "'");
            Match top = Regex.Match(s, @"^(\s*SELECT\s+(?:DISTINCT\s+)?)TOP\s+(\d+)\s", Ci);
            if (top.Success)
                s = top.Groups[1].Value + s.Substring(top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[2].Value;
            if (Regex.IsMatch(s, @"^\s*CREATE\s+TABLE\b", Ci))
            {
                s = Regex.Replace(s, @"\bTEXT\b(\s*\(\s*\d+\s*\))?", "TEXT$1 COLLATE NOCASE", Ci);
                s = Regex.Replace(s, @"\bCOUNTER\b(\s+PRIMARY\s+KEY)?", "INTEGER PRIMARY KEY AUTOINCREMENT", Ci);
            }
            return Regex.Replace(s, "\u0001(\\d+)\u0002", m => kept[int.Parse(m.Groups[1].Value)]);
        }

        // Parameters bind by name (a name may appear more than once in the SQL).
        internal static void Bind(SqliteCommand cmd, string sql, List<OleDbParameter> parameters)
        {
            HashSet<string> dateParameters = DateParameters(cmd.Connection, sql ?? string.Empty);
            foreach (OleDbParameter p in parameters)
            {
                object value = p.Value;
                DateTime date;
                if (value is DateTime)
                    value = ((DateTime)value).ToString(Stored, Inv);
                else if (value is string && dateParameters.Contains(p.ParameterName.TrimStart('@')) && TryParse((string)value, out date))
                    value = date.ToString(Stored, Inv);
                cmd.Parameters.Add(new SqliteParameter(p.ParameterName, value));
            }
        }

        // The parameters of an INSERT or UPDATE that go into DATETIME columns of its table.
        private static HashSet<string> DateParameters(SqliteConnection con, string sql)
        {
            HashSet<string> result = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
            Match insert = Regex.Match(sql, @"^\s*INSERT\s+INTO\s+\[?(\w+)\]?\s*\(([^)]*)\)\s*VALUES\s*\(([^)]*)\)", Ci);
            Match update = Regex.Match(sql, @"^\s*UPDATE\s+\[?(\w+)\]?\s+SET\s", Ci);
            string table;
            if (insert.Success)
            {
                table = insert.Groups[1].Value;
                string[] columns = insert.Groups[2].Value.Split(',');
                string[] values = insert.Groups[3].Value.Split(',');
                for (int i = 0; i < columns.Length && i < values.Length; i++)
                    pairs.Add(new KeyValuePair<string, string>(columns[i].Trim(' ', '[', ']', '\r', '\n', '\t'), values[i].Trim().TrimStart('@')));
            }
            else if (update.Success)
            {
                table = update.Groups[1].Value;
                foreach (Match m in Regex.Matches(sql, @"\[?(\w+)\]?\s*=\s*@(\w+)"))
                    pairs.Add(new KeyValuePair<string, string>(m.Groups[1].Value, m.Groups[2].Value));
            }
            else
                return result;

            HashSet<string> dateColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (SqliteCommand info = con.CreateCommand())
            {
                info.CommandText = "PRAGMA table_info(\"" + table + "\")";
                using (SqliteDataReader r = info.ExecuteReader())
                    while (r.Read())
                        if (r.GetString(2).StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                            dateColumns.Add(r.GetString(1));
            }
            foreach (KeyValuePair<string, string> pair in pairs)
                if (dateColumns.Contains(pair.Key))
                    result.Add(pair.Value);
            return result;
        }

        internal static DataTable Read(SqliteDataReader reader)
        {
            string[] declared = new string[reader.FieldCount];
            for (int i = 0; i < declared.Length; i++)
            {
                try { declared[i] = reader.GetDataTypeName(i); }
                catch (InvalidOperationException) { }
            }
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] values = new object[reader.FieldCount];
                reader.GetValues(values);
                rows.Add(values);
            }
            DataTable table = new DataTable();
            for (int i = 0; i < declared.Length; i++)
            {
                string name = reader.GetName(i), unique = name;
                for (int n = 1; table.Columns.Contains(unique); n++)
                    unique = name + n;
                table.Columns.Add(unique, ColumnType(rows.Select(r => r[i]).Where(v => !(v is DBNull)).ToList(), declared[i] ?? string.Empty));
            }
            foreach (object[] values in rows)
            {
                for (int i = 0; i < values.Length; i++)
                    values[i] = ToColumn(values[i], table.Columns[i].DataType);
                table.Rows.Add(values);
            }
            return table;
        }

        private static Type ColumnType(List<object> values, string declared)
        {
            bool dateColumn = declared.StartsWith("DATE", StringComparison.OrdinalIgnoreCase);
            DateTime date;
            if (values.Count == 0)
                return dateColumn ? typeof(DateTime) : declared.StartsWith("INT", StringComparison.OrdinalIgnoreCase) ? typeof(int)
                    : declared.StartsWith("DOUB", StringComparison.OrdinalIgnoreCase) || declared.StartsWith("REAL", StringComparison.OrdinalIgnoreCase) ? typeof(double) : typeof(string);
            if (values.All(v => v is string && (dateColumn || Regex.IsMatch((string)v, @"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$")) && TryParse((string)v, out date)))
                return typeof(DateTime);
            if (values.All(v => v is long))
                return values.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? typeof(int) : typeof(long);
            if (values.All(v => v is long || v is double))
                return typeof(double);
            if (values.All(v => v is byte[]))
                return typeof(byte[]);
            return typeof(string);
        }

        private static object ToColumn(object value, Type type)
        {
            DateTime date;
            if (value is DBNull)
                return value;
            if (type == typeof(DateTime))
                return TryParse((string)value, out date) ? date : (object)DBNull.Value;
            if (type == typeof(string))
                return value is double ? ((double)value).ToString("R", Inv) : Convert.ToString(value, Inv);
            return Convert.ChangeType(value, type, Inv);
        }

        private static bool TryParse(string text, out DateTime date)
        {
            return DateTime.TryParseExact(text.Trim(), Readable, Inv, DateTimeStyles.None, out date);
        }

        private static DateTime ToDate(object value)
        {
            DateTime date;
            if (value is long || value is double)
                return DateTime.FromOADate(Convert.ToDouble(value, Inv));
            if (value is string && TryParse((string)value, out date))
                return date;
            throw new InvalidOperationException("Data type mismatch in criteria expression.");
        }

        // Access Format(date, "dd/mm/yyyy hh:mm:ss"): letters in either case; m is the month except
        // right after an hour (then the minute); h is the 24-hour hour; n is the minute too.
        private static string Format(object value, string format)
        {
            DateTime date;
            if (value == null)
                return null;
            if (value is string && !TryParse((string)value, out date))
                return (string)value;
            date = ToDate(value);
            StringBuilder text = new StringBuilder();
            char last = ' ';
            for (int i = 0; i < format.Length;)
            {
                char c = char.ToLowerInvariant(format[i]);
                int n = 1;
                while (i + n < format.Length && char.ToLowerInvariant(format[i + n]) == c)
                    n++;
                string pad = n > 1 ? "00" : "0";
                switch (c)
                {
                    case 'd': text.Append(date.Day.ToString(pad, Inv)); break;
                    case 'm': text.Append((last == 'h' ? date.Minute : date.Month).ToString(pad, Inv)); break;
                    case 'y': text.Append(n > 2 ? date.Year.ToString("0000", Inv) : (date.Year % 100).ToString("00", Inv)); break;
                    case 'h': text.Append(date.Hour.ToString(pad, Inv)); break;
                    case 'n': text.Append(date.Minute.ToString(pad, Inv)); break;
                    case 's': text.Append(date.Second.ToString(pad, Inv)); break;
                    default: text.Append(format, i, n); break;
                }
                if (char.IsLetter(c))
                    last = c;
                i += n;
            }
            return text.ToString();
        }
    }
}
