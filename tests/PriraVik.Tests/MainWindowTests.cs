/*
 * Checks what the main window shows at start, the standard and Custom Reports folders and the
 * start tab's help control, and that a custom reports file which fails to load is left byte for
 * byte as it was. Both tests run inside a using block on Ui and read the window's state through
 * the static Start and Program members.
 */
using System;
using System.IO;
using System.Linq;
using PriraVik.Data.Reporting;
using PriraVik.FlatFileTool;
using PriraVik.FlatFileTool.UIHelpers;
using Syncfusion.Windows.Forms.Tools;
using Xunit;

namespace PriraVik.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void MainWindowShowsTheStandardAndCustomReportFoldersAndTheStartTab()
        {
            using (new Ui())
            {
                ReportGroup standard = HardCodedReports.GeneratePriraVikReports();
                TreeNodeAdvCollection folders = Start.ReportTreeManager.DisplayTree.Root.Nodes;
                // Two root folders: the standard reports first and Custom Reports second.
                Assert.Equal(2, folders.Count);
                Assert.Equal("Custom Reports", folders[1].Text);
                // The standard folder lists its subgroups before its blueprints, each in the order
                // of the group GeneratePriraVikReports builds.
                Assert.Equal(standard.ReportGroups.Select(g => g.DisplayName).Concat(standard.ReportBluePrints.Select(bp => bp.DisplayName)),
                    folders[0].Nodes.Cast<TreeNodeAdv>().Select(n => n.Text));

                Assert.Equal(TabType.StartTab, Start.ReportTabManager.CurrentTabType);
                Assert.IsType<HelpControl>(Start.ReportTabManager.ReportTabContainer.SelectedTab.Controls[0]);
            }
        }

        [Fact]
        public void ACustomReportsFileThatFailsToLoadIsNotOverwritten()
        {
            using (new Ui())
            {
                ReportGroup custom = Program.LoadCustomReportGroup();
                custom.ReportBluePrints.Add(HardCodedReports.GeneratePriraVikReports().FindReportBluePrint("Invoice Summary Report"));
                Program.SaveCustomReportGroup(custom);
                byte[] saved = File.ReadAllBytes(Program.CUSTOM_REPORTS_FILE_PATH);
                // Keeping only the first half of the saved bytes makes the file fail to load;
                // damaged is what every later read of the file must still equal.
                byte[] damaged = saved.Take(saved.Length / 2).ToArray();
                File.WriteAllBytes(Program.CUSTOM_REPORTS_FILE_PATH, damaged);

                // The tree starts with an empty Custom Reports folder, and neither an expand/collapse
                // nor a new folder saves it over the file.
                var tree = new ReportTreeManager(new TreeViewAdv());
                // Empty, although a blueprint was saved into the file before it was cut.
                Assert.Empty(tree.CustomReportGroup.ReportBluePrints);
                TreeNodeAdv folder = ReportTreeTests.Node(tree, tree.PriraVikReportGroup.ReportGroups[0]);
                folder.Expand();
                folder.Collapse();
                // Expanding and collapsing a standard folder must not write the file.
                Assert.Equal(damaged, File.ReadAllBytes(Program.CUSTOM_REPORTS_FILE_PATH));
                tree.AddReportGroup(ReportTreeTests.Node(tree, tree.CustomReportGroup), new ReportGroup("New Report Folder"));
                // Adding a folder under Custom Reports must not write the file either.
                Assert.Equal(damaged, File.ReadAllBytes(Program.CUSTOM_REPORTS_FILE_PATH));
            }
        }
    }
}
