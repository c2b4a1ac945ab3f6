/*
 * Drives the connection dialog. Adding a connection whose database is missing creates that
 * database at the current schema version and saves the connection, and adding one whose database
 * already has custom fields adopts them. Making another connection the default moves the flag and
 * the (Default) suffix to it, deleting a connection removes it from the saved list, and each blank
 * required field shows its own message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PriraVik.Data;
using PriraVik.Data.Config;
using PriraVik.Data.Database;
using PriraVik.Data.Fields;
using PriraVik.Data.Fields.Info;
using PriraVik.FlatFileTool;
using Xunit;

namespace PriraVik.Tests
{
    public class DataConfigTests
    {
        /// <summary>
        /// Shown without blocking, so the tests can set its controls and click its buttons
        /// directly.
        /// </summary>
        private static DataConfig Open()
        {
            var dialog = new DataConfig();
            dialog.Show();
            return dialog;
        }

        private static void Fill(DataConfig dialog, string friendly, Connection target)
        {
            // Setting the index equal to the connection count selects the entry after the existing
            // connections, which these tests use to add a new one.
            Ui.Get<ComboBox>(dialog, "ConnectionList").SelectedIndex = Program.Connections.Count;
            Ui.Get<TextBox>(dialog, "FriendlyName").Text = friendly;
            Ui.Get<ComboBox>(dialog, "ServerName").Text = target.Server;
            Ui.Get<TextBox>(dialog, "DatabaseName").Text = target.Database;
            Ui.Get<TextBox>(dialog, "PortNumber").Text = target.Port.ToString();
            // Integrated security is turned off so that SQL authentication, with these
            // credentials, is what gets saved.
            Ui.Get<CheckBox>(dialog, "UseIntegrated").Checked = false;
            Ui.Get<TextBox>(dialog, "Username").Text = TestSql.User;
            Ui.Get<TextBox>(dialog, "Password").Text = TestSql.Password;
        }

        [Fact]
        public void ANewDatabaseNameIsCreatedAtTheCurrentVersionAndTheConnectionSaved()
        {
            // The database behind NewConnection does not exist yet, so the save has to create it
            // along with its DBVersion table.
            Connection target = TestSql.NewConnection("cfgnew");
            using (var ui = new Ui(TestSql.NewConnection("other")))
            using (DataConfig dialog = Open())
            {
                Fill(dialog, "Added", target);
                Ui.Get<Button>(dialog, "SaveButton").PerformClick();

                Assert.Equal(new[] { LocalString.Get("NewDatabaseAdded") }, ui.Messages);
                Assert.Equal(DatabaseVersion.Current, (string)target.ExecuteScalar("SELECT MAX(VersionNumber) FROM DBVersion"));
                // LoadConnections reads the saved connections back, so this checks what was
                // persisted rather than the in-memory list.
                Connection saved = Assert.Single(Program.LoadConnections(), c => c.Database == target.Database);
                Assert.Equal("Added", saved.FriendlyName);
                Assert.Equal(new object[] { target.Server, target.Port, AuthMethod.SQL, TestSql.User, TestSql.Password }, new object[] { saved.Server, saved.Port, saved.AuthMethod, saved.Username, saved.Password });
            }
        }

        [Fact]
        public void TheCustomFieldsOfAnAddedDatabaseAreAdoptedWhenTheUserAgrees()
        {
            Connection target = TestSql.NewDatabase("cfgadopt");
            var provider = new ConnectionISqlConnectionProviderAdapter(target);
            using (var ui = new Ui(TestSql.NewConnection("other")))
            using (DataConfig dialog = Open())
            {
                // A throwaway FieldManager, using its own temp file, writes the Double Net field
                // into the target database before the dialog ever sees that database.
                Ui.CreateCustomField(new FieldManager(new PersistenceManager(), Path.Combine(Path.GetTempPath(), "CustomFields-" + Guid.NewGuid().ToString("N") + ".bin"), new List<ISqlConnectionProvider>()), provider);
                Fill(dialog, "Adopted", target);
                Ui.Get<Button>(dialog, "SaveButton").PerformClick();

                Assert.Contains("1. Double Net", ui.Messages[0]);
                Assert.Equal(new[] { "Double Net", "Double Net" }, Program.FieldManager.IdealCustomFields.Select(f => f.FieldName));
                Assert.Contains(Program.Connections, c => c.Database == target.Database);
            }
        }

        [Fact]
        public void AnEditedConnectionBecomesTheOnlyDefaultAndADeletedOneLeavesTheFile()
        {
            Connection first = TestSql.NewDatabase("cfga"), second = TestSql.NewDatabase("cfgb");
            first.DefaultConnection = true;
            // The first connection starts as the default, with the suffix in its friendly name, so
            // the test can watch both move.
            first.FriendlyName += " (Default) ";
            using (var ui = new Ui(first, second))
            using (DataConfig dialog = Open())
            {
                Ui.Get<ComboBox>(dialog, "ConnectionList").SelectedItem = second.FriendlyName;
                Ui.Get<CheckBox>(dialog, "CheckBox_DefaultConnection").Checked = true;
                Ui.Get<Button>(dialog, "SaveButton").PerformClick();

                Assert.Equal(LocalString.Get("ChangesSaved"), ui.Messages.Last());
                // The new default's name is its database name plus the suffix. The first object's
                // own name loses the suffix and is left as its database name.
                Assert.Equal(second.Database + " (Default) ", Program.DefaultConnection.FriendlyName);
                Assert.Equal(new[] { false, true }, Program.LoadConnections().Select(c => c.DefaultConnection));
                Assert.Equal(first.Database, first.FriendlyName);

                // The first connection is now found by its name without the suffix.
                Ui.Get<ComboBox>(dialog, "ConnectionList").SelectedItem = first.FriendlyName;
                Ui.Get<Button>(dialog, "DeleteButton").PerformClick();

                Assert.Equal(new[] { second.Database }, Program.LoadConnections().Select(c => c.Database));
            }
        }

        [Fact]
        public void EachBlankFieldShowsItsOwnMessageAndNothingIsAdded()
        {
            using (var ui = new Ui(TestSql.NewConnection("other")))
            using (DataConfig dialog = Open())
            {
                foreach (string field in new[] { "FriendlyName", "DatabaseName", "Username", "Password" })
                {
                    Fill(dialog, "Blank", TestSql.NewConnection("cfgblank"));
                    // Each save blanks one field with a space, so whitespace alone counts as
                    // blank; Fill restores the other fields each time.
                    Ui.Get<TextBox>(dialog, field).Text = " ";
                    Ui.Get<Button>(dialog, "SaveButton").PerformClick();
                }
                Fill(dialog, "Blank", TestSql.NewConnection("cfgblank"));
                // ServerName is a combo box, so it is blanked outside the text-box loop.
                Ui.Get<ComboBox>(dialog, "ServerName").Text = " ";
                Ui.Get<Button>(dialog, "SaveButton").PerformClick();

                Assert.Equal(new[] { "FriendlyRequired", "DatabaseNameRequired", "UsernameRequired", "PasswordRequired", "ServerNameRequired" }.Select(LocalString.Get), ui.Messages);
                // Only the connection the Ui was built with remains.
                Assert.Single(Program.Connections);
            }
        }
    }
}
