/*
 * Gives the base template importer its three SmartPost settings: the staging table it clears and
 * fills, the insert prefix each row's values are appended to, and the script run inside the import
 * transaction. All file reading, parsing and database work happens in the base class.
 */
namespace PriraVik.Data.Import
{
    /// <summary>
    /// Importer for the SmartPost invoice file: 29 package columns, then Charge Description and
    /// Billed Charge Amount pairs. The columns are those Exporter_FBOSmartPost writes back.
    /// </summary>
    public class Importer_FBOSmartPost : Importer_TemplateImporter, IImporter
    {
        /// <summary>
        /// The base class passes this table to CleanTable before reading the file. Keep it naming
        /// the same table as the insert template, which hard-codes it.
        /// </summary>
        private string _stagingTableName = "STAGE_FBOSMARTPOST";
        /// <summary>
        /// Values are appended in this column order; a file with fewer charge pairs leaves the rest
        /// empty.
        /// </summary>
        private string _insertTemplate =
@"INSERT INTO STAGE_FBOSMARTPOST (
BillToAccountNumber, InvoiceDate, DownloadDate, InvoiceNumber, BillingGroupID,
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
) VALUES (";
        /// <summary>
        /// Runs inside the transaction before the shared IMPORT_FBODATA.sql script. If it throws,
        /// nothing it moved is committed.
        /// </summary>
        private string _importScriptName = "Import.IMPORT_FBOSMARTPOST.sql";

        public override string StagingTableName
        {
            get { return _stagingTableName; }
        }

        public override string InsertTemplate
        {
            get { return _insertTemplate; }
        }

        public override string ImportScriptName
        {
            get { return _importScriptName; }
        }
    }
}
