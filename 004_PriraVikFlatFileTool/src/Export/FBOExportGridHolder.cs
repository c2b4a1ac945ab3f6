/*
 * Flattens a shipment grid into one export row per record of one table, turning child charge
 * records into columns keyed by charge code. The constructor scans the visible columns first. It
 * holds back the charge name, amount and quantity columns as flags. If charge names are shown, it
 * then queries the distinct charge codes and appends one or two columns per code. NextRow takes
 * each value straight from the row record where it has one, and otherwise looks up the matching
 * charge record in the first related child table.
 */
using System;
using System.Collections.Generic;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Grouping;
using PriraVik.Data.Reporting;
using System.Data.SqlClient;
using PriraVik.Data.DataView;

namespace PriraVik.FlatFileTool.Export
{
	public class FBOExportGridHolder : IExportGridHolder
	{
		#region Fields
		private Cursor _cursor;
		#endregion

		#region Constructors
		public FBOExportGridHolder(Report report, GridGroupingControl grid)
		{
			if (grid == null)
			{ throw new ArgumentNullException("Grid can not be null."); }

			this.Grid = grid;
			this.ColumnNames = new List<string>();
			this.BuildColumnList(report, grid.TableDescriptor);
		}
		#endregion

		#region Methods
		public bool AmountUsed { get; set; }
		public bool QuantityUsed { get; set; }
		public bool ChargeCodeUsed { get; set; }

		private void BuildColumnList(Report report, GridTableDescriptor tableDescript)
		{
			// The recursive pass must run first because it sets the flags FinalizeColumnList
			// reads.
			this.BuildColumnListRecursive(tableDescript);
			this.FinalizeColumnList(report);
		}
		#endregion

		#region Properties
		public IList<string> DistinctChargeCodes { get; set; }
		public int ColumnCount
		{ get { return ColumnNames.Count; } }
		public int RowCount
		{ get { return Grid.Table.Records.Count; } }
		public IList<string> ColumnNames { get; private set; }
		public object[] RowData { get; set; }
		public GridGroupingControl Grid { get; set; }
		#endregion

		#region Private Instance Methods
		private void FinalizeColumnList(Report report)
		{
			// Reset to an empty list here and left empty when charge names are not shown.
			this.DistinctChargeCodes = new List<string>();

			if (this.ChargeCodeUsed)
			{
				FBODataView dataView = DataViewLister.GetDataViewByDisplayName("Shipment Data") as FBODataView;
				string query_FROMWHERE = dataView.BuildMasterFROMWHEREStatement(report, dataView.RootTable, false);

				// The codes come from the database through the "Shipment Data" data view's
				// FROM/WHERE for this report, not from the grid rows.
				string query = "SELECT DISTINCT ChargeCode " + query_FROMWHERE;
				if (report.Connection == null)
				{ report.Connection = Program.DefaultConnection; }

				SqlDataReader reader = report.Connection.ExecuteReader(query);
				while (reader.Read())
				{
					string chargeCode = reader["ChargeCode"].ToString();
					DistinctChargeCodes.Add(chargeCode);
				}

				// Amount only gives bare codes, quantity only gives "code Quantity", both give all
				// "code Amount" columns then all "code Quantity" columns, and neither gives bare
				// codes. For codes FRT and FUEL with both flags this adds "FRT Amount", "FUEL
				// Amount", "FRT Quantity", "FUEL Quantity".
				if (this.AmountUsed)
				{
					foreach (string s in DistinctChargeCodes)
					{
						string c = this.AmountUsed && !this.QuantityUsed ? s : s + " Amount";
						ColumnNames.Add(c);
					}
				}

				if (this.QuantityUsed)
				{
					foreach (string s in DistinctChargeCodes)
					{
						string c = this.AmountUsed && !this.QuantityUsed ? s : s + " Quantity";
						ColumnNames.Add(c);
					}
				}

				if (!this.AmountUsed && !this.QuantityUsed)
				{
					foreach (string s in DistinctChargeCodes)
					{
						ColumnNames.Add(s);
					}
				}
			}
		}

		private void BuildColumnListRecursive(GridTableDescriptor tableDescript)
		{
			foreach (GridVisibleColumnDescriptor d in tableDescript.VisibleColumns)
			{
				// These three columns are consumed as flags and never become columns themselves.
				if (d.Name.Equals("Charge Name"))
				{ this.ChargeCodeUsed = true; }
				else if (d.Name.Equals("Charge Amount"))
				{ this.AmountUsed = true; }
				else if (d.Name.Equals("Quantity"))
				{ this.QuantityUsed = true; }
				else
				{ this.ColumnNames.Add(d.Name); }
			}

			foreach (GridRelationDescriptor r in tableDescript.Relations)
			{ BuildColumnListRecursive(r.ChildTableDescriptor); }
		}
		#endregion

		#region Public Instance Methods
		public void Reset()
		{
			this._cursor = null;
		}

		/// <summary>
		/// Returns the child table's own records if it has any, else the first non-empty record
		/// collection found depth-first through its groups, or null when no group holds records.
		/// </summary>
		private RecordsInDetailsCollection FindRecords(ChildTable ct)
		{
			if (ct.Records.Count > 0)
			{ return ct.Records; }
			else
			{
				foreach (Group g in ct.Groups)
				{
					var rc = this.walkGroup(g);
					if (rc != null)
					{ return rc; }
				}

				return null;
			}
		}

		private RecordsInDetailsCollection walkGroup(Group g)
		{
			if (g.Records.Count > 0)
			{ return g.Records; }
			else
			{
				if (g.Groups.Count > 0)
				{
					foreach (Group gg in g.Groups)
					{
						var rc = this.walkGroup(gg);
						if (rc != null)
						{ return rc; }
					}
				}

				return null;
			}
		}

		public bool NextRow()
		{
			if (this._cursor == null)
			{ this._cursor = new Cursor(Grid); }

			this.RowData = new object[ColumnCount];

			// The cursor is not cleared at the end, so later calls keep returning false until
			// Reset.
			if (!this._cursor.Next())
			{ return false; }

			// Rows come from the second table in post-order; when the root has a single related
			// table with none below it, that is the root itself.
			Table rowTable = this._cursor.Tables[1];
			Record r = rowTable.Records[this._cursor.CurrIndex];

			for (int i = 0; i < ColumnNames.Count; i++)
			{
				object o = r.GetValue(ColumnNames[i]);
				// A null value marks a charge-code column or any column this record lacks; it
				// becomes 0 when no charge record matches.
				if (o == null)
				{
					o = 0;
					ChildTable ct = r.GetRelatedChildTable(Grid.TableDescriptor.Relations[0]);
					RecordsInDetailsCollection recs = this.FindRecords(ct);
					if (recs != null)
					{
						foreach (Record rec in recs)
						{
							String s = (String)rec.GetValue("Charge Name");
							// The column must be exactly this code's column; the last matching
							// record wins.
							if (ColumnNames[i] == s || ColumnNames[i] == s + " Amount" || ColumnNames[i] == s + " Quantity")
							{
								// Amount is taken for "X Amount" columns or in amount-only mode,
								// and quantity for "X Quantity" columns or in quantity-only mode.
								// With neither flag a bare code column gets 1 as a presence mark,
								// so an absent charge reads 0.
								if (ColumnNames[i].EndsWith(" Amount") || (!QuantityUsed && AmountUsed))
								{
                                    o = rec.GetValue("Charge Amount");
								}
								else if (ColumnNames[i].EndsWith("Quantity") || (QuantityUsed && !AmountUsed))
								{
									o = rec.GetValue("Quantity");
								}
								else
                                { o = 1; }
							}
						}
					}
				}

				// A matched charge record whose value is null leaves the cell null rather than 0.
				if (o != null)
				{
                    this.RowData[i] = o;
				}
			}

			return true;
		}
		#endregion

		#region Other
		/// <summary>
		/// Only Tables[1] is stepped; CurrIndex starts at -1 so the first Next points at record 0,
		/// and Next returns false once it passes the last record.
		/// </summary>
		private class Cursor
		{
			public readonly List<Table> Tables = new List<Table>();

			public Cursor(GridGroupingControl grid)
			{
				this.DoPostOrderTraversalOfTables(grid.Table);
				this.CurrIndex = -1;
			}

			public int CurrIndex { get; private set; }

			public bool Next()
			{
				this.CurrIndex += 1;
				return this.CurrIndex < Tables[1].Records.Count;
			}

			private void DoPostOrderTraversalOfTables(Table table)
			{
				foreach (Table t in table.RelatedTables)
				{ DoPostOrderTraversalOfTables(t); }

				Tables.Add(table);
			}
		}
		#endregion
	}
}
