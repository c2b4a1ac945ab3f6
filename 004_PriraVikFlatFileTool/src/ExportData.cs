/*
 * Exports FBOData rows from a chosen database connection to a delimited file, with optional
 * filters and an option to delete the exported rows. On load, the form lists only the connections
 * whose FBOData query succeeds and returns rows. It then fills the date pickers and the filter
 * drop-downs from the selected connection. The Export click maps the file-type index to an export
 * type and delimiter, and builds an exporter through ExporterFactory. It then wires the exporter's
 * progress, cancel and complete events and starts it with parameters read from the filters. While
 * an exporter is held, the same button cancels it, and completion or cancellation clears it and
 * closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;
using PriraVik.Data;
using PriraVik.Data.Database;
using PriraVik.Data.Helpers;
using PriraVik.Data.Export;
using PriraVik.FlatFileTool.Properties;


namespace PriraVik.FlatFileTool
{
	public class ExportData : Office2007Form
	{

		/// <summary>
		/// Read by worker_RunWorkerCompleted to pick the closing message; false gives "Export
		/// Finished".
		/// </summary>
		private bool cancelled = false;
		/// <summary>
		/// Non-null while an export runs. DoExport_Click uses it to tell a start click from a
		/// cancel click, and the progress handler reads PercentComplete and DisplayStatus from it.
		/// </summary>
		private IExporter _currentExporter = null;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ComboBox ConnectionList;
		private System.Windows.Forms.Button SelectFile;
		private System.Windows.Forms.TextBox ExportFilePath;
		private Syncfusion.Windows.Forms.Tools.ProgressBarAdv ProgressBar;
		private System.Windows.Forms.Button DoExport;
		private System.Windows.Forms.SaveFileDialog saveExportFile;
		private System.Windows.Forms.ComboBox FileType;
		private System.Windows.Forms.ComboBox ServiceType;
		private System.Windows.Forms.CheckBox RemoveData;
		private System.Windows.Forms.Label ExporterStatus;
		/// <summary>
		/// The new modifier hides the inherited Form.CancelButton property, so inside this class
		/// the name means this button field.
		/// </summary>
		private new System.Windows.Forms.Button CancelButton;
		private System.Windows.Forms.ComboBox ListBox_AccountNumber;
		private System.Windows.Forms.ComboBox ListBox_InvoiceNumber;
		private System.Windows.Forms.ComboBox ListBox_CustomerReferenceNotes;
		private Syncfusion.Windows.Forms.Tools.DateTimePickerAdv StartInvoiceDate;
		private Syncfusion.Windows.Forms.Tools.DateTimePickerAdv EndInvoiceDate;
		/// <summary>
		/// Overwritten from UserState in worker_ProgressChanged; starts as Complete.
		/// </summary>
		private Progress currentProgress = Progress.Complete;

		public ExportData()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			string query;
			int exportableDataCentricItemCount = 0;

			foreach (Connection connection in Program.Connections)
			{
				// Any exception from the query or the int cast leaves this connection out of the
				// list.
				try
				{
					// The inner TOP 5 caps the count at 5, so the query only tests whether FBOData
					// has rows without counting the whole table.
					query = "SELECT COUNT(*) FROM (SELECT TOP 5 * FROM FBOData) AS FAST_TMP";
					exportableDataCentricItemCount = (int)connection.ExecuteScalar(query);

					if (exportableDataCentricItemCount > 0)
					{

						ConnectionList.Items.Add(connection);

						if (connection.DefaultConnection)
						{
							ConnectionList.SelectedItem = connection;
						}
					}
				}
				catch { /* do nothing here, just let this connection skip the list */}
			}

			// Closing here ends the dialog before any filter values are loaded.
			if (ConnectionList.Items == null || ConnectionList.Items.Count == 0)
			{
				MessageBox.Show(this, "You do not have any database connections that have data available to export.  Please import data into at least one database connection before you attempt an export.");
				this.Close();
				return;
			}

			// Enabled depends on the total number of configured connections, not on how many
			// passed the check above.
			ConnectionList.Enabled = (Program.Connections.Count > 1);
			// If this leaves nothing selected, LoadDataParametersForSelectedConnection falls back
			// to the first listed connection.
			ConnectionList.SelectedItem = Program.DefaultConnection;

			LoadDataParametersForSelectedConnection();

		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing (e);
		}

		/// <summary>
		/// Refills the date pickers and the four filter lists from the selected connection; runs on
		/// load and on every connection change.
		/// </summary>
		private void LoadDataParametersForSelectedConnection()
		{
			if (ConnectionList.SelectedItem == null	&& ConnectionList.Items.Count > 0)
			{
				// The handler is detached while the first item is selected, so the change does not
				// re-enter this method and load everything twice.
				ConnectionList.SelectedIndexChanged -= new EventHandler(ConnectionList_SelectedIndexChanged);
				ConnectionList.SelectedItem = ConnectionList.Items[0];
				ConnectionList.SelectedIndexChanged += new EventHandler(ConnectionList_SelectedIndexChanged);
			}

			Connection currentConnection = (Connection)ConnectionList.SelectedItem;
			if (currentConnection == null) return;

			// A bound equal to FBODataView.NULL_DATETIME, compared through their string forms, is
			// shown as an empty picker instead of a date.
			MinMaxDate dateRange = DefaultValueFinder.FindMinMax(currentConnection, PriraVik.Data.DataView.FBODataView.INVOICE_DATE_COLUMN);

			if (dateRange.minDate.ToString().Equals(PriraVik.Data.DataView.FBODataView.NULL_DATETIME.ToString()))
				this.StartInvoiceDate.BindableValue = null;
			else
				this.StartInvoiceDate.Value = dateRange.minDate;

			if (dateRange.maxDate.ToString().Equals(PriraVik.Data.DataView.FBODataView.NULL_DATETIME.ToString()))
				this.EndInvoiceDate.BindableValue = null;
			else
				this.EndInvoiceDate.Value = dateRange.maxDate;

			List<Object> serviceTypes = DefaultValueFinder.FindDistinctValues(currentConnection, PriraVik.Data.DataView.FBODataView.SERVICE_TYPE_COLUMN);
			ServiceType.Items.Clear();
			// Each list starts with "Any" at index 0, which BuildExportParameters turns back into
			// no filter. Only string values are added, so null or non-string distinct values are
			// skipped.
			ServiceType.Items.Add("Any");
			this.ServiceType.SelectedIndex = 0;
			foreach (Object serviceType in serviceTypes)
			{
				string option = serviceType as string;
				if (option != null)
				{
					this.ServiceType.Items.Add(option);
				}
			}

			List<Object> acctNumbers = DefaultValueFinder.FindDistinctValues(currentConnection, PriraVik.Data.DataView.FBODataView.ACCOUNT_NUMBER_COLUMN);
			ListBox_AccountNumber.Items.Clear();
			ListBox_AccountNumber.Items.Add("Any");
			this.ListBox_AccountNumber.SelectedIndex = 0;
			foreach (Object acctNum in acctNumbers)
			{
				string option = acctNum as string;
				if (option != null)
				{
					this.ListBox_AccountNumber.Items.Add(option);
				}
			}

			List<Object> invNumbers = DefaultValueFinder.FindDistinctValues(currentConnection, PriraVik.Data.DataView.FBODataView.INVOICE_NUMBER_COLUMN);
			ListBox_InvoiceNumber.Items.Clear();
			ListBox_InvoiceNumber.Items.Add("Any");
			this.ListBox_InvoiceNumber.SelectedIndex = 0;
			foreach (Object invNumber in invNumbers)
			{
				string option = invNumber as string;
				if (option != null)
				{
					this.ListBox_InvoiceNumber.Items.Add(option);
				}
			}

			List<Object> crnoteValues = DefaultValueFinder.FindDistinctValues(currentConnection, PriraVik.Data.DataView.FBODataView.CUSTOMER_REFERENCE_NOTES_COLUMN);
			ListBox_CustomerReferenceNotes.Items.Clear();
			ListBox_CustomerReferenceNotes.Items.Add("Any");
			this.ListBox_CustomerReferenceNotes.SelectedIndex = 0;
			foreach (Object crnote in crnoteValues)
			{
				string option = crnote as string;
				if (option != null)
				{
					this.ListBox_CustomerReferenceNotes.Items.Add(option);
				}
			}
		}

		private void SelectFile_Click(object sender, System.EventArgs e) 
		{
			// ExportFilePath takes FileName whether the user confirms or cancels the dialog. After
			// a cancel it holds the last chosen name, at first export.csv.
			this.saveExportFile.ShowDialog(this);
			ExportFilePath.Text = this.saveExportFile.FileName;

			if (this.ExportFilePath.Text != null)
			{
				// Moving the caret to the end scrolls a long path so the file name stays visible.
				this.ExportFilePath.SelectionStart = this.ExportFilePath.Text.Length;
				this.ExportFilePath.ScrollToCaret();
			}
		    // Same rule as ExportFilePath_TextChanged: Export is enabled only while a path is
		    // present.
		    this.DoExport.Enabled = !String.IsNullOrEmpty(this.ExportFilePath.Text);
		}

		private void ExportFilePath_TextChanged(object sender, EventArgs e)
		{
			this.DoExport.Enabled = !String.IsNullOrEmpty(this.ExportFilePath.Text);
		}

		private void RemoveData_CheckedChanged(object sender, System.EventArgs e) 
		{
			if (RemoveData.Checked)
			{
				// Answering No unchecks the box, which raises this handler again with Checked
				// false, so no second prompt appears.
				if (MessageBox.Show(this, " Are you sure you want to archive? Remember, the data selected for export will be removed from the database and will not be available unless the file is imported back into the Flat File Tool again.\n\nIf you choose to Remove Data After Export, please choose the \"FFT Export Format (PriraVik Express / PriraVik Ground / PriraVik SmartPost)\" File Type option; this is the format that is compatible to re-import into the Flat File Tool.", "Are you sure?", System.Windows.Forms.MessageBoxButtons.YesNo) == DialogResult.No)
					RemoveData.Checked = false;
			}
		}

		private void ConnectionList_SelectedIndexChanged(object sender, System.EventArgs e) 
		{
			LoadDataParametersForSelectedConnection();
		}

		private void DoExport_Click(object sender, System.EventArgs e)
		{
			// A click while an export runs means Cancel, because the button text is switched
			// below. The form is then closed by exporter_OnExportCancelled.
			if (_currentExporter != null)
			{
				_currentExporter.CancelExport();
				return;
			}
			
			// disable UI

			ConnectionList.Enabled = false;
			StartInvoiceDate.Enabled = false;
			EndInvoiceDate.Enabled = false;
			ListBox_AccountNumber.Enabled = false;
			ListBox_InvoiceNumber.Enabled = false;
			ServiceType.Enabled = false;
			ListBox_CustomerReferenceNotes.Enabled = false;
			FileType.Enabled = false;
			ExportFilePath.Enabled = false;
			SelectFile.Enabled = false;
			RemoveData.Enabled = false;

			// determine which exporter to use

			FFTFileType exportType = FFTFileType.UNKNOWN;
			char delimeter = ',';
			char? textQualifier = '"';

			// The indexes follow the FileType item order in InitializeComponent. For example,
			// index 5 (SmartPost, semicolon) gives FBO_REPORT with ';'. An unmatched index such as
			// -1 leaves UNKNOWN with ','. The text qualifier is '"' in every case.
			if (FileType.SelectedIndex == 4)
			{ // FBO / FFT Format (Express / Ground), Semicolon
				exportType = FFTFileType.EDI_REPORT;
				delimeter = ';';
				textQualifier = '"';
			}
			else if (FileType.SelectedIndex == 0)
			{ // CSV / MS Excel Format (Express / Ground), Comma
				exportType = FFTFileType.EDI_REPORT;
				delimeter = ',';
				textQualifier = '"';
			}
			else if (FileType.SelectedIndex == 5)
			{ // FBO / FFT Format (SmartPost), Semicolon
				exportType = FFTFileType.FBO_REPORT;
				delimeter = ';';
				textQualifier = '"';
			}
			else if (FileType.SelectedIndex == 1)
			{ // CSV / MS Excel Format (SmartPost), Comma
				exportType = FFTFileType.FBO_REPORT;
				delimeter = ',';
				textQualifier = '"';
			}
			else if (FileType.SelectedIndex == 2)
			{ // EDI / CSV / MS Excel Format (Express / Ground), Comma
				exportType = FFTFileType.FSR_REPORT;
				delimeter = ',';
				textQualifier = '"';
			}
			else if (FileType.SelectedIndex == 3)
			{ // EDI / CSV / MS Excel Format (SmartPost), Comma
				exportType = FFTFileType.GSR_REPORT;
				delimeter = ',';
				textQualifier = '"';
			}
			else if (FileType.SelectedIndex == 6)
			{ // FFT Export Format
				exportType = FFTFileType.GSR_EXPORT;
				delimeter = ',';
				textQualifier = '"';
			}

			string exportUrl = ExportFilePath.Text;

			Connection currentConnection = (Connection)ConnectionList.SelectedItem;
			// The adapter wraps the chosen connection in the form the factory expects.
			ConnectionISqlConnectionProviderAdapter sqlAdapter = new ConnectionISqlConnectionProviderAdapter(currentConnection);
			
			ExporterFactory factory = new ExporterFactory();
			IExporter exporter = factory.Build(exportType, exportUrl, delimeter, textQualifier, sqlAdapter);
			// Stored before the events are wired, so the progress handler and a second click both
			// see it.
			_currentExporter = exporter;
			
			// initialize controls
			DoExport.Text = "Cancel";
			CancelButton.Visible = false;
			// With the control box and Cancel button hidden, the Export button (now "Cancel") is
			// the only way to stop.
			this.ControlBox = false;
			DoExport.Enabled = true;
			ExporterStatus.Visible = true;
			ProgressBar.Visible = true;
			// Repaints now so the changed controls show before BeginExport runs.
			this.Refresh();
			
			exporter.OnProgressChanged += new EventHandler(exporter_OnProgressChanged);
			exporter.OnExportCancelled += new EventHandler(exporter_OnExportCancelled);
			exporter.OnExportComplete += new EventHandler(exporter_OnExportComplete);

			// Filters are read after the controls are disabled, so the values cannot change
			// between reading and export.
			ExportParameters parameters = BuildExportParameters();
			
			exporter.BeginExport(parameters);
		}

		/// <summary>
		/// The two dates are always taken from the pickers. Each text filter stays null when its
		/// selection is missing, empty or "Any" in any letter case. For example, an account of
		/// "any" gives AccountNumber null, while "12345" gives "12345". DeleteData mirrors the
		/// archive checkbox.
		/// </summary>
		public ExportParameters BuildExportParameters()
		{
			ExportParameters parameters = new ExportParameters();
			parameters.StartingInvoiceDate = null;
			parameters.EndingInvoiceDate = null;
			parameters.AccountNumber = null;
			parameters.InvoiceNumber = null;
			parameters.ServiceType = null;
			parameters.CustomerReferenceNotes = null;

			DateTime startDate = StartInvoiceDate.Value;
			DateTime endDate = EndInvoiceDate.Value;
			string acctNumber = ListBox_AccountNumber.SelectedItem as string;
			string invNumber = ListBox_InvoiceNumber.SelectedItem as string;
			string serviceType = ServiceType.SelectedItem as string;
			string custRefNote = ListBox_CustomerReferenceNotes.SelectedItem as string; 

			parameters.StartingInvoiceDate = startDate;
			parameters.EndingInvoiceDate = endDate;
			if (acctNumber != null && acctNumber.Length > 0 && acctNumber.ToUpper() != "ANY")
				parameters.AccountNumber = acctNumber;
			if (invNumber != null && invNumber.Length > 0 && invNumber.ToUpper() != "ANY")
				parameters.InvoiceNumber = invNumber;
			if (serviceType != null && serviceType.Length > 0 && serviceType.ToUpper() != "ANY")
				parameters.ServiceType = serviceType;
			if (custRefNote != null && custRefNote.Length > 0 && custRefNote.ToUpper() != "ANY")
				parameters.CustomerReferenceNotes = custRefNote;
			
			parameters.DeleteData = RemoveData.Checked;

			return parameters;
		}

		private void exporter_OnProgressChanged(object sender, EventArgs e)
		{
			
			// Percentages outside 0 to 100 are not applied to the bar, but the status text is
			// still updated.
			if (_currentExporter.PercentComplete > -1
				&& _currentExporter.PercentComplete < 101)
			{
				ProgressBar.Value = _currentExporter.PercentComplete;
			}
			ExporterStatus.Text = _currentExporter.DisplayStatus;
			this.Refresh();
		}

		private void exporter_OnExportCancelled(object sender, EventArgs e)
		{
			MessageBox.Show(this, " Export Cancelled", "Export Cancelled", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			// Cleared before Close so no later click treats the finished exporter as running.
			_currentExporter = null;
			this.Close();
		}

		private void exporter_OnExportComplete(object sender, EventArgs e)
		{
			MessageBox.Show(this, " Export Complete!", "Export Complete", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			_currentExporter = null;
			this.Close();
		}

		/// <summary>
		/// Handles a BackgroundWorker completion: clears the cached filter values if data was
		/// removed, restores the idle UI, then reports the outcome and closes.
		/// </summary>
		private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			try 
			{
				// After an archiving export, the cached Find values for this connection no longer
				// match the data, so they are dropped; failures are ignored.
				if (RemoveData.Checked)
				{
					// Clear our cache of values for the Find menus...

					Connection connection = this.ConnectionList.SelectedItem as Connection;
					if (connection != null)
					{
						DefaultValueFinder.ClearCache(connection);
					}
				}
			}
			catch
			{
				// we considered displaying an error message if this fails, but this should be transparent to 
				// the end user...
			}
			
			// restore the UI

			DoExport.Text = "Export";
			CancelButton.Visible = true;
			// Restoring the control box gives the user a way to close the form again.
			this.ControlBox = true; // make sure they can exit out of the form
			DoExport.Enabled = true;
			ExporterStatus.Visible = false;
			ProgressBar.Visible = false;
			this.Refresh();

			bool result;
			try 
			{
				// If the worker failed, reading Result throws a TargetInvocationException whose
				// InnerException is the worker's error; that message is shown and the form stays
				// open.
				result = (bool)e.Result;
			}
			catch (Exception ex) 
			{
				MessageBox.Show(this, "An error occurred during export.  Please try again.  If it continues to fail, then please send the following error message to Technical Support.\n\n" + ex.InnerException.Message);
				return;
			}
			// Picks between the two closing messages from the cancelled flag.
			string finishDesc = this.cancelled ? "Export Cancelled" : "Export Finished";
			MessageBox.Show(this, finishDesc);
			this.Close();
		}

		private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e) 
		{
			
			// Same 0 to 100 guard as the exporter progress handler.
			if (e.ProgressPercentage > -1
				&& e.ProgressPercentage < 101)
			{
				ProgressBar.Value = e.ProgressPercentage;
			}

			string newStatus = null;
			if (e.UserState != null)
			{
				// UserState carries a Progress value. Cancelled and Error set no text, so the
				// status label is cleared.
				this.currentProgress = (Progress)e.UserState;
				
				switch (this.currentProgress)
				{
					case Progress.Cancelled : 
					case Progress.Error : break;
					case Progress.Starting : newStatus = "Prepping for export..."; break;
					case Progress.ExportingData : newStatus = "Exporting Data..."; break;
					// Export stays disabled while rows are deleted and is enabled again at
					// Complete.
					case Progress.DeletingExportedData : DoExport.Enabled = false; newStatus = "Deleting Exported Data"; break;
					case Progress.Complete : DoExport.Enabled = true; newStatus = "Finished"; break;
				}

			}
			ExporterStatus.Text = newStatus;
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void FileType_SelectedIndexChanged(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Disposes the designer container, which owns the components added to it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// The FileType item order here defines the index mapping in DoExport_Click. The
		/// ServiceType items set here are replaced by the connection's values at load.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.Label label_SelectDatabase;
			System.Windows.Forms.Label label_ExportFile;
			System.Windows.Forms.Label label_Instruction;
			System.Windows.Forms.Label label_FileType;
			System.Windows.Forms.Label label_StartingInvoiceDate;
			System.Windows.Forms.Label label_EndingInvoiceDate;
			System.Windows.Forms.Label label_AccountNumber;
			System.Windows.Forms.Label label_InvoiceNumber;
			System.Windows.Forms.Label label_ServiceType;
			System.Windows.Forms.Label label_CustomerRefNotes;
			System.Windows.Forms.Label label_ArchiveInstruction;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportData));
			this.ConnectionList = new System.Windows.Forms.ComboBox();
			this.SelectFile = new System.Windows.Forms.Button();
			this.ExportFilePath = new System.Windows.Forms.TextBox();
			this.ProgressBar = new Syncfusion.Windows.Forms.Tools.ProgressBarAdv();
			this.DoExport = new System.Windows.Forms.Button();
			this.saveExportFile = new System.Windows.Forms.SaveFileDialog();
			this.FileType = new System.Windows.Forms.ComboBox();
			this.ServiceType = new System.Windows.Forms.ComboBox();
			this.RemoveData = new System.Windows.Forms.CheckBox();
			this.ExporterStatus = new System.Windows.Forms.Label();
			this.CancelButton = new System.Windows.Forms.Button();
			this.ListBox_AccountNumber = new System.Windows.Forms.ComboBox();
			this.ListBox_InvoiceNumber = new System.Windows.Forms.ComboBox();
			this.ListBox_CustomerReferenceNotes = new System.Windows.Forms.ComboBox();
			this.StartInvoiceDate = new Syncfusion.Windows.Forms.Tools.DateTimePickerAdv();
			this.EndInvoiceDate = new Syncfusion.Windows.Forms.Tools.DateTimePickerAdv();
			label_SelectDatabase = new System.Windows.Forms.Label();
			label_ExportFile = new System.Windows.Forms.Label();
			label_Instruction = new System.Windows.Forms.Label();
			label_FileType = new System.Windows.Forms.Label();
			label_StartingInvoiceDate = new System.Windows.Forms.Label();
			label_EndingInvoiceDate = new System.Windows.Forms.Label();
			label_AccountNumber = new System.Windows.Forms.Label();
			label_InvoiceNumber = new System.Windows.Forms.Label();
			label_ServiceType = new System.Windows.Forms.Label();
			label_CustomerRefNotes = new System.Windows.Forms.Label();
			label_ArchiveInstruction = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.ProgressBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.StartInvoiceDate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.StartInvoiceDate.Calendar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.EndInvoiceDate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.EndInvoiceDate.Calendar)).BeginInit();
			this.SuspendLayout();
			// 
			// label_SelectDatabase
			// 
			label_SelectDatabase.AutoSize = true;
			label_SelectDatabase.BackColor = System.Drawing.Color.Transparent;
			label_SelectDatabase.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			label_SelectDatabase.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			label_SelectDatabase.Location = new System.Drawing.Point(72, 44);
			label_SelectDatabase.Name = "label_SelectDatabase";
			label_SelectDatabase.Size = new System.Drawing.Size(101, 14);
			label_SelectDatabase.TabIndex = 11;
			label_SelectDatabase.Text = "*Select Database:";
			// 
			// label_ExportFile
			// 
			label_ExportFile.AutoSize = true;
			label_ExportFile.BackColor = System.Drawing.Color.Transparent;
			label_ExportFile.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			label_ExportFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			label_ExportFile.Location = new System.Drawing.Point(102, 242);
			label_ExportFile.Name = "label_ExportFile";
			label_ExportFile.Size = new System.Drawing.Size(71, 14);
			label_ExportFile.TabIndex = 8;
			label_ExportFile.Text = "*Export File:";
			// 
			// label_Instruction
			// 
			label_Instruction.BackColor = System.Drawing.Color.Transparent;
			label_Instruction.Location = new System.Drawing.Point(12, 9);
			label_Instruction.Name = "label_Instruction";
			label_Instruction.Size = new System.Drawing.Size(540, 28);
			label_Instruction.TabIndex = 15;
			label_Instruction.Text = "Select any of the criteria listed below to filter your export file, or leave all fields blank to export all data contained in the database, for the connection you choose.";
			// 
			// label_FileType
			// 
			label_FileType.AutoSize = true;
			label_FileType.BackColor = System.Drawing.Color.Transparent;
			label_FileType.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			label_FileType.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			label_FileType.Location = new System.Drawing.Point(115, 216);
			label_FileType.Name = "label_FileType";
			label_FileType.Size = new System.Drawing.Size(58, 14);
			label_FileType.TabIndex = 16;
			label_FileType.Text = "File Type:";
			// 
			// label_StartingInvoiceDate
			// 
			label_StartingInvoiceDate.AutoSize = true;
			label_StartingInvoiceDate.BackColor = System.Drawing.Color.Transparent;
			label_StartingInvoiceDate.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			label_StartingInvoiceDate.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			label_StartingInvoiceDate.Location = new System.Drawing.Point(51, 69);
			label_StartingInvoiceDate.Name = "label_StartingInvoiceDate";
			label_StartingInvoiceDate.Size = new System.Drawing.Size(122, 14);
			label_StartingInvoiceDate.TabIndex = 19;
			label_StartingInvoiceDate.Text = "Starting Invoice Date:";
			// 
			// label_EndingInvoiceDate
			// 
			label_EndingInvoiceDate.AutoSize = true;
			label_EndingInvoiceDate.BackColor = System.Drawing.Color.Transparent;
			label_EndingInvoiceDate.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			label_EndingInvoiceDate.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			label_EndingInvoiceDate.Location = new System.Drawing.Point(57, 93);
			label_EndingInvoiceDate.Name = "label_EndingInvoiceDate";
			label_EndingInvoiceDate.Size = new System.Drawing.Size(116, 14);
			label_EndingInvoiceDate.TabIndex = 21;
			label_EndingInvoiceDate.Text = "Ending Invoice Date:";
			// 
			// label_AccountNumber
			// 
			label_AccountNumber.AutoSize = true;
			label_AccountNumber.BackColor = System.Drawing.Color.Transparent;
			label_AccountNumber.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			label_AccountNumber.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			label_AccountNumber.Location = new System.Drawing.Point(71, 119);
			label_AccountNumber.Name = "label_AccountNumber";
			label_AccountNumber.Size = new System.Drawing.Size(102, 14);
			label_AccountNumber.TabIndex = 22;
			label_AccountNumber.Text = "Account Number:";
			// 
			// label_InvoiceNumber
			// 
			label_InvoiceNumber.AutoSize = true;
			label_InvoiceNumber.BackColor = System.Drawing.Color.Transparent;
			label_InvoiceNumber.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			label_InvoiceNumber.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			label_InvoiceNumber.Location = new System.Drawing.Point(77, 144);
			label_InvoiceNumber.Name = "label_InvoiceNumber";
			label_InvoiceNumber.Size = new System.Drawing.Size(96, 14);
			label_InvoiceNumber.TabIndex = 23;
			label_InvoiceNumber.Text = "Invoice Number:";
			// 
			// label_ServiceType
			// 
			label_ServiceType.AutoSize = true;
			label_ServiceType.BackColor = System.Drawing.Color.Transparent;
			label_ServiceType.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			label_ServiceType.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			label_ServiceType.Location = new System.Drawing.Point(93, 168);
			label_ServiceType.Name = "label_ServiceType";
			label_ServiceType.Size = new System.Drawing.Size(80, 14);
			label_ServiceType.TabIndex = 24;
			label_ServiceType.Text = "Service Type:";
			// 
			// label_CustomerRefNotes
			// 
			label_CustomerRefNotes.AutoSize = true;
			label_CustomerRefNotes.BackColor = System.Drawing.Color.Transparent;
			label_CustomerRefNotes.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			label_CustomerRefNotes.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			label_CustomerRefNotes.Location = new System.Drawing.Point(12, 193);
			label_CustomerRefNotes.Name = "label_CustomerRefNotes";
			label_CustomerRefNotes.Size = new System.Drawing.Size(161, 14);
			label_CustomerRefNotes.TabIndex = 25;
			label_CustomerRefNotes.Text = "Customer Reference Notes:";
			// 
			// label_ArchiveInstruction
			// 
			label_ArchiveInstruction.BackColor = System.Drawing.Color.Transparent;
			label_ArchiveInstruction.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			label_ArchiveInstruction.Location = new System.Drawing.Point(105, 267);
			label_ArchiveInstruction.Name = "label_ArchiveInstruction";
			label_ArchiveInstruction.Size = new System.Drawing.Size(351, 56);
			label_ArchiveInstruction.TabIndex = 30;
			label_ArchiveInstruction.Text = resources.GetString("label_ArchiveInstruction.Text");
			// 
			// ConnectionList
			// 
			this.ConnectionList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ConnectionList.FormattingEnabled = true;
			this.ConnectionList.Location = new System.Drawing.Point(179, 41);
			this.ConnectionList.Name = "ConnectionList";
			this.ConnectionList.Size = new System.Drawing.Size(181, 21);
			this.ConnectionList.TabIndex = 12;
			this.ConnectionList.SelectedIndexChanged += new System.EventHandler(this.ConnectionList_SelectedIndexChanged);
			// 
			// SelectFile
			// 
			this.SelectFile.Image = global::PriraVik.FlatFileTool.Properties.Resources.Folder_Open;
			this.SelectFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.SelectFile.Location = new System.Drawing.Point(432, 239);
			this.SelectFile.Name = "SelectFile";
			this.SelectFile.Size = new System.Drawing.Size(24, 22);
			this.SelectFile.TabIndex = 10;
			this.SelectFile.UseVisualStyleBackColor = true;
			this.SelectFile.Click += new System.EventHandler(this.SelectFile_Click);
			// 
			// ExportFilePath
			// 
			this.ExportFilePath.Location = new System.Drawing.Point(179, 239);
			this.ExportFilePath.Name = "ExportFilePath";
			this.ExportFilePath.Size = new System.Drawing.Size(247, 20);
			this.ExportFilePath.TabIndex = 9;
			this.ExportFilePath.TextChanged += new System.EventHandler(this.ExportFilePath_TextChanged);
			// 
			// ProgressBar
			// 
			this.ProgressBar.BackColor = System.Drawing.Color.Transparent;
			this.ProgressBar.BackGradientEndColor = System.Drawing.Color.White;
			this.ProgressBar.BackGradientStartColor = System.Drawing.Color.LightGray;
			this.ProgressBar.BackMultipleColors = new System.Drawing.Color[0];
			this.ProgressBar.BackSegments = false;
			this.ProgressBar.BackTubeEndColor = System.Drawing.Color.White;
			this.ProgressBar.BackTubeStartColor = System.Drawing.Color.LightGray;
			this.ProgressBar.Border3DStyle = System.Windows.Forms.Border3DStyle.Flat;
			this.ProgressBar.BorderColor = System.Drawing.Color.Black;
			this.ProgressBar.CustomWaitingRender = false;
			this.ProgressBar.FontColor = System.Drawing.Color.Black;
			this.ProgressBar.ForeColor = System.Drawing.Color.LightSteelBlue;
			this.ProgressBar.ForegroundImage = null;
			this.ProgressBar.GradientEndColor = System.Drawing.Color.Lime;
			this.ProgressBar.GradientStartColor = System.Drawing.Color.Red;
			this.ProgressBar.Location = new System.Drawing.Point(15, 355);
			this.ProgressBar.MultipleColors = new System.Drawing.Color[0];
			this.ProgressBar.Name = "ProgressBar";
			this.ProgressBar.SegmentWidth = 8;
			this.ProgressBar.Size = new System.Drawing.Size(466, 23);
			this.ProgressBar.TabIndex = 14;
			this.ProgressBar.TextAlignment = Syncfusion.Windows.Forms.Tools.TextAlignment.Center;
			this.ProgressBar.TextShadow = false;
			this.ProgressBar.ThemesEnabled = false;
			this.ProgressBar.TubeEndColor = System.Drawing.Color.Black;
			this.ProgressBar.TubeStartColor = System.Drawing.Color.Red;
			this.ProgressBar.Value = 0;
			this.ProgressBar.Visible = false;
			this.ProgressBar.WaitingGradientWidth = 400;
			// 
			// DoExport
			// 
			this.DoExport.Enabled = false;
			this.DoExport.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.DoExport.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.DoExport.Location = new System.Drawing.Point(487, 355);
			this.DoExport.Name = "DoExport";
			this.DoExport.Size = new System.Drawing.Size(75, 23);
			this.DoExport.TabIndex = 13;
			this.DoExport.Text = "Export";
			this.DoExport.UseVisualStyleBackColor = true;
			this.DoExport.Click += new System.EventHandler(this.DoExport_Click);
			// 
			// saveExportFile
			// 
			this.saveExportFile.FileName = "export.csv";
			this.saveExportFile.Filter = "Data Files|*.csv;*.txt|All Files|*.*";
			// 
			// FileType
			// 
			this.FileType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.FileType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.FileType.FormattingEnabled = true;
			this.FileType.Items.AddRange(new object[] {
			"CSV / MS Excel Format (PriraVik Express / PriraVik Ground) (Comma Delimited)",
			"CSV / MS Excel Format (PriraVik SmartPost) (Comma Delimited)",
			"EDI / CSV / MS Excel Format (PriraVik Express / PriraVik Ground) (Comma Delimited)",
			"EDI / CSV / MS Excel Format (PriraVik SmartPost) (Comma Delimited)",
			"FBO / FFT Format (PriraVik Express / PriraVik Ground) (Semicolon Delimited)",
			"FBO / FFT Format (PriraVik SmartPost) (Semicolon Delimited)",
			"FFT Export Format (PriraVik Express / PriraVik Ground / PriraVik SmartPost)"});
			this.FileType.Location = new System.Drawing.Point(179, 213);
			this.FileType.Name = "FileType";
			this.FileType.Size = new System.Drawing.Size(383, 21);
			this.FileType.TabIndex = 17;
			this.FileType.Text = "CSV / MS Excel Format (PriraVik Express / PriraVik Ground) (Comma Delimited)";
			this.FileType.SelectedIndexChanged += new System.EventHandler(this.FileType_SelectedIndexChanged);
			// 
			// ServiceType
			// 
			this.ServiceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ServiceType.FormattingEnabled = true;
			this.ServiceType.Items.AddRange(new object[] {
			"FBO Format (Semicolon Delimited)",
			"Comma Delimited"});
			this.ServiceType.Location = new System.Drawing.Point(179, 165);
			this.ServiceType.Name = "ServiceType";
			this.ServiceType.Size = new System.Drawing.Size(217, 21);
			this.ServiceType.TabIndex = 29;
			// 
			// RemoveData
			// 
			this.RemoveData.AutoSize = true;
			this.RemoveData.BackColor = System.Drawing.Color.Transparent;
			this.RemoveData.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.RemoveData.Location = new System.Drawing.Point(163, 326);
			this.RemoveData.Name = "RemoveData";
			this.RemoveData.Size = new System.Drawing.Size(218, 18);
			this.RemoveData.TabIndex = 31;
			this.RemoveData.Text = "Archive - Remove Data After Export";
			this.RemoveData.UseVisualStyleBackColor = false;
			this.RemoveData.CheckedChanged += new System.EventHandler(this.RemoveData_CheckedChanged);
			// 
			// ExporterStatus
			// 
			this.ExporterStatus.AutoSize = true;
			this.ExporterStatus.BackColor = System.Drawing.Color.Transparent;
			this.ExporterStatus.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ExporterStatus.Location = new System.Drawing.Point(12, 381);
			this.ExporterStatus.Name = "ExporterStatus";
			this.ExporterStatus.Size = new System.Drawing.Size(79, 13);
			this.ExporterStatus.TabIndex = 32;
			this.ExporterStatus.Text = "Export Status...";
			this.ExporterStatus.Visible = false;
			// 
			// CancelButton
			// 
			this.CancelButton.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.CancelButton.Location = new System.Drawing.Point(12, 355);
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.Size = new System.Drawing.Size(75, 23);
			this.CancelButton.TabIndex = 33;
			this.CancelButton.Text = "Cancel";
			this.CancelButton.UseVisualStyleBackColor = true;
			this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// ListBox_AccountNumber
			// 
			this.ListBox_AccountNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ListBox_AccountNumber.FormattingEnabled = true;
			this.ListBox_AccountNumber.Location = new System.Drawing.Point(179, 116);
			this.ListBox_AccountNumber.Name = "ListBox_AccountNumber";
			this.ListBox_AccountNumber.Size = new System.Drawing.Size(181, 21);
			this.ListBox_AccountNumber.TabIndex = 34;
			// 
			// ListBox_InvoiceNumber
			// 
			this.ListBox_InvoiceNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ListBox_InvoiceNumber.FormattingEnabled = true;
			this.ListBox_InvoiceNumber.Location = new System.Drawing.Point(179, 141);
			this.ListBox_InvoiceNumber.Name = "ListBox_InvoiceNumber";
			this.ListBox_InvoiceNumber.Size = new System.Drawing.Size(181, 21);
			this.ListBox_InvoiceNumber.TabIndex = 35;
			// 
			// ListBox_CustomerReferenceNotes
			// 
			this.ListBox_CustomerReferenceNotes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ListBox_CustomerReferenceNotes.FormattingEnabled = true;
			this.ListBox_CustomerReferenceNotes.Location = new System.Drawing.Point(179, 190);
			this.ListBox_CustomerReferenceNotes.Name = "ListBox_CustomerReferenceNotes";
			this.ListBox_CustomerReferenceNotes.Size = new System.Drawing.Size(217, 21);
			this.ListBox_CustomerReferenceNotes.TabIndex = 36;
			// 
			// StartInvoiceDate
			// 
			this.StartInvoiceDate.Calendar.AllowMultipleSelection = false;
			this.StartInvoiceDate.Calendar.Culture = new System.Globalization.CultureInfo("en-US");
			this.StartInvoiceDate.Calendar.DaysFont = new System.Drawing.Font("Verdana", 8F);
			this.StartInvoiceDate.Calendar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.StartInvoiceDate.Calendar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.StartInvoiceDate.Calendar.ForeColor = System.Drawing.SystemColors.ControlText;
			this.StartInvoiceDate.Calendar.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.StartInvoiceDate.Calendar.Location = new System.Drawing.Point(0, 0);
			this.StartInvoiceDate.Calendar.Name = "monthCalendar";
			this.StartInvoiceDate.Calendar.Office2007Theme = Syncfusion.Windows.Forms.Office2007Theme.Silver;
			this.StartInvoiceDate.Calendar.SelectedDates = new System.DateTime[0];
			this.StartInvoiceDate.Calendar.Size = new System.Drawing.Size(206, 174);
			this.StartInvoiceDate.Calendar.SizeToFit = true;
			this.StartInvoiceDate.Calendar.Style = Syncfusion.Windows.Forms.VisualStyle.Default;
			this.StartInvoiceDate.Calendar.TabIndex = 0;
			this.StartInvoiceDate.Calendar.WeekFont = new System.Drawing.Font("Verdana", 8F);
			this.StartInvoiceDate.Calendar.WeekInterior = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.Vertical, System.Drawing.Color.PeachPuff, System.Drawing.Color.AntiqueWhite);
			// 
			// 
			// 
			this.StartInvoiceDate.Calendar.NoneButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2007;
			this.StartInvoiceDate.Calendar.NoneButton.Location = new System.Drawing.Point(134, 0);
			this.StartInvoiceDate.Calendar.NoneButton.Office2007ColorScheme = Syncfusion.Windows.Forms.Office2007Theme.Silver;
			this.StartInvoiceDate.Calendar.NoneButton.Size = new System.Drawing.Size(72, 20);
			this.StartInvoiceDate.Calendar.NoneButton.Text = "None";
			this.StartInvoiceDate.Calendar.NoneButton.UseVisualStyle = false;
			// 
			// 
			// 
			this.StartInvoiceDate.Calendar.TodayButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2007;
			this.StartInvoiceDate.Calendar.TodayButton.Location = new System.Drawing.Point(0, 0);
			this.StartInvoiceDate.Calendar.TodayButton.Office2007ColorScheme = Syncfusion.Windows.Forms.Office2007Theme.Silver;
			this.StartInvoiceDate.Calendar.TodayButton.Size = new System.Drawing.Size(134, 20);
			this.StartInvoiceDate.Calendar.TodayButton.Text = "Today";
			this.StartInvoiceDate.Calendar.TodayButton.UseVisualStyle = false;
			this.StartInvoiceDate.DropDownImage = null;
			this.StartInvoiceDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.StartInvoiceDate.Location = new System.Drawing.Point(179, 66);
			this.StartInvoiceDate.MinValue = new System.DateTime(0L);
			this.StartInvoiceDate.Name = "StartInvoiceDate";
			this.StartInvoiceDate.Office2007Theme = Syncfusion.Windows.Forms.Office2007Theme.Silver;
			this.StartInvoiceDate.ShowCheckBox = false;
			this.StartInvoiceDate.Size = new System.Drawing.Size(138, 20);
			this.StartInvoiceDate.TabIndex = 39;
			this.StartInvoiceDate.Value = new System.DateTime(2008, 10, 6, 10, 58, 1, 271);
			// 
			// EndInvoiceDate
			// 
			this.EndInvoiceDate.Calendar.AllowMultipleSelection = false;
			this.EndInvoiceDate.Calendar.Culture = new System.Globalization.CultureInfo("en-US");
			this.EndInvoiceDate.Calendar.DaysFont = new System.Drawing.Font("Verdana", 8F);
			this.EndInvoiceDate.Calendar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.EndInvoiceDate.Calendar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.EndInvoiceDate.Calendar.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.EndInvoiceDate.Calendar.Location = new System.Drawing.Point(0, 0);
			this.EndInvoiceDate.Calendar.Name = "monthCalendar";
			this.EndInvoiceDate.Calendar.Office2007Theme = Syncfusion.Windows.Forms.Office2007Theme.Silver;
			this.EndInvoiceDate.Calendar.SelectedDates = new System.DateTime[0];
			this.EndInvoiceDate.Calendar.Size = new System.Drawing.Size(206, 174);
			this.EndInvoiceDate.Calendar.SizeToFit = true;
			this.EndInvoiceDate.Calendar.Style = Syncfusion.Windows.Forms.VisualStyle.Default;
			this.EndInvoiceDate.Calendar.TabIndex = 0;
			this.EndInvoiceDate.Calendar.WeekFont = new System.Drawing.Font("Verdana", 8F);
			this.EndInvoiceDate.Calendar.WeekInterior = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.Vertical, System.Drawing.Color.PeachPuff, System.Drawing.Color.AntiqueWhite);
			// 
			// 
			// 
			this.EndInvoiceDate.Calendar.NoneButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2007;
			this.EndInvoiceDate.Calendar.NoneButton.Location = new System.Drawing.Point(134, 0);
			this.EndInvoiceDate.Calendar.NoneButton.Office2007ColorScheme = Syncfusion.Windows.Forms.Office2007Theme.Silver;
			this.EndInvoiceDate.Calendar.NoneButton.Size = new System.Drawing.Size(72, 20);
			this.EndInvoiceDate.Calendar.NoneButton.Text = "None";
			// 
			// 
			// 
			this.EndInvoiceDate.Calendar.TodayButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2007;
			this.EndInvoiceDate.Calendar.TodayButton.Location = new System.Drawing.Point(0, 0);
			this.EndInvoiceDate.Calendar.TodayButton.Office2007ColorScheme = Syncfusion.Windows.Forms.Office2007Theme.Silver;
			this.EndInvoiceDate.Calendar.TodayButton.Size = new System.Drawing.Size(134, 20);
			this.EndInvoiceDate.Calendar.TodayButton.Text = "Today";
			this.EndInvoiceDate.DropDownImage = null;
			this.EndInvoiceDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.EndInvoiceDate.Location = new System.Drawing.Point(179, 90);
			this.EndInvoiceDate.MinValue = new System.DateTime(0L);
			this.EndInvoiceDate.Name = "EndInvoiceDate";
			this.EndInvoiceDate.Office2007Theme = Syncfusion.Windows.Forms.Office2007Theme.Silver;
			this.EndInvoiceDate.ShowCheckBox = false;
			this.EndInvoiceDate.Size = new System.Drawing.Size(138, 20);
			this.EndInvoiceDate.TabIndex = 40;
			this.EndInvoiceDate.Value = new System.DateTime(2008, 10, 6, 11, 1, 33, 68);
			// 
			// ExportData
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(574, 396);
			this.ColorScheme = Syncfusion.Windows.Forms.Office2007Theme.Silver;
			this.Controls.Add(this.EndInvoiceDate);
			this.Controls.Add(this.StartInvoiceDate);
			this.Controls.Add(this.ListBox_CustomerReferenceNotes);
			this.Controls.Add(this.ListBox_InvoiceNumber);
			this.Controls.Add(this.ListBox_AccountNumber);
			this.Controls.Add(this.CancelButton);
			this.Controls.Add(this.ExporterStatus);
			this.Controls.Add(this.RemoveData);
			this.Controls.Add(label_ArchiveInstruction);
			this.Controls.Add(this.ServiceType);
			this.Controls.Add(label_CustomerRefNotes);
			this.Controls.Add(label_ServiceType);
			this.Controls.Add(label_InvoiceNumber);
			this.Controls.Add(label_AccountNumber);
			this.Controls.Add(label_EndingInvoiceDate);
			this.Controls.Add(label_StartingInvoiceDate);
			this.Controls.Add(this.FileType);
			this.Controls.Add(label_FileType);
			this.Controls.Add(label_Instruction);
			this.Controls.Add(this.ProgressBar);
			this.Controls.Add(this.DoExport);
			this.Controls.Add(this.ConnectionList);
			this.Controls.Add(label_SelectDatabase);
			this.Controls.Add(this.SelectFile);
			this.Controls.Add(this.ExportFilePath);
			this.Controls.Add(label_ExportFile);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExportData";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Export Data";
			this.UseOffice2007SchemeBackColor = true;
			((System.ComponentModel.ISupportInitialize)(this.ProgressBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.StartInvoiceDate.Calendar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.StartInvoiceDate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.EndInvoiceDate.Calendar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.EndInvoiceDate)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

	}
}
