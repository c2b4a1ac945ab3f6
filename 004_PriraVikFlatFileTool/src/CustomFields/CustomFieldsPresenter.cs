/*
 * Runs a Windows Forms dialog for creating and deleting custom report fields, acting as presenter
 * over an ICustomFieldsView whose events it subscribes to. Saving first checks the selected
 * database's version and can start an upgrade. It then validates the name and formula off the UI
 * thread and creates the field twice, once for table FBOData and once for FBODataFlatCharges,
 * undoing the work on error or cancel. Deleting finds the matching copy in the other table,
 * refuses when a report uses the field as a condition, strips it from report display lists and
 * deletes both copies. A shared _canceled flag, set by the cancel event, is checked between steps,
 * and _creating/_deleting stop the form from closing during an operation.
 */
using System.Collections.Generic;
using System;
using System.Data.SqlClient;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PriraVik.Data.Database;
using PriraVik.Data.Fields;
using PriraVik.Data.Fields.Info;
using PriraVik.Data.Reporting;

namespace PriraVik.FlatFileTool.CustomFields
{
    public class CustomFieldsPresenter : IDisposable
    {
        #region Fields
        /// <summary>
        /// Set to null once the form has closed, so the presenter cannot reopen the same view after
        /// that.
        /// </summary>
        private ICustomFieldsView _view;
        /// <summary>
        /// Set by HandleOnCancel and read between steps of a create or delete; each operation
        /// clears it when it starts and again when it ends.
        /// </summary>
        private bool _canceled;
        private List<Connection> _connections;
        private FieldManager _fieldMan;
        /// <summary>
        /// Public, user-configurable FBOData fields, minus any custom fields. Filled by
        /// _RefreshFieldList and used for name checks and formula parsing.
        /// </summary>
        private List<IdealFieldInfo> _standardUserFields;
        /// <summary>
        /// Custom fields split out of the FBOData list by _RefreshFieldList. The list object is
        /// reused and cleared on each refresh, not replaced.
        /// </summary>
        private List<IdealCustomFieldInfo> _customFields;
        /// <summary>
        /// Guards against showing the view twice and against attaching the event handlers more than
        /// once; cleared when the form closes.
        /// </summary>
        private bool _isViewOpen;
        /// <summary>
        /// While set, HandleOnFormClosingEvent cancels any attempt to close the form.
        /// </summary>
        private bool _creating;
        private bool _deleting;
        private ICustomFieldParser<string> _parser;
        #endregion

        #region Constructor
        /// <summary>
        /// The field manager comes from the shared Program.FieldManager rather than from a
        /// parameter; the field lists stay empty until _SetupViewForDisplay runs.
        /// </summary>
        public CustomFieldsPresenter(ICustomFieldsView view, List<Connection> connections, ICustomFieldParser<string> parser)
        {
            _view = view;
            _connections = connections;
            _fieldMan = Program.FieldManager;
            _parser = parser;
        }
        #endregion

        #region Public Methods
        public void ShowView()
        {
            ShowView(null);
        }

        /// <summary>
        /// Each call reloads the connections and field lists. The form is shown only on the first
        /// call while it is closed; later calls just bring it to the front. A null owner shows it
        /// without an owner window.
        /// </summary>
        public void ShowView(IWin32Window owner)
        {
            _SetupViewForDisplay();

            if (!_isViewOpen)
            {
                if (owner == null)
                {
                    _view.Show();
                }
                else
                {
                    _view.Show(owner);
                }

                _isViewOpen = true;
            }

            _view.BringToFront();
        }

        public void CloseView()
        {
            _view.Close();
        }

        /// <summary>
        /// Closes the view only while it is open, so disposing after the user has closed the form
        /// does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_isViewOpen)
            {
                _view.Close();
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Reloads both field lists from the newly selected connection; a null selection leaves the
        /// current lists in place.
        /// </summary>
        private void HandleSelectedConnectionChanged(object sender, EventArgs e)
        {
            if (_view.SelectedConnection != null)
            {
                _RefreshFieldList(new ConnectionISqlConnectionProviderAdapter(_view.SelectedConnection));
            }
        }

        /// <summary>
        /// Shows the selected field's formula as its description, or a placeholder text when
        /// nothing is selected.
        /// </summary>
        private void HandleSelectedCustomFieldChanged(object sender, EventArgs e)
        {
            if (_view.SelectedCustomField == null)
            {
                _view.SelectedCustomFieldDescription = "No field selected.";
                return;
            }
            _view.SelectedCustomFieldDescription = _view.SelectedCustomField.Formula;
        }

        /// <summary>
        /// Runs on the UI thread. The database version is checked before anything is created. If it
        /// is out of date, the user can upgrade now; declining, or any failure, ends the save. Only
        /// then is SaveCustomField started asynchronously, and this handler returns without waiting
        /// for it.
        /// </summary>
        private void HandleOnSave(object sender, EventArgs e)
        {
            //  Verify DB version
            ISqlConnectionProvider connProvider = new ConnectionISqlConnectionProviderAdapter(_view.SelectedConnection);

            try
            {
                using (SqlConnection conn = connProvider.GetConnection())
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand("SELECT MAX(VersionNumber) FROM DBVersion", conn))
                    {
                        // The "as string" cast yields null when the scalar is DBNull or not a
                        // string, and that null is passed on to IsCurrentVersion.
                        string dbVersion = cmd.ExecuteScalar() as string;
                        if (!DatabaseVersion.IsCurrentVersion(dbVersion))
                        {
                            DialogResult dr = _view.ShowMessageBox(string.Format("The database {0} needs to been updated before a custom field can be created.\n\nUpdate Now?", connProvider.DisplayName), "Unsupported Database Version", 
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                            // Both a false result from the upgrade and an exception rethrown by
                            // EndInvoke reach the catch below, which reports the failure and skips
                            // the save.
                            if (dr == DialogResult.Yes)
                            {
                                // The upgrade runs on a pool thread through the delegate's
                                // BeginInvoke. The UI thread polls every 50 ms and pumps messages
                                // with DoEvents so the form stays responsive. EndInvoke then
                                // reports the bool result and rethrows any exception from the
                                // upgrade.
                                Func<Connection, bool> d = UpdateDatabase.BringToExpectedVersion;
                                IAsyncResult res = d.BeginInvoke(_view.SelectedConnection, null, null);
                                _creating = true;
                                _view.StartCreate();
                                try
                                {
                                    while (!res.IsCompleted)
                                    {
                                        Thread.Sleep(50);
                                        Application.DoEvents();
                                    }
                                    if (!d.EndInvoke(res))
                                    {
                                        throw new Exception(string.Format("The database {0} could not be updated.", connProvider.DisplayName));
                                    }
                                }
                                finally
                                {
                                    // Clears the busy state even when the upgrade fails, so the
                                    // form can be closed again.
                                    _view.EndCreate();
                                    _creating = false;
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from opening the connection, running the query or upgrading all end here,
                // and the save never starts.
                _view.ShowMessageBox(string.Format("The database version could not be confirmed, so the custom field was not created.\n\n{0}", ex.Message), "Unsupported Database Version",
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }


            // SaveCustomField runs on a thread-pool thread through BeginInvoke. From there it
            // drives the view's progress display and reads _canceled.
            Action<ISqlConnectionProvider, string, string> a = SaveCustomField;
            a.BeginInvoke(connProvider, _view.CustomFieldName, _view.CustomFieldFormula, null, null);
        }

        /// <summary>
        /// Validation collects every problem before reporting, so the user sees all of them in one
        /// message. After that the field is created in FBOData (progress 10) and then in
        /// FBODataFlatCharges (45), followed by a refresh of the field lists and data views (80).
        /// _canceled is checked after each step, and whatever was created so far is deleted again.
        /// Any exception ends in the outer catch, which shows a message box.
        /// </summary>
        private void SaveCustomField(ISqlConnectionProvider connProvider, string fieldName, string formula)
        {            
            _canceled = false;
            _creating = true;
            _view.StartCreate();
            Type formType;
            int? col;
            List<string> sources;
            // Every validation failure is appended here and joined into one exception message
            // further down.
            List<string> errors = new List<string>();

            RealCustomFieldInfo realFboDataField = null;
            RealCustomFieldInfo realFboDataFlatField = null;

            try
            {
                _view.DisplayCreateProgress(1, "Validating Field...");
                //  Make sure we have all the data we need
                if (fieldName == null || fieldName.Trim().Length < 1)
                {
                    errors.Add("Custom Field Name required.");
                }

                // The name is adjusted before the duplicate check and before it is used as the new
                // field's name. For example, "Cost [A]" becomes "Cost {A}".
                fieldName = _FixFieldName(fieldName);

                // The duplicate check reads the name text from the view again, not the adjusted
                // fieldName, and runs only when a non-blank name was given.
                if (fieldName != null && fieldName.Trim().Length >= 1 && !_ValidateCustomFieldName())
                {
                    errors.Add(string.Format("A field already exists with the name '{0}'. Please either delete this existing field or rename the new custom field.", _view.CustomFieldName));
                }

                // An empty formula is reported without calling the parser, so parser errors are
                // listed only for formulas that are present.
                if (formula == null || formula.Trim().Length < 1)
                {
                    errors.Add("Custom Field Formula required.");
                }
                else if (!_ValidateCustomFieldFormula(fieldName, formula))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("This new custom fields formula is invalid for the following reasons:");

                    int count = 0;
                    foreach (string err in _parser.Errors)
                    {
                        sb.AppendFormat("\t{0}. {1}\n", ++count, err);
                    }
                    errors.Add(sb.ToString());
                }

                // Compares the formula exactly against every existing custom field. If several
                // match, the last one is named in the error.
                IdealCustomFieldInfo i = null;

                foreach (IdealCustomFieldInfo f in _fieldMan.IdealCustomFields)
                {
                    if (formula == f.Formula) i = f;
                }

                if (i != null)
                {
                    errors.Add("System does not allowed multiple custom fields to have the same formula. \n \t'" + formula +
                               "' matches formula of existing custom field '" + i.FieldName + "'");
                }

                // A cancel raised during validation skips both the error report and the creation;
                // the code after the catch then rolls back, with both created-field references
                // still null.
                if (!_canceled)
                {
                    // Errors are joined with a blank line between them. Two errors "A" and "B"
                    // give "A\n\nB\n\n".
                    if (errors.Count > 0)
                    {
                        string errorMessage = "";
                        foreach (string error in errors)
                        {
                            errorMessage += error + "\n\n";
                        }

                        throw new Exception(errorMessage);
                    }

                    _view.DisplayCreateProgress(10, "Creating Custom Field...");
                    //  If we're made it this far, then formula is valid and we can create the field
                    if (_parser.ParseFormula(fieldName, formula, _standardUserFields, out formType, out col, out sources))
                    {
                        try
                        {
                            if (!_canceled)
                            {
                                IdealCustomFieldInfo fboDataField = new IdealCustomFieldInfo(fieldName, "", "FBOData", formType, col, null, formula, sources);
                                realFboDataField = _fieldMan.CreateCustomField(connProvider, fboDataField);

                                // A cancel that arrives during the first create deletes that field
                                // and creates nothing more.
                                if (_canceled)
                                {
                                    if (realFboDataField != null)
                                    {
                                        _fieldMan.DeleteCustomField(connProvider, realFboDataField);
                                    }
                                }
                                else
                                {
                                    _view.DisplayCreateProgress(45, "Creating Custom Field...");
                                    // Second copy of the same field, differing only in its table,
                                    // FBODataFlatCharges. HandleOnDelete later pairs the two
                                    // copies on exactly this difference.
                                    IdealCustomFieldInfo fboDataFlatField = new IdealCustomFieldInfo(fieldName, "", "FBODataFlatCharges", formType, col, null, formula, sources);
                                    realFboDataFlatField = _fieldMan.CreateCustomField(connProvider, fboDataFlatField);

                                    // A cancel after both creates deletes both copies before the
                                    // report designer has been refreshed, so no refresh is needed
                                    // here.
                                    if (_canceled)
                                    {
                                        if (realFboDataField != null)
                                        {
                                            _fieldMan.DeleteCustomField(connProvider, realFboDataField);
                                        }
                                        if (realFboDataFlatField != null)
                                        {
                                            _fieldMan.DeleteCustomField(connProvider, realFboDataFlatField);
                                        }
                                    }
                                    else
                                    {
                                        // The refresh rebuilds _customFields from the field
                                        // manager, which the success branch below relies on to
                                        // find the new field.
                                        _view.DisplayCreateProgress(80, "Adding Field to Report Designer...");
                                        _RefreshFieldList(connProvider);
                                        Start.StartForm.UpdateDataViews();

                                        // By this point the designer already lists the field, so
                                        // this cancel path deletes both copies and then refreshes
                                        // again to remove it.
                                        if (_canceled)
                                        {
                                            _view.DisplayCreateProgress(90, "Canceling - Deleting Field...");
                                            if (realFboDataField != null)
                                            {
                                                _fieldMan.DeleteCustomField(connProvider, realFboDataField);
                                            }

                                            _view.DisplayCreateProgress(45, "Canceling - Deleting Field...");
                                            if (realFboDataFlatField != null)
                                            {
                                                _fieldMan.DeleteCustomField(connProvider, realFboDataFlatField);
                                            }

                                            _view.DisplayCreateProgress(20, "Canceling - Removing Field from Report Designer...");
                                            _RefreshFieldList(connProvider);
                                            Start.StartForm.UpdateDataViews();
                                        }
                                        else
                                        {
                                            _view.DisplayCreateProgress(100, "Creation Complete...");

                                            // Selects the new field in the refreshed list by exact
                                            // name and clears the input boxes for the next entry.
                                            foreach (IdealCustomFieldInfo field in _customFields)
                                            {
                                                if (field.FieldName == fieldName)
                                                {
                                                    _view.SelectedCustomField = field;
                                                    _view.SelectedCustomFieldDescription = field.Formula;
                                                    _view.CustomFieldName = "";
                                                    _view.CustomFieldFormula = "";
                                                }
                                            }
                                            _view.ShowMessageBox(string.Format("Your custom field, '{0}', was successfully created.", fieldName), "Custom Field created succesfully!",
                                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Deletes whichever copies were created before the failure, then
                            // rethrows with a database-specific message for the outer catch to
                            // display.
                            _RollBackCreateField(false, connProvider, realFboDataField, realFboDataFlatField);
                            _view.DisplayCreateProgress(0, "Error unable to create field...");
                            throw new Exception(string.Format("Error creating the new custom field in the database. {0}", ex.Message), ex);
                        }
                    }
                    else
                    {
                        // Parsing failed even though the validation step passed; the parser's
                        // errors are numbered and reported the same way as validation errors.
                        StringBuilder all = new StringBuilder();
                        all.AppendLine("This new custom fields formula is invalid for the following reasons:");

                        int cnt = 0;
                        foreach (string err in _parser.Errors)
                        {
                            all.AppendFormat("{0}. {1}\n", ++cnt, err);
                        }
                        throw new Exception(all.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // Reports any failure, whether validation, parsing or database, to the user; the
                // busy state is cleared after this block in every case.
                _view.DisplayCreateProgress(0, "Error Occured!");
                _view.ShowMessageBox(string.Format("The following errors occurred: \n\n{0}", ex.Message), "Error Creating Custom Field",
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }

            // A cancel raised at any point is undone here as well. Both field references are
            // passed through, including ones the branches above already deleted.
            if (_canceled)
            {
                _RollBackCreateField(true, connProvider, realFboDataField, realFboDataFlatField);
            }
            // Clearing the flag and the busy state last lets the form be closed again and keeps an
            // old cancel from affecting the next operation.
            _canceled = false;
            _view.EndCreate();
            _creating = false;
        }

        /// <summary>
        /// Undoes a partial create in the reverse order of creation: first FBODataFlatCharges, then
        /// FBOData, then a refresh of the field lists and data views. The canceled argument only
        /// picks the progress text prefix. Null references are skipped, so it works after a failure
        /// at any step.
        /// </summary>
        private void _RollBackCreateField(bool canceled, ISqlConnectionProvider connProvider, RealCustomFieldInfo realFboDataField, RealCustomFieldInfo realFboDataFlatField)
        {
            string pre = "Canceling - ";
            if (!canceled)
            {
                pre = "Error, Rolling Back - ";
            }

            if (realFboDataFlatField != null)
            {
                _view.DisplayCreateProgress(90, pre + "Deleting Field...");
                _fieldMan.DeleteCustomField(connProvider, realFboDataFlatField);
            }

            if (realFboDataField != null)
            {
                _view.DisplayCreateProgress(55, pre + "Deleting Field...");
                _fieldMan.DeleteCustomField(connProvider, realFboDataField);
            }

            _view.DisplayCreateProgress(20, pre + "Removing Field from Report Designer...");
            _RefreshFieldList(connProvider);
            Start.StartForm.UpdateDataViews();
        }

        /// <summary>
        /// Only sets the flag. A running create or delete notices it at its next check, and
        /// whatever it has already done is then rolled back.
        /// </summary>
        private void HandleOnCancel(object sender, EventArgs e)
        {
            _canceled = true;
        }

        /// <summary>
        /// Runs on the UI thread. It finds the FBODataFlatCharges copy of the selected field and
        /// checks report usage: use as a condition blocks the delete, while display use asks for
        /// confirmation. It then removes the field from report display lists and deletes both
        /// copies. An exception or cancel triggers _RollBackDeleteField.
        /// </summary>
        private void HandleOnDelete(object sender, EventArgs e)
        {
            _canceled = false;
            _deleting = true;
            _view.StartDelete();
            _view.DisplayDeleteProgress(1, "Validating Delete...");

            IdealCustomFieldInfo fboDataField = _view.SelectedCustomField;
            IdealCustomFieldInfo fboDataFlatField = null;

            // With nothing selected, the busy state is cleared again and nothing is changed.
            if (fboDataField == null)
            {
                _view.EndDelete();
                _deleting = false;
                return;
            }

            List<ReportBluePrint> rbpsThatHadFboDataField = null;
            List<ReportBluePrint> rbpsThatHadFboDataFlatField = null;
            RealCustomFieldInfo realFboDataField;
            RealCustomFieldInfo realFboDataFlatField;
            
            foreach (IdealCustomFieldInfo temp in _fieldMan.IdealCustomFields)
            {
                // The copy in the other table matches on every property except Table, which must
                // differ. This is how the FBODataFlatCharges copy made by SaveCustomField is found
                // from the selected FBOData field.
                if (fboDataField.FieldName == temp.FieldName &&
                    fboDataField.Description == temp.Description &&
                    fboDataField.FieldFlags == temp.FieldFlags &&
                    fboDataField.Table != temp.Table &&
                    fboDataField.Column == temp.Column &&
                    fboDataField.ClientGuid == temp.ClientGuid &&
                    fboDataField.User == temp.User &&
                    fboDataField.WorkStation == temp.WorkStation &&
                    fboDataField.Formula == temp.Formula)
                {
                    fboDataFlatField = temp;
                }
            }

            string listOfReportsWithField;
            string listOfReportsWithConditionField;
            bool causedByDisplayFields;
            bool causedByConditionFields;
            // _CanRemoveField returns false when any report uses the field for display or as a
            // condition; the two flags tell which case applies.
            if (!_CanRemoveField(fboDataField, out listOfReportsWithField, out listOfReportsWithConditionField, out causedByDisplayFields, out causedByConditionFields))
            {
                // Use as a condition always blocks the delete. Any display use is added to the
                // same message so the user sees every report to change.
                if (causedByConditionFields)
                {
                    _view.DisplayDeleteProgress(0, "Error, field used in condition...");
                    string m = string.Format("Error this custom field, '{0}', cannot be deleted. It is being used as a condition for the the following reports:\n {1}.\nPlease, remove this custom field from the listed reports if you still want to delete it.", fboDataField.FieldName, listOfReportsWithConditionField);
                    string extra = "";
                    if (causedByDisplayFields)
                    {
                        extra = string.Format("\n\nIn addition, '{0}' is being displayed in these reports: {1}.", fboDataField.FieldName, listOfReportsWithField);
                    }
                    
                    _view.ShowMessageBox(m + extra, "Cannot Delete Custom Field.",MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    _view.EndDelete();
                    _deleting = false;
                    return;
                }
                else if (causedByDisplayFields)
                {
                    _view.DisplayDeleteProgress(5, "Warning, field displayed in report" + (listOfReportsWithField.Length > 1 ? "s" : "") +"...");
                    string m = string.Format("Warning deleting this custom field, '{0}', will cause the custom field to be removed from the displaying in these reports:\n{1}. Do you want to continue?", fboDataField.FieldName, listOfReportsWithField);
                    // The default button is No, so pressing Enter keeps the field.
                    DialogResult yesNoDr = _view.ShowMessageBox(m, "Warning some reports will be altered to remove this custom field.", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                    if (yesNoDr == DialogResult.No)
                    {
                        _view.DisplayDeleteProgress(0, "Canceled...");
                        _view.EndDelete();
                        _deleting = false;
                        return;
                    }
                }
            }

            // Everything after this point changes state and is undone by _RollBackDeleteField if
            // an exception is thrown.
            ISqlConnectionProvider connProvider = new ConnectionISqlConnectionProviderAdapter(_view.SelectedConnection);

            try
            {
                // Display fields are removed from the in-memory reports first. The returned
                // blueprint lists are what the rollback hands back to _AddCustomFieldToReports.
                _view.DisplayDeleteProgress(10, "Removing Field From Reports....");
                if (fboDataField != null)
                {
                    rbpsThatHadFboDataField = _RemoveCustomFieldFromReportDisplayFields(fboDataField);
                }
                if (fboDataFlatField != null)
                {
                    rbpsThatHadFboDataFlatField = _RemoveCustomFieldFromReportDisplayFields(fboDataFlatField);
                }

                _view.DisplayDeleteProgress(20, "Deleting field...");
                if (fboDataField != null)
                {
                    // If the field has no database record, it is only dropped from the field
                    // manager's in-memory list of custom fields.
                    realFboDataField = Program.FieldManager.FindRealCustomField(connProvider, fboDataField);

                    if (realFboDataField != null)
                    {
                        Program.FieldManager.DeleteCustomField(connProvider, realFboDataField);
                    }
                    else
                    {
                        Program.FieldManager.DeleteFieldFromIdealCustomFields(fboDataField);
                    }
                }

                // Each later step runs only without a cancel; a cancel at any of these points
                // falls through to the rollback after the try block.
                if (!_canceled)
                {
                    _view.DisplayDeleteProgress(55, "Deleting field...");
                    if (fboDataFlatField != null)
                    {
                        realFboDataFlatField = Program.FieldManager.FindRealCustomField(connProvider, fboDataFlatField);

                        if (realFboDataFlatField != null)
                        {
                            Program.FieldManager.DeleteCustomField(connProvider, realFboDataFlatField);
                        }
                        else
                        {
                            Program.FieldManager.DeleteFieldFromIdealCustomFields(fboDataFlatField);
                        }
                    }

                    if (!_canceled)
                    {
                        _view.DisplayDeleteProgress(90, "Removing Field from Report Designer...");
                        _RefreshFieldList(connProvider);
                        Start.StartForm.UpdateDataViews();
                        if (!_canceled)
                        {
                            _view.SelectedCustomField = null;
                            _view.SelectedCustomFieldDescription = "No field selected.";
                            _view.DisplayDeleteProgress(100, "Delete Complete...");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An error at any step restores both copies and the report lists before reporting,
                // then returns without reaching the cancel rollback below.
                _RollBackDeleteField(false, connProvider, fboDataField, fboDataFlatField, rbpsThatHadFboDataField, rbpsThatHadFboDataFlatField);
                _view.ShowMessageBox(string.Format("Could not delete custom field for the following reason:\n{0}", ex.Message), "Error Deleting Custom Field",
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                _view.EndDelete();
                _deleting = false;
                return;
            }

            if (_canceled)
            {
                _RollBackDeleteField(true, connProvider, fboDataField, fboDataFlatField, rbpsThatHadFboDataField, rbpsThatHadFboDataFlatField);
            }
            _canceled = false;
            _view.EndDelete();
            _deleting = false;
        }

        /// <summary>
        /// Restores fields deleted by HandleOnDelete. Each copy is recreated only when
        /// FindRealCustomField no longer finds it in the database, so a copy that was never deleted
        /// is not duplicated. Afterwards the report lists are handed back and the designer is
        /// refreshed.
        /// </summary>
        private void _RollBackDeleteField(bool canceled, ISqlConnectionProvider connProvider,
           IdealCustomFieldInfo deletedFboDataField, IdealCustomFieldInfo deletedFboDataFlatField,
           List<ReportBluePrint> reportsThatHadFboDataField, List<ReportBluePrint> reportsThatHadFboDataFlatField)
        {
            string pre = "Canceling - ";
            if (!canceled)
            {
                pre = "Error, Rolling Back - ";
            }

            _view.DisplayDeleteProgress(90, pre + "Restoring Field...");
            // The FBODataFlatCharges copy is restored first, the reverse of the delete order.
            RealCustomFieldInfo r = Program.FieldManager.FindRealCustomField(connProvider, deletedFboDataFlatField);
            if(r == null)
            {
                _fieldMan.CreateCustomField(connProvider, deletedFboDataFlatField);
            }

            _view.DisplayDeleteProgress(55, pre + "Restoring Field...");
            RealCustomFieldInfo rr = Program.FieldManager.FindRealCustomField(connProvider, deletedFboDataField);
            if (rr == null)
            {
                _fieldMan.CreateCustomField(connProvider, deletedFboDataField); 
            }


            // Empty or null report lists are skipped, so nothing is passed on when the field was
            // not shown in any report.
            _view.DisplayDeleteProgress(20, pre + "Restoring Reports...");

            if (reportsThatHadFboDataField != null && reportsThatHadFboDataField.Count > 0)
            {
                _AddCustomFieldToReports(deletedFboDataField, reportsThatHadFboDataField);
            }

            if (reportsThatHadFboDataFlatField != null && reportsThatHadFboDataFlatField.Count > 0)
            {
                _AddCustomFieldToReports(deletedFboDataFlatField, reportsThatHadFboDataFlatField);
            }
            _view.DisplayDeleteProgress(10, pre + "Adding Field to Report Designer...");
            _RefreshFieldList(connProvider);
            Start.StartForm.UpdateDataViews();
        }

        private void _AddCustomFieldToReports(IdealCustomFieldInfo field, List<ReportBluePrint> rbps)
        {
            foreach (ReportBluePrint rbp in rbps)
            {
                foreach (Report rep in rbp.SavedReports)
                {

                }
            }
        }

        /// <summary>
        /// Removes the field from every report in both top-level report groups and returns the
        /// combined list of affected blueprints.
        /// </summary>
        private List<ReportBluePrint> _RemoveCustomFieldFromReportDisplayFields(IdealCustomFieldInfo customFieldToDelete)
        {
            List<ReportBluePrint> saveReportsWithField = _RemoveCustomFieldFromReportDisplayFields(customFieldToDelete, Start.ReportTreeManager.PriraVikReportGroup);


            saveReportsWithField.AddRange(_RemoveCustomFieldFromReportDisplayFields(customFieldToDelete, Start.ReportTreeManager.CustomReportGroup));
            return saveReportsWithField;
        }

        /// <summary>
        /// Matches display fields by column display name, ignoring case. Each match is removed from
        /// the blueprint and from each of its saved reports, and the group's nested groups are
        /// handled recursively.
        /// </summary>
        private List<ReportBluePrint> _RemoveCustomFieldFromReportDisplayFields(IdealCustomFieldInfo customFieldToDelete, ReportGroup reportGroup)
        {
            List<ReportBluePrint> reportBluePrintsWithField = new List<ReportBluePrint>(); 

            foreach (ReportBluePrint rbp in reportGroup.ReportBluePrints)
            {
                for (int j = 0; j < rbp.DisplayFields.Count; j++)
                {
                    DisplayField df = rbp.DisplayFields[j];
                    if (df.Column.DisplayName.ToUpper() == customFieldToDelete.FieldName.ToUpper())
                    {
                        // The j-- after RemoveAt keeps the index on the element that moved into
                        // position j. With fields [X, X, Y] both X entries are removed.
                        rbp.DisplayFields.RemoveAt(j--);
                        reportBluePrintsWithField.Add(rbp);
                    }
                }

                // Saved reports are edited the same way, but only blueprints are recorded in the
                // returned list.
                foreach (Report rep in rbp.SavedReports)
                {
                    for (int j = 0; j < rep.DisplayFields.Count; j++)
                    {
                        DisplayField df = rep.DisplayFields[j];
                        if (df.Column.DisplayName.ToUpper() == customFieldToDelete.FieldName.ToUpper())
                        {
                            rep.DisplayFields.RemoveAt(j--);
                        }
                    }
                }
            }

            foreach (ReportGroup rg in reportGroup.ReportGroups)
            {
                _RemoveCustomFieldFromReportDisplayFields(customFieldToDelete, rg);
            }

            return reportBluePrintsWithField;
        }

        /// <summary>
        /// Closing is refused while a create or delete is running, so the view is never closed
        /// during an operation.
        /// </summary>
        private void HandleOnFormClosingEvent(object sender, FormClosingEventArgs e)
        {
            if (_creating)
            {
                _view.ShowMessageBox("A Custom Field is being created. Please wait or cancel before closing this window", "Operation in Progress", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                e.Cancel = true;
                return;
            }

            if (_deleting)
            {
                _view.ShowMessageBox("A Custom Field is being deleted. Please wait or cancel before closing this window", "Operation in Progress", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Detaches the presenter from the closed form and drops the view reference.
        /// </summary>
        private void HandleOnFormClosedEvent(object sender, FormClosedEventArgs e)
        {
            _DisableViewEventHandlers();
            _isViewOpen = false;
            _view = null;
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Replaces characters in the name using the pairs in the table below. For example,
        /// "O'Brien [x]" becomes "O’Brien {x}".
        /// </summary>
        private string _FixFieldName(string fieldName)
        {
            string[][] repairs = { new string[] { "'", "’" }, new string[] { "[", "{" }, new string[] { "]", "}" }  };

            foreach (string[] rep in repairs)
            {
                fieldName = fieldName.Replace(rep[0], rep[1]);
            }

            return fieldName;
        }

        /// <summary>
        /// Returns false when the trimmed name in the view equals the trimmed name of any standard
        /// user field or existing custom field. The comparison is case-sensitive.
        /// </summary>
        private bool _ValidateCustomFieldName()
        {
            //First make sure the CustomField Name doesn't match a User Field Name
            foreach (IdealFieldInfo field in _standardUserFields)
            {
                if (_view.CustomFieldName.Trim() == field.FieldName.Trim())
                {
                    return false;
                }
            }

            //Now make sure the CustomField Name doesn't match any current Custom Field Name
            foreach (IdealCustomFieldInfo field in _customFields)
            {
                if (_view.CustomFieldName.Trim() == field.FieldName.Trim())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Passes the standard user fields to the parser as the fields a formula may refer to. On
        /// failure, the reasons are read from _parser.Errors.
        /// </summary>
        private bool _ValidateCustomFieldFormula(string fieldName, string fieldFormula)
        {
            return (_parser.ValidateFormula(fieldName, fieldFormula, _standardUserFields));
        }

        /// <summary>
        /// Searches both top-level report groups for the field. The report names are joined into
        /// comma-separated lists, one for display use and one for condition use. For example, ["A",
        /// "B"] gives "A, B, ", and the trailing ", " is removed to leave "A, B". Returns true only
        /// when no report uses the field at all.
        /// </summary>
        private bool _CanRemoveField(IdealCustomFieldInfo customFieldToRemove, out string listOfDisplayingReports, out string listOfConditionReports, out bool causedByDisplayFields, out bool causedByConditionalFields)
        {
            causedByConditionalFields = causedByDisplayFields = false;
            List<string> priravikReportsUsingField;
            List<string> customReportsUsingField;
            List<string> priravikReportsCondition;
            List<string> customReportsCondition;

            bool tryingToDeleteUsedInPriraVikRptDisplay = _IsUsedFieldInReportGroup(customFieldToRemove, Start.ReportTreeManager.PriraVikReportGroup, out priravikReportsUsingField, out priravikReportsCondition);
            bool tryingToDeleteUsedInCustomRptDisplay = _IsUsedFieldInReportGroup(customFieldToRemove, Start.ReportTreeManager.CustomReportGroup, out customReportsUsingField, out customReportsCondition);

            StringBuilder sb = new StringBuilder();
            foreach (string rep in priravikReportsUsingField)
            {
                sb.AppendFormat("{0}, ", rep);
            }
            foreach (string rep in customReportsUsingField)
            {
                sb.AppendFormat("{0}, ", rep);
            }
            // The trailing separator is removed only when at least one name was added; with no
            // names, the builder is emptied so the output string is "".
            if(priravikReportsUsingField.Count + customReportsUsingField.Count > 0)
            {
                sb.Remove(sb.Length - 2, 2);
                causedByDisplayFields = true;
            }
            else
            {
                sb.Remove(0, sb.Length);
            }

            StringBuilder cs = new StringBuilder();
            foreach (string rep in priravikReportsCondition)
            {
                cs.AppendFormat("{0}, ", rep);
            }
            foreach (string rep in customReportsCondition)
            {
                cs.AppendFormat("{0}, ", rep);
            }
            if (priravikReportsCondition.Count + customReportsCondition.Count > 0)
            {
                cs.Remove(cs.Length - 2, 2);
                causedByConditionalFields = true;
            }
            else
            {
                cs.Remove(0, cs.Length);
            }
            listOfDisplayingReports = sb.ToString();
            listOfConditionReports = cs.ToString();
            return (!tryingToDeleteUsedInPriraVikRptDisplay && !tryingToDeleteUsedInCustomRptDisplay);
            
        }

        /// <summary>
        /// Collects the names of blueprints in this group and its nested groups that show the field
        /// or use it in a query parameter, matching column display names without regard to case. A
        /// blueprint is listed once per matching field or parameter. Returns true when either list
        /// is non-empty.
        /// </summary>
        private bool _IsUsedFieldInReportGroup(IdealCustomFieldInfo customFieldToRemove, ReportGroup reportGroup, out List<string> displayFieldBluePrintNames, out List<string> conditonBluePrintNames)
        {
            displayFieldBluePrintNames = new List<string>();
            conditonBluePrintNames = new List<string>();

            foreach (ReportBluePrint rbp in reportGroup.ReportBluePrints)
            {
                foreach (DisplayField df in rbp.DisplayFields)
                {
                    if (df.Column.DisplayName.ToUpper() == customFieldToRemove.FieldName.ToUpper())
                    {
                        displayFieldBluePrintNames.Add(rbp.DisplayName);
                    }
                }
                
                //Check if Field is used as condition for reports.
                foreach(QueryGroup qg in rbp.Sentences)
                {
                    // Condition use means any parameter in any of the blueprint's query groups
                    // refers to the field's column.
                    foreach (QueryParameter qp in qg.AllParameters)
                    {
                        if (qp.Column.DisplayName.ToUpper() == customFieldToRemove.FieldName.ToUpper())
                        {
                            conditonBluePrintNames.Add(rbp.DisplayName);
                        }    
                    }
                }
            }

            List<string> rbDisplays;
            List<string> rbConditions;

            // A nested group's names are added only when it reports a match, and that group has
            // already collected names from its own nested groups.
            foreach (ReportGroup rg in reportGroup.ReportGroups)
            {
                if (_IsUsedFieldInReportGroup(customFieldToRemove, rg, out rbDisplays, out rbConditions))
                {
                    displayFieldBluePrintNames.AddRange(rbDisplays);
                    conditonBluePrintNames.AddRange(rbConditions);
                }
            }

            return (displayFieldBluePrintNames.Count > 0 || conditonBluePrintNames.Count > 0);
        }

        /// <summary>
        /// The last connection marked as default wins. Without one, the first connection is used;
        /// with an empty list, the result is null.
        /// </summary>
        private Connection _FindDefaultConnection()
        {
            Connection defaultConn = null;
            foreach (Connection conn in _connections)
            {
                if (conn.DefaultConnection)
                {
                    defaultConn = conn;
                }
            }

            if (defaultConn == null && _connections.Count > 0)
            {
                defaultConn = _connections[0];
            }

            return defaultConn;
        }

        /// <summary>
        /// Reloads the public, user-configurable FBOData fields and splits out those whose runtime
        /// type is exactly IdealCustomFieldInfo into _customFields, then passes that list to the
        /// view.
        /// </summary>
        private void _RefreshFieldList(ISqlConnectionProvider connProvider)
        {
            _standardUserFields = _fieldMan.ListIdealFields("FBOData", FieldFlags.IsPublicField | FieldFlags.IsUserConfigurable);

            if (_customFields == null)
            {
                _customFields = new List<IdealCustomFieldInfo>();
            }

            _customFields.Clear();

            // The --i after RemoveAt rechecks the element that moved into slot i. With [Std, Cust,
            // Cust, Std], both custom entries are moved and [Std, Std] remains.
            for (int i = 0; i < _standardUserFields.Count; i++)
            {
                if (_standardUserFields[i].GetType() == typeof(IdealCustomFieldInfo))
                {
                    _customFields.Add((IdealCustomFieldInfo)_standardUserFields[i]);
                    _standardUserFields.RemoveAt(i);
                    --i;
                }
            }
            _view.DisplayCustomFields(_customFields);
        }

        /// <summary>
        /// Event handlers are attached only while the view is not yet open, so repeated calls
        /// do not subscribe them again.
        /// </summary>
        private void _SetupViewForDisplay()
        {
            // Picks a default connection only when one exists; otherwise the view's existing
            // selection is used for loading the fields.
            _view.DisplayConnections(_connections);
            Connection defaultConn = _FindDefaultConnection();
            if (defaultConn != null)
            {
                _view.SelectedConnection = defaultConn;
            }

            _RefreshFieldList(new ConnectionISqlConnectionProviderAdapter(_view.SelectedConnection));

            if (!_isViewOpen)
            {
                _SetupViewEventHandlers();
            }
        }

        /// <summary>
        /// Connects every view event to its handler; called from _SetupViewForDisplay only while
        /// the view is not open.
        /// </summary>
        private void _SetupViewEventHandlers()
        {
            _view.OnSelectedConnectionChanged += this.HandleSelectedConnectionChanged;
            _view.OnSelectedCustomFieldChanged += this.HandleSelectedCustomFieldChanged;
            _view.OnSave += this.HandleOnSave;
            _view.OnCancel += this.HandleOnCancel;
            _view.OnDelete += this.HandleOnDelete;
            _view.OnFormClosingEvent += this.HandleOnFormClosingEvent;
            _view.OnFormClosedEvent += this.HandleOnFormClosedEvent;
        }

        /// <summary>
        /// Runs when the form has closed, before the view reference is dropped.
        /// </summary>
        private void _DisableViewEventHandlers()
        {
            _view.OnSelectedConnectionChanged -= this.HandleSelectedConnectionChanged;
            _view.OnSave -= this.HandleOnSave;
            _view.OnCancel -= this.HandleOnCancel;
            _view.OnDelete -= this.HandleOnDelete;
            _view.OnFormClosingEvent -= this.HandleOnFormClosingEvent;
            _view.OnFormClosedEvent -= this.HandleOnFormClosedEvent;
        }
        #endregion
    }
}
