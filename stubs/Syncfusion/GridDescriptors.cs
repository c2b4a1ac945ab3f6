// Stands in for Syncfusion's grouping grid descriptors and styles (Syncfusion.Windows.Forms.Grid.Grouping, paid
// licence): columns, visible columns, relations, summary rows and the settable style objects, on plain WinForms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using Syncfusion.Collections;
using Syncfusion.Drawing;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace Syncfusion.Windows.Forms.Grid
{
	public enum GridHorizontalAlignment { Left, Right, Center }
	public enum GridBorderStyle { Solid, Double }
	public enum GridBorderWeight { Medium, Thick }
	public enum GridShowButtons { Hide, Show }

	public class GridBorder
	{
		/// <summary>
		/// All three arguments are dropped, so a border carries no style, colour or weight here,
		/// where Syncfusion's GridBorder keeps them for drawing the cell edge.
		/// </summary>
		public GridBorder(GridBorderStyle style, Color color, GridBorderWeight weight) { }
	}

	public class GridRangeInfo
	{
		internal int Top;
		public static GridRangeInfo Row(int row) => new GridRangeInfo { Top = row };
	}

	public class GridFontInfo
	{
		public float Size { get; set; } = 8.25f;
	}

	public class GridBordersInfo
	{
		public GridBorder Top { get; set; }
		public GridBorder Bottom { get; set; }
	}
}

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
	public enum GridSummaryRowPlacement { None, Top, Bottom, AfterRecords, BeforeRecords }
	public enum GridColumnsMaxLengthStrategy { None, AllRecords }

	public class GridTableCellStyleInfo
	{
		internal GridHorizontalAlignment? Align;
		public string Format { get; set; }
		public GridHorizontalAlignment HorizontalAlignment { get => Align ?? GridHorizontalAlignment.Left; set => Align = value; }
		/// <summary>
		/// Font, ShowButtons, Interior, Borders and AutoSize are only stored: DrawRow draws with
		/// the control's font, fixed backgrounds and silver lines and reads only the alternate
		/// rows' Interior, where Syncfusion applies each of these to the cells of the style.
		/// </summary>
		public GridFontInfo Font { get; } = new GridFontInfo();
		public GridShowButtons ShowButtons { get; set; }
		public BrushInfo Interior { get; set; }
		public GridBordersInfo Borders { get; } = new GridBordersInfo();
		public bool AutoSize { get; set; }
	}

	public class GridAppearance
	{
		public GridTableCellStyleInfo AnyCell { get; } = new GridTableCellStyleInfo();
		public GridTableCellStyleInfo AnyGroupCell { get; } = new GridTableCellStyleInfo();
		public GridTableCellStyleInfo AnyHeaderCell { get; } = new GridTableCellStyleInfo();
		public GridTableCellStyleInfo AnyIndentCell { get; } = new GridTableCellStyleInfo();
		public GridTableCellStyleInfo AnyNestedTableCell { get; } = new GridTableCellStyleInfo();
		public GridTableCellStyleInfo AnyPreviewCell { get; } = new GridTableCellStyleInfo();
		public GridTableCellStyleInfo AnyRecordFieldCell { get; } = new GridTableCellStyleInfo();
		public GridTableCellStyleInfo AnySummaryCell { get; } = new GridTableCellStyleInfo();
		public GridTableCellStyleInfo AlternateRecordFieldCell { get; } = new GridTableCellStyleInfo();
		public GridTableCellStyleInfo ColumnHeaderCell { get; } = new GridTableCellStyleInfo();
		public GridTableCellStyleInfo GroupHeaderRowHeaderCell { get; } = new GridTableCellStyleInfo();
	}

	public class GridGroupOptionsStyleInfo
	{
		public string CaptionSummaryRow { get; set; }
		public string CaptionText { get; set; }
		public bool ShowCaptionPlusMinus { get; set; } = true;
		public bool ShowCaptionSummaryCells { get; set; }
		public bool ShowGroupSummaryWhenCollapsed { get; set; }
		public bool ShowSummaries { get; set; } = true;
		public GridSummaryRowPlacement SummaryRowPlacement { get; set; } = GridSummaryRowPlacement.Bottom;
	}

	public class GridTableOptionsStyleInfo
	{
		public bool AllowDropDownCell { get; set; }
		public int ColumnHeaderRowHeight { get; set; } = 24;
		public int ColumnsMaxLengthFirstNRecords { get; set; }
		public GridColumnsMaxLengthStrategy ColumnsMaxLengthStrategy { get; set; }
		public int RecordRowHeight { get; set; } = 20;
	}

	public class GridModelProperties
	{
		public bool PrintFrame { get; set; } = true;
	}

	public class GridTableModel
	{
		public GridModelProperties Properties { get; } = new GridModelProperties();
	}

	public class GridColumnDescriptorAppearance
	{
		public GridTableCellStyleInfo AnyCell { get; } = new GridTableCellStyleInfo();
	}

	public class GridColumnDescriptor
	{
		readonly GridTableDescriptor owner;
		int width;
		internal GridColumnDescriptor(string name, GridTableDescriptor owner)
		{
			Name = name;
			this.owner = owner;
		}
		public string Name { get; }
		public GridColumnDescriptorAppearance Appearance { get; } = new GridColumnDescriptorAppearance();

		/// <summary>The set width, or one fitting the header and the first 100 values.</summary>
		public int Width
		{
			get
			{
				if (width > 0) return width;
				int chars = Name.Length;
				foreach (DataRow row in owner.Data.Rows.Cast<DataRow>().Take(100))
					chars = Math.Max(chars, owner.Grid.Format(this, row[Name] is DBNull ? null : row[Name]).Length);
				return Math.Min(300, chars * 7 + 16);
			}
			set { width = value; }
		}
	}

	public class GridColumnDescriptorCollection : IEnumerable
	{
		internal readonly List<GridColumnDescriptor> Items = new List<GridColumnDescriptor>();
		public GridColumnDescriptor this[string name] => Items.Find(c => c.Name == name);
		public IEnumerator GetEnumerator() => Items.GetEnumerator();
	}

	public class GridVisibleColumnDescriptor
	{
		internal GridVisibleColumnDescriptor(string name) { Name = name; }
		public string Name { get; }
	}

	public class GridVisibleColumnDescriptorCollection : IEnumerable
	{
		internal readonly List<GridVisibleColumnDescriptor> Items = new List<GridVisibleColumnDescriptor>();
		public event ListPropertyChangedEventHandler Changed;
		public int Count => Items.Count;
		public GridVisibleColumnDescriptor this[int index] => Items[index];
		public IEnumerator GetEnumerator() => Items.GetEnumerator();
		public void Add(string name)
		{
			var item = new GridVisibleColumnDescriptor(name);
			Items.Add(item);
			Changed?.Invoke(this, new ListPropertyChangedEventArgs(ListPropertyChangedType.Add, Items.Count - 1, item));
		}
		public void Clear()
		{
			Items.Clear();
			Changed?.Invoke(this, new ListPropertyChangedEventArgs(ListPropertyChangedType.Clear, -1, null));
		}
	}

	public class GridRelationDescriptor : RelationDescriptor
	{
		internal DataRelation Relation;
		public GridTableDescriptor ChildTableDescriptor { get; internal set; }
	}

	public class GridRelationDescriptorCollection : List<GridRelationDescriptor> { }

	public class GridSummaryColumnDescriptorAppearance
	{
		public GridTableCellStyleInfo SummaryFieldCell { get; } = new GridTableCellStyleInfo();
	}

	public class GridSummaryColumnDescriptor
	{
		public GridSummaryColumnDescriptor(string name) { Name = name; }
		public string Name { get; }
		public SummaryType SummaryType { get; set; }
		public string DataMember { get; set; }
		public string Format { get; set; }
		public string DisplayColumn { get; set; }
		public GridSummaryColumnDescriptorAppearance Appearance { get; } = new GridSummaryColumnDescriptorAppearance();
	}

	public class GridSummaryColumnDescriptorCollection : List<GridSummaryColumnDescriptor> { }

	public class GridSummaryRowDescriptorAppearance
	{
		public GridTableCellStyleInfo AnySummaryCell { get; } = new GridTableCellStyleInfo();
	}

	public class GridSummaryRowDescriptor
	{
		public GridSummaryRowDescriptor(string name) { Name = name; }
		public GridSummaryRowDescriptor(string name, GridSummaryColumnDescriptor[] columns) : this(name) { SummaryColumns.AddRange(columns); }
		public string Name { get; }
		public string Title { get; set; }
		public GridSummaryRowDescriptorAppearance Appearance { get; } = new GridSummaryRowDescriptorAppearance();
		public GridSummaryColumnDescriptorCollection SummaryColumns { get; } = new GridSummaryColumnDescriptorCollection();
	}

	public class GridSummaryRowDescriptorCollection : List<GridSummaryRowDescriptor> { }

	/// <summary>The columns, relations, groups, sorts and summaries of one table of the grid's data.</summary>
	public class GridTableDescriptor : TableDescriptor
	{
		internal readonly GridGroupingControl Grid;
		internal DataTable Data;
		List<(GridSummaryRowDescriptor, GridSummaryColumnDescriptor)> summaryKey;
		SummaryDescriptorCollection summaries;

		internal GridTableDescriptor(GridGroupingControl grid)
		{
			Grid = grid;
			GroupedColumns.Changed += (s, e) => grid.Reinitialize();
			SortedColumns.Changed += (s, e) => grid.Reinitialize();
			VisibleColumns.Changed += (s, e) => grid.Repaint();
		}
		public GridColumnDescriptorCollection Columns { get; } = new GridColumnDescriptorCollection();
		public GridVisibleColumnDescriptorCollection VisibleColumns { get; } = new GridVisibleColumnDescriptorCollection();
		public GridRelationDescriptorCollection Relations { get; } = new GridRelationDescriptorCollection();
		public GridSummaryRowDescriptorCollection SummaryRows { get; } = new GridSummaryRowDescriptorCollection();
		public GridTableOptionsStyleInfo TableOptions { get; } = new GridTableOptionsStyleInfo();
		public GridGroupOptionsStyleInfo TopLevelGroupOptions { get; } = new GridGroupOptionsStyleInfo();
		/// <summary>
		/// AllowEdit, AllowNew and AllowRemove are only stored and the grid never edits, adds or
		/// removes records, where Syncfusion's grid lets the user do so when they are true.
		/// </summary>
		public bool AllowEdit { get; set; }
		public bool AllowNew { get; set; }
		public bool AllowRemove { get; set; }
		public bool AllowCalculateMaxColumnWidth { get; set; }

		/// <summary>Takes the columns and child relations of a new source; grouping, sorting and summaries stay.</summary>
		internal void Bind(DataTable table)
		{
			Data = table;
			Name = table?.TableName;
			Columns.Items.Clear();
			VisibleColumns.Items.Clear();
			Relations.Clear();
			if (table == null) return;
			foreach (DataColumn c in table.Columns)
			{
				Columns.Items.Add(new GridColumnDescriptor(c.ColumnName, this));
				VisibleColumns.Items.Add(new GridVisibleColumnDescriptor(c.ColumnName));
			}
			foreach (DataRelation r in table.ChildRelations)
			{
				var child = new GridTableDescriptor(Grid);
				child.Bind(r.ChildTable);
				Relations.Add(new GridRelationDescriptor { Name = r.RelationName, Relation = r, ChildTableDescriptor = child });
			}
		}

		/// <summary>The columns shown: the visible ones, or all when none are named.</summary>
		internal List<string> Shown => (VisibleColumns.Count > 0 ? VisibleColumns.Items.Select(v => v.Name) : Columns.Items.Select(c => c.Name)).ToList();

		/// <summary>The grouped columns this table has, outermost first.</summary>
		internal List<string> GroupBy => GroupedColumns.Cast<SortColumnDescriptor>().Select(s => s.Name).Where(n => Data != null && Data.Columns.Contains(n)).ToList();

		internal int Width(string column) => Columns[column]?.Width ?? 80;

		/// <summary>One summary per summary column, named row name + column name; new ones are offered to QueryCustomSummary.</summary>
		internal override SummaryDescriptorCollection BuildSummaries()
		{
			var key = SummaryRows.SelectMany(r => r.SummaryColumns.Select(c => (r, c))).ToList();
			if (summaryKey != null && summaryKey.SequenceEqual(key)) return summaries;
			summaryKey = key;
			summaries = new SummaryDescriptorCollection();
			foreach (var (row, col) in key)
				summaries.Add(new SummaryDescriptor { Name = row.Name + col.Name, DataMember = col.DataMember, Type = col.SummaryType });
			foreach (SummaryDescriptor sd in summaries)
				Grid.RaiseQueryCustomSummary(sd);
			return summaries;
		}
	}

	public class GridQueryCustomSummaryEventArgs : EventArgs
	{
		internal GridQueryCustomSummaryEventArgs(SummaryDescriptor sd) { SummaryDescriptor = sd; }
		public SummaryDescriptor SummaryDescriptor { get; }
	}
	public delegate void GridQueryCustomSummaryEventHandler(object sender, GridQueryCustomSummaryEventArgs e);

	public class GridQueryAllowDragColumnEventArgs : EventArgs
	{
		public bool AllowDrag { get; set; } = true;
	}
	public delegate void GridQueryAllowDragColumnEventHandler(object sender, GridQueryAllowDragColumnEventArgs e);

	public class GridQueryAllowGroupByColumnEventArgs : EventArgs
	{
		public bool AllowGroupByColumn { get; set; } = true;
	}
	public delegate void GridQueryAllowGroupByColumnEventHandler(object sender, GridQueryAllowGroupByColumnEventArgs e);

	public class GridQueryAllowSortColumnEventArgs : EventArgs
	{
		public bool AllowSort { get; set; } = true;
	}
	public delegate void GridQueryAllowSortColumnEventHandler(object sender, GridQueryAllowSortColumnEventArgs e);
}
