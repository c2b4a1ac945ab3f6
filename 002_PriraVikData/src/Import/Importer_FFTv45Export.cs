/*
 * Imports an FFTv4.5 export: a comma-separated text file split into sections, each introduced by a
 * marker line such as "* INVOICE", then a header row, then data rows up to a blank line. The work
 * runs on a BackgroundWorker. First it runs a duplicate-removal script, then cleans each staging
 * table. It counts the file's lines to size progress, and inserts every data row into the staging
 * table for its section with a parameterized INSERT. It then runs the embedded import and
 * reporting scripts and the flat-charge update. Import and ImportTable share the line counters and
 * the cancel flag. Callers set FilePath and ConnectionProvider before BeginImport and learn the
 * outcome from exactly one of three completion events.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using PriraVik.Data.Database;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;

namespace PriraVik.Data.Import
{
    /// <summary>
    /// Implements IImporter directly rather than through the template base, because one file feeds
    /// six staging tables.
    /// </summary>
    public class Importer_FFTv45Export : IImporter
    {
        #region IImporter Members

        private string _filePath;
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        private PriraVik.Data.Database.ISqlConnectionProvider _connProvider;
        public PriraVik.Data.Database.ISqlConnectionProvider ConnectionProvider
        {
            get { return _connProvider; }
            set { _connProvider = value; }
        }

        /// <summary>
        /// Written by the worker thread and read by event subscribers, who get no status in the
        /// event arguments.
        /// </summary>
        private string _displayStatus = "";
        public string DisplayStatus
        {
            get { return _displayStatus; }
        }

        /// <summary>
        /// Set by CancelImport and polled by the worker; the BackgroundWorker's own
        /// CancellationPending is not used.
        /// </summary>
        private bool _cancelled;
        private int _percentComplete;
        public int PercentComplete
        {
            get { return _percentComplete; }
        }

        private string _exceptionMessage = "";
        public string ExceptionMessage
        {
            get { return _exceptionMessage; }
        }

        /// <summary>
        /// Each call builds a new worker and wires the three handlers before starting it, so
        /// progress and completion handlers are attached before any work can report.
        /// </summary>
        public void BeginImport()
        {
            _importWorker = new BackgroundWorker();
            _importWorker.DoWork += Import;
            _importWorker.ProgressChanged += ImportProgressChanged;
            _importWorker.RunWorkerCompleted += ImportComplete;
            _importWorker.WorkerReportsProgress = true;
            _importWorker.WorkerSupportsCancellation = true;
            _cancelled = false;
            _importWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Only raises the flag; the worker stops at its next check. That is at each line of the
        /// section loop, or inside a section only when a progress boundary is reached. It then
        /// finishes normally, and completion raises OnImportCancelled.
        /// </summary>
        public void CancelImport()
        {
            _cancelled = true;
        }

        private BackgroundWorker _importWorker;
        private bool _exceptionOccured;

        /// <summary>
        /// The staging tables that are cleaned before each import, one for each section marker
        /// recognised in Import.
        /// </summary>
        private readonly string[] FFTv45StagingTables = { "STAGE_INVOICE_4_5_2_0", "STAGE_MULTIWEIGHT_4_5_2_0", "STAGE_BILLING_GROUP_4_5_2_0", "STAGE_BILLING_GROUP_CHARGES_4_5_2_0", "STAGE_PACKAGE_4_5_2_0", "STAGE_PACKAGE_CHARGES_4_5_2_0" };
        private void Import(object sender, DoWorkEventArgs e)
        {
            var watch = Stopwatch.StartNew();


            // It is possible that duplicates will end up in the staging tables if for example 2 weeks are clumped together by mistake in one file.
            try
            {
                // Any exception from the duplicate-removal script is caught and discarded, so a
                // failure here does not stop the import.
                using (var conn = _connProvider.GetConnection())
                {
                    conn.Open();
                    PriraVik.Data.Database.DatabaseHelper.RunSQLStreamUsingConnection(PriraVik.Data.Database.DatabaseHelper.GetScriptStream("Utils.DELETE_DUPLICATES.sql"), conn);
                }
            }
            catch
            {
            }

            using (var conn = _connProvider.GetConnection())
            {
                conn.Open();
                // Every staging table is passed to CleanTable before reading begins, so staged
                // rows come from this file alone.
                foreach (var table in FFTv45StagingTables)
                {
                    DatabaseHelper.CleanTable(conn, table);
                }
            }

            // These counters are shared with ImportTable, which also advances _readLineCount, so
            // progress counts every line of the file across both methods.
            _totalLineCount = 0;
            _readLineCount = 0;
            _percentOfTotalLines = 0;

            // The first pass only counts lines so that the second pass can report a percentage.
            using (var fileStreamTemp = new FileStream(this.FilePath, FileMode.Open, FileAccess.Read))
            {
                using (var reader = new StreamReader(fileStreamTemp))
                {
                    while (!reader.EndOfStream)
                    {
                        reader.ReadLine();
                        _totalLineCount++;
                    }
                }

                // Integer division gives the number of lines per one percent. For example, 250
                // lines gives 2, so progress is reported every second line. A file under 100 lines
                // gives 0, which is raised to 1 because it is used as a modulo divisor.
                _percentOfTotalLines = _totalLineCount / 100;
                if (_percentOfTotalLines == 0)
                {
                    _percentOfTotalLines = 1;
                }

                // Opened while the counting stream is still open; both open for read, which by
                // default allows other readers, so the second open succeeds.
                using (var fileStream = new FileStream(this.FilePath, FileMode.Open, FileAccess.Read))
                {
                    using (var reader = new StreamReader(fileStream))
                    {
                        _displayStatus = "Importing file into staging table.";
                        // The first line is read before the loop. On an empty file EndOfStream is
                        // already true, so the loop body never runs and processing goes straight
                        // to the scripts.
                        string line = reader.ReadLine();
                        _readLineCount++;

                        while (!reader.EndOfStream)
                        {
                            if (_cancelled)
                            {
                                return;
                            }

                            // Markers are matched with Contains, not equality. The exclusions on
                            // BILLING_GROUP and PACKAGE stop the CHARGES markers, which contain
                            // them as prefixes, from also selecting the parent table. ImportTable
                            // reads on through the section's blank line, so the next line read
                            // here follows that section.
                            if (line.Contains("* INVOICE"))
                            {
                                ImportTable(reader, _connProvider, "STAGE_INVOICE_4_5_2_0");
                            }
                            if (line.Contains("* MULTIWEIGHT"))
                            {
                                ImportTable(reader, _connProvider, "STAGE_MULTIWEIGHT_4_5_2_0");
                            }
                            if (line.Contains("* BILLING_GROUP") && !line.Contains("* BILLING_GROUP_CHARGES"))
                            {
                                ImportTable(reader, _connProvider, "STAGE_BILLING_GROUP_4_5_2_0");
                            }
                            if (line.Contains("* BILLING_GROUP_CHARGES"))
                            {
                                ImportTable(reader, _connProvider, "STAGE_BILLING_GROUP_CHARGES_4_5_2_0");
                            }
                            if (line.Contains("* PACKAGE") && !line.Contains("* PACKAGE_CHARGES"))
                            {
                                ImportTable(reader, _connProvider, "STAGE_PACKAGE_4_5_2_0");
                            }
                            if (line.Contains("* PACKAGE_CHARGES"))
                            {
                                ImportTable(reader, _connProvider, "STAGE_PACKAGE_CHARGES_4_5_2_0");
                            }

                            line = reader.ReadLine();
                            _readLineCount++;

                            if (_readLineCount % _percentOfTotalLines == 0)
                            {
                                _percentComplete = (int)(100 * (_readLineCount / (double)_totalLineCount));
                                _importWorker.ReportProgress(_percentComplete, _displayStatus);
                            }
                        }

                        // move from staging tables to the main tables.
                        using (var conn = _connProvider.GetConnection())
                        {
                            conn.Open();

                            // Progress is fixed at 99 while the scripts run, since they give no
                            // finer feedback.
                            _percentComplete = 99;
                            _displayStatus = "Moving from staging to main tables (Could take a couple of minutes).";
                            _importWorker.ReportProgress(_percentComplete, _displayStatus);
                            // The script moving staging rows into the main tables must run before
                            // the reporting script, which is fed from the main tables.
                            DatabaseHelper.RunSQLStreamUsingConnection(DatabaseHelper.GetScriptStream("Import.IMPORT_FFTV45EXPORT.sql"), conn);

                            _displayStatus = "Preparing table for reporting (Could take a couple of minutes).";
                            _importWorker.ReportProgress(_percentComplete, _displayStatus);
                            DatabaseHelper.RunSQLStreamUsingConnection(DatabaseHelper.GetScriptStream("Import.IMPORT_FBODATA.sql"), conn);

                            // Receives the connection provider rather than the open connection.
                            UpdateDatabase.UpdateFBOFlatDataCharges(_connProvider);
                        }
                    }
                }
            }
        }

        #region Events

        // Progress Changed
        public event EventHandler OnProgressChanged;
        /// <summary>
        /// Forwards with null arguments; the percentage and status carried in e are dropped, so
        /// subscribers read PercentComplete and DisplayStatus. BackgroundWorker raises
        /// ProgressChanged on the synchronization context that started it, such as a Windows Forms
        /// UI thread.
        /// </summary>
        private void ImportProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (this.OnProgressChanged != null)
            {
                this.OnProgressChanged(this, null);
            }
        }

        // Import Completed
        private void ImportComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // e.Error is set when Import threw. An error outranks cancellation, which outranks
            // success, so exactly one of the three events is raised. A cancelled run returns from
            // Import normally and so takes the cancelled branch.
            if (e.Error != null)
            {
                _exceptionOccured = true;
                _exceptionMessage = e.Error.Message;
            }
            if (_exceptionOccured)
            {
                if (this.OnImportException != null)
                {
                    this.OnImportException(this, null);
                }
            }
            else if (_cancelled)
            {
                if (this.OnImportCancelled != null)
                {
                    this.OnImportCancelled(this, null);
                }
            }
            else
            {
                if (this.OnImportComplete != null)
                {
                    this.OnImportComplete(this, null);
                }
            }
        }



        // Import Cancelled
        public event EventHandler OnImportCancelled;

        // Import Complete
        public event EventHandler OnImportComplete;

        // Import Exception
        public event EventHandler OnImportException;
        #endregion

        private void ImportTable(StreamReader reader, ISqlConnectionProvider connProvider, string stagingTableName)
        {
            string[] headers = SplitLine(reader.ReadLine());
            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT INTO " + stagingTableName + " (");
            int headerCount = 0;
            for (headerCount = 0; headerCount < headers.Length; headerCount++)
            {
                sb.Append("[" + headers[headerCount].Trim().Replace("]", "]]") + "]");
                sb.Append(',');
            }
            // Removes the trailing comma left by the header loop.
            sb.Remove(sb.Length - 1, 1);
            sb.Append(")");

            sb.Append(" VALUES (");

            string prefix = sb.ToString();
            int prefixLength = prefix.Length;
            // The builder is emptied so that prefixLength can later tell whether a row was
            // appended.
            sb.Remove(0, sb.Length);

            using (var conn = _connProvider.GetConnection())
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;

                    // The section ends at end of file (null) or at the first blank or
                    // whitespace-only line; that terminating line is consumed here.
                    string line = reader.ReadLine();
                    _readLineCount++;

                    while (line != null && line.Trim().Length > 0)
                    {
                        sb.Append(prefix);
                        // The one command object is reused for every row, so the previous row's
                        // parameters must be removed first.
                        cmd.Parameters.Clear();

                        string[] lineSplit = SplitLine(line);
                        for (int i = 0; i < lineSplit.Length; i++)
                        {
                            string parameterName = "@p" + i;
                            sb.Append(parameterName);
                            // AddWithValue sends each value as a string parameter, leaving SQL
                            // Server to convert it to the column type. If a row splits into a
                            // different number of values than there are headers, the INSERT fails
                            // and is skipped below.
                            cmd.Parameters.AddWithValue(parameterName, lineSplit[i].Trim());

                            sb.Append(",");
                        }
                        sb.Remove(sb.Length - 1, 1);
                        sb.Append(")");
                        sb.Append("\n");

                        line = reader.ReadLine();
                        _readLineCount++;

                        // Cancellation is checked only on progress boundaries. When it fires, the
                        // row just built is not inserted.
                        if (_readLineCount % _percentOfTotalLines == 0)
                        {
                            if (this._cancelled)
                            {
                                return;
                            }

                            _percentComplete = (int)(100 * (_readLineCount / (double)_totalLineCount));
                            _importWorker.ReportProgress(_percentComplete, Progress.ImportingData);
                        }

                        // After a row has been appended the builder is always longer than the
                        // prefix, so each row is executed as its own statement.
                        if (sb.Length > prefixLength)
                        {
                            var query = sb.ToString();
                            if (sb.Length > prefixLength)
                            {
                                // An exception from a single row's insert is caught and discarded,
                                // so that row is skipped and the section continues.
                                try
                                {
                                    cmd.CommandText = query;
                                    cmd.ExecuteNonQuery();
                                }
                                catch
                                {

                                }
                            }
                            sb.Remove(0, sb.Length);
                        }
                    }
                }
            }

            if (this._cancelled)
            {
                return;
            }

            // Reports progress once more at the end of the section, since the last row may not
            // fall on a boundary.
            _percentComplete = (int)(100 * (_readLineCount / (double)_totalLineCount));
            _importWorker.ReportProgress(_percentComplete, Progress.ImportingData);
        }

        /// <summary>
        /// Splits a CSV line on commas, dropping empty entries, so an empty field shifts later
        /// values left; for example a,,b yields a and b. Tokens both starting and ending with a
        /// quote lose their quotes.
        /// </summary>
        private string[] SplitLine(string line)
        {
            List<string> cleanLineSplit = new List<string>();

            string[] lineSplit = line.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < lineSplit.Length; i++)
            {
                if (lineSplit[i].StartsWith("\"") && lineSplit[i].EndsWith("\""))
                {
                    cleanLineSplit.Add(lineSplit[i].Replace("\"", ""));
                }
                else
                {
                    // A quoted value containing commas arrives as several tokens. They are joined
                    // with commas from here up to the token ending in a quote, then all quotes are
                    // removed. Example: "Acme, Inc" splits into "Acme and  Inc", and rejoining
                    // gives Acme, Inc.
                    int quoteStartIndex = i;
                    while (!lineSplit[i].EndsWith("\""))
                    {
                        i++;
                    }
                    int quoteEndIndex = i;

                    // combine quoted values.
                    StringBuilder sb = new StringBuilder();
                    for (int j = quoteStartIndex; j <= quoteEndIndex; j++)
                    {
                        sb.Append(lineSplit[j]);
                        sb.Append(',');
                    }
                    sb.Remove(sb.Length - 1, 1);
                    cleanLineSplit.Add(sb.ToString().Replace("\"", ""));

                }
            }

            return cleanLineSplit.ToArray();

        }

        /// <summary>
        /// Shared between Import and ImportTable, so they must be reset before each run and are not
        /// safe for two imports at once on one instance.
        /// </summary>
        private int _totalLineCount;
        private int _readLineCount;
        private int _percentOfTotalLines;

        #endregion
    }
}
