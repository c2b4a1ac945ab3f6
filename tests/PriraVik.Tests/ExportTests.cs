/*
 * Exports imported sample data through ExporterFactory into temporary files and compares the
 * written rows with the database read back through SQL. Shipments turns the INVOICE, PACKAGE and
 * PACKAGE_CHARGES tables into one sorted text line per package, so two databases can be compared
 * as plain lists. Further tests cover invoice and date filters under another culture, round trips
 * of FFT and EDI exports through a fresh import, and archiving seen through the Flat Charges
 * report. ExportTo blocks until the exporter reports completion, so every check reads a finished
 * file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using PriraVik.Data;
using PriraVik.Data.Database;
using PriraVik.Data.Export;
using PriraVik.Data.Import;
using PriraVik.Data.Reporting;
using Xunit;

namespace PriraVik.Tests
{
    public class ExportTests
    {
        /// <summary>One "invoice|account|date|tracking id|net charge|charges" line per package, sorted.</summary>
        internal static List<string> Shipments(Connection conn)
        {
            // Ordinal keys make the order independent of culture, so lists from two databases
            // compare element by element.
            var packages = new SortedDictionary<string, string>(StringComparer.Ordinal);
            using (SqlConnection sql = conn.GetConnection())
            using (var cmd = new SqlCommand(@"SELECT I.INVOICE_NUMBER, I.BILL_TO_ACCOUNT_NUMBER, I.INVOICE_DATE, P.TRACKING_ID, P.NET_CHARGE_AMOUNT, PC.CHARGE_DESCRIPTION, PC.CHARGE_AMOUNT
FROM INVOICE AS I JOIN PACKAGE AS P ON P.INVOICE_DB_ID = I.INVOICE_DB_ID LEFT OUTER JOIN PACKAGE_CHARGES AS PC ON PC.PACKAGE_DB_ID = P.PACKAGE_DB_ID
ORDER BY P.TRACKING_ID, PC.CHARGE_DESCRIPTION", sql))
            {
                sql.Open();
                using (SqlDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                    {
                        // The key is invoice, account, date as yyyyMMdd, tracking id and net
                        // charge to two places, formatted invariantly; packages that share all
                        // five values merge into one entry.
                        string key = string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2:yyyyMMdd}|{3}|{4:0.00}", r[0], r[1], r[2], r[3], r[4]);
                        // When the key is new, charges stays null, and null plus a string is just
                        // that string.
                        packages.TryGetValue(key, out string charges);
                        // The LEFT OUTER JOIN gives a package without charges one row with a null
                        // description, which adds nothing; otherwise each charge adds
                        // "|description=amount", in description order because of the ORDER BY.
                        packages[key] = charges + (r.IsDBNull(5) ? "" : string.Format(CultureInfo.InvariantCulture, "|{0}={1:0.00}", r[5], r[6]));
                    }
            }
            // Example: a package with charges A of 1 and B of 2 gives its key followed by
            // "|A=1.00|B=2.00".
            return packages.Select(p => p.Key + p.Value).ToList();
        }

        internal static void ExportTo(string path, FFTFileType type, Connection conn, ExportParameters parameters)
        {
            // Comma as delimiter and double quote as quote character, the layout that Fields
            // splits.
            IExporter exporter = new ExporterFactory().Build(type, path, ',', '"', new ConnectionISqlConnectionProviderAdapter(conn));
            var done = new ManualResetEventSlim();
            // Subscribed before BeginExport so that a completion raised right away is not missed.
            exporter.OnExportComplete += (s, e) => done.Set();
            exporter.BeginExport(parameters);
            // Fails if the export has not completed within two minutes.
            Assert.True(done.Wait(TimeSpan.FromMinutes(2)));
            Assert.StartsWith("Export Complete!", exporter.DisplayStatus);
        }

        private static string[] Export(FFTFileType type, Connection conn, ExportParameters parameters)
        {
            // A unique name per export; the finally removes the file even when an assertion fails.
            string path = Path.Combine(Path.GetTempPath(), "PriraVikExport_" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                ExportTo(path, type, conn, parameters);
                return File.ReadAllLines(path);
            }
            finally { File.Delete(path); }
        }

        /// <summary>
        /// Drops the first and last quote and splits on the quote-comma-quote separator: "a","b"
        /// becomes a and b; it assumes every field is quoted and no value contains that separator.
        /// </summary>
        private static string[] Fields(string line) => line.Substring(1, line.Length - 2).Split(new[] { "\",\"" }, StringSplitOptions.None);

        /// <summary>
        /// A single day, one account and one invoice, so only that invoice's packages pass the
        /// filter.
        /// </summary>
        private static readonly ExportParameters Invoice712345678 = new ExportParameters
        {
            StartingInvoiceDate = new DateTime(2014, 1, 15), EndingInvoiceDate = new DateTime(2014, 1, 15), AccountNumber = "123456789", InvoiceNumber = "712345678"
        };

        [Theory]
        [InlineData(FFTFileType.FBOExpressGround, "FBO_ExpressGround.txt", 3, 2)]
        [InlineData(FFTFileType.FBOExpressGround2011, "FBO_ExpressGround2011.txt", 3, 2)]
        [InlineData(FFTFileType.FBOExpressGroundJan15, "FBO_ExpressGround_Jan15.txt", 3, 2)]
        [InlineData(FFTFileType.FBOSmartPost, "FBO_SmartPost.txt", 2, 0)]
        [InlineData(FFTFileType.EDIExpressGround, "EDI_ExpressGround.csv", 3, 2)]
        [InlineData(FFTFileType.EDIExpressGroundJAN15, "EDI_ExpressGround_Jan15.csv", 3, 2)]
        [InlineData(FFTFileType.EDISmartPost, "EDI_SmartPost.csv", 3, 0)]
        [InlineData(FFTFileType.EDISmartPostJan15, "EDI_SmartPost.csv", 3, 0)]
        public void AnExportWritesTheHeaderAndEveryImportedPackageWithItsCharges(FFTFileType type, string sample, int packages, int packagesOf712345678)
        {
            Connection conn = TestSql.Imported(sample);
            string[] header = DatabaseHelper.GetExportHeadersForFileType(type);

            // Default parameters export every imported invoice.
            string[] lines = Export(type, conn, new ExportParameters());

            // The header line is the layout's headers, each quoted and joined by commas.
            Assert.Equal("\"" + string.Join("\",\"", header) + "\"", lines[0]);
            List<string[]> rows = lines.Skip(1).Select(Fields).ToList();
            Assert.Equal(packages, rows.Count);
            // Every data row has exactly as many fields as the header.
            Assert.All(rows, row => Assert.Equal(header.Length, row.Length));
            foreach (string shipment in Shipments(conn))
            {
                string[] values = shipment.Split('|');
                // Exactly one exported row may contain the package's tracking id.
                string[] row = Assert.Single(rows, r => r.Contains(values[3]));
                Assert.Contains(values[0], row);
                // FBO samples carry the date as yyyyMMdd, while the others are checked as
                // MM/dd/yyyy: 20140115 becomes 01/15/2014. The choice follows the sample's name,
                // not the export type.
                Assert.Contains(sample.StartsWith("FBO") ? values[2] : values[2].Substring(4, 2) + "/" + values[2].Substring(6) + "/" + values[2].Substring(0, 4), row);
                // Each charge must appear as its description followed by its amount: SkipWhile
                // finds the description field and Take(2) keeps it and the next field.
                foreach (string charge in values.Skip(5))
                    Assert.Contains(charge.Split('=')[1], row.SkipWhile(v => v != charge.Split('=')[0]).Take(2));
            }
            // The filtered export has the invoice's packages plus the header line; for SmartPost
            // samples that is just the header.
            Assert.Equal(packagesOf712345678 + 1, Export(type, conn, Invoice712345678).Length);
        }

        [Fact]
        public void TheDateRangeFindsTheSameInvoicesWhateverTheCulture()
        {
            Connection conn = TestSql.Imported("FBO_ExpressGround.txt");
            CultureInfo culture = CultureInfo.DefaultThreadCurrentCulture;
            // Threads started without a culture of their own pick up this default, so a day-first
            // culture reaches any worker the export starts; the finally restores it for later
            // tests.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-GB");
            try
            {
                // Header plus the two packages of invoice 712345678.
                Assert.Equal(3, Export(FFTFileType.FBOExpressGround, conn, Invoice712345678).Length);
                Assert.Contains(Export(FFTFileType.FFTv45Export, conn, Invoice712345678), l => l.Contains("\"712345678\""));
            }
            finally { CultureInfo.DefaultThreadCurrentCulture = culture; }
        }

        [Fact]
        public void AnFFTExportImportedIntoAnEmptyDatabaseGivesTheSameInvoices()
        {
            Connection from = TestSql.Imported("FBO_ExpressGround.txt", "FBO_SmartPost.txt");
            string path = Path.Combine(Path.GetTempPath(), "PriraVikFFT_" + Guid.NewGuid().ToString("N") + ".txt");
            // A second file for the SmartPost export, named by inserting _SmartPost before the
            // extension.
            string smartPost = path.Replace(".txt", "_SmartPost.txt");
            try
            {
                // An FFT export of both samples, imported into a new database, must give the same
                // package lines.
                ExportTo(path, FFTFileType.FFTv45Export, from, new ExportParameters());
                Connection to = TestSql.Imported(path);
                Assert.Equal(Shipments(from), Shipments(to));
                // The values the data views name come through too: a charge column and plain ones.
                string values = "SELECT TrackingId, GroundTrackingIdPrefix, SortHub, CONVERT(VARCHAR(8), DownloadDate, 112), FuelSurcharge, TransportationCharge FROM FBOData ORDER BY TrackingId";
                // CONVERT style 112 gives yyyyMMdd, and Rows prints nulls as empty, so an empty
                // field between bars means no value.
                Assert.Equal(Rows(from, values), Rows(to, values));
                Assert.Contains("061234567890123|9612019|||0.68|9.75", Rows(to, values));
                Assert.Contains("02931503799192054321||ATL|20140116|0.28|3.95", Rows(to, values));

                // The export overwrites the same file, this time filtered to one invoice, so the
                // new import holds only 712345678.
                ExportTo(path, FFTFileType.FFTv45Export, from, Invoice712345678);
                Assert.Equal(new[] { "712345678" }, Shipments(TestSql.Imported(path)).Select(s => s.Split('|')[0]).Distinct());

                // An EDI invoice with Express and SmartPost packages, exported in both FBO layouts and imported
                // into a new database, takes a further FBO import.
                Connection edi = TestSql.Imported("EDI_SmartPost.csv");
                ExportTo(path, FFTFileType.FBOExpressGround, edi, new ExportParameters());
                ExportTo(smartPost, FFTFileType.FBOSmartPost, edi, new ExportParameters());
                // There is no assertion here: the test only needs the two exports and the FBO
                // sample to import into a new database without throwing.
                TestSql.Import(new ConnectionISqlConnectionProviderAdapter(TestSql.NewDatabase("again")), path, smartPost, "FBO_ExpressGround.txt");
            }
            finally { File.Delete(path); File.Delete(smartPost); }
        }

        [Fact]
        public void AnEDIExportPutsEachChargeInItsPairAndImportsBackTheSameCharges()
        {
            Connection from = TestSql.Imported("FBO_ExpressGround.txt", "FBO_SmartPost.txt");
            string path = Path.Combine(Path.GetTempPath(), "PriraVikEDI_" + Guid.NewGuid().ToString("N") + ".csv");
            // The values of the exported file's row for a tracking id, by column name.
            string[] Values(string trackingId, params string[] columns)
            {
                // The file is reread on every call, so each call sees the latest export written to
                // path.
                string[] lines = File.ReadAllLines(path), header = Fields(lines[0]), row = Fields(lines.Single(l => l.Contains(trackingId)));
                // Columns are looked up by header name; a name missing from the header gives index
                // -1, and the lookup then throws.
                return columns.Select(c => row[Array.IndexOf(header, c)]).ToArray();
            }
            try
            {
                ExportTo(path, FFTFileType.EDIExpressGround, from, new ExportParameters());
                // Freight and fuel land in their own amount columns, while a charge the package
                // does not have is left empty.
                Assert.Equal(new[] { "25.40", "2.54", "" }, Values("794512345678", "Freight Amt", "Fuel Amt", "Customs"));
                string charges = "SELECT TrackingId, TransportationCharge, FuelSurcharge FROM FBOData WHERE TrackingId LIKE '7%' OR TrackingId LIKE '06%' ORDER BY TrackingId";
                // Importing the EDI export back must give the same transportation and fuel charges
                // for the tracking ids starting with 7 or 06.
                Assert.Equal(Rows(from, charges), Rows(TestSql.Imported(path), charges));

                ExportTo(path, FFTFileType.EDISmartPost, from, new ExportParameters());
                // The SmartPost layout puts freight and fuel into its own pair of columns.
                Assert.Equal(new[] { "3.95", "0.28" }, Values("02931503799192054321", "P Frt Amt", "P_Fuel Amt"));
            }
            finally { File.Delete(path); }
        }

        [Theory]
        [InlineData(FFTFileType.FFTv45Export)]
        [InlineData(FFTFileType.FBOExpressGround)]
        public void AnArchivedInvoiceLeavesTheFlatChargesReport(FFTFileType type)
        {
            Connection conn = TestSql.Imported("FBO_ExpressGround.txt", "FBO_SmartPost.txt");
            // DeleteData archives invoice 712345678 once it has been exported.
            Export(type, conn, new ExportParameters { StartingInvoiceDate = new DateTime(2014, 1, 15), EndingInvoiceDate = new DateTime(2014, 1, 15), AccountNumber = "123456789", InvoiceNumber = "712345678", DeleteData = true });
            Report report = HardCodedReports.GeneratePriraVikReports().FindReportBluePrint("Flat Charges Report").CreateReport();
            report.MAXRECORDS = 1000; // one page, as the report grid asks for it
            List<string> invoices = report.RunReport(conn).Rows.Cast<DataRow>().Select(r => (string)r["InvoiceNumber"]).ToList();
            Assert.DoesNotContain("712345678", invoices);
            // Left are one of the three FBO Express/Ground packages and both SmartPost ones, by
            // the package counts in the theory above.
            Assert.Equal(3, invoices.Count);
        }

        private static List<string> Rows(Connection conn, string query)
        {
            var rows = new List<string>();
            using (SqlConnection sql = conn.GetConnection())
            using (var cmd = new SqlCommand(query, sql))
            {
                sql.Open();
                // Columns are joined with a bar; decimals get two places and other values their
                // invariant text, so DBNull prints as empty.
                using (SqlDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                        rows.Add(string.Join("|", Enumerable.Range(0, r.FieldCount).Select(i => string.Format(CultureInfo.InvariantCulture, r[i] is decimal ? "{0:0.00}" : "{0}", r[i]))));
            }
            return rows;
        }
    }
}
