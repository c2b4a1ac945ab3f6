// Stand-in for Microsoft SQL Server (see README, "stubs/"): one login's connection to the SQLite engine. It splits a
// T-SQL batch into statements, runs the control flow (IF/BEGIN…END/DECLARE/SET/EXEC) itself and hands the rest,
// translated, to SQLite on the current database's file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    sealed class EngineSession : ISession
    {
        sealed class Var { public string Type; public object Value; public SqlParam Param; }

        internal readonly SqliteEngine Engine;
        internal readonly string Login;
        readonly string _loginDb;
        SqliteConnection _conn;
        SqliteTransaction _tx;
        bool _noCount;
        long _schemaVersion = -1;
        Dictionary<string, TableInfo> _schema;
        Dictionary<string, Var> _vars = new Dictionary<string, Var>();
        SqlError _pending;
        internal long LastRowCount;

        public string Database { get; private set; }
        public bool InTransaction => _tx != null;

        internal EngineSession(SqliteEngine engine, string login, string db)
        {
            Engine = engine;
            Login = login;
            _loginDb = db;
            Connect(db);
        }

        void Connect(string db)
        {
            var file = Engine.DatabaseFile(ref db) ?? throw new SqlError(4060, "Cannot open database \"" + db + "\" requested by the login. The login failed.", 11);
            _conn?.Dispose();
            _conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false, DefaultTimeout = 30 }.ToString());
            _conn.Open();
            Database = db;
            _schemaVersion = -1;
            using (var cmd = _conn.CreateCommand()) { cmd.CommandText = "PRAGMA journal_mode=WAL; PRAGMA busy_timeout=30000;"; cmd.ExecuteNonQuery(); }
            RegisterFunctions();
        }

        T Fn<T>(Func<T> f)
        {
            try { return f(); }
            catch (SqlError e) { _pending = e; throw; }
        }

        static object N(object v) => v is DBNull ? null : v;

        void RegisterFunctions()
        {
            var c = _conn;
            c.CreateFunction("tsql_add", (object a, object b) => Fn(() => EngineValues.Add(N(a), N(b))));
            c.CreateFunction("tsql_cast", (object v, string t) => Fn(() => EngineValues.Cast(N(v), t)));
            c.CreateFunction("tsql_convert", (string t, object v, long style) => Fn(() => EngineValues.ConvertStyled(t, N(v), style)));
            c.CreateFunction("tsql_getdate", () => EngineValues.DateText(DateTime.Now));
            c.CreateFunction("tsql_getutcdate", () => EngineValues.DateText(DateTime.UtcNow));
            c.CreateFunction("tsql_len", (object v) => N(v) == null ? null : (object)(long)EngineValues.ToText(v).TrimEnd(' ').Length);
            c.CreateFunction("tsql_charindex", (object f, object s, long start) => N(f) == null || N(s) == null ? null : (object)(long)(EngineValues.ToText(s).IndexOf(EngineValues.ToText(f), (int)Math.Max(0, Math.Min(start - 1, EngineValues.ToText(s).Length)), StringComparison.OrdinalIgnoreCase) + 1));
            c.CreateFunction("tsql_right", (object s, long n) => N(s) == null ? null : EngineValues.ToText(s).Substring(Math.Max(0, EngineValues.ToText(s).Length - (int)n)));
            c.CreateFunction("tsql_quotename", (string s, string q) => s == null || s.Length > 128 ? null : q == "'" ? "'" + s.Replace("'", "''") + "'" : q == "\"" ? "\"" + s.Replace("\"", "\"\"") + "\"" : "[" + s.Replace("]", "]]") + "]");
            c.CreateFunction("tsql_newid", () => Guid.NewGuid().ToString().ToUpperInvariant());
            c.CreateFunction("tsql_serverproperty", (string p) => ServerProperty(p));
            c.CreateFunction("tsql_dbname", (long id) => Engine.Databases().FirstOrDefault(d => (long)d[1] == id)?[0]);
            c.CreateFunction("tsql_dbid", (string n) => Engine.Databases().FirstOrDefault(d => ((string)d[0]).Equals(n, StringComparison.OrdinalIgnoreCase))?[1]);
            c.CreateFunction("tsql_objname", (string n) => n == null ? null : n.Split('.').Last().Trim('[', ']', '"'));
            c.CreateFunction("tsql_replicate", (object s, long n) => N(s) == null || n < 0 ? null : string.Concat(Enumerable.Repeat(EngineValues.ToText(s), (int)n)));
            c.CreateFunction("tsql_isnumeric", (object v) => v is long || v is double ? 1L : v is string s && double.TryParse(s.Replace("$", "").Replace(",", ""), NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? 1L : 0L);
            c.CreateFunction("tsql_isdate", (object v) => v is string s && EngineValues.TryParseDate(s, out _) ? 1L : 0L);
            c.CreateFunction("tsql_dateadd", (string part, object n, object d) => Fn(() => N(n) == null || N(d) == null ? null : (object)EngineValues.DateText(DateAdd(part, Convert.ToDouble(n, CultureInfo.InvariantCulture), EngineValues.ToDate(d, "datetime")))));
            c.CreateFunction("tsql_datediff", (string part, object a, object b) => Fn(() => N(a) == null || N(b) == null ? null : (object)DateDiff(part, EngineValues.ToDate(a, "datetime"), EngineValues.ToDate(b, "datetime"))));
            c.CreateFunction("tsql_datepart", (string part, object d) => Fn(() => N(d) == null ? null : (object)DatePart(part, EngineValues.ToDate(d, "datetime"))));
            c.CreateFunction("tsql_datename", (string part, object d) => Fn(() => N(d) == null ? null : part.StartsWith("m") && part != "mi" && part != "ms" ? EngineValues.ToDate(d, "datetime").ToString("MMMM", CultureInfo.GetCultureInfo("en-US")) : part.StartsWith("dw") || part == "weekday" ? EngineValues.ToDate(d, "datetime").DayOfWeek.ToString() : DatePart(part, EngineValues.ToDate(d, "datetime")).ToString()));
        }

        /// <summary>
        /// SERVERPROPERTY gives fixed values here: Express Edition, instance name SQLEXPRESS, and
        /// the host's machine name for both MachineName and ServerName. SQL Server reports its real
        /// edition and instance.
        /// </summary>
        object ServerProperty(string p)
        {
            switch ((p ?? "").ToLowerInvariant())
            {
                case "productversion": return Engine.ProductVersion;
                case "productlevel": return "RTM";
                case "edition": return "Express Edition (64-bit)";
                case "engineedition": return 4L;
                case "machinename": case "servername": return Environment.MachineName;
                case "instancename": return "SQLEXPRESS";
                case "isintegratedsecurityonly": return 0L;
                case "collation": return "SQL_Latin1_General_CP1_CI_AS";
                default: return null;
            }
        }

        static string Part(string p)
        {
            switch (p)
            {
                case "yy": case "yyyy": case "year": return "year";
                case "qq": case "q": case "quarter": return "quarter";
                case "mm": case "m": case "month": return "month";
                case "dd": case "d": case "day": case "dy": case "y": case "dayofyear": return p == "dy" || p == "y" || p == "dayofyear" ? "dayofyear" : "day";
                case "wk": case "ww": case "week": return "week";
                case "dw": case "weekday": return "weekday";
                case "hh": case "hour": return "hour";
                case "mi": case "n": case "minute": return "minute";
                case "ss": case "s": case "second": return "second";
                case "ms": case "millisecond": return "millisecond";
            }
            throw new SqlError(155, "'" + p + "' is not a recognized datepart option.", 15);
        }

        static DateTime DateAdd(string p, double n, DateTime d)
        {
            switch (Part(p))
            {
                case "year": return d.AddYears((int)n);
                case "quarter": return d.AddMonths(3 * (int)n);
                case "month": return d.AddMonths((int)n);
                case "week": return d.AddDays(7 * (int)n);
                case "hour": return d.AddHours((int)n);
                case "minute": return d.AddMinutes((int)n);
                case "second": return d.AddSeconds((int)n);
                case "millisecond": return d.AddMilliseconds((int)n);
                default: return d.AddDays((int)n);
            }
        }

        static long DateDiff(string p, DateTime a, DateTime b)
        {
            switch (Part(p))
            {
                case "year": return b.Year - a.Year;
                case "quarter": return (b.Year - a.Year) * 4 + (b.Month - 1) / 3 - (a.Month - 1) / 3;
                case "month": return (b.Year - a.Year) * 12 + b.Month - a.Month;
                case "week": return (long)Math.Floor((b.Date.AddDays(-(int)b.DayOfWeek) - a.Date.AddDays(-(int)a.DayOfWeek)).TotalDays / 7);
                case "hour": return (long)Math.Floor((Trunc(b, TimeSpan.TicksPerHour) - Trunc(a, TimeSpan.TicksPerHour)).TotalHours);
                case "minute": return (long)Math.Floor((Trunc(b, TimeSpan.TicksPerMinute) - Trunc(a, TimeSpan.TicksPerMinute)).TotalMinutes);
                case "second": return (long)Math.Floor((Trunc(b, TimeSpan.TicksPerSecond) - Trunc(a, TimeSpan.TicksPerSecond)).TotalSeconds);
                case "millisecond": return (long)(b - a).TotalMilliseconds;
                default: return (long)(b.Date - a.Date).TotalDays;
            }
        }

        static DateTime Trunc(DateTime d, long ticks) => new DateTime(d.Ticks - d.Ticks % ticks);

        static long DatePart(string p, DateTime d)
        {
            switch (Part(p))
            {
                case "year": return d.Year;
                case "quarter": return (d.Month - 1) / 3 + 1;
                case "month": return d.Month;
                case "dayofyear": return d.DayOfYear;
                case "week": return CultureInfo.GetCultureInfo("en-US").Calendar.GetWeekOfYear(d, CalendarWeekRule.FirstDay, DayOfWeek.Sunday);
                case "weekday": return (int)d.DayOfWeek + 1;
                case "hour": return d.Hour;
                case "minute": return d.Minute;
                case "second": return d.Second;
                case "millisecond": return d.Millisecond;
                default: return d.Day;
            }
        }

        // ---------- schema ----------

        internal Dictionary<string, TableInfo> Schema
        {
            get
            {
                long v;
                using (var cmd = Cmd("PRAGMA schema_version")) v = (long)cmd.ExecuteScalar();
                if (v == _schemaVersion && _schema != null) return _schema;
                var s = new Dictionary<string, TableInfo>(StringComparer.OrdinalIgnoreCase);
                using (var cmd = Cmd("SELECT name, type, sql FROM sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%' AND substr(name,1,2) <> '__'"))
                using (var r = cmd.ExecuteReader())
                    while (r.Read()) s[r.GetString(0)] = new TableInfo { Name = r.GetString(0), IsView = r.GetString(1) == "view", Cols = { new ColInfo { Default = r.IsDBNull(2) ? "" : r.GetString(2) } } };
                foreach (var t in s.Values)
                {
                    var autoinc = t.Cols[0].Default.IndexOf("AUTOINCREMENT", StringComparison.OrdinalIgnoreCase) >= 0;
                    t.Cols.Clear();
                    using (var cmd = Cmd("SELECT cid, name, type, \"notnull\", dflt_value, pk FROM pragma_table_info($t)"))
                    {
                        cmd.Parameters.AddWithValue("$t", t.Name);
                        using (var r = cmd.ExecuteReader())
                            while (r.Read())
                            {
                                var type = r.GetString(2);
                                bool ident = autoinc && r.GetInt64(5) == 1 && type.Equals("INTEGER", StringComparison.OrdinalIgnoreCase);
                                t.Cols.Add(new ColInfo { Ordinal = r.GetInt32(0) + 1, Name = r.GetString(1), Type = ident || type.Equals("INTEGER", StringComparison.OrdinalIgnoreCase) ? "int" : type.Length == 0 ? null : type.ToLowerInvariant(), NotNull = r.GetInt64(3) != 0 || ident, Default = r.IsDBNull(4) ? null : r.GetString(4), Identity = ident });
                            }
                    }
                }
                _schemaVersion = v;
                return _schema = s;
            }
        }

        SqliteCommand Cmd(string sql)
        {
            var cmd = _conn.CreateCommand();
            cmd.Transaction = _tx;
            cmd.CommandText = sql;
            return cmd;
        }

        // ---------- variables ----------

        internal bool HasVar(string v) => _vars.ContainsKey(v);
        internal string VarType(string v) => _vars.TryGetValue(v, out var x) ? x.Type : null;

        void Assign(string name, object stored)
        {
            if (!_vars.TryGetValue(name, out var v)) throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".", 15);
            v.Value = v.Type == null ? stored : EngineValues.Cast(stored, v.Type);
            if (v.Param != null && v.Param.IsOutput)
            {
                var col = EngineValues.Column(v.Type);
                v.Param.Value = col == null ? v.Value : EngineValues.ToClr(v.Value, col);
            }
        }

        // ---------- running SQLite ----------

        SqliteCommand Prepare(string sql, EngineTranslator tr)
        {
            if (tr != null) RefreshSystemViews(tr.SysViews);
            var cmd = Cmd(sql);
            if (tr != null)
                foreach (var v in tr.Vars) cmd.Parameters.AddWithValue(v, _vars[v].Value ?? DBNull.Value);
            return cmd;
        }

        T Sqlite<T>(Func<T> f, string sql)
        {
            _pending = null;
            try { return f(); }
            catch (SqliteException e)
            {
                var p = _pending;
                _pending = null;
                if (p != null) throw p;
                throw Map(e, sql);
            }
        }

        static SqlError Map(SqliteException e, string sql)
        {
            var m = e.Message;
            int i = m.IndexOf("SQLite Error ", StringComparison.Ordinal);
            if (i >= 0) { int k = m.IndexOf(": '", i, StringComparison.Ordinal); if (k >= 0) m = m.Substring(k + 3).TrimEnd('.', '\''); }
            string After(string p) { var s = m.Substring(m.IndexOf(p, StringComparison.Ordinal) + p.Length).Trim().Trim('"', '`', '\''); return s; }
            string Short(string s) => s.Contains('.') ? s.Substring(s.LastIndexOf('.') + 1) : s;
            if (m.Contains("no such table:")) return new SqlError(208, "Invalid object name '" + Short(After("no such table:")) + "'.");
            if (m.Contains("no such column:")) return new SqlError(207, "Invalid column name '" + Short(After("no such column:")) + "'.");
            if (m.Contains("ambiguous column name:")) return new SqlError(209, "Ambiguous column name '" + Short(After("ambiguous column name:")) + "'.");
            if (m.Contains("no such function:")) return new SqlError(195, "'" + After("no such function:") + "' is not a recognized built-in function name.", 15);
            if (m.Contains("already exists") && m.Contains("table")) { var n = m.Replace("table", "").Replace("already exists", "").Trim().Trim('"', '`'); return new SqlError(2714, "There is already an object named '" + n + "' in the database."); }
            if (m.Contains("duplicate column name:")) return new SqlError(2705, "Column names in each table must be unique. Column name '" + After("duplicate column name:") + "' is specified more than once.");
            if (m.Contains("UNIQUE constraint failed:"))
            {
                var t = After("UNIQUE constraint failed:").Split(',')[0].Trim();
                var tbl = t.Contains('.') ? t.Substring(0, t.IndexOf('.')) : t;
                // Every SQLite unique failure is reported as a PRIMARY KEY violation named PK_
                // plus the table, including failures from a CREATE UNIQUE INDEX. SQL Server names
                // the actual constraint and reports duplicate keys in a unique index as error
                // 2601.
                return new SqlError(2627, "Violation of PRIMARY KEY constraint 'PK_" + tbl + "'. Cannot insert duplicate key in object 'dbo." + tbl + "'.", 14);
            }
            if (m.Contains("NOT NULL constraint failed:"))
            {
                var t = After("NOT NULL constraint failed:");
                var parts = t.Split('.');
                return new SqlError(515, "Cannot insert the value NULL into column '" + parts.Last() + "', table '" + parts[0] + "'; column does not allow nulls. INSERT fails.");
            }
            if (m.Contains("values for") && m.Contains("columns") || m.Contains("SELECTs to the left and right of")) return new SqlError(213, "Column name or number of supplied values does not match table definition.");
            if (m.Contains("syntax error") || m.Contains("incomplete input")) { var near = m.Contains("near \"") ? m.Substring(m.IndexOf("near \"") + 6).Split('"')[0] : ""; return new SqlError(102, "Incorrect syntax near '" + near.Trim('`') + "'.", 15); }
            // The busy timeout set in Connect lets a lock wait end after about 30 seconds with
            // error 1222. SQL Server's default lock timeout waits indefinitely.
            if (m.Contains("database is locked") || m.Contains("busy")) return new SqlError(1222, "Lock request time out period exceeded.");
            return new SqlError(50000, m);
        }

        object Scalar(string sql, EngineTranslator tr) => Sqlite(() => { using (var cmd = Prepare(sql, tr)) return N(cmd.ExecuteScalar()); }, sql);

        int NonQuery(string sql, EngineTranslator tr) => Sqlite(() => { using (var cmd = Prepare(sql, tr)) return cmd.ExecuteNonQuery(); }, sql);

        internal List<string> ColumnNames(string sql, HashSet<string> vars)
        {
            return Sqlite(() =>
            {
                using (var cmd = Cmd(sql + " LIMIT 0"))
                {
                    foreach (var v in vars) cmd.Parameters.AddWithValue(v, _vars[v].Value ?? DBNull.Value);
                    using (var r = cmd.ExecuteReader()) return Enumerable.Range(0, r.FieldCount).Select(r.GetName).ToList();
                }
            }, sql);
        }

        ResultSet Query(string sql, EngineTranslator tr, SelectMeta meta)
        {
            return Sqlite(() =>
            {
                using (var cmd = Prepare(sql, tr))
                using (var r = cmd.ExecuteReader())
                {
                    int n = r.FieldCount;
                    var rows = new List<object[]>();
                    string[] dts = new string[n];
                    while (r.Read())
                    {
                        var row = new object[n];
                        for (int i = 0; i < n; i++) row[i] = N(r.GetValue(i));
                        if (rows.Count == 0) for (int i = 0; i < n; i++) dts[i] = DeclType(r, i);
                        rows.Add(row);
                    }
                    if (rows.Count == 0) for (int i = 0; i < n; i++) dts[i] = DeclType(r, i);
                    var rs = new ResultSet();
                    var schema = Schema;
                    for (int i = 0; i < n; i++)
                    {
                        var name = r.GetName(i);
                        string type = null;
                        meta?.Types.TryGetValue(name, out type);
                        if (type == null && dts[i] != null) type = FullType(schema, name, dts[i]);
                        var col = EngineValues.Column(type) ?? RuntimeColumn(rows, i);
                        col.Name = name.StartsWith("__e", StringComparison.Ordinal) ? "" : name;
                        rs.Columns.Add(col);
                    }
                    foreach (var row in rows)
                        for (int i = 0; i < n; i++) row[i] = EngineValues.ToClr(row[i], rs.Columns[i]);
                    rs.Rows = rows;
                    return rs;
                }
            }, sql);
        }

        static string DeclType(SqliteDataReader r, int i)
        {
            try
            {
                var t = r.GetDataTypeName(i);
                return t == "INTEGER" || t == "REAL" || t == "TEXT" || t == "BLOB" ? null : t;
            }
            catch (InvalidOperationException) { return null; }
        }

        /// <summary>The full declared type (with its length) of a result column named like a column of this database.</summary>
        static string FullType(Dictionary<string, TableInfo> schema, string name, string baseType)
        {
            foreach (var t in schema.Values)
            {
                var c = t.Find(name);
                if (c?.Type != null && EngineValues.Base(c.Type) == baseType.ToLowerInvariant()) return c.Type;
            }
            return baseType;
        }

        static SqlColumn RuntimeColumn(List<object[]> rows, int i)
        {
            bool str = false, dbl = false, big = false, bin = false;
            int len = 1;
            foreach (var row in rows)
            {
                switch (row[i])
                {
                    case string s: str = true; len = Math.Max(len, s.Length); break;
                    case double _: dbl = true; break;
                    case long l: if (l > int.MaxValue || l < int.MinValue) big = true; break;
                    case byte[] _: bin = true; break;
                }
            }
            if (str) return new SqlColumn { Type = SqlType.NVarChar, Length = len > 4000 ? -1 : 4000 };
            if (bin) return new SqlColumn { Type = SqlType.VarBinary, Length = -1 };
            if (dbl) return new SqlColumn { Type = SqlType.Float };
            return new SqlColumn { Type = big ? SqlType.BigInt : SqlType.Int };
        }

        void RefreshSystemViews(HashSet<string> views)
        {
            foreach (var v in views)
            {
                var rows = new List<object[]>();
                string def;
                switch (v)
                {
                    case "__sys_databases":
                        def = "name NVARCHAR(128) COLLATE NOCASE, database_id INT, create_date DATETIME, state INT, state_desc NVARCHAR(60), compatibility_level TINYINT";
                        // Every database is listed with state ONLINE and compatibility level 110,
                        // whatever its real state. SQL Server reports each database's own values.
                        rows = Engine.Databases().Select(d => new[] { d[0], d[1], d[2], 0L, "ONLINE", 110L }).ToList();
                        break;
                    case "__sys_syslogins":
                        def = "name NVARCHAR(128) COLLATE NOCASE, loginname NVARCHAR(128) COLLATE NOCASE, isntname INT, sysadmin INT, createdate DATETIME, type_desc NVARCHAR(60)";
                        rows = Engine.Logins().Select(l => new[] { l[0], l[0], l[1], l[2], l[3], (long)l[1] == 1 ? "WINDOWS_LOGIN" : "SQL_LOGIN" }).ToList();
                        break;
                    case "__is_tables":
                        def = "TABLE_CATALOG NVARCHAR(128) COLLATE NOCASE, TABLE_SCHEMA NVARCHAR(128) COLLATE NOCASE, TABLE_NAME NVARCHAR(128) COLLATE NOCASE, TABLE_TYPE VARCHAR(10)";
                        // Every table and view is reported under schema dbo, since no other
                        // schemas exist here.
                        rows = Schema.Values.Select(t => new object[] { Database, "dbo", t.Name, t.IsView ? "VIEW" : "BASE TABLE" }).ToList();
                        break;
                    case "__sys_tables":
                        def = "name NVARCHAR(128) COLLATE NOCASE, object_id INT, type CHAR(2), type_desc NVARCHAR(60), schema_id INT";
                        // object_id is 1000 plus the table's position in the current schema
                        // dictionary, so it can change when tables are created or dropped. SQL
                        // Server keeps an object's id for its lifetime.
                        rows = Schema.Values.Select((t, k) => new object[] { t.Name, 1000L + k, t.IsView ? "V" : "U", t.IsView ? "VIEW" : "USER_TABLE", 1L }).ToList();
                        break;
                    case "__sys_columns":
                        def = "object_id INT, name NVARCHAR(128) COLLATE NOCASE, column_id INT, is_nullable BIT, is_identity BIT";
                        rows = Schema.Values.SelectMany((t, k) => t.Cols.Select(c => new object[] { 1000L + k, c.Name, (long)c.Ordinal, c.NotNull ? 0L : 1L, c.Identity ? 1L : 0L })).ToList();
                        break;
                    default:
                        def = "TABLE_CATALOG NVARCHAR(128) COLLATE NOCASE, TABLE_SCHEMA NVARCHAR(128) COLLATE NOCASE, TABLE_NAME NVARCHAR(128) COLLATE NOCASE, COLUMN_NAME NVARCHAR(128) COLLATE NOCASE, ORDINAL_POSITION INT, COLUMN_DEFAULT NVARCHAR(4000), IS_NULLABLE VARCHAR(3), DATA_TYPE NVARCHAR(128), CHARACTER_MAXIMUM_LENGTH INT, NUMERIC_PRECISION TINYINT, NUMERIC_SCALE INT, DATETIME_PRECISION SMALLINT";
                        foreach (var t in Schema.Values)
                            foreach (var c in t.Cols)
                            {
                                var col = EngineValues.Column(c.Type) ?? new SqlColumn { Type = SqlType.NVarChar, Length = -1 };
                                var b = c.Type == null ? "sql_variant" : EngineValues.Base(c.Type);
                                bool chr = col.Type == SqlType.VarChar || col.Type == SqlType.NVarChar;
                                object prec = null, scale = null, dtp = null;
                                switch (col.Type)
                                {
                                    case SqlType.Int: prec = 10L; scale = 0L; break;
                                    case SqlType.BigInt: prec = 19L; scale = 0L; break;
                                    case SqlType.SmallInt: prec = 5L; scale = 0L; break;
                                    case SqlType.TinyInt: prec = 3L; scale = 0L; break;
                                    case SqlType.Money: prec = b == "smallmoney" ? 10L : 19L; scale = 4L; break;
                                    case SqlType.Decimal: prec = (long)col.Precision; scale = (long)col.Scale; break;
                                    case SqlType.Float: prec = 53L; break;
                                    case SqlType.Real: prec = 24L; break;
                                    case SqlType.DateTime: dtp = 3L; break;
                                    case SqlType.SmallDateTime: dtp = 0L; break;
                                }
                                rows.Add(new object[] { Database, "dbo", t.Name, c.Name, (long)c.Ordinal, c.Default == null ? null : "(" + c.Default + ")", c.NotNull ? "NO" : "YES",
                                    b == "integer" ? "int" : col.Type == SqlType.Real ? "real" : b, chr ? (object)(long)(b == "text" || b == "ntext" ? int.MaxValue : col.Length) : null, prec, scale, dtp });
                            }
                        break;
                }
                using (var cmd = Cmd("CREATE TEMP TABLE IF NOT EXISTS " + EngineTranslator.Q(v) + " (" + def + "); DELETE FROM temp." + EngineTranslator.Q(v)))
                    cmd.ExecuteNonQuery();
                if (rows.Count == 0) continue;
                int nc = rows[0].Length;
                using (var cmd = Cmd("INSERT INTO temp." + EngineTranslator.Q(v) + " VALUES (" + string.Join(",", Enumerable.Range(0, nc).Select(k => "$p" + k)) + ")"))
                {
                    var ps = Enumerable.Range(0, nc).Select(k => cmd.Parameters.Add("$p" + k, SqliteType.Text)).ToArray();
                    foreach (var row in rows)
                    {
                        for (int k = 0; k < nc; k++) ps[k].Value = row[k] ?? DBNull.Value;
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        // ---------- ISession ----------

        public IEnumerable<StatementResult> Execute(string sql, IList<SqlParam> parameters)
        {
            _vars = new Dictionary<string, Var>();
            if (parameters != null)
                foreach (var p in parameters)
                {
                    var name = p.Name.StartsWith("@") ? p.Name.ToLowerInvariant() : "@" + p.Name.ToLowerInvariant();
                    _vars[name] = new Var { Type = EngineValues.TypeName(p.Type, p.Length, p.Precision, p.Scale), Value = EngineValues.ToStored(p.Value), Param = p };
                }
            return Run(sql);
        }

        IEnumerable<StatementResult> Run(string sql)
        {
            var batch = EngineParser.Parse(EngineLexer.Lex(sql));
            foreach (var st in batch)
                foreach (var r in Exec(st))
                    yield return r;
        }

        public void BeginTransaction()
        {
            // A second BEGIN TRAN is ignored here. A single COMMIT then ends the whole
            // transaction, and a second COMMIT raises 3902. SQL Server nests instead: it raises
            // @@TRANCOUNT and commits only when the outermost COMMIT is reached.
            if (_tx != null) return;
            _tx = _conn.BeginTransaction(deferred: true);
        }

        public void Commit()
        {
            if (_tx == null) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            var t = _tx;
            _tx = null;
            t.Commit();
            t.Dispose();
        }

        public void Rollback()
        {
            if (_tx == null) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            var t = _tx;
            _tx = null;
            try { t.Rollback(); } catch (SqliteException) { }
            t.Dispose();
        }

        public void Reset()
        {
            if (_tx != null) Rollback();
            _noCount = false;
            _vars = new Dictionary<string, Var>();
            Connect(_loginDb);
        }

        public void Dispose()
        {
            if (_tx != null) Rollback();
            _conn?.Dispose();
            _conn = null;
        }

        // ---------- statements ----------

        StatementResult Count(long n)
        {
            LastRowCount = n;
            return new StatementResult { RowCount = _noCount ? (long?)null : n };
        }

        static readonly StatementResult Done = new StatementResult();

        object Eval(List<Tok> expr)
        {
            var tr = new EngineTranslator(this, expr);
            return Scalar("SELECT " + tr.Emit(expr), tr);
        }

        static string Str(Tok t) => t.K == TK.Str ? t.S : t.K == TK.Name ? t.Last : throw new SqlError(102, "Incorrect syntax near '" + t + "'.", 15);

        IEnumerable<StatementResult> Exec(Stmt st)
        {
            var l = st.Toks;
            switch (st.Kind)
            {
                case "BLOCK":
                    foreach (var c in st.Children) foreach (var r in Exec(c)) yield return r;
                    yield break;
                case "IF":
                    {
                        var tr = new EngineTranslator(this, l);
                        var cond = Convert.ToInt64(Scalar("SELECT CASE WHEN " + tr.Emit(l) + " THEN 1 ELSE 0 END", tr)) == 1;
                        var branch = cond ? st.Children[0] : st.Children.Count > 1 ? st.Children[1] : null;
                        if (branch != null) foreach (var r in Exec(branch)) yield return r;
                        yield break;
                    }
                case "DECLARE":
                    foreach (var d in EngineLexer.SplitCommas(l))
                    {
                        if (d.Count < 2 || d[0].K != TK.Var) throw new SqlError(102, "Incorrect syntax near '" + (d.FirstOrDefault()?.ToString() ?? "DECLARE") + "'.", 15);
                        int i = 1;
                        if (d[i].Is("AS")) i++;
                        if (d[i].Is("TABLE")) throw new SqlError(102, "Incorrect syntax near 'TABLE'. (table variables are not supported by this stand-in)", 15);
                        var type = EngineLexer.TypeText(d, ref i);
                        _vars[d[0].S] = new Var { Type = type };
                        if (i < d.Count && d[i].IsOp("=")) Assign(d[0].S, Eval(d.GetRange(i + 1, d.Count - i - 1)));
                    }
                    yield break;
                case "SETVAR":
                    {
                        var v = l[0].S;
                        var op = l[1].S;
                        var e = l.GetRange(2, l.Count - 2);
                        if (op != "=") e = new List<Tok> { l[0], new Tok { K = TK.Op, S = op.Substring(0, 1) }, new Tok { K = TK.Group, Sub = e } };
                        Assign(v, Eval(e));
                        yield break;
                    }
                // Only SET NOCOUNT has an effect here. Every other SET option is accepted and
                // ignored, unlike SQL Server, which applies options such as XACT_ABORT or
                // DATEFIRST.
                case "SETOPT":
                    if (l.Count >= 2 && l[0].K == TK.Name && l[0].Last.Equals("NOCOUNT", StringComparison.OrdinalIgnoreCase))
                        _noCount = l[1].Is("ON") || l[1].K == TK.Name && l[1].Last.Equals("ON", StringComparison.OrdinalIgnoreCase);
                    yield break;
                case "BEGINTRAN": BeginTransaction(); yield break;
                case "COMMIT": Commit(); yield break;
                case "ROLLBACK": Rollback(); yield break;
                case "USE":
                    {
                        var db = Str(l[0]);
                        var n = db;
                        if (Engine.DatabaseFile(ref n) == null) throw new SqlError(911, "Database '" + db + "' does not exist. Make sure that the name is entered correctly.");
                        // SQL Server allows USE inside a transaction; here it raises error 3902,
                        // because switching databases replaces the connection that owns the
                        // transaction.
                        if (_tx != null) throw new SqlError(3902, "USE is not allowed inside a transaction by this stand-in.");
                        Connect(n);
                        yield break;
                    }
                case "EXEC":
                    foreach (var r in ExecProc(l)) yield return r;
                    yield break;
                case "NOOP": yield break;
            }
            foreach (var r in ExecSql(l)) yield return r;
        }

        IEnumerable<StatementResult> ExecProc(List<Tok> l)
        {
            if (l.Count > 0 && l[0].K == TK.Group)
            {
                var sql = Eval(l[0].Sub) as string ?? "";
                var saved = _vars;
                // The dynamic batch runs on the caller's own variable dictionary, so it can read
                // the caller's variables, and its DECLAREs stay visible afterwards. SQL Server
                // runs EXEC of a string in a separate scope that sees none of the caller's
                // variables.
                try { foreach (var r in Run(sql)) yield return r; }
                finally { _vars = saved; }
                yield break;
            }
            if (l.Count == 0 || l[0].K != TK.Name) throw new SqlError(102, "Incorrect syntax near 'EXEC'.", 15);
            var proc = l[0].Last.ToLowerInvariant();
            // A named argument such as @p = value loses its name and is matched by position. SQL
            // Server matches named arguments to parameters by name.
            var args = EngineLexer.SplitCommas(l.GetRange(1, l.Count - 1)).Select(a => a.Count > 2 && a[0].K == TK.Var && a[1].IsOp("=") ? a.GetRange(2, a.Count - 2) : a).ToList();
            switch (proc)
            {
                case "sp_addsrvrolemember":
                    {
                        var login = Convert.ToString(Eval(args[0]));
                        var role = args.Count > 1 ? Convert.ToString(Eval(args[1])) : "";
                        // Only membership in sysadmin is recorded; adding a login to any other
                        // server role is silently ignored, unlike SQL Server.
                        if (role.Equals("sysadmin", StringComparison.OrdinalIgnoreCase)) Engine.AddSysadmin(login);
                        yield break;
                    }
                case "sp_executesql":
                    {
                        var sql = Convert.ToString(Eval(args[0]));
                        var decl = args.Count > 1 ? Convert.ToString(Eval(args[1])) : "";
                        var vals = args.Skip(2).Select(Eval).ToList();
                        var saved = _vars;
                        _vars = new Dictionary<string, Var>();
                        var dl = EngineLexer.SplitCommas(EngineLexer.Lex(decl ?? ""));
                        for (int k = 0; k < dl.Count; k++)
                        {
                            int i = 1;
                            _vars[dl[k][0].S] = new Var { Type = EngineLexer.TypeText(dl[k], ref i) };
                            // Parameters are input-only here. OUTPUT values are not copied back to
                            // the caller's variables, as SQL Server does for sp_executesql OUTPUT
                            // parameters.
                            if (k < vals.Count) Assign(dl[k][0].S, vals[k]);
                        }
                        try { foreach (var r in Run(sql)) yield return r; }
                        finally { _vars = saved; }
                        yield break;
                    }
            }
            // Only the two procedures above are known. Any other name gives error 2812, including
            // system procedures that SQL Server provides.
            throw new SqlError(2812, "Could not find stored procedure '" + l[0].Last + "'.");
        }

        IEnumerable<StatementResult> ExecSql(List<Tok> l)
        {
            var first = l[0];
            var tr = new EngineTranslator(this, l);
            string Name(int i) => i < l.Count && l[i].K == TK.Name ? tr.ObjectName(l[i]) : throw new SqlError(102, "Incorrect syntax near '" + (i < l.Count ? l[i].ToString() : first.S) + "'.", 15);
            if (first.Is("SELECT") || first.Is("WITH") || first.K == TK.Group)
            {
                if (first.Is("SELECT") && l.Count > 2 && l[1].K == TK.Var && l[2].IsOp("="))
                {
                    yield return SelectAssign(l);
                    yield break;
                }
                var meta = new SelectMeta();
                var sql = tr.Emit(l, meta);
                yield return new StatementResult { Rows = Query(sql, tr, meta) };
                yield break;
            }
            if (first.Is("INSERT")) { yield return Count(NonQuery(tr.Insert(l), tr)); yield break; }
            if (first.Is("UPDATE")) { yield return Count(NonQuery(tr.Update(l), tr)); yield break; }
            if (first.Is("DELETE")) { yield return Count(NonQuery(tr.Delete(l), tr)); yield break; }
            if (first.Is("TRUNCATE"))
            {
                var t = tr.Table(l[2]);
                NonQuery("DELETE FROM " + EngineTranslator.Q(t.Name), null);
                if (t.Cols.Any(c => c.Identity)) NonQuery("DELETE FROM sqlite_sequence WHERE name = " + EngineTranslator.Lit(t.Name), null);
                yield return Done;
                yield break;
            }
            var what = l.Count > 1 ? (l[1].K == TK.Kw ? l[1].S : l[1].K == TK.Name ? l[1].Last.ToUpperInvariant() : "") : "";
            if (first.Is("CREATE"))
            {
                int i = 1;
                bool unique = false;
                if (what == "UNIQUE") { unique = true; i++; }
                if (i < l.Count && (l[i].Is("CLUSTERED") || l[i].Is("NONCLUSTERED"))) i++;
                what = i < l.Count ? (l[i].K == TK.Kw ? l[i].S : l[i].K == TK.Name ? l[i].Last.ToUpperInvariant() : "") : "";
                switch (what)
                {
                    case "DATABASE": Engine.CreateDatabase(Str(l[2])); yield return Done; yield break;
                    case "TABLE":
                        {
                            var name = Name(2);
                            if (Schema.ContainsKey(name)) throw new SqlError(2714, "There is already an object named '" + name + "' in the database.");
                            if (l.Count < 4 || l[3].K != TK.Group) throw new SqlError(102, "Incorrect syntax near '" + name + "'.", 15);
                            NonQuery(tr.CreateTable(name, l[3].Sub), tr);
                            yield return Done;
                            yield break;
                        }
                    case "INDEX":
                        {
                            var idx = Str(l[i + 1]);
                            if (i + 4 >= l.Count || !l[i + 2].Is("ON") || l[i + 4].K != TK.Group) throw new SqlError(102, "Incorrect syntax near '" + idx + "'.", 15);
                            var t = tr.Table(l[i + 3]);
                            var cols = EngineLexer.SplitCommas(l[i + 4].Sub).Select(c => EngineTranslator.Q(c[0].Last) + (c.Count > 1 && c[1].Is("DESC") ? " DESC" : ""));
                            NonQuery("CREATE " + (unique ? "UNIQUE " : "") + "INDEX " + EngineTranslator.Q(t.Name + "__" + idx) + " ON " + EngineTranslator.Q(t.Name) + " (" + string.Join(", ", cols) + ")", null);
                            yield return Done;
                            yield break;
                        }
                    case "VIEW":
                        {
                            var name = Name(2);
                            if (Schema.ContainsKey(name)) throw new SqlError(2714, "There is already an object named '" + name + "' in the database.");
                            int a = l.FindIndex(x => x.Is("AS"));
                            NonQuery("CREATE VIEW " + EngineTranslator.Q(name) + " AS " + tr.Emit(l.GetRange(a + 1, l.Count - a - 1)), tr);
                            yield return Done;
                            yield break;
                        }
                    case "LOGIN":
                        {
                            var name = Str(l[2]);
                            bool windows = l.Count > 4 && l[3].Is("FROM");
                            string pw = null;
                            int p = l.FindIndex(x => x.K == TK.Name && x.Last.Equals("PASSWORD", StringComparison.OrdinalIgnoreCase));
                            if (!windows && (p < 0 || p + 2 >= l.Count || l[p + 2].K != TK.Str)) throw new SqlError(102, "Incorrect syntax near '" + name + "'.", 15);
                            if (!windows) pw = l[p + 2].S;
                            Engine.CreateLogin(name, pw, windows);
                            yield return Done;
                            yield break;
                        }
                }
            }
            else if (first.Is("DROP"))
            {
                int i = 2;
                bool ifExists = i + 1 < l.Count && l[i].Is("IF") && l[i + 1].Is("EXISTS");
                if (ifExists) i += 2;
                var names = EngineLexer.SplitCommas(l.GetRange(i, l.Count - i));
                switch (what)
                {
                    case "DATABASE":
                        foreach (var n in names)
                        {
                            var db = Str(n[0]);
                            if (db.Equals(Database, StringComparison.OrdinalIgnoreCase)) throw new SqlError(3702, "Cannot drop database \"" + db + "\" because it is currently in use.");
                            var x = db;
                            if (ifExists && Engine.DatabaseFile(ref x) == null) continue;
                            Engine.DropDatabase(db);
                        }
                        yield return Done;
                        yield break;
                    case "TABLE":
                    case "VIEW":
                        foreach (var n in names)
                        {
                            var name = n.Count == 1 && n[0].K == TK.Name ? tr.ObjectName(n[0]) : throw new SqlError(102, "Incorrect syntax near 'DROP'.", 15);
                            if (!Schema.TryGetValue(name, out var t) || t.IsView != (what == "VIEW"))
                            {
                                if (ifExists) continue;
                                throw new SqlError(3701, "Cannot drop the " + what.ToLowerInvariant() + " '" + name + "', because it does not exist or you do not have permission.");
                            }
                            NonQuery("DROP " + what + " " + EngineTranslator.Q(t.Name), null);
                            if (t.Cols.Any(c => c.Identity)) NonQuery("DELETE FROM sqlite_sequence WHERE name = " + EngineTranslator.Lit(t.Name), null);
                        }
                        yield return Done;
                        yield break;
                    case "INDEX":
                        foreach (var n in names)
                        {
                            string idx, tbl;
                            if (n.Count == 3 && n[1].Is("ON")) { idx = n[0].Last; tbl = tr.ObjectName(n[2]); }
                            else if (n.Count == 1 && n[0].K == TK.Name && n[0].Parts.Length >= 2) { idx = n[0].Last; tbl = n[0].Parts[n[0].Parts.Length - 2]; }
                            else throw new SqlError(102, "Incorrect syntax near 'INDEX'.", 15);
                            NonQuery("DROP INDEX " + (ifExists ? "IF EXISTS " : "") + EngineTranslator.Q(tbl + "__" + idx), null);
                        }
                        yield return Done;
                        yield break;
                    // DROP LOGIN does nothing here, so the login keeps working; SQL Server removes
                    // it.
                    case "LOGIN": yield return Done; yield break;
                }
            }
            else if (first.Is("ALTER"))
            {
                switch (what)
                {
                    case "DATABASE":
                        var db = Str(l[2]);
                        // ALTER DATABASE only checks that the database exists; its options are
                        // ignored, whereas SQL Server applies them.
                        if (Engine.DatabaseFile(ref db) == null) throw new SqlError(5011, "User does not have permission to alter database '" + Str(l[2]) + "', the database does not exist, or the database is not in a state that allows access checks.", 14);
                        yield return Done;
                        yield break;
                    case "TABLE":
                        foreach (var s in tr.AlterTable(l)) NonQuery(s, tr);
                        yield return Done;
                        yield break;
                    // ALTER LOGIN does nothing here, so a password or state change has no effect,
                    // unlike SQL Server.
                    case "LOGIN": yield return Done; yield break;
                }
            }
            else if (first.Is("GRANT") || first.K == TK.Name && (first.Last.Equals("DENY", StringComparison.OrdinalIgnoreCase) || first.Last.Equals("REVOKE", StringComparison.OrdinalIgnoreCase)))
            {
                // GRANT, DENY and REVOKE succeed without changing any permissions here. SQL Server
                // records them and enforces them on later statements.
                yield return Done;
                yield break;
            }
            throw new SqlError(102, "Incorrect syntax near '" + (l.Count > 1 ? l[1].ToString() : first.ToString()) + "'.", 15);
        }

        /// <summary>SELECT @a = expr, @b = expr [FROM …]: the last row's values are assigned.</summary>
        StatementResult SelectAssign(List<Tok> l)
        {
            int e = l.FindIndex(x => x.Is("FROM") || x.Is("WHERE") || x.Is("ORDER") || x.Is("GROUP"));
            if (e < 0) e = l.Count;
            var items = EngineLexer.SplitCommas(l.GetRange(1, e - 1));
            var targets = new List<string>();
            var exprs = new List<Tok> { l[0] };
            foreach (var it in items)
            {
                if (it.Count < 3 || it[0].K != TK.Var || !it[1].IsOp("=")) throw new SqlError(141, "A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.", 15);
                targets.Add(it[0].S);
                if (exprs.Count > 1) exprs.Add(new Tok { K = TK.Op, S = "," });
                exprs.AddRange(it.GetRange(2, it.Count - 2));
            }
            exprs.AddRange(l.GetRange(e, l.Count - e));
            var tr = new EngineTranslator(this, exprs);
            var rs = Query(tr.Emit(exprs), tr, null);
            if (rs.Rows.Count > 0)
            {
                var last = rs.Rows[rs.Rows.Count - 1];
                for (int k = 0; k < targets.Count; k++) Assign(targets[k], EngineValues.ToStored(last[k]));
            }
            return Count(rs.Rows.Count);
        }
    }
}
