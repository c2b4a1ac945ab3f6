/*
 * Flattens a grid of nested related tables into export rows, one for each combination of records
 * that form a parent-child chain. The constructor collects visible column names from the table
 * descriptor and all its related descriptors. NextRow drives a private Cursor that steps through
 * every combination of record indexes like an odometer. It skips combinations whose records are
 * not parent-linked and fills RowData by column name. Callers read RowData after each NextRow that
 * returns true. Reset, or reaching the end, clears the cursor so the next call starts over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Grouping;

namespace PriraVik.FlatFileTool.Export
{
	public class ExportGridHolder : IExportGridHolder
	{
		#region Fields
		private Cursor _cursor;
		#endregion

		#region Constructors
		public ExportGridHolder(GridGroupingControl grid)
		{
			if (grid == null)
			{ throw new ArgumentNullException("Grid can not be null."); }

			this.Grid = grid;
			this.ColumnNames = new List<string>();
			this.BuildColumnList(Grid.TableDescriptor);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Adds parent columns before child columns, depth-first, so ColumnNames follows the
		/// descriptor tree and a name shared by several tables is added once per table.
		/// </summary>
		private void BuildColumnList(GridTableDescriptor tableDescript)
		{
			foreach (GridVisibleColumnDescriptor d in tableDescript.VisibleColumns)
			{ this.ColumnNames.Add(d.Name); }

			foreach (GridRelationDescriptor r in tableDescript.Relations)
			{ BuildColumnList(r.ChildTableDescriptor); }
		}
		#endregion

		#region Properties
		public int ColumnCount
		{
			get { return this.ColumnNames.Count; }
		}

		public int RowCount
		{
			// Counts only the top-level table's records, not the flattened rows NextRow yields.
			get { return Grid.Table.Records.Count; }
		}

		public IList<string> ColumnNames { get; private set; }

		public object[] RowData { get; set; }

		public GridGroupingControl Grid { get; set; }
		#endregion

		#region Public Instance Methods
		public void Reset()
		{
			this._cursor = null;
		}

		public bool NextRow()
		{
			if (this._cursor == null)
			{ this._cursor = new Cursor(Grid); }

			RowData = new object[ColumnCount];
			Record[] recs = new Record[_cursor.Tables.Count];
			bool done = true;

			// Here done being true means the current combination is rejected and the cursor must
			// advance again; with a single table the first combination is taken at once.
			while (done)
			{
				// advance the cursor
				bool okay = _cursor.Next();

				if (!okay)
				{
					this._cursor = null;
					return false;
				}

				// iterate over The tables & gather all corresponding records
				for (int i = _cursor.Tables.Count - 1; i >= 0; i--)
				{
					Table t = _cursor.Tables[i];
					recs[i] = t.Records[_cursor.Table2Index[t]];
				}

				if (_cursor.Tables.Count == 1)
				{ done = false; }

				// A combination is kept only if each record except the last has its Parent among
				// the records after it; if any record finds none, done stays true and the loop
				// advances again.
				for (int i = 0; i < recs.Length - 1; i++)
				{
					Record r = recs[i];

					done = true;
					for (int j = i; (j + 1) < recs.Length; j++)
					{
						if (ReferenceEquals(r.Parent, recs[j + 1]))
						{ done = false; }
					}

					if (done)
					{
						break;
					}
				}
			}

			// Filled from the root (last) to the deepest table (first), so a deeper record's
			// non-null value overwrites a parent's value for a shared column name.
			for (int i = recs.Length - 1; i >= 0; i--)
			{ this.AddDataToRowData(recs[i]); }

			return true;
		}

		private void AddDataToRowData(Record record)
		{
			for (int i = 0; i < ColumnCount; i++)
			{
				object value = record.GetValue(ColumnNames[i]);
				if (value != null)
				{
					this.RowData[i] = value;
				}
			}
		}

		/// <summary>
		/// Tables is the post-order list, leaves first and root last, and Tables[0] is the fastest
		/// digit. With a 3-record child under a 2-record root, Tables is [child, root] and
		/// successive Next calls yield (0,0), (1,0), (2,0), (0,1), (1,1), (2,1), then false.
		/// </summary>
		private class Cursor
		{
			private int _currTableIndex;

			public readonly Dictionary<Table, int> Table2Index = new Dictionary<Table, int>();
			public readonly List<Table> Tables = new List<Table>();

			public Cursor(GridGroupingControl grid)
			{
				this.DoPostOrderTraversalOfTables(grid.Table);
				foreach (Table t in Tables)
				{ Table2Index.Add(t, t == Tables[0] ? -1 : 0); }

				this._currTableIndex = 0;
			}

			private Table CurrTable
			{
				get { return this.Tables[this._currTableIndex]; }
			}

			private int CurrIndex
			{
				get { return this.Table2Index[CurrTable]; }
				set { this.Table2Index[CurrTable] = value; }
			}

			/// <summary>
			/// On overflow the current table goes back to 0 and the carry moves to the next table
			/// by recursion; false comes only when the last table overflows.
			/// </summary>
			public bool Next()
			{
				this.CurrIndex += 1;
				if (this.CurrIndex >= this.CurrTable.Records.Count)
				{
					this.CurrIndex = 0;
					this._currTableIndex++;
					if (this._currTableIndex >= this.Tables.Count)
					{ return false; }
					else
					{ return this.Next(); }
				}
				else
				{
					// After advancing a later table, step back so the next call resumes at the
					// fastest table.
					this._currTableIndex = 0;

					return true;
				}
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
