/*
 * Holds the fixed header tables that describe, column by column, each supported import and export
 * file layout, plus the SQL helpers that empty tables and run embedded scripts.
 * GetHeadersForFileType and GetExportHeadersForFileType pick a table by FFTFileType and return the
 * shared static array itself. GetEDISmartPostColumnNames turns header text into database column
 * names, position by position. GetScriptStream loads a script from this assembly's resources, and
 * the RunSQLStreamUsingConnection overloads split it into batches and execute them in order,
 * either inside a transaction they create or inside one the caller passes in. A single static
 * counter, advanced by both running overloads, numbers the transactions they create.
 */
using System;
using System.IO;
using System.Reflection;

namespace PriraVik.Data.Database
{
    /// <summary>
    /// Static helper with no instance state. The only field that is ever reassigned is the script
    /// counter, so every lookup method returns the same result for the same input, however many
    /// times it is called.
    /// </summary>
    public static class DatabaseHelper
    {
        /// <summary>
        /// Get the headers that we're requiring for a given type of file
        /// </summary>
        /// <param name="fileType"></param>
        /// <returns></returns>
        public static string[] GetHeadersForFileType(FFTFileType fileType)
        {
            // Matching is by exact enum value, and similar layouts are never grouped here. Each
            // case returns a reference to the one shared array, not a copy. A caller that writes
            // into the result therefore changes that table for every later caller in the process;
            // readonly only stops the field itself from being reassigned.
            switch(fileType)
            {
                // Base FBO express/ground layout. Unlike the C3PO, 2011 and Jan15 tables, it has
                // no TDMasterTrackingID, packaging, dimension, cost-allocation, alternate-address,
                // CrossRef or Rated Method entries. Recipient Name therefore follows Meter Number
                // directly, and Entry Date follows Zone Code.
                case FFTFileType.FBOExpressGround:
                    return FBO_EXPRESS_GROUND_HEADERS;
                // The variant table has the base table's order but differs in spelling: "Store
                // Id", "Actual Weight", "Actual Weight Unit", "Rated Weight" and "Original
                // Recipient country". It also inserts "Rated Method" before the charge pairs. The
                // export lookup has no case for this type.
                case FFTFileType.FBOExpressGroundVariant:
                    return FBO_EXPRESS_GROUND_VARIANT_HEADERS;
                // The 2011 table carries the C3PO-style extra columns, but it places "Shipment
                // Notes" right after CrossRefTrackingID and before Entry Date, where the C3PO
                // table has it as the very last entry. Every later position shifts by one compared
                // with C3PO.
                case FFTFileType.FBOExpressGround2011:
                    return FBO_EXPRESS_GROUND_2011_HEADERS;
                // The C3PO table adds TDMasterTrackingID, Service Packaging and the Dim columns
                // after Meter Number, the cost-allocation, alternate-address and CrossRef entries
                // after Zone Code, and Rated Method before the charge pairs, and it ends with
                // "Shipment Notes". The export lookup has no case for this type, so exporting it
                // yields an empty array.
                case FFTFileType.FBOExpressGroundC3PO:
                    return FBO_EXPRESSGROUND_C3PO_HEADERS;
                // The Jan15 FBO table follows the C3PO order and inserts eight entries after Rated
                // Method, from "Sort Hub" through "Tendered Date", before the charge pairs, then
                // ends with "Shipment Notes". The export lookup returns this same array, so import
                // and export column order match.
                case FFTFileType.FBOExpressGroundJan15:
                    return FBO_EXPRESSGROUND_JAN15_HEADERS;
                // The FBO SmartPost table has a different shape from the express/ground tables:
                // invoice and billing-group fields, then package fields, then alternating "Charge
                // Description" / "Billed Charge Amount" entries. The export lookup returns this
                // same array.
                case FFTFileType.FBOSmartPost:
                    return FBO_SMARTPOST_HEADERS;
                // The FFTv3 table keeps the base express/ground order under reworded names, such
                // as "Payment Payor Code" and "RMA Number". The export lookup returns the same
                // array.
                case FFTFileType.FFTv3Export:
                    return FFTV3_HEADERS;
                // The EDI express/ground table has 145 entries, at index 0 to 144. The export
                // lookup returns the same array.
                case FFTFileType.EDIExpressGround:
                    return EDI_EXPRESSGROUND_HEADERS;
                // The C3PO EDI table is the 145-entry EDI express/ground list with "Rate Ind"
                // appended at index 145. It exists only on the import side; the export switch has
                // no case for it.
                case FFTFileType.EDIExpressGroundC3PO:
                    return EDI_EXPRESSGROUND_C3PO_HEADERS;
                // On import, EDI SmartPost uses EDI_SMARTPOST_HEADERS, which lists both spellings
                // of several headers, for example "P Chrg 1" and "P Charge 1", plus "Value 1" to
                // "Value 9". The export lookup uses a different, shorter table for the same type.
                case FFTFileType.EDISmartPost:
                    return EDI_SMARTPOST_HEADERS;
                // The Jan15 EDI express/ground table has 93 entries and is shared with the export
                // lookup, so both directions use one column order.
                case FFTFileType.EDIExpressGroundJAN15:
                    return EDI_EXPRESSGROUND_JAN15_HEADERS;
                // Every value without a case lands here, including EDISmartPostJan15, which only
                // the export switch handles.
                default:
                    // A new zero-length array is created on each call, never null. Callers can
                    // test Length without a null check, and writing into it cannot affect anyone
                    // else.
                    return new string[0];
            }
        }

        /// <summary>
        /// Export counterpart of GetHeadersForFileType. It covers fewer file types, and for the two
        /// EDI SmartPost types it uses dedicated export tables instead of the import ones.
        /// </summary>
        public static string[] GetExportHeadersForFileType(FFTFileType fileType)
        {
            // Only the listed types have an export layout. FBOExpressGroundVariant,
            // FBOExpressGroundC3PO and EDIExpressGroundC3PO reach the default branch and get an
            // empty array, even though the import switch knows them. As on import, each hit
            // returns the shared array, not a copy.
            switch (fileType)
            {
                // This is the same reference the import lookup returns for this type, so anything
                // read with the import headers is written back in identical column order.
                case FFTFileType.FBOExpressGroundJan15:
                    return FBO_EXPRESSGROUND_JAN15_HEADERS;
                // Shared with import. The base express/ground table has no Rated Method and no
                // Shipment Notes entries, so the export has neither column.
                case FFTFileType.FBOExpressGround:
                    return FBO_EXPRESS_GROUND_HEADERS;
                // Shared with import. For this type, "Shipment Notes" sits in the middle of the
                // export, right after CrossRefTrackingID.
                case FFTFileType.FBOExpressGround2011:
                    return FBO_EXPRESS_GROUND_2011_HEADERS;
                // Shared with import; the export keeps the alternating Charge Description / Billed
                // Charge Amount layout.
                case FFTFileType.FBOSmartPost:
                    return FBO_SMARTPOST_HEADERS;
                // Shared with import, so the export carries the FFTv3 header wording, such as
                // "Payment Payor Code", not the FBO wording.
                case FFTFileType.FFTv3Export:
                    return FFTV3_HEADERS;
                // Shared with import: 93 entries, ending with "Chrg 22" and "SP Adj Amt".
                case FFTFileType.EDIExpressGroundJAN15:
                    return EDI_EXPRESSGROUND_JAN15_HEADERS;
                // Shared with import: the 145-entry list without the "Rate Ind" column that the
                // C3PO variant adds.
                case FFTFileType.EDIExpressGround:
                    return EDI_EXPRESSGROUND_HEADERS;
                // EDISmartPostJan15 appears only here. GetHeadersForFileType returns an empty
                // array for it. Its table reorders the SmartPost columns; for example, "Net Chrg"
                // comes right after "Ref 1", and the parcel charges "P Chrg 1" to "P Chrg 8"
                // precede the "Chrg n" run.
                case FFTFileType.EDISmartPostJan15:
                    return EDI_SMARTPOST_JAN15_EXPORT_HEADERS;
                // Unlike import, EDISmartPost exports with its own table. That table keeps "P
                // Charge 1" to "P Charge 4" but not the "P Chrg n" spellings, has no "Value n"
                // entries and no "Tracking No", and lists only "Msg Cd 1" to "Msg Cd 5". Its
                // "Bill-To Account" entry begins with a space.
                case FFTFileType.EDISmartPost:
                    return EDI_SMARTPOST_EXPORT_HEADERS;
                // An unknown or import-only type gets a new empty array, so an export writer sees
                // zero columns rather than null.
                default:
                    return new string[0];
            }
        }


        #region Database query helper functions

        /// <summary>
        /// Clean out the table, resets identity spec columns
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="tableName"></param>
        public static void CleanTable(System.Data.SqlClient.SqlConnection conn, string tableName)
        {
            // The name goes through QuoteTableName before concatenation, so "dbo.Orders" becomes
            // TRUNCATE TABLE [dbo].[Orders]. No transaction is attached, so use this overload only
            // when conn has no pending local transaction; SqlClient refuses to run a command whose
            // Transaction is unset while one is open. The connection must already be open, because
            // nothing here opens it.
            using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("TRUNCATE TABLE " + QuoteTableName(tableName), conn))
            {
                // The returned row count is ignored. TRUNCATE has no WHERE clause, so the whole
                // table is emptied. Any server error, for example a table referenced by a foreign
                // key, which SQL Server will not truncate, propagates uncaught.
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Clean out the table inside of a given transaction, resets identity spec columns
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="tableName"></param>
        /// <param name="trans"></param>
        public static void CleanTable(System.Data.SqlClient.SqlConnection conn, string tableName, System.Data.SqlClient.SqlTransaction trans)
        {
            // The same command is bound to trans, so the truncate becomes permanent or is undone
            // together with the caller's other work in that transaction. trans must belong to
            // conn. Commit and rollback stay with the caller.
            using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("TRUNCATE TABLE " + QuoteTableName(tableName), conn, trans))
            {
                // Nothing is rolled back here on failure; the exception reaches the caller, who
                // decides what happens to trans.
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Quote each part of a (possibly schema qualified) table name as a SQL identifier
        /// </summary>
        private static string QuoteTableName(string tableName)
        {
            // Null or empty input is returned unchanged. CleanTable then sends "TRUNCATE TABLE "
            // with no name, so the failure comes from the server at ExecuteNonQuery rather than
            // from this method.
            if (string.IsNullOrEmpty(tableName))
                return tableName;
            // Every dot separates parts, even one written inside brackets. Trace: "[a.b]" splits
            // into "[a" and "b]", which come out as "[a].[b]".
            string[] parts = tableName.Split('.');
            // Each part is handled independently, and empty parts are kept. Trace: "dbo..T" gives
            // "dbo", "" and "T", which become "[dbo].[].[T]".
            for (int i = 0; i < parts.Length; i++)
            {
                // Whitespace is trimmed first, then every leading '[' and every trailing ']' is
                // stripped, so already-bracketed input is not wrapped twice. Trace: " [Orders] "
                // becomes "Orders", and "[[x]]" becomes "x" because TrimStart and TrimEnd remove
                // repeats.
                string part = parts[i].Trim().TrimStart('[').TrimEnd(']');
                // Each ']' left inside the part is doubled, the SQL Server escape for a closing
                // bracket in a delimited identifier, and the part is then wrapped in brackets.
                // Trace: "a]b" becomes "[a]]b]".
                parts[i] = "[" + part.Replace("]", "]]") + "]";
            }
            // The parts are rejoined with dots in their original order. Trace: "sales. Orders"
            // becomes "[sales].[Orders]", since the space after the dot was trimmed.
            return string.Join(".", parts);
        }

        #endregion

        /// <summary>
        ///  Get the embedded SQL script with the given file name
        /// </summary>
        public static Stream GetScriptStream(string filename)
        {
            // GetExecutingAssembly is the assembly containing this class, so a script must be
            // embedded as a resource in this same project to be found here.
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            // The manifest name is the fixed prefix plus the file name as given; matching is
            // exact. Example: "Reset.sql" is looked up as "PriraVik.Data.Resources.Reset.sql". When
            // no resource has that name the framework returns null, and passing that null to the
            // runners below makes the StreamReader throw.
            return myAssembly.GetManifestResourceStream("PriraVik.Data.Resources." + filename);
        }

        /// <summary>
        /// Convenience overload for the project's Connection wrapper. It forwards the wrapper's
        /// DbConnection, so transaction handling, batching and failure behaviour are exactly those
        /// of the two-argument SqlConnection overload.
        /// </summary>
        public static void RunSQLStreamUsingConnection(Stream sqlStream, Connection conn)
        {
            // This resolves to the overload that begins and commits its own transaction. If the
            // underlying SqlConnection already has a local transaction open, SqlClient throws at
            // BeginTransaction, because it does not support parallel transactions on one
            // connection.
            RunSQLStreamUsingConnection(sqlStream, conn.DbConnection);
        }

        /// <summary>
        /// Runs one script as a single unit: either all of its batches commit together or the whole
        /// script is rolled back. conn must be open and must have no transaction already pending.
        /// </summary>
        public static void RunSQLStreamUsingConnection(Stream sqlStream, System.Data.SqlClient.SqlConnection conn)
        {
            // Starts as the empty string, so a stream with no bytes leaves it equal to
            // string.Empty for the check below.
            string sqlContents = string.Empty;
            // The whole script is read before any SQL runs. Disposing the StreamReader also closes
            // sqlStream, so the caller cannot reuse it afterwards. A null stream makes the
            // StreamReader constructor throw ArgumentNullException, which is what happens when
            // GetScriptStream found no resource.
            using (StreamReader sr = new StreamReader(sqlStream))   {   sqlContents = sr.ReadToEnd();    }

            // Empty content returns at once: no transaction is begun and the counter does not
            // move. Whitespace-only content is not empty here, so it still begins, and later
            // commits, a transaction that runs no statements.
            if (sqlContents != string.Empty)
            {
                // ReadUncommitted lets the script's reads see rows that other sessions have
                // changed but not yet committed. The name uses the counter before the increment
                // below, so the first script run by this class is "RUN_SQL_STREAM_0" and the next
                // "RUN_SQL_STREAM_1". If BeginTransaction throws because conn is closed or busy,
                // the counter stays unchanged.
                using (System.Data.SqlClient.SqlTransaction trans = conn.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted, "RUN_SQL_STREAM_" + _sqlFilesRunThisSession))
                {
                    // The try covers both splitting and execution, so a failure in any batch
                    // undoes every earlier batch of this script.
                    try
                    {
                        // The counter is incremented inside the try, after the transaction exists,
                        // so a script that later fails still uses up its number. The other
                        // overload advances the same counter.
                        _sqlFilesRunThisSession++;
                        // String.Split compares ordinally and case-sensitively, so only the exact
                        // texts "GO --" and "GO;" separate batches, wherever they occur, and the
                        // separator text itself is dropped. Trace: "A\nGO --\nB" gives "A\n" and
                        // "\nB". A line holding only "GO" is not a separator and stays inside its
                        // batch. RemoveEmptyEntries drops only the zero-length piece left between
                        // back-to-back separators.
                        string[] sqlStatements = sqlContents.Split(new string[] { "GO --", "GO;" }, StringSplitOptions.RemoveEmptyEntries);
                        // One command object serves every batch; only CommandText changes. The
                        // using disposes it before Commit runs.
                        using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
                        {
                            // The command must use the same connection the transaction was started
                            // on.
                            cmd.Connection = conn;
                            // This assignment is required: SqlClient rejects a command on a
                            // connection with a pending local transaction unless its Transaction
                            // property is set to that transaction.
                            cmd.Transaction = trans;
                            // Batches run strictly in script order, so a later batch can rely on
                            // objects created by an earlier one in the same transaction.
                            for (int i = 0; i < sqlStatements.Length; i++)
                            {
                                // Works on a local copy, so sqlStatements keeps the untrimmed
                                // text.
                                string statement = sqlStatements[i];
                                // Trimming removes the newlines and spaces left around separators.
                                // Trace: "A\n" runs as "A".
                                statement = statement.Trim();
                                // Whitespace-only pieces, such as those between two separators on
                                // separate lines, are skipped. Sending empty CommandText would
                                // make ExecuteNonQuery throw.
                                if (statement != string.Empty)
                                {
                                    // Each batch goes to the server as one command, so one batch
                                    // may hold several statements, up to the next separator.
                                    cmd.CommandText = statement;
                                    // In ADO.NET, 0 means no time limit, so a long batch waits
                                    // until the server finishes it instead of being cancelled.
                                    cmd.CommandTimeout = 0;
                                    // The affected-row count is ignored; only an exception stops
                                    // the loop early.
                                    cmd.ExecuteNonQuery();
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // This undoes every batch already run in this script, leaving the
                        // connection with no open transaction, so the caller can retry or run
                        // something else.
                        trans.Rollback();
                        // The bare throw rethrows the same exception with its original stack
                        // trace, so the caller sees the server error raised by the failing batch.
                        throw;
                    }
                    // This is reached only when every batch succeeded. If Commit itself throws,
                    // the using block disposes the uncommitted transaction, which rolls it back.
                    trans.Commit();
                }
            }
        }


        /// <summary>
        /// Run the SQL in the given file using the already opened connection & transaction
        /// </summary>
        /// <param name="sqlStream"></param>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        public static void RunSQLStreamUsingConnection(Stream sqlStream, System.Data.SqlClient.SqlConnection conn, System.Data.SqlClient.SqlTransaction trans)
        {
            // Starts as the empty string, so an empty stream is detected below.
            string sqlContents = string.Empty;
            // As in the other overload, disposing the reader also closes sqlStream, and a null
            // stream throws ArgumentNullException before any SQL runs.
            using (StreamReader sr = new StreamReader(sqlStream))
            {
                // The whole script is read at once, so splitting can see every separator before
                // execution starts.
                sqlContents = sr.ReadToEnd();
            }

            // Empty content returns without touching trans and without advancing the counter.
            // Whitespace-only content passes this check but runs no statements.
            if (sqlContents != string.Empty)
            {
                // Holds the trimmed batch being executed, overwritten each time round the loop.
                string currentStmt = "";
                // This path never commits or rolls back. trans belongs to the caller, who decides
                // the outcome of this script together with whatever else ran in the same
                // transaction.
                try
                {
                    // This advances the shared counter even though no transaction is named here,
                    // which shifts the names the other overload gives. Trace: one call here
                    // followed by one self-managed run names that transaction "RUN_SQL_STREAM_1".
                    _sqlFilesRunThisSession++;
                    // Same separator rules as the self-managed overload: only the exact,
                    // case-sensitive texts "GO --" and "GO;" split batches, and zero-length pieces
                    // are dropped.
                    string[] sqlStatements = sqlContents.Split(new string[] { "GO --", "GO;" }, StringSplitOptions.RemoveEmptyEntries);
                    // One command is reused for all batches and disposed when the loop ends.
                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
                    {
                        // conn must be open and must be the connection that trans was started on.
                        cmd.Connection = conn;
                        // trans must belong to conn; SqlClient throws when a command's transaction
                        // belongs to a different connection or has already completed.
                        cmd.Transaction = trans;
                        // Batches run in script order inside the caller's transaction, so later
                        // batches see the effects of earlier ones.
                        for (int i = 0; i < sqlStatements.Length; i++)
                        {
                            // Copied from the split array before trimming, so the array itself
                            // stays untouched.
                            currentStmt = sqlStatements[i];
                            // Removes the whitespace left around separators before the emptiness
                            // test.
                            currentStmt = currentStmt.Trim();
                            // Blank pieces are skipped; an empty CommandText would make
                            // ExecuteNonQuery throw.
                            if (currentStmt != string.Empty)
                            {
                                // Each piece runs as one command, so it may contain several
                                // statements up to the next separator.
                                cmd.CommandText = currentStmt;
                                // The limit is given in seconds. A batch still running when it
                                // runs out raises a SqlException, and every batch before it stays
                                // pending in the caller's transaction.
                                cmd.CommandTimeout = 3600; //1hr
                                // The row count is ignored; only an exception ends the loop before
                                // the last batch.
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Rethrows unchanged, so this behaves as if there were no catch. Batches that
                    // already ran remain inside trans and are not undone here, and no later batch
                    // runs. The caller decides whether to roll back.
                    throw;
                }
            }
        }

        /// <summary>
        /// Get the database column names for the given headers
        /// </summary>
        /// <param name="headers"></param>
        /// <returns></returns>
        public static string[] GetEDISmartPostColumnNames(string[] headers)
        {
            // The result has one slot per header at the same index, so header i and column name i
            // always describe the same file column. A null headers argument throws
            // NullReferenceException here, and an empty array returns an empty array.
            string[] columnNames = new string[headers.Length];
            // Headers are mapped one at a time, and no slot depends on any other. Duplicate
            // headers simply map to the same name again.
            for (int i = 0; i < headers.Length; i++)
            {
                // Matching is exact and case-sensitive on the whole text, so "invoice date", or "
                // Bill-To Account" with a leading space, matches no case and ends at the default
                // branch.
                switch (headers[i])
                {
                    // Each case stores its name and then continue moves on to the next header, so
                    // no case can fall into another. Trace: "Master EDI No" becomes "MasterEDINo".
                    case "Master EDI No": columnNames[i] = "MasterEDINo"; continue;
                    case "Invoice Number": columnNames[i] = "InvoiceNumber"; continue;
                    case "Invoice Date": columnNames[i] = "InvoiceDate"; continue;
                    case "Type": columnNames[i] = "Type"; continue;
                    case "Settle": columnNames[i] = "Settle"; continue;
                    // Spaces are removed while capitals are kept: "Inv Charge" becomes
                    // "InvCharge".
                    case "Inv Charge": columnNames[i] = "InvCharge"; continue;
                    case "Trans Cnt": columnNames[i] = "TransCnt"; continue;
                    // The hyphen is dropped and the following letter is lower-cased, giving
                    // "BilltoAccount" with a lower-case t; a database column spelled
                    // "BillToAccount" would not match it.
                    case "Bill-To Account": columnNames[i] = "BilltoAccount"; continue;
                    case "Store No": columnNames[i] = "StoreNo"; continue;
                    case "Curr": columnNames[i] = "Curr"; continue;
                    // Symbols and "No" are spelled out as "Num" in this group: "GSA #" becomes
                    // "GSANum", and the following tax-number headers become "GSTHSTNum", "QSTNum"
                    // and "VATNum".
                    case "GSA #": columnNames[i] = "GSANum"; continue;
                    case "Inv Comp Cd": columnNames[i] = "InvCompCd"; continue;
                    case "Bill Contact": columnNames[i] = "BillContact"; continue;
                    case "Bill Company": columnNames[i] = "BillCompany"; continue;
                    case "Bill Address 1": columnNames[i] = "BillAddress1"; continue;
                    case "Bill Address 2": columnNames[i] = "BillAddress2"; continue;
                    case "Bill City": columnNames[i] = "BillCity"; continue;
                    case "Bill St": columnNames[i] = "BillSt"; continue;
                    case "Bill Postal": columnNames[i] = "BillPostal"; continue;
                    // The bare "Cntry" maps to "BillCntry", while "Cntry1" to "Cntry5" keep their
                    // numbered names. Only the unnumbered header gets a prefix.
                    case "Cntry": columnNames[i] = "BillCntry"; continue;
                    case "GST-HST No": columnNames[i] = "GSTHSTNum"; continue;
                    case "QST No": columnNames[i] = "QSTNum"; continue;
                    case "VAT No": columnNames[i] = "VATNum"; continue;
                    // The column name drops "No": "PriraVik VAT No" becomes "PriraVikVAT".
                    case "PriraVik VAT No": columnNames[i] = "PriraVikVAT"; continue;
                    // "Tracking Number" and "Tracking No" go to two different columns,
                    // TrackingNumber and TrackingNo. EDI_SMARTPOST_HEADERS lists both, so both can
                    // be loaded from one row.
                    case "Tracking Number": columnNames[i] = "TrackingNumber"; continue;
                    case "Tracking No": columnNames[i] = "TrackingNo"; continue;
                    case "Shipper Account": columnNames[i] = "ShipperAccount"; continue;
                    case "Shipper Name": columnNames[i] = "ShipperName"; continue;
                    case "Shipper Company": columnNames[i] = "ShipperCompany"; continue;
                    case "Shipper Address 1": columnNames[i] = "ShipperAddress1"; continue;
                    case "Shipper Address 2": columnNames[i] = "ShipperAddress2"; continue;
                    case "Shipper City": columnNames[i] = "ShipperCity"; continue;
                    // The numbered "ST", "Postal" and "Cntry" headers keep their numbers, so each
                    // address block, whether shipper, recipient, original, purchase or alternate,
                    // lands in its own set of columns.
                    case "ST": columnNames[i] = "ST"; continue;
                    case "Postal": columnNames[i] = "Postal"; continue;
                    case "Cntry1": columnNames[i] = "Cntry1"; continue;
                    case "Recipient Account": columnNames[i] = "RecipientAccount"; continue;
                    case "Recipient Name": columnNames[i] = "RecipientName"; continue;
                    case "Recipient Company": columnNames[i] = "RecipientCompany"; continue;
                    case "Recipient Address 1": columnNames[i] = "RecipientAddress1"; continue;
                    case "Recipient Address 2": columnNames[i] = "RecipientAddress2"; continue;
                    case "Recipient City": columnNames[i] = "RecipientCity"; continue;
                    case "ST2": columnNames[i] = "ST2"; continue;
                    case "Postal2": columnNames[i] = "Postal2"; continue;
                    case "Cntry2": columnNames[i] = "Cntry2"; continue;
                    // This line and the next three map two spellings onto each of two columns.
                    // EDI_SMARTPOST_HEADERS contains all four spellings, so its mapped result
                    // names OriginalRecipientName twice and OriginalCompanyName twice.
                    case "Orig Recipient Name": columnNames[i] = "OriginalRecipientName"; continue;
                    case "Orig Recip Name": columnNames[i] = "OriginalRecipientName"; continue;
                    case "Orig Company Name": columnNames[i] = "OriginalCompanyName"; continue;
                    case "Orig Comp Name": columnNames[i] = "OriginalCompanyName"; continue;
                    // The address-line headers keep their short form: "Orig Recip Adr 1" becomes
                    // "OrigRecipAdr1", not an "Original..." name.
                    case "Orig Recip Adr 1": columnNames[i] = "OrigRecipAdr1"; continue;
                    case "Orig Recip Adr 2": columnNames[i] = "OrigRecipAdr2"; continue;
                    case "Original City": columnNames[i] = "OriginalCity"; continue;
                    case "ST3": columnNames[i] = "ST3"; continue;
                    case "Postal3": columnNames[i] = "Postal3"; continue;
                    case "Cntry3": columnNames[i] = "Cntry3"; continue;
                    case "Alt Pickup Name": columnNames[i] = "AltPickupName"; continue;
                    case "Alt Company Name": columnNames[i] = "AltCompanyName"; continue;
                    case "Alt Recip Adr 1": columnNames[i] = "AltRecipAdr1"; continue;
                    case "Alt Recip Adr 2": columnNames[i] = "AltRecipAdr2"; continue;
                    case "Alt City": columnNames[i] = "AltCity"; continue;
                    case "ST5": columnNames[i] = "ST5"; continue;
                    case "Postal5": columnNames[i] = "Postal5"; continue;
                    case "Cntry5": columnNames[i] = "Cntry5"; continue;
                    case "Ship Date": columnNames[i] = "ShipDate"; continue;
                    case "Source": columnNames[i] = "Source"; continue;
                    case "Commerce": columnNames[i] = "Commerce"; continue;
                    case "Svc": columnNames[i] = "Svc"; continue;
                    case "Pkg": columnNames[i] = "Pkg"; continue;
                    case "Payor": columnNames[i] = "Payor"; continue;
                    case "Ref 1": columnNames[i] = "Ref1"; continue;
                    case "Ref 2": columnNames[i] = "Ref2"; continue;
                    case "Ref 3": columnNames[i] = "Ref3"; continue;
                    case "Cust PO No": columnNames[i] = "CustPONo"; continue;
                    case "Cust Dept No": columnNames[i] = "CustDeptNo"; continue;
                    case "Cust Inv No": columnNames[i] = "CustInvNo"; continue;
                    case "Rebill": columnNames[i] = "Rebill"; continue;
                    // The hyphen is dropped with camel case kept: "Pre-rate" becomes "PreRate".
                    // "Pick-up" further down becomes "Pickup".
                    case "Pre-rate": columnNames[i] = "PreRate"; continue;
                    case "Scale": columnNames[i] = "Scale"; continue;
                    case "Region": columnNames[i] = "Region"; continue;
                    case "Origin Zip": columnNames[i] = "OriginZip"; continue;
                    case "IPD Adr": columnNames[i] = "IPDAdr"; continue;
                    case "COD Amt": columnNames[i] = "CODAmt"; continue;
                    case "COD Trkg No": columnNames[i] = "CODTrkgNo"; continue;
                    // "Msg Cd 1" to "Msg Cd 8" each get their own column. The EDI express/ground
                    // table's single "Msg Cd" has no case and maps to null.
                    case "Msg Cd 1": columnNames[i] = "MsgCd1"; continue;
                    case "Msg Cd 2": columnNames[i] = "MsgCd2"; continue;
                    case "Msg Cd 3": columnNames[i] = "MsgCd3"; continue;
                    case "Msg Cd 4": columnNames[i] = "MsgCd4"; continue;
                    case "Msg Cd 5": columnNames[i] = "MsgCd5"; continue;
                    case "Msg Cd 6": columnNames[i] = "MsgCd6"; continue;
                    case "Msg Cd 7": columnNames[i] = "MsgCd7"; continue;
                    case "Msg Cd 8": columnNames[i] = "MsgCd8"; continue;
                    case "Consolidated Acct": columnNames[i] = "ConsolidatedAcct"; continue;
                    // Only the spaced form "Co Cd" is handled. The "Co.Cd" in
                    // EDI_EXPRESSGROUND_HEADERS matches nothing and maps to null.
                    case "Co Cd": columnNames[i] = "CoCd"; continue;
                    case "Misc 1": columnNames[i] = "Misc1"; continue;
                    case "Misc 2": columnNames[i] = "Misc2"; continue;
                    case "Misc 3": columnNames[i] = "Misc3"; continue;
                    case "Grd Svc": columnNames[i] = "GrdSvc"; continue;
                    // This header maps to an unrelated name: "MTWT No" becomes "BundleNo". The EDI
                    // express/ground table's own "Bundle No" has no case and maps to null.
                    case "MTWT No": columnNames[i] = "BundleNo"; continue;
                    case "Non-Dup": columnNames[i] = "NonDup"; continue;
                    case "PDue": columnNames[i] = "PDue"; continue;
                    case "PDue Inv": columnNames[i] = "PDueInv"; continue;
                    case "Device No": columnNames[i] = "DeviceNo"; continue;
                    case "Device": columnNames[i] = "Device"; continue;
                    case "Shipper Dept": columnNames[i] = "ShipperDept"; continue;
                    case "RMA No": columnNames[i] = "RMANo"; continue;
                    case "Zone Jump": columnNames[i] = "ZoneJump"; continue;
                    case "Cross Ref No": columnNames[i] = "CrossRefNo"; continue;
                    // "Master ID No" is also part of the Jan15 EDI express/ground table, so this
                    // case serves that layout too.
                    case "Master ID No": columnNames[i] = "MasterIDNo"; continue;
                    case "Pick-up": columnNames[i] = "Pickup"; continue;
                    case "Orig ID": columnNames[i] = "OrigID"; continue;
                    case "Dest ID": columnNames[i] = "DestID"; continue;
                    case "Handling": columnNames[i] = "Handling"; continue;
                    case "Exceptn": columnNames[i] = "Exceptn"; continue;
                    case "Attempt Date": columnNames[i] = "AttemptDate"; continue;
                    case "Attempt Time": columnNames[i] = "AttemptTime"; continue;
                    // "Delivery" and "Time" are separate columns. The EDI express/ground table's
                    // "Dlvry Date" has no case and maps to null.
                    case "Delivery": columnNames[i] = "Delivery"; continue;
                    case "Time": columnNames[i] = "Time"; continue;
                    case "Signature": columnNames[i] = "Signature"; continue;
                    case "Svc Area": columnNames[i] = "SvcArea"; continue;
                    case "Final": columnNames[i] = "Final"; continue;
                    case "Svc Pct": columnNames[i] = "SvcPct"; continue;
                    case "Pcs": columnNames[i] = "Pcs"; continue;
                    case "Wt Unit": columnNames[i] = "WtUnit"; continue;
                    case "Bill Wt": columnNames[i] = "BillWt"; continue;
                    case "Orig Wt": columnNames[i] = "OrigWt"; continue;
                    case "Length": columnNames[i] = "Length"; continue;
                    case "Width": columnNames[i] = "Width"; continue;
                    case "Height": columnNames[i] = "Height"; continue;
                    case "Dim Unit": columnNames[i] = "DimUnit"; continue;
                    case "Divisor": columnNames[i] = "Divisor"; continue;
                    // "Dec Value" keeps its short form, while the very next header spells out
                    // "Customs Value". The EDI express/ground table's "Customs" and "Cus Curr"
                    // have no case.
                    case "Dec Value": columnNames[i] = "DecValue"; continue;
                    case "Customs Value": columnNames[i] = "CustomsValue"; continue;
                    // "Entry Number" becomes "EntryNo". The shorter "Entry No" used by the EDI
                    // express/ground table has no case and maps to null.
                    case "Entry Number": columnNames[i] = "EntryNo"; continue;
                    case "DV-Cus Curr": columnNames[i] = "DVCusCurr"; continue;
                    case "GSA Def Wt Flag": columnNames[i] = "GSADefWtFlag"; continue;
                    case "Rev Threshold Amt": columnNames[i] = "RevThresholdAmt"; continue;
                    // Only "Multi Wt" with a space matches. "Multi-Wt" from
                    // EDI_EXPRESSGROUND_HEADERS maps to null.
                    case "Multi Wt": columnNames[i] = "MultiWt"; continue;
                    case "Ground Tracking Number": columnNames[i] = "GroundTrackingNumber"; continue;
                    case "Rev Thres Curr": columnNames[i] = "RevThresCurr"; continue;
                    case "FR Waiver": columnNames[i] = "FRWaiver"; continue;
                    case "Intl Ground Ship No": columnNames[i] = "IntlGroundShipNo"; continue;
                    // "Net Chrg" and "Curr2" below are separate from the invoice-level "Inv
                    // Charge" and "Curr" above, so amounts in both currencies survive the mapping.
                    case "Net Chrg": columnNames[i] = "NetChrg"; continue;
                    case "Curr2": columnNames[i] = "Curr2"; continue;
                    case "Exc Curr": columnNames[i] = "ExcCurr"; continue;
                    case "Exchg Rate": columnNames[i] = "ExchgRate"; continue;
                    case "Count": columnNames[i] = "Count"; continue;
                    case "NonTrans Svc": columnNames[i] = "NonTransSvc"; continue;
                    case "Quantity": columnNames[i] = "Quantity"; continue;
                    case "Unit Price": columnNames[i] = "UnitPrice"; continue;
                    case "Call Tag": columnNames[i] = "CallTag"; continue;
                    case "Fuel Pct": columnNames[i] = "FuelPct"; continue;
                    case "EU Bd": columnNames[i] = "EUBd"; continue;
                    // From here to "SP Adj Amt", the cases come in the same alternating order the
                    // EDI tables use: each "Chrg n" code column is followed by one named amount.
                    // Trace: "Chrg 1" becomes Chrg1, then "Freight Amt" becomes FreightAmt.
                    case "Chrg 1": columnNames[i] = "Chrg1"; continue;
                    case "Freight Amt": columnNames[i] = "FreightAmt"; continue;
                    case "Chrg 2": columnNames[i] = "Chrg2"; continue;
                    // "Vol Disc" gains an Amt suffix and becomes VolDiscAmt. The header "Vol Disc
                    // Amt" from the EDI express/ground table has no case and maps to null; the
                    // same holds for "Earned Disc Amt" and "Auto Disc Amt".
                    case "Vol Disc": columnNames[i] = "VolDiscAmt"; continue;
                    case "Chrg 3": columnNames[i] = "Chrg3"; continue;
                    case "Earned Disc": columnNames[i] = "EarnedDiscAmt"; continue;
                    case "Chrg 4": columnNames[i] = "Chrg4"; continue;
                    case "Auto Disc": columnNames[i] = "AutoDiscAmt"; continue;
                    case "Chrg 5": columnNames[i] = "Chrg5"; continue;
                    // "Disc" in the header is replaced rather than kept: "Perf Price Disc" becomes
                    // "PerfPriceAmt". The header "Perf Price Amt" itself has no case.
                    case "Perf Price Disc": columnNames[i] = "PerfPriceAmt"; continue;
                    case "Chrg 6": columnNames[i] = "Chrg6"; continue;
                    case "Fuel Amt": columnNames[i] = "FuelAmt"; continue;
                    case "Chrg 7": columnNames[i] = "Chrg7"; continue;
                    case "Resi Amt": columnNames[i] = "ResiAmt"; continue;
                    case "Chrg 8": columnNames[i] = "Chrg8"; continue;
                    // Upper-case abbreviations stay as written: "DAS Amt" becomes "DASAmt".
                    case "DAS Amt": columnNames[i] = "DASAmt"; continue;
                    case "Chrg 9": columnNames[i] = "Chrg9"; continue;
                    // The hyphen is removed and camel case kept: "On-Call Amt" becomes
                    // "OnCallAmt".
                    case "On-Call Amt": columnNames[i] = "OnCallAmt"; continue;
                    case "Chrg 10": columnNames[i] = "Chrg10"; continue;
                    // The periods are dropped: "D.V. Amt" becomes "DVAmt". The similar "C.L.Cnt"
                    // in the EDI express/ground table has no case.
                    case "D.V. Amt": columnNames[i] = "DVAmt"; continue;
                    case "Chrg 11": columnNames[i] = "Chrg11"; continue;
                    case "Sign Svc Amt": columnNames[i] = "SignSvcAmt"; continue;
                    case "Chrg 12": columnNames[i] = "Chrg12"; continue;
                    case "Sat Amt": columnNames[i] = "SatAmt"; continue;
                    case "Chrg 13": columnNames[i] = "Chrg13"; continue;
                    case "Addn Hndlg Amt": columnNames[i] = "AddnHndlgAmt"; continue;
                    case "Chrg 14": columnNames[i] = "Chrg14"; continue;
                    case "Adr Corr Amt": columnNames[i] = "AdrCorrAmt"; continue;
                    case "Chrg 15": columnNames[i] = "Chrg15"; continue;
                    case "GST Amt": columnNames[i] = "GSTAmt"; continue;
                    case "Chrg 16": columnNames[i] = "Chrg16"; continue;
                    case "Duty Amt": columnNames[i] = "DutyAmt"; continue;
                    case "Chrg 17": columnNames[i] = "Chrg17"; continue;
                    case "Adv Fee Amt": columnNames[i] = "AdvFeeAmt"; continue;
                    case "Chrg 18": columnNames[i] = "Chrg18"; continue;
                    case "Orig VAT Amt": columnNames[i] = "OrigVATAmt"; continue;
                    case "Chrg 19": columnNames[i] = "Chrg19"; continue;
                    case "Misc 1 Amt": columnNames[i] = "Misc1Amt"; continue;
                    case "Chrg 20": columnNames[i] = "Chrg20"; continue;
                    case "Misc 2 Amt": columnNames[i] = "Misc2Amt"; continue;
                    case "Chrg 21": columnNames[i] = "Chrg21"; continue;
                    // "Misc 3 Amt" goes to Misc3Amt, separate from the bare "Misc 3" header mapped
                    // earlier to Misc3.
                    case "Misc 3 Amt": columnNames[i] = "Misc3Amt"; continue;
                    // "Chrg 22" appears only in the Jan15 EDI and SmartPost tables. The 145-entry
                    // EDI express/ground table stops at "Chrg 21".
                    case "Chrg 22": columnNames[i] = "Chrg22"; continue;
                    // "SP Adj Amt" closes the 22-pair charge run. In the Jan15 EDI express/ground
                    // table it is the last entry, at index 92.
                    case "SP Adj Amt": columnNames[i] = "SPAdjAmt"; continue;
                    case "Purchaser": columnNames[i] = "Purchaser"; continue;
                    case "Purchased From": columnNames[i] = "PurchasedFrom"; continue;
                    case "Purchase Adr 1": columnNames[i] = "PurchaseAdr1"; continue;
                    case "Purchase Adr 2": columnNames[i] = "PurchaseAdr2"; continue;
                    case "Purchase City": columnNames[i] = "PurchaseCity"; continue;
                    case "ST4": columnNames[i] = "ST4"; continue;
                    case "Postal4": columnNames[i] = "Postal4"; continue;
                    case "Cntry4": columnNames[i] = "Cntry4"; continue;
                    // The "Purchase..." block and "ITN No" above map one to one with spaces
                    // removed; the purchase address uses the numbered ST4/Postal4/Cntry4 set.
                    case "ITN No": columnNames[i] = "ITNNo"; continue;
                    case "Parcel No": columnNames[i] = "ParcelNo"; continue;
                    case "Act Wt Unit": columnNames[i] = "ActWtUnit"; continue;
                    case "Act Wt": columnNames[i] = "ActWt"; continue;
                    case "Est Wt Unit": columnNames[i] = "EstWtUnit"; continue;
                    case "Est Wt": columnNames[i] = "EstWt"; continue;
                    case "P Length": columnNames[i] = "PLength"; continue;
                    case "P Width": columnNames[i] = "PWidth"; continue;
                    case "P Height": columnNames[i] = "PHeight"; continue;
                    case "P Unit": columnNames[i] = "PUnit"; continue;
                    // The abbreviation changes in the column: "P Net Chrg" becomes "PNetChg",
                    // without the r.
                    case "P Net Chrg": columnNames[i] = "PNetChg"; continue;
                    // The hyphen is dropped: "Sub-Class" becomes "SubClass".
                    case "Sub-Class": columnNames[i] = "SubClass"; continue;
                    case "E Flag": columnNames[i] = "EFlag"; continue;
                    case "P Flag": columnNames[i] = "PFlag"; continue;
                    case "Category": columnNames[i] = "Category"; continue;
                    case "Size": columnNames[i] = "Size"; continue;
                    case "Del Conf": columnNames[i] = "DelConf"; continue;
                    case "Sort Date": columnNames[i] = "SortDate"; continue;
                    case "P Ref": columnNames[i] = "PRef"; continue;
                    case "Sort Cd": columnNames[i] = "SortCd"; continue;
                    case "Zone Cd": columnNames[i] = "ZoneCd"; continue;

                    case "Cust Ref ID": columnNames[i] = "CustRefID"; continue;
                    case "EPDI No": columnNames[i] = "EPDINo"; continue;
                    case "Cust Parcel ID": columnNames[i] = "CustParcelID"; continue;
                    // Both "P Chrg n" and "P Charge n", for n = 1 to 10, land in PChargen.
                    // EDI_SMARTPOST_HEADERS lists both spellings side by side, so each of those
                    // ten names appears twice in its mapped result. The Jan15 export table uses
                    // only "P Chrg 1" to "P Chrg 8", and the older export table only "P Charge 1"
                    // to "P Charge 4".
                    case "P Chrg 1": columnNames[i] = "PCharge1"; continue;
                    case "P Charge 1": columnNames[i] = "PCharge1"; continue;
                    case "P Frt Amt": columnNames[i] = "PFrtAmt"; continue;
                    case "P Chrg 2": columnNames[i] = "PCharge2"; continue;
                    case "P Charge 2": columnNames[i] = "PCharge2"; continue;
                    case "Non-Mach Amt": columnNames[i] = "NonMachAmt"; continue;
                    case "P Chrg 3": columnNames[i] = "PCharge3"; continue;
                    case "P Charge 3": columnNames[i] = "PCharge3"; continue;
                    case "Dlvry Conf Amt": columnNames[i] = "DlvryConfAmt"; continue;
                    case "P Chrg 4": columnNames[i] = "PCharge4"; continue;
                    case "P Charge 4": columnNames[i] = "PCharge4"; continue;
                    // Only the underscore form is handled: "P_Fuel Amt" becomes "PFuelAmt". A
                    // header written "P Fuel Amt" with a space maps to null.
                    case "P_Fuel Amt": columnNames[i] = "PFuelAmt"; continue;
                    case "P Chrg 5": columnNames[i] = "PCharge5"; continue;
                    case "P Charge 5": columnNames[i] = "PCharge5"; continue;
                    case "P Duty Amt": columnNames[i] = "PDutyAmt"; continue;
                    case "P DAS Amt": columnNames[i] = "PDASAmt"; continue;
                    case "P Chrg 6": columnNames[i] = "PCharge6"; continue;
                    case "P Charge 6": columnNames[i] = "PCharge6"; continue;
                    case "P GST Amt": columnNames[i] = "PGSTAmt"; continue;
                    case "P Disc Amt": columnNames[i] = "PDiscAmt"; continue;
                    case "P Chrg 7": columnNames[i] = "PCharge7"; continue;
                    case "P Charge 7": columnNames[i] = "PCharge7"; continue;
                    case "P HST Amt": columnNames[i] = "PHSTAmt"; continue;
                    // "P Misc1 Amt" becomes PMisc1Amt, while "P Misc Amt 1" further down becomes
                    // PMiscAmt1. These are two different columns, not aliases.
                    case "P Misc1 Amt": columnNames[i] = "PMisc1Amt"; continue;
                    case "P Chrg 8": columnNames[i] = "PCharge8"; continue;
                    case "P Charge 8": columnNames[i] = "PCharge8"; continue;
                    case "P PST Amt": columnNames[i] = "PPSTAmt"; continue;
                    case "P Misc2 Amt": columnNames[i] = "PMisc2Amt"; continue;
                    case "P Chrg 9": columnNames[i] = "PCharge9"; continue;
                    case "P Charge 9": columnNames[i] = "PCharge9"; continue;
                    // Distinct from "P Misc1 Amt": the position of the digit decides the column,
                    // so "P Misc Amt 1" becomes PMiscAmt1.
                    case "P Misc Amt 1": columnNames[i] = "PMiscAmt1"; continue;
                    case "P Chrg 10": columnNames[i] = "PCharge10"; continue;
                    case "P Charge 10": columnNames[i] = "PCharge10"; continue;
                    case "P Misc Amt 2": columnNames[i] = "PMiscAmt2"; continue;
                    case "Balloon Amt": columnNames[i] = "BalloonAmt"; continue;
                    case "Ck Ref No": columnNames[i] = "CkRefNo"; continue;
                    case "Resolution": columnNames[i] = "Resolution"; continue;
                    case "Reason Code": columnNames[i] = "ReasonCode"; continue;
                    case "Request Amt": columnNames[i] = "RequestAmt"; continue;
                    case "Amt Due": columnNames[i] = "AmtDue"; continue;
                    case "Amt Adjusted": columnNames[i] = "AmtAdjusted"; continue;
                    case "Orig Adj Code": columnNames[i] = "OrigAdjCode"; continue;
                    case "Seq": columnNames[i] = "Seq"; continue;
                    // "P Svc" and "P_Svc" on the next line both go to PSvc. EDI_SMARTPOST_HEADERS
                    // lists both, so its result contains PSvc twice.
                    case "P Svc": columnNames[i] = "PSvc"; continue;
                    case "P_Svc": columnNames[i] = "PSvc"; continue;
                    case "VAT Rate": columnNames[i] = "VATRate"; continue;
                    // "Invoice Number 2" has its own column, so it does not overwrite the value
                    // mapped from "Invoice Number".
                    case "Invoice Number 2": columnNames[i] = "InvoiceNumber2"; continue;
                    case "B Group ID": columnNames[i] = "BGroupID"; continue;


                    // An unmatched header gets null instead of an exception, and its position is
                    // still kept. "Value 1" to "Value 9", which EDI_SMARTPOST_HEADERS contains,
                    // end up here, as do all the EDI express/ground spellings noted above.
                    default: columnNames[i] = null; continue;

                }
            }
            // The returned array's length always equals headers.Length, and null marks every
            // header that has no column.
            return columnNames;
        }

        #region Database Headers

        /// <summary>
        /// span of the headers of sorts... Every header, in order
        /// </summary>
        private static readonly string[] FBO_EXPRESSGROUND_C3PO_HEADERS = new string[]{
            "Bill to Account Number", //0
            "Invoice Date",
            "Invoice Number",
            "Store ID",
            "Original Amount Due",
            "Current Balance",
            "Payor",
            "Ground Tracking ID Prefix", //7
            "Express or Ground Tracking ID",
            "Transportation Charge Amount",
            "Net Charge Amount",
            "Service Type",
            "Ground Service",
            "Shipment Date",
            "POD Delivery Date",
            "POD Delivery Time",
            "POD Service Area Code",
            "POD Signature Description", //16
            "Actual Weight Amount",
            "Actual Weight Units",
            "Rated Weight Amount",
            "Rated Weight Units",
            "Number of Pieces",
            "Bundle Number",
            "Meter Number",
            "TDMasterTrackingID",
            "Service Packaging",
            "Dim Length",
            "Dim Width",
            "Dim Height",
            "Dim Divisor",
            "Dim Unit",
            "Recipient Name",
            "Recipient Company",
            "Recipient Address Line 1",
            "Recipient Address Line 2",
            "Recipient City",
            "Recipient State",
            "Recipient Zip Code",
            "Recipient Country", //38
            "Shipper Company", //39
            "Shipper Name", //40
            "Shipper Address Line 1", //41
            "Shipper Address Line 2", //42
            "Shipper City", //43
            "Shipper State", //44
            "Shipper Zip Code", //45
            "Shipper Country", //46
            "Original Customer Reference",  //a47
            "Original Ref#2",  
            "Original Ref#3/PO Number",
            "Original Department Reference Description",
            "Updated Customer Reference",
            "Updated Ref#2",
            "Updated Ref#3/PO Number",
            "Updated Department Reference Description",
            "RMA#",
            "Original Recipient Address Line 1",
            "Original Recipient Address Line 2",
            "Original Recipient City", //58
            "Original Recipient State",
            "Original Recipient Zip Code",
            "Original Recipient Country",
            "Zone Code",
            "Cost Allocation",
            "Alternate Address Line 1",
            "Alternate Address Line 2",
            "Alternate City",
            "Alternate State Province",
            "Alternate Zip Code",
            "Alternate Country Code",
            "CrossRefTrackingID Prefix",
            "CrossRefTrackingID",
            "Entry Date",
            "Entry Number",
            "Customs Value",
            "Customs Value Currency Code",
            "Declared Value",
            "Declared Value Currency Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Currency Conversion Date",
            "Currency Conversion Rate",
            "Multiweight Number",
            "Multiweight Total Multiweight Units",
            "Multiweight Total Multiweight Weight",
            "Multiweight Total Shipment Charge Amount",
            "Multiweight Total Shipment Weight",
            "Ground Tracking ID Address Correction Discount Charge Amount",
            "Ground Tracking ID Address Correction Gross Charge Amount",
            "Rated Method",
            "Tracking ID Charge Description", //113
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", //oxFF - 222
            "Shipment Notes"//222
        };

        /// <summary>
        /// span of the headers of sorts... Every header, in order
        /// </summary>
        private static readonly string[] FBO_EXPRESS_GROUND_HEADERS = new string[]{
            "Bill to Account Number", //0
            "Invoice Date",
            "Invoice Number",
            "Store ID",
            "Original Amount Due",
            "Current Balance",
            "Payor",
            "Ground Tracking ID Prefix", //7
            "Express or Ground Tracking ID",
            "Transportation Charge Amount",
            "Net Charge Amount",
            "Service Type",
            "Ground Service",
            "Shipment Date",
            "POD Delivery Date",
            "POD Delivery Time",
            "POD Service Area Code",
            "POD Signature Description", //16
            "Actual Weight Amount",
            "Actual Weight Units",
            "Rated Weight Amount",
            "Rated Weight Units",
            "Number of Pieces",
            "Bundle Number",
            "Meter Number",
            "Recipient Name",
            "Recipient Company",
            "Recipient Address Line 1",
            "Recipient Address Line 2",
            "Recipient City",
            "Recipient State",
            "Recipient Zip Code",
            "Recipient Country", //38
            "Shipper Company", //39
            "Shipper Name", //40
            "Shipper Address Line 1", //41
            "Shipper Address Line 2", //42
            "Shipper City", //43
            "Shipper State", //44
            "Shipper Zip Code", //45
            "Shipper Country", //46
            "Original Customer Reference",  //47
            "Original Ref#2",  
            "Original Ref#3/PO Number",
            "Original Department Reference Description",
            "Updated Customer Reference",
            "Updated Ref#2",
            "Updated Ref#3/PO Number",
            "Updated Department Reference Description",
            "RMA#",
            "Original Recipient Address Line 1",
            "Original Recipient Address Line 2",
            "Original Recipient City", //58
            "Original Recipient State",
            "Original Recipient Zip Code",
            "Original Recipient Country",
            "Zone Code",
            "Entry Date",
            "Entry Number",
            "Customs Value",
            "Customs Value Currency Code",
            "Declared Value",
            "Declared Value Currency Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Currency Conversion Date",
            "Currency Conversion Rate",
            "Multiweight Number",
            "Multiweight Total Multiweight Units",
            "Multiweight Total Multiweight Weight",
            "Multiweight Total Shipment Charge Amount",
            "Multiweight Total Shipment Weight",
            "Ground Tracking ID Address Correction Discount Charge Amount",
            "Ground Tracking ID Address Correction Gross Charge Amount",
            "Tracking ID Charge Description", //113
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", // 221
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount"
        };

        /// <summary>
        /// span of the headers of sorts... Every header, in order
        /// </summary>
        private static readonly string[] FBO_EXPRESS_GROUND_VARIANT_HEADERS = new string[]{
            "Bill to Account Number", //0
            "Invoice Date",
            "Invoice Number",
            "Store Id",
            "Original Amount Due",
            "Current Balance",
            "Payor",
            "Ground Tracking ID Prefix", //7
            "Express or Ground Tracking ID",
            "Transportation Charge Amount",
            "Net Charge Amount",
            "Service Type",
            "Ground Service",
            "Shipment Date",
            "POD Delivery Date",
            "POD Delivery Time",
            "POD Service Area Code",
            "POD Signature Description", //16
            "Actual Weight",
            "Actual Weight Unit",
            "Rated Weight",
            "Rated Weight Units",
            "Number of Pieces",
            "Bundle Number",
            "Meter Number",
            "Recipient Name",
            "Recipient Company",
            "Recipient Address Line 1",
            "Recipient Address Line 2",
            "Recipient City",
            "Recipient State",
            "Recipient Zip Code",
            "Recipient Country", //38
            "Shipper Company", //39
            "Shipper Name", //40
            "Shipper Address Line 1", //41
            "Shipper Address Line 2", //42
            "Shipper City", //43
            "Shipper State", //44
            "Shipper Zip Code", //45
            "Shipper Country", //46
            "Original Customer Reference",  //47
            "Original Ref#2",  
            "Original Ref#3/PO Number",
            "Original Department Reference Description",
            "Updated Customer Reference",
            "Updated Ref#2",
            "Updated Ref#3/PO Number",
            "Updated Department Reference Description",
            "RMA#",
            "Original Recipient Address Line 1",
            "Original Recipient Address Line 2",
            "Original Recipient City", //58
            "Original Recipient State",
            "Original Recipient Zip Code",
            "Original Recipient country",
            "Zone Code",
            "Entry Date",
            "Entry Number",
            "Customs Value",
            "Customs Value Currency Code",
            "Declared Value",
            "Declared Value Currency Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Currency Conversion Date",
            "Currency Conversion Rate",
            "Multiweight Number",
            "Multiweight Total Multiweight Units",
            "Multiweight Total Multiweight Weight",
            "Multiweight Total Shipment Charge Amount",
            "Multiweight Total Shipment Weight",
            "Ground Tracking ID Address Correction Discount Charge Amount",
            "Ground Tracking ID Address Correction Gross Charge Amount",
            "Rated Method", //113
            "Tracking ID Charge Description", //113
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", // 221
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount"
        };

        /// <summary>
        /// Span of the headers of sorts... Every header, in order
        /// </summary>
        private static readonly string[] FBO_EXPRESS_GROUND_2011_HEADERS = new string[]{
            "Bill to Account Number", //0
            "Invoice Date",
            "Invoice Number",
            "Store ID",
            "Original Amount Due",
            "Current Balance",
            "Payor",
            "Ground Tracking ID Prefix", //7
            "Express or Ground Tracking ID",
            "Transportation Charge Amount",
            "Net Charge Amount",
            "Service Type",
            "Ground Service",
            "Shipment Date",
            "POD Delivery Date",
            "POD Delivery Time",
            "POD Service Area Code",
            "POD Signature Description", //16
            "Actual Weight Amount",
            "Actual Weight Units",
            "Rated Weight Amount",
            "Rated Weight Units",
            "Number of Pieces",
            "Bundle Number",
            "Meter Number",
            "TDMasterTrackingID",
            "Service Packaging",
            "Dim Length",
            "Dim Width",
            "Dim Height",
            "Dim Divisor",
            "Dim Unit",
            "Recipient Name",
            "Recipient Company",
            "Recipient Address Line 1",
            "Recipient Address Line 2",
            "Recipient City",
            "Recipient State",
            "Recipient Zip Code",
            "Recipient Country", //38
            "Shipper Company", //39
            "Shipper Name", //40
            "Shipper Address Line 1", //41
            "Shipper Address Line 2", //42
            "Shipper City", //43
            "Shipper State", //44
            "Shipper Zip Code", //45
            "Shipper Country", //46
            "Original Customer Reference",  //47
            "Original Ref#2",  
            "Original Ref#3/PO Number",
            "Original Department Reference Description",
            "Updated Customer Reference",
            "Updated Ref#2",
            "Updated Ref#3/PO Number",
            "Updated Department Reference Description",
            "RMA#",
            "Original Recipient Address Line 1",
            "Original Recipient Address Line 2",
            "Original Recipient City", //58
            "Original Recipient State",
            "Original Recipient Zip Code",
            "Original Recipient Country",
            "Zone Code",
            "Cost Allocation",
            "Alternate Address Line 1",
            "Alternate Address Line 2",
            "Alternate City",
            "Alternate State Province",
            "Alternate Zip Code",
            "Alternate Country Code",
            "CrossRefTrackingID Prefix",
            "CrossRefTrackingID",
            "Shipment Notes", // This should be here
            "Entry Date",
            "Entry Number",
            "Customs Value",
            "Customs Value Currency Code",
            "Declared Value",
            "Declared Value Currency Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Currency Conversion Date",
            "Currency Conversion Rate",
            "Multiweight Number",
            "Multiweight Total Multiweight Units",
            "Multiweight Total Multiweight Weight",
            "Multiweight Total Shipment Charge Amount",
            "Multiweight Total Shipment Weight",
            "Ground Tracking ID Address Correction Discount Charge Amount",
            "Ground Tracking ID Address Correction Gross Charge Amount",
            "Rated Method", //113
            "Tracking ID Charge Description", //113
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", // 221
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount"
        };
        /// <summary>
        /// Span of the headers of sorts... Every header, in order
        /// </summary>
        private static readonly string[] FBO_EXPRESSGROUND_JAN15_HEADERS = new string[]{
            "Bill to Account Number", //0
            "Invoice Date",
            "Invoice Number",
            "Store ID",
            "Original Amount Due",
            "Current Balance",
            "Payor",
            "Ground Tracking ID Prefix", //7
            "Express or Ground Tracking ID",
            "Transportation Charge Amount",
            "Net Charge Amount",
            "Service Type",
            "Ground Service",
            "Shipment Date",
            "POD Delivery Date",
            "POD Delivery Time",
            "POD Service Area Code",
            "POD Signature Description", //16
            "Actual Weight Amount",
            "Actual Weight Units",
            "Rated Weight Amount",
            "Rated Weight Units",
            "Number of Pieces",
            "Bundle Number",
            "Meter Number",
            "TDMasterTrackingID",
            "Service Packaging",
            "Dim Length",
            "Dim Width",
            "Dim Height",
            "Dim Divisor",
            "Dim Unit",
            "Recipient Name",
            "Recipient Company",
            "Recipient Address Line 1",
            "Recipient Address Line 2",
            "Recipient City",
            "Recipient State",
            "Recipient Zip Code",
            "Recipient Country", //38
            "Shipper Company", //39
            "Shipper Name", //40
            "Shipper Address Line 1", //41
            "Shipper Address Line 2", //42
            "Shipper City", //43
            "Shipper State", //44
            "Shipper Zip Code", //45
            "Shipper Country", //46
            "Original Customer Reference",  //47
            "Original Ref#2",  
            "Original Ref#3/PO Number",
            "Original Department Reference Description",
            "Updated Customer Reference",
            "Updated Ref#2",
            "Updated Ref#3/PO Number",
            "Updated Department Reference Description",
            "RMA#",
            "Original Recipient Address Line 1",
            "Original Recipient Address Line 2",
            "Original Recipient City", //58
            "Original Recipient State",
            "Original Recipient Zip Code",
            "Original Recipient Country",
            "Zone Code",
            "Cost Allocation",
            "Alternate Address Line 1",
            "Alternate Address Line 2",
            "Alternate City",
            "Alternate State Province",
            "Alternate Zip Code",
            "Alternate Country Code",
            "CrossRefTrackingID Prefix",
            "CrossRefTrackingID",
            "Entry Date",
            "Entry Number",
            "Customs Value",
            "Customs Value Currency Code",
            "Declared Value",
            "Declared Value Currency Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Currency Conversion Date",
            "Currency Conversion Rate",
            "Multiweight Number",
            "Multiweight Total Multiweight Units",
            "Multiweight Total Multiweight Weight",
            "Multiweight Total Shipment Charge Amount",
            "Multiweight Total Shipment Weight",
            "Ground Tracking ID Address Correction Discount Charge Amount",
            "Ground Tracking ID Address Correction Gross Charge Amount",
            "Rated Method", //113//
            "Sort Hub",
            "Estimated Weight",
            "Estimated Weight Unit",
            "Postal Class",
            "Process Category",
            "Package Size",
            "Delivery Confirmation",
            "Tendered Date",

            "Tracking ID Charge Description", //113//
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", // 221
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            
            "Shipment Notes",
        };

        /// <summary>
        /// FFTv3 layout, shared by import and export. It keeps the base express/ground order
        /// through the address-correction amounts, with reworded names such as "Payment Payor
        /// Code", "Original Customer References Notes" and "RMA Number". Counting from zero,
        /// Recipient Country sits at index 32 and the first "Tracking ID Charge Description" at
        /// index 80. Because the Description and Amount texts repeat, only the position identifies
        /// each charge column.
        /// </summary>
        private static readonly string[] FFTV3_HEADERS = new string[]{
            "Bill to Account Number", //0
            "Invoice Date",
            "Invoice Number",
            "Store ID",
            "Original Amount Due",
            "Current Balance",
            "Payment Payor Code",
            "Ground Tracking ID Prefix", //7
            "Express or Ground Tracking ID",
            "Transportation Charge Amount",
            "Net Charge Amount",
            "Service Type",
            "Ground Service",
            "Shipment Date",
            "POD Delivery Date",
            "POD Delivery Time",
            "POD Service Area Code",
            "POD Signature Description", //16
            "Actual Weight Amount",
            "Actual Weight Units",
            "Rated Weight Amount",
            "Rated Weight Units",
            "Number of Pieces",
            "Bundle Number",
            "Meter Number",
            "Recipient Name",
            "Recipient Company",
            "Recipient Address Line 1",
            "Recipient Address Line 2",
            "Recipient City",
            "Recipient State",
            "Recipient Zip Code",
            "Recipient Country", //38
            "Shipper Company", //39
            "Shipper Name", //40
            "Shipper Address Line 1", //41
            "Shipper Address Line 2", //42
            "Shipper City", //43
            "Shipper State", //44
            "Shipper Zip Code", //45
            "Shipper Country", //46
            "Original Customer References Notes",  //47
            "Original Express Shipper Reference 2",  
            "Original Purchase Order Number/Express Shipper Ref 3",
            "Original Department Reference Description",
            "Updated Customer Reference Notes",
            "Updated Express Shipper Reference 2",
            "Updated Purchase Order Number/Express Shipper Ref 3",
            "Updated Department Reference Description",
            "RMA Number",
            "Original Recipient Address Line 1",
            "Original Recipient Address Line 2",
            "Original Recipient City", //58
            "Original Recipient State",
            "Original Recipient Zip Code",
            "Original Recipient Country",
            "Zone Code",
            "Entry Date",
            "Entry Number",
            "Customs Value",
            "Customs Value Currency Code",
            "Declared Value",
            "Declared Value Currency Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Commodity Description",
            "Commodity Country Code",
            "Currency Conversion Date",
            "Currency Conversion Rate",
            "Multiweight Number",
            "Multiweight Total Multiweight Units",
            "Multiweight Total Multiweight Weight",
            "Multiweight Total Shipment Charge Amount",
            "Multiweight Total Shipment Weight",
            "Ground Tracking ID Address Correction Discount Charge Amount",
            "Ground Tracking ID Address Correction Gross Charge Amount",
            "Tracking ID Charge Description", //113
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", 
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount", // 221
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount",
            "Tracking ID Charge Description",
            "Tracking ID Charge Amount"
        };

        /// <summary>
        /// span of the headers of sorts... Every header, in order
        /// </summary>
        private static readonly string[] FBO_SMARTPOST_HEADERS = new string[]{
            "Bill to Account Number", //0
            "Invoice Date",
            "Download Date",
            "Invoice Number",
            "Billing Group ID",
            "Total Packages - Per Billing Group ID", //240
            "Original Amount Due",
            "Current Balance",
            "Total Weight",
            "Total Weight Unit",
            "Sort Hub",
            "Package ID Number",
            "Service Description",
            "Package Reference",
            "Billing Group ID Text",
            "Customer Reference Billing Group ID",
            "EPDI Transmission ID",
            "Estimated Weight",
            "Estimated Weight Unit",
            "Actual Weight",
            "Actual Weight Unit",
            "Package Net Charge",
            "Postal Class",
            "Process Category",
            "Package Size",
            "Delivery Confirmation",
            "Package Sort Date", //lll - 261
            "Destination Zip Code",
            "Zone Code",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
            "Charge Description",
            "Billed Charge Amount",
        };

        /// <summary>
        /// 145 entries, index 0 to 144. From "Chrg 1" at index 35 to "Misc 3 Amt" at index 76, code
        /// and amount entries alternate. Several texts differ from what GetEDISmartPostColumnNames
        /// recognises, such as "Co.Cd", "Vol Disc Amt", "Entry No" and "Multi-Wt", so mapping this
        /// table through it leaves null in those slots.
        /// </summary>
        private static readonly string[] EDI_EXPRESSGROUND_HEADERS = new string[]{
            "Master EDI No",            //0
            "Invoice Number",   
            "Invoice Date",     
            "Type",             
            "Settle",           
            "Inv Charge",       
            "Trans Cnt",        
            "Bill-to Account",  
            "Cntry",            
            "N/A",              //9
            "Consolidated Acct",
            "Co.Cd",            
            "Grd Prefix",       
            "Tracking Number",  
            "Rebill",           
            "Non-Dup",          
            "Ship Date",        
            "Svc",              
            "Pkg",              
            "Grd Svc",          //19
            "IPD Adr",          
            "Msg Cd",           
            "Ref 1",            
            "Ref 2",            
            "Ref 3",            
            "Store No",         
            "Grd PO No",        
            "Grd Dept No",      
            "Cust Inv No",      
            "RMA No",           //29
            "Device No",        
            "Device",           
            "Payor",            
            "Net Chrg",         
            "Curr",             
            "Chrg 1",           
            "Freight Amt",      
            "Chrg 2",           
            "Vol Disc Amt",     
            "Chrg 3",           //39
            "Earned Disc Amt",  
            "Chrg 4",           
            "Auto Disc Amt",    
            "Chrg 5",           
            "Perf Price Amt",   
            "Chrg 6",           
            "Fuel Amt",         
            "Chrg 7",           
            "Resi Amt",         
            "Chrg 8",           //49
            "DAS Amt",          
            "Chrg 9",           
            "On-Call Amt",      
            "Chrg 10",          
            "D.V. Amt",         
            "Chrg 11",          
            "Sign Svc Amt",     
            "Chrg 12",          
            "Sat Amt",          
            "Chrg 13",          //59
            "Addn Hndlg Amt",   
            "Chrg 14",          
            "Adr Corr Amt",     
            "Chrg 15",          
            "GST Amt",          
            "Chrg 16",          
            "Duty Amt",         
            "Chrg 17",          
            "Adv Fee Amt",      
            "Chrg 18",          //69
            "Orig VAT Amt",     
            "Chrg 19",          
            "Misc 1 Amt",       
            "Chrg 20",          
            "Misc 2 Amt",       
            "Chrg 21",          
            "Misc 3 Amt",       
            "Exchg Rate",       
            "Exc Curr",         
            "Fuel Pct",         //79
            "EU Bd",            
            "C.L.Cnt",          
            "Call Tag",         
            "Dec Value",        
            "Customs",          
            "Cus Curr",         
            "Entry No",         
            "Bundle No",        
            "Scale",            
            "Pcs",              //89
            "Bill Wt",          
            "Orig Wt",          
            "Multi-Wt",         
            "Wt Unit",          
            "Length",           
            "Width",            
            "Height",           
            "Dim Unit",         
            "Divisor",          
            "Grd Misc 1",       //99
            "Grd Misc 2",       
            "Grd Misc 3",       
            "Shipper Name",     
            "Shipper Company",  
            "Shipper Dept",     
            "Shipper Address 1",
            "Shipper Address 2",
            "Shipper City",     
            "ST",               
            "Postal",           //109
            "US Origin",        
            "Cntry1",           
            "Region",           
            "Recipient Name",   
            "Recipient Company",
            "Recipient Address 1",
            "Recipient Address 2",
            "Recipient City",   
            "ST2",              
            "Postal2",          //119
            "Cntry2",           
            "Hndlg",            
            "Dlvry Date",       
            "Time",             
            "Final",            
            "Exceptn",          
            "Attempt Date",     
            "Attempt Time",     
            "Signature",        
            "Svc Area",         //129
            "COD Amt",          
            "COD Trkg No",      
            "PDue",             
            "PDue Inv",         
            "Svc Pct",          
            "Threshold",        
            "Orig Recip Adr 1", 
            "Orig Recip Adr 2", 
            "Original City",    
            "ST3",              //139
            "Postal3",          
            "EU VAT No",        
            "PriraVik VAT No",     
            "Cross Ref No",     
            "Intl Grd Shipmt No",//144 ME
        };

        /// <summary>
        /// Same as the regular, except with an extra column C3PO added
        /// </summary>
        private static readonly string[] EDI_EXPRESSGROUND_C3PO_HEADERS = new string[]{
            "Master EDI No",            //0
            "Invoice Number",   
            "Invoice Date",     
            "Type",             
            "Settle",           
            "Inv Charge",       
            "Trans Cnt",        
            "Bill-to Account",  
            "Cntry",            
            "N/A",              //9
            "Consolidated Acct",
            "Co.Cd",            
            "Grd Prefix",       
            "Tracking Number",  
            "Rebill",           
            "Non-Dup",          
            "Ship Date",        
            "Svc",              
            "Pkg",              
            "Grd Svc",          //19
            "IPD Adr",          
            "Msg Cd",           
            "Ref 1",            
            "Ref 2",            
            "Ref 3",            
            "Store No",         
            "Grd PO No",        
            "Grd Dept No",      
            "Cust Inv No",      
            "RMA No",           //29
            "Device No",        
            "Device",           
            "Payor",            
            "Net Chrg",         
            "Curr",             
            "Chrg 1",           
            "Freight Amt",      
            "Chrg 2",           
            "Vol Disc Amt",     
            "Chrg 3",           //39
            "Earned Disc Amt",  
            "Chrg 4",           
            "Auto Disc Amt",    
            "Chrg 5",           
            "Perf Price Amt",   
            "Chrg 6",           
            "Fuel Amt",         
            "Chrg 7",           
            "Resi Amt",         
            "Chrg 8",           //49
            "DAS Amt",          
            "Chrg 9",           
            "On-Call Amt",      
            "Chrg 10",          
            "D.V. Amt",         
            "Chrg 11",          
            "Sign Svc Amt",     
            "Chrg 12",          
            "Sat Amt",          
            "Chrg 13",          //59
            "Addn Hndlg Amt",   
            "Chrg 14",          
            "Adr Corr Amt",     
            "Chrg 15",          
            "GST Amt",          
            "Chrg 16",          
            "Duty Amt",         
            "Chrg 17",          
            "Adv Fee Amt",      
            "Chrg 18",          //69
            "Orig VAT Amt",     
            "Chrg 19",          
            "Misc 1 Amt",       
            "Chrg 20",          
            "Misc 2 Amt",       
            "Chrg 21",          
            "Misc 3 Amt",       
            "Exchg Rate",       
            "Exc Curr",         
            "Fuel Pct",         //79
            "EU Bd",            
            "C.L.Cnt",          
            "Call Tag",         
            "Dec Value",        
            "Customs",          
            "Cus Curr",         
            "Entry No",         
            "Bundle No",        
            "Scale",            
            "Pcs",              //89
            "Bill Wt",          
            "Orig Wt",          
            "Multi-Wt",         
            "Wt Unit",          
            "Length",           
            "Width",            
            "Height",           
            "Dim Unit",         
            "Divisor",          
            "Grd Misc 1",       //99
            "Grd Misc 2",       
            "Grd Misc 3",       
            "Shipper Name",     
            "Shipper Company",  
            "Shipper Dept",     
            "Shipper Address 1",
            "Shipper Address 2",
            "Shipper City",     
            "ST",               
            "Postal",           //109
            "US Origin",        
            "Cntry1",           
            "Region",           
            "Recipient Name",   
            "Recipient Company",
            "Recipient Address 1",
            "Recipient Address 2",
            "Recipient City",   
            "ST2",              
            "Postal2",          //119
            "Cntry2",           
            "Hndlg",            
            "Dlvry Date",       
            "Time",             
            "Final",            
            "Exceptn",          
            "Attempt Date",     
            "Attempt Time",     
            "Signature",        
            "Svc Area",         //129
            "COD Amt",          
            "COD Trkg No",      
            "PDue",             
            "PDue Inv",         
            "Svc Pct",          
            "Threshold",        
            "Orig Recip Adr 1", 
            "Orig Recip Adr 2", 
            "Original City",    
            "ST3",              //139
            "Postal3",          
            "EU VAT No",        
            "PriraVik VAT No",     
            "Cross Ref No",     
            "Intl Grd Shipmt No",//144 ME
            "Rate Ind",
        };

        /// <summary>
        /// 93 entries, index 0 to 92. Counting from zero, "Svc" is at index 5, "Net Chrg" at 48,
        /// "Chrg 1" at 49 and "Chrg 22" at 91, each charge code followed by its amount, with "SP
        /// Adj Amt" last. Every entry has a case in GetEDISmartPostColumnNames, so mapping this
        /// table produces no null slots.
        /// </summary>
        private static readonly string[] EDI_EXPRESSGROUND_JAN15_HEADERS = new string[]{
            "Master EDI No",                //0
            "Bill-To Account",    
            "Invoice Number",
            "Invoice Date",
            "Co Cd",
            "Svc",          //4
            "Payor",        //5
            "Ship Date",
            "Delivery",     //7
            "Tracking Number", //8
            "Shipper Name", 
            "Shipper Company",
            "Shipper Address 1",
            "Shipper City",
            "ST",
            "Postal",
            "Cntry1",
            "Pcs",
            "Bill Wt",     //17
            "Orig Wt",
            "Signature",
            "Recipient Name",
            "Recipient Company",
            "Recipient Address 1",
            "Recipient City",
            "ST2",
            "Postal2",
            "Cntry2",
            "Ref 1",
            "Ref 2",
            "Ref 3",
            "Cust Dept No",
            "Cust PO No",
            "Cust Inv No",
            "Region",
            "Height",
            "Width",
            "Length",
            "Orig Recip Adr 1",
            "Original City",
            "ST3",
            "Postal3",
            "Cntry3",
            "Dec Value",
            "Master ID No",
            "Commerce",
            "Pkg",
            "Time",
            "Net Chrg",
            "Chrg 1",
            "Freight Amt",
            "Chrg 2",
            "Vol Disc",
            "Chrg 3",
            "Earned Disc",
            "Chrg 4",
            "Auto Disc",
            "Chrg 5",
            "Perf Price Disc",
            "Chrg 6",
            "Fuel Amt",
            "Chrg 7",
            "Resi Amt",
            "Chrg 8",
            "DAS Amt",//49
            "Chrg 9",
            "On-Call Amt",
            "Chrg 10",
            "D.V. Amt",
            "Chrg 11",
            "Sign Svc Amt",
            "Chrg 12",
            "Sat Amt",
            "Chrg 13",
            "Addn Hndlg Amt",//59
            "Chrg 14",
            "Adr Corr Amt",
            "Chrg 15",
            "GST Amt",
            "Chrg 16",
            "Duty Amt",
            "Chrg 17",
            "Adv Fee Amt",
            "Chrg 18",
            "Orig VAT Amt",// 69
            "Chrg 19",
            "Misc 1 Amt",
            "Chrg 20",
            "Misc 2 Amt",
            "Chrg 21",
            "Misc 3 Amt",
            "Chrg 22",
            "SP Adj Amt",
        };

        /// <summary>
        /// span of the headers of sorts... Every header, in order
        /// </summary>
        private static readonly string[] EDI_SMARTPOST_HEADERS = new string[]{
            "Master EDI No", //0
            "Invoice Number",
            "Invoice Date",
            "Type",
            "Settle",
            "Inv Charge",
            "Trans Cnt",
            "Bill-To Account",
            "Store No",
            "Curr",
            "GSA #",
            "Inv Comp Cd",
            "Bill Contact",
            "Bill Company",
            "Bill Address 1",
            "Bill Address 2",
            "Bill City",
            "Bill St",
            "Bill Postal",
            "Cntry",
            "GST-HST No",
            "QST No",
            "VAT No",
            "PriraVik VAT No",
            "Tracking Number",
            "Tracking No",
            "Shipper Account",
            "Shipper Name",
            "Shipper Company",
            "Shipper Address 1",
            "Shipper Address 2",
            "Shipper City",
            "ST",
            "Postal",
            "Cntry1",
            "Recipient Account",
            "Recipient Name",
            "Recipient Company",
            "Recipient Address 1",
            "Recipient Address 2",
            "Recipient City",
            "ST2",
            "Postal2",
            "Cntry2",
            "Orig Recipient Name",
            "Orig Recip Name",
            "Orig Company Name",
            "Orig Comp Name",
            "Orig Recip Adr 1",
            "Orig Recip Adr 2",
            "Original City",
            "ST3",
            "Postal3",
            "Cntry3",
            "Alt Pickup Name",
            "Alt Company Name",
            "Alt Recip Adr 1",
            "Alt Recip Adr 2",
            "Alt City",
            "ST5",
            "Postal5",
            "Cntry5",
            "Ship Date",
            "Source",
            "Commerce",
            "Svc",
            "Pkg",
            "Payor",
            "Ref 1",
            "Ref 2",
            "Ref 3",
            "Cust PO No", 
            "Cust Dept No",
            "Cust Inv No",
            "Rebill",
            "Pre-rate",
            "Scale",
            "Region",
            "Origin Zip",
            "IPD Adr",
            "COD Amt",
            "COD Trkg No",
            "Msg Cd 1",
            "Msg Cd 2",
            "Msg Cd 3",
            "Msg Cd 4",
            "Msg Cd 5",
            "Msg Cd 6",
            "Msg Cd 7",
            "Msg Cd 8",
            "Consolidated Acct",
            "Co Cd",
            "Misc 1",
            "Misc 2",
            "Misc 3",
            "Grd Svc",
            "MTWT No",
            "Non-Dup",
            "PDue",
            "PDue Inv",
            "Device No",
            "Device",
            "Shipper Dept",
            "RMA No",
            "Zone Jump",
            "Cross Ref No",
            "Master ID No",
            "Pick-up",
            "Orig ID",//111
            "Dest ID",
            "Handling",
            "Exceptn",
            "Attempt Date",
            "Attempt Time",
            "Delivery",
            "Time",
            "Signature",
            "Svc Area",
            "Final",
            "Svc Pct",
            "Pcs",
            "Wt Unit",
            "Bill Wt",
            "Orig Wt",
            "Length",
            "Width",
            "Height",
            "Dim Unit",
            "Divisor",
            "Dec Value",//131
            "Customs Value",
            "Entry Number",
            "DV-Cus Curr",
            "GSA Def Wt Flag",
            "Rev Threshold Amt",
            "Multi Wt",
            "Ground Tracking Number",
            "Rev Thres Curr",
            "FR Waiver",
            "Intl Ground Ship No",//141
            "Net Chrg",
            "Curr2",
            "Exc Curr",
            "Exchg Rate",
            "Count",
            "NonTrans Svc",
            "Quantity",
            "Unit Price",
            "Call Tag",
            "Fuel Pct",
            "EU Bd",
            "Chrg 1",
            "Freight Amt",
            "Chrg 2",
            "Vol Disc",
            "Chrg 3",
            "Earned Disc",
            "Chrg 4",
            "Auto Disc",
            "Chrg 5",//179
            "Perf Price Disc",
            "Chrg 6",
            "Fuel Amt",
            "Chrg 7",
            "Resi Amt",
            "Chrg 8",
            "DAS Amt",
            "Chrg 9",
            "On-Call Amt",
            "Chrg 10",//159
            "D.V. Amt",
            "Chrg 11",
            "Sign Svc Amt",
            "Chrg 12",
            "Sat Amt",
            "Chrg 13",
            "Addn Hndlg Amt",
            "Chrg 14",
            "Adr Corr Amt",
            "Chrg 15",//169
            "GST Amt",
            "Chrg 16",
            "Duty Amt",
            "Chrg 17",
            "Adv Fee Amt",
            "Chrg 18",
            "Orig VAT Amt",
            "Chrg 19",
            "Misc 1 Amt",
            "Chrg 20",//179
            "Misc 2 Amt",
            "Chrg 21",
            "Misc 3 Amt",
            "Chrg 22",
            "SP Adj Amt",
            "Purchaser",
            "Purchased From",
            "Purchase Adr 1",
            "Purchase Adr 2",
            "Purchase City",//189
            "ST4",
            "Postal4",
            "Cntry4",
            "ITN No",
            "Parcel No",
            "Act Wt Unit",
            "Act Wt",
            "Est Wt Unit",
            "Est Wt",
            "P Length",//p,199
            "P Width",
            "P Height",
            "P Unit",
            "P Net Chrg",
            "Sub-Class",
            "E Flag",
            "P Flag",
            "Category",
            "Size",
            "Del Conf",//209
            "Sort Date",
            "P Ref",

            "Sort Cd",
            "Zone Cd",
            "Cust Ref ID",
            "EPDI No",
            "Cust Parcel ID",
            "P Chrg 1",
            "P Charge 1",
            "P Frt Amt",
            "P Chrg 2",
            "P Charge 2", //219
            "Non-Mach Amt",
            "P Chrg 3",
            "P Charge 3",
            "Dlvry Conf Amt",
            "P Chrg 4",
            "P Charge 4",
            "P_Fuel Amt",
            "P Chrg 5",
            "P Charge 5",
            "P Duty Amt",//229
            "P Chrg 6",
            "P Charge 6",
            "P GST Amt",

            "P Chrg 7",
            "P Charge 7",
            "P HST Amt",
            "P Chrg 8",//239
            "P Charge 8",
            "P PST Amt",

            "P Chrg 9",
            "P Charge 9",

            "P Misc Amt 1",
            "P Chrg 10",
            "P Charge 10",
            "P Misc Amt 2",
            "P DAS Amt",
            "P Disc Amt",
            "P Misc1 Amt",
            "P Misc2 Amt",
            "Value 1",//240
            "Value 2",
            "Value 3",
            "Value 4",
            "Value 5",
            "Value 6",
            "Value 7",
            "Value 8",
            "Value 9",
            
            "Balloon Amt",
            "Ck Ref No",
            "Resolution",
            "Reason Code",
            "Request Amt",
            "Amt Due",
            "Amt Adjusted",
            "Orig Adj Code",

            "Seq",
            "VAT Rate",
            "P Svc",
            "P_Svc",
            "Invoice Number 2",
            "B Group ID",
        };

        /// <summary>
        /// Used for exporting
        /// </summary>
        private static readonly string[] EDI_SMARTPOST_EXPORT_HEADERS = new string[]{
            "Master EDI No", //0
            "Invoice Number",
            "Invoice Date",
            "Type",
            "Settle",
            "Inv Charge",
            "Trans Cnt",
            " Bill-To Account",
            "Store No",
            "Curr",
            "GSA #",
            "Inv Comp Cd",
            "Bill Contact",
            "Bill Company",
            "Bill Address 1",
            "Bill Address 2",
            "Bill City",
            "Bill St",
            "Bill Postal",
            "Cntry",
            "GST-HST No",
            "QST No",
            "VAT No",
            "PriraVik VAT No",
            "Tracking Number",
            "Shipper Account",
            "Shipper Name",
            "Shipper Company",
            "Shipper Address 1",
            "Shipper Address 2",
            "Shipper City",
            "ST",
            "Postal",
            "Cntry1",
            "Recipient Account",
            "Recipient Name",
            "Recipient Company",
            "Recipient Address 1",
            "Recipient Address 2",
            "Recipient City",
            "ST2",
            "Postal2",
            "Cntry2",
            "Orig Recip Name",
            "Orig Comp Name",
            "Orig Recip Adr 1",
            "Orig Recip Adr 2",
            "Original City",
            "ST3",
            "Postal3",
            "Cntry3",
            "Alt Pickup Name",
            "Alt Company Name",
            "Alt Recip Adr 1",
            "Alt Recip Adr 2",
            "Alt City",
            "ST5",
            "Postal5",
            "Cntry5",
            "Ship Date",
            "Source",
            "Commerce",
            "Svc",
            "Pkg",
            "Payor",
            "Ref 1",
            "Ref 2",
            "Ref 3",
            "Cust PO No", 
            "Cust Dept No",
            "Cust Inv No",
            "Rebill",
            "Pre-rate",
            "Scale",
            "Region",
            "Origin Zip",
            "IPD Adr",
            "COD Amt",
            "COD Trkg No",
            "Msg Cd 1",
            "Msg Cd 2",
            "Msg Cd 3",
            "Msg Cd 4",
            "Msg Cd 5",
            "Consolidated Acct",
            "Co Cd",
            "Misc 1",
            "Misc 2",
            "Misc 3",
            "Grd Svc",
            "MTWT No",
            "Non-Dup",
            "PDue",
            "PDue Inv",
            "Device No",
            "Device",
            "Shipper Dept",
            "RMA No",
            "Zone Jump",
            "Cross Ref No",
            "Master ID No",
            "Pick-up",
            "Orig ID",//111
            "Dest ID",
            "Handling",
            "Exceptn",
            "Attempt Date",
            "Attempt Time",
            "Delivery",
            "Time",
            "Signature",
            "Svc Area",
            "Final",
            "Svc Pct",
            "Pcs",
            "Wt Unit",
            "Bill Wt",
            "Orig Wt",
            "Length",
            "Width",
            "Height",
            "Dim Unit",
            "Divisor",
            "Dec Value",//131
            "Customs Value",
            "Entry Number",
            "DV-Cus Curr",
            "GSA Def Wt Flag",
            "Rev Threshold Amt",
            "Multi Wt",
            "Ground Tracking Number",
            "Rev Thres Curr",
            "FR Waiver",
            "Intl Ground Ship No",//141
            "Net Chrg",
            "Curr2",
            "Exc Curr",
            "Exchg Rate",
            "Count",
            "NonTrans Svc",
            "Quantity",
            "Call Tag",
            "Fuel Pct",
            "EU Bd",
            "Chrg 1",
            "Freight Amt",
            "Chrg 2",
            "Vol Disc",
            "Chrg 3",
            "Earned Disc",
            "Chrg 4",
            "Auto Disc",
            "Chrg 5",//179
            "Perf Price Disc",
            "Chrg 6",
            "Fuel Amt",
            "Chrg 7",
            "Resi Amt",
            "Chrg 8",
            "DAS Amt",
            "Chrg 9",
            "On-Call Amt",
            "Chrg 10",//159
            "D.V. Amt",
            "Chrg 11",
            "Sign Svc Amt",
            "Chrg 12",
            "Sat Amt",
            "Chrg 13",
            "Addn Hndlg Amt",
            "Chrg 14",
            "Adr Corr Amt",
            "Chrg 15",//169
            "GST Amt",
            "Chrg 16",
            "Duty Amt",
            "Chrg 17",
            "Adv Fee Amt",
            "Chrg 18",
            "Orig VAT Amt",
            "Chrg 19",
            "Misc 1 Amt",
            "Chrg 20",//179
            "Misc 2 Amt",
            "Chrg 21",
            "Misc 3 Amt",
            "Chrg 22",
            "SP Adj Amt",
            "Purchaser",
            "Purchased From",
            "Purchase Adr 1",
            "Purchase Adr 2",
            "Purchase City",//189
            "ST4",
            "Postal4",
            "Cntry4",
            "ITN No",
            "Parcel No",
            "Act Wt Unit",
            "Act Wt",
            "Est Wt Unit",
            "Est Wt",
            "P Length",//p,199
            "P Width",
            "P Height",
            "P Unit",
            "P Net Chrg",
            "Sub-Class",
            "E Flag",
            "P Flag",
            "Category",
            "Size",
            "Del Conf",//209
            "Sort Date",
            "P Ref",

            "Sort Cd",
            "Zone Cd",
            "Cust Ref ID",
            "Cust Parcel ID",
            "P Charge 1",
            "P Frt Amt",
            "P Charge 2", //219
            "Non-Mach Amt",
            "P Charge 3",
            "Dlvry Conf Amt",
            "P Charge 4",
            "P_Fuel Amt",
            "Balloon Amt",
            "Ck Ref No",
            "Resolution",
            "Reason Code",
            "Request Amt",
            "Amt Due",
            "Amt Adjusted",
            "Orig Adj Code",

            "EPDI No"
        };

        /// <summary>
        /// Used for exporting
        /// </summary>
        private static readonly string[] EDI_SMARTPOST_JAN15_EXPORT_HEADERS = new string[]{
        "Master EDI No",
        "Invoice Number",
        "Invoice Date",
        "Type",
        "Settle",
        "Inv Charge",
        "Trans Cnt",
        "Bill-To Account",
        "Store No",
        "Curr",
        "Inv Comp Cd",
        "Bill Contact",
        "Bill Company",
        "Bill Address 1",
        "Bill Address 2",
        "Bill City",
        "Bill St",
        "Bill Postal",
        "Cntry",
        "GST-HST No",
        "QST No",
        "VAT No",
        "PriraVik VAT No",
        "Tracking Number",
        "Shipper Account",
        "Shipper Name",
        "Shipper Company",
        "Shipper Address 1",
        "Shipper Address 2",
        "Shipper City",
        "ST",
        "Postal",
        "Cntry1",
        "Recipient Account",
        "Recipient Name",
        "Recipient Company",
        "Recipient Address 1",
        "Recipient Address 2",
        "Recipient City",
        "ST2",
        "Postal2",
        "Cntry2",
        "Orig Recip Name",
        "Orig Comp Name",
        "Orig Recip Adr 1",
        "Orig Recip Adr 2",
        "Original City",
        "ST3",
        "Postal3",
        "Cntry3",
        "Purchased From",
        "Purchase Adr 1",
        "Purchase Adr 2",
        "Purchase City",
        "ST4",
        "Postal4",
        "Cntry4",
        "Alt Pickup Name",
        "Alt Company Name",
        "Alt Recip Adr 1",
        "Alt Recip Adr 2",
        "Alt City",
        "ST5",
        "Postal5",
        "Cntry5",
        "Ship Date",
        "Source",
        "Commerce",
        "Svc",
        "Pkg",
        "Payor",
        "Ref 1",
        "Net Chrg",
        "Curr2",
        "Rebill",
        "Pre-rate",
        "Scale",
        "Region",
        "Origin Zip",
        "IPD Adr",
        "COD Amt",
        "COD Trkg No",
        "Msg Cd 1",
        "Msg Cd 2",
        "Msg Cd 3",
        "Msg Cd 4",
        "Msg Cd 5",
        "Consolidated Acct",
        "Co Cd",
        "Misc 1",
        "Misc 2",
        "Misc 3",
        "Grd Svc",
        "Non-Dup",
        "PDue",
        "PDue Inv",
        "Device No",
        "Device",
        "Shipper Dept",
        "MTWT No",
        "RMA No",
        "Ref 2",
        "Ref 3",
        "Zone Jump",
        "Cross Ref No",
        "Master ID No",
        "ITN No",
        "Purchaser",
        "Pick-up",
        "Orig ID",
        "Dest ID",
        "Handling",
        "Exceptn",
        "Attempt Date",
        "Attempt Time",
        "Delivery",
        "Time",
        "Signature",
        "Svc Area",
        "Final",
        "Svc Pct",
        "Pcs",
        "Wt Unit",
        "Bill Wt",
        "Orig Wt",
        "Length",
        "Width",
        "Height",
        "Dim Unit",
        "Divisor",
        "Dec Value",
        "Customs Value",
        "Entry Number",
        "DV-Cus Curr",
        "GSA Def Wt Flag",
        "Rev Threshold Amt",
        "Cust PO No",
        "Cust Dept No",
        "Cust Inv No",
        "Multi Wt",
        "Ground Tracking Number",
        "Rev Thres Curr",
        "FR Waiver",
        "Intl Ground Ship No",
        "Exc Curr",
        "Exchg Rate",
        "Count",
        "Call Tag",
        "Fuel Pct",
        "NonTrans Svc",
        "Quantity",
        "Unit Price",
        "EU Bd",
        "Parcel No",
        "Act Wt Unit",
        "Act Wt",
        "Est Wt Unit",
        "Est Wt",
        "P Length",
        "P Width",
        "P Height",
        "P Unit",
        "P Net Chrg",
        "Sub-Class",
        "E Flag",
        "P Flag",
        "Category",
        "Size",
        "Del Conf",
        "Sort Date",
        "P Ref",
        "Sort Cd",
        "Zone Cd",
        "EPDI No",
        "Cust Parcel ID",

        "P Chrg 1",
        "P Frt Amt",
        "P Chrg 2", //219
        "Non-Mach Amt",
        "P Chrg 3",
        "Dlvry Conf Amt",
        "P Chrg 4",
        "P_Fuel Amt",
        "P Chrg 5",
        "P DAS Amt",
        "P Chrg 6",
        "P Disc Amt",
        "P Chrg 7",
        "P Misc1 Amt",
        "P Chrg 8",
        "P Misc2 Amt",

        "Chrg 1",
        "Freight Amt",
        "Chrg 2",
        "Vol Disc",
        "Chrg 3",
        "Earned Disc",
        "Chrg 4",
        "Auto Disc",
        "Chrg 5",//179
        "Perf Price Disc",
        "Chrg 6",
        "Fuel Amt",
        "Chrg 7",
        "Resi Amt",
        "Chrg 8",
        "DAS Amt",
        "Chrg 9",
        "On-Call Amt",
        "Chrg 10",//159
        "D.V. Amt",
        "Chrg 11",
        "Sign Svc Amt",
        "Chrg 12",
        "Sat Amt",
        "Chrg 13",
        "Addn Hndlg Amt",
        "Chrg 14",
        "Adr Corr Amt",
        "Chrg 15",//169
        "GST Amt",
        "Chrg 16",
        "Duty Amt",
        "Chrg 17",
        "Adv Fee Amt",
        "Chrg 18",
        "Orig VAT Amt",
        "Chrg 19",
        "Misc 1 Amt",
        "Chrg 20",//179
        "Misc 2 Amt",
        "Chrg 21",
        "Misc 3 Amt",
        "Chrg 22",
        "SP Adj Amt",
        "Tracking No",
        "Ck Ref No",
        "Resolution",
        "Reason Code",
        "Request Amt",
        "Amt Due",
        "Amt Adjusted",
        "Orig Adj Code",
        //these are mappable, but not actual columns in database that we care about (we have the value 1 chrg above)
        "Value 1",
        "Value 2",
        "Value 3",
        "Value 4",
        "Value 5",
        "Value 6",
        "Value 7",
        "Value 8",
        "Value 9",

        "Seq",
        "P_Svc",
        "VAT Rate",
        "Msg Cd 6",
        "Msg Cd 7",
        "Msg Cd 8",
        "Invoice Number 2",
        "B Group ID"
        };

        /// <summary>
        /// Shared by every caller while the class is loaded and never reset. It starts at 0, and
        /// either RunSQLStreamUsingConnection overload increases it once for each script with
        /// non-empty content, including scripts that then fail. Only the self-managed overload
        /// reads it, to name its transaction.
        /// </summary>
        private static int _sqlFilesRunThisSession = 0;

        #endregion
    }
}
