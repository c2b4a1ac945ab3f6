/*
 * Exports invoice-related tables from the database into one text file, one labelled section per
 * table, and can then delete the exported rows. Export quotes the filter strings and builds one
 * shared WHERE clause, then for each table runs a query through Connection.ExecuteReader and hands
 * the reader to Write. Write emits a header row and one delimited line per record, reporting
 * progress through the BackgroundWorker within a percent slice given to each section. Cancellation
 * is checked between queries and inside Write, and Export returns false once it is seen. When
 * Delete is set, ClearRecordsFromDB rebuilds the same filter and runs one batch of deletes after
 * the file is closed.
 */
using System;
using System.IO;
using System.Data.SqlClient;
using System.ComponentModel;

using PriraVik.Data.Database;

namespace PriraVik.Data.FileHandling
{
    public class SimpleFFTExporter
    {
        private const int OPERATIONS = 1;
        protected const int COMMODITYEXPORTFIELDS = 4;
        protected const int CHARGECODEEXPORTFIELDS = 25;

        /// <summary>
        /// Holds the worker passed to the latest Export call; the methods below use their own
        /// Worker parameter.
        /// </summary>
        private BackgroundWorker worker;
        
        /// <summary>
        /// Returns true after every section is written and any delete has run, and false as soon as
        /// a cancellation request is seen. StartNull and EndNull make the matching date argument be
        /// replaced by a fixed bound.
        /// </summary>
        public bool Export(Connection Connection, string FilePath, char Separator, char FieldDelimiter, bool Delete, DateTime StartDate, bool StartNull, DateTime EndDate, bool EndNull, string AccountNumber, string InvoiceNumber, string ServiceType, string Reference, BackgroundWorker Worker)
        {
            worker = Worker;
            // Each filter becomes a SQL literal. Null or empty input becomes the bare text null,
            // and anything else is trimmed, has single quotes doubled and is wrapped in quotes, so
            // O'Neil becomes 'O''Neil'. The later checks compare against "null" to decide whether
            // to add a condition.
            AccountNumber = string.IsNullOrEmpty(AccountNumber) ? "null" : "'" + AccountNumber.Trim().Replace("'", "''") + "'"; 
            InvoiceNumber = string.IsNullOrEmpty(InvoiceNumber) ? "null" : "'" + InvoiceNumber.Trim().Replace("'", "''") + "'"; 
            ServiceType = string.IsNullOrEmpty(ServiceType) ? "null" : "'" + ServiceType.Trim().Replace("'", "''") + "'"; 
            Reference = string.IsNullOrEmpty(Reference) ? "null" : "'" + Reference.Trim().Replace("'", "''") + "'"; 

            // The stage is passed in the user-state argument, with -1 as the percent.
            Worker.ReportProgress(-1, Progress.PreppingForExport);
            // A missing bound is replaced by a fixed date so the BETWEEN test below still has two
            // ends; rows with no invoice date pass through the IS NULL branch either way.
            if (EndNull)
            {
                EndDate = new DateTime(2020, 12, 12);
            }
            if (StartNull)
            {
                StartDate = new DateTime(1951, 1, 1);
            }
            Worker.ReportProgress(-1, Progress.ExportingData);

            SqlDataReader reader;
            string query;

            // File.CreateText overwrites any existing file. Lines starting with * mark the file
            // header, and Write uses the same prefix for its section labels.
            StreamWriter output = File.CreateText(FilePath);
            output.WriteLine("* FFT Data Export");
            output.WriteLine("* Date: " + DateTime.Now);
            output.WriteLine();

            // these strings are all checks to see whether a value was even input before adding it in the query
            string whereClause = @"WHERE (I.INVOICE_DATE IS NULL OR I.INVOICE_DATE Between '{0}' and '{1}') ";
            // Placeholders {2} to {5} appear only when their filter was given; string.Format is
            // always called with all six arguments and ignores those that are absent. The IS NULL
            // alternatives let through rows whose column is empty, including invoices with no
            // package from the outer join.
            if (!ServiceType.Equals("null") && ServiceType.Length > 0)              whereClause +=  @"AND (P.SERVICE_TYPE IS NULL OR P.SERVICE_TYPE = {2}) ";
            if (!AccountNumber.Equals("null") && AccountNumber.Length > 0)          whereClause +=  @"AND (I.BILL_TO_ACCOUNT_NUMBER IS NULL OR I.BILL_TO_ACCOUNT_NUMBER = {3}) ";
            if (!InvoiceNumber.Equals("null") && InvoiceNumber.Length > 0)          whereClause +=  @"AND (I.INVOICE_NUMBER IS NULL OR I.INVOICE_NUMBER = {4}) ";
            // A reference matches if it equals any of the eight original or updated reference
            // columns; a row where either customer reference column is null passes whatever the
            // reference.
            if (!Reference.Equals("null") && Reference.Length > 0)                  whereClause +=  @"AND (P.ORIGINAL_CUSTOMER_REFERENCE IS NULL OR P.UPDATED_CUSTOMER_REFERENCE IS NULL OR " +
                                                                                                    "(\tP.ORIGINAL_CUSTOMER_REFERENCE = {5} OR P.ORIGINAL_REFERENCE_2 = {5} or " +
                                                                                                      "\tP.ORIGINAL_REFERENCE_3_PO_NUMBER = {5} OR P.ORIGINAL_DEPARTMENT_REFERENCE = {5} or " +
                                                                                                      @"P.UPDATED_CUSTOMER_REFERENCE = {5} OR P.UPDATED_REFERENCE_2 = {5} or " +
                                                                                                      @"P.UPDATED_REFERENCE_3_PO_NUMBER = {5} OR P.UPDATED_DEPARTMENT_REFERENCE = {5}) ) ";
            if (Worker.CancellationPending)
            {
                return false;
            }


            query = @"SELECT DISTINCT I.* from INVOICE I LEFT OUTER JOIN PACKAGE P ON I.INVOICE_DB_ID = P.INVOICE_DB_ID ";
            query += whereClause;
            // Dates are written with ToShortDateString, so their text follows the current culture
            // and must be readable by the database as a date.
            query = string.Format(query, StartDate.ToShortDateString(), EndDate.ToShortDateString(), ServiceType, AccountNumber, InvoiceNumber, Reference);
            reader = Connection.ExecuteReader(query);
            if (Worker.CancellationPending)
            {
                return false;
            }
            // Sections are written in a fixed order, each with its own percent range: invoice 0 to
            // 5, multiweight 7 to 10, billing group 12 to 20, billing group charges 22 to 30,
            // package 32 to 50, package charges 52 to 70 and FBOData 72 to 100.
            Write("INVOICE", reader, output, Separator, FieldDelimiter, Worker, 0, 5);
            // Each reader is closed before the next query is opened on the same Connection.
            reader.Close();
            if (Worker.CancellationPending)
            {
                return false;
            }


            query = @"SELECT DISTINCT M.* from MULTIWEIGHT M LEFT OUTER JOIN INVOICE I ON I.INVOICE_DB_ID = M.INVOICE_DB_ID LEFT OUTER JOIN PACKAGE P ON I.INVOICE_DB_ID = P.INVOICE_DB_ID ";
            query += whereClause;
            query = string.Format(query, StartDate.ToShortDateString(), EndDate.ToShortDateString(), ServiceType, AccountNumber, InvoiceNumber, Reference);
            reader = Connection.ExecuteReader(query);
            if (Worker.CancellationPending)
            {
                return false;
            }
            Write("MULTIWEIGHT", reader, output, Separator, FieldDelimiter, Worker, 7, 10);
            reader.Close();
            if (Worker.CancellationPending)
            {
                return false;
            }


            query = @"SELECT DISTINCT B.* from BILLING_GROUP B LEFT OUTER JOIN INVOICE I ON I.INVOICE_DB_ID = B.INVOICE_DB_ID LEFT OUTER JOIN PACKAGE P ON I.INVOICE_DB_ID = P.INVOICE_DB_ID ";
            query += whereClause;
            query = string.Format(query, StartDate.ToShortDateString(), EndDate.ToShortDateString(), ServiceType, AccountNumber, InvoiceNumber, Reference);
            reader = Connection.ExecuteReader(query);
            if (Worker.CancellationPending)
            {
                return false;
            }
            Write("BILLING_GROUP", reader, output, Separator, FieldDelimiter, Worker, 12, 20);
            reader.Close();
            if (Worker.CancellationPending)
            {
                return false;
            }

            
            // Billing group charges reach the invoice through BILLING_GROUP, then PACKAGE is
            // joined so the shared filter's P columns exist.
            query = @"SELECT DISTINCT BC.* from BILLING_GROUP_CHARGES BC LEFT OUTER JOIN BILLING_GROUP B ON B.BILLING_GROUP_DB_ID = BC.BILLING_GROUP_DB_ID LEFT OUTER JOIN INVOICE I ON I.INVOICE_DB_ID = B.INVOICE_DB_ID LEFT OUTER JOIN PACKAGE P ON I.INVOICE_DB_ID = P.INVOICE_DB_ID ";
            query += whereClause;
            query = string.Format(query, StartDate.ToShortDateString(), EndDate.ToShortDateString(), ServiceType, AccountNumber, InvoiceNumber, Reference);

            reader = Connection.ExecuteReader(query);
            if (Worker.CancellationPending)
            {
                return false;
            }
            Write("BILLING_GROUP_CHARGES", reader, output, Separator, FieldDelimiter, Worker, 22, 30);
            reader.Close();
            if (Worker.CancellationPending)
            {
                return false;
            }


            query = @"SELECT DISTINCT P.* from PACKAGE P LEFT OUTER JOIN INVOICE I ON I.INVOICE_DB_ID = P.INVOICE_DB_ID ";
            query += whereClause;
            query = string.Format(query, StartDate.ToShortDateString(), EndDate.ToShortDateString(), ServiceType, AccountNumber, InvoiceNumber, Reference);
            reader = Connection.ExecuteReader(query);
            if (Worker.CancellationPending)
            {
                return false;
            }
            Write("PACKAGE", reader, output, Separator, FieldDelimiter, Worker, 32, 50);
            reader.Close();
            if (Worker.CancellationPending)
            {
                return false;
            }
            

            // Package charges reach the invoice through PACKAGE, which also supplies the P alias.
            query = @"SELECT DISTINCT PC.* from PACKAGE_CHARGES PC LEFT OUTER JOIN PACKAGE P ON P.PACKAGE_DB_ID = PC.PACKAGE_DB_ID LEFT OUTER JOIN INVOICE I ON I.INVOICE_DB_ID = P.INVOICE_DB_ID ";                
            query += whereClause;
            query = string.Format(query, StartDate.ToShortDateString(), EndDate.ToShortDateString(), ServiceType, AccountNumber, InvoiceNumber, Reference);
            reader = Connection.ExecuteReader(query);
            if (Worker.CancellationPending)
            {
                return false;
            }
            Write("PACKAGE_CHARGES", reader, output, Separator, FieldDelimiter, Worker, 52, 70);
            reader.Close();
            if (Worker.CancellationPending)
            {
                return false;
            }


            // FBOData is queried without joins and has its own column names, so its filter is
            // built here with the same placeholder numbers rather than reusing whereClause.
            query = @"SELECT F.* From FBOData F WHERE (F.InvoiceDate IS NULL OR F.InvoiceDate Between '{0}' and '{1}') ";
            if (!ServiceType.Equals("null") && ServiceType.Length > 0)              query += @"AND (F.ServiceType IS NULL OR F.ServiceType = {2}) ";
            if (!AccountNumber.Equals("null") && AccountNumber.Length > 0)          query += @"AND (F.AccountNumber IS NULL OR F.AccountNumber = {3}) ";
            if (!InvoiceNumber.Equals("null") && InvoiceNumber.Length > 0)          query += @"AND (F.InvoiceNumber IS NULL OR F.InvoiceNumber = {4}) ";
            if (!Reference.Equals("null") && Reference.Length > 0)                  query += @"AND (OriginalReference IS NULL OR UpdatedReference IS NULL OR " +
                                                                                             @"( OriginalReference = {5} OR OriginalReference2 = {5} or " +
                                                                                             "\tOriginalReference3 = {5} OR OriginalReference4 = {5} or " +
                                                                                             @"UpdatedReference = {5} OR UpdatedReference2 = {5} or " +
                                                                                             @"UpdatedReference3 = {5} OR UpdatedReference4 = {5})) ";
            // The same six arguments are used, so the FBOData filter takes the same dates and
            // quoted values as the other sections.
            query = string.Format(query, StartDate.ToShortDateString(), EndDate.ToShortDateString(), ServiceType, AccountNumber, InvoiceNumber, Reference);
            reader = Connection.ExecuteReader(query);
            if (Worker.CancellationPending)
            {
                return false;
            }
            Write("FBOData", reader, output, Separator, FieldDelimiter, Worker, 72, 100);
            reader.Close();

            
            // Closing the writer flushes everything written so far to the file.
            output.Close();

            // ClearRecordsFromDB receives the already quoted filter strings, which its "null"
            // checks depend on.
            if (Delete)
            {
                Worker.ReportProgress(-1, Progress.DeletingExportedData);
                ClearRecordsFromDB(Connection, StartDate, EndDate, ServiceType, AccountNumber, InvoiceNumber, Reference);
            }
            
            Worker.ReportProgress(-1, Progress.Finished);

            return true;
        }

        /// <summary>
        /// Expects filter strings in the form Export produces, either the text null or a quoted
        /// literal; a null argument throws at the first Equals call. All deletes go to the database
        /// as one batch.
        /// </summary>
        public void ClearRecordsFromDB(Connection conn, DateTime StartDate, DateTime EndDate, string ServiceType, string AccountNumber, string InvoiceNumber, string Reference)
        {

            string whereClause = @"WHERE (I.INVOICE_DATE IS NULL OR I.INVOICE_DATE Between '{0}' and '{1}') ";
            if (!ServiceType.Equals("null") && ServiceType.Length > 0) whereClause += @"AND (P.SERVICE_TYPE IS NULL OR P.SERVICE_TYPE = {2}) ";
            if (!AccountNumber.Equals("null") && AccountNumber.Length > 0) whereClause += @"AND (I.BILL_TO_ACCOUNT_NUMBER IS NULL OR I.BILL_TO_ACCOUNT_NUMBER = {3}) ";
            if (!InvoiceNumber.Equals("null") && InvoiceNumber.Length > 0) whereClause += @"AND (I.INVOICE_NUMBER IS NULL OR I.INVOICE_NUMBER = {4}) ";
            if (!Reference.Equals("null") && Reference.Length > 0) whereClause += @"AND (P.ORIGINAL_CUSTOMER_REFERENCE IS NULL OR P.UPDATED_CUSTOMER_REFERENCE IS NULL OR " +
                                                                                        "(\tP.ORIGINAL_CUSTOMER_REFERENCE = {5} OR P.ORIGINAL_REFERENCE_2 = {5} or " +
                                                                                          "\tP.ORIGINAL_REFERENCE_3_PO_NUMBER = {5} OR P.ORIGINAL_DEPARTMENT_REFERENCE = {5} or " +
                                                                                          @"P.UPDATED_CUSTOMER_REFERENCE = {5} OR P.UPDATED_REFERENCE_2 = {5} or " +
                                                                                          @"P.UPDATED_REFERENCE_3_PO_NUMBER = {5} OR P.UPDATED_DEPARTMENT_REFERENCE = {5}) ) ";
            // The blank lines keep each appended statement apart from the next in the batch text.
            whereClause += "\n\n";
            
            // SET NOCOUNT ON stops the server from sending a row-count message for each DELETE in
            // the batch.
            string query = " SET NOCOUNT ON; \n";
            // Child rows are deleted before their parents: billing group charges and package
            // charges first, then packages, then billing groups and invoices that no longer have
            // packages. These deletes use inner joins, so only rows linked to an invoice can
            // match.
            query += @"DELETE BC
                        FROM BILLING_GROUP_CHARGES AS BC 
	                        JOIN BILLING_GROUP AS B
		                        ON BC.BILLING_GROUP_DB_ID = B.BILLING_GROUP_DB_ID
	                        JOIN INVOICE AS I
		                        ON B.INVOICE_DB_ID = I.INVOICE_DB_ID ";
            query += whereClause;


            query += @"DELETE PC
                        FROM PACKAGE_CHARGES AS PC
	                        JOIN PACKAGE AS P
		                        ON PC.PACKAGE_DB_ID = P.PACKAGE_DB_ID
	                        JOIN INVOICE AS I
		                        ON P.INVOICE_DB_ID = I.INVOICE_DB_ID ";
            query += whereClause;

            query += @"DELETE P
                        FROM PACKAGE AS P
	                        JOIN INVOICE AS I
		                        ON P.INVOICE_DB_ID = I.INVOICE_DB_ID ";
            query += whereClause;

            // A billing group is removed when no package points to it, so groups whose packages
            // were all deleted above go now, together with any group that already had no packages.
            query += @"DELETE B
                        FROM BILLING_GROUP AS B
                        WHERE ( SELECT COUNT(*)
		                        FROM PACKAGE AS P
		                        WHERE B.BILLING_GROUP_DB_ID = P.BILLING_GROUP_DB_ID) < 1 ";
            query += "\n\n";

            // Invoices are cleared by the same rule, after the package delete has run.
            query += @"DELETE I
                        FROM INVOICE AS I
                        WHERE ( SELECT COUNT(*)
		                        FROM PACKAGE AS P
		                        WHERE I.INVOICE_DB_ID = P.INVOICE_DB_ID) < 1  ";
            query += "\n\n";

            // FBOData is filtered on its own columns with the same conditions Export used for that
            // section.
            query += @"DELETE F From FBOData F WHERE (F.InvoiceDate IS NULL OR F.InvoiceDate Between '{0}' and '{1}') ";
            if (!ServiceType.Equals("null") && ServiceType.Length > 0) query += @"AND (F.ServiceType IS NULL OR F.ServiceType = {2}) ";
            if (!AccountNumber.Equals("null") && AccountNumber.Length > 0) query += @"AND (F.AccountNumber IS NULL OR F.AccountNumber = {3}) ";
            if (!InvoiceNumber.Equals("null") && InvoiceNumber.Length > 0) query += @"AND (F.InvoiceNumber IS NULL OR F.InvoiceNumber = {4}) ";
            if (!Reference.Equals("null") && Reference.Length > 0) query += @"AND (OriginalReference IS NULL OR UpdatedReference IS NULL OR " +
                                                                                         @"( OriginalReference = {5} OR OriginalReference2 = {5} or " +
                                                                                         "\tOriginalReference3 = {5} OR OriginalReference4 = {5} or " +
                                                                                         @"UpdatedReference = {5} OR UpdatedReference2 = {5} or " +
                                                                                         @"UpdatedReference3 = {5} OR UpdatedReference4 = {5})) ";
            query += "\n\n";
            
            // One Format call fills every statement, so each {0} to {5} across the batch gets the
            // same values.
            query = string.Format(query, StartDate.ToShortDateString(), EndDate.ToShortDateString(), ServiceType, AccountNumber, InvoiceNumber, Reference);

            conn.ExecuteNonQuery(query);
        }

        /// <summary>
        /// Maps a record count linearly onto a percent range with integer arithmetic, multiplying
        /// before dividing: start 32, end 50, 50 of 100 records gives 32 + 18 * 50 / 100 = 41. A
        /// totalRecordCount of zero throws DivideByZeroException.
        /// </summary>
        public int getCurrentPercent(int startPercent, int endPercent, int currentRecordCount, int totalRecordCount)
        {
            return startPercent + (endPercent - startPercent) * currentRecordCount / totalRecordCount;
        }

        /// <summary>
        /// Writes the label line, a header row of column names, one line per data row and a blank
        /// line, in that order, returning early if cancellation is requested. The reader must be
        /// positioned before its first row; the caller closes it.
        /// </summary>
        public void Write(string Label, SqlDataReader Reader, StreamWriter Output, char Separator, char FieldDelimiter, BackgroundWorker Worker, int startPercent, int endPercent) {
            int         rowCount = 0;
            string      currentLine = "";
            string[]    headers = new string[Reader.FieldCount];

            Output.WriteLine("* " + Label);

            // read + write the headers
            for( int i = 0; i < Reader.FieldCount; ++i ) {
                headers[i] = Reader.GetName(i);
            }

            // Header and data rows go through the same DataHelper.PropertiesIntoString call, so
            // both use the same Separator and FieldDelimiter.
            currentLine = DataHelper.PropertiesIntoString(Separator, FieldDelimiter,headers);
            Output.WriteLine(currentLine);
            // rowCount includes the header row, so it is 2 after the first data row.
            rowCount++;

            if (Worker.CancellationPending)
            {
                return;
            }

            // read + write data
            while(Reader.Read()) {

                // Checked before each row, so a cancelled export stops with the rows written so
                // far.
                if(Worker.CancellationPending)
                {
                    return;
                }
                string[] output = new string[Reader.FieldCount];
                for (int j = 0; j < Reader.FieldCount; ++j)
                {
                    // DBNull.Value turns into an empty string, so NULL columns become empty
                    // fields; other values use their default ToString formatting.
                    output[j] = Reader.GetValue(j).ToString();
                }

                currentLine = DataHelper.PropertiesIntoString(Separator, FieldDelimiter,output);
                Output.WriteLine(currentLine);
                rowCount++;

                // pc starts at startPercent and rises by at most one. For the 32 to 50 section,
                // data rows 1 to 998 (rowCount 2 to 999) report 33, and from the 999th data row on
                // it reports 32.
                int pc = startPercent;
                if (rowCount < 1000 && pc < endPercent) pc++;
                Worker.ReportProgress(pc, Progress.ExportingData); 
            }
        
            // The blank line separates this section from the next label.
            Output.WriteLine();
        }
    }
}
