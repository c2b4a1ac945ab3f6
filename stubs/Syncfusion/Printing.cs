// Stands in for Syncfusion's GridPrintDocumentAdv (Syncfusion.GridHelperClasses, paid licence): prints a grouping
// grid's column header, group captions, records and summaries page by page, with caller-drawn header and footer.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace Syncfusion.GridHelperClasses
{
	public class GridPrintHeaderFooterTemplateArgs : EventArgs
	{
		internal GridPrintHeaderFooterTemplateArgs(Graphics graphics, Rectangle rect, int page, int pages)
		{
			Graphics = graphics;
			DrawRectangle = rect;
			PageNumber = page;
			PageCount = pages;
		}
		public Rectangle DrawRectangle { get; }
		public Graphics Graphics { get; }
		public int PageNumber { get; }
		public int PageCount { get; }
	}

	public class GridPrintDocumentAdv : PrintDocument
	{
		public delegate void DrawGridHeaderFooterEventHandler(object sender, GridPrintHeaderFooterTemplateArgs e);
		readonly GridTableControl tableControl;
		List<GridRow> rows;
		int next, page, pages;

		public GridPrintDocumentAdv(GridTableControl tableControl) { this.tableControl = tableControl; }
		public int HeaderHeight { get; set; }
		public int FooterHeight { get; set; }
		public bool ScaleColumnsToFitPage { get; set; }
		public event DrawGridHeaderFooterEventHandler DrawGridPrintHeader;
		public event DrawGridHeaderFooterEventHandler DrawGridPrintFooter;

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			base.OnBeginPrint(e);
			rows = null;
		}

		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			base.OnPrintPage(e);
			GridGroupingControl grid = tableControl.Grid;
			Rectangle m = e.MarginBounds;
			using (var font = new Font(grid.Font.FontFamily, grid.Appearance.AnyCell.Font.Size))
			{
				float h = font.GetHeight(e.Graphics) + 6;
				int perPage = Math.Max(1, (int)((m.Height - HeaderHeight - FooterHeight) / h) - 1);
				if (rows == null)
				{
					rows = grid.BuildRows(false);
					next = page = 0;
					pages = Math.Max(1, (rows.Count + perPage - 1) / perPage);
				}
				page++;
				DrawGridPrintHeader?.Invoke(this, new GridPrintHeaderFooterTemplateArgs(e.Graphics, new Rectangle(m.X, m.Y, m.Width, HeaderHeight), page, pages));
				GridRow header = grid.HeaderRow();
				float scale = ScaleColumnsToFitPage ? Math.Min(1f, m.Width / (float)grid.RowWidth(header)) : 1f;
				float y = m.Y + HeaderHeight;
				e.Graphics.SetClip(new Rectangle(m.X, m.Y + HeaderHeight, m.Width, m.Height - HeaderHeight - FooterHeight));
				grid.DrawRow(e.Graphics, font, header, m.X, y, h, scale, false);
				for (int i = 0; i < perPage && next < rows.Count; i++, next++)
					grid.DrawRow(e.Graphics, font, rows[next], m.X, y += h, h, scale, next % 2 == 1);
				e.Graphics.ResetClip();
				DrawGridPrintFooter?.Invoke(this, new GridPrintHeaderFooterTemplateArgs(e.Graphics, new Rectangle(m.X, m.Bottom - FooterHeight, m.Width, FooterHeight), page, pages));
				e.HasMorePages = next < rows.Count;
			}
		}
	}
}
