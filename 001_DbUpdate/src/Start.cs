/*
 * Lists each registered database connection with its version, lets the user tick the ones to bring
 * to the current version, and runs the update on a background worker. On load, Build compares each
 * connection's version with the target and known versions and colours and ticks the rows; those
 * colours then decide which rows can be ticked. The update button gathers the ticked connections,
 * and the worker's DoWork runs off the UI thread, sending log lines through ReportProgress so that
 * only UI-thread handlers touch the log box. The completion handler reads the shared error flag to
 * decide whether to exit or stay open for another try.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using PriraVik.Data.Database;

namespace DbUpdate
{
    public partial class Start : Form
    {
        private const string UPDATER = "PriraVikUpdater.exe";
        /// <summary>
        /// Version every database is brought to; rows already at it are shown silver and cannot be
        /// ticked.
        /// </summary>
        private string targetVersion;
        /// <summary>
        /// Versions the update can start from; a row whose version is not listed is shown red and
        /// left unticked.
        /// </summary>
        private string[] knownVersions;
        private List<Connection> _connectionsToUpdate;
        private BackgroundWorker _updateWorker;
        /// <summary>
        /// Written by the worker and by the completion handler; the completion handler runs after
        /// DoWork has returned, so it sees the worker's final value.
        /// </summary>
        private bool _errored = false;

        public Start()
        {
            InitializeComponent();
        }

        private void Start_Load(object sender, EventArgs e)
        {
            targetVersion = DatabaseVersion.Current;
            knownVersions = DatabaseVersion.KnownVersions;

            // Build depends on both values for its comparisons, so the application is asked to
            // exit when either one is missing.
            if (targetVersion == null || knownVersions == null)
            {
                MessageBox.Show(this, "Could not determine target database version or known database versions.\nPlease Contact Technical Support.");
                Application.Exit();
            }

            Build();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Are you sure?  If you do not update your databases, they may be unavailable to you.", "Are you sure?", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                Application.Exit();
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

        }

        private void UpdateButton_Click(object sender, EventArgs e)
        {
            // Ignores further clicks while an update is still running.
            if (_updateWorker != null && _updateWorker.IsBusy) return;
            LogBox.Visible = true;
            LogBox.Clear();
            // The log box sits at y=317, just below the 316-pixel client area, so the form is made
            // 500 high to show it.
            this.Height = 500;

            WriteLog("Starting Update");

            _connectionsToUpdate = new List<Connection>();

            // The list is copied here on the UI thread so the worker never reads the ListView; a
            // row maps to the first connection whose FriendlyName equals its first-column text.
            foreach (ListViewItem item in DbList.Items)
            {
                if (item.Checked)
                {
                    foreach (Connection connection in DbUpdate.Program.Connections)
                    {
                        if (item.Text == connection.FriendlyName)
                        {
                            _connectionsToUpdate.Add(connection);
                            break;
                        }
                    }
                }
            }

            // A new worker is made for each run. WorkerReportsProgress must be true, or the
            // ReportProgress call in SendWriteLog throws InvalidOperationException.
            _updateWorker = new BackgroundWorker();
            _updateWorker.DoWork += new DoWorkEventHandler(UpdateDatabases);
            _updateWorker.ProgressChanged += new ProgressChangedEventHandler(UpdateDatabasesProgressChanged);
            _updateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(UpdateDatabasesCompleted);
            _updateWorker.WorkerReportsProgress = true;
            _updateWorker.WorkerSupportsCancellation = true;
            _errored = false;
            _updateWorker.RunWorkerAsync();
        }

        public void UpdateDatabasesCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // e.Error is set only by an exception that escapes DoWork, such as one from saving the
            // connections; failures for a single database are caught in the loop and only set
            // _errored.
            if (e.Error != null)
            {
                _errored = true;
                WriteLog("Error: " + e.Error.Message);
            }
            WriteLog("Update Finished");

            if (!_errored)
            {
                MessageBox.Show(this, "Update Done! The updater will now exit.");
                Application.Exit();
            }
            else
            {
                MessageBox.Show(this, "There were errors during the update. Please review the log messages. You may wish to try to update the databases again, or you may need to contact Technical Support.");
            }
        }

        public void UpdateDatabasesProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // UserState carries the log text; the percentage is always 0 and is ignored.
            string userState = e.UserState as string;
            if (userState != null) WriteLog(userState);
        }

        public void UpdateDatabases(object sender, DoWorkEventArgs e)
        {
            _errored = false;
            foreach (Connection connection in _connectionsToUpdate)
            {
                SendWriteLog("Updating Database " + connection.FriendlyName + "...");

                if (connection != null)
                {
                    try
                    {
                        // Databases are updated one at a time; a failure is logged and the loop
                        // carries on with the remaining connections.
                        UpdateDatabase.BringToExpectedVersion(connection);
                    }
                    catch (Exception ex)
                    {
                        _errored = true;
                        SendWriteLog("Could not update database " + connection + ". Error: " + ex.Message);
                    }
                }
                SendWriteLog("Database " + connection.FriendlyName + " Updated.");
            }

            // Connections are saved once after the loop, whether or not any update failed.
            PriraVik.FlatFileTool.Program.SaveConnections(Program.Connections);
        }

        private void SendWriteLog(string msg)
        {
            // ReportProgress raises ProgressChanged on the thread that started the worker, so the
            // text reaches WriteLog on the UI thread.
            _updateWorker.ReportProgress(0, msg);
        }

        private void DbList_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Silver means already at the target and red means an unknown version; unticking here
            // keeps both kinds of row unselectable.
            if (e.Item.ForeColor == System.Drawing.Color.Silver || e.Item.ForeColor == System.Drawing.Color.Red)
            {
                e.Item.Checked = false;
            }
            CheckUpdateButton();
        }

        private void Build()
        {
            bool hasUnknownVersion = false;
            bool hasKnownVersion = false;

            // Rows are added in friendly-name order, and the update click matches rows back to
            // connections by that name.
            IEnumerable<Connection> orderedConnections = Program.Connections.OrderBy(connection => connection.FriendlyName);

            foreach (Connection connection in orderedConnections)
            {
                try
                {
                    // The version is read only when it is not already known; a failed check is
                    // ignored, so the version may stay null and the row then falls through to the
                    // red case.
                    if (connection.PriraVikDatabaseVersion == null) { try { connection.FullCheck(false); } catch { } }

                    string[] DbEntry = { connection.FriendlyName, connection.PriraVikDatabaseVersion };

                    ListViewItem li = new ListViewItem(DbEntry);
                    DbList.Items.Add(li);

                    li.UseItemStyleForSubItems = true;

                    // For example, with a target of 4.5, a database at 4.5 turns silver, one at a
                    // listed older version is ticked, and one at an unlisted version turns red.
                    if (connection.PriraVikDatabaseVersion == targetVersion)
                    {
                        //We are already up-to-date
                        li.Checked = false;
                        li.ForeColor = System.Drawing.Color.Silver;
                        continue;
                    }

                    //Is our Database at a known version?
                    bool knownCurrentVersion = false;

                    foreach (string knownVersion in knownVersions)
                    {
                        if (connection.PriraVikDatabaseVersion == knownVersion) { knownCurrentVersion = true; break; }
                    }

                    if (knownCurrentVersion)
                    {
                        hasKnownVersion = true;
                        li.Checked = true;
                    }
                    else
                    {
                        li.Checked = false;
                        li.ForeColor = System.Drawing.Color.Red;
                        hasUnknownVersion = true;
                    }
                }
                catch
                {
                    //Error looking up version. Connection Problem?
                }
            }

            // Enables the button if Build ticked any row.
            CheckUpdateButton();
            UpdateButton.Focus();

            // When no database is at a known older version there is nothing to update, so the
            // application exits without asking.
            if (!hasKnownVersion)
            {
                Application.Exit();
                return;
            }

            if (hasUnknownVersion)
            {
                MessageBox.Show(this, "At least one of your databases is of an unknown version.\n\nIt is possible that your software is out of date and another user updated the database to a newer version. You can update the other databases (if there are any)\n if you choose, but you may want to confirm that you are using the latest version of this software.");
            }
        }

        private void ShowErrorBox()
        {
            MessageBox.Show(this, "An error ocurred during update.  Review the log for details and try again.  If the problem persists, please contact Technical Support.");
        }

        private void WriteLog(string Message)
        {
            // Each entry is stamped with the short date and time and ends in CRLF so the multiline
            // box starts a new line.
            string logMessage = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + ": " + Message + "\r\n";

            LogBox.Text += logMessage;
            // Repaints at once so each new line shows without waiting for the message loop.
            this.Refresh();
        }

        private void CheckUpdateButton()
        {
            // The button is enabled as soon as any ticked row is found, and disabled only if none
            // are ticked.
            foreach (ListViewItem item in DbList.Items)
            {
                if (item.Checked)
                {
                    UpdateButton.Enabled = true;
                    return;
                }
            }

            UpdateButton.Enabled = false;
        }
    }
}
