using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using PriraVik.Data.Database;
using System.Data;

namespace PriraVik.Data.Import
{
	public class Importer_FBOExpressGround_C3PO : Importer_TemplateImporter, IImporter
	{
		private string _stagingTableName = "STAGE_FBOEXPRESSGROUND_2011";
		private string _insertTemplate =
@"INSERT INTO STAGE_FBOEXPRESSGROUND_2011 (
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
MultiweightTotalShipmentWeight,GroundTrackingIDAddressCorrectionDiscountChargeAmount,GroundTrackingIDAddressCorrectionGrossChargeAmount,RatedMethod,TrackingIDChargeDescription0,TrackingIDChargeAmount0,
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
		/*
		ShipmentNotes is the last column of the template for the C3PO file.
		*/
		private string _importScriptName = "Import.IMPORT_FBOEXPRESSGROUND_C3PO.sql";
		private const string _fixedServiceTypeForGroundInvoiceLevelCharges = "Other Ground Charges";
		private const string _invalidPayor = "- No Description Found";

		public override string StagingTableName
		{
			get { return this._stagingTableName; }
		}

		public override string InsertTemplate
		{
			get { return this._insertTemplate; }
		}

		public override string ImportScriptName
		{
			get { return _importScriptName; }
		}

		protected override void ValidateImportedStagingRecords(ISqlConnectionProvider connProvider, long parsedRecordCount)
		{

			//Try our best to fix up some errors in the file before staging.
			using (var conn = connProvider.GetConnection())
			{
				conn.Open();
				using (var command = new SqlCommand(
@"UPDATE STAGE_FBOEXPRESSGROUND_2011 SET ServiceType='Other Ground Charges'" +
@"WHERE CAST(TransportationChargeAmount AS money)=0 AND ServiceType=''", conn))
				{
					var affectedRows = command.ExecuteNonQuery();
				}
			}
			using (var conn = connProvider.GetConnection())
			{
				conn.Open();
				using (var command = new SqlCommand(
@"UPDATE STAGE_FBOEXPRESSGROUND_2011 SET Payor='' WHERE Payor='- No Description Found'", conn))
				{
					var affectedRows = command.ExecuteNonQuery();
				}
			}
			using (var conn = connProvider.GetConnection())
			{
				conn.Open();
				using (var command = new SqlCommand(
@"SELECT COUNT(*) FROM STAGE_FBOEXPRESSGROUND_2011", conn))
				{
					var stagedRowCount = (int?)command.ExecuteScalar();
				}
			}
		}

		protected override void ValidateImportedRecords(SqlConnection conn, SqlTransaction trans)
		{
			//Check that we had the correct amount of packages imported.
			base.ValidateImportedRecords(conn, trans);
			string getStagingInvoiceCounts =
@"SELECT S.BillToAccountNumber, S.InvoiceNumber, S.InvoiceDate, S.OriginalAmountDue, S.CurrentBalance, COUNT(DISTINCT S.ExpressOrGroundTrackingID)
FROM STAGE_FBOEXPRESSGROUND_2011 AS S
GROUP BY S.BillToAccountNumber, S.InvoiceNumber, S.InvoiceDate, S.OriginalAmountDue, S.CurrentBalance
ORDER BY S.InvoiceNumber";
			var stagingInvoices = new List<string[]>();
			var mainInvoices = new List<string[]>();
			string getMainInvoiceCounts =
@"SELECT I.BILL_TO_ACCOUNT_NUMBER, I.INVOICE_NUMBER, CONVERT(VARCHAR(8), I.INVOICE_DATE, 112), 
I.ORIGINAL_AMOUNT_DUE, I.CURRENT_BALANCE, COUNT(P.TRACKING_ID)
FROM INVOICE AS I 
	JOIN PACKAGE AS P
		ON I.INVOICE_DB_ID = P.INVOICE_DB_ID
WHERE I.FILE_TYPE = 'FBOEXPRESSGROUND'
GROUP BY I.BILL_TO_ACCOUNT_NUMBER, I.INVOICE_NUMBER, I.INVOICE_DATE, I.ORIGINAL_AMOUNT_DUE, I.CURRENT_BALANCE
ORDER BY I.INVOICE_NUMBER";
			using (var command = new SqlCommand(getMainInvoiceCounts, conn, trans))
			{
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						var row = new string[reader.FieldCount];
						for (int i = 0; i < reader.FieldCount; i++)
							row[i] = reader[i].ToString();
						mainInvoices.Add(row);
					}
				}
			}
			using (var command = new SqlCommand(getStagingInvoiceCounts, conn, trans))
			{
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						var row = new string[reader.FieldCount];
						for (int i = 0; i < reader.FieldCount; i++)
							row[i] = reader[i].ToString();
						stagingInvoices.Add(row);
					}
				}
			}
			foreach (var stagingRow in stagingInvoices)
			{
				var matchingInvoice = mainInvoices.Find(mainRow =>
				{
					for (int i = 0; i < mainRow.Length; i++)
					{
						if (mainRow[i] != stagingRow[i])
							return false;
					}
					return true;
				});
			}

			string getChargeAmounts =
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
			using (var command = new SqlCommand(getChargeAmounts, conn, trans))
			{
				command.CommandTimeout = 0;
				command.CommandText = getChargeAmounts;
				var priravikControlTrackingIDs = new string[] {"082609768", "002676867", "020601456", "020641344", "020641345", "020641346", "020641347", "020641348", "020641349", "020641350", "020641351", "020641352", "020641353", "020641354",
					"020641355", "020701216", "020701217", "020701218", "020701219", "020701220", "020701221", "020701222", "020701223", "020701224", "020701225", "053600720", "086140532", "086140533", "086140534", "086140535", "086214128",
					"086214129", "086214130", "086214131", "086214132", "086273632", "086333785", "086333786", "086333787", "086333788", "086333789", "086333790", "086333791", "086333792", "086333793", "086408260", "086408261", "086408262",
					"086480373", "086480374", "086480375", "086480376", "086480377", "086480378", "086546686", "086546687", "086546688", "086591624", "086683886"};
				var fuelTrackingIDs = new string[] {"305627038933", "790039622774", "790041208130", "790532145417", "791090307082", "791093721281", "798465143848", "798964573378", "798965090292"};
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						var trackingID = reader.GetString(0);
						var netChargeAmount = reader.GetDecimal(1);
						var transportationChargeAmount = reader.GetDecimal(2);
						var sumCharges = reader.GetDecimal(3);
						var multiweightNumber = reader.IsDBNull(4) ? "" : reader.GetString(4);

						//Don't include multiweight tracking IDs in the list
						if (priravikControlTrackingIDs.Contains(multiweightNumber))
							continue;
						var isFuelTrackingID = fuelTrackingIDs.Contains(trackingID);
					}
				}
			}
		}
	}
}
