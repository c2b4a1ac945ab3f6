// Stand-in for Microsoft SQL Server (see README, "stubs/"): the engine. It keeps master (logins and the list of
// databases) in master.db and each database in its own SQLite file in dataDir, and runs T-SQL over them
// (EngineSession.cs runs batches, EngineTranslator.cs turns T-SQL into SQLite, EngineValues.cs converts values).
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Keeps logins and the database list as tables of master.db and every other database as
    /// db&lt;id&gt;.db beside it, opening a fresh unpooled connection for each catalog call under
    /// one lock.
    /// </summary>
    public sealed class SqliteEngine : IEngine
    {
        readonly string _dir, _saPassword;
        readonly object _lock = new object();
        static readonly string[] SystemDatabases = { "master", "tempdb", "model", "msdb" };

        public string ProductVersion => "11.0.2100.60";
        public string VersionText => "Microsoft SQL Server 2012 - 11.0.2100.60 (X64) \n\tFeb 10 2012 19:39:15 \n\tCopyright (c) Microsoft Corporation\n\tExpress Edition (64-bit) on SQLite " + SqliteVersion + "\n";
        string SqliteVersion { get { using (var c = OpenMaster()) using (var cmd = c.CreateCommand()) { cmd.CommandText = "SELECT sqlite_version()"; return (string)cmd.ExecuteScalar(); } } }

        public SqliteEngine(string dataDir, string saPassword)
        {
            // The sa password is never stored: it is whatever this constructor gets, and since
            // CreateLogin refuses sa, Logins adds sa itself as sysadmin.
            _saPassword = saPassword;
            _dir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(_dir);
            using (var c = OpenMaster())
            using (var cmd = c.CreateCommand())
            {
                cmd.CommandText = "PRAGMA journal_mode=WAL;" +
                    "CREATE TABLE IF NOT EXISTS __databases (database_id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT NOT NULL UNIQUE COLLATE NOCASE, create_date TEXT);" +
                    "CREATE TABLE IF NOT EXISTS __logins (name TEXT NOT NULL PRIMARY KEY COLLATE NOCASE, password TEXT, isntname INT, sysadmin INT, create_date TEXT);";
                cmd.ExecuteNonQuery();
                // This constructor does not clear tempdb, which SQL Server recreates empty at each
                // start.
                foreach (var db in SystemDatabases)
                {
                    cmd.CommandText = "INSERT OR IGNORE INTO __databases (name, create_date) VALUES ($n, strftime('%Y-%m-%d %H:%M:%f','now','localtime'))";
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("$n", db);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        SqliteConnection OpenMaster()
        {
            var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Path.Combine(_dir, "master.db"), Pooling = false, DefaultTimeout = 30 }.ToString());
            c.Open();
            using (var cmd = c.CreateCommand()) { cmd.CommandText = "PRAGMA busy_timeout=30000"; cmd.ExecuteNonQuery(); }
            return c;
        }

        T Catalog<T>(Func<SqliteCommand, T> f)
        {
            lock (_lock)
                using (var c = OpenMaster())
                using (var cmd = c.CreateCommand())
                    return f(cmd);
        }

        static void P(SqliteCommand cmd, string sql, params object[] args)
        {
            cmd.CommandText = sql;
            cmd.Parameters.Clear();
            for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("$" + i, args[i] ?? DBNull.Value);
        }

        /// <summary>The database's SQLite file, or null when no such database exists. name comes back in its stored case.</summary>
        internal string DatabaseFile(ref string name)
        {
            var n = name;
            var row = Catalog(cmd =>
            {
                P(cmd, "SELECT database_id, name FROM __databases WHERE name = $0", n);
                using (var r = cmd.ExecuteReader()) return r.Read() ? Tuple.Create(r.GetInt64(0), r.GetString(1)) : null;
            });
            if (row == null) return null;
            name = row.Item2;
            return row.Item2.Equals("master", StringComparison.OrdinalIgnoreCase) ? Path.Combine(_dir, "master.db") : Path.Combine(_dir, "db" + row.Item1 + ".db");
        }

        internal void CreateDatabase(string name)
        {
            Catalog(cmd =>
            {
                P(cmd, "SELECT COUNT(*) FROM __databases WHERE name = $0", name);
                if ((long)cmd.ExecuteScalar() > 0) throw new SqlError(1801, "Database '" + name + "' already exists. Choose a different database name.");
                P(cmd, "INSERT INTO __databases (name, create_date) VALUES ($0, strftime('%Y-%m-%d %H:%M:%f','now','localtime'))", name);
                return cmd.ExecuteNonQuery();
            });
            var n = name;
            var file = DatabaseFile(ref n);
            using (var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false }.ToString()))
            {
                c.Open();
                using (var cmd = c.CreateCommand()) { cmd.CommandText = "PRAGMA journal_mode=WAL"; cmd.ExecuteNonQuery(); }
            }
        }

        internal void DropDatabase(string name)
        {
            var n = name;
            var file = DatabaseFile(ref n);
            if (file == null || Array.Exists(SystemDatabases, s => s.Equals(n, StringComparison.OrdinalIgnoreCase)))
                throw new SqlError(3701, "Cannot drop the database '" + name + "', because it does not exist or you do not have permission.");
            Catalog(cmd => { P(cmd, "DELETE FROM __databases WHERE name = $0", n); return cmd.ExecuteNonQuery(); });
            SqliteConnection.ClearAllPools();
            foreach (var f in new[] { file, file + "-wal", file + "-shm" })
                try { File.Delete(f); } catch (IOException) { }
        }

        internal List<object[]> Databases() => Catalog(cmd =>
        {
            P(cmd, "SELECT name, database_id, create_date FROM __databases ORDER BY database_id");
            var l = new List<object[]>();
            using (var r = cmd.ExecuteReader()) while (r.Read()) l.Add(new object[] { r.GetString(0), r.GetInt64(1), r.GetValue(2) });
            return l;
        });

        internal List<object[]> Logins() => Catalog(cmd =>
        {
            P(cmd, "SELECT name, isntname, sysadmin, create_date FROM __logins UNION ALL SELECT 'sa', 0, 1, NULL WHERE NOT EXISTS (SELECT 1 FROM __logins WHERE name = 'sa')");
            var l = new List<object[]>();
            using (var r = cmd.ExecuteReader()) while (r.Read()) l.Add(new object[] { r.GetString(0), r.GetInt64(1), r.GetInt64(2), r.GetValue(3) });
            return l;
        });

        internal void CreateLogin(string name, string password, bool windows)
        {
            Catalog(cmd =>
            {
                P(cmd, "SELECT COUNT(*) FROM __logins WHERE name = $0", name);
                if ((long)cmd.ExecuteScalar() > 0 || name.Equals("sa", StringComparison.OrdinalIgnoreCase))
                    throw new SqlError(15025, "The server principal '" + name + "' already exists.");
                P(cmd, "INSERT INTO __logins (name, password, isntname, sysadmin, create_date) VALUES ($0, $1, $2, 0, strftime('%Y-%m-%d %H:%M:%f','now','localtime'))", name, password, windows ? 1 : 0);
                return cmd.ExecuteNonQuery();
            });
        }

        internal void AddSysadmin(string login)
        {
            if (login.Equals("sa", StringComparison.OrdinalIgnoreCase)) return;
            var n = Catalog(cmd => { P(cmd, "UPDATE __logins SET sysadmin = 1 WHERE name = $0", login); return cmd.ExecuteNonQuery(); });
            if (n == 0) throw new SqlError(15007, "'" + login + "' is not a valid login or you do not have permission.");
        }

        public ISession Open(string login, string password, string database)
        {
            login = login ?? "";
            // Only SQL logins (isntname 0) pass this check, so a login created as a Windows login
            // is always refused here.
            if (login.Equals("sa", StringComparison.OrdinalIgnoreCase) ? password != _saPassword : !Catalog(cmd => { P(cmd, "SELECT COUNT(*) FROM __logins WHERE name = $0 AND isntname = 0 AND password = $1", login, password ?? ""); return (long)cmd.ExecuteScalar() > 0; }))
                throw new SqlError(18456, "Login failed for user '" + login + "'.", 14);
            // With no database named, every login gets master; there is no per-login default
            // database.
            var db = string.IsNullOrEmpty(database) ? "master" : database;
            if (DatabaseFile(ref db) == null)
                throw new SqlError(4060, "Cannot open database \"" + database + "\" requested by the login. The login failed.", 11);
            return new EngineSession(this, login, db);
        }
    }
}
