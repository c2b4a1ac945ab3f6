/*
 * Saves report results through the SaveResults dialog as CSV and as each Excel format, then reads
 * the files back. Save picks the format by its index in SaveResults.Formats, clicks save, and lets
 * Ui.Answering fill in the save dialog and answer No to opening the file. Sheet reads an Excel
 * file with NPOI, putting each row's outline level before its cell texts, so rows in a collapsible
 * group show a level other than "0". Two tests run on a separate database imported from an altered
 * copy of the sample, which the lazy field builds once on first use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using NPOI.SS.UserModel;
using PriraVik.Data.Database;
using PriraVik.Data.DataView;
using PriraVik.Data.Reporting;
using PriraVik.FlatFileTool;
using Xunit;
using GridControl = PriraVik.FlatFileTool.ReportView.GridControl;

namespace PriraVik.Tests
{
    public class SaveResultsTests
    {
        private static List<string[]> Sheet(string path)
        {
            using (IWorkbook book = WorkbookFactory.Create(path))
            {
                ISheet sheet = book.GetSheetAt(0);
                // Rows 0 to LastRowNum; the first entry of each array is the outline level, then
                // each cell as text.
                return Enumerable.Range(0, sheet.LastRowNum + 1).Select(sheet.GetRow)
                    .Select(r => new[] { r.OutlineLevel.ToString() }.Concat(r.Cells.Select(c => c.ToString())).ToArray()).ToList();
            }
        }

        /// <summary>Picks the format, saves to the path through the file dialog and answers No to opening the file.</summary>
        private static void Save(Ui ui, Report report, GridControl grid, ResultFormat format, string path)
        {
            using (var form = new SaveResults(report, grid))
            {
                form.Show();
                // Formats maps each combo box index to a format, so the index is found from the
                // wanted format.
                Ui.Get<ComboBox>(form, "ComboBox_Format").SelectedIndex = SaveResults.Formats.First(f => f.Value == format).Key;
                ui.Answering(Ui.Get<Button>(form, "saveButton").PerformClick, Ui.SaveAs(path), Ui.Press("No"));
            }
        }

        /// <summary>The sample shipments with a company name holding quotes and a charge code that starts with another code.</summary>
        private static readonly Lazy<Connection> edited = new Lazy<Connection>(() => Task.Run(() =>
        {
            string path = Path.Combine(Path.GetTempPath(), "fft-edited-" + Guid.NewGuid().ToString("N") + ".txt");
            // The company name gets inner quotes, and the Declared Value charge of 2.50 is renamed
            // to a charge name that begins with "Fuel Surcharge".
            File.WriteAllText(path, File.ReadAllText(TestSql.Data("FBO_ExpressGround.txt"))
                .Replace("\"Lee Design\"", "\"Lee \"Design\" Co\"").Replace("\"Declared Value\";\"2.50\"", "\"Fuel Surcharge Adjustment\";\"2.50\""));
            return TestSql.Imported(path);
        }).Result);

        [Fact]
        public void AGroupedReportSavesAsCsvFlatAndGroupedExcelWithItsGroupsAndSums()
        {
            string dir = Path.Combine(Path.GetTempPath(), "fft-save-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            using (var ui = new Ui(Ui.Db))
            {
                Report report = Ui.Create("Invoice Summary Report");
                GridControl grid = ui.RunInGrid(report);
                var formats = new[]
                {
                    ResultFormat.CSV, ResultFormat.GROUPED_EXCEL_2003, ResultFormat.GROUPED_EXCEL_2007, ResultFormat.GROUPED_EXCEL_2010,
                    ResultFormat.GROUPED_EXCEL_2003_EXPANDED, ResultFormat.GROUPED_EXCEL_2007_EXPANDED, ResultFormat.GROUPED_EXCEL_2010_EXPANDED,
                    ResultFormat.FLAT_EXCEL_2003, ResultFormat.FLAT_EXCEL_2007, ResultFormat.FLAT_EXCEL_2010
                };
                foreach (ResultFormat format in formats)
                {
                    // Files are named by their position in formats; Excel 97-2003 formats get .xls
                    // and the others .xlsx.
                    string path = Path.Combine(dir, Array.IndexOf(formats, format) + (format == ResultFormat.CSV ? ".csv" : format.ExcelVersion == Syncfusion.XlsIO.ExcelVersion.Excel97to2003 ? ".xls" : ".xlsx"));
                    // Closing the dialog re-runs the grid; the next save waits for it.
                    bool rerun = false;
                    grid.OnReportFinishedRunning += r => rerun = true;
                    Save(ui, report, grid, format, path);
                    // The next save must not start until the grid has finished the rerun that
                    // closing the dialog starts.
                    Ui.Until(() => rerun);
                    if (format == ResultFormat.CSV)
                    {
                        Assert.Equal(new[]
                        {
                            "\"Bill to Account Number\",\"Invoice Number\",\"Invoice Date\",\"Tracking ID\",\"Transportation Charge Amount\",\"Shipment Net Charge Amount\"",
                            "\"123456789\",\"712345678\",\"01/15/2014 00:00:00\",\"794512345678\",\"25.4000\",\"31.0400\"",
                            "\"123456789\",\"712345678\",\"01/15/2014 00:00:00\",\"794512345679\",\"18.2000\",\"22.5200\"",
                            "\"123456789\",\"712345679\",\"01/15/2014 00:00:00\",\"061234567890123\",\"9.7500\",\"21.4300\"",
                            "\"123456789\",\"712345680\",\"01/15/2014 00:00:00\",\"02931503799192054321\",\"3.9500\",\"4.4200\"",
                            "\"123456789\",\"712345680\",\"01/15/2014 00:00:00\",\"02931503799192054322\",\"5.4000\",\"5.8700\""
                        }, File.ReadAllLines(path));
                        continue;
                    }
                    List<string[]> rows = Sheet(path);
                    // The header row sits outside any outline, so its level is "0".
                    Assert.Equal(new[] { "0", "Bill to Account Number", "Invoice Number", "Invoice Date", "Tracking ID", "Transportation Charge Amount", "Shipment Net Charge Amount" }, rows[0]);
                    // Detail rows start with the account number, and their fifth entry is the
                    // tracking id.
                    Assert.Equal(new[] { "794512345678", "794512345679", "061234567890123", "02931503799192054321", "02931503799192054322" }, rows.Where(r => r.Length > 4 && r[1] == "123456789").Select(r => r[4]));
                    // Grouped formats whose name contains "larger" are expected to have no outline
                    // levels at all.
                    bool flat = format.Name.StartsWith("Flat"), collapsible = !flat && !format.Name.Contains("larger");
                    // Group header rows read "field : value - n items"; the row starting with
                    // "Invoice Summary" is left out of the check.
                    Assert.Equal(flat ? new string[0] : new[] { "Bill to Account Number : 123456789 - 5 items", "Invoice Number : 712345678 - 2 items", "Invoice Number : 712345679 - 1 items", "Invoice Number : 712345680 - 2 items" },
                        rows.Select(r => r[1]).Where(t => t.Contains(" : ") && !t.StartsWith("Invoice Summary")));
                    // The net charge sum: of invoice 712345678 when grouped, of the report when flat.
                    Assert.Contains(flat ? "85.28" : "53.56", rows.Select(r => r.Last()));
                    Assert.Equal(collapsible, rows.Any(r => r[0] != "0"));
                }
            }
        }

        [Fact]
        public void ShipmentChargesSaveWithOneColumnPerChargeCode()
        {
            IDataView shipments = DataViewLister.GetDataViewByDisplayName(DataViewLister.FBO_DATAVIEW_NAME);
            Report report = new ReportBluePrint("Charges", shipments, "FBOData.Tracking ID-<, ChargeCodes.Charge Name, ChargeCodes.Charge Amount-+").CreateReport();
            string path = Path.Combine(Path.GetTempPath(), "fft-charges-" + Guid.NewGuid().ToString("N") + ".csv");
            using (var ui = new Ui(Ui.Db))
                Save(ui, report, ui.RunInGrid(report), ResultFormat.CSV, path);

            string[] lines = File.ReadAllLines(path);
            string[] header = lines[0].Split(',');
            Assert.Equal("\"Tracking ID\"", header[0]);
            Assert.Contains("\"Residential Delivery\"", header);
            // A header plus one line per shipment: five shipments give six lines, whatever their
            // number of charges.
            Assert.Equal(6, lines.Length);
            string[] first = lines.First(l => l.StartsWith("\"794512345678\"")).Split(',');
            // The charge amount is written in the column named after the charge.
            Assert.Equal("\"3.1000\"", first[Array.IndexOf(header, "\"Residential Delivery\"")]);
        }

        [Fact]
        public void ShipmentChargesOfOneDataTypeSaveTheRowsTheGridShows()
        {
            IDataView shipments = DataViewLister.GetDataViewByDisplayName(DataViewLister.FBO_DATAVIEW_NAME);
            Report report = new ReportBluePrint("Charges", shipments, "FBOData.Tracking ID-<, ChargeCodes.Charge Name, ChargeCodes.Charge Amount-+").CreateReport();
            ReportTests.OnlyExpressGround(report);
            string path = Path.Combine(Path.GetTempPath(), "fft-charges-" + Guid.NewGuid().ToString("N") + ".csv");
            using (var ui = new Ui(Ui.Db))
            {
                GridControl grid = ui.RunInGrid(report);
                // Save Results in the main window first reruns the grid on one page without a row limit.
                bool rerun = false;
                grid.OnReportFinishedRunning += r => rerun = true;
                // With the data type set, this rerun must still keep the grid's condition in what
                // gets saved.
                grid.toggleReportMode(true);
                Ui.Until(() => rerun);
                Save(ui, report, grid, ResultFormat.CSV, path);
            }

            string[] lines = File.ReadAllLines(path);
            // A header plus the three express/ground shipments; the SmartPost ones are filtered
            // out.
            Assert.Equal(4, lines.Length);
            string[] header = lines[0].Split(',');
            string[] first = lines.First(l => l.StartsWith("\"794512345678\"")).Split(',');
            Assert.Equal("\"3.1000\"", first[Array.IndexOf(header, "\"Residential Delivery\"")]);
        }

        [Fact]
        public void QuotesInACsvValueAreDoubled()
        {
            Report report = new ReportBluePrint("Companies", DataViewLister.GetDataViewByDisplayName(DataViewLister.FBO_DATAVIEW_NAME), "FBOData.Tracking ID-<, FBOData.Recipient Company").CreateReport();
            string path = Path.Combine(Path.GetTempPath(), "fft-quotes-" + Guid.NewGuid().ToString("N") + ".csv");
            using (var ui = new Ui(edited.Value))
                Save(ui, report, ui.RunInGrid(report, edited.Value), ResultFormat.CSV, path);

            // The quotes inside the company name are doubled, and the whole value stays in one
            // pair of quotes.
            Assert.Contains("\"794512345678\",\"Lee \"\"Design\"\" Co\"", File.ReadAllLines(path));
        }

        [Fact]
        public void AChargeCodeColumnTakesNoValueOfACodeThatItStartsWith()
        {
            Report report = new ReportBluePrint("Charges", DataViewLister.GetDataViewByDisplayName(DataViewLister.FBO_DATAVIEW_NAME), "FBOData.Tracking ID-<, ChargeCodes.Charge Name, ChargeCodes.Charge Amount-+").CreateReport();
            string path = Path.Combine(Path.GetTempPath(), "fft-charges-" + Guid.NewGuid().ToString("N") + ".csv");
            using (var ui = new Ui(edited.Value))
                Save(ui, report, ui.RunInGrid(report, edited.Value), ResultFormat.CSV, path);

            string[] lines = File.ReadAllLines(path);
            string[] header = lines[0].Split(',');
            string[] first = lines.First(l => l.StartsWith("\"794512345678\"")).Split(',');
            // This shipment has a Fuel Surcharge of 2.54 and no Fuel Surcharge Adjustment.
            Assert.Equal("\"2.5400\"", first[Array.IndexOf(header, "\"Fuel Surcharge\"")]);
            // The Adjustment column must not take the Fuel Surcharge amount even though its name
            // starts with that code.
            Assert.Equal("\"0\"", first[Array.IndexOf(header, "\"Fuel Surcharge Adjustment\"")]);
        }
    }
}
