/*
 * Shows report results in a grouping grid, fetching them one page at a time and keeping the active
 * report's field settings in step with the grid. DisplayReportAsync checks the fields and reruns
 * the totals, then starts the background worker; DoWork runs the query with SKIP and MAXRECORDS
 * taken from the current page; RunWorkerCompleted binds the returned DataTable and calls
 * PrepareGridGroupingControlForDisplay, which rebuilds formats, summaries, visible columns, sorts
 * and groups from the report. When the user sorts or groups in full mode, the Changing handlers
 * first write the change into the report's DisplayFields, then rerun the query and pump messages
 * until SortingComplete marks the grid rebuilt. The _addingGroups and _addingSorts flags mute
 * those handlers while the control itself changes the grid. The page-slot labels, the rotate
 * arrows and the mode toggle all feed currentPage or RowsPerPage into that same rerun path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using Syncfusion.Collections;
using Syncfusion.Runtime;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Grouping;
using System.Data.SqlClient;
using PriraVik.Data.Reporting;
using PriraVik.Data.Database;
using System.ComponentModel;

namespace PriraVik.FlatFileTool.ReportView
{
    public partial class GridControl : UserControl
    {
        #region properties
        #region publicproperties

        /// <summary>
        /// Raised with the report once its results are bound: from RunWorkerCompleted after every
        /// background run, and from DisplayReport only when the report has display fields.
        /// </summary>
        public delegate void OnReportFinishedRunningHandler(Report finishedReport);
        public event OnReportFinishedRunningHandler OnReportFinishedRunning;

        /// <summary>
        /// Raised from VisibleColumns.Changed, so listeners see a column change after the grid has
        /// applied it.
        /// </summary>
        public delegate void OnColumnsChangingHandler(object sender, ListPropertyChangedEventArgs e);
        public event OnColumnsChangingHandler OnColumnsChanging;

        /// <summary>
        /// Raised from GroupedColumns.Changed before any totals rerun, including when the control
        /// itself rebuilds the groups.
        /// </summary>
        public delegate void OnGroupChangingHandler(object sender, ListPropertyChangedEventArgs e);
        public event OnGroupChangingHandler OnGroupChanging;

        /// <summary>
        /// toggleReportMode moves between QUICK and FULL; FULL pages through the results
        /// RowsPerPage rows at a time and shows the page controls, while QUICK shows one batch and
        /// hides them.
        /// </summary>
        public enum ReportMode
        {
            QUICK,
            FULL,
            SAVING_RESULTS
        };

        /// <summary>
        /// Width of one block of page-number labels; the rotate arrows move the labels a whole
        /// block at a time.
        /// </summary>
        private const int numPageSlots = 5;
        private Connection activeConn = null;
        private Report activeReport = null;
        /// <summary>
        /// True when no grid rebuild is pending, and read and written under lock(this). The group
        /// and sort Changing handlers set it to false before their rerun. SortingComplete sets it
        /// back to true, which ends their wait loops. While it is false the QueryAllow handlers
        /// refuse new drags, sorts and groupings.
        /// </summary>
        private bool _updatingGridComplete = true;
        private bool _isInReportDesigner = false;
        /// <summary>
        /// Grid index of the grouped column that is being removed, or -1 when there is none;
        /// AddGroupingColumns puts _scdBeingRemoved back at this index.
        /// </summary>
        private int _scdBeingRemovedIndex = -1;
        /// <summary>
        /// Page size that DoWork uses for SKIP and MAXRECORDS; toggleReportMode replaces it through
        /// RowsPerPage.
        /// </summary>
        private int _rowsPerPage = 1000;
        /// <summary>
        /// Descriptor the user is adding to the sorted or grouped columns during a rerun;
        /// AddSortingColumns and AddGroupingColumns skip any descriptor equal to it.
        /// </summary>
        private SortColumnDescriptor _scdBeingInserted = null;
        private SortColumnDescriptor _scdBeingRemoved = null;
        /// <summary>
        /// Tells RunWorkerCompleted to call SortingComplete; it is set to true only around the
        /// rerun in the two Changing handlers.
        /// </summary>
        private bool _fireSortingComplete = false;
        /// <summary>
        /// Sorted column being removed, and its former grid index; AddSortingColumns adds it back
        /// at that index while rebuilding.
        /// </summary>
        private SortColumnDescriptor _sortBeingRemoved = null;
        private int _sortBeingRemovedIndex = -1;
        /// <summary>
        /// Setting true sets the base layout's RowCount to 1 and false sets it to 2, from the three
        /// rows the designer lays out (quick-view bar, grid, navigation).
        /// </summary>
        public bool IsInReportDesigner
        {
            get { return _isInReportDesigner; }
            set { 
                if(value) tableLayoutPanel_Base.RowCount = 1;
                else tableLayoutPanel_Base.RowCount = 2;
                _isInReportDesigner = value; 
            }
        }
        
        public GridGroupingControl SyncfusionGrid
        {
            get { return GridGroupingControl_Grid; }
        }
        #endregion
        
        #region privateproperties

        /// <summary>
        /// True while AddSortingColumns rebuilds SortedColumns, so SortedColumns_Changing ignores
        /// those edits.
        /// </summary>
        private bool _addingSorts = false;
        /// <summary>
        /// True while the control itself changes the grid: unbinding, rebuilding the groups, or a
        /// mode toggle or page change that is in progress. While it is set, both Changing handlers
        /// return at once and GroupedColumns_Changed skips its totals rerun.
        /// </summary>
        private bool _addingGroups = false;
        private ReportMode _currentMode = ReportMode.QUICK;
        /// <summary>
        /// Tells RunWorkerCompleted to call ToggleReportModeComplete once the run started by
        /// toggleReportMode has finished.
        /// </summary>
        private bool _fireToggleReportModeComplete = false;
        /// <summary>
        /// Created by the first StartMarqueeProgressUpdate and reused after that;
        /// StopMarqueeProgressUpdate needs it to exist.
        /// </summary>
        private Timer _marqueeTimer = null;
        private int _marqueeProgress = 0;
        /// <summary>
        /// Zero-based page now shown. DoWork turns it into SKIP, for example page 2 with 1000 rows
        /// per page skips 2000 rows.
        /// </summary>
        private int currentPage = 0;
        /// <summary>
        /// Zero-based index of the final page, set by calculatePages from the report's TOTALROWS.
        /// </summary>
        private int lastPage = 0;
        /// <summary>
        /// Block of page numbers the five slot labels show; block 2 shows pages 11 to 15, numbered
        /// from 1.
        /// </summary>
        private int pageRotatorIndex = 0;
        private int maxPageRotatorIndex = 0;
        /// <summary>
        /// Tells RunWorkerCompleted to call SelectPageComplete once the run started by selectPage
        /// has finished.
        /// </summary>
        private bool _fireSelectPageComplete = false;
        /// <summary>
        /// Button captions saved before "Please Wait..." is shown; ToggleReportModeComplete and
        /// SelectPageComplete put them back.
        /// </summary>
        private string _oldTopText;
        private string _oldBottomText;
        #endregion

        #endregion

        /// <summary>
        /// Builds the designer controls, starts in quick-view layout and wires the worker, the
        /// context menu and the grid's column-list and query events.
        /// </summary>
        public GridControl()
        {
            InitializeComponent();

            // The mode is set before updateModeUIComponentProperties, so the buttons and page
            // controls start in the quick-view layout.
            this._currentMode = ReportMode.QUICK;
            updateModeUIComponentProperties();

            // ProgressChanged only copies the timer's marquee value into the bar; the animation
            // itself comes from _marqueeTimer.
            this.BackgroundWorker_RunReport.WorkerReportsProgress = true;
            this.BackgroundWorker_RunReport.ProgressChanged += new ProgressChangedEventHandler(HandleProgressChanged);
            this.BackgroundWorker_RunReport.DoWork += new DoWorkEventHandler(this.BackgroundWorker_RunReport_DoWork);
            this.BackgroundWorker_RunReport.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.BackgroundWorker_RunReport_RunWorkerCompleted);

            // Both menu items also store Expanded on the active report, so
            // PrepareGridGroupingControlForDisplay gives the grid the same expanded or collapsed
            // state after each rerun.
            ContextMenu cMenu = new ContextMenu();
            cMenu.MenuItems.Add(new MenuItem("Expand All", delegate(object sender, EventArgs args)
            {
                activeReport.Expanded = true;
                GridGroupingControl_Grid.Table.ExpandAllGroups();
                GridGroupingControl_Grid.Table.ExpandAllRecords();
            }));
            cMenu.MenuItems.Add(new MenuItem("Collapse All", delegate(object sender, EventArgs args)
            {
                activeReport.Expanded = false;
                GridGroupingControl_Grid.Table.CollapseAllRecords();
                GridGroupingControl_Grid.Table.CollapseAllGroups();  
            }));


            // The Changing handlers copy the user's grouping and sorting into the report's
            // DisplayFields before the grid applies it; the Changed handlers pass events on and
            // refresh totals.
            GridGroupingControl_Grid.TableDescriptor.GroupedColumns.Changing += new ListPropertyChangedEventHandler(GroupedColumns_Changing);
            GridGroupingControl_Grid.TableDescriptor.GroupedColumns.Changed += new ListPropertyChangedEventHandler(GroupedColumns_Changed);
            GridGroupingControl_Grid.TableDescriptor.VisibleColumns.Changed += new ListPropertyChangedEventHandler(VisibleColumns_Changed);
            GridGroupingControl_Grid.TableDescriptor.SortedColumns.Changing += new ListPropertyChangedEventHandler(SortedColumns_Changing);
            GridGroupingControl_Grid.TableControl.QueryAllowGroupByColumn += new GridQueryAllowGroupByColumnEventHandler(TableControl_QueryAllowGroupByColumn);
            GridGroupingControl_Grid.TableControl.QueryAllowSortColumn += new GridQueryAllowSortColumnEventHandler(TableControl_QueryAllowSortColumn);
            GridGroupingControl_Grid.TableControlQueryAllowDragColumn += new GridQueryAllowDragColumnEventHandler(GridGroupingControl_Grid_TableControlQueryAllowDragColumn);
            GridGroupingControl_Grid.QueryCustomSummary += new GridQueryCustomSummaryEventHandler(GridGroupingControl_Grid_QueryCustomSummary);
            GridGroupingControl_Grid.ContextMenu = cMenu;
        }
        
        /// <summary>
        /// The three QueryAllow handlers veto column drags, sorts and groupings while a grid
        /// rebuild is pending, so no second rerun starts inside the first one's wait loop.
        /// </summary>
        void GridGroupingControl_Grid_TableControlQueryAllowDragColumn(object sender, GridQueryAllowDragColumnEventArgs e)
        {
            bool updatingGridComplete;
            lock (this) { updatingGridComplete = this._updatingGridComplete; }
            if (!updatingGridComplete)
            {
                e.AllowDrag = false;
            }
        }

        void TableControl_QueryAllowSortColumn(object sender, GridQueryAllowSortColumnEventArgs e)
        {
            bool updatingGridComplete;
            lock (this) { updatingGridComplete = this._updatingGridComplete; }
            if (!updatingGridComplete)
            {
                e.AllowSort = false;
            }
        }

        void TableControl_QueryAllowGroupByColumn(object sender, GridQueryAllowGroupByColumnEventArgs e)
        {
            bool updatingGridComplete;
            lock (this) { updatingGridComplete = this._updatingGridComplete; }
            if (!updatingGridComplete)
            {
                e.AllowGroupByColumn = false;
            }
        }

        /// <summary>
        /// Copies a grouping change made in the grid into the active report's DisplayFields, then
        /// reruns the query in full mode. Because this runs on Changing, the grid has not yet
        /// applied the change when the fields are updated.
        /// </summary>
        private void GroupedColumns_Changing(object sender, ListPropertyChangedEventArgs e)
        {
            if (_addingGroups) return;

            // For Clear, every field's sort is reset. Each column still listed in GroupedColumns
            // (the grid has not cleared them yet) gets its direction and a GroupOrder numbered
            // from 0.
            if (e.Action == ListPropertyChangedType.Clear)
            {
                GridTableDescriptor td = this.SyncfusionGrid.TableDescriptor;
                List<DisplayField> displayFields = this.activeReport.DisplayFields;
                foreach (DisplayField df in displayFields)
                {
                    df.SortOrder = Int32.MaxValue;
                    df.SortType = SortTypes.None;
                }

                int index = 0;

                foreach (SortColumnDescriptor scd in td.GroupedColumns)
                {
                    DisplayField f = this.activeReport.DisplayFields.Find(
                            delegate(DisplayField match)
                            {
                                return match.Column.DisplayName == scd.Name;
                            });
                    if (f != null)
                    {
                        f.Group = (scd.SortDirection == System.ComponentModel.ListSortDirection.Descending ?    SortTypes.Descending : SortTypes.Ascending);
                        f.GroupOrder = index++;
                    }
                }
            }

            if (e.Action == ListPropertyChangedType.Add || e.Action == ListPropertyChangedType.Remove || e.Action==ListPropertyChangedType.Insert || e.Action == ListPropertyChangedType.Set)
            {
                SortColumnDescriptor scd = e.Item as SortColumnDescriptor;
                // An item that is not a SortColumnDescriptor, or that matches no display field by
                // display name, leaves the report untouched and starts no rerun.
                if (scd == null) return;
                DisplayField changingField = this.activeReport.DisplayFields.Find(
                    delegate(DisplayField match)
                    {
                        return match.Column.DisplayName == scd.Name;
                    });
                
                if (changingField == null) return;

                // For Set, the field is given the direction opposite to the descriptor's current
                // SortDirection.
                if (e.Action == ListPropertyChangedType.Set)
                {
                    changingField.Group = (scd.SortDirection == System.ComponentModel.ListSortDirection.Descending ? SortTypes.Ascending : SortTypes.Descending);
                }
                else if (e.Action == ListPropertyChangedType.Add)
                {
                    // A newly grouped field loses its sort settings and takes the current count of
                    // GroupFields as its GroupOrder.
                    changingField.Group = (scd.SortDirection == System.ComponentModel.ListSortDirection.Descending ? SortTypes.Descending : SortTypes.Ascending);
                    changingField.GroupOrder = this.activeReport.GroupFields.Count;
                    changingField.SortType = SortTypes.None;
                    changingField.SortOrder = DisplayField.ORDER_NOT_SPECIFIED;
                }
                else if (e.Action == ListPropertyChangedType.Insert)
                {
                    // Insert makes room by moving later groups down. For example, inserting at
                    // index 1 when the fields have GroupOrder 1, 2 and 3 moves 2 and 3 to 3 and 4,
                    // and the new field takes GroupOrder 2.
                    foreach (DisplayField df in this.activeReport.GroupFields)
                    {
                        if (df != changingField && df.Group != SortTypes.None 
                            && df.GroupOrder > e.Index)
                        {
                            df.GroupOrder += 1;
                        }
                    }
                    changingField.Group = (scd.SortDirection == System.ComponentModel.ListSortDirection.Descending ? SortTypes.Descending : SortTypes.Ascending);
                    changingField.GroupOrder = e.Index + 1;
                    changingField.SortType = SortTypes.None;
                    changingField.SortOrder = DisplayField.ORDER_NOT_SPECIFIED;

                }
                else if (e.Action == ListPropertyChangedType.Remove)
                {
                    // Remembers the descriptor and its index, so that AddGroupingColumns can show
                    // it in place until the grid removes it. Later groups then move up by one;
                    // removing GroupOrder 2 from 1, 2, 3 turns 3 into 2.
                    _scdBeingRemoved = scd;
                    _scdBeingRemovedIndex = e.Index;
                    int displayFieldGroupOrder = changingField.GroupOrder;
                    changingField.Group = changingField.SortType = SortTypes.None;
                    changingField.GroupOrder = changingField.SortOrder = DisplayField.ORDER_NOT_SPECIFIED;

                    foreach (DisplayField df in this.activeReport.GroupFields)
                    {
                        if (df.Group != SortTypes.None 
                            && df.GroupOrder > displayFieldGroupOrder)
                        {
                            df.GroupOrder -= 1;
                        }
                    }
                }

                // In full mode the data is paged on the server, so a grouping change needs a fresh
                // query; it starts again from page 0 with both toggle buttons locked.
                if (_currentMode == ReportMode.FULL)
                {
                    if (e.Action == ListPropertyChangedType.Add || e.Action == ListPropertyChangedType.Insert)
                    {
                        _scdBeingInserted = scd;
                    }

                    currentPage = 0;
                    btnReportModeToggleBottom.Text = "Please Wait...";
                    btnReportModeToggleTop.Text = "Please Wait...";
                    btnReportModeToggleBottom.Enabled = false;
                    btnReportModeToggleTop.Enabled = false;
                    this.Cursor = Cursors.WaitCursor;
                    btnReportModeToggleBottom.Update();
                    btnReportModeToggleTop.Update();

                    // Marks the rebuild as pending. RunWorkerCompleted will call SortingComplete,
                    // which sets _updatingGridComplete back to true.
                    _fireSortingComplete = true;
                    lock (this) { _updatingGridComplete = false; }

                    StartMarqueeProgressUpdate();
                    // Expanded is forced to false for the rerun, so
                    // PrepareGridGroupingControlForDisplay collapses the rebuilt grid; the
                    // report's own value is put back afterwards for later runs.
                    bool displayGroupsAndRecordsExpanded = this.activeReport.Expanded;
                    this.activeReport.Expanded = false;
                    // When a background run starts, this handler does not return until
                    // RunWorkerCompleted has rebuilt the grid. It pumps messages every 100 ms so
                    // the worker's completion and the marquee timer can run on this thread.
                    if (updateDataGrid())
                    {
                        bool complete = false;

                        lock (this) { complete = _updatingGridComplete; }
                        while (!complete)
                        {
                            System.Threading.Thread.Sleep(100);
                            System.Windows.Forms.Application.DoEvents();

                            lock (this) { complete = _updatingGridComplete; }
                        }
                    }
                    else
                    {
                        // No run was started, for example because the report has no usable fields
                        // or the worker was busy, so the pending flag is cleared here to let the
                        // grid accept changes again.
                        lock (this) { _updatingGridComplete = true; }
                    }
                    this.activeReport.Expanded = displayGroupsAndRecordsExpanded;
                    
                    // Slots are re-enabled before updatePageControls renumbers them for page 0,
                    // which disables the empty and current slots again.
                    enableAllPageSlots();
                    updatePageControls();
                    StopMarqueeProgressUpdate();

                    _fireSortingComplete = false;
                    btnReportModeToggleBottom.Text = "Show Quick View";
                    btnReportModeToggleTop.Text = "Show Quick View";
                    this.Cursor = Cursors.Default;
                    btnReportModeToggleBottom.Enabled = true;
                    btnReportModeToggleTop.Enabled = true;

                    // Clears the pending-change markers, so later rebuilds from paging or mode
                    // toggles do not skip or re-add these descriptors.
                    this._scdBeingInserted = null;
                    this._scdBeingRemoved = null;
                    this._scdBeingRemovedIndex = -1; 
                }
            }
        }

        /// <summary>
        /// Copies a sort change made in the grid into the active report's DisplayFields, then
        /// reruns the query in full mode. It also stays quiet while the control is rebuilding
        /// groups.
        /// </summary>
        public void SortedColumns_Changing(object sender, ListPropertyChangedEventArgs e)
        {
            if (_addingGroups || _addingSorts) return;

            // For Clear, every field's sort is reset, then the columns still listed in
            // SortedColumns get their direction back and a SortOrder numbered from 0.
            if (e.Action == ListPropertyChangedType.Clear)
            {
                GridTableDescriptor td = this.SyncfusionGrid.TableDescriptor;
                List<DisplayField> displayFields = this.activeReport.DisplayFields;
                foreach (DisplayField df in displayFields)
                {
                    df.SortOrder = Int32.MaxValue;
                    df.SortType = SortTypes.None;
                }

                int index = 0;

                foreach (SortColumnDescriptor scd in td.SortedColumns)
                {
                    DisplayField f = this.activeReport.DisplayFields.Find(
                            delegate(DisplayField match)
                            {
                                return match.Column.DisplayName == scd.Name;
                            });
                    if (f != null)
                    {
                        f.SortType = (scd.SortDirection == System.ComponentModel.ListSortDirection.Descending ? SortTypes.Descending : SortTypes.Ascending);
                        f.SortOrder = index++;
                    }
                }
            }

            if (e.Action == ListPropertyChangedType.Add || e.Action == ListPropertyChangedType.Insert || e.Action == ListPropertyChangedType.Set || e.Action == ListPropertyChangedType.Remove)
            {
                SortColumnDescriptor scd = e.Item as SortColumnDescriptor;
                if (scd == null) return;
                DisplayField changingField = this.activeReport.DisplayFields.Find(
                    delegate(DisplayField match)
                    {
                        return match.Column.DisplayName == scd.Name;
                    });
                
                if (changingField == null) return;

                if (e.Action == ListPropertyChangedType.Set)
                {
                    // For Set, the field is given the direction opposite to the descriptor's
                    // current SortDirection.
                    changingField.SortType = scd.SortDirection == System.ComponentModel.ListSortDirection.Descending ? SortTypes.Ascending : SortTypes.Descending;
                }
                else if (e.Action == ListPropertyChangedType.Add || e.Action == ListPropertyChangedType.Insert)
                {
                    changingField.SortType = scd.SortDirection == System.ComponentModel.ListSortDirection.Descending ? SortTypes.Descending : SortTypes.Ascending;
                    // Only Ctrl with no other modifier key counts, because ModifierKeys is
                    // compared for equality. Fields without a sort count as -1 in the Max; for
                    // SortOrders 0, 1 and MaxValue the new key gets 2, and with no sorted fields
                    // it gets 0.
                    if (Control.ModifierKeys == Keys.Control)
                    {   //user holding ctrl adds a secondary sort
                        //find largest SortOrder already used, add 1 to it, and assign it to secondary sort field
                        changingField.SortOrder = 1 + activeReport.DisplayFields.Max(df => {if (df.SortOrder == Int32.MaxValue) return -1; return df.SortOrder; });
                    }
                    else
                    {   //user is replacing any previous sort
                        // A plain click makes this field the only sort key, at SortOrder 0.
                        changingField.SortOrder = 0;
                        foreach(DisplayField df in this.activeReport.DisplayFields)
                        {   //clear any other sort active fields
                            if (df != changingField && df.SortType != SortTypes.None)
                            {
                                df.SortType = SortTypes.None;
                                df.SortOrder = Int32.MaxValue;
                            }
                        }
                    }
                }
                else if (e.Action == ListPropertyChangedType.Remove)
                {
                    // When no other field has a higher SortOrder, the removed key was the last
                    // one, so no rerun is started.
                    int removedSortOrder = changingField.SortOrder;
                    changingField.SortType = SortTypes.None;
                    changingField.SortOrder = Int32.MaxValue;
                    if (!activeReport.DisplayFields.Exists( df => df.SortOrder != Int32.MaxValue && df.SortOrder > removedSortOrder ) ) return;
                }
                

                // In full mode the query runs again from page 0, because the sort order is applied
                // when the page is fetched.
                if (_currentMode == ReportMode.FULL)
                {
                    if (e.Action == ListPropertyChangedType.Add || e.Action == ListPropertyChangedType.Insert)
                    {
                        _scdBeingInserted = scd;
                    }
                    // Remembers the sorted column being removed and its index, so
                    // AddSortingColumns can put it back until the grid removes it.
                    if (e.Action == ListPropertyChangedType.Remove)
                    {
                        _sortBeingRemoved = scd;
                        _sortBeingRemovedIndex = e.Index;
                    }

                    currentPage = 0;
                    btnReportModeToggleBottom.Text = "Please Wait...";
                    btnReportModeToggleTop.Text = "Please Wait...";
                    btnReportModeToggleBottom.Enabled = false;
                    btnReportModeToggleTop.Enabled = false;
                    this.Cursor = Cursors.WaitCursor;
                    btnReportModeToggleBottom.Update();
                    btnReportModeToggleTop.Update();

                    _fireSortingComplete = true;
                    lock (this) { _updatingGridComplete = false; }

                    StartMarqueeProgressUpdate();
                    // Same wait loop as the grouping handler: it pumps messages every 100 ms until
                    // SortingComplete marks the rebuild done.
                    if (updateDataGrid())
                    {
                        bool complete = false;

                        lock (this) { complete = _updatingGridComplete; }
                        while (!complete)
                        {
                            System.Threading.Thread.Sleep(100);
                            System.Windows.Forms.Application.DoEvents();

                            lock (this) { complete = _updatingGridComplete; }
                        }
                    }
                    else
                    {
                        lock (this) { _updatingGridComplete = true; }
                    }
                    enableAllPageSlots();
                    updatePageControls();
                    StopMarqueeProgressUpdate();

                    _fireSortingComplete = false;
                    _updatingGridComplete = true;
                    btnReportModeToggleBottom.Text = "Show Quick View";
                    btnReportModeToggleTop.Text = "Show Quick View";
                    this.Cursor = Cursors.Default;
                    btnReportModeToggleBottom.Enabled = true;
                    btnReportModeToggleTop.Enabled = true;

                    this._scdBeingInserted = null;
                    this._sortBeingRemoved = null;
                    this._sortBeingRemovedIndex = -1;
                }
            }
        }

        /// <summary>
        /// The bottom button's Enabled state stores this setting. Setting it also shows or hides
        /// both toggle buttons and the whole navigation pane; a value equal to the current one
        /// changes nothing.
        /// </summary>
        public bool ShowReportToggleButton
        {
            get { return this.btnReportModeToggleBottom.Enabled; }
            set { 
                if(btnReportModeToggleBottom.Enabled == value) return;

                btnReportModeToggleBottom.Enabled = value;
                if (btnReportModeToggleBottom.Enabled)
                {
                    btnReportModeToggleTop.Show();
                    btnReportModeToggleBottom.Show();
                    pane_Nav.Show();
                }
                else
                {
                    btnReportModeToggleTop.Hide();
                    btnReportModeToggleBottom.Hide();
                    pane_Nav.Hide();
                }
            }
        }

        /// <summary>
        /// Supplies the summary method for the grid's custom summaries. Totals are fetched from the
        /// database only when none are cached on the report's SummaryCreator, so each summary cell
        /// does not start its own query.
        /// </summary>
        void GridGroupingControl_Grid_QueryCustomSummary(object sender, GridQueryCustomSummaryEventArgs e)
        {
            if (this.activeReport.SummaryCreator == null) 
                this.activeReport.SummaryCreator = new SummaryCreator();

            if (this.activeReport.SummaryCreator.Results == null)
            {
                List<List<string[]>> Groupings;
                List<List<float[]>> Results;
                List<String> SummedFieldsOrder;
                this.activeReport.RunTotals(this.activeConn, out Groupings, out Results, out SummedFieldsOrder);
                this.activeReport.SummaryCreator.Groupings = Groupings;
                this.activeReport.SummaryCreator.Results = Results;
                this.activeReport.SummaryCreator.SummedFieldsOrder = SummedFieldsOrder;
            }
            e.SummaryDescriptor.CreateSummaryMethod = new CreateSummaryDelegate(this.activeReport.SummaryCreator.CreateWholeResultSummary);
        }

        private void VisibleColumns_Changed(object sender, ListPropertyChangedEventArgs e)
        {
            if (OnColumnsChanging != null)
            {
                OnColumnsChanging(sender, e);
            }

        }
        /// <summary>
        /// Passes the change on to OnGroupChanging. When the cached totals no longer match the
        /// grid's grouping, the totals are fetched again. For example, with 2 grouped columns the
        /// totals are refetched unless Groupings holds exactly 3 entries.
        /// </summary>
        private void GroupedColumns_Changed(object sender, ListPropertyChangedEventArgs e)
        {
            if(OnGroupChanging!=null)
            {
                OnGroupChanging(sender, e);
            }

            if (this.activeReport.SummaryCreator == null)
                this.activeReport.SummaryCreator = new SummaryCreator();

            if (!_addingGroups
                && this.activeReport.SummaryCreator.Groupings.Count-1 != this.GridGroupingControl_Grid.TableDescriptor.GroupedColumns.Count)
            {
                // Set the summary data values by running query
                this.activeReport.SummaryCreator.Results = null;
                this.activeReport.SummaryCreator.Groupings = null;
                this.activeReport.SummaryCreator.SummedFieldsOrder = null;
                List<List<string[]>> Groupings;
                List<List<float[]>> Results;
                List<String> SummedFieldsOrder;
                this.activeReport.RunTotals(this.activeConn, out Groupings, out Results, out SummedFieldsOrder);
                this.activeReport.SummaryCreator.Groupings = Groupings;
                this.activeReport.SummaryCreator.Results = Results;
                this.activeReport.SummaryCreator.SummedFieldsOrder = SummedFieldsOrder;
            }
        }
        
        #region DisplayReport

        /// <summary>
        /// Copies the marquee value driven by _marqueeTimer, not e.ProgressPercentage.
        /// </summary>
        private void HandleProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar_Progress.Value = this._marqueeProgress;
        }

        /// <summary>
        /// Runs on the worker thread. It fetches one page of rows for the report in the
        /// BackgroundWorkerArg and packs the DataTable, report and connection into the result for
        /// RunWorkerCompleted.
        /// </summary>
        private void BackgroundWorker_RunReport_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorkerArg bwa = e.Argument as BackgroundWorkerArg;
            activeConn = bwa.conn;
            this.activeReport = bwa.report;
            BackgroundWorkerResults result = new BackgroundWorkerResults();
            // The page window comes from currentPage and _rowsPerPage; page 3 at 1000 rows per
            // page gives SKIP 3000 and MAXRECORDS 1000.
            bwa.report.SKIP = (currentPage) * _rowsPerPage;
            bwa.report.MAXRECORDS = _rowsPerPage;
            result.result = bwa.report.RunReport(bwa.conn);
            Start.ReportTabManager.LastConnection = bwa.conn;
            result.report = bwa.report;
            result.conn = bwa.conn;
            e.Result = result;
        }

        /// <summary>
        /// Binds the rows fetched by DoWork, then finishes the operation that started the run.
        /// RunWorkerCompleted is raised on the thread that called RunWorkerAsync, which is the UI
        /// thread here.
        /// </summary>
        private void BackgroundWorker_RunReport_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            GridGroupingControl_Grid.BeginUpdate();

            DataTable oldDataSource = GridGroupingControl_Grid.DataSource as DataTable;
            // The grid is unbound with _addingGroups set, so any grouping events raised by
            // unbinding are ignored by GroupedColumns_Changing and do not refetch totals in
            // GroupedColumns_Changed. The old table is disposed only after it has been unbound.
            _addingGroups = true;
            GridGroupingControl_Grid.DataSource = null;
            _addingGroups = false;
            if (oldDataSource != null) oldDataSource.Dispose();
            BackgroundWorkerResults results = e.Result as BackgroundWorkerResults;
            DataTable DataTableResults = results.result;
            Report reportFinished = results.report;
            Connection conn = results.conn;

            // An empty page hides the grid and shows the "No results" label in its place; the
            // completion steps below still run.
            if (DataTableResults.Rows.Count < 1)
            {
                GridGroupingControl_Grid.Hide();
                Label_NoResults.BringToFront();
                Label_NoResults.Show();
            }
            else
            {
                Label_NoResults.Hide();
                this.activeReport = reportFinished;
                // The report is filtered again, so PrepareGridGroupingControlForDisplay builds
                // columns only from fields that pass FilterFieldsOnCompanyFlag.
                this.activeReport = this.activeReport.FilterFieldsOnCompanyFlag();
                // Renaming to display names must happen before binding, because every later step
                // looks up grid columns by DisplayName.
                ChangeSqlNamesToDisplayName(reportFinished, DataTableResults);

                DataTableResults.TableName = reportFinished.DisplayName;

                GridGroupingControl_Grid.DataSource = DataTableResults;
                calculatePages(reportFinished.TOTALROWS);
                this.PrepareGridGroupingControlForDisplay(this.GridGroupingControl_Grid, reportFinished, conn);
                GridGroupingControl_Grid.Show();
            }
            try
            {
                // Any exception from EndUpdate is caught and reported in a message box; the
                // completion steps below still run.
                GridGroupingControl_Grid.EndUpdate(true);
            }
            catch
            {
                MessageBox.Show(this, " An error occurred while running the report, please rerun the report.", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Each flag belongs to one kind of caller (page select, mode toggle, grid sort or
            // group), and the matching completion step restores its buttons, cursor and flags.
            if (_fireSelectPageComplete)
            {
                SelectPageComplete();
            }
            if (_fireToggleReportModeComplete)
            {
                ToggleReportModeComplete();
            }
            if (_fireSortingComplete)
            {
                SortingComplete();
            }
            
            if (OnReportFinishedRunning != null) OnReportFinishedRunning(reportFinished);

        }

        /// <summary>
        /// Runs the totals and the page query on the calling thread and binds the results before it
        /// returns; unlike DisplayReportAsync it does not use the worker or the completion flags.
        /// </summary>
        public void DisplayReport(Report report, Connection conn, bool sampleReport)
        {
            this.activeConn = conn;
            this.activeReport = report;
            this.activeReport = activeReport.FilterFieldsOnCompanyFlag();
            
            // Nothing is cleared or run when there is no report or no connection.
            if (this.activeReport != null && conn != null)
            {
                if (this.activeReport.SummaryCreator == null)
                    this.activeReport.SummaryCreator = new SummaryCreator();

                // Set the summary data values by running query
                this.activeReport.SummaryCreator.Results = null;
                this.activeReport.SummaryCreator.Groupings = null;
                this.activeReport.SummaryCreator.SummedFieldsOrder = null;
                List<List<string[]>> Groupings;
                List<List<float[]>> Results;
                List<String> SummedFieldsOrder;
                this.activeReport.RunTotals(this.activeConn, out Groupings, out Results, out SummedFieldsOrder);
                this.activeReport.SummaryCreator.Groupings = Groupings;
                this.activeReport.SummaryCreator.Results = Results;
                this.activeReport.SummaryCreator.SummedFieldsOrder = SummedFieldsOrder;

                // The old data source is unbound and the grid is reinitialized with _addingGroups
                // set, so the grouping handlers ignore the resulting list events.
                this.GridGroupingControl_Grid.BeginUpdate();
                DataTable oldDataSource = GridGroupingControl_Grid.DataSource as DataTable;
                _addingGroups = true;
                this.GridGroupingControl_Grid.DataSource = null;
                this.GridGroupingControl_Grid.Reinitialize();
                _addingGroups = false;
                if (oldDataSource != null) oldDataSource.Dispose();
                // With no display fields the grid is left unbound and no query runs.
                if (this.activeReport.DisplayFields.Count > 0)
                {
                    this.activeReport.SKIP = currentPage * _rowsPerPage;
                    this.activeReport.MAXRECORDS = _rowsPerPage;
                    DataTable DataTableResults = this.activeReport.RunReport(conn);
                    

                    if (DataTableResults.Rows.Count < 1)
                    {
                        GridGroupingControl_Grid.Hide();
                        Label_NoResults.BringToFront();
                        Label_NoResults.Show();
                    }
                    else
                    {
                        GridGroupingControl_Grid.Show();
                        Label_NoResults.Hide();
                        Start.ReportTabManager.LastConnection = conn;
                        ChangeSqlNamesToDisplayName(this.activeReport, DataTableResults);

                        DataTableResults.TableName = this.activeReport.DisplayName;
                        GridGroupingControl_Grid.DataSource = DataTableResults;
                        calculatePages(this.activeReport.TOTALROWS);
                        GridGroupingControl_Grid.Reinitialize();
                        this.PrepareGridGroupingControlForDisplay(this.GridGroupingControl_Grid, this.activeReport, conn);
                    }
                }
                try
                {
                    // When EndUpdate throws, the user is told to rerun the report and the grid is
                    // reinitialized.
                    GridGroupingControl_Grid.EndUpdate(true);
                }
                catch
                {
                    MessageBox.Show(this, " An error occurred while running the report, please rerun the report.", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    GridGroupingControl_Grid.Reinitialize();
                }

                //Give control back to calling form
                if (OnReportFinishedRunning != null && this.activeReport.DisplayFields.Count > 0)
                    OnReportFinishedRunning(this.activeReport);
            }
        }

        /// <summary>
        /// Starts a background run for one page of the report and returns true only if the worker
        /// was started. False means no run was started, so callers finish their busy state
        /// themselves, as toggleReportMode and selectPage do.
        /// </summary>
        public bool DisplayReportAsync(Report report, Connection conn)
        {
            BackgroundWorkerArg bwa = new BackgroundWorkerArg();
            this.activeReport = report;
            // A report with no display fields, or none left after FilterFieldsOnCompanyFlag,
            // replaces the grid with an explanatory label, and no query runs.
            if (this.activeReport.DisplayFields.Count == 0)
            {
                Label_NoResults.Text = "No DisplayFields have been added.";
                Label_NoResults.BringToFront();
                Label_NoResults.Show();
                SyncfusionGrid.Hide();
                return false;
            }

            this.activeReport = this.activeReport.FilterFieldsOnCompanyFlag();

            if (this.activeReport.DisplayFields.Count == 0)
            {
                Label_NoResults.Text = String.Format("No fields match the Data Type: {0}", this.activeReport.CompanyFlagString);
                Label_NoResults.BringToFront();
                Label_NoResults.Show();
                SyncfusionGrid.Hide();
                return false;
            }

            bwa.conn = conn;
            Start.ReportTabManager.LastConnection = conn;
            bwa.report = this.activeReport;
            // The connection is stored on the report, so updateDataGrid can rerun with
            // activeReport.Connection later.
            bwa.report.Connection = conn;

            if (this.activeReport.SummaryCreator == null)
                this.activeReport.SummaryCreator = new SummaryCreator();

            // Set the summary data values by running query
            this.activeReport.SummaryCreator.Results = null;
            this.activeReport.SummaryCreator.Groupings = null;
            List<List<string[]>> Groupings;
            List<List<float[]>> Results;
            List<String> SummedFieldsOrder;
            this.activeReport.RunTotals(conn, out Groupings, out Results, out SummedFieldsOrder);
            this.activeReport.SummaryCreator.Groupings = Groupings;
            this.activeReport.SummaryCreator.Results = Results;
            this.activeReport.SummaryCreator.SummedFieldsOrder = SummedFieldsOrder;

            

            // A run that is already in progress is asked to cancel, and no new run starts; the
            // caller sees false.
            if (BackgroundWorker_RunReport.IsBusy)
            {
                this.BackgroundWorker_RunReport.CancelAsync();
                return false;
            }
            this.BackgroundWorker_RunReport.RunWorkerAsync(bwa);

            return true;
        }

        /// <summary>
        /// Writes the grid's column order, grouping and sorting back into a blueprint's fields,
        /// matching grid columns to fields by display name.
        /// </summary>
        public void SaveGridSettingsToReportBluePrint(ReportBluePrint reportBluePrint)
        {
            GridTableDescriptor td = this.GridGroupingControl_Grid.TableDescriptor;
            foreach (DisplayField df in reportBluePrint.DisplayFields)
            {
                // Resets every field first, so a field no longer grouped or sorted in the grid
                // loses its old setting; both are written back from the grid below.
                df.SortOrder = DisplayField.ORDER_NOT_SPECIFIED;
                df.SortType = SortTypes.None;
                df.Group = SortTypes.None;
                df.GroupOrder = DisplayField.ORDER_NOT_SPECIFIED;
            }
            // DisplayOrder is the position among the grid's visible columns; a field that has no
            // visible column keeps its old DisplayOrder.
            for (int i = 0; i < td.VisibleColumns.Count; ++i)
            {
                GridVisibleColumnDescriptor col = td.VisibleColumns[i];
                foreach (DisplayField df in reportBluePrint.DisplayFields)
                {
                    if (col.Name.Equals(df.Column.DisplayName))
                    {
                        df.DisplayOrder = i;
                    }
                }
            }
            // GroupOrder is written 1-based in grid order; grouping by B then A gives B 1 and A 2.
            int order = 1;
            foreach (SortColumnDescriptor scd in td.GroupedColumns)
            {
                foreach (DisplayField df in reportBluePrint.DisplayFields)
                {
                    if (scd.Name.Equals(df.Column.DisplayName))
                    {
                        df.GroupOrder = order;
                        order++;
                        df.Group = scd.SortDirection == ListSortDirection.Ascending ? SortTypes.Ascending : SortTypes.Descending;
                    }
                }
            }
            // SortOrder is written 0-based in the order the sorts appear in the grid.
            order = 0;
            foreach (SortColumnDescriptor scd in td.SortedColumns)
            {
                foreach (DisplayField df in reportBluePrint.DisplayFields)
                {
                    if (scd.Name.Equals(df.Column.DisplayName))
                    {
                        df.SortOrder = order;
                        order++;
                        df.SortType = scd.SortDirection == ListSortDirection.Ascending ? SortTypes.Ascending : SortTypes.Descending;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the grid's column order and grouping in the report and makes it the active
        /// report. Sort settings are reset on every field and are not written back here.
        /// </summary>
        public void SaveGridGroupingSettingToReport(Report reportToRun, bool sampleReport)
        {
            GridTableDescriptor td = this.GridGroupingControl_Grid.TableDescriptor;
            this.activeReport = reportToRun;
            foreach (DisplayField df in reportToRun.DisplayFields)
            {
                df.SortOrder = DisplayField.ORDER_NOT_SPECIFIED;
                df.SortType = SortTypes.None;
                df.Group = SortTypes.None;
                df.GroupOrder = DisplayField.ORDER_NOT_SPECIFIED;
            }
            List<DisplayField> displayFields = new List<DisplayField>();
            if (!sampleReport)
            { //sampleReport should not affect the user's saved report
                for (int i = 0; i < td.VisibleColumns.Count; ++i)
                {
                    GridVisibleColumnDescriptor col = td.VisibleColumns[i];
                    // When a visible column matches no field, the report's ALL_SHIPMENT_CHARGES
                    // field takes that column's index. With such a field, a third visible column
                    // that matches nothing sets its DisplayOrder to 2.
                    bool colFound = false;
                    bool allShipment = false;
                    foreach (DisplayField df in reportToRun.DisplayFields)
                    {
                        if (col.Name.Equals(df.Column.DisplayName))
                        {
                            df.DisplayOrder = i;
                            colFound = true;
                        }
                        if (df.Column.SqlName.Equals("ALL_SHIPMENT_CHARGES"))
                        {
                            allShipment = true;
                        }
                    }
                    if (allShipment && !colFound)
                    {
                        foreach (DisplayField df in reportToRun.DisplayFields)
                        {
                            if (df.Column.SqlName.Equals("ALL_SHIPMENT_CHARGES"))
                            {
                                df.DisplayOrder = i;
                            }
                        }
                    }
                }
            }

            // GroupOrder is 1-based, in the order the groups appear in the grid.
            int order = 1;
            foreach (SortColumnDescriptor scd in td.GroupedColumns)
            {
                foreach (DisplayField df in reportToRun.DisplayFields)
                {
                    if (scd.Name.Equals(df.Column.DisplayName))
                    {
                        df.GroupOrder = order;
                        order++;
                        df.Group = scd.SortDirection == ListSortDirection.Ascending ? SortTypes.Ascending : SortTypes.Descending;
                    }
                }

            }
        }

        public GridGroupingControl GetGridGroupingControl()
        {
            return GridGroupingControl_Grid;
        }

        /// <summary>
        /// Applies the report's layout to a grid that already has a data source. A report without a
        /// DataView leaves the grid as it is. Groups are applied last, after sorts and visible
        /// columns.
        /// </summary>
        private void PrepareGridGroupingControlForDisplay(GridGroupingControl GridControl, Report report, Connection conn)
        {
            this.activeReport = report;
            this.activeReport = activeReport.FilterFieldsOnCompanyFlag();
            if (activeReport.DataView == null) return;

            GridControl.ShowGroupDropArea = true;
            GridTableDescriptor td = GridControl.TableDescriptor;

            List<String> chargeNames = new List<string>();
            // Charge-code columns are looked up only for the "Flat Shipment Data" view; for any
            // other view the list stays empty.
            if (this.activeReport.DataView.DisplayName.Equals("Flat Shipment Data"))
            {
                SqlDataReader chargeCodeReader = conn.ExecuteReader("SELECT DISTINCT ChargeCode FROM ChargeCodes");
                while (chargeCodeReader.Read())
                {
                    chargeNames.Add(chargeCodeReader.GetString(0));
                }
                chargeCodeReader.Close();
            }
            
            //remove charge codes not included in data results
            DataTable dataSource = GridControl.DataSource as DataTable;
            // Only codes that came back as columns in this page of data are kept, so formats,
            // summaries and visible columns are not added for missing columns.
            List<String> removeChargeNames = new List<string>();
            foreach (string chargeCode in chargeNames)
            {
                if (dataSource.Columns[chargeCode] == null)
                    removeChargeNames.Add(chargeCode);
            }
            foreach (string chargeCode in removeChargeNames)
                chargeNames.Remove(chargeCode);

            this.ApplyStylesToGrid(GridControl);
            this.ApplyDefaultSetting(td);
            this.ApplyColumnFormats(this.activeReport, td, chargeNames);
            this.AddSummaryRows(this.activeReport, td, chargeNames);
            this.AddVisibleColumns(this.activeReport, td, chargeNames);
            this.AddSortingColumns(this.activeReport, td);
            this.AddGroupingColumns(this.activeReport, td);

            // The report's Expanded flag, which the context menu also sets, decides whether groups
            // and records open expanded or collapsed.
            if (this.activeReport.Expanded)
            {
                GridControl.Table.ExpandAllGroups();
                GridControl.Table.ExpandAllRecords();
            }
            else
            {
                GridControl.Table.CollapseAllGroups();
                GridControl.Table.CollapseAllRecords();
            }

            // Caption range for the page: page 2 at 1000 rows with 2500 total rows shows "2001 -
            // 2500 of 2500 records". When RowsPerPage is int.MaxValue, it covers rows 1 to
            // TOTALROWS.
            int start = (currentPage) * RowsPerPage + 1;
            int end = (currentPage + 1) * RowsPerPage;
            end = report.TOTALROWS < end ? report.TOTALROWS : end;

            if (RowsPerPage == int.MaxValue)
            {
                start = 1;
                end = report.TOTALROWS;
            }

            GridControl.TopLevelGroupOptions.CaptionText = "{CategoryName} : " + start + " - " + end + " of " + report.TOTALROWS + " records";
            GridControl.ChildGroupOptions.ShowCaptionSummaryCells = false;
            GridControl.ChildGroupOptions.ShowSummaries = true;
            GridControl.ChildGroupOptions.ShowGroupSummaryWhenCollapsed = true;
            GridControl.ChildGroupOptions.CaptionSummaryRow = null;
            // Each child group caption shows the group column, its value and the number of records
            // under it.
            GridControl.ChildGroupOptions.CaptionText = "{CategoryName} : {Category} - {RecordCount} items";
            GridControl.Appearance.AnyCell.HorizontalAlignment = GridHorizontalAlignment.Right;
            GridControl.Appearance.AnyGroupCell.HorizontalAlignment = GridHorizontalAlignment.Left;
            GridControl.Appearance.AnyHeaderCell.HorizontalAlignment = GridHorizontalAlignment.Center;
        }

        /// <summary>
        /// Sets currency and date display formats on the grid columns of the report's fields, and
        /// on every charge-code column when the report has the SPECIAL_CHARGES_COLUMNS field. It
        /// repeats this for each related child table.
        /// </summary>
        private void ApplyColumnFormats(Report report, GridTableDescriptor td, List<String> chargeNames)
        {
            GridColumnDescriptor gcd;

            foreach (DisplayField df in report.DisplayFields)
            {
                gcd = td.Columns[df.Column.DisplayName];
                if (gcd != null)
                {
                    if (df.Column.ColumnType.Equals(typeof(System.Data.SqlTypes.SqlMoney)))
                    {
                        gcd.Appearance.AnyCell.Format = "$0,0.00";
                    }
                    else if (df.Column.ColumnType.Equals(typeof(System.Data.SqlTypes.SqlDateTime)))
                    {
                        gcd.Appearance.AnyCell.Format = "MM/dd/yyyy"; // this drops the hh:mm:ss timestamp
                        if (df.Column.SqlName == "PODDeliveryDateTime"
                            || df.Column.SqlName == "DeliveryDateTime"
                            || df.Column.SqlName == "FirstAttemptDateTime")
                        {
                            gcd.Appearance.AnyCell.Format = "MM/dd/yyyy";
                        }
                        // Date cells also show their cell buttons.
                        gcd.Appearance.AnyCell.ShowButtons = GridShowButtons.Show;
                    }
                }
                if (df.Column.SqlName.Equals("SPECIAL_CHARGES_COLUMNS"))
                {
                    foreach (String chargeCode in chargeNames)
                    {
                        gcd = td.Columns[chargeCode];
                        if (gcd != null)
                        {
                            gcd.Appearance.AnyCell.Format = "$0,0.00";
                        }
                    }
                }
            }

            foreach (GridRelationDescriptor grd in td.Relations)
            {
                this.ApplyColumnFormats(report, grd.ChildTableDescriptor, chargeNames);
            }
        }

        private void ApplyStylesToGrid(GridGroupingControl GridControl)
        {
            GridControl.Appearance.AlternateRecordFieldCell.Interior = new Syncfusion.Drawing.BrushInfo(Color.FromArgb(235, 235, 235));
        }

        /// <summary>
        /// Renames the result columns from SQL names to the fields' display names, in this table
        /// and recursively in child tables. A rename is skipped when the display name is already
        /// taken, because a DataColumnCollection does not accept duplicate names.
        /// </summary>
        private void ChangeSqlNamesToDisplayName(Report Report, DataTable DataTableResults)
        {
            DisplayField df;
            foreach (DataColumn dc in DataTableResults.Columns)
            {
                df = Report.DisplayFields.Find(
                    delegate(DisplayField TestField)
                    {
                        return TestField.Column.SqlName.Equals(dc.ColumnName);
                    }
                );
                if (df != null && DataTableResults.Columns.IndexOf(df.Column.DisplayName) == -1)
                {
                    dc.ColumnName = df.Column.DisplayName;
                }
            }

            foreach (DataRelation dr in DataTableResults.ChildRelations)
            {
                this.ChangeSqlNamesToDisplayName(Report, dr.ChildTable);
            }
        }

        /// <summary>
        /// Makes the grid read-only and sizes columns from their content. It applies the same
        /// settings to every related child table.
        /// </summary>
        private void ApplyDefaultSetting(GridTableDescriptor Td)
        {
            Td.AllowEdit = false;
            Td.AllowNew = false;
            Td.AllowRemove = false;
            Td.AllowCalculateMaxColumnWidth = true;
            Td.TableOptions.ColumnsMaxLengthStrategy = GridColumnsMaxLengthStrategy.AllRecords;
            Td.TableOptions.ColumnsMaxLengthFirstNRecords = 100;
            Td.TopLevelGroupOptions.SummaryRowPlacement = GridSummaryRowPlacement.Top;

            foreach (GridRelationDescriptor grd in Td.Relations)
            {
                this.ApplyDefaultSetting(grd.ChildTableDescriptor);
            }
        }

        /// <summary>
        /// Rebuilds this table's summary rows from the report's summed fields, then repeats for
        /// child tables. All summed columns go into a single "Total" row, which is added only if at
        /// least one column qualifies.
        /// </summary>
        private void AddSummaryRows(Report Report, GridTableDescriptor Td, List<String> chargeNames)
        {
            Td.SummaryRows.Clear();
            List<GridSummaryColumnDescriptor> summaryColumns = new List<GridSummaryColumnDescriptor>();
            List<DisplayField> fields = Report.DisplayFields;
            foreach (DisplayField df in fields)
            {
                // A field belongs to this table descriptor when the descriptor has the report's
                // name (the top-level table is named after the report) or the name of the field's
                // parent table.
                if (Report.DisplayName.Equals(Td.Name) || df.Column.ParentTable.DisplayName.Equals(Td.Name))
                {
                    if (df.Sum)
                    {
                        // The Sum format follows the column type: currency for money, two decimals
                        // for decimal and double, general for integers. For other types the
                        // descriptor gets no type, member or format.
                        GridSummaryColumnDescriptor gscd = new GridSummaryColumnDescriptor(df.Column.DisplayName + "_SUM");
                        if (df.Column.ColumnType.Equals(typeof(System.Data.SqlTypes.SqlMoney)))
                        {
                            gscd.SummaryType = SummaryType.DoubleAggregate;
                            gscd.DataMember = df.Column.DisplayName;
                            gscd.Format = "{Sum:c}";
                            gscd.DisplayColumn = df.Column.DisplayName;
                            gscd.Appearance.SummaryFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;
                        }
                        else if (df.Column.ColumnType.Equals(typeof(System.Data.SqlTypes.SqlDecimal)) || df.Column.ColumnType.Equals(typeof(System.Data.SqlTypes.SqlDouble)))
                        {
                            gscd.SummaryType = SummaryType.DoubleAggregate;
                            gscd.DataMember = df.Column.DisplayName;
                            gscd.Format = "{Sum:F2}";
                            gscd.DisplayColumn = df.Column.DisplayName;
                            gscd.Appearance.SummaryFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;
                        }
                        else if (df.Column.ColumnType.Equals(typeof(System.Data.SqlTypes.SqlInt16)) || df.Column.ColumnType.Equals(typeof(System.Data.SqlTypes.SqlInt32)) || df.Column.ColumnType.Equals(typeof(System.Data.SqlTypes.SqlInt64)))
                        {
                            gscd.SummaryType = SummaryType.DoubleAggregate;
                            gscd.DataMember = df.Column.DisplayName;
                            gscd.Format = "{Sum:G}";
                            gscd.DisplayColumn = df.Column.DisplayName;
                            gscd.Appearance.SummaryFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;
                        }
                        // "Charge Amount" and "Charges (Columns)" get no summary column from this
                        // loop.
                        if (!df.Column.DisplayName.Equals("Charge Amount") && !df.Column.DisplayName.Equals("Charges (Columns)"))
                        {
                            summaryColumns.Add(gscd);
                        }
                    }
                }
                // A summed SPECIAL_CHARGES_COLUMNS field gives a currency sum for each charge-code
                // column that is present.
                if (df.Column.SqlName.Equals("SPECIAL_CHARGES_COLUMNS") && df.Sum)
                {
                    foreach (String chargeCode in chargeNames)
                    {
                        GridSummaryColumnDescriptor gscd = new GridSummaryColumnDescriptor(chargeCode + "_SUM");
                        gscd.SummaryType = SummaryType.DoubleAggregate;
                        gscd.DataMember = chargeCode;
                        gscd.Format = "{Sum:c}";
                        gscd.DisplayColumn = chargeCode;
                        gscd.Appearance.SummaryFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;
                        summaryColumns.Add(gscd);
                    }
                }
            }
            
            if (summaryColumns.Count > 0)
            {
                GridSummaryRowDescriptor gsrd = new GridSummaryRowDescriptor("Total",summaryColumns.ToArray());
                gsrd.Title = "";
                GridBorder topBorder = new GridBorder(GridBorderStyle.Solid, System.Drawing.Color.Purple, GridBorderWeight.Thick);
                GridBorder bottomBorder = new GridBorder(GridBorderStyle.Solid, System.Drawing.Color.Purple, GridBorderWeight.Medium);
                gsrd.Appearance.AnySummaryCell.Borders.Top = topBorder;
                gsrd.Appearance.AnySummaryCell.Borders.Bottom = bottomBorder;
                Td.SummaryRows.Add(gsrd);
            }
            foreach (GridRelationDescriptor grd in Td.Relations)
            {
                this.AddSummaryRows(Report, grd.ChildTableDescriptor, chargeNames);
            }
        }

        /// <summary>
        /// Rebuilds SortedColumns from the fields' SortOrder while _addingSorts keeps
        /// SortedColumns_Changing quiet, and repeats for child tables. Descriptors being added or
        /// removed during a rerun are handled so the grid's pending change still applies.
        /// </summary>
        private void AddSortingColumns(Report Report, GridTableDescriptor Td)
        {
            _addingSorts = true;
            Td.SortedColumns.Clear();
            // In SortOrder, as the SQL's ORDER BY takes them, so the first sort is the primary key.
            List<DisplayField> fields = Report.DisplayFields.OrderBy(df => df.SortOrder).ToList();
            // Puts the column being removed back at its old index, so the grid's pending removal
            // still finds it.
            bool restoreRemoved = _sortBeingRemoved != null && Td == this.GridGroupingControl_Grid.TableDescriptor;
            foreach (DisplayField fo in fields)
            {
                if (Report.DisplayName.Equals(Td.Name) || fo.Column.ParentTable.DisplayName.Equals(Td.Name))
                {
                    if (fo.SortType != SortTypes.None)
                    {
                        SortColumnDescriptor scd = new SortColumnDescriptor(fo.Column.DisplayName, (fo.SortType == SortTypes.Ascending ? System.ComponentModel.ListSortDirection.Ascending : System.ComponentModel.ListSortDirection.Descending));
                        // The removed column goes in when the list reaches its old index. For
                        // example, with removed index 0 it is added before the first remaining
                        // sort key.
                        if (restoreRemoved && Td.SortedColumns.Count == _sortBeingRemovedIndex)
                        {
                            Td.SortedColumns.Add(_sortBeingRemoved);
                        }
                        // The descriptor the grid is about to add is left out, so it does not
                        // appear twice.
                        if (!scd.Equals(_scdBeingInserted))
                        {
                            Td.SortedColumns.Add(scd);
                        }
                    }
                }
            }
            // When the removed column was last in the list, it is placed after the loop instead.
            if (restoreRemoved && Td.SortedColumns.Count == _sortBeingRemovedIndex)
            {
                Td.SortedColumns.Add(_sortBeingRemoved);
            }

            foreach (GridRelationDescriptor grd in Td.Relations)
            {
                this.AddSortingColumns(Report, grd.ChildTableDescriptor);
            }
            _addingSorts = false;
        }

        /// <summary>
        /// Rebuilds GroupedColumns from the report's GroupFields while _addingGroups keeps the
        /// grouping handlers quiet, and repeats for child tables. For example, if GroupFields
        /// yields A and C and B is being removed from index 1, the result is A, B, C, so the grid
        /// can still remove B.
        /// </summary>
        private void AddGroupingColumns(Report Report, GridTableDescriptor Td)
        {
            _addingGroups = true;
            Td.GroupedColumns.Clear();
            int index = 0;
            foreach (DisplayField df in Report.GroupFields)
            {
                SortColumnDescriptor scd = new SortColumnDescriptor(df.Column.DisplayName, (df.Group == SortTypes.Ascending ? System.ComponentModel.ListSortDirection.Ascending : System.ComponentModel.ListSortDirection.Descending));
                if ( _scdBeingRemoved!=null && _scdBeingRemovedIndex == index )
                {
                    Td.GroupedColumns.Add(_scdBeingRemoved);
                    ++index;
                }
                // Skips the descriptor the grid is about to add, and any grouping already in the
                // list.
                if (!scd.Equals(_scdBeingInserted) && !Td.GroupedColumns.Contains(scd))
                {
                    Td.GroupedColumns.Add(scd);
                    ++index;
                }
            }
            if (_scdBeingRemoved != null && _scdBeingRemovedIndex == index)
            {
                Td.GroupedColumns.Add(_scdBeingRemoved);
                ++index;
            }
            foreach (GridRelationDescriptor grd in Td.Relations)
            {
                this.AddGroupingColumns(Report, grd.ChildTableDescriptor);
            }
            _addingGroups = false;
        }

        /// <summary>
        /// Rebuilds this table's visible columns in DisplayOrder, then repeats for child tables.
        /// </summary>
        private void AddVisibleColumns(Report Report, GridTableDescriptor Td, List<String> chargeNames)
        {
            Td.VisibleColumns.Clear();
            List<DisplayField> fields = Report.DisplayFields;
            // Sorts the report's own list in place, and fields points to that same list, so the
            // loop below walks it in DisplayOrder; for example, orders 3, 0, 1 are walked as 0, 1,
            // 3.
            Report.DisplayFields.Sort(delegate(DisplayField a, DisplayField b) { return a.DisplayOrder - b.DisplayOrder; });
            foreach (DisplayField df in fields)
            {
                // SPECIAL_CHARGES_COLUMNS expands, at its own position, into one visible column
                // for each charge code that is present. Other fields go to the top-level table
                // only when their parent table has no parent.
                if (df.Column.SqlName.Equals("SPECIAL_CHARGES_COLUMNS"))
                {
                    foreach (String chargeCode in chargeNames)
                    {
                        Td.VisibleColumns.Add(chargeCode);
                    }
                }
                else if ((Report.DisplayName.Equals(Td.Name) && df.Column.ParentTable.ParentTable == null)
                    || Td.Name.Equals(df.Column.ParentTable.DisplayName))
                {
                    Td.VisibleColumns.Add(df.Column.DisplayName);
                }
            }

            foreach (GridRelationDescriptor grd in Td.Relations)
            {
                this.AddVisibleColumns(Report, grd.ChildTableDescriptor, chargeNames);
            }
        }

        #endregion

        #region pagenavcontrols

        private void btnReportModeToggleTop_Click(object sender, EventArgs e)
        {
            this.toggleReportMode();
        }

        private void btnReportModeToggleBottom_Click(object sender, EventArgs e)
        {
            this.toggleReportMode();
        }


        /// <summary>
        /// Makes newReport the active report before toggling, so the rerun uses it and its stored
        /// connection.
        /// </summary>
        public void toggleReportMode(Report newReport)
        {
            this.activeReport = newReport;
            this.toggleReportMode();
        }
        public void toggleReportMode()
        {
            toggleReportMode(false);
        }
        /// <summary>
        /// Switches between quick and full mode and reruns from page 0. _addingGroups stays set
        /// until ToggleReportModeComplete, whether the run finishes later or fails to start.
        /// </summary>
        public void toggleReportMode(bool singlePageResults)
        {
            _addingGroups = true;
            // With singlePageResults every row goes on one page whichever way the mode flips.
            // Otherwise the page size comes from the settings for the new mode, and a
            // SAVING_RESULTS mode is left as it is.
            if (singlePageResults)
            {
                _currentMode = (_currentMode == ReportMode.FULL) ? ReportMode.QUICK : ReportMode.FULL;
                RowsPerPage = int.MaxValue;
            }
            else
            {
                if (_currentMode == ReportMode.QUICK)
                {
                    _currentMode = ReportMode.FULL;
                    RowsPerPage = Program.Settings.RowsPerPage;
                }
                else if (_currentMode == ReportMode.FULL)
                {   
                    _currentMode = ReportMode.QUICK;
                    RowsPerPage = Program.Settings.RowsForQuickView;
                }
            }
            // Clears the grouping markers, so the rebuild restores no pending insert or removal.
            this._scdBeingInserted = null;
            this._scdBeingRemoved = null;
            this._scdBeingRemovedIndex = -1; 

            currentPage = 0;
            updateModeUIComponentProperties();

            // The captions are saved after updateModeUIComponentProperties has relabelled the top
            // button, so ToggleReportModeComplete restores the new mode's label.
            _oldTopText = btnReportModeToggleTop.Text;
            _oldBottomText = btnReportModeToggleBottom.Text;
            btnReportModeToggleBottom.Text = "Please Wait...";
            btnReportModeToggleTop.Text = "Please Wait...";
            btnReportModeToggleBottom.Enabled = false;
            btnReportModeToggleTop.Enabled = false;
            this.Cursor = Cursors.WaitCursor;
            btnReportModeToggleBottom.Update();
            btnReportModeToggleTop.Update();

            _fireToggleReportModeComplete = true;
            StartMarqueeProgressUpdate();

            // When no background run starts, the UI is unlocked at once. Otherwise
            // RunWorkerCompleted unlocks it through _fireToggleReportModeComplete.
            if (!updateDataGrid())
            {
                ToggleReportModeComplete();
            }
        }

        /// <summary>
        /// Undoes the busy state set by toggleReportMode: captions, cursor, buttons, the
        /// _addingGroups flag and the marquee.
        /// </summary>
        private void ToggleReportModeComplete()
        {
            _fireToggleReportModeComplete = false;

            btnReportModeToggleBottom.Text = _oldBottomText;
            btnReportModeToggleTop.Text = _oldTopText;
            this.Cursor = Cursors.Default;
            btnReportModeToggleBottom.Enabled = true;
            btnReportModeToggleTop.Enabled = true;
            _addingGroups = false;
            StopMarqueeProgressUpdate();
        }

        /// <summary>
        /// Shows the progress bar and starts a 50 ms animation. The timer and its handler are
        /// created once, then the same timer is restarted.
        /// </summary>
        private void StartMarqueeProgressUpdate()
        {
            if (_marqueeTimer == null)
            {
                _marqueeTimer = new Timer();
                _marqueeTimer.Interval = 50;
                _marqueeProgress = 0;
                _marqueeTimer.Tick += delegate(object source, EventArgs args)
                {
                    // Adds 5 per tick and wraps past 100 to 0, so the bar runs 0 to 100 in 21
                    // ticks (about one second). It moves only while the worker is busy, and any
                    // error from setting Value is swallowed.
                    _marqueeProgress += 5;

                    if (_marqueeProgress > 100) _marqueeProgress = 0;
                    if (BackgroundWorker_RunReport.IsBusy)
                    {
                        try
                        {
                            progressBar_Progress.Value = _marqueeProgress;
                        }catch{}
                    }
                };
            }

            progressBar_Progress.Value = 0;
            progressBar_Progress.Visible = true;
            progressBar_Progress.Update();
            _marqueeTimer.Start();
        }

        /// <summary>
        /// Needs StartMarqueeProgressUpdate to have run first, because the timer is created there.
        /// </summary>
        private void StopMarqueeProgressUpdate()
        {
            _marqueeTimer.Stop();
            _marqueeProgress = 0;
            progressBar_Progress.Visible = false;
        }

        /// <summary>
        /// Quick mode shows the quick-view banner, the bottom toggle and "Page 1". Full mode hides
        /// them and shows the "Page X of Y" label and the slot navigation, numbered for the current
        /// page.
        /// </summary>
        private void updateModeUIComponentProperties()
        {
            if (_currentMode == ReportMode.QUICK)
            {
                btnReportModeToggleTop.Text = "Run Full Report";
                lblPageXofX.Visible = false;
                this.pnlPageControls.Visible = false;
                enableAllPageSlots();
                lblQuickViewMode.Visible = true;
                btnReportModeToggleBottom.Visible = true;
                lblPage1.Visible = true;
            }
            else if (_currentMode == ReportMode.FULL)
            {
                btnReportModeToggleTop.Text = "Show Quick View";
                lblQuickViewMode.Visible = false;
                btnReportModeToggleBottom.Visible = false;
                lblPage1.Visible = false;

                updatePageControls();
                lblPageXofX.Visible = true;
                this.pnlPageControls.Visible = true;
            }
        }

        /// <summary>
        /// For example, currentPage 7 and lastPage 12 give block 1 (labels 6 to 10), a last block
        /// of 2 and "Page 8 of 13".
        /// </summary>
        private void updatePageControls()
        {
            pageRotatorIndex = (int)Math.Floor((double)currentPage / (double)numPageSlots);
            maxPageRotatorIndex = (int)Math.Floor((double)lastPage / (double)numPageSlots);
            lblPageXofX.Text = "Page " + (currentPage + 1) + " of " + (lastPage + 1);
            numberPages(pageRotatorIndex * numPageSlots);
            updateRotatorControls();
        }

        /// <summary>
        /// lastPage is zero-based and uses the settings' RowsPerPage: 2500 rows at 1000 gives
        /// floor(2499/1000) = 2, shown as 3 pages; 0 rows gives -1.
        /// </summary>
        private void calculatePages(int rows)
        {
            lastPage = (int)Math.Floor((double)(rows - 1) / (double)Program.Settings.RowsPerPage);
        }

        /// <summary>
        /// Left works only past the first block and right only before the last. Then the current
        /// page's slot is disabled if it is in view.
        /// </summary>
        private void updateRotatorControls()
        {
            if (pageRotatorIndex > 0)
            {
                lblRotatePagesLeft.Enabled = true;
            }
            else
            {
                lblRotatePagesLeft.Enabled = false;
            }
            if (pageRotatorIndex < maxPageRotatorIndex)
            {
                lblRotatePagesRight.Enabled = true;
            }
            else
            {
                lblRotatePagesRight.Enabled = false;
            }

            this.disableCurrentPage();
        }

        /// <summary>
        /// Slots are re-enabled before renumbering, so a slot disabled in the previous block
        /// becomes clickable again; numberPages then disables the empty slots and
        /// updateRotatorControls the current one.
        /// </summary>
        private void lblRotatePagesLeft_Click(object sender, EventArgs e)
        {
            if (pageRotatorIndex > 0)
            {
                this.enableAllPageSlots();
                pageRotatorIndex--;
                this.numberPages(pageRotatorIndex * numPageSlots);
                this.updateRotatorControls();
            }
        }

        private void lblRotatePagesRight_Click(object sender, EventArgs e)
        {
            if (pageRotatorIndex < maxPageRotatorIndex)
            {
                this.enableAllPageSlots();
                pageRotatorIndex++;
                this.numberPages(pageRotatorIndex * numPageSlots);
                this.updateRotatorControls();
            }
        }

        /// <summary>
        /// Labels the five slots from startAt, numbered from 1, and blanks and disables any slot
        /// past the last page. For example, startAt 5 with lastPage 7 shows 6, 7, 8 and two empty
        /// slots.
        /// </summary>
        private void numberPages(int startAt)
        {
            int start = 0;
            int end = this.lastPage;
            if (startAt > 0)
            {
                start = startAt;
            }
            start = start + 1;
            end = end + 1;

            // Slot 0 always receives a number.
            lblPageSlot0.Text = start.ToString();
            if (start + 1 <= end)
            {
                lblPageSlot1.Text = (start + 1).ToString();
            }
            else
            {
                lblPageSlot1.Text = "";
                this.disablePageSlot(1);
            }
            if (start + 2 <= end)
            {
                lblPageSlot2.Text = (start + 2).ToString();
            }
            else
            {
                lblPageSlot2.Text = "";
                this.disablePageSlot(2);
            }
            if (start + 3 <= end)
            {
                lblPageSlot3.Text = (start + 3).ToString();
            }
            else
            {
                lblPageSlot3.Text = "";
                this.disablePageSlot(3);
            }
            if (start + 4 <= end)
            {
                lblPageSlot4.Text = (start + 4).ToString();
            }
            else
            {
                lblPageSlot4.Text = "";
                this.disablePageSlot(4);
            }
        }

        private void lblPageSlot0_Click(object sender, EventArgs e)
        {
            selectPage(0);
        }

        private void lblPageSlot1_Click(object sender, EventArgs e)
        {
            selectPage(1);
        }

        private void lblPageSlot2_Click(object sender, EventArgs e)
        {
            selectPage(2);
        }

        private void lblPageSlot3_Click(object sender, EventArgs e)
        {
            selectPage(3);
        }

        private void lblPageSlot4_Click(object sender, EventArgs e)
        {
            selectPage(4);
        }

        /// <summary>
        /// Works out the zero-based page from the block and the slot, e.g. block 2, slot 3 is page
        /// 13 (label "14"). It locks the UI and fetches that page in the current grid layout.
        /// </summary>
        private void selectPage(int slot)
        {
            enableAllPageSlots();
            disablePageSlot(slot);
            currentPage = pageRotatorIndex * numPageSlots + slot;
            updatePageControls();

            // Set until SelectPageComplete, so the grid rebuild does not count as a user grouping
            // change.
            _addingGroups = true;

            _oldTopText = btnReportModeToggleTop.Text;
            _oldBottomText = btnReportModeToggleBottom.Text;
            btnReportModeToggleBottom.Text = "Please Wait...";
            btnReportModeToggleTop.Text = "Please Wait...";
            btnReportModeToggleBottom.Enabled = false;
            btnReportModeToggleTop.Enabled = false;
            this.Cursor = Cursors.WaitCursor;
            btnReportModeToggleBottom.Update();
            btnReportModeToggleTop.Update();

            _fireSelectPageComplete = true;
            StartMarqueeProgressUpdate();

            // When no background run starts, the UI is unlocked at once. Otherwise
            // RunWorkerCompleted calls SelectPageComplete.
            if (!updateDataGrid())
            {
                SelectPageComplete();
            }
        }

        private void SelectPageComplete()
        {
            StopMarqueeProgressUpdate();
            _fireSelectPageComplete = false;
            btnReportModeToggleBottom.Text = _oldBottomText;
            btnReportModeToggleTop.Text = _oldTopText;
            this.Cursor = Cursors.Default;
            btnReportModeToggleBottom.Enabled = true;
            btnReportModeToggleTop.Enabled = true;
            _addingGroups = false;
            // Scrolls the grid back to its first row for the new page.
            GridGroupingControl_Grid.TableControl.ScrollCellInView(Syncfusion.Windows.Forms.Grid.GridRangeInfo.Row(0));
        }

        /// <summary>
        /// Ends the wait loop in the group and sort Changing handlers and scrolls back to the first
        /// row.
        /// </summary>
        private void SortingComplete()
        {
            lock (this) { _updatingGridComplete = true; }
            GridGroupingControl_Grid.TableControl.ScrollCellInView(Syncfusion.Windows.Forms.Grid.GridRangeInfo.Row(0));
        }

        private void enableAllPageSlots()
        {
            lblPageSlot0.Enabled = true;
            lblPageSlot1.Enabled = true;
            lblPageSlot2.Enabled = true;
            lblPageSlot3.Enabled = true;
            lblPageSlot4.Enabled = true;
        }

        /// <summary>
        /// Disables the current page's slot only when that page lies in the block shown; page 7 in
        /// block 1 disables slot 2.
        /// </summary>
        private void disableCurrentPage()
        {
            if (currentPage >= (pageRotatorIndex * numPageSlots) && currentPage < ((pageRotatorIndex + 1) * numPageSlots))
            {
                this.disablePageSlot(currentPage % numPageSlots);
            }
        }

        /// <summary>
        /// A slot number outside 0 to 4 does nothing.
        /// </summary>
        private void disablePageSlot(int slot)
        {
            switch (slot)
            {
                case 0:
                    lblPageSlot0.Enabled = false;
                    break;
                case 1:
                    lblPageSlot1.Enabled = false;
                    break;
                case 2:
                    lblPageSlot2.Enabled = false;
                    break;
                case 3:
                    lblPageSlot3.Enabled = false;
                    break;
                case 4:
                    lblPageSlot4.Enabled = false;
                    break;
                default:
                    break;
            }
        }

        #endregion
        #region privatefunctions

        /// <summary>
        /// The page size used by the next fetch; DoWork reads the backing field.
        /// </summary>
        public int RowsPerPage
        {
            get { return this._rowsPerPage; }
            set { this._rowsPerPage = value; }
        }

        public ReportMode CurrentMode
        {
            get { return this._currentMode; }
        }

        /// <summary>
        /// Reruns the active report with the connection stored on it by DisplayReportAsync. True
        /// means a background run started and completion will arrive through RunWorkerCompleted.
        /// </summary>
        private bool updateDataGrid()
        {
            return this.DisplayReportAsync(this.activeReport, this.activeReport.Connection);
        }
        #endregion
    }
}
