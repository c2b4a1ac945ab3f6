/*
 * Prints a Syncfusion grouping grid through a Windows print dialog without changing the grid the
 * user is looking at. PrintReport builds a second grid on the same data source and has
 * PrepareGridGroupingControlForPrinting set its columns, formats, summaries, sorting and grouping
 * from the report. It then copies column widths, expanded groups and expanded nested records from
 * the displayed grid, sets up the page, and prints. The header, footer and custom-summary handlers
 * run while the grid is built and printed, and read the report, connection and logo that
 * PrintReport and the preparation step store in the fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using PriraVik.Data.Database;
using PriraVik.Data.Reporting;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.GridHelperClasses;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Drawing;
using Syncfusion.Grouping;


namespace PriraVik.FlatFileTool.Export
{
    /// <summary>
    /// 
    /// Wraps up and organizes functionality used for printing <see cref="GridGroupingControl"/>s
    /// </summary>
    public class GridPrinter
    {
        /// <summary>
        /// Read once when the printer is created; ApplyStylesToGrid multiplies every cell font size
        /// by it, so a scale of 0.8 turns a 10 point font into 8 points.
        /// </summary>
        private readonly float _printScale = Program.Settings.PrintScale;

        /// <summary>
        /// Set by PrintReport, then replaced in PrepareGridGroupingControlForPrinting by the
        /// company-filtered report; the header and summary handlers read that filtered report.
        /// </summary>
        private Report     _activeReport; // FFT Report containg all of the same information as the GridGroupingControles being printed
        /// <summary>
        /// Kept only so GridGroupingControl_Grid_QueryCustomSummary can run the report totals when
        /// the grid asks for them.
        /// </summary>
        private Connection _activeConn;   // FFT Connection containing a valid connection to FFP and a complete FFT schema definition
        /// <summary>
        /// Holds a value only while PrintReport runs; it is disposed and set to null once the print
        /// dialog closes, so the header handler works only during printDoc.Print.
        /// </summary>
        private Image      _headerImage;  // GDI Image containing the the logo printed in the print header

        /// <summary>
        /// Sets up a <see cref="GridGroupingControl"/> for printing and displays a <see cref="PrintDialog"/> box
        /// to choose the printer and print it.
        /// </summary>
        /// <param name="report">An FFT report containing the same information and setup as the <see cref="GridGroupingControl"/>
        /// software being printed.</param>
        /// <param name="conn">A valid FFT connection complete with a full schema definition.</param>
        /// <param name="displayedGrid">A <see cref="GridGroupingControl"/> object to be printed.</param>
        public void PrintReport(Report report, Connection conn, GridGroupingControl displayedGrid)
        {
            // Set external variables to report
            _activeReport = report;
            // Stored before the grid is built because the custom summary handler can fire during
            // preparation and needs both fields.
            _activeConn   = conn;

            // THis is the logo for PriraVik printed to the top left corner
            _headerImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("PriraVik.FlatFileTool.Resources.priravik_logo_83_26.bmp"));

            // Copy the displayedGrid so as not to modify the original. This allows our changes be undo-able and
            // preferences will not be saved for the Report.
            var gridToPrint = new GridGroupingControl();
            // Every custom summary in the print grid gets its creation method from this handler,
            // which fills in report totals on demand.
            gridToPrint.QueryCustomSummary += GridGroupingControl_Grid_QueryCustomSummary;
            // Only the grid control is new; both grids bind to the same data source object.
            gridToPrint.DataSource = displayedGrid.DataSource;

            // Descriptors are set up from the report first, so the widths copied below replace any
            // widths worked out during preparation.
            PrepareGridGroupingControlForPrinting(gridToPrint, report, conn);

            // Copy column widths from original grid (insures all data will show up)
            foreach (GridColumnDescriptor col in gridToPrint.TableDescriptor.Columns)
            {
                // Columns are matched by name; a column the displayed grid lacks gets null and
                // keeps its own width.
                GridColumnDescriptor actualCol = displayedGrid.Table.TableDescriptor.Columns[col.Name];
                if (actualCol != null)
                {
                    col.Width = actualCol.Width;
                }
            }


            // Collects every expanded group of the displayed grid at any depth, not just the top
            // level.
            List<Group> topGroups = new List<Group>();

            //Expand Groups based on what was expanded in displayedGrid
            // Add all expanded groups to a list of groups that will be expanded
            Stack<Group> processingGroups = new Stack<Group>();
            // With the top-level group collapsed nothing is pushed, so no group is recorded and
            // the second pass expands nothing.
            if (displayedGrid.Table.TopLevelGroup.IsExpanded)
            {
                foreach (Group g in displayedGrid.Table.TopLevelGroup.Groups)
                {
                    processingGroups.Push(g);
                }
            }
            // Depth-first walk that only descends into expanded groups, so an expanded group under
            // a collapsed parent is never recorded.
            while (processingGroups.Count > 0)
            {
                Group poppedGroup = processingGroups.Pop();
                if (poppedGroup.IsExpanded)
                {
                    topGroups.Add(poppedGroup);
                    foreach (Group g in poppedGroup.Groups)
                    {
                        processingGroups.Push(g);
                    }
                }
            }
            // Match Expanded groups from the displayedGrid to the groups in the gridToPrint
            gridToPrint.Table.TopLevelGroup.IsExpanded = displayedGrid.Table.TopLevelGroup.IsExpanded;
            // The second walk repeats the first on the print grid, because group objects differ
            // between the two grids and must be matched by value.
            if (gridToPrint.Table.TopLevelGroup.IsExpanded)
            {
                foreach (Group g in gridToPrint.Table.TopLevelGroup.Groups)
                {
                    processingGroups.Push(g);
                }
            }
            // When a group is to be expanded also expand the group's subGroups
            while (processingGroups.Count > 0)
            {
                Group poppedGroup = processingGroups.Pop();
                // A print group is matched by level and category. For example, if the level-1
                // group "East" is expanded on screen, the print grid's level-1 group whose
                // Category equals "East" is expanded and its children are checked next.
                if (topGroups.Any(x => x.GroupLevel == poppedGroup.GroupLevel && x.Category.Equals(poppedGroup.Category)))
                {
                    // Groups are only ever expanded here; groups already expanded by
                    // ExpandAllGroups in preparation stay expanded even if they are collapsed on
                    // screen.
                    poppedGroup.IsExpanded = true;
                    foreach (Group g in poppedGroup.Groups)
                    {
                        processingGroups.Push(g);
                    }
                }
            }

            // Expand nested tables (relations)
            // For some reason grouping controls nested tables are not expanded automatically when
            // the top level group is expanded so we need to check if it necessary to expand the
            // datarelations of the first level records.
            //
            // We need to iterate through all the records in the actual display grid
            // and find their copy in the printed grid and then expand it's relations
            DataTable displayedTable = gridToPrint.DataSource as DataTable;
            // Nested records are handled only when the data source is a DataTable with child
            // relations.
            if (displayedTable != null && displayedTable.ChildRelations.Count > 0)
            {
                // Records are paired by position; taking the smaller count keeps both indexers in
                // range when the grids hold different numbers of records.
                int numRecords = Math.Min(gridToPrint.Table.Records.Count, displayedGrid.Table.Records.Count);
                for (int i = 0; i < numRecords; i++)
                {
                    Record organicRecord = displayedGrid.Table.Records[i];
                    Record printRecord = gridToPrint.Table.Records[i];
                    if (organicRecord.IsExpanded)
                    {
                        // Only first-level records are visited, so deeper nested records keep
                        // whatever state the preparation step gave them.
                        printRecord.IsExpanded = true;

                        foreach (NestedTable table in printRecord.NestedTables)
                        {
                            table.IsExpanded = true;
                        }
                    }
                }
            }

            // Turns off the frame the grid would otherwise print around itself.
            gridToPrint.TableModel.Properties.PrintFrame = false;
            // Set up formatting of grid when printed

            GridPrintDocumentAdv printDoc = new GridPrintDocumentAdv(gridToPrint.TableControl);
            // PrintDocument margins are in hundredths of an inch, so 15 gives about 0.15 inch on
            // each side; header and footer heights below are the bands the two draw handlers fill.
            printDoc.DefaultPageSettings.Margins = new Margins(15, 15, 15, 15);
            printDoc.HeaderHeight = 30;
            printDoc.FooterHeight = 14;
            // The report name comes first, then a hyphen and the current short date in the
            // machine's culture.
            printDoc.DocumentName = string.Format("{1}-{0:d}", DateTime.Now, _activeReport.DisplayName);

            // For drawing a header above the printouts
            printDoc.DrawGridPrintHeader += printDoc_DrawGridPrintHeader;
            printDoc.DrawGridPrintFooter += printDoc_DrawGridPrintFooter;

            // Set orientation (portrait or landscape) depending on size of grid
            int gridWidth = gridToPrint.Table.GetTotalWidthOfTable(false);
            float pageWidth;
            // Reading Bounds throws InvalidPrinterException when no valid printer is available;
            // that case falls through to the fixed width below.
            try { pageWidth = printDoc.DefaultPageSettings.Bounds.Width - printDoc.DefaultPageSettings.Margins.Left - printDoc.DefaultPageSettings.Margins.Right; }
            catch (InvalidPrinterException) { pageWidth = 0; }
            if (pageWidth == 0) { pageWidth = 820; }
            // The width is measured while the page is still portrait, so a grid wider than the
            // portrait printable width switches the page to landscape.
            printDoc.DefaultPageSettings.Landscape = pageWidth < gridWidth;

            // Scale grid so that it will fit when printed
            if ((gridWidth >= pageWidth) && (pageWidth * 1.1) > gridWidth)
            {
                printDoc.ScaleColumnsToFitPage = true;
            }

            // Show print options and print
            PrintDialog printDialog = new PrintDialog
            {
                Document = printDoc,
                AllowPrintToFile = true,
                AllowSelection = false,
                AllowSomePages = true,
                UseEXDialog = true
            };

            // Cancelling the dialog skips printing, but the logo is still disposed below.
            if (printDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    printDoc.Print();
                }
                catch (Exception exc)
                {
                    // Any print failure is reported in a message box owned by the start form
                    // instead of being thrown to the caller.
                    MessageBox.Show(Start.StartForm, "The following error occured while printing:\n\n" + exc.Message, "Error occured while printing", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                }
            }

            // Runs whether or not printing happened, so the image is released after every call.
            _headerImage.Dispose();
            _headerImage = null;
        }

        /// <summary>
        /// Draws each page header: the logo at the top left, the report title centred and the date
        /// on the right, all inside the header band inset by 15 on each side.
        /// </summary>
        private void printDoc_DrawGridPrintHeader(object sender, GridPrintHeaderFooterTemplateArgs e)
        {
            // Declare an area inside the document for the header
            RectangleF headerRect = new RectangleF(e.DrawRectangle.X + 15, e.DrawRectangle.Y, e.DrawRectangle.Width - 30, e.DrawRectangle.Height);

            // Print logo image
            e.Graphics.DrawImage(_headerImage, new PointF(headerRect.X, headerRect.Y));

            // Title of document that will print in the middle of the print document
            StringFormat headerFormat = new StringFormat
            {
                LineAlignment = StringAlignment.Center,
                Alignment = StringAlignment.Center
            };

            // default report title
            Font headFont = new Font(FontFamily.GenericSansSerif, 12);
            // This is the filtered report set during preparation, so its DisplayName is the one
            // printed.
            string header = _activeReport.DisplayName;

            // Draw title in middle
            e.Graphics.DrawString(header, headFont, Brushes.Black, headerRect, headerFormat);

            // Configuration of date string on the right
            StringFormat dateFormat = new StringFormat
            {
                LineAlignment = StringAlignment.Center,
                Alignment = StringAlignment.Far
            };

            // Letter sizes and  fonts
            Font dateFont = new Font(FontFamily.GenericSansSerif, 8);
            // Formatted for each page header it draws, using the current culture's short date
            // pattern.
            string date = string.Format("{0:d}", DateTime.Now);

            // Print date on right
            e.Graphics.DrawString(date, dateFont, Brushes.Black, headerRect, dateFormat);

        }

        /// <summary>
        /// Draws the right-aligned page counter in the footer band, inset by 15 on each side like
        /// the header.
        /// </summary>
        private void printDoc_DrawGridPrintFooter(object sender, GridPrintHeaderFooterTemplateArgs e)
        {
            RectangleF footerRect = new RectangleF(e.DrawRectangle.X + 15, e.DrawRectangle.Y, e.DrawRectangle.Width - 30, e.DrawRectangle.Height);

            //this is the fomatting of the footer text string
            StringFormat footerFormat = new StringFormat
            {
                LineAlignment = StringAlignment.Center,
                Alignment = StringAlignment.Far,
            };

            // Letter sizes and Fonts
            Font footerFont = new Font(FontFamily.GenericSansSerif, 8);
            // Page number and page total come from the print event, giving text such as "Page 3 of
            // 7".
            string page = string.Format("Page {0} of {1}", e.PageNumber, e.PageCount);

            // Draw Footer (Right side.)
            e.Graphics.DrawString(page, footerFont, Brushes.Black, footerRect, footerFormat);

        }

        /// <summary>
        /// Builds the report's SummaryCreator and its totals at most once per report object, then
        /// gives every custom summary descriptor the same creation method.
        /// </summary>
        private void GridGroupingControl_Grid_QueryCustomSummary(object sender, GridQueryCustomSummaryEventArgs e)
        {
            // Real summaries will be created in a line (or two) but the setter of SummaryCreator was tripping an error if _activeReport was null
            if (_activeReport.SummaryCreator == null)
            {
                // A new SummaryCreator starts with no Results, which makes the block below run the
                // totals.
                _activeReport.SummaryCreator = new SummaryCreator();
            }

            // If the report has already run it's Totals will be available otherwise nothing to be done.
            if (_activeReport.SummaryCreator.Results == null)
            {
                List<List<string[]>> groupings;
                List<List<float[]>> results;
                List<string> summedFieldsOrder;

                // Runs the totals query on the stored connection; the groupings, results and
                // summed-field order are saved together so later summary queries reuse them
                // without hitting the database again.
                _activeReport.RunTotals(_activeConn, out groupings, out results, out summedFieldsOrder);
                _activeReport.SummaryCreator.Groupings = groupings;
                _activeReport.SummaryCreator.Results = results;
                _activeReport.SummaryCreator.SummedFieldsOrder = summedFieldsOrder;
            }
            // Each summary descriptor that asks receives the whole-result method, which reads the
            // cached groupings and results.
            e.SummaryDescriptor.CreateSummaryMethod = _activeReport.SummaryCreator.CreateWholeResultSummary;
        }

        /// <summary>
        /// Applies the report's layout to a new grid in a fixed order and sets the group captions
        /// and alignment used when printing.
        /// </summary>
        private void PrepareGridGroupingControlForPrinting(GridGroupingControl gridControl, Report report, Connection fftConn)
        {
            _activeReport = report;
            // Later steps and the draw handlers all use the filtered report this returns, not the
            // report passed in.
            _activeReport = _activeReport.FilterFieldsOnCompanyFlag();

            // Patch to copy over last run TOTALROWS value (currently needed to make Totals work in export a second time)
            _activeReport.TOTALROWS = report.TOTALROWS;

            // Without a DataView the grid keeps its default settings; PrintReport still goes on to
            // copy widths and expansion and print it.
            if (_activeReport.DataView == null) return;
            gridControl.ShowGroupDropArea = false;

            var td = gridControl.TableDescriptor;

            // Make up for missing item not in _activeReport.DisplayFields
            List<string> chargeNames = new List<string>();
            // Charge codes are loaded only for this view; for other views the list stays empty, so
            // SPECIAL_CHARGES_COLUMNS fields add no columns, formats or summaries.
            if (_activeReport.DataView.DisplayName.Equals("Flat Shipment Data"))
            {
                using (fftConn.GetConnection())
                {
                }

                // Populate chargeNames
                SqlDataReader reader = fftConn.ExecuteReader("SELECT DISTINCT ChargeCode FROM ChargeCodes");
                while (reader.Read()) chargeNames.Add(reader.GetString(0));
                // Each distinct ChargeCode string becomes the name of a grid column for the
                // format, summary and visibility steps.
                reader.Close();
            }

            // Order matters for shared state: AddVisibleColumns sorts report.DisplayFields by
            // DisplayOrder in place, so AddSortingColumns adds sort columns in display order, and
            // AddGroupingColumns then re-sorts the same list by GroupOrder, leaving it in that
            // order afterwards.
            ApplyStylesToGrid(gridControl);
            ApplyDefaultSetting(td);
            ApplyColumnFormats(_activeReport, td, chargeNames);
            AddSummaryRows(_activeReport, td, chargeNames);
            AddVisibleColumns(_activeReport, td, chargeNames);
            AddSortingColumns(_activeReport, td);
            AddGroupingColumns(_activeReport, td);

            // Sets the starting state of all groups and records; PrintReport later expands more
            // groups to match the screen but never collapses any.
            if (_activeReport.Expanded)
            {
                gridControl.Table.ExpandAllGroups();
                gridControl.Table.ExpandAllRecords();
            }
            else
            {
                gridControl.Table.CollapseAllGroups();
                gridControl.Table.CollapseAllRecords();
            }

            // Summary row for each nested table
            gridControl.TopLevelGroupOptions.CaptionText = "{CategoryName} : {RecordCount} records";
            // Each child group shows its summary row before its records, even when collapsed, and
            // no summary cells in its caption.
            gridControl.ChildGroupOptions.ShowCaptionSummaryCells = false;
            gridControl.ChildGroupOptions.ShowSummaries = true;
            gridControl.ChildGroupOptions.SummaryRowPlacement = GridSummaryRowPlacement.BeforeRecords;
            gridControl.ChildGroupOptions.ShowGroupSummaryWhenCollapsed = true;
            gridControl.ChildGroupOptions.CaptionSummaryRow = null;
            // Child captions read like "Region : East - 12 items", built from the category name,
            // value and record count.
            gridControl.ChildGroupOptions.CaptionText = "{CategoryName} : {Category} - {RecordCount} items";

            // Cells are right-aligned by default, with group cells left-aligned and headers
            // centred.
            gridControl.Appearance.AnyCell.HorizontalAlignment = GridHorizontalAlignment.Right;
            gridControl.Appearance.AnyGroupCell.HorizontalAlignment = GridHorizontalAlignment.Left;
            gridControl.Appearance.AnyHeaderCell.HorizontalAlignment = GridHorizontalAlignment.Center;
        }

        /// <summary>
        /// Sets cell formats by column type for every display field found by display name in this
        /// table, then recurses into each related child table with the same report; fields not in a
        /// given table get no column and are skipped.
        /// </summary>
        private void ApplyColumnFormats(Report report, GridTableDescriptor td, List<string> chargeNames)
        {
            foreach (DisplayField field in report.DisplayFields)
            {
                GridColumnDescriptor col = td.Columns[field.Column.DisplayName];
                if (col != null)
                {
                    if (field.Column.ColumnType == typeof(SqlMoney))
                    {
                        // Money columns show a dollar sign, thousands separators and two decimals,
                        // such as 1234.5 shown as $1,234.50.
                        col.Appearance.AnyCell.Format = "$0,0.00";
                    }
                    else if (field.Column.ColumnType == typeof(SqlDateTime))
                    {
                        col.Appearance.AnyCell.Format = "MM/dd/yyyy";
                        // Date columns use month/day/year and have their cell buttons shown.
                        col.Appearance.AnyCell.ShowButtons = GridShowButtons.Show;
                    }
                }

                // Checked whether or not the field's own column exists, so every loaded charge
                // column in this table gets the money format.
                if (field.Column.SqlName.Equals("SPECIAL_CHARGES_COLUMNS"))
                {
                    foreach (string chargeName in chargeNames)
                    {
                        col = td.Columns[chargeName];
                        if (col != null) col.Appearance.AnyCell.Format = "$0,0.00";
                    }
                }
            }
            foreach (GridRelationDescriptor rel in td.Relations)
            {
                ApplyColumnFormats(report, rel.ChildTableDescriptor, chargeNames);
            }
        }

        /// <summary>
        /// Scales each cell category's font by the print scale and shades alternate record rows.
        /// </summary>
        private void ApplyStylesToGrid(GridGroupingControl gridControl)
        {
            gridControl.Appearance.AnyCell.Font.Size = gridControl.Appearance.AnyCell.Font.Size * _printScale;
            gridControl.Appearance.AnyGroupCell.Font.Size = gridControl.Appearance.AnyGroupCell.Font.Size * _printScale;
            gridControl.Appearance.AnyHeaderCell.Font.Size = gridControl.Appearance.AnyHeaderCell.Font.Size * _printScale;
            gridControl.Appearance.AnyIndentCell.Font.Size = gridControl.Appearance.AnyIndentCell.Font.Size * _printScale;
            gridControl.Appearance.AnyNestedTableCell.Font.Size = gridControl.Appearance.AnyNestedTableCell.Font.Size * _printScale;
            gridControl.Appearance.AnyPreviewCell.Font.Size = gridControl.Appearance.AnyPreviewCell.Font.Size * _printScale;
            gridControl.Appearance.AnyRecordFieldCell.Font.Size = gridControl.Appearance.AnyRecordFieldCell.Font.Size * _printScale;
            gridControl.Appearance.AnySummaryCell.Font.Size = gridControl.Appearance.AnySummaryCell.Font.Size * _printScale;

            // Alternate record rows get a light grey background.
            gridControl.Appearance.AlternateRecordFieldCell.Interior = new BrushInfo(Color.FromArgb(235, 235, 235));
        }

        /// <summary>
        /// Makes the table and every related child table read-only and lets column widths be worked
        /// out from all records.
        /// </summary>
        private void ApplyDefaultSetting(GridTableDescriptor td)
        {
            td.AllowEdit = false;
            td.AllowNew = false;
            td.AllowRemove = false;

            td.AllowCalculateMaxColumnWidth = true;
            td.TableOptions.ColumnsMaxLengthStrategy = GridColumnsMaxLengthStrategy.AllRecords;
            td.TableOptions.ColumnsMaxLengthFirstNRecords = 100;

            // Top-level summary rows are placed after the records.
            td.TopLevelGroupOptions.SummaryRowPlacement = GridSummaryRowPlacement.AfterRecords;

            foreach (GridRelationDescriptor rel in td.Relations)
            {
                ApplyDefaultSetting(rel.ChildTableDescriptor);
            }
        }

        /// <summary>
        /// Rebuilds the summary rows for this table and each related child table from the report's
        /// summed fields, collecting them into one "Total" row.
        /// </summary>
        private void AddSummaryRows(Report report, GridTableDescriptor td, List<string> chargeNames)
        {
            td.SummaryRows.Clear();
            List<GridSummaryColumnDescriptor> summaries = new List<GridSummaryColumnDescriptor>();
            List<DisplayField> fields = report.DisplayFields;

            foreach (DisplayField field in fields)
            {
                // A field belongs here when this is the report's main table or when the column's
                // parent table has this table's name.
                if ((report.DisplayName.Equals(td.Name)) || (field.Column.ParentTable.DisplayName.Equals(td.Name)))
                {
                    if (field.Sum)
                    {
                        GridSummaryColumnDescriptor summary = new GridSummaryColumnDescriptor(field.Column.DisplayName + "_SUM");

                        // The column type picks the format: money as currency, decimals and
                        // doubles with two decimals, integers in general format; a summed field of
                        // any other type gets a descriptor with none of these settings.
                        if (field.Column.ColumnType == typeof(SqlMoney))
                        {
                            summary.SummaryType = SummaryType.DoubleAggregate;
                            summary.DataMember = field.Column.DisplayName;
                            summary.Format = "{Sum:c}";
                            summary.DisplayColumn = field.Column.DisplayName;
                            summary.Appearance.SummaryFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;
                        }
                        else if (field.Column.ColumnType == typeof(SqlDecimal) || field.Column.ColumnType == typeof(SqlDouble))
                        {
                            summary.SummaryType = SummaryType.DoubleAggregate;
                            summary.DataMember = field.Column.DisplayName;
                            summary.Format = "{Sum:F2}";
                            summary.DisplayColumn = field.Column.DisplayName;
                            summary.Appearance.SummaryFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;
                        }
                        else if (field.Column.ColumnType == typeof(SqlInt16) || field.Column.ColumnType == typeof(SqlInt32) || field.Column.ColumnType == typeof(SqlInt64))
                        {
                            summary.SummaryType = SummaryType.DoubleAggregate;
                            summary.DataMember = field.Column.DisplayName;
                            summary.Format = "{Sum:G}";
                            summary.DisplayColumn = field.Column.DisplayName;
                            summary.Appearance.SummaryFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;
                        }

                        // These two names are left out of the total row; the charge columns are
                        // summed one by one below instead.
                        if ((field.Column.DisplayName != "Charge Amount") && (field.Column.DisplayName != "Charges (Columns)"))
                        {
                            summaries.Add(summary);
                        }
                    }
                }

                // This check sits outside the table test, so every table visited receives one
                // currency summary per loaded charge code when the field is summed.
                if (field.Column.SqlName.Equals("SPECIAL_CHARGES_COLUMNS") && field.Sum)
                {
                    foreach (string chargeName in chargeNames)
                    {
                        GridSummaryColumnDescriptor summary = new GridSummaryColumnDescriptor(chargeName + "_SUM")
                        {
                            SummaryType = SummaryType.DoubleAggregate,
                            DataMember = chargeName,
                            Format = "{Sum:c}",
                            DisplayColumn = chargeName
                        };
                        summary.Appearance.SummaryFieldCell.HorizontalAlignment = GridHorizontalAlignment.Right;
                        summaries.Add(summary);

                    }
                }
            }

            // Add Total Summary for Table:
            if (summaries.Count > 0)
            {
                // One untitled total row holds every collected summary, with a thick double purple
                // line above and a medium one below; no row is added when nothing is summed.
                GridSummaryRowDescriptor totalSummary = new GridSummaryRowDescriptor("Total")
                {
                    Title = ""
                };
                GridBorder thickLine = new GridBorder(GridBorderStyle.Double, Color.Purple, GridBorderWeight.Thick);
                GridBorder thinLine = new GridBorder(GridBorderStyle.Double, Color.Purple, GridBorderWeight.Medium);
                totalSummary.Appearance.AnySummaryCell.Borders.Top = thickLine;
                totalSummary.Appearance.AnySummaryCell.Borders.Bottom = thinLine;

                foreach (GridSummaryColumnDescriptor s in summaries)
                {
                    totalSummary.SummaryColumns.Add(s);
                }
                td.SummaryRows.Add(totalSummary);
            }

            foreach (GridRelationDescriptor rel in td.Relations)
            {
                AddSummaryRows(report, rel.ChildTableDescriptor, chargeNames);
            }
        }

        /// <summary>
        /// Replaces the sort columns of this table and each related child table with the report
        /// fields that have a sort type, in the list's current order.
        /// </summary>
        private void AddSortingColumns(Report report, GridTableDescriptor td)
        {
            td.SortedColumns.Clear();
            List<DisplayField> fields = report.DisplayFields;

            foreach (DisplayField field in fields)
            {
                if ((report.DisplayName.Equals(td.Name)) || (field.Column.ParentTable.DisplayName.Equals(td.Name)))
                {
                    if (field.SortType != SortTypes.None)
                    {
                        // Ascending maps to ascending and every other non-None value to
                        // descending.
                        SortColumnDescriptor scd = new SortColumnDescriptor(field.Column.DisplayName, (field.SortType == SortTypes.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending));
                        td.SortedColumns.Add(scd);
                    }
                }
            }

            foreach (GridRelationDescriptor rel in td.Relations)
            {
                AddSortingColumns(report, rel.ChildTableDescriptor);
            }
        }

        /// <summary>
        /// Replaces the grouped columns of this table and each related child table, adding them in
        /// GroupOrder so lower values are added first.
        /// </summary>
        private void AddGroupingColumns(Report report, GridTableDescriptor td)
        {
            td.GroupedColumns.Clear();
            List<DisplayField> fields = report.DisplayFields;

            // Sorts report.DisplayFields itself, not a copy, so the report's field order changes
            // for anything that reads the list later.
            fields.Sort(delegate(DisplayField a, DisplayField b) { return (a.GroupOrder.CompareTo(b.GroupOrder)); });

            foreach (DisplayField field in fields)
            {
                if ((report.DisplayName.Equals(td.Name)) || (field.Column.ParentTable.DisplayName.Equals(td.Name)))
                {
                    if (field.Group != SortTypes.None)
                    {
                        SortColumnDescriptor scd = new SortColumnDescriptor(field.Column.DisplayName, (field.Group == SortTypes.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending));
                        td.GroupedColumns.Add(scd);
                    }
                }
            }

            foreach (GridRelationDescriptor rel in td.Relations)
            {
                AddGroupingColumns(report, rel.ChildTableDescriptor);
            }
        }

        /// <summary>
        /// Rebuilds the visible column list of this table and each related child table in
        /// DisplayOrder.
        /// </summary>
        private void AddVisibleColumns(Report report, GridTableDescriptor td, List<string> chargeNames)
        {
            td.VisibleColumns.Clear();

            List<DisplayField> fields = report.DisplayFields;
            // Sorting report.DisplayFields also sorts fields, since both refer to the same list;
            // the sort is repeated on each recursive call.
            report.DisplayFields.Sort(delegate(DisplayField a, DisplayField b) { return (a.DisplayOrder.CompareTo(b.DisplayOrder)); });
            foreach (DisplayField field in fields)
            {
                // This placeholder field expands into one visible column per loaded charge code,
                // and does so in every table visited.
                if (field.Column.SqlName.Equals("SPECIAL_CHARGES_COLUMNS"))
                {
                    foreach (string chargeName in chargeNames)
                    {
                        td.VisibleColumns.Add(chargeName);
                    }
                }
                else if (((report.DisplayName.Equals(td.Name)) && (field.Column.ParentTable.ParentTable == null)) || (td.Name.Equals(field.Column.ParentTable.DisplayName)))
                {
                    // On the report's main table only columns whose parent table has no parent are
                    // shown; any other table shows the columns whose parent table carries its
                    // name.
                    td.VisibleColumns.Add(field.Column.DisplayName);
                }
            }

            foreach (GridRelationDescriptor rel in td.Relations)
            {
                AddVisibleColumns(report, rel.ChildTableDescriptor, chargeNames);
            }
        }
    }
}
