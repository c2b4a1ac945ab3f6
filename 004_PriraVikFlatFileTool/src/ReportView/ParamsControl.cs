/*
 * Builds a grid of label and value-control pairs for a report's blank parameters, then a row below
 * it with a database selector, a data-type selector and a run button. On a run it writes the
 * entered values and a data-type filter back into the report. SetReportAndConnectionsToDisplay
 * drives the build: PrepDrawReportParameters sizes the grid and creates and measures the controls,
 * then DrawReportParameters computes positions, adds the controls and applies the starting
 * data-type rules. The qp2ValueControl dictionary links each parameter to its input control, and
 * both the disabling logic and FillReportWithParameters read it. Changing the data type disables
 * value controls whose column does not support it, after a confirmation that can revert the
 * choice.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;


using PriraVik.Data.Reporting;
using System.Collections;
using PriraVik.Data.Database;
using PriraVik.Data.Querying;
using PriraVik.Data.DataView;
namespace PriraVik.FlatFileTool.ReportView
{
    public partial class ParamsControl : UserControl
    {
        /// <summary>
        /// Each parameter takes two grid columns: an even column for its label and the next odd
        /// column for its value control.
        /// </summary>
        private const int COLUMNS_PER_PARAM = 2;

        /// <summary>
        /// Horizontal gap after even grid columns from 2 on, plus the gap between the controls of
        /// the bottom row.
        /// </summary>
        public int XPadding { get; set; }

        /// <summary>
        /// Horizontal gap after column 0 and after each odd column of the grid.
        /// </summary>
        public int XInnerPadding { get; set; }

        /// <summary>
        /// Vertical gap between grid rows, and around the data-type notice in the bottom row.
        /// </summary>
        public int YPadding { get; set; }

        /// <summary>
        /// Y position of the first grid row.
        /// </summary>
        public int YMargin { get; set; }

        /// <summary>
        /// Preferred number of columns 
        /// </summary>
        public int PreferredNumberOfColumns { get; set; }

        /// <summary>
        /// Dictionary to hold each query parameter to
        /// its corresponding value control 
        /// </summary>
        private Dictionary<QueryParameter, SqlValueControl> qp2ValueControl =
            new Dictionary<QueryParameter, SqlValueControl>();

        /// <summary>
        /// Row and column counts of the grid, set by PrepDrawReportParameters; numCols is always
        /// twice PreferredNumberOfColumns.
        /// </summary>
        private int numRows;
        private int numCols;
        /// <summary>
        /// Controls indexed [column, row]. A cell stays null when no parameter falls there, or when
        /// a parameter has no column and so gets no value control.
        /// </summary>
        private Control[,] controlMatrix;
        /// <summary>
        /// Top-left position of each cell, using the same [column, row] indexing as controlMatrix.
        /// </summary>
        private Point[,] locationMatrix;
        /// <summary>
        /// Tallest control in each row and widest control in each column, so that cells line up as
        /// a table.
        /// </summary>
        private int[] maxHeights;
        private int[] maxWidths;

        private Report report;
        /// <summary>
        /// Connections offered in the database list; null leaves the list empty.
        /// </summary>
        private IList<Connection> connections;

        private SqlValueControlFactory controlFactory;

        /// <summary>
        /// Kept in step with the database list and copied into report.Connection whenever it
        /// changes.
        /// </summary>
        private Connection selectedConnection;

        /// <summary>
        /// Replaced by a new button each time the bottom row is drawn.
        /// </summary>
        public Button RunReportButton;
        private ComboBox companyFlagComboxBox;

        /// <summary>
        /// Whether a data-type change asks for confirmation. It is turned off only while a declined
        /// change is being reverted.
        /// </summary>
        private bool showQuestion = true;

        /// <summary>
        /// Asterisk labels currently shown beside disabled value controls. They are removed and
        /// rebuilt on every data-type change.
        /// </summary>
        private List<Label> errorAsteriskes = new List<Label>();

        /// <summary>
        /// Raised after a run click passes its checks. The report it carries already holds the
        /// entered values and the data-type filter.
        /// </summary>
        public event RunReportRequestedEventHandler OnRunReportRequested;
        /// <summary>
        /// Built in DrawConnectionsListAndRunReportButton and added to the control only when the
        /// grid has rows. ShowCompanyFlagErrorMessage toggles its visibility.
        /// </summary>
        private Label labelCompanyFlagErrorMessage;

        public delegate void RunReportRequestedEventHandler(Report report, Connection selectedConnection);

        public ParamsControl()
        {
            // The factory exists before any parameter control is requested by
            // BuildSqlValueControlForQueryParameter.
            this.controlFactory = new SqlValueControlFactory();
            InitializeComponent();
        }

        /// <summary>
        /// Both fields must be set before the build steps run, because every step reads
        /// this.report.
        /// </summary>
        public void SetReportAndConnectionsToDisplay(Report Report, IList<Connection> Connections)
        {
            this.report = Report;
            this.connections = Connections;

            // Preparation must come first: it builds and measures the controls, and the drawing
            // step positions them from those measurements.
            this.PrepDrawReportParameters();
            this.DrawReportParameters();
        }

        /// <summary>
        /// The order matters here. The disabling step reads value-control locations set by
        /// DrawControls, and it uses the notice label created by the bottom-row step.
        /// </summary>
        private void DrawReportParameters()
        {
            this.FillLocationsMatrix();
            this.DrawControls();
            this.DrawConnectionsListAndRunReportButton();
            
            // A flag of 0 means none is set. The two SmartPost reports matched by display name
            // default to SmartPost data, and every other report defaults to Express and Ground.
            if (report.CompanyFlag == 0)
            {
                if (report.DisplayName.ToUpper().Equals("SMARTPOST PACKAGE DETAIL REPORT") || report.DisplayName.ToUpper().Equals("SMARTPOST BILLING GROUP ID DETAIL REPORT"))
                {
                    report.CompanyFlag = PriraVik.Data.DataView.ColumnCompanyFlag.FBOSMARTPOST;
                }
                else
                {
                    report.CompanyFlag = PriraVik.Data.DataView.ColumnCompanyFlag.FBOEXPRESSGROUND;
                }
            }
            // Passing false applies the starting enabled and disabled states without asking the
            // user anything.
            this.DisableConditionsBasedOnSelectedCompanyFlag(report.CompanyFlag, false);
        }

        /// <summary>
        /// Lays out the database label and list, the data-type label and list, and the run button
        /// left to right on one line. With a grid, that line sits under the grid, below the hidden
        /// notice; without one, it sits near the top.
        /// </summary>
        private void DrawConnectionsListAndRunReportButton()
        {
            Button runReportButton = BuildRunReportButton();
            this.RunReportButton = runReportButton;
            ComboBox connectionsList = this.BuildConnectionList();
            ComboBox companyFlagList = this.BuildCompanyFlagList();

            Label labelCompanyFlagTitle = new Label();
            labelCompanyFlagTitle.Text = "Data Type: ";
            labelCompanyFlagTitle.Font = new Font("Segeo UI", 10);
            // Change size so that we know how large it really is.
            labelCompanyFlagTitle.Size = new Size(labelCompanyFlagTitle.PreferredWidth, labelCompanyFlagTitle.PreferredHeight);

            this.labelCompanyFlagErrorMessage = this.BuildErrorLabel("* Choosing this data type has disabled any criteria filters that are incompatible with your selection.");

            Label connectionListLabel = new Label();
            connectionListLabel.Text = "Select Database: ";
            connectionListLabel.Font = new Font("Segeo UI", 10);

            connectionListLabel.Size = new Size(connectionListLabel.PreferredWidth, connectionListLabel.PreferredHeight);


            Point lastColLastRowLoc;
            Point firstColLastRowLoc;

            // Both branches chain the positions, each control starting XPadding after the right
            // edge of the previous one.
            if (this.numRows > 0)
            {
                // Bottom-right corner of the grid: the last cell's position plus its column width
                // and row height. Only its X is used, as the right edge for the run button.
                lastColLastRowLoc =
                    new Point(this.locationMatrix[numCols - 1, numRows - 1].X + this.maxWidths[numCols - 1],
                        this.locationMatrix[numCols - 1, numRows - 1].Y + this.maxHeights[numRows - 1]);

                // Cell [0, last row] is never null. Row r starts with parameter r *
                // PreferredNumberOfColumns, which exists because numRows is rounded up, and that
                // parameter's label always goes in column 0.
                Point lastControlLocation = controlMatrix[0, numRows - 1].Location;

                firstColLastRowLoc = new Point(lastControlLocation.X,
                    controlMatrix[0, numRows - 1].Location.Y + controlMatrix[0, numRows - 1].Height);

                // The notice is indented by two XPadding and placed YPadding below the grid. It
                // starts hidden, but its height is still counted for the line below it, so its
                // space stays reserved.
                this.labelCompanyFlagErrorMessage.Location = new Point(firstColLastRowLoc.X + (XPadding * 2), firstColLastRowLoc.Y + YPadding);

                this.labelCompanyFlagErrorMessage.Hide();
                connectionListLabel.Location =
                    new Point(firstColLastRowLoc.X,
                        this.labelCompanyFlagErrorMessage.Location.Y + this.labelCompanyFlagErrorMessage.Height +
                        YPadding);

                // The database list shares the top edge of its label.
                connectionsList.Location =
                    new Point(connectionListLabel.Location.X + connectionListLabel.Width + XPadding,
                        connectionListLabel.Location.Y);

                labelCompanyFlagTitle.Location = new Point(connectionsList.Location.X + connectionsList.Width + XPadding, connectionsList.Location.Y);

                companyFlagList.Location = new Point(labelCompanyFlagTitle.Location.X + labelCompanyFlagTitle.Width + XPadding, labelCompanyFlagTitle.Location.Y);
                
                // Right-aligns the run button with the grid's right edge when that keeps it clear
                // of the data-type list; otherwise puts it straight after the list. Example: a
                // grid right edge of 700 and a button width of 90 give X 610. If the list ends at
                // 500 with XPadding 10, then 510 < 610 and the button goes to 610.
                if (companyFlagList.Location.X + companyFlagList.Width + XPadding < lastColLastRowLoc.X - runReportButton.Width)
                {
                    runReportButton.Location = new Point((lastColLastRowLoc.X - runReportButton.Size.Width),
                        companyFlagList.Location.Y);
                }
                else
                {
                    // A grid narrower than the bottom row lets the button extend past the grid's
                    // right edge.
                    runReportButton.Location = new Point((companyFlagList.Location.X + companyFlagList.Width + XPadding), companyFlagList.Location.Y);
                }
            }
            else
            {
                int totalWidth = connectionListLabel.Width + XPadding
                                                           + connectionsList.Width + XPadding
                                                           + labelCompanyFlagTitle.Width + XPadding
                                                           + companyFlagList.Width + XPadding
                                                           + runReportButton.Width;
                                                           
                Math.Round((this.Width / 2f) - (totalWidth / 2f));
                int firstY = YMargin;
                // Without a grid the notice is never positioned or added, so its default location
                // anchors the line, offset down by YPadding.
                connectionListLabel.Location = new Point(this.labelCompanyFlagErrorMessage.Location.X, this.labelCompanyFlagErrorMessage.Location.Y + YPadding);
                connectionsList.Location = new Point(connectionListLabel.Location.X + connectionListLabel.Width + XPadding, connectionListLabel.Location.Y);
                labelCompanyFlagTitle.Location = new Point(connectionsList.Location.X + connectionsList.Width + XPadding, connectionsList.Location.Y);
                companyFlagList.Location = new Point(labelCompanyFlagTitle.Location.X + labelCompanyFlagTitle.Width + XPadding, labelCompanyFlagTitle.Location.Y);
                runReportButton.Location = new Point(
                    companyFlagList.Location.X + companyFlagList.Width + XPadding,
                    companyFlagList.Location.Y);

            }

            // This is a second handler on the list. The one attached in BuildConnectionList runs
            // first and has already updated selectedConnection and report.Connection.
            connectionsList.SelectedIndexChanged += connectionList_SelectedIndexChanged;

            // The notice is only added with a grid. Without one there are no value controls, so
            // ShowCompanyFlagErrorMessage never asks to show it.
            if (this.numRows > 0)
            {
                this.Controls.Add(this.labelCompanyFlagErrorMessage);
            }

            // Controls built in this method are added only after all positions are set.
            this.Controls.Add(runReportButton);
            this.Controls.Add(companyFlagList);
            this.Controls.Add(labelCompanyFlagTitle);
            this.Controls.Add(connectionsList);
            this.Controls.Add(connectionListLabel);
        }

        /// <summary>
        /// Passes the newly chosen connection to UpdateValue on each value control that is a direct
        /// child of this control.
        /// </summary>
        private void connectionList_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (Control c in this.Controls)
            {
                (c as SqlValueControl)?.UpdateValue((sender as ComboBox).SelectedItem as Connection);
            }
        }

        /// <summary>
        /// Builds a button with its text set
        /// to "Run Report" that has an event set, that when 
        /// clicked, that calls ParamsControl.OnRunReportRequested.
        /// Also sets button style and size to match all other controls.
        /// </summary>
        /// <returns></returns>
        private Button BuildRunReportButton()
        {
            Button runReportButton = new Button();
            runReportButton.Text = "Run Report";
            runReportButton.Size = new Size(90, 24);
            runReportButton.TextAlign = ContentAlignment.MiddleCenter;
            runReportButton.Click += RunReportButton_Click;

            return runReportButton;
        }

        /// <summary>
        /// Run order: check the connection and its database version (offering an update), validate,
        /// snapshot the sentences, fill the report, then raise OnRunReportRequested.
        /// </summary>
        private void RunReportButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from the check or the update is shown and the run stops.
                // Answering No to the update stops the run. A null selectedConnection also ends up
                // here, and it is then reported by the null check below.
                this.selectedConnection.FullCheck(false);
                // An out-of-date database must be brought to DatabaseVersion.Current before a
                // report runs. The update starts only after the user answers Yes.
                if (this.selectedConnection.PriraVikDatabaseVersion != PriraVik.Data.Database.DatabaseVersion.Current)
                {
                    DialogResult yesno = MessageBox.Show(this,
                        " This database needs to be updated before you can run reports on it.\nDo you want to update it now?",
                        "Database needs to be updated",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                    if (yesno == DialogResult.Yes)
                    {
                        PriraVik.Data.Database.UpdateDatabase.BringToExpectedVersion(this.selectedConnection);
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Shows the exception's message as the reason the run could not start.
                if (this.selectedConnection != null)
                {
                    MessageBox.Show(this, ex.Message, "Could not run report.",
                        MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    return;
                }
            }

            if (this.ValidateParameters())
            {
                if (this.selectedConnection != null)
                {
                    // backupReport holds the report's sentence list as it was before
                    // FillReportWithParameters removes and adds data-type filter groups.
                    if (null == this.backupReport)
                    {
                        this.backupReport = new Report(this.report);
                        // The copy constructor's sentences are discarded and replaced by the
                        // report's current groups, in order.
                        this.backupReport.Sentences.Clear();
                        foreach (QueryGroup qg in this.report.Sentences)
                        {
                            this.backupReport.Sentences.Add(qg);
                        }
                    }
                    else
                    {
                        this.backupReport.Sentences.Clear();
                        foreach (QueryGroup qg in this.report.Sentences)
                        {
                            this.backupReport.Sentences.Add(qg);
                        }
                    }

                    // Writes into the same Report instance that was passed in, so the event
                    // receives the filled report.
                    this.FillReportWithParameters();
                    this.report.TOTALROWS = -1;
                    this.OnRunReportRequested(this.report, this.selectedConnection);
                }
                else
                {
                    MessageBox.Show(
                        this,
                        " Please, select a connection to run to the report on",
                        "Could not run report.", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                }
            }
        }

        /// <summary>
        /// Copies each value control's value into its parameter and turns the selected data-type
        /// text into report.CompanyFlag. It then replaces any existing filter on the FileType
        /// column with one matching that flag.
        /// </summary>
        private void FillReportWithParameters()
        {
            foreach (QueryParameter qp in this.report.BlankParameters)
            {
                // Parameters with a null Column get no value control (see FillControlMatrix), so
                // they are skipped here.
                SqlValueControl svc;
                if (this.qp2ValueControl.TryGetValue(qp, out svc))
                {
                    qp.Value = svc.SqlValue;
                }
            }

            // Starts from Express and Ground, so a selection matching none of the six texts, such
            // as no selection, keeps that flag. The texts must match the items added in
            // BuildCompanyFlagList exactly.
            ColumnCompanyFlag flag = PriraVik.Data.DataView.ColumnCompanyFlag.FBOEXPRESSGROUND;
            if ((string)this.companyFlagComboxBox.SelectedItem == "FBO PriraVik Express & PriraVik Ground")
            {
                flag = PriraVik.Data.DataView.ColumnCompanyFlag.FBOEXPRESSGROUND;
            }
            else if ((string)this.companyFlagComboxBox.SelectedItem == "FBO PriraVik SmartPost")
            {
                flag = PriraVik.Data.DataView.ColumnCompanyFlag.FBOSMARTPOST;
            }
            else if ((string)this.companyFlagComboxBox.SelectedItem == "FBO PriraVik Express, PriraVik Ground & PriraVik SmartPost")
            {
                flag = PriraVik.Data.DataView.ColumnCompanyFlag.FBOEXPRESSGROUNDSMARTPOST;
            }
            else if ((string)this.companyFlagComboxBox.SelectedItem == "EDI PriraVik Express & PriraVik Ground")
            {
                flag = PriraVik.Data.DataView.ColumnCompanyFlag.EDI_EXPRESS_GROUND;
            }
            else if ((string)this.companyFlagComboxBox.SelectedItem == "EDI PriraVik Express, PriraVik Ground & PriraVik SmartPost")
            {
                flag = PriraVik.Data.DataView.ColumnCompanyFlag.EDI_SMARTPOST;
            }
            else if ((string)this.companyFlagComboxBox.SelectedItem == "All Data Types")
            {
                flag = PriraVik.Data.DataView.ColumnCompanyFlag.ALL;
            }

            this.report.CompanyFlag = flag;

            // The FileType column is looked up in a table that depends on the data view type. All
            // filter groups below are built on that column.
            DataViewColumn initColumn;
            if (this.report.DataView is PriraVik.Data.DataView.FBODataView)
            {
                FBODataView fbodv = (FBODataView)this.report.DataView;
                initColumn = fbodv.GetColumnBySqlName("FBOData", "FileType");
            }
            else if (this.report.DataView is PriraVik.Data.DataView.FlatShipmentData)
            {
                FlatShipmentData fbodv = (FlatShipmentData)this.report.DataView;
                initColumn = fbodv.GetColumnBySqlName("FBODataFlatCharges", "FileType");
            }
            else
            {
                FBODataView fbodv = (FBODataView)this.report.DataView;
                initColumn = fbodv.GetColumnBySqlName("FBOData", "FileType");
            }

            // Delete filter parameter.
            QueryGroup qgSearch = this.report.Sentences.Find(
                qg =>
                    (qg.Parameters.Count == 1 && qg.Parameters[0].Column == initColumn)
                    || (qg.Parameters.Count == 2 && qg.Parameters[0].Column == initColumn && qg.Parameters[1].Column == initColumn));

            // The first search also accepts a two-parameter group with both parameters on the
            // column, the shape built for the combined flag below. The searches inside the loop
            // accept only one-parameter groups.
            while (qgSearch != null)
            {
                this.report.Sentences.Remove(qgSearch);
                qgSearch = this.report.Sentences.Find(qg => qg.Parameters.Count == 1 && qg.Parameters[0].Column == initColumn);
            }

            // Ok, add new filter.
            if (this.report.CompanyFlag != PriraVik.Data.DataView.ColumnCompanyFlag.ALL
                && this.report.CompanyFlag != PriraVik.Data.DataView.ColumnCompanyFlag.FBOEXPRESSGROUNDSMARTPOST)
            {
                // Each single flag maps to one string, compared with IS_FOR_STR in a new AND
                // group. Example: EDI_EXPRESS_GROUND gives EDI_EXPRESSGROUND. ALL and the combined
                // FBO flag are excluded here, and ALL adds no filter at all.
                SqlString ss;
                if (this.report.CompanyFlag == PriraVik.Data.DataView.ColumnCompanyFlag.FBOSMARTPOST)
                {
                    ss = new SqlString("FBOSMARTPOST");
                }
                else if (this.report.CompanyFlag == PriraVik.Data.DataView.ColumnCompanyFlag.FBOEXPRESSGROUND)
                {
                    ss = new SqlString("FBOEXPRESSGROUND");
                }
                else if (this.report.CompanyFlag == PriraVik.Data.DataView.ColumnCompanyFlag.EDI_EXPRESS_GROUND)
                {
                    ss = new SqlString("EDI_EXPRESSGROUND");
                }
                else if (this.report.CompanyFlag == PriraVik.Data.DataView.ColumnCompanyFlag.EDI_SMARTPOST)
                {
                    ss = new SqlString("EDI_SMARTPOST");
                }
                else
                {
                    ss = new SqlString("FBOEXPRESSGROUND");
                }

                QueryGroup qg = new QueryGroup();
                qg.JoinOp = JoinOp.AND;
                qg.Parameters.Add(new QueryParameter(initColumn, Operator.IS_FOR_STR, ss));
                this.report.Sentences.Add(qg);
            }

            // The combined flag becomes one AND group of two parameters on the FileType column,
            // the second joined with OR, so either string matches.
            if (this.report.CompanyFlag == PriraVik.Data.DataView.ColumnCompanyFlag.FBOEXPRESSGROUNDSMARTPOST)
            {
                SqlString expressGroundString = new SqlString("FBOEXPRESSGROUND");
                SqlString smartpostString = new SqlString("FBOSMARTPOST");

                QueryGroup qg = new QueryGroup();
                qg.JoinOp = JoinOp.AND;
                qg.Parameters.Add(new QueryParameter(initColumn, Operator.IS_FOR_STR, expressGroundString));

                QueryParameter orMainCompanyFlagQueryParameter =
                    new QueryParameter(initColumn, Operator.IS_FOR_STR, smartpostString);
                orMainCompanyFlagQueryParameter.JoinOp = JoinOp.OR;
                qg.Parameters.Add(orMainCompanyFlagQueryParameter);

                this.report.Sentences.Add(qg);
           }
        }

        private bool ValidateParameters()
        {
            return true; ;
        }

        /// <summary>
        /// Builds the data-type list with six fixed texts, selects the report's saved choice or a
        /// default, and attaches the handler that applies or reverts a change.
        /// </summary>
        private ComboBox BuildCompanyFlagList()
        {
            this.companyFlagComboxBox = new ComboBox();
            this.companyFlagComboxBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.companyFlagComboxBox.Size = new Size(270, this.companyFlagComboxBox.Size.Height);
            this.companyFlagComboxBox.Items.Add("FBO PriraVik Express & PriraVik Ground");
            this.companyFlagComboxBox.Items.Add("FBO PriraVik SmartPost");
            this.companyFlagComboxBox.Items.Add("FBO PriraVik Express, PriraVik Ground & PriraVik SmartPost");
            this.companyFlagComboxBox.Items.Add("EDI PriraVik Express & PriraVik Ground");
            this.companyFlagComboxBox.Items.Add("EDI PriraVik Express, PriraVik Ground & PriraVik SmartPost");
            this.companyFlagComboxBox.Items.Add("All Data Types");

            // When the report has no saved text, the default follows the same display-name rule as
            // DrawReportParameters, and report.CompanyFlag is set to match.
            string defaultValue = this.report.CompanyFlagString;

            if (defaultValue == null || defaultValue == "")
            {
                if (report.DisplayName.ToUpper().Equals("SMARTPOST PACKAGE DETAIL REPORT") || report.DisplayName.ToUpper().Equals("SMARTPOST BILLING GROUP ID DETAIL REPORT"))
                {
                    defaultValue = "FBO PriraVik SmartPost";
                    this.report.CompanyFlag = PriraVik.Data.DataView.ColumnCompanyFlag.FBOSMARTPOST;
                }
                else
                {
                    defaultValue = "FBO PriraVik Express & PriraVik Ground";
                    this.report.CompanyFlag = PriraVik.Data.DataView.ColumnCompanyFlag.FBOEXPRESSGROUND;
                }
            }

            this.companyFlagComboxBox.SelectedItem = defaultValue;
            // Remembered so that a declined change can restore it.
            this._lastCompanyFlag = (string)this.companyFlagComboxBox.SelectedItem;

            // Maps the new text to a flag and sets it on the report before asking. If the user
            // declines, the old text is selected again. That raises this handler again with the
            // prompt off and re-applies the old flag.
            this.companyFlagComboxBox.SelectedIndexChanged += (sender, e) =>
            {
                ComboBox c = sender as ComboBox;
                ColumnCompanyFlag flag = ColumnCompanyFlag.FBOEXPRESSGROUND;
                if ((string)c.SelectedItem == "FBO PriraVik Express & PriraVik Ground")
                {
                    flag = ColumnCompanyFlag.FBOEXPRESSGROUND;
                }
                else if ((string)c.SelectedItem == "FBO PriraVik SmartPost")
                {
                    flag = ColumnCompanyFlag.FBOSMARTPOST;
                }
                else if ((string)this.companyFlagComboxBox.SelectedItem == "FBO PriraVik Express, PriraVik Ground & PriraVik SmartPost")
                {
                    flag = ColumnCompanyFlag.FBOEXPRESSGROUNDSMARTPOST;
                }
                else if ((string)this.companyFlagComboxBox.SelectedItem == "EDI PriraVik Express & PriraVik Ground")
                {
                    flag = ColumnCompanyFlag.EDI_EXPRESS_GROUND;
                }
                else if ((string)this.companyFlagComboxBox.SelectedItem == "EDI PriraVik Express, PriraVik Ground & PriraVik SmartPost")
                {
                    flag = ColumnCompanyFlag.EDI_SMARTPOST;
                }
                else if ((string)c.SelectedItem == "All Data Types")
                {
                    flag = ColumnCompanyFlag.ALL;
                }

                this.report.CompanyFlag = flag;

                bool declined = DisableConditionsBasedOnSelectedCompanyFlag(flag, this.showQuestion);
                if (declined)
                {
                    // The prompt is off only for the nested event raised by the next assignment.
                    this.showQuestion = false;
                    c.SelectedItem = this._lastCompanyFlag;

                    this.showQuestion = true;
                }

                // Read after any revert, so it holds the item actually shown.
                this._lastCompanyFlag = (string)this.companyFlagComboxBox.SelectedItem;
            };

            return this.companyFlagComboxBox;
        }

        /// <summary>
        /// Marker placed at the right edge of each disabled value control.
        /// </summary>
        private Label BuildErrorAsterisk()
        {
            var newLabel = new Label();
            newLabel.Font = new Font("Segeo UI", 12);
            newLabel.ForeColor = Color.Black;
            newLabel.Text = "*";
            newLabel.AutoSize = true;
            return newLabel;
        }

        private Label BuildErrorLabel(string message)
        {
            var newLabel = new Label();
            newLabel.Font = new Font("Segeo UI", 10);
            newLabel.ForeColor = Color.Black;
            newLabel.Text = message;
            newLabel.AutoSize = true;
            return newLabel;
        }

        /// <summary>
        /// Text of the last accepted data-type item.
        /// </summary>
        private string _lastCompanyFlag;
        private Report backupReport;

        /// <summary>
        /// Disables each value control whose column shares no flag bit with the selected flag,
        /// marks it with an asterisk and enables the rest. Returns true only when the user
        /// declines, before any control is enabled or disabled.
        /// </summary>
        private bool DisableConditionsBasedOnSelectedCompanyFlag(ColumnCompanyFlag flag, bool showQuestion)
        {
            // Asterisks from the previous call come off the control before new ones are added.
            foreach (var errorAsterisk in this.errorAsteriskes)
            {
                this.Controls.Remove(errorAsterisk);
            }

            this.errorAsteriskes.Clear();

            List<QueryParameter> exceptionList = new List<QueryParameter>();
            foreach (QueryParameter qp in this.qp2ValueControl.Keys)
            {
                // Every key has a non-null Column, because value controls are built only for such
                // parameters. A column flag that shares no bit with the selected flag gives 0
                // here, and the parameter is listed.
                if ((qp.Column.CompanyFlag & flag) == 0)
                {
                    exceptionList.Add(qp);
                }
            }

            if (exceptionList.Count > 0)
            {
                // The prompt appears only when at least one control would be disabled and asking
                // is allowed.
                if (showQuestion)
                {
                    DialogResult yesno = MessageBox.Show(this,
                        " Choosing this data type will result in necessary changes to the criteria filters. Continue?",
                        "",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                    if (yesno == DialogResult.No)
                    {
                        return true;
                    }
                }
            }

            foreach (QueryParameter qp in this.qp2ValueControl.Keys)
            {
                SqlValueControl svc = this.qp2ValueControl[qp];
                if (exceptionList.Contains(qp))
                {
                    svc.Enabled = false;
                    Point globalLocation = svc.Location;
                    Label newLabel = this.BuildErrorAsterisk();
                    this.errorAsteriskes.Add(newLabel);
                    // The asterisk sits just right of the control, at its top edge. Both share
                    // this control's coordinates because the value controls are direct children.
                    newLabel.Location = new Point(globalLocation.X + svc.Width, globalLocation.Y);
                    this.Controls.Add(newLabel);
                }
                else
                {
                    svc.Enabled = true;
                }
            }

            // The notice is shown exactly when at least one control was disabled.
            this.ShowCompanyFlagErrorMessage(exceptionList.Count > 0);

            return false;
        }

        /// <summary>
        /// Tracks the notice's visibility so that Show and Hide are called only on a change.
        /// </summary>
        private bool _showingCompanyFlagErrorMessage;

        private void ShowCompanyFlagErrorMessage(bool doShow)
        {
            if (doShow == this._showingCompanyFlagErrorMessage)
            {
                return;
            }

            if (doShow)
            {
                this.labelCompanyFlagErrorMessage.Show();
                this._showingCompanyFlagErrorMessage = true;
            }
            else if (!doShow)
            {
                this.labelCompanyFlagErrorMessage.Hide();
                this._showingCompanyFlagErrorMessage = false;
            }
        }

        /// <summary>
        /// Lists the given connections, preselects Program.DefaultConnection, and keeps
        /// selectedConnection and report.Connection in step with the choice.
        /// </summary>
        private ComboBox BuildConnectionList()
        {
            ComboBox cb = new ComboBox();
            cb.DropDownStyle = ComboBoxStyle.DropDownList;
            cb.Size = new Size(140, cb.Size.Height);

            // A null connection list leaves the combo box empty.
            if (this.connections != null)
            {
                foreach (Connection conn in connections)
                {
                    cb.Items.Add(conn);
                }
            }

            cb.SelectedItem = Program.DefaultConnection;
            // The selection is read back by index, so the default connection must be one of the
            // listed items for this to return it.
            this.selectedConnection = cb.Items[cb.SelectedIndex] as Connection;
            this.report.Connection = this.selectedConnection;

            cb.SelectedIndexChanged += (sender, e) =>
            {
                ComboBox c = sender as ComboBox;
                int index = c.SelectedIndex;
                this.selectedConnection = c.Items[index] as Connection;
                this.report.Connection = this.selectedConnection;
            };
            return
                cb;
        }

        /// <summary>
        /// Fills the locations matrix with its corresponding
        /// point located at the top left corner of the location of the 
        /// corresponding control. 
        /// </summary>
        private void FillLocationsMatrix()
        {
            // Positions come from maxWidths and maxHeights, so this must run after
            // FillHeightAndWidthArrays.
            this.locationMatrix = new Point[this.numCols, this.numRows];
            int sum = 0;
            foreach (var maxWidth in this.maxWidths)
            {
                sum += maxWidth;
            }

            // Total grid width: the column widths, plus PreferredNumberOfColumns + 1 XPadding gaps
            // and PreferredNumberOfColumns XInnerPadding gaps.
            int margin = sum + (PreferredNumberOfColumns + 1) * XPadding + PreferredNumberOfColumns * XInnerPadding;

            // Centres the grid, then shifts it left by 5% of the control width. Example: width 845
            // and margin 640 give (845 - 640) / 2 = 102.5, minus 42.25, which is 60.25, truncated
            // to 60.
            int startX = (int)((this.Size.Width - margin) / 2d - (this.Size.Width * 0.05));
            
            int maxStart = 0;

            int firstY = YMargin;

            for (int row = 0; row < this.numRows; row++)
            {
                // Every row restarts at the same X, so the columns line up vertically.
                int startX2 = startX;
                for (int col = 0; col < this.numCols; col++)
                {
                    this.locationMatrix[col, row] = new Point(startX2, firstY);
                    if (startX2 > maxStart)
                    {
                        maxStart = startX2;
                    }

                    // Gap after each column: XPadding after even columns from 2 on, XInnerPadding
                    // after column 0 and after odd columns. With four columns, the gaps after
                    // columns 0, 1 and 2 are inner, inner and XPadding.
                    startX2 += this.maxWidths[col] + ((col != 0 && (col % 2) == 0 ? this.XPadding : this.XInnerPadding));
                }

                // Each row starts below the tallest control of the previous row, plus YPadding.
                firstY += this.maxHeights[row] + YPadding;
            }
        }

        /// <summary>
        /// Adds the controls to this user control. After the method
        /// has run, the ParamsControl will have all of the controls
        /// initialized correctly with the correct locations, 
        /// but has not resize the controls to be as short as possible.
        /// </summary>
        private void DrawControls()
        {
            // Null cells are skipped, so a parameter without a value control shows only its label.
            for (int col = 0; col < this.numCols; col++)
            {
                for (int row = 0; row < this.numRows; row++)
                {
                    if (this.controlMatrix[col, row] != null)
                    {
                        this.controlMatrix[col, row].Location = this.locationMatrix[col, row];
                        this.Controls.Add(this.controlMatrix[col, row]);
                    }
                }
            }
        }

        /// <summary>
        /// Prepares all of the necessary meta data
        /// to figure out how it should be drawn inside
        /// of this user control.
        /// 
        /// The data structures it sets up are:
        /// ControlMatrix : A two dimensional array of controls to hold the controls
        /// that will correspond to the corresponding query paramters in the report.report.BlankParameters 
        /// member.
        /// 
        /// LocationMatrix : A two dimensional array of points to hold the locations for where
        /// each corresponding control should start being drawn inside of this user control.
        /// 
        /// maxWidths : An array that holds the length of the longest control that will appear
        /// in each column so that we can line up all of the controls vertically to make a neat and 
        /// readable looking table.
        /// </summary>
        private void PrepDrawReportParameters()
        {
            // PreferredNumberOfColumns is the number of parameters per row and must be above zero,
            // since it is a divisor. Example: 5 parameters at 2 per row give 4 columns and 3 rows
            // (5 / 2 = 2, and remainder 1 adds a row).
            this.numCols = COLUMNS_PER_PARAM * this.PreferredNumberOfColumns;
            this.numRows = (this.report.BlankParameters.Count / this.PreferredNumberOfColumns) + ((this.report.BlankParameters.Count % this.PreferredNumberOfColumns) > 0 ? 1 : 0);
            this.controlMatrix = new Control[numCols, numRows];
            this.locationMatrix = new Point[numCols, numRows];

            // Order matters: sizes are measured from the built controls, and labels are then
            // widened to the column widths just measured.
            this.FillControlMatrix();
            this.FillHeightAndWidthArrays();
            this.ResizeLabels();
        }

        /// <summary>
        /// Fills the control matrix with SqlValueControls and Labels corresponding to 
        /// report.BlankParameters.
        /// </summary>
        private void FillControlMatrix()
        {
            for (int i = 0; i < report.BlankParameters.Count; i++)
            {
                // Parameter i goes to label column (2i mod numCols) of row (2i / numCols). With 4
                // columns: i=0 goes to column 0 row 0, i=1 to column 2 row 0, i=2 to column 0 row
                // 1.
                int modCol = ((i * COLUMNS_PER_PARAM) % this.numCols);
                int div = ((i * COLUMNS_PER_PARAM) / this.numCols);

                this.controlMatrix[modCol, div] = this.BuildLabelForQueryParameter(report.BlankParameters[i]);

                // The label is always built. The value control goes in the next column only when
                // the parameter has a column, and only such parameters enter qp2ValueControl.
                if (this.report.BlankParameters[i] != null && this.report.BlankParameters[i].Column != null)
                {
                    this.controlMatrix[modCol + 1, div] = this.BuildSqlValueControlForQueryParameter(report.BlankParameters[i]);

                }
            }
        }

        /// <summary>
        /// Takes the already filled this.controlMatrix and uses it to fill
        /// this.maxWidths[] and this.maxHeights[] perfectly.
        /// 
        /// Takes into account that each control MUST be the same width as all other controls in its
        /// column and each control MUST be the same heigh as all of the other controls in its row.
        /// </summary>
        private void FillHeightAndWidthArrays()
        {
            // New arrays start at zero, so an empty row or column keeps a size of 0.
            this.maxWidths = new int[numCols];
            this.maxHeights = new int[numRows];

            for (int row = 0; row < this.numRows; row++)
            {
                for (int col = 0; col < this.numCols; col++)
                {
                    if (controlMatrix[col, row] != null)
                    {
                        if (this.controlMatrix[col, row].Size.Height > this.maxHeights[row])
                        {
                            this.maxHeights[row] = controlMatrix[col, row].Size.Height;
                        }
                    }
                }
            }

            // Widths are taken per column across all rows, so every control in a column counts.
            for (int col = 0; col < this.numCols; col++)
            {
                for (int row = 0; row < this.numRows; row++)
                {
                    if (controlMatrix[col, row] != null)
                    {
                        if (this.controlMatrix[col, row].Size.Width > this.maxWidths[col])
                        {
                            this.maxWidths[col] = controlMatrix[col, row].Size.Width;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resizes all of the labels in this.controlMatrix to be the width
        /// of the longest label in its respective column.
        /// </summary>
        private void ResizeLabels()
        {
            for (int row = 0; row < this.numRows; row++)
            {
                // Steps by two to touch only the label columns; the value controls keep their own
                // widths.
                for (int col = 0; col < this.numCols; col += 2)
                {
                    if (this.controlMatrix[col, row] != null)
                    {
                        this.controlMatrix[col, row].Size =
                            new Size(this.maxWidths[col], this.controlMatrix[col, row].Size.Height);
                    }
                }
            }
        }

        /// <summary>
        /// Uses this.controlFactory to build a SqlValueControl
        /// corresponding to the passed in QueryParameter.
        /// 
        /// Adds the built sqlvaluecontrol to 
        ///     ParamsControl.qp2ValueControl[qp]
        /// 
        /// Returns w/e was put into the qp2ValueControl dictionary.
        /// </summary>
        /// <param name="qp">The QueryParamter to build the SqlValueControl for.</param>
        /// <returns>The newly built SqlValueControl</returns>
        private SqlValueControl BuildSqlValueControlForQueryParameter(QueryParameter qp)
        {
            SqlValueControl svc = null;
            // When DontUseDefaultValues is set, the parameter's current Value is passed to the
            // factory; otherwise only the column and operator are.
            if (!qp.DontUseDefaultValues)
            {
                svc = this.controlFactory.BuildSqlValueControl(qp.Column, qp.Op);
            }
            else
            {
                svc = this.controlFactory.BuildSqlValueControl(qp.Column, qp.Op, qp.Value);
            }

            svc.AutoSize = true;
            // Dictionary.Add throws if an equal parameter is already registered, so each parameter
            // has exactly one value control.
            qp2ValueControl.Add(qp, svc);

            return svc;
        }

        /// <summary>
        /// Creates a label for the corresponding QueryParamter qp
        /// with either its qp.DisplayLabel or qp.Column.DisplayName + qp.op.DisplayName
        /// as its label.Text.
        /// </summary>
        /// <param name="qp"></param>
        /// <returns></returns>
        private Label BuildLabelForQueryParameter(QueryParameter qp)
        {
            string labelVal = "";

            if (!String.IsNullOrEmpty(qp.DisplayLabel))
            {
                labelVal = qp.DisplayLabel;
            }
            else
            {
                labelVal = qp.Column.DisplayName + " " + qp.Op.DisplayName;
            }

            Label l = new Label();
            l.Text = labelVal;
            l.Font = new Font("Segeo UI", 10);
            // Bottom-right alignment keeps the text at the label's right edge, next to its value
            // control, once ResizeLabels widens it.
            l.TextAlign = ContentAlignment.BottomRight;

            // Change size so that we know how large it really is.
            l.Size = new Size(l.PreferredWidth, l.PreferredHeight);

            return l;
        }
    }
}
