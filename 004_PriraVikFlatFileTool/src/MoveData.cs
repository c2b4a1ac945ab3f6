using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PriraVik.Data;
using PriraVik.Data.Database;
using PriraVik.Data.FileHandling;
using PriraVik.Data.Helpers;
using PriraVik.FlatFileTool.CustomFields;
using Syncfusion.Windows.Forms;

namespace PriraVik.FlatFileTool
{
    /// <summary>
    /// Dialog that copies or moves invoice data from one connection to another through
    /// SimpleFFTMover, filtered by invoice date (an unticked date is open), account, invoice,
    /// service type and reference (empty is any).
    /// </summary>
    public class MoveData : Office2007Form
    {
        private BackgroundWorker worker;

        private ComboBox ComboBox_From;
        private ComboBox ComboBox_To;
        private RadioButton RadioButton_Move;
        private DateTimePicker DateTimePicker_Start;
        private DateTimePicker DateTimePicker_End;
        private TextBox TextBox_Account;
        private TextBox TextBox_Invoice;
        private TextBox TextBox_Service;
        private TextBox TextBox_Reference;
        private ProgressBar ProgressBar_Move;
        private Label Label_Status;
        private Button Button_Start;
        private Button Button_Close;

        public MoveData()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ComboBox_From.Items.AddRange(Program.Connections.ToArray());
            ComboBox_To.Items.AddRange(Program.Connections.ToArray());
            ComboBox_From.SelectedItem = Program.DefaultConnection;
            UpdateControls();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = worker != null;
            base.OnClosing(e);
        }

        private void UpdateControls()
        {
            bool idle = worker == null;
            foreach (Control control in Controls)
            {
                if (control != Button_Close && control != ProgressBar_Move && control != Label_Status)
                    control.Enabled = idle;
            }
            Button_Start.Enabled = idle && ComboBox_From.SelectedItem != null && ComboBox_To.SelectedItem != null && ComboBox_From.SelectedItem != ComboBox_To.SelectedItem;
            Button_Close.Text = idle ? "Close" : "Cancel";
        }

        private void Button_Start_Click(object sender, EventArgs e)
        {
            Connection from = (Connection)ComboBox_From.SelectedItem;
            Connection to = (Connection)ComboBox_To.SelectedItem;
            bool move = RadioButton_Move.Checked;
            DateTime start = DateTimePicker_Start.Value.Date, end = DateTimePicker_End.Value.Date;
            bool startNull = !DateTimePicker_Start.Checked, endNull = !DateTimePicker_End.Checked;
            string account = TextBox_Account.Text, invoice = TextBox_Invoice.Text, service = TextBox_Service.Text, reference = TextBox_Reference.Text;

            worker = new BackgroundWorker() { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            worker.DoWork += delegate(object s, DoWorkEventArgs args)
            {
                args.Result = new SimpleFFTMover().Move(from, to, move, start, startNull, end, endNull, account, invoice, service, reference, (BackgroundWorker)s);
            };
            worker.ProgressChanged += Worker_ProgressChanged;
            worker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs args) { Worker_Completed(args, from, to); };
            ProgressBar_Move.Value = 0;
            UpdateControls();
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// A percentage of -1 carries the phase the mover has reached.
        /// </summary>
        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage >= 0 && e.ProgressPercentage <= 100)
                ProgressBar_Move.Value = e.ProgressPercentage;
            if (e.UserState is Progress)
            {
                switch ((Progress)e.UserState)
                {
                    case Progress.PreppingForExport: Label_Status.Text = "Preparing..."; break;
                    case Progress.GatheringData: Label_Status.Text = "Gathering data..."; break;
                    case Progress.DeletingMovedData: Label_Status.Text = "Deleting moved data..."; break;
                    case Progress.Finished: ProgressBar_Move.Value = 100; Label_Status.Text = "Finished"; break;
                    default: Label_Status.Text = "Copying data..."; break;
                }
            }
        }

        /// <summary>
        /// Both databases' cached filter values are out of date afterwards, and the copied rows
        /// need their custom field values in the target.
        /// </summary>
        private void Worker_Completed(RunWorkerCompletedEventArgs e, Connection from, Connection to)
        {
            worker = null;
            DefaultValueFinder.ClearCache(from);
            DefaultValueFinder.ClearCache(to);
            if (e.Error != null)
                Label_Status.Text = "The data could not be moved: " + e.Error.Message;
            else if (!(bool)e.Result)
                Label_Status.Text = "Cancelled.";
            else
            {
                Label_Status.Text = "Complete.";
                try
                {
                    new SyncingCustomFields(new ConnectionISqlConnectionProviderAdapter(to), true).ShowDialog(this);
                }
                catch
                {
                    // The fields are synced again before the next report runs.
                }
            }
            UpdateControls();
        }

        private void Button_Close_Click(object sender, EventArgs e)
        {
            if (worker == null)
                Close();
            else
                worker.CancelAsync();
        }

        private void AddRow(string text, Control control, int y)
        {
            Controls.Add(new Label() { Text = text, Location = new Point(12, y + 3), AutoSize = true });
            control.Location = new Point(130, y);
            control.Width = 280;
            Controls.Add(control);
        }

        private void InitializeComponent()
        {
            ComboBox_From = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList };
            ComboBox_To = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList };
            ComboBox_From.SelectedIndexChanged += delegate { UpdateControls(); };
            ComboBox_To.SelectedIndexChanged += delegate { UpdateControls(); };
            RadioButton RadioButton_Copy = new RadioButton() { Text = "Copy", Checked = true, AutoSize = true };
            RadioButton_Move = new RadioButton() { Text = "Move (delete from the source)", Location = new Point(200, 66), AutoSize = true };
            DateTimePicker_Start = new DateTimePicker() { ShowCheckBox = true, Checked = false, Format = DateTimePickerFormat.Short };
            DateTimePicker_End = new DateTimePicker() { ShowCheckBox = true, Checked = false, Format = DateTimePickerFormat.Short };
            TextBox_Account = new TextBox();
            TextBox_Invoice = new TextBox();
            TextBox_Service = new TextBox();
            TextBox_Reference = new TextBox();
            AddRow("From Database:", ComboBox_From, 12);
            AddRow("To Database:", ComboBox_To, 39);
            AddRow("", RadioButton_Copy, 66);
            Controls.Add(RadioButton_Move);
            AddRow("Invoices From:", DateTimePicker_Start, 93);
            AddRow("Invoices To:", DateTimePicker_End, 120);
            AddRow("Account Number:", TextBox_Account, 147);
            AddRow("Invoice Number:", TextBox_Invoice, 174);
            AddRow("Service Type:", TextBox_Service, 201);
            AddRow("Reference:", TextBox_Reference, 228);
            RadioButton_Copy.Width = 60;

            ProgressBar_Move = new ProgressBar() { Location = new Point(12, 262), Size = new Size(398, 20) };
            Label_Status = new Label() { Location = new Point(12, 287), Size = new Size(398, 18) };
            Button_Start = new Button() { Text = "Start", Location = new Point(254, 310), Size = new Size(75, 23) };
            Button_Start.Click += Button_Start_Click;
            Button_Close = new Button() { Text = "Close", Location = new Point(335, 310), Size = new Size(75, 23) };
            Button_Close.Click += Button_Close_Click;

            this.ClientSize = new Size(422, 345);
            this.ColorScheme = Office2007Theme.Silver;
            this.Controls.AddRange(new Control[] { ProgressBar_Move, Label_Status, Button_Start, Button_Close });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Move Data";
            this.UseOffice2007SchemeBackColor = true;
        }
    }
}
