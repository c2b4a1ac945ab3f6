// Stands in for Syncfusion's Tools controls (Syncfusion.Windows.Forms.Tools, paid licence): tree, drag highlight,
// tabs, task bar, date picker, number boxes, check box, progress bar and card layout, on their WinForms twins.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
	public class TreeNodeAdvCollection : IEnumerable
	{
		readonly IList list;
		internal TreeNodeAdvCollection(IList list) { this.list = list; }
		public int Count => list.Count;
		public TreeNodeAdv this[int index] => (TreeNodeAdv)list[index];
		public void Add(TreeNodeAdv node) => list.Add(node);
		public void Insert(int index, TreeNodeAdv node) => list.Insert(index, node);
		public void Remove(TreeNodeAdv node) => list.Remove(node);
		public void RemoveAt(int index) => list.RemoveAt(index);
		public void Clear() => list.Clear();
		public IEnumerator GetEnumerator() => list.GetEnumerator();
	}

	public class TreeNodeAdv : TreeNode
	{
		internal TreeViewAdv RootOf;
		/// <summary>The child nodes; for a tree's Root, the tree's top-level nodes.</summary>
		public new TreeNodeAdvCollection Nodes => RootOf != null ? RootOf.Nodes : new TreeNodeAdvCollection(base.Nodes);
		public bool Expanded
		{
			get { return IsExpanded; }
			set { if (value) Expand(); else Collapse(); }
		}
		/// <summary>The first index picks the node's image in the tree's ImageList.</summary>
		public int[] LeftImageIndices
		{
			get { return new[] { ImageIndex }; }
			set { ImageIndex = SelectedImageIndex = value.Length > 0 ? value[0] : -1; }
		}
		public string HelpText
		{
			get { return ToolTipText; }
			set { ToolTipText = value; }
		}
		public Font Font => NodeFont ?? TreeView?.Font;
		public Rectangle TextBounds => Bounds;
		public new TreeViewAdv TreeView => base.TreeView as TreeViewAdv;
		public void CollapseAll() => Collapse(false);
	}

	public class TreeViewAdvNodeEventArgs : EventArgs
	{
		internal TreeViewAdvNodeEventArgs(TreeNodeAdv node) { Node = node; }
		public TreeNodeAdv Node { get; }
	}

	public delegate void TreeViewAdvNodeEventHandler(object sender, TreeViewAdvNodeEventArgs e);

	public class TreeViewAdv : TreeView
	{
		public TreeViewAdv()
		{
			Nodes = new TreeNodeAdvCollection(base.Nodes);
			Root = new TreeNodeAdv { RootOf = this };
			ShowNodeToolTips = true;
		}
		public TreeNodeAdv Root { get; }
		public new TreeNodeAdvCollection Nodes { get; }
		public new TreeNodeAdv SelectedNode
		{
			get { return base.SelectedNode as TreeNodeAdv; }
			set { base.SelectedNode = value; }
		}
		/// <summary>The node under the last right mouse press, or null.</summary>
		public TreeNodeAdv RMouseDownNode { get; private set; }
		public TreeNodeAdvCollection ExpandedNodes => new TreeNodeAdvCollection(All(base.Nodes).Where(n => n.IsExpanded).ToList());
		public new event EventHandler AfterSelect;
		public new event TreeViewAdvNodeEventHandler AfterExpand;
		public new event TreeViewAdvNodeEventHandler AfterCollapse;
		public TreeNodeAdv PointToNode(Point p) => GetNodeAt(p) as TreeNodeAdv;

		static IEnumerable<TreeNode> All(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right) RMouseDownNode = PointToNode(e.Location);
			base.OnMouseDown(e);
		}
		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			// The dragged node becomes the selected one, which the ItemDrag handlers read.
			if (e.Item is TreeNodeAdv node) base.SelectedNode = node;
			base.OnItemDrag(e);
		}
		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			AfterSelect?.Invoke(this, e);
		}
		protected override void OnAfterExpand(TreeViewEventArgs e)
		{
			base.OnAfterExpand(e);
			AfterExpand?.Invoke(this, new TreeViewAdvNodeEventArgs(e.Node as TreeNodeAdv));
		}
		protected override void OnAfterCollapse(TreeViewEventArgs e)
		{
			base.OnAfterCollapse(e);
			AfterCollapse?.Invoke(this, new TreeViewAdvNodeEventArgs(e.Node as TreeNodeAdv));
		}
	}

	[Flags]
	public enum TreeViewDropPositions { None = 0, Above = 1, Below = 2, Onto = 4 }

	public class QueryAllowedPositionsEventArgs : EventArgs
	{
		internal QueryAllowedPositionsEventArgs(TreeNodeAdv node) { HighlightNode = node; }
		public TreeNodeAdv HighlightNode { get; }
		public TreeViewDropPositions AllowedPositions { get; set; } = TreeViewDropPositions.Above | TreeViewDropPositions.Below | TreeViewDropPositions.Onto;
	}

	public delegate void QueryAllowedPositionsEventHandler(object sender, QueryAllowedPositionsEventArgs e);

	public class QueryDragInsertInfoEventArgs : EventArgs
	{
		public Color DragInsertColor { get; set; } = Color.Black;
	}

	public delegate void QueryDragInsertInfoEventHandler(object sender, QueryDragInsertInfoEventArgs e);

	/// <summary>Works out and shows where a dragged node would land on the node under the pointer.</summary>
	public class TreeViewAdvDragHighlightTracker
	{
		readonly TreeViewAdv tree;
		public TreeViewAdvDragHighlightTracker(TreeViewAdv tree) { this.tree = tree; }
		public int EdgeSensitivityAtBottom { get; set; }
		public int EdgeSensitivityOnTop { get; set; }
		public TreeNodeAdv HighlightNode { get; private set; }
		public TreeViewDropPositions DropPosition { get; private set; }
		public event QueryAllowedPositionsEventHandler QueryAllowedPositionsForNode;
		public event QueryDragInsertInfoEventHandler QueryDragInsertInfo;

		/// <summary>The upper quarter of a node means Above, the lower quarter Below, the middle Onto, as far as the node allows.</summary>
		public void SetHighlightNode(TreeNodeAdv node, Point p)
		{
			TreeViewDropPositions position = TreeViewDropPositions.None;
			Color color = Color.Black;
			if (node != null)
			{
				var allowed = new QueryAllowedPositionsEventArgs(node);
				QueryAllowedPositionsForNode?.Invoke(this, allowed);
				var info = new QueryDragInsertInfoEventArgs();
				QueryDragInsertInfo?.Invoke(this, info);
				color = info.DragInsertColor;
				Rectangle b = node.Bounds;
				bool upper = p.Y < b.Top + b.Height / 2;
				TreeViewDropPositions edge = upper ? TreeViewDropPositions.Above : TreeViewDropPositions.Below;
				bool nearEdge = p.Y < b.Top + b.Height / 4 || p.Y >= b.Bottom - b.Height / 4;
				foreach (TreeViewDropPositions want in nearEdge ? new[] { edge, TreeViewDropPositions.Onto } : new[] { TreeViewDropPositions.Onto, edge })
				{
					if ((allowed.AllowedPositions & want) != 0)
					{
						position = want;
						break;
					}
				}
			}
			if (node == HighlightNode && position == DropPosition) return;
			if (HighlightNode != null) HighlightNode.BackColor = Color.Empty;
			HighlightNode = node;
			DropPosition = position;
			tree.Refresh();
			if (node == null || position == TreeViewDropPositions.None) return;
			if (position == TreeViewDropPositions.Onto)
				node.BackColor = Color.LightSteelBlue;
			else
			{
				int y = position == TreeViewDropPositions.Above ? node.Bounds.Top : node.Bounds.Bottom - 1;
				using (Graphics g = tree.CreateGraphics())
				using (var pen = new Pen(color, 2))
					g.DrawLine(pen, node.Bounds.Left, y, tree.ClientSize.Width, y);
			}
		}

		public void ClearHighlightNode() => SetHighlightNode(null, Point.Empty);
	}

	public class TabPageAdvClosingEventArgs : CancelEventArgs { }

	public delegate void TabPageAdvClosingEventHandler(object sender, TabPageAdvClosingEventArgs e);

	public class TabPageAdv : TabPage
	{
		public TabPageAdv(string text) : base(text) { }
		public event TabPageAdvClosingEventHandler Closing;
		public event EventHandler Closed;
		internal bool RaiseClosing()
		{
			var e = new TabPageAdvClosingEventArgs();
			Closing?.Invoke(this, e);
			return !e.Cancel;
		}
		internal void RaiseClosed() => Closed?.Invoke(this, EventArgs.Empty);
	}

	public class TabPageAdvCollection
	{
		readonly TabControl.TabPageCollection pages;
		internal TabPageAdvCollection(TabControl.TabPageCollection pages) { this.pages = pages; }
		public int Count => pages.Count;
		public void Add(TabPageAdv page) => pages.Add(page);
		public void Insert(int index, TabPageAdv page) => pages.Insert(index, page);
	}

	/// <summary>Tabs the user closes with a middle click or the tab's context menu "Close".</summary>
	public class TabControlAdv : TabControl
	{
		TabPageAdv menuPage;

		public TabControlAdv()
		{
			TabPages = new TabPageAdvCollection(base.TabPages);
			var menu = new ContextMenu();
			menu.MenuItems.Add("Close", (s, e) => Close(menuPage));
			menu.Popup += (s, e) => menu.MenuItems[0].Visible = (menuPage = PageAt(PointToClient(MousePosition))) != null;
			ContextMenu = menu;
		}
		public new TabPageAdvCollection TabPages { get; }
		public new TabPageAdv SelectedTab => base.SelectedTab as TabPageAdv;

		TabPageAdv PageAt(Point p)
		{
			for (int i = 0; i < base.TabPages.Count; i++)
				if (GetTabRect(i).Contains(p)) return base.TabPages[i] as TabPageAdv;
			return null;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Middle) Close(PageAt(e.Location));
		}

		/// <summary>Raises Closing (which may cancel), removes the page, then raises Closed.</summary>
		void Close(TabPageAdv page)
		{
			if (page == null || !page.RaiseClosing()) return;
			base.TabPages.Remove(page);
			page.RaiseClosed();
		}
	}

	public enum XPTaskBarStyle { Office2007 }

	/// <summary>Stacks its boxes from top to bottom.</summary>
	public class XPTaskBar : Panel, ISupportInitialize
	{
		public XPTaskBar() { AutoScroll = true; }
		public ImageList HeaderImageList { get; set; }
		/// <summary>
		/// The theme and style are only stored; boxes paint one fixed blue gradient header whatever
		/// Office2007ColorScheme or Style says, unlike Syncfusion's task bar, which draws with its
		/// color scheme.
		/// </summary>
		public Office2007Theme Office2007ColorScheme { get; set; }
		public XPTaskBarStyle Style { get; set; }
		public int VerticalPadding { get; set; }
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		protected override void OnLayout(LayoutEventArgs e)
		{
			int y = AutoScrollPosition.Y;
			foreach (Control c in Controls)
			{
				c.SetBounds(0, y, ClientSize.Width, c.Height);
				y += c.Height + VerticalPadding;
			}
			base.OnLayout(e);
		}
	}

	/// <summary>A box with a header; its content shows below the header unless Collapsed.</summary>
	public class XPTaskBarBox : Panel
	{
		const int HeaderHeight = 28;
		bool collapsed;
		int childHeight = 100;

		public XPTaskBarBox()
		{
			DoubleBuffered = true;
			ResizeRedraw = true;
		}
		/// <summary>
		/// The animation settings are only stored, and the bool passed to CollapseContent and
		/// ExpandContent is ignored: the box jumps to its new height at once, whereas Syncfusion's
		/// XPTaskBarBox animates the collapse and expand.
		/// </summary>
		public int AnimationDelay { get; set; }
		public int AnimationPositionsCount { get; set; }
		public Font HeaderFont { get; set; }
		public int HeaderImageIndex { get; set; } = -1;
		public ImageList HeaderImageList { get; set; }
		public ImageList ImageList { get; set; }
		public bool HitTaskBoxArea { get; set; } = true;
		public bool ShowCollapseButton { get; set; } = true;
		public bool Collapsed
		{
			get { return collapsed; }
			set
			{
				collapsed = value;
				Fit();
			}
		}
		public int PreferredChildPanelHeight
		{
			get { return childHeight; }
			set
			{
				childHeight = value;
				Fit();
			}
		}
		public void CollapseContent(bool animate) => Collapsed = true;
		public void ExpandContent(bool animate) => Collapsed = false;
		public void ExpandContent() => Collapsed = false;

		void Fit()
		{
			Height = HeaderHeight + (collapsed ? 0 : childHeight + 1);
			foreach (Control c in Controls) c.Visible = !collapsed;
			Parent?.PerformLayout();
			Invalidate();
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			e.Control.Visible = !collapsed;
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			foreach (Control c in Controls) c.SetBounds(2, HeaderHeight, Width - 4, childHeight);
			base.OnLayout(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			var header = new Rectangle(0, 0, Width - 1, HeaderHeight - 1);
			using (var brush = new System.Drawing.Drawing2D.LinearGradientBrush(header, Color.FromArgb(227, 239, 255), Color.FromArgb(175, 210, 255), 90f))
				e.Graphics.FillRectangle(brush, header);
			e.Graphics.DrawRectangle(SystemPens.ControlDark, header);
			int x = 6;
			ImageList images = HeaderImageList ?? (Parent as XPTaskBar)?.HeaderImageList;
			if (images != null && HeaderImageIndex >= 0 && HeaderImageIndex < images.Images.Count)
			{
				e.Graphics.DrawImage(images.Images[HeaderImageIndex], x, (HeaderHeight - images.ImageSize.Height) / 2);
				x += images.ImageSize.Width + 4;
			}
			TextRenderer.DrawText(e.Graphics, Text, HeaderFont ?? Font, new Rectangle(x, 0, Width - x - 30, HeaderHeight), Color.FromArgb(21, 66, 139), TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			if (ShowCollapseButton)
				TextRenderer.DrawText(e.Graphics, collapsed ? "\u25BC" : "\u25B2", Font, new Rectangle(Width - 28, 0, 24, HeaderHeight), Color.FromArgb(21, 66, 139), TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
		}

		// Click is raised for the header only, before the box opens or closes (when HitTaskBoxArea, or on the collapse button).
		protected override void OnClick(EventArgs e) { }

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button != MouseButtons.Left || e.Y >= HeaderHeight) return;
			bool toggle = HitTaskBoxArea || ShowCollapseButton && e.X >= Width - 28;
			if (toggle) base.OnClick(e);
			if (toggle) Collapsed = !Collapsed;
		}
	}

	/// <summary>
	/// This stub is a plain Control that paints nothing and shows no month grid, unlike
	/// Syncfusion's MonthCalendarAdv, which draws a calendar; its fonts, theme, style, selection
	/// and SizeToFit are only stored, and only the None and Today buttons are used, by
	/// DateTimePickerAdv's context menu.
	/// </summary>
	public class MonthCalendarAdv : Control, ISupportInitialize
	{
		public bool AllowMultipleSelection { get; set; }
		public CultureInfo Culture { get; set; }
		public Font DaysFont { get; set; }
		public Font HeaderFont { get; set; }
		public Font WeekFont { get; set; }
		public Office2007Theme Office2007Theme { get; set; }
		public DateTime[] SelectedDates { get; set; }
		public bool SizeToFit { get; set; }
		public VisualStyle Style { get; set; }
		public BrushInfo WeekInterior { get; set; }
		public ButtonAdv NoneButton { get; } = new ButtonAdv { Text = "None" };
		public ButtonAdv TodayButton { get; } = new ButtonAdv { Text = "Today" };
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }
	}

	/// <summary>A date picker that can also be empty (BindableValue null); its context menu offers the calendar's Today and None buttons.</summary>
	public class DateTimePickerAdv : Control, ISupportInitialize
	{
		readonly DateTimePicker picker = new DateTimePicker { Dock = DockStyle.Fill };
		DateTimePickerFormat format = DateTimePickerFormat.Long;
		bool empty;

		public DateTimePickerAdv()
		{
			Controls.Add(picker);
			Height = picker.Height;
			picker.ValueChanged += (s, e) => { if (!ShowCheckBox || picker.Checked) SetEmpty(false); };
			Calendar.NoneButton.Click += (s, e) => BindableValue = null;
			Calendar.TodayButton.Click += (s, e) => Value = DateTime.Today;
			var menu = new ContextMenu();
			menu.MenuItems.Add(Calendar.TodayButton.Text, (s, e) => Calendar.TodayButton.PerformClick());
			menu.MenuItems.Add(Calendar.NoneButton.Text, (s, e) => Calendar.NoneButton.PerformClick());
			picker.ContextMenu = menu;
		}
		public MonthCalendarAdv Calendar { get; } = new MonthCalendarAdv();
		public DateTime Value
		{
			get { return picker.Value; }
			set
			{
				picker.Value = value;
				SetEmpty(false);
			}
		}
		/// <summary>The date, or null when the picker is empty or unchecked.</summary>
		public object BindableValue
		{
			get { return empty || ShowCheckBox && !picker.Checked ? null : (object)picker.Value; }
			set
			{
				if (value is DateTime d) Value = d;
				else SetEmpty(true);
			}
		}
		/// <summary>
		/// DropDownImage and Office2007Theme are only stored; the inner WinForms DateTimePicker
		/// draws its own drop-down button and colors, unlike Syncfusion's DateTimePickerAdv, which
		/// uses them in its look.
		/// </summary>
		public Image DropDownImage { get; set; }
		public DateTimePickerFormat Format
		{
			get { return format; }
			set
			{
				format = value;
				if (!empty) picker.Format = value;
			}
		}
		public DateTime MinValue
		{
			get { return picker.MinDate; }
			set { picker.MinDate = value < DateTimePicker.MinimumDateTime ? DateTimePicker.MinimumDateTime : value; }
		}
		public Office2007Theme Office2007Theme { get; set; }
		public bool ShowCheckBox
		{
			get { return picker.ShowCheckBox; }
			set { picker.ShowCheckBox = value; }
		}
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		void SetEmpty(bool value)
		{
			empty = value;
			picker.CustomFormat = " ";
			picker.Format = value ? DateTimePickerFormat.Custom : format;
			if (ShowCheckBox) picker.Checked = !value;
		}
	}

	public class CurrencyTextBox : TextBox
	{
		/// <summary>The amount typed, read with the current culture's currency rules (0 when unreadable).</summary>
		public decimal DecimalValue
		{
			get { return decimal.TryParse(Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out decimal d) ? d : 0; }
			set { Text = value.ToString("C", CultureInfo.CurrentCulture); }
		}
	}

	public class DoubleTextBox : TextBox
	{
		public double DoubleValue
		{
			get { return double.TryParse(Text, NumberStyles.Any, CultureInfo.CurrentCulture, out double d) ? d : 0; }
			set { Text = value.ToString(CultureInfo.CurrentCulture); }
		}
	}

	/// <summary>
	/// Every color, shadow, size and theme property here is only stored; the box paints as the
	/// WinForms CheckBox does, unlike Syncfusion's CheckBoxAdv, which draws its box with these
	/// gradient and border settings.
	/// </summary>
	public class CheckBoxAdv : CheckBox, ISupportInitialize
	{
		public Color BorderColor { get; set; }
		public Color GradientEnd { get; set; }
		public Color GradientStart { get; set; }
		public Color HotBorderColor { get; set; }
		public Size ImageCheckBoxSize { get; set; }
		public Color ShadowColor { get; set; }
		public Point ShadowOffset { get; set; }
		public bool ThemesEnabled { get; set; }
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }
	}

	public enum TextAlignment { Center }

	/// <summary>
	/// The gradient, tube, segment, image, text and border settings are only stored and the bar
	/// paints as the WinForms ProgressBar, unlike Syncfusion's ProgressBarAdv, which renders these
	/// styles.
	/// </summary>
	public class ProgressBarAdv : ProgressBar, ISupportInitialize
	{
		public ProgressBarAdv() { SetStyle(ControlStyles.SupportsTransparentBackColor, true); }
		public Color BackGradientEndColor { get; set; }
		public Color BackGradientStartColor { get; set; }
		public Color[] BackMultipleColors { get; set; }
		public bool BackSegments { get; set; }
		public Color BackTubeEndColor { get; set; }
		public Color BackTubeStartColor { get; set; }
		public Border3DStyle Border3DStyle { get; set; }
		public Color BorderColor { get; set; }
		public bool CustomWaitingRender { get; set; }
		public Color FontColor { get; set; }
		public Image ForegroundImage { get; set; }
		public Color GradientEndColor { get; set; }
		public Color GradientStartColor { get; set; }
		public Color[] MultipleColors { get; set; }
		public int SegmentWidth { get; set; }
		public TextAlignment TextAlignment { get; set; }
		public bool TextShadow { get; set; }
		public bool ThemesEnabled { get; set; }
		public Color TubeEndColor { get; set; }
		public Color TubeStartColor { get; set; }
		public int WaitingGradientWidth { get; set; }
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }
	}

	/// <summary>
	/// This stub only joins the container and arranges nothing, unlike Syncfusion's CardLayout,
	/// which lays out a container's controls as cards, showing one at a time.
	/// </summary>
	public class CardLayout : Component, ISupportInitialize
	{
		public CardLayout(IContainer container) { container?.Add(this); }
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }
	}
}
