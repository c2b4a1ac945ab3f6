/*
 * ResultFormat defines a fixed set of export-format choices, each pairing a display name, a
 * user-facing description and, for the Excel choices, a Syncfusion XlsIO ExcelVersion. Both
 * constructors are private, so the only instances are the static readonly fields declared here,
 * and callers pick one of them instead of building their own. ToString returns Name, so a list or
 * combo box bound to these objects shows the display name. The properties have public setters on
 * shared instances, so assigning one changes that format for every caller that holds it.
 */
using System;

using Syncfusion.XlsIO;

namespace PriraVik.FlatFileTool
{
	/// <summary>
	/// Equals is not overridden, so two ResultFormat values match only when they are the same
	/// static field instance; code that branches on the chosen format compares references to these
	/// fields.
	/// </summary>
	public sealed class ResultFormat
	{
		/// <summary>
		/// Name is the text shown to the user and the value ToString returns.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// Description holds multi-line help text meant to explain when to choose this format;
		/// several descriptions embed Environment.NewLine, so their breaks follow the host
		/// platform's line ending.
		/// </summary>
		public string Description { get; set; }
		/// <summary>
		/// ExcelVersion is the Syncfusion workbook version tied to this format; for CSV it is never
		/// assigned and keeps the enum's default value.
		/// </summary>
		public ExcelVersion ExcelVersion { get; set; }

		/// <summary>
		/// The two-argument constructor leaves ExcelVersion unset; the CSV field is the one format
		/// built with it.
		/// </summary>
		private ResultFormat(string pName, string pDescription)
		{
			Name = pName;
			Description = pDescription;
		}

		/// <summary>
		/// The three-argument constructor is used by every Excel format, so each of them carries an
		/// explicit ExcelVersion.
		/// </summary>
		private ResultFormat(string pName, string pDescription, ExcelVersion pExcelVersion)
		{
			Name = pName;
			Description = pDescription;
			ExcelVersion = pExcelVersion;
		}

		/// <summary>
		/// CSV is the one format without a chosen ExcelVersion; code reading ExcelVersion should
		/// treat it separately.
		/// </summary>
		public static readonly ResultFormat CSV =
			new ResultFormat("CSV Format",
				"CSV Format produces a comma deliminated flat file. This format is supported by almost all " +
				"spreadsheets applications and database management systems. Charges will be listed as columns in this format. " +
				"Caution: Opening in Excel may change the format of some fields, such as Date or Invoice Number.");
		
		/// <summary>
		/// The grouped formats come in pairs per version: this one is described for groups under
		/// 8,000 rows and keeps expand/collapse, while the _EXPANDED variant is described for
		/// larger groups and drops it. Both members of a pair carry the same ExcelVersion, so only
		/// the field identity tells them apart.
		/// </summary>
		public static readonly ResultFormat GROUPED_EXCEL_2010 =
			new ResultFormat("Grouped Excel File Format 2010 for smaller report groups",
				"If you have report results where" + Environment.NewLine +
				"   1) you have Microsoft Excel 2010 or later," + Environment.NewLine +
				"   2) the number of rows in a given group is less than 8,000 rows, and" + Environment.NewLine +
				"   3) the total rows in your report results exceed 65,536 rows, the Grouped Excel Format for Microsoft Excel 2010 " +
				"is best suited for saving your report results." + Environment.NewLine + Environment.NewLine +
				"This format maintains the grouping arrangement and supports the expand/collapse feature you see in the original " +
				"report results. For example: If Charges are listed as nested sub-groups in the original report, they will retain their " +
				"order and grouping, and the nested groups are expandable and collapsible when viewed in this Excel format.", ExcelVersion.Excel2010);

		/// <summary>
		/// Same text as the 2010 grouped format apart from the version named; it maps to
		/// ExcelVersion.Excel2007.
		/// </summary>
		public static readonly ResultFormat GROUPED_EXCEL_2007 =
			new ResultFormat("Grouped Excel File Format 2007 for smaller report groups",
				"If you have report results where" + Environment.NewLine +
				"   1) you have Microsoft Excel 2007," + Environment.NewLine +
				"   2) the number of rows in a given group is less than 8,000 rows, and" + Environment.NewLine +
				"   3) the total rows in your report results exceed 65,536 rows, the Grouped Excel Format for Microsoft Excel 2007 " +
				"is best suited for saving your report results." + Environment.NewLine + Environment.NewLine +
				"This format maintains the grouping arrangement and supports the expand/collapse feature you see in the original report " +
				"results. For example: If Charges are listed as nested sub-groups in the original report, they will retain their order and " +
				"grouping, and the nested groups are expandable and collapsible when viewed in this Excel format.", ExcelVersion.Excel2007);
		
		/// <summary>
		/// Maps to ExcelVersion.Excel97to2003, and its description adds the 65,536-row worksheet
		/// limit, matching the total-row condition it states.
		/// </summary>
		public static readonly ResultFormat GROUPED_EXCEL_2003 =
			new ResultFormat("Grouped Excel File Format 97-2003 for smaller report groups",
				"If you have report results where" + Environment.NewLine +
				"   1) you do not have Microsoft Excel 2007 or later," + Environment.NewLine +
				"   2) the number of rows in a given group is less than 8,000 rows, and" + Environment.NewLine +
				"   3) the total rows in your report results are less than 65,536 rows, the Grouped Excel Format for Microsoft 97-2003 " +
				"is best suited for saving your report results." + Environment.NewLine + Environment.NewLine +
				"This format maintains the grouping arrangement and supports the expand/collapse feature you see in the original report " +
				"results. For example: If Charges are listed as nested sub-groups in the original report, they will retain their order and " +
				"grouping, and the nested groups are expandable and collapsible when viewed in this Excel format. Worksheets are limited " +
				"to 65,536 rows.", ExcelVersion.Excel97to2003);

		/// <summary>
		/// The flat formats describe output without grouping, with Charges as columns; only
		/// ExcelVersion and wording differ among the three.
		/// </summary>
		public static readonly ResultFormat FLAT_EXCEL_2010 =
			new ResultFormat("Flat Excel 2010 Format",
				"Flat Excel Format produces a flat excel document without grouping or subtables. Microsoft Excel 2010 supports this format. " +
				"Charges will be listed as columns in this format.", ExcelVersion.Excel2010);

		/// <summary>
		/// Flat format paired with ExcelVersion.Excel2007.
		/// </summary>
		public static readonly ResultFormat FLAT_EXCEL_2007 =
			new ResultFormat("Flat Excel 2007 Format",
				"Flat Excel Format produces a flat excel document without grouping or subtables. Microsoft Excel 2007 supports this format. " +
				"Charges will be listed as columns in this format.", ExcelVersion.Excel2007);

		/// <summary>
		/// Flat format paired with ExcelVersion.Excel97to2003; its description is the only one that
		/// names OpenOffice and the 65,536-row limit among the flat formats.
		/// </summary>
		public static readonly ResultFormat FLAT_EXCEL_2003 =
			new ResultFormat("Flat Excel 97-2003 Format",
				"Flat Excel Format produces a flat excel document without grouping or subtables. Microsoft Excel 97-2003 and OpenOffice support this " +
				"format. Charges will be listed as columns in this format. Worksheets are limited to 65,536 rows.", ExcelVersion.Excel97to2003);


		/// <summary>
		/// Larger-group variant for ExcelVersion.Excel2010; its description says groups keep their
		/// order but cannot be expanded or collapsed.
		/// </summary>
		public static readonly ResultFormat GROUPED_EXCEL_2010_EXPANDED =
			new ResultFormat("Grouped Excel File Format 2010 for larger report groups",
				"If you have report results where" + Environment.NewLine +
				"   1) you have Microsoft Excel 2010 or later," + Environment.NewLine +
				"   2) the number of rows in a given group exceed 8,000 rows, and" + Environment.NewLine +
				"   3) the total rows in your report results exceed 65,536 rows, the Grouped Excel Format for Excel 2010 is an appropriate file format option." +
				Environment.NewLine + Environment.NewLine +
				"This format is optimized for handling larger data sets (files with record sets greater than 65,536 rows) and larger numbers " +
				"of rows within your selected groups. This format maintains the arrangement of your report results in the grouping you see in the original report " +
				"but does not provide the ability to expand and collapse the groups in Excel. For example: If Charges are listed as nested " +
				"sub-groups in the original report, they will retain their order and grouping, but the nested groups are not expandable and " +
				"collapsible when viewed in this Excel format.", ExcelVersion.Excel2010);

		/// <summary>
		/// Larger-group variant for ExcelVersion.Excel2007, with the same wording as the 2010
		/// variant apart from the version.
		/// </summary>
		public static readonly ResultFormat GROUPED_EXCEL_2007_EXPANDED =
			new ResultFormat("Grouped Excel File Format 2007 for larger report groups",
				"If you have report results where" + Environment.NewLine +
				"   1) you have Microsoft Excel 2007," + Environment.NewLine +
				"   2) the number of rows in a given group exceed 8,000 rows, and" + Environment.NewLine +
				"   3) the total rows in your report results exceed 65,536 rows, the Grouped Excel Format for Excel 2007 is an appropriate file format option." +
				Environment.NewLine + Environment.NewLine +
				"This format is optimized for handling larger data sets (files with record sets greater than 65,536 rows) and larger numbers " +
				"of rows within your selected groups. This format maintains the arrangement of your report results in the grouping you see in the original report " +
				"but does not provide the ability to expand and collapse the groups in Excel. For example: If Charges are listed as nested " +
				"sub-groups in the original report, they will retain their order and grouping, but the nested groups are not expandable and " +
				"collapsible when viewed in this Excel format.", ExcelVersion.Excel2007);

		/// <summary>
		/// Larger-group variant for ExcelVersion.Excel97to2003; unlike the 2007 and 2010 variants
		/// its description calls for fewer than 65,536 total rows, since the worksheet is limited
		/// to that count.
		/// </summary>
		public static readonly ResultFormat GROUPED_EXCEL_2003_EXPANDED =
			new ResultFormat("Grouped Excel File Format 97-2003 for larger report groups",
				"If you have report results where" + Environment.NewLine +
				"   1) you do not have Microsoft Excel 2007 or later," + Environment.NewLine +
				"   2) the number of rows in a given group exceed 8,000 rows, and" + Environment.NewLine +
				"   3) the total rows in your report results are less than 65,536 rows, the Grouped Excel Format for Excel 97-2003 " +
				"is an appropriate file format option." + Environment.NewLine + Environment.NewLine +
				"This format is optimized for handling the combination of smaller data sets (files with record sets less than 65,536 rows) and " +
				"larger numbers of rows within your selected groups. This format maintains the arrangement of your report results in the grouping you see in the original report " +
				"but does not provide the ability to expand and collapse the groups in Excel. For example: If Charges are listed as nested " +
				"sub-groups in the original report, they will retain their order and grouping, but the nested groups are not expandable and " +
				"collapsible when viewed in this Excel format. Worksheets are limited to 65,536 rows.", ExcelVersion.Excel97to2003);

		/// <summary>
		/// Returning Name lets controls that call ToString on each item display these formats
		/// without a separate display member; it returns null if Name was set to null.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}
}
