using System;
using System.Windows.Forms;
using PriraVik.Data.Database;
using PriraVik.Data.Reporting;
using PriraVik.FlatFileTool.CustomFields;
using Report = PriraVik.Data.Reporting.Report;

namespace PriraVik.FlatFileTool.ReportView
{
    public partial class ReportDisplayer : UserControl
    {

        // Keep track of when a report has been ran.
        private bool reportRan = false;

        // Array containing boxes in the task bar
        readonly Syncfusion.Windows.Forms.Tools.XPTaskBarBox[] XPTaskBarBoxes;

        public ReportDisplayer()
        {

            InitializeComponent();
            Resize += ReportDisplayer_Resize;
            // Report parameters and grid
            XPTaskBarBoxes = new[] { XPTaskBarBox_ReportParameters, XPTaskBarBox_Grid };

            ReportParameters.OnRunReportRequested += ParamsControl_Params_OnRunReportRequested;
            GridControl_Grid.OnReportFinishedRunning += GridControl_Grid_OnReportFinishedRunning;
            XPTaskBarBox_ReportParameters.ExpandContent();
            // The parameters box starts open and the grid box collapsed.
            xBox_Click(XPTaskBarBox_ReportParameters, null);

        }

        // Check to see if this report has ran.
        public bool GetHasReportRan()
        {
            // Set once a run is requested, even when DisplayReportAsync returns false, and never
            // cleared.
            return reportRan;
        }

        // What happens after report finishes
        private void GridControl_Grid_OnReportFinishedRunning(Report finishedReport)
        {
            MessagePanel.Visible = false;
            GridControl_Grid.Visible = true;

            XPTaskBarBox_Grid.ExpandContent();
            xBox_Click(XPTaskBarBox_Grid, null);

            Cursor = Cursors.Default;
            ReportParameters.ReportCompleted();
            Start.StartForm.ReportFinishedRunning(finishedReport);
        }

        // Do asynchronous report
        private void ParamsControl_Params_OnRunReportRequested(Report report, Connection selectedConnection)
        {
            Cursor = Cursors.WaitCursor;

            // Disable the 'Run Report' button while the report runs.  This
            // will limit issues with users clicking the button and causing reports to go all crazy.
            ReportParameters.button_RunReport.Enabled = false;
            ReportParameters.button_RunReport.Text = "Please Wait...";
            // Repaint the button at once rather than waiting for the next paint message.
            ReportParameters.button_RunReport.Update();

            // Refresh custom fields
            try
            {
                // ShowDialog blocks, so the report below only starts after the sync dialog closes.
                var sync = new SyncingCustomFields(new ConnectionISqlConnectionProviderAdapter(selectedConnection), false);

                ((Form) sync).ShowDialog(this);
            }
            catch
            {
                // Sync failed; we can survive not refreshing.
            }

            // Make sure to show most recent data if this is the same report as last time
            if (GridControl_Grid.CurrentMode == GridControl.ReportMode.FULL)
                GridControl_Grid.toggleReportMode(report);

            // On a false result the panel is restored here the same way the finish handler does
            // it, except that the start form is not told a report finished.
            if (GridControl_Grid.DisplayReportAsync(report, selectedConnection) == false)
            {
                MessagePanel.Visible = false;
                GridControl_Grid.Visible = true;

                XPTaskBarBox_Grid.ExpandContent();
                xBox_Click(XPTaskBarBox_Grid, null);

                Cursor = Cursors.Default;
                ReportParameters.ReportCompleted();
            }

            // This report now has ran
            reportRan = true;

        }

        /// <summary>
        /// The sender must be one of the two task bar boxes and not null. Opening one box collapses
        /// the other and hides its own collapse button, so one section always stays open.
        /// </summary>
        private void xBox_Click(object sender, EventArgs e)
        {
            if ((Syncfusion.Windows.Forms.Tools.XPTaskBarBox)sender == XPTaskBarBox_ReportParameters)
            {
                XPTaskBarBox_Grid.Collapsed = true;
                XPTaskBarBox_Grid.ShowCollapseButton = true;
            }
            else if ((Syncfusion.Windows.Forms.Tools.XPTaskBarBox)sender == XPTaskBarBox_Grid)
            {
                XPTaskBarBox_ReportParameters.Collapsed = true;
                XPTaskBarBox_ReportParameters.ShowCollapseButton = true;
            }

            ((Syncfusion.Windows.Forms.Tools.XPTaskBarBox)sender).ShowCollapseButton = false;
        }

        // Show the given report with a parameters panel
        public ReportDisplayer(Report ReportToDisplay)
            : this()
        {
            // Runs after this() has wired the event handlers.
            ReportParameters.Init(ReportToDisplay, Program.Connections);
        }

        public Syncfusion.Windows.Forms.Grid.Grouping.GridGroupingControl GetGridGroupingControl()
        {
            return GridControl_Grid.GetGridGroupingControl();
        }

        private void ReportDisplayer_Resize(object sender, EventArgs e)
        {
            // For example, a height of 614 gives both boxes a preferred child panel height of 554.
            int prefHeight = Height - 60;
            foreach (var xtbb in XPTaskBarBoxes)
            {
                xtbb.PreferredChildPanelHeight = prefHeight;
            }
        }

        // Used to hide the whole bar on the left side.
        public GridControl GetGridControl()
        {
            return GridControl_Grid;
        }
    }
}
