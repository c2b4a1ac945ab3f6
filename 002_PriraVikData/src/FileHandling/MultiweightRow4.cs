using System;
using System.Collections;
using System.Data;
using System.Reflection;
using PriraVik.Data.Database;

namespace PriraVik.Data.FileHandling
{
	#region MultiweightRow
	/// <summary>
	/// Row layout for one consolidated multiweight shipment, saved to Multiweights and staged first
	/// in STAGE_Multiweights.
	/// </summary>
	[FileVersion(DataViewType.FBO, 4.0, false)]
	[Table("Multiweights", "STAGE_Multiweights")]
	public class MultiweightRow4 : ISaveableDataRow, IDataRecord
	{
		[Column("MultiweightId", null, null, DbType.Int32, true, ReadWrite.Read)]
		public int MultiweightId { get; set; }

		[Column("Number", "Multiweight Number", DbType.AnsiString)]
		public string MultiweightNumber { get; set; }

		[Column("TotalMultiweightUnits", "Multiweight Total Multiweight Units", DbType.Int32)]
		public int TotalMultiweightUnits { get; set; }

		[Column("TotalMultiweightWeight", "Multiweight Total Multiweight Weight", DbType.AnsiString)]
		public string TotalMultiweightWeight { get; set; }

		[Column("TotalShipmentChargeAmount", "Multiweight Total Shipment Charge Amount", DbType.Currency)]
		public double TotalShipmentChargeAmount { get; set; }

		[Column("TotalShipmentWeight", "Multiweight Total Shipment Weight", DbType.AnsiString)]
		public double TotalShipmentWeight { get; set; }

		//The Multiweights file doesn't tell us the record count and charge for each
		//multiweight so we're going force things to work how we want by:
		//1. Applying the same charges to each multiweight in an import because that's how original data viewer worked.
		//2. Counting the number of package records with that Multiweight Number and applying it that.
		//With how the staging script works, the rollup of packages to multiweight is done via a simple COUNT(*) GROUP BY.

		[Column("IndividualRecordCount", "", DbType.Int32)]
		public int IndividualRecordCount { get; set; }
		/// <summary>
		/// Derived on read by splitting the total charge evenly across the counted package records.
		/// For example, 30.00 over 4 records gives 7.50 each. With no counted records it returns 0
		/// instead of dividing by zero. It has no setter, so it always follows the current
		/// IndividualRecordCount.
		/// </summary>
		[Column("IndividualChargeAmount", "", DbType.Currency)]
		public double IndividualChargeAmount
		{
			get
			{
				if (IndividualRecordCount > 0)
					return TotalShipmentChargeAmount / IndividualRecordCount;
				return 0;
			}
		}
		[Column("IndividualWeight", "", DbType.AnsiString)]
		public string IndividualWeight { get; set; }

		/// <summary>
		/// A row counts only when it has a multiweight number, because that number is what package
		/// records are counted against.
		/// </summary>
		public bool IsValid
		{
			get
			{
				return !String.IsNullOrEmpty(MultiweightNumber);
			}
		}

		/// <summary>
		/// Maps upper-cased data field or display names to properties. Only the reader constructor
		/// sets it, so rows built with the empty constructor throw from the GetValueBy methods.
		/// </summary>
		private Hashtable properties;

		public MultiweightRow4()
		{
		} //End of Constructor: MultiweightRow4

		public MultiweightRow4(Hashtable Properties, IDataReader Reader)
		{
			properties = Properties;
			ParseReader(Properties, Reader);
		} //End of Constructor: MultiweightRow4

		#region Implementation of ISaveableDataRow

		public virtual void ParseReader(Hashtable Properties, IDataReader Reader)
		{
			DataHelper.AbsorbData(this, Properties, Reader);
		} //End of Method: ParseReader

		public virtual object GetValueByDataField(string DataField)
		{
			if (properties == null)
				throw (new Exception("Need to have properties preloaded before we can fetch values."));

			// The key is upper-cased, so callers may pass any casing. An unknown name returns null
			// rather than throwing.
			var prop = (PropertyInfo) properties[DataField.ToUpper()];
			return (prop == null) ? null : prop.GetValue(this, null);
		} //End of Method: GetValueByDataField

		public virtual object GetValueByDisplayName(string DisplayName)
		{
			if (properties == null)
				throw (new Exception("Need to have properties preloaded before we can fetch values."));

			var prop = (PropertyInfo) properties[DisplayName.ToUpper()];
			return (prop == null) ? null : prop.GetValue(this, null);
		} //End of Method: GetValueByDisplayName

		#endregion

		#region Implementation of IDataRecord

		public void DetermineInferredFields()
		{
		} //End of Method: DetermineInferredFields

		public void ImportData()
		{
		} //End of Method: ImportData

		#endregion
	} //End of Class: MultiweightRow4
	#endregion
} //End of Namespace: PriraVik.Data.FileHandling
