using System;
using System.Linq;
using System.Windows.Forms;
using PriraVik.Data.Database;
using PriraVik.FlatFileTool;
using Xunit;

namespace PriraVik.Tests
{
    public class MoveDialogTests
    {
        private static void Run(Connection from, Connection to, bool move)
        {
            using (MoveData dialog = new MoveData())
            {
                dialog.Show();
                Ui.Get<ComboBox>(dialog, "ComboBox_From").SelectedItem = from;
                Ui.Get<ComboBox>(dialog, "ComboBox_To").SelectedItem = to;
                Ui.Get<RadioButton>(dialog, "RadioButton_Move").Checked = move;
                foreach (var (picker, date) in new[] { ("DateTimePicker_Start", new DateTime(2014, 1, 20)), ("DateTimePicker_End", new DateTime(2014, 1, 31)) })
                {
                    Ui.Get<DateTimePicker>(dialog, picker).Value = date;
                    Ui.Get<DateTimePicker>(dialog, picker).Checked = true;
                }
                Ui.Get<Button>(dialog, "Button_Start").PerformClick();
                Ui.Until(() => Ui.Get<Button>(dialog, "Button_Start").Enabled);
                Assert.Equal("Complete.", Ui.Get<Label>(dialog, "Label_Status").Text);
                Assert.Equal(100, Ui.Get<ProgressBar>(dialog, "ProgressBar_Move").Value);
            }
        }

        [Fact]
        public void CopyThenMoveTheInvoicesOfADateRangeBetweenTwoConnections()
        {
            // The FBO sample's invoices are dated 2014-01-15, the FFT sample's 2014-01-22.
            Connection from = TestSql.Imported("FBO_ExpressGround.txt", "FFTv45_Export.txt");
            Connection to = TestSql.NewDatabase("uimove");
            var before = ExportTests.Shipments(from);
            var inRange = before.Where(s => s.Contains("|20140122|")).ToList();
            using (new Ui(from, to))
            {
                Run(from, to, false);
                Assert.Equal(before, ExportTests.Shipments(from));
                Assert.Equal(inRange, ExportTests.Shipments(to));
                Assert.Equal(1, to.ExecuteScalar("SELECT COUNT(*) FROM MULTIWEIGHT"));
                Assert.Equal(3, to.ExecuteScalar("SELECT COUNT(*) FROM BILLING_GROUP_CHARGES"));

                Run(from, to, true);
                Assert.Equal(before.Except(inRange), ExportTests.Shipments(from));
                Assert.Equal(inRange, ExportTests.Shipments(to));
            }
        }
    }
}
