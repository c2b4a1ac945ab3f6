/*
 * Supplies the file-type settings that the template exporter's Export run needs: the staging table
 * it cleans and fills by running ScriptFile, and the query whose rows it writes to FilePath as
 * delimited text.
 */
namespace PriraVik.Data.Export
{
    public class Exporter_EDIExpressGround_Jan15 : Exporter_TemplateExporter, IExporter
    {
        #region Export - Base overrides
        public override FFTFileType FileType { get { return FFTFileType.EDIExpressGroundJAN15; } }
        public override string TableName { get { return "STAGE_EDIEXPRESSGROUND_JAN15"; } }
        public override string ScriptFile { get { return "Export.EXPORT_EDIEXPRESSGROUND_JAN15.sql"; } }
        public override string ExportQuery
        {
            get 
            {
                // Export reads these columns by position against the header list for FileType,
                // skipping IgnoredColumns, so the column order here must match that header order.
                return @"SELECT MasterEDINo,BilltoAccount,InvoiceNumber,InvoiceDate,CoCd,Svc,Payor,ShipDate,Delivery,
TrackingNumber,ShipperName,ShipperCompany,ShipperAddress1,ShipperCity,ST,Postal,Cntry1,Pcs,BillWt,
OrigWt,Signature,RecipientName,RecipientCompany,RecipientAddress1,RecipientCity,ST2,Postal2,Cntry2,
Ref1,Ref2,Ref3,CustDeptNo,CustPONo,CustInvNo,Region,Height,Width,Length,OrigRecipAdr1,OriginalCity,
ST3,Postal3,Cntry3,DecValue,MasterIDNo,Commerce,Pkg,Time,NetChrg,Chrg1,FreightAmt,Chrg2,VolDiscAmt,
Chrg3,EarnedDiscAmt,Chrg4,AutoDiscAmt,Chrg5,PerfPriceAmt,Chrg6,FuelAmt,Chrg7,ResiAmt,Chrg8,DASAmt,
Chrg9,OnCallAmt,Chrg10,DVAmt,Chrg11,SignSvcAmt,Chrg12,SatAmt,Chrg13,AddnHndlgAmt,Chrg14,AdrCorrAmt,
Chrg15,GSTAmt,Chrg16,DutyAmt,Chrg17,AdvFeeAmt,Chrg18,OrigVATAmt,Chrg19,Misc1Amt,Chrg20,Misc2Amt,
Chrg21,Misc3Amt,Chrg22,SPAdjAmt 
FROM STAGE_EDIEXPRESSGROUND_JAN15";
            }
        }
        #endregion
    }
}
