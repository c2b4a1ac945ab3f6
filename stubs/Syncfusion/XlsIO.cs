// Stands in for Syncfusion's XlsIO and grouping-grid Excel converter (paid licence): workbooks are written
// with NPOI (.xls for Excel97to2003, .xlsx otherwise); the converter writes the grid's lines into a sheet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Syncfusion.GridExcelConverter;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.XlsIO;

namespace Syncfusion.XlsIO
{
	public enum ExcelVersion { Excel97to2003, Excel2007, Excel2010 }

	public interface IApplication
	{
		ExcelVersion DefaultVersion { get; set; }
		IWorkbooks Workbooks { get; }
	}

	public interface IWorkbooks
	{
		IWorkbook Create(int sheetCount);
	}

	public interface IWorkbook
	{
		IWorksheets Worksheets { get; }
		void SaveAs(string path);
		void Close(bool saveChanges);
	}

	public interface IWorksheets
	{
		IWorksheet this[int index] { get; }
	}

	public interface IWorksheet { }

	public class ExcelEngine : IDisposable
	{
		public IApplication Excel { get; } = new Application();
		public void Dispose() { }
	}

	internal class Application : IApplication, IWorkbooks
	{
		public ExcelVersion DefaultVersion { get; set; } = ExcelVersion.Excel2007;
		public IWorkbooks Workbooks => this;
		public IWorkbook Create(int sheetCount) => new Workbook(DefaultVersion == ExcelVersion.Excel97to2003 ? new HSSFWorkbook() : (NPOI.SS.UserModel.IWorkbook)new XSSFWorkbook(), sheetCount);
	}

	internal class Workbook : IWorkbook, IWorksheets
	{
		readonly NPOI.SS.UserModel.IWorkbook book;
		readonly List<Worksheet> sheets = new List<Worksheet>();
		public Workbook(NPOI.SS.UserModel.IWorkbook book, int sheetCount)
		{
			this.book = book;
			for (int i = 1; i <= sheetCount; i++) sheets.Add(new Worksheet(book.CreateSheet("Sheet" + i)));
		}
		public IWorksheets Worksheets => this;
		public IWorksheet this[int index] => sheets[index];
		public void SaveAs(string path)
		{
			using (FileStream fs = File.Create(path)) book.Write(fs);
		}
		public void Close(bool saveChanges) => book.Close();
	}

	internal class Worksheet : IWorksheet
	{
		public Worksheet(ISheet sheet) { Sheet = sheet; }
		public ISheet Sheet { get; }
	}
}

namespace Syncfusion.GroupingGridExcelConverter
{
	public class GroupingGridExcelConverterControl : IDisposable
	{
		public bool ExportGroupPlusMinus { get; set; }
		public bool ExportRecordPlusMinus { get; set; }
		public bool ExportStyle { get; set; }
		public bool ExportCaptionSummary { get; set; }
		public void Dispose() { }

		/// <summary>
		/// Writes the column header, then every group caption, record and summary line (collapsed ones too).
		/// With the plus/minus options, the lines under a caption (or under a record's nested tables) become an
		/// outline group. Throws ArgumentOutOfRangeException when the sheet's format cannot hold the grid.
		/// </summary>
		public void GroupingGridToExcel(GridGroupingControl grid, IWorksheet worksheet, ConverterOptions options)
		{
			ISheet sheet = ((Worksheet)worksheet).Sheet;
			var rows = new List<GridRow> { grid.HeaderRow() };
			rows.AddRange(grid.BuildRows(true));
			NPOI.SS.SpreadsheetVersion version = sheet.Workbook.SpreadsheetVersion;
			if (rows.Count > version.MaxRows || rows.Max(r => r.Texts?.Length ?? 0) > version.MaxColumns)
				throw new ArgumentOutOfRangeException(nameof(grid), "The grid has more rows or columns than " + version + " allows.");
			for (int i = 0; i < rows.Count; i++)
			{
				IRow row = sheet.CreateRow(i);
				GridRow line = rows[i];
				if (line.Kind == RowKind.Caption)
				{
					row.CreateCell(0).SetCellValue(line.Text);
					continue;
				}
				for (int c = 0; c < line.Texts.Length; c++)
				{
					object v = line.Values[c];
					if (v is double || v is float || v is decimal || v is int || v is long || v is short || v is byte)
						row.CreateCell(c).SetCellValue(v is float f ? (double)(decimal)f : Convert.ToDouble(v)); // a float sum keeps its 7 digits (43.6, not 43.5999984)
					else if (!string.IsNullOrEmpty(line.Texts[c]))
						row.CreateCell(c).SetCellValue(line.Texts[c]);
				}
			}
			for (int i = 0; i < rows.Count; i++)
			{
				bool outline = rows[i].Kind == RowKind.Caption ? ExportGroupPlusMinus : rows[i].Kind == RowKind.Record && ExportRecordPlusMinus;
				int end = i;
				while (end + 1 < rows.Count && rows[end + 1].Level > rows[i].Level) end++;
				if (outline && end > i) sheet.GroupRow(i + 1, end);
			}
		}
	}
}
