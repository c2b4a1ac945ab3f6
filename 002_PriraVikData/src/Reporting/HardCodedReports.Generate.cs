/*
 * Builds the standard report tree: a root group holding three locked folders, each with two locked
 * blueprints. Both data views are looked up once by display name. Each blueprint takes one view
 * plus a comma-separated column list whose names carry that view's prefix: FBOData. for the
 * shipments view and Flat Shipment Data. for the flat view. Folder does the locking, so every
 * folder and blueprint added through it comes out locked.
 */
using PriraVik.Data.DataView;

namespace PriraVik.Data.Reporting
{
	public partial class HardCodedReports
	{
		/// <summary>
		/// Builds the locked standard reports: folders of blueprints over the two data views. Users
		/// save their own reports under these blueprints; the blueprints themselves stay as built here.
		/// </summary>
		public static ReportGroup GeneratePriraVikReports()
		{
			IDataView shipments = DataViewLister.GetDataViewByDisplayName(DataViewLister.FBO_DATAVIEW_NAME);
			IDataView flat = DataViewLister.GetDataViewByDisplayName(DataViewLister.FLAT_SHIPMENT_DATA_NAME);

			// Only the root is set Expanded; the folders keep their default.
			ReportGroup standard = new ReportGroup("PriraVik Reports") { Locked = true, Expanded = true };
			standard.ReportGroups.Add(Folder("Invoice Reports",
				new ReportBluePrint("Invoice Summary Report", shipments,
					"FBOData.Bill to Account Number-G<, FBOData.Invoice Number-G<, FBOData.Invoice Date, FBOData.Tracking ID, FBOData.Transportation Charge Amount-+, FBOData.Shipment Net Charge Amount-+"),
				new ReportBluePrint("Shipment Detail Report", shipments,
					"FBOData.Invoice Number-<, FBOData.Tracking ID-<, FBOData.Service Type, FBOData.Shipment Date, FBOData.Recipient Company, FBOData.Recipient City, FBOData.Recipient State, FBOData.Rated Weight Amount, FBOData.Shipment Net Charge Amount-+")));
			standard.ReportGroups.Add(Folder("Charge Reports",
				new ReportBluePrint("Charges by Service Type Report", shipments,
					"FBOData.Service Type-G<, FBOData.Tracking ID-<, FBOData.Transportation Charge Amount-+, FBOData.Fuel Surcharge-+, FBOData.Shipment Net Charge Amount-+"),
				new ReportBluePrint("Flat Charges Report", flat,
					"Flat Shipment Data.Invoice Number-G<, Flat Shipment Data.Tracking ID-<, Flat Shipment Data.Service Type, Flat Shipment Data.Shipment Net Charge Amount-+, Flat Shipment Data.Charges (Columns)-+")));
			// Both SmartPost blueprints read their package and billing group columns from the
			// shipments view, not the flat view.
			standard.ReportGroups.Add(Folder("SmartPost Reports",
				new ReportBluePrint("SmartPost Package Detail Report", shipments,
					"FBOData.Invoice Number-G<, FBOData.Package Id Number-<, FBOData.SmartPost Service, FBOData.Package Sort Date, FBOData.Destination Zip Code, FBOData.Postal Class, FBOData.Estimated Weight, FBOData.Package Net Charge-+"),
				new ReportBluePrint("SmartPost Billing Group ID Detail Report", shipments,
					"FBOData.Invoice Number-G<, FBOData.Billing Group Id-G<, FBOData.Billing Group Id Text, FBOData.Total Packages by Billing Group Id, FBOData.Total Weight, FBOData.Package Id Number-<, FBOData.Package Net Charge-+")));
			return standard;
		}

		/// <summary>
		/// Sets Locked on each blueprint it is given, which changes the caller's objects, and adds
		/// them in argument order. With no blueprints it returns an empty locked folder.
		/// </summary>
		private static ReportGroup Folder(string displayName, params ReportBluePrint[] bluePrints)
		{
			ReportGroup folder = new ReportGroup(displayName) { Locked = true };
			foreach (ReportBluePrint bluePrint in bluePrints)
			{
				bluePrint.Locked = true;
				folder.ReportBluePrints.Add(bluePrint);
			}
			return folder;
		}
	}
}
