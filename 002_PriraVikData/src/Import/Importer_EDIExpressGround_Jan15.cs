namespace PriraVik.Data.Import
{
    /// <summary>
    /// Importer for the Jan15 EDI express/ground file (93 columns, ending with the Chrg 22/SP Adj
    /// Amt pair). The columns are those Exporter_EDIExpressGround_Jan15 writes back.
    /// </summary>
    public class Importer_EDIExpressGround_Jan15 : Importer_TemplateImporter, IImporter
    {
        private string _stagingTableName = "STAGE_EDIEXPRESSGROUND_JAN15";
        /// <summary>
        /// Values are appended in this column order, which is the file's header order.
        /// </summary>
        private string _insertTemplate =
@"INSERT INTO STAGE_EDIEXPRESSGROUND_JAN15 ( MasterEDINo,BilltoAccount,InvoiceNumber,InvoiceDate,CoCd,Svc,Payor,ShipDate,Delivery,
TrackingNumber,ShipperName,ShipperCompany,ShipperAddress1,ShipperCity,ST,Postal,Cntry1,Pcs,BillWt,
OrigWt,Signature,RecipientName,RecipientCompany,RecipientAddress1,RecipientCity,ST2,Postal2,Cntry2,
Ref1,Ref2,Ref3,CustDeptNo,CustPONo,CustInvNo,Region,Height,Width,Length,OrigRecipAdr1,OriginalCity,
ST3,Postal3,Cntry3,DecValue,MasterIDNo,Commerce,Pkg,Time,NetChrg,Chrg1,FreightAmt,Chrg2,VolDiscAmt,
Chrg3,EarnedDiscAmt,Chrg4,AutoDiscAmt,Chrg5,PerfPriceAmt,Chrg6,FuelAmt,Chrg7,ResiAmt,Chrg8,DASAmt,
Chrg9,OnCallAmt,Chrg10,DVAmt,Chrg11,SignSvcAmt,Chrg12,SatAmt,Chrg13,AddnHndlgAmt,Chrg14,AdrCorrAmt,
Chrg15,GSTAmt,Chrg16,DutyAmt,Chrg17,AdvFeeAmt,Chrg18,OrigVATAmt,Chrg19,Misc1Amt,Chrg20,Misc2Amt,
Chrg21,Misc3Amt,Chrg22,SPAdjAmt
) VALUES (";
        private string _importScriptName = "Import.IMPORT_EDIEXPRESSGROUND_JAN15.sql";

        public override string StagingTableName { get { return _stagingTableName; } }
        public override string InsertTemplate { get { return _insertTemplate; } }
        public override string ImportScriptName { get { return _importScriptName; } }
    }
}
