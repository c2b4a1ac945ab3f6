/*
 * Configures the template importer for EDI SmartPost files. The constructor marks the headers
 * 'Value 1' to 'Value 9' as ignored, and the insert template can be rebuilt from a file's headers,
 * mapped to staging columns by DatabaseHelper, replacing the stored default. After staging, one
 * hook sums package net charges per invoice, counting rows with CoCd '9' once per distinct
 * tracking number and charge. After the base validation, the other hook reads invoice totals
 * against sums of billing-group, package and package-charge amounts inside the caller's
 * transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PriraVik.Data.Database;
using System.Collections.Generic;

namespace PriraVik.Data.Import
{
	public class Importer_EDISmartPost : Importer_TemplateImporter, IImporter
	{
		public Importer_EDISmartPost()
		{
			// Assigned in the constructor so the list is already in place before any import on
			// this instance reads it.
			IgnoredColumns = new List<string>() { "Value 1", "Value 2", "Value 3", "Value 4", "Value 5", "Value 6", "Value 7", "Value 8", "Value 9" };
		} //End of Constructor: Importer_EDISmartPost

		string _stagingTableName = "STAGE_EDISMARTPOST";
		/// <summary>
		/// Default template; ProduceInsertTemplate overwrites this field, after which
		/// InsertTemplate returns the rebuilt text for the rest of this instance's life.
		/// </summary>
		string _insertTemplate =
 @"INSERT INTO STAGE_EDISMARTPOST ( MasterEDINo,InvoiceNumber,InvoiceDate,Type,Settle,InvCharge,TransCnt,BilltoAccount,Cntry,NA,ConsolidatedAcct,CoCd,GrdPrefix,TrackingNumber,Rebill,NonDup,ShipDate,Svc,Pkg,GrdSvc,IPDAdr,MsgCd,Ref1,Ref2,Ref3,StoreNo,GrdPONo,GrdDeptNo,CustInvNo,RMANo,DeviceNo,Device,Payor,NetChrg,Curr,Chrg1,FreightAmt,Chrg2,VolDiscAmt,Chrg3,EarnedDiscAmt,Chrg4,AutoDiscAmt,Chrg5,PerfPriceAmt,Chrg6,FuelAmt,Chrg7,ResiAmt,Chrg8,DASAmt,Chrg9,OnCallAmt,Chrg10,DVAmt,Chrg11,SignSvcAmt,Chrg12,SatAmt,Chrg13,AddnHndlgAmt,Chrg14,AdrCorrAmt,Chrg15,GSTAmt,Chrg16,DutyAmt,Chrg17,AdvFeeAmt,Chrg18,OrigVATAmt,Chrg19,Misc1Amt,Chrg20,Misc2Amt,Chrg21,Misc3Amt,ExchgRate,ExcCurr,FuelPct,EUBd,CLCnt,CallTag,DecValue,Customs,CusCurr,EntryNo,BundleNo,Scale,Pcs,BillWt,OrigWt,MultiWt,WtUnit,Length,Width,Height,DimUnit,Divisor,GrdMisc1,GrdMisc2,GrdMisc3,ShipperName,ShipperCompany,ShipperDept,ShipperAddress1,ShipperAddress2,ShipperCity,ST,Postal,USOrigin,Cntry1,Region,RecipientName,RecipientCompany,RecipientAddress1,RecipientAddress2,RecipientCity,ST2,Postal2,Cntry2,Hndlg,DlvryDate,Time,Final,Exceptn,AttemptDate,AttemptTime,Signature,SvcArea,CODAmt,CODTrkgNo,PDue,PDueInv,SvcPct,Threshold,OrigRecipAdr1,OrigRecipAdr2,OriginalCity,ST3,Postal3,EUVATNo,PriraVikVATNo,CrossRefNo,IntlGrdShipmtNo
) VALUES (";
		string _importScriptName = "Import.IMPORT_EDISMARTPOST.sql";

		public override string StagingTableName { get { return _stagingTableName; } }
		public override string InsertTemplate { get { return _insertTemplate; } }
		public override string ImportScriptName { get { return _importScriptName; } }

		protected override string ProduceInsertTemplate(string[] headers)
		{
			// Null or empty mapped names are skipped below, so a header with no staging column is
			// left out of the column list.
			var columnNames = DatabaseHelper.GetEDISmartPostColumnNames(headers);
			//Take the columnNames and put them into the insert template
			var SQL = "INSERT INTO STAGE_EDISMARTPOST ( ";
			for (int i = 0; i < columnNames.Length; i++)
			{
				if (!String.IsNullOrEmpty(columnNames[i]))
				{
					SQL += columnNames[i];

					//Adding separator between columns
					if (i < (columnNames.Length - 1))
						SQL += ", ";
				} //end if
			} //End of loop: i
			// TrimEnd removes the separator left behind when the last names were skipped; mapped
			// names {"A","B",""} give "INSERT INTO STAGE_EDISMARTPOST ( A, B ) VALUES (".
			SQL = SQL.TrimEnd(',', ' ') + " ) VALUES (";
			// Stored so later reads of InsertTemplate return the header-based list instead of the
			// fixed default.
			_insertTemplate = SQL;
			return SQL;
		} //End of Method: ProduceInsertTemplate

		protected override void ValidateImportedStagingRecords(ISqlConnectionProvider connProvider, long parsedRecordCount)
		{
			using (var conn = connProvider.GetConnection())
			{
				conn.Open();
				using (var sqlCmd = new SqlCommand(@"SELECT COUNT(*) FROM STAGE_EDISMARTPOST", conn))
				{
					var result = sqlCmd.ExecuteScalar();

					// Rows with CoCd other than '9' are summed as they stand, while CoCd '9' rows
					// are first reduced to distinct invoice, tracking number and NetChrg
					// combinations, so identical copies count once. The outer query adds both
					// parts per invoice: a normal 10.00 package plus a '9' package staged twice at
					// 4.00 gives 14.00. Under SQL comparison rules a row with a NULL CoCd matches
					// neither branch.
					sqlCmd.CommandText =
@"SELECT MasterEDINo, BilltoAccount, InvoiceNumber, InvCharge, SUM(NetChargeSum) AS NetChargeSum
FROM (
SELECT MasterEDINo, BilltoAccount, InvoiceNumber, CAST(InvCharge AS MONEY) AS InvCharge, SUM(CAST(NetChrg AS MONEY)) AS NetChargeSum
FROM STAGE_EDISMARTPOST
WHERE CoCd != '9'
GROUP BY MasterEDINo, BilltoAccount, InvoiceNumber, InvCharge
UNION ALL
SELECT MasterEDINo, BilltoAccount, InvoiceNumber, 
         CAST(InvCharge AS MONEY) AS InvCharge, SUM(CAST(NetChrg AS MONEY)) AS NetChargeSum
FROM (SELECT DISTINCT MasterEDINo, BilltoAccount, InvoiceNumber, InvCharge, TrackingNumber, NetChrg FROM STAGE_EDISMARTPOST WHERE CoCd = '9') AS TMP
GROUP BY MasterEDINo, BilltoAccount, InvoiceNumber, InvCharge
) AS TMP
GROUP BY MasterEDINo, BilltoAccount, InvoiceNumber, InvCharge
";
					using (var reader = sqlCmd.ExecuteReader())
					{
						while (reader.Read())
						{
							string mEDI = reader.GetString(0);
							string billToAccountNumber = reader.GetString(1);
							string invoiceNumber = reader.GetString(2);
							decimal invoiceCharge = reader.GetDecimal(3);
							decimal netChargeSum = reader.GetDecimal(4);
						} //End of loop: while (reader.Read())
					} //End of using sqlDataReader
				} //End of using SqlCommand
			} //End of using SqlConnection
		} //End of Method: ValidateImportedStagingRecords

		/// <summary>
		/// Runs on the caller's connection and transaction, so uncommitted rows written by the
		/// import are visible.
		/// </summary>
		protected override void ValidateImportedRecords(SqlConnection conn, SqlTransaction trans)
		{
			//Do a base validation first
			base.ValidateImportedRecords(conn, trans);

			// Per invoice, the billing-group charges plus the net charges of packages whose
			// company is not 'PriraVik SmartPost'. An invoice with neither is missing from the
			// result.
			using (var sqlCmd = new SqlCommand(
@"SELECT TMP.INVOICE_DB_ID, TMP.INVOICE_NUMBER, TMP.TOTAL_INVOICE_CHARGE, SUM(TMP.SUMMED) FROM (
SELECT I.INVOICE_DB_ID, I.INVOICE_NUMBER, I.TOTAL_INVOICE_CHARGE, SUM(BC.CHARGE_AMOUNT) AS SUMMED
FROM INVOICE AS I
	JOIN BILLING_GROUP AS B ON I.INVOICE_DB_ID = B.INVOICE_DB_ID
	JOIN BILLING_GROUP_CHARGES AS BC ON B.BILLING_GROUP_DB_ID = BC.BILLING_GROUP_DB_ID
GROUP BY I.INVOICE_DB_ID, I.INVOICE_NUMBER, I.TOTAL_INVOICE_CHARGE
UNION ALL
SELECT I.INVOICE_DB_ID, I.INVOICE_NUMBER, I.TOTAL_INVOICE_CHARGE, SUM(P.NET_CHARGE_AMOUNT) AS SUMMED
FROM INVOICE AS I
	JOIN PACKAGE AS P ON I.INVOICE_DB_ID = P.INVOICE_DB_ID
	WHERE P.COMPANY != 'PriraVik SmartPost'
GROUP BY I.INVOICE_DB_ID, I.INVOICE_NUMBER, I.TOTAL_INVOICE_CHARGE
) AS TMP
GROUP BY TMP.INVOICE_DB_ID, TMP.INVOICE_NUMBER, TMP.TOTAL_INVOICE_CHARGE", conn, trans))
			{
				// Raised from the ADO.NET default of 30 seconds; the setting stays on the command,
				// so the second query below also gets 60 seconds.
				sqlCmd.CommandTimeout = 60;//60 Seconds, one Minute
				using (SqlDataReader dr = sqlCmd.ExecuteReader())
				{
					while (dr.Read())
					{
						int invoiceDBID = dr.GetInt32(0);
						string invoiceNum = dr.GetString(1);
						// A NULL invoice total is read as 0 rather than throwing.
						decimal invoiceCharge = (dr.IsDBNull(2) ? 0 : dr.GetDecimal(2));
						decimal sumOfCharges = dr.GetDecimal(3);
					} //End of loop: while (reader.Read())
				} //End of using SqlDataReader

				// Adds three parts per invoice. The first is the package charges of packages tied
				// to one of the invoice's billing groups. The second is billing-group charges
				// whose description appears on none of that group's package charges, so a charge
				// carried at both levels counts once, from the packages. The third is net charges
				// of packages whose company is not 'PriraVik SmartPost'. For example, a group
				// charge 'Fuel' of 3.00 with package 'Fuel' charges of 1.00 and 2.00 contributes
				// 3.00, not 6.00.
				sqlCmd.CommandText =
@"SELECT INVOICE_DB_ID, INVOICE_NUMBER, TOTAL_INVOICE_CHARGE, SUM(SUMMED)
FROM (
SELECT I.INVOICE_DB_ID, I.INVOICE_NUMBER, I.TOTAL_INVOICE_CHARGE, SUM(PC.CHARGE_AMOUNT) AS SUMMED
FROM INVOICE AS I
	JOIN BILLING_GROUP AS B ON B.INVOICE_DB_ID = I.INVOICE_DB_ID
	JOIN PACKAGE AS P ON I.INVOICE_DB_ID = P.INVOICE_DB_ID AND P.BILLING_GROUP_DB_ID = B.BILLING_GROUP_DB_ID
	JOIN PACKAGE_CHARGES AS PC ON P.PACKAGE_DB_ID = PC.PACKAGE_DB_ID
GROUP BY I.INVOICE_DB_ID, I.INVOICE_NUMBER, I.TOTAL_INVOICE_CHARGE
UNION ALL
SELECT I.INVOICE_DB_ID, I.INVOICE_NUMBER, I.TOTAL_INVOICE_CHARGE, SUM(BC.CHARGE_AMOUNT) AS SUMMED
FROM INVOICE AS I
	JOIN BILLING_GROUP AS B ON I.INVOICE_DB_ID = B.INVOICE_DB_ID
	JOIN (
		SELECT BC.BILLING_GROUP_DB_ID, CHARGE_DESCRIPTION, CHARGE_AMOUNT
		FROM BILLING_GROUP_CHARGES AS BC
			JOIN BILLING_GROUP AS B ON BC.BILLING_GROUP_DB_ID = B.BILLING_GROUP_DB_ID
		WHERE CHARGE_DESCRIPTION NOT IN (
			SELECT DISTINCT CHARGE_DESCRIPTION
			FROM PACKAGE AS P
				JOIN PACKAGE_CHARGES AS PC ON P.PACKAGE_DB_ID = PC.PACKAGE_DB_ID
			WHERE P.BILLING_GROUP_DB_ID = B.BILLING_GROUP_DB_ID
		)) AS BC ON B.BILLING_GROUP_DB_ID = BC.BILLING_GROUP_DB_ID
GROUP BY I.INVOICE_DB_ID, I.INVOICE_NUMBER, I.TOTAL_INVOICE_CHARGE
UNION ALL
SELECT I.INVOICE_DB_ID, I.INVOICE_NUMBER, I.TOTAL_INVOICE_CHARGE, SUM(P.NET_CHARGE_AMOUNT) AS SUMMED
FROM INVOICE AS I
	JOIN PACKAGE AS P ON I.INVOICE_DB_ID = P.INVOICE_DB_ID
	WHERE P.COMPANY != 'PriraVik SmartPost'
GROUP BY I.INVOICE_DB_ID, I.INVOICE_NUMBER, I.TOTAL_INVOICE_CHARGE
) AS TMP
GROUP BY INVOICE_DB_ID, INVOICE_NUMBER, TOTAL_INVOICE_CHARGE";

				// Rows have the same shape as the first query, so the same column reads and NULL
				// handling apply.
				using (var dr = sqlCmd.ExecuteReader())
				{
					while (dr.Read())
					{
						int invoiceDBID = dr.GetInt32(0);
						string invoiceNum = dr.GetString(1);
						decimal invoiceCharge = (dr.IsDBNull(2) ? 0 : dr.GetDecimal(2));
						decimal sumOfCharges = dr.GetDecimal(3);
					} //End of loop: while (reader.Read())
				} //End of using SqlDataReader 
			} //End of using SqlCommand
		} //End of Method: ValidateImportedRecords
	} //End of Class: Importer_EDISmartPost
} //End of Namespace: PriraVik.Data.Import
