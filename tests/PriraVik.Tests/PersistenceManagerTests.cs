/*
 * Round-trip tests for the PersistenceManager, each saving a value of a registered type to a file
 * and loading it back into a fresh instance. The constructor registers a loader and writer for
 * each of the three types before any test runs. Report groups depend on the same connection list
 * the loader was built with, so loaded reports can be checked by reference. A fresh temporary
 * directory holds each test's files and is removed by Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using PriraVik.Data.Config;
using PriraVik.Data.Config.Loaders;
using PriraVik.Data.Config.Writers;
using PriraVik.Data.Database;
using PriraVik.Data.DataView;
using PriraVik.Data.Querying;
using PriraVik.Data.Reporting;
using Xunit;

namespace PriraVik.Tests
{
    public class PersistenceManagerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance per test, so every test gets its own uniquely named
        /// directory and no files are shared between tests.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pv_" + Guid.NewGuid().ToString("N"))).FullName;
        private readonly PersistenceManager manager = new PersistenceManager();
        private readonly List<Connection> connections = new List<Connection>
        {
            new Connection("Main", "127.0.0.1", "PriraVik", 1500, PriraVik.Data.AuthMethod.SQL, "sa", "secret") { DefaultConnection = true }
        };

        // Registered as 004's Program.SetupManagers does.
        public PersistenceManagerTests()
        {
            manager.Register<List<Connection>>(new ConnectionListLoader());
            manager.Register<List<Connection>>(new ConnectionListWriter());
            manager.Register<FFTSettings>(new FFTSettingsLoader());
            manager.Register<FFTSettings>(new FFTSettingsWriter());
            manager.Register<ReportGroup>(new ReportGroupWriter());
            // The loader gets the live data views, operators and this connection list, so loaded
            // reports are expected to point at these same objects rather than copies, as the
            // Assert.Same checks below rely on.
            manager.Register<ReportGroup>(new ReportGroupLoader(DataViewLister.DataViews.ToList(), Operator.Operators.ToList(), connections));
        }

        public void Dispose() { Directory.Delete(dir, true); }

        [Fact]
        public void ConnectionsAreSavedEncryptedAndLoadedAgain()
        {
            string path = Path.Combine(dir, "Connections.bin");
            manager.Save(connections, path, true);
            // With the encryption flag set, this plain marker must not be readable anywhere in the
            // saved file.
            Assert.DoesNotContain("FILE_TYPE", File.ReadAllText(path));

            var loaded = new List<Connection>();
            // Load takes the target by ref, so the list read afterwards may be a new instance; the
            // same encryption flag as on save is needed to read it.
            manager.Load(ref loaded, path, true);
            Connection c = Assert.Single(loaded);
            // Comparing two object arrays checks every saved field in one assertion, and a
            // mismatch shows both arrays in full.
            Assert.Equal(new object[] { "Main", "127.0.0.1", "PriraVik", 1500, "sa", "secret", true },
                new object[] { c.FriendlyName, c.Server, c.Database, c.Port, c.Username, c.Password, c.DefaultConnection });
        }

        [Fact]
        public void SettingsAreSavedAndLoadedAgain()
        {
            string path = Path.Combine(dir, "Settings.cfg");
            manager.Save(new FFTSettings { ShowTips = false, LastVersion = "4.5.3.61", RowsPerPage = 250, MainWindowState = FormWindowState.Normal }, path);

            var loaded = new FFTSettings();
            manager.Load(ref loaded, path);
            Assert.False(loaded.ShowTips);
            Assert.Equal("4.5.3.61", loaded.LastVersion);
            Assert.Equal(250, loaded.RowsPerPage);
            Assert.Equal(FormWindowState.Normal, loaded.MainWindowState);
        }

        [Fact]
        public void ReportGroupsAreSavedAndLoadedAgain()
        {
            // The view is looked up by display name so it is the shared instance that the loader
            // resolves against.
            IDataView view = DataViewLister.GetDataViewByDisplayName("Shipment Data");
            // The test expects this string to yield exactly one display field, on FBODataId,
            // grouped ascending.
            var blueprint = new ReportBluePrint("By id", view, "FBOData.FBODataId-G<");
            var sentence = new QueryGroup { JoinOp = JoinOp.NONE };
            sentence.Parameters.Add(new QueryParameter(view.GetColumnBySqlName("FBOData", "AccountNumber"), Operator.IS_FOR_STR, new SqlString("12345")));
            blueprint.Sentences.Add(sentence);
            Report saved = blueprint.CreateReport();
            saved.Connection = connections[0];
            blueprint.SavedReports.Add(saved);
            var group = new ReportGroup("Custom Reports");
            group.ReportGroups.Add(new ReportGroup("Sub"));
            group.ReportGroups[0].ReportBluePrints.Add(blueprint);
            string path = Path.Combine(dir, "Reports.rpt");
            manager.Save(group, path);

            var loaded = new ReportGroup();
            manager.Load(ref loaded, path);
            ReportBluePrint bp = loaded.ReportGroups.Single().ReportBluePrints.Single();
            Assert.Equal("By id", bp.DisplayName);
            // Assert.Same checks that the loaded blueprint reuses the registered view instead of a
            // deserialized copy.
            Assert.Same(view, bp.DataView);
            DisplayField field = Assert.Single(bp.DisplayFields);
            Assert.Equal("FBODataId", field.Column.SqlName);
            Assert.Equal(SortTypes.Ascending, field.Group);
            QueryParameter param = Assert.Single(Assert.Single(bp.Sentences).Parameters);
            Assert.Equal("AccountNumber", param.Column.SqlName);
            Assert.Equal(Operator.IS_FOR_STR.DisplayName, param.Op.DisplayName);
            Assert.Equal("12345", param.Value.ToSqlString());
            Assert.Same(connections[0], Assert.Single(bp.SavedReports).Connection);
        }

        [Fact]
        public void AnOlderBinaryReportFileLoadsAndOneHoldingAnotherTypeIsRefused()
        {
            string path = Path.Combine(dir, "Legacy.rpt");
            var group = new ReportGroup("Custom Reports");
            group.ReportGroups.Add(new ReportGroup("Sub"));
            // The group is written with BinaryFormatter directly instead of through the registered
            // writer, and the manager must still load it.
            using (FileStream stream = File.Create(path)) new BinaryFormatter().Serialize(stream, group);
            var loaded = new ReportGroup();
            manager.Load(ref loaded, path);
            Assert.Equal("Sub", loaded.ReportGroups.Single().DisplayName);

            using (FileStream stream = File.Create(path)) new BinaryFormatter().Serialize(stream, new Version(1, 0));
            // Assert.Throws needs the exact type Exception, not a subclass, and a file holding
            // another type must be refused with a message naming a different version.
            Assert.Contains("different version", Assert.Throws<Exception>(() => manager.Load(ref loaded, path)).Message);
        }

        [Fact]
        public void SavingATypeWithNoWriterThrows()
        {
            // No writer was registered for string, so Save must refuse it.
            Assert.Throws<UnregisteredWriterException>(() => manager.Save("text", Path.Combine(dir, "x.txt")));
        }
    }
}
