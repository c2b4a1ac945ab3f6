/*
 * Describes the export of the EDI Express Ground staging table through fixed overrides. These give
 * the file type, the table name, the SQL script name and the SELECT that reads the rows. The class
 * keeps no state, so each getter returns the same value every time.
 */
namespace PriraVik.Data.Export
{
   /// <summary>
   /// ExporterFactory creates this class for FFTFileType.EDIExpressGround and sets its FilePath,
   /// Delimiter, Quote and ConnectionProvider.
   /// </summary>
   public class Exporter_EDIExpressGround : Exporter_TemplateExporter, IExporter
   {
      public override FFTFileType FileType
      {
         get { return FFTFileType.EDIExpressGround; }  
      }

      public override string TableName
      {
         get { return "STAGE_EDIEXPRESSGROUND"; }
      }

      public override string ScriptFile
      {
         get { return "Export.EXPORT_EDIEXPRESSGROUND.sql"; }
      }

      public override string ExportQuery
      {
         get
         {
            // The column list sets the order of fields in each row, so moving or removing a name
            // shifts every later field. The FROM table is the same string as TableName and must
            // change along with it.
            string query = @"SELECT MasterEDINo,InvoiceNumber,InvoiceDate,Type,Settle,
InvCharge,TransCnt,BilltoAccount,Cntry,NA,ConsolidatedAcct,
CoCd,GrdPrefix,TrackingNumber,Rebill,NonDup,ShipDate,
Svc,Pkg,GrdSvc,IPDAdr,MsgCd,Ref1,Ref2,Ref3,
StoreNo,GrdPONo,GrdDeptNo,CustInvNo,RMANo,
DeviceNo,Device,Payor,NetChrg,Curr,Chrg1,
FreightAmt,Chrg2,VolDiscAmt,Chrg3,EarnedDiscAmt,Chrg4,
AutoDiscAmt,Chrg5,PerfPriceAmt,Chrg6,FuelAmt,Chrg7,ResiAmt,
Chrg8,DASAmt,Chrg9,OnCallAmt,Chrg10,DVAmt,Chrg11,SignSvcAmt,
Chrg12,SatAmt,Chrg13,AddnHndlgAmt,Chrg14,AdrCorrAmt,Chrg15,GSTAmt,
Chrg16,DutyAmt,Chrg17,AdvFeeAmt,Chrg18,OrigVATAmt,Chrg19,Misc1Amt,
Chrg20,Misc2Amt,Chrg21,Misc3Amt,ExchgRate,ExcCurr,FuelPct,EUBd,
CLCnt,CallTag,DecValue,Customs,CusCurr,EntryNo,BundleNo,Scale,
Pcs,BillWt,OrigWt,MultiWt,WtUnit,Length,Width,Height,DimUnit,
Divisor,GrdMisc1,GrdMisc2,GrdMisc3,ShipperName,ShipperCompany,
ShipperDept,ShipperAddress1,ShipperAddress2,ShipperCity,ST,Postal,
USOrigin,Cntry1,Region,RecipientName,RecipientCompany,RecipientAddress1,RecipientAddress2,
RecipientCity,ST2,Postal2,Cntry2,Hndlg,DlvryDate,Time,Final,
Exceptn,AttemptDate,AttemptTime,Signature,SvcArea,CODAmt,CODTrkgNo,PDue,
PDueInv,SvcPct,Threshold,OrigRecipAdr1,OrigRecipAdr2,OriginalCity,ST3,Postal3,EUVATNo,PriraVikVATNo,CrossRefNo,IntlGrdShipmtNo
FROM STAGE_EDIEXPRESSGROUND";

            return query;
         }

      }  

   }
}
