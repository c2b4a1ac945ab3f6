/*
 * Drives the main window's report tree through its context menu, its drag and drop handlers and
 * the folder rename box, and checks the model and the shown tree against each other. Nodes are
 * found by reference equality of their Tag with a model object, over a depth-first walk of the
 * whole tree. A right-click sets the tree's right-clicked node through reflection and raises the
 * context menu's Popup, after which only visible items count. A drag calls the manager's private
 * DragOver and DragDrop handlers with one event aimed at the centre of the target node. The state
 * after a restart is checked by building a second ReportTreeManager on a new TreeViewAdv and
 * comparing the Custom Reports part of both trees.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PriraVik.Data.Database;
using PriraVik.Data.Reporting;
using PriraVik.FlatFileTool;
using PriraVik.FlatFileTool.UIHelpers;
using Syncfusion.Windows.Forms.Tools;
using Xunit;

namespace PriraVik.Tests
{
    /// <summary>The report tree of the main window, driven through its context menu, drag and drop and a restart.</summary>
    public class ReportTreeTests
    {
        /// <summary>
        /// Reaches the non-public instance members that the tree and the menu raise their events
        /// through.
        /// </summary>
        private const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Tag holds the model object and == compares references; First throws when no node carries
        /// that object.
        /// </summary>
        internal static TreeNodeAdv Node(ReportTreeManager tree, object tag) => All(tree.DisplayTree.Root.Nodes).First(n => n.Tag == tag);

        /// <summary>
        /// Pre-order walk: each node comes before its children, so the list follows the tree from
        /// top to bottom.
        /// </summary>
        private static IEnumerable<TreeNodeAdv> All(TreeNodeAdvCollection nodes) => nodes.Cast<TreeNodeAdv>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));

        /// <summary>Right-clicks the node and returns the menu items shown for it.</summary>
        private static string[] RightClick(ReportTreeManager tree, TreeNodeAdv node)
        {
            // Sets the node the tree treats as right-clicked, then raises Popup so the menu can
            // show the items for that node.
            typeof(TreeViewAdv).GetProperty("RMouseDownNode").SetValue(tree.DisplayTree, node);
            // ContextMenu is looked up by name in the Windows Forms assembly, and OnPopup is
            // protected, so it is invoked through reflection.
            typeof(Menu).Assembly.GetType("System.Windows.Forms.ContextMenu").GetMethod("OnPopup", Any).Invoke(tree.DisplayTree.ContextMenu, new object[] { EventArgs.Empty });
            return tree.DisplayTree.ContextMenu.MenuItems.Cast<MenuItem>().Where(m => m.Visible).Select(m => m.Text).ToArray();
        }

        private static void Choose(ReportTreeManager tree, TreeNodeAdv node, string item)
        {
            RightClick(tree, node);
            tree.DisplayTree.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Visible && m.Text == item).PerformClick();
        }

        /// <summary>Drags the node over the middle of another and drops it there.</summary>
        private static void Drag(ReportTreeManager tree, TreeNodeAdv node, TreeNodeAdv onto)
        {
            // DragEventArgs carries screen coordinates, so the centre of the target node is
            // converted from tree client coordinates.
            Point p = tree.DisplayTree.PointToScreen(new Point(onto.Bounds.Left + onto.Bounds.Width / 2, onto.Bounds.Top + onto.Bounds.Height / 2));
            var e = new DragEventArgs(new DataObject(node), 0, p.X, p.Y, DragDropEffects.Move, DragDropEffects.None);
            // Both handlers get the same event, in the order Windows Forms raises them.
            foreach (string handler in new[] { "DisplayTree_DragOver", "DisplayTree_DragDrop" })
                typeof(ReportTreeManager).GetMethod(handler, Any).Invoke(tree, new object[] { tree.DisplayTree, e });
        }

        /// <summary>The Custom Reports part of the tree: each node's text, and + where it is expanded.</summary>
        private static string Shape(ReportTreeManager tree) => string.Join("|", All(tree.DisplayTree.Root.Nodes).SkipWhile(n => n.Tag != tree.CustomReportGroup).Select(n => n.Text + (n.Expanded ? "+" : "")));

        [Fact]
        public void FoldersAndReportsAreOrganisedInCustomReportsAndTheTreeIsTheSameAfterARestart()
        {
            using (var ui = new Ui(Ui.Db))
            {
                ui.Main.Show();
                ReportTreeManager tree = Start.ReportTreeManager;
                ReportGroup custom = tree.CustomReportGroup;
                ReportBluePrint standard = tree.PriraVikReportGroup.ReportGroups[0].ReportBluePrints[0];
                // A standard report offers only Open and Copy, and a standard folder offers no
                // items at all.
                Assert.Equal(new[] { "Open Report", "Copy Report" }, RightClick(tree, Node(tree, standard)));
                Assert.Empty(RightClick(tree, Node(tree, tree.PriraVikReportGroup.ReportGroups[0])));

                Choose(tree, Node(tree, custom), "Create New Folder");
                ReportGroup folder = custom.ReportGroups.Last();
                Choose(tree, Node(tree, folder), "Rename Folder");
                // Renaming opens a TextBox inside the tree, and Enter through OnKeyDown commits
                // the new text.
                TextBox rename = tree.DisplayTree.Controls.OfType<TextBox>().Single();
                rename.Text = "Freight";
                typeof(Control).GetMethod("OnKeyDown", Any).Invoke(rename, new object[] { new KeyEventArgs(Keys.Enter) });
                Assert.Equal("Freight", Node(tree, folder).Text);

                // A standard report is copied into Custom Reports, renamed, dragged into the folder and edited.
                Choose(tree, Node(tree, standard), "Copy Report");
                ReportBluePrint copy = custom.ReportBluePrints.Last();
                Assert.Equal(standard.DisplayName + " Copy", copy.DisplayName);
                tree.RenameNode(Node(tree, copy), "Freight Invoices");
                // Expanded so that the copy and folder nodes are laid out before Drag reads their
                // bounds.
                Node(tree, custom).Expand();
                Drag(tree, Node(tree, copy), Node(tree, folder));
                Assert.Same(copy, Assert.Single(folder.ReportBluePrints));
                Assert.DoesNotContain(copy, custom.ReportBluePrints);
                Choose(tree, Node(tree, copy), "Edit Report");
                Assert.Equal("Report Designer - Freight Invoices", Start.ReportTabManager.ReportTabContainer.SelectedTab.Text);

                Node(tree, folder).Expand();
                // A manager built anew must show the same names and expanded folders as the tree
                // that was edited.
                Assert.Equal(Shape(tree), Shape(new ReportTreeManager(new TreeViewAdv())));

                // Answering clicks Yes on the confirmation that Delete Report shows.
                ui.Answering(() => Choose(tree, Node(tree, copy), "Delete Report"), Ui.Press("Yes"));
                Assert.Empty(folder.ReportBluePrints);
                ui.Answering(() => Choose(tree, Node(tree, folder), "Delete Folder"), Ui.Press("Yes"));
                // The folder must be gone from the stored custom group as well as from the tree.
                Assert.DoesNotContain(Program.LoadCustomReportGroup().ReportGroups, g => g.DisplayName == "Freight");
            }
        }

        [Fact]
        public void AReportCopiedOrReplacedBesideASubfolderKeepsTheTreeInTheModelsOrder()
        {
            using (var ui = new Ui(Ui.Db))
            {
                ui.Main.Show();
                ReportTreeManager tree = Start.ReportTreeManager;
                ReportGroup custom = tree.CustomReportGroup;
                Choose(tree, Node(tree, custom), "Create New Folder");
                ReportBluePrint standard = tree.PriraVikReportGroup.ReportGroups[0].ReportBluePrints[0];
                Choose(tree, Node(tree, standard), "Copy Report");
                Choose(tree, Node(tree, standard), "Copy Report");
                // The first of the two copies is renamed, then copied again and replaced, while
                // the folder created above sits among them.
                ReportBluePrint first = custom.ReportBluePrints[0];
                tree.RenameNode(Node(tree, first), "First");
                Node(tree, custom).Expand();

                Choose(tree, Node(tree, first), "Copy Report");
                // After each change, the live tree must have the same order as a tree built anew
                // from the model.
                Assert.Equal(Shape(tree), Shape(new ReportTreeManager(new TreeViewAdv())));
                tree.ReplaceReportBluePrint(first, new ReportBluePrint(first) { DisplayName = "Edited" });
                Assert.Equal(Shape(tree), Shape(new ReportTreeManager(new TreeViewAdv())));
            }
        }
    }
}
