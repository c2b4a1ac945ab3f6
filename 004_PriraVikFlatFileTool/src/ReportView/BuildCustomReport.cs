/*
 * Hosts a two-step report editor over a shared ReportBluePrint: a display-field step and a
 * condition-group step, with a sample-report grid that is rebuilt after most edits. Init stores
 * the blueprint, wires the display-field designer's events and shows a first sample; Init must run
 * before any designer or grid event arrives, since every handler reads _reportBluePrint. Each step
 * has its own set of controls, and switching steps hides one set and shows the other. Edits mark
 * the blueprint as unsaved, saving goes out through OnSaveReportBluePrint, and running the full
 * report goes out through OnRunReport.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PriraVik.Data.DataView;
using PriraVik.Data.Database;
using PriraVik.Data.Reporting;
using PriraVik.FlatFileTool.CustomFields;
using Syncfusion.Collections;

namespace PriraVik.FlatFileTool.ReportView
{
    public partial class BuildCustomReport : UserControl
    {
        public delegate void SaveReportBluePrintHandler(ReportBluePrint reportBluePrint);
        public event SaveReportBluePrintHandler OnSaveReportBluePrint;

        public delegate void RunReportHandler(ReportBluePrint reportBluePrint);
        public event RunReportHandler OnRunReport;

        ReportBluePrint _reportBluePrint;
        Connection _connection;
        /// <summary>
        /// Controls shown only in the display-field step; the Button_To... click handlers toggle
        /// this array and ConditionGroupDesignerControls as opposite sets.
        /// </summary>
        readonly Control[] DisplayFieldDesignerControls;
        readonly Control[] ConditionGroupDesignerControls;
        /// <summary>
        /// Set by ReportModified and cleared only when a save reaches a subscriber.
        /// </summary>
        bool _unsavedProgress;

        public ReportBluePrint ReportBluePrint
        {
            get { return _reportBluePrint; }
        }

        public Connection Connection
        {
            // Read from the display-field designer, not from _connection, which the sample report
            // uses.
            get { return DisplayFieldDesigner.Connection; }
        }

        public bool HasUnsavedProgress
        {
            get { return _unsavedProgress; }
        }

        public System.Windows.Forms.Button RunReportButton;

        public BuildCustomReport()
        {
            InitializeComponent();
            _unsavedProgress = false;

            RunReportButton = Button_RunReport;

            DisplayFieldDesignerControls = new Control[]
                                                   { Button_ToConditionGroups, Button_SaveFields, DisplayFieldDesigner };
           
            ConditionGroupDesignerControls = new Control[]
                                                   { Button_ToDisplayOptions, Button_RunReport, Button_Save, ConditionalGroupDesigner };
            // The control starts in the display-field step, so the condition-group controls begin
            // hidden.
            foreach (Control c in ConditionGroupDesignerControls)
                c.Visible = false;

            GridControl_SampleReport.ShowReportToggleButton = false;

            ConditionalGroupDesigner.OnReportBluePrintChanged += HandleReportBluePrintChanged;
            GridControl_SampleReport.OnGroupChanging += GridControl_SampleReport_OnGroupChanging;
            GridControl_SampleReport.OnColumnsChanging += GridControl_SampleReport_OnColumnsChanging;
        }

        /// <summary>
        /// Copies the grid's column layout into the blueprint first, so the designer syncs against
        /// the updated column list.
        /// </summary>
        void GridControl_SampleReport_OnColumnsChanging(object sender, ListPropertyChangedEventArgs e)
        {
            GridControl_SampleReport.SaveGridSettingsToReportBluePrint(_reportBluePrint);
            DisplayFieldDesigner.SyncReportBluePrintColumns();
        }

        void GridControl_SampleReport_OnGroupChanging(object sender, ListPropertyChangedEventArgs e)
        {
            GridControl_SampleReport.SaveGridSettingsToReportBluePrint(_reportBluePrint);
        }

        public void TriggerReportSave()
        {
            // Reuses the click handler so an outside save also copies grid settings and clears the
            // unsaved flag.
            Button_Save_Click(Button_Save, new EventArgs());
        }

        void HandleReportBluePrintChanged(ReportBluePrint ModifiedReportBluePrint)
        {
            // Condition edits are previewed with their conditions applied, unlike display-field
            // edits.
            RunSampleReport(true);
        }

        public void Init(ReportBluePrint ReportBluePrintToCustomize)
        {
            _reportBluePrint = ReportBluePrintToCustomize;

            // The condition-group step is only reachable once at least one display field exists.
            if (_reportBluePrint != null && _reportBluePrint.DisplayFields.Count > 0)
                Button_ToConditionGroups.Enabled = true;
            else
                Button_ToConditionGroups.Enabled = false;

            SetupDisplayFieldDesigner();
            // The sample starts on the program's default connection until the designer reports a
            // different one.
            _connection = Program.DefaultConnection;
            RunSampleReport(false);
        }

        void SetupDisplayFieldDesigner()
        {
            DisplayFieldDesigner.Init(_reportBluePrint, Program.Connections, DataViewLister.DataViews);
            DisplayFieldDesigner.OnReportNameChanged += DisplayFieldDesigner_OnReportNameChanged;
            DisplayFieldDesigner.OnReportDataViewChanged += DisplayFieldDesigner_OnReportDataViewChanged;
            DisplayFieldDesigner.OnReportDisplayFieldsChanged += DisplayFieldDesigner_OnReportDisplayFieldsChanged;
            DisplayFieldDesigner.OnReportConnectionChanged += DisplayFieldDesigner_OnReportConnectionChanged;
            DisplayFieldDesigner.OnGroupExpandCheckedChanged += DisplayFieldDesigner_OnGroupExpandCheckedChanged;
            DisplayFieldDesigner.OnRecordExpandCheckedChanged += DisplayFieldDesigner_OnRecordExpandCheckedChanged;
        }

        /// <summary>
        /// Changes only ExpandRecords; the group toggle below sets both flags.
        /// </summary>
        void DisplayFieldDesigner_OnRecordExpandCheckedChanged(bool expand)
        {
            _reportBluePrint.ExpandRecords = expand;
            
            RunSampleReport(false);
            ReportModified();
        }

        void DisplayFieldDesigner_OnGroupExpandCheckedChanged(bool expand)
        {
            _reportBluePrint.ExpandGroups = expand;
            _reportBluePrint.ExpandRecords = expand;
            // Grid settings are captured after the expand flags change, so the blueprint keeps its
            // current grid layout alongside the new flags.
            GridControl_SampleReport.SaveGridSettingsToReportBluePrint(_reportBluePrint);
            RunSampleReport(false);
            ReportModified();
        }

        void DisplayFieldDesigner_OnReportConnectionChanged(Connection NewConnection)
        {
            // Selecting the same connection again does nothing, so the custom-field sync dialog
            // shows only on a real change.
            if (_connection != NewConnection)
            {
                _connection = NewConnection;

                // Any exception from the sync dialog is ignored, so the sample still reruns on the
                // new connection.
                try
                {
                    var ct = new SyncingCustomFields(new ConnectionISqlConnectionProviderAdapter(NewConnection), false);
                    ct.ShowDialog(this);
                }
                catch
                {
                }

                RunSampleReport(false);
                ReportModified();
            }
        }

        void DisplayFieldDesigner_OnReportDisplayFieldsChanged(IList<DisplayField> NewDisplayFields)
        {
            // Reads the blueprint's own field count rather than the event argument to decide
            // whether the next step and Save Report are allowed.
            if (_reportBluePrint.DisplayFields.Count > 0)
            {
                Button_ToConditionGroups.Enabled = true;
                Button_SaveFields.Enabled = true;
            }
            else
            {
                Button_ToConditionGroups.Enabled = false;
                Button_SaveFields.Enabled = false;
            }

            RunSampleReport(false);
            ReportModified();
        }

        void DisplayFieldDesigner_OnReportDataViewChanged(IDataView NewDataView)
        {
            RunSampleReport(false);
            ReportModified();
        }

        void DisplayFieldDesigner_OnReportNameChanged(string NewReportName)
        {
            ReportModified();
        }

        /// <summary>
        /// With witConds false the report's Sentences are cleared after CreateReport, so the sample
        /// ignores all conditions.
        /// </summary>
        void RunSampleReport(bool witConds)
        {
            Report KludgedReport = null;

            if (witConds)
            {
                KludgedReport = _reportBluePrint.CreateReport();
            }
            else
            {
                KludgedReport = _reportBluePrint.CreateReport();
                KludgedReport.Sentences.Clear();
            }

            // The sample is capped to the configured row count, and the grid's page size is set to
            // match so it fits on one page.
            KludgedReport.MAXRECORDS = Program.Settings.RowsForSample;

            // Also records this connection as the report tab manager's last connection, which is
            // shared state outside this control.
            Start.ReportTabManager.LastConnection = _connection;
            KludgedReport.Connection = _connection;
            KludgedReport.DisplayName = "Sample Report";

            GridControl_SampleReport.RowsPerPage = Program.Settings.RowsForSample;
            KludgedReport.CompanyFlag = ColumnCompanyFlag.PriraVik;
            GridControl_SampleReport.DisplayReport(KludgedReport, _connection, true);
        }

        void Button_ToConditionGroups_Click(object sender, EventArgs e)
        {
            foreach (Control c in DisplayFieldDesignerControls)
                c.Visible = false;

            foreach (Control c in ConditionGroupDesignerControls)
                c.Visible = true;

            // The condition designer is re-initialized on each switch, so it reflects
            // display-field edits made since the last visit.
            ConditionalGroupDesigner.Init(_reportBluePrint);

            RunSampleReport(true);
            ReportModified();
        }

        void Button_ToDisplayOptions_Click(object sender, EventArgs e)
        {
            foreach (Control c in ConditionGroupDesignerControls)
                c.Visible = false;

            foreach (Control c in DisplayFieldDesignerControls)
                c.Visible = true;

            RunSampleReport(false);
            ReportModified();
        }

        void Button_Save_Click(object sender, EventArgs e)
        {
            // Grid column and group settings go into the blueprint before it is handed to the
            // subscriber.
            GridControl_SampleReport.SaveGridSettingsToReportBluePrint(_reportBluePrint);

            if (OnSaveReportBluePrint != null)
            {
                OnSaveReportBluePrint(_reportBluePrint);
                // With no subscriber nothing is saved and the unsaved flag stays set.
                _unsavedProgress = false;
            }
        }

        void Button_RunReport_Click(object sender, EventArgs e)
        {
            if (OnRunReport != null)
                OnRunReport(_reportBluePrint);
        }

        void BuildCustomReport_Resize(object sender, EventArgs e)
        {
            int height = tblPanel_ReportDesigner.Height;

            // Below twice the designer's minimum height the top row is fixed at that minimum; with
            // the minimum at 240, a 400-pixel table gives 240 to the designer and the remaining
            // 160 to the sample grid.
            if (height <= DisplayFieldDesigner.MinimumSize.Height * 2)
            {
                int half = DisplayFieldDesigner.MinimumSize.Height;

                tblPanel_ReportDesigner.RowStyles[0].SizeType = SizeType.Absolute;
                tblPanel_ReportDesigner.RowStyles[0].Height = half;

                tblPanel_ReportDesigner.RowStyles[1].SizeType = SizeType.Percent;

                // At 240 pixels or less the second row's percentage is left at its previous value.
                if (height - DisplayFieldDesigner.MinimumSize.Height > 0)
                    tblPanel_ReportDesigner.RowStyles[1].Height = 100;
            }
            else
            {
                // Above the threshold both rows split evenly; the default 506-pixel height gives
                // each row 253.
                tblPanel_ReportDesigner.RowStyles[0].SizeType = SizeType.Percent;
                tblPanel_ReportDesigner.RowStyles[0].Height = 50;
                tblPanel_ReportDesigner.RowStyles[1].SizeType = SizeType.Percent;
                tblPanel_ReportDesigner.RowStyles[1].Height = 50;
            }

            tblPanel_ReportDesigner.Update();
            // Resizing also counts as a change for HasUnsavedProgress.
            ReportModified();
        }

        private void ReportModified()
        {
            _unsavedProgress = true;
        }
    }
}
