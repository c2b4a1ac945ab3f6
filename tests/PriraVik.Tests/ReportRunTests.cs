/*
 * Opens reports in a tab, runs them from the parameters panel and checks the grid's grouping,
 * group totals, paging and sort order, and that a kept saved report reopens with its grouping. Run
 * selects a data type, presses Run Report and waits until the displayer reports a finished run and
 * the button is enabled again. Total reads a group's summary through Group's non-public Summary
 * method, and Charge gives each record's transportation charge, so grid totals compare with sums
 * over the records. The paging tests switch the grid to full mode and wait on the toggle button
 * being enabled again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PriraVik.Data.Reporting;
using PriraVik.FlatFileTool;
using PriraVik.FlatFileTool.ReportView;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Xunit;

namespace PriraVik.Tests
{
    /// <summary>A standard report opened from the tree, run from its parameters panel and kept as a saved report.</summary>
    public class ReportRunTests
    {
        /// <summary>The total the grid shows for the group in the report's first summed column.</summary>
        private static float Total(GridGroupingControl grid, Group group) =>
            ((WholeResultSummary)typeof(Group).GetMethod("Summary", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(group, new object[] { grid.TableDescriptor.Summaries[0] })).Sum;

        /// <summary>
        /// A null charge counts as 0; the boxed decimal becomes a float, e.g. 25.40m gives 25.4, so
        /// it sums alongside Total's floats.
        /// </summary>
        private static float Charge(Syncfusion.Grouping.Record r) => (float)(decimal)(r.GetValue("Transportation Charge Amount") ?? 0m);

        /// <summary>Presses Run Report on the tab's parameters panel and waits for the grid.</summary>
        internal static ReportDisplayer Run(string dataType)
        {
            var shown = (ReportDisplayer)Start.ReportTabManager.ReportTabContainer.SelectedTab.Controls[0];
            var parameters = Ui.Get<ReportParameters>(shown, "ReportParameters");
            // dataType has to equal an item of the combo; every test here uses "All Data Types".
            Ui.Get<ComboBox>(parameters, "comboBox_DataType").SelectedItem = dataType;
            Button run = Ui.Get<Button>(parameters, "button_RunReport");
            run.PerformClick();
            // Waiting for both means the caller never reads a half-loaded grid.
            Ui.Until(() => shown.GetHasReportRan() && run.Enabled);
            return shown;
        }

        [Fact]
        public void AStandardReportRunsGroupedAndTotalledPagesAndIsKeptAsASavedReport()
        {
            using (var ui = new Ui(Ui.Db))
            {
                ui.Main.Show();
                ReportBluePrint bluePrint = Start.ReportTreeManager.PriraVikReportGroup.FindReportBluePrint("Invoice Summary Report");
                Start.ReportTreeManager.OpenReportBluePrint(bluePrint);
                ReportDisplayer shown = Run("All Data Types");

                // Grouped by account, then invoice, as the report says; every group shows the total of its rows.
                GridGroupingControl grid = shown.GetGridGroupingControl();
                Group top = grid.Table.TopLevelGroup;
                // Assert.Single requires exactly one bill-to account group.
                Group account = Assert.Single(top.Groups);
                Assert.Equal(new[] { "Bill to Account Number", "Invoice Number" }, grid.TableDescriptor.GroupedColumns.Cast<SortColumnDescriptor>().Select(c => c.Name));
                // The account group starts collapsed.
                Assert.False(account.IsExpanded);
                // Totals compare as floats to 2 decimal places: the top group against all records,
                // the account against the top, and each invoice group against its own records.
                Assert.Equal(grid.Table.Records.Sum(Charge), Total(grid, top), 2);
                Assert.Equal(Total(grid, top), Total(grid, account), 2);
                Assert.All(account.Groups, invoice => Assert.Equal(invoice.Records.Sum(Charge), Total(grid, invoice), 2));

                // The header's Group by: the report takes the new grouping.
                grid.TableDescriptor.GroupedColumns.Add(new SortColumnDescriptor("Invoice Date", ListSortDirection.Ascending));
                Report report = Start.ReportTabManager.CurrentSavedReport;
                Assert.Equal(SortTypes.Ascending, report.DisplayFields.Single(df => df.Column.DisplayName == "Invoice Date").Group);

                // Full paging loads every row (all data types: no filter).
                GridControl rows = shown.GetGridControl();
                Ui.Get<Button>(rows, "btnReportModeToggleTop").PerformClick();
                Ui.Until(() => rows.CurrentMode == GridControl.ReportMode.FULL && Ui.Get<Button>(rows, "btnReportModeToggleTop").Enabled);
                // Both sides become strings because ExecuteScalar returns an object while
                // Records.Count is an int.
                Assert.Equal(Ui.Db.ExecuteScalar("SELECT COUNT(*) FROM FBOData").ToString(), grid.Table.Records.Count.ToString());

                Ui.Get<ToolStripButton>(ui.Main, "Button_SaveReport").PerformClick();
                // Saving adds exactly one saved report to the blueprint, and reloading the
                // standard group from storage must find it by display name.
                Report saved = Assert.Single(bluePrint.SavedReports);
                Assert.Contains(Program.LoadPriraVikReportGroup().FindReportBluePrint("Invoice Summary Report").SavedReports, r => r.DisplayName == saved.DisplayName);
                Start.ReportTreeManager.OpenSavedReport(saved);
                Run("All Data Types");
                // Three grouped columns: the report's two plus Invoice Date.
                Assert.Equal(3, Start.ReportTabManager.CurrentGridGroupingControl.TableDescriptor.GroupedColumns.Count);
            }
        }

        [Fact]
        public void TheFullReportsSecondPageShowsTheRowsAfterTheFirstPage()
        {
            using (var ui = new Ui(Ui.Db))
            {
                ui.Main.Show();
                // Two rows per page makes the data span several pages; quick keeps the tracking
                // IDs of the first run.
                Program.Settings.RowsPerPage = 2;
                Start.ReportTreeManager.OpenReportBluePrint(Start.ReportTreeManager.PriraVikReportGroup.FindReportBluePrint("Shipment Detail Report"));
                ReportDisplayer shown = Run("All Data Types");
                GridGroupingControl grid = shown.GetGridGroupingControl();
                var quick = grid.Table.Records.Select(r => r.GetValue("Tracking ID")).ToList();

                GridControl rows = shown.GetGridControl();
                Button top = Ui.Get<Button>(rows, "btnReportModeToggleTop");
                top.PerformClick();
                Ui.Until(() => rows.CurrentMode == GridControl.ReportMode.FULL && top.Enabled);
                // The page "2" is on screen: inside every box that holds it.
                Label page2 = Ui.Get<Label>(rows, "lblPageSlot1");
                Rectangle seen = page2.RectangleToScreen(page2.ClientRectangle);
                // The label's screen rectangle is cut by every ancestor's client area up to the
                // displayer; if any of them clips the label, the size shrinks and the next assert
                // fails.
                for (Control c = page2.Parent; c != shown; c = c.Parent)
                    seen.Intersect(c.RectangleToScreen(c.ClientRectangle));
                Assert.Equal("2", page2.Text);
                Assert.Equal(page2.Size, seen.Size);

                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page2, new object[] { EventArgs.Empty });
                Ui.Until(() => top.Enabled);
                // After the click the grid must hold the third and fourth tracking IDs of the
                // first run, in the same order.
                Assert.Equal(quick.Skip(2).Take(2), grid.Table.Records.Select(r => r.GetValue("Tracking ID")));
            }
        }

        [Fact]
        public void ASortTakenOffTheGridStaysOffWhenTheFullReportLoads()
        {
            using (var ui = new Ui(Ui.Db))
            {
                ui.Main.Show();
                GridControl rows = ui.RunInGrid(Ui.Create("Shipment Detail Report"));
                SortColumnDescriptorCollection sorted = rows.GetGridGroupingControl().TableDescriptor.SortedColumns;
                // Removing the Tracking ID sort must leave Invoice Number as the only sorted
                // column, and it must stay so after the full load.
                sorted.Remove(new SortColumnDescriptor("Tracking ID", ListSortDirection.Ascending));

                Button top = Ui.Get<Button>(rows, "btnReportModeToggleTop");
                top.PerformClick();
                Ui.Until(() => rows.CurrentMode == GridControl.ReportMode.FULL && top.Enabled);
                Assert.Equal(new[] { "Invoice Number" }, sorted.Cast<SortColumnDescriptor>().Select(c => c.Name));
            }
        }

        [Fact]
        public void TheGridSortsByTheFieldsInTheirSortOrder()
        {
            using (var ui = new Ui(Ui.Db))
            {
                ui.Main.Show();
                Report report = Ui.Create("Shipment Detail Report");
                // Every sort is cleared first so only the two set below are left.
                foreach (DisplayField df in report.DisplayFields)
                {
                    df.SortType = SortTypes.None;
                    df.SortOrder = DisplayField.ORDER_NOT_SPECIFIED;
                }
                DisplayField city = report.DisplayFields.Single(df => df.Column.DisplayName == "Recipient City");
                city.SortType = SortTypes.Ascending;
                city.SortOrder = 0;
                DisplayField tracking = report.DisplayFields.Single(df => df.Column.DisplayName == "Tracking ID");
                tracking.SortType = SortTypes.Descending;
                tracking.SortOrder = 1;

                GridControl rows = ui.RunInGrid(report);
                // SortOrder 0 and 1 decide the order, so city comes before tracking, each with its
                // own direction.
                Assert.Equal(new[] { "Recipient City Ascending", "Tracking ID Descending" },
                    rows.GetGridGroupingControl().TableDescriptor.SortedColumns.Cast<SortColumnDescriptor>().Select(c => c.Name + " " + c.SortDirection));
            }
        }
    }
}
