/*
 * Builds and runs the parameter panel for one report. Init stores the report and connection list,
 * lays out one label and one value control per blank query parameter in a grid, and fills the
 * connection and data-type dropdowns. When the data type changes, parameters whose column does not
 * support that type are disabled and marked with an asterisk. Running the report copies the
 * control values into the parameters, replaces any file-type filter group with one for the chosen
 * data type, and raises OnRunReportRequested. The owner calls ReportCompleted afterwards to stop
 * the progress animation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PriraVik.Data.Database;
using PriraVik.Data.Reporting;
using PriraVik.Data.DataView;

namespace PriraVik.FlatFileTool.ReportView
{
    public partial class ReportParameters : UserControl
    {
        private static readonly int COLUMNS_PER_PARAM = 3;
        private static readonly int PARAMS_PER_ROW = 2;
        /// <summary>
        /// Six grid columns, three per parameter (label, value, asterisk) and two parameters per
        /// row.
        /// </summary>
        private static readonly int NUM_COLUMNS = COLUMNS_PER_PARAM * PARAMS_PER_ROW;

        // For some reason, you can't pulldown enums in a combobox...
        private const string FBO_EXPRESSGROUND_COMPANY_FLAG_STRING = "FBO PriraVik Express & PriraVik Ground";
        private const string FBO_SMARTPOST_COMPANY_FLAG_STRING = "FBO PriraVik SmartPost";
        private const string FBO_COMPANY_FLAG_STRING = "FBO PriraVik Express, PriraVik Ground & PriraVik SmartPost";
        private const string EDI_EXPRESSGROUND_COMPANY_FLAG_STRING = "EDI PriraVik Express & PriraVik Ground";
        private const string EDI_SMARTPOST_COMPANY_FLAG_STRING = "EDI PriraVik Express, PriraVik Ground & PriraVik SmartPost";
        private const string ALL_COMPANY_FLAG_STRING = "All Data Types";

        /// <summary>
        /// Set once by Init and read or changed by every method below, including CompanyFlag,
        /// Connection and Sentences.
        /// </summary>
        private Report _report;
        private List<Connection> _connections;

        private Connection _selectedConnection;

        /// <summary>
        /// Raised from RunReportButton_Click with the filled-in report and the connection chosen in
        /// the dropdown.
        /// </summary>
        public delegate void RunReportRequestedEventHandler(Report report, Connection selectedConnection);
        public event RunReportRequestedEventHandler OnRunReportRequested;

        /// <summary>
        /// Built by BuildSqlValueControlForQueryParameter, so only parameters with a non-null
        /// Column get an entry; FillReportWithParameters,
        /// DisableConditionsBasedOnSelectedCompanyFlag and the connection handler all walk this
        /// map.
        /// </summary>
        private Dictionary<QueryParameter, SqlValueControl> qp2ValueControl = new Dictionary<QueryParameter, SqlValueControl>();

        /// <summary>
        /// Static, so one factory is shared by every instance and is created by the first
        /// constructor call.
        /// </summary>
        private static SqlValueControlFactory _controlFactory;

        /// <summary>
        /// Created on the first run and refilled on later runs with the report's sentence list as
        /// it was before FillReportWithParameters changed it.
        /// </summary>
        Report backupReport;
        /// <summary>
        /// Animates the progress bar while a report runs; started in RunReportButton_Click and
        /// stopped in ReportCompleted.
        /// </summary>
        Timer _timerProgress;

        public ReportParameters()
        {
            InitializeComponent();

            if (_controlFactory == null)
            {
                _controlFactory = new SqlValueControlFactory();
            }

            _timerProgress = new Timer();
            _timerProgress.Interval = 50;
            _timerProgress.Tick += (s, args) =>
            {
                // Each 50 ms tick moves the bar one step; after 100 it wraps to 0, so a full sweep
                // takes 101 ticks, about 5 seconds, and the value never passes 100.
                int v = progressBar_Progress.Value + 1;

                if(v > 100)
                {
                    v = 0;
                }

                progressBar_Progress.Value = v;
            };
        }

        /// <summary>
        /// PrepDrawReportParameters must run before DrawReportParameters, because drawing reads
        /// controlMatrix and the value-control map that the prep step fills.
        /// </summary>
        internal void Init(Report ReportToDisplay, List<Connection> connections)
        {
            this._report = ReportToDisplay;
            _connections = connections;

            label_Title.Text = _report.DisplayName;
            label_ReportDescription.Text = _report.Description;

            PrepDrawReportParameters();
            DrawReportParameters();
        }

        /// <summary>
        /// Size of controlMatrix, set in PrepDrawReportParameters; numCols is always NUM_COLUMNS.
        /// </summary>
        int numRows; 
        int numCols;

        /// <summary>
        /// This fills in a wide 2d matrix of controls. Each query parameter
        /// is represented by three columns: label, value control, then a
        /// column for an error asterisk.
        /// Rows are filled in Left to Right.
        /// </summary>
        Control[,] controlMatrix;

        private void PrepDrawReportParameters()
        {
            numCols = NUM_COLUMNS;
            // Rounds up so an odd parameter count gets its own row: 5 parameters give 5 / 2 = 2
            // plus 1 for the remainder, so 3 rows; 0 parameters give 0 rows.
            numRows = (_report.BlankParameters.Count / PARAMS_PER_ROW) + ((_report.BlankParameters.Count % PARAMS_PER_ROW > 0) ? 1 : 0);
            // Indexed [column, row], not [row, column].
            controlMatrix = new Control[numCols, numRows];

            FillControlMatrix();
        }

        private void DrawReportParameters()
        {
            SetupConnectionList();
            SetupCompanyFlagList();
            DrawControls();
            this.Focus();
            //for some reason, tabbing will NOT get the mouse onto the first parameter control for the report...
            //so we will just tab 50 times to make sure we get there
            for(int i=0;i<50;i++)
            SendKeys.Send("{TAB}");
            if (_report.CompanyFlag == ColumnCompanyFlag.None)
            {
                // Same default as the final else branch of SetupCompanyFlagList: the two named
                // reports get FBOSmartpost, any other gets FBOExpressGround.
                if (_report.DisplayName.ToUpper().Equals("SMARTPOST PACKAGE DETAIL REPORT") || _report.DisplayName.ToUpper().Equals("SMARTPOST BILLING GROUP ID DETAIL REPORT"))
                {
                    _report.CompanyFlag = ColumnCompanyFlag.FBOSmartpost;                    
                }
                else
                {
                    _report.CompanyFlag = ColumnCompanyFlag.FBOExpressGround;
                }
            }

            //becuase sometimes the window resizes and things are arranged AFTER we try to 
            //disable fields, we need to wait a hot second before we do then.
            Timer disableDelay = new Timer();
            disableDelay.Interval = 100;
            int count = 0;
            // The tick runs three times: the first two only raise count to 1 and 2, so the disable
            // pass runs about 300 ms after start, once, and without asking the user.
            disableDelay.Tick += (sender, args) =>
                {
                    if (count > 1)
                    {
                        // The initial combo selection is made before its change handler is
                        // attached, so this delayed call is what first disables incompatible
                        // parameters.
                        DisableConditionsBasedOnSelectedCompanyFlag(this._report.CompanyFlag, false);
                        disableDelay.Stop();
                    }
                    else
                    {
                        count++;
                    }
                };
            disableDelay.Start();

        }

        private void RunReportButton_Click(object sender, EventArgs e)
        {
            try
            {
                // An exception from the check or the update is shown and cancels the run. A null
                // connection throws here and ends up at the message further
                // down.
                _selectedConnection.FullCheck(false);
                // A database whose version is not DatabaseVersion.Current must be updated first;
                // answering No cancels the run without a message.
                if (_selectedConnection.PriraVikDatabaseVersion != DatabaseVersion.Current)
                {
                    DialogResult result = System.Windows.Forms.MessageBox.Show(this, " This database needs to be updated before you can run _reports on it.\nDo you want to update it now?", "Database needs to be updated", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    if (result == DialogResult.Yes)
                    {                            
                            PriraVik.Data.Database.UpdateDatabase.BringToExpectedVersion(_selectedConnection);
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // With a null connection the exception is swallowed and the method goes on, so the
                // user sees the select-a-connection message instead of this one.
                if (_selectedConnection != null)
                {
                    System.Windows.Forms.MessageBox.Show(this, " The database could not be checked or updated:\n" + ex.Message, "Could not run report.", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }
            }

            if (ValidateParameters())
            {
                if (_selectedConnection != null)
                {
                    // Both branches store the current sentences in backupReport before
                    // FillReportWithParameters adds or removes the file-type filter group.
                    if (backupReport == null)
                    {
                        backupReport = new Report(_report);
                        backupReport.Sentences.Clear();
                        foreach (var sentence in _report.Sentences)
                        {
                            backupReport.Sentences.Add(sentence);
                        }
                    }
                    else
                    {
                        backupReport.Sentences.Clear();
                        foreach (var sentence in _report.Sentences)
                        {
                            backupReport.Sentences.Add(sentence);
                        }
                    }
                    // Writes the control values and the data-type filter into _report just before
                    // it is handed to the event.
                    FillReportWithParameters();
                    _report.TOTALROWS = -1;

                    panel_Progress.Visible = true;
                    progressBar_Progress.Value = 0;
                    _timerProgress.Start();

                    // The bar keeps animating until the owner calls ReportCompleted.
                    OnRunReportRequested(_report, _selectedConnection);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(this, " Please, select a connection to run to the _report on", "Could not run _report.", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }
            }
        }

        /// <summary>
        /// Called by the owner when a run finishes; resets the button caption to its designer text,
        /// stops the timer and hides the progress panel.
        /// </summary>
        public void ReportCompleted()
        {
            button_RunReport.Enabled = true;
            button_RunReport.Text = "&Run Report";

            _timerProgress.Stop();

            panel_Progress.Visible = false;
        }

        private void FillReportWithParameters()
        {
            // Every blank parameter is looked up in qp2ValueControl, so each one needs a value
            // control built for it in FillControlMatrix.
            foreach (QueryParameter qp in _report.BlankParameters)
            {
                SqlValueControl control = qp2ValueControl[qp];
                qp.Value = control.SqlValue;
            }

            // The combo text maps back to a ColumnCompanyFlag; if no entry matches,
            // FBOExpressGround is kept.
            ColumnCompanyFlag companyFlag = ColumnCompanyFlag.FBOExpressGround;

            if ((String)comboBox_DataType.SelectedItem == FBO_EXPRESSGROUND_COMPANY_FLAG_STRING)
            {
                companyFlag = ColumnCompanyFlag.FBOExpressGround;
            }
            else if ((String)comboBox_DataType.SelectedItem == FBO_SMARTPOST_COMPANY_FLAG_STRING)
            {
                companyFlag = ColumnCompanyFlag.FBOSmartpost;
            }
            else if ((String)comboBox_DataType.SelectedItem == FBO_COMPANY_FLAG_STRING)
            {
                companyFlag = ColumnCompanyFlag.FBO;
            }
            else if ((String)comboBox_DataType.SelectedItem == EDI_EXPRESSGROUND_COMPANY_FLAG_STRING)
            {
                companyFlag = ColumnCompanyFlag.EDIExpressAndGround;
            }
            else if ((String)comboBox_DataType.SelectedItem == EDI_SMARTPOST_COMPANY_FLAG_STRING)
            {
                companyFlag = ColumnCompanyFlag.EDI;
            }
            else if ((String)comboBox_DataType.SelectedItem == ALL_COMPANY_FLAG_STRING)
            {
                companyFlag = ColumnCompanyFlag.All;
            }
            _report.CompanyFlag = companyFlag;

            DataViewColumn initColumn;
            // The file-type column lives in a different table depending on the view:
            // FlatShipmentData uses FBODataFlatCharges and the other views use FBOData.
            if (_report.DataView is Data.DataView.FBODataView)
            {
                FBODataView view = (Data.DataView.FBODataView)_report.DataView;
                initColumn = view.GetColumnBySqlName("FBOData", "FileType");
            }
            else if (_report.DataView is Data.DataView.FlatShipmentData)
            {
                FlatShipmentData view = (Data.DataView.FlatShipmentData)_report.DataView;
                initColumn = view.GetColumnBySqlName("FBODataFlatCharges", "FileType");
            }
            else
            {
                FBODataView view = (Data.DataView.FBODataView)_report.DataView;
                initColumn = view.GetColumnBySqlName("FBOData", "FileType");
            }


            // Existing file-type filter groups are removed first so repeated runs do not stack
            // filters. The first search matches groups of one or two parameters on that column;
            // later passes match only single-parameter groups.
            QueryGroup qg = _report.Sentences.Find(qgTemp =>                                          
                                          (qgTemp.Parameters.Count == 1 && qgTemp.Parameters[0].Column == initColumn) ||
                                          (qgTemp.Parameters.Count == 2 && qgTemp.Parameters[0].Column == initColumn && qgTemp.Parameters[1].Column == initColumn));
            while (qg != null)
            {
                _report.Sentences.Remove(qg);
                qg = _report.Sentences.Find(t => t.Parameters.Count == 1 && t.Parameters[0].Column == initColumn);
            }
            
            // All adds no file-type filter and FBO is handled below; each other flag gets one AND
            // group with a single IS_FOR_STR test on the file-type column.
            if(_report.CompanyFlag != ColumnCompanyFlag.All && _report.CompanyFlag != ColumnCompanyFlag.FBO)
            {
                SqlString stringVal;

                if (_report.CompanyFlag == ColumnCompanyFlag.FBOSmartpost)
                    stringVal = new SqlString("FBOSMARTPOST");
                else if(_report.CompanyFlag == ColumnCompanyFlag.FBOExpressGround)
                    stringVal = new SqlString("FBOEXPRESSGROUND");
                else if(_report.CompanyFlag == ColumnCompanyFlag.EDIExpressAndGround)
                    stringVal = new SqlString("EDI_EXPRESSGROUND");
                else if (_report.CompanyFlag == ColumnCompanyFlag.EDI)
                    stringVal = new SqlString("EDI_SMARTPOST");
                else
                    stringVal = new SqlString("FBOEXPRESSGROUND");

                QueryGroup qgNew = new QueryGroup();
                qgNew.JoinOp = JoinOp.AND;
                qgNew.Parameters.Add(new QueryParameter(initColumn, PriraVik.Data.Querying.Operator.IS_FOR_STR, stringVal, false));
                _report.Sentences.Add(qgNew);

            }

            // FBO needs two file types, so its group holds two tests on the same column with the
            // second joined by OR.
            if (_report.CompanyFlag == ColumnCompanyFlag.FBO)
            {
                SqlString stringVal = new SqlString("FBOEXPRESSGROUND");

                QueryGroup qgNew = new QueryGroup();
                qgNew.JoinOp = JoinOp.AND;
                qgNew.Parameters.Add(new QueryParameter(initColumn, PriraVik.Data.Querying.Operator.IS_FOR_STR, stringVal, false));
                stringVal = new SqlString("FBOSMARTPOST");
                QueryParameter qp = new QueryParameter(initColumn, PriraVik.Data.Querying.Operator.IS_FOR_STR, stringVal, false);
                qp.JoinOp = JoinOp.OR;
                qgNew.Parameters.Add(qp);
                _report.Sentences.Add(qgNew);
            }
        }

        private bool ValidateParameters()
        {
            return true;
        }

        

        /// <summary>
        /// The six entries are added in a fixed order, and the string constants are the only link
        /// between combo text and ColumnCompanyFlag, both here and in FillReportWithParameters.
        /// </summary>
        private void SetupCompanyFlagList()
        {
            comboBox_DataType.Items.Add(FBO_EXPRESSGROUND_COMPANY_FLAG_STRING);
            comboBox_DataType.Items.Add(FBO_SMARTPOST_COMPANY_FLAG_STRING);
            comboBox_DataType.Items.Add(FBO_COMPANY_FLAG_STRING);
            comboBox_DataType.Items.Add(EDI_EXPRESSGROUND_COMPANY_FLAG_STRING);
            comboBox_DataType.Items.Add(EDI_SMARTPOST_COMPANY_FLAG_STRING);
            comboBox_DataType.Items.Add(ALL_COMPANY_FLAG_STRING);


            //bastards... combo boxes don't support displaying enum strings on a drop down list
            if (_report.CompanyFlag == ColumnCompanyFlag.FBOExpressGround)
            {
                comboBox_DataType.SelectedItem = FBO_EXPRESSGROUND_COMPANY_FLAG_STRING;
            }
            else if (_report.CompanyFlag == ColumnCompanyFlag.FBOSmartpost)
            {
                comboBox_DataType.SelectedItem = FBO_SMARTPOST_COMPANY_FLAG_STRING;
            }
            else if (_report.CompanyFlag == ColumnCompanyFlag.FBO)
            {
                comboBox_DataType.SelectedItem = FBO_COMPANY_FLAG_STRING;
            }
            else if (_report.CompanyFlag == ColumnCompanyFlag.EDIExpressAndGround)
            {
                comboBox_DataType.SelectedItem = EDI_EXPRESSGROUND_COMPANY_FLAG_STRING;
            }
            else if (_report.CompanyFlag == ColumnCompanyFlag.EDI)
            {
                comboBox_DataType.SelectedItem = EDI_SMARTPOST_COMPANY_FLAG_STRING;
            }
            else if (_report.CompanyFlag == ColumnCompanyFlag.All)
            {
                comboBox_DataType.SelectedItem = ALL_COMPANY_FLAG_STRING;
            }
            else
            {
                if (_report.DisplayName.ToUpper().Equals("SMARTPOST PACKAGE DETAIL REPORT") || _report.DisplayName.ToUpper().Equals("SMARTPOST BILLING GROUP ID DETAIL REPORT"))
                {
                    comboBox_DataType.SelectedItem = FBO_SMARTPOST_COMPANY_FLAG_STRING;
                    _report.CompanyFlag = ColumnCompanyFlag.FBOSmartpost;
                }
                else
                {
                    comboBox_DataType.SelectedItem = FBO_EXPRESSGROUND_COMPANY_FLAG_STRING;
                    _report.CompanyFlag = ColumnCompanyFlag.FBOExpressGround;
                }
            }
            // Remembers the shown entry so the handler can restore it when the user declines a
            // change.
            _lastCompanyFlag = (String)comboBox_DataType.SelectedItem;

            // Attached after the initial selection, so setting SelectedItem above does not run it.
            comboBox_DataType.SelectedIndexChanged += (object sender, EventArgs e) =>
                {
                    ComboBox cb = sender as ComboBox;
                    ColumnCompanyFlag flag = ColumnCompanyFlag.FBOExpressGround;

                    if ((String)cb.SelectedItem == FBO_EXPRESSGROUND_COMPANY_FLAG_STRING)
                    {
                        flag = ColumnCompanyFlag.FBOExpressGround;
                    }
                    else if ((String)cb.SelectedItem == FBO_SMARTPOST_COMPANY_FLAG_STRING)
                    {
                        flag = ColumnCompanyFlag.FBOSmartpost;
                    }
                    else if ((String)comboBox_DataType.SelectedItem == FBO_COMPANY_FLAG_STRING)
                    {
                        flag = ColumnCompanyFlag.FBO;
                    }
                    else if ((String)comboBox_DataType.SelectedItem == EDI_EXPRESSGROUND_COMPANY_FLAG_STRING)
                    {
                        flag = ColumnCompanyFlag.EDIExpressAndGround;
                    }
                    else if ((String)comboBox_DataType.SelectedItem == EDI_SMARTPOST_COMPANY_FLAG_STRING)
                    {
                        flag = ColumnCompanyFlag.EDI;
                    }
                    else if ((String)cb.SelectedItem == ALL_COMPANY_FLAG_STRING)
                    {
                        flag = ColumnCompanyFlag.All;
                    }
                    _report.CompanyFlag = flag;
                    // The field showQuestion is passed here; inside the called method a parameter
                    // of the same name hides that field.
                    bool declined = DisableConditionsBasedOnSelectedCompanyFlag(flag, showQuestion);
                    if (declined)
                    {
                        // Restoring the old item raises SelectedIndexChanged again. With
                        // showQuestion false, that nested call reapplies the previous flag and its
                        // disabling without prompting, and showQuestion is then set back to true.
                        showQuestion = false;
                        cb.SelectedItem = _lastCompanyFlag;
                        showQuestion = true;
                    }
                    // Runs after any restore, so it always records the entry now shown.
                    _lastCompanyFlag = (String)comboBox_DataType.SelectedItem;
                    
                };
        }

        private Label BuildErrorAsterisk()
        {
            Label lb = new Label();
            lb.Font = new Font("Arial", 12, FontStyle.Regular);
            lb.ForeColor = Color.Black;
            lb.Text = "*";
            lb.AutoSize = true;
            return lb;
        }

        private Label BuildErrorLabel(String message)
        {
            Label lbl = new Label();
            lbl.Font = new Font("Segeo UI", 10, FontStyle.Regular);
            lbl.ForeColor = Color.Black;
            lbl.Text = message;
            lbl.AutoSize = true;
            return lbl;
        }

        private List<Label> errorAsteriskes = new List<Label>();

        private bool _showingCompanyFlagErrorMessage = false;

        private string _lastCompanyFlag;

        private bool showQuestion = true;

        /// <summary>
        /// Returns true if the user declined the change, so the previous selection should be restored.
        /// </summary>
        private bool DisableConditionsBasedOnSelectedCompanyFlag(ColumnCompanyFlag flag, bool showQuestion)
        {
            // Asterisks from the previous pass are removed first, so each call rebuilds the
            // markers from scratch.
            foreach (Label label in errorAsteriskes)
            {
                tableLayoutPanel_Parameters.Controls.Remove(label);
            }
            errorAsteriskes.Clear();

            List<QueryParameter> QPsToDisable = new List<QueryParameter>();
            foreach (QueryParameter qp in qp2ValueControl.Keys)
            {
                // The flags are combined bit by bit: a parameter is disabled only when its
                // column's flags share no bit with the chosen flag, so a column with All-like bits
                // stays enabled.
                if ((qp.Column.CompanyFlag & flag) == ColumnCompanyFlag.None)
                {
                    QPsToDisable.Add(qp);
                }
            }
            if (QPsToDisable.Count > 0)
            {
                // Declining returns true before any control is changed, leaving the current
                // enabled states as they are.
                if (showQuestion)
                {
                    DialogResult result = MessageBox.Show(this, " Choosing this data type will result in necessary changes to the criteria filters. Continue?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    if (result == System.Windows.Forms.DialogResult.No)
                    {
                        return true;
                    }
                }
            }

            // For each query parameter control that we need to disable, we disable it
            // and add an asterisk next to that control so the user knows why it's disabled
            foreach (QueryParameter qp in qp2ValueControl.Keys)
            {
                SqlValueControl control = qp2ValueControl[qp];
                if (QPsToDisable.Contains(qp))
                {
                    control.Enabled = false;

                    int x = -1, y = -1;
                    // Finds the value control's cell in controlMatrix; both loops stop once x and
                    // y are set.
                    for (int i = 0; i < numCols && x == -1; i++)
                    {
                        for (int j = 0; j < numRows && y == -1; j++)
                        {
                            if (control == controlMatrix[i, j])
                            {
                                x = i;
                                y = j;
                            }
                        }
                    }
                    if (x != -1 && y != -1)
                    {
                        Label errorAsterisk = BuildErrorAsterisk();
                        errorAsteriskes.Add(errorAsterisk);
                        // The value control sits one column right of its label, so the asterisk
                        // goes in the next column: for the fourth parameter, value column 4 puts
                        // the asterisk in column 5, row 1.
                        tableLayoutPanel_Parameters.Controls.Add(errorAsterisk, x + 1, y);
                    }
                    

                }
                else
                {
                    control.Enabled = true;
                }
            }
            // The warning label stays visible only while at least one parameter is disabled.
            ShowCompanyFlagErrorMessage(QPsToDisable.Count > 0);
            return false;
        }


        private void ShowCompanyFlagErrorMessage(bool doShow)
        {
            // _showingCompanyFlagErrorMessage mirrors the label's visibility, so repeated calls
            // with the same value do nothing.
            if (doShow == _showingCompanyFlagErrorMessage)
            {
                //no change
                return;
            }
            else if (doShow)
            {
                label_DataTypeWarning.Show();
                _showingCompanyFlagErrorMessage = true;
            }
            else if (!doShow)
            {
                label_DataTypeWarning.Hide();
                _showingCompanyFlagErrorMessage = false;
            }
        }

        /// <summary>
        /// True only during SetupConnectionList, so comboBox_Connections_SelectedIndexChanged skips
        /// its refresh while the default is chosen.
        /// </summary>
        private bool disableConnectionSwitchingActions = false;

        private void SetupConnectionList()
        {
            if (_connections != null)
            {
                foreach (Connection c in _connections)
                {
                    comboBox_Connections.Items.Add(c);
                }
            }

            
            disableConnectionSwitchingActions = true;
            comboBox_Connections.SelectedItem = Program.DefaultConnection;
            // Reads the connection back through SelectedIndex, and the report gets the same
            // connection as the dropdown.
            _selectedConnection = comboBox_Connections.Items[comboBox_Connections.SelectedIndex] as Connection;
            _report.Connection = _selectedConnection;


            disableConnectionSwitchingActions = false;
        }

        private void FillControlMatrix()
        {
            for (int i = 0; i < _report.BlankParameters.Count; i++)
            {
                // Parameter i starts at column (i * 3) mod 6 in row (i * 3) / 6: i = 3 gives
                // column 3, row 1; the label goes there and the value control in the next column.
                int c = (i * COLUMNS_PER_PARAM) % numCols;
                int r = i * COLUMNS_PER_PARAM / numCols;
                controlMatrix[c, r] = BuildLabelForQueryParameter(_report.BlankParameters[i]);
                // A parameter without a column gets only its label and no entry in
                // qp2ValueControl.
                if (_report.BlankParameters[i] != null && _report.BlankParameters[i].Column != null)
                    controlMatrix[c + 1, r] = BuildSqlValueControlForQueryParameter(_report.BlankParameters[i]);
            }
        }

        private void DrawControls()
        {
            tableLayoutPanel_Parameters.Controls.Clear();

            // Replaces the designer's one-column layout with the size computed in
            // PrepDrawReportParameters.
            tableLayoutPanel_Parameters.ColumnCount = numCols;
            tableLayoutPanel_Parameters.RowCount = numRows;

            tableLayoutPanel_Parameters.ColumnStyles.Clear();
            for (int i = 0; i < numCols; i++)
            {
                // Per parameter the columns are label auto-sized, value fixed at 170 pixels, and
                // asterisk auto-sized; with six columns the pattern repeats twice.
                switch (i % COLUMNS_PER_PARAM)
                {
                    case (int)0:
                        tableLayoutPanel_Parameters.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                        break;
                    case (1):
                        tableLayoutPanel_Parameters.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 170));
                        break;
                    case (2):
                        tableLayoutPanel_Parameters.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                        break;
                }
            } 

            tableLayoutPanel_Parameters.RowStyles.Clear();
            for (int i = 0; i < numRows; i++)
            {
                // Every row is a fixed 30 pixels high.
                tableLayoutPanel_Parameters.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            }

            for (int j = 0; j < numRows; j++)
            {
                for (int i = 0; i < numCols; i++)
                {
                    Control control = controlMatrix[i, j];
                    if (control != null)
                    {
                        tableLayoutPanel_Parameters.Controls.Add(control, i, j);
                        // Null cells, such as the asterisk column or the free half of the last row
                        // when the count is odd, are skipped.
                        control.Dock = DockStyle.Fill;
                    }
                }
            }
        }


        private SqlValueControl BuildSqlValueControlForQueryParameter(QueryParameter qp)
        {
            SqlValueControl sqlValueControl = null;
            // When DontUseDefaultValues is set, the parameter's own Value is passed to the
            // factory; otherwise the factory is given only column and operator.
            if (!qp.DontUseDefaultValues)
            {
                sqlValueControl = _controlFactory.BuildSqlValueControl(qp.Column, qp.Op);
            }
            else
            {
                sqlValueControl = _controlFactory.BuildSqlValueControl(qp.Column, qp.Op, qp.Value);
            }
            // Dictionary.Add throws if the same key is already present.
            qp2ValueControl.Add(qp, sqlValueControl);
            return sqlValueControl;
        }

        private Label BuildLabelForQueryParameter(QueryParameter qp)
        {
            String labelText = "";
            // A non-blank label is trimmed and gets ": " unless it already ends in a colon, so
            // "Ship Date" becomes "Ship Date: " and "Ship Date:" stays as is.
            if (!String.IsNullOrEmpty(qp.DisplayLabel.Trim()))
            {
                labelText = qp.DisplayLabel.Trim();

                if (!labelText.EndsWith(":"))
                {
                    labelText += ": ";
                }
            }
            else
            {
                // With no label, the text is built from the column and operator names, with no
                // colon.
                labelText = qp.Column.DisplayName + " " + qp.Op.DisplayName;
            }

            Label lb = new Label();
            lb.Text = labelText;
            lb.Font = new Font("Arial", 9, FontStyle.Bold);
            lb.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // Sized to its text before it is placed in the table.
            lb.Size = new Size(lb.PreferredWidth, lb.PreferredHeight);
            lb.Margin = new Padding(5);
            return lb;
        }

        private void ReportParameters_Resize(object sender, EventArgs e)
        {
            // Keeps the description label two-thirds-free of its designer limits: at a width of
            // 862 it is fixed at 856 pixels wide and may grow to 400 pixels high.
            label_ReportDescription.MinimumSize = new Size(Width-6,0);
            label_ReportDescription.MaximumSize = new Size(Width-6,400);
        }

        private void comboBox_Connections_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the refresh while SetupConnectionList is setting the default.
            if(disableConnectionSwitchingActions)
            {
                return;
            }

            int selected = comboBox_Connections.SelectedIndex;

            _selectedConnection = comboBox_Connections.Items[selected] as Connection;

            _report.Connection = _selectedConnection;
            // Each value control is refreshed against the newly chosen connection.
            foreach (SqlValueControl control in qp2ValueControl.Values)
            {
                control.UpdateValue(_selectedConnection);
            }
        }
    }
}
