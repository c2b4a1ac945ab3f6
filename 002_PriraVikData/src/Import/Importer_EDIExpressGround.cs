/*
 * Gives the shared template importer three values for one express/ground EDI file format: the
 * staging table name, the column-list head of its INSERT statement, and the name of its import
 * script. Its staging check opens its own connection and reads, for each invoice in the staging
 * table, the summed package net charge. Its post-import check first runs the base class checks on
 * the caller's connection and transaction. It then reads invoice totals against package sums, and
 * package net charges against their charge lines, for main-table rows whose file type is
 * EDI_EXPRESSGROUND.
 */
using System;
using System.Text;
using PriraVik.Data.Database;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data;

namespace PriraVik.Data.Import
{
    public class Importer_EDIExpressGround :
        Importer_TemplateImporter,
        IImporter
    {
        /// <summary>
        /// This must match the table named in the insert template and in the queries below, which
        /// repeat the name as literal text rather than reading this field.
        /// </summary>
        private string _stagingTableName = "STAGE_EDIEXPRESSGROUND";
        /// <summary>
        /// The text stops at "VALUES (", so the values that follow must come in exactly this column
        /// order and number, or SQL Server rejects the statement or puts values in the wrong
        /// columns.
        /// </summary>
        private string _insertTemplate =
@"INSERT INTO STAGE_EDIEXPRESSGROUND ( MasterEDINo,InvoiceNumber,InvoiceDate,Type,Settle,InvCharge,TransCnt,BilltoAccount,Cntry,NA,ConsolidatedAcct,
CoCd,GrdPrefix,TrackingNumber,Rebill,NonDup,ShipDate,Svc,Pkg,GrdSvc,IPDAdr,MsgCd,Ref1,Ref2,Ref3,StoreNo,GrdPONo,GrdDeptNo,CustInvNo,RMANo,DeviceNo,
Device,Payor,NetChrg,Curr,Chrg1,FreightAmt,Chrg2,VolDiscAmt,Chrg3,EarnedDiscAmt,Chrg4,AutoDiscAmt,Chrg5,PerfPriceAmt,Chrg6,FuelAmt,Chrg7,ResiAmt,
Chrg8,DASAmt,Chrg9,OnCallAmt,Chrg10,DVAmt,Chrg11,SignSvcAmt,Chrg12,SatAmt,Chrg13,AddnHndlgAmt,Chrg14,AdrCorrAmt,Chrg15,GSTAmt,Chrg16,DutyAmt,Chrg17,
AdvFeeAmt,Chrg18,OrigVATAmt,Chrg19,Misc1Amt,Chrg20,Misc2Amt,Chrg21,Misc3Amt,ExchgRate,ExcCurr,FuelPct,EUBd,CLCnt,CallTag,DecValue,Customs,CusCurr,
EntryNo,BundleNo,Scale,Pcs,BillWt,OrigWt,MultiWt,WtUnit,Length,Width,Height,DimUnit,Divisor,GrdMisc1,GrdMisc2,GrdMisc3,ShipperName,ShipperCompany,
ShipperDept,ShipperAddress1,ShipperAddress2,ShipperCity,ST,Postal,USOrigin,Cntry1,Region,RecipientName,RecipientCompany,RecipientAddress1,
RecipientAddress2,RecipientCity,ST2,Postal2,Cntry2,Hndlg,DlvryDate,Time,Final,Exceptn,AttemptDate,AttemptTime,Signature,SvcArea,CODAmt,CODTrkgNo,
PDue,PDueInv,SvcPct,Threshold,OrigRecipAdr1,OrigRecipAdr2,OriginalCity,ST3,Postal3,EUVATNo,PriraVikVATNo,CrossRefNo,IntlGrdShipmtNo
) VALUES (";

        /// <summary>
        /// The same string has to change here if the script resource is renamed.
        /// </summary>
        private string _importScriptName = "Import.IMPORT_EDIEXPRESSGROUND.sql";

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
            // Validate STAGING Inserts and PARSED Records
            using ( SqlConnection conn = connProvider.GetConnection() )
            {
                // This uses a fresh connection with no transaction, unlike
                // ValidateImportedRecords, which works inside the caller's connection and
                // transaction.
                conn.Open();
                using ( SqlCommand cmd = new SqlCommand( "SELECT COUNT(*) FROM STAGE_EDIEXPRESSGROUND", conn ) )
                {
                    cmd.ExecuteScalar();

                    // The same command object is reused by swapping its text. InvCharge is in the
                    // GROUP BY, so an invoice whose rows carry two different InvCharge strings
                    // yields two rows. The CASTs to MONEY let GetDecimal read the values, and they
                    // raise a SQL error if any text is not numeric. Example: NetChrg values
                    // "10.50" and "4.25" on one invoice give PackageNetChargeSum 14.75.
                    cmd.CommandText = @"SELECT MasterEDINo, BilltoAccount, InvoiceNumber, CAST(InvCharge AS MONEY) InvCharge, SUM(CAST(NetChrg AS MONEY)) AS PackageNetChargeSum
FROM STAGE_EDIEXPRESSGROUND
GROUP BY MasterEDINo, BilltoAccount, InvoiceNumber, InvCharge";
                    using ( SqlDataReader reader = cmd.ExecuteReader() )
                    {
                        while ( reader.Read() )
                        {
                            // GetString and GetDecimal throw if a column is NULL. MONEY columns
                            // come back as decimal.
                            string masterEDINo = reader.GetString( 0 );
                            string billToAccount = reader.GetString( 1 );
                            string invNumber = reader.GetString( 2 );
                            decimal totalInvCharge = reader.GetDecimal( 3 );
                            decimal packageSum = reader.GetDecimal( 4 );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validate the database records to see if they were imported correctly.
        /// </summary>
        protected override void ValidateImportedRecords( SqlConnection conn, SqlTransaction trans )
        {
            // The base class checks run first, on the same connection and transaction.
            base.ValidateImportedRecords( conn, trans );

            // The inner join drops any invoice that has no package rows, and the FILE_TYPE filter
            // limits the check to this format.
            using ( SqlCommand cmd =
                new SqlCommand( @"SELECT MASTER_EDI_NO, BILL_TO_ACCOUNT_NUMBER, INVOICE_NUMBER, TOTAL_INVOICE_CHARGE,
SUM(P.NET_CHARGE_AMOUNT)
FROM INVOICE AS I
	JOIN PACKAGE AS P
		ON I.INVOICE_DB_ID = P.INVOICE_DB_ID
WHERE I.FILE_TYPE = 'EDI_EXPRESSGROUND'
GROUP BY MASTER_EDI_NO, BILL_TO_ACCOUNT_NUMBER, INVOICE_NUMBER, TOTAL_INVOICE_CHARGE", conn, trans ) )
            {
                using ( SqlDataReader reader = cmd.ExecuteReader() )
                {
                    while ( reader.Read() )
                    {
                        string masterEDINo = reader.GetString( 0 );
                        string billToAccount = reader.GetString( 1 );
                        string invNumber = reader.GetString( 2 );
                        decimal totalInvCharge = reader.GetDecimal( 3 );
                        decimal packageSum = reader.GetDecimal( 4 );
                    }
                }
                // This gives one row per tracking id and net charge, with the sum of that
                // package's charge lines. Packages that share both a tracking id and a net charge
                // are merged into one row. Example: charges 8.00 and 2.00 give 10.00.
                string packageChargesSumCommandText =
@"SELECT P.TRACKING_ID, P.NET_CHARGE_AMOUNT, SUM(PC.CHARGE_AMOUNT)
FROM PACKAGE AS P
	JOIN INVOICE AS I
		ON P.INVOICE_DB_ID = I.INVOICE_DB_ID
	JOIN PACKAGE_CHARGES AS PC
		ON P.PACKAGE_DB_ID = PC.PACKAGE_DB_ID
WHERE I.FILE_TYPE = 'EDI_EXPRESSGROUND'
GROUP BY P.TRACKING_ID, P.NET_CHARGE_AMOUNT";
                // The first reader has already been closed by its using block. Without MARS, a
                // connection allows only one open reader at a time.
                cmd.CommandText = packageChargesSumCommandText;
                using ( SqlDataReader reader = cmd.ExecuteReader() )
                {
                    while ( reader.Read() )
                    {
                        string trackingNumber = reader.GetString( 0 );
                        decimal netChargeAmount = reader.GetDecimal( 1 );
                        decimal calculatedAmount = reader.GetDecimal( 2 );
                    }
                }
            }
        }
    }
}
