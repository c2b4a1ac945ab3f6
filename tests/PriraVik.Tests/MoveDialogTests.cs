/*
 * Drives the MoveData dialog through its named controls to copy or move invoices between two
 * database connections, then compares the shipment lists that ExportTests.Shipments reads from
 * each side. Run fills in the source, target, copy-or-move choice, service filter and both date
 * pickers, clicks Start, and checks for a completed status and a full progress bar. Each test
 * imports a sample FBO file with its dates rewritten into a source database, creates a fresh
 * target, and works inside a Ui scope opened on both connections.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PriraVik.Data.Database;
using PriraVik.FlatFileTool;
using Xunit;

namespace PriraVik.Tests
{
    public class MoveDialogTests
    {
        /// <summary>
        /// With end false the end date picker is unchecked, so the range has no upper bound; the
        /// default service leaves the service box empty.
        /// </summary>
        private static void Run(Connection from, Connection to, bool move, bool end = true, string service = "")
        {
            using (MoveData dialog = new MoveData())
            {
                dialog.Show();
                Ui.Get<ComboBox>(dialog, "ComboBox_From").SelectedItem = from;
                Ui.Get<ComboBox>(dialog, "ComboBox_To").SelectedItem = to;
                Ui.Get<RadioButton>(dialog, "RadioButton_Move").Checked = move;
                Ui.Get<TextBox>(dialog, "TextBox_Service").Text = service;
                foreach (var (picker, date, on) in new[] { ("DateTimePicker_Start", new DateTime(2014, 1, 20), true), ("DateTimePicker_End", new DateTime(2014, 1, 31), end) })
                {
                    Ui.Get<DateTimePicker>(dialog, picker).Value = date;
                    Ui.Get<DateTimePicker>(dialog, picker).Checked = on;
                }
                Ui.Get<Button>(dialog, "Button_Start").PerformClick();
                // Waits for Start to be enabled again, which is taken as the end of the run,
                // before the status and progress are read.
                Ui.Until(() => Ui.Get<Button>(dialog, "Button_Start").Enabled);
                Assert.Equal("Complete.", Ui.Get<Label>(dialog, "Label_Status").Text);
                Assert.Equal(100, Ui.Get<ProgressBar>(dialog, "ProgressBar_Move").Value);
            }
        }

        [Fact]
        public void CopyThenMoveTheInvoicesOfADateRangeBetweenTwoConnections()
        {
            // The FBO sample's invoices are copied with the date 2024-01-15; the FFT sample's are dated 2014-01-22.
            string fbo = Path.Combine(Path.GetTempPath(), "FBO_2024_" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(fbo, File.ReadAllText(TestSql.Data("FBO_ExpressGround.txt")).Replace("20140115", "20240115"));
            Connection from = TestSql.Imported(fbo, "FFTv45_Export.txt");
            Connection to = TestSql.NewDatabase("uimove");
            var before = ExportTests.Shipments(from);
            // Only the FFT sample's shipments fall inside the dialog's range; the rewritten FBO
            // invoices lie past its end date.
            var inRange = before.Where(s => s.Contains("|20140122|")).ToList();
            using (new Ui(from, to))
            {
                // A copy leaves the source unchanged and gives the target exactly the in-range
                // shipments, with their multiweight and billing group charge rows.
                Run(from, to, false);
                Assert.Equal(before, ExportTests.Shipments(from));
                Assert.Equal(inRange, ExportTests.Shipments(to));
                Assert.Equal(1, to.ExecuteScalar("SELECT COUNT(*) FROM MULTIWEIGHT"));
                Assert.Equal(3, to.ExecuteScalar("SELECT COUNT(*) FROM BILLING_GROUP_CHARGES"));

                // Moving the same range removes those shipments from the source, and the target
                // still equals the in-range list, so nothing is doubled.
                Run(from, to, true);
                Assert.Equal(before.Except(inRange), ExportTests.Shipments(from));
                Assert.Equal(inRange, ExportTests.Shipments(to));

                // With no end date the copy carries the 2024 invoices too.
                Run(from, to, false, false);
                // The target now equals the whole original source, and the rows copied earlier are
                // still not duplicated.
                Assert.Equal(before, ExportTests.Shipments(to));
            }
        }

        [Fact]
        public void MovingByServiceTypeTakesEveryPackageOfTheInvoicesThatHoldIt()
        {
            // The FBO sample's invoice 712345678 holds a Priority and a Standard Overnight package; here it is dated into the dialog's range.
            string fbo = Path.Combine(Path.GetTempPath(), "FBO_2014_" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(fbo, File.ReadAllText(TestSql.Data("FBO_ExpressGround.txt")).Replace("20140115", "20140122"));
            Connection from = TestSql.Imported(fbo);
            Connection to = TestSql.NewDatabase("uimove");
            var before = ExportTests.Shipments(from);
            var invoice = before.Where(s => s.StartsWith("712345678|")).ToList();
            using (new Ui(from, to))
            {
                // Filtering on one service still moves both packages because the whole invoice is
                // taken, so the source's PACKAGE count drops by exactly two.
                Run(from, to, true, service: "Standard Overnight");
                Assert.Equal(2, invoice.Count);
                Assert.Equal(before.Except(invoice), ExportTests.Shipments(from));
                Assert.Equal(before.Count - 2, from.ExecuteScalar("SELECT COUNT(*) FROM PACKAGE"));
                Assert.Equal(invoice, ExportTests.Shipments(to));
            }
        }
    }
}
