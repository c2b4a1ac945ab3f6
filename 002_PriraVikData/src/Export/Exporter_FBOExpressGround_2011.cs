/*
 * Exports the 2011 layout of FBO Express Ground data from its staging table. The overrides name
 * the file type, the staging table, the SQL script and the query that shapes each output row.
 * ExporterFactory creates this class for FFTFileType.FBOExpressGround2011 and sets its path,
 * delimiter, quote and connection provider.
 */
namespace PriraVik.Data.Export
{
   /// <summary>
   /// Only property values are overridden here; all other members come from
   /// Exporter_TemplateExporter.
   /// </summary>
   public class Exporter_FBOExpressGround_2011 : Exporter_TemplateExporter, IExporter
   {
      public override FFTFileType FileType
      {
         // Returns FBOExpressGround2011, the same value the factory switches on to create this
         // class, so the two must stay in step.
         get { return FFTFileType.FBOExpressGround2011; }  
      }

      public override string TableName
      {
         // ExportQuery also names STAGE_FBOEXPRESSGROUND_2011 in its FROM clause, so if one is
         // renamed without the other, the two disagree.
         get { return "STAGE_FBOEXPRESSGROUND_2011"; }
      }

      public override string ScriptFile
      {
         // The script name follows the table name with an EXPORT_ prefix and a .sql suffix, which
         // is the same pattern the EDI Express Ground exporter uses.
         get { return "Export.EXPORT_FBOEXPRESSGROUND_2011.sql"; }
      }

      public override string ExportQuery
      {
         get
         {
            // Charge pairs run from 0 to 24 as description then amount, then three empty pairs, as the
            // header has 28, giving a fixed-width tail for each row.
            string query = @"SELECT 
BillToAccountNumber, InvoiceDate, InvoiceNumber, StoreID, OriginalAmountDue, CurrentBalance,
Payor,GroundTrackingIDPrefix,ExpressOrGroundTrackingID,TransportationChargeAmount,NetChargeAmount,
ServiceType,GroundService,ShipmentDate,PODDeliveryDate,PODDeliveryTime,PODServiceAreaCode,PODSignatureDescription,
ActualWeightAmount,ActualWeightUnits,RatedWeightAmount,RatedWeightUnits,
NumberofPieces,BundleNumber,MeterNumber,
TDMasterTrackingID, ServicePacking,
DimLength, DimWidth, DimHeight,	DimDivisor,	DimUnit,
RecipientName,RecipientCompany,RecipientAddressLine1,RecipientAddressLine2,RecipientCity,RecipientState,RecipientZipCode,RecipientCountry,
ShipperCompany,ShipperName,ShipperAddressLine1,ShipperAddressLine2,ShipperCity,ShipperState,ShipperZipCode,ShipperCountry,
OriginalCustomerReference,OriginalRefNumber2,OriginalRefNumber3PONumber,OriginalDepartmentReferenceDescription,
UpdatedCustomerReference,UpdatedRefNumber2,UpdatedRefNumber3PONumber,UpdatedDepartmentReferenceDescription,
RMANumber,
OriginalRecipientAddressLine1,OriginalRecipientAddressLine2,OriginalRecipientCity,OriginalRecipientState,OriginalRecipientZipCode,OriginalRecipientCountry,
ZoneCode,
CostAllocation, AlternateAddressLine1, AlternateAddressLine2, AlternateCity, AlternateState, AlternateZip, AlternateCountryCode,
CrossRefTrackingIDPrefix,CrossRefTrackingID, ShipmentNotes,
EntryDate,EntryNumber,CustomsValue,CustomsValueCurrencyCode,DeclaredValue,DeclaredValueCurrencyCode,
CommodityDescription0,CommodityCountryCode0,CommodityDescription1,CommodityCountryCode1,CommodityDescription2,CommodityCountryCode2,CommodityDescription3,CommodityCountryCode3,
CurrencyConversionDate,CurrencyConversionRate,
MultiweightNumber,MultiweightTotalMultiweightUnits,MultiweightTotalMultiweightWeight,MultiweightTotalShipmentChargeAmount,MultiweightTotalShipmentWeight,
GroundTrackingIDAddressCorrectionDiscountChargeAmount,GroundTrackingIDAddressCorrectionGrossChargeAmount,RatedMethod,
TrackingIDChargeDescription0,TrackingIDChargeAmount0,TrackingIDChargeDescription1,TrackingIDChargeAmount1,TrackingIDChargeDescription2,TrackingIDChargeAmount2,
TrackingIDChargeDescription3,TrackingIDChargeAmount3,TrackingIDChargeDescription4,TrackingIDChargeAmount4,TrackingIDChargeDescription5,TrackingIDChargeAmount5,
TrackingIDChargeDescription6,TrackingIDChargeAmount6,TrackingIDChargeDescription7,TrackingIDChargeAmount7,TrackingIDChargeDescription8,TrackingIDChargeAmount8,
TrackingIDChargeDescription9,TrackingIDChargeAmount9,TrackingIDChargeDescription10,TrackingIDChargeAmount10,TrackingIDChargeDescription11,TrackingIDChargeAmount11,
TrackingIDChargeDescription12,TrackingIDChargeAmount12,TrackingIDChargeDescription13,TrackingIDChargeAmount13,TrackingIDChargeDescription14,TrackingIDChargeAmount14,
TrackingIDChargeDescription15,TrackingIDChargeAmount15,TrackingIDChargeDescription16,TrackingIDChargeAmount16,TrackingIDChargeDescription17,TrackingIDChargeAmount17,
TrackingIDChargeDescription18,TrackingIDChargeAmount18,TrackingIDChargeDescription19,TrackingIDChargeAmount19,TrackingIDChargeDescription20,TrackingIDChargeAmount20,
TrackingIDChargeDescription21,TrackingIDChargeAmount21,TrackingIDChargeDescription22,TrackingIDChargeAmount22,TrackingIDChargeDescription23,TrackingIDChargeAmount23,
TrackingIDChargeDescription24,TrackingIDChargeAmount24,'','','','','',''
FROM STAGE_FBOEXPRESSGROUND_2011";
          
            // Unlike the Jan15 query, this one puts ShipmentNotes right after CrossRefTrackingID
            // and has no SortHub through TenderedDate columns. Files in the two layouts therefore
            // differ both in where their columns sit and in how many columns they have. The string
            // is built again on each read of ExportQuery, but its text never changes.
            return query;
         }

      }  

   }
}
