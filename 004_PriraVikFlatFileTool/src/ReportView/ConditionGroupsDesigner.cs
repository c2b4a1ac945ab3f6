/*
 * Lets the user build a report blueprint's filter conditions: pick a column from one of two lists,
 * pick an operator offered for that column, enter a value in a control built for that column and
 * operator, then add it to a group or apply it to the selected condition. Selection in the
 * SentenceDisplayer is mapped to a three-value state, and every write to State raises
 * OnStateChanged, whose handler relabels the buttons and loads a selected condition into the
 * inputs. Both buttons change reportBluePrint.Sentences in place, then raise
 * OnReportBluePrintChanged and repaint the displayer. Init must run before either button is used,
 * because the handlers read reportBluePrint without a null check.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PriraVik.Data.DataView;
using PriraVik.Data.Querying;
using PriraVik.Data.Reporting;

namespace PriraVik.FlatFileTool.ReportView
{
    public partial class ConditionGroupsDesigner : UserControl
    {
        /// <summary>
        /// Blueprint being edited; set by Init and changed in place, and this same reference is
        /// passed to OnReportBluePrintChanged.
        /// </summary>
        private ReportBluePrint reportBluePrint;
        /// <summary>
        /// Source of the UserColumns that UpdateFieldList splits between the two field lists.
        /// </summary>
        private IDataView dataView;
        private SqlValueControlFactory controlFactory;
        /// <summary>
        /// Value-entry control currently hosted in panel_ComparisonValue; null until the factory
        /// returns a control, and replaced only when the factory returns one of a different type.
        /// </summary>
        private SqlValueControl sqlValueControl;

        /// <summary>
        /// Backing field; write through State instead so that OnStateChanged fires.
        /// </summary>
        private ConditionGroupsDesignerState state;
        private enum ConditionGroupsDesignerState { NoItemSelected, ConditionSelected, ConditionGroupSelected }

        public delegate void ReportBluePrintChangedHandler(ReportBluePrint ModifiedReportBluePrint);
        /// <summary>
        /// Raised after a condition or group is added, edited or deleted here, and also relayed
        /// from the SentenceDisplayer's own event by the constructor.
        /// </summary>
        public event ReportBluePrintChangedHandler OnReportBluePrintChanged;

        private delegate void StateChangedHandler(ConditionGroupsDesignerState NewState);
        /// <summary>
        /// The constructor subscribes StateChanged, so every assignment to State reaches it, even
        /// one that repeats the current value.
        /// </summary>
        private event StateChangedHandler OnStateChanged;

        /// <summary>
        /// Set while one field list clears the other's selection, so the cleared list's
        /// SelectedIndexChanged handler returns at once instead of clearing back and recomputing
        /// operators twice.
        /// </summary>
        private bool _skipSelectedIndexChangedEvent;

        public bool UserChangedLabel
        {
            get
            {
                // True only for a non-empty name that differs from the generated one: column
                // "Weight" yields "Weight:", so "Weight:" gives false, "Total weight" gives true
                // and "" gives false.
                return !(string.IsNullOrEmpty(this.Label_FriendlyName.Text) || this.BuildLabelString().Equals(this.Label_FriendlyName.Text));
            }
        }
        private ConditionGroupsDesignerState State
        {
            get { return this.state; }
            set
            {
                // No equality check, so assigning the current state still reruns StateChanged.
                this.state = value;
                if (this.OnStateChanged != null)
                    this.OnStateChanged(this.state);
            }
        }

        public void SelectedFieldChanged(object sender, EventArgs e)
        {
            if (_skipSelectedIndexChangedEvent)
            {
                return;
            }

            // Clearing the custom list selection would otherwise re-enter
            // listBox_CustomFields_SelectedIndexChanged and clear this list.
            _skipSelectedIndexChangedEvent = true;
            this.listBox_CustomFields.SelectedIndices.Clear();
            DataViewColumn selectedColumn = this.ListBox_FieldList.SelectedItem as DataViewColumn;
            // Refilling the operators selects the first one, which fires SelectedOperatorChanged
            // and rebuilds the value control; that handler is not blocked by the guard.
            this.ChangeOperators(selectedColumn);
            this.UpdateQueryParametersLabel();
            _skipSelectedIndexChangedEvent = false;
        }
        private void listBox_CustomFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_skipSelectedIndexChangedEvent)
            {
                return;
            }
            this._skipSelectedIndexChangedEvent = true;
            this.ListBox_FieldList.SelectedIndices.Clear();
            DataViewColumn selectedColumn = this.listBox_CustomFields.SelectedItem as DataViewColumn;
            this.ChangeOperators(selectedColumn);
            // BuildLabelString reads only ListBox_FieldList, which was just cleared, so a custom
            // field always gets an empty generated label.
            this.UpdateQueryParametersLabel();
            this._skipSelectedIndexChangedEvent = false;
        }

        public void SelectedOperatorChanged(object sender, EventArgs e)
        {
            Operator selectedOperator = this.ListBox_Operators.SelectedItem as Operator;
            // The value control is chosen from the current list selections, not from the operator
            // passed by the event.
            this.ChangeSqlValueControl();
            this.UpdateQueryParametersLabel();
        }

        private void SelectedSentenceItemChanged(object newSelectedItem)
        {
            // Any selected object that is neither QueryParameter nor QueryGroup leaves State
            // unchanged.
            if (newSelectedItem == null)
                this.State = ConditionGroupsDesignerState.NoItemSelected;
            else
            {
                if (newSelectedItem is QueryParameter)
                    this.State = ConditionGroupsDesignerState.ConditionSelected;
                else if (newSelectedItem is QueryGroup)
                    this.State = ConditionGroupsDesignerState.ConditionGroupSelected;
            }
        }

        private void StateChanged(ConditionGroupsDesignerState newState)
        {
            if (newState.Equals(ConditionGroupsDesignerState.NoItemSelected)
                || newState.Equals(ConditionGroupsDesignerState.ConditionGroupSelected))
            {
                this.Button_AddCondition.Text = "Add Condition";
                this.Button_AddGroup.Text = "Add Condition Group";
                this.CheckBox_AskUserForValue.Checked = false;
                this.Label_FriendlyName.Text = "";
            }
            else if (newState.Equals(ConditionGroupsDesignerState.ConditionSelected))
            {
                // The column is offered to both lists because UpdateFieldList places each column
                // in only one of them.
                this.ListBox_FieldList.SelectedItem = ((QueryParameter)this.SentenceDisplayer.SelectedItem).Column;
                this.listBox_CustomFields.SelectedItem = ((QueryParameter)this.SentenceDisplayer.SelectedItem).Column;
                // Setting the field first refills the operator list, so the operator must be set
                // afterwards or the refill would replace it.
                this.ListBox_Operators.SelectedItem = ((QueryParameter)this.SentenceDisplayer.SelectedItem).Op;
                if (this.sqlValueControl != null)
                {
                    // Copied after the operator is set because that selection may have swapped in
                    // a new value control; with no control the stored value is not shown.
                    this.sqlValueControl.SqlValue = ((QueryParameter)this.SentenceDisplayer.SelectedItem).Value;
                }
                this.Button_AddCondition.Text = "Edit Condition";
                this.Button_AddGroup.Text = "Delete Condition";
                this.CheckBox_AskUserForValue.Checked = ((QueryParameter)this.SentenceDisplayer.SelectedItem).LateInput;
                // Overrides the generated label the selection handlers above just wrote into the
                // box.
                this.Label_FriendlyName.Text = this.BuildLabelString((QueryParameter)this.SentenceDisplayer.SelectedItem);
            }
        }

        private void AddConditionClicked(object sender, EventArgs args)
        {
            if (this.State.Equals(ConditionGroupsDesignerState.NoItemSelected))
            {
                QueryGroup g;
                // With no selection, the condition goes into the last top-level group, creating
                // the first group when there is none.
                if (this.reportBluePrint.Sentences.Count > 0)
                    g = this.reportBluePrint.Sentences[this.reportBluePrint.Sentences.Count - 1];
                else
                {
                    g = new QueryGroup();
                    // The new group is added before the input is validated, so it stays in
                    // Sentences even when validation fails and the method returns.
                    this.reportBluePrint.Sentences.Add(g);
                }

                QueryParameter qp = BuildQueryParameterFromInput();
                if (qp == null)
                {
                    return;
                }

                // The first parameter in a group gets no join; later ones are joined with AND, so
                // a group holding two parameters gives the third AND.
                if (g.Parameters.Count == 0)
                    qp.JoinOp = JoinOp.None;
                else if (g.Parameters.Count > 0)
                    qp.JoinOp = JoinOp.AND;

                g.Parameters.Add(qp);

            }
            else if (this.State.Equals(ConditionGroupsDesignerState.ConditionSelected))
            {
                // Edits the selected parameter in place without the checks of
                // BuildQueryParameterFromInput; the column comes from whichever list has a
                // selection.
                QueryParameter qp = (QueryParameter)this.SentenceDisplayer.SelectedItem;
                qp.Column = (this.ListBox_FieldList.SelectedItem as DataViewColumn) ?? (this.listBox_CustomFields.SelectedItem as DataViewColumn);
                qp.Op = (Operator)this.ListBox_Operators.SelectedItem;
                qp.Value = this.sqlValueControl.SqlValue;
                qp.LateInput = this.CheckBox_AskUserForValue.Checked;
                qp.DisplayLabel = this.Label_FriendlyName.Text;
            }
            else if (this.State.Equals(ConditionGroupsDesignerState.ConditionGroupSelected))
            {
                QueryGroup g = (QueryGroup)this.SentenceDisplayer.SelectedItem;
                QueryParameter qp = BuildQueryParameterFromInput();
                if (qp == null)
                {
                    return;
                }
                if (g.Parameters.Count == 0)
                    qp.JoinOp = JoinOp.None;
                else if (g.Parameters.Count > 0)
                    qp.JoinOp = JoinOp.AND;

                g.Parameters.Add(qp);
            }

            // The early returns on failed validation skip this notification and the repaint.
            this.OnReportBluePrintChanged?.Invoke(this.reportBluePrint);
            this.SentenceDisplayer.Invalidate();
        }

        /// <summary>
        /// Checks column, then operator, then value; the first missing one gets its own error
        /// dialog and null is returned, so the caller adds nothing. The value is missing whenever
        /// no value control exists.
        /// </summary>
        private QueryParameter BuildQueryParameterFromInput()
        {
            QueryParameter qp = new QueryParameter();
            DataViewColumn c = this.ListBox_FieldList.SelectedItem as DataViewColumn;
            if (c == null)
            {
                c = this.listBox_CustomFields.SelectedItem as DataViewColumn;
            }
            Operator op = this.ListBox_Operators.SelectedItem as Operator;
            ISqlValue sqlValue = null;
            if (sqlValueControl != null)
            {
                sqlValue = sqlValueControl.SqlValue;
            }
            if (c == null)
            {
                MessageBox.Show(this, " Please, select a field for the condition.", "Error Building Condition", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return null;
            }
            if (op == null)
            {
                MessageBox.Show(this, " Please, select an operator for the condition.", "Error Building Condition", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return null;
            }
            if (sqlValue == null)
            {
                MessageBox.Show(this, " Please, enter or select a value for the condition.", "Error Building Condition", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return null;
            }
            qp.Column = c;
            qp.Op = (Operator)ListBox_Operators.SelectedItem;
            qp.Value = this.sqlValueControl.SqlValue;
            qp.LateInput = this.CheckBox_AskUserForValue.Checked;
            // Taken as typed, even when the box is disabled because the run-time prompt is off.
            qp.DisplayLabel = this.Label_FriendlyName.Text;
            return qp;
        }

        private void ChangeOperators(DataViewColumn selectedColumn)
        {
            // ClearSelected before Items.Clear and the Begin/EndUpdate pair keep the list from
            // repainting per item; an empty operator list leaves nothing selected.
            IList<Operator> ops = Operator.OperatorsForColumn(selectedColumn);
            ListBox_Operators.BeginUpdate();
            ListBox_Operators.ClearSelected();
            ListBox_Operators.Items.Clear();
            foreach (Operator op in ops)
                ListBox_Operators.Items.Add(op);
            ListBox_Operators.EndUpdate();
            if (ListBox_Operators.Items.Count > 0)
                ListBox_Operators.SelectedIndex = 0;
        }

        private void ChangeSqlValueControl()
        {
            SqlValueControl newControl = null;
            // A selection in the main field list wins over one in the custom list.
            if (ListBox_FieldList.SelectedItem != null)
            {
                newControl = controlFactory.BuildSqlValueControl((DataViewColumn)ListBox_FieldList.SelectedItem,
                        (Operator)ListBox_Operators.SelectedItem
                        );
            }
            else if (listBox_CustomFields.SelectedItem != null)
            {
                newControl = controlFactory.BuildSqlValueControl((DataViewColumn)listBox_CustomFields.SelectedItem,
                       (Operator)ListBox_Operators.SelectedItem
                       );
            }
            if (sqlValueControl != null && newControl != null)
            {
                // A control of the same type is kept so a value already entered survives while the
                // user cycles through operators.
                if (newControl.GetType().Equals(sqlValueControl.GetType()))
                {
                    //We might leave our controls mapped to the same values as before, and be better in the situations where the user
                    //changes Field selections and then cycles to look at Operators.
                    return;
                }
            }
            // The old control is removed and disposed even when newControl is null, so clearing
            // the field leaves the panel without a value input.
            if (sqlValueControl != null)
            {
                this.panel_ComparisonValue.Controls.Remove(sqlValueControl);
                sqlValueControl.Dispose();
                sqlValueControl = null;
            }

            sqlValueControl = newControl;
            if (sqlValueControl != null)
            {
                System.Drawing.Point p = new System.Drawing.Point(3, 3);
                sqlValueControl.Location = p;
                sqlValueControl.Height = 30;
                // Capped at 150 pixels: the 156-pixel panel gives min(150, 150) = 150, while a
                // 120-pixel panel would give 114.
                sqlValueControl.Width = Math.Min(this.panel_ComparisonValue.Width - 6, 150);
 
                sqlValueControl.Visible = true;
                sqlValueControl.Anchor = System.Windows.Forms.AnchorStyles.Top | AnchorStyles.Right;
                this.panel_ComparisonValue.Controls.Add(sqlValueControl);
                
            }
        }

        private void UpdateQueryParametersLabel()
        {
            this.Label_FriendlyName.Text = this.BuildLabelString();
        }

        private string BuildLabelString()
        {
            DataViewColumn column = this.ListBox_FieldList.SelectedItem as DataViewColumn;
            Operator op = this.ListBox_Operators.SelectedItem as Operator;

            // Only the main field list is consulted, so a custom field or no selection yields "".
            return column == null ? "" : String.Format("{0}:", column.DisplayName);
        }

        private string BuildLabelString(QueryParameter qp)
        {
            // A stored label wins; otherwise the label is generated from the parameter's column,
            // or is empty when it has none.
            if (String.IsNullOrEmpty(qp.DisplayLabel))
            {
                DataViewColumn column = qp.Column;
                return column == null ? "" : String.Format("{0}:", column.DisplayName);
            }
            return qp.DisplayLabel;
        }

        public ConditionGroupsDesigner()
        {
            // Created before InitializeComponent and before any selection handler can call
            // ChangeSqlValueControl.
            this.controlFactory = new SqlValueControlFactory();
            InitializeComponent();
            this.OnStateChanged += new StateChangedHandler(StateChanged);
            this.SentenceDisplayer.OnReportBluePrintChanged += delegate(ReportBluePrint ModifiedReportBluePrint)
            {
                if (this.OnReportBluePrintChanged != null)
                    this.OnReportBluePrintChanged(ModifiedReportBluePrint);
            };
            this.SentenceDisplayer.OnQueryParameterDeleted += new SentenceDisplayer.QueryParameterDeletedHandler(SentenceDisplayer_OnQueryParameterDeleted);
            this.SentenceDisplayer.OnQueryGroupDeleted += new SentenceDisplayer.QueryGroupDeletedHandler(SentenceDisplayer_OnQueryGroupDeleted);
            // Refills both field lists whenever the start form's custom columns change.
            Start.OnCustomColumnsChanged += this.HandleCustomColumnsChanged;
        }

        private void SentenceDisplayer_OnQueryParameterDeleted()
        {
            // Clearing the field selection fires SelectedFieldChanged; State is not changed here,
            // unlike the group deletion handler.
            this.ListBox_FieldList.SelectedItem = null;
            this.Button_AddCondition.Text = "Add Condition";
            this.Button_AddGroup.Text = "Add Condition Group";
        }

        private void SentenceDisplayer_OnQueryGroupDeleted()
        {
            // Resetting State makes StateChanged clear the run-time prompt and the friendly name.
            this.State = ConditionGroupsDesignerState.NoItemSelected;
        }


        public void Init(ReportBluePrint ReportBluePrintToCustomize)
        {
            this.reportBluePrint = ReportBluePrintToCustomize;
            // Fills the field lists before the displayer is initialised with the same blueprint.
            SetDataView(reportBluePrint.DataView);
            this.SentenceDisplayer.Init(this.reportBluePrint);
        }

        private void SetDataView(IDataView DataView)
        {
            dataView = DataView;
            UpdateFieldList();
        }

        private void HandleCustomColumnsChanged(object sender, EventArgs args)
        {
            UpdateFieldList();
        }

        private void UpdateFieldList()
        {
            // With no data view, both lists keep whatever items they already had.
            if (this.dataView != null)
            {
                this.ListBox_FieldList.BeginUpdate();
                this.ListBox_FieldList.Items.Clear();
                this.listBox_CustomFields.BeginUpdate();
                this.listBox_CustomFields.Items.Clear();
                foreach (DataViewColumn c in dataView.UserColumns)
                {
                    // Because && binds tighter than ||, this reads as an FBODataView column in
                    // FBODataCustomColumns, or a FlatShipmentData column in
                    // FBODataFlatCustomColumns. The exact type check sends columns of any derived
                    // view type to the main list.
                    if (this.dataView.GetType() == typeof(FBODataView) &&
                       Start.StartForm.FBODataCustomColumns.Contains(c) ||
                       this.dataView.GetType() == typeof(FlatShipmentData) &&
                           Start.StartForm.FBODataFlatCustomColumns.Contains(c)
                       )
                    {
                        this.listBox_CustomFields.Items.Add(c);
                    }
                    else
                    {
                        this.ListBox_FieldList.Items.Add(c);
                    }
                }
                this.listBox_CustomFields.EndUpdate();
                this.ListBox_FieldList.EndUpdate();
            }
        }

        private void Button_AddConditionGroup_Click(object sender, EventArgs e)
        {
            // Serves as Delete Condition while a condition is selected and as Add Condition Group
            // otherwise.
            if (this.State.Equals(ConditionGroupsDesignerState.ConditionSelected))
            {
                this.SentenceDisplayer.DeleteQueryParameter((QueryParameter)this.SentenceDisplayer.SelectedItem);
                this.State = ConditionGroupsDesignerState.NoItemSelected;
                this.SentenceDisplayer.SelectedItem = null;
            }
            else if (this.SentenceDisplayer.SelectedItem == null)
            {
                // With nothing selected, a new top-level group is appended, joined by OR unless it
                // is the first sentence.
                QueryGroup qp = new QueryGroup();
                if (reportBluePrint.Sentences.Count > 0)
                    qp.JoinOp = JoinOp.OR;
                else
                    qp.JoinOp = JoinOp.None;
                reportBluePrint.Sentences.Add(qp);
            }
            else if (this.SentenceDisplayer.SelectedItem is QueryGroup)
            {
                QueryGroup parentGroup = this.SentenceDisplayer.SelectedItem as QueryGroup;
                QueryGroup qp = new QueryGroup();
                // A nested group gets no join when the parent has neither parameters nor
                // subgroups; otherwise AND.
                qp.JoinOp = ((parentGroup.AllParameters.Count == 0) && (parentGroup.SubGroups.Count == 0) ? JoinOp.None : JoinOp.AND);
                parentGroup.SubGroups.Add(qp);
            }
            if (this.OnReportBluePrintChanged != null)
                this.OnReportBluePrintChanged(reportBluePrint);

            //Reset dropdown list to force reinitializition.
            this.ListBox_FieldList.SelectedItem = null;
            this.Button_AddCondition.Text = "Add Condition";
            this.Button_AddGroup.Text = "Add Condition Group";
            this.SentenceDisplayer.Invalidate();
        }

        private void CheckBox_AskUserForValue_CheckedChanged(object sender, EventArgs e)
        {
            // The friendly name can be edited only while the value is to be asked for at run time.
            this.Label_FriendlyName.Enabled = this.CheckBox_AskUserForValue.Checked;
        }
    }


}
