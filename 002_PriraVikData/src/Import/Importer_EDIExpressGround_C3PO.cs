/*
 * Configures the template importer for EDI Express Ground files by supplying the staging table
 * name, a fixed column list for the staging INSERT and the name of the import SQL script. It also
 * overrides two post-import hooks. The staging hook counts staged rows and then sums package net
 * charges per invoice. After the base validation, the final hook reads invoice totals against
 * summed package net charges, then each package's net charge against its summed charge rows, all
 * inside the caller's transaction.
 */
using System.Data;
using System.Data.SqlClient;
using PriraVik.Data.Database;

namespace PriraVik.Data.Import
{
	public class Importer_EDIExpressGround_C3PO : Importer_TemplateImporter, IImporter
	{
		string _stagingTableName = "STAGE_EDIEXPRESSGROUND";
		/// <summary>
		/// The template stops at the opening parenthesis of VALUES, so whatever completes it must
		/// supply values in exactly this column order, ending with RateInd, and close the
		/// statement.
		/// </summary>
		string _insertTemplate =
 @"INSERT INTO STAGE_EDIEXPRESSGROUND ( MasterEDINo,InvoiceNumber,InvoiceDate,Type,Settle,InvCharge,TransCnt,BilltoAccount,Cntry,NA,ConsolidatedAcct,
CoCd,GrdPrefix,TrackingNumber,Rebill,NonDup,ShipDate,Svc,Pkg,GrdSvc,IPDAdr,MsgCd,Ref1,Ref2,Ref3,StoreNo,GrdPONo,GrdDeptNo,CustInvNo,RMANo,DeviceNo,
Device,Payor,NetChrg,Curr,Chrg1,FreightAmt,Chrg2,VolDiscAmt,Chrg3,EarnedDiscAmt,Chrg4,AutoDiscAmt,Chrg5,PerfPriceAmt,Chrg6,FuelAmt,Chrg7,ResiAmt,
Chrg8,DASAmt,Chrg9,OnCallAmt,Chrg10,DVAmt,Chrg11,SignSvcAmt,Chrg12,SatAmt,Chrg13,AddnHndlgAmt,Chrg14,AdrCorrAmt,Chrg15,GSTAmt,Chrg16,DutyAmt,Chrg17,
AdvFeeAmt,Chrg18,OrigVATAmt,Chrg19,Misc1Amt,Chrg20,Misc2Amt,Chrg21,Misc3Amt,ExchgRate,ExcCurr,FuelPct,EUBd,CLCnt,CallTag,DecValue,Customs,CusCurr,
EntryNo,BundleNo,Scale,Pcs,BillWt,OrigWt,MultiWt,WtUnit,Length,Width,Height,DimUnit,Divisor,GrdMisc1,GrdMisc2,GrdMisc3,ShipperName,ShipperCompany,
ShipperDept,ShipperAddress1,ShipperAddress2,ShipperCity,ST,Postal,USOrigin,Cntry1,Region,RecipientName,RecipientCompany,RecipientAddress1,
RecipientAddress2,RecipientCity,ST2,Postal2,Cntry2,Hndlg,DlvryDate,Time,Final,Exceptn,AttemptDate,AttemptTime,Signature,SvcArea,CODAmt,CODTrkgNo,
PDue,PDueInv,SvcPct,Threshold,OrigRecipAdr1,OrigRecipAdr2,OriginalCity,ST3,Postal3,EUVATNo,PriraVikVATNo,CrossRefNo,IntlGrdShipmtNo,RateInd
) VALUES (";
		string _importScriptName = "Import.IMPORT_EDIEXPRESSGROUND_C3PO.sql";

		public override string StagingTableName { get { return _stagingTableName; } }
		public override string InsertTemplate { get { return _insertTemplate; } }
		public override string ImportScriptName { get { return _importScriptName; } }

		/// <summary>
		/// Works against the staging table on a connection it opens and disposes itself, not on any
		/// import transaction.
		/// </summary>
		protected override void ValidateImportedStagingRecords(ISqlConnectionProvider connProvider, long parsedRecordCount)
		{
			using (var conn = connProvider.GetConnection())
			{
				conn.Open();
				using (var sqlCmd = new SqlCommand(@"SELECT COUNT(*) FROM STAGE_EDIEXPRESSGROUND", conn))
				{
					var result = sqlCmd.ExecuteScalar();

					// NetChrg is cast to MONEY before summing, so each row pairs an invoice's
					// stated charge with the total of its package net charges; packages of 10.00
					// and 5.25 under one invoice give 15.25. Grouping by InvCharge as well means
					// two different charge values under one invoice number come back as two rows.
					sqlCmd.CommandText =
@"SELECT MasterEDINo, BilltoAccount, InvoiceNumber, CAST(InvCharge AS MONEY) InvCharge, SUM(CAST(NetChrg AS MONEY)) AS PackageNetChargeSum
FROM STAGE_EDIEXPRESSGROUND
GROUP BY MasterEDINo, BilltoAccount, InvoiceNumber, InvCharge";
					using (var dr = sqlCmd.ExecuteReader())
					{
						while (dr.Read())
						{
							// GetString and GetDecimal throw on a NULL column, so a group with a
							// null key or amount stops the read.
							string mEDI = dr.GetString(0);
							string billToAccountNumber = dr.GetString(1);
							string invoiceNumber = dr.GetString(2);
							decimal invoiceCharge = dr.GetDecimal(3);
							decimal netChargeSum = dr.GetDecimal(4);
						} //End of loop: while (reader.Read())
					} //End of using dr
				} //End of using sqlCmd
			} //End of using conn
		} //End of Method: ValidateImportedStagingRecords

		/// <summary>
		/// Runs on the caller's connection and transaction, so it sees rows the import has written
		/// but not yet committed.
		/// </summary>
		protected override void ValidateImportedRecords(SqlConnection conn, SqlTransaction trans)
		{
			//Do a base validation first
			base.ValidateImportedRecords(conn, trans);
			// Limited to FILE_TYPE 'EDI_EXPRESSGROUND' so invoices from other importers are left
			// out; the inner join drops invoices that have no packages.
			using (var sqlCmd = new SqlCommand(
@"SELECT MASTER_EDI_NO, BILL_TO_ACCOUNT_NUMBER, INVOICE_NUMBER, TOTAL_INVOICE_CHARGE,
SUM(P.NET_CHARGE_AMOUNT)
FROM INVOICE AS I
	JOIN PACKAGE AS P
		ON I.INVOICE_DB_ID = P.INVOICE_DB_ID
WHERE I.FILE_TYPE = 'EDI_EXPRESSGROUND'
GROUP BY MASTER_EDI_NO, BILL_TO_ACCOUNT_NUMBER, INVOICE_NUMBER, TOTAL_INVOICE_CHARGE", conn, trans))
			{
				using (SqlDataReader dr = sqlCmd.ExecuteReader())
				{
					while (dr.Read())
					{
						string masterEDINumber = dr.GetString(0);
						string billToAccountNum = dr.GetString(1);
						string invoiceNumber = dr.GetString(2);
						decimal totalInvoiceCharge = dr.GetDecimal(3);
						decimal packageTotalCharge = dr.GetDecimal(4);
					} //End of loop: while (reader.Read())
				} //End of using SqlDataReader

				// Reusing the command is possible only because the reader above has been disposed;
				// without MARS a connection allows one open reader at a time. The inner join to
				// PACKAGE_CHARGES drops packages with no charge rows.
				sqlCmd.CommandText =
@"SELECT P.TRACKING_ID, P.NET_CHARGE_AMOUNT, SUM(PC.CHARGE_AMOUNT)
FROM PACKAGE AS P
	JOIN INVOICE AS I
		ON P.INVOICE_DB_ID = I.INVOICE_DB_ID
	JOIN PACKAGE_CHARGES AS PC
		ON P.PACKAGE_DB_ID = PC.PACKAGE_DB_ID
WHERE I.FILE_TYPE = 'EDI_EXPRESSGROUND'
GROUP BY P.TRACKING_ID, P.NET_CHARGE_AMOUNT";

				using (var dr = sqlCmd.ExecuteReader())
				{
					if (dr.Read())
					{
						while (dr.Read())
						{
							string packageTracking = dr.GetString(0);
							decimal packageNetChargeAmount = dr.GetDecimal(1);
							decimal packageChargeAmountSum = dr.GetDecimal(2);
						} //End of loop: while (reader.Read())
					} //end if
				} //End of using SqlDataReader
			} //End of using sqlCmd
		} //End of Method: ValidateImportedRecords
	} //End of Class: Importer_EDIExpressGround_C3PO
} //End of Namespace: PriraVik.Data.Import
