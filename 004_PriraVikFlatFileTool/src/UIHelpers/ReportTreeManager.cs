/*
 * Keeps a Syncfusion TreeViewAdv in step with ReportGroup folders, which hold nested folders and
 * ReportBluePrint items holding saved Report items. The constructor loads two top-level groups
 * under a locked root, builds context-menu item sets, wires tree events and draws the nodes. Most
 * edits change a model list, patch the node whose Tag is that object, then call SaveReportsToFile,
 * which writes both top-level groups. Folder nodes precede blueprint nodes, so a blueprint's node
 * position is its model index plus the folder count. Lock flags govern menus and drag-and-drop,
 * and opening, editing and creating are handed to subscribers through events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Linq.Expressions;
using Syncfusion.Windows.Forms.Tools;
using PriraVik.Data.Reporting;

namespace PriraVik.FlatFileTool.UIHelpers
{
    /// <summary>
    /// Create one instance per tree control; the constructor loads, wires and draws everything.
    /// DefaultFolderToCreateReportsIn is never assigned here, so callers set it before
    /// CopyReportBluePrint or ReplaceReportBluePrint may fall back to it. Nodes and model objects
    /// are paired only by reference through Tag, so if one object appeared in two places the
    /// searches would only ever reach the first.
    /// </summary>
    public class ReportTreeManager
    {
        #region Fields
        /// <summary>
        /// Image-list positions given to nodes through LeftImageIndices: FOLDER_IMAGE_INDEX by
        /// folder nodes, REPORT_IMAGE_INDEX by blueprint nodes and PARAMETERS_IMAGE_INDEX by
        /// saved-report nodes.
        /// </summary>
        private const int FOLDER_IMAGE_INDEX = 0;
        private const int REPORT_IMAGE_INDEX = 1;
        private const int PARAMETERS_IMAGE_INDEX = 2;
        private const int LOCKED_IMAGE_INDEX = 0;

        /// <summary>
        /// Every menu-item set below goes into the one ContextMenu built in the constructor, and
        /// ContextMenu_Popup makes one set visible, chosen by the type, lock state and name of the
        /// right-clicked node. This set is for unlocked folders other than the one named Custom
        /// Reports.
        /// </summary>
        private readonly MenuItem[] ReportGroupMenuItems;

        /// <summary>
        /// Shown for unlocked blueprints: open, copy, edit, delete and rename.
        /// </summary>
        private readonly MenuItem[] ReportBluePrintMenuItems;

        /// <summary>
        /// Shown for saved reports whose Locked flag is false.
        /// </summary>
        private readonly MenuItem[] ReportMenuItems;

        /// <summary>
        /// Shown for locked folders; it is created empty, so such a folder's menu has every item
        /// hidden.
        /// </summary>
        private readonly MenuItem[] LockedReportGroupMenuItems;

        /// <summary>
        /// Locked blueprints can still be opened and copied; copying one whose owner group is
        /// locked places the copy in DefaultFolderToCreateReportsIn.
        /// </summary>
        private readonly MenuItem[] LockedReportBluePrintMenuItems;

        /// <summary>
        /// Locked saved reports only offer opening.
        /// </summary>
        private readonly MenuItem[] LockedReportMenuItems;

        /// <summary>
        /// Shown for the folder named Custom Reports: creation only, so that folder cannot be
        /// deleted or renamed from the menu.
        /// </summary>
        private readonly MenuItem[] CustomReportGroupMenuItems;

        /// <summary>
        /// Set when loading the custom group throws and never cleared afterwards. While it is true,
        /// LoadReports does not write the empty group it substitutes and SaveReportsToFile skips
        /// the custom group on every save for the rest of this instance's life, so custom edits
        /// then stay in memory only.
        /// </summary>
        private bool CustomReportsLoadFailed;
        #endregion

        #region Properties
        /// <summary>
        /// Event handlers and the context menu are attached only in the constructor, to the control
        /// passed in there; assigning another control later would leave it without them.
        /// </summary>
        public Syncfusion.Windows.Forms.Tools.TreeViewAdv DisplayTree
        {
            get;
            set;
        }

        /// <summary>
        /// Built by LoadReports as a locked group holding two entries: PriraVikReportGroup at index
        /// 0 and CustomReportGroup at index 1. It gets no node of its own; DrawReportTree puts its
        /// children directly under DisplayTree.Root, and DisplayTree_ItemDrag relies on the two
        /// indexes to keep those top-level folders in place.
        /// </summary>
        public ReportGroup RootReportGroup
        {
            get;
            set;
        }

        /// <summary>
        /// Fallback owner for a copy whose source sits in a locked or unknown group, and for a
        /// replacement blueprint whose predecessor has no parent. Nothing here assigns it, so it is
        /// null until a caller sets it.
        /// </summary>
        public ReportGroup DefaultFolderToCreateReportsIn
        {
            get;
            set;
        }

        /// <summary>
        /// The same object as RootReportGroup.ReportGroups[1]; SaveReportsToFile writes it through
        /// Program.SaveCustomReportGroup unless its load threw.
        /// </summary>
        public ReportGroup CustomReportGroup
        {
            get;
            set;
        }

        /// <summary>
        /// The same object as RootReportGroup.ReportGroups[0]; written on every save through
        /// Program.SavePriraVikReportGroup.
        /// </summary>
        public ReportGroup PriraVikReportGroup
        {
            get;
            set;
        }

        /// <summary>
        /// Returns whatever model object the selected node carries: a ReportGroup, ReportBluePrint
        /// or Report, or null when no node is selected.
        /// </summary>
        public object SelectedItem
        {
            get
            {
                TreeNodeAdv TreeNode = DisplayTree.SelectedNode;
                return (TreeNode == null) ? null : TreeNode.Tag;
            }
        }
        #endregion

        #region Private Object Properties

        /// <summary>
        /// The node under the right mouse button when the context menu last opened. Menu click
        /// handlers receive only the MenuItem, so they read their target node from here; when it is
        /// null the popup hides every item.
        /// </summary>
        private Syncfusion.Windows.Forms.Tools.TreeNodeAdv RightClickedNodeCache
        {
            get;
            set;
        }

        /// <summary>
        /// Draws the drop indicator during a drag. Its HighlightNode and DropPosition, not the
        /// pointer position, are what DisplayTree_DragDrop treats as the destination.
        /// </summary>
        private Syncfusion.Windows.Forms.Tools.TreeViewAdvDragHighlightTracker DragHighlighter
        {
            get;
            set;
        }

        /// <summary>
        /// Set by DisplayTree_DragOver on every move; DragHighlighter_QueryAllowedPositionsForNode
        /// reads it because its event arguments carry the hovered node but not the dragged one.
        /// </summary>
        private Syncfusion.Windows.Forms.Tools.TreeNodeAdv CurrentSourceNodeCached
        {
            get;
            set;
        }

        #endregion

        #region Events
        /// <summary>
        /// Event declaration for Report blueprint being opened
        /// </summary>
        public event ReportBluePrintOpenedHandler OnReportBluePrintOpened;
        /// <summary>
        /// Raised by double-clicking a blueprint node, by the Open Report menu item, by
        /// OpenReportBluePrint and by AddReport(ReportGroup, ReportBluePrint).
        /// </summary>
        public delegate void ReportBluePrintOpenedHandler(ReportBluePrint ReportBluePrint);


        /// <summary>
        /// Event declaration for Saved Report being opened
        /// </summary>
        public event SavedReportOpenedHandler OnSavedReportOpened;
        /// <summary>
        /// Raised by double-clicking a saved-report node, by the Open Saved Report menu item and by
        /// OpenSavedReport.
        /// </summary>
        public delegate void SavedReportOpenedHandler(Report Report);

        /// <summary>
        /// Raised only through EditReportBluePrint, which the Edit Report menu item calls; the tree
        /// itself is not changed.
        /// </summary>
        public event ReportBluePrintEditedHandler OnReportBluePrintEdited;
        public delegate void ReportBluePrintEditedHandler(ReportBluePrint ReportBluePrintToEdit);

        /// <summary>
        /// Raised by CreateReportBluePrint after the new blueprint is in the model, in the tree and
        /// saved.
        /// </summary>
        public event ReportBluePrintCreatedHandler OnReportBluePrintCreated;
        public delegate void ReportBluePrintCreatedHandler(ReportBluePrint NewReportBluePrint);

        /// <summary>
        /// Raised after each selection change with the selected node's Tag, or null when the
        /// selection is empty.
        /// </summary>
        public event SelectedItemChangedHandler OnSelectedItemChanged;
        public delegate void SelectedItemChangedHandler(object SelectedItem);
        #endregion

        /// <summary>
        /// The order of steps matters: the model must exist before DrawReportTree walks it, the
        /// drag tracker before its events are subscribed, and the context menu before
        /// SetupEventsOnDisplayTree attaches to its Popup event.
        /// </summary>
        public ReportTreeManager(TreeViewAdv DisplayTree)
        {
            this.DisplayTree = DisplayTree;
            // Without AllowDrop the control raises no DragOver or DragDrop, so no drag-and-drop
            // move would take place.
            this.DisplayTree.AllowDrop = true;

            LoadReports();

            DragHighlighter = new TreeViewAdvDragHighlightTracker(DisplayTree);
            DragHighlighter.EdgeSensitivityAtBottom = 0;
            DragHighlighter.EdgeSensitivityOnTop = 0;

            ReportGroupMenuItems = new MenuItem[] {
                new MenuItem("Create New Folder",new EventHandler(CreateNewFolder_ClickHandler)),
                new MenuItem("Create New Report", new EventHandler(CreateNewReport_ClickHandler)),
                new MenuItem("Delete Folder", new EventHandler(DeleteFolder_ClickHandler)),
                new MenuItem("Rename Folder", new EventHandler(RenameItem_ClickHandler))
            };

            LockedReportGroupMenuItems = new MenuItem[0];

            CustomReportGroupMenuItems = new MenuItem[] {
                new MenuItem("Create New Folder",new EventHandler(CreateNewFolder_ClickHandler)),
                new MenuItem("Create New Report", new EventHandler(CreateNewReport_ClickHandler))
            };

            ReportBluePrintMenuItems = new MenuItem[] {
                new MenuItem("Open Report",new EventHandler(OpenReportBluePrint_ClickHandler)),
                new MenuItem("Copy Report", new EventHandler(CopyReportBluePrint_ClickHandler)),
                new MenuItem("Edit Report", new EventHandler(EditReportBluePrint_ClickHandler)),
                new MenuItem("Delete Report", new EventHandler(DeleteReportBluePrint_ClickHandler)),
                new MenuItem("Rename Report", new EventHandler(RenameItem_ClickHandler))
            };

            LockedReportBluePrintMenuItems = new MenuItem[] {
                new MenuItem("Open Report",new EventHandler(OpenReportBluePrint_ClickHandler)),
                new MenuItem("Copy Report", new EventHandler(CopyReportBluePrint_ClickHandler))
            };

            ReportMenuItems = new MenuItem[] {
                new MenuItem("Open Saved Report",new EventHandler(OpenSavedMenuItem_ClickHandler)),
                new MenuItem("Delete Saved Report",new EventHandler(DeleteSavedReport_ClickHandler)),
                new MenuItem("Rename Saved Report", new EventHandler(RenameItem_ClickHandler))
            };

            LockedReportMenuItems = new MenuItem[] {
                new MenuItem("Open Saved Report",new EventHandler(OpenSavedMenuItem_ClickHandler))
            };

            // All seven sets share one ContextMenu. Items with the same caption and handler, such
            // as Open Report, are separate MenuItem objects in different sets, so hiding one set
            // never hides the other set's copy.
            var mnu = new ContextMenu();
            foreach (var menuItem in ReportGroupMenuItems)
            {
                mnu.MenuItems.Add(menuItem);
            }

            foreach (var menuItem in CustomReportGroupMenuItems)
            {
                mnu.MenuItems.Add(menuItem);
            }

            foreach (var menuItem in ReportBluePrintMenuItems)
            {
                mnu.MenuItems.Add(menuItem);
            }

            foreach (var menuItem in ReportMenuItems)
            {
                mnu.MenuItems.Add(menuItem);
            }

            foreach (var menuItem in LockedReportGroupMenuItems)
            {
                mnu.MenuItems.Add(menuItem);
            }

            foreach (var menuItem in LockedReportBluePrintMenuItems)
            {
                mnu.MenuItems.Add(menuItem);
            }

            foreach (var menuItem in LockedReportMenuItems)
            {
                mnu.MenuItems.Add(menuItem);
            }

            this.DisplayTree.ContextMenu = mnu;

            // Must follow the ContextMenu assignment above because it subscribes to that menu's
            // Popup event.
            SetupEventsOnDisplayTree(this.DisplayTree);

            // Builds the nodes from RootReportGroup, which LoadReports set at the start of the
            // constructor.
            DrawReportTree();
        }

        /// <summary>
        /// Clears Locked on this group, then recursively on every nested group and on every
        /// blueprint found in them. Saved reports inside blueprints keep their own flags.
        /// </summary>
        private void UnlockReports(ReportGroup rg)
        {
            rg.Locked = false;
            foreach (var rgInner in rg.ReportGroups)
            {
                UnlockReports(rgInner);
            }

            foreach (var rbp in rg.ReportBluePrints)
            {
                UnlockReports(rbp);
            }
        }

        private void UnlockReports(ReportBluePrint rbp)
        {
            rbp.Locked = false;
        }

        /// <summary>
        /// Builds the locked root holding the two top-level groups. A failure loading the built-in
        /// group is swallowed and treated like a missing one, and the replacement from
        /// HardCodedReports is written back at once.
        /// </summary>
        private void LoadReports()
        {
            var retval = new ReportGroup();
            retval.Locked = true;
            ReportGroup priraVikReports = null;
            try
            {
                priraVikReports = Program.LoadPriraVikReportGroup();
            }
            catch { }
            if (priraVikReports == null)
            {
                priraVikReports = HardCodedReports.GeneratePriraVikReports();

                Program.SavePriraVikReportGroup(priraVikReports);
            }

            //Custom Reports
            ReportGroup customReports = null;

            try
            {
                customReports = Program.LoadCustomReportGroup();
            }
            catch { CustomReportsLoadFailed = true; }

            // A null result, whether after an exception or from a load that returned nothing,
            // yields a new expanded group. It is written only when the load did not throw.
            if (customReports == null)
            {
                // The display name matters: ContextMenu_Popup picks the custom menu set by
                // comparing a folder's trimmed name with this exact text.
                customReports = new ReportGroup("Custom Reports");
                customReports.Expanded = true;
                if (!CustomReportsLoadFailed)
                {
                    Program.SaveCustomReportGroup(customReports);
                }
            }

            this.CustomReportGroup = customReports;
            this.PriraVikReportGroup = priraVikReports;

            // This order fixes indexes other code depends on: 0 for the built-in group and 1 for
            // the custom one, used by DisplayTree_ItemDrag and by Move's fallback to the second
            // top-level node.
            retval.ReportGroups.Add(priraVikReports);
            retval.ReportGroups.Add(customReports);

            this.RootReportGroup = retval;
        }

        /// <summary>
        /// Attaches every tree and tracker handler once. The Popup subscription needs the menu
        /// assigned in the constructor, and the two query events need DragHighlighter to exist.
        /// </summary>
        private void SetupEventsOnDisplayTree(Syncfusion.Windows.Forms.Tools.TreeViewAdv DisplayTree)
        {
            //Double Clicking
            this.DisplayTree.DoubleClick += new EventHandler(DisplayTree_DoubleClick);

            //Right Clicking - Context Menu Popup
            this.DisplayTree.ContextMenu.Popup += new EventHandler(ContextMenu_Popup);

            //Dragging
            this.DisplayTree.ItemDrag += new ItemDragEventHandler(DisplayTree_ItemDrag);
            this.DisplayTree.DragLeave += new EventHandler(DisplayTree_DragLeave);
            this.DisplayTree.DragDrop += new DragEventHandler(DisplayTree_DragDrop);
            this.DisplayTree.DragOver += new DragEventHandler(DisplayTree_DragOver);
            this.DragHighlighter.QueryAllowedPositionsForNode += new QueryAllowedPositionsEventHandler(DragHighlighter_QueryAllowedPositionsForNode);
            this.DragHighlighter.QueryDragInsertInfo += new QueryDragInsertInfoEventHandler(DragHighlighter_QueryDragInsertInfo);

            //Selecting
            this.DisplayTree.AfterSelect += new EventHandler(DisplayTree_AfterSelect);

            //Expanding / Collapsing
            this.DisplayTree.AfterExpand += new Syncfusion.Windows.Forms.Tools.TreeViewAdvNodeEventHandler(DisplayTree_AfterExpandCollapse);
            this.DisplayTree.AfterCollapse += new Syncfusion.Windows.Forms.Tools.TreeViewAdvNodeEventHandler(DisplayTree_AfterExpandCollapse);
        }

        /// <summary>
        /// Copies the node's new expanded state into its group or blueprint, then saves, so the
        /// model flag is written with everything else. Saved-report nodes have no such flag and
        /// only trigger the save.
        /// </summary>
        private void DisplayTree_AfterExpandCollapse(object sender, TreeViewAdvNodeEventArgs e)
        {
            // Sync up expanded state of display tree with expanded state of objects 
            if (e.Node.Tag is ReportGroup)
            {
                ((ReportGroup)e.Node.Tag).Expanded = e.Node.Expanded;

            }
            if (e.Node.Tag is ReportBluePrint)
            {
                ((ReportBluePrint)e.Node.Tag).Expanded = e.Node.Expanded;
            }
            SaveReportsToFile();
        }

        /// <summary>
        /// Forwards the selection to OnSelectedItemChanged only when there are subscribers; a
        /// cleared selection is passed as null.
        /// </summary>
        private void DisplayTree_AfterSelect(object sender, EventArgs e)
        {
            if (OnSelectedItemChanged != null)
            {
                OnSelectedItemChanged(this.DisplayTree.SelectedNode == null ? null : this.DisplayTree.SelectedNode.Tag);
            }
        }

        /// <summary>
        /// Runs repeatedly while the pointer moves over the tree. Screen coordinates from the event
        /// are converted to client coordinates before finding the hovered node. A payload that is
        /// not a TreeNodeAdv leaves CanDrop false, so the highlight is cleared and the effect set
        /// to None, which refuses the drop.
        /// </summary>
        private void DisplayTree_DragOver(object sender, DragEventArgs e)
        {

            bool CanDrop = false;
            TreeNodeAdv SourceNode = null;
            TreeNodeAdv DestinationNode = null;

            Point p = this.DisplayTree.PointToClient(new Point(e.X, e.Y));
            if (e.Data.GetDataPresent(typeof(TreeNodeAdv)))
            {
                SourceNode = e.Data.GetData(typeof(TreeNodeAdv)) as TreeNodeAdv;
                CurrentSourceNodeCached = SourceNode;

                DestinationNode = this.DisplayTree.PointToNode(p);

                CanDrop = this.CanDrop(SourceNode, DestinationNode);
            }

            if (CanDrop == true)
            {
                // The node highlighted here is the one DisplayTree_DragDrop later reads as the
                // destination.
                this.DragHighlighter.SetHighlightNode(DestinationNode, p);
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                this.DragHighlighter.SetHighlightNode(null, Point.Empty);
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Decides whether a drop is possible at all; where within the target it lands is decided
        /// by the allowed-positions query. Any combination not matched below, including tags of
        /// other types, ends in false.
        /// </summary>
        private bool CanDrop(TreeNodeAdv sourceNode, TreeNodeAdv destNode)
        {
            if (sourceNode.TreeView != this.DisplayTree)
            {
                ///Don't Want this thing Dragging and Dropping across different TreeView's  (Don't want Reports picked up from this Tree
                ///Dropping down in the Task List
                return false;
            }

            if (sourceNode != destNode && destNode != null) //Can't Drop Things onto the nullspace or itself
            {
                // The dragged folder's own Locked flag is not checked here, because
                // DisplayTree_ItemDrag never starts a drag for a locked folder.
                if (sourceNode.Tag is ReportGroup)
                {
                    ReportGroup SourceReportGroup = sourceNode.Tag as ReportGroup;
                    if (destNode.Tag is ReportGroup)
                    {
                        ReportGroup DestinationReportGroup = destNode.Tag as ReportGroup;


                        //Can't Drop Parent ReportGroups onto its children
                        if (SourceReportGroup.Contains(DestinationReportGroup))
                        {
                            return false;
                        }

                        return !DestinationReportGroup.Locked;

                    }
                    else if (destNode.Tag is ReportBluePrint)
                    {
                        ReportBluePrint DestinationReportBluePrint = destNode.Tag as ReportBluePrint;

                        //Parent can't be dropped into child

                        if (SourceReportGroup.Contains(DestinationReportBluePrint))
                        {
                            return false;
                        }

                        // Dropping a folder onto an unlocked blueprint is accepted;
                        // DisplayTree_DragDrop then moves the folder into the blueprint's parent
                        // group.
                        return !DestinationReportBluePrint.Locked;
                    }
                    else if (destNode.Tag is Report)
                    {
                        return false;
                    }
                }
                else if (sourceNode.Tag is ReportBluePrint)
                {
                    ReportBluePrint SourceReportBluePrint = sourceNode.Tag as ReportBluePrint;

                    if (SourceReportBluePrint.Locked)
                    {
                        return false; // can't drag it!
                    }


                    if (destNode.Tag is ReportGroup)
                    {
                        ReportGroup DestinationReportGroup = destNode.Tag as ReportGroup;

                        // Only the destination's own lock is checked; for Above and Below drops
                        // the blueprint actually lands in that folder's parent, as
                        // DisplayTree_DragDrop shows.
                        return !DestinationReportGroup.Locked;
                    }
                    else if (destNode.Tag is ReportBluePrint)
                    {
                        ReportBluePrint DestinationReportBluePrint = destNode.Tag as ReportBluePrint;

                        return !DestinationReportBluePrint.Locked;
                    }
                    else if (destNode.Tag is Report)
                    {
                        return false;
                    }
                }
                else if (sourceNode.Tag is Report)
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Applies a drop that DisplayTree_DragOver accepted. The destination is the tracker's
        /// highlighted node and the position is its DropPosition, already limited by
        /// DragHighlighter_QueryAllowedPositionsForNode to positions that suit the pair. Each case
        /// works out the target group and index, then hands off to one of the two Move overloads,
        /// which update model, tree and storage.
        /// </summary>
        private void DisplayTree_DragDrop(object sender, DragEventArgs e)
        {
            TreeNodeAdv SourceNode = (TreeNodeAdv)e.Data.GetData(typeof(TreeNodeAdv));
            TreeNodeAdv DestinationNode = this.DragHighlighter.HighlightNode; //this is node that was highlighted. THIS IS THE DESTINATION NODE!
            TreeViewDropPositions DropPosition = this.DragHighlighter.DropPosition;

            object TagOnSourceNode = SourceNode.Tag;
            object TagOnDestinationNode = DestinationNode.Tag;

            // The tracker's node and position were copied into locals above, so clearing the
            // highlight now loses nothing the move needs.
            this.DragHighlighter.ClearHighlightNode();

            if (TagOnSourceNode is ReportGroup)
            {
                #region Report Group being dragged somewhere
                #region Dropping Anywhere onto report group
                if (TagOnDestinationNode is ReportGroup)
                {
                    if (DropPosition.Equals(TreeViewDropPositions.Above) || DropPosition.Equals(TreeViewDropPositions.Below))
                    {
                        #region Above
                        ///When ReportGroup X is dropped ABOVE ReportGroup Y
                        ///It should be moved to parent container 
                        ///right above ReportGroup Y
                        ///If ReportGroup Y is a Report Group Type
                        ReportGroup DestinationReportGroup = (ReportGroup)TagOnDestinationNode;
                        // For a top-level folder the parent found is RootReportGroup, which
                        // LoadReports locks, so dropping beside either top-level folder ends at
                        // the return below.
                        ReportGroup ParentOfDest = FindParentReportGroup(DestinationReportGroup);
                        // Above and Below put the folder among the destination's siblings, so the
                        // lock that counts is the parent's, which CanDrop did not check.
                        if (ParentOfDest.Locked)
                        {
                            return;
                        }

                        // Example: the parent holds folders [A, B, C] and X is dropped below B;
                        // IndexOf(B) is 1, Below makes it 2, and X is inserted between B and C.
                        // Move corrects the index if X came from the same list.
                        int Index = ParentOfDest.ReportGroups.IndexOf(DestinationReportGroup);
                        if (DropPosition.Equals(TreeViewDropPositions.Below))
                        {
                            Index += 1;  //Move Down one more
                        }
                        ReportGroup SourceReportGroup = (ReportGroup)TagOnSourceNode;
                        ReportGroup ParentOfSource = FindParentReportGroup(SourceReportGroup);
                        Move(SourceReportGroup, ParentOfSource, ParentOfDest, Index);
                        #endregion
                    }
                    else if (DropPosition.Equals(TreeViewDropPositions.Onto))
                    {
                        #region Onto
                        ///ReportGroup X is dropped onto ReportGroup Y
                        ///Put it INside of ReportGroup Y
                        ReportGroup SourceReportGroup = (ReportGroup)TagOnSourceNode;
                        ReportGroup ParentOf = FindParentReportGroup(SourceReportGroup);
                        ReportGroup DestinationReportGroup = (ReportGroup)TagOnDestinationNode;
                        // Appends after the last existing subfolder; model index and node index
                        // agree because folder nodes come first.
                        int Index = DestinationReportGroup.ReportGroups.Count;
                        Move(SourceReportGroup, ParentOf, DestinationReportGroup, Index);
                        return;
                        #endregion
                    }
                }
                #endregion
                #region Dropping Anywhere into Report Blue Print
                else if (TagOnDestinationNode is ReportBluePrint)
                {
                    // Only Above is handled, as the allowed-positions query offers just Above, and
                    // only on the first blueprint of a group.
                    if (DropPosition.Equals(TreeViewDropPositions.Above))
                    {
                        #region None
                        ///When ReportGroup X is dropped at ReportBluePrint Y
                        ///It should be moved to the parent container of ReportBluePrint Y
                        ReportBluePrint DestinationReportBluePrint = (ReportBluePrint)TagOnDestinationNode;
                        ReportGroup ParentOfDest = FindParentReportGroup(DestinationReportBluePrint);   //Should never be null since we don't allow drops at this level
                        ReportGroup SourceReportGroup = (ReportGroup)TagOnSourceNode;
                        ReportGroup ParentOfSource = FindParentReportGroup(SourceReportGroup);
                        int Index = ParentOfDest.ReportGroups.Count; //Put it at end of collection.  Doesn't Matter where it is, we are moving Report Groups only
                        Move(SourceReportGroup, ParentOfSource, ParentOfDest, Index);
                        return;
                        #endregion
                    }
                }
                #endregion
                #region Dropping Anyhwere into Saved Report
                else if (TagOnDestinationNode is Report)
                {
                    #region Nothing
                    ///Should never happen because we don't allow drops
                    return;
                    #endregion
                }
                #endregion
                #endregion
            }
            else if (TagOnSourceNode is ReportBluePrint)
            {
                #region Report Blue Print being dragged, and dest is Report Group
                if (TagOnDestinationNode is ReportGroup)
                {
                    if (DropPosition.Equals(TreeViewDropPositions.Above) || DropPosition.Equals(TreeViewDropPositions.Below))
                    {
                        #region Above
                        ///When a Report Blue Print is dropped ABOVE a report group
                        ///It should be moved to the end of the parent container of the ReportGroup
                        ReportGroup DestinationReportGroup = (ReportGroup)TagOnDestinationNode;
                        // When the destination folder is top-level, ParentOfDest is
                        // RootReportGroup, which has no node; Move then puts the new node under
                        // the custom group's node.
                        ReportGroup ParentOfDest = FindParentReportGroup(DestinationReportGroup);
                        ReportBluePrint SourceReportBluePrint = (ReportBluePrint)TagOnSourceNode;

                        ReportGroup ParentOfSource = FindParentReportGroup(SourceReportBluePrint); //This is null if at root
                        // The blueprint goes to the end of the parent's blueprint list, not beside
                        // the folder, since blueprint nodes cannot sit between folder nodes.
                        int Index = ParentOfDest.ReportBluePrints.Count;
                        Move(SourceReportBluePrint, ParentOfSource, ParentOfDest, Index);
                        return;
                        #endregion
                    }
                    else if (DropPosition.Equals(TreeViewDropPositions.Onto))
                    {
                        #region Onto
                        ///When a Report Blue Print is placed onto a report group
                        ///It should be moved inside the Report Group
                        ReportGroup DestinationReportGroup = (ReportGroup)TagOnDestinationNode;
                        ReportBluePrint SourceReportBluePrint = (ReportBluePrint)TagOnSourceNode;
                        ReportGroup ParentOfSource = FindParentReportGroup(SourceReportBluePrint);  //this is only null if in RootContainer
                        // Appended after the destination folder's existing blueprints.
                        int Index = DestinationReportGroup.ReportBluePrints.Count;

                        Move(SourceReportBluePrint, ParentOfSource, DestinationReportGroup, Index);
                        return;
                        #endregion
                    }
                }
                #endregion
                #region Report Blue Print being dragged, and dest is Blue Print
                else if (TagOnDestinationNode is ReportBluePrint)
                {
                    if (DropPosition.Equals(TreeViewDropPositions.Above) || DropPosition.Equals(TreeViewDropPositions.Below))
                    {
                        #region Above
                        ///When a Report Blue Print is dropped above or below another report blue print
                        ///It should be moved to the parent container of that report blue print

                        ReportBluePrint DestinationReportBluePrint = (ReportBluePrint)TagOnDestinationNode;
                        ReportGroup ParentOfDest = FindParentReportGroup(DestinationReportBluePrint);
                        ReportBluePrint SourceReportBluePrint = (ReportBluePrint)TagOnSourceNode;

                        // Example: the parent holds blueprints [a, b, c] and the drop is below b;
                        // IndexOf(b) is 1, Below makes 2, so the dragged one goes in before c, and
                        // Move adjusts for a source in the same list.
                        int Index = ParentOfDest.ReportBluePrints.IndexOf(DestinationReportBluePrint);
                        if (DropPosition.Equals(TreeViewDropPositions.Below))
                        {
                            Index += 1; //Move it Below
                        }

                        ReportGroup ParentOfSource = FindParentReportGroup(SourceReportBluePrint); //This is null if at root


                        Move(SourceReportBluePrint, ParentOfSource, ParentOfDest, Index);
                        return;
                        #endregion
                    }
                }
                #endregion
                #region Report Blue Print being dragged and dest is blue print and report
                else if (TagOnDestinationNode is Report)
                {

                    ///Should never happen because we don't allow drops for these elements
                    return;
                }
                #endregion
            }
        }
        /// <summary>
        /// Moves the Report Blue Print from its position in the report tree to the position
        /// defined by the destIndex. parentOfDest and parentOfSource must both be reports groups!
        /// parentOfDest's destIndex position is defined as the new index of the reportBluePrint when its already moved there.
        /// You would access this index the following way: parentOfDest.ReportBluePrints.Insert(destIndex, reportBluePrint);
        /// </summary>
        /// <param name="parentOfSource"></param>
        /// <param name="parentOfDest"></param>
        /// <param name="destIndex"></param>
        private void Move(ReportBluePrint reportBluePrint, ReportGroup parentOfSource, ReportGroup parentOfDest, int destIndex)
        {
            // In one list the blueprint is inserted at destIndex first and its old entry removed
            // afterwards, so destIndex counts positions before the removal. Example: [a, b, c, d]
            // moving b (index 1) to 3 gives [a, b, c, b, d]; 3 is above 1, so index 1 is removed,
            // leaving [a, c, b, d]. Moving d (index 3) to 1 gives [a, d, b, c, d]; the old d
            // shifted to 4, which is removed, leaving [a, d, b, c].
            if (parentOfDest == parentOfSource) //Move within same Parent Container
            {
                int currentIndex = parentOfDest.ReportBluePrints.IndexOf(reportBluePrint); //Collection Index of Report Blue Print Being Removed
                parentOfDest.ReportBluePrints.Insert(destIndex, reportBluePrint);

                if (destIndex <= currentIndex) //adjust to account for shifting over
                {
                    currentIndex += 1;
                }
                parentOfDest.ReportBluePrints.RemoveAt(currentIndex);


                TreeNodeAdv ReplacedEntry = FindNode(reportBluePrint, this.DisplayTree.Root);
                TreeNodeAdv sourceNode = FindNode(parentOfSource, this.DisplayTree.Root);
                TreeNodeAdv destNode = FindNode(parentOfDest, this.DisplayTree.Root);
                // No node built here carries RootReportGroup as its Tag, so a root-level parent
                // finds none; the fallback takes the second top-level node, which DrawReportTree
                // built for the custom group.
                if (sourceNode == null || destNode == null)
                {
                    destNode = this.DisplayTree.Root.Nodes[1]; //Its Custom Folders if so instead of PriraVik Reports
                }
                // Tree positions are model positions offset by the folder count. Example: with two
                // subfolders, model index 1 becomes node index 3.
                destNode.Nodes.Insert(destIndex + parentOfDest.ReportGroups.Count, BuildReportBluePrintNode(reportBluePrint));
                // currentIndex was already shifted past the inserted entry, and the same folder
                // offset maps it to a node position.
                sourceNode.Nodes.RemoveAt(currentIndex + parentOfDest.ReportGroups.Count); //Remove the Old entry, but no longer accurate
            }
            else //Moving between Parent containers
            {
                // The lists differ, so insertion cannot shift the source entry, and removal by
                // reference finds it directly.
                parentOfDest.ReportBluePrints.Insert(destIndex, reportBluePrint);
                parentOfSource.ReportBluePrints.Remove(reportBluePrint);

                // Looked up before the new node is inserted, so the search returns the old node
                // rather than the new one, which carries the same Tag.
                TreeNodeAdv ReplacedEntry = FindNode(reportBluePrint, this.DisplayTree.Root);
                TreeNodeAdv sourceNode = FindNode(parentOfSource, this.DisplayTree.Root);
                TreeNodeAdv destNode = FindNode(parentOfDest, this.DisplayTree.Root);

                // A parent without a node is replaced by the custom group for both the node lookup
                // and the folder-count offset used next.
                if (destNode == null)
                {
                    //This is Probably a Custom Folder
                    destNode = FindNode(CustomReportGroup, this.DisplayTree.Root);
                    parentOfDest = CustomReportGroup;
                }

                destNode.Nodes.Insert(destIndex + parentOfDest.ReportGroups.Count, BuildReportBluePrintNode(reportBluePrint));
                sourceNode.Nodes.Remove(ReplacedEntry); //Remove the Old entry, but not neccssarily accurate
            }

            this.DisplayTree.Update();

            SaveReportsToFile();

        }

        /// <summary>
        /// Depth First Search
        /// </summary>
        /// <param name="tagObject"></param>
        /// <param name="treeNodeAdv"></param>
        /// <returns></returns>
        private TreeNodeAdv FindNode(object tagObject, TreeNodeAdv treeNodeAdv)
        {
            // Pre-order search that tests the start node before its children and returns the first
            // node whose Tag is the same object. Tag is typed object, so == compares references,
            // and copies made with new never match their source. Returns null when the object has
            // no node, as for RootReportGroup.
            if (treeNodeAdv.Tag == tagObject)
            {
                return treeNodeAdv;
            }

            foreach (TreeNodeAdv node in treeNodeAdv.Nodes)
            {
                TreeNodeAdv retVal = FindNode(tagObject, node);
                if (retVal != null)
                {
                    return retVal;
                }
            }

            return null;
        }

        /// <summary>
        /// Same insert-then-remove scheme as the blueprint overload, with destIndex counted before
        /// removal. Folder nodes are the first children of a node, so the model index is also the
        /// node index and no offset is added. The moved folder is rebuilt as a fresh subtree from
        /// the model, taking expansion from the model flags.
        /// </summary>
        private void Move(ReportGroup reportGroup, ReportGroup parentOfSource, ReportGroup parentOfDest, int destIndex)
        {
            if (parentOfSource == parentOfDest) //Move within same Parent Container
            {
                int currentIndex = parentOfDest.ReportGroups.IndexOf(reportGroup);
                // Example: folders [A, B, C] moving C (index 2) to 0 gives [C, A, B, C]; 0 is at
                // or below 2, so the old C now at 3 is removed, leaving [C, A, B].
                parentOfDest.ReportGroups.Insert(destIndex, reportGroup);

                if (destIndex <= currentIndex) //adjust to account for shifting over
                {
                    currentIndex += 1;
                }
                parentOfDest.ReportGroups.RemoveAt(currentIndex);

                TreeNodeAdv ReplacedEntry = FindNode(reportGroup, this.DisplayTree.Root);
                TreeNodeAdv sourceNode = FindNode(parentOfSource, this.DisplayTree.Root);
                TreeNodeAdv destNode = FindNode(parentOfDest, this.DisplayTree.Root);
                TreeNodeAdv newNode = BuildReportGroupNode(reportGroup);
                // Node positions mirror the model, so the same destIndex and shifted currentIndex
                // apply to the tree.
                destNode.Nodes.Insert(destIndex, newNode);
                sourceNode.Nodes.RemoveAt(currentIndex);
                // Selection moves to the rebuilt node because the old node is removed.
                this.DisplayTree.SelectedNode = newNode;
            }
            else //Moving between Parent containers
            {
                parentOfDest.ReportGroups.Insert(destIndex, reportGroup);
                parentOfSource.ReportGroups.Remove(reportGroup);

                // Found before the new node is added, so it is the old node, removed by reference
                // below.
                TreeNodeAdv ReplacedEntry = FindNode(reportGroup, this.DisplayTree.Root);
                TreeNodeAdv sourceNode = FindNode(parentOfSource, this.DisplayTree.Root);
                TreeNodeAdv destNode = FindNode(parentOfDest, this.DisplayTree.Root);
                TreeNodeAdv newNode = BuildReportGroupNode(reportGroup);
                destNode.Nodes.Insert(destIndex, newNode);
                sourceNode.Nodes.Remove(ReplacedEntry);
                this.DisplayTree.SelectedNode = newNode;
            }

            this.DisplayTree.Update();

            SaveReportsToFile();
        }

        /// <summary>
        /// Draws the insertion line in black.
        /// </summary>
        private void DragHighlighter_QueryDragInsertInfo(object sender, QueryDragInsertInfoEventArgs args)
        {
            args.DragInsertColor = Color.Black;
        }

        /// <summary>
        /// Answers the tracker's question of where, relative to the hovered node, the dragged node
        /// may land; the source comes from CurrentSourceNodeCached because the arguments hold only
        /// the hovered node. Combinations not listed keep the Onto default.
        /// </summary>
        private void DragHighlighter_QueryAllowedPositionsForNode(object sender, QueryAllowedPositionsEventArgs args)
        {
            TreeNodeAdv sourceNode = CurrentSourceNodeCached;
            TreeNodeAdv destNode = args.HighlightNode;

            if (this.CurrentSourceNodeCached == destNode)
            {
                args.AllowedPositions = TreeViewDropPositions.None;
            }
            else
            {
                object TagOnSourceNode = sourceNode.Tag;
                object TagOnDestinationNode = destNode.Tag;

                args.AllowedPositions = TreeViewDropPositions.Onto; //I Think this needs to be the default

                if (TagOnSourceNode is ReportGroup)
                {
                    if (TagOnDestinationNode is ReportGroup)
                    {
                        args.AllowedPositions = TreeViewDropPositions.Above | TreeViewDropPositions.Below | TreeViewDropPositions.Onto;
                    }
                    else if (TagOnDestinationNode is ReportBluePrint)
                    {
                        ReportGroup DestinationParent = FindParentReportGroup((ReportBluePrint)TagOnDestinationNode);

                        // Index 0 means the blueprint directly follows the last folder node, so
                        // Above there marks the boundary; DisplayTree_DragDrop then appends the
                        // folder after the parent's existing folders.
                        if (DestinationParent.ReportBluePrints.IndexOf((ReportBluePrint)TagOnDestinationNode) == 0)
                        {
                            //At the top of the list
                            args.AllowedPositions = TreeViewDropPositions.Above;
                        }
                        else
                        {
                            //So can only put it above blueprints, otherwise you'd be splitting up the report groups
                            args.AllowedPositions = TreeViewDropPositions.None;
                        }
                    }
                    else if (TagOnDestinationNode is Report)
                    {
                        args.AllowedPositions = TreeViewDropPositions.None; //Mouse never shows but this is lame anyway
                    }
                }
                else if (TagOnSourceNode is ReportBluePrint)
                {
                    if (TagOnDestinationNode is ReportGroup)
                    {
                        ReportGroup ParentOfReportGroup = FindParentReportGroup((ReportGroup)TagOnDestinationNode);

                        // Example: siblings [A, B, C], count 3; hovering C at index 2 allows Below
                        // and Onto, while hovering A or B allows Onto only, so a blueprint cannot
                        // be placed between two folders.
                        if (ParentOfReportGroup.ReportGroups.IndexOf((ReportGroup)TagOnDestinationNode) == ParentOfReportGroup.ReportGroups.Count - 1)
                        {
                            //Last element in container
                            args.AllowedPositions = TreeViewDropPositions.Below | TreeViewDropPositions.Onto;
                        }
                        else
                        {
                            args.AllowedPositions = TreeViewDropPositions.Onto;
                        }

                    }
                    else if (TagOnDestinationNode is ReportBluePrint)
                    {
                        // No Onto: a blueprint cannot hold another blueprint.
                        args.AllowedPositions = TreeViewDropPositions.Above | TreeViewDropPositions.Below;
                    }
                    else if (TagOnDestinationNode is Report)
                    {
                        args.AllowedPositions = TreeViewDropPositions.None;

                    }
                }
                else if (TagOnSourceNode is Report)
                {
                    //Can never drag reports
                    args.AllowedPositions = TreeViewDropPositions.None; //Mouse never shows but this is lame anyway
                }
            }
        }

        /// <summary>
        /// Clears the indicator when the pointer leaves the control mid-drag; a later DragOver sets
        /// it again.
        /// </summary>
        private void DisplayTree_DragLeave(object sender, EventArgs e)
        {
            this.DragHighlighter.ClearHighlightNode();
        }

        /// <summary>
        /// Starts a drag for the selected node rather than the event's item, passing the node
        /// itself as the payload that DragOver and DragDrop read back by type. The two top-level
        /// folders are matched by reference to the root's entries at indexes 0 and 1 and never
        /// dragged; locked folders and blueprints and all saved reports are refused.
        /// </summary>
        private void DisplayTree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNodeAdv CurrentNode = this.DisplayTree.SelectedNode;

            bool allowedToDrag = false;

            object tag = CurrentNode.Tag;

            ReportGroup RepGroup = CurrentNode.Tag as ReportGroup;
            if (tag is ReportGroup && RepGroup != RootReportGroup.ReportGroups[0] && RepGroup != RootReportGroup.ReportGroups[1] && !((ReportGroup)tag).Locked)
            {
                allowedToDrag = true;
            }
            else if (tag is ReportBluePrint && !((ReportBluePrint)tag).Locked)
            {
                allowedToDrag = true;
            }
            else if (tag is Report)
            {
                allowedToDrag = false;
            }

            if (allowedToDrag)
            {
                // DoDragDrop blocks until the drop completes or is cancelled, so DragOver and
                // DragDrop run during this call.
                this.DisplayTree.DoDragDrop(CurrentNode, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Types are compared exactly with GetType, so a subclass of ReportBluePrint or Report
        /// would not open. Double-clicking a folder raises nothing here, and a node without a Tag
        /// throws rather than being ignored.
        /// </summary>
        private void DisplayTree_DoubleClick(object sender, EventArgs e)
        {
            TreeViewAdv TreeView = (sender as TreeViewAdv);
            if (TreeView == null)
            {
                throw new ArgumentException("Sender should be an instance of TreeViewAdv.");
            }


            TreeNodeAdv CurrentNode = TreeView.SelectedNode;
            System.Type TypeOfTag;
            if (CurrentNode == null)
            {
                //No Node being clicked
                return;
            }
            if (CurrentNode.Tag == null)
            {
                throw new Exception("Node does not have an associated Object in Tag Property");
            }
            TypeOfTag = CurrentNode.Tag.GetType();
            if (TypeOfTag.Equals(typeof(ReportBluePrint)) && OnReportBluePrintOpened != null)
            {
                OnReportBluePrintOpened((ReportBluePrint)CurrentNode.Tag);
            }

            if (TypeOfTag.Equals(typeof(Report)) && OnSavedReportOpened != null)
            {
                OnSavedReportOpened((Report)CurrentNode.Tag);
            }
        }

        /// <summary>
        /// Chooses the visible item set from the node under the right mouse button, which need not
        /// be the selected node, and caches it for the click handlers. Every branch sets all seven
        /// sets, so items from the previous popup never linger. Types are matched exactly with
        /// GetType.
        /// </summary>
        private void ContextMenu_Popup(object sender, EventArgs e)
        {
            TreeNodeAdv CurrentNode = this.DisplayTree.RMouseDownNode;

            RightClickedNodeCache = CurrentNode;

            if (CurrentNode == null || CurrentNode.Tag == null)
            {
                ActUponMenuItems(MenuItemAction.Hide, ReportGroupMenuItems);
                ActUponMenuItems(MenuItemAction.Hide, CustomReportGroupMenuItems);
                ActUponMenuItems(MenuItemAction.Hide, ReportBluePrintMenuItems);
                ActUponMenuItems(MenuItemAction.Hide, ReportMenuItems);
                ActUponMenuItems(MenuItemAction.Hide, LockedReportGroupMenuItems);
                ActUponMenuItems(MenuItemAction.Hide, LockedReportBluePrintMenuItems);
                ActUponMenuItems(MenuItemAction.Hide, LockedReportMenuItems);
                return; //nothing there to act upon!
            }

            if (CurrentNode.Tag.GetType().Equals(typeof(ReportGroup)))
            {
                ReportGroup RptGrp = (ReportGroup)CurrentNode.Tag;

                // The name test comes before the Locked test, so any folder whose trimmed name is
                // Custom Reports gets the custom set whatever its lock; a folder renamed to that
                // text loses Delete and Rename.
                if (RptGrp.DisplayName.Trim().Equals("Custom Reports"))
                {
                    ActUponMenuItems(MenuItemAction.Hide, ReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Show, CustomReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, ReportBluePrintMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, ReportMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, LockedReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, LockedReportBluePrintMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, LockedReportMenuItems);
                }
                else if (!RptGrp.Locked)
                {
                    ActUponMenuItems(MenuItemAction.Show, ReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, ReportBluePrintMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, CustomReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, ReportMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, LockedReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, LockedReportBluePrintMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, LockedReportMenuItems);
                }
                else
                {
                    ActUponMenuItems(MenuItemAction.Hide, ReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, ReportBluePrintMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, CustomReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, ReportMenuItems);
                    ActUponMenuItems(MenuItemAction.Show, LockedReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, LockedReportBluePrintMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, LockedReportMenuItems);

                }
            }
            else if (CurrentNode.Tag.GetType().Equals(typeof(ReportBluePrint)))
            {

                if (!((ReportBluePrint)CurrentNode.Tag).Locked)
                {
                    //Can Edit
                    ActUponMenuItems(MenuItemAction.Hide, ReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Show, ReportBluePrintMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, CustomReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, ReportMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, LockedReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, LockedReportBluePrintMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, LockedReportMenuItems);

                }
                else
                {
                    ActUponMenuItems(MenuItemAction.Hide, ReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, ReportBluePrintMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, CustomReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, ReportMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, LockedReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Show, LockedReportBluePrintMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, LockedReportMenuItems);
                }

            }
            else if (CurrentNode.Tag.GetType().Equals(typeof(Report)))
            {

                if (!((Report)CurrentNode.Tag).Locked)
                {
                    //Can Edit
                    ActUponMenuItems(MenuItemAction.Hide, ReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, ReportBluePrintMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, CustomReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Show, ReportMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, LockedReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, LockedReportBluePrintMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, LockedReportMenuItems);

                }
                else
                {
                    ActUponMenuItems(MenuItemAction.Hide, ReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, ReportBluePrintMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, CustomReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, ReportMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, LockedReportGroupMenuItems);
                    ActUponMenuItems(MenuItemAction.Hide, LockedReportBluePrintMenuItems);
                    ActUponMenuItems(MenuItemAction.Show, LockedReportMenuItems);

                }
            }
            else
            {
                //none of the known types!
                ActUponMenuItems(MenuItemAction.Hide, ReportGroupMenuItems);
                ActUponMenuItems(MenuItemAction.Hide, CustomReportGroupMenuItems);
                ActUponMenuItems(MenuItemAction.Hide, ReportBluePrintMenuItems);
                ActUponMenuItems(MenuItemAction.Hide, ReportMenuItems);
                ActUponMenuItems(MenuItemAction.Hide, LockedReportGroupMenuItems);
                ActUponMenuItems(MenuItemAction.Hide, LockedReportBluePrintMenuItems);
                ActUponMenuItems(MenuItemAction.Hide, LockedReportMenuItems);

            }
        }

        #region Menu Item Action Handlers

        #region Folders
        /// <summary>
        /// Adds a folder as the last subfolder of the right-clicked folder; the items offering this
        /// appear only in folder menus, so the node's Tag is a ReportGroup for AddReportGroup.
        /// </summary>
        private void CreateNewFolder_ClickHandler(object sender, EventArgs e)
        {
            TreeNodeAdv ParentNode = RightClickedNodeCache;

            if (ParentNode == null)
            {
                throw new Exception("No Report Group Selected");
            }

            ReportGroup NewGroup = new ReportGroup(DetermineNewFolderName());
            AddReportGroup(ParentNode, NewGroup);
        }

        /// <summary>
        /// Always the same text, and no uniqueness check is made, so repeated creates give folders
        /// with the same name.
        /// </summary>
        private System.String DetermineNewFolderName()
        {
            return "New Report Folder";
        }
        #endregion
        private void CreateNewReport_ClickHandler(object sender, EventArgs e)
        {
            // The Create New Report item appears only in folder menus, so the cast gives the
            // right-clicked folder; the blueprint is appended after its existing ones.
            var selectedReportGroup = RightClickedNodeCache.Tag as ReportGroup;
            CreateReportBluePrint(selectedReportGroup);
        }

        private void OpenReportBluePrint_ClickHandler(object sender, EventArgs e)
        {
            ReportBluePrint selectedReport = RightClickedNodeCache.Tag as ReportBluePrint;

            // A non-blueprint Tag or a missing subscriber does nothing.
            if ((selectedReport != null) && (this.OnReportBluePrintOpened != null))
            {
                OpenReportBluePrint(selectedReport);

            }
        }

        private void CopyReportBluePrint_ClickHandler(object sender, EventArgs e)
        {
            ReportTreeManager.IsReportGroup CheckParent = null;

            #region Get Parent Contianer and Copy Function Anonymous Delegate
            ReportBluePrint ReportBluePrintToCopy = RightClickedNodeCache.Tag as ReportBluePrint;

            if (ReportBluePrintToCopy != null)
            {
                if (CheckParent == null)
                {
                    CheckParent = delegate(
                        ReportGroup ReportGroupToCheck)
                    {
                        bool found = false;
                        foreach (ReportBluePrint BluePrint in ReportGroupToCheck.ReportBluePrints)
                        {
                            if (BluePrint == ReportBluePrintToCopy)
                            {
                                found = true;
                            }
                        }

                        return found;
                    }; //End of Internal Anonymous Delegate
                }
                ReportGroup ReportGroupToPlaceReportBluePrintIn = FindReportGroup(CheckParent);

                // CopyReportBluePrint finds the owner group itself and puts the copy right after
                // the source, or in DefaultFolderToCreateReportsIn when the owner is locked.
                CopyReportBluePrint(ReportBluePrintToCopy); //Add the Copied version to this report group
            }
            #endregion
        }

        private void EditReportBluePrint_ClickHandler(object sender, EventArgs e)
        {
            ReportBluePrint CurrentReportBluePrint = RightClickedNodeCache.Tag as ReportBluePrint;
            if (CurrentReportBluePrint != null)
            {
                // Only raises OnReportBluePrintEdited; the tree is not changed here.
                EditReportBluePrint(CurrentReportBluePrint);
            }
        }

        private void OpenSavedMenuItem_ClickHandler(object sender, EventArgs e)
        {
            Report UserGenerated = RightClickedNodeCache.Tag as Report;
            if (UserGenerated != null)
            {
                // Forwards to OpenSavedReport, which raises OnSavedReportOpened if anyone
                // subscribed.
                OpenSavedReport(UserGenerated);
            }
        }

        private void CopySavedReport_ClickHandler(object sender, EventArgs e)
        {
            // Copies the right-clicked saved report when its Tag is a Report.
            Report report = RightClickedNodeCache.Tag as Report;
            if (report != null)
            {
                CopySavedReport(report);
            }
        }

        public void CopySavedReport(Report SavedReportToCopy)
        {
            // Scans every blueprint depth first from RootReportGroup for the one whose
            // SavedReports holds this exact object. When none holds it nothing is copied or saved.
            ReportBluePrint OwningReportBluePrint = FindReportBluePrint(
                delegate(ReportBluePrint ReportBluePrintToCheck)
                {
                    bool found = false;
                    foreach (Report SavedRpt in ReportBluePrintToCheck.SavedReports)
                    {
                        if (SavedRpt == SavedReportToCopy)
                        {
                            found = true;
                        }
                    }

                    return found;

                });

            if (OwningReportBluePrint != null)
            {
                Report Copy = new Report(SavedReportToCopy); //Copy Constructor has no title
                // Example: a report named Q1 yields a copy named Q1 Copy, appended after the
                // blueprint's other saved reports in both model and tree.
                Copy.DisplayName = SavedReportToCopy.DisplayName + " Copy";
                OwningReportBluePrint.SavedReports.Add(Copy);

                TreeNodeAdv OwningTreeNode = FindNode(OwningReportBluePrint, this.DisplayTree.Root);

                // A missing owner node only skips the tree update; the model change is still
                // saved.
                if (OwningTreeNode != null)
                {
                    TreeNodeAdv CopyTreeNode = BuildReportNode(Copy);
                    OwningTreeNode.Nodes.Add(CopyTreeNode);
                }

                SaveReportsToFile();
            }
        }

        /// <summary>
        /// Edits a name in place by laying a TextBox over the node's text, 3 pixels higher and 5
        /// pixels wider than the text bounds. Pressing Enter or moving focus away commits whatever
        /// text is in the box, empty text included; no key cancels the edit.
        /// </summary>
        private void RenameItem_ClickHandler(object sender, EventArgs e)
        {
            TextBox TextBox_Rename = new TextBox();
            TextBox_Rename.Text = RightClickedNodeCache.Text;
            TextBox_Rename.Font = RightClickedNodeCache.Font;

            //Set the positional attributes of the Textbox
            TextBox_Rename.Bounds = new Rectangle(RightClickedNodeCache.TextBounds.X,
                                                    RightClickedNodeCache.TextBounds.Y - 3,
                                                    RightClickedNodeCache.TextBounds.Width + 5,
                                                    RightClickedNodeCache.TextBounds.Height);
            this.DisplayTree.Controls.Add(TextBox_Rename);

            TextBox_Rename.Focus();

            // Captured now because RightClickedNodeCache is overwritten by the next context-menu
            // popup, which may open before this edit ends.
            var CapturedClickNode = RightClickedNodeCache;
            TextBox_Rename.LostFocus += (lostFocusSender, lostFocusE) =>
            {
                // Disposing the box takes its focus away (under Mono at once, again and again).
                if (TextBox_Rename.Disposing || TextBox_Rename.IsDisposed)
                    return;
                this.RenameNode(CapturedClickNode, TextBox_Rename.Text);
                TextBox_Rename.Dispose();

            };
            TextBox_Rename.KeyDown += (keyDownSender, keyDownE) =>
            {
                // Keys.Enter and Keys.Return are the same value, so either test alone matches;
                // other keys just edit the text.
                if (keyDownE.KeyCode == Keys.Enter || keyDownE.KeyCode == Keys.Return)
                {
                    //if key press was enter do all the processing required.
                    this.RenameNode(CapturedClickNode, TextBox_Rename.Text);
                    TextBox_Rename.Dispose();
                }
            };


            TextBox_Rename.Focus();
        }

        private void TextBox_Rename_LostFocus(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Deletes the right-clicked folder after a Yes answer in a dialog owned by
        /// Start.StartForm; RemoveReportGroup drops the whole subtree, nested folders, blueprints
        /// and saved reports included.
        /// </summary>
        private void DeleteFolder_ClickHandler(object sender, EventArgs e)
        {
            TreeNodeAdv CurrentNode = RightClickedNodeCache;
            ReportGroup GroupToDelete = CurrentNode.Tag as ReportGroup;


            if (MessageBox.Show(Start.StartForm, String.Format("Are you sure you want to delete the report folder '{0}'?", GroupToDelete.DisplayName), "", MessageBoxButtons.YesNo).Equals(DialogResult.Yes)
                && GroupToDelete != null)
            {
                RemoveReportGroup(GroupToDelete);
            }
        }

        /// <summary>
        /// Deletes the right-clicked blueprint, with any saved reports under it, after a Yes
        /// answer.
        /// </summary>
        private void DeleteReportBluePrint_ClickHandler(object sender, EventArgs e)
        {
            ReportBluePrint ReportBluePrintToDelete = RightClickedNodeCache.Tag as ReportBluePrint;

            if (MessageBox.Show(Start.StartForm, String.Format("Are you sure you want to delete the report '{0}'?", ReportBluePrintToDelete.DisplayName), "", MessageBoxButtons.YesNo).Equals(DialogResult.Yes)
                && ReportBluePrintToDelete != null)
            {
                DeleteReportBluePrint(ReportBluePrintToDelete);
            }
        }
        /// <summary>
        /// Deletes the right-clicked saved report after a Yes answer.
        /// </summary>
        private void DeleteSavedReport_ClickHandler(object sender, EventArgs e)
        {
            Report SavedReportToDelete = RightClickedNodeCache.Tag as Report;

            if (MessageBox.Show(Start.StartForm, String.Format("Are you sure you want to delete the saved report '{0}'?", SavedReportToDelete.DisplayName), "", MessageBoxButtons.YesNo).Equals(DialogResult.Yes)
                && SavedReportToDelete != null)
            {
                DeleteSavedReport(SavedReportToDelete);
            }
        }

        public void DeleteSavedReport(Report savedReport)
        {
            // Finds the blueprint whose SavedReports holds this exact object; when none does,
            // nothing changes and nothing is saved.
            ReportBluePrint SavedReportParent = FindReportBluePrint(
                delegate(ReportBluePrint ReportBluePrintToCheck)
                {
                    bool found = false;

                    foreach (Report SavedRpt in ReportBluePrintToCheck.SavedReports)
                    {
                        if (SavedRpt == savedReport)
                        {
                            found = true;
                        }
                    }

                    return found;
                });

            if (SavedReportParent != null)
            {
                SavedReportParent.SavedReports.Remove(savedReport);

                TreeNodeAdv ParentTreeNode = FindNode(SavedReportParent, this.DisplayTree.Root);
                // Searched from the owner's node, so only nodes beneath it are considered.
                TreeNodeAdv SavedReportTreeNode = FindNode(savedReport, ParentTreeNode);

                ParentTreeNode.Nodes.Remove(SavedReportTreeNode);

                SaveReportsToFile();
            }
        }

        #endregion

        #region Private Helper Methods
        /// <summary>
        /// Copies expansion into the model before writing, then stores both top-level groups. The
        /// loop only ever sets Expanded to true; collapsed flags reach the model through
        /// DisplayTree_AfterExpandCollapse. Saved-report nodes are passed over.
        /// </summary>
        private void SaveReportsToFile()
        {
            var enumer = DisplayTree.ExpandedNodes.GetEnumerator();
            while (enumer.MoveNext())
            {
                TreeNodeAdv node = (TreeNodeAdv)enumer.Current;

                // Sync up expanded state of display tree with expanded state of objects 
                if (node.Tag is ReportBluePrint)
                {
                    var rb = node.Tag as ReportBluePrint;
                    if (rb != null)
                    {
                        rb.Expanded = true;
                    }
                    continue;
                }
                if (node.Tag is ReportGroup)
                {
                    var rg = node.Tag as ReportGroup;
                    if (rg != null)
                    {
                        rg.Expanded = true;
                    }
                }
            }

            // Both groups are saved after every change, whichever one was changed. The custom
            // group is not saved when its stored data failed to load.
            if (!CustomReportsLoadFailed)
            {
                Program.SaveCustomReportGroup(CustomReportGroup);
            }
            Program.SavePriraVikReportGroup(PriraVikReportGroup);
        }

        /// <summary>
        /// Sets Visible on every item in the set, true for Show and false for Hide. Any other
        /// MenuItemAction value leaves the items as they are, and an empty set does nothing.
        /// </summary>
        private void ActUponMenuItems(MenuItemAction ActionToTake, IEnumerable<MenuItem> MenuItemsToActUpon)
        {
            if (ActionToTake == MenuItemAction.Show || ActionToTake == MenuItemAction.Hide)
            {
                bool DesiredVisibleTo = false;
                if (ActionToTake == MenuItemAction.Show)
                {
                    DesiredVisibleTo = true;
                }

                foreach (MenuItem Item in MenuItemsToActUpon)
                {
                    Item.Visible = DesiredVisibleTo;
                }
            }

        }


        public void OpenSavedReport(Report SavedReportToOpen)
        {
            // Public entry for opening a saved report; does nothing when no one has subscribed.
            if (OnSavedReportOpened != null)
            {
                OnSavedReportOpened(SavedReportToOpen);
            }
        }

        public void OpenReportBluePrint(ReportBluePrint ReportBluePrintToOpen)
        {

            // Public entry for opening a blueprint; does nothing when no one has subscribed.
            if (OnReportBluePrintOpened != null)
            {
                OnReportBluePrintOpened(ReportBluePrintToOpen);
            }
        }

        public void EditReportBluePrint(ReportBluePrint reportBluePrintToEdit)
        {
            // Raises OnReportBluePrintEdited; no model or tree change happens here.
            if (OnReportBluePrintEdited != null)
            {
                OnReportBluePrintEdited(reportBluePrintToEdit);
            }
        }

        /// <summary>
        /// Creates a new report blueprint (returns this report blueprint) and places it in the TreeView, report data tab if specified.
        /// </summary>
        /// <param name="parentOfNewReport"></param>
        /// <returns></returns>
        public ReportBluePrint CreateReportBluePrint(ReportGroup parentOfNewReport)
        {
            // Creates a blueprint named New Report at the end of the given group. Blueprint nodes
            // follow folder nodes, so appending to both the model list and the node's children
            // keeps them aligned. It saves before raising OnReportBluePrintCreated, so subscribers
            // see the stored state.
            ReportBluePrint NewReportBluePrint = new ReportBluePrint("New Report");

            parentOfNewReport.ReportBluePrints.Add(NewReportBluePrint); //Add to the model

            TreeNodeAdv ParentReportGroup = FindNode(parentOfNewReport, this.DisplayTree.Root);  //find the report group in the treeview with the matching model
            TreeNodeAdv NewNode = BuildReportBluePrintNode(NewReportBluePrint); //create the new node of the report group

            ParentReportGroup.Nodes.Add(NewNode); //Add the Control to the tree

            SaveReportsToFile();

            if (OnReportBluePrintCreated != null)
            {
                OnReportBluePrintCreated(NewReportBluePrint);
            }

            return NewReportBluePrint;
        }

        public void DeleteReportBluePrint(ReportBluePrint reportBluePrintToDelete)
        {
            // Finds the owning group by scanning every group's blueprint list for this exact
            // object, removes the blueprint with its saved reports, and removes its node when the
            // owner has one, then saves.
            ReportGroup parentOfReportBluePrint = FindReportGroup(delegate(ReportGroup ReportGroupToCheck)
            {
                bool contains = false;
                foreach (ReportBluePrint rpt in ReportGroupToCheck.ReportBluePrints)
                {
                    if (rpt == reportBluePrintToDelete)
                    {
                        contains = true;
                    }
                }
                return contains;
            });

            parentOfReportBluePrint.ReportBluePrints.Remove(reportBluePrintToDelete);

            TreeNodeAdv parentReportGroupNode = FindNode(parentOfReportBluePrint, this.DisplayTree.Root);
            TreeNodeAdv reportBluePrintNode = FindNode(reportBluePrintToDelete, this.DisplayTree.Root);

            if (parentReportGroupNode != null)
            {
                parentReportGroupNode.Nodes.Remove(reportBluePrintNode);
            }
            SaveReportsToFile();
        }




        public void CopyReportBluePrint(ReportBluePrint ReportBluePrintToCopy)
        {

            // Puts a copy with Copy appended to its name directly after the source in the same
            // group. When the source has no owner or the owner is locked, the overload below
            // places it at the end of DefaultFolderToCreateReportsIn instead, and that overload
            // adds the suffix itself.
            ReportBluePrint Copy = new ReportBluePrint(ReportBluePrintToCopy);
            ReportGroup OwningReportGroup = FindParentReportGroup(ReportBluePrintToCopy);

            if (OwningReportGroup == null || OwningReportGroup.Locked) //Just Stuff it into Some Place.   This should never happen anyway
            {
                CopyReportBluePrint(this.DefaultFolderToCreateReportsIn, Copy);
                return;
            }
            else // Stuff it in the reportgroup holding the copied report blue print
            {
                Copy.DisplayName += " Copy";
                // Example: blueprints [a, b, c] and two folders; copying b (index 1) inserts the
                // copy at model index 2 and at node index 1 + 1 + 2 = 4, directly after b's node
                // at 3.
                Int32 SourceIndex = OwningReportGroup.ReportBluePrints.IndexOf(ReportBluePrintToCopy);
                if (SourceIndex == OwningReportGroup.ReportBluePrints.Count - 1)
                {
                    //last guy
                    OwningReportGroup.ReportBluePrints.Add(Copy);
                }
                else
                {
                    OwningReportGroup.ReportBluePrints.Insert(SourceIndex + 1, Copy);
                }


                TreeNodeAdv OwningTreeNode = FindNode(OwningReportGroup, this.DisplayTree.Root);
                TreeNodeAdv CopyTreeNode = BuildReportBluePrintNode(Copy);

                if (SourceIndex == OwningReportGroup.ReportBluePrints.Count - 1)
                {
                    OwningTreeNode.Nodes.Add(CopyTreeNode);
                }
                else
                {
                    OwningTreeNode.Nodes.Insert(SourceIndex + 1 + OwningReportGroup.ReportGroups.Count, CopyTreeNode);
                }
            }

            SaveReportsToFile();
        }

        public void CopyReportBluePrint(ReportGroup ReportGroupToPlaceReportBluePrintIn, ReportBluePrint ReportBluePrintToCopy)
        {
            // Copies into the given group, appends the Copy suffix to the name, and adds the node
            // after the group's other children.
            ReportBluePrint Copy = new ReportBluePrint(ReportBluePrintToCopy);
            Copy.DisplayName += " Copy";
            ReportGroupToPlaceReportBluePrintIn.ReportBluePrints.Add(Copy);

            TreeNodeAdv OwningTreeNode = FindNode(ReportGroupToPlaceReportBluePrintIn, this.DisplayTree.Root);
            TreeNodeAdv CopyTreeNode = BuildReportBluePrintNode(Copy);

            OwningTreeNode.Nodes.Add(CopyTreeNode); //Add to the bottom!

            SaveReportsToFile();
        }

        public void RenameNode(TreeNodeAdv Node, String NewName)
        {
            // Changes the display name on the model object, then the node text, then saves. Only
            // the exact types ReportGroup, ReportBluePrint and Report are accepted; any other Tag
            // throws before anything changes. The text is used as given, so empty or duplicate
            // names are accepted.
            if (Node.Tag == null)
            {
                throw new Exception("Node has no object associated with it");
            }

            System.Type TypeAssociatePwithNode = Node.Tag.GetType();



            if (TypeAssociatePwithNode.Equals(typeof(ReportGroup)))
            {
                ReportGroup BoundRptGroup = (ReportGroup)Node.Tag;
                BoundRptGroup.DisplayName = NewName;

            }
            else if (TypeAssociatePwithNode.Equals(typeof(ReportBluePrint)))
            {
                ReportBluePrint ReportBP = (ReportBluePrint)Node.Tag;
                ReportBP.DisplayName = NewName;
            }
            else if (TypeAssociatePwithNode.Equals(typeof(Report)))
            {
                Report BoundReport = (Report)Node.Tag;
                BoundReport.DisplayName = NewName;
            }
            else
            {
                throw new Exception("Unknown Type Associated with Object");
            }

            Node.Text = NewName;

            SaveReportsToFile();
        }

        public void AddReportGroup(TreeNodeAdv Container, ReportGroup ReportGroupToAdd)
        {
            // A null container means the root group and the control's root node. A node whose Tag
            // is not a ReportGroup throws before anything is added.
            ReportGroup ContainerObject = null;

            if (Container != null)
            {
                ContainerObject = Container.Tag as ReportGroup;
            }
            else
            {
                ContainerObject = RootReportGroup;
                Container = this.DisplayTree.Root;
            }

            if (ContainerObject == null)
            {
                throw new Exception("ReportGroup not Specified");
            }

            // Example: with folders [A, B] the list grows to three, so the node is inserted at
            // tree index 2, after B's node and before the first blueprint node.
            ContainerObject.ReportGroups.Add(ReportGroupToAdd);
            // Folder nodes come before blueprint nodes, so the new one goes after the last folder.
            Container.Nodes.Insert(ContainerObject.ReportGroups.Count - 1, BuildReportGroupNode(ReportGroupToAdd));

            SaveReportsToFile();
        }

        public void RemoveReportGroup(ReportGroup ReportGroupToRemove)
        {
            // Finds the group whose ReportGroups lists this exact folder. For a top-level folder
            // that is RootReportGroup, which has no node, so the node is removed from the
            // control's root instead.
            ReportGroup Parent = FindReportGroup(
                delegate(ReportGroup ReportGroupToCheck)
                {
                    bool found = false;

                    foreach (ReportGroup rptGrp in ReportGroupToCheck.ReportGroups)
                    {
                        if (rptGrp == ReportGroupToRemove)
                        {
                            found = true;
                        }
                    }

                    return found;
                });

            Parent.ReportGroups.Remove(ReportGroupToRemove);

            TreeNodeAdv ParentNode = FindNode(Parent, this.DisplayTree.Root);
            TreeNodeAdv GroupToRemove = FindNode(ReportGroupToRemove, this.DisplayTree.Root);

            if (ParentNode == null)
            {
                ParentNode = this.DisplayTree.Root;
            }

            ParentNode.Nodes.Remove(GroupToRemove);

            SaveReportsToFile();
        }

        /// <summary>
        /// ReportGroup where report blue print is to be stored in 
        /// ReportBluePrint to stick into Report Group
        /// </summary>
        /// <param name="ReportGroup"></param>
        /// <param name="ReportBluePrint"></param>
        public void AddReport(ReportGroup ReportGroup, ReportBluePrint ReportBluePrint)
        {
            // Appends the blueprint to the group and its node, saves, then raises
            // OnReportBluePrintOpened rather than OnReportBluePrintCreated.
            ReportGroup.ReportBluePrints.Add(ReportBluePrint);

            TreeNodeAdv ReportGroupTreeNode = FindNode(ReportGroup, this.DisplayTree.Root);
            ReportGroupTreeNode.Nodes.Add(BuildReportBluePrintNode(ReportBluePrint));

            SaveReportsToFile();

            if (OnReportBluePrintOpened != null)
            {
                OnReportBluePrintOpened(ReportBluePrint);
            }

        }

        public void AddReport(Report report)
        {
            // Attaches a saved report to the blueprint named by report.BluePrint, which must
            // already have a node, as the found node is used directly. The blueprint node is
            // expanded so the new child shows.
            report.BluePrint.SavedReports.Add(report);
            TreeNodeAdv ReportBlueNode = FindNode(report.BluePrint, this.DisplayTree.Root);
            ReportBlueNode.Expanded = true;
            ReportBlueNode.Nodes.Add(BuildReportNode(report));

            SaveReportsToFile();
        }
        #endregion

        #region Private Helper Methods

        private TreeNodeAdv FindReportBlueNode(ReportBluePrint reportBluePrint, TreeNodeAdv startNode)
        {

            // Searches the children of startNode, or the top-level nodes when startNode is null,
            // testing each node before descending into it; startNode itself is never tested.
            // Returns the first node whose Tag is the same object, or null.
            TreeNodeAdvCollection nodesToLookThrough;
            if (startNode == null)
            {
                nodesToLookThrough = DisplayTree.Nodes;
            }
            else
            {
                nodesToLookThrough = startNode.Nodes;
            }

            foreach (TreeNodeAdv node in nodesToLookThrough)
            {
                if (node.Tag == reportBluePrint)
                {
                    return node;
                }
                TreeNodeAdv retVal = FindReportBlueNode(reportBluePrint, node);
                if (retVal != null)
                {
                    return retVal;
                }
            }
            return null;
        }

        private void DrawReportTree()
        {
            // Rebuilds the whole control from RootReportGroup, with repainting suspended between
            // BeginUpdate and EndUpdate. The root group gets no node; its folders, then any
            // blueprints it holds directly, become top-level nodes.
            this.DisplayTree.BeginUpdate();

            this.DisplayTree.Nodes.Clear();

            foreach (ReportGroup RptGroup in this.RootReportGroup.ReportGroups)
            {
                this.DisplayTree.Root.Nodes.Add(BuildReportGroupNode(RptGroup));
            }

            foreach (ReportBluePrint BluePrint in this.RootReportGroup.ReportBluePrints)
            {
                this.DisplayTree.Root.Nodes.Add(BuildReportBluePrintNode(BluePrint));
            }

            this.DisplayTree.EndUpdate();
        }

        private TreeNodeAdv BuildReportGroupNode(ReportGroup ReportGroup)
        {
            // Builds a folder node and, recursively, its whole subtree: subfolders first, then
            // blueprints, the order the index arithmetic in this class depends on. A null or empty
            // name shows New Folder in the tree while the model name stays empty. The model's
            // Expanded flag sets the node state, and ToolTipDescription becomes the help text when
            // present.
            string DisplayText = ReportGroup.DisplayName;

            if (DisplayText == null || DisplayText == String.Empty)
            {
                DisplayText = "New Folder";
            }

            TreeNodeAdv retVal = new TreeNodeAdv()
            {
                Tag = ReportGroup,
                Text = DisplayText,
                Expanded = ReportGroup.Expanded,
                LeftImageIndices = new int[] {FOLDER_IMAGE_INDEX}
            };

            if (!ReportGroup.Expanded)
            {
                retVal.CollapseAll();
            }

            if (!String.IsNullOrEmpty(ReportGroup.ToolTipDescription))
            {
                retVal.HelpText = ReportGroup.ToolTipDescription;
            }

            foreach (ReportGroup ReportGroupObject in ReportGroup.ReportGroups)
            {
                retVal.Nodes.Add(BuildReportGroupNode(ReportGroupObject));
            }

            foreach (ReportBluePrint ReportBluePrintObject in ReportGroup.ReportBluePrints)
            {
                retVal.Nodes.Add(BuildReportBluePrintNode(ReportBluePrintObject));
            }

            return retVal;
        }

        private TreeNodeAdv BuildReportBluePrintNode(ReportBluePrint ReportBluePrint)
        {
            // Builds a blueprint node with one child per saved report. The node starts collapsed
            // and is expanded only when the model says so, and ShortDescription becomes the help
            // text. An empty name shows New Report without changing the model.
            string DisplayText = ReportBluePrint.DisplayName;

            if (DisplayText == null || DisplayText == String.Empty)
            {
                DisplayText = "New Report";
            }

            TreeNodeAdv retVal = new TreeNodeAdv()
            {
                Tag = ReportBluePrint,
                Text = DisplayText,
                Expanded = false,
                LeftImageIndices = new int[] {REPORT_IMAGE_INDEX}
            };

            if (ReportBluePrint.Expanded)
            {
                retVal.Expand();
            }
            else
            {
                retVal.CollapseAll();
            }

            if (!String.IsNullOrEmpty(ReportBluePrint.ShortDescription))
            {
                retVal.HelpText = ReportBluePrint.ShortDescription;
            }

            foreach (Report UserGeneratedReport in ReportBluePrint.SavedReports)
            {
                retVal.Nodes.Add(BuildReportNode(UserGeneratedReport));
            }

            return retVal;
        }

        private TreeNodeAdv BuildReportNode(Report Report)
        {
            // Saved-report nodes are leaves and show DisplayName as is, with no placeholder for an
            // empty name.
            TreeNodeAdv retVal = new TreeNodeAdv()
            {
                Tag = Report,
                Text = Report.DisplayName,
                Expanded = false,
                LeftImageIndices = new Int32[] {PARAMETERS_IMAGE_INDEX}
            };

            if (!String.IsNullOrEmpty(Report.ShortDescription))
            {
                retVal.HelpText = Report.ShortDescription;
            }


            return retVal;
        }

        private void AddNodeToNode(TreeNodeAdv ParentNode, TreeNodeAdv NewNode)
        {
            // Adds under ParentNode, or as a top-level node when ParentNode is null.
            if (ParentNode != null)
            {
                ParentNode.Nodes.Add(NewNode);
            }
            else
            {
                this.DisplayTree.Nodes.Add(NewNode);
            }
        }

        #region Helper Methods For Anonymous Delegate Searches
        /// <summary>
        /// Predicate types for the model searches; the anonymous methods in this class are passed
        /// as these.
        /// </summary>
        private delegate bool IsReportBluePrint(ReportBluePrint ReportBluePrint);
        private delegate bool IsReportGroup(ReportGroup ReportGroup);
        #endregion
        private ReportGroup FindReportGroup(IsReportGroup ReportGroupFunc)
        {
            // Searches from RootReportGroup, so the root itself is tested first.
            return FindReportGroupRecursive(RootReportGroup, ReportGroupFunc);
        }



        /// <summary>
        /// Depth First Search
        /// </summary>
        /// <param name="ReportGroupToSearch"></param>
        /// <param name="ReportGroupFunc"></param>
        /// <returns></returns>
        private ReportGroup FindReportGroupRecursive(ReportGroup ReportGroupToSearch, IsReportGroup ReportGroupFunc)
        {
            // Returns the first group, in pre-order with children in list order, for which the
            // predicate holds, or null. Blueprints are not visited directly; predicates inspect
            // them through each group's lists.
            if (ReportGroupFunc(ReportGroupToSearch))
            {
                return ReportGroupToSearch;
            }
            else
            {
                foreach (ReportGroup InnerReportGroup in ReportGroupToSearch.ReportGroups)
                {
                    ReportGroup temp = FindReportGroupRecursive(InnerReportGroup, ReportGroupFunc);
                    if (temp != null)
                    {
                        return temp;
                    }
                }
            }

            return null;
        }

        private ReportBluePrint FindReportBluePrint(IsReportBluePrint ReportBluePrintFunc)
        {
            // Searches the whole model from RootReportGroup.
            return FindReportBluePrintRecursive(RootReportGroup, ReportBluePrintFunc);
        }

        private ReportBluePrint FindReportBluePrintRecursive(
            ReportGroup ReportGroupToSearchIn, IsReportBluePrint ReportBluePrintFunc)
        {
            // Tests every blueprint held directly by the group before descending into its
            // subfolders, which are searched in list order.
            foreach (ReportBluePrint RptBlue in ReportGroupToSearchIn.ReportBluePrints)
            {
                if (ReportBluePrintFunc(RptBlue))
                {
                    return RptBlue;
                }
            }

            foreach (ReportGroup RptGrp in ReportGroupToSearchIn.ReportGroups)
            {
                ReportBluePrint temp = FindReportBluePrintRecursive(RptGrp, ReportBluePrintFunc);
                if (temp != null)
                {
                    return temp;
                }
            }

            return null;
        }

        #region Public Helper Methods

        /// <summary>
        /// Returns null if ReportGroup passed is a Root ReportGroup
        /// This method will never return a null set if ReportGroup is 
        /// a child. So it is safe to assume that no null value means that parameter
        /// ReportGroup is a Child of a ReportGroup.
        /// </summary>
        /// <param name="ChildReportGroup"></param>
        /// <returns></returns>
        public ReportGroup FindParentReportGroup(ReportGroup ChildReportGroup)
        {
            // Tests each group's direct subfolders for this exact object. For either top-level
            // folder the answer is RootReportGroup, which is locked and has no node; a folder not
            // in the model gives null.
            return FindReportGroup(
                delegate(ReportGroup ReportGroupToCheck)
                {
                    foreach (ReportGroup RptGroup in ReportGroupToCheck.ReportGroups)
                    {
                        if (RptGroup == ChildReportGroup)
                        {
                            return true;
                        }
                    }

                    return false;
                });
        }

        public ReportGroup FindParentReportGroup(ReportBluePrint ChildReportBluePrint)
        {
            // Returns the group whose blueprint list holds this exact object, or null when no
            // group does.
            return FindReportGroup(
                delegate(ReportGroup ReportGroupToCheck)
                {
                    foreach (ReportBluePrint RptBP in ReportGroupToCheck.ReportBluePrints)
                    {
                        if (RptBP == ChildReportBluePrint)
                        {
                            return true;
                        }
                    }

                    return false;
                });
        }

        public void ReplaceReportBluePrint(ReportBluePrint oldReportBluePrint, ReportBluePrint reportBluePrint)
        {
            // Puts reportBluePrint where oldReportBluePrint was, in model and tree. Example: with
            // two folders and the old blueprint at model index 1, the new node goes in at node
            // index 3, the old node shifts to 4 and is then removed by reference. An old blueprint
            // without a parent leads to appending the new one to DefaultFolderToCreateReportsIn.
            var ParentOfReportBluePrint = FindParentReportGroup(oldReportBluePrint);

            if (ParentOfReportBluePrint != null)
            {
                var index = ParentOfReportBluePrint.ReportBluePrints.IndexOf(oldReportBluePrint);
                // Inserted before removing, so the old blueprint moves to index + 1 and Remove by
                // reference takes it out, leaving the new one at the old index.
                ParentOfReportBluePrint.ReportBluePrints.Insert(index, reportBluePrint);
                ParentOfReportBluePrint.ReportBluePrints.Remove(oldReportBluePrint);

                TreeNodeAdv parent = FindNode(ParentOfReportBluePrint, this.DisplayTree.Root);
                TreeNodeAdv newNode = BuildReportBluePrintNode(reportBluePrint);
                TreeNodeAdv oldNode = FindNode(oldReportBluePrint, this.DisplayTree.Root);
                parent.Nodes.Insert(index + ParentOfReportBluePrint.ReportGroups.Count, newNode);
                parent.Nodes.Remove(oldNode);
            }
            else
            {
                DefaultFolderToCreateReportsIn.ReportBluePrints.Add(reportBluePrint);
                var TreeNode = FindNode(DefaultFolderToCreateReportsIn, this.DisplayTree.Root);
                TreeNode.Nodes.Add(BuildReportBluePrintNode(reportBluePrint));
            }

            SaveReportsToFile();
        }

        public ReportGroup FindReportGroupByDisplayName(String displayName)
        {
            // Returns the first group, root included, whose name equals the argument exactly and
            // case-sensitively, or null. displayName must not be null, as Equals is called on it.
            return FindReportGroup(delegate(ReportGroup testReportGroup) { return displayName.Equals(testReportGroup.DisplayName); });
        }

        /// <summary>
        /// persists the reports to file!
        /// </summary>
        public void Save()
        {
            // Public way to write both top-level groups, including the expansion sync that
            // SaveReportsToFile performs first.
            this.SaveReportsToFile();
        }
        #endregion

        #endregion
    }
}
