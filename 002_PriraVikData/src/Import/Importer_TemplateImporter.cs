using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using PriraVik.Data.CSV;
using PriraVik.Data.Database;

namespace PriraVik.Data.Import
{
    /// <summary>
    /// Base of the flat-file importers. Each row of the file goes into the subclass's staging
    /// table on a background worker; then, in one transaction, the subclass's import script moves
    /// the rows to the main tables and the reporting tables are rebuilt.
    /// </summary>
    public abstract class Importer_TemplateImporter : IImporter
    {
        #region IImporter Members

        private string _filePath;
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        private ISqlConnectionProvider _connProvider;
        public ISqlConnectionProvider ConnectionProvider
        {
            get { return _connProvider; }
            set { _connProvider = value; }
        }

        private string _displayStatus = "";
        public string DisplayStatus
        {
            get { return _displayStatus; }
        }

        private int _percentComplete;
        public int PercentComplete
        {
            get { return _percentComplete; }
        }

        private string _exceptionMessage;
        public string ExceptionMessage
        {
            get { return _exceptionMessage; }
        }

        public abstract string StagingTableName { get; }

        /// <summary>
        /// "INSERT INTO table (columns) VALUES (": each row's values are appended in column order.
        /// </summary>
        public abstract string InsertTemplate { get; }

        /// <summary>
        /// Embedded script (under PriraVik.Data.Resources.) that moves the staging rows to the
        /// main tables.
        /// </summary>
        public abstract string ImportScriptName { get; }

        private List<string> _ignoredColumns = new List<string>();
        /// <summary>
        /// File headers whose values are left out of the insert.
        /// </summary>
        public List<string> IgnoredColumns
        {
            get { return _ignoredColumns; }
            set { _ignoredColumns = value; }
        }

        private BackgroundWorker _importWorker;
        private bool _cancelled;
        private bool _exceptionOccured;

        public void BeginImport()
        {
            _importWorker = new BackgroundWorker();
            _importWorker.DoWork += Import;
            _importWorker.ProgressChanged += ImportProgressChanged;
            _importWorker.RunWorkerCompleted += ImportComplete;
            _importWorker.WorkerReportsProgress = true;
            _importWorker.WorkerSupportsCancellation = true;
            _cancelled = false;
            _exceptionOccured = false;
            _importWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Only sets a flag. The worker checks it between rows and before the commit, so a
        /// cancelled import leaves the main tables as they were.
        /// </summary>
        public void CancelImport()
        {
            _cancelled = true;
        }

        protected virtual void ValidateImportedStagingRecords(ISqlConnectionProvider connProvider, long parsedRecordCount)
        {
        }

        protected virtual void ValidateImportedRecords(SqlConnection conn, SqlTransaction trans)
        {
        }

        /// <summary>
        /// The insert prefix for a file with these headers.
        /// </summary>
        protected virtual string ProduceInsertTemplate(string[] headers)
        {
            return InsertTemplate;
        }

        private void Import(object sender, DoWorkEventArgs e)
        {
            // A failure in this script is swallowed, so the import goes on either way.
            try
            {
                using (var conn = _connProvider.GetConnection())
                {
                    conn.Open();
                    DatabaseHelper.RunSQLStreamUsingConnection(DatabaseHelper.GetScriptStream("Utils.DELETE_DUPLICATES.sql"), conn);
                }
            }
            catch
            {
            }

            using (var conn = _connProvider.GetConnection())
            {
                conn.Open();
                DatabaseHelper.CleanTable(conn, StagingTableName);
            }

            // FBO files are split on ';' and EDI files on ',', told apart as ImporterFactory does,
            // from the first line that isn't blank.
            string headerLine = File.ReadLines(FilePath).First(line => line.Trim().Length > 0);
            char delimiter = headerLine.Split(';').Length >= 8 ? ';' : headerLine.Split(',').Length >= 8 ? ',' : '\t';
            char? quote = headerLine.TrimStart().StartsWith("\"") ? '"' : (char?)null;
            long totalLineCount = File.ReadLines(FilePath).LongCount();
            long parsedRecordCount = 0;

            _displayStatus = "Importing file into staging table.";
            using (var fileReader = new StreamReader(FilePath))
            using (var csv = new CSVReader(fileReader, delimiter, quote))
            using (var conn = _connProvider.GetConnection())
            {
                conn.Open();
                while (csv.ReadNextRecord() && csv.FieldCount == 1 && csv[0].Length == 0)
                {
                }
                string[] headers = new string[csv.FieldCount];
                for (int i = 0; i < headers.Length; i++)
                {
                    headers[i] = csv[i];
                }
                string template = ProduceInsertTemplate(headers);
                // Files carry more (or fewer) trailing charge columns than the staging table, so
                // values are cut or padded to the template's column count.
                int open = template.IndexOf('(');
                int columnCount = template.Substring(open, template.LastIndexOf(") VALUES", StringComparison.OrdinalIgnoreCase) - open).Split(',').Length;

                using (var cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    while (csv.ReadNextRecord())
                    {
                        if (_cancelled)
                        {
                            return;
                        }
                        if (csv.FieldCount == 1 && csv[0].Length == 0)
                        {
                            continue;
                        }

                        var values = new List<string>();
                        for (int i = 0; i < csv.FieldCount; i++)
                        {
                            if (i < headers.Length && _ignoredColumns.Contains(headers[i]))
                            {
                                continue;
                            }
                            values.Add(csv[i]);
                        }

                        var sql = new StringBuilder(template);
                        cmd.Parameters.Clear();
                        for (int i = 0; i < columnCount; i++)
                        {
                            sql.Append(i == 0 ? "@p0" : ",@p" + i);
                            cmd.Parameters.AddWithValue("@p" + i, i < values.Count ? values[i] : "");
                        }
                        sql.Append(")");
                        cmd.CommandText = sql.ToString();
                        cmd.ExecuteNonQuery();
                        parsedRecordCount++;

                        _percentComplete = (int)(98 * (csv.CurrentLineIndex / (double)totalLineCount));
                        _importWorker.ReportProgress(_percentComplete, _displayStatus);
                    }
                }
            }

            ValidateImportedStagingRecords(_connProvider, parsedRecordCount);

            // The move, its checks and the reporting rebuild commit together or not at all.
            _percentComplete = 99;
            _displayStatus = "Moving from staging to main tables (Could take a couple of minutes).";
            _importWorker.ReportProgress(_percentComplete, _displayStatus);
            using (var conn = _connProvider.GetConnection())
            {
                conn.Open();
                using (SqlTransaction trans = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    DatabaseHelper.RunSQLStreamUsingConnection(DatabaseHelper.GetScriptStream(ImportScriptName), conn, trans);
                    ValidateImportedRecords(conn, trans);

                    _displayStatus = "Preparing table for reporting (Could take a couple of minutes).";
                    _importWorker.ReportProgress(_percentComplete, _displayStatus);
                    DatabaseHelper.RunSQLStreamUsingConnection(DatabaseHelper.GetScriptStream("Import.IMPORT_FBODATA.sql"), conn, trans);
                    UpdateDatabase.UpdateFBOFlatDataCharges(conn, trans);

                    // Disposing the transaction without a commit rolls it back.
                    if (_cancelled)
                    {
                        return;
                    }
                    trans.Commit();
                }
            }
            _percentComplete = 100;
        }

        #region Events

        public event EventHandler OnProgressChanged;
        private void ImportProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (this.OnProgressChanged != null)
            {
                this.OnProgressChanged(this, null);
            }
        }

        private void ImportComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                _exceptionOccured = true;
                _exceptionMessage = e.Error.Message;
            }

            // Exactly one of the three events is raised; an exception takes priority.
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

        public event EventHandler OnImportCancelled;
        public event EventHandler OnImportComplete;
        public event EventHandler OnImportException;
        #endregion

        #endregion
    }
}
