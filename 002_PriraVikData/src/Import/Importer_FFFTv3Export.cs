/*
 * Defines the importer for the FFTv3 export format on top of the template importer. It supplies
 * three values through overridden properties: the staging table name, the column list that starts
 * each INSERT statement, and the name of the embedded script that moves staged rows. It also
 * overrides two verification hooks. The staging hook opens its own connection, counts staged rows
 * and reads per-invoice net-charge totals. The main-table hook runs inside the caller's
 * transaction after the base validation. It loads invoice summaries from the main INVOICE and
 * PACKAGE tables and from staging, matches them as strings, then reads per-invoice and per-package
 * charge totals.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PriraVik.Data.Database;
using System.Windows.Forms;
using System.Linq;
using System.Data.SqlClient;
using System.Data;

namespace PriraVik.Data.Import
{
    public class Importer_FFFTv3Export : Importer_TemplateImporter, IImporter
    {
        /// <summary>
        /// The same table name is also written literally inside the INSERT template and in every
        /// staging query below, so renaming the table means changing all of them together.
        /// </summary>
        private string _stagingTableName = "STAGE_FFTV3EXPORT";
        public override string StagingTableName
        {
            get { return _stagingTableName; }
        }

        /// <summary>
        /// The template ends with "VALUES (", so whoever uses it must append the values and the
        /// closing parenthesis in exactly this column order. Commodity fields come in numbered
        /// pairs 0 to 3, and charge description and amount fields in numbered pairs 0 to 24.
        /// </summary>
        private string _insertTemplate = "INSERT INTO STAGE_FFTV3EXPORT ( BillToAccountNumber,InvoiceDate,InvoiceNumber,StoreID,OriginalAmountDue,CurrentBalance,PaymentPayorCode,GroundTrackingIDPrefix,ExpressOrGroundTrackingID,TransportationChargeAmount,NetChargeAmount,ServiceType,GroundService,ShipmentDate,PODDeliveryDate,PODDeliveryTime,PODServiceAreaCode,PODSignatureDescription,ActualWeightAmount,ActualWeightUnits,RatedWeightAmount,RatedWeightUnits,NumberofPieces,BundleNumber,MeterNumber,RecipientName,RecipientCompany,RecipientAddressLine1,RecipientAddressLine2,RecipientCity,RecipientState,RecipientZipCode,RecipientCountry,ShipperCompany,ShipperName,ShipperAddressLine1,ShipperAddressLine2,ShipperCity,ShipperState,ShipperZipCode,ShipperCountry,OriginalCustomerReferencesNotes,OriginalExpressShipperReference2,OriginalPurchaseOrderNumberExpressShipperRef3,OriginalDepartmentReferenceDescription,UpdatedCustomerReferenceNotes,UpdatedExpressShipperReference2,UpdatedPurchaseOrderNumberExpressShipperRef3,UpdatedDepartmentReferenceDescription,RMANumber,OriginalRecipientAddressLine1,OriginalRecipientAddressLine2,OriginalRecipientCity,OriginalRecipientState,OriginalRecipientZipCode,OriginalRecipientCountry,ZoneCode,EntryDate,EntryNumber,CustomsValue,CustomsValueCurrencyCode,DeclaredValue,DeclaredValueCurrencyCode,CommodityDescription0, CommodityCountryCode0,CommodityDescription1,CommodityCountryCode1,CommodityDescription2,CommodityCountryCode2,CommodityDescription3,CommodityCountryCode3,CurrencyConversionDate,CurrencyConversionRate,MultiweightNumber,MultiweightTotalMultiweightUnits,MultiweightTotalMultiweightWeight,MultiweightTotalShipmentChargeAmount,MultiweightTotalShipmentWeight,GroundTrackingIDAddressCorrectionDiscountChargeAmount,GroundTrackingIDAddressCorrectionGrossChargeAmount,TrackingIDChargeDescription0,TrackingIDChargeAmount0,TrackingIDChargeDescription1,TrackingIDChargeAmount1,TrackingIDChargeDescription2,TrackingIDChargeAmount2,TrackingIDChargeDescription3,TrackingIDChargeAmount3,TrackingIDChargeDescription4,TrackingIDChargeAmount4,TrackingIDChargeDescription5,TrackingIDChargeAmount5,TrackingIDChargeDescription6,TrackingIDChargeAmount6,TrackingIDChargeDescription7,TrackingIDChargeAmount7,TrackingIDChargeDescription8,TrackingIDChargeAmount8,TrackingIDChargeDescription9,TrackingIDChargeAmount9,TrackingIDChargeDescription10,TrackingIDChargeAmount10,TrackingIDChargeDescription11,TrackingIDChargeAmount11,TrackingIDChargeDescription12,TrackingIDChargeAmount12,TrackingIDChargeDescription13,TrackingIDChargeAmount13,TrackingIDChargeDescription14,TrackingIDChargeAmount14,TrackingIDChargeDescription15,TrackingIDChargeAmount15,TrackingIDChargeDescription16,TrackingIDChargeAmount16,TrackingIDChargeDescription17,TrackingIDChargeAmount17,TrackingIDChargeDescription18,TrackingIDChargeAmount18,TrackingIDChargeDescription19,TrackingIDChargeAmount19,TrackingIDChargeDescription20,TrackingIDChargeAmount20,TrackingIDChargeDescription21,TrackingIDChargeAmount21,TrackingIDChargeDescription22,TrackingIDChargeAmount22,TrackingIDChargeDescription23,TrackingIDChargeAmount23,TrackingIDChargeDescription24,TrackingIDChargeAmount24\r\n) VALUES (";
        public override string InsertTemplate
        {
            get
            {
                return _insertTemplate;
            }
        }

        private string _importScriptName = "Import.IMPORT_FFTV3EXPORT.sql";
        public override string ImportScriptName
        {
            get { return _importScriptName; }
        }

        #region Verification

        /// <summary>
        /// Works outside any transaction: it takes a fresh connection from the provider and opens
        /// it itself, so it sees only committed staging data or data written on that same
        /// connection.
        /// </summary>
        protected override void ValidateImportedStagingRecords(PriraVik.Data.Database.ISqlConnectionProvider connProvider, long parsedRecordCount)
        {
            using (var conn = connProvider.GetConnection())
            {
                conn.Open();

                // Total Staging Packages
                int? totalPackages;
                // SQL Server's COUNT(*) returns an int, so the boxed result unboxes to int? and is
                // 0 on an empty table, never null.
                using (var cmd = new SqlCommand("SELECT COUNT(*) FROM STAGE_FFTV3EXPORT", conn))
                {
                    totalPackages = (int?)cmd.ExecuteScalar();
                }

                // Compare Invoice Amount Dues and their Net Charges with Staging
                string query = "SELECT InvoiceNumber, OriginalAmountDue AS InvoiceOriginalAmountDue, ROUND(SUM(NetChargeAmount),2) AS InvoiceNetCharge\r\nFROM STAGE_FFTV3EXPORT\r\nGROUP BY InvoiceNumber, OriginalAmountDue\r\nORDER BY InvoiceNumber";
                // Grouping by both invoice number and OriginalAmountDue means an invoice whose
                // staged rows disagree on the amount due yields one row per distinct amount. The
                // sum is rounded to two places, for example 10.005 + 5.004 = 15.009, which becomes
                // 15.01.
                using (var cmd = new SqlCommand(query, conn))
                using (var reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
                {
                    // move to next record (first record with data)
                    while (reader.Read())
                    {
                        // The typed getters require a string and two decimal columns; a NULL in
                        // any of them makes the getter throw rather than return a default.
                        var stagingInvoiceNumber = reader.GetString(0);
                        var stagingOriginalAmountDue = reader.GetDecimal(1);
                        var stagingInvoiceNetCharge = reader.GetDecimal(2);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the caller's connection and transaction so it can see main-table rows written by
        /// the import script before they are committed; the base checks run first.
        /// </summary>
        protected override void ValidateImportedRecords(SqlConnection conn, SqlTransaction trans)
        {
            base.ValidateImportedRecords(conn, trans);

            // The column order here must line up with the main query below, because rows are later
            // compared by position: account, invoice number, date, amount due, balance, package
            // count. Staging counts distinct tracking IDs, while the main query counts every
            // non-null P.TRACKING_ID.
            string stagingQuery = "SELECT S.BillToAccountNumber, S.InvoiceNumber, S.InvoiceDate, S.OriginalAmountDue, S.CurrentBalance, COUNT(DISTINCT S.ExpressOrGroundTrackingID)\r\nFROM STAGE_FFTV3EXPORT AS S\r\nGROUP BY S.BillToAccountNumber, S.InvoiceNumber, S.InvoiceDate, S.OriginalAmountDue, S.CurrentBalance\r\nORDER BY S.InvoiceNumber";
            var stagingInvoiceList = new List<string[]>();
            var mainInvoiceList = new List<string[]>();

            // Compare Invoice Amount Dues and their Net Charges with Main
            string query = "SELECT I.BILL_TO_ACCOUNT_NUMBER, I.INVOICE_NUMBER, CONVERT(VARCHAR(8), I.INVOICE_DATE, 112), \r\nI.ORIGINAL_AMOUNT_DUE, I.CURRENT_BALANCE, COUNT(P.TRACKING_ID)\r\nFROM INVOICE AS I \r\n\tJOIN PACKAGE AS P\r\n\t\tON I.INVOICE_DB_ID = P.INVOICE_DB_ID\r\nWHERE I.FILE_TYPE = 'FBOEXPRESSGROUND'\r\nGROUP BY I.BILL_TO_ACCOUNT_NUMBER, I.INVOICE_NUMBER, I.INVOICE_DATE, I.ORIGINAL_AMOUNT_DUE, I.CURRENT_BALANCE\r\nORDER BY I.INVOICE_NUMBER";
            // CONVERT with style 112 turns INVOICE_DATE into an eight-digit year-month-day string,
            // so it can be compared as text with the staging InvoiceDate column.
            using (SqlCommand cmd = new SqlCommand(query, conn, trans))
            using (SqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Every column is turned into text with ToString, so the match below depends
                    // on identical formatting; a decimal stored as 12.50 and another as 12.5 do
                    // not match. A NULL becomes an empty string through DBNull.ToString.
                    string[] row = new string[reader.FieldCount];
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        row[i] = reader[i].ToString();
                    }
                    mainInvoiceList.Add(row);
                }
            }

            // The staging summary is read second, on the same transaction, into a parallel list of
            // string arrays.
            query = stagingQuery;
            using (SqlCommand cmd = new SqlCommand(query, conn, trans))
            using (SqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    string[] row = new string[reader.FieldCount];
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        row[i] = reader[i].ToString();
                    }
                    stagingInvoiceList.Add(row);
                }
            }

            foreach (var stagingRow in stagingInvoiceList)
            {
                // Find returns the first main row whose every column equals the staging row's
                // column at the same index, using ordinal string comparison, or null if none does.
                // It indexes stagingRow with the main row's length, which works only because both
                // queries return six columns.
                var result = mainInvoiceList.Find(delegate(string[] mainRow)
                {
                    for (int i = 0; i < mainRow.Length; i++)
                    {
                        if (mainRow[i] != stagingRow[i])
                        {
                            return false;
                        }
                    }
                    return true;
                });
            }
            
            // Computes per-invoice net charge from the main tables for the one file type,
            // mirroring the staging query in ValidateImportedStagingRecords; unlike that query,
            // this one has no ORDER BY.
            query = "SELECT I.INVOICE_NUMBER, I.ORIGINAL_AMOUNT_DUE, ROUND(SUM(P.NET_CHARGE_AMOUNT),2) AS INVOICE_NET_CHARGE\r\nFROM INVOICE AS I JOIN PACKAGE AS P\r\n\tON I.INVOICE_DB_ID = P.INVOICE_DB_ID\r\nWHERE I.FILE_TYPE = 'FBOEXPRESSGROUND'\r\nGROUP BY I.INVOICE_NUMBER, I.ORIGINAL_AMOUNT_DUE";
            using (SqlCommand cmd = new SqlCommand(query, conn, trans))
            {
                // A CommandTimeout of 0 means no time limit. Because this same command object is
                // reused for the package query further down, that query also runs without a limit.
                cmd.CommandTimeout = 0;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    // move to next record (first record with data)
                    while (reader.Read())
                    {
                        string mainInvoiceNumber = reader.GetString(0);
                        decimal mainOriginalAmountDue = reader.GetDecimal(1);
                        decimal mainInvoiceNetCharge = reader.GetDecimal(2);
                    }
                }

                // Produces one row per package. The inner join to PACKAGE_CHARGES drops packages
                // that have no charge rows, and the left join keeps packages with no multiweight,
                // giving a NULL MULTIWEIGHT_NUMBER. Grouping by PACKAGE_DB_ID means a tracking ID
                // shared by two packages appears twice.
                query = "SELECT P.TRACKING_ID, P.NET_CHARGE_AMOUNT, P.TRANSPORTATION_CHARGE_AMOUNT, SUM(PC.CHARGE_AMOUNT) AS SUMMED_CHARGES, MW.MULTIWEIGHT_NUMBER\r\nFROM PACKAGE AS P\r\n\tJOIN INVOICE AS I\r\n\t\tON P.INVOICE_DB_ID = I.INVOICE_DB_ID\r\n    JOIN PACKAGE_CHARGES AS PC\r\n\t    ON P.PACKAGE_DB_ID = PC.PACKAGE_DB_ID\r\n    LEFT OUTER JOIN MULTIWEIGHT AS MW\r\n        ON MW.MULTIWEIGHT_DB_ID = P.MULTIWEIGHT_DB_ID\r\nWHERE I.FILE_TYPE = 'FBOEXPRESSGROUND'\r\nGROUP BY P.PACKAGE_DB_ID, P.TRACKING_ID, P.NET_CHARGE_AMOUNT, P.TRANSPORTATION_CHARGE_AMOUNT, MW.MULTIWEIGHT_NUMBER\r\nORDER BY P.TRACKING_ID";

                // A fixed list of identifiers, checked in the loop below against each package's
                // multiweight number.
                List<string> duplicatePackageIds = new List<string>(new string[] { "082609768", "002676867", "020601456", "020641344", "020641345", "020641346", "020641347", "020641348", "020641349", "020641350", "020641351", "020641352", "020641353", "020641354", "020641355", "020701216", "020701217", "020701218", "020701219", "020701220", "020701221", "020701222", "020701223", "020701224", "020701225", "053600720", "086140532", "086140533", "086140534", "086140535", "086214128", "086214129", "086214130", "086214131", "086214132", "086273632", "086333785", "086333786", "086333787", "086333788", "086333789", "086333790", "086333791", "086333792", "086333793", "086408260", "086408261", "086408262", "086480373", "086480374", "086480375", "086480376", "086480377", "086480378", "086546686", "086546687", "086546688", "086591624", "086683886" });
                // A second fixed list of identifiers, checked in the loop below against package
                // tracking IDs.
                List<string> duplicatePackagesWithMultiWeight = new List<string>(new string[] { "305627038933", "790039622774", "790041208130", "790532145417", "791090307082", "791093721281", "798465143848", "798964573378", "798965090292" });
                // Reuses the command from the invoice query, keeping its connection, transaction
                // and unlimited timeout; only the text changes.
                cmd.CommandText = query;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    // move to next record (first record with data)
                    while (reader.Read())
                    {
                        string mainPackageTrackingId = reader.GetString(0);
                        decimal mainPackageNetChargeAmount = reader.GetDecimal(1);
                        decimal mainPackageTransportationChargeAmount = reader.GetDecimal(2);
                        decimal mainPackageSummedCharges = reader.GetDecimal(3);
                        // A missing multiweight is read as an empty string so the list lookup
                        // below gets a non-null value.
                        string mainPackageMultiweightNumber = reader.IsDBNull(4) ? "" : reader.GetString(4);

                        if (!duplicatePackageIds.Contains(mainPackageMultiweightNumber))
                        {
                            duplicatePackagesWithMultiWeight.Contains(mainPackageTrackingId);
                        }
                    }
                }
            }
        }
    }
        #endregion
}
