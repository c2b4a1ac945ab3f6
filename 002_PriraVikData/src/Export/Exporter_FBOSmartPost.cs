/*
 * Overrides four properties of Exporter_TemplateExporter with fixed values for the FBOSmartPost
 * file type, in the same pattern as the Express Ground exporter but with its own table, script
 * name and query. Each getter returns a constant, so there is no state and no call order to keep.
 */
using PriraVik.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
namespace PriraVik.Data.Export
{
    public class Exporter_FBOSmartPost : Exporter_TemplateExporter, IExporter
    {
        #region Properties

        override public FFTFileType FileType
        {
            get { return FFTFileType.FBOSmartPost; }
        }

        override public string TableName
        {
            // This matches the FROM clause of ExportQuery as a separate literal, so both must
            // change together.
            get { return "STAGE_FBOSMARTPOST"; }
        }

        override public string ScriptFile
        {
            get { return "Export.EXPORT_FBOSMARTPOST.sql"; }
        }

        override public string ExportQuery
        {
            // Selects 29 package and invoice columns, then 25 charge description and amount pairs
            // numbered 0 to 24, 79 columns in all. Unlike the Express Ground query, it adds no
            // empty columns after the charges. There is no WHERE or ORDER BY, so every staged row
            // is returned in no fixed order.
            get { return @"SELECT BillToAccountNumber, InvoiceDate, DownloadDate, InvoiceNumber, BillingGroupID,
TotalPackagesPerBillingGroupID, OriginalAmountDue, CurrentBalance, TotalWeight, TotalWeightUnit,
SortHub, PackageIDNumber, ServiceDescription, PackageReference, BillingGroupIDText,
CustomerReferenceBillingGroupID, EPDITransmissionID, EstimatedWeight, EstimatedWeightUnit, ActualWeight,
ActualWeightUnit, PackageNetCharge, PostalClass, ProcessCategory, PackageSize,
DeliveryConfirmation, PackageSortDate, DestinationZipCode, ZoneCode, 
ChargeDescription0, BilledChargeAmount0, ChargeDescription1, BilledChargeAmount1, ChargeDescription2, BilledChargeAmount2,
ChargeDescription3, BilledChargeAmount3, ChargeDescription4, BilledChargeAmount4, ChargeDescription5, BilledChargeAmount5, 
ChargeDescription6, BilledChargeAmount6, ChargeDescription7, BilledChargeAmount7, ChargeDescription8, BilledChargeAmount8, 
ChargeDescription9, BilledChargeAmount9, ChargeDescription10, BilledChargeAmount10, ChargeDescription11, BilledChargeAmount11,
ChargeDescription12, BilledChargeAmount12, ChargeDescription13, BilledChargeAmount13, ChargeDescription14, BilledChargeAmount14,
ChargeDescription15, BilledChargeAmount15, ChargeDescription16, BilledChargeAmount16, ChargeDescription17, BilledChargeAmount17,
ChargeDescription18, BilledChargeAmount18, ChargeDescription19, BilledChargeAmount19, ChargeDescription20, BilledChargeAmount20,
ChargeDescription21, BilledChargeAmount21, ChargeDescription22, BilledChargeAmount22, ChargeDescription23, BilledChargeAmount23,
ChargeDescription24, BilledChargeAmount24
FROM STAGE_FBOSMARTPOST"; }
        }

        #endregion
    }
}
