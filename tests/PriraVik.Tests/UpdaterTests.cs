/*
 * Tests the database updater. Show saves connections through the Flat File Tool, loads them into
 * the updater, then deletes the file. This way any saved list that appears afterwards was written
 * by the updater. It then opens Start while a timer counts and closes any other forms. One test
 * marks a database as older and checks the list, the log and the saved connections after an
 * update. Another checks that UpdateDatabase rebuilds flat charges from package charges. A third
 * checks that the updater closes silently when nothing is older.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using DbUpdate;
using PriraVik.Data;
using PriraVik.Data.Database;
using PriraVik.Data.Import;
using Xunit;
using FFT = PriraVik.FlatFileTool.Program;

namespace PriraVik.Tests
{
    public class UpdaterTests : IDisposable
    {
        public UpdaterTests()
        {
            // The Flat File Tool's paths are read from APPDATA once, so it is set before they are touched.
            Environment.SetEnvironmentVariable("APPDATA", Path.Combine(Path.GetTempPath(), "fft-updater-" + Guid.NewGuid().ToString("N")));
            // Run before Show, whose Save/LoadConnections calls follow it.
            FFT.SetupPersistenceManagerForConnections();
        }

        /// <summary>The updater ends with Application.Exit; its quit message is taken here, not by a later test's first dialog.</summary>
        public void Dispose() => Application.DoEvents();

        /// <summary>
        /// Registers the connections as the updater's Main loads them (versions not yet read), shows Start
        /// (its Load builds the list) and closes every message box it opens meanwhile.
        /// </summary>
        private static Start Show(List<Connection> connections, out int messageBoxes)
        {
            FFT.SaveConnections(connections);
            DbUpdate.Program.Connections = FFT.LoadConnections();
            // Deleted so the LoadConnections check after the update can only see a list the
            // updater saved.
            File.Delete(FFT.CONNECTIONS_FILE_PATH);
            Ui.PostToThisThread();
            var start = new Start();
            int shown = 0;
            var closer = new Timer { Interval = 200 };
            // Every 200 ms, closes each open form except Start and counts it.
            closer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != start).ToList()) { shown++; f.Close(); } };
            closer.Start();
            // Stops the timer with Start, so it cannot close forms belonging to later tests.
            start.Disposed += (s, e) => closer.Dispose();
            start.Show();
            // Copied as Show returns, so it counts only the forms closed while start.Show ran,
            // such as boxes opened by Load.
            messageBoxes = shown;
            return start;
        }

        [Fact]
        public void AnOlderDatabaseIsCheckedUpdatedAndTheConnectionsSaved()
        {
            // Both start at the current schema; older then has its version row set to 4.5.3.58.
            Connection current = TestSql.NewDatabase("current"), older = TestSql.NewDatabase("older");
            using (SqlConnection sql = older.GetConnection())
            {
                sql.Open();
                // The WHERE clause limits the change to the row holding the current version.
                var cmd = new SqlCommand("UPDATE DBVersion SET VersionNumber = @old WHERE VersionNumber = @current", sql);
                cmd.Parameters.AddWithValue("@old", "4.5.3.58");
                cmd.Parameters.AddWithValue("@current", DatabaseVersion.Current);
                cmd.ExecuteNonQuery();
            }
            // The importer refuses a database that is not at the current version.
            Assert.Throws<ArgumentException>(() => new ImporterFactory().Build(TestSql.Data("FBO_ExpressGround.txt"), new ConnectionISqlConnectionProviderAdapter(older)));
            // Nothing listens on this port, so connecting to the unreachable entry fails.
            int closedPort = TestSql.FreePort();
            Connection unreachable = new Connection("unreachable", "127.0.0.1", "none", closedPort, AuthMethod.SQL, TestSql.User, TestSql.Password);

            using (Start start = Show(new List<Connection> { unreachable, older, current }, out int messageBoxes))
            {
                Assert.Equal(1, messageBoxes); // the unknown-version warning for the unreachable one
                ListView list = (ListView)start.Controls["DbList"];
                // Each item reads name, version, checked state and colour. Current is silver and
                // unchecked, older is checked in the window text colour, and unreachable has an
                // empty version, red and unchecked. The list order differs from the order given.
                Assert.Equal(new[] { current.FriendlyName + " 4.5.3.60 False Silver", older.FriendlyName + " 4.5.3.58 True " + SystemColors.WindowText.Name, "unreachable  False Red" },
                    list.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text + " " + i.Checked + " " + i.ForeColor.Name));

                TextBox log = (TextBox)start.Controls["LogBox"];
                ((Button)start.Controls["UpdateButton"]).PerformClick();
                Ui.Until(() => log.Text.Contains("Update Finished"));

                // Drops whatever precedes the first ": " on each line. Only the older database is
                // reported as updated.
                Assert.Equal(new[] { "Starting Update", "Updating Database " + older.FriendlyName + "...", "Database " + older.FriendlyName + " Updated.", "Update Finished" },
                    log.Lines.Where(l => l.Length > 0).Select(l => l.Substring(l.IndexOf(": ") + 2)));
                // Reads the version from the database again to confirm the update happened.
                Assert.True(older.GetPriraVikVersion());
                Assert.Equal("4.5.3.60", older.PriraVikDatabaseVersion);
                // The saved connections keep the order they were given in, not the list's order.
                Assert.Equal(new[] { "unreachable", older.FriendlyName, current.FriendlyName }, FFT.LoadConnections().Select(c => c.FriendlyName));
            }
        }

        [Fact]
        public void BringingAnOlderDatabaseUpRebuildsTheFlatChargesFromThePackageCharges()
        {
            Connection db = TestSql.Imported("FBO_SmartPost.txt");
            // 9.99 now exists only in PACKAGE_CHARGES, and the version is set back to 4.5.3.58.
            db.ExecuteNonQuery("UPDATE PACKAGE_CHARGES SET CHARGE_AMOUNT = 9.99 WHERE CHARGE_DESCRIPTION = 'Delivery Confirmation'");
            db.ExecuteNonQuery("UPDATE DBVersion SET VersionNumber = '4.5.3.58'");

            Assert.True(UpdateDatabase.BringToExpectedVersion(db));

            // The flat charges column shows 9.99, so the upgrade rebuilt it from the package
            // charges.
            Assert.Equal(9.99m, (decimal)db.ExecuteScalar("SELECT MAX([Delivery Confirmation]) FROM FBODataFlatCharges"));
        }

        [Fact]
        public void WithNoOlderDatabaseTheUpdaterClosesWithoutAMessage()
        {
            using (Start start = Show(new List<Connection> { TestSql.NewDatabase("current") }, out int messageBoxes))
            {
                // With only a current database, Start opens no message and is hidden by the time
                // Show returns.
                Assert.Equal(0, messageBoxes);
                Assert.False(start.Visible);
            }
        }
    }
}
