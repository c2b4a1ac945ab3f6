/*
 * Hosts a stacked layout of a help box, a report builder box and a results grid box for editing
 * one report blueprint, and coordinates running reports and saving edits. The blueprint
 * constructor works on a copy of the incoming blueprint, hands that copy to the builder, and wires
 * the resize and header-click handlers; the parameterless constructor only builds the controls and
 * loads the tutorial. Run requests from the builder go to the grid asynchronously, and the grid's
 * finished event restores the run button, sets reportRan and expands the results box. Saving
 * replaces the stored blueprint in the report tree and makes the saved one the new baseline.
 */
using System;
using System.Data;

//required for use of forms and winforms
using System.Windows.Forms;
using PriraVik.Data.Database;
using PriraVik.Data;
using PriraVik.Data.Reporting;
using System.Reflection;

namespace PriraVik.FlatFileTool.ReportView {
    public partial class CustomReportDesigner : UserControl {
        #region Variables
        /// <summary>
        /// The blueprint held in the report tree; the save handler replaces it there and then keeps
        /// the saved blueprint, so the next save replaces the right entry.
        /// </summary>
        public ReportBluePrint oldReportBluePrint;
        public ReportBluePrint reportBluePrint;
        private Syncfusion.Windows.Forms.Tools.XPTaskBarBox[] XPTaskBarBoxes;
        /// <summary>
        /// Set only when the grid reports a finished run; it decides which box the collapse guard
        /// in xBox_ClickStateChanged expands.
        /// </summary>
        private bool reportRan = false;
        #endregion
        public ReportBluePrint ReportBluePrint {
            get;
            set;
        }
        public bool HasUnsavedProgress {
            get {
                return BuildCustomReport.HasUnsavedProgress;
            }
        }
        public CustomReportDesigner() {
            InitializeComponent();

            //loads the report designer tutorial
            System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("PriraVik.FlatFileTool.Resources.ReportDesignerTutorial.rtf");
            this.richTextBox_ReportDesignerTutorial.LoadFile(stream, RichTextBoxStreamType.RichText);
        }
        public bool GetHasReportRan() {
            return this.reportRan;
        }
        //load report specified by reportBluePrintToEdit
        public CustomReportDesigner(ReportBluePrint ReportBluePrintToEdit)
            : this() {
            //used to replace report blueprint after changing it
            oldReportBluePrint = ReportBluePrintToEdit;

            //gets a copy of the reportBluePrintToEdit
            reportBluePrint = new ReportBluePrint(ReportBluePrintToEdit);

            // The property refers to the same instance given to the builder's Init, so runs
            // started from the results header use this blueprint.
            ReportBluePrint = this.reportBluePrint;

            this.BuildCustomReport.Init(reportBluePrint);

            this.Resize += new EventHandler(ReportDisplayer_Resize);

            //used for changing boxes' collapsed state
            //populate array with the XPTaskBars
            this.XPTaskBarBoxes = new Syncfusion.Windows.Forms.Tools.XPTaskBarBox[] {    XPTaskBarBox_Help,
                                                                                        XPTaskBarBox_DisplayDesigner,
                                                                                        XPTaskBarBox_Report
                                                                                    };

            //initially expands report designer controls
            this.XPTaskBarBox_Help.CollapseContent(false);
            // Only the builder box starts expanded; help and results start collapsed.
            this.XPTaskBarBox_DisplayDesigner.ExpandContent(false);
            this.XPTaskBarBox_Report.CollapseContent(false);

            // One handler is shared by all three boxes; it tells them apart by sender.
            EventHandler handler = new EventHandler(xBox_ClickStateChanged);
            foreach (Syncfusion.Windows.Forms.Tools.XPTaskBarBox box in XPTaskBarBoxes) {
                box.Click += handler;
            }
        }

        public Syncfusion.Windows.Forms.Grid.Grouping.GridGroupingControl GetGridGroupingControl() {
            return GridControl.GetGridGroupingControl();
        }
        public void TriggerReportSave() {
            this.BuildCustomReport.TriggerReportSave();
        }
        #region event handlers
        /// <summary>
        /// The button is disabled and the cursor set before the call; if DisplayReportAsync returns
        /// false, they are restored here, otherwise GridControl_OnReportFinishedRunning restores
        /// them.
        /// </summary>
        private void BuildCustomReport_OnRunReport(PriraVik.Data.Reporting.ReportBluePrint reportBluePrint) {
            this.Cursor = Cursors.WaitCursor;

            this.BuildCustomReport.RunReportButton.Enabled = false;
            this.BuildCustomReport.RunReportButton.Text = "Please Wait...";

            Report ReportToRun = reportBluePrint.CreateReport();
            ReportToRun.CompanyFlag = PriraVik.Data.DataView.ColumnCompanyFlag.All;

            if (!this.GridControl.DisplayReportAsync(ReportToRun, BuildCustomReport.Connection)) {
                this.Cursor = Cursors.Default;
                this.BuildCustomReport.RunReportButton.Text = "&Run Report";
                this.BuildCustomReport.RunReportButton.Enabled = true;
            }
        }
        private void BuildCustomReport_OnSaveReportBluePrint(PriraVik.Data.Reporting.ReportBluePrint reportBluePrint) {
            // ReplaceReportBluePrint is given the previous baseline so the tree entry is swapped
            // for the saved blueprint; the title is written to whichever tab is selected.
            Start.ReportTreeManager.ReplaceReportBluePrint(oldReportBluePrint, reportBluePrint);

            //modifies the tab text
            Start.ReportTabManager.ReportTabContainer.SelectedTab.Text = "Report Designer - " + reportBluePrint.DisplayName;

            oldReportBluePrint = reportBluePrint;
        }
        private void xBox_ClickStateChanged(object sender, EventArgs e) {
            Syncfusion.Windows.Forms.Tools.XPTaskBarBox box = (Syncfusion.Windows.Forms.Tools.XPTaskBarBox)sender;
            // The flag is flipped only to test the state the click leads to, and is flipped back
            // on every path, so this handler leaves the clicked box's own flag as it was.
            box.Collapsed = !box.Collapsed;

            //keeps at least one box expanded
            if (this.XPTaskBarBox_Help.Collapsed
                && this.XPTaskBarBox_DisplayDesigner.Collapsed
                && this.XPTaskBarBox_Report.Collapsed) {
                // If every box would be collapsed, another is opened instead: before any run,
                // clicking the builder opens help and clicking help or results opens the builder;
                // after a run, results opens.
                if (!this.reportRan) {
                    if (box == this.XPTaskBarBox_DisplayDesigner) {
                        this.XPTaskBarBox_Help.ExpandContent(true);
                    }
                    else {
                        this.XPTaskBarBox_DisplayDesigner.ExpandContent(true);
                    }
                }
                else {
                    this.XPTaskBarBox_Report.ExpandContent(false);
                }

                box.Collapsed = !box.Collapsed;
                return;
            }

            int index = 0;
            for (; index < this.XPTaskBarBoxes.Length; index++) {
                if (box == this.XPTaskBarBoxes[index]) {
                    break;
                }
            }
            // Each other open box is collapsed; boxes above the clicked one get true. Clicking
            // results (index 2) passes true for help (0) and builder (1); clicking help passes
            // false.
            for (int i = 0; i < this.XPTaskBarBoxes.Length; i++) {
                if (this.XPTaskBarBoxes[i] != box && !this.XPTaskBarBoxes[i].Collapsed) {
                    this.XPTaskBarBoxes[i].CollapseContent(index > i);
                }
            }

            box.Collapsed = !box.Collapsed;

            // With the flag restored, Collapsed here means results was closed and is being opened,
            // so the report is rerun with the builder's connection; the run button and cursor are
            // left unchanged on this path.
            if (box == this.XPTaskBarBox_Report && box.Collapsed) {
                Report ReportToRun = ReportBluePrint.CreateReport();
                ReportToRun.CompanyFlag = PriraVik.Data.DataView.ColumnCompanyFlag.All;

                Connection Conn = BuildCustomReport.Connection;
                this.GridControl.DisplayReportAsync(ReportToRun, Conn);
            }
        }
        private void ReportDisplayer_Resize(object sender, EventArgs e) {
            // Each box's child panel follows the control height; at 614 pixels each box gets 521.
            int Height = this.Height - 93;
            
            foreach (Syncfusion.Windows.Forms.Tools.XPTaskBarBox xBox in XPTaskBarBoxes) {
                xBox.PreferredChildPanelHeight = Height;
            }
        }
        private void GridControl_OnReportFinishedRunning(Report finishedReport) {
            this.BuildCustomReport.RunReportButton.Text = "&Run Report";
            this.BuildCustomReport.RunReportButton.Enabled = true;
            this.Cursor = Cursors.Default;

            Start.StartForm.ReportFinishedRunning(finishedReport);

            this.reportRan = true;
            // Only the first open box of help and builder is collapsed before results is expanded.
            if (!this.XPTaskBarBox_Help.Collapsed) {
                this.XPTaskBarBox_Help.CollapseContent(true);
            }
            else if (!this.XPTaskBarBox_DisplayDesigner.Collapsed) {
                this.XPTaskBarBox_DisplayDesigner.CollapseContent(true);
            }
            this.XPTaskBarBox_Report.ExpandContent(false);
        }
        #endregion
        public GridControl GetGridControl() {
            return this.GridControl;
        }
    }
}
