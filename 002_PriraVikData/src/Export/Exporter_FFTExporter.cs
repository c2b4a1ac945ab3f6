/*
 * Exports invoice data from SQL Server to a delimited text file on a BackgroundWorker, and can
 * then delete the exported rows. BeginExport stores the ExportParameters and starts the worker,
 * whose DoWork handler passes the stored settings into the long Export overload. That method
 * writes a file header and then takes six tables in turn: it counts the matching rows, reads them,
 * and hands each reader to Write. Write emits a label, a column-name line and one line per row,
 * and maps its progress into a fixed percent band. After the file closes, ClearRecordsFromDB may
 * delete the same rows in one transaction. CancelExport only sets a flag that Write and
 * ClearRecordsFromDB poll, and ExportComplete then removes the partial file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PriraVik.Data.Database;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.ComponentModel;
using System.Globalization;

namespace PriraVik.Data.Export
{
    class Exporter_FFTExporter : IExporter
    {
        /// <summary>
        /// Null until set. Export reads Quote.Value, so a Quote must be assigned before BeginExport
        /// or the worker throws InvalidOperationException.
        /// </summary>
        private char? _quote = null;
        private char _delimiter;
        private string _filePath;
        private ISqlConnectionProvider _connProvider;
        private string _displayStatus;
        /// <summary>
        /// Last reported percent, 0 to 100. Write reports only when its computed value differs from
        /// this.
        /// </summary>
        private int _percentComplete;
        /// <summary>
        /// Written by CancelExport on the caller's thread and read by the worker between rows,
        /// before the delete and after it; BeginExport resets it.
        /// </summary>
        private bool _cancelled;
        private ExportParameters _exportParameters;
        /// <summary>
        /// Created anew by each BeginExport. CancelExport and every progress report go through it,
        /// so CancelExport needs BeginExport to have been called first.
        /// </summary>
        BackgroundWorker _exportWorker;

        public char? Quote
        {
            get
            {
                return _quote;
            }
            set
            {
                _quote = value;
            }
        }

        public char Delimiter
        {
            get
            {
                return _delimiter;
            }
            set
            {
                _delimiter = value;
            }
        }

        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                _filePath = value;
            }
        }

        public ISqlConnectionProvider ConnectionProvider
        {
            get
            {
                return _connProvider;
            }
            set
            {
                _connProvider = value;
            }
        }

        public string DisplayStatus
        {
            get
            {
                return _displayStatus;
            }
        }

        public int PercentComplete
        {
            get
            {
                return _percentComplete;
            }
        }

        /// <summary>
        /// Fixed value, whatever the settings.
        /// </summary>
        public FFTFileType FileType
        {
            get
            {
                return FFTFileType.FFTv45Export;
            }
        }

        /// <summary>
        /// TableName, ScriptFile and ExportQuery all return null; Export builds its SQL inline
        /// instead.
        /// </summary>
        public string TableName
        {
            get
            {
                return null;
            }
        }

        public string ScriptFile
        {
            get
            {
                return null;
            }
        }

        public string ExportQuery
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Each call replaces the worker and the stored parameters. The parameters object is kept
        /// by reference and read when the worker runs, so changes made to it before then are seen.
        /// </summary>
        public void BeginExport(ExportParameters exportParameters)
        {
            _exportParameters = exportParameters;
            _exportWorker = new BackgroundWorker();
            _exportWorker.DoWork += new DoWorkEventHandler(Export);
            _exportWorker.ProgressChanged += new ProgressChangedEventHandler(ExportProgressChanged);
            _exportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ExportComplete);
            _exportWorker.WorkerReportsProgress = true;
            _exportWorker.WorkerSupportsCancellation = true;

            // Reset before starting, so a flag left over from an earlier cancelled run does not
            // stop this one at its first row.
            _cancelled = false;
            _exportWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Only requests cancellation. The worker notices it at the next row in Write or around the
        /// delete, and the partial file is removed in ExportComplete.
        /// </summary>
        public void CancelExport()
        {
            _cancelled = true;
            _displayStatus = "Cancelling Export...";
            // Reports at the current percent, so the status text changes without moving the bar.
            _exportWorker.ReportProgress(_percentComplete, _displayStatus);

        }

        /// <summary>
        /// Ignores the percent and state carried by the event and raises OnProgressChanged with
        /// null args. Listeners read DisplayStatus and PercentComplete, which the worker sets just
        /// before each report. BackgroundWorker raises this on the thread that called BeginExport
        /// when that thread has a synchronization context, such as a Windows Forms UI thread.
        /// </summary>
        private void ExportProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (OnProgressChanged != null)
                OnProgressChanged(this, null);
        }

        /// <summary>
        /// Only the _cancelled flag picks the outcome; e.Error and e.Result are not read. A
        /// cancelled run deletes whatever file was written before raising OnExportCancelled.
        /// </summary>
        private void ExportComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_cancelled)
            {
                if (File.Exists(_filePath))
                    File.Delete(_filePath);

                if (OnExportCancelled != null)
                    OnExportCancelled(this, null);
            }
            else
            {
                if (OnExportComplete != null)
                    OnExportComplete(this, null);
            }
        }

        /// <summary>
        /// DoWork handler, running on a thread-pool thread. A missing date is passed as
        /// DateTime.MinValue from GetValueOrDefault together with a false HasValue flag, which the
        /// inner Export turns into an open bound.
        /// </summary>
        public void Export(object sender, DoWorkEventArgs e)
        {
            Stopwatch timer = Stopwatch.StartNew();

            // Delimiter goes in as Separator and Quote as FieldDelimiter. GetConnection must
            // return a closed connection, because the inner Export opens it and disposes it on
            // return.
            bool success = Export(_connProvider.GetConnection(),
                                  _filePath,
                                  _delimiter,
                                  _quote.Value,
                                  _exportParameters.DeleteData,
                                  _exportParameters.StartingInvoiceDate.GetValueOrDefault(),
                                  _exportParameters.StartingInvoiceDate.HasValue,
                                  _exportParameters.EndingInvoiceDate.GetValueOrDefault(),
                                  _exportParameters.EndingInvoiceDate.HasValue,
                                  _exportParameters.AccountNumber,
                                  _exportParameters.InvoiceNumber,
                                  _exportParameters.ServiceType,
                                  _exportParameters.CustomerReferenceNotes);

            // The inner Export returns true whenever it finishes without throwing, including after
            // a cancel, so this status is set in both cases; ExportComplete decides the outcome by
            // _cancelled.
            if (success)
            {
                _displayStatus = "Export Complete!  Performing cleanup...";
                _percentComplete = 100;
                _exportWorker.ReportProgress(_percentComplete, _displayStatus);
            }
        }

        /// <summary>
        /// Builds one shared filter, then for each table runs a count and a select over the same
        /// joins and filter, and writes the results to FilePath. Connection is opened here and
        /// disposed when the using block ends.
        /// </summary>
        bool Export(SqlConnection Connection, string FilePath, char Separator, char FieldDelimiter, bool Delete, DateTime StartDate, bool StartHasValue, DateTime EndDate, bool EndHasValue, string AccountNumber, string InvoiceNumber, String ServiceType, String Reference)
        {
            SqlDataReader reader;

            string queryName;
            string query;
            string rowCountQuery;
            string whereBaseString;
            int totalRows = 0;

            // Null or empty filters become null, which leaves their clause out of the WHERE; other
            // values are trimmed, so " ABC " matches "ABC". A string of spaces is not empty, so it
            // trims to "" and still adds its clause.
            AccountNumber = string.IsNullOrEmpty(AccountNumber) ? null : AccountNumber.Trim();
            InvoiceNumber = string.IsNullOrEmpty(InvoiceNumber) ? null : InvoiceNumber.Trim();
            ServiceType = string.IsNullOrEmpty(ServiceType) ? null : ServiceType.Trim();
            Reference = string.IsNullOrEmpty(Reference) ? null : Reference.Trim();

            // Reports with -1 percent and a status object. ExportProgressChanged ignores both
            // values, so these reports only make listeners re-read DisplayStatus and
            // PercentComplete.
            _exportWorker.ReportProgress(-1, Progress.PreppingForExport);
            // Missing bounds widen the range to the full SQL datetime span (1753 to 9999) so every
            // dated invoice falls within it; an earlier date does not convert to datetime.
            if (!EndHasValue)
                EndDate = DateTime.MaxValue;

            if (!StartHasValue)
                StartDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;

            _exportWorker.ReportProgress(-1, Progress.ExportingData);

            // File.CreateText overwrites any existing file at FilePath. The header date is
            // formatted with the current culture, unlike the SQL dates.
            StreamWriter file = File.CreateText(FilePath);
            file.WriteLine("* FFT Data Export");
            file.WriteLine("* Date: " + DateTime.Now);
            file.WriteLine();

            // The dates are written into the SQL text with string.Format as yyyyMMdd, which SQL
            // Server reads the same way in every language. Every filter also lets NULL columns
            // through, so rows without a matching invoice or package are exported too.
            whereBaseString = "WHERE (I.INVOICE_DATE IS NULL OR I.INVOICE_DATE Between '{0:yyyyMMdd}' and '{1:yyyyMMdd}') ";

            // Each optional clause names its parameter only when its filter is set.
            // CreateFilterCommand always supplies all four parameters, so the parameter set never
            // has to match the text.
            if (ServiceType != null)
            {
                whereBaseString += "AND (P.SERVICE_TYPE IS NULL OR P.SERVICE_TYPE = @ServiceType) ";
            }

            if (AccountNumber != null)
            {
                whereBaseString += "AND (I.BILL_TO_ACCOUNT_NUMBER IS NULL OR I.BILL_TO_ACCOUNT_NUMBER = @AccountNumber) ";
            }

            if (InvoiceNumber != null)
            {
                whereBaseString += "AND (I.INVOICE_NUMBER IS NULL OR I.INVOICE_NUMBER = @InvoiceNumber) ";
            }

            if (Reference != null)
            {
                // A package passes when either reference column is NULL, or when any of the eight
                // original or updated reference fields equals @Reference.
                whereBaseString += "AND (P.ORIGINAL_CUSTOMER_REFERENCE IS NULL OR P.UPDATED_CUSTOMER_REFERENCE IS NULL OR (" +
                                       "\tP.ORIGINAL_CUSTOMER_REFERENCE = @Reference OR P.ORIGINAL_REFERENCE_2 = @Reference or " +
                                       "\tP.ORIGINAL_REFERENCE_3_PO_NUMBER = @Reference OR P.ORIGINAL_DEPARTMENT_REFERENCE = @Reference or " +
                                       "P.UPDATED_CUSTOMER_REFERENCE = @Reference OR P.UPDATED_REFERENCE_2 = @Reference or " +
                                       "P.UPDATED_REFERENCE_3_PO_NUMBER = @Reference OR P.UPDATED_DEPARTMENT_REFERENCE = @Reference) ) ";
            }

            // Disposing conn at the end closes Connection, which is the same object. The
            // connection therefore stays open through every table and the optional delete.
            using (SqlConnection conn = Connection)
            {
                Connection.Open();
                // Each table block repeats one pattern. It joins back to INVOICE and PACKAGE so
                // the shared filter applies, counts with the joined text, then selects the
                // DISTINCT rows of its own table.
                queryName = "INVOICE";
                query = "SELECT DISTINCT I.* from INVOICE I ";
                rowCountQuery = "SELECT COUNT(*) from INVOICE I ";
                // The LEFT OUTER JOIN keeps invoices that have no packages. Their P columns are
                // NULL, so they pass every P filter through its IS NULL branch.
                string whereString = "LEFT OUTER JOIN PACKAGE P ON I.INVOICE_DB_ID = P.INVOICE_DB_ID ";
                whereString += whereBaseString;

                query += whereString;
                rowCountQuery += whereString;

                // string.Format fills {0} and {1} with the dates, so any literal brace added to
                // these SQL strings must be written doubled. The invariant culture keeps the
                // yyyyMMdd digits independent of the thread's calendar.
                rowCountQuery = string.Format(CultureInfo.InvariantCulture, rowCountQuery, StartDate, EndDate);
                using (SqlCommand countCommand = CreateFilterCommand(rowCountQuery, Connection, null, ServiceType, AccountNumber, InvoiceNumber, Reference))
                {
                    // Counted before the select, so Write can turn rows written into a share of
                    // this table's percent band.
                    totalRows = GetRowCount(countCommand);
                }

                query = string.Format(CultureInfo.InvariantCulture, query, StartDate, EndDate);
                using (SqlCommand command = CreateFilterCommand(query, Connection, null, ServiceType, AccountNumber, InvoiceNumber, Reference))
                {
                    // Each reader is closed before the next command runs on the same connection;
                    // without MARS, a SqlConnection allows only one open reader at a time.
                    reader = command.ExecuteReader();
                    // The percent bands are INVOICE 0 to 5, MULTIWEIGHT 7 to 10, BILLING_GROUP 12
                    // to 20, BILLING_GROUP_CHARGES 22 to 30, PACKAGE 32 to 50 and PACKAGE_CHARGES
                    // 52 to 70. The delete reports 99 and the finish reports 100.
                    Write(queryName, reader, file, Separator, FieldDelimiter, 0, 5, totalRows);
                    reader.Close();
                }

                queryName = "MULTIWEIGHT";
                query = "SELECT DISTINCT M.* from MULTIWEIGHT M ";
                rowCountQuery = "SELECT COUNT(*) from MULTIWEIGHT M ";
                whereString = "LEFT OUTER JOIN INVOICE I ON I.INVOICE_DB_ID = M.INVOICE_DB_ID " +
                                   "LEFT OUTER JOIN PACKAGE P ON I.INVOICE_DB_ID = P.INVOICE_DB_ID ";
                whereString += whereBaseString;
                query += whereString;
                rowCountQuery += whereString;

                rowCountQuery = string.Format(CultureInfo.InvariantCulture, rowCountQuery, StartDate, EndDate);
                using (SqlCommand countCommand = CreateFilterCommand(rowCountQuery, Connection, null, ServiceType, AccountNumber, InvoiceNumber, Reference))
                {
                    totalRows = GetRowCount(countCommand);
                }

                query = string.Format(CultureInfo.InvariantCulture, query, StartDate, EndDate);
                using (SqlCommand command = CreateFilterCommand(query, Connection, null, ServiceType, AccountNumber, InvoiceNumber, Reference))
                {
                    reader = command.ExecuteReader();
                    Write(queryName, reader, file, Separator, FieldDelimiter, 7, 10, totalRows);
                    reader.Close();
                }

                queryName = "BILLING_GROUP";
                query = "SELECT DISTINCT B.* from BILLING_GROUP B ";
                rowCountQuery = "SELECT COUNT(*) from BILLING_GROUP B ";
                whereString = "LEFT OUTER JOIN INVOICE I ON I.INVOICE_DB_ID = B.INVOICE_DB_ID " +
                                   "LEFT OUTER JOIN PACKAGE P ON I.INVOICE_DB_ID = P.INVOICE_DB_ID ";
                whereString += whereBaseString;
                query += whereString;
                rowCountQuery += whereString;

                rowCountQuery = string.Format(CultureInfo.InvariantCulture, rowCountQuery, StartDate, EndDate);
                using (SqlCommand countCommand = CreateFilterCommand(rowCountQuery, Connection, null, ServiceType, AccountNumber, InvoiceNumber, Reference))
                {
                    totalRows = GetRowCount(countCommand);
                }

                query = string.Format(CultureInfo.InvariantCulture, query, StartDate, EndDate);

                using (SqlCommand command = CreateFilterCommand(query, Connection, null, ServiceType, AccountNumber, InvoiceNumber, Reference))
                {
                    reader = command.ExecuteReader();
                    Write(queryName, reader, file, Separator, FieldDelimiter, 12, 20, totalRows);
                    reader.Close();
                }

                queryName = "BILLING_GROUP_CHARGES";
                query = "SELECT DISTINCT BC.* from BILLING_GROUP_CHARGES BC ";
                rowCountQuery = "SELECT COUNT(*) from BILLING_GROUP_CHARGES BC ";
                // Charges reach INVOICE only through their billing group, so the join chain runs
                // BC to B to I, then adds P for the package filters.
                whereString = "LEFT OUTER JOIN BILLING_GROUP B ON B.BILLING_GROUP_DB_ID = BC.BILLING_GROUP_DB_ID " +
                              "LEFT OUTER JOIN INVOICE I ON I.INVOICE_DB_ID = B.INVOICE_DB_ID " +
                              "LEFT OUTER JOIN PACKAGE P ON I.INVOICE_DB_ID = P.INVOICE_DB_ID ";

                whereString += whereBaseString;
                query += whereString;
                rowCountQuery += whereString;

                rowCountQuery = string.Format(CultureInfo.InvariantCulture, rowCountQuery, StartDate, EndDate);
                using (SqlCommand countCommand = CreateFilterCommand(rowCountQuery, Connection, null, ServiceType, AccountNumber, InvoiceNumber, Reference))
                {
                    totalRows = GetRowCount(countCommand);
                }

                query = string.Format(CultureInfo.InvariantCulture, query, StartDate, EndDate);

                using (SqlCommand command = CreateFilterCommand(query, Connection, null, ServiceType, AccountNumber, InvoiceNumber, Reference))
                {
                    reader = command.ExecuteReader();
                    Write(queryName, reader, file, Separator, FieldDelimiter, 22, 30, totalRows);
                    reader.Close();
                }

                queryName = "PACKAGE";
                query = "SELECT DISTINCT P.* from PACKAGE P ";
                rowCountQuery = "SELECT COUNT(*) from PACKAGE P ";
                // PACKAGE rows join INVOICE directly. P is the exported row itself here, so the
                // package filters test its own columns.
                whereString = "LEFT OUTER JOIN INVOICE I ON I.INVOICE_DB_ID = P.INVOICE_DB_ID ";
                whereString += whereBaseString;
                query += whereString;
                rowCountQuery += whereString;

                rowCountQuery = string.Format(CultureInfo.InvariantCulture, rowCountQuery, StartDate, EndDate);
                using (SqlCommand countCommand = CreateFilterCommand(rowCountQuery, Connection, null, ServiceType, AccountNumber, InvoiceNumber, Reference))
                {
                    totalRows = GetRowCount(countCommand);
                }

                query = string.Format(CultureInfo.InvariantCulture, query, StartDate, EndDate);

                using (SqlCommand command = CreateFilterCommand(query, Connection, null, ServiceType, AccountNumber, InvoiceNumber, Reference))
                {
                    reader = command.ExecuteReader();
                    Write(queryName, reader, file, Separator, FieldDelimiter, 32, 50, totalRows);
                    reader.Close();
                }

                queryName = "PACKAGE_CHARGES";
                query = "SELECT DISTINCT PC.* from PACKAGE_CHARGES PC ";
                rowCountQuery = "SELECT COUNT(*) from PACKAGE_CHARGES PC ";
                // Package charges chain PC to P to I, so their filters come from the parent
                // package and its invoice.
                whereString = "LEFT OUTER JOIN PACKAGE P ON P.PACKAGE_DB_ID = PC.PACKAGE_DB_ID " +
                              "LEFT OUTER JOIN INVOICE I ON I.INVOICE_DB_ID = P.INVOICE_DB_ID ";

                whereString += whereBaseString;
                query += whereString;
                rowCountQuery += whereString;

                rowCountQuery = string.Format(CultureInfo.InvariantCulture, rowCountQuery, StartDate, EndDate);
                using (SqlCommand countCommand = CreateFilterCommand(rowCountQuery, Connection, null, ServiceType, AccountNumber, InvoiceNumber, Reference))
                {
                    totalRows = GetRowCount(countCommand);
                }

                query = string.Format(CultureInfo.InvariantCulture, query, StartDate, EndDate);

                using (SqlCommand command = CreateFilterCommand(query, Connection, null, ServiceType, AccountNumber, InvoiceNumber, Reference))
                {
                    reader = command.ExecuteReader();
                    Write(queryName, reader, file, Separator, FieldDelimiter, 52, 70, totalRows);
                    reader.Close();
                }

                // Closed before the delete, so the file is complete on disk even if the delete
                // later rolls back.
                file.Close();

                // Skipped on cancel, so a cancelled export leaves the database untouched. The
                // delete reuses the trimmed filters and the widened dates.
                if (Delete && !_cancelled)
                {
                    _displayStatus = "Deleting Exported Data From Database...";
                    _percentComplete = 99;
                    _exportWorker.ReportProgress(_percentComplete, _displayStatus);
                    ClearRecordsFromDB(Connection, StartDate, EndDate, ServiceType, AccountNumber, InvoiceNumber, Reference);
                }
            }

            return true;
        }

        private int GetRowCount(SqlConnection Connection, string rowCountQuery)
        {
            using (SqlCommand cmd = new SqlCommand(rowCountQuery, Connection))
            {
                return GetRowCount(cmd);
            }
        }

        /// <summary>
        /// ExecuteScalar returns COUNT(*) as a boxed int. The as int? cast yields null for anything
        /// else, such as DBNull, and the method then returns 0.
        /// </summary>
        private int GetRowCount(SqlCommand cmd)
        {
            int ct = 0;

            int? count = cmd.ExecuteScalar() as int?;

            if (count.HasValue)
                if (count != null)
                    ct = (int)count;

            return ct;
        }

        /// <summary>
        /// Every filter value is sent as a VarChar parameter rather than spliced into the SQL, and
        /// null becomes DBNull. The transaction is null for the export reads and set for the
        /// delete, where SqlCommand requires the connection's pending transaction.
        /// </summary>
        private static SqlCommand CreateFilterCommand(string query, SqlConnection connection, SqlTransaction transaction, String ServiceType, String AccountNumber, String InvoiceNumber, String Reference)
        {
            SqlCommand command = new SqlCommand(query, connection, transaction);
            command.Parameters.Add("@ServiceType", SqlDbType.VarChar).Value = (object)ServiceType ?? DBNull.Value;
            command.Parameters.Add("@AccountNumber", SqlDbType.VarChar).Value = (object)AccountNumber ?? DBNull.Value;
            command.Parameters.Add("@InvoiceNumber", SqlDbType.VarChar).Value = (object)InvoiceNumber ?? DBNull.Value;
            command.Parameters.Add("@Reference", SqlDbType.VarChar).Value = (object)Reference ?? DBNull.Value;
            return command;
        }

        /// <summary>
        /// Runs as one batch in one transaction. Charges go first, then packages, then billing
        /// groups and invoices left with no packages, so child rows are removed before their
        /// parents. The last delete clears FBOData using the same filters; the flat charges table then
        /// drops the rows FBOData lost.
        /// </summary>
        private void ClearRecordsFromDB(SqlConnection conn, DateTime StartDate, DateTime EndDate, String ServiceType, String AccountNumber, String InvoiceNumber, String Reference)
        {
            // Same clause text as the export's whereBaseString, so the deletes select rows by the
            // same rules as the export; the two must be changed together.
            string whereString = "WHERE (I.INVOICE_DATE IS NULL OR I.INVOICE_DATE Between '{0:yyyyMMdd}' and '{1:yyyyMMdd}') ";

            if(ServiceType != null)
            {
                whereString += "AND (P.SERVICE_TYPE IS NULL OR P.SERVICE_TYPE = @ServiceType) ";
            }

            if (AccountNumber != null)
            {
                whereString += "AND (I.BILL_TO_ACCOUNT_NUMBER IS NULL OR I.BILL_TO_ACCOUNT_NUMBER = @AccountNumber) ";
            }

            if (InvoiceNumber != null)
            {
                whereString += "AND (I.INVOICE_NUMBER IS NULL OR I.INVOICE_NUMBER = @InvoiceNumber) ";
            }

            if (Reference != null)
            {
                whereString += "AND (P.ORIGINAL_CUSTOMER_REFERENCE IS NULL OR P.UPDATED_CUSTOMER_REFERENCE IS NULL OR (" +
                                       "\tP.ORIGINAL_CUSTOMER_REFERENCE = @Reference OR P.ORIGINAL_REFERENCE_2 = @Reference or " +
                                       "\tP.ORIGINAL_REFERENCE_3_PO_NUMBER = @Reference OR P.ORIGINAL_DEPARTMENT_REFERENCE = @Reference or " +
                                       "P.UPDATED_CUSTOMER_REFERENCE = @Reference OR P.UPDATED_REFERENCE_2 = @Reference or " +
                                       "P.UPDATED_REFERENCE_3_PO_NUMBER = @Reference OR P.UPDATED_DEPARTMENT_REFERENCE = @Reference) ) ";
            }

            // Blank lines separate the statements of the single batch. Each filtered DELETE ends
            // with this WHERE text.
            whereString += "\n\n";

            // SET NOCOUNT ON suppresses the row-count message for each DELETE in the batch.
            string query = " SET NOCOUNT ON; \n";
            query += "DELETE BC\r\n" +
                        "FROM BILLING_GROUP_CHARGES AS BC \r\n\t" +
                        "JOIN BILLING_GROUP AS B\r\n\t\t" +
                        "ON BC.BILLING_GROUP_DB_ID = B.BILLING_GROUP_DB_ID\r\n\t" +
                        "JOIN INVOICE AS I\r\n\t\t" +
                        "ON B.INVOICE_DB_ID = I.INVOICE_DB_ID ";

            query += whereString;

            query += "DELETE PC\r\n" +
                        "FROM PACKAGE_CHARGES AS PC\r\n\t" +
                        "JOIN PACKAGE AS P\r\n\t\t" +
                        "ON PC.PACKAGE_DB_ID = P.PACKAGE_DB_ID\r\n\t" +
                        "JOIN INVOICE AS I\r\n\t\t" +
                        "ON P.INVOICE_DB_ID = I.INVOICE_DB_ID ";

            query += whereString;

            query += "DELETE P\r\n" +
                        "FROM PACKAGE AS P\r\n\t" +
                        "JOIN INVOICE AS I\r\n\t\t" +
                        "ON P.INVOICE_DB_ID = I.INVOICE_DB_ID ";

            query += whereString;

            // These two deletes have no date or id filter. Every billing group and every invoice
            // in the whole table with no package row is removed, including ones that had none
            // before this run.
            query += "DELETE B\r\n" +
                        "FROM BILLING_GROUP AS B\r\n" +
                        "WHERE ( SELECT COUNT(*)\r\n\t\t" +
                        "FROM PACKAGE AS P\r\n\t\t" +
                        "WHERE B.BILLING_GROUP_DB_ID = P.BILLING_GROUP_DB_ID) < 1 ";

            query += "\n\n";

            query += "DELETE I\r\n" +
                        "FROM INVOICE AS I\r\n" +
                        "WHERE ( SELECT COUNT(*)\r\n\t\t" +
                        "FROM PACKAGE AS P\r\n\t\t" +
                        "WHERE I.INVOICE_DB_ID = P.INVOICE_DB_ID) < 1  ";

            query += "\n\n";

            // FBOData is filtered on its own columns rather than through joins, using the same
            // NULL-passing rule and the same parameters.
            query += "DELETE F From FBOData F WHERE (F.InvoiceDate IS NULL OR F.InvoiceDate Between '{0:yyyyMMdd}' and '{1:yyyyMMdd}') ";

            if (ServiceType != null)
            {
                query += "AND (F.ServiceType IS NULL OR F.ServiceType = @ServiceType) ";
            }

            if (AccountNumber != null)
            {
                query += "AND (F.AccountNumber IS NULL OR F.AccountNumber = @AccountNumber) ";
            }

            if (InvoiceNumber != null)
            {
                query += "AND (F.InvoiceNumber IS NULL OR F.InvoiceNumber = @InvoiceNumber) ";
            }

            if (Reference != null)
            {
                query += "AND (OriginalReference IS NULL OR UpdatedReference IS NULL OR (" +
                                       " OriginalReference = @Reference OR OriginalReference2 = @Reference or " +
                                       "\tOriginalReference3 = @Reference OR OriginalReference4 = @Reference or " +
                                       "UpdatedReference = @Reference OR UpdatedReference2 = @Reference or " +
                                       "UpdatedReference3 = @Reference OR UpdatedReference4 = @Reference)) ";
            }

            query += "\n\n";

            // Fills {0} and {1} in all five filtered statements at once, so every DELETE uses the
            // same two dates.
            query = string.Format(CultureInfo.InvariantCulture, query, StartDate, EndDate);
            // The batch and the flat-charges update run in this one transaction, so either both
            // apply or neither does.
            using (SqlTransaction transaction = conn.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                using (SqlCommand command = CreateFilterCommand(query, conn, transaction, ServiceType, AccountNumber, InvoiceNumber, Reference))
                {
                    // 1200 seconds, which is 20 minutes, for the whole batch, against the
                    // SqlCommand default of 30 seconds.
                    command.CommandTimeout = 1200;

                    Exception err = null;

                    try
                    {
                        // An exception from either call is caught and leads to a rollback. It is
                        // not rethrown, so the export still ends as complete and keeps its file.
                        command.ExecuteNonQuery();
                        UpdateDatabase.UpdateFBOFlatDataCharges(conn, transaction);
                    }
                    catch (Exception ex)
                    {
                        err = ex;
                    }

                    if (err != null)
                    {
                        _displayStatus = "Problem Deleteing... (Rolling back delete)";
                        _exportWorker.ReportProgress(_percentComplete, _displayStatus);
                        transaction.Rollback();
                    }
                    else if (_cancelled)
                    {
                        // A cancel requested while the delete ran is honoured here by rolling
                        // back; ExportComplete then deletes the file.
                        _displayStatus = "Cancelling Export... (Rolling back delete)";
                        _exportWorker.ReportProgress(_percentComplete, _displayStatus);
                        transaction.Rollback();
                    }
                    else
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Maps a row count into the band with integer math, which truncates. For example, start
        /// 12, end 20 and 3 of 10 rows gives 12 + 8 * 3 / 10 = 12 + 2 = 14. totalRecordCount must
        /// not be 0.
        /// </summary>
        private int GetCurrentPercent(int startPercent, int endPercent, int currentRecordCount, int totalRecordCount)
        {
            return startPercent + ((endPercent - startPercent) * currentRecordCount / totalRecordCount);
        }

        /// <summary>
        /// Writes one table section: a "* Label" line, the column names, one line per row and a
        /// blank line. On cancel it returns early without the blank line. The caller then moves on
        /// to the next table, whose Write returns right after its header.
        /// </summary>
        void Write(string Label, SqlDataReader Reader, StreamWriter Output, char Separator, char FieldDelimiter, int startPercent, int endPercent, int totalRowCount)
        {
            int rowsWritten = 0;
            String output = "";
            String[] propertyString = new string[Reader.FieldCount];

            Output.WriteLine("* " + Label);

            for (int i = 0; i < Reader.FieldCount; i++)
            {
                propertyString[i] = Reader.GetName(i);
            }

            // DataHelper.PropertiesIntoString joins the column names, and later each row's values,
            // using Separator and FieldDelimiter.
            output = DataHelper.PropertiesIntoString(Separator, FieldDelimiter, propertyString);
            Output.WriteLine(output);

            // The header line is counted, so the first data row is traced as 2 of totalRowCount.
            // The cap at endPercent keeps the last row from stepping past the band.
            rowsWritten++;

            if (_cancelled)
            {
                _displayStatus = "Export Cancelled";
                _exportWorker.ReportProgress(_percentComplete, _displayStatus);
                return;
            }
            else
            {
                _displayStatus = "Exporting " + Label + " records...";
                // Moves the bar to the band start before any row is read, so an empty table still
                // shows its band.
                _percentComplete = startPercent;
                _exportWorker.ReportProgress(_percentComplete, _displayStatus);
            }

            while (Reader.Read())
            {
                if (_cancelled)
                {
                    _displayStatus = "Export Cancelled";
                    _exportWorker.ReportProgress(_percentComplete, _displayStatus);
                    return;
                }
                else
                {
                    propertyString = new string[Reader.FieldCount];

                    for (int i = 0; i < Reader.FieldCount; i++)
                    {
                        // GetValue(i).ToString() renders DBNull as an empty string, and dates and
                        // numbers in the current culture.
                        propertyString[i] = Reader.GetValue(i).ToString();
                    }

                    output = DataHelper.PropertiesIntoString(Separator, FieldDelimiter, propertyString);
                    Output.WriteLine(output);

                    rowsWritten++;

                    // With start 0, end 5 and 10 counted rows, the fifth data row (rowsWritten 6)
                    // gives 0 + 5 * 6 / 10 = 3.
                    int tempPercent = GetCurrentPercent(startPercent, endPercent, rowsWritten, totalRowCount);
                    tempPercent = tempPercent > endPercent ? endPercent : tempPercent;

                    // Reports only when the whole-number percent changes, so a large table raises
                    // at most one event per percent step rather than one per row.
                    if (_percentComplete != tempPercent)
                    {
                        _percentComplete = tempPercent;
                        _exportWorker.ReportProgress(_percentComplete, _displayStatus);
                    }
                }
            }

            Output.WriteLine();
        }

        /// <summary>
        /// All three events are raised with null EventArgs.
        /// </summary>
        public event EventHandler OnProgressChanged;

        public event EventHandler OnExportCancelled;

        public event EventHandler OnExportComplete;
    }
}
