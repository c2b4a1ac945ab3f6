using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PriraVik.Data.DataView;
using PriraVik.Data.Fields;
using PriraVik.Data.Fields.Info;
using PriraVik.Data.Reporting;
using PriraVik.FlatFileTool.CustomFields;
using PriraVik.FlatFileTool.Export;
using PriraVik.FlatFileTool.Properties;
using PriraVik.FlatFileTool.UIHelpers;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace PriraVik.FlatFileTool
{
    /// <summary>
    /// The main window: the report tree on the left, the report tabs on the right and the
    /// commands on top. The other windows reach it and its two managers through the statics.
    /// </summary>
    public class Start : Office2007Form
    {
        public static Start StartForm { get; private set; }
        public static ReportTreeManager ReportTreeManager { get; private set; }
        public static ReportTabManager ReportTabManager { get; private set; }
        /// <summary>
        /// Raised after UpdateDataViews has replaced the custom columns of the data views.
        /// </summary>
        public static event EventHandler OnCustomColumnsChanged;

        /// <summary>
        /// The custom field columns currently added to the FBOData table of Shipment Data and to
        /// the FBODataFlatCharges table of Flat Shipment Data.
        /// </summary>
        public List<DataViewColumn> FBODataCustomColumns { get; private set; }
        public List<DataViewColumn> FBODataFlatCustomColumns { get; private set; }
        /// <summary>
        /// Set by the Tips window's "Show Tips on Startup" box.
        /// </summary>
        public bool ShowTips { get; set; }

        private TreeViewAdv TreeViewAdv_Reports;
        private TabControlAdv TabControlAdv_Reports;
        private ToolStripButton Button_EditReport;
        private ToolStripButton Button_CopyReport;
        private ToolStripButton Button_SaveReport;
        private ToolStripButton Button_SaveResults;
        private ToolStripButton Button_Print;

        public Start()
        {
            // Set before anything else, so that code reaching this form through the static sees it
            // while the rest of the constructor runs.
            StartForm = this;
            // Settings must be loaded before ShowTips is read from them.
            Program.Settings = Program.LoadSettings();
            ShowTips = Program.Settings.ShowTips;
            FBODataCustomColumns = new List<DataViewColumn>();
            FBODataFlatCustomColumns = new List<DataViewColumn>();
            InitializeComponent();

            // The stored reports name their custom columns, so the columns must be in the views
            // before the tree loads them.
            UpdateDataViews();

            // The tab manager is created before the tree manager's handlers are bound, because
            // those handlers are method groups of it and need the instance when they are bound.
            ReportTabManager = new ReportTabManager(TabControlAdv_Reports);
            ReportTabManager.OnSelectedTabChanged += delegate(TabPageAdv tab) { UpdateCommands(); };

            ReportTreeManager = new ReportTreeManager(TreeViewAdv_Reports);
            ReportTreeManager.DefaultFolderToCreateReportsIn = ReportTreeManager.CustomReportGroup;
            ReportTreeManager.OnReportBluePrintOpened += delegate(ReportBluePrint bp) { ReportTabManager.OpenSavedReport(bp.CreateReport()); };
            ReportTreeManager.OnSavedReportOpened += ReportTabManager.OpenSavedReport;
            ReportTreeManager.OnReportBluePrintEdited += ReportTabManager.EditReportBluePrint;
            ReportTreeManager.OnReportBluePrintCreated += ReportTabManager.CreateReportBluePrint;
            ReportTreeManager.OnSelectedItemChanged += delegate(object item) { UpdateCommands(); };

            ReportTabManager.OpenStartTab();
            // No change event has to fire at startup, so the buttons are set once here for the
            // initial tree selection and start tab.
            UpdateCommands();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The program needs a connection: left with none, DataConfig closes this form. Under
            // Mono that close, made while the dialog closes, is ignored, so the program ends here.
            if (Program.Connections.Count == 0)
            {
                new DataConfig().ShowDialog(this);
                if (Program.Connections.Count == 0)
                {
                    Application.Exit();
                    return;
                }
            }
            if (ShowTips)
                new Tips().Show(this);
        }

        /// <summary>
        /// Re-reads the custom fields and replaces the custom columns of both data views. Safe to
        /// call from any thread.
        /// </summary>
        public void UpdateDataViews()
        {
            // Invoke blocks until the UI thread has run the update, so the new columns are in both
            // views when this call returns.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(UpdateDataViews));
                return;
            }
            ReplaceCustomColumns(FBODataCustomColumns, DataViewLister.GetDataViewByDisplayName(DataViewLister.FBO_DATAVIEW_NAME).RootTable);
            ReplaceCustomColumns(FBODataFlatCustomColumns, DataViewLister.GetDataViewByDisplayName(DataViewLister.FLAT_SHIPMENT_DATA_NAME).RootTable);
            // Raised once, after both tables hold their new columns.
            if (OnCustomColumnsChanged != null)
                OnCustomColumnsChanged(this, EventArgs.Empty);
        }

        private void ReplaceCustomColumns(List<DataViewColumn> customColumns, DataViewTable table)
        {
            // The old columns are removed and the list cleared first, so that repeated calls never
            // leave duplicate columns in a table.
            foreach (DataViewColumn column in customColumns)
                table.RemoveColumn(column);
            customColumns.Clear();
            foreach (IdealCustomFieldInfo field in Program.FieldManager.IdealCustomFields)
            {
                // This is an ordinal comparison, so a field whose Table differs from the table's
                // SqlName only in case is skipped.
                if (field.Table != table.SqlName)
                    continue;
                DataViewColumn column = new DataViewColumn()
                {
                    UserColumn = true,
                    SqlName = field.Column,
                    DisplayName = field.FieldName,
                    ColumnType = field.DataType,
                    CompanyFlag = ColumnCompanyFlag.ALL
                };
                table.AddColumn(column);
                // The same instance is kept here so the next call can remove it from the table.
                customColumns.Add(column);
            }
        }

        public void ReportFinishedRunning(Report report)
        {
            UpdateCommands();
        }

        /// <summary>
        /// Edit needs an unlocked report blueprint selected in the tree, Copy any blueprint.
        /// Saving and printing need a report tab that has run; Save Report also needs the report
        /// not to be kept yet.
        /// </summary>
        private void UpdateCommands()
        {
            // The tree manager may still be null when a tab event calls this during construction.
            // The tab manager has no such check, so this must not run before it exists.
            ReportBluePrint bp = ReportTreeManager == null ? null : ReportTreeManager.SelectedItem as ReportBluePrint;
            Button_EditReport.Enabled = bp != null && !bp.Locked;
            Button_CopyReport.Enabled = bp != null;

            Report report = ReportTabManager.CurrentSavedReport;
            bool ran = ReportTabManager.CurrentTabType == TabType.RunningReportTab && report != null && ReportTabManager.HasCurrentReportRan;
            Button_SaveResults.Enabled = ran;
            Button_Print.Enabled = ran;
            // When ran is true, report is not null. Save Report turns off once the blueprint's
            // SavedReports already holds this report.
            Button_SaveReport.Enabled = ran && report.BluePrint != null && !report.BluePrint.SavedReports.Contains(report);
        }

        private void NewReport_Click(object sender, EventArgs e)
        {
            ReportGroup folder = ReportTreeManager.SelectedItem as ReportGroup;
            // When no folder is selected, or the selected one is locked, the report goes in the
            // default folder, which the constructor sets to the custom report group.
            ReportTreeManager.CreateReportBluePrint(folder == null || folder.Locked ? ReportTreeManager.DefaultFolderToCreateReportsIn : folder);
        }

        private void EditReport_Click(object sender, EventArgs e)
        {
            // This relies on UpdateCommands enabling Edit only while a report blueprint is
            // selected.
            ReportTreeManager.EditReportBluePrint((ReportBluePrint)ReportTreeManager.SelectedItem);
        }

        private void CopyReport_Click(object sender, EventArgs e)
        {
            ReportTreeManager.CopyReportBluePrint((ReportBluePrint)ReportTreeManager.SelectedItem);
        }

        private void SaveReport_Click(object sender, EventArgs e)
        {
            ReportTreeManager.AddReport(ReportTabManager.CurrentSavedReport);
            // Refreshed so Save Report turns off now that the report is saved.
            UpdateCommands();
        }

        private void SaveResults_Click(object sender, EventArgs e)
        {
            ReportTabManager.CurrentGridControl.toggleReportMode(true);
            new SaveResults(ReportTabManager.CurrentSavedReport, ReportTabManager.CurrentGridControl).ShowDialog(this);
        }

        private void Print_Click(object sender, EventArgs e)
        {
            new GridPrinter().PrintReport(ReportTabManager.CurrentSavedReport, ReportTabManager.LastConnection, ReportTabManager.CurrentGridGroupingControl);
        }

        private void Import_Click(object sender, EventArgs e)
        {
            new ImportData().ShowDialog(this);
        }

        private void Export_Click(object sender, EventArgs e)
        {
            new ExportData().ShowDialog(this);
        }

        private void MoveData_Click(object sender, EventArgs e)
        {
            new MoveData().ShowDialog(this);
        }

        private void Connections_Click(object sender, EventArgs e)
        {
            new DataConfig().ShowDialog(this);
        }

        private void CustomFields_Click(object sender, EventArgs e)
        {
            new CustomFieldsPresenter(new CustomFieldsView(), Program.Connections, new SimpleFFTParser()).ShowView(this);
        }

        private void Tips_Click(object sender, EventArgs e)
        {
            new Tips().Show(this);
        }

        /// <summary>
        /// The button is returned so that the buttons whose Enabled state changes can be kept in
        /// fields.
        /// </summary>
        private ToolStripButton AddButton(ToolStrip toolStrip, string text, Image image, EventHandler click)
        {
            ToolStripButton button = new ToolStripButton(text, image, click);
            toolStrip.Items.Add(button);
            return button;
        }

        /// <summary>
        /// The split container is added before the tool strip. WinForms docks the control added
        /// last first, so the strip takes the top edge and the Fill container gets the rest.
        /// </summary>
        private void InitializeComponent()
        {
            ToolStrip toolStrip = new ToolStrip() { GripStyle = ToolStripGripStyle.Hidden };
            AddButton(toolStrip, "Import", Resources.Import_DB, Import_Click);
            AddButton(toolStrip, "Export", Resources.Export_DB, Export_Click);
            AddButton(toolStrip, "Move Data", Resources.db_move, MoveData_Click);
            AddButton(toolStrip, "Connections", Resources.Mod_DB, Connections_Click);
            AddButton(toolStrip, "Custom Fields", Resources.CustomDB, CustomFields_Click);
            toolStrip.Items.Add(new ToolStripSeparator());
            AddButton(toolStrip, "New Report", Resources.New_Report, NewReport_Click);
            Button_EditReport = AddButton(toolStrip, "Edit Report", Resources.Edit_Report, EditReport_Click);
            Button_CopyReport = AddButton(toolStrip, "Copy Report", Resources.Copy_Report, CopyReport_Click);
            Button_SaveReport = AddButton(toolStrip, "Save Report", Resources.save, SaveReport_Click);
            toolStrip.Items.Add(new ToolStripSeparator());
            Button_SaveResults = AddButton(toolStrip, "Save Results", Resources.Save_Results, SaveResults_Click);
            Button_Print = AddButton(toolStrip, "Print", Resources.Report_Print, Print_Click);
            toolStrip.Items.Add(new ToolStripSeparator());
            AddButton(toolStrip, "Tips", Resources.Tips, Tips_Click);

            // Tree images: 0 folder, 1 report, 2 saved report.
            ImageList treeImages = new ImageList();
            treeImages.Images.AddRange(new Image[] { Resources.Folder_Open, Resources.New_Report, Resources.save });
            TreeViewAdv_Reports = new TreeViewAdv() { Dock = DockStyle.Fill, ImageList = treeImages };
            TabControlAdv_Reports = new TabControlAdv() { Dock = DockStyle.Fill };

            SplitContainer splitContainer = new SplitContainer() { Size = new Size(1180, 730), SplitterDistance = 260, FixedPanel = FixedPanel.Panel1, Dock = DockStyle.Fill };
            splitContainer.Panel1.Controls.Add(TreeViewAdv_Reports);
            splitContainer.Panel2.Controls.Add(TabControlAdv_Reports);

            this.ClientSize = new Size(1180, 780);
            this.ColorScheme = Office2007Theme.Silver;
            this.Controls.Add(splitContainer);
            this.Controls.Add(toolStrip);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "PriraVik Flat File Tool";
            this.UseOffice2007SchemeBackColor = true;
        }
    }
}
