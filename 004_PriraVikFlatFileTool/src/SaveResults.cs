using System;
using System.Data;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PriraVik.FlatFileTool.Export; 
using Syncfusion.Drawing;
using Syncfusion.Grouping;
using Syncfusion.GridExcelConverter;
using Syncfusion.GroupingGridExcelConverter;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.XlsIO;
using System.IO;
using System.Text;
using PriraVik.FlatFileTool.ReportView;
using GridControl = PriraVik.FlatFileTool.ReportView.GridControl;

namespace PriraVik.FlatFileTool
{
   /// <summary>
   /// Form for creating a file containing data from a Report.
   /// </summary>
   public partial class SaveResults : Office2007Form
   {
      /// <summary>
      /// This dictionary allows users to map a number to a format. This index is 
      /// used in the ComboBox for the forms and information about the export is stored
      /// in the ResultFormat object for easy reference.
      /// </summary>
      public static Dictionary<int, ResultFormat> Formats =
         new Dictionary<int, ResultFormat>()
         {
         { 0, ResultFormat.CSV },
         { 1, ResultFormat.GROUPED_EXCEL_2010 },
         { 2, ResultFormat.GROUPED_EXCEL_2007 }, 
         { 3, ResultFormat.GROUPED_EXCEL_2003 },
         { 4, ResultFormat.FLAT_EXCEL_2010 },
         { 5, ResultFormat.FLAT_EXCEL_2007 }, 
         { 6, ResultFormat.FLAT_EXCEL_2003 },
         { 7, ResultFormat.GROUPED_EXCEL_2010_EXPANDED },
         { 8, ResultFormat.GROUPED_EXCEL_2007_EXPANDED }, 
         { 9, ResultFormat.GROUPED_EXCEL_2003_EXPANDED }
         };

       /// <summary>
       /// Creates a new form for saving report results.
       /// </summary>
       /// <param name="report">The report that has results to save.</param>
       /// <param name="Grid">The grid control that has the data that will be saved.</param>
      public SaveResults(PriraVik.Data.Reporting.Report report, GridControl Grid)
      {
         // Grid is the Syncfusion grid held by FFTGrid. All exports read from it, not from FFTGrid
         // directly.
         this.Report = report;
         this.FFTGrid = Grid;
         this.Grid = Grid.SyncfusionGrid;
         
         InitializeComponent();

         // Each combo box position has to match its key in Formats. SaveResultsButton_Click and
         // ComboBox_Format_SelectedIndexChanged both read Formats[SelectedIndex].
         foreach (int key in Formats.Keys)
         {
            ComboBox_Format.Items.Add(Formats[key]);
         }

         // Nothing is selected at first, so the description stays empty until the user picks a
         // format.
         ComboBox_Format.SelectedIndexChanged += new EventHandler(ComboBox_Format_SelectedIndexChanged);
      }

       /// <summary>
       /// This function will put a description of the selected format into the form's 
       /// rich text box.
       /// </summary>
       /// <param name="sender">The sender.</param>
       /// <param name="e">Event Args.</param>
      public void ComboBox_Format_SelectedIndexChanged(object sender, EventArgs e)
      {
         // SelectedIndex is used as a key into Formats. Items were added by walking Formats.Keys,
         // so this holds only while the keys run 0 to N-1 in list order. The bound check keeps the
         // lookup from throwing when nothing is selected (-1).
         if (ComboBox_Format.SelectedIndex > -1 && ComboBox_Format.SelectedIndex < Formats.Keys.Count)
         {
            RichTextBox_FormatDescription.Text = Formats[ComboBox_Format.SelectedIndex].Description;
         }
      }

      #region Properties

        /// <summary>
        /// Gets or sets the report that has results to save.
        /// </summary>
        /// <value>The report.</value>
      public PriraVik.Data.Reporting.Report Report { get; set; }

        /// <summary>
        /// Gets or sets the export grid holder; a grid that has information from a report 
        /// with certain formats for exporting.
        /// </summary>
        /// <value>The export grid holder.</value>
      public IExportGridHolder ExportGrid { get; set; }

        /// <summary>
        /// Gets or sets the grid that has report information in it.
        /// </summary>
        /// <value>The grid.</value>
      public GridGroupingControl Grid { get; set; }

        /// <summary>
        /// Gets or sets the FFT grid control.
        /// </summary>
        /// <value>The FFT grid control.</value>
      public GridControl FFTGrid { get; set; }
      #endregion

      #region Grid Control Events

        /// <summary>
        /// This sets up the export grid holder's grid so that it can be used to save a report 
        /// to .xls or .xlsx.
        /// </summary>
        /// <param name="report">The report that has all the information 
        /// that the grid will be populated by.</param>
        /// <param name="ExportGrid">The export grid holder.</param>
        /// <param name="BaseGrid">The base grid.</param>
      private void PrepareGridGroupingControlForDisplay(PriraVik.Data.Reporting.Report report, FBOExportGridHolder ExportGrid, GridGroupingControl BaseGrid)
      {
         GridGroupingControl grid = ExportGrid.Grid;
         
         // Don't draw subsequent items until endupdate.
         grid.BeginUpdate();

         GridTableDescriptor td = grid.TableDescriptor;


         // Let's use a lighter color for alternate records.
         grid.Appearance.AlternateRecordFieldCell.Interior = new BrushInfo(Color.FromArgb(235, 235, 235));

         // Disable Top Level Group Summaries
         grid.TableDescriptor.TopLevelGroupOptions.SummaryRowPlacement = GridSummaryRowPlacement.None;

         // Re-Format selected columns for formatting in the export grid.
         foreach (PriraVik.Data.Reporting.DisplayField field in report.DisplayFields)
         {
            // Columns are looked up by display name. Fields with no matching column in the export
            // grid are skipped.
            GridColumnDescriptor column = td.Columns[field.Column.DisplayName];
            if (column != null)
            {
               if (field.Column.ColumnType.Equals(typeof(System.Data.SqlTypes.SqlMoney)))
               {
                  column.Appearance.AnyCell.Format = "$0,0.00";
               }
               else if (field.Column.ColumnType.Equals(typeof(System.Data.SqlTypes.SqlDateTime)))
               {
                  column.Appearance.AnyCell.Format = "MM/dd/yyyy";
               }
            }
         }

         // Re-format the FBO Columns for currency if they are one.
         foreach (string FBOColumnName in ExportGrid.DistinctChargeCodes)
         {
            GridColumnDescriptor column = td.Columns[FBOColumnName];
            if (column != null)
            {
               // Charge-code columns get currency formatting only when amounts are used without
               // quantities. In that case each charge-code column holds an amount.
               if (ExportGrid.AmountUsed && !ExportGrid.QuantityUsed)
               {
                  column.Appearance.AnyCell.Format = "$0,0.00";
               }
            }
         }


         // Add Sorting Columns
         AddSortingColumns(Report, grid.TableDescriptor);

         // Add Summary Rows
         AddSummaryRows(Report, grid.TableDescriptor, ExportGrid);

         // Group captions show the category and record count in place of caption summary cells,
         // and summaries appear as separate rows.
         grid.ChildGroupOptions.ShowCaptionSummaryCells = false;
         grid.ChildGroupOptions.ShowSummaries = true;
         grid.ChildGroupOptions.CaptionSummaryRow = null;
         grid.ChildGroupOptions.CaptionText = "{Category} - {Record Count} items";


         grid.Appearance.AnyCell.HorizontalAlignment = GridHorizontalAlignment.Right;

         grid.EndUpdate(false);
      }

        /// <summary>
        /// This function will add summaries (sums) to a grid based 
        /// on circumstances.
        /// </summary>
        /// <param name="Report">The report that the grid will be filled by.</param>
        /// <param name="Td">The TableDescriptor for the grid.</param>
        /// <param name="FBOGridHolder">The FBOGrid holder.</param>
      private void AddSummaryRows(PriraVik.Data.Reporting.Report Report, GridTableDescriptor Td, FBOExportGridHolder FBOGridHolder)
      {
         // Clearing first keeps repeated preparation of the same descriptor from stacking
         // duplicate summary rows.
         Td.SummaryRows.Clear();

         List<GridSummaryColumnDescriptor> columns = new List<GridSummaryColumnDescriptor>();

         // Iterate Through Report's Display Fields Looking for Summary... Columns
         List<PriraVik.Data.Reporting.DisplayField> fields = Report.DisplayFields;
         foreach (PriraVik.Data.Reporting.DisplayField field in fields)
         {
            // A field counts for this descriptor when the report's name equals the table name (the
            // top-level table) or when the field belongs to that table.
            if (Report.DisplayName.Equals(Td.Name) || field.Column.ParentTable.DisplayName.Equals(Td.Name))
            {
               if (field.Sum)
               {
                  // The "_SUM" suffix keeps each summary name distinct from the column it sums.
                  GridSummaryColumnDescriptor column = new GridSummaryColumnDescriptor(field.Column.DisplayName + "_SUM");

                  if (field.Column.ColumnType.Equals(typeof(System.Data.SqlTypes.SqlMoney)))
                  {
                     column.SummaryType = SummaryType.DoubleAggregate;
                     column.DataMember = field.Column.DisplayName;
                     column.Format = "{Sum:c}";
                     column.DisplayColumn = field.Column.DisplayName;
                     column.Appearance.SummaryFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;
                  }
                  else if (field.Column.ColumnType.Equals(typeof(System.Data.SqlTypes.SqlDecimal)) ||
                           field.Column.ColumnType.Equals(typeof(System.Data.SqlTypes.SqlDouble)))
                  {
                     column.SummaryType = SummaryType.DoubleAggregate;
                     column.DataMember = field.Column.DisplayName;
                     column.Format = "{Sum:g}";
                     column.DisplayColumn = field.Column.DisplayName;
                     column.Appearance.SummaryFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;
                  }
                  else if (field.Column.ColumnType.Equals(typeof(System.Data.SqlTypes.SqlInt16)) ||
                           field.Column.ColumnType.Equals(typeof(System.Data.SqlTypes.SqlInt32)) ||
                           field.Column.ColumnType.Equals(typeof(System.Data.SqlTypes.SqlInt64)))
                  {
                     column.SummaryType = SummaryType.Int64Aggregate;
                     column.DataMember = field.Column.DisplayName;
                     column.Format = "{Sum:d}";
                     column.DisplayColumn = field.Column.DisplayName;
                     column.Appearance.SummaryFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;
                  }

                  columns.Add(column);
               }
            }
         }

         // Add Summary Columns for FBO Amount/Quantity(s).
         foreach (string ChargeCode in FBOGridHolder.DistinctChargeCodes)
         {
            // The Amount test comes first, so a code ending in "Amount" is summed as currency even
            // when only quantities are used. Codes matching neither test fall to a plain Int64 sum
            // over the column named by the code itself.
            if (ChargeCode.EndsWith("Amount") || (!FBOGridHolder.QuantityUsed && FBOGridHolder.AmountUsed))
            {
               GridSummaryColumnDescriptor column = new GridSummaryColumnDescriptor(ChargeCode + "_AMOUNT_SUM");

               if (ChargeCode.EndsWith("Amount"))
               {
                  column.DataMember = ChargeCode + " Amount";
                  column.DisplayColumn = ChargeCode + " Amount";
               }
               else
               {
                  column.DataMember = ChargeCode;
                  column.DisplayColumn = ChargeCode;
               }

               column.SummaryType = SummaryType.DoubleAggregate;
               column.Format = "{Sum:c}";
               column.Appearance.SummaryFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;
               columns.Add(column);
            }
            else if (ChargeCode.EndsWith("Quantity") || (FBOGridHolder.QuantityUsed && !FBOGridHolder.AmountUsed))
            {
               GridSummaryColumnDescriptor column = new GridSummaryColumnDescriptor(ChargeCode + "_QUANTITY_SUM");

               if (ChargeCode.EndsWith("Quantity"))
               {
                  column.DataMember = ChargeCode + " Quantity";
                  column.DisplayColumn = ChargeCode + " Quantity";
               }
               else
               {
                  column.DataMember = ChargeCode;
                  column.DisplayColumn = ChargeCode;
               }

               column.SummaryType = SummaryType.Int64Aggregate;
               column.Format = "{Sum:d}";
               column.Appearance.SummaryFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;
               columns.Add(column);
            }
            else
            {
               GridSummaryColumnDescriptor column = new GridSummaryColumnDescriptor(ChargeCode + "_SUM");
               column.SummaryType = SummaryType.Int64Aggregate;
               column.DataMember = ChargeCode;
               column.Format = "{Sum:d}";
               column.DisplayColumn = ChargeCode;
               column.Appearance.SummaryFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;
               columns.Add(column);
            }
         }

         // Add Summary Row
         if (columns.Count > 0)
         {
            // The row must stay named "Total", because ExportGroupedExcel sets CaptionSummaryRow =
            // "Total" to show these sums in group captions of grouped exports.
            GridSummaryRowDescriptor row = new GridSummaryRowDescriptor("Total", columns.ToArray());
            row.Title = "Totals:";

            // Sets the style for the summary rows.
            GridBorder borderTop = new GridBorder(GridBorderStyle.Solid, Color.Purple, GridBorderWeight.Thick);
            GridBorder borderBottom = new GridBorder(GridBorderStyle.Solid, Color.Purple, GridBorderWeight.Medium);
            row.Appearance.AnySummaryCell.Borders.Top = borderTop;
            row.Appearance.AnySummaryCell.Borders.Bottom = borderBottom;
            Td.SummaryRows.Add(row);
         }
      }

        /// <summary>
        /// This function will add Sorting Columns to a grid based 
        /// on the default sort order included in the Report.
        /// </summary>
        /// <param name="Report">The report that has all the information necessary 
        /// to determine how to sort the grid.</param>
        /// <param name="Td">The TableDescriptor representing the grid that will be sorted.</param>
      private void AddSortingColumns(PriraVik.Data.Reporting.Report Report, GridTableDescriptor Td)
      {
         // Clearing drops any sort already on the descriptor. Sort keys are then added in
         // DisplayFields order, so the earliest sorted field is the primary key.
         Td.SortedColumns.Clear();

         // Iterate through Report's Display Fields looking for Sort values...
         List<PriraVik.Data.Reporting.DisplayField> fields = Report.DisplayFields;
         foreach (PriraVik.Data.Reporting.DisplayField field in fields)
         {
            if (Report.DisplayName.Equals(Td.Name) || field.Column.ParentTable.DisplayName.Equals(Td.Name))
            {
               if (field.SortType != PriraVik.Data.Reporting.SortTypes.None)
               {
                  SortColumnDescriptor column = new SortColumnDescriptor(field.Column.DisplayName,
                     (field.SortType == PriraVik.Data.Reporting.SortTypes.Ascending) ? ListSortDirection.Ascending : ListSortDirection.Descending);

                  Td.SortedColumns.Add(column);
               }
            }
         }

         // Recursively Do Child Tables
         foreach (GridRelationDescriptor RD in Td.Relations)
         {
            // Each child table gets its own sort keys, matched by that table's name, through every
            // level of relations.
            AddSortingColumns(Report, RD.ChildTableDescriptor);
         }
      }

      /// <summary>
      /// Cancel the save and close the form.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">Event Args.</param>
      private void CancelButton_Click(object sender, EventArgs e)
      {
         // Mirrors the call made after a completed save, so every way out of the dialog calls
         // toggleReportMode.
         FFTGrid.toggleReportMode();
         this.Close();
      }

      /// <summary>
      /// This event needs implemented, because the Rich Text Box has a "tabstop"
      /// that gets selected when the form is loaded, so this function makes that control
      /// lose focus.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">Event Args.</param>
      private void RichTextBox_FormatDescription_Enter(object sender, EventArgs e)
      {
         // Clearing the active control means the description box never keeps focus, even though
         // TabStop is already false.
         this.ActiveControl = null;
      }

      /// <summary>
      /// This function will make sure that the export to be done will not 
      /// exceed the limits of the selected format.
      /// </summary>
      /// <param name="rowCount">Count of rows being exported.</param>
      /// <param name="columnCount">Count of columns being exported</param>
      /// <param name="excelVersion">The format to which records are to be saved.</param>
      /// <returns>True on exceeding limits, false if limits are not breached.</returns>
      private static Boolean ExceeededExportLimits(int rowCount, int columnCount, ExcelVersion excelVersion)
      {
         // Each branch shows its own message before returning true. A version matching no branch
         // always passes.
         if(excelVersion == ExcelVersion.Excel2010)
         {
            if (rowCount > 1048075 || columnCount > 16384)
            {
               MessageBox.Show("The report has too many rows to save to this format. The limit for "
                                 + "Excel 2010 formatted workbooks is 1,048,576 rows by 16,384 columns. Please select a different format.",
                                 "Invalid Format Selected.", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);              
               return true;
            }
         }

         if (excelVersion == ExcelVersion.Excel2007)
         {
            if (rowCount > 1048075 || columnCount > 16384)
            {
               MessageBox.Show("The report has too many rows to save to this format. The limit for "
                                 + "Excel 2007 formatted workbooks is 1,048,576 rows by 16,384 columns. Please select a different format.",
                                 "Invalid Format Selected.", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
               return true;
            }
         }

         if (excelVersion == ExcelVersion.Excel97to2003)
         {
            if (rowCount > 65035 || columnCount > 256)
            { 
               MessageBox.Show("The report has too many rows to save to this format. The limit for "
                                 + "Excel 97-2003 formatted workbooks is 65,536 rows by 256 columns. Please select a different format.",
                                 "Invalid Format Selected.", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
               return true;
            }
         }

         return false;
      }

        /// <summary>
        /// This function saves a grid into XLS or XLSX format.
        /// </summary>
        /// <param name="filepath">The path of the file to be saved.</param>
        /// <param name="excelVersion">The format to save in.</param>
        /// <param name="allowExpandCollapse">if set to <c>true</c> the results file 
        /// can be expanded <b><i>and</i></b> collapsed, if <c>false</c> it is saved
        /// without expand and collapse buttons.</param>
        /// <param name="flatten">if set to <c>true</c> the rows of an FBO export grid will be  
        /// copied into a <see cref="System.Data.DataTable"/> and a new grid will be populated 
        /// with those values. If false it is a nested grid.</param>
      public void ExportGroupedExcel(String filepath, ExcelVersion excelVersion, Boolean allowExpandCollapse, Boolean flatten)
      {  
         // Only an FBO holder is rebuilt into a flat table. For a plain holder, the grid is
         // exported as given, after the caller has already removed its grouping.
         if (flatten)
         {
            GridGroupingControl grid = ExportGrid.Grid;
            if (ExportGrid is FBOExportGridHolder)
            {
               // DataColumn(name) makes string columns, so every value in the flattened grid is
               // held as text.
               DataTable table = new DataTable();
               foreach (String columnName in ExportGrid.ColumnNames)
               {
                  table.Columns.Add(new DataColumn(columnName));
               }

               // Reset rewinds the holder so NextRow starts from the first row. The same holder
               // may already have been read by an earlier pass.
               ExportGrid.Reset();
               while (ExportGrid.NextRow())
               {
                  table.Rows.Add(ExportGrid.RowData);
               }

               grid = new GridGroupingControl();
               grid.DataSource = table;

               // The holder now points at the new flat grid. PrepareGridGroupingControlForDisplay
               // and the converter both work on ExportGrid.Grid, so this has to happen before
               // either of them runs.
               ExportGrid.Grid = grid;

               PrepareGridGroupingControlForDisplay(Report, (FBOExportGridHolder)ExportGrid, Grid);
            }
         }

         using(ExcelEngine excelEngine = new ExcelEngine()) 
         {
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = excelVersion;
            IWorkbook workbook = application.Workbooks.Create(1);

            // Instantiate simple converter to convert grid to excel.
            using (GroupingGridExcelConverterControl converter = new GroupingGridExcelConverterControl())
            {
               // Expand/collapse buttons on groups and on records are both controlled by the one
               // flag.
               converter.ExportGroupPlusMinus = allowExpandCollapse;
               converter.ExportRecordPlusMinus = allowExpandCollapse;
               converter.ExportStyle = false;
               converter.ExportCaptionSummary = false;
               
               // Grouped exports show the "Total" summaries in captions only for the conversion.
               // The block after the try/finally sets these options back to the on-screen values,
               // with child summaries at the Top.
               if (!flatten)
               {
                  ExportGrid.Grid.TopLevelGroupOptions.ShowCaptionSummaryCells = true;
                  ExportGrid.Grid.TopLevelGroupOptions.CaptionSummaryRow = "Total";
                  ExportGrid.Grid.ChildGroupOptions.ShowCaptionSummaryCells = true;
                  ExportGrid.Grid.ChildGroupOptions.CaptionSummaryRow = "Total";
                  ExportGrid.Grid.ChildGroupOptions.SummaryRowPlacement = GridSummaryRowPlacement.Bottom;
               }

               // The progress form is shown modeless and repainted at once. The conversion runs on
               // the UI thread, so the form would not paint otherwise.
               ExportRunning runningForm = new ExportRunning();
               runningForm.StartPosition = FormStartPosition.CenterParent;
               
               try
               {
                  runningForm.Show(this);
                  runningForm.Refresh();
                  // Only ArgumentOutOfRangeException is caught below and treated as an oversized
                  // report. Any other exception from the conversion or the save propagates to the
                  // caller after the progress form closes.
                  converter.GroupingGridToExcel(ExportGrid.Grid, workbook.Worksheets[0], ConverterOptions.Default);
                  workbook.SaveAs(filepath);
                  workbook.Close(true);
               }
               catch (ArgumentOutOfRangeException)
               {
                  String ErrorMessage;
                  if (excelVersion == ExcelVersion.Excel97to2003)
                     ErrorMessage = "This report is too large to save to Excel 97-2003 format. XLS files are limited to 65,536 rows by 256 columns. Please select a different format.";
                  else if (excelVersion == ExcelVersion.Excel2007)
                     ErrorMessage = "This report is too large to save to Excel 2007 format. XLSX files are limited to 1,048,576 rows by 16,384 columns. Please select a different format.";
                  else
                     ErrorMessage = "This report is too large to save to Excel 2010 format. XLSX files are limited to 1,048,576 rows by 16,384 columns. Please select a different format.";

                  MessageBox.Show(ErrorMessage, "Could not save report.", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
               }
               finally
               {
                  // The progress form closes whether the save succeeded or not.
                  runningForm.Close();
               }

               if (!flatten)
               {
                  ExportGrid.Grid.TopLevelGroupOptions.ShowCaptionSummaryCells = false;
                  ExportGrid.Grid.TopLevelGroupOptions.CaptionSummaryRow = null;
                  ExportGrid.Grid.ChildGroupOptions.ShowCaptionSummaryCells = false;
                  ExportGrid.Grid.ChildGroupOptions.CaptionSummaryRow = null;
                  ExportGrid.Grid.ChildGroupOptions.SummaryRowPlacement = GridSummaryRowPlacement.Top;
               }
            }
         }
      }

        /// <summary>
        /// This function will export a grid to .csv format.
        /// </summary>
        /// <param name="filepath">The path of the file being created.</param>
      public void ExportCSV(String filepath)
      {
         // Every header and value is wrapped in double quotes and separated by commas. The file is
         // written in the system's default ANSI code page (Encoding.Default).
         FileStream fs = null;
         StreamWriter sw = null;
         try
         {
            fs = File.Open(filepath, FileMode.Create, FileAccess.Write, FileShare.Read);
            sw = new StreamWriter(fs, Encoding.Default, 10240);
            StringBuilder outputLine = new StringBuilder(5120);

            // Write Column Headers
            foreach (String columnName in ExportGrid.ColumnNames)
            {
               outputLine.Append('"');
               outputLine.Append(columnName);
               outputLine.Append('"');
               outputLine.Append(',');
            }
            // This removes the trailing comma. With no columns the builder is empty, so no header
            // line is written.
            if (outputLine.Length > 0)
            {
               outputLine.Remove(outputLine.Length - 1, 1);
               outputLine.AppendLine();
               sw.Write(outputLine.ToString());
               // Each line is flushed as soon as it is built.
               sw.Flush();
            }

            // Rows are read through the holder's own cursor, which is rewound first so the whole
            // report is written.
            ExportGrid.Reset();
            int i = 0;
            while (ExportGrid.NextRow())
            {
               outputLine = new StringBuilder(5120);
               for (int j = 0; j < ExportGrid.ColumnCount; j++)
               {
                  outputLine.Append('"');
                  // A null value appends nothing, so it is written as "".
                  outputLine.Append((Convert.ToString(ExportGrid.RowData[j]) ?? String.Empty).Replace("\"", "\"\""));
                  outputLine.Append('"');
                  outputLine.Append(',');
               }
               // A row is written only when at least one column was appended. With ColumnCount at
               // 0, rows produce no output.
               if (outputLine.Length > 0)
               {
                  outputLine.Remove(outputLine.Length - 1, 1);
                  outputLine.AppendLine();
                  sw.Write(outputLine.ToString());
                  sw.Flush();
                  i++;
               }
            }
         }
         finally
         {
            if (sw != null)
            {
               sw.Close();
            }
            if (fs != null)
            {
               fs.Close();
            }
         }
      }

      /// <summary>
      /// This function will save the grid to a certain format.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">Event Args.</param>
      private void SaveResultsButton_Click(object sender, EventArgs e)
      {
         // With no format chosen, the dialog stays open and nothing is exported.
         if (this.ComboBox_Format.SelectedIndex < 0)
         {
            MessageBox.Show(this, "No Format Selected. Please Select a Format.",
               "No Format Selected.", MessageBoxButtons.OK, MessageBoxIcon.Error,
               MessageBoxDefaultButton.Button1);
         }
         else
         {
            String FileDialogFilter = "All Files (*.*) | *.*";

            ResultFormat format = (ResultFormat)SaveResults.Formats[this.ComboBox_Format.SelectedIndex];
            if (format == ResultFormat.CSV)
            {
               // The FBO holder is used only for the "Shipment Data" view when the grid has
               // related tables. Every other report goes through the plain ExportGridHolder.
               if (Report.DataView.Equals(PriraVik.Data.DataView.DataViewLister.GetDataViewByDisplayName("Shipment Data")) &&
                   Grid.Table.RelatedTables.Count > 0
                  )
               {
                  ExportGrid = new FBOExportGridHolder(Report, Grid);
               }
               else
               {
                  ExportGrid = new ExportGridHolder(Grid);
               }

               FileDialogFilter = "CSV (*.csv) | *.csv";
            }
            else if (format == ResultFormat.FLAT_EXCEL_2010 || format == ResultFormat.FLAT_EXCEL_2007 || format == ResultFormat.FLAT_EXCEL_2003)
            {
               if (Report.DataView.Equals(PriraVik.Data.DataView.DataViewLister.GetDataViewByDisplayName("Shipment Data")) &&
                   Grid.Table.RelatedTables.Count > 0
                  )
               {
                  ExportGrid = new FBOExportGridHolder(Report, Grid);
               }
               else
               {
                  // This clears grouping on the grid the user is looking at, not on a copy. The
                  // flat export then writes ungrouped rows, and the on-screen grid stays ungrouped
                  // afterward.
                  Grid.BeginUpdate();
                  Grid.TableDescriptor.GroupedColumns.Clear();
                  Grid.EndUpdate(false);
                  ExportGrid = new ExportGridHolder(Grid);
               }             

               if (format == ResultFormat.FLAT_EXCEL_2003)
               {
                  FileDialogFilter = "Flat Excel (*.xls) | *.xls";
               }
               else
               {
                  FileDialogFilter = "Flat Excel (*.xlsx) | *.xlsx";
               }

               // Enforce Size Constraints and Excel Capabilities
               if (ExceeededExportLimits(ExportGrid.RowCount, ExportGrid.ColumnCount, format.ExcelVersion))
               {
                  return;
               }

            }
            else if (format == ResultFormat.GROUPED_EXCEL_2010 || format == ResultFormat.GROUPED_EXCEL_2007 || format == ResultFormat.GROUPED_EXCEL_2003
                     || format == ResultFormat.GROUPED_EXCEL_2010_EXPANDED || format == ResultFormat.GROUPED_EXCEL_2007_EXPANDED || format == ResultFormat.GROUPED_EXCEL_2003_EXPANDED)
            {
               // Grouped formats always use the plain holder, even for shipment data with related
               // tables, so the nested grid is exported as it stands.
               ExportGrid = new ExportGridHolder(Grid);

               if (format == ResultFormat.GROUPED_EXCEL_2003 || format == ResultFormat.GROUPED_EXCEL_2003_EXPANDED)
               {
                  FileDialogFilter = "Grouped Excel (*.xls) | *.xls";
               }
               else
               {
                  FileDialogFilter = "Grouped Excel (*.xlsx) | *.xlsx";
               }

               // Enforce Size Constraints and Excel Capabilities
               if (ExceeededExportLimits(ExportGrid.RowCount, ExportGrid.ColumnCount, format.ExcelVersion))
               {
                  return;
               }
            }
            else
            {
               MessageBox.Show(this, "Selected Format was not recognized, please contact support.",
                  "Unrecognized Format Selected.", MessageBoxButtons.OK, MessageBoxIcon.Error,
                  MessageBoxDefaultButton.Button1);
               return;
            }

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = FileDialogFilter;
            saveFileDialog.FilterIndex = 0;
            saveFileDialog.AddExtension = true;
            saveFileDialog.ValidateNames = true;
            saveFileDialog.OverwritePrompt = true;

            // Cancelling the file dialog leaves this form open. The ExportGrid built above stays
            // assigned until the next save attempt.
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
               // Both buttons are hidden for the rest of the save. The form closes afterward, so
               // they are never shown again.
               this.saveButton.Hide();
               CancelButton.Visible = false;
               if (format == ResultFormat.CSV)
               {
                  this.ExportCSV(saveFileDialog.FileName);
               }
               else if (format == ResultFormat.GROUPED_EXCEL_2010 || format == ResultFormat.GROUPED_EXCEL_2007 || format == ResultFormat.GROUPED_EXCEL_2003)
               {
                  // Grouped: buttons on, not flattened.
                  this.ExportGroupedExcel(saveFileDialog.FileName, format.ExcelVersion, true, false);        
               }
               else if (format == ResultFormat.FLAT_EXCEL_2010 || format == ResultFormat.FLAT_EXCEL_2007 || format == ResultFormat.FLAT_EXCEL_2003)
               {
                  // Flat: no buttons, and FBO data is flattened into a single table first.
                  ExportGroupedExcel(saveFileDialog.FileName, format.ExcelVersion, false, true);
               }
               else if (format == ResultFormat.GROUPED_EXCEL_2010_EXPANDED || format == ResultFormat.GROUPED_EXCEL_2007_EXPANDED || format == ResultFormat.GROUPED_EXCEL_2003_EXPANDED)
               {
                  // Expanded grouped: the grouping is kept but written without buttons, so every
                  // group appears open.
                  ExportGroupedExcel(saveFileDialog.FileName, format.ExcelVersion, false, false);
               }

               // "No" is the default button, so pressing Enter does not launch the file.
               if (MessageBox.Show(this, "Would you like to view the exported file now?", "Export Completed",
                                 MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
               {
                  try
                  {
                     Process process = new Process();
                     // A bare file name is started through the shell, which opens it with the
                     // program associated with its extension. Failures such as having no
                     // associated program are reported and do not stop the form from closing.
                     process.StartInfo = new ProcessStartInfo(saveFileDialog.FileName);
                     process.Start();
                  }
                  catch (Exception ex)
                  {
                     MessageBox.Show(ex.Message, "Error Opening File", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                  }
               }
               // Both exits, after a save and on Cancel, call toggleReportMode before closing.
               FFTGrid.toggleReportMode();
               this.Close();
            }
         }
      }
      #endregion
   }
}
