/*
 * Creates and upgrades a SQL Server schema from SQL scripts embedded as manifest resources in this
 * assembly, and rebuilds a flattened copy of FBOData that has one MONEY column per distinct charge
 * description. The two upgrade paths, BringToVersion and BringToExpectedVersion, read the recorded
 * version from the Connection. For a blank database they pick one Full script; otherwise they pick
 * the scripts for known versions above the current one. They run the scripts in version order and
 * record each one in the DBVersion table. On a server that looks local they also set file growth
 * and simple recovery, ignoring errors. Every path ends by checking the installed version and
 * throws if it does not match.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Data.SqlClient;

namespace PriraVik.Data.Database
{
    /// <summary>
    /// The class holds no fields. All state lives in the database and in the Connection passed in,
    /// so each call scans the embedded resources again.
    /// </summary>
    public static class UpdateDatabase
    {
        /// <summary>
        /// Upgrades the database behind conn to the given version and throws unless that version is
        /// installed afterwards. A null recorded version selects one Full script that builds the
        /// schema at the target version. Any other recorded version selects the scripts that lie
        /// between it and the target.
        /// </summary>
        public static void BringToVersion(Connection conn, String version)
        {
            // FullCheck(true) runs before PriraVikDatabaseVersion is read. Any exception it throws
            // leaves this method before any script runs.
            conn.FullCheck(true);
            // The versions are compared as strings. A database already at the requested version
            // returns here, before any script or tuning runs.
            if (conn.PriraVikDatabaseVersion == version) return;

            if (conn.PriraVikDatabaseVersion == null)
            {
                // The script must be a Full script whose version equals the target and whose
                // DatabaseType matches the connection. GetFullSQLFileForVersion yields null if no
                // such resource is embedded.
                SQLFile SQL = GetFullSQLFileForVersion(conn.DatabaseType, version);
                RunSqlFile(conn, SQL);
                try
                {
                    // Tuning runs only when the server name begins with "(local)", "." or this
                    // machine's name. The logical file name is taken to be the database name. If
                    // MODIFY FILE throws, the empty catch hides the error and SET RECOVERY SIMPLE
                    // is skipped as well.
                    if (conn.Server.StartsWith("(local)") ||
                        conn.Server.StartsWith(".") ||
                        conn.Server.StartsWith(Environment.MachineName))
                    {
                        conn.ExecuteNonQuery("ALTER DATABASE " + QuoteIdentifier(conn.Database) + " MODIFY FILE (NAME = " + QuoteIdentifier(conn.Database) + ", FILEGROWTH = 64MB)");
                        conn.ExecuteNonQuery("ALTER DATABASE " + QuoteIdentifier(conn.Database) + " SET RECOVERY SIMPLE");
                    }
                }
                catch { }

            }
            else
            {
                // The scripts come back sorted by version. Each one is run and recorded in
                // DBVersion before the next starts, so a failure partway keeps the DBVersion rows
                // of every script that completed before it.
                SQLFile[] SQLS = GetPatchesSQLFilesForVersions(conn.DatabaseType, conn.PriraVikDatabaseVersion, version);
                foreach (SQLFile SQL in SQLS)
                {
                    RunSqlFile(conn, SQL);
                }
                try
                {
                    // This is the same local-server tuning as in the blank-database branch,
                    // applied after the upgrade scripts.
                    if (conn.Server.StartsWith("(local)") ||
                       conn.Server.StartsWith(".") ||
                       conn.Server.StartsWith(Environment.MachineName))
                    {
                        conn.ExecuteNonQuery("ALTER DATABASE " + QuoteIdentifier(conn.Database) + " MODIFY FILE (NAME = " + QuoteIdentifier(conn.Database) + ", FILEGROWTH = 64MB)");
                        conn.ExecuteNonQuery("ALTER DATABASE " + QuoteIdentifier(conn.Database) + " SET RECOVERY SIMPLE");
                    }
                }
                catch { }
            }
            // InstalledPriraVikVersion alone decides success, whichever scripts ran above.
            if (!conn.InstalledPriraVikVersion(version))
            {
                throw new Exception(LocalString.Get("COULD_NOT_BRING_DATABASE_TO_CURRENT_VERSION") + " " + DatabaseVersion.Current);
            }
        }

        /// <summary>
        /// Runs one script and records its version. The statements run first. A DBVersion row with
        /// the script's version and the server time is then inserted only if that version is not
        /// already present, so running a script again adds no duplicate row. Any failure is
        /// rethrown as one localized exception that keeps the original as InnerException.
        /// </summary>
        public static void RunSqlFile(Connection conn, SQLFile file)
        {
            try
            {
                conn.ExecuteNonQuery(file.Statements, true);
                // The version appears twice in the SQL text through {0}. The IF NOT EXISTS guard
                // makes the insert happen at most once per version.
                conn.ExecuteNonQuery(String.Format("IF NOT EXISTS (select 1 from DBVersion WHERE VersionNumber = '{0}') insert DBVersion values ('{0}', getdate())", file.Version));
                conn.GetPriraVikVersion();
            }
            catch (Exception ex)
            {
                throw new Exception(LocalString.Get("COULD_NOT_BRING_DATABASE_TO_CURRENT_VERSION") + " " + DatabaseVersion.Current, ex);
            }
        }

        /// <summary>
        /// Scans every embedded resource whose name matches the pattern: CreateDB or PatchDB, then
        /// Full or Patch, a four-digit version, and a trailing 2005, 2008 or 2012. Each match is
        /// loaded into an SQLFile. The first one that is a Full script for exactly this version and
        /// database type is returned, and null means no such script was found.
        /// </summary>
        public static SQLFile GetFullSQLFileForVersion(DatabaseType dbType, string version)
        {
            IList<SQLFile> FilesFound = new List<SQLFile>();
            string[] filenames = Assembly.GetExecutingAssembly().GetManifestResourceNames();
            string[] databaseSqls = filenames.Where(filename => Regex.IsMatch(filename, @"PriraVik.Data.Resources.(CreateDB|PatchDB).(Full|Patch)-\d\d\d\d-(2005|2008|2012).sql")).ToArray();
            for (int i = 0; i < databaseSqls.Length; i++)
            {
                // Every matching resource is opened and turned into an SQLFile, including ones the
                // filter below discards.
                FilesFound.Add(new SQLFile(Assembly.GetExecutingAssembly().GetManifestResourceStream(databaseSqls[i])));
            }
            var versionFiles = new List<SQLFile>();
            foreach (SQLFile file in FilesFound)
            {
                if (file.FileType == FileType.Full &&
                    file.Version == version &&
                    file.DatabaseType == dbType)
                {   
                    versionFiles.Add(file);
                }
            }
            // When several resources qualify, the resource order from GetManifestResourceNames
            // decides which one is returned.
            if(versionFiles.Count>0)
                return versionFiles[0];
            else
                return null;
        }

        /// <summary>
        /// Returns the scripts that step a database from currVersion to newVersion, oldest first.
        /// Candidates are Full scripts for this database type whose version appears in
        /// DatabaseVersion.KnownVersions. A file is kept when its position in KnownVersions is
        /// greater than that of currVersion and no greater than that of newVersion. With
        /// KnownVersions {"0100","0200","0300"}, currVersion "0100" (index 0) and newVersion "0300"
        /// (index 2), the files for 0200 and 0300 are returned.
        /// </summary>
        public static SQLFile[] GetPatchesSQLFilesForVersions(DatabaseType dbType, string currVersion, string newVersion)
        {
            IList<SQLFile> FilesFound = new List<SQLFile>();
            string[] filenames = Assembly.GetExecutingAssembly().GetManifestResourceNames();
            string[] databaseSqls = filenames.Where(filename => Regex.IsMatch(filename, @"PriraVik.Data.Resources.(CreateDB|PatchDB).(Full|Patch)-\d\d\d\d-(2005|2008|2012).sql")).ToArray();
            for (int i = 0; i < databaseSqls.Length; i++)
            {
                FilesFound.Add(new SQLFile(Assembly.GetExecutingAssembly().GetManifestResourceStream(databaseSqls[i])));
            }
            List<SQLFile> files = new List<SQLFile>();
            foreach (SQLFile data in FilesFound)
            {
                // Only Full-type files are collected here. Versions outside KnownVersions are
                // excluded, because they would have no index to compare.
                if (data.FileType == FileType.Full && DatabaseVersion.KnownVersions.Contains(data.Version) && data.DatabaseType == dbType)
                {
                    files.Add(data);
                }
            }

            // An unknown version maps to -1. An unknown currVersion therefore keeps every script
            // up to the target, and an unknown newVersion removes all of them.
            int current = FindIndexOfVersionInKnownVersions(currVersion);
            int destination = FindIndexOfVersionInKnownVersions(newVersion);
            for (int i = 0; i < files.Count; i++)
            {
                var fileVersion = FindIndexOfVersionInKnownVersions(files[i].Version);
                // Decrementing i after RemoveAt makes the next pass look at the element that slid
                // into slot i. Without it, the file that follows each removed one would never be
                // checked.
                if (fileVersion <= current || fileVersion > destination)
                {
                    files.RemoveAt(i);
                    i--;
                }
            }

            // Versions are compared as strings. That gives numeric order while all versions have
            // the same length, as the four-digit names matched above do: "0950" sorts before
            // "1010".
            Comparison<SQLFile> comparison = new Comparison<SQLFile>((SQLFile a, SQLFile b) => { return a.Version.CompareTo(b.Version); });
            files.Sort(comparison);

            return files.ToArray();
        }

        /// <summary>
        /// Brings the database to DatabaseVersion.Current and returns true. Every failure throws
        /// instead of returning false. Unlike BringToVersion, it does not call FullCheck and
        /// applies every known script newer than the recorded version, with no upper limit.
        /// Afterwards it runs maintenance scripts and a full rebuild of FBODataFlatCharges.
        /// </summary>
        public static bool BringToExpectedVersion(Connection Connection)
        {
            Connection.GetPriraVikVersion();
            // If the database is already current, nothing runs, including the maintenance steps
            // further down.
            if (Connection.PriraVikDatabaseVersion == DatabaseVersion.Current)
                return true;

            IList<SQLFile> FilesFound = new List<SQLFile>();
            string[] filenames = Assembly.GetExecutingAssembly().GetManifestResourceNames();
            // Unlike the pattern in the two Get methods, this pattern also accepts a five-digit
            // version.
            string[] databaseSqls = filenames.Where(filename => Regex.IsMatch(filename, @"PriraVik.Data.Resources.(CreateDB|PatchDB).(Full|Patch)-\d\d\d\d\d?-(2005|2008|2012).sql")).ToArray();
            for (int i = 0; i < databaseSqls.Length; i++)
            {
                FilesFound.Add(new SQLFile(Assembly.GetExecutingAssembly().GetManifestResourceStream(databaseSqls[i])));
            }
            List<SQLFile> FilesToApply = new List<SQLFile>();
            // No recorded version means a blank database, so only the Full script for Current is
            // applied.
            if (Connection.PriraVikDatabaseVersion == null)
            {
                foreach (SQLFile data in FilesFound)
                {
                    if (data.FileType == FileType.Full && data.Version == DatabaseVersion.Current && data.DatabaseType == Connection.DatabaseType)
                    {
                        FilesToApply.Add(data);
                    }
                }
            }
            else
            {
                foreach (SQLFile data in FilesFound)
                {
                    if (data.FileType == FileType.Full && DatabaseVersion.KnownVersions.Contains(data.Version) && data.DatabaseType == Connection.DatabaseType)
                    {
                        FilesToApply.Add(data);
                    }
                }
                // Files at or below the position of the recorded version in KnownVersions are
                // dropped. If the recorded version is not in KnownVersions, the index is -1 and
                // every known Full script for this database type stays in the list. The i-- again
                // keeps the element after each removal from being skipped.
                int current = FindIndexOfVersionInKnownVersions(Connection.PriraVikDatabaseVersion);
                for (int i = 0; i < FilesToApply.Count; i++)
                {
                    if (current >= FindIndexOfVersionInKnownVersions(FilesToApply[i].Version))
                    {
                        FilesToApply.RemoveAt(i);
                        i--;
                    }
                }
            }
            // The list is empty in two cases: no embedded Full script for Current exists for a
            // blank database, or no known version ranks above the recorded one.
            if (FilesToApply.Count == 0)
                throw new Exception(LocalString.Get("CURRENT_SQL_VERSION_NOT_FOUND") + " " + DatabaseVersion.Current);

            Comparison<SQLFile> comparison = new Comparison<SQLFile>((SQLFile a, SQLFile b) => { return a.Version.CompareTo(b.Version); });
            FilesToApply.Sort(comparison);

            // Here the tuning runs before the scripts, while BringToVersion runs it after them.
            // Failures are ignored in the same way.
            try
            {
                if (Connection.Server.StartsWith("(local)") ||
                    Connection.Server.StartsWith(".") ||
                    Connection.Server.StartsWith(Environment.MachineName))
                {
                    Connection.ExecuteNonQuery("ALTER DATABASE " + QuoteIdentifier(Connection.Database) + " MODIFY FILE (NAME = " + QuoteIdentifier(Connection.Database) + ", FILEGROWTH = 64MB)");
                    Connection.ExecuteNonQuery("ALTER DATABASE " + QuoteIdentifier(Connection.Database) + " SET RECOVERY SIMPLE");
                }
            }
            catch { }

            // This follows the same steps as RunSqlFile: the statements, a DBVersion row unless
            // one is present, then GetPriraVikVersion. The first failure stops the loop and is
            // rethrown with the localized message. The rows of the scripts that ran before it stay
            // in DBVersion.
            foreach (SQLFile file in FilesToApply)
            {
                try
                {
                    Connection.ExecuteNonQuery(file.Statements, true);
                    Connection.ExecuteNonQuery(String.Format("IF NOT EXISTS (SELECT 1 FROM DBVersion WHERE VersionNumber = '{0}') INSERT DBVersion values ('{0}', getdate())", file.Version));
                    Connection.GetPriraVikVersion();
                }
                catch (Exception ex)
                {
                    throw new Exception(LocalString.Get("COULD_NOT_BRING_DATABASE_TO_CURRENT_VERSION") + " " + DatabaseVersion.Current, ex);
                }
            }
            //Always try to update the functions/scripts on release
            try
            {
                // DELETE_DUPLICATES runs on a separate SqlConnection obtained through the adapter.
                // That connection is opened here and disposed by the using block. Any exception is
                // swallowed, and the upgrade carries on.
                ISqlConnectionProvider connProvider = new ConnectionISqlConnectionProviderAdapter(Connection);
                using (var conn = connProvider.GetConnection())
                {
                    conn.Open();
                    DatabaseHelper.RunSQLStreamUsingConnection(DatabaseHelper.GetScriptStream("Utils.DELETE_DUPLICATES.sql"), conn);
                }
            }
            catch
            {
            }
            try
            {
                // IMPORT_FBODATA_FULL runs before the flat-table rebuild. If the import throws,
                // the rebuild is skipped as well and the error is ignored.
                DatabaseHelper.RunSQLStreamUsingConnection(DatabaseHelper.GetScriptStream("Import.IMPORT_FBODATA_FULL.sql"), Connection);
                UpdateFBOFlatDataChargesFull(Connection);
            }
            catch
            {
            }
            // Swallowed maintenance failures above do not change the outcome. Only the installed
            // version is checked here.
            if (!Connection.InstalledPriraVikVersion(DatabaseVersion.Current))
            {
                throw new Exception(LocalString.Get("COULD_NOT_BRING_DATABASE_TO_CURRENT_VERSION") + " " + DatabaseVersion.Current);
            }
            return true;
        }

        /// <summary>
        /// Rebuilds on an already open SqlConnection without a transaction.
        /// </summary>
        public static void UpdateFBOFlatDataChargesFull(SqlConnection conn)
        {
            UpdateFBOFlatDataChargesFull(conn, null);
        }

        /// <summary>
        /// Opens a fresh SqlConnection from the provider, rebuilds, and disposes the connection
        /// even when the rebuild throws.
        /// </summary>
        public static void UpdateFBOFlatDataChargesFull(ISqlConnectionProvider connProvider)
        {
            using(var conn = connProvider.GetConnection())
            {
                conn.Open();
                UpdateFBOFlatDataChargesFull(conn);
            }
        }

        /// <summary>
        /// Wraps conn in ConnectionISqlConnectionProviderAdapter, so the rebuild goes through the
        /// provider overload on its own SqlConnection.
        /// </summary>
        public static void UpdateFBOFlatDataChargesFull(Connection conn)
        {
            var connProvider = new ConnectionISqlConnectionProviderAdapter(conn);
            UpdateFBOFlatDataChargesFull(connProvider);
        }

        /// <summary>
        /// Empties FBODataFlatCharges and refills it from FBOData. The refilled table has one
        /// column per distinct PACKAGE_CHARGES.CHARGE_DESCRIPTION, holding the summed
        /// CHARGE_AMOUNT. First the table's columns are brought in line: a flat column that is
        /// neither an FBOData column nor a charge description is dropped, and each missing charge
        /// description is added as MONEY. All statements reuse one SqlCommand, so they all run
        /// under trans when it is given.
        /// </summary>
        public static void UpdateFBOFlatDataChargesFull(SqlConnection conn, SqlTransaction trans)
        {
            List<string> fboCols = new List<string>();
            List<string> chargesCols = new List<string>();
            List<string> combinedCols = new List<string>();
            List<string> existingFlatCols = new List<string>();

            SqlCommand cmd = null;
            // A command on a connection with an open SqlTransaction must carry that transaction,
            // so the transaction is bound when one is passed.
            if(trans != null)
                cmd = new SqlCommand("TRUNCATE TABLE FBODataFlatCharges", conn, trans);
            else
                cmd = new SqlCommand("TRUNCATE TABLE FBODataFlatCharges", conn);

            // The 1200-second timeout is set once and applies to every statement sent through this
            // reused command.
            cmd.CommandTimeout = 1200;

            using (cmd)
            {
                cmd.ExecuteNonQuery();
                cmd.CommandText = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'FBOData'";
                using (var rdr = cmd.ExecuteReader()) 
                {
                    while (rdr.Read())
                        fboCols.Add(rdr.GetString(0));
                }
                
                // Each distinct CHARGE_DESCRIPTION becomes one pivot column. GetString(0) throws
                // if a description is NULL.
                cmd.CommandText = "SELECT DISTINCT CHARGE_DESCRIPTION FROM PACKAGE_CHARGES";
                using (var rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                        chargesCols.Add(rdr.GetString(0));
                }

                // combinedCols lists the names allowed to remain in the flat table: the FBOData
                // columns followed by the charge descriptions.
                combinedCols.AddRange(fboCols);
                combinedCols.AddRange(chargesCols);

                cmd.CommandText = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'FBODataFlatCharges'";
                using (var rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                        existingFlatCols.Add(rdr.GetString(0));
                }

                foreach (var col in existingFlatCols)
                {
                    // IndexOf compares names exactly and case-sensitively. A flat column whose
                    // name differs from every allowed name, even only in letter case, is dropped.
                    if (combinedCols.IndexOf(col) == -1)
                    {
                        // Names are put in brackets with ']' doubled, so a description such as
                        // "A]B" becomes [A]]B].
                        cmd.CommandText = "ALTER TABLE FBODataFlatCharges DROP COLUMN [" + col.Replace("]", "]]") + "]";
                        cmd.ExecuteNonQuery();
                    }
                }

                foreach (var col in combinedCols)
                {
                    // Only charge descriptions are ever added; FBOData columns missing from the
                    // flat table are not created here. A description that already exists as a flat
                    // column is not added again.
                    if (existingFlatCols.IndexOf(col) == -1 && chargesCols.Contains(col))
                    {
                        cmd.CommandText = "ALTER TABLE FBODataFlatCharges ADD [" + col.Replace("]", "]]") + "] MONEY";
                        cmd.ExecuteNonQuery();
                    }
                }

                List<string> finalFBOFlatCols = new List<string>();
                // Reading the columns again after the ALTERs gives the exact list the INSERT must
                // name, including the charge columns just added.
                cmd.CommandText = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'FBODataFlatCharges'";
                using (var rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                        finalFBOFlatCols.Add(rdr.GetString(0));
                }

                StringBuilder fboColsList = new StringBuilder();
                foreach (var col in finalFBOFlatCols)
                {
                    fboColsList.Append('[');
                    fboColsList.Append(col.Replace("]", "]]"));
                    fboColsList.Append(']');
                    fboColsList.Append(',');
                }
                // Removes the trailing comma left by the loop.
                fboColsList.Remove(fboColsList.Length - 1, 1);
                string fboColsListString = fboColsList.ToString();
                // PIVOT needs at least one value in its IN list. With no charge descriptions, a
                // plain copy is used instead.
                if (chargesCols.Count != 0)
                {
                    StringBuilder pivotCharges = new StringBuilder();
                    // The LEFT OUTER JOIN keeps FBOData rows that have no charges, and PIVOT gives
                    // them NULL in every charge column. PIVOT groups on every TMP column other
                    // than CHARGE_DESCRIPTION and CHARGE_AMOUNT, which is all of FD.*. A package
                    // with two "Fuel" charges of 2.00 and 3.00 therefore yields one row with
                    // [Fuel] = 5.00.
                    pivotCharges.Append(String.Format(@"INSERT INTO FBODataFlatCharges ({0})
SELECT {0} FROM (
    SELECT FD.*, PC.CHARGE_DESCRIPTION, PC.CHARGE_AMOUNT
    FROM FBOData AS FD
        LEFT OUTER JOIN PACKAGE_CHARGES AS PC ON FD.FBODataId = PC.PACKAGE_DB_ID
) AS TMP
PIVOT ( SUM(CHARGE_AMOUNT) FOR CHARGE_DESCRIPTION IN (", fboColsListString));
                    // The IN list uses the same chargesCols that were ensured as columns above, so
                    // every pivot output column has a target column.
                    foreach (var col in chargesCols)
                    {
                        pivotCharges.Append('[');
                        pivotCharges.Append(col.Replace("]", "]]"));
                        pivotCharges.Append(']');
                        pivotCharges.Append(',');
                    }
                    pivotCharges.Remove(pivotCharges.Length - 1, 1);
                    // Closes the IN list and the PIVOT and names the result PIV.
                    pivotCharges.Append(") ) AS PIV");

                    cmd.CommandText = pivotCharges.ToString();
                    cmd.ExecuteNonQuery();
                }
                else
                {
                    // No column list is given, so this relies on FBODataFlatCharges having the
                    // same columns as FBOData in the same order.
                    cmd.CommandText = "INSERT INTO FBODataFlatCharges SELECT * FROM FBOData";
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Runs the incremental refresh on an already open SqlConnection without a transaction.
        /// </summary>
        public static void UpdateFBOFlatDataCharges(SqlConnection conn)
        {
            UpdateFBOFlatDataCharges(conn, null);
        }

        /// <summary>
        /// Opens and disposes a provider connection around the incremental refresh.
        /// </summary>
        public static void UpdateFBOFlatDataCharges(ISqlConnectionProvider connProvider)
        {
            using (var conn = connProvider.GetConnection())
            {
                conn.Open();
                UpdateFBOFlatDataCharges(conn);
            }
        }

        /// <summary>
        /// Sends the Connection through the adapter and the provider overload.
        /// </summary>
        public static void UpdateFBOFlatDataCharges(Connection conn)
        {
            var connProvider = new ConnectionISqlConnectionProviderAdapter(conn);
            UpdateFBOFlatDataCharges(connProvider);
        }

        /// <summary>
        /// Incremental form of UpdateFBOFlatDataChargesFull. Instead of truncating, it deletes flat
        /// rows whose FBODataId is gone from FBOData. It then syncs the charge columns the same way
        /// and inserts only FBOData rows whose FBODataId is not yet in the flat table. Rows already
        /// present are left untouched: their charge totals are not recalculated, and charge columns
        /// added during this call stay NULL in them.
        /// </summary>
        public static void UpdateFBOFlatDataCharges(SqlConnection conn, SqlTransaction trans)
        {
            List<string> fboCols = new List<string>();
            List<string> chargesCols = new List<string>();
            List<string> combinedCols = new List<string>();
            List<string> existingFlatCols = new List<string>();

            SqlCommand cmd = null;
            string deleteSql =
@"DELETE FC
FROM FBODataFlatCharges AS FC
WHERE FC.FBODataId NOT IN 
	(SELECT FD.FBODataId
	 FROM FBOData AS FD)";
            // As in the full rebuild, the command is bound to the transaction when one is passed.
            if(trans != null)
                cmd = new SqlCommand(deleteSql, conn, trans);
            else
                cmd = new SqlCommand(deleteSql, conn);

            cmd.CommandTimeout = 1200;

            using (cmd)
            {
                // Deleting first keeps the flat table limited to FBODataIds that still exist in
                // FBOData.
                cmd.ExecuteNonQuery();
                cmd.CommandText = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'FBOData'";
                using (var rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                        fboCols.Add(rdr.GetString(0));
                }
                
                cmd.CommandText = "SELECT DISTINCT CHARGE_DESCRIPTION FROM PACKAGE_CHARGES";
                using (var rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                        chargesCols.Add(rdr.GetString(0));
                }

                combinedCols.AddRange(fboCols);
                combinedCols.AddRange(chargesCols);

                cmd.CommandText = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'FBODataFlatCharges'";
                using (var rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                        existingFlatCols.Add(rdr.GetString(0));
                }

                foreach (var col in existingFlatCols)
                {
                    if (combinedCols.IndexOf(col) == -1)
                    {
                        cmd.CommandText = "ALTER TABLE FBODataFlatCharges DROP COLUMN [" + col.Replace("]", "]]") + "]";
                        cmd.ExecuteNonQuery();
                    }
                }

                foreach (var col in combinedCols)
                {
                    if (existingFlatCols.IndexOf(col) == -1 && chargesCols.Contains(col))
                    {
                        cmd.CommandText = "ALTER TABLE FBODataFlatCharges ADD [" + col.Replace("]", "]]") + "] MONEY";
                        cmd.ExecuteNonQuery();
                    }
                }

                // As before, the final column list is read after the ALTERs so that new charge
                // columns are included.
                List<string> finalFBOFlatCols = new List<string>();
                cmd.CommandText = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'FBODataFlatCharges'";
                using (var rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                        finalFBOFlatCols.Add(rdr.GetString(0));
                }

                StringBuilder fboColsList = new StringBuilder();
                foreach (var col in finalFBOFlatCols)
                {
                    fboColsList.Append('[');
                    fboColsList.Append(col.Replace("]", "]]"));
                    fboColsList.Append(']');
                    fboColsList.Append(',');
                }
                fboColsList.Remove(fboColsList.Length - 1, 1);
                string fboColsListString = fboColsList.ToString();
                // As in the full rebuild, an empty charge list cannot form a PIVOT, so a direct
                // copy is used.
                if (chargesCols.Count != 0)
                {
                    StringBuilder pivotCharges = new StringBuilder();
                    // This is the same pivot as in the full rebuild, plus a WHERE that skips
                    // FBOData rows already flattened. The filter sits inside TMP, so it applies
                    // before grouping.
                    pivotCharges.Append(String.Format(
@"INSERT INTO FBODataFlatCharges ({0})
SELECT {0} FROM (
    SELECT FD.*, PC.CHARGE_DESCRIPTION, PC.CHARGE_AMOUNT
    FROM FBOData AS FD
        LEFT OUTER JOIN PACKAGE_CHARGES AS PC ON FD.FBODataId = PC.PACKAGE_DB_ID
    WHERE FD.FBODataId NOT IN (SELECT FC.FBODataId FROM FBODataFlatCharges AS FC)
) AS TMP
PIVOT ( SUM(CHARGE_AMOUNT) FOR CHARGE_DESCRIPTION IN (", fboColsListString));
                    foreach (var col in chargesCols)
                    {
                        pivotCharges.Append('[');
                        pivotCharges.Append(col.Replace("]", "]]"));
                        pivotCharges.Append(']');
                        pivotCharges.Append(',');
                    }
                    // Removes the trailing comma from the IN list.
                    pivotCharges.Remove(pivotCharges.Length - 1, 1);
                    pivotCharges.Append(") ) AS PIV");

                    cmd.CommandText = pivotCharges.ToString();
                    cmd.ExecuteNonQuery();
                }
                else
                {
                    // Without charges, the copy names every column explicitly and selects only
                    // FBOData rows not yet in the flat table. Each listed name must exist in both
                    // tables.
                    cmd.CommandText = @"INSERT INTO FBODataFlatCharges (FBOData_DB_ID, FBODataId, AccountNumber, TrackingId, InvoiceNumber, InvoiceDate, Payor, SimplePayor, StoreId, GroundTrackingIdPrefix, OriginalAmountDue, CurrentBalance, TransportationCharge, NetChargeAmount, ServiceType, SimpleServiceType, GroundService, ShipmentDate, PODDeliveryDateTime, PODServiceAreaCode, PODSignatureDescription, ActualWeightAmount, ActualWeightUnits, ConvertedActualWeightAmount, RatedWeightAmount, RatedWeightUnits, ConvertedRatedWeightAmount, NumberOfPieces, BundleNumber, MeterNumber, RecipientName, RecipientCompany, RecipientAddressLine1, RecipientAddressLine2, RecipientCity, RecipientState, RecipientZipCode, RecipientCountry, ShipperName, ShipperCompany, ShipperAddressLine1, ShipperAddressLine2, ShipperCity, ShipperState, ShipperZipCode, ShipperCountry, OriginalReference, OriginalReference2, OriginalReference3, OriginalReference4, UpdatedReference, UpdatedReference2, UpdatedReference3, UpdatedReference4, RMANumber, OriginalRecipientAddressLine1, OriginalRecipientAddressLine2, OriginalRecipientCity, OriginalRecipientState, OriginalRecipientZipCode, OriginalRecipientCountry, ZoneCode, EntryDate, EntryNumber, CustomsValue, CustomsValueCurrencyCode, DeclaredValue, DeclaredValueCurrencyCode, CurrencyConversionDate, CurrencyConversionRate, MultiweightId, AddressCorrectionDiscountAmount, AddressCorrectionGrossAmount, FuelSurcharge, SalesTax, RecipientNetcharge, ShipperNetcharge, ThirdPartyNetcharge, Othercharges, Totalcharges, TotalDiscount, RMAAmount, Surcharges, TotalAndFreightcharges, GrosschargeAmount, DownloadDate, BillingGroupId, TotalPackageBillingGroupId, TotalWeight, TotalWeightUnit, OriginalAmountDueBillingGroup, CurrentBalanceBillingGroup, SortHub, PackageIdNumber, ServiceDescription, PackageReference, BillingGroupIdText, CustomerReferenceBillingGroupId, EPDITransmissionId, EstimatedWeight, EstimatedWeightUnit, ActualWeight, ActualWeightUnit, PackageNetCharge, PostalClass, ProcessCategory, PackageSize, DeliveryConfirmation, PackageSortDate, DestinationZipCode, FileType, HST, PST, GST, Excise, Duties, MasterEDINo, InvoiceType, SettlementOption, TotalInvoiceCharge, TotalInvoiceTransactions, ConsolidatedAccountNumber, RebillIndicator, NumberOfDistributionAddresses, TrackingIdMessage, ExchangeRate, FuelSurchargeFactor, EuropeFirstSurchargeBand, CustomerLevelChargeCount, CallTagAccessCode, RateScale, DimLength, DimWidth, DimHeight, DimUnit, DimDivisor, GroundMiscDescription1, GroundMiscDescription2, GroundMiscDescription3, USRegionOriginZip, Region, DeliveryHandlingCode, DeliveryDateTime, DeliveryFinalDispositionCode, DeliveryExceptionCode, FirstAttemptDateTime, RecipientSignature, USDeliveryScheduleCode, CODCheckAmount, CODCrossReferenceTrackingNumber, PastDueIndicator, ServiceLevelPercentage, RevenueThresholdAmount, Curr, GSANum, InvCompCd, BillContact, BillCompany, BillAddress1, BillAddress2, BillCity, BillSt, BillPostal, GSTHSTNum, QSTNum, VATNum, PriraVikVAT, ShipperAccount, RecipientAccount, OriginalRecipientName, OriginalCompanyName, AltPickupName, AltCompanyName, AltRecipAdr1, AltRecipAdr2, AltCity, ST5, Postal5, Cntry5, Source, Commerce, PreRate, MsgCd2, MsgCd3, MsgCd4, MsgCd5, ZoneJump, CrossRefNo, MasterIDNo, Pickup, OrigID, DestID, GSADefWtFlag, GroundTrackingNumber, RevThresCurr, FRWaiver, IntlGroundShipNo, Curr2, Count, NonTransSvc, Quantity, Purchaser, PurchasedFrom, PurchaseAdr1, PurchaseAdr2, PurchaseCity, ST4, Postal4, Cntry4, ITNNo, SubClass, EFlag, PFlag, Size, SortDate, PRef, SortCd, CustRefID, CustParcelID, CkRefNo, Resolution, ReasonCode, RequestAmt, AmtDue, AmtAdjusted, OrigAdjCode, CostAllocation, CrossRefTrackingIDPrefix, CrossRefTrackingID, TDMasterTrackingID, ServicePacking, ShipmentNotes, RatedMethod, TenderedDate)
SELECT FBOData_DB_ID, FBODataId, AccountNumber, TrackingId, InvoiceNumber, InvoiceDate, Payor, SimplePayor, StoreId, GroundTrackingIdPrefix, OriginalAmountDue, CurrentBalance, TransportationCharge, NetChargeAmount, ServiceType, SimpleServiceType, GroundService, ShipmentDate, PODDeliveryDateTime, PODServiceAreaCode, PODSignatureDescription, ActualWeightAmount, ActualWeightUnits, ConvertedActualWeightAmount, RatedWeightAmount, RatedWeightUnits, ConvertedRatedWeightAmount, NumberOfPieces, BundleNumber, MeterNumber, RecipientName, RecipientCompany, RecipientAddressLine1, RecipientAddressLine2, RecipientCity, RecipientState, RecipientZipCode, RecipientCountry, ShipperName, ShipperCompany, ShipperAddressLine1, ShipperAddressLine2, ShipperCity, ShipperState, ShipperZipCode, ShipperCountry, OriginalReference, OriginalReference2, OriginalReference3, OriginalReference4, UpdatedReference, UpdatedReference2, UpdatedReference3, UpdatedReference4, RMANumber, OriginalRecipientAddressLine1, OriginalRecipientAddressLine2, OriginalRecipientCity, OriginalRecipientState, OriginalRecipientZipCode, OriginalRecipientCountry, ZoneCode, EntryDate, EntryNumber, CustomsValue, CustomsValueCurrencyCode, DeclaredValue, DeclaredValueCurrencyCode, CurrencyConversionDate, CurrencyConversionRate, MultiweightId, AddressCorrectionDiscountAmount, AddressCorrectionGrossAmount, FuelSurcharge, SalesTax, RecipientNetcharge, ShipperNetcharge, ThirdPartyNetcharge, Othercharges, Totalcharges, TotalDiscount, RMAAmount, Surcharges, TotalAndFreightcharges, GrosschargeAmount, DownloadDate, BillingGroupId, TotalPackageBillingGroupId, TotalWeight, TotalWeightUnit, OriginalAmountDueBillingGroup, CurrentBalanceBillingGroup, SortHub, PackageIdNumber, ServiceDescription, PackageReference, BillingGroupIdText, CustomerReferenceBillingGroupId, EPDITransmissionId, EstimatedWeight, EstimatedWeightUnit, ActualWeight, ActualWeightUnit, PackageNetCharge, PostalClass, ProcessCategory, PackageSize, DeliveryConfirmation, PackageSortDate, DestinationZipCode, FileType, HST, PST, GST, Excise, Duties, MasterEDINo, InvoiceType, SettlementOption, TotalInvoiceCharge, TotalInvoiceTransactions, ConsolidatedAccountNumber, RebillIndicator, NumberOfDistributionAddresses, TrackingIdMessage, ExchangeRate, FuelSurchargeFactor, EuropeFirstSurchargeBand, CustomerLevelChargeCount, CallTagAccessCode, RateScale, DimLength, DimWidth, DimHeight, DimUnit, DimDivisor, GroundMiscDescription1, GroundMiscDescription2, GroundMiscDescription3, USRegionOriginZip, Region, DeliveryHandlingCode, DeliveryDateTime, DeliveryFinalDispositionCode, DeliveryExceptionCode, FirstAttemptDateTime, RecipientSignature, USDeliveryScheduleCode, CODCheckAmount, CODCrossReferenceTrackingNumber, PastDueIndicator, ServiceLevelPercentage, RevenueThresholdAmount, Curr, GSANum, InvCompCd, BillContact, BillCompany, BillAddress1, BillAddress2, BillCity, BillSt, BillPostal, GSTHSTNum, QSTNum, VATNum, PriraVikVAT, ShipperAccount, RecipientAccount, OriginalRecipientName, OriginalCompanyName, AltPickupName, AltCompanyName, AltRecipAdr1, AltRecipAdr2, AltCity, ST5, Postal5, Cntry5, Source, Commerce, PreRate, MsgCd2, MsgCd3, MsgCd4, MsgCd5, ZoneJump, CrossRefNo, MasterIDNo, Pickup, OrigID, DestID, GSADefWtFlag, GroundTrackingNumber, RevThresCurr, FRWaiver, IntlGroundShipNo, Curr2, Count, NonTransSvc, Quantity, Purchaser, PurchasedFrom, PurchaseAdr1, PurchaseAdr2, PurchaseCity, ST4, Postal4, Cntry4, ITNNo, SubClass, EFlag, PFlag, Size, SortDate, PRef, SortCd, CustRefID, CustParcelID, CkRefNo, Resolution, ReasonCode, RequestAmt, AmtDue, AmtAdjusted, OrigAdjCode, CostAllocation, CrossRefTrackingIDPrefix, CrossRefTrackingID, TDMasterTrackingID, ServicePacking, ShipmentNotes, RatedMethod, TenderedDate FROM FBOData AS F
WHERE F.FBODataId NOT IN (SELECT FC.FBODataId FROM FBODataFlatCharges AS FC)";
                    cmd.ExecuteNonQuery();
                }
            }

        }

        #region Static Helper Method
        /// <summary>
        /// Searches DatabaseVersion.KnownVersions linearly for an exact string match. It returns -1
        /// for null or unknown versions, which ranks them below every known version in the
        /// comparisons above.
        /// </summary>
        private static int FindIndexOfVersionInKnownVersions(string versionString)
        {
            for (int i = 0; i < DatabaseVersion.KnownVersions.Length; i++)
            {
                if (versionString == DatabaseVersion.KnownVersions[i])
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Adds CurrentFile, then finds the first file in FilesToCheck whose version equals
        /// CurrentFile.PreviousVersion and recurses on it. FilesToApply therefore ends up ordered
        /// newest to oldest. The chain stops at a null or empty PreviousVersion, or when no file
        /// has the wanted version.
        /// </summary>
        private static void AddPreviousFile(IList<SQLFile> FilesToCheck, IList<SQLFile> FilesToApply, SQLFile CurrentFile)
        {
            FilesToApply.Add(CurrentFile);
            if (String.IsNullOrEmpty(CurrentFile.PreviousVersion))
                return;

            foreach (SQLFile file in FilesToCheck)
            {
                if (file.Version == CurrentFile.PreviousVersion)
                {
                    AddPreviousFile(FilesToCheck, FilesToApply, file);
                    break;
                }
            }
        }

        private static string QuoteIdentifier(string name)
        {
            // Puts the name in square brackets and doubles every ']', so it is read as one
            // identifier: "My]Db" becomes "[My]]Db]" and null becomes "[]".
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }
        #endregion

        /// <summary>
        /// Creates a new database given a connection
        /// </summary>
        /// <param name="Connection"></param>
        [DebuggerStepThrough]
        public static void CreateNewDatabase(Connection Connection)
        {   //Check to see if database exists
            // Any exception from FullCheck is taken to mean the database does not exist yet. An
            // existing database returns here with nothing else done. DebuggerStepThrough makes the
            // debugger step over this method.
            try{
                Connection.FullCheck(true);
            } catch {
                //If not exists, create new by connecting to master
                Connection sqlConn;
                try
                {
                    // Connects to master with the same server, port, authentication method and
                    // credentials.
                    sqlConn = Connection.CreateConnection("master", Connection.Server, "master", Connection.Port, Connection.AuthMethod, Connection.Username, Connection.Password);
                }
                catch (Exception ex)
                {
                    // The original message is appended straight after the guidance text, and the
                    // inner exception is not kept.
                    throw new Exception("Could not connect to master database to create a new database there. If you're using a database setup up by your company, please check that you have been granted access." + ex.Message);
                }
                //Create the database
                string sql = String.Format(@"IF NOT EXISTS(select * from sys.databases where name = '{0}') BEGIN CREATE DATABASE {1} END", (Connection.Database ?? "").Replace("'", "''"), QuoteIdentifier(Connection.Database));
                try
                {
                    // Errors from CREATE DATABASE are ignored. The polling loop below is what
                    // reports a database that never becomes usable.
                    sqlConn.ExecuteNonQuery(sql);
                }
                catch { }

                //Wait for the databse to be ready
                Stopwatch watch = Stopwatch.StartNew();
                // Each pass sleeps one second and then retries FullCheck. A failure before 15
                // seconds is retried, and the first failure at or after 15 seconds is rethrown.
                while (watch.ElapsedMilliseconds < 25 * 1000)
                {
                    try
                    {
                        System.Threading.Thread.Sleep(1000);
                        // A successful check on any attempt ends the wait at once.
                        Connection.FullCheck(true);
                        //Database online and setup for use, exit
                        break;
                    }
                    catch (Exception ex)
                    {
                        //Keep attempting to connect unless we've tried several times
                        if (watch.ElapsedMilliseconds >= 15 * 1000)
                        {
                            throw ex;
                        }
                    }
                }
                watch.Stop();
            }
        }
    }
}
