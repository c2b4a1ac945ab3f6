using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

#region

using PriraVik.Data.Database;
using PriraVik.Data.DataView;

#endregion

namespace PriraVik.Data.FileHandling
{
    public class SimpleFFTMover 
    {
        #region Properties

        public BackgroundWorker Worker {get; private set;}
        private IdMapper Mapper { get; set; }

        #endregion

        #region Methods

        public bool Move(Connection fromConnection, Connection toConnection, bool move, DateTime startDate, bool startNull, DateTime endDate, bool endNull, string accountNumber, string invoiceNumber, string serviceType, string reference, BackgroundWorker worker)
        {
            //set our flag to worker to class-level for ease
            Worker = worker;
            // Progress -1 with a Progress value marks a phase change rather than a percentage.
            // WriteToDB later reports real percentages from 0 to 70.
            worker.ReportProgress(-1, Progress.PreppingForExport);
            // A fresh IdMapper per call, so old-to-new ids from a previous move never leak into
            // this one.
            Mapper = new IdMapper();
            // When there is no end bound, the fixed dates below widen the range so the date filter
            // still appears in every query. Rows with a null INVOICE_DATE pass the filter
            // regardless.
            if (endNull)
            {
                endDate = new DateTime(9999, 12, 31);//move everything until the last day SQL Server's datetime holds
            }

            if (startNull)
            {
                startDate = new DateTime(1951, 01, 01);//move everything since 1951
            }

            worker.ReportProgress(-1, Progress.GatheringData);
            //copy to new to the end ensure a fresh connection behind the fresh connection, which will probally get pooled
            toConnection = Connection.CloneConnection(toConnection);

            //these multiple tries at deleing duplicates is too enusre there are no test ( SHOW_IN_DB ) duplicates, which cuase major problems whenLOGs import twice with the same data
            var isqlfrom = new ConnectionISqlConnectionProviderAdapter(fromConnection);
            // Failures in the duplicate cleanup are swallowed on both databases. The move then
            // goes ahead even if a script could not run.
            try
            {
                using (var conn = isqlfrom.GetConnection())
                {
                    conn.Open();
                    DatabaseHelper.RunSQLStreamUsingConnection(DatabaseHelper.GetScriptStream("Utils.DELETE_DUPLICATES.sql"), conn);
                }
            }
            catch (Exception)
            {
            }

            var isql = new ConnectionISqlConnectionProviderAdapter(toConnection);
            try
            {
                using (var conn = isql.GetConnection())
                {
                    conn.Open();
                    DatabaseHelper.RunSQLStreamUsingConnection(DatabaseHelper.GetScriptStream("Utils.DELETE_DUPLICATES.sql"), conn);
                }
            }
            catch (Exception)
            {
            }


            // Every write to the target runs inside this one transaction. Returning early on
            // cancellation leaves the using block without Commit, and disposing an uncommitted
            // SqlTransaction rolls it back.
            using (var trans = toConnection.DbConnection.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                try
                {
                    //now that we've validated that the "to" is valid, we have to now pull all of the records in the "from"
                    var tail = GenerateSqlTail(startDate, endDate, accountNumber, invoiceNumber, serviceType, reference);
                    // The join to PACKAGE means an invoice with no packages is never selected. The
                    // same join is in every query built from this tail.
                    var sql = "SELECT DISTINCT I.* \n" + InvoiceQuerySql + tail;

                    #region Pre Purge
                    //pre-purge the data to ensure that if the data was previously imported it would not result in a duplicate primary key exception
                    using (var command = new SqlCommand(sql, fromConnection.DbConnection))
                    {
                        // This reader is on the source connection, while the purge inside the loop
                        // runs on the target connection. The two commands therefore do not share a
                        // connection.
                        var reader = command.ExecuteReader();
                        var columns = new string[reader.FieldCount];
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            columns[i] = reader.GetName(i);
                        }

                        var invoiceDate = default(DateTime);
                        var rowAccountNumber = String.Empty;
                        var rowInvoiceNumber = String.Empty;
                        // The variables are kept between rows. If a row has a null INVOICE_DATE or
                        // account, the cast throws, which rolls back the whole move.
                        while (reader.Read())
                        {
                            for (int i = 0; i < columns.Length; i++)
                            {
                                string column = columns[i];
                                object value = reader.GetValue(i);
                                
                                switch (column)
                                {
                                    case "INVOICE_DATE":
                                        invoiceDate = (DateTime)value;
                                        break;
                                    case "BILL_TO_ACCOUNT_NUMBER":
                                        rowAccountNumber = (string) value;
                                        break;
                                    case "INVOICE_NUMBER":
                                        rowInvoiceNumber = (string) value;
                                        break;
                                }
                            }

                            // The purge is narrowed to this one invoice: date as both start and
                            // end, plus account and invoice number. Service type and reference are
                            // blank here, so every package of a matching invoice already in the
                            // target is removed.
                            PurgeData(toConnection, GenerateSqlTail(invoiceDate, invoiceDate, rowAccountNumber, rowInvoiceNumber, "", ""), trans);
                        }

                        reader.Close();
                    }
                    #endregion

                    #region Move
                    if (worker.CancellationPending)
                    {
                        return false;
                    }

                    //NOTE:we are now moving the data.  If the user selects an invoice in the tool, they are expecting to move every package belonging to it.  So as the grid in the import/export expects, we'll ignore the advanced fileds till here when were pulling the invoice back.
                    sql = "SELECT DISTINCT I.* \n" + InvoiceQuerySql + tail;
                    if (worker.CancellationPending)
                    {
                        return false;
                    }

                    // The order matters. INVOICE must be written first so the Mapper holds
                    // INVOICE_DB_ID mappings before MULTIWEIGHT, BILLING_GROUP and PACKAGE rows
                    // rewrite their INVOICE_DB_ID. BILLING_GROUP likewise comes before its
                    // charges, and PACKAGE before its charges.
                    WriteToDB(toConnection, fromConnection, "INVOICE", TableIdMap["INVOICE"], true, sql, worker, 0, 5, trans, move);

                    if (worker.CancellationPending)
                    {
                        return false;
                    }

                    sql = "SELECT DISTINCT M.* \n" + MultiweightQuerySql + tail;
                    if (worker.CancellationPending)
                    {
                        return false;
                    }

                    WriteToDB(toConnection, fromConnection, "MULTIWEIGHT", TableIdMap["MULTIWEIGHT"], true, sql, worker, 7, 10, trans, move);
                    if (worker.CancellationPending)
                    {
                        return false;
                    }

                    sql = "SELECT DISTINCT B.* \n" + BillingGroupQuerySql + tail;
                    if (worker.CancellationPending)
                    {
                        return false;
                    }

                    WriteToDB(toConnection, fromConnection, "BILLING_GROUP", TableIdMap["BILLING_GROUP"], true, sql, worker, 12, 20, trans, move);
                    if (worker.CancellationPending)
                    {
                        return false;
                    }

                    sql = "SELECT DISTINCT BC.* \n" + BillingGroupChargesQuerySql + tail;
                    if (worker.CancellationPending)
                    {
                        return false;
                    }

                    // cacheKey is false for the charge tables because no later table looks up
                    // their ids.
                    WriteToDB(toConnection, fromConnection, "BILLING_GROUP_CHARGES", TableIdMap["BILLING_GROUP_CHARGES"], false, sql, worker, 22, 30, trans, move);
                    if (worker.CancellationPending)
                    {
                        return false;
                    }

                    // Every package (PA) of an invoice selected by the tail's package filters (P) is
                    // taken, as the invoice rows are, since the target's pre-purge replaces whole invoices.
                    sql = "SELECT DISTINCT PA.* \n" + PackageQuerySql + tail;
                    if (worker.CancellationPending)
                    {
                        return false;
                    }

                    WriteToDB(toConnection, fromConnection, "PACKAGE", TableIdMap["PACKAGE"], true, sql, worker, 32, 50, trans, move);
                    if (worker.CancellationPending)
                    {
                        return false;
                    }

                    sql = "SELECT DISTINCT PC.* \n" + PackageChargesQuerySql + tail;
                    if (worker.CancellationPending)
                    {
                        return false;
                    }

                    WriteToDB(toConnection, fromConnection, "PACKAGE_CHARGES", TableIdMap["PACKAGE_CHARGES"], false, sql, worker, 52, 70, trans, move);

                    //we need to run the SPs to get the views and whatnot up to date
                    DatabaseHelper.RunSQLStreamUsingConnection(DatabaseHelper.GetScriptStream("Import.IMPORT_FBODATA.sql"), toConnection.DbConnection, trans);
                    // These scripts run inside the target transaction, so a failure here also
                    // rolls back the copied rows.
                    Database.UpdateDatabase.UpdateFBOFlatDataCharges(toConnection.DbConnection, trans);

                    #endregion

                    // When moving, the source rows are deleted with the same tail used for the
                    // copy, so exactly the selected set is removed.
                    if (move)
                    {
                        /*
                         * Note we are in a tricky spot right here, where we have a successful move, but we wish to ensure that the deletion success before committing it's transaction. So.. we create a new transaction on the from DB, begin deleting there, and if success, commit both transaction. 
                         * If the from db deletion fails, we rollback both 
                         */
                        using (var fromTransaction = fromConnection.DbConnection.BeginTransaction(IsolationLevel.ReadUncommitted))
                        {
                            try
                            {
                                worker.ReportProgress(-1, Progress.DeletingMovedData);
                                // The source purge and the refresh scripts share fromTransaction.
                                // A failure rolls back only the source side, and the rethrow
                                // reaches the outer catch, which rolls back the target.
                                PurgeData(fromConnection, tail, fromTransaction);

                                //we need to run the SPs to get the views and whatnot up to date
                                DatabaseHelper.RunSQLStreamUsingConnection(DatabaseHelper.GetScriptStream("Import.IMPORT_FBODATA.sql"), fromConnection.DbConnection, fromTransaction);
                                Database.UpdateDatabase.UpdateFBOFlatDataCharges(fromConnection.DbConnection, fromTransaction);
                                
                                //if both complete, we commit both transactions, the target first, so a
                                //failed target commit leaves the source rows in place
                                trans.Commit();
                                fromTransaction.Commit();
                            }
                            catch (Exception)
                            {
                                //if we fail from db, we rollback the from from db trans
                                fromTransaction.Rollback();
                                //rethrow to be picked up elsewhere and the toDB will be rolled backed like it already does
                                throw;
                            }
                        }
                    }

                    // When moving, both transactions were committed above.
                    if (!move) trans.Commit();
                    worker.ReportProgress(-1, Progress.Finished);
                }
                catch (Exception)
                {
                    trans.Rollback();
                    throw;
                }
                return true;
            }
        }

        #region Purge
        //the order of purging is very specific
        private readonly static String[] PurgeTableOrder = {
                                         "BILLING_GROUP_CHARGES",
                                         "PACKAGE_CHARGES",
                                         "PACKAGE",
                                         "BILLING_GROUP",
                                         "MULTIWEIGHT",
                                         "INVOICE"
                                     };

        /// <summary>
        /// Deletes every row in the six tables that belongs to the invoices matched by sqlTail, every
        /// package of such an invoice included. All ids are gathered first and deleted afterwards,
        /// because the gathering queries join through PACKAGE and INVOICE. Deleting a parent first
        /// would make those joins miss its children.
        /// </summary>
        private static void PurgeData(Connection connection, string sqlTail, SqlTransaction trans)
        {
            var purgeMap = new Dictionary<string, ArrayList>();
            
            #region Build the purge values based on the move DB id's
            var key = "INVOICE";
            var sql = string.Format("SET NOCOUNT ON;\nSELECT DISTINCT I.{0} \n" +
                                        "FROM INVOICE AS I \n" +
                                        "  JOIN PACKAGE AS P \n" +
                                        "    ON P.INVOICE_DB_ID = I.INVOICE_DB_ID \n", TableIdMap[key]) + sqlTail;
            // Each query adds under its own table key. A table with no matching rows gets no key
            // and is skipped in the deletion loop.
            MapPurgeItems(connection, trans, sql, key, purgeMap);

            key = "MULTIWEIGHT";
            sql = string.Format("SET NOCOUNT ON;\nSELECT DISTINCT M.{0} \n" +
                                        "FROM MULTIWEIGHT AS M \n  JOIN INVOICE AS I \n" +
                                        "    ON I.INVOICE_DB_ID = M.INVOICE_DB_ID \n" +
                                        "  JOIN PACKAGE AS P \n" +
                                        "    ON P.INVOICE_DB_ID = I.INVOICE_DB_ID \n", TableIdMap[key]) + sqlTail;
            MapPurgeItems(connection, trans, sql, key, purgeMap);

            key = "BILLING_GROUP";
            sql = string.Format("SET NOCOUNT ON;\nSELECT DISTINCT B.{0} \n" +
                                        "FROM BILLING_GROUP AS B \n" +
                                        "  JOIN INVOICE AS I \n" +
                                        "    ON I.INVOICE_DB_ID = B.INVOICE_DB_ID \n" +
                                        "  JOIN PACKAGE AS P \n" +
                                        "    ON P.INVOICE_DB_ID = I.INVOICE_DB_ID \n", TableIdMap[key]) + sqlTail;
            MapPurgeItems(connection, trans, sql, key, purgeMap);

            key = "BILLING_GROUP_CHARGES";
            sql = string.Format("SET NOCOUNT ON;\nSELECT DISTINCT BC.{0} \n" +
                                        "FROM BILLING_GROUP_CHARGES AS BC \n" +
                                        "  JOIN BILLING_GROUP AS B \n" +
                                        "    ON B.BILLING_GROUP_DB_ID = BC.BILLING_GROUP_DB_ID \n" +
                                        "  JOIN INVOICE AS I \n" +
                                        "    ON I.INVOICE_DB_ID = B.INVOICE_DB_ID \n" +
                                        "  JOIN PACKAGE AS P \n" +
                                        "    ON P.INVOICE_DB_ID = I.INVOICE_DB_ID \n", TableIdMap[key]) + sqlTail;
            MapPurgeItems(connection, trans, sql, key, purgeMap);

            key = "PACKAGE";
            sql = string.Format("SET NOCOUNT ON;\nSELECT DISTINCT PA.{0} FROM PACKAGE AS PA \n" +
                                        "  JOIN INVOICE AS I \n" +
                                        "    ON I.INVOICE_DB_ID = PA.INVOICE_DB_ID \n" +
                                        "  JOIN PACKAGE AS P \n" +
                                        "    ON P.INVOICE_DB_ID = I.INVOICE_DB_ID \n", TableIdMap[key]) + sqlTail;
            MapPurgeItems(connection, trans, sql, key, purgeMap);

            key = "PACKAGE_CHARGES";
            sql = string.Format("SET NOCOUNT ON;\nSELECT DISTINCT PC.{0} FROM PACKAGE_CHARGES AS PC \n" +
                                        "  JOIN PACKAGE AS PA \n" +
                                        "    ON PA.PACKAGE_DB_ID = PC.PACKAGE_DB_ID \n" +
                                        "  JOIN INVOICE AS I \n" +
                                        "    ON I.INVOICE_DB_ID = PA.INVOICE_DB_ID \n" +
                                        "  JOIN PACKAGE AS P \n" +
                                        "    ON P.INVOICE_DB_ID = I.INVOICE_DB_ID \n", TableIdMap[key]) + sqlTail;
            MapPurgeItems(connection, trans, sql, key, purgeMap);

            #endregion

            #region DELETION
            // Children are deleted before their parents (charges, then packages and billing
            // groups, then multiweight, then invoice) so foreign keys never point at a deleted
            // row.
            foreach (var tableName in PurgeTableOrder)
            {
                if (purgeMap.ContainsKey(tableName))
                {
                    using (var command = new SqlCommand(null, connection.DbConnection))
                    {
                        command.Transaction = trans;
                        command.CommandType = CommandType.Text;
                        command.CommandText =
                            string.Format("SET NOCOUNT ON;\nDELETE FROM {0} WHERE {1} = @RowId;\n", tableName,
                                          TableIdMap[tableName] );

                        // One DELETE per id, with the parameter rebound each time. Clear is needed
                        // because adding @RowId twice would throw.
                        foreach (var idValue in purgeMap[tableName])
                        {
                            command.Parameters.AddWithValue("@RowId", idValue);
                            command.ExecuteNonQuery();
                            command.Parameters.Clear();  
                        }
                    }

                }
            }
            #endregion
        }

        /// <summary>
        /// Appends the first column of every result row to purgeMap under tableName. The list is
        /// created lazily, so an empty result leaves no entry.
        /// </summary>
        private static void MapPurgeItems(Connection connection, SqlTransaction trans, string sql, string tableName, Dictionary<string, ArrayList> purgeMap )
        {
            using (var command = new SqlCommand(sql, connection.DbConnection, trans))
            {
                var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    if (!purgeMap.ContainsKey(tableName))
                    {
                        purgeMap.Add(tableName, new ArrayList());
                    }

                    purgeMap[tableName].Add(reader.GetValue(0));
                }

                reader.Close();
            }
        }
        #endregion

        /// <summary>
        /// Builds the WHERE clause shared by every select and purge. It always starts with the date
        /// range, so the account, invoice and package parts can safely begin with AND. The trailing
        /// semicolon ends the statement.
        /// </summary>
        private static string GenerateSqlTail(DateTime startDate, DateTime endDate, string accountNumber, string invoiceNumber, string serviceType, string reference)
        {
            var tail = DateRangeTailSql(startDate, endDate);
            tail += InvoiceTailSql(accountNumber, invoiceNumber);
            tail += PackageTailSql(serviceType, reference);
            tail += ";\n";
            return tail;
        }

        private static string DateRangeTailSql(DateTime startDate, DateTime endDate)
        {
            // yyyyMMdd is read the same way by SQL Server in every language. Each bound is a date
            // with no time part.
            return String.Format(System.Globalization.CultureInfo.InvariantCulture, "WHERE (I.INVOICE_DATE IS NULL OR I.INVOICE_DATE BETWEEN '{0:yyyyMMdd}' AND '{1:yyyyMMdd}') \n", startDate, endDate);
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubling a quote keeps a value like O'Neil inside the SQL literal: it becomes
            // O''Neil.
            return value.Replace("'", "''");
        }

        private static string InvoiceTailSql(string accountNumber, string invoiceNumber)
        {
            var tailsql = String.Empty;
            //to reduce overhead for queries where these aren't specified, only append these is the values to populate them are supplied
            if (!string.IsNullOrEmpty(accountNumber.Trim()))
            {
                tailsql += string.Format("AND (I.BILL_TO_ACCOUNT_NUMBER IS NULL OR I.BILL_TO_ACCOUNT_NUMBER = '{0}') \n", EscapeSqlLiteral(accountNumber.Trim()));
            }
            if (!string.IsNullOrEmpty(invoiceNumber.Trim()))
            {
                tailsql += string.Format("AND (I.INVOICE_NUMBER IS NULL OR I.INVOICE_NUMBER = '{0}') \n", EscapeSqlLiteral(invoiceNumber.Trim()));
            }
            return tailsql;
        }

        private static string PackageTailSql(string serviceType, string reference)
        {
            var tailsql = String.Empty;
            //to reduce overhead for queries where these aren't specified, only append these is the values to populate them are supplied
            if (!string.IsNullOrEmpty(serviceType.Trim()))
            {
                tailsql += string.Format("AND (P.SERVICE_TYPE IS NULL OR P.SERVICE_TYPE = '{0}') \n", EscapeSqlLiteral(serviceType.Trim()));
            }

            if (!string.IsNullOrEmpty(reference.Trim()))
            {
                // A package passes if either the original or the updated customer reference is
                // null, or if any of the eight reference fields equals the value.
                tailsql += string.Format("AND (P.ORIGINAL_CUSTOMER_REFERENCE IS NULL \n" +
                    "OR P.UPDATED_CUSTOMER_REFERENCE IS NULL \n" +
                "OR (P.ORIGINAL_CUSTOMER_REFERENCE = '{0}' " +
                "OR P.ORIGINAL_REFERENCE_2 = '{0}' " +
                "OR P.ORIGINAL_REFERENCE_3_PO_NUMBER = '{0}' " +
                "OR P.ORIGINAL_DEPARTMENT_REFERENCE = '{0}' " +
                "OR P.UPDATED_CUSTOMER_REFERENCE = '{0}' " +
                "OR P.UPDATED_REFERENCE_2 = '{0}' " +
                "OR P.UPDATED_REFERENCE_3_PO_NUMBER = '{0}' " +
                "OR P.UPDATED_DEPARTMENT_REFERENCE = '{0}' " +
                ") \n)" +
                    " \n", EscapeSqlLiteral(reference.Trim()));
            }
            return tailsql;
        }

        /// <summary>
        /// Linear progress within a band. For example, startPercent 12, endPercent 20, 50 of 200
        /// records gives 12 + (8*50)/200 = 14. totalRecordCount must be nonzero, and the integer
        /// division rounds down.
        /// </summary>
        public static int GetCurrentPercent(int startPercent, int endPercent, int currentRecordCount, int totalRecordCount)
        {
            return startPercent + ((endPercent - startPercent) * currentRecordCount) / totalRecordCount;
        }

        /// <summary>
        /// Copies every row of sql from the source into tableName on the target. It leaves out
        /// idColumnName so the target assigns a new identity, and rewrites any int column that has
        /// a Mapper entry to the new parent id.
        /// </summary>
        public void WriteToDB(Connection toConnection, Connection fromConnection, string tableName, string idColumnName, bool cacheKey, string sql, BackgroundWorker worker, int startPercent, int endPercent, SqlTransaction trans, bool move)
        {
            //run our select on our connection, grab the execute reader
            var reader = fromConnection.ExecuteReader(sql);
            var t = 0;

            //write the query values out so we can build the needed insert statement
            var columns = new string[reader.FieldCount];
            var percent = startPercent;
            for (int i = 0; i < reader.FieldCount; i++)
            {
                columns[i] = reader.GetName(i);
            }

            using (var command = new SqlCommand(null, toConnection.DbConnection, trans))
            {
                command.CommandType = CommandType.Text;
                command.CommandText = "SET NOCOUNT ON;\n";
                // The column list comes from the select, so the source and target tables must
                // share column names. Names are bracketed to allow reserved words.
                command.CommandText += "INSERT INTO " + tableName + " (";

                var f = 0;
                foreach (string column in columns)
                {
                    if (!column.Equals(idColumnName))
                    {
                        if (f > 0)
                        {
                            command.CommandText += ", ";
                        }

                        command.CommandText += "[" + column + "]";
                        f++;
                    }
                }
                command.CommandText += ") \nVALUES \n(";

                f = 0;
                foreach (string column in columns)
                {
                    if (!column.Equals(idColumnName))
                    {
                        if (f > 0)
                        {
                            command.CommandText += ", ";
                        }

                        command.CommandText += "@" + column;
                        f++;
                    }
                }
                // SCOPE_IDENTITY returns the identity made by this INSERT only, not one made by a
                // trigger.
                command.CommandText += " ) SET @newID = SCOPE_IDENTITY();\n";

                //now that we have the insert statement generated, cycle throw and start building parameters 
                while (reader.Read())
                {
                    // On cancellation this returns without reporting. Move checks
                    // CancellationPending right after and returns false, and the target
                    // transaction is then rolled back.
                    if (worker.CancellationPending)
                    {
                        return;
                    }

                    //reset the oldID
                    var oldId = -1;

                    //spin through the columns so we get the value of the column for each row
                    for (int i = 0; i < columns.Length; i++)
                    {
                        var column = columns[i];
                        var value = reader.GetValue(i);
                        var newValue = value;

                        //if the value is an int, it might be a foreign key in a parent table, so we must map it to the new ID on insert
                        if (value != null &&  value is int)
                        {
                            //if this "column" is the "TABLE_NAME_ID", this is a new record, and we need to store its old id (for our current table) to a var for later caching
                            if (column.Equals(idColumnName))
                            {
                                // The row's own old id is kept, not bound. It is still added as a
                                // parameter below, but the INSERT text has no placeholder for it.
                                oldId = (int) value;
                            }
                            else if (Mapper.HasMap(column))
                            {//otherwise, if we have a parent id that we map, we look now to swap the old ID with the new ID
                                // GetNewId's Dictionary lookup throws KeyNotFoundException if the
                                // parent id was not copied in this run. The whole move then rolls
                                // back.
                                newValue = Mapper.GetNewId(column, (int) value);
                            }
                        }

                        //bind the var to the param
                        command.Parameters.AddWithValue("@" + column, newValue);
                    }

                    //create the ref var for ID out param
                    var newID = new SqlParameter("@newID", SqlDbType.Int) {Direction = ParameterDirection.Output};
                    command.Parameters.Add(newID);

                    command.ExecuteNonQuery();

                    //if, from one of the above params, we are meant to cache an ID for later use by its children, do so here
                    if (cacheKey && oldId != -1)
                    {
                        var newid = (int)newID.Value;
                        Mapper.PutNewId(idColumnName, oldId, newid);
                    }

                    t++;

                    // percent moves up one point per 1000 rows and stops at endPercent. For
                    // example, 5,000 rows in band 32–50 end at 37.
                    if (t % 1000 == 0 && percent < endPercent)
                    {
                        percent++;
                    }

                    //for each row we insert, update the worker, and clear the params so we dont needlessly repeatedly re-bind them to the next row
                    worker.ReportProgress(percent, Progress.MovingData);
                    command.Parameters.Clear();
                }
            }
            //close shop when no data remains..
            reader.Close();
        }
        #endregion

        #region Nested Types

        #region Table Map

        /// <summary>
        /// The identity column of each table. WriteToDB omits it from the INSERT, and PurgeData
        /// selects and deletes by it. Child tables carry the same name as their foreign key, which
        /// is how the Mapper matches them.
        /// </summary>
        private readonly static Dictionary<string, string> TableIdMap = new Dictionary<string, string> {
                                               {"INVOICE", "INVOICE_DB_ID"},
                                               {"MULTIWEIGHT", "MULTIWEIGHT_DB_ID"},
                                               {"BILLING_GROUP", "BILLING_GROUP_DB_ID"},
                                               {"BILLING_GROUP_CHARGES", "BILLING_GROUP_CHARGE_DB_ID"},
                                               {"PACKAGE", "PACKAGE_DB_ID"},
                                               {"PACKAGE_CHARGES", "PACKAGE_CHARGE_DB_ID"}
                                           };

        #endregion

        #region Query Tails
        private const string InvoiceQuerySql = 
            "FROM INVOICE AS I \n" +
            "  JOIN PACKAGE AS P \n" +
            "    ON P.INVOICE_DB_ID = I.INVOICE_DB_ID \n";
        private const string MultiweightQuerySql = 
            "FROM MULTIWEIGHT AS M \n" +
            "  JOIN INVOICE AS I \n" +
            "    ON I.INVOICE_DB_ID = M.INVOICE_DB_ID \n" +
            "  JOIN PACKAGE AS P \n" +
            "    ON P.INVOICE_DB_ID = I.INVOICE_DB_ID \n";
        private const string BillingGroupQuerySql = 
            "FROM BILLING_GROUP AS B \n" +
            "  JOIN INVOICE AS I \n" +
            "    ON I.INVOICE_DB_ID = B.INVOICE_DB_ID \n" +
            "  JOIN PACKAGE AS P \n" +
            "    ON P.INVOICE_DB_ID = I.INVOICE_DB_ID \n";
        private const string BillingGroupChargesQuerySql = 
            "FROM BILLING_GROUP_CHARGES AS BC \n" +
            "  JOIN BILLING_GROUP AS B \n" +
            "    ON B.BILLING_GROUP_DB_ID = BC.BILLING_GROUP_DB_ID \n" +
            "  JOIN INVOICE AS I \n" +
            "    ON I.INVOICE_DB_ID = B.INVOICE_DB_ID \n" +
            "  JOIN PACKAGE AS P \n" +
            "    ON P.INVOICE_DB_ID = I.INVOICE_DB_ID \n";
        private const string PackageQuerySql = 
            "FROM PACKAGE AS PA \n" +
            "  JOIN INVOICE AS I \n" +
            "    ON I.INVOICE_DB_ID = PA.INVOICE_DB_ID \n" +
            "  JOIN PACKAGE AS P \n" +
            "    ON P.INVOICE_DB_ID = I.INVOICE_DB_ID \n";
        private const string PackageChargesQuerySql = 
            "FROM PACKAGE_CHARGES AS PC \n" +
            "  JOIN PACKAGE AS PA \n" +
            "    ON PA.PACKAGE_DB_ID = PC.PACKAGE_DB_ID \n" +
            "  JOIN INVOICE AS I \n" +
            "    ON I.INVOICE_DB_ID = PA.INVOICE_DB_ID \n" +
            "  JOIN PACKAGE AS P \n" +
            "    ON P.INVOICE_DB_ID = I.INVOICE_DB_ID \n";

        #endregion
        #endregion
    }

    /// <summary>
    /// Holds old-to-new id pairs per id column name, filled while parents are inserted and read
    /// while children are inserted.
    /// </summary>
    public class IdMapper
    {
        private readonly Dictionary<string, Dictionary<int, int>> _topMap = new Dictionary<string, Dictionary<int, int>>();

        public int GetNewId(string idName, int oldId)
        {
            Dictionary<int, int> idMap;
            if (_topMap.ContainsKey(idName))
            {
                idMap = _topMap[idName];
            }   
            else
            {
                // -1 means no table with that id name has been cached. An unknown oldId under a
                // known name throws instead.
                return -1;
            }
            
            return idMap[oldId];
        }

        public void PutNewId(string idName, int oldId, int newId)
        {
            Dictionary<int, int> idMap;
            if (_topMap.ContainsKey(idName))
            {
                idMap = _topMap[idName];
            }
            else
            {
                idMap = new Dictionary<int, int>();
                _topMap.Add(idName, idMap);
            }

            //our new id will presumably change each time we try to insert this guy (each time we import the file), so if our internal map already has the key, we just ignore the new ID present
            if (!idMap.ContainsKey(oldId))
            {
                idMap.Add(oldId, newId);
            }
        }

        public bool HasMap(string idName)
        {
            return _topMap.ContainsKey(idName);
        }

        /// <summary>
        /// After this call both names refer to the same dictionary, so a PutNewId under either name
        /// is seen by both. Add throws ArgumentException if secondIdName is already present.
        /// </summary>
        public void ShareMap(string existingIdName, string secondIdName)
        {
            Dictionary<int, int> idMap;
            try
            {
                //try to grab an existing map...
                idMap = _topMap[existingIdName];
                _topMap.Add(secondIdName, idMap);
            }
            catch (KeyNotFoundException)
            {
                //there isnt one, so just create the second map
                idMap = new Dictionary<int, int>();
                _topMap.Add(secondIdName, idMap);
            }
        }

    }
}
