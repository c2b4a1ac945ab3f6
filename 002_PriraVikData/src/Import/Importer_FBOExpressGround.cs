/*
 * Loads a shipment invoice file into the STAGE_FBOEXPRESSGROUND staging table, then checks the
 * data once it reaches the INVOICE and PACKAGE tables. The class overrides hooks of
 * Importer_TemplateImporter. It supplies the staging table name, the column list for inserts and
 * the name of an embedded import script. After parsing, two UPDATE statements normalize staging
 * rows. After the import, the same connection and transaction are used to read per-invoice and
 * per-package totals from both the staging and the final tables.
 */
using System.Collections.Generic;
using System.Text;
using PriraVik.Data.Database;
using System.Data.SqlClient;

namespace PriraVik.Data.Import
{
    public class Importer_FBOExpressGround : Importer_TemplateImporter
    {
        /// <summary>
        /// The same table name is also hard-coded in the SQL text of ValidateImportedRecords, so
        /// renaming it means changing both places.
        /// </summary>
        private const string _stagingTableName = "STAGE_FBOEXPRESSGROUND";
        /// <summary>
        /// The template stops after "VALUES (", so the value list and the closing parenthesis are
        /// appended elsewhere. The columns include four commodity description/country pairs (0 to
        /// 3) and twenty-five tracking charge description/amount pairs (0 to 24).
        /// </summary>
        private const string _insertTemplate = @"INSERT INTO STAGE_FBOEXPRESSGROUND (
BillToAccountNumber,InvoiceDate,InvoiceNumber,StoreID,OriginalAmountDue,
CurrentBalance,Payor,GroundTrackingIDPrefix,ExpressOrGroundTrackingID,TransportationChargeAmount,
NetChargeAmount,ServiceType,GroundService,ShipmentDate,PODDeliveryDate,
PODDeliveryTime,PODServiceAreaCode,PODSignatureDescription,ActualWeightAmount,ActualWeightUnits,
RatedWeightAmount,RatedWeightUnits,NumberofPieces,BundleNumber,MeterNumber,
RecipientName,RecipientCompany,RecipientAddressLine1,RecipientAddressLine2,RecipientCity,
RecipientState,RecipientZipCode,RecipientCountry,ShipperCompany,ShipperName,
ShipperAddressLine1,ShipperAddressLine2,ShipperCity,ShipperState,ShipperZipCode,
ShipperCountry,OriginalCustomerReference,OriginalRefNumber2,OriginalRefNumber3PONumber,OriginalDepartmentReferenceDescription,
UpdatedCustomerReference,UpdatedRefNumber2,UpdatedRefNumber3PONumber,UpdatedDepartmentReferenceDescription,RMANumber,
OriginalRecipientAddressLine1,OriginalRecipientAddressLine2,OriginalRecipientCity,OriginalRecipientState,OriginalRecipientZipCode,
OriginalRecipientCountry,ZoneCode,EntryDate,EntryNumber,CustomsValue,
CustomsValueCurrencyCode,DeclaredValue,DeclaredValueCurrencyCode,CommodityDescription0, 
CommodityCountryCode0,CommodityDescription1,CommodityCountryCode1,CommodityDescription2,CommodityCountryCode2,
CommodityDescription3,CommodityCountryCode3,CurrencyConversionDate,CurrencyConversionRate,MultiweightNumber,
MultiweightTotalMultiweightUnits,MultiweightTotalMultiweightWeight,MultiweightTotalShipmentChargeAmount,MultiweightTotalShipmentWeight,GroundTrackingIDAddressCorrectionDiscountChargeAmount,
GroundTrackingIDAddressCorrectionGrossChargeAmount,TrackingIDChargeDescription0,TrackingIDChargeAmount0,TrackingIDChargeDescription1,TrackingIDChargeAmount1,
TrackingIDChargeDescription2,TrackingIDChargeAmount2,TrackingIDChargeDescription3,TrackingIDChargeAmount3,TrackingIDChargeDescription4,
TrackingIDChargeAmount4,TrackingIDChargeDescription5,TrackingIDChargeAmount5,TrackingIDChargeDescription6,TrackingIDChargeAmount6,
TrackingIDChargeDescription7,TrackingIDChargeAmount7,TrackingIDChargeDescription8,TrackingIDChargeAmount8,TrackingIDChargeDescription9,
TrackingIDChargeAmount9,TrackingIDChargeDescription10,TrackingIDChargeAmount10,TrackingIDChargeDescription11,TrackingIDChargeAmount11,
TrackingIDChargeDescription12,TrackingIDChargeAmount12,TrackingIDChargeDescription13,TrackingIDChargeAmount13,TrackingIDChargeDescription14,
TrackingIDChargeAmount14,TrackingIDChargeDescription15,TrackingIDChargeAmount15,TrackingIDChargeDescription16,TrackingIDChargeAmount16,
TrackingIDChargeDescription17,TrackingIDChargeAmount17,TrackingIDChargeDescription18,TrackingIDChargeAmount18,TrackingIDChargeDescription19,
TrackingIDChargeAmount19,TrackingIDChargeDescription20,TrackingIDChargeAmount20,TrackingIDChargeDescription21,TrackingIDChargeAmount21,
TrackingIDChargeDescription22,TrackingIDChargeAmount22,TrackingIDChargeDescription23,TrackingIDChargeAmount23,TrackingIDChargeDescription24,
TrackingIDChargeAmount24
) VALUES (";

        /// <summary>
        /// This value is placed inside single quotes by string.Format, so it must not itself
        /// contain a single quote.
        /// </summary>
        const string _fixedServiceTypeForGroundInvoiceLevelCharges = "Other Ground Charges";
        /// <summary>
        /// Matched exactly, including the leading dash and space, against Payor in the staging
        /// table.
        /// </summary>
        const string _invalidPayor = "- No Description Found";
        private const string _importScriptName = "Import.IMPORT_FBOEXPRESSGROUND.sql";

        public Importer_FBOExpressGround()
        {
            // The variant layout (also imported here) has "Rated Method" before the charge pairs.
            IgnoredColumns = new List<string>() { "Rated Method" };
        }

        public override string StagingTableName
        {
            get { return _stagingTableName; }
        }

        public override string InsertTemplate
        {
            get { return _insertTemplate; }
        }

        public override string ImportScriptName
        {
            get { return _importScriptName; }
        }

        /// <summary>
        /// Each step opens its own connection from the provider and disposes it with a using block,
        /// so the steps share no transaction.
        /// </summary>
        protected override void ValidateImportedStagingRecords(ISqlConnectionProvider connProvider, long parsedRecordCount)
        {
            //after we are finished processing the input file, but before we begin moving the data into the DDB we have to scan for special cases:
            //1. ServiceType is blank and TransportationChargeAmount = "0.00"
            using (SqlConnection conn = connProvider.GetConnection())
            {
                conn.Open();
                // For example, a row with TransportationChargeAmount 0.00 and ServiceType '' gets
                // ServiceType 'Other Ground Charges'. A row whose ServiceType is NULL is left
                // alone, because NULL = '' is never true in SQL.
                using (SqlCommand cmd = new SqlCommand(
                    string.Format(
                    "UPDATE {0} SET ServiceType='{1}'" +
                    "WHERE TransportationChargeAmount=0 AND ServiceType=''",
                    _stagingTableName,
                    _fixedServiceTypeForGroundInvoiceLevelCharges
                    ),
                    conn))
                {
                    int updatedRecords = cmd.ExecuteNonQuery();
                }
            }

            //2. Payor = "- No Description Found", update the payor for these packages to be a blank string ("")
            using (SqlConnection conn = connProvider.GetConnection())
            {
                conn.Open();
                // Only rows with exactly that payor text are blanked; all other payors are
                // unchanged.
                using (SqlCommand cmd = new SqlCommand(
                    string.Format(
                    "UPDATE {0} SET Payor='' WHERE Payor='{1}'",
                    _stagingTableName,
                    _invalidPayor
                    ),
                    conn))
                {
                    int updatedRecords = cmd.ExecuteNonQuery();
                }
            }

			//3. Count staging records
			using (SqlConnection conn = connProvider.GetConnection())
			{
				conn.Open();
				using (SqlCommand cmd = new SqlCommand(
					string.Format(
					"SELECT COUNT(*) FROM {0}",
					_stagingTableName
					),
					conn))
				{
					int? stagingTableCount = (int?)cmd.ExecuteScalar();
				}
			}
        }

        /// <summary>
        /// The base checks run first. Every query below runs on the caller's connection and
        /// transaction, so it sees rows that this transaction has written but not yet committed.
        /// </summary>
        protected override void ValidateImportedRecords(System.Data.SqlClient.SqlConnection conn, System.Data.SqlClient.SqlTransaction trans)
        {
            base.ValidateImportedRecords(conn, trans);

            // One row per invoice, with its header values and the number of distinct tracking IDs.
            // A package that appears on several staging rows counts once.
            string StagingAdjustCheckSQL = @"SELECT S.BillToAccountNumber, S.InvoiceNumber, S.InvoiceDate, S.OriginalAmountDue, S.CurrentBalance, COUNT(DISTINCT S.ExpressOrGroundTrackingID)
FROM STAGE_FBOEXPRESSGROUND AS S
GROUP BY S.BillToAccountNumber, S.InvoiceNumber, S.InvoiceDate, S.OriginalAmountDue, S.CurrentBalance
ORDER BY S.InvoiceNumber";

// CONVERT style 112 returns the invoice date as yyyymmdd text so it can be compared as a string.
// COUNT(P.TRACKING_ID) counts every non-null package row and is not distinct.
string ImportStagingAdjustCheckSQL = @"SELECT I.BILL_TO_ACCOUNT_NUMBER, I.INVOICE_NUMBER, CONVERT(VARCHAR(8), I.INVOICE_DATE, 112), 
I.ORIGINAL_AMOUNT_DUE, I.CURRENT_BALANCE, COUNT(P.TRACKING_ID)
FROM INVOICE AS I 
	JOIN PACKAGE AS P
		ON I.INVOICE_DB_ID = P.INVOICE_DB_ID
WHERE I.FILE_TYPE = 'FBOEXPRESSGROUND'
GROUP BY I.BILL_TO_ACCOUNT_NUMBER, I.INVOICE_NUMBER, I.INVOICE_DATE, I.ORIGINAL_AMOUNT_DUE, I.CURRENT_BALANCE
ORDER BY I.INVOICE_NUMBER";

// Each result row is kept as an array of strings. ToString turns a DBNull into an empty string,
// and decimals keep the scale SQL Server returns.
List<string[]> StagingMrlsInvoices = new List<string[]>();
List<string[]> ImportMrlsInvoices = new List<string[]>();
using (SqlCommand cmd1 = new SqlCommand(ImportStagingAdjustCheckSQL, conn, trans))
{
	using (SqlDataReader rs1 = cmd1.ExecuteReader())
	{
		while (rs1.Read())
		{
			string[] invoiceRow = new string[rs1.FieldCount];
			for (int i = 0; i < rs1.FieldCount; i++)
			{
				invoiceRow[i] = rs1[i].ToString();
			}
			ImportMrlsInvoices.Add(invoiceRow);
		}
	}
}

using (SqlCommand cmd = new SqlCommand(StagingAdjustCheckSQL, conn, trans))
{
	using (SqlDataReader rs = cmd.ExecuteReader())
	{
		while (rs.Read())
		{
			string[] invoiceRow = new string[rs.FieldCount];
			for (int i = 0; i < rs.FieldCount; i++)
			{
				invoiceRow[i] = rs[i].ToString();
			}
			StagingMrlsInvoices.Add(invoiceRow);
		}
	}
}

// For each staging invoice, Find returns the first imported invoice whose columns all equal the
// staging row's columns at the same index, or null if there is none. Both queries return six
// columns, so the indexes line up.
foreach (string[] stagingRow in StagingMrlsInvoices)
{
	string[] mrlsRow = ImportMrlsInvoices.Find(mainRow =>
	{
		for (int i = 0; i < mainRow.Length; i++)
		{
			// The comparison is ordinal string equality, so '12.50' and '12.5' count as different.
			if (mainRow[i] != stagingRow[i])
				return false;
		}
		return true;
	});
}

// One row per package with its net and transportation amounts and the sum of its charge rows. The
// inner join drops packages with no PACKAGE_CHARGES rows. The left join keeps packages that have
// no multiweight record.
ImportStagingAdjustCheckSQL = @"SELECT P.TRACKING_ID, P.NET_CHARGE_AMOUNT, P.TRANSPORTATION_CHARGE_AMOUNT, SUM(PC.CHARGE_AMOUNT) AS SUMMED_CHARGES, MW.MULTIWEIGHT_NUMBER
FROM PACKAGE AS P
	JOIN INVOICE AS I
		ON P.INVOICE_DB_ID = I.INVOICE_DB_ID
    JOIN PACKAGE_CHARGES AS PC
	    ON P.PACKAGE_DB_ID = PC.PACKAGE_DB_ID
    LEFT OUTER JOIN MULTIWEIGHT AS MW
        ON MW.MULTIWEIGHT_DB_ID = P.MULTIWEIGHT_DB_ID
WHERE I.FILE_TYPE = 'FBOEXPRESSGROUND'
GROUP BY P.PACKAGE_DB_ID, P.TRACKING_ID, P.NET_CHARGE_AMOUNT, P.TRANSPORTATION_CHARGE_AMOUNT, MW.MULTIWEIGHT_NUMBER
ORDER BY P.TRACKING_ID";

using (SqlCommand cmdpackages = new SqlCommand(ImportStagingAdjustCheckSQL, conn, trans))
{
        // A timeout of 0 lets the per-package aggregate run with no time limit.
        cmdpackages.CommandTimeout = 0;
        cmdpackages.CommandText = ImportStagingAdjustCheckSQL;

        using (SqlDataReader csresults = cmdpackages.ExecuteReader())
        {
            while (csresults.Read())
            {
            	// GetString and GetDecimal throw on DBNull, so these columns are read directly on
            	// the assumption that they are non-null.
            	string packageid = csresults.GetString(0);
            	decimal netcharge = csresults.GetDecimal(1);
            	decimal transportcharge = csresults.GetDecimal(2);
            	decimal sumtotalcharges = csresults.GetDecimal(3);
		// Only this column is checked for NULL, because the left outer join yields NULL for a
		// package with no multiweight record; it is read as an empty string instead.
		string multiweightnumber = csresults.IsDBNull(4) ? "" : csresults.GetString(4);
            }
        }
}
}
    }
}
