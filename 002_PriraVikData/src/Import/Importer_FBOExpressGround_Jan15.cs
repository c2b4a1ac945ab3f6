/*
 * Gives the template importer the staging table, INSERT column list and script name for another
 * express/ground invoice format. Its staging check runs three statements in order, each on its own
 * connection without a transaction: fill in a fixed ServiceType for zero-transport rows, blank out
 * a placeholder Payor, then count the staging rows. Its post-import check runs the base checks,
 * then loads invoice summaries from the main tables and from staging as rows of strings. It looks
 * up each staging row in the main list by comparing every field. Finally it reads summed package
 * charges, halving or quartering the sum for packages whose multiweight number or tracking id is
 * on a fixed list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PriraVik.Data.Database;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data;
using System.Linq;

namespace PriraVik.Data.Import
{
    public class Importer_FBOExpressGround_Jan15 :
        Importer_TemplateImporter
    {
        private string _stagingTableName = "STAGE_FBOEXPRESSGROUND_JAN15";
        private string _insertTemplate =
@"INSERT INTO STAGE_FBOEXPRESSGROUND_JAN15 (
BillToAccountNumber,InvoiceDate,InvoiceNumber,StoreID,OriginalAmountDue,
CurrentBalance,Payor,GroundTrackingIDPrefix,ExpressOrGroundTrackingID,TransportationChargeAmount,
NetChargeAmount,ServiceType,GroundService,ShipmentDate,PODDeliveryDate,
PODDeliveryTime,PODServiceAreaCode,PODSignatureDescription,ActualWeightAmount,ActualWeightUnits,
RatedWeightAmount,RatedWeightUnits,NumberofPieces,BundleNumber,MeterNumber,
TDMasterTrackingID,ServicePacking,DimLength,DimWidth,DimHeight,
DimDivisor,DimUnit,RecipientName,RecipientCompany,RecipientAddressLine1,
RecipientAddressLine2,RecipientCity,RecipientState,RecipientZipCode,RecipientCountry,
ShipperCompany,ShipperName,ShipperAddressLine1,ShipperAddressLine2,ShipperCity,
ShipperState,ShipperZipCode,ShipperCountry,OriginalCustomerReference,OriginalRefNumber2,
OriginalRefNumber3PONumber,OriginalDepartmentReferenceDescription,UpdatedCustomerReference,UpdatedRefNumber2,
UpdatedRefNumber3PONumber,UpdatedDepartmentReferenceDescription,RMANumber,OriginalRecipientAddressLine1,OriginalRecipientAddressLine2,
OriginalRecipientCity,OriginalRecipientState,OriginalRecipientZipCode,OriginalRecipientCountry,ZoneCode,
CostAllocation,AlternateAddressLine1,AlternateAddressLine2,AlternateCity,AlternateState,
AlternateZip,AlternateCountryCode,CrossRefTrackingIDPrefix,CrossRefTrackingID,
EntryDate,EntryNumber,CustomsValue,CustomsValueCurrencyCode,DeclaredValue,
DeclaredValueCurrencyCode,CommodityDescription0,CommodityCountryCode0,CommodityDescription1,CommodityCountryCode1,
CommodityDescription2,CommodityCountryCode2,CommodityDescription3,CommodityCountryCode3,CurrencyConversionDate,
CurrencyConversionRate,MultiweightNumber,MultiweightTotalMultiweightUnits,MultiweightTotalMultiweightWeight,MultiweightTotalShipmentChargeAmount,
MultiweightTotalShipmentWeight,GroundTrackingIDAddressCorrectionDiscountChargeAmount,GroundTrackingIDAddressCorrectionGrossChargeAmount,RatedMethod,
SortHub,EstimatedWeight,EstimatedWeightUnit,PostalClass,ProcessCategory,PackageSize,DeliveryConfirmation,TenderedDate,
TrackingIDChargeDescription0,TrackingIDChargeAmount0,
TrackingIDChargeDescription1,TrackingIDChargeAmount1,TrackingIDChargeDescription2,TrackingIDChargeAmount2,TrackingIDChargeDescription3,
TrackingIDChargeAmount3,TrackingIDChargeDescription4,TrackingIDChargeAmount4,TrackingIDChargeDescription5,TrackingIDChargeAmount5,
TrackingIDChargeDescription6,TrackingIDChargeAmount6,TrackingIDChargeDescription7,TrackingIDChargeAmount7,TrackingIDChargeDescription8,
TrackingIDChargeAmount8,TrackingIDChargeDescription9,TrackingIDChargeAmount9,TrackingIDChargeDescription10,TrackingIDChargeAmount10,
TrackingIDChargeDescription11,TrackingIDChargeAmount11,TrackingIDChargeDescription12,TrackingIDChargeAmount12,TrackingIDChargeDescription13,
TrackingIDChargeAmount13,TrackingIDChargeDescription14,TrackingIDChargeAmount14,TrackingIDChargeDescription15,TrackingIDChargeAmount15,
TrackingIDChargeDescription16,TrackingIDChargeAmount16,TrackingIDChargeDescription17,TrackingIDChargeAmount17,TrackingIDChargeDescription18,
TrackingIDChargeAmount18,TrackingIDChargeDescription19,TrackingIDChargeAmount19,TrackingIDChargeDescription20,TrackingIDChargeAmount20,
TrackingIDChargeDescription21,TrackingIDChargeAmount21,TrackingIDChargeDescription22,TrackingIDChargeAmount22,TrackingIDChargeDescription23,
TrackingIDChargeAmount23,TrackingIDChargeDescription24,TrackingIDChargeAmount24,ShipmentNotes
) VALUES (";

        private string _importScriptName = "Import.IMPORT_FBOEXPRESSGROUND_JAN15.sql";

        /// <summary>
        /// These values equal the literals written into the UPDATE statements in
        /// ValidateImportedStagingRecords, so a change must be made in both places.
        /// </summary>
        private const string _fixedServiceTypeForGroundInvoiceLevelCharges = "Other Ground Charges";
        private const string _invalidPayor = "- No Description Found";

        /// <summary>
        /// The name of the staging table that will be used
        /// </summary>
        public override string StagingTableName
        {
            get { return _stagingTableName; }
        }

        /// <summary>
        /// The INSERT templates that will ve done
        /// </summary>
        public override string InsertTemplate
        {
            get { return this._insertTemplate; }
        }

        /// <summary>
        /// The import script name embedded in the dll
        /// </summary>
        public override string ImportScriptName
        {
            get { return this._importScriptName; }
        }

        /// <summary>
        /// Validates a set of imported STAGING records with the STAGING record.
        /// </summary>
        protected override void ValidateImportedStagingRecords( ISqlConnectionProvider connProvider, long parsedRecordCount )
        {
            // Each statement overwrites this value, so after the third statement it holds the
            // staging row count.
            long recordCount;

            using ( SqlConnection conn = connProvider.GetConnection() )
            {
                conn.Open();
                // This only changes rows whose TransportationChargeAmount casts to zero and whose
                // ServiceType is empty. Example: "0.00" with "" becomes "Other Ground Charges". A
                // non-numeric amount in any row can make the CAST raise an error.
                using ( SqlCommand cmd =
                    new SqlCommand( @"UPDATE STAGE_FBOEXPRESSGROUND_JAN15 SET ServiceType='Other Ground Charges'" +
                                    @"WHERE CAST(TransportationChargeAmount AS money)=0 AND ServiceType=''", conn ) )
                    recordCount = cmd.ExecuteNonQuery();
            }

            // Each statement commits on its own. If a later step fails, the earlier updates stay
            // in place.
            using ( SqlConnection conn = connProvider.GetConnection() )
            {
                conn.Open();
                using ( SqlCommand cmd =
                    new SqlCommand(
                        @"UPDATE STAGE_FBOEXPRESSGROUND_JAN15 SET Payor='' WHERE Payor='- No Description Found'", conn ) )
                    recordCount = cmd.ExecuteNonQuery();
            }

            // Validate STAGING Inserts and PARSED Records
            using ( SqlConnection conn = connProvider.GetConnection() )
            {
                conn.Open();
                // COUNT(*) returns a SQL int, which comes back boxed as Int32. It must be unboxed
                // as int before widening to long, because unboxing straight to long throws
                // InvalidCastException.
                using ( SqlCommand cmd = new SqlCommand( "SELECT COUNT(*) FROM STAGE_FBOEXPRESSGROUND_JAN15", conn ) )
                    recordCount = (int)cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Validate the database records to see if they were imported correctly.
        /// </summary>
        protected override void ValidateImportedRecords( SqlConnection conn, SqlTransaction trans )
        {
            base.ValidateImportedRecords( conn, trans );

            // The columns must line up position by position with mainQuery, because rows are
            // compared field by field. The tracking ids are counted distinct here.
            string stagingQuery =
@"SELECT S.BillToAccountNumber, S.InvoiceNumber, S.InvoiceDate, S.OriginalAmountDue, S.CurrentBalance, COUNT(DISTINCT S.ExpressOrGroundTrackingID)
FROM STAGE_FBOEXPRESSGROUND_JAN15 AS S
GROUP BY S.BillToAccountNumber, S.InvoiceNumber, S.InvoiceDate, S.OriginalAmountDue, S.CurrentBalance
ORDER BY S.InvoiceNumber";
            List<string[]> stagingInvoices = new List<string[]>();
            List<string[]> mainInvoices = new List<string[]>();
            // Style 112 turns the date into yyyymmdd text, so it can equal a staging InvoiceDate
            // held in that form. Here COUNT counts every non-null tracking id, so two packages
            // sharing an id count as 2 here but 1 in the staging query.
            string mainQuery =
@"SELECT I.BILL_TO_ACCOUNT_NUMBER, I.INVOICE_NUMBER, CONVERT(VARCHAR(8), I.INVOICE_DATE, 112), 
I.ORIGINAL_AMOUNT_DUE, I.CURRENT_BALANCE, COUNT(P.TRACKING_ID)
FROM INVOICE AS I 
	JOIN PACKAGE AS P
		ON I.INVOICE_DB_ID = P.INVOICE_DB_ID
WHERE I.FILE_TYPE = 'FBOEXPRESSGROUND'
GROUP BY I.BILL_TO_ACCOUNT_NUMBER, I.INVOICE_NUMBER, I.INVOICE_DATE, I.ORIGINAL_AMOUNT_DUE, I.CURRENT_BALANCE
ORDER BY I.INVOICE_NUMBER";
            using ( SqlCommand cmd = new SqlCommand( mainQuery, conn, trans ) )
            {
                using ( SqlDataReader reader = cmd.ExecuteReader() )
                {
                    while ( reader.Read() )
                    {
                        // Every value becomes text and DBNull becomes "", so the match is textual.
                        // A money value of 12.5 renders as "12.5000" and only equals staging text
                        // written the same way.
                        string[] rowResults = new string[reader.FieldCount];
                        for ( int i = 0; i < reader.FieldCount; i++ )
                            rowResults[i] = reader[i].ToString();
                        mainInvoices.Add( rowResults );
                    }
                }
            }
            using ( SqlCommand cmd = new SqlCommand( stagingQuery, conn, trans ) )
            {
                using ( SqlDataReader reader = cmd.ExecuteReader() )
                {
                    while ( reader.Read() )
                    {
                        string[] rowResults = new string[reader.FieldCount];
                        for ( int i = 0; i < reader.FieldCount; i++ )
                            rowResults[i] = reader[i].ToString();
                        stagingInvoices.Add( rowResults );
                    }
                }
            }
            // Find returns the first main row that equals the staging row in every column, or null
            // when none does. This is a linear scan for each staging row.
            foreach ( string[] stagingRow in stagingInvoices )
            {
                string[] mainRow =
                    mainInvoices.Find(
                        delegate( string[] x )
                        {
                            for ( int i = 0; i < x.Length; i++ )
                                if ( x[i] != stagingRow[i] )
                                    return false;
                            return true;
                        }
                        );
            }

            // The LEFT OUTER JOIN keeps packages that have no multiweight, with MULTIWEIGHT_NUMBER
            // as NULL. The inner join to PACKAGE_CHARGES drops packages with no charge lines.
            // Grouping by PACKAGE_DB_ID keeps separate rows for two packages that share a tracking
            // id.
            string packageChargesSumCommandText =
    @"SELECT P.TRACKING_ID, P.NET_CHARGE_AMOUNT, P.TRANSPORTATION_CHARGE_AMOUNT, SUM(PC.CHARGE_AMOUNT) AS SUMMED_CHARGES, MW.MULTIWEIGHT_NUMBER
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
            using ( SqlCommand cmd = new SqlCommand( packageChargesSumCommandText, conn, trans ) )
            {
                // A timeout of 0 lets the query run with no time limit.
                cmd.CommandTimeout = 0;
                cmd.CommandText = packageChargesSumCommandText;
                // These values are compared against the multiweight number (column 4), not the
                // tracking id.
                string[] manyWeightPackageCounts = new string[] {
                    "082609768", "002676867", "020601456", "020641344", "020641345", "020641346", "020641347", "020641348", 
                    "020641349", "020641350", "020641351", "020641352", "020641353", "020641354", "020641355", 
                    "020701216", "020701217", "020701218", "020701219", "020701220", "020701221", "020701222", "020701223",
                    "020701224", "020701225", "053600720", "086140532", "086140533", "086140534", "086140535", "086214128", 
                    "086214129", "086214130", "086214131", "086214132", "086273632", "086333785", "086333786", "086333787", 
                    "086333788", "086333789", "086333790", "086333791", "086333792", "086333793", "086408260", "086408261", 
                    "086408262", "086480373", "086480374", "086480375", "086480376", "086480377", "086480378", "086546686", 
                    "086546687", "086546688", "086591624", "086683886" };
                // These values are compared against the tracking id (column 0).
                string[] manyOrOneWeightPackageCounts = new string[] {
                    "305627038933", "790039622774", "790041208130", "790532145417", "791090307082", "791093721281", "798465143848",
            "798964573378", "798965090292"
                };
                using ( SqlDataReader reader = cmd.ExecuteReader() )
                {
                    while ( reader.Read() )
                    {
                        string trackingNumber = reader.GetString( 0 );
                        decimal netChargeAmount = reader.GetDecimal( 1 );
                        decimal transportationChargeAmount = reader.GetDecimal( 2 );
                        decimal calculatedAmount = reader.GetDecimal( 3 );
                        // A NULL multiweight number becomes "", which is not in the first list, so
                        // such packages go on to the tracking-id check.
                        string multiweightTracking = (reader.IsDBNull( 4 ) == false) ? reader.GetString( 4 ) : "";
                        // The multiweight list is checked first, so a package that matches both
                        // lists is halved only. Example: SUMMED_CHARGES of 40.00 becomes 20.00 on
                        // the first list, or 10.00 on the second. Contains uses ordinal string
                        // equality.
                        if ( manyWeightPackageCounts.Contains( multiweightTracking ) )
                            calculatedAmount /= 2;
                        else if ( manyOrOneWeightPackageCounts.Contains( trackingNumber ) )
                            calculatedAmount /= 4;
                    }
                }
            }
        }
    }
}
