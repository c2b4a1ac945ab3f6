/*
 * Runs a batch import of the listed invoice files into the chosen database, one file at a time.
 * Each importer's completion, failure or cancel event starts the next step on the UI thread, so
 * the list, progress bar and status label are updated directly. The state field decides which
 * controls are enabled and whether the dialog may close. A failed file is marked and skipped, a
 * cancel stops the batch, and every run ends in FinishImport, which clears the value cache and
 * syncs the custom fields before the final state is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PriraVik.Data.Database;
using PriraVik.Data.Helpers;
using PriraVik.Data.Import;
using PriraVik.FlatFileTool.CustomFields;
using Syncfusion.Windows.Forms;

namespace PriraVik.FlatFileTool
{
    /// <summary>
    /// Dialog that imports invoice files into one connection, one file after another, each
    /// through the importer ImporterFactory picks for it. Afterwards the custom fields are brought
    /// up to date for the new rows.
    /// </summary>
    public class ImportData : Office2007Form
    {
        /// <summary>
        /// Importing and SyncingFields count as busy: they disable editing and block closing. The
        /// other states leave the dialog idle.
        /// </summary>
        private ImporterState state = ImporterState.JustOpened;
        private IImporter currentImporter;
        /// <summary>
        /// Index into ListView_Files of the file being imported. It starts at -1, so the first
        /// ImportNextFile call moves it to 0.
        /// </summary>
        private int currentFile;
        /// <summary>
        /// Set by any failed file during a run; FinishImport turns it into the Exception end state.
        /// </summary>
        private bool anyFileFailed;
        /// <summary>
        /// Fixed for the whole run when Import is clicked; FinishImport clears this connection's
        /// value cache and syncs its fields.
        /// </summary>
        private Connection connection;

        private ListView ListView_Files;
        private Button Button_AddFiles;
        private Button Button_RemoveFiles;
        private ComboBox ComboBox_Connection;
        private ProgressBar ProgressBar_File;
        private Label Label_Status;
        private Button Button_Import;
        private Button Button_Close;

        public ImportData()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ComboBox_Connection.Items.AddRange(Program.Connections.ToArray());
            ComboBox_Connection.SelectedItem = Program.DefaultConnection;
            UpdateControls();
        }

        /// <summary>
        /// The dialog stays open while files are imported or fields synced; cancel first.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = state == ImporterState.Importing || state == ImporterState.SyncingFields;
            base.OnClosing(e);
        }

        private void UpdateControls()
        {
            bool idle = state != ImporterState.Importing && state != ImporterState.SyncingFields;
            Button_AddFiles.Enabled = Button_RemoveFiles.Enabled = ComboBox_Connection.Enabled = idle;
            Button_Import.Enabled = idle && ListView_Files.Items.Count > 0 && ComboBox_Connection.SelectedItem != null;
            // Close stays usable during Importing, where it reads Cancel, and is disabled only
            // while fields sync.
            Button_Close.Enabled = state != ImporterState.SyncingFields;
            Button_Close.Text = state == ImporterState.Importing ? "Cancel" : "Close";
        }

        private void Button_AddFiles_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog() { Multiselect = true, Filter = "Invoice files (*.csv;*.txt)|*.csv;*.txt|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                foreach (string fileName in dialog.FileNames)
                    ListView_Files.Items.Add(new ListViewItem(new string[] { fileName, "Waiting" }));
            }
            UpdateControls();
        }

        private void Button_RemoveFiles_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in ListView_Files.SelectedItems)
                ListView_Files.Items.Remove(item);
            UpdateControls();
        }

        private void Button_Import_Click(object sender, EventArgs e)
        {
            connection = (Connection)ComboBox_Connection.SelectedItem;
            foreach (ListViewItem item in ListView_Files.Items)
                item.SubItems[1].Text = "Waiting";
            anyFileFailed = false;
            currentFile = -1;
            state = ImporterState.Importing;
            UpdateControls();
            ImportNextFile();
        }

        private void Button_Close_Click(object sender, EventArgs e)
        {
            // While importing, the button only asks the current importer to cancel. The dialog
            // closes on a later click, once the run has ended.
            if (state != ImporterState.Importing)
                Close();
            else if (currentImporter != null)
                currentImporter.CancelImport();
        }

        /// <summary>
        /// A file that cannot be imported is marked with its error and the next one is tried.
        /// </summary>
        private void ImportNextFile()
        {
            // Once the index passes the last item, the batch is done and FinishImport runs.
            currentFile++;
            if (currentFile >= ListView_Files.Items.Count)
            {
                FinishImport();
                return;
            }
            ListViewItem item = ListView_Files.Items[currentFile];
            ProgressBar_File.Value = 0;
            Label_Status.Text = "Importing " + item.Text;
            try
            {
                // If Build throws for this file, the file is marked failed and the batch moves on
                // without starting a worker.
                currentImporter = new ImporterFactory().Build(item.Text, new ConnectionISqlConnectionProviderAdapter(connection));
            }
            catch (Exception ex)
            {
                FileFailed(item, ex.Message);
                return;
            }
            item.SubItems[1].Text = "Importing";
            // These handlers continue the chain: complete and exception go on to the next file,
            // and cancelled ends the batch.
            currentImporter.OnProgressChanged += Importer_OnProgressChanged;
            currentImporter.OnImportComplete += Importer_OnImportComplete;
            currentImporter.OnImportException += Importer_OnImportException;
            currentImporter.OnImportCancelled += Importer_OnImportCancelled;
            currentImporter.BeginImport();
        }

        private void FileFailed(ListViewItem item, string message)
        {
            anyFileFailed = true;
            item.SubItems[1].Text = "Failed: " + message;
            MessageBox.Show(this, message, "Import Data", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // FileFailed and ImportNextFile call each other, so a run of files whose Build throws
            // is handled as nested calls, with one blocking message box per file.
            ImportNextFile();
        }

        private void Importer_OnProgressChanged(object sender, EventArgs e)
        {
            // ProgressBar.Value throws outside Minimum and Maximum, so the percent is clamped to 0
            // to 100. The base importer reports up to 98 while staging and 99 while moving rows.
            ProgressBar_File.Value = Math.Max(0, Math.Min(100, currentImporter.PercentComplete));
            Label_Status.Text = currentImporter.DisplayStatus;
            ListView_Files.Items[currentFile].SubItems[1].Text = ProgressBar_File.Value + "%";
        }

        private void Importer_OnImportComplete(object sender, EventArgs e)
        {
            ListView_Files.Items[currentFile].SubItems[1].Text = "Imported";
            ImportNextFile();
        }

        private void Importer_OnImportException(object sender, EventArgs e)
        {
            FileFailed(ListView_Files.Items[currentFile], currentImporter.ExceptionMessage);
        }

        private void Importer_OnImportCancelled(object sender, EventArgs e)
        {
            ListView_Files.Items[currentFile].SubItems[1].Text = "Cancelled";
            // Setting Cancelled here makes FinishImport keep it as the end state even if earlier
            // files failed. Files after this one stay Waiting.
            state = ImporterState.Cancelled;
            FinishImport();
        }

        /// <summary>
        /// New rows change the values the report parameters offer and need their custom field
        /// values, so the value cache is cleared and the custom fields are updated.
        /// </summary>
        private void FinishImport()
        {
            currentImporter = null;
            // Cancelled wins, then any failure, then success. With three files where the second
            // fails and the others import, the end state is Exception.
            ImporterState endState = state == ImporterState.Cancelled ? ImporterState.Cancelled : anyFileFailed ? ImporterState.Exception : ImporterState.Imported;
            // SyncingFields disables Close and blocks closing while the modal sync dialog is up;
            // the end state is set only after it returns.
            state = ImporterState.SyncingFields;
            UpdateControls();
            DefaultValueFinder.ClearCache(connection);
            try
            {
                new SyncingCustomFields(new ConnectionISqlConnectionProviderAdapter(connection), true).ShowDialog(this);
            }
            catch
            {
                // The fields are synced again before the next report runs.
            }
            state = endState;
            ProgressBar_File.Value = 0;
            Label_Status.Text = state == ImporterState.Cancelled ? "Import cancelled." : state == ImporterState.Exception ? "Import finished; some files failed (see the list)." : "Import complete.";
            UpdateControls();
        }

        private void InitializeComponent()
        {
            Label label_Files = new Label() { Text = "Files to import:", Location = new Point(12, 12), AutoSize = true };
            ListView_Files = new ListView() { Location = new Point(12, 30), Size = new Size(420, 170), View = View.Details, FullRowSelect = true };
            ListView_Files.Columns.Add("File", 280);
            ListView_Files.Columns.Add("Status", 130);
            Button_AddFiles = new Button() { Text = "Add Files...", Location = new Point(440, 30), Size = new Size(80, 23) };
            Button_AddFiles.Click += Button_AddFiles_Click;
            Button_RemoveFiles = new Button() { Text = "Remove", Location = new Point(440, 59), Size = new Size(80, 23) };
            Button_RemoveFiles.Click += Button_RemoveFiles_Click;
            Label label_Connection = new Label() { Text = "Database:", Location = new Point(12, 214), AutoSize = true };
            ComboBox_Connection = new ComboBox() { Location = new Point(80, 211), Size = new Size(352, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            ComboBox_Connection.SelectedIndexChanged += delegate { UpdateControls(); };
            ProgressBar_File = new ProgressBar() { Location = new Point(12, 242), Size = new Size(508, 20) };
            Label_Status = new Label() { Location = new Point(12, 267), Size = new Size(508, 18) };
            Button_Import = new Button() { Text = "Import", Location = new Point(364, 292), Size = new Size(75, 23) };
            Button_Import.Click += Button_Import_Click;
            Button_Close = new Button() { Text = "Close", Location = new Point(445, 292), Size = new Size(75, 23) };
            Button_Close.Click += Button_Close_Click;

            this.ClientSize = new Size(532, 327);
            this.ColorScheme = Office2007Theme.Silver;
            this.Controls.AddRange(new Control[] { label_Files, ListView_Files, Button_AddFiles, Button_RemoveFiles, label_Connection, ComboBox_Connection, ProgressBar_File, Label_Status, Button_Import, Button_Close });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Import Data";
            this.UseOffice2007SchemeBackColor = true;
        }
    }
}
