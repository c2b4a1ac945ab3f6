using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Timers;
using PriraVik.Data.Database;
using System.ComponentModel;

namespace PriraVik.Data.Export
{
    /// <summary>
    /// Template for exporters that stage data into TableName via ScriptFile, write ExportQuery
    /// results to FilePath, and can delete the exported records. Subclasses supply the table,
    /// script, query and file type.
    /// </summary>
    public abstract class Exporter_TemplateExporter : IExporter
    {
        #region Variables
        //Export to CSV Variables
        private char? _quote;
        private string _filePath;

        private  ISqlConnectionProvider _connProvider;
        private string _displayStatus;
        private int _percentComplete;
        private bool _cancelled;
        private ExportParameters _exportParameters;

        private BackgroundWorker _exportWorker;
        private int _marqueeProgressUpdate;
        private System.Timers.Timer _marqueeTimer;
        #endregion

        #region Properties

        /// <summary>
        /// File type to export - found in FFTFileType
        /// </summary>
        public abstract FFTFileType FileType { get; }
        /// <summary>
        /// Temp table name to export to.
        /// </summary>
        public abstract string TableName { get; }
        /// <summary>
        /// Script file containing logic to pull appropriate data from the staging db to the export table for this filetype.
        /// </summary>
        public abstract string ScriptFile { get; }
        /// <summary>
        /// List of columns to skip while exporting
        /// </summary>
        public List<string> IgnoredColumns { get; set; }
        /// <summary>
        /// Query to export data to file from the temp table
        /// </summary>
        public abstract string ExportQuery { get; }


        #region Export to CSV Properties
        /// <summary>
        /// Character to enclose exported fields. 
        /// If a null value is supplied then the export will not attempt to 
        /// Surround the fields with an character.
        /// </summary>
        public char? Quote { get { return _quote; } set { _quote = value; } }
        /// <summary>
        /// Character to use as a deleimiter when exporting the data to
        /// ascii file.
        /// </summary>
        public char Delimiter { get; set; }
        /// <summary>
        /// Path to export file data to.
        /// </summary>
        public string FilePath { get { return _filePath; } set { _filePath = value; } }
        #endregion
        #region Export UI methods/async handlers
        /// <summary>
        /// Connection provider for executing all export queries
        /// </summary>
        public ISqlConnectionProvider ConnectionProvider { get { return _connProvider; } set { _connProvider = value; } }
     
        /// <summary>
        /// Current text for the user to see in the progress bar tied to this exporter.
        /// </summary>
        public string DisplayStatus { get { return _displayStatus; } }
        /// <summary>
        /// Percentage of the way through exporting. Goes from 0-100
        /// </summary>
        public int PercentComplete { get { return _percentComplete; } }
        /// <summary>
        /// Event raised when the percentage/status changes for the exporter
        /// </summary>
        public event EventHandler OnProgressChanged;
        /// <summary>
        /// Event raised when the the information has finished being exported to the temp table from the staging and user has specified to cancel the export.
        /// </summary>
        public event EventHandler OnExportCancelled;
        /// <summary>
        /// Event raised when the information has finished being exported to the temp table from the staging table.
        /// </summary>
        public event EventHandler OnExportComplete;

        public void BeginExport(ExportParameters exportParameters)
        {
            _exportParameters = exportParameters;
            _exportWorker = new BackgroundWorker();
            _exportWorker.DoWork += new DoWorkEventHandler(Export);
            _exportWorker.ProgressChanged += new ProgressChangedEventHandler(ExportProgressChanged);
            _exportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ExportComplete);
            _exportWorker.WorkerReportsProgress = true;
            _exportWorker.WorkerSupportsCancellation = true;
            // Reset so a new export does not inherit a cancel from the last run.
            _cancelled = false;
            _exportWorker.RunWorkerAsync();
        }
        /// <summary>
        /// Cancels the export of the information from the staging table to the temp table. Call this if you don't want to actually archive out the data, but just don't want to
        /// continue waiting for the export.
        /// </summary>
        public void CancelExport()
        {
            // The flag is only checked between steps and between rows, so a long SQL statement
            // still runs to its end first.
            _cancelled = true;
            _displayStatus = "Cancelling Export";
            // Throws if BeginExport was never called, because _exportWorker is still null.
            _exportWorker.ReportProgress(_percentComplete, _displayStatus);
        }

        private void ExportProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (OnProgressChanged != null)
                OnProgressChanged(this, null);
        }

        private void ExportComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // A cancelled run deletes any partly or fully written output file.
            if (_cancelled)
            {
                //Remove Temp file
                if (File.Exists(_filePath))
                    File.Delete(_filePath);

                if (OnExportCancelled != null)
                    OnExportCancelled(this, null);
            }
            else if (OnExportComplete != null)
                OnExportComplete(this, null);
        }
        #endregion

        #endregion

        #region ExportData Methods and Helpers
        /// <summary>
        /// Exports information from the staging db to the export table and then to the given file path.
        /// </summary>
        public void Export(object sender, DoWorkEventArgs e)
        {
            //Keep track of how long it takes to export this formatting.
            Stopwatch stopWatch = Stopwatch.StartNew();

            #region remove duplicated data from exportable staging tables
            // Duplicate removal is best effort. Any failure is swallowed so the export still goes
            // ahead.
            try
			{
				using (SqlConnection conn = ConnectionProvider.GetConnection())
				{
					conn.Open();
					DatabaseHelper.RunSQLStreamUsingConnection(DatabaseHelper.GetScriptStream("Utils.DELETE_DUPLICATES.sql"), conn);
				}
			}
			catch
			{

            }
			#endregion

            //Number of rows currently being worked on.
            int rowsToExport = 0;

            #region Pull out data from export staging, into the export table.
            //Open connection and transaction
            using (SqlConnection conn = ConnectionProvider.GetConnection())
            {
                conn.Open();
                // On failure the status text is set and the exception is rethrown.
                // BackgroundWorker then hands it to RunWorkerCompleted in e.Error, and the finish
                // steps below are skipped.
                try
                {
                    //Clean the export table before filling it
                    DatabaseHelper.CleanTable(conn, TableName);

                    //Show that we have moved on to exporting
                    _displayStatus = "Exporting Data to staging table (Could take a few minutes).";
                    _percentComplete = 0;
                    _exportWorker.ReportProgress(_percentComplete, _displayStatus);
                    StartMarqueeProgressUpdate();

                    //Get the where clause to filter out the unwanted data
                    string whereClause = this.BuildWhereClauseFromExportParameters(_exportParameters);

                    using (MemoryStream memStream = new MemoryStream())
                    {
                        //Copy the script into the memory stream, with the where clause
                        //(none when no filter is set) in place of its marker line
                        //Create a stream writer that will write into our new memory stream
                        StreamWriter swMemoryStream = new StreamWriter(memStream);

                        //Take the original script, open a stream for that
                        using (StreamReader srScript = new StreamReader(DatabaseHelper.GetScriptStream(this.ScriptFile)))
                        {
                            //While we aren't at the end of the file
                            while (!srScript.EndOfStream)
                            {
                                //read a line out of the original script that we need to run for export.
                                string line = srScript.ReadLine();
                                if (line != null)
                                {
                                    //If we've reached the part of the script that we need to add the where clause to...
                                    if (line.Contains("--[ADD WHERE CLAUSE HERE]"))
                                    {
                                        //Replace that line with the generated where clause 
                                        line = whereClause;
                                    }

                                    //Write the line to the memory stream
                                    swMemoryStream.WriteLine(line);
                                }
                            }

                            //Finish any writes that are left
                            swMemoryStream.Flush();
                        }

                        //Reset the memory stream
                        memStream.Position = 0;

                        //Run the SQL which exports the records to export tablee
                        DatabaseHelper.RunSQLStreamUsingConnection(memStream, conn);
                    }

                    StopMarqueeProgressUpdate();

                    //Return if cancelled
                    if (_cancelled)
                    {
                        _displayStatus = "Export Cancelled";
                        _exportWorker.ReportProgress(_percentComplete, _displayStatus);
                        // Returning here skips the delete and the log. ExportComplete then sees
                        // _cancelled and removes the file.
                        return;
                    }

                    //List of headers to export columns for
                    string[] headers = DatabaseHelper.GetExportHeadersForFileType(this.FileType);

                    //Breakout if no header information
                    if (headers.Length == 0)
                    {
                        _displayStatus = "Export Failed, No Matching Headers Found";
                        _exportWorker.ReportProgress(_percentComplete, _displayStatus);
                        // No headers means no columns to write. The export ends with this status,
                        // yet ExportComplete still raises OnExportComplete, since nothing set
                        // _cancelled.
                        return;
                    }

                    //Current count query to return from the export table to get some stats about how many rows we'll be exporting.
                    string countQuery = "SELECT COUNT(*) FROM " + this.TableName;

                    //Export query to run to pull data that has been exported from the staging table
                    string exportQuery = this.ExportQuery;

                    /* BEGIN EXPORT TO FILE METHOD */
                    //Create string builder to use for export
                    StringBuilder exportBuilder = new StringBuilder();

                    //Show we are exporting to file
                    _displayStatus = "Exporting Data " + countQuery + " records to file.";
                    _percentComplete = 1;
                    _exportWorker.ReportProgress(_percentComplete, _displayStatus);

                    //Export count placeholder
                    int exportCount = 0;
                    using (SqlCommand cmdCount = new SqlCommand(countQuery, conn))
                    {
                        //Get some export stats about the number of rows that we will be exporting.
                        int? rows = cmdCount.ExecuteScalar() as int?;
                        if (rows.HasValue && rows.HasValue)
                            rowsToExport = rows.Value;
                    }

                    //Calc number of rows in the table to display to the user every 1%
                    int onePercentCount = (int)(rowsToExport / 100.0);
                    if (onePercentCount == 0) onePercentCount = 1;

                    //Run the export query and write the results to the file.
                    using (SqlCommand cmd = new SqlCommand(exportQuery, conn))
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    using (FileStream fileStream = new FileStream(
                                                                    FilePath,
                                                                    FileMode.Create,
                                                                    FileAccess.Write,
                                                                    FileShare.None))
                    using (StreamWriter writer = new StreamWriter(
                                                                    fileStream,
                                                                    Encoding.ASCII,
                                                                    1024))
                    {
                        //Write out the headers to the file.  Surround the headers with the string quote if it isn't null.
                        for (int headerIndex = 0; headerIndex < headers.Length; headerIndex++)
                        {
                            // Without a quote character a leading space is still written, so
                            // unquoted fields begin with a blank.
                            if (this.Quote != null)
                                exportBuilder.Append(this.Quote.Value);
                            else
                                exportBuilder.Append(' ');

                            exportBuilder.Append(headers[headerIndex]);

                            if (this.Quote != null)
                                exportBuilder.Append(this.Quote.Value);

                            exportBuilder.Append(this.Delimiter);
                        }

                        //Remove the last trailing delimiter
                        exportBuilder.Remove(exportBuilder.Length - 1, 1);

                        //Insert a newline into the document
                        exportBuilder.AppendLine();

                        //Figure out the indexes to skip from ignored columns
                        List<int> skippedIndexes = this.GetSkippedIndexes(headers);

                        //For each of the rows that are from the result set
                        while (reader.Read())
                        {
                            int skipOffset = 0;
                            //For each of the columns in the current row
                            for (int readerIndex = 0; readerIndex < headers.Length; readerIndex++)
                            {
                                string exportValue = "";
                                if (skippedIndexes.Contains(readerIndex))
                                {
                                    skipOffset++;
                                }
                                else
                                {
                                    // Columns listed in IgnoredColumns are not in the reader's
                                    // result set, so the reader index is shifted back by the
                                    // number of skipped headers seen so far. With header 2
                                    // ignored, header 3 reads reader column 2. An ignored column
                                    // still writes an empty field, so each row keeps one field per
                                    // header.
                                    exportValue = !reader.IsDBNull(readerIndex - skipOffset) ? reader.GetValue(readerIndex - skipOffset).ToString() : "";
                                }

                                if (this.Quote != null)
                                    exportBuilder.Append(this.Quote.Value);
                                else
                                    exportBuilder.Append(' ');

                                exportBuilder.Append(exportValue);

                                if (this.Quote != null)
                                    exportBuilder.Append(this.Quote.Value);

                                exportBuilder.Append(this.Delimiter);
                            }

                            //Remove the last trailing delimiter from the row
                            exportBuilder.Remove(exportBuilder.Length - 1, 1);

                            //Insert a newline into the document
                            exportBuilder.AppendLine();

                            //Increment current export count
                            exportCount++;

                            //Return if cancelled.
                            if (_cancelled)
                            {
                                _displayStatus = "Export Cancelled";
                                _exportWorker.ReportProgress(_percentComplete, _displayStatus);
                                // Rows already flushed stay in the file until ExportComplete
                                // deletes it.
                                return;
                            }

                            //Write out to the export file every hundred rows.
                            if (exportCount % 100 == 0)
                            {
                                writer.Write(exportBuilder.ToString());
                                exportBuilder.Remove(0, exportBuilder.Length);
                                writer.Flush();
                            }

                            //Update percent complete every 1%
                            if (exportCount % onePercentCount == 0)
                            {
                                _displayStatus = "Exporting Data from staging to file.";
                                // Percent of rows written so far, e.g. 50 of 250 rows gives 20. If
                                // the count query returned nothing, rowsToExport is 0 and this
                                // yields a huge value or NaN cast to int.
                                _percentComplete = (int)(((double)exportCount / (double)rowsToExport) * 100);
                                _exportWorker.ReportProgress(_percentComplete, _displayStatus);
                            }
                        }
                        // Writes the rows left over from the last partial block of 100.
                        writer.Write(exportBuilder.ToString());
                        exportBuilder.Remove(0, exportBuilder.Length);
                        writer.Flush();
                    }
                    /* END EXPORT TO FILE METHOD */
                }
                catch (Exception)
                {
                    _displayStatus = "Problem Occurred. Stopping Export.";
                    throw;
                }
            }
            #endregion

            //Stop the stopwatch now that the export is complete
            stopWatch.Stop();

            #region Remove data from FB
            //If we are trying to remove data from FB, try to do so
            if (_exportParameters.DeleteData)
            {
                _percentComplete = 99;
                _displayStatus = "Removing Archived Records (Could take a few minutes).";
                _exportWorker.ReportProgress(_percentComplete, _displayStatus);

                //Open connection and transaction
                using (SqlConnection conn = _connProvider.GetConnection())
                {
                    conn.Open();
                    // ReadUncommitted applies to reads within this transaction. The deletes still
                    // take their own locks.
                    using (SqlTransaction tran = conn.BeginTransaction(IsolationLevel.ReadUncommitted))
                    using (SqlCommand cmd = new SqlCommand(this.BuildDeleteCommand(this.TableName), conn, tran))
                    {
                        //Run the master delete command
                        StartMarqueeProgressUpdate();
                        // Deletes the packages joined to the staging table, then the charges,
                        // billing groups, multiweights and invoices left without packages.
                        cmd.ExecuteNonQuery();
                        StopMarqueeProgressUpdate();

                        //Roll back if cancelled
                        if (_cancelled)
                        {
                            _displayStatus = "Export Cancelled. Restoring Database...";
                            _exportWorker.ReportProgress(_percentComplete, _displayStatus);
                            StartMarqueeProgressUpdate();
                            tran.Rollback(); //Transaction will not commit
                            StopMarqueeProgressUpdate();
                        }
                        else
                        {
                            //Give some status...
                            _displayStatus = "Preparing Table for Reporting (Could take a few minutes).";
                            _exportWorker.ReportProgress(_percentComplete, _displayStatus);

                            //Prepare table for reports
                            StartMarqueeProgressUpdate();
                            DatabaseHelper.RunSQLStreamUsingConnection(DatabaseHelper.GetScriptStream("Import.IMPORT_FBODATA.sql"), conn, tran);
                            StopMarqueeProgressUpdate();

                            //Roll back if cancelled
                            if (_cancelled)
                            {
                                _displayStatus = "Export Cancelled. Restoring Database...";
                                _exportWorker.ReportProgress(_percentComplete, _displayStatus);
                                StartMarqueeProgressUpdate();
                                tran.Rollback(); //Transaction will not commit
                                StopMarqueeProgressUpdate();
                            }
                            else
                            {
                                //Update fbo data flat with charges
                                StartMarqueeProgressUpdate();
                                UpdateDatabase.UpdateFBOFlatDataCharges(conn, tran);
                                StopMarqueeProgressUpdate();

                                //Roll back if cancelled.
                                if (_cancelled)
                                {
                                    _displayStatus = "Export Cancelled. Restoring Database...";
                                    _exportWorker.ReportProgress(_percentComplete, _displayStatus);
                                    StartMarqueeProgressUpdate();
                                    tran.Rollback(); //Transaction will not commit
                                    StopMarqueeProgressUpdate();
                                }
                                else
                                {
                                    tran.Commit();
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            _displayStatus = "Export Complete!";
            _percentComplete = 100;
            _exportWorker.ReportProgress(_percentComplete, _displayStatus);

            // The logged count is the staging table row count, not the number of rows written to
            // the file.
            LogExporterComplete(_connProvider, Path.GetFileName(FilePath), rowsToExport, _exportParameters.DeleteData);
        }

        /// <summary>
        /// Returns a list of indexes to skip for export based on IgnoredColumns
        /// </summary>
        private List<int> GetSkippedIndexes(string[] headers)
        {
            List<int> skippedIndexes = new List<int>();
            if (this.IgnoredColumns == null) return skippedIndexes;

            for (int i = 0; i < headers.Length; i++)
            {
                if (this.IgnoredColumns.Contains(headers[i]))
                    skippedIndexes.Add(i);
            }
            return skippedIndexes;
        }


        /// <summary>
        /// Logs the finished export to the database log table.
        /// </summary>
        private void LogExporterComplete(ISqlConnectionProvider connProvider, string fileName, int recordCount, bool didDelete)
        {
            //Created script that will create log history table if doesn't exist
            try
            {
                // Quotes and brackets are stripped because the name is formatted straight into the
                // SQL text below. It is cut to 255 characters, with the prefix included.
                fileName = (didDelete ? "ARCHIVED " : "EXPORTED ") + fileName.Replace("'", "").Replace("[", "").Replace("]", "").ToUpper();

                string cmdText = string.Format(@"INSERT INTO DB_LOG (
	LOG_TIME, OPERATION, OPERATION_COUNT,
	INVOICE_COUNT, MULTIWEIGHT_COUNT, 
	BILLING_GROUP_COUNT, BILLING_GROUP_CHARGES_COUNT, 
	PACKAGE_COUNT, PACKAGE_CHARGES_COUNT, 
	FBODATA_COUNT, FBODATAFLATCHARGES_COUNT
)
SELECT CAST(GETDATE() AS SMALLDATETIME), '{0}', {1},
	   (SELECT COUNT(*) FROM INVOICE), (SELECT COUNT(*) FROM MULTIWEIGHT),
	   (SELECT COUNT(*) FROM BILLING_GROUP), (SELECT COUNT(*) FROM BILLING_GROUP_CHARGES),
	   (SELECT COUNT(*) FROM PACKAGE), (SELECT COUNT(*) FROM PACKAGE_CHARGES),
	   (SELECT COUNT(*) FROM FBODATA), (SELECT COUNT(*) FROM FBODATAFLATCHARGES)",
                        fileName.Substring(0, Math.Min(fileName.Length, 255)), recordCount);

                using (SqlConnection conn = connProvider.GetConnection())
                {
                    conn.Open();
                    // Creates DB_LOG on first use, then the same command object runs the insert.
                    using (SqlCommand cmd = new SqlCommand(@"IF (SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'DB_LOG') < 1
BEGIN
	CREATE TABLE DB_LOG (
		DB_LOG_DB_ID INT IDENTITY,
		LOG_TIME SMALLDATETIME,
		OPERATION VARCHAR(256),
		OPERATION_COUNT INT,
		INVOICE_COUNT INT,
		MULTIWEIGHT_COUNT INT,
		BILLING_GROUP_COUNT INT,
		BILLING_GROUP_CHARGES_COUNT INT,
		PACKAGE_COUNT INT,
		PACKAGE_CHARGES_COUNT INT,
		FBODATA_COUNT INT,
		FBODATAFLATCHARGES_COUNT INT,
	)
END", conn))
                    {
                        //Run the create whille exists script
                        cmd.ExecuteNonQuery();

                        //Run the insertion
                        cmd.CommandText = cmdText;
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch
            {
                //Eat any exceptions - This shouldn't affect the users ability to archive.
            }
        }

        /// <summary>
        /// Builds the command that deletes the exported packages and then any charges, billing groups, multiweights
        /// and invoices left without packages.
        /// </summary>
        private string BuildDeleteCommand(string stagingTableName)
        {
            // Packages go first, since the orphan checks that follow count the packages that
            // remain. Billing group charges are checked against billing groups, so those must be
            // deleted before them.
            string query = @"DELETE P
FROM PACKAGE AS P
	JOIN " + stagingTableName + @"  AS S
		ON S.PACKAGE_DB_ID = P.PACKAGE_DB_ID

--Delete Package Charges
DELETE PC 
FROM PACKAGE_CHARGES AS PC
WHERE (SELECT COUNT(*)
	   FROM PACKAGE AS P
	   WHERE P.PACKAGE_DB_ID = PC.PACKAGE_DB_ID) < 1

--Delete Billing Group
DELETE B
FROM BILLING_GROUP AS B
WHERE ( SELECT COUNT(*)
		FROM PACKAGE AS P
		WHERE B.BILLING_GROUP_DB_ID = P.BILLING_GROUP_DB_ID) < 1

--Delete Billing Group Charges
DELETE BC
FROM BILLING_GROUP_CHARGES AS BC
WHERE ( SELECT COUNT(*)
        FROM BILLING_GROUP AS B
        WHERE BC.BILLING_GROUP_DB_ID = B.BILLING_GROUP_DB_ID) < 1

--Delete Multiweights without packages
DELETE M
FROM MULTIWEIGHT AS M
WHERE (SELECT COUNT(*)
	   FROM PACKAGE AS P
	   WHERE P.MULTIWEIGHT_DB_ID = M.MULTIWEIGHT_DB_ID) < 1

--Delete Invoices with no packages tied to them.
DELETE I
FROM INVOICE AS I
WHERE (SELECT COUNT(*)
	   FROM PACKAGE AS P
	   WHERE P.INVOICE_DB_ID = I.INVOICE_DB_ID) < 1";
            return query;
        }

        /// <summary>
        /// Builds a string from the export parameters that will be used in the export from staging to temp table. The method assumes that the staging 
        /// script has W1 tied to the package table, I tied to Invoice, and P tied to Package - After this method is ran.
        /// </summary>
        public virtual string BuildWhereClauseFromExportParameters(ExportParameters exportParameters)
        {
            StringBuilder whereClause = new StringBuilder();
            bool hasAppended = false;
            // Filters are ANDed in a fixed order. Returns null when none apply, which makes Export
            // drop the marker line of the staging script.
            whereClause.Append("WHERE\n");
            if (exportParameters.StartingInvoiceDate != null && exportParameters.StartingInvoiceDate != null)
            {

                // yyyyMMdd is read the same way by SQL Server in every language.
                whereClause.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "I.INVOICE_DATE >= '{0:yyyyMMdd}'\n", (DateTime)exportParameters.StartingInvoiceDate);

                hasAppended = true;
            }

            if (exportParameters.EndingInvoiceDate != null && exportParameters.EndingInvoiceDate != null)
            {
                if (hasAppended)
                    whereClause.Append("AND ");

                whereClause.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "I.INVOICE_DATE <= '{0:yyyyMMdd}'\n", (DateTime)exportParameters.EndingInvoiceDate);
                hasAppended = true;
            }

            if (exportParameters.AccountNumber != null)
            {
                if (hasAppended)
                    whereClause.Append("AND ");

                whereClause.AppendFormat("I.BILL_TO_ACCOUNT_NUMBER = '{0}'\n", EscapeSqlValue(exportParameters.AccountNumber));
                hasAppended = true;
            }

            if (exportParameters.InvoiceNumber != null)
            {
                if (hasAppended)
                    whereClause.Append("AND ");

                whereClause.AppendFormat("I.INVOICE_NUMBER = '{0}'\n", EscapeSqlValue(exportParameters.InvoiceNumber));
                hasAppended = true;
            }

            if (exportParameters.ServiceType != null)
            {
                if (hasAppended)
                    whereClause.Append("AND ");

                whereClause.AppendFormat("P.SERVICE_TYPE = '{0}'\n", EscapeSqlValue(exportParameters.ServiceType));
                hasAppended = true;
            }

            if (exportParameters.CustomerReferenceNotes != null)
            {
                if (hasAppended)
                    whereClause.Append("AND ");

                whereClause.AppendFormat("P.ORIGINAL_CUSTOMER_REFERENCE = '{0}'\n", EscapeSqlValue(exportParameters.CustomerReferenceNotes));
                hasAppended = true;
            }

            string whereClauseString = whereClause.ToString();
            if (whereClauseString == "WHERE\n")
                return null;

            return whereClauseString;
        }

        /// <summary>
        /// Escapes a value so it can be placed safely inside a quoted SQL string literal.
        /// </summary>
        private static string EscapeSqlValue(object value)
        {
            // Doubling single quotes keeps the value inside its quoted SQL literal. A null value
            // throws here.
            return value.ToString().Replace("'", "''");
        }
        #endregion

        #region Progress Bar/Marquee Update Methods
        /// <summary>
        /// Starts the progress update timer. This should be paired with a call to StopMarqueeProgressUpdate
        /// </summary>
        private void StartMarqueeProgressUpdate()
        {
            // Stops a running timer before starting a new one, so at most one timer reports at a
            // time.
            if (_marqueeTimer != null)
            {
                _marqueeTimer.Stop();
                _marqueeTimer = null;
            }

            _marqueeTimer = new System.Timers.Timer(1000); //1 Second update
            _marqueeProgressUpdate = 0;
            // This runs on a thread-pool thread. The progress value cycles 1..100 and then back to
            // 0 to animate an indeterminate wait.
            _marqueeTimer.Elapsed += (source, args) =>
            {
                _marqueeProgressUpdate++;
                if (_marqueeProgressUpdate > 100)
                {
                    _marqueeProgressUpdate = 0;
                }
                _percentComplete = _marqueeProgressUpdate;
                _exportWorker.ReportProgress(_percentComplete, _displayStatus);
            };
            _marqueeTimer.Start();
        }

        /// <summary>
        /// Stops progress update timer. This should be paired with a call to StartMarqueeProgressUpdate.
        /// </summary>
        private void StopMarqueeProgressUpdate()
        {
            // Throws if no timer was started. Every call must follow StartMarqueeProgressUpdate.
            _marqueeTimer.Stop();
            _marqueeTimer = null;

            // Leaves the progress at 100 after each waiting step. The file export resets it to 1
            // afterwards.
            _percentComplete = 100;
            _exportWorker.ReportProgress(_percentComplete, _displayStatus);
        }
        #endregion

    }
}
