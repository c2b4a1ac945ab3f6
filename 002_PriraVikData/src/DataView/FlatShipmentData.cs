/*
 * Describes one flat table of shipment and charge rows as a report data view, and turns a Report's
 * display fields, sort orders and filter groups into T-SQL text that is run through Connection.
 * Init fills a single DataViewTable with column metadata, and each column's SqlName is pasted
 * directly into the generated SQL. RunReport gets a row total from RunCountForReport when the
 * report has none yet. It then chains BuildMasterFROMWHEREStatement, BuildMasterSqlStatement and
 * BuildTableSqlStatement: the matching keys are selected first, optionally paged with ROW_NUMBER,
 * and the displayed columns are then fetched by key. RunGroupingQuery instead sends one batch
 * holding a SUM statement per grouping depth and splits the result sets back into lists. Both
 * paths share BuildWhereStatement, and both widen the SPECIAL_CHARGES_COLUMNS pseudo column into
 * one column per distinct code read from the ChargeCodes table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using PriraVik.Data.Reporting;
using PriraVik.Data.Database;
using System.Data.SqlTypes;
using SqlString = System.Data.SqlTypes.SqlString;



namespace PriraVik.Data.DataView
{
    /// <summary>
    /// An entire data view for the hierarchical data for all of Project FFT
    /// </summary>
    [Serializable]
    public class FlatShipmentData : IDataView
    {        
        /// <summary>
        /// Marker date that stands for an empty date value in query parameters
        /// </summary>
        public static readonly DateTime NULL_DATETIME = new DateTime(1973, 11, 18);

        /// <summary>
        /// Tests whether the given table is the one being searched for
        /// </summary>
        public delegate bool IsTable(DataViewTable Table);

        /// <summary>
        /// The list of columns for Columns property
        /// </summary>
        private List<DataViewColumn> columnList;

        /// <summary>
        /// Each instance builds its own catalogue when it is constructed, because Init creates a
        /// fresh DataViewTable and fresh DataViewColumn objects on every call. Two FlatShipmentData
        /// instances therefore never share table or column objects, and changing a column on one
        /// leaves the other unchanged.
        /// </summary>
        public FlatShipmentData()
        {
            // The private setter allows only this assignment, and ToString returns this same text,
            // so changing the string changes how the view prints wherever it is converted to text.
            this.DisplayName = "Flat Shipment Data";
            // Init fills Tables, and every other member reads Tables. RootTable, Columns,
            // SearchForTable, the column lookups and every SQL builder depend on this call having
            // run.
            Init();
        }
        /// <summary>
        /// Initializes all of the DataModel
        /// </summary>
        private void Init()
        {
            /***************************************
             * The Master Tables and their DataColumns
             **************************************/
            DataViewTable flatChargesTable = new DataViewTable() 
                             {
                                 DisplayName = "Flat Shipment Data",
                                 SqlName = "FBODataFlatCharges"
                             };
             
             /* Master Table DataViewTable = FBOData */
        
             /*Primary Key*/
                    flatChargesTable.AddColumn(new DataViewColumn()
                                    {
                                         UserColumn = false,
                                         SqlName = "FBODataId",
                                         DisplayName = "FBODataId",
                                         ColumnType = typeof(SqlInt32),
							  CompanyFlag = ColumnCompanyFlag.ALL
							  });

            /* User Columns */
                    flatChargesTable.AddColumn(new DataViewColumn()
                                    {
                                         UserColumn = true,
                                         SqlName = "AccountNumber",
                                         DisplayName = "Bill to Account Number",
                                         ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.ALL
							  });
                    
                    // Every SqlName in this catalogue is copied unquoted into the generated
                    // SELECT, WHERE, GROUP BY and ORDER BY text, so it must be the exact column
                    // name in FBODataFlatCharges. A DisplayName is only shown to users, and
                    // RunGroupingQuery returns it in summedFieldsOrder to label the summed
                    // columns.
                    flatChargesTable.AddColumn(new DataViewColumn()
                                    {
                                         UserColumn = true,
                                         SqlName = "InvoiceNumber",
                                         DisplayName = "Invoice Number",
                                         ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.ALL
							  });

			  // The SqlDateTime type changes two things in the builders below. As a grouping
			  // field, the column is rendered with CONVERT style 101, which gives month/day/year
			  // text with no time part. A filter on the column whose value prints the same as
			  // NULL_DATETIME is left out of the WHERE clause.
			  flatChargesTable.AddColumn(new DataViewColumn()
			  {
				  UserColumn = true,
				  SqlName = "InvoiceDate",
				  DisplayName = "Invoice Date",
				  ColumnType = typeof(SqlDateTime),
				  CompanyFlag = ColumnCompanyFlag.ALL
			  });
           
			  // The raw Payor column has UserColumn false and carries the display name
			  // HiddenPayor. It therefore stays out of UserColumns but is still listed by Columns
			  // and AllColumns.
			  flatChargesTable.AddColumn(new DataViewColumn()
			  {
				  UserColumn = false,
				  SqlName = "Payor",
				  DisplayName = "HiddenPayor",
				  ColumnType = typeof(SqlString),
				  CompanyFlag = ColumnCompanyFlag.ALL
			  });
			  // SimplePayor is the column users see under the display name Payor. Within this
			  // table only this entry has that display name, so a display-name lookup for Payor
			  // cannot reach the column whose SqlName is Payor.
			  flatChargesTable.AddColumn(new DataViewColumn()
				                  {
					     UserColumn = true,
					     SqlName = "SimplePayor",
					     DisplayName = "Payor",
					     ColumnType = typeof(SqlString),
					     CompanyFlag = ColumnCompanyFlag.ALL
				  });
			  // CompanyFlag values are combined with |, and this set of three recurs on most
			  // shipment-level columns below. Nothing in this class reads CompanyFlag; the values
			  // are only stored on the column objects.
			  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "StoreId",
					  DisplayName = "Store ID",
					  ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });

					 // The invoice total is split by flag: OriginalAmountDue carries FBO alone,
					 // while TotalInvoiceCharge, added next, carries EDI alone. Each of the two
					 // kinds is therefore tagged with its own invoice-total column.
					 flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "OriginalAmountDue",
					  DisplayName = "Invoice Original Amount Due",
					  ColumnType = typeof(SqlMoney),
							  CompanyFlag = ColumnCompanyFlag.FBO
				  });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "TotalInvoiceCharge",
						 DisplayName = "Total Invoice Charge",
						 ColumnType = typeof(SqlMoney),
						 CompanyFlag = ColumnCompanyFlag.EDI
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "CurrentBalance",
						 DisplayName = "Invoice Current Balance",
						 ColumnType = typeof(SqlMoney),
						 CompanyFlag = ColumnCompanyFlag.FBO
					 });

					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "GroundTrackingIdPrefix",
						 DisplayName = "Ground Tracking ID Prefix",
						 ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								ColumnCompanyFlag.EDI_EXPRESSGROUND |
								ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "TrackingId",
						 DisplayName = "Tracking ID",
						 ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					 });

				// This visible MultiweightId entry is the first of two. A second entry with the
				// same SqlName, UserColumn false and display name Multiweight ID is added further
				// down, so the table ends up holding two columns with this SqlName.
				flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "MultiweightId",
						DisplayName = "Multiweight Number",
						ColumnType = typeof(SqlInt32),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});
				// Money columns like this one are the usual candidates for a Sum display field.
				// RunGroupingQuery wraps each summed column in ISNULL(column, 0.0), so a row with
				// no value adds zero to the total instead of being skipped by SUM.
				flatChargesTable.AddColumn(new DataViewColumn()
				{
					UserColumn = true,
					SqlName = "TransportationCharge",
					DisplayName = "Transportation Charge Amount",
					ColumnType = typeof(SqlMoney),
					CompanyFlag = ColumnCompanyFlag.ALL
				});
				flatChargesTable.AddColumn(new DataViewColumn()
				{
					UserColumn = true,
					SqlName = "NetChargeAmount",
					DisplayName = "Shipment Net Charge Amount",
					ColumnType = typeof(SqlMoney),
					CompanyFlag = ColumnCompanyFlag.ALL
				});
				flatChargesTable.AddColumn(new DataViewColumn()
				{
					UserColumn = true,
					SqlName = "ServiceType",
					DisplayName = "Service Type",
					ColumnType = typeof(SqlString),
					CompanyFlag = ColumnCompanyFlag.ALL
				});
				flatChargesTable.AddColumn(new DataViewColumn()
				{
					UserColumn = true,
					SqlName = "SimpleServiceType",
					DisplayName = "PriraVik Company",
					ColumnType = typeof(SqlString),
					CompanyFlag = ColumnCompanyFlag.ALL
				});

					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "GroundService",
						 DisplayName = "Ground Service",
						 ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "ShipmentDate",
						 DisplayName = "Shipment Date",
						 ColumnType = typeof(SqlDateTime),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 // Grouping on a SqlDateTime column like this shows only the date text, but
					 // GROUP BY uses the raw value. Two timestamps on the same day therefore still
					 // form two separate groups.
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "PODDeliveryDateTime",
						 DisplayName = "POD Delivery Date",
						 ColumnType = typeof(SqlDateTime),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "PODServiceAreaCode",
						 DisplayName = "POD Service Area Code",
						 ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "PODSignatureDescription",
						 DisplayName = "POD Signature Description",
						 ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 // Weights are SqlDouble. Any summed value, whatever its SQL type, is read
					 // back with Convert.ToSingle, so a large total keeps only about seven
					 // significant digits in the float arrays.
					 flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "ActualWeightAmount",
						DisplayName = "Actual Weight Amount",
						ColumnType = typeof(SqlDouble),
						CompanyFlag = ColumnCompanyFlag.ALL
					});

					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "ActualWeightUnits",
						DisplayName = "Actual Weight Units",
						ColumnType = typeof(SqlString),
						CompanyFlag = ColumnCompanyFlag.ALL
					});

					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "ConvertedActualWeightAmount",
						DisplayName = "Actual Weight (lbs.)",
						ColumnType = typeof(SqlDouble),
						CompanyFlag = ColumnCompanyFlag.ALL
					});
					
					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "RatedWeightAmount",
						DisplayName = "Rated Weight Amount",
						ColumnType = typeof(SqlDouble),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});

					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "RatedWeightUnits",
						DisplayName = "Rated Weight Units",
						ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});
					
					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "ConvertedRatedWeightAmount",
						DisplayName = "Rated Weight (lbs.)",
						ColumnType = typeof(SqlDouble),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});
					flatChargesTable.AddColumn(new DataViewColumn()
									{
										UserColumn = true,
										SqlName = "NumberOfPieces",
										DisplayName = "Number of Pieces",
										ColumnType = typeof(SqlInt32),
											  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
												  ColumnCompanyFlag.EDI_EXPRESSGROUND |
												  ColumnCompanyFlag.EDI_SMARTPOST
									});
					
					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "BundleNumber",
						DisplayName = "Bundle Number",
						ColumnType = typeof(SqlInt32),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});

					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "MeterNumber",
						DisplayName = "Meter Number",
						ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});
					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "RecipientName",
						DisplayName = "Recipient Name",
						ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});
					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "RecipientCompany",
						DisplayName = "Recipient Company",
						ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});
					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "RecipientAddressLine1",
						DisplayName = "Recipient Address Line 1",
						ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});
					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "RecipientAddressLine2",
						DisplayName = "Recipient Address Line 2",
						ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});
					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "RecipientCity",
						DisplayName = "Recipient City",
						ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});
					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "RecipientState",
						DisplayName = "Recipient State",
						ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});
					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "RecipientZipCode",
						DisplayName = "Recipient Zip Code",
						ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.ALL
					});
					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "RecipientCountry",
						DisplayName = "Recipient Country",
						ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});
					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "ShipperName",
						DisplayName = "Shipper Name",
						ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});
					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "ShipperCompany",
						DisplayName = "Shipper Company",
						ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});
					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "ShipperAddressLine1",
						DisplayName = "Shipper Address Line 1",
						ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});
					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "ShipperAddressLine2",
						DisplayName = "Shipper Address Line 2",
						ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});
					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "ShipperCity",
						DisplayName = "Shipper City",
						ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});
					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "ShipperState",
						DisplayName = "Shipper State",
						ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});
					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "ShipperZipCode",
						DisplayName = "Shipper Zip Code",
						ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});
					flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "ShipperCountry",
						DisplayName = "Shipper Country",
						ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					});
				 flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "OriginalReference",
					  DisplayName = "Original Customer Reference",
					  ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "OriginalReference2",
					  DisplayName = "Original Ref#2",
					  ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "OriginalReference3",
					  DisplayName = "Original Ref#3/PO Number",
					  ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "OriginalReference4",
					  DisplayName = "Original Department Reference Description",
					  ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "UpdatedReference",
					  DisplayName = "Updated Customer Reference",
					  ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "UpdatedReference2",
					  DisplayName = "Updated Ref#2",
					  ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "UpdatedReference3",
					  DisplayName = "Updated Ref#3/PO Number",
					  ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "UpdatedReference4",
					  DisplayName = "Updated Department Reference Description",
					  ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "RMANumber",
					  DisplayName = "RMA Number",
					  ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "RMAAmount",
					  DisplayName = "RMA Amount",
					  ColumnType = typeof(SqlMoney),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "OriginalRecipientAddressLine1",
					  DisplayName = "Original Recipient Address Line 1",
					  ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "OriginalRecipientAddressLine2",
					  DisplayName = "Original Recipient Address Line 2",
					  ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "OriginalRecipientCity",
					  DisplayName = "Original Recipient City",
					  ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "OriginalRecipientState",
					  DisplayName = "Original Recipient State",
					  ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "OriginalRecipientZipCode",
					  DisplayName = "Original Recipient Zip Code",
					  ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "OriginalRecipientCountry",
					  DisplayName = "Original Recipient Country",
					  ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
					 // ZoneCode, like the charge-total columns, carries ALL. It is offered for
					 // every kind, unlike the address and reference columns around it.
					 flatChargesTable.AddColumn(new DataViewColumn()
					{
						UserColumn = true,
						SqlName = "ZoneCode",
						DisplayName = "Zone Code",
						ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.ALL
					});
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "EntryDate",
					  DisplayName = "Entry Date",
					  ColumnType = typeof(SqlDateTime),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "EntryNumber",
					  DisplayName = "Entry Number",
					  ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "CustomsValue",
					  DisplayName = "Customs Value",
					  ColumnType = typeof(SqlMoney),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "CustomsValueCurrencyCode",
					  DisplayName = "Customs Value Currency Code",
					  ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "DeclaredValue",
					  DisplayName = "Declared Value",
					  ColumnType = typeof(SqlMoney),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "DeclaredValueCurrencyCode",
					  DisplayName = "Declared Value Currency Code",
					  ColumnType = typeof(SqlString),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "CurrencyConversionDate",
					  DisplayName = "Currency Conversion Date",
					  ColumnType = typeof(SqlDateTime),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  // This is the only SqlDecimal column. It gets no special treatment: filters and
				  // grouping handle it like any non-date column, through the value's SQL text and
				  // CAST AS VARCHAR.
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "CurrencyConversionRate",
					  DisplayName = "Currency Conversion Rate",
					  ColumnType = typeof(SqlDecimal),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  // Because UserColumn is false, only the earlier Multiweight Number entry appears
				  // in UserColumns. Columns and AllColumns list both entries.
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = false,
					  SqlName = "MultiweightId",
					  DisplayName = "Multiweight ID",
					  ColumnType = typeof(SqlInt32),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "AddressCorrectionDiscountAmount",
					  DisplayName = "Address Correction Discount Amount",
					  ColumnType = typeof(SqlMoney),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "AddressCorrectionGrossAmount",
					  DisplayName = "Address Correction Gross Amount",
					  ColumnType = typeof(SqlMoney),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "FuelSurcharge",
						 DisplayName = "Fuel Surcharge",
						 ColumnType = typeof(SqlMoney),
						 CompanyFlag = ColumnCompanyFlag.ALL
					 });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "SalesTax",
					  DisplayName = "SalesTax",
					  ColumnType = typeof(SqlMoney),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
				  });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "RecipientNetCharge",
						 DisplayName = "Recipient Net Charge",
						 ColumnType = typeof(SqlMoney),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "ShipperNetCharge",
						 DisplayName = "Shipper Net Charge",
						 ColumnType = typeof(SqlMoney),
						 CompanyFlag = ColumnCompanyFlag.ALL
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "ThirdPartyNetCharge",
						 DisplayName = "Third Party Net Charge",
						 ColumnType = typeof(SqlMoney),
							  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_EXPRESSGROUND |
								  ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "OtherCharges",
						 DisplayName = "Other Charges",
						 ColumnType = typeof(SqlMoney),
						 CompanyFlag = ColumnCompanyFlag.ALL
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "TotalCharges",
						 DisplayName = "Total Charges",
						 ColumnType = typeof(SqlMoney),
						 CompanyFlag = ColumnCompanyFlag.ALL
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "TotalDiscount",
						 DisplayName = "Total Discount",
						 ColumnType = typeof(SqlMoney),
						 CompanyFlag = ColumnCompanyFlag.ALL
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "Surcharges",
						 DisplayName = "Surcharges",
						 ColumnType = typeof(SqlMoney),
						 CompanyFlag = ColumnCompanyFlag.ALL
					 });
					 // SPECIAL_CHARGES_COLUMNS is not a real column. BuildTableSqlStatement and
					 // RunGroupingQuery test for this SqlName and replace it with one bracketed
					 // column per distinct ChargeCodes.ChargeCode found for the report's rows. Its
					 // display name, Charges (Columns), is kept out of summedFieldsOrder, and the
					 // codes take its place there.
					 flatChargesTable.AddColumn(new DataViewColumn()
													   {
														   UserColumn = true,
														   SqlName = "SPECIAL_CHARGES_COLUMNS",
														   DisplayName = "Charges (Columns)",
														   ColumnType = typeof(SqlMoney),
														   CompanyFlag = ColumnCompanyFlag.ALL
													   });
					 // DownloadDate starts a run of columns flagged only with FBO_SMARTPOST and
					 // EDI_SMARTPOST. Being SqlDateTime, it follows the date rules for grouping
					 // and for NULL_DATETIME filters.
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "DownloadDate",
						 DisplayName = "Download Date",
						 ColumnType = typeof(SqlDateTime),
						 CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							 ColumnCompanyFlag.EDI_SMARTPOST
					 });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "BillingGroupId",
					  DisplayName = "Billing Group Id",
					  ColumnType = typeof(SqlString),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				 // Despite its total-like name, this column is typed SqlString. As a grouping
				 // field it goes through CAST AS VARCHAR, not the date conversion.
				 flatChargesTable.AddColumn(new DataViewColumn()
				 {
					 UserColumn = true,
					 SqlName = "TotalPackageBillingGroupId",
					 DisplayName = "Total Packages by Billing Group Id",
					 ColumnType = typeof(SqlString),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				 });
				 flatChargesTable.AddColumn(new DataViewColumn()
				 {
					 UserColumn = true,
					 SqlName = "TotalWeight",
					 DisplayName = "Total Weight",
					 ColumnType = typeof(SqlDouble),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				 });
				 flatChargesTable.AddColumn(new DataViewColumn()
				 {
					 UserColumn = true,
					 SqlName = "TotalWeightUnit",
					 DisplayName = "Total Weight Units",
					 ColumnType = typeof(SqlString),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				 });
				flatChargesTable.AddColumn(new DataViewColumn()
				{
					UserColumn = true,
					SqlName = "OriginalAmountDueBillingGroup",
					DisplayName = "Billing Group Net Charge",
					ColumnType = typeof(SqlMoney),
						CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							ColumnCompanyFlag.EDI_SMARTPOST
				});
					 flatChargesTable.AddColumn(new DataViewColumn()
				   {
					   UserColumn = true,
					   SqlName = "CurrentBalanceBillingGroup",
					   DisplayName = "Current Balance for Billing Group ID",
					   ColumnType = typeof(SqlMoney),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							ColumnCompanyFlag.EDI_SMARTPOST
				   });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "SortHub",
					  DisplayName = "Sort Hub",
					  ColumnType = typeof(SqlString),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "PackageIdNumber",
					  DisplayName = "Package Id Number",
					  ColumnType = typeof(SqlString),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "ServiceDescription",
					  DisplayName = "SmartPost Service",
					  ColumnType = typeof(SqlString),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "PackageReference",
					  DisplayName = "Package Reference",
					  ColumnType = typeof(SqlString),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "BillingGroupIdText",
					  DisplayName = "Billing Group Id Text",
					  ColumnType = typeof(SqlString),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
								ColumnCompanyFlag.EDI_SMARTPOST
				  });
					 // This column and EPDITransmissionId mix FBO_EXPRESSGROUND into the set of
					 // flags the nearby columns use.
					 flatChargesTable.AddColumn(new DataViewColumn()
				   {
					   UserColumn = true,
					   SqlName = "CustomerReferenceBillingGroupId",
					   DisplayName = "Customer Reference for Billing Group ID",
					   ColumnType = typeof(SqlString),
						  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
				   });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "EPDITransmissionId",
					  DisplayName = "EPDI Transmission ID",
					  ColumnType = typeof(SqlString),
						  CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.FBO_SMARTPOST | ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "EstimatedWeight",
					  DisplayName = "Estimated Weight",
					  ColumnType = typeof(SqlDouble),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "EstimatedWeightUnit",
					  DisplayName = "Estimated Weight Unit",
					  ColumnType = typeof(SqlString),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "PackageNetCharge",
					  DisplayName = "Package Net Charge",
					  ColumnType = typeof(SqlMoney),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "PostalClass",
					  DisplayName = "Postal Class",
					  ColumnType = typeof(SqlString),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "ProcessCategory",
					  DisplayName = "Process Category",
					  ColumnType = typeof(SqlString),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "PackageSize",
					  DisplayName = "Package Size",
					  ColumnType = typeof(SqlString),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "DeliveryConfirmation",
					  DisplayName = "Delivery Confirmation",
					  ColumnType = typeof(SqlString),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "PackageSortDate",
					  DisplayName = "Package Sort Date",
					  ColumnType = typeof(SqlDateTime),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "DestinationZipCode",
					  DisplayName = "Destination Zip Code",
					  ColumnType = typeof(SqlString),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "Duties",
					  DisplayName = "Duties",
					  ColumnType = typeof(SqlMoney),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "Excise",
					  DisplayName = "Excise",
					  ColumnType = typeof(SqlMoney),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "HST",
					  DisplayName = "HST",
					  ColumnType = typeof(SqlMoney),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "GST",
					  DisplayName = "GST",
					  ColumnType = typeof(SqlMoney),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				  });
				  flatChargesTable.AddColumn(new DataViewColumn()
				  {
					  UserColumn = true,
					  SqlName = "PST",
					  DisplayName = "PST",
					  ColumnType = typeof(SqlMoney),
						  CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST |
							  ColumnCompanyFlag.EDI_SMARTPOST
				  });
					 //Non-UserColumns used for Filter
					 flatChargesTable.AddColumn(new DataViewColumn()
				   {
					   UserColumn = false,
					   SqlName = "FileType",
					   DisplayName = "File Type",
					   ColumnType = typeof(SqlString),
						  CompanyFlag = ColumnCompanyFlag.ALL
				   });
					 
               //set primary key column
                    flatChargesTable.PrimaryKeyColumn = flatChargesTable.GetColumnBySqlName("FBODataId");

					 // Curr is added after PrimaryKeyColumn was assigned. The assignment only
					 // needs FBODataId to be present already, and later AddColumn calls still add
					 // to the same table.
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = false,
						 SqlName = "Curr",
						 DisplayName = "Currency Code",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI
					 });

					 // The dimension columns hold their values as SqlString, so a grouping on them
					 // uses CAST AS VARCHAR. They carry only the two EXPRESSGROUND flags.
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "DimLength",
						 DisplayName = "Dim Length",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "DimWidth",
						 DisplayName = "Dim Width",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "DimHeight",
						 DisplayName = "Dim Height",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "DimUnit",
						 DisplayName = "Dim Unit",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "DimDivisor",
						 DisplayName = "Dim Divisor",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND | ColumnCompanyFlag.EDI_EXPRESSGROUND
					 });
					 // FirstAttemptDateTime, RateScale and TotalInvoiceTransactions carry
					 // EDI_EXPRESSGROUND and no other flag.
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "FirstAttemptDateTime",
						 DisplayName = "First Attempt Date",
						 ColumnType = typeof(SqlDateTime),
						 CompanyFlag = ColumnCompanyFlag.EDI_EXPRESSGROUND
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "RateScale",
						 DisplayName = "Rate Scale",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_EXPRESSGROUND
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "TotalInvoiceTransactions",
						 DisplayName = "Total Invoice Transactions",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_EXPRESSGROUND
					 });
					 // From GSANum onward, a long run of columns carries EDI_SMARTPOST alone. The
					 // exception is the alternate-recipient address group, which adds
					 // FBO_EXPRESSGROUND.
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "GSANum",
						 DisplayName = "GSA Contract Number",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "InvCompCd",
						 DisplayName = "Invoice Composition Code",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "BillContact",
						 DisplayName = "Bill To Contact",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "BillCompany",
						 DisplayName = "Bill To Company",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "BillAddress1",
						 DisplayName = "Bill To Address Line 1",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "BillAddress2",
						 DisplayName = "Bill To Address Line 2",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "BillCity",
						 DisplayName = "Bill To City",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "BillSt",
						 DisplayName = "Bill To State",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "BillPostal",
						 DisplayName = "Bill To Postal",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "GSTHSTNum",
						 DisplayName = "GST/HST Number",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "QSTNum",
						 DisplayName = "QST Number",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "VATNum",
						 DisplayName = "EU VAT Number",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "PriraVikVAT",
						 DisplayName = "PriraVik VAT",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "ShipperAccount",
						 DisplayName = "Shipper Account Number",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "RecipientAccount",
						 DisplayName = "Recipient Account Number",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "OriginalRecipientName",
						 DisplayName = "Original Recipient Name",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "OriginalCompanyName",
						 DisplayName = "Original Company Name",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "AltPickupName",
						 DisplayName = "Alt Pickup Name",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "AltCompanyName",
						 DisplayName = "Alt Recipient Company Name",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 // The alternate-recipient address group includes ST5, Postal5 and Cntry5,
					 // whose display names say what they hold. The whole group carries
					 // FBO_EXPRESSGROUND together with EDI_SMARTPOST.
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "AltRecipAdr1",
						 DisplayName = "Alt Recipient Address 1",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
							 ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "AltRecipAdr2",
						 DisplayName = "Alt Recipient Address 2",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
							 ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "AltCity",
						 DisplayName = "Alt Recipient City",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
							 ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "ST5",
						 DisplayName = "Alt Recipient State",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
							 ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "Postal5",
						 DisplayName = "Alt Recipient Zipcode",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
							 ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "Cntry5",
						 DisplayName = "Alt Recipient Country",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
							 ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "Source",
						 DisplayName = "Billing Source",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "Commerce",
						 DisplayName = "Commerce Type",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "PreRate",
						 DisplayName = "Pre-rate",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "MsgCd2",
						 DisplayName = "Tracking ID Message Code 2",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "MsgCd3",
						 DisplayName = "Tracking ID Message Code 3",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "MsgCd4",
						 DisplayName = "Tracking ID Message Code 4",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "MsgCd5",
						 DisplayName = "Tracking ID Message Code 5",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "ZoneJump",
						 DisplayName = "Zone Jump Postal Code",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "CrossRefNo",
						 DisplayName = "Cross Ref Tracking Number",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "MasterIDNo",
						 DisplayName = "Master Tracking Number",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "OrigID",
						 DisplayName = "Origin ID",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "GSADefWtFlag",
						 DisplayName = "GSA Default Weight Flag",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "GroundTrackingNumber",
						 DisplayName = "Ground Tracking Number",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "RevThresCurr",
						 DisplayName = "Revenue Threshold Currency Code",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "FRWaiver",
						 DisplayName = "France Duty/Tax Waiver",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "IntlGroundShipNo",
						 DisplayName = "International Ground Shipment Number",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "Curr2",
						 DisplayName = "Billing Currency",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "Count",
						 DisplayName = "Billing Currency",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "NonTransSvc",
						 DisplayName = "Non-Transportation Service",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "Quantity",
						 DisplayName = "Quantity",
						 ColumnType = typeof(SqlInt32),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "Purchaser",
						 DisplayName = "Purchaser",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "PurchasedFrom",
						 DisplayName = "Purchaser Company Name",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "PurchaseAdr1",
						 DisplayName = "Purchaser Address Line 1",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "PurchaseAdr2",
						 DisplayName = "Purchaser Address Line 2",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "PurchaseCity",
						 DisplayName = "Purchaser City",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 // ST4, Postal4 and Cntry4 belong to the purchaser address group and are used
					 // here under those SqlNames, as the table holds them.
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "ST4",
						 DisplayName = "Purchaser State",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "Postal4",
						 DisplayName = "Purchaser ZipCode",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "Cntry4",
						 DisplayName = "Purchaser Country",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "ITNNo",
						 DisplayName = "International Number",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "SubClass",
						 DisplayName = "Subclass Postal",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "EFlag",
						 DisplayName = "Expected Flag",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "PFlag",
						 DisplayName = "Physical Flag",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "Size",
						 DisplayName = "Parcel Size",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 // SortDate holds a date as SqlString. It therefore gets neither the CONVERT
					 // style 101 rendering nor the NULL_DATETIME filter skip that SqlDateTime
					 // columns get.
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "SortDate",
						 DisplayName = "Parcel Sort Date",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "PRef",
						 DisplayName = "Parcel Reference",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "SortCd",
						 DisplayName = "Destination Sort Code",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "CustRefID",
						 DisplayName = "Customer Reference Manifest ID",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "CustParcelID",
						 DisplayName = "Customer Parcel ID",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "CkRefNo",
						 DisplayName = "Control Check Reference Number",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "Resolution",
						 DisplayName = "Resolution Code",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "ReasonCode",
						 DisplayName = "Reason Code",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "RequestAmt",
						 DisplayName = "Requested Adjustment Amount",
						 ColumnType = typeof(SqlMoney),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "AmtDue",
						 DisplayName = "Amount Due",
						 ColumnType = typeof(SqlMoney),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "AmtAdjusted",
						 DisplayName = "Actual Amount Adjusted",
						 ColumnType = typeof(SqlMoney),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "OrigAdjCode",
						 DisplayName = "Original Adjusted Amount",
						 ColumnType = typeof(SqlMoney),
						 CompanyFlag = ColumnCompanyFlag.EDI_SMARTPOST
					 });
					 // CostAllocation starts a short run of columns carrying FBO_EXPRESSGROUND
					 // alone. RatedMethod, which follows, also adds EDI_EXPRESSGROUND.
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "CostAllocation",
						 DisplayName = "Cost Allocation",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "CrossRefTrackingIDPrefix",
						 DisplayName = "Cross Ref Tracking ID Prefix",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "CrossRefTrackingID",
						 DisplayName = "Cross Ref Tracking ID",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "TDMasterTrackingID",
						 DisplayName = "TD Master Tracking ID",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "ServicePacking",
						 DisplayName = "Service Packaging",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "ShipmentNotes",
						 DisplayName = "Shipment Notes",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND
					 });
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "RatedMethod",
						 DisplayName = "Rated Method",
						 ColumnType = typeof(SqlString),
						 CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND |
							 ColumnCompanyFlag.EDI_EXPRESSGROUND
					 });
					 // TenderedDate is the last column added. As a SqlDateTime it follows the same
					 // grouping and filter rules as the other date columns.
					 flatChargesTable.AddColumn(new DataViewColumn()
					 {
						 UserColumn = true,
						 SqlName = "TenderedDate",
						 DisplayName = "Tendered Date",
						 ColumnType = typeof(SqlDateTime),
						 CompanyFlag = ColumnCompanyFlag.FBO_EXPRESSGROUND
					 });



			  // The table list is built only after every column has been added, with the flat
			  // table at index 0, which is the table RootTable returns.
			  Tables = new List<DataViewTable>();
             Tables.Add(flatChargesTable);
        }

        /// <summary>
        /// Gets the display name of this DataView
        /// </summary>
        public string DisplayName
        {
            // The private setter means only the constructor names the view.
            get;
            private set;
        }

        /// <summary>
        /// Gets the tables contained in this DataView
        /// </summary>
        public IList<DataViewTable> Tables
        {
            get;
            // The setter is public, so a caller can replace the list Init built. RootTable,
            // Columns, SearchForTable and the two column lookups all read whichever list is
            // current.
            set;
        }

        /// <summary>
        /// Gets the root table of this IDataView
        /// </summary>
        public DataViewTable RootTable
        {
            get
            {
                // The first entry is taken as the root without any check. An empty Tables list
                // makes this indexer throw ArgumentOutOfRangeException.
                return Tables[0];
            }
        }

        /// <summary>
        /// Gets all columns available in this DataView
        /// </summary>
        public IList<DataViewColumn> Columns
        {
            get
            {
                // Every call hands out the same list object: it is created on the first read, then
                // cleared and refilled on each later read. A list a caller kept from an earlier
                // call therefore changes when Columns is read again. UserColumns and AllColumns
                // return new lists built from it.
                if(this.columnList == null)
                {
                    columnList = new List<DataViewColumn>();
                }
                else
                {
                    columnList.Clear();
                }
                
                // Only tables held directly in Tables are gathered. Tables reached through
                // ChildTables add no columns here.
                foreach(DataViewTable dt in Tables)
                {
                    columnList.AddRange(GatherColumns(dt));                                            
                }
                return columnList;
            }
        }

        /// <summary>
        /// Gets all the columns for this table
        /// </summary>
        /// <param name="table">Table to gather columns from</param>
        /// <returns>List of DataViewColumn</returns>
        private List<DataViewColumn> GatherColumns(DataViewTable table)
        {
            // A new list holding the table's columns is returned, so the AddRange into columnList
            // copies the entries rather than keeping a reference to the table's own collection.
            List<DataViewColumn> myColumns = new List<DataViewColumn>();
            myColumns.AddRange(table.Columns);
            return myColumns;

        }

        /// <summary>
        /// Returns one result set per grouping depth. For each k, groupings[k] and results[k] hold
        /// the rows of the k-th set: each row's string[] has k group values, and its float[]
        /// follows summedFieldsOrder. For example, with group fields AccountNumber then InvoiceDate
        /// and one summed NetChargeAmount, three statements run: a grand total, totals per account,
        /// and totals per account and date. groupings[0] rows are empty arrays, groupings[1] rows
        /// hold one value and groupings[2] rows hold two.
        /// </summary>
        public void RunGroupingQuery(Report report, Connection conn, out List<List<string[]>> groupings, out List<List<float[]>> results, out List<string> summedFieldsOrder)
        {
            //get the grouping fields
            List<DisplayField> sumFields = new List<DisplayField>();
            List<DisplayField> groupFields = new List<DisplayField>();

            foreach (DisplayField field in report.DisplayFields)
            {
                // Only flat-table fields marked Sum are totalled. The ParentTable check keeps
                // columns of any other table out of the SUM list, whereas the grouping test below
                // accepts fields of any table.
                if (field.Sum && field.Column.ParentTable.SqlName == "FBODataFlatCharges")
                {
                    sumFields.Add(field);
                }
                
                // Either direction marks a grouping field. The direction is not used again in this
                // method, and the ORDER BY built below carries none.
                if ((field.Group == SortTypes.ASC) ||
                    (field.Group == SortTypes.DSC))
                {

                    groupFields.Add(field);
                }
            }

            // Sorting by DisplayOrder fixes the order of the SUM columns in every statement.
            // summedFieldsOrder must follow the same order for the float arrays to line up with
            // it.
            sumFields.Sort(
                delegate(DisplayField a, DisplayField b)
                {
                    return a.DisplayOrder.CompareTo(b.DisplayOrder);
                });

            summedFieldsOrder = new List<string>();
            foreach (DisplayField df in sumFields)
            {
                // The charge pseudo column is left out of the names here. Its place is filled
                // later by the actual charge codes, inserted at the index the field holds in
                // sumFields.
                if (df.Column.DisplayName != "Charges (Columns)")
                {
                    summedFieldsOrder.Add(df.Column.DisplayName);
                }
            }

            // Sorting by GroupOrder makes each depth a prefix of the next: depth n groups by the
            // first n group fields in this order.
            groupFields.Sort(
                delegate(DisplayField a, DisplayField b)
                {
                    return a.GroupOrder.CompareTo(b.GroupOrder);
                });
             
            // With nothing to sum, no query is sent. summedFieldsOrder was already assigned an
            // empty list above, so every out parameter is set on this path.
            if (sumFields.Count < 1)
            {
                //nothing to report on
                groupings = new List<List<string[]>>();
                results = new List<List<float[]>>();
                return;
            }

            List<string> query = new List<string>();

            /*
             * construct our massive sql statements that will give us the sums we desire
             * for our data
             */

            StringBuilder qBuilder;

            string chargeCodeSql;
            List<string> chargeCodes;
            SqlDataReader reader;
            int ii;

            // i starts at -1 so that the first statement has no grouping and yields the grand
            // total. When i equals k, the statement groups by groupFields[0] through
            // groupFields[k]. Two group fields therefore give three statements, for i equal to -1,
            // 0 and 1.
            for (int i = -1; i < groupFields.Count; i++)
            {
                qBuilder = new StringBuilder();
                qBuilder.Append("SELECT ");

                //construct the grouping fields
                for (ii = 0; ii <= i; ii++)
                {

                    // A date grouping value is converted with style 101 into month/day/year text,
                    // so the reader receives it as a plain date string with no time part.
                    if (groupFields[ii].Column.ColumnType == typeof(SqlDateTime))
                    {
                        qBuilder.Append("CONVERT( VARCHAR, ");
                        qBuilder.Append(groupFields[ii].Column.SqlName);
                        qBuilder.Append(", 101)");
                        qBuilder.Append(", ");
                    }
                    else
                    {
                        // Every other grouping value is cast to VARCHAR, so the reader below can
                        // turn all group columns into strings the same way.
                        qBuilder.Append("CAST( ");
                        qBuilder.Append(groupFields[ii].Column.SqlName);
                        qBuilder.Append(" AS VARCHAR)");
                        qBuilder.Append(", ");
                    }
                }

                foreach (DisplayField df in sumFields)
                {
                    // The distinct-code lookup sits inside the depth loop. It is therefore sent
                    // once per grouping depth, each time with the same query text built from the
                    // report's WHERE clause.
                    if (df.Column.SqlName == "SPECIAL_CHARGES_COLUMNS")
                    {
                        // gatherColumns() treats any distinct charge code as a column; the sums are
                        // over the whole report, so every charge code of the whole report gets a sum
                        // and each page's charge columns find their total by name
                        chargeCodeSql = @"SELECT DISTINCT ChargeCodes.ChargeCode
FROM FBODataFlatCharges LEFT OUTER JOIN ChargeCodes ON FBODataFlatCharges.FBODataId = ChargeCodes.FBODataId
WHERE FBODataFlatCharges.FBODataId IN
( 
SELECT FBODataFlatCharges.FBODataId 
FROM FBODataFlatCharges " + BuildWhereStatement(report) + ")";
                        chargeCodes = new List<string>();
                        // The using block disposes the reader before the SUM text is assembled.
                        // The connection is then free when the batch runs later.
                        using (reader = conn.ExecuteReader(chargeCodeSql))
                        {
                            while (reader.Read())
                            {
                                // The as cast turns a NULL code, which the reader returns as
                                // DBNull, into null.
                                chargeCodes.Add(reader[0] as string);
                            }
                        }

                        // now re-use groupFields loop code
                        List<string> chargeCodeNames = new List<string>();
                        foreach (string chargeCode in chargeCodes)
                        {
                            // A flat row with no matching ChargeCodes row comes back from the LEFT
                            // OUTER JOIN with a NULL code, which the cast above has turned into
                            // null.
                            if (chargeCode == null)
                                continue; // skip nulls - should not be any
                            // Each code is summed as a column of FBODataFlatCharges named after
                            // the code. ] is doubled inside the brackets and ' is doubled inside
                            // the quoted alias. For example, a code written A]B becomes
                            // SUM(ISNULL([A]]B], 0.0)) AS 'A]B'.
                            qBuilder.Append("SUM(ISNULL([");
                            qBuilder.Append(chargeCode.Replace("]", "]]"));
                            qBuilder.Append("], 0.0)) AS '");
                            qBuilder.Append(chargeCode.Replace("'", "''"));
                            qBuilder.Append("', ");
                            chargeCodeNames.Add(chargeCode);
                        }
                        // The names are inserted only on the first pass, so they are not repeated
                        // at each depth. If sumFields holds NetChargeAmount, the charge field and
                        // FuelSurcharge, the list before this step holds the two display names.
                        // Inserting codes X and Y at index 1 gives the net charge name, X, Y, then
                        // the fuel surcharge name, which matches the column order of the SELECT.
                        if (i == -1)
                        {
                            summedFieldsOrder.InsertRange(sumFields.IndexOf(df), chargeCodeNames);
                        }
                    }
                    else
                    {
                        // Ordinary fields are summed with NULL counted as zero. The alias drops
                        // any brackets from the name and adds _SUM, so NetChargeAmount becomes
                        // [NetChargeAmount_SUM]. The reader below reads columns by position, not
                        // by alias.
                        qBuilder.Append("SUM(ISNULL(");
                        qBuilder.Append(df.Column.SqlName);
                        qBuilder.Append(", 0.0)) AS ");
                        qBuilder.Append("[");
                        qBuilder.Append(df.Column.SqlName.Replace("[", "").Replace("]", ""));
                        qBuilder.Append("_SUM");
                        qBuilder.Append("]");
                        qBuilder.Append(", ");
                    }
                }

                // The text equals "SELECT " only when nothing followed it. That needs i to be -1
                // and every sum field to be the charge field with no non-null codes found. No
                // statement is added for that pass.
                if (qBuilder.ToString() == "SELECT ")
                {
                    //a field was marked on sort but not SUM should not happen
                    //just discard at this point:  causes problems with XSLT
                    continue;
                }

                //remove last ", " 
                qBuilder.Remove(qBuilder.Length - 2, 1);

                // The Remove just above drops the comma of the final ", " and keeps its space. The
                // FROM names only FBODataFlatCharges, with no joins, so the summed and grouped
                // columns are taken from that table.
                qBuilder.AppendLine();
                qBuilder.AppendLine("FROM FBODataFlatCharges");

                // BuildWhereStatement returns either an empty string or a WHERE clause whose last
                // condition ends with a line break. GROUP BY can therefore follow it directly.
                qBuilder.Append(BuildWhereStatement(report));


                //determine group by fields if necessary
                if (i > -1)
                {
                    // GROUP BY lists the raw columns while the select list shows their CAST or
                    // CONVERT forms. SQL Server accepts an expression over a grouped column in the
                    // select list.
                    qBuilder.Append("GROUP BY ");

                    //construct the grouping fields
                    for (ii = 0; ii <= i; ii++)
                    {
                        qBuilder.Append(groupFields[ii].Column.SqlName);
                        qBuilder.Append(", ");
                    }

                    //remove last ", " 
                    qBuilder.Remove(qBuilder.Length - 2, 2);
                    qBuilder.AppendLine();

                    // ORDER BY repeats the same raw columns with no direction, so each depth's
                    // rows come back in ascending order of its group columns.
                    qBuilder.Append("ORDER BY ");

                    //construct the grouping fields
                    for (ii = 0; ii <= i; ii++)
                    {
                        qBuilder.Append(groupFields[ii].Column.SqlName);
                        qBuilder.Append(", ");
                    }

                    //remove last ", " 
                    qBuilder.Remove(qBuilder.Length - 2, 2);
                    // Each statement ends with a semicolon, because all statements are joined into
                    // one batch and read back as consecutive result sets.
                    qBuilder.AppendLine(";");


                }
                else
                {
                    qBuilder.AppendLine(";");
                }
                // query only gets statements that passed the empty-select check above, in depth
                // order from the ungrouped total upward.
                query.Add(qBuilder.ToString());

            }

            // The statements are concatenated into a single command text, so one ExecuteReader
            // call returns every depth.
            StringBuilder completeQuery = new StringBuilder();
            foreach (string s in query)
            {
                completeQuery.Append(s);
            }

            string completeQueryAsString = completeQuery.ToString();

            groupings = new List<List<string[]>>();
            results = new List<List<float[]>>();

            // The text is empty only when every pass was dropped. groupings and results are then
            // returned empty.
            if (completeQueryAsString.Length == 0)
            {
                return;
            }

            // The using block disposes the reader after the last result set has been consumed.
            using (SqlDataReader rdr = conn.ExecuteReader(completeQueryAsString))
            {

                // grouping counts the result sets read so far. It also gives the number of leading
                // group columns in the current set, since depth k starts with k group values.
                int grouping = 0;

                do
                {
                    List<string[]> thisGrouping = new List<string[]>();
                    List<float[]> thisResults = new List<float[]>();

                    while (rdr.Read())
                    {
                        // group has one slot per leading group column. result has one slot per
                        // summedFieldsOrder entry, and slots without a matching column stay 0.
                        string[] group = new string[grouping];
                        float[] result = new float[summedFieldsOrder.Count];

                        for (int i = 0; i < grouping; i++)
                        {
                            // A NULL group value arrives as DBNull, whose ToString gives an empty
                            // string, so the stored group value is empty.
                            group[i] = (rdr[i] != null) ? rdr[i].ToString() : "";
                        }

                        // Sum columns begin right after the group columns. Column grouping + j
                        // fills result slot j.
                        for (int i = grouping; (i < (grouping + summedFieldsOrder.Count)); i++)
                        {
                            // The loop stops at the reader's last column, so a summedFieldsOrder
                            // longer than the row leaves the remaining slots at zero.
                            if (i > (rdr.FieldCount - 1))
                            {
                                break;
                            }

                            float tmpResult = 0f;

                            // A NULL sum stays 0, although the ISNULL wrapping means a grouped row
                            // normally carries a value. An ungrouped SUM over zero matching rows
                            // is NULL and lands here.
                            if (!(rdr[i] is DBNull))
                            {
                                // Convert.ToSingle narrows money and decimal sums to float, so for
                                // example a total above about 16.7 million can no longer hold
                                // exact cents.
                                tmpResult = Convert.ToSingle(rdr[i]);
                            }

                            result[i - grouping] = tmpResult;
                        }

                        thisGrouping.Add(group);
                        thisResults.Add(result);
                    }

                    // Each result set adds one entry to both lists, even when it has no rows, so
                    // indexes stay aligned with the depth.
                    groupings.Add(thisGrouping);
                    results.Add(thisResults);

                    grouping++;

                } while (rdr.NextResult());
            }


            return;
        }


        /// <summary>
        /// Returns the number of rows matched by the report's FROM and WHERE without paging, or -1
        /// when no count was obtained. Any exception raised while building or running the count is
        /// caught, and the count last stored is returned.
        /// </summary>
        public int RunCountForReport(Report report, Connection fftConn)
        {
            //master where's and froms
            //master select statement
            //child select statement
            //datarelations between parent and child
            int? fftCount = -1;

            try
            {
                // Tables named by display fields or by filter parameters are all counted, so a
                // table used only in a filter still shapes the FROM.
                List<DataViewTable> tablesUsed = DetermineTablesUsed(report);

                foreach (DataViewTable table in tablesUsed)
                {
                    string masterFROMWHERESmt;
                    // limit false skips the ROW_NUMBER wrapper, so the count covers every matching
                    // row, not one page. The table argument is not used on this path.
                    masterFROMWHERESmt = BuildMasterFROMWHEREStatement(report, table, false);

                    // The same FROM and WHERE text is built for each table, and only the counted
                    // key changes. When several tables are used, the last table's count is the one
                    // returned.
                    string countStatement = BuildMasterCountSqlStatement(table, masterFROMWHERESmt);

                    // A separate SqlConnection is opened from the connection string, so the state
                    // of the caller's Connection is left alone. The using blocks close it again
                    // after each count.
                    using (SqlConnection c = new SqlConnection(fftConn.ConnectionString))
                    using (SqlCommand com = new SqlCommand(countStatement, c))
                    {
                        c.Open();
                        // COUNT returns an int, which the as cast keeps. A null or a result of any
                        // other type becomes null and leads to -1 below.
                        fftCount = com.ExecuteScalar() as int?;
                    }
                }
            }
            catch
            {

            }
            // A count of -1 left from the initial value or a null from the cast both end as -1
            // here.
            if (!fftCount.HasValue)
            {
                return -1;
            }
            return fftCount.Value;
        }
        /// <summary>
        /// Runs the report specified, gathering the data from the database Conn and resulting
        /// with a report serviceable data table
        /// </summary>
        /// <param name="report">Report to generate</param>
        /// <param name="Conn">Connection to query.  This method does not change the state of the connection.</param>
        /// <returns>DataTable populated with report specified</returns>
        public DataTable RunReport(Report report, Connection Conn)
        {
            // A report with no display fields returns an empty DataTable without touching the
            // database.
            if (report.DisplayFields.Count == 0)
            {
                return new DataTable();
            }

                //master where's and froms
                //master select statement
                //child select statement
                //datarelations between parent and child
                DataSet ds = new DataSet();

                // Filter-only tables are included here, so each of them also gets its own query
                // and DataTable in the DataSet.
                List<DataViewTable> tablesUsed = DetermineTablesUsed(report);
                foreach (DataViewTable table in tablesUsed)
                {
                    // TOTALROWS is filled only while it is below 1, so a later page of the same
                    // report reuses the stored count. A stored count of -1 or 0 triggers a new
                    // count each time.
                    if (report.TOTALROWS < 1)
                    {
                        report.TOTALROWS = RunCountForReport(report, Conn);
                    }

                    string masterFROMWHEREStatement, masterSelectStatement, tableSqlStatement;
                    // int.MaxValue in MAXRECORDS means no paging. Any other value turns on the
                    // ROW_NUMBER wrapper in BuildMasterFROMWHEREStatement and the TOP clause in
                    // BuildMasterSqlStatement.
                    bool limit = report.MAXRECORDS != int.MaxValue;
                    masterFROMWHEREStatement = BuildMasterFROMWHEREStatement(report, table, limit);
                    
                    // The master statement selects only keys: MyUniqueIdentifier from the paged
                    // wrapper, or the table's own primary key when not paging.
                    // BuildTableSqlStatement then places it inside an IN list.
                    masterSelectStatement       = BuildMasterSqlStatement(table, masterFROMWHEREStatement, report.MAXRECORDS, limit);
                    tableSqlStatement           = BuildTableSqlStatement(Conn, table, report.DisplayFields, masterSelectStatement);
                    DataTable dt = Conn.ExecuteDataTable(tableSqlStatement);
                    // Naming each DataTable after the table's SqlName lets BuildDataRelations and
                    // the root lookup below find it by name.
                    dt.TableName = table.SqlName;

                    ds.Tables.Add(dt);
                }

                // Relations are built only between tables that show fields, not tables used only
                // in filters.
                List<DataViewTable> tablesUsedForDisplay = DetermineTablesUsedForDisplay(report);
                IList<DataRelation> dRelations = BuildDataRelations(tablesUsedForDisplay, ds);
                foreach (DataRelation dr in dRelations)
                {
                    ds.Relations.Add(dr);
                }

                // The first root table decides which DataTable is returned. Related child tables
                // remain reachable through the DataSet relations.
                List<DataViewTable> rootTables = DetermineRootTables(tablesUsedForDisplay);

                //return the root table for the report
                int i = 0;
                // The loop compares every DataTable's name with the SqlName of the first root and
                // stops at the first match. ret stays null if no table carries that name.
                DataTable ret = null;
                foreach (DataTable dt in ds.Tables)
                {
                    if (dt.TableName.Equals(rootTables[i].SqlName))
                    {
                        ret = dt;
                        break;
                    }
                }

                return ret;
        }

        /// <summary>
        /// Builds a relation from each table in the list to each of its ChildTables, when the
        /// child's DataTable exists in the DataSet and the child is also in the list. It then
        /// recurses with the table's own ChildTables as the new list, so at deeper levels the
        /// membership test runs against that child list.
        /// </summary>
        private IList<DataRelation> BuildDataRelations(IList<DataViewTable> Tables, DataSet DataSet)
        {
            List<DataRelation> dList = new List<DataRelation>();
            foreach (DataViewTable table in Tables)
            {
                //build relations to child tables
                foreach (DataViewTable child in table.ChildTables)
                {
                    // The DataSet indexer returns null for a table that was never queried, so a
                    // child with no DataTable is skipped instead of throwing.
                    if (DataSet.Tables[child.SqlName] != null &&
                        Tables.Contains(child))
                    {
                        // Columns[name] returns null for a column that was not selected. The
                        // parent's ParentJOINColumn and the child's JOINColumn must therefore be
                        // among the columns BuildTableSqlStatement put into each DataTable.
                        DataColumn parC = DataSet.Tables[table.SqlName].Columns[child.ParentJOINColumn.SqlName];
                        DataColumn joinC = DataSet.Tables[child.SqlName].Columns[child.JOINColumn.SqlName];
                        // The relation is named by joining the parent and child SqlNames with
                        // "to", so each parent-child pair gets one distinct name.
                        DataRelation dRel = new DataRelation(table.SqlName + "to" + child.SqlName, parC, joinC);
                        dList.Add(dRel);
                    }
                }

                //build the relations for the child tables
                foreach (DataRelation d in BuildDataRelations(table.ChildTables, DataSet))
                {
                    // Relations found deeper in the tree are added to the same flat list, which
                    // RunReport adds to the DataSet one by one.
                    dList.Add(d);
                }

            }
            return dList;
        }

        /// <summary>
        /// Builds the FROM and WHERE part shared by the count and the key selection. With limit set
        /// and a table given, the rows are numbered with ROW_NUMBER in a derived table MyResults,
        /// which exposes the table's key as MyUniqueIdentifier. Without them, the plain FROM and
        /// WHERE text is returned.
        /// </summary>
        public string BuildMasterFROMWHEREStatement(Report report, DataViewTable table, bool limit)
        {
            StringBuilder masterFROMWHEREStmt = new StringBuilder();
            // A null table falls back to the unpaged text even when limit is true, because the
            // numbered form needs the table's primary key.
            if (limit && table != null)
            {
                StringBuilder sortStatement = new StringBuilder();
                List<DisplayField> sortedByFields = new List<DisplayField>();

                foreach (DisplayField field in report.DisplayFields)
                {
                    // Only flat-table fields can set the row order, so sorting on any other table
                    // is ignored when numbering rows.
                    if (field.Column.ParentTable.SqlName == "FBODataFlatCharges")
                    {
                        // int.MaxValue in GroupOrder and SortOrder means the field is neither
                        // grouped nor sorted. Setting either one brings the field into the ORDER
                        // BY.
                        if ((field.GroupOrder != int.MaxValue) ||
                           (field.SortOrder != int.MaxValue))
                        {
                            sortedByFields.Add(field);
                        }
                    }
                }

                // Grouped fields come first, then fields ordered by SortOrder. For example, A with
                // GroupOrder 1 and SortOrder int.MaxValue against B with GroupOrder int.MaxValue
                // and SortOrder 1 gives 1 minus int.MaxValue, a negative number, so A precedes B.
                sortedByFields.Sort(
                    delegate(DisplayField a, DisplayField b)
                    {
                        int ret = a.GroupOrder - b.GroupOrder;
                        if (ret == 0)
                        {
                            return a.SortOrder - b.SortOrder;
                        }
                        return ret;
                    }
                );

                foreach (DisplayField field in sortedByFields)
                {
                    // DESC is used when either the grouping or the sort asks for DSC. Any other
                    // pair of values gives ASC.
                    if (field.Group == SortTypes.DSC ||
                    field.SortType == SortTypes.DSC)
                    {
                        sortStatement.Append(field.Column.SqlName + " DESC, ");
                    }
                    else
                    {
                        sortStatement.Append(field.Column.SqlName + " ASC, ");
                    }
                }

                // The trailing ", " is removed only when at least one field was written. Otherwise
                // the fixed default order is written instead.
                if (sortedByFields.Count > 0)
                {
                    sortStatement.Remove(sortStatement.Length - 2, 2);
                }
                else //default sort order
                {
                    // Without any sorted field, rows are numbered by account, invoice and then the
                    // key. The key keeps the numbering fixed for rows that share an account and
                    // invoice.
                    sortStatement.Append("FBODataFlatCharges.AccountNumber, FBODataFlatCharges.InvoiceNumber, FBODataFlatCharges.FBODataId");
                }

                masterFROMWHEREStmt.AppendLine("FROM ");
                masterFROMWHEREStmt.AppendLine("( ");
                // ROW_NUMBER assigns 1, 2, 3 and so on in the chosen order, and the key is aliased
                // MyUniqueIdentifier for BuildMasterSqlStatement to select.
                masterFROMWHEREStmt.AppendLine(string.Format("SELECT ROW_NUMBER() OVER (ORDER BY {0}) AS RowNumber, {1}.{2} AS MyUniqueIdentifier ", sortStatement, table.SqlName, table.PrimaryKeyColumn.SqlName));
                masterFROMWHEREStmt.AppendLine(BuildFromStatement(report));
                masterFROMWHEREStmt.AppendLine(BuildWhereStatement(report));
                masterFROMWHEREStmt.AppendLine(") ");
                // SKIP is the number of rows passed over. With SKIP 100 and MAXRECORDS 50, the TOP
                // clause added later keeps rows numbered 101 to 150. SKIP 0 keeps every row from
                // the first.
                masterFROMWHEREStmt.AppendFormat("AS MyResults WHERE RowNumber > {0} ORDER BY RowNumber", report.SKIP);

            }
            else
            {
                // The unpaged form is just the joined FROM and the WHERE built from the report's
                // filter groups.
                masterFROMWHEREStmt.AppendLine(BuildFromStatement(report));
                masterFROMWHEREStmt.AppendLine(BuildWhereStatement(report));
            }
            return masterFROMWHEREStmt.ToString();
        }
        /// <summary>
        /// Selects the table's key, its join column when it has a parent, and every display field
        /// belonging to this table. Rows are limited to keys returned by MasterSqlSmt. The charge
        /// pseudo field expands into one bracketed column per charge code found for those keys.
        /// </summary>
        private string BuildTableSqlStatement(Connection Conn, DataViewTable Table, IList<DisplayField> DisplayFields, string MasterSqlSmt)
        {
            StringBuilder statementBuilder = new StringBuilder();
            statementBuilder.Append("SELECT ");
            //get the distinct PK to connect the master table w/ child table with a JOIN
            statementBuilder.Append(Table.SqlName);
            statementBuilder.Append(".");
            statementBuilder.Append(Table.PrimaryKeyColumn.SqlName);
            statementBuilder.Append(",");

            // A child table also selects its JOINColumn, which BuildDataRelations needs to link
            // its rows to the parent's.
            if (Table.ParentTable != null) //get the distinct Relationship PK for the parent table.  The top table will not have one
            {
                statementBuilder.Append(Table.SqlName);
                statementBuilder.Append(".");
                statementBuilder.Append(Table.JOINColumn.SqlName);
                statementBuilder.Append(",");
            }

            //now add the display fields from the report
            foreach (DisplayField df in DisplayFields)
            {
                // Display fields of other tables are skipped, since each table gets its own
                // statement and DataTable.
                if (df.Column.ParentTable.SqlName.Equals(Table.SqlName))
                {
					// The charge pseudo field cannot be selected as it stands. It is replaced by
					// the distinct charge codes of the rows this page covers, each read as a
					// column of the table named after the code.
					if (df.Column.SqlName.Equals("SPECIAL_CHARGES_COLUMNS"))
					{
						//// first run a sql to get the column names, because this report will be columnized
						string sql = @"SELECT DISTINCT ChargeCodes.ChargeCode 
FROM FBODataFlatCharges LEFT OUTER JOIN ChargeCodes ON FBODataFlatCharges.FBODataId = ChargeCodes.FBODataId 
WHERE FBODataFlatCharges.FBODataId IN (" + MasterSqlSmt + ")";
						// Unlike RunGroupingQuery, this lookup uses the master key statement,
						// which already holds any TOP and ROW_NUMBER paging. Only the current
						// page's codes become columns.
						SqlDataReader masterRdr = Conn.ExecuteReader(sql);
						List<string> charge_codes = new List<string>();

						while (masterRdr.Read())
						{
							// Flat rows with no charge code give NULL through the LEFT OUTER JOIN,
							// and those rows are skipped.
							if (!masterRdr.IsDBNull(0))
								charge_codes.Add(masterRdr.GetString(0));
						}
						masterRdr.Close();
						// When no codes are found, the pseudo field adds no columns.
						if (charge_codes.Count > 0)
						{
							StringBuilder sb = new StringBuilder();
							foreach (string charge_code in charge_codes)
							{
								// Each code becomes a bracketed column of the table, with ]
								// doubled so the code stays one identifier. A code written A]B
								// becomes [A]]B].
								statementBuilder.Append(Table.SqlName);
								statementBuilder.Append(".[");
								statementBuilder.Append(charge_code.Replace("]", "]]"));
								statementBuilder.Append("],");
								sb.Append(string.Format("{0},", charge_code));
							}
							sb.Remove(sb.Length - 1, 1);
						}
					}
					else
					{
						// Ordinary display fields are written as table.column, each followed by a
						// comma. The key's comma written above means there is always a trailing
						// comma for the Remove below to drop.
						statementBuilder.Append(Table.SqlName);
						statementBuilder.Append(".");
						statementBuilder.Append(df.Column.SqlName);
						statementBuilder.Append(",");
					}
                }
            }

            //remove last comma
            statementBuilder.Remove(statementBuilder.Length - 1, 1);
            // The key filter below is the only WHERE. The report's filters were already applied
            // when MasterSqlSmt picked the keys.
            statementBuilder.AppendLine(" ");
            statementBuilder.AppendLine("FROM ");
            statementBuilder.Append(Table.SqlName);
            statementBuilder.AppendLine(" ");
            statementBuilder.Append("WHERE ");
            statementBuilder.Append(Table.SqlName);
            statementBuilder.Append(".");
            statementBuilder.Append(Table.PrimaryKeyColumn.SqlName);
            // No ORDER BY follows the IN list, so the sort used by ROW_NUMBER only decides which
            // keys fall in the page, not the row order of this result.
            statementBuilder.AppendLine(" IN ");
            statementBuilder.AppendLine("( ");
            // MasterSqlSmt must return exactly one column of key values for the IN list. Both
            // branches of BuildMasterSqlStatement return one.
            statementBuilder.Append(MasterSqlSmt);
            statementBuilder.AppendLine(") ");
            return statementBuilder.ToString();
        }

        /// <summary>
        /// COUNT on the key counts the rows produced by the FROM with its LEFT OUTER JOINs, so a
        /// flat row that matches several child rows is counted once per match.
        /// </summary>
        private string BuildMasterCountSqlStatement(DataViewTable Table, string MasterFROMWHERESmt)
        {
            StringBuilder statementBuilder = new StringBuilder();
            statementBuilder.Append("SELECT COUNT(");
            statementBuilder.Append(Table.SqlName);
            statementBuilder.Append(".");
            statementBuilder.Append(Table.PrimaryKeyColumn.SqlName);
            statementBuilder.AppendLine(")");
            statementBuilder.Append(MasterFROMWHERESmt);
            return statementBuilder.ToString();
        }

        /// <summary>
        /// Builds the key query placed inside IN by BuildTableSqlStatement. The branch has to match
        /// how the FROM and WHERE text was built.
        /// </summary>
        private string BuildMasterSqlStatement(DataViewTable Table, string MasterFROMWHERESmt, int maxrecords, bool limit)
        {
            // Both limit and a positive maxrecords are needed for TOP. Any other combination goes
            // to the second branch.
            if (limit && maxrecords > 0)
            {
                // TOP applies to MyUniqueIdentifier, the alias from the paged derived table, and
                // the ORDER BY RowNumber already inside that text makes TOP take rows in numbered
                // order.
                return string.Format("SELECT TOP {0} MyUniqueIdentifier {1}", maxrecords, Environment.NewLine + MasterFROMWHERESmt);
            }
            else
            {
                // The unpaged form selects the table's primary key directly, matching the plain
                // FROM and WHERE from BuildMasterFROMWHEREStatement.
                return string.Format("SELECT {0}.{1} {2}", Table.SqlName, Table.PrimaryKeyColumn.SqlName, Environment.NewLine + MasterFROMWHERESmt);
            }

        }

        /// <summary>
        /// Builds a SELECT list naming every display field as table.column, across all tables.
        /// </summary>
        private string BuildSelectStatement(Report Report)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ");
            int origLength = sb.Length;
            foreach (DisplayField df in Report.DisplayFields)
            {
                sb.Append(df.Column.ParentTable.SqlName);
                sb.Append(".");
                sb.Append(df.Column.SqlName);
                sb.Append(",");
            }

            int curLength = sb.Length;
            // The trailing comma is removed only when at least one field was written. With no
            // display fields, the result is "SELECT ".
            if (origLength != curLength)
            {
                sb.Remove(sb.Length - 1, 1);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Builds a FROM with one join tree per root table. Several roots are separated by commas,
        /// which SQL Server treats as a cross join of the trees.
        /// </summary>
        private string BuildFromStatement(Report Report)
        {
            List<DataViewTable> tablesUsed = DetermineTablesUsed(Report);
            List<DataViewTable> rootTables = DetermineRootTables(tablesUsed);

            StringBuilder sb = new StringBuilder();
            sb.Append("FROM ");
            // BuildFromStatementForTable walks each root's children, so every used table appears
            // exactly once under its root.
            foreach (DataViewTable root in rootTables)
            {
                sb.Append(BuildFromStatementForTable(root, tablesUsed));
                sb.Append(",");
            }

            // The final comma after the last root is removed.
            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        /// <summary>
        /// A table counts as a root unless its parent is also in the list, compared by SqlName. For
        /// the list flat table plus a child of it, only the flat table is a root. A child listed
        /// without its parent becomes a root itself.
        /// </summary>
        private List<DataViewTable> DetermineRootTables(List<DataViewTable> tables)
        {
            List<DataViewTable> roots = new List<DataViewTable>();
            foreach (DataViewTable table in tables)
            {
                // A table with no ParentTable never finds a parent in the list, so it is always a
                // root.
                if (!tables.Any(
                        delegate(DataViewTable Table)
                        {
                            return ((table.ParentTable != null) &&
                                                    Table.SqlName.Equals(table.ParentTable.SqlName));
                        }
                    )
                )
                {
                    roots.Add(table);
                }
            }
            return roots;
        }

        /// <summary>
        /// Collects each distinct table, by SqlName, named by a display field or by a filter
        /// parameter. Display tables are listed first, in display-field order. Filter-only tables
        /// follow.
        /// </summary>
        private static List<DataViewTable> DetermineTablesUsed(Report Report)
        {
            //determine the tables we use
            List<DataViewTable> tablesUsed = new List<DataViewTable>();
            foreach (DisplayField dispField in Report.DisplayFields)
            {
                // The SqlName comparison keeps each table once even when several fields share it.
                if (!tablesUsed.Any(Table => Table.SqlName.Equals(dispField.Column.ParentTable.SqlName)))
                {
                    tablesUsed.Add(dispField.Column.ParentTable);
                }
            }
            // Every parameter of every group is checked, so a table used only in a filter still
            // enters the FROM.
            foreach (QueryGroup group in Report.Sentences)
            {
                foreach (QueryParameter qparam in group.AllParameters)
                {
                    // A parameter without a Column, or whose Column has no ParentTable, adds no
                    // table. Charge-code parameters rely on this, as the trailing comment notes.
                    if (!tablesUsed.Any(Table => qparam.Column != null ? Table.SqlName.Equals(qparam.Column.ParentTable.SqlName) : false)
                        && qparam.Column != null && qparam.Column.ParentTable != null)
                    {//added special null checks for charge codes
                        tablesUsed.Add(qparam.Column.ParentTable);
                    }
                }
            }
            return tablesUsed;
        }

        /// <summary>
        /// Same collection as DetermineTablesUsed but from display fields only. RunReport uses this
        /// list for relations and the returned root table.
        /// </summary>
        private static List<DataViewTable> DetermineTablesUsedForDisplay(Report Report)
        {
            //determine the tables we use
            List<DataViewTable> tablesUsed = new List<DataViewTable>();
            foreach (DisplayField dispField in Report.DisplayFields)
            {
                if (!tablesUsed.Any(Table => Table.SqlName.Equals(dispField.Column.ParentTable.SqlName)))
                {
                    tablesUsed.Add(dispField.Column.ParentTable);
                }
            }
            return tablesUsed;
        }

        /// <summary>
        /// Writes the table name followed by a LEFT OUTER JOIN for each used child, each child
        /// written recursively with its own joins. A parent row therefore survives even with no
        /// matching child row.
        /// </summary>
        private string BuildFromStatementForTable(DataViewTable Table, IList<DataViewTable> TablesUsed)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(Table.SqlName);
            sb.Append(" ");

            foreach (DataViewTable child in Table.ChildTables)
            {
                //only use child tables that are used in this report
                if (TablesUsed.Contains(child))
                {
                    // The recursion places the child's own joins before the ON clause, so
                    // grandchildren join inside the child's part of the text.
                    sb.Append(" LEFT OUTER JOIN ");
                    sb.Append(BuildFromStatementForTable(child, TablesUsed));
                    // The join pairs the parent's ParentJOINColumn with the child's JOINColumn,
                    // which are the same two columns BuildDataRelations links in the DataSet.
                    sb.Append(" ON ");
                    sb.Append(Table.SqlName);
                    sb.Append(".");
                    sb.Append(child.ParentJOINColumn.SqlName);
                    sb.Append(" = ");
                    sb.Append(child.SqlName);
                    sb.Append(".");
                    sb.Append(child.JOINColumn.SqlName);
                }
            }

            sb.Append(" ");

            return sb.ToString();
        }

        /// <summary>
        /// Returns an empty string when no group has parameters, or when every group yields empty
        /// text. Otherwise it returns a WHERE clause with each group's conditions on its own line.
        /// </summary>
        private string BuildWhereStatement(Report Report)
        {
            int length = 0;
            StringBuilder sb = new StringBuilder();
            // The total parameter count only decides whether WHERE is written at all. Groups whose
            // parameters all get skipped can still leave it bare, which the check at the end
            // handles.
            foreach (QueryGroup group in Report.Sentences)
            {
                length += group.AllParameters.Count;
            }

            // With zero parameters the builder stays empty and the method returns "".
            if (length != 0)
            {
                sb.Append("WHERE ");
                bool needJoin = false;
                foreach (QueryGroup group in Report.Sentences)
                {
                    string value;
                    if (group.AllParameters.Count > 0)
                    {
                        value = GeneratePartialWhereClauseFromQueryGroup(group);
                        if (!string.IsNullOrEmpty(value))
                        {
                            // The first written group takes no operator, so its own JoinOp is
                            // ignored.
                            if (needJoin)
                            {
                                // For groups G1, G2 joined by OR and G3 joined by AND, the text
                                // becomes WHERE ( G1 OR G2 ) AND G3: each AND group wraps
                                // everything written before it. A JoinOp that is neither AND nor
                                // OR adds no operator at all.
                                if (group.JoinOp.Equals(JoinOp.AND))
                                {
                                    // A group joined by AND (the data type's too) narrows all the groups before it.
                                    sb.Insert("WHERE ".Length, "( ").Append(" ) AND ");
                                }
                                else if (group.JoinOp.Equals(JoinOp.OR))
                                {
                                    // OR is appended without parentheses, so it binds only until a
                                    // later AND group wraps the text.
                                    sb.Append(" OR ");
                                }
                            }
                            // AppendLine puts each group on its own line, so the clause always
                            // ends with a line break that later text can follow.
                            sb.AppendLine(value);
                            needJoin = true;
                        }
                    }
                }
                // If every group produced empty text, only "WHERE " remains. It is discarded so
                // that callers do not get a bare WHERE.
                if ("WHERE ".Equals(sb.ToString()))
                {
                    sb = new StringBuilder();
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Turns one group into a parenthesised condition: first its own parameters joined by their
        /// JoinOp, then its subgroups, built recursively. It returns "" when nothing usable is
        /// found. A lone subgroup with no parameters of its own is returned without an extra pair
        /// of parentheses.
        /// </summary>
        private string GeneratePartialWhereClauseFromQueryGroup(QueryGroup group)
        {
            // A group with no parameters at all returns "", which BuildWhereStatement and the
            // subgroup loop below both skip.
            if (group.AllParameters.Count == 0)
            {
                return "";
            }

            StringBuilder builder = new StringBuilder();
            bool true_statement = false;
            // The opening " ( " is removed again below when the group reduces to a single subgroup
            // or to nothing.
            builder.Append(" ( ");

            // The empty-group check above uses AllParameters, but only the group's own Parameters
            // are written here. Subgroups are handled separately below.
            foreach (QueryParameter parm in group.Parameters)
            {
                // A parameter whose value has no SQL text is skipped and does not count toward
                // true_statement.
                if (!string.IsNullOrEmpty(parm.Value.ToSqlString()))
                {
                    // A date filter whose value prints exactly like NULL_DATETIME, compared as
                    // text in the current culture, is skipped as an empty date.
                    if (parm.Column.ColumnType == typeof(SqlDateTime))
                    {
                        if (parm.Value.ToString() == NULL_DATETIME.ToString())
                        {
                            continue;
                        }
                    }

                    // The operator is written only after a condition has already been written, so
                    // the first kept parameter's JoinOp is ignored.
                    if (true_statement)
                    {
                        if (parm.JoinOp.Equals(JoinOp.AND))
                        {
                            builder.Append(" AND ");
                        }
                        else if (parm.JoinOp.Equals(JoinOp.OR))
                        {
                            builder.Append(" OR ");
                        }
                    }

                    // The operator's SqlString carries ~ where the value goes. For example, if the
                    // operator text is "= ~" and the value's SQL text is 42, the condition reads
                    // FBODataFlatCharges.Quantity = 42.
                    builder.AppendFormat(" {0}.{1} {2} ",
                            parm.Column.ParentTable.SqlName,
                            parm.Column.SqlName,
                            parm.Op.SqlString.Replace("~", parm.Value.ToSqlString()));

                    true_statement = true;
                }
            }

            // valid_group_count counts only subgroups that produced text, so empty subgroups never
            // add an operator.
            int valid_group_count = 0;
            foreach (QueryGroup group2 in group.SubGroups)
            {
                string value = GeneratePartialWhereClauseFromQueryGroup(group2);
                if (!string.IsNullOrEmpty(value))
                {
                    valid_group_count++;

                    // A subgroup gets its JoinOp in front only when something came before it:
                    // either a written parameter or an earlier non-empty subgroup.
                    if ((true_statement || valid_group_count > 1) && group2.JoinOp.Equals(JoinOp.AND))
                    {
                        builder.Append(" AND ");
                    }
                    else if ((true_statement || valid_group_count > 1) && group2.JoinOp.Equals(JoinOp.OR))
                    {
                        builder.Append(" OR ");
                    }

                    builder.Append(value);
                }
            }

            // With no written parameter and at most one subgroup, the " ( " is removed. An empty
            // group then returns "", and a single subgroup returns its own already-parenthesised
            // text.
            if (valid_group_count < 2 && !true_statement)
            {
                builder.Remove(0, 3);
            }
            else
            {
                // In every other case the group is closed with " ) ", so its conditions stay
                // together when BuildWhereStatement joins groups.
                builder.Append(" ) ");
            }
            return builder.ToString();
        }

        /// <summary>
        /// Utility function that searches a DataView to return the DataViewTable matching the 
        /// criteria for IsTable
        /// </summary>
        /// <param name="IsTableFunc">A delegate function to test the incoming DataViewTable to see if
        /// it is the right DataViewTable</param>
        /// <returns>DataViewTable if found, null otherwise</returns>
        public DataViewTable SearchForTable(IsTable IsTableFunc)
        {
            // Roots are tried in list order, and the first table any of them yields is returned,
            // or null when none matches.
            DataViewTable ret = null;
            foreach (DataViewTable root in Tables)
            {
                // Each root's tree is searched fully before the next root is tried.
                ret = SearchForTableRecursive(root, IsTableFunc);
                if (ret != null)
                {
                    break;
                }
            }
            return ret;
        }
        /// <summary>
        /// Helper function for SearchForTable
        /// </summary>
        /// <param name="Table">Table to search</param>
        /// <param name="IsTableFunc">Delegate to determine the table we're looking for</param>
        /// <returns>DataViewTable if found; null otherwise</returns>
        private DataViewTable SearchForTableRecursive(DataViewTable Table, IsTable IsTableFunc)
        {
            // A table is tested before its children, so a parent that matches wins over a matching
            // child.
            if (IsTableFunc(Table))
            {
                return Table;
            }

            DataViewTable given = null;
            // Children are searched depth-first in ChildTables order, and the search stops at the
            // first non-null result.
            foreach (DataViewTable t in Table.ChildTables)
            {
                given = SearchForTableRecursive(t, IsTableFunc);
                if (given != null)
                {
                    break;
                }
            }
            return given;
        }
        /// <summary>
        /// Utility function that searches the DataView for a DataViewColumn with the given
        /// DisplayName
        /// </summary>
        /// <param name="tableDisplayName">display name of the table</param>
        /// <param name="columnDisplayName">display name of the column</param>
        /// <returns>DataViewColumn if found; null otherwise</returns>
        public DataViewColumn GetColumnByDisplayName(string tableDisplayName, string columnDisplayName)
        {
            // The table is matched on its display name. This flat table's display name is Flat
            // Shipment Data, the same text as the view's own name.
            DataViewTable table = SearchForTable(
                delegate(DataViewTable Table)
                {
                    // Equals is called on the argument, so a null tableDisplayName throws
                    // NullReferenceException instead of returning null.
                    return tableDisplayName.Equals(Table.DisplayName);
                }
            );

            if (table == null)
            {
                return null;
            }
            // The column lookup is delegated to the table found. Its result for an unknown column
            // name is whatever DataViewTable.GetColumnByDisplayName returns.
            return table.GetColumnByDisplayName(columnDisplayName);
        }

        /// <summary>
        /// Utility function that searches the DataView for a DataViewColumn with the given
        /// SqlName
        /// </summary>
        /// <param name="tableSqlName">sql name of the table</param>
        /// <param name="columnSqlName">sql name of the column</param>
        /// <returns>DataViewColumn if found; null otherwise</returns>
        public DataViewColumn GetColumnBySqlName(string tableSqlName, string columnSqlName)
        {
            // The table is matched on SqlName, so a call for this view passes FBODataFlatCharges.
            DataViewTable table = SearchForTable(
                delegate(DataViewTable Table)
                {
                    // As with the display-name search, a null tableSqlName throws here, since
                    // Equals is called on it.
                    return tableSqlName.Equals(Table.SqlName);
                }
            );

            if (table == null)
            {
                return null;
            }
            // The SqlName lookup is delegated to the table found. This table holds two columns
            // named MultiweightId, and which one is returned depends on that method.
            return table.GetColumnBySqlName(columnSqlName);
        }

        /// <summary>
        /// Gets only the columns of this DataView that are used in a report (UserColumn == true)
        /// </summary>
        public IList<DataViewColumn> UserColumns
        {
            get
            {
                // A new list is built on each call from Columns, keeping only columns with
                // UserColumn true. Later reads of Columns do not change the returned list.
                List<DataViewColumn> ret = new List<DataViewColumn>();
                foreach (DataViewColumn column in Columns)
                {
                    if (column.UserColumn)
                    {
                        ret.Add(column);
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Gets all columns of this DataView
        /// </summary>
        public IList<DataViewColumn> AllColumns
        {
            get
            {
                // Every column is copied into a new list, so the caller's list is not cleared and
                // refilled the way the shared Columns list is on its next read.
                List<DataViewColumn> ret = new List<DataViewColumn>();
                foreach (DataViewColumn column in Columns)
                {
                    ret.Add(column);
                }
                return ret;
            }
        }

        /// <summary>
        /// String representation of DataView is the DisplayName
        /// </summary>
        /// <returns>DisplayName</returns>
        public override string ToString()
        {
            // The view prints as its display name, Flat Shipment Data.
            return DisplayName;
        }
    }
}
