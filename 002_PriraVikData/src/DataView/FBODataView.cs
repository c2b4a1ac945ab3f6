/*
 * Describes a two-table reporting view, a shipment table named FBOData and its child table
 * ChargeCodes, as DataViewTable and DataViewColumn metadata, and turns a Report's display fields,
 * filters and sort and group settings into T-SQL text that it runs on SQL Server. The constructor
 * calls Init, which builds both tables, links them through FBODataId and stores them in Tables
 * with FBOData first. RunReport gets a row count when the report has none, then for each table
 * used builds a key subquery and a table query, fills one DataTable per table, relates them with
 * DataRelations and returns the root DataTable. RunGroupingQuery sends one batch of SUM
 * statements, one per grouping depth, and reads each result set back into string and float arrays.
 * The WHERE builders walk the report's query groups recursively, and the FROM builders walk the
 * table tree through ChildTables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PriraVik.Data.Reporting;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using SqlString = System.Data.SqlTypes.SqlString;
using PriraVik.Data.Database;

namespace PriraVik.Data.DataView
{
    /// <summary>
    /// Marked serializable, so a serializer writes only the instance fields (_columnList,
    /// _dvtFBOData and the auto-property backing fields). NULL_DATETIME and the column statics are
    /// static and belong to the class, not to the serialized state.
    /// </summary>
    [Serializable()]
    public class FBODataView : IDataView
    {
        /// <summary>
        /// Sentinel date for filters. Both WHERE-clause generators skip a date parameter when its
        /// value's ToString() equals this value's ToString(), so a date filter left at this value
        /// adds no condition at all.
        /// </summary>
        public static readonly DateTime NULL_DATETIME = new DateTime(1973, 11, 18);

        #region Declarations

        /// <summary>
        /// These five statics are assigned inside Init. Init runs once per constructed instance, so
        /// each new FBODataView replaces what they refer to, and they always describe the most
        /// recently built view.
        /// </summary>
        public static DataViewColumn ACCOUNT_NUMBER_COLUMN;
        public static DataViewColumn INVOICE_NUMBER_COLUMN;
        public static DataViewColumn INVOICE_DATE_COLUMN;
        public static DataViewColumn SERVICE_TYPE_COLUMN;
        public static DataViewColumn SHIPMENT_DATE_COLUMN;
        /// <summary>
        /// Despite its name, this static holds the column whose SQL name is OriginalReference,
        /// shown as "Original Customer Reference".
        /// </summary>
        public static DataViewColumn CUSTOMER_REFERENCE_NOTES_COLUMN;

        /// <summary>
        /// Reused by the Columns getter, which clears and refills this same list on every read. A
        /// list returned by Columns earlier therefore changes when Columns is read again, and
        /// AllColumns and UserColumns copy out of it for that reason.
        /// </summary>
        List<DataViewColumn> _columnList;
        /// <summary>
        /// The root table, kept in a field because RunGroupingQuery, BuildTableSqlStatement and
        /// BuildWhereStatementForRootTable compare against it. Several builders also hard-code the
        /// text "FBOData", so its SqlName cannot be changed in one place only.
        /// </summary>
        DataViewTable _dvtFBOData;

        #endregion

        #region Initialization

        //Method: Init
        //Description: Initialize the data view instance
        private void Init()
        {
            #region ChargeCodes
            // The child table is described first so that it already exists when FBOData is
            // complete and can be attached under it. Its display name and SQL name are the same,
            // so both GetColumnByDisplayName and GetColumnBySqlName find it as "ChargeCodes".
            DataViewTable dvtChargeCodes = new DataViewTable()
            {
                DisplayName = "ChargeCodes",
                SqlName = "ChargeCodes"
            };

            // Surrogate key of a charge row. UserColumn is false, so UserColumns leaves it out,
            // and it becomes PrimaryKeyColumn below. BuildTableSqlStatement selects the primary
            // key first for every table, so the ChargeCodes result table carries it even when no
            // display field names it.
            dvtChargeCodes.AddColumn(new DataViewColumn()
            {
                UserColumn = false,
                SqlName = "ChargeCodeId",
                DisplayName = "ChargeCodeId",
                ColumnType = typeof(SqlInt32),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            // Foreign key back to FBOData.FBODataId and the JOINColumn of this table.
            // BuildTableSqlStatement selects it and filters on it as ChargeCodes.FBODataId IN
            // (...), and BuildDataRelations uses it as the child side of the relation named
            // FBODatatoChargeCodes.
            dvtChargeCodes.AddColumn(new DataViewColumn()
            {
                UserColumn = false,
                SqlName = "FBODataId",
                DisplayName = "FBODataId",
                ColumnType = typeof(SqlInt32),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            // Hidden SqlByte column. MakeOrderByStatement orders only by FBOData fields, so the
            // generated SQL never sorts charge rows by this column.
            dvtChargeCodes.AddColumn(new DataViewColumn()
            {
                UserColumn = false,
                SqlName = "CodeOrder",
                DisplayName = "CodeOrder",
                ColumnType = typeof(SqlByte),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            // One of the two visible charge columns. RunGroupingQuery ignores Sum on it, because
            // it totals only fields whose table SQL name matches FBOData. Grouping on it is still
            // possible, and that adds a LEFT OUTER JOIN to the grouping SQL.
            dvtChargeCodes.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ChargeCode",
                DisplayName = "Charge Name",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            // ColumnType is metadata for this class's builders, which test it only against
            // SqlDateTime. In RunReport the DataTable column types come from the result set that
            // SqlDataAdapter reads, not from this setting.
            dvtChargeCodes.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "Amount",
                DisplayName = "Charge Amount",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.ALL
            });

            // The key is looked up by SQL name among the columns added above.
            // BuildTableSqlStatement and BuildMasterFROMWHEREStatement read
            // PrimaryKeyColumn.SqlName directly.
            dvtChargeCodes.PrimaryKeyColumn = dvtChargeCodes.GetColumnBySqlName("ChargeCodeId");
            #endregion

            #region FBOData
            // The table whose rows each report counts, numbers and pages. It is described with the
            // same display and SQL name, "FBOData", which is also the text the hard-coded FROM and
            // ORDER BY fragments use.
            _dvtFBOData = new DataViewTable()
            {
                DisplayName = "FBOData",
                SqlName = "FBOData"
            };
            // Shipment key. It is PrimaryKeyColumn of the root and ParentJOINColumn of
            // ChargeCodes. FBOData.FBODataId is the key that ROW_NUMBER numbers and that every IN
            // subquery returns to choose which rows each table query fetches.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = false,
                SqlName = "FBODataId",
                DisplayName = "FBODataId",
                ColumnType = typeof(SqlInt32),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            // Each static column is created, stored and then passed to AddColumn, so the static
            // and the table entry are the same object rather than two separately built
            // descriptions.
            ACCOUNT_NUMBER_COLUMN = new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "AccountNumber",
                DisplayName = "Bill to Account Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.ALL
            };
            _dvtFBOData.AddColumn(ACCOUNT_NUMBER_COLUMN);
            INVOICE_NUMBER_COLUMN = new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "InvoiceNumber",
                DisplayName = "Invoice Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.ALL
            };
            _dvtFBOData.AddColumn(INVOICE_NUMBER_COLUMN);
            // InvoiceDate is typed SqlDateTime. When it is grouped, RunGroupingQuery selects it
            // through CONVERT style 101, and when it is filtered, a value equal to NULL_DATETIME
            // is dropped from the WHERE clause.
            INVOICE_DATE_COLUMN = new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "InvoiceDate",
                DisplayName = "Invoice Date",
                ColumnType = typeof(SqlDateTime),
                CompanyFlag = ColumnCompanyFlag.ALL
            };
            _dvtFBOData.AddColumn(INVOICE_DATE_COLUMN);
            // The SQL column Payor is hidden under the display name HiddenPayor. The visible
            // column labelled "Payor" reads SimplePayor. A lookup by display name and a lookup by
            // SQL name with the same text therefore land on different columns.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = false,
                SqlName = "Payor",
                DisplayName = "HiddenPayor",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "SimplePayor",
                DisplayName = "Payor",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            // From here on, columns carry a CompanyFlag mask built with bitwise OR. None of the
            // SQL builders in this class read CompanyFlag, so the mask has no effect on any
            // generated statement here.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "StoreId",
                DisplayName = "Store ID",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "OriginalAmountDue",
                DisplayName = "Invoice Original Amount Due",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            // Carries the single EDI flag instead of a combined mask. If it is marked Sum, it is
            // totalled like any FBOData money column, as SUM(ISNULL(TotalInvoiceCharge, 0.0)).
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "TotalInvoiceCharge",
                DisplayName = "Total Invoice Charge",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.EDI
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "CurrentBalance",
                DisplayName = "Invoice Current Balance",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "GroundTrackingIdPrefix",
                DisplayName = "Ground Tracking ID Prefix",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "TrackingId",
                DisplayName = "Tracking ID",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            // Visible entry for MultiweightId. A second, hidden entry with the same SQL name is
            // added further down, and both entries appear in Columns.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "MultiweightId",
                DisplayName = "Multiweight Number",
                ColumnType = typeof(SqlInt32),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "TransportationCharge",
                DisplayName = "Transportation Charge Amount",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "NetChargeAmount",
                DisplayName = "Shipment Net Charge Amount",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            // ServiceType is exposed through a static. SimpleServiceType, added next, is a
            // separate column with its own SQL name.
            SERVICE_TYPE_COLUMN = new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ServiceType",
                DisplayName = "Service Type",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.ALL
            };
            _dvtFBOData.AddColumn(SERVICE_TYPE_COLUMN);
            // The display label here has nothing in common with the SQL name SimpleServiceType. As
            // with SimplePayor, SQL text is always built from SqlName, never from DisplayName.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "SimpleServiceType",
                DisplayName = "PriraVik Company",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "GroundService",
                DisplayName = "Ground Service",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            // The ShipmentDate static is assigned with the narrower three-flag mask. Because
            // nothing in this class reads CompanyFlag, it is still queried like any other FBOData
            // column.
            SHIPMENT_DATE_COLUMN = new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ShipmentDate",
                DisplayName = "Shipment Date",
                ColumnType = typeof(SqlDateTime),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            };
            _dvtFBOData.AddColumn(SHIPMENT_DATE_COLUMN);
            // A SqlDateTime column, so the same date rules apply: CONVERT style 101 when it is
            // grouped, and the NULL_DATETIME skip when it is filtered.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "PODDeliveryDateTime",
                DisplayName = "POD Delivery Date",
                ColumnType = typeof(SqlDateTime),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "PODServiceAreaCode",
                DisplayName = "POD Service Area Code",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "PODSignatureDescription",
                DisplayName = "POD Signature Description",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            // Weights are SqlDouble. RunGroupingQuery can sum them like money, and each total is
            // read back with Convert.ToSingle.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ActualWeightAmount",
                DisplayName = "Actual Weight Amount",
                ColumnType = typeof(SqlDouble),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ActualWeightUnits",
                DisplayName = "Actual Weight Units",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            // This class does no unit conversion. It selects whatever the database stores in
            // ConvertedActualWeightAmount, and only the display label names the unit.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ConvertedActualWeightAmount",
                DisplayName = "Actual Weight (lbs.)",
                ColumnType = typeof(SqlDouble),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "RatedWeightAmount",
                DisplayName = "Rated Weight Amount",
                ColumnType = typeof(SqlDouble),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "RatedWeightUnits",
                DisplayName = "Rated Weight Units",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            // The converted rated weight is flagged ALL, while the raw rated weight and its units
            // above carry the narrower three-flag mask.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ConvertedRatedWeightAmount",
                DisplayName = "Rated Weight (lbs.)",
                ColumnType = typeof(SqlDouble),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "NumberOfPieces",
                DisplayName = "Number of Pieces",
                ColumnType = typeof(SqlInt32),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "BundleNumber",
                DisplayName = "Bundle Number",
                ColumnType = typeof(SqlInt32),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "MeterNumber",
                DisplayName = "Meter Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            // Recipient columns are flagged ALL. The shipper block further down uses the
            // three-flag mask.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "RecipientName",
                DisplayName = "Recipient Name",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "RecipientCompany",
                DisplayName = "Recipient Company",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "RecipientAddressLine1",
                DisplayName = "Recipient Address Line 1",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "RecipientAddressLine2",
                DisplayName = "Recipient Address Line 2",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "RecipientCity",
                DisplayName = "Recipient City",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "RecipientState",
                DisplayName = "Recipient State",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "RecipientZipCode",
                DisplayName = "Recipient Zip Code",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "RecipientCountry",
                DisplayName = "Recipient Country",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            // Shipper address block. Like every FBOData column, each one becomes FBOData.<SqlName>
            // in select, filter and order text.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ShipperName",
                DisplayName = "Shipper Name",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ShipperCompany",
                DisplayName = "Shipper Company",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ShipperAddressLine1",
                DisplayName = "Shipper Address Line 1",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ShipperAddressLine2",
                DisplayName = "Shipper Address Line 2",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ShipperCity",
                DisplayName = "Shipper City",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ShipperState",
                DisplayName = "Shipper State",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ShipperZipCode",
                DisplayName = "Shipper Zip Code",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ShipperCountry",
                DisplayName = "Shipper Country",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            // The CUSTOMER_REFERENCE_NOTES_COLUMN static is assigned here and points at
            // OriginalReference, the first of four original-reference columns.
            CUSTOMER_REFERENCE_NOTES_COLUMN = new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "OriginalReference",
                DisplayName = "Original Customer Reference",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            };
            _dvtFBOData.AddColumn(CUSTOMER_REFERENCE_NOTES_COLUMN);
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "OriginalReference2",
                DisplayName = "Original Ref#2",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "OriginalReference3",
                DisplayName = "Original Ref#3/PO Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "OriginalReference4",
                DisplayName = "Original Department Reference Description",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            // The updated references mirror the four original reference columns one for one, under
            // separate SQL names.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "UpdatedReference",
                DisplayName = "Updated Customer Reference",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "UpdatedReference2",
                DisplayName = "Updated Ref#2",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "UpdatedReference3",
                DisplayName = "Updated Ref#3/PO Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "UpdatedReference4",
                DisplayName = "Updated Department Reference Description",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            // RMA columns: the number is text, and the amount is SqlMoney and can be summed.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "RMANumber",
                DisplayName = "RMA Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "RMAAmount",
                DisplayName = "RMA Amount",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            // The original recipient address is kept in separate columns beside the current
            // recipient address added earlier.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "OriginalRecipientAddressLine1",
                DisplayName = "Original Recipient Address Line 1",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "OriginalRecipientAddressLine2",
                DisplayName = "Original Recipient Address Line 2",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "OriginalRecipientCity",
                DisplayName = "Original Recipient City",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "OriginalRecipientState",
                DisplayName = "Original Recipient State",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "OriginalRecipientZipCode",
                DisplayName = "Original Recipient Zip Code",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "OriginalRecipientCountry",
                DisplayName = "Original Recipient Country",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ZoneCode",
                DisplayName = "Zone Code",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            // EntryDate is a SqlDateTime, and EntryNumber next to it is plain text.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "EntryDate",
                DisplayName = "Entry Date",
                ColumnType = typeof(SqlDateTime),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "EntryNumber",
                DisplayName = "Entry Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            // An amount and its currency code are separate columns. A SUM in RunGroupingQuery adds
            // the stored amounts as they are and does not consult the currency code column.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "CustomsValue",
                DisplayName = "Customs Value",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "CustomsValueCurrencyCode",
                DisplayName = "Customs Value Currency Code",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "DeclaredValue",
                DisplayName = "Declared Value",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "DeclaredValueCurrencyCode",
                DisplayName = "Declared Value Currency Code",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "CurrencyConversionDate",
                DisplayName = "Currency Conversion Date",
                ColumnType = typeof(SqlDateTime),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            // CurrencyConversionRate is the only SqlDecimal column in the view. The builders treat
            // it like any other non-date column.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "CurrencyConversionRate",
                DisplayName = "Currency Conversion Rate",
                ColumnType = typeof(SqlDecimal),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            // Hidden duplicate for the SQL name MultiweightId, under the display name "Multiweight
            // ID". Columns and AllColumns list both entries, and UserColumns lists only the
            // visible one added earlier.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = false,
                SqlName = "MultiweightId",
                DisplayName = "Multiweight ID",
                ColumnType = typeof(SqlInt32),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "AddressCorrectionDiscountAmount",
                DisplayName = "Address Correction Discount Amount",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "AddressCorrectionGrossAmount",
                DisplayName = "Address Correction Gross Amount",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            // FuelSurcharge is flagged ALL, unlike the address-correction amounts just before it.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "FuelSurcharge",
                DisplayName = "Fuel Surcharge",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "SalesTax",
                DisplayName = "SalesTax",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "RecipientNetCharge",
                DisplayName = "Recipient Net Charge",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ShipperNetCharge",
                DisplayName = "Shipper Net Charge",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ThirdPartyNetCharge",
                DisplayName = "Third Party Net Charge",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "OtherCharges",
                DisplayName = "Other Charges",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            // The charge totals here are money columns that a report can sum. RunGroupingQuery
            // returns each of their totals as a float.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "TotalCharges",
                DisplayName = "Total Charges",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "TotalDiscount",
                DisplayName = "Total Discount",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "Surcharges",
                DisplayName = "Surcharges",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            // From here the block carries FBO_SMARTPOST | EDI_SMARTPOST, a mask not used by the
            // columns above.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "DownloadDate",
                DisplayName = "Download Date",
                ColumnType = typeof(SqlDateTime),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "BillingGroupId",
                DisplayName = "Billing Group Id",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            // Typed SqlString despite holding a package total. Because it is not SqlDateTime,
            // grouping on it goes through CAST(... AS VARCHAR).
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "TotalPackageBillingGroupId",
                DisplayName = "Total Packages by Billing Group Id",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "TotalWeight",
                DisplayName = "Total Weight",
                ColumnType = typeof(SqlDouble),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "TotalWeightUnit",
                DisplayName = "Total Weight Units",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "OriginalAmountDueBillingGroup",
                DisplayName = "Billing Group Net Charge",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "CurrentBalanceBillingGroup",
                DisplayName = "Current Balance for Billing Group ID",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "SortHub",
                DisplayName = "Sort Hub",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "PackageIdNumber",
                DisplayName = "Package Id Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ServiceDescription",
                DisplayName = "SmartPost Service",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "PackageReference",
                DisplayName = "Package Reference",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "BillingGroupIdText",
                DisplayName = "Billing Group Id Text",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            // This column and the next mix FBO_EXPRESSGROUND into the FBO_SMARTPOST |
            // EDI_SMARTPOST mask.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "CustomerReferenceBillingGroupId",
                DisplayName = "Customer Reference for Billing Group ID",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "EPDITransmissionId",
                DisplayName = "EPDI Transmission ID",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "EstimatedWeight",
                DisplayName = "Estimated Weight",
                ColumnType = typeof(SqlDouble),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "EstimatedWeightUnit",
                DisplayName = "Estimated Weight Unit",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "PackageNetCharge",
                DisplayName = "Package Net Charge",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "PostalClass",
                DisplayName = "Postal Class",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ProcessCategory",
                DisplayName = "Process Category",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "PackageSize",
                DisplayName = "Package Size",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "DeliveryConfirmation",
                DisplayName = "Delivery Confirmation",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            // PackageSortDate is SqlDateTime. Compare SortDate further down, which is typed
            // SqlString and so skips the date-specific handling.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "PackageSortDate",
                DisplayName = "Package Sort Date",
                ColumnType = typeof(SqlDateTime),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "DestinationZipCode",
                DisplayName = "Destination Zip Code",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            // Duties is flagged ALL, while the tax columns that follow carry the FBO_SMARTPOST |
            // EDI_SMARTPOST mask.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "Duties",
                DisplayName = "Duties",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "Excise",
                DisplayName = "Excise",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "HST",
                DisplayName = "HST",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "GST",
                DisplayName = "GST",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "PST",
                DisplayName = "PST",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
            });
            // FileType is hidden from UserColumns and flagged ALL. Only Columns and AllColumns
            // expose it.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = false,
                SqlName = "FileType",
                DisplayName = "File Type",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.ALL
            });
            // Curr is hidden and carries the single EDI flag. The visible billing currency column
            // further down uses the different SQL name Curr2.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = false,
                SqlName = "Curr",
                DisplayName = "Currency Code",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI
            });
            // The dimension columns are typed SqlString. Only the SqlDateTime check in the
            // builders looks at ColumnType, so these are grouped through CAST(... AS VARCHAR).
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "DimLength",
                DisplayName = "Dim Length",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "DimWidth",
                DisplayName = "Dim Width",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "DimHeight",
                DisplayName = "Dim Height",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "DimUnit",
                DisplayName = "Dim Unit",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "DimDivisor",
                DisplayName = "Dim Divisor",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND
            });
            // This column and the two that follow carry only EDI_EXPRESSGROUND.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "FirstAttemptDateTime",
                DisplayName = "First Attempt Date",
                ColumnType = typeof(SqlDateTime),
                CompanyFlag = ColumnCompanyFlag.EDI_EXPRESSGROUND
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "RateScale",
                DisplayName = "Rate Scale",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_EXPRESSGROUND
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "TotalInvoiceTransactions",
                DisplayName = "Total Invoice Transactions",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_EXPRESSGROUND
            });
            // Start of a long EDI_SMARTPOST-only block of mostly text columns.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "GSANum",
                DisplayName = "GSA Contract Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "InvCompCd",
                DisplayName = "Invoice Composition Code",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "BillContact",
                DisplayName = "Bill To Contact",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "BillCompany",
                DisplayName = "Bill To Company",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "BillAddress1",
                DisplayName = "Bill To Address Line 1",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "BillAddress2",
                DisplayName = "Bill To Address Line 2",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "BillCity",
                DisplayName = "Bill To City",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "BillSt",
                DisplayName = "Bill To State",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "BillPostal",
                DisplayName = "Bill To Postal",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "GSTHSTNum",
                DisplayName = "GST/HST Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "QSTNum",
                DisplayName = "QST Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "VATNum",
                DisplayName = "EU VAT Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "PriraVikVAT",
                DisplayName = "PriraVik VAT",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ShipperAccount",
                DisplayName = "Shipper Account Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "RecipientAccount",
                DisplayName = "Recipient Account Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "OriginalRecipientName",
                DisplayName = "Original Recipient Name",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "OriginalCompanyName",
                DisplayName = "Original Company Name",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "AltPickupName",
                DisplayName = "Alt Pickup Name",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "AltCompanyName",
                DisplayName = "Alt Recipient Company Name",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            // The alternate recipient address columns carry FBO_EXPRESSGROUND | EDI_SMARTPOST,
            // while the alternate name columns just above are EDI_SMARTPOST only.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "AltRecipAdr1",
                DisplayName = "Alt Recipient Address 1",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "AltRecipAdr2",
                DisplayName = "Alt Recipient Address 2",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "AltCity",
                DisplayName = "Alt Recipient City",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            // SQL names such as ST5, Postal5 and Cntry5 go into the generated SQL exactly as
            // written. The readable label exists only in DisplayName.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ST5",
                DisplayName = "Alt Recipient State",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "Postal5",
                DisplayName = "Alt Recipient Zipcode",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "Cntry5",
                DisplayName = "Alt Recipient Country",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "Source",
                DisplayName = "Billing Source",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "Commerce",
                DisplayName = "Commerce Type",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "PreRate",
                DisplayName = "Pre-rate",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "MsgCd2",
                DisplayName = "Tracking ID Message Code 2",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "MsgCd3",
                DisplayName = "Tracking ID Message Code 3",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "MsgCd4",
                DisplayName = "Tracking ID Message Code 4",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "MsgCd5",
                DisplayName = "Tracking ID Message Code 5",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ZoneJump",
                DisplayName = "Zone Jump Postal Code",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "CrossRefNo",
                DisplayName = "Cross Ref Tracking Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "MasterIDNo",
                DisplayName = "Master Tracking Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "OrigID",
                DisplayName = "Origin ID",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "GSADefWtFlag",
                DisplayName = "GSA Default Weight Flag",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "GroundTrackingNumber",
                DisplayName = "Ground Tracking Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "RevThresCurr",
                DisplayName = "Revenue Threshold Currency Code",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "FRWaiver",
                DisplayName = "France Duty/Tax Waiver",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "IntlGroundShipNo",
                DisplayName = "International Ground Shipment Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "Curr2",
                DisplayName = "Billing Currency",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "NonTransSvc",
                DisplayName = "Non-Transportation Service",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            // Quantity is SqlInt32, so it can be summed and comes back as a float like every other
            // total.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "Quantity",
                DisplayName = "Quantity",
                ColumnType = typeof(SqlInt32),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "Purchaser",
                DisplayName = "Purchaser",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "PurchasedFrom",
                DisplayName = "Purchaser Company Name",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "PurchaseAdr1",
                DisplayName = "Purchaser Address Line 1",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "PurchaseAdr2",
                DisplayName = "Purchaser Address Line 2",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "PurchaseCity",
                DisplayName = "Purchaser City",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            // The purchaser state, zip and country columns use the SQL names ST4, Postal4 and
            // Cntry4.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ST4",
                DisplayName = "Purchaser State",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "Postal4",
                DisplayName = "Purchaser ZipCode",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "Cntry4",
                DisplayName = "Purchaser Country",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ITNNo",
                DisplayName = "International Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "SubClass",
                DisplayName = "Subclass Postal",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "EFlag",
                DisplayName = "Expected Flag",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "PFlag",
                DisplayName = "Physical Flag",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "Size",
                DisplayName = "Parcel Size",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            // SortDate is typed SqlString. A date-looking filter value on it is therefore not
            // compared with NULL_DATETIME, and grouping on it uses CAST instead of CONVERT style
            // 101.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "SortDate",
                DisplayName = "Parcel Sort Date",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "PRef",
                DisplayName = "Parcel Reference",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "SortCd",
                DisplayName = "Destination Sort Code",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "CustRefID",
                DisplayName = "Customer Reference Manifest ID",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "CustParcelID",
                DisplayName = "Customer Parcel ID",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "CkRefNo",
                DisplayName = "Control Check Reference Number",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "Resolution",
                DisplayName = "Resolution Code",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ReasonCode",
                DisplayName = "Reason Code",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            // The adjustment amounts are money columns. OrigAdjCode below is also typed SqlMoney.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "RequestAmt",
                DisplayName = "Requested Adjustment Amount",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "AmtDue",
                DisplayName = "Amount Due",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "AmtAdjusted",
                DisplayName = "Actual Amount Adjusted",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "OrigAdjCode",
                DisplayName = "Original Adjusted Amount",
                ColumnType = typeof(SqlMoney),
                CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
            });
            // This column and the six after it, up to ShipmentNotes, carry FBO_EXPRESSGROUND only.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "CostAllocation",
                DisplayName = "Cost Allocation",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "CrossRefTrackingIDPrefix",
                DisplayName = "Cross Ref Tracking ID Prefix",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "CrossRefTrackingID",
                DisplayName = "Cross Ref Tracking ID",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "TDMasterTrackingID",
                DisplayName = "TD Master Tracking ID",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ServicePacking",
                DisplayName = "Service Packaging",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "ShipmentNotes",
                DisplayName = "Shipment Notes",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND
            });
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "RatedMethod",
                DisplayName = "Rated Method",
                ColumnType = typeof(SqlString),
                CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND
            });
            // TenderedDate is the last FBOData column and is flagged ALL. Columns lists columns in
            // the order they were added here.
            _dvtFBOData.AddColumn(new DataViewColumn()
            {
                UserColumn = true,
                SqlName = "TenderedDate",
                DisplayName = "Tendered Date",
                ColumnType = typeof(SqlDateTime),
                CompanyFlag = ColumnCompanyFlag.ALL
            });

            // The key is set after every column exists. BuildMasterFROMWHEREStatement falls back
            // to it when a table has no parent, as FBOData has none.
            _dvtFBOData.PrimaryKeyColumn = _dvtFBOData.GetColumnBySqlName("FBODataId");

            // Adding ChargeCodes to ChildTables lets BuildFromStatementForTable emit the LEFT
            // OUTER JOIN, lets BuildDataRelations relate the two result tables, and lets
            // SearchForTableRecursive reach ChargeCodes under FBOData.
            _dvtFBOData.ChildTables.Add(dvtChargeCodes);
            // ParentTable is the reverse link. DetermineRootTables uses it to decide that
            // ChargeCodes is not a root when FBOData is also in use, and the master builders use
            // it to key charge rows by FBOData.FBODataId.
            dvtChargeCodes.ParentTable = _dvtFBOData;
            // Together with JOINColumn below, this produces the join text FBOData.FBODataId =
            // ChargeCodes.FBODataId and the columns of the FBOData-to-ChargeCodes DataRelation.
            dvtChargeCodes.ParentJOINColumn = _dvtFBOData.GetColumnBySqlName("FBODataId");
            dvtChargeCodes.JOINColumn = dvtChargeCodes.GetColumnBySqlName("FBODataId");
            #endregion

            // FBOData must stay at index 0, because RootTable returns Tables[0]. ChargeCodes is
            // listed here as well as under FBOData, so Columns, which reads only top-level tables,
            // includes its columns.
            Tables = new List<DataViewTable>();
            Tables.Add(_dvtFBOData);
            Tables.Add(dvtChargeCodes);
        }

        /// <summary>
        /// Builds a fully described view. Tables, the column statics and _dvtFBOData are set only
        /// once Init has run.
        /// </summary>
        public FBODataView()
        {
            // The constant label "Shipment Data" is also what ToString returns.
            DisplayName = "Shipment Data";

            // Every query method and every column lookup reads what Init sets up, so this call
            // must come before any of them.
            Init();
        }

        #endregion

        #region IDataView Members

        /// <summary>
        /// Set only by the constructor, through the private setter.
        /// </summary>
        public string DisplayName
        {
            get;
            private set;
        }

        /// <summary>
        /// The setter is public. Replacing Tables changes what RootTable, Columns and
        /// SearchForTable see, but not _dvtFBOData, which the SQL builders keep using.
        /// </summary>
        public System.Collections.Generic.IList<DataViewTable> Tables
        {
            get;
            set;
        }

        /// <summary>
        /// With the list Init builds, this is the FBOData table. An empty Tables list makes the
        /// indexer throw.
        /// </summary>
        public DataViewTable RootTable
        {
            get
            {
                return Tables[0];
            }
        }

        /// <summary>
        /// Rebuilt on every read from the top-level Tables entries, in table order: FBOData's
        /// columns, then ChargeCodes' five columns.
        /// </summary>
        public System.Collections.Generic.IList<DataViewColumn> Columns
        {
            get
            {
                // The list is allocated once and then reused, which is why older references to it
                // change when Columns is read again.
                if (_columnList == null)
                {
                    _columnList = new List<DataViewColumn>();
                }
                else
                {
                    _columnList.Clear();
                }
                // Only top-level tables are visited, with no recursion into ChildTables.
                // ChargeCodes is included only because Init adds it to Tables directly.
                foreach (DataViewTable table in Tables)
                {
                    _columnList.AddRange(GatherColumns(table));
                }
                return _columnList;
            }
        }
        /// <summary>
        /// Copies one table's own Columns into a new list. It does not descend into child tables.
        /// </summary>
        private List<DataViewColumn> GatherColumns(DataViewTable table)
        {
            List<DataViewColumn> results = new List<DataViewColumn>();
            results.AddRange(table.Columns);
            return results;
        }

        /// <summary>
        /// Produces grouped totals for the report. groupings[k] and results[k] hold the rows of
        /// grouping depth k, and each row pairs k group strings with one float per summed field, in
        /// summedFieldsOrder order.
        /// </summary>
        public void RunGroupingQuery(Report report, Connection conn, out List<List<string[]>> groupings, out List<List<float[]>> results, out List<string> summedFieldsOrder)
        {
            // A field can land in both lists: Sum decides whether it is totalled, and Group
            // decides whether it is grouped.
            List<DisplayField> sumFields = new List<DisplayField>();
            List<DisplayField> groupFields = new List<DisplayField>();
            foreach(DisplayField df in report.DisplayFields)
            {
                // Only FBOData fields are summed. A charge-code field marked Sum is ignored here.
                if(df.Sum && df.Column.ParentTable.SqlName == _dvtFBOData.SqlName)
                {
                    sumFields.Add(df);
                }
                // Group fields may come from either table. A ChargeCodes group field switches on
                // the join below.
                if(df.Group == SortTypes.ASC || df.Group == SortTypes.DSC)
                {
                    groupFields.Add(df);
                }
            }
            // Sum columns appear in DisplayOrder. The SQL select order, the reader positions and
            // summedFieldsOrder all follow this one sorted list.
            sumFields.Sort(delegate(DisplayField a, DisplayField b) { return a.DisplayOrder.CompareTo(b.DisplayOrder); });
            // Names are display names, not SQL names, so callers label result columns with the
            // text users see.
            summedFieldsOrder = sumFields.Select(df => df.Column.DisplayName).ToList();
            // Group depth follows GroupOrder. List.Sort does not keep the original order of fields
            // with equal GroupOrder.
            groupFields.Sort(delegate(DisplayField a, DisplayField b) { return a.GroupOrder.CompareTo(b.GroupOrder); });

            // With no summable FBOData field, nothing is queried. Both outputs come back as empty
            // lists, summedFieldsOrder is already empty, and group fields alone never reach the
            // database.
            if (sumFields.Count < 1)
            {
                groupings = new List<List<string[]>>();
                results = new List<List<float[]>>();
                return;
            }

            #region Create SQL Query Statement

            // One statement per depth. With group fields G1 and G2, the loop runs with loops = -1,
            // 0 and 1 and builds a grand total, totals per G1, and totals per G1 plus G2, in that
            // order.
            List<string> sqlSmts = new List<string>();
            //Do one table pass, one group, one subgroup, one sub sub group, etc.
            for (int loops = -1; loops < groupFields.Count; loops++)
            {
                StringBuilder sqlSmt = new StringBuilder();
                //Select Group Fields...
                sqlSmt.Append("SELECT ");
                //No group fields on the first select
                for (int g = 0; g <= loops; g++)
                {
                    // CONVERT(VARCHAR, col, 101) turns a datetime into mm/dd/yyyy text. The
                    // expression gets no alias, which does no harm because results are read by
                    // column position.
                    if (groupFields[g].Column.ColumnType == typeof(SqlDateTime))
                    {
                        sqlSmt.Append("CONVERT( VARCHAR, ");
                        sqlSmt.Append(groupFields[g].Column.SqlName);
                        sqlSmt.Append(", 101)");
                        sqlSmt.Append(", ");
                    }
                    else
                    {
                        // Every other group column is also turned into text, so every grouping
                        // value comes back as a string. The alias keeps the column's own name.
                        sqlSmt.Append("CAST( ");
                        sqlSmt.Append(groupFields[g].Column.SqlName);
                        sqlSmt.Append(" AS VARCHAR) AS " + groupFields[g].Column.SqlName);
                        sqlSmt.Append(", ");
                    }
                }

                //Then select the sum fields...
                foreach (DisplayField sumField in sumFields)
                {
                    // ISNULL(col, 0.0) makes NULL rows count as zero, so a group whose values are
                    // all NULL totals 0 instead of NULL. The alias strips brackets before
                    // wrapping, so a SqlName of Amount or [Amount] both give [Amount_SUM].
                    sqlSmt.Append("SUM(ISNULL(");
                    sqlSmt.Append(sumField.Column.SqlName);
                    sqlSmt.Append(", 0.0)) AS ");
                    sqlSmt.Append('[');
                    sqlSmt.Append(sumField.Column.SqlName.Replace("[", "").Replace("]", ""));
                    sqlSmt.Append("_SUM");
                    sqlSmt.Append(']');
                    sqlSmt.Append(", ");
                }

                // Removes only the comma of the final ", " and leaves a space: "... AS [X_SUM], "
                // becomes "... AS [X_SUM] ". At least one sum field exists at this point, so there
                // is always a trailing separator to remove.
                sqlSmt.Remove(sqlSmt.Length - 2, 1);
                sqlSmt.AppendLine();
                // True when any filter parameter's column belongs to ChargeCodes. The SQL name is
                // upper-cased, so a difference in case does not matter.
                bool filterChargeCodes = DetermineTablesUsedForFilter(report).Any(t => t.SqlName.ToUpper() == "CHARGECODES");
                // The join is needed only when a group column comes from ChargeCodes, because
                // GROUP BY and ORDER BY name that column without a table prefix.
                bool joinChargeCodes = groupFields.Any(gf => gf.Column.ParentTable.SqlName.ToUpper() == "CHARGECODES");
                // Without a charge-code group, the outer query reads FBOData alone. The filter's
                // join, when needed, then lives only inside the IN subquery that follows.
                sqlSmt.AppendLine(joinChargeCodes ? "FROM FBOData LEFT OUTER JOIN ChargeCodes ON FBOData.FBODataId = ChargeCodes.FBODataId" : "FROM FBOData");
                //Each shipment once, however many of its charges match, as the row query's IN does
                sqlSmt.Append(filterChargeCodes ? "WHERE FBOData.FBODataId IN (SELECT FBOData.FBODataId FROM FBOData LEFT OUTER JOIN ChargeCodes ON FBOData.FBODataId = ChargeCodes.FBODataId " + BuildWhereStatement(report) + ")" + Environment.NewLine : BuildWhereStatement(report));

                //Time to group
                if (loops > -1)
                {
                    // GROUP BY and ORDER BY list the raw group columns, not the CONVERT or CAST
                    // text. A date group therefore groups and sorts chronologically even though it
                    // is returned as text.
                    sqlSmt.Append("GROUP BY ");
                    

                    for (int g = 0; g <= loops; g++)
                    {
                        sqlSmt.Append(groupFields[g].Column.SqlName);
                        sqlSmt.Append(", ");
                    }
                    // Removes the whole trailing ", " after the last group column, unlike the
                    // select list above.
                    sqlSmt.Remove(sqlSmt.Length - 2, 2);
                    sqlSmt.AppendLine();
                    sqlSmt.Append("ORDER BY ");
                    for (int g = 0; g <= loops; g++)
                    {
                        sqlSmt.Append(groupFields[g].Column.SqlName);
                        sqlSmt.Append(", ");
                    }
                    sqlSmt.Remove(sqlSmt.Length - 2, 2);
                    // Each statement ends in ";" so that all of them can be concatenated into a
                    // single batch.
                    sqlSmt.AppendLine(";");
                }
                else
                {
                    // The depth -1 statement has no GROUP BY and returns exactly one row of grand
                    // totals.
                    sqlSmt.AppendLine(";");
                }
                sqlSmts.Add(sqlSmt.ToString());
            }//End for
            #endregion

            #region Run Statement
            // Statements are joined in loop order, so the server returns the grand total first and
            // the deepest grouping last.
            StringBuilder superSqlSmt = new StringBuilder();
            foreach (string smt in sqlSmts)
            {
                superSqlSmt.Append(smt);
            }
            groupings = new List<List<string[]>>();
            results = new List<List<float[]>>();
            // One command carries every depth. The reader steps through the result sets with
            // NextResult in the same order the loop built them.
            using (SqlDataReader reader = conn.ExecuteReader(superSqlSmt.ToString()))
            {
                // pass is both the result-set index and the number of leading group columns in
                // that set: set 0 has none, and set k has k.
                int pass = 0;
                do
                {
                    List<string[]> _groupings = new List<string[]>();
                    List<float[]> _result = new List<float[]>();
                    while (reader.Read())
                    {
                        // In pass 0, grps is an empty array, so each row of the grand-total set
                        // pairs no group strings with its totals.
                        string[] grps = new string[pass];
                        float[] res = new float[sumFields.Count];
                        for (int s = 0; s < pass; s++)
                        {
                            // A NULL group value arrives as DBNull, whose ToString() is the empty
                            // string, so NULL groups appear as "".
                            grps[s] = reader[s] != null ? reader[s].ToString() : "";
                        }
                        // Totals follow the group columns. With pass 2 and three sum fields, they
                        // sit at positions 2, 3 and 4 and are stored in res[0], res[1] and res[2].
                        for (int r = pass; r < pass + sumFields.Count; r++)
                        {
                            float val = 0.0f;
                            // A NULL total becomes 0. ISNULL in the SQL already prevents this for
                            // summed columns, so this branch only guards the reader.
                            if (reader[r] != null && reader[r] != DBNull.Value)
                            {
                                // Money and double totals are narrowed to float, which keeps about
                                // seven significant digits. For example, 123456.78 is stored as
                                // 123456.78125.
                                val = Convert.ToSingle(reader[r]);
                            }
                            res[r - pass] = val;
                        }
                        _groupings.Add(grps);
                        _result.Add(res);
                    }//end while
                    // Each result set adds one list even when it has no rows, so groupings[k] and
                    // results[k] stay aligned with depth k.
                    groupings.Add(_groupings);
                    results.Add(_result);
                    pass++;
                } while (reader.NextResult());
            }//using
            #endregion
        }

        /// <summary>
        /// Returns how many FBOData rows match the report's filters, or -1 when no count runs or it
        /// fails. It queries only while report.TOTALROWS is below 1 and does not write TOTALROWS
        /// itself; RunReport stores the result.
        /// </summary>
        public int RunCountForReport(Report report, Connection fftConn)
        {
            int? count = -1;
            try
            {
                // Tables from both display fields and filters. ChargeCodes is skipped below, so
                // only FBOData can produce a count, and a report that uses only ChargeCodes
                // columns gets -1.
                List<DataViewTable> tables = DetermineTablesUsed(report);

                foreach (DataViewTable table in tables)
                {
                    if (report.TOTALROWS < 1)
                    {
                        if (table.SqlName == "ChargeCodes")
                        {
                            continue;
                        }
                        // The WHERE clause covers parameters of every table. A ChargeCodes
                        // condition in it therefore needs the join variant chosen just below.
                        string whereSmt = BuildWhereStatement(report);
                        string countSqlStmt = BuildMasterCountSqlStatement(table, whereSmt);
                        // If any filter column belongs to ChargeCodes, the count switches to
                        // "SELECT COUNT(FBOData.FBODataId) FROM FBOData WHERE FBOData.FBODataId IN
                        // (SELECT ... JOIN ChargeCodes ... WHERE ...)", which counts each shipment
                        // once however many of its charges match.
                        List<DataViewTable> tablesForFilter = DetermineTablesUsedForFilter(report);
                        foreach (DataViewTable t in tablesForFilter)
                        {
                            if (t.SqlName.ToUpper() == "CHARGECODES")
                            {
                                countSqlStmt = BuildMasterCountSqlStatement(table, whereSmt, true);
                                break;
                            }
                        }

                        // For each count, a new SqlConnection is opened from the Connection's
                        // connection string and is disposed by the using blocks.
                        using (SqlConnection sqlConn = new SqlConnection(fftConn.ConnectionString))
                        {
                            sqlConn.Open();
                            using (SqlCommand sqlCmd = new SqlCommand(countSqlStmt, sqlConn))
                            {
                                // COUNT returns an int, which the as-cast keeps. A null or non-int
                                // scalar gives null, which is mapped to -1 below.
                                count = sqlCmd.ExecuteScalar() as int?;
                            }//SqlCommand
                        }//SqlConnection
                    }
                }//foreach (DisplayTable table in tables)
            }
            catch
            {
                //do nothing
            }

            // An exception anywhere above is swallowed, so callers see -1 or a count already read,
            // never an error.
            if (count == null)
            {
                return -1;
            }

            return count.Value;
        }

        //Method: RunReport
        //Description: Create a sql statement to run the requested report.
        //Also, retrieve the results and put them in a data table.
        //
        //Parameters:
        //report - the report to be run
        //Conn - the database connection object to be used when retrieving the results
        //
        //Return: a datatable that contains the results of the report.
        public DataTable RunReport(Report report, Connection Conn)
        {
            //No display fields returns an empty set
            if (report.DisplayFields.Count == 0)
            {
                return new DataTable();
            }

            #region Determine if the subReports need to be run at different limits
            //A row limited query uses a subquery to push the driving table to the row limits.
            //This is very useful in keeping the results pared down if one table has a very number of
            //children which causes a cross product join (expands the number of rows retrieved).
            bool rowLimits;
            #endregion

            //Get a list of the tables represented by the display fields,
            //then run the query for all tables represented
            List<DataViewTable> tables = DetermineTablesUsed(report);

            //Put the results of the queries into the data set.
            DataSet results = new DataSet();

            // One SQL query runs per table used, whether the table came from display fields or
            // only from filters. A filter-only table is fetched and added to the DataSet too.
            foreach (DataViewTable table in tables)
            {
                //Check the total rows for this report
                if (report.TOTALROWS < 1)
                {
                    // The count is stored on the report, so later tables and later runs reuse it.
                    // A failed count stores -1, which is below 1, so the count is tried again for
                    // the next table.
                    report.TOTALROWS = RunCountForReport(report, Conn);
                }

                #region Determine the rows to limit to

                //if a record limit is set, we are running a rowLimited query.
                rowLimits = report.MAXRECORDS != int.MaxValue;
                #endregion

                //Create the sql statements
                string masterfromwhere = BuildMasterFROMWHEREStatement(report, table, rowLimits);
                // Without limits this is "SELECT FBOData.FBODataId FROM ... WHERE ...". With
                // limits it is "SELECT TOP n MyUniqueIdentifier FROM ( ... ) AS MyResults WHERE
                // RowNumber > skip ORDER BY RowNumber".
                string masterSqlStmt = BuildMasterSqlStatement(table, masterfromwhere, report.MAXRECORDS, rowLimits);
                // Wraps the key query in an IN filter on this table's key, so every table query
                // fetches rows for the same set of shipments.
                string tableSqlStmt = BuildTableSqlStatement(table, report.DisplayFields, masterSqlStmt);

             
                DataTable datatable;
                // Each table query uses its own connection, opened here and closed when the using
                // block ends.
                using (SqlConnection sqlConn = new SqlConnection(Conn.ConnectionString))
                {
                    sqlConn.Open();
                    using (SqlCommand sqlCmd = new SqlCommand(tableSqlStmt, sqlConn))
                    {
                        using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCmd))
                        {
                            DataSet ds = new DataSet();
                            // Fill creates a DataTable named by the adapter, with column types
                            // taken from the result set.
                            adapter.Fill(ds);
                            datatable = ds.Tables[0];
                            // A DataTable can belong to only one DataSet, so it is detached from
                            // the temporary one before being added to results.
                            ds.Tables.Remove(datatable);
                        } //SqlDataAdapter
                    } //SqlCommand
                } //SqlConnection

                if (datatable != null)
                {
                    // Renaming the table to its SQL name lets BuildDataRelations and the root
                    // lookup below find it by name.
                    datatable.TableName = table.SqlName;
                    results.Tables.Add(datatable);
                }
            }//end foreach (DisplayTable table in tables)

            #region Build the relationships
            //Relate the result tables together based on the view specification
            List<DataViewTable> tablesForDisplay = DetermineTablesUsedForDisplay(report);
            // Relations are built only among display tables. A table fetched only because of a
            // filter sits in the DataSet with no relation.
            IList<DataRelation> dataRelations = BuildDataRelations(tablesForDisplay, results);
            foreach (DataRelation dr in dataRelations)
            {
                // The DataRelation constructor used in BuildDataRelations creates constraints, so
                // when a relation is added, every child FBODataId value must appear among the
                // parent rows.
                results.Relations.Add(dr);
            }
            #endregion

            //Determine the root tables, only one should exist
            List<DataViewTable> roots = DetermineRootTables(tablesForDisplay);
            // roots is not empty here: the display-field list is non-empty after the early return,
            // and one of its tables always has no parent in that list.
            DataTable rootDataTable = null;
            foreach (DataTable dataTable in results.Tables)
            {
                // If only ChargeCodes columns are displayed, ChargeCodes is the root and its
                // DataTable is what RunReport returns.
                if (dataTable.TableName.Equals(roots[0].SqlName))
                {
                    rootDataTable = dataTable;
                    break;
                }
            }

            // Null when no result table matches the root's SQL name.
            return rootDataTable;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Collects one DataRelation for each parent-child pair where both sides are in the list
        /// and the child's result table was filled. It names each relation parent plus "to" plus
        /// child, for example FBODatatoChargeCodes.
        /// </summary>
        private IList<DataRelation> BuildDataRelations(IList<DataViewTable> tables, DataSet dataSet)
        {
            List<DataRelation> drs = new List<DataRelation>();

            foreach (DataViewTable table in tables)
            {
                foreach (DataViewTable childTable in table.ChildTables)
                {
                    // A relation needs the child's result table in the DataSet and the child in
                    // the given list. Without both, the pair is skipped.
                    if (dataSet.Tables[childTable.SqlName] != null && tables.Contains(childTable))
                    {
                        // The parent column is named by the child's ParentJOINColumn and the child
                        // column by its JOINColumn. Both are FBODataId here, and
                        // BuildTableSqlStatement selects both so they are present in the
                        // DataTables.
                        DataColumn parentColumn = dataSet.Tables[table.SqlName].Columns[childTable.ParentJOINColumn.SqlName];
                        DataColumn childColumn = dataSet.Tables[childTable.SqlName].Columns[childTable.JOINColumn.SqlName];
                        DataRelation dr = new DataRelation(table.SqlName + "to" + childTable.SqlName, parentColumn, childColumn);
                        drs.Add(dr);
                    }
                }
                // Recurses into each table's children so that deeper levels would be related as
                // well. ChargeCodes has no children, so the recursive call adds nothing in this
                // view.
                foreach (DataRelation tablesChildren in BuildDataRelations(table.ChildTables, dataSet))
                {
                    drs.Add(tablesChildren);
                }
            }
            return drs;
        }

        /// <summary>
        /// Builds the FROM and WHERE text that follows the key column of the master query. With
        /// limit set it builds a ROW_NUMBER derived table for paging; otherwise it builds the plain
        /// joined FROM and the full WHERE.
        /// </summary>
        public string BuildMasterFROMWHEREStatement(Report report, DataViewTable table, bool limit)
        {
            StringBuilder smt = new StringBuilder();
            
            // Paging applies only when a row limit is set and a table is given.
            if (limit && table != null)
            {
                //Create the row number and then limit to the bottom limit
                string orderByStatement = MakeOrderByStatement(report.DisplayFields);
                string parentSqlTable = "";
                string parentSqlCol = "";
                // A child table is keyed by its parent's table name plus its own join column,
                // giving FBOData.FBODataId for ChargeCodes. The root is keyed by its primary key,
                // which is also FBOData.FBODataId.
                if (table.ParentTable != null && table.JOINColumn != null)
                {
                    parentSqlTable = table.ParentTable.SqlName;
                    parentSqlCol = table.JOINColumn.SqlName;
                }
                else
                {
                    parentSqlTable = table.SqlName;
                    parentSqlCol = table.PrimaryKeyColumn.SqlName;
                }
                smt.AppendLine("FROM ");
                smt.AppendLine("( ");
                // ROW_NUMBER follows the report's FBOData ordering, so pages line up with the
                // ORDER BY that BuildTableSqlStatement puts on the FBOData query.
                smt.AppendLine(String.Format("SELECT ROW_NUMBER() OVER ({0}) AS RowNumber, {1}.{2} AS MyUniqueIdentifier ", orderByStatement, parentSqlTable, parentSqlCol));

                // A ChargeCodes filter needs the join inside the numbered query. Otherwise
                // numbering runs over FBOData alone.
                List<DataViewTable> tablesForFilter = DetermineTablesUsedForFilter(report);
                bool tableFound = false;
                foreach (DataViewTable t in tablesForFilter)
                {
                    if (t.SqlName.ToUpper() == "CHARGECODES")
                    {
                        tableFound = true;
                        break;
                    }
                }
                // Without the join, each shipment gets exactly one row number. The WHERE clause is
                // rebuilt from FBOData parameters only, to match the FROM FBOData clause.
                if (!tableFound)
                {
                    smt.AppendLine(BuildFromStatementForRootTable());
                    smt.AppendLine(BuildWhereStatementForRootTable(report));
                }
                else
                {
                    // With the join, a shipment appears once for each joined charge row, and each
                    // of those rows gets its own row number.
                    smt.AppendLine(BuildFromStatement(report));
                    smt.AppendLine(BuildWhereStatement(report));
                }
                smt.AppendLine(") ");
                // Rows numbered above SKIP pass this filter, and TOP MAXRECORDS in
                // BuildMasterSqlStatement takes the first of them. For example, SKIP 100 with
                // MAXRECORDS 50 returns rows 101 to 150.
                smt.AppendFormat("AS MyResults WHERE RowNumber > {0} ORDER BY RowNumber", report.SKIP);
            }
            else
            {
                // Without limits, the key query spans every table used, with the full WHERE
                // clause.
                smt.AppendLine(BuildFromStatement(report));
                smt.AppendLine(BuildWhereStatement(report));
            }
            return smt.ToString();
        }

        /// <summary>
        /// Builds the ORDER BY used both for ROW_NUMBER and for the FBOData table query, from
        /// FBOData display fields that carry a group or sort order.
        /// </summary>
        private static string MakeOrderByStatement(IList<DisplayField> displayFields)
        {
            StringBuilder sorts = new StringBuilder();
            sorts.Append("ORDER BY ");


            List<DisplayField> orderedDisplayFields = new List<DisplayField>();
            foreach (DisplayField df in displayFields)
            {
                // Only fields of the FBOData table count, so a ChargeCodes sort never enters this
                // clause.
                if (df.Column.ParentTable.SqlName == "FBOData")
                {
                    // int.MaxValue marks "no order", so a field with neither a group order nor a
                    // sort order is left out.
                    if (df.GroupOrder != int.MaxValue || df.SortOrder != int.MaxValue)
                    {
                        orderedDisplayFields.Add(df);
                    }
                }
            }
            // Group order comes first and sort order breaks ties. A field with GroupOrder 1 comes
            // before one with GroupOrder int.MaxValue and SortOrder 0.
            orderedDisplayFields.Sort(delegate(DisplayField a, DisplayField b)
            {
                int comp = a.GroupOrder.CompareTo(b.GroupOrder);
                if (comp == 0)
                {
                    return a.SortOrder.CompareTo(b.SortOrder);
                }
                return comp;
            });

            foreach (DisplayField df in orderedDisplayFields)
            {
                    // DESC is used if either the group direction or the sort direction is DSC;
                    // otherwise the field sorts ascending.
                    if (df.Group == SortTypes.DSC || df.SortType == SortTypes.DSC)
                    {
                        sorts.AppendFormat("FBOData." + df.Column.SqlName + " DESC, ");
                    }
                    else
                    {
                        sorts.AppendFormat("FBOData." + df.Column.SqlName + " ASC, ");
                    }
            }
            if (orderedDisplayFields.Count > 0)
            {
                // Removes the trailing ", " after the last field.
                sorts.Remove(sorts.Length - 2, 2);
            }
            else
            {
                // Default order when nothing is chosen. It ends with the unique key FBODataId, so
                // shipments with equal account and invoice numbers keep a fixed order across
                // pages.
                sorts.Append("FBOData.AccountNumber, FBOData.InvoiceNumber, FBOData.FBODataId");
            }
            return sorts.ToString();
        }

        /// <summary>
        /// Builds the per-table query: the key columns and this table's display columns, restricted
        /// to rows whose key is in the master query. The FBOData query is also ordered.
        /// </summary>
        private string BuildTableSqlStatement(DataViewTable table, IList<DisplayField> displayFields, string masterSqlSmt)
        {
            StringBuilder tableSqlSmt = new StringBuilder();
            #region Build the select clause
            tableSqlSmt.Append("SELECT ");
            tableSqlSmt.Append(table.SqlName);
            tableSqlSmt.Append(".");
            // The primary key is always selected first, even when no display field names it, so
            // result rows stay identifiable.
            tableSqlSmt.Append(table.PrimaryKeyColumn.SqlName);
            tableSqlSmt.Append(",");
            // A child also selects its join column, which BuildDataRelations needs as the child
            // side of the relation.
            if (table.ParentTable != null)
            {
                tableSqlSmt.Append(table.SqlName);
                tableSqlSmt.Append(".");
                tableSqlSmt.Append(table.JOINColumn.SqlName);
                tableSqlSmt.Append(",");
            }

            // Display fields of other tables are skipped, so each DataTable holds only its own
            // table's columns.
            foreach (DisplayField df in displayFields)
            {
                if (df.Column.ParentTable.SqlName.Equals(table.SqlName))
                {
                    tableSqlSmt.Append(table.SqlName);
                    tableSqlSmt.Append(".");
                    tableSqlSmt.Append(df.Column.SqlName);
                    tableSqlSmt.Append(",");
                }
            }
            // Removes the trailing comma. Because the primary key was always added, the select
            // list is never empty.
            tableSqlSmt.Remove(tableSqlSmt.Length - 1, 1);
            tableSqlSmt.AppendLine(" ");
            #endregion

            tableSqlSmt.AppendLine("FROM ");
            tableSqlSmt.Append(table.SqlName);
            tableSqlSmt.AppendLine(" ");
            tableSqlSmt.Append("WHERE ");
            tableSqlSmt.Append(table.SqlName);
            tableSqlSmt.Append(".");
            // The filter uses the same column the master query keys on. For ChargeCodes this gives
            // "ChargeCodes.FBODataId IN (...)".
            if (table.ParentTable != null && table.JOINColumn != null)
            {
                tableSqlSmt.Append(table.JOINColumn.SqlName);
            }
            else
            {
                tableSqlSmt.Append(table.PrimaryKeyColumn.SqlName);
            }
            tableSqlSmt.AppendLine(" IN ");
            tableSqlSmt.AppendLine("( ");
            tableSqlSmt.Append(masterSqlSmt);
            tableSqlSmt.AppendLine(") ");
            // Only the root table gets an ORDER BY. Charge rows come back in whatever order the
            // server returns.
            if (table.SqlName == _dvtFBOData.SqlName)
            {
                tableSqlSmt.Append(MakeOrderByStatement(displayFields));
            }

            return tableSqlSmt.ToString();
        }
        
        /// <summary>
        /// Counts FBOData rows matched by a WHERE clause that names FBOData columns only. The FROM
        /// is fixed to FBOData whatever table is passed.
        /// </summary>
        private string BuildMasterCountSqlStatement(DataViewTable table, string masterWhereSmt)
        {
            StringBuilder countSqlSmt = new StringBuilder();
            countSqlSmt.Append("SELECT COUNT(");
            countSqlSmt.Append(table.SqlName);
            countSqlSmt.Append(".");
            countSqlSmt.Append(table.PrimaryKeyColumn.SqlName);
            countSqlSmt.AppendLine(")");
            countSqlSmt.AppendLine(" FROM FBOData ");
            countSqlSmt.Append(masterWhereSmt);
            return countSqlSmt.ToString();
        }

        /// <summary>
        /// The same count with a switch. When withChargeCode is true, the condition moves into an
        /// IN subquery that joins ChargeCodes.
        /// </summary>
        private string BuildMasterCountSqlStatement(DataViewTable table, string masterWhereSmt, bool withChargeCode)
        {
            StringBuilder countSqlSmt = new StringBuilder();
            countSqlSmt.Append("SELECT COUNT(");
            countSqlSmt.Append(table.SqlName);
            countSqlSmt.Append(".");
            countSqlSmt.Append(table.PrimaryKeyColumn.SqlName);
            countSqlSmt.AppendLine(")");
            if (!withChargeCode)
            {
                countSqlSmt.AppendLine(" FROM FBOData ");
            }
            else
            {
                countSqlSmt.AppendLine(" FROM FBOData WHERE FBOData.FBODataId IN (SELECT FBOData.FBODataId FROM FBOData JOIN ChargeCodes ON FBOData.FBODataId = ChargeCodes.FBODataId ");
                // Closes the IN parenthesis by appending ")" to this method's own copy of the
                // WHERE text. The caller's string is not changed.
                masterWhereSmt += ")";
            }
            countSqlSmt.Append(masterWhereSmt);
            return countSqlSmt.ToString();
        }

        /// <summary>
        /// Chooses the key column for the master query. A paging query selects MyUniqueIdentifier
        /// from the derived table; otherwise it selects the table's key.
        /// </summary>
        private string BuildMasterSqlStatement(DataViewTable table, string masterFromwhereSmt, int maxrecords, bool limit)
        {
            // A leading line break separates the selected key from the FROM text.
            masterFromwhereSmt = Environment.NewLine + masterFromwhereSmt;

            if (limit && maxrecords > 0)
            {
                // TOP applies only when a limit is requested and MAXRECORDS is positive. It takes
                // the first rows after the SKIP filter that the derived table applies.
                return String.Format("SELECT TOP {0} MyUniqueIdentifier {1}", maxrecords, masterFromwhereSmt);
            }
            else if (table.ParentTable != null && table.JOINColumn != null)
            {
                // A child table uses the parent's table name with its own join column, giving
                // "SELECT FBOData.FBODataId ..." for ChargeCodes.
                return String.Format("SELECT {0}.{1} {2}", table.ParentTable.SqlName, table.JOINColumn.SqlName, masterFromwhereSmt);
            }
            else
            {
                // The root uses its own primary key, giving "SELECT FBOData.FBODataId ...".
                return String.Format("SELECT {0}.{1} {2}", table.SqlName, table.PrimaryKeyColumn.SqlName, masterFromwhereSmt);
            }
        }

        /// <summary>
        /// Builds FROM from the tables that display fields and filters use. Each root becomes a
        /// join tree, and roots are separated by commas.
        /// </summary>
        private string BuildFromStatement(Report report)
        {
            List<DataViewTable> tablesUsed = DetermineTablesUsed(report);
            List<DataViewTable> rootTables = DetermineRootTables(tablesUsed);

            StringBuilder tables = new StringBuilder();
            tables.Append("FROM ");
            // Typical output when both tables are used: "FROM FBOData  LEFT OUTER JOIN ChargeCodes
            // ON FBOData.FBODataId = ChargeCodes.FBODataId ".
            foreach (DataViewTable table in rootTables)
            {
                tables.Append(BuildFromStatementForTable(table, tablesUsed));
                tables.Append(",");
            }
            // Removes the comma after the last root.
            tables.Remove(tables.Length - 1, 1);
            return tables.ToString();
        }
        /// <summary>
        /// A fixed FROM clause used for paging when no ChargeCodes filter applies, matching the
        /// WHERE clause of BuildWhereStatementForRootTable.
        /// </summary>
        private string BuildFromStatementForRootTable()
        {
            return "FROM FBOData ";
        }
        /// <summary>
        /// Returns the tables whose parent is not in the list, compared by SQL name. FBOData, which
        /// has no parent, is always a root when it is present.
        /// </summary>
        private List<DataViewTable> DetermineRootTables(List<DataViewTable> tables)
        {
            List<DataViewTable> results = new List<DataViewTable>();

            foreach (DataViewTable table in tables)
            {
                // With [FBOData, ChargeCodes], ChargeCodes finds its parent in the list and is
                // left out. With [ChargeCodes] alone, it becomes a root.
                if (!tables.Any(Table => table.ParentTable != null && Table.SqlName.Equals(table.ParentTable.SqlName)))
                {
                    results.Add(table);
                }
            }

            return results;
        }

        /// <summary>
        /// Display tables come first, then any filter-only tables. RunReport queries them in this
        /// order.
        /// </summary>
        private static List<DataViewTable> DetermineTablesUsed(Report report)
        {
            List<DataViewTable> tables = DetermineTablesUsedForDisplay(report);
            List<DataViewTable> fromFilterTables = DetermineTablesUsedForFilter(report);
            foreach (DataViewTable table in fromFilterTables)
            {
                // Filter tables are added only when Contains does not already find them in the
                // display list.
                if (!tables.Contains(table))
                {
                    tables.Add(table);
                }
            }

            return tables;
        }

        /// <summary>
        /// Collects the distinct tables of every parameter in every query group, in first-seen
        /// order.
        /// </summary>
        private static List<DataViewTable> DetermineTablesUsedForFilter(Report report)
        {
            List<DataViewTable> tables = new List<DataViewTable>();

            foreach (QueryGroup group in report.Sentences)
            {
                foreach (QueryParameter param in group.AllParameters)
                {
                    if (!tables.Contains(param.Column.ParentTable))
                    {
                        tables.Add(param.Column.ParentTable);
                    }
                }
            }

            return tables;
        }

        /// <summary>
        /// Collects the distinct tables of the display fields, compared by SQL name, in
        /// display-field order.
        /// </summary>
        private static List<DataViewTable> DetermineTablesUsedForDisplay(Report report)
        {
            List<DataViewTable> tables = new List<DataViewTable>();

            foreach (DisplayField dispField in report.DisplayFields)
            {
                if (!tables.Any(Table => Table.SqlName.Equals(dispField.Column.ParentTable.SqlName)))
                {
                    tables.Add(dispField.Column.ParentTable);
                }
            }

            return tables;
        }

        /// <summary>
        /// Writes a table's name followed by a LEFT OUTER JOIN for each child that is in use,
        /// recursing so that nested children are joined inside their parent's join.
        /// </summary>
        private string BuildFromStatementForTable(DataViewTable table, IList<DataViewTable> tablesUsed)
        {
            StringBuilder fromStatement = new StringBuilder();
            fromStatement.Append(table.SqlName);
            fromStatement.Append(" ");
            foreach (DataViewTable childTable in table.ChildTables)
            {
                // Children that no display field or filter uses are left out of the join.
                if (tablesUsed.Contains(childTable))
                {
                    fromStatement.Append(" LEFT OUTER JOIN ");
                    fromStatement.Append(BuildFromStatementForTable(childTable, tablesUsed));
                    fromStatement.Append(" ON ");
                    fromStatement.Append(table.SqlName);
                    fromStatement.Append(".");
                    fromStatement.Append(childTable.ParentJOINColumn.SqlName);
                    fromStatement.Append(" = ");
                    fromStatement.Append(childTable.SqlName);
                    fromStatement.Append(".");
                    fromStatement.Append(childTable.JOINColumn.SqlName);
                }
            }
            // A trailing space keeps this fragment apart from whatever the caller appends next.
            fromStatement.Append(" ");
            return fromStatement.ToString();
        }

        /// <summary>
        /// Builds the full WHERE clause from every query group, or returns an empty string when no
        /// group yields a condition.
        /// </summary>
        private string BuildWhereStatement(Report report)
        {
            StringBuilder sqlSmt = new StringBuilder();
            // Counts parameters first so that a report with no filters returns an empty string
            // without building anything.
            int paramCount = 0;
            foreach (QueryGroup group in report.Sentences)
            {
                paramCount += group.AllParameters.Count;
            }
            if (paramCount != 0)
            {
                sqlSmt.Append("WHERE ");
                bool atLeastOneAdded = false;
                foreach (QueryGroup group in report.Sentences)
                {
                    if (group.AllParameters.Count > 0)
                    {
                        // Each group becomes one parenthesised fragment. An empty fragment is
                        // skipped and does not consume a join word.
                        string subStatement = GeneratePartialWhereClauseFromQueryGroup(group);
                        if (!String.IsNullOrEmpty(subStatement))
                        {
                            if (atLeastOneAdded)
                            {
                                // Worked example: groups G1, then G2 joined by OR, then G3 joined
                                // by AND. The text goes "WHERE G1", then "WHERE G1 OR G2", then
                                // "WHERE ( G1 OR G2 ) AND G3". The first group's JoinOp is never
                                // read.
                                if (group.JoinOp.Equals(JoinOp.AND))
                                {
                                    // A group joined by AND (the data type's too) narrows all the groups before it.
                                    sqlSmt.Insert("WHERE ".Length, "( ").Append(" ) AND ");
                                }
                                else if (group.JoinOp.Equals(JoinOp.OR))
                                {
                                    // OR simply extends the chain, so it binds by SQL precedence
                                    // with the conditions that came before.
                                    sqlSmt.Append(" OR ");
                                }
                            }
                            sqlSmt.AppendLine(subStatement);
                            atLeastOneAdded = true;
                        }
                    }
                }
                // If every group produced an empty fragment, only "WHERE " remains, and it is
                // dropped so that no bare WHERE reaches the SQL.
                if ("WHERE ".Equals(sqlSmt.ToString()))
                {
                    sqlSmt = new StringBuilder();
                }
            }
            return sqlSmt.ToString();
        }

        /// <summary>
        /// Same logic as BuildWhereStatement, but keeping only parameters whose column belongs to
        /// _dvtFBOData. It serves the FROM FBOData paging query.
        /// </summary>
        private string BuildWhereStatementForRootTable(Report report)
        {
            StringBuilder sqlSmt = new StringBuilder();
            int paramCount = 0;
            foreach (QueryGroup group in report.Sentences)
            {
                paramCount += group.AllParameters.Count;
            }
            // paramCount includes parameters of every table. A report whose filters are all on
            // other tables ends with a lone "WHERE ", which is cleared below.
            if (paramCount != 0)
            {
                sqlSmt.Append("WHERE ");
                bool atLeastOneAdded = false;
                foreach (QueryGroup group in report.Sentences)
                {
                    // Groups with no FBOData parameters are skipped entirely, along with their
                    // JoinOp.
                    if (group.AllParametersForTable(_dvtFBOData).Count > 0)
                    {
                        string subStatement = GeneratePartialWhereClauseFromQueryGroupForTable(group, _dvtFBOData);
                        if (!String.IsNullOrEmpty(subStatement))
                        {
                            if (atLeastOneAdded)
                            {
                                if (group.JoinOp.Equals(JoinOp.AND))
                                {
                                    // A group joined by AND (the data type's too) narrows all the groups before it.
                                    sqlSmt.Insert("WHERE ".Length, "( ").Append(" ) AND ");
                                }
                                else if (group.JoinOp.Equals(JoinOp.OR))
                                {
                                    sqlSmt.Append(" OR ");
                                }
                            }
                            sqlSmt.AppendLine(subStatement);
                            atLeastOneAdded = true;
                        }
                    }
                }
                // Clears the lone "WHERE " left when no FBOData condition survives.
                if ("WHERE ".Equals(sqlSmt.ToString()))
                {
                    sqlSmt = new StringBuilder();
                }
            }
            return sqlSmt.ToString();
         }

        /// <summary>
        /// Turns one query group into " ( cond1 AND cond2 ... ) ". It walks the group's own
        /// Parameters, then its SubGroups recursively.
        /// </summary>
        private string GeneratePartialWhereClauseFromQueryGroup(QueryGroup group)
        {
            // An empty group returns "", which callers test with IsNullOrEmpty and skip.
            if (group.AllParameters.Count == 0)
            {
                return "";
            }
            var sqlSmt = new StringBuilder();
            bool atLeastOneAdded = false;
            // The opening " ( " is exactly three characters, which the Remove(0, 3) below depends
            // on.
            sqlSmt.Append(" ( ");
            foreach (QueryParameter param in group.Parameters)
            {
                // A parameter whose SQL text is empty adds no condition.
                if (!String.IsNullOrEmpty(param.Value.ToSqlString()))
                {
                    if (param.Column.ColumnType == typeof(SqlDateTime))
                    {
                        // Both sides pass through ToString, so the match is on formatted text in
                        // the current culture, not on the DateTime value.
                        if (param.Value.ToString() == NULL_DATETIME.ToString())
                        {
                            continue;
                        }
                    }
                    // The first condition gets no join word. Every later one is prefixed by its
                    // own JoinOp.
                    if (atLeastOneAdded)
                    {
                        if (param.JoinOp.Equals(JoinOp.AND))
                        {
                            sqlSmt.Append(" AND ");
                        }
                        else if (param.JoinOp.Equals(JoinOp.OR))
                        {
                            sqlSmt.Append(" OR ");
                        }
                    }
                    // "~" in the operator's SqlString is replaced by the value's SQL text. If an
                    // operator text were ">= ~" and the value's text were 100, the fragment would
                    // read " FBOData.TotalCharges >= 100 ".
                    sqlSmt.AppendFormat(" {0}.{1} {2} ", param.Column.ParentTable.SqlName, param.Column.SqlName, param.Op.SqlString.Replace("~", param.Value.ToSqlString()));
                    atLeastOneAdded = true;
                }
            }
            // Counts the subgroups that produced text, which decides both the join words and
            // whether the outer parentheses stay.
            int countOfSubGroups = 0;
            foreach (QueryGroup sub in group.SubGroups)
            {
                string subStatement = GeneratePartialWhereClauseFromQueryGroup(sub);
                if (!String.IsNullOrEmpty(subStatement))
                {
                    countOfSubGroups++;
                    // A subgroup gets its join word only when something comes before it in this
                    // group: either own conditions or an earlier subgroup.
                    if ((atLeastOneAdded || countOfSubGroups > 1) && sub.JoinOp.Equals(JoinOp.AND))
                    {
                        sqlSmt.Append(" AND ");
                    }
                    else if ((atLeastOneAdded || countOfSubGroups > 1) && sub.JoinOp.Equals(JoinOp.OR))
                    {
                        sqlSmt.Append(" OR ");
                    }
                    sqlSmt.Append(subStatement);
                }
            }
            // Worked example: with no own conditions and a single subgroup returning " ( A ) ",
            // the text " (  ( A ) " loses its first three characters and becomes " ( A ) ". With
            // no conditions and no subgroups, it becomes "".
            if (countOfSubGroups < 2 && !atLeastOneAdded)
            {
                sqlSmt.Remove(0, 3);
            }
            else
            {
                // Closes the parenthesis that wraps own conditions and multiple subgroups.
                sqlSmt.Append(" ) ");
            }

            return sqlSmt.ToString();
        }

        /// <summary>
        /// Like GeneratePartialWhereClauseFromQueryGroup, but keeps only parameters whose column's
        /// ParentTable is the given table and passes the same table into every subgroup.
        /// </summary>
        private string GeneratePartialWhereClauseFromQueryGroupForTable(QueryGroup group, DataViewTable table)
        {
            if (group.AllParametersForTable(table).Count == 0)
            {
                return "";
            }
            StringBuilder sqlSmt = new StringBuilder();
            bool atLeastOneAdded = false;
            sqlSmt.Append(" ( ");
            foreach (QueryParameter param in group.Parameters)
            {
                if (!String.IsNullOrEmpty(param.Value.ToSqlString()))
                {
                    if (param.Column.ColumnType == typeof(SqlDateTime))
                    {
                        if (param.Value.ToString() == NULL_DATETIME.ToString())
                        {
                            continue;
                        }
                    }
                    // Parameters of other tables are passed over without affecting
                    // atLeastOneAdded, so join words appear only between kept conditions.
                    if (param.Column.ParentTable == table)
                    {
                         if (atLeastOneAdded)
                         {
                           if (param.JoinOp.Equals(JoinOp.AND))
                           {
                              sqlSmt.Append(" AND ");
                           }
                           else if (param.JoinOp.Equals(JoinOp.OR))
                           {
                             sqlSmt.Append(" OR ");
                           }
                         }
                         sqlSmt.AppendFormat(" {0}.{1} {2} ", param.Column.ParentTable.SqlName, param.Column.SqlName, param.Op.SqlString.Replace("~", param.Value.ToSqlString()));
                         atLeastOneAdded = true;
                    }
                }
            }
            int countOfSubGroups = 0;
            foreach (QueryGroup sub in group.SubGroups)
            {
                // Subgroups are filtered by the same table, so a subgroup holding only other
                // tables' parameters adds nothing.
                string subStatement = GeneratePartialWhereClauseFromQueryGroupForTable(sub, table);
                if (!String.IsNullOrEmpty(subStatement))
                {
                    countOfSubGroups++;
                    if ((atLeastOneAdded || countOfSubGroups > 1) && sub.JoinOp.Equals(JoinOp.AND))
                    {
                        sqlSmt.Append(" AND ");
                    }
                    else if ((atLeastOneAdded || countOfSubGroups > 1) && sub.JoinOp.Equals(JoinOp.OR))
                    {
                        sqlSmt.Append(" OR ");
                    }
                    sqlSmt.Append(subStatement);
                }
            }
            // Same unwrap rule: a lone surviving subgroup is returned without an extra pair of
            // parentheses, and a group with nothing left returns "".
            if (countOfSubGroups < 2 && !atLeastOneAdded)
            {
                sqlSmt.Remove(0, 3);
            }
            else
            {
                sqlSmt.Append(" ) ");
            }

            return sqlSmt.ToString();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Depth-first search over Tables in order, returning the first table the predicate
        /// accepts. ChargeCodes is reached under FBOData before its own top-level entry is checked.
        /// </summary>
        public DataViewTable SearchForTable(IsTable isTableFunc)
        {
            foreach (DataViewTable table in Tables)
            {
                DataViewTable result = SearchForTableRecursive(table, isTableFunc);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
        /// <summary>
        /// Pre-order: the table itself is tested before its children, and the first match ends the
        /// search.
        /// </summary>
        private DataViewTable SearchForTableRecursive(DataViewTable table, IsTable isTableFunc)
        {
            if (isTableFunc(table))
            {
                return table;
            }

            foreach (DataViewTable childTable in table.ChildTables)
            {
                DataViewTable result = SearchForTableRecursive(childTable, isTableFunc);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the table by display name, then the column within it by display name. Returns null
        /// when no table matches.
        /// </summary>
        public DataViewColumn GetColumnByDisplayName(string tableDisplayName, string columnDisplayName)
        {
            DataViewTable table = SearchForTable(delegate(DataViewTable Table)
            {
                return tableDisplayName.Equals(Table.DisplayName);
            });
            if (table != null)
            {
                return table.GetColumnByDisplayName(columnDisplayName);
            }
            return null;
        }

        /// <summary>
        /// Same lookup by SQL name. Because of the Payor swap in Init, "Payor" here finds the
        /// hidden column and not the one labelled Payor.
        /// </summary>
        public DataViewColumn GetColumnBySqlName(string tableSqlName, string columnSqlName)
        {
            DataViewTable table = SearchForTable(delegate(DataViewTable Table)
            {
                return tableSqlName.Equals(Table.SqlName);
            });
            if (table != null)
            {
                return table.GetColumnBySqlName(columnSqlName);
            }
            return null;
        }

        /// <summary>
        /// A new list on every read, filtered from Columns to columns with UserColumn set. Later
        /// reads of Columns do not change it.
        /// </summary>
        public IList<DataViewColumn> UserColumns
        {
            get
            {
                List<DataViewColumn> results = new List<DataViewColumn>();
                foreach (DataViewColumn column in Columns)
                {
                    if (column.UserColumn)
                    {
                        results.Add(column);
                    }
                }
                return results;
            }
        }

        /// <summary>
        /// Copies Columns into a new list because Columns returns the shared _columnList, which is
        /// cleared and refilled on every read.
        /// </summary>
        public IList<DataViewColumn> AllColumns
        {
            get
            {
                List<DataViewColumn> results = new List<DataViewColumn>();
                foreach (DataViewColumn column in Columns)
                {
                    results.Add(column);
                }
                return results;
            }
        }
        #endregion

        #region Object Override
        /// <summary>
        /// Returns the label set in the constructor, "Shipment Data".
        /// </summary>
        public override string ToString()
        {
            return this.DisplayName;
        }
        #endregion

        /// <summary>
        /// Predicate type for SearchForTable. GetColumnByDisplayName and GetColumnBySqlName pass
        /// anonymous methods that match on a table's name.
        /// </summary>
        public delegate bool IsTable(DataViewTable table);
    }
}
