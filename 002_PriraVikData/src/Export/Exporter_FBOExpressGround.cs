/*
 * Overrides four properties of Exporter_TemplateExporter with fixed values for the
 * FBOExpressGround file type: the enum value, the staging table name, a script name and the SELECT
 * text. Each getter returns a constant and no fields are kept, so the values can be read in any
 * order and as often as needed. The query reads from the same table name that TableName returns,
 * but as a separate literal.
 */
using PriraVik.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
namespace PriraVik.Data.Export
{
    /// <summary>
    /// Also declares IExporter, so an instance can be held through that interface as well as
    /// through the template base class.
    /// </summary>
    public class Exporter_FBOExpressGround : Exporter_TemplateExporter, IExporter
    {
        #region Properties

        /// <summary>
        /// The SmartPost exporter returns a different member here, which is what tells the two
        /// exporters apart by file type.
        /// </summary>
        override public FFTFileType FileType
        {
            get { return FFTFileType.FBOExpressGround; }
        }

        override public string TableName
        {
            // This is the same table as the FROM clause of ExportQuery, but written as a separate
            // string, so renaming the staging table means changing both.
            get { return "STAGE_FBOEXPRESSGROUND"; }
        }

        override public string ScriptFile
        {
            // The name is returned as is, with dots between its parts and a .sql ending, and
            // nothing here checks that it exists.
            get { return "Export.EXPORT_FBOEXPRESSGROUND.sql"; }
        }

        /// <summary>
        /// Columns come in groups: invoice, shipment and proof of delivery, weights, recipient and
        /// shipper addresses, references, customs, commodities and multiweight totals, then the
        /// address correction amounts, before the charge pairs. The six '' literals have no alias,
        /// so they are unnamed columns that hold an empty string on every row.
        /// </summary>
        override public string ExportQuery
        {
            // Columns are listed one by one, so the result set keeps this order, and a column
            // added to the staging table is not exported until it is named here. Charges come as
            // 25 description and amount pairs, numbered 0 to 24, then three empty pairs, as the header has 28. With no WHERE clause every staged
            // row is returned, and with no ORDER BY the row order is not fixed.
            get { return @"SELECT 
BillToAccountNumber, InvoiceDate, InvoiceNumber, StoreID, OriginalAmountDue, CurrentBalance
,Payor,GroundTrackingIDPrefix,ExpressOrGroundTrackingID,TransportationChargeAmount,NetChargeAmount
,ServiceType,GroundService,ShipmentDate,PODDeliveryDate,PODDeliveryTime,PODServiceAreaCode,PODSignatureDescription
,ActualWeightAmount,ActualWeightUnits,RatedWeightAmount,RatedWeightUnits
,NumberofPieces,BundleNumber,MeterNumber
,RecipientName,RecipientCompany,RecipientAddressLine1,RecipientAddressLine2,RecipientCity,RecipientState,RecipientZipCode,RecipientCountry
,ShipperCompany,ShipperName,ShipperAddressLine1,ShipperAddressLine2,ShipperCity,ShipperState,ShipperZipCode,ShipperCountry
,OriginalCustomerReference,OriginalRefNumber2,OriginalRefNumber3PONumber,OriginalDepartmentReferenceDescription
,UpdatedCustomerReference,UpdatedRefNumber2,UpdatedRefNumber3PONumber,UpdatedDepartmentReferenceDescription
,RMANumber
,OriginalRecipientAddressLine1,OriginalRecipientAddressLine2,OriginalRecipientCity,OriginalRecipientState,OriginalRecipientZipCode,OriginalRecipientCountry
,ZoneCode
,EntryDate,EntryNumber,CustomsValue,CustomsValueCurrencyCode,DeclaredValue,DeclaredValueCurrencyCode
,CommodityDescription0,CommodityCountryCode0,CommodityDescription1,CommodityCountryCode1,CommodityDescription2,CommodityCountryCode2,CommodityDescription3,CommodityCountryCode3
,CurrencyConversionDate,CurrencyConversionRate
,MultiweightNumber,MultiweightTotalMultiweightUnits,MultiweightTotalMultiweightWeight,MultiweightTotalShipmentChargeAmount,MultiweightTotalShipmentWeight
,GroundTrackingIDAddressCorrectionDiscountChargeAmount,GroundTrackingIDAddressCorrectionGrossChargeAmount
,TrackingIDChargeDescription0,TrackingIDChargeAmount0,TrackingIDChargeDescription1,TrackingIDChargeAmount1,TrackingIDChargeDescription2,TrackingIDChargeAmount2,
TrackingIDChargeDescription3,TrackingIDChargeAmount3,TrackingIDChargeDescription4,TrackingIDChargeAmount4,TrackingIDChargeDescription5,TrackingIDChargeAmount5
,TrackingIDChargeDescription6,TrackingIDChargeAmount6,TrackingIDChargeDescription7,TrackingIDChargeAmount7,TrackingIDChargeDescription8,TrackingIDChargeAmount8
,TrackingIDChargeDescription9,TrackingIDChargeAmount9,TrackingIDChargeDescription10,TrackingIDChargeAmount10,TrackingIDChargeDescription11,TrackingIDChargeAmount11
,TrackingIDChargeDescription12,TrackingIDChargeAmount12,TrackingIDChargeDescription13,TrackingIDChargeAmount13,TrackingIDChargeDescription14,TrackingIDChargeAmount14
,TrackingIDChargeDescription15,TrackingIDChargeAmount15,TrackingIDChargeDescription16,TrackingIDChargeAmount16,TrackingIDChargeDescription17,TrackingIDChargeAmount17
,TrackingIDChargeDescription18,TrackingIDChargeAmount18,TrackingIDChargeDescription19,TrackingIDChargeAmount19,TrackingIDChargeDescription20,TrackingIDChargeAmount20
,TrackingIDChargeDescription21,TrackingIDChargeAmount21,TrackingIDChargeDescription22,TrackingIDChargeAmount22,TrackingIDChargeDescription23,TrackingIDChargeAmount23
,TrackingIDChargeDescription24,TrackingIDChargeAmount24,'','','','','',''
FROM STAGE_FBOEXPRESSGROUND"; }
        }

        #endregion
    }
}
