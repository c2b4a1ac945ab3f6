/*
 * Shows a small busy dialog while custom field definitions are updated and reconciled on a
 * background thread. Loading the form starts a BackgroundWorker. When the update flag is set, the
 * worker first pushes custom field changes to the FBOData and FBODataFlatCharges tables. It then
 * syncs the shared ideal definitions and reconciles ideal with real fields for both tables.
 * Progress from Program.FieldManager is relayed through the worker to the progress bar and label.
 * On completion the start form's data views are refreshed and the dialog closes itself.
 */
using System;
using System.Data.SqlClient;
using PriraVik.Data.Database;
using PriraVik.Data.Fields;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;
using System.ComponentModel;

namespace PriraVik.FlatFileTool.CustomFields
{
    public partial class SyncingCustomFields : Office2007Form
    {
        #region fields and properties

        /// <summary>
        /// Set by the worker at the end of its steps, so FieldManager progress events that arrive
        /// afterwards are no longer forwarded.
        /// </summary>
        private bool _syncFieldsWorkerComplete = false;
        private BackgroundWorker _syncFieldsBgWorker;
        private ISqlConnectionProvider _connProvider;
        /// <summary>
        /// True when opened for editing: this enables the update pass in the worker and centres the
        /// dialog on its parent.
        /// </summary>
        private bool _doUpdate;

        #endregion

        #region factory methods and constructors

        public SyncingCustomFields(ISqlConnectionProvider connProvider, bool doUpdate)
            : base()
        {
            InitializeComponent();

            _connProvider = connProvider;
            _doUpdate = doUpdate;

            if (_doUpdate)
            {
                StartPosition = FormStartPosition.CenterParent;
            }
            else
            {
                StartPosition = FormStartPosition.Manual;

                // Manual placement puts the dialog 16 pixels inside the start form's bottom-right
                // corner. For example, a start form at X=100 and 800 wide, with this form 327
                // wide, gives x = 100 + 800 - 327 - 16 = 557.
                int x = Start.StartForm.Location.X + Start.StartForm.Width - this.Width - 16;
                int y = Start.StartForm.Location.Y + Start.StartForm.Height - this.Height - 16;

                Location = new System.Drawing.Point(x, y);
            }
        }

        #endregion

        #region form events and closing

        private void SyncingCustomFields_Load(object sender, EventArgs e)
        {
            BeginSyncing();
        }

        #endregion

        #region sync methods

        public void BeginSyncing()
        {
            // ui
            UpdateDisplay(1, "Syncing Custom Fields");

            // sync real fields with the database's ideal definitions

            _syncFieldsBgWorker = new BackgroundWorker();
            // Progress reporting is needed because FieldManager events are relayed through
            // ReportProgress; with cancellation off, a started run cannot be stopped from here.
            _syncFieldsBgWorker.WorkerReportsProgress = true;
            _syncFieldsBgWorker.WorkerSupportsCancellation = false;

            _syncFieldsBgWorker.DoWork += new DoWorkEventHandler(UpdateCustomFields_DoWork);
            _syncFieldsBgWorker.ProgressChanged += new ProgressChangedEventHandler(UpdateCustomFields_ProgressChanged);
            _syncFieldsBgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(UpdateCustomFields_Completed);

            // start worker
            _syncFieldsBgWorker.RunWorkerAsync(_connProvider);
        }

        #endregion

        #region ui updates

        private void UpdateDisplay(int percentComplete, string displayMessage)
        {
            // Any value outside 0 to 100 resets the bar to 0 rather than being clamped, so both
            // 150 and -5 show an empty bar.
            if (percentComplete > 100)
                percentComplete = 0;
            else if (percentComplete < 0)
                percentComplete = 0;

            this.ProgressBar_Progress.Value = percentComplete;
            this.Label_ProgressMessage.Text = displayMessage;
        }

        #endregion

        #region background updates

        /// <summary>
        /// Runs on the worker thread. Each asynchronous FieldManager call is polled every 100 ms
        /// until it completes before the next one begins. Exceptions from the update and reconcile
        /// calls are swallowed so the later steps still run, but SyncIdealCustomFieldsAcrossTable
        /// has no guard.
        /// </summary>
        private void UpdateCustomFields_DoWork(object sender, DoWorkEventArgs e)
        {
            // reset status
            _syncFieldsWorkerComplete = false;

            // get connection
            ISqlConnectionProvider connProvider = e.Argument as ISqlConnectionProvider;

            // wire up to field sync events
            Program.FieldManager.ProgressChanged += new FieldManagerProgressChangedEventHandler(FieldManager_ProgressChanged);

            IAsyncResult asyncResult = null;

            // only update if in edit menu
            if (_doUpdate)
            {
                // update possible changes to custom fields in real tables in database
                try
                {
                    // import fbodata
                    asyncResult = Program.FieldManager.UpdateCustomFieldsAsync(connProvider, "FBOData", "Import_FBOData_UpdateCustomFieldsAsync");

                    while (asyncResult.IsCompleted == false)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                }
                catch
                { //Since we override error messages and reload the data, we can safely ignore
                    //any custom field errors and move on to reconciling the fields tables
                }
                try
                {
                    asyncResult = Program.FieldManager.UpdateCustomFieldsAsync(connProvider, "FBODataFlatCharges", "Import_FBODataFlatCharges_UpdateCustomFieldsAsync");

                    while (asyncResult.IsCompleted == false)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                }
                catch
                {
                    //Since we override error messages and reload the data, we can safely ignore
                    //any custom field errors and move on to reconciling the fields tables
                }
            }

            // sync actual display fields with shared ideal definitions
            Program.FieldManager.SyncIdealCustomFieldsAcrossTable();

            // sync custom field definitions stored in table with actual custom field fields in those tables
            try
            {
                // import fbodata
                asyncResult = Program.FieldManager.SyncIdealAndRealCustomFieldsAsync(connProvider, "FBOData", "Import_FBOData_UpdateCustomFieldsAsync");

                while (asyncResult.IsCompleted == false)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch { }
            try
            {
                asyncResult = Program.FieldManager.SyncIdealAndRealCustomFieldsAsync(connProvider, "FBODataFlatCharges", "Import_FBODataFlatCharges_UpdateCustomFieldsAsync");

                while (asyncResult.IsCompleted == false)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch { }

            // update status
            _syncFieldsWorkerComplete = true;
        }

        /// <summary>
        /// Raised by FieldManager; ReportProgress passes the percentage and message to
        /// UpdateCustomFields_ProgressChanged, which applies them to the controls.
        /// </summary>
        private void FieldManager_ProgressChanged(object sender, FieldManagerProgressChangedEventArgs e)
        {
            if (_syncFieldsWorkerComplete != true)
            {
                _syncFieldsBgWorker.ReportProgress(e.ProgressPercentage, e.DisplayMessage);
            }
        }

        private void UpdateCustomFields_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // A missing or non-string message becomes an empty label text rather than null.
            string displayMessage = e.UserState as string;
            if (displayMessage == null)
                displayMessage = "";

            UpdateDisplay(e.ProgressPercentage, displayMessage);
        }

        /// <summary>
        /// Runs after DoWork returns: refreshes the start form's data views so they reflect the
        /// synced fields, then closes the dialog.
        /// </summary>
        private void UpdateCustomFields_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            // update main form
            Start.StartForm.UpdateDataViews();

            // close ui
            this.Close();
        }

        #endregion
    }
}
