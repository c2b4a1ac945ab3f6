/*
 * Drives the ExportData dialog the way a user would, through controls looked up by name with the
 * Ui helper, against a database holding both sample files. One test exports each of the seven
 * entries of the file type list for 2014-01-20..31 and checks headers, delimiters, which invoices
 * are written, progress and messages. The other exports with archiving on and checks what is left
 * in the database.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PriraVik.Data;
using PriraVik.Data.Database;
using PriraVik.FlatFileTool;
using Syncfusion.Windows.Forms.Tools;
using Xunit;

namespace PriraVik.Tests
{
    public class ExportDialogTests
    {
        // The FBO sample's invoices 712345678/9 are dated 2014-01-15; the FFT sample's 712345690
        // (SmartPost) and 712345691 (Express/Ground) 2014-01-22.
        private static Connection Imported() => TestSql.Imported("FBO_ExpressGround.txt", "FFTv45_Export.txt");

        /// <summary>Exports the connection's invoices of 2014-01-20..31 for account 123456789 as the file type at index; gives the file's lines and the bar's last value.</summary>
        private static string[] Export(int index, bool archive, out int progress)
        {
            // A new file name on every call, so exports within one test never read each other's
            // output.
            string path = Path.Combine(Path.GetTempPath(), "ui-export-" + Guid.NewGuid().ToString("N") + ".txt");
            using (ExportData dialog = new ExportData())
            {
                dialog.Show();
                Ui.Get<ComboBox>(dialog, "FileType").SelectedIndex = index;
                Ui.Get<DateTimePickerAdv>(dialog, "StartInvoiceDate").Value = new DateTime(2014, 1, 20);
                Ui.Get<DateTimePickerAdv>(dialog, "EndInvoiceDate").Value = new DateTime(2014, 1, 31);
                Ui.Get<ComboBox>(dialog, "ListBox_AccountNumber").SelectedItem = "123456789";
                Ui.Get<CheckBox>(dialog, "RemoveData").Checked = archive;
                Ui.Get<TextBox>(dialog, "ExportFilePath").Text = path;
                Ui.Get<Button>(dialog, "DoExport").PerformClick();
                // The export ends by disposing the dialog, so the test waits for that and then
                // reads the bar's last value from the disposed dialog.
                Ui.Until(() => dialog.IsDisposed);
                progress = Ui.Get<ProgressBarAdv>(dialog, "ProgressBar").Value;
            }
            return File.ReadAllLines(path);
        }

        [Fact]
        public void EachFileTypeIsWrittenWithOnlyTheInvoicesOfTheDateRangeAndAccount()
        {
            Connection conn = Imported();
            // Header file types for list indexes 0 to 5; index 6 is the FFT export, whose header
            // is checked as text, so it has no entry here.
            var types = new[] { FFTFileType.FBOExpressGround, FFTFileType.FBOSmartPost, FFTFileType.EDIExpressGround, FFTFileType.EDISmartPost, FFTFileType.FBOExpressGround, FFTFileType.FBOSmartPost };
            using (var ui = new Ui(conn))
            {
                for (int index = 0; index < 7; index++)
                {
                    string[] lines = Export(index, false, out int progress);

                    Assert.Equal(100, progress);
                    string invoices = string.Join("\n", lines.Skip(1));
                    // "71234567" is a prefix of 712345678 and 712345679, the invoices dated
                    // 2014-01-15 and outside the range, while 712345690 and 712345691 don't
                    // contain it; the header line is skipped.
                    Assert.DoesNotContain("71234567", invoices);
                    if (index == 6)
                    {
                        Assert.Equal("* FFT Data Export", lines[0]);
                        Assert.Contains("712345690", invoices);
                        Assert.Contains("712345691", invoices);
                        continue;
                    }
                    // Indexes 0 to 3 are comma-delimited and 4 and 5 semicolon-delimited, with
                    // each header field in double quotes.
                    string delimiter = index < 4 ? "\",\"" : "\";\"";
                    Assert.Equal("\"" + string.Join(delimiter, DatabaseHelper.GetExportHeadersForFileType(types[index])) + "\"", lines[0]);
                    Assert.NotEmpty(lines.Skip(1));
                }
                // Each of the seven exports shows exactly one message: the completion text with
                // its leading space.
                Assert.Equal(Enumerable.Repeat(" Export Complete!", 7), ui.Messages);
            }
        }

        [Fact]
        public void AnArchiveRemovesTheExportedInvoicesFromTheDatabase()
        {
            Connection conn = Imported();
            // The packages dated 2014-01-15 fall outside the exported range, so they are what the
            // archive must leave.
            var kept = ExportTests.Shipments(conn).Where(s => s.Contains("|20140115|")).ToList();
            using (var ui = new Ui(conn))
            {
                // Index 6, the FFT export, with the archive box checked.
                Export(6, true, out int progress);

                Assert.Equal(kept, ExportTests.Shipments(conn));
                // FBOData is left with exactly as many rows as there are packages kept.
                Assert.Equal(kept.Count, conn.ExecuteScalar("SELECT COUNT(*) FROM FBOData"));
                // No PACKAGE_CHARGES row may still point at a removed package.
                Assert.Equal(0, conn.ExecuteScalar("SELECT COUNT(*) FROM PACKAGE_CHARGES WHERE PACKAGE_DB_ID NOT IN (SELECT PACKAGE_DB_ID FROM PACKAGE)"));
                // The confirmation question comes before anything is archived, so it is the first
                // message recorded.
                Assert.StartsWith(" Are you sure you want to archive?", ui.Messages[0]);
            }
        }
    }
}
