// Stands in for Syncfusion's GridGroupingControl (Syncfusion.Windows.Forms.Grid.Grouping, paid licence): a
// read-only, owner-drawn grid that groups, sorts and sums a DataTable (with nested child relations), on plain WinForms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Regex = System.Text.RegularExpressions.Regex;
using System.Windows.Forms;
using Syncfusion.Grouping;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
	internal enum RowKind { Header, Caption, Record, Summary }

	/// <summary>One displayed line: column header, group caption, record or summary.</summary>
	internal class GridRow
	{
		public RowKind Kind;
		public int Level;
		int? indent;
		/// <summary>How far the line is indented when drawn (summaries line up with their records).</summary>
		public int Indent { get => indent ?? Level; set => indent = value; }
		public GridTableDescriptor Td;
		public string Text;
		public object[] Values;
		public string[] Texts;
		public Group Group;
		public Record Record;
	}

	public class GridTable : Table
	{
		static readonly IComparer<object> Order = Comparer<object>.Create((a, b) => a == null ? (b == null ? 0 : -1) : b == null ? 1 : System.Collections.Comparer.Default.Compare(a, b));

		internal GridTable(GridTableDescriptor td) : base(td) { }
		public new GridTableDescriptor TableDescriptor => (GridTableDescriptor)Descriptor;
		public void ExpandAllGroups() => SetGroups(true);
		public void CollapseAllGroups() => SetGroups(false);
		public void ExpandAllRecords() => SetRecords(true);
		public void CollapseAllRecords() => SetRecords(false);
		/// <summary>
		/// includeHidden is ignored: the width is the header row's indent plus its shown columns,
		/// where Syncfusion counts hidden columns too when it is true.
		/// </summary>
		public int GetTotalWidthOfTable(bool includeHidden) => TableDescriptor.Grid.RowWidth(TableDescriptor.Grid.HeaderRow());

		/// <summary>Adds the rows, sorted by grouped then sorted columns, to this table and groups them under <paramref name="top"/>; child rows go to the related tables.</summary>
		internal void Fill(IEnumerable<DataRow> rows, Group top, Record parent)
		{
			GridTableDescriptor td = TableDescriptor;
			IEnumerable<Record> records = rows.Select(r => new Record { Row = r, ParentTable = this, ParentRecord = parent });
			IOrderedEnumerable<Record> sorted = null;
			foreach (SortColumnDescriptor key in td.GroupedColumns.Cast<SortColumnDescriptor>().Concat(td.SortedColumns.Cast<SortColumnDescriptor>()))
			{
				if (!td.Data.Columns.Contains(key.Name)) continue;
				Func<Record, object> value = r => r.GetValue(key.Name);
				bool down = key.SortDirection == ListSortDirection.Descending;
				sorted = sorted == null ? (down ? records.OrderByDescending(value, Order) : records.OrderBy(value, Order))
					: (down ? sorted.ThenByDescending(value, Order) : sorted.ThenBy(value, Order));
			}
			List<Record> list = (sorted ?? records).ToList();
			Records.AddRange(list);
			top.Category = top.CategoryName = td.Name;
			top.Fill(list, td.GroupBy, 0);
			if (TopLevelGroup != top) TopLevelGroup.Records.AddRange(list);
			while (RelatedTables.Count < td.Relations.Count)
				RelatedTables.Add(new GridTable(td.Relations[RelatedTables.Count].ChildTableDescriptor) { TopLevelGroup = new Group() });
			foreach (Record r in list)
			{
				for (int i = 0; i < td.Relations.Count; i++)
				{
					var nested = new NestedTable { Relation = td.Relations[i], ChildTable = new ChildTable() };
					r.NestedTables.Add(nested);
					((GridTable)RelatedTables[i]).Fill(r.Row.GetChildRows(td.Relations[i].Relation), nested.ChildTable, r);
				}
			}
		}

		static IEnumerable<Table> Tables(Table t) => new[] { t }.Concat(t.RelatedTables.SelectMany(Tables));

		void SetGroups(bool expand)
		{
			TopLevelGroup.IsExpanded |= expand;
			var tops = Tables(this).SelectMany(t => t.Records).SelectMany(r => r.NestedTables).Select(n => (Group)n.ChildTable).ToList();
			tops.Add(TopLevelGroup);
			foreach (Group g in tops) Walk(g, expand);
			TableDescriptor.Grid.Repaint();
		}

		static void Walk(Group g, bool expand)
		{
			foreach (Group child in g.Groups)
			{
				child.IsExpanded = expand;
				Walk(child, expand);
			}
		}

		void SetRecords(bool expand)
		{
			foreach (Record r in Tables(this).SelectMany(t => t.Records)) r.IsExpanded = expand;
			TableDescriptor.Grid.Repaint();
		}
	}

	/// <summary>
	/// Only displays data: no cell can be edited or made current, where Syncfusion's control edits
	/// cells and keeps a current cell.
	/// </summary>
	public class GridGroupingControl : Control, ISupportInitialize
	{
		internal const int Indent = 16;
		object dataSource;
		GridTable table;
		bool stale = true;
		int updating;

		public GridGroupingControl()
		{
			TableDescriptor = new GridTableDescriptor(this);
			TableControl = new GridTableControl(this) { Dock = DockStyle.Fill };
			Controls.Add(TableControl);
		}
		public GridTableDescriptor TableDescriptor { get; }
		public GridTable Table
		{
			get
			{
				if (stale)
				{
					GridTable old = table;
					table = new GridTable(TableDescriptor) { TopLevelGroup = new Group() };
					stale = false;
					if (TableDescriptor.Data != null)
						table.Fill(TableDescriptor.Data.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted), table.TopLevelGroup, null);
					if (old == null) return table;
					// Groups that were open or closed before the regrouping stay so.
					var expanded = new Dictionary<string, bool>();
					foreach (var (key, g) in Keyed(old.TopLevelGroup, "")) expanded[key] = g.IsExpanded;
					foreach (var (key, g) in Keyed(table.TopLevelGroup, "")) g.IsExpanded = !expanded.TryGetValue(key, out bool open) || open;
					table.TopLevelGroup.IsExpanded = old.TopLevelGroup.IsExpanded;
				}
				return table;
			}
		}
		public GridTableControl TableControl { get; }
		public GridTableModel TableModel { get; } = new GridTableModel();
		public GridAppearance Appearance { get; } = new GridAppearance();
		public GridGroupOptionsStyleInfo ChildGroupOptions { get; } = new GridGroupOptionsStyleInfo();
		public GridGroupOptionsStyleInfo TopLevelGroupOptions => TableDescriptor.TopLevelGroupOptions;
		public GridGroupOptionsStyleInfo NestedTableGroupOptions { get; } = new GridGroupOptionsStyleInfo();
		public GridTableOptionsStyleInfo TableOptions => TableDescriptor.TableOptions;
		/// <summary>
		/// Only stored: no group drop area is drawn and columns are grouped from the header's
		/// right-click menu, where Syncfusion shows an area above the grid onto which headers are
		/// dragged to group by them.
		/// </summary>
		public bool ShowGroupDropArea { get; set; }
		public EngineOptimizations AllowedOptimizations { get; set; }
		public bool UseDefaultsForFasterDrawing { get; set; }
		public bool UseLazyUniformChildListRelation { get; set; }
		public string VersionInfo { get; set; }
		public event GridQueryCustomSummaryEventHandler QueryCustomSummary;
		public event GridQueryAllowDragColumnEventHandler TableControlQueryAllowDragColumn;

		/// <summary>A DataTable, or a DataSet whose first table is shown with its child relations.</summary>
		public object DataSource
		{
			get { return dataSource; }
			set
			{
				dataSource = value;
				TableDescriptor.Bind(value as DataTable ?? (value as DataSet)?.Tables[0]);
				Reinitialize();
			}
		}

		static IEnumerable<(string, Group)> Keyed(Group g, string path) =>
			g.Groups.SelectMany(c => new[] { (path + "\n" + c.CategoryName + "=" + c.Category, c) }.Concat(Keyed(c, path + "\n" + c.CategoryName + "=" + c.Category)));

		/// <summary>Marks the groups out of date; the next read of Table regroups the source.</summary>
		public void Reinitialize()
		{
			stale = true;
			Repaint();
		}
		public void BeginUpdate() => updating++;
		/// <summary>
		/// invalidate is ignored and the grid repaints whenever no BeginUpdate is left open, where
		/// Syncfusion redraws only when it is true.
		/// </summary>
		public void EndUpdate(bool invalidate)
		{
			if (updating > 0) updating--;
			Repaint();
		}
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		internal bool Updating => updating > 0;
		internal void Repaint()
		{
			if (updating == 0) TableControl.Invalidate();
		}
		internal void RaiseQueryCustomSummary(SummaryDescriptor sd) => QueryCustomSummary?.Invoke(this, new GridQueryCustomSummaryEventArgs(sd));
		/// <summary>
		/// Raised only before the header menu groups or ungroups a column, as this grid has no
		/// column dragging; Syncfusion raises it when a header is dragged.
		/// </summary>
		internal bool AllowDrag()
		{
			var e = new GridQueryAllowDragColumnEventArgs();
			TableControlQueryAllowDragColumn?.Invoke(this, e);
			return e.AllowDrag;
		}

		internal GridRow HeaderRow() => Header(TableDescriptor, (TopLevelGroupOptions.CaptionText != null ? 1 : 0) + TableDescriptor.GroupBy.Count);

		static GridRow Header(GridTableDescriptor td, int level)
		{
			List<string> cols = td.Shown;
			return new GridRow { Kind = RowKind.Header, Level = level, Td = td, Texts = cols.ToArray(), Values = new object[cols.Count] };
		}

		/// <summary>The lines of the grid below the column header; with <paramref name="all"/> collapsed groups and records are opened.</summary>
		internal List<GridRow> BuildRows(bool all)
		{
			var rows = new List<GridRow>();
			if (TableDescriptor.Data != null) AddGroup(rows, Table.TopLevelGroup, TableDescriptor, 0, all, TopLevelGroupOptions, HeaderRow().Level);
			return rows;
		}

		void AddGroup(List<GridRow> rows, Group g, GridTableDescriptor td, int level, bool all, GridGroupOptionsStyleInfo options, int recordLevel)
		{
			bool caption = options.CaptionText != null || options == ChildGroupOptions;
			if (caption) rows.Add(new GridRow { Kind = RowKind.Caption, Level = level, Td = td, Group = g, Text = Caption(g, td, options.CaptionText) });
			int inner = caption ? level + 1 : level;
			bool open = all || !caption || g.IsExpanded;
			GridSummaryRowPlacement place = options.SummaryRowPlacement;
			bool sums = options.ShowSummaries && (open || options.ShowGroupSummaryWhenCollapsed);
			if (sums && (place == GridSummaryRowPlacement.Top || place == GridSummaryRowPlacement.BeforeRecords)) AddSummaries(rows, g, td, inner, recordLevel);
			if (open)
			{
				foreach (Group child in g.Groups) AddGroup(rows, child, td, inner, all, ChildGroupOptions, recordLevel);
				foreach (Record r in g.Records)
				{
					List<string> cols = td.Shown;
					object[] values = cols.Select(r.GetValue).ToArray();
					rows.Add(new GridRow { Kind = RowKind.Record, Level = inner, Td = td, Record = r, Values = values, Texts = cols.Select((c, i) => Format(td.Columns[c], values[i])).ToArray() });
					foreach (NestedTable n in r.NestedTables)
					{
						if (!all && !(r.IsExpanded && n.IsExpanded)) continue;
						GridTableDescriptor child = ((GridRelationDescriptor)n.Relation).ChildTableDescriptor;
						GridRow header = Header(child, inner + 1 + (NestedTableGroupOptions.CaptionText != null ? 1 : 0) + child.GroupBy.Count);
						rows.Add(header);
						AddGroup(rows, n.ChildTable, child, inner + 1, all, NestedTableGroupOptions, header.Level);
					}
				}
			}
			if (sums && (place == GridSummaryRowPlacement.Bottom || place == GridSummaryRowPlacement.AfterRecords)) AddSummaries(rows, g, td, inner, recordLevel);
		}

		string Caption(Group g, GridTableDescriptor td, string text) => (text ?? "{CategoryName}: {Category} - {RecordCount} Items")
			.Replace("{CategoryName}", g.CategoryName).Replace("{Category}", Format(td.Columns[g.CategoryName], g.Category))
			.Replace("{RecordCount}", g.AllRecords.Count().ToString());

		void AddSummaries(List<GridRow> rows, Group g, GridTableDescriptor td, int level, int indent)
		{
			SummaryDescriptorCollection sds = td.Summaries;
			List<string> cols = td.Shown;
			int k = 0;
			foreach (GridSummaryRowDescriptor sr in td.SummaryRows)
			{
				var row = new GridRow { Kind = RowKind.Summary, Level = level, Indent = indent, Td = td, Group = g, Values = new object[cols.Count], Texts = new string[cols.Count] };
				foreach (GridSummaryColumnDescriptor sc in sr.SummaryColumns)
				{
					SummaryDescriptor sd = sds[k++];
					int i = cols.IndexOf(sc.DisplayColumn ?? sc.DataMember);
					if (i < 0) continue;
					SummaryBase sum = g.Summary(sd);
					row.Values[i] = sum.GetType().GetProperty("Sum")?.GetValue(sum);
					row.Texts[i] = FormatSummary(sc.Format, sum);
				}
				if (cols.Count > 0 && row.Texts[0] == null) row.Texts[0] = sr.Title;
				rows.Add(row);
			}
		}

		/// <summary>Fills "{Property:format}" parts of a summary format from the summary's properties, e.g. "{Sum:c}".</summary>
		static string FormatSummary(string format, SummaryBase sum) => Regex.Replace(format ?? "{Sum}", @"\{(\w+)(:[^}]*)?\}", m =>
		{
			object value = sum.GetType().GetProperty(m.Groups[1].Value)?.GetValue(sum);
			try { return string.Format(CultureInfo.CurrentCulture, "{0" + m.Groups[2].Value + "}", value); }
			catch (FormatException) { return Convert.ToString(value, CultureInfo.CurrentCulture); }
		});

		internal string Format(GridColumnDescriptor col, object value)
		{
			string format = col?.Appearance.AnyCell.Format ?? Appearance.AnyCell.Format;
			if (value == null) return "";
			return format != null && value is IFormattable f ? f.ToString(format, CultureInfo.CurrentCulture) : Convert.ToString(value, CultureInfo.CurrentCulture);
		}

		internal int RowWidth(GridRow r) => r.Indent * Indent + r.Td.Shown.Sum(r.Td.Width);

		internal string ColumnAt(GridRow r, int x)
		{
			x -= r.Indent * Indent;
			foreach (string c in r.Td.Shown)
			{
				x -= r.Td.Width(c);
				if (x < 0) return c;
			}
			return null;
		}

		/// <summary>Draws one line at (x, y); widths are multiplied by <paramref name="scale"/> (printing).</summary>
		internal void DrawRow(Graphics g, Font font, GridRow r, float x, float y, float h, float scale, bool alternate)
		{
			x += r.Indent * Indent * scale;
			Color back = r.Kind == RowKind.Header ? SystemColors.Control : r.Kind == RowKind.Caption ? Color.FromArgb(222, 231, 246)
				: r.Kind == RowKind.Summary ? Color.FromArgb(250, 246, 226)
				: alternate && Appearance.AlternateRecordFieldCell.Interior != null ? Appearance.AlternateRecordFieldCell.Interior.BackColor : Color.White;
			using (var fill = new SolidBrush(back))
			using (var text = new SolidBrush(Color.Black))
			using (var line = new Pen(Color.Silver))
			using (var format = new StringFormat { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
			{
				if (r.Kind == RowKind.Caption)
				{
					var rect = new RectangleF(x, y, Math.Max(200, r.Td.Shown.Sum(r.Td.Width)) * scale, h);
					g.FillRectangle(fill, rect);
					g.DrawLine(line, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
					g.DrawString((r.Group.IsExpanded ? "\u2212 " : "+ ") + r.Text, font, text, rect, format);
					return;
				}
				List<string> cols = r.Td.Shown;
				for (int i = 0; i < cols.Count; i++)
				{
					var rect = new RectangleF(x, y, r.Td.Width(cols[i]) * scale, h);
					g.FillRectangle(fill, rect);
					g.DrawRectangle(line, rect.X, rect.Y, rect.Width, rect.Height);
					GridHorizontalAlignment? align = r.Kind == RowKind.Header ? Appearance.AnyHeaderCell.Align ?? GridHorizontalAlignment.Center
						: r.Td.Columns[cols[i]]?.Appearance.AnyCell.Align ?? Appearance.AnyCell.Align;
					format.Alignment = align == GridHorizontalAlignment.Right ? StringAlignment.Far : align == GridHorizontalAlignment.Center ? StringAlignment.Center : StringAlignment.Near;
					rect.Inflate(-2, 0);
					g.DrawString(r.Texts[i] ?? "", font, text, rect, format);
					x += r.Td.Width(cols[i]) * scale;
				}
			}
		}
	}

	/// <summary>The drawing surface of the grid: scrolls, opens and closes groups, sorts and groups by header gestures.</summary>
	public class GridTableControl : ScrollableControl
	{
		internal readonly GridGroupingControl Grid;
		List<GridRow> rows = new List<GridRow>();

		internal GridTableControl(GridGroupingControl grid)
		{
			Grid = grid;
			AutoScroll = true;
			DoubleBuffered = true;
			ResizeRedraw = true;
			BackColor = SystemColors.Window;
		}
		public event GridQueryAllowGroupByColumnEventHandler QueryAllowGroupByColumn;
		public event GridQueryAllowSortColumnEventHandler QueryAllowSortColumn;
		int RowHeight => Grid.TableOptions.RecordRowHeight;
		int HeaderHeight => Grid.TableOptions.ColumnHeaderRowHeight;

		public void ScrollCellInView(GridRangeInfo range) => AutoScrollPosition = new Point(-AutoScrollPosition.X, Math.Max(0, range.Top - 1) * RowHeight);

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (Grid.Updating) return;
			rows = Grid.BuildRows(false);
			GridRow header = Grid.HeaderRow();
			var size = new Size(Math.Max(Grid.RowWidth(header), rows.Select(Grid.RowWidth).DefaultIfEmpty(0).Max()), HeaderHeight + rows.Count * RowHeight);
			if (AutoScrollMinSize != size) AutoScrollMinSize = size;
			int first = Math.Max(0, -AutoScrollPosition.Y / RowHeight);
			for (int i = first; i < rows.Count && i * RowHeight + AutoScrollPosition.Y < Height; i++)
				Grid.DrawRow(e.Graphics, Font, rows[i], AutoScrollPosition.X, HeaderHeight + i * RowHeight + AutoScrollPosition.Y, RowHeight, 1, i % 2 == 1);
			Grid.DrawRow(e.Graphics, Font, header, AutoScrollPosition.X, 0, HeaderHeight, 1, false);
		}

		GridRow RowAt(Point p, out string column)
		{
			int i = (p.Y - HeaderHeight - AutoScrollPosition.Y) / RowHeight;
			GridRow r = p.Y < HeaderHeight ? Grid.HeaderRow() : i < rows.Count ? rows[i] : null;
			column = r == null ? null : Grid.ColumnAt(r, p.X - AutoScrollPosition.X);
			return r;
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			GridRow r = RowAt(e.Location, out string column);
			if (e.Button == MouseButtons.Right)
			{
				if (r != null && r.Kind == RowKind.Header && column != null) HeaderMenu(r.Td, column).Show(this, e.Location);
				else Grid.ContextMenu?.Show(this, e.Location);
			}
			else if (r?.Kind == RowKind.Caption)
			{
				r.Group.IsExpanded = !r.Group.IsExpanded;
				Invalidate();
			}
			else if (r?.Kind == RowKind.Header && column != null && r.Td == Grid.TableDescriptor) Sort(column);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			GridRow r = RowAt(e.Location, out string column);
			if (r?.Kind != RowKind.Record || r.Record.NestedTables.Count == 0) return;
			r.Record.IsExpanded = !r.Record.IsExpanded;
			Invalidate();
		}

		protected override void WndProc(ref Message m)
		{
			// WM_CONTEXTMENU: the menus are shown by OnMouseClick.
			if (m.Msg != 0x7B) base.WndProc(ref m);
		}

		void Sort(string column)
		{
			var e = new GridQueryAllowSortColumnEventArgs();
			QueryAllowSortColumn?.Invoke(this, e);
			if (!e.AllowSort) return;
			SortColumnDescriptorCollection sorted = Grid.TableDescriptor.SortedColumns;
			var scd = new SortColumnDescriptor(column, ListSortDirection.Ascending);
			for (int i = 0; i < sorted.Count; i++)
			{
				if (sorted[i].Equals(scd))
				{
					sorted.Toggle(i);
					return;
				}
			}
			// Ctrl adds a further sort column; a plain click replaces the sort.
			if (ModifierKeys != Keys.Control) sorted.Clear();
			sorted.Add(scd);
		}

		ContextMenu HeaderMenu(GridTableDescriptor td, string column)
		{
			SortColumnDescriptorCollection grouped = td.GroupedColumns;
			var scd = new SortColumnDescriptor(column, ListSortDirection.Ascending);
			bool isGrouped = grouped.Contains(scd);
			var menu = new ContextMenu();
			menu.MenuItems.Add((isGrouped ? "Ungroup by " : "Group by ") + column, (s, a) =>
			{
				var e = new GridQueryAllowGroupByColumnEventArgs();
				QueryAllowGroupByColumn?.Invoke(this, e);
				if (!e.AllowGroupByColumn || !Grid.AllowDrag()) return;
				if (isGrouped) grouped.Remove(scd);
				else grouped.Add(scd);
			});
			return menu;
		}
	}
}
