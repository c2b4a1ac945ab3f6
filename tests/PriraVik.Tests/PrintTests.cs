/*
 * Prints a grouped report shown in a grid and checks the pages without a printer. DrawPages calls
 * a PrintDocument's protected print steps through reflection and renders each page onto a
 * Letter-size bitmap. The test opens the print dialog through the Ui session's answerer, takes the
 * document from that dialog, draws its pages, then cancels so nothing is printed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PriraVik.Data.Reporting;
using PriraVik.FlatFileTool.Export;
using Syncfusion.GridHelperClasses;
using Xunit;
using GridControl = PriraVik.FlatFileTool.ReportView.GridControl;

namespace PriraVik.Tests
{
    public class PrintTests
    {
        /// <summary>
        /// There is no printer here, and PrintDocument.Print (even into a preview) needs one, so the document's
        /// pages are drawn onto Letter-size images by calling its print steps as a print controller would.
        /// </summary>
        private static List<Bitmap> DrawPages(PrintDocument doc)
        {
            var pages = new List<Bitmap>();
            PageSettings settings = doc.DefaultPageSettings;
            // Orientation and margins as GridPrinter set them (the getters ask for a printer).
            object setting(string name) => typeof(PageSettings).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(settings);
            // Page units are hundredths of an inch, so Letter (8.5 by 11 inches) is 850 by 1100,
            // swapped when landscape.
            Size paper = (bool)setting("landscape") ? new Size(1100, 850) : new Size(850, 1100);
            var m = (Margins)setting("margins");
            // The printable area is the paper minus its margins; with 100 on every side in
            // portrait this gives (100, 100, 650, 900).
            var margins = new Rectangle(m.Left, m.Top, paper.Width - m.Left - m.Right, paper.Height - m.Top - m.Bottom);
            MethodInfo step(string name) => typeof(PrintDocument).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
            // A print controller calls OnBeginPrint once before the first page, and the grid
            // document may set up its page state there.
            step("OnBeginPrint").Invoke(doc, new object[] { new PrintEventArgs() });
            PrintPageEventArgs e;
            do
            {
                var page = new Bitmap(paper.Width, paper.Height);
                // At 100 dpi one pixel is one hundredth of an inch, so drawing units match the
                // page bounds.
                page.SetResolution(100, 100);
                using (Graphics g = Graphics.FromImage(page))
                {
                    g.Clear(Color.White);
                    e = new PrintPageEventArgs(g, margins, new Rectangle(Point.Empty, paper), settings);
                    step("OnPrintPage").Invoke(doc, new object[] { e });
                }
                pages.Add(page);
            } while (e.HasMorePages);
            return pages;
        }

        [Fact]
        public void PrintingAGroupedReportGivesPagesWithTitleAndPageXOfY()
        {
            var footers = new List<string>();
            List<Bitmap> pages = null;
            using (var ui = new Ui(Ui.Db))
            {
                Report report = Ui.Create("Invoice Summary Report");
                GridControl grid = ui.RunInGrid(report);
                // The first account group is expanded on screen; the printout keeps that.
                grid.SyncfusionGrid.Table.TopLevelGroup.Groups[0].IsExpanded = true;
                ui.Answering(() => new GridPrinter().PrintReport(report, Ui.Db, grid.SyncfusionGrid), dialog =>
                {
                    // The print dialog is the one modal window opened here, and its Document is
                    // the grid print document.
                    var doc = (GridPrintDocumentAdv)((PrintDialog)Ui.DialogOf(dialog)).Document;
                    // Subscribing before DrawPages records the footer text of every drawn page.
                    doc.DrawGridPrintFooter += (s, a) => footers.Add(a.PageNumber + " of " + a.PageCount);
                    Assert.StartsWith("Invoice Summary Report-", doc.DocumentName);
                    pages = DrawPages(doc);
                    // Cancelling closes the dialog without sending anything to a printer.
                    Ui.Press("Cancel")(dialog);
                });
            }

            // With only the first group expanded, the whole report is expected to fit on one page.
            Assert.Equal(1, pages.Count);
            Assert.Equal(new[] { "1 of 1" }, footers);
        }
    }
}
