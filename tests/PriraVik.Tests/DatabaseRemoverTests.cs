/*
 * Runs the FFTDatabaseRemover program in-process against a temporary APPDATA folder, then checks
 * what it prints, which databases it drops and which connection entries it keeps. Connection lists
 * are written with PersistenceManager and ConnectionListWriter into version folders under the
 * tool's settings path, and read back with ConnectionListLoader. Both tests use the same folder,
 * so the drop test deletes the file it leaves behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using PriraVik.Data;
using PriraVik.Data.Config;
using PriraVik.Data.Config.Loaders;
using PriraVik.Data.Config.Writers;
using PriraVik.Data.Database;
using Xunit;

namespace PriraVik.Tests
{
    /// <summary>005: the remover drops every database listed in the connections.bin files under %APPDATA%.</summary>
    public class DatabaseRemoverTests
    {
        /// <summary>
        /// Static, so both tests of the class run against this one folder.
        /// </summary>
        private static readonly string AppData = Path.Combine(Path.GetTempPath(), "remover-" + Guid.NewGuid().ToString("N"));
        private static string ToolFolder => Path.Combine(AppData, "PriraVik", "PriraVik Flat File Tool");

        private static string RunRemover()
        {
            // The remover reads connections.bin files under APPDATA, so pointing the variable here
            // keeps it away from the user's own settings.
            Environment.SetEnvironmentVariable("APPDATA", AppData);
            Type program = Assembly.Load("FFTDatabaseRemover").GetType("FFT_Database_Remover.Program");
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            // Main is non-public and static, so it is found by reflection and called with an empty
            // argument array; the finally restores Console.Out even when Main throws, so later
            // console output is not captured.
            try { program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] }); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        private static void SaveConnections(string versionFolder, params Connection[] connections)
        {
            var manager = new PersistenceManager();
            manager.Register<List<Connection>>(new ConnectionListWriter());
            Directory.CreateDirectory(Path.Combine(ToolFolder, versionFolder));
            // The same flag is passed when the file is loaded back.
            manager.Save(new List<Connection>(connections), Path.Combine(ToolFolder, versionFolder, "connections.bin"), true);
        }

        /// <summary>
        /// Builds a new Connection with the same server, database, port and credentials, and asks
        /// it whether the database still exists.
        /// </summary>
        private static bool Exists(Connection conn) =>
            new Connection("check", conn.Server, conn.Database, conn.Port, conn.AuthMethod, conn.Username, conn.Password).DoesDatabaseExist();

        [Fact]
        public void DropsTheReachableDatabasesAndKeepsTheOthersEncrypted()
        {
            Connection first = TestSql.NewConnection("rm"), second = TestSql.NewConnection("rm");
            UpdateDatabase.CreateNewDatabase(first);
            UpdateDatabase.CreateNewDatabase(second);
            // Port 9 gives a connection that cannot be reached.
            var unreachable = new Connection("gone", "127.0.0.1", "gone", 9, AuthMethod.SQL, TestSql.User, TestSql.Password);
            Connection missing = TestSql.NewConnection("rm");   // reachable, but its DROP fails: kept
            SaveConnections("4.5.3.60", first, second, unreachable, missing);
            // The second version folder lists the first connection again, so one database appears
            // in two files.
            SaveConnections("4.5.3.61", first);

            string output = RunRemover();

            Assert.Contains("Deleted 3 of 4 Databases.", output);
            Assert.False(Exists(first));
            Assert.False(Exists(second));
            // Exactly one connections.bin is left across all version folders, and it holds only
            // the connection whose DROP failed.
            string kept = Assert.Single(Directory.GetFiles(ToolFolder, "connections.bin", SearchOption.AllDirectories));
            var manager = new PersistenceManager();
            manager.Register<List<Connection>>(new ConnectionListLoader());
            var left = new List<Connection>();
            manager.Load(ref left, kept, true);
            Assert.Equal(missing.Database, Assert.Single(left).Database);
            // Deleting it lets the other test find no connection files in the shared folder.
            File.Delete(kept);
        }

        [Fact]
        public void SaysSoWhenNoConnectionsAreRegistered()
        {
            // Passes only when no connections.bin exists under the shared folder when the remover
            // runs.
            Assert.Contains("No connections found", RunRemover());
        }
    }
}
