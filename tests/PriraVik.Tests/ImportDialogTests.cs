/*
 * Drives the ImportData dialog through its named controls: it fills the file list, starts the
 * import, optionally presses Close once the move has started, and returns each file's status and
 * the final status line. The tests check custom field values on imported rows, the message and
 * counts when one file of several is refused, and that cancelling leaves the tables as they were.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PriraVik.Data.Database;
using PriraVik.FlatFileTool;
using Xunit;

namespace PriraVik.Tests
{
    public class ImportDialogTests
    {
        /// <summary>Imports the files into db through the dialog and gives each file's status and the closing status.</summary>
        private static string[] Import(Connection db, bool cancel, params string[] files)
        {
            using (ImportData dialog = new ImportData())
            {
                dialog.Show();
                foreach (string file in files)
                    Ui.Get<ListView>(dialog, "ListView_Files").Items.Add(new ListViewItem(new[] { TestSql.Data(file), "Waiting" }));
                // As Add Files does after its file dialog.
                dialog.GetType().GetMethod("UpdateControls", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, null);
                // The Ui set up for db makes this the selected connection; the same object, not
                // just an equal one.
                Assert.Same(db, Ui.Get<ComboBox>(dialog, "ComboBox_Connection").SelectedItem);
                Ui.Get<Button>(dialog, "Button_Import").PerformClick();
                // The wait below runs until the status reads Moving or Preparing, and Close then
                // cancels the import while it is in that stage.
                if (cancel)
                {
                    // Once the staging table is filled, the move to the main tables runs in one transaction.
                    Ui.Until(() => Ui.Get<Label>(dialog, "Label_Status").Text.StartsWith("Moving") || Ui.Get<Label>(dialog, "Label_Status").Text.StartsWith("Preparing"));
                    Ui.Get<Button>(dialog, "Button_Close").PerformClick();
                }
                // The Import button is enabled again once the run has ended, whether it finished,
                // failed or was cancelled.
                Ui.Until(() => Ui.Get<Button>(dialog, "Button_Import").Enabled);
                // Status column of each file in list order, followed by the status label.
                return Ui.Get<ListView>(dialog, "ListView_Files").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text)
                    .Concat(new[] { Ui.Get<Label>(dialog, "Label_Status").Text }).ToArray();
            }
        }

        [Fact]
        public void AnImportedFileGetsItsCustomFieldValues()
        {
            Connection db = TestSql.NewDatabase("uiimport");
            using (new Ui(db))
            {
                // Created before the import, so the new rows must get the field's values when they
                // arrive.
                Ui.CreateCustomField(Program.FieldManager, new ConnectionISqlConnectionProviderAdapter(db));

                Assert.Equal(new[] { "Imported", "Import complete." }, Import(db, false, "FBO_ExpressGround.txt"));

                foreach (string table in new[] { "FBOData", "FBODataFlatCharges" })
                {
                    Assert.Equal(3, db.ExecuteScalar("SELECT COUNT(*) FROM " + table));
                    // All three rows in each table must hold twice their net charge.
                    Assert.Equal(0, db.ExecuteScalar("SELECT COUNT(*) FROM " + table + " WHERE CF_Double_Net IS NULL OR CF_Double_Net <> NetChargeAmount * 2"));
                }
            }
        }

        [Fact]
        public void TwoFilesImportAndAFileOfUnknownLayoutShowsTheFactorysMessage()
        {
            Connection db = TestSql.NewDatabase("uiimport");
            using (var ui = new Ui(db))
            {
                const string refused = "The file Unknown_Layout.csv is not a valid file. It can not be imported.";
                // The two known layouts import, while the third fails with the factory's message
                // and the summary reports a partial failure.
                Assert.Equal(new[] { "Imported", "Imported", "Failed: " + refused, "Import finished; some files failed (see the list)." },
                    Import(db, false, "FBO_SmartPost.txt", "EDI_ExpressGround.csv", "Unknown_Layout.csv"));

                // The refusal is the only message shown.
                Assert.Equal(new[] { refused }, ui.Messages);
                // Five packages: two from the SmartPost sample and three from the EDI
                // Express/Ground one, as in the export theory's counts.
                Assert.Equal("3,5", db.ExecuteScalar("SELECT COUNT(*) FROM INVOICE") + "," + db.ExecuteScalar("SELECT COUNT(*) FROM PACKAGE"));
            }
        }

        [Fact]
        public void CancelAfterTheStagingTableIsFilledLeavesTheTablesAsTheyWere()
        {
            Connection db = TestSql.Imported("FBO_ExpressGround.txt");
            // Row counts taken before the cancelled import, to compare with afterwards.
            string before = ImportTests.Counts(db);
            using (new Ui(db))
            {
                Assert.Equal(new[] { "Cancelled", "Import cancelled." }, Import(db, true, "FBO_SmartPost.txt"));

                // Cancelling during the move rolls it back, so the counts are unchanged.
                Assert.Equal(before, ImportTests.Counts(db));
            }
        }
    }
}
