/*
 * Checks that sample files from tests/data import into a fresh database through the importer
 * ImporterFactory builds, and that the factory refuses files it cannot read. Each test makes its
 * own database with TestSql.NewDatabase, runs one or more imports through the private Import
 * helper, then reads the tables back with SQL. Import starts the import and blocks until one of
 * the three end events fires, returning "complete", "cancelled" or the importer's exception
 * message. Counts turns the row counts of seven tables into one string, so a before and after
 * snapshot compare in a single assert.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using PriraVik.Data.Database;
using PriraVik.Data.Import;
using Xunit;

namespace PriraVik.Tests
{
    /// <summary>The sample files of tests/data imported through ImporterFactory on the SQL Server stand-in.</summary>
    public class ImportTests
    {
        /// <summary>Runs the factory's importer to its end and names the event it ended in.</summary>
        private static string Import(Connection db, string file, bool cancel = false)
        {
            // Build chooses the importer from the file itself and throws ArgumentException for a
            // file it refuses, so a refused file fails here, before any event handler is attached.
            IImporter importer = new ImporterFactory().Build(TestSql.Data(file), new ConnectionISqlConnectionProviderAdapter(db));
            // ended is read only after done has been set by whichever end event fired.
            string ended = null;
            var done = new ManualResetEventSlim();
            // All three handlers are attached before BeginImport, so an import that ends quickly
            // still reports. Each one sets done, so the first end event releases the wait.
            importer.OnImportComplete += (s, e) => { ended = "complete"; done.Set(); };
            importer.OnImportCancelled += (s, e) => { ended = "cancelled"; done.Set(); };
            // Returning the exception text means an Assert.Equal against "complete" prints why the
            // import failed.
            importer.OnImportException += (s, e) => { ended = importer.ExceptionMessage; done.Set(); };
            importer.BeginImport();
            if (cancel)
                importer.CancelImport();
            // Wait returns false if no end event comes within three minutes; the assert then fails
            // with the file name as its message, instead of the test hanging.
            Assert.True(done.Wait(TimeSpan.FromMinutes(3)), file);
            return ended;
        }

        /// <summary>
        /// The seven tables are always counted in the same order, so equal strings mean every table
        /// kept its count; e.g. "1,2,..." for INVOICE then PACKAGE.
        /// </summary>
        internal static string Counts(Connection db) =>
            string.Join(",", new[] { "INVOICE", "PACKAGE", "PACKAGE_CHARGES", "BILLING_GROUP_CHARGES", "FBOData", "ChargeCodes", "FBODataFlatCharges" }
                .Select(t => db.ExecuteScalar("SELECT COUNT(*) FROM " + t)));

        /// <summary>
        /// Each row gives the file, the invoice date as yyyymmdd, the invoice and package counts, a
        /// tracking ID and charge description that pick one charge row, the net charge, that
        /// charge's amount, the shipment date and recipient zip (null where the column is NULL),
        /// the fuel and transportation charges, and a column name with a value found in both
        /// FBOData and FBODataFlatCharges.
        /// </summary>
        [Theory]
        [InlineData("FBO_ExpressGround.txt", "20140115", 2, 3, "794512345678", "31.04", "Residential Delivery", "3.10", "20140110", "80202", "2.54", "25.40", "GroundTrackingIdPrefix", "9612019")]
        [InlineData("FBO_ExpressGround_Variant.txt", "20140115", 2, 3, "794512345678", "31.04", "Residential Delivery", "3.10", "20140110", "80202", "2.54", "25.40", "GroundService", "Ground")]
        [InlineData("FBO_ExpressGround2011.txt", "20140115", 2, 3, "061234567890123", "21.43", "Address Correction", "11.00", "20140108", "33602", "0.68", "9.75", "RatedMethod", "01")]
        [InlineData("FBO_ExpressGround_C3PO.txt", "20140115", 2, 3, "794512345679", "22.52", "Declared Value", "2.50", "20140110", "78701", "1.82", "18.20", "GroundTrackingIdPrefix", "9612019")]
        [InlineData("FBO_ExpressGround_Jan15.txt", "20140115", 2, 3, "794512345678", "31.04", "Fuel Surcharge", "2.54", "20140110", "80202", "2.54", "25.40", "RatedMethod", "01")]
        [InlineData("FBO_SmartPost.txt", "20140115", 1, 2, "02931503799192054321", "4.42", "Delivery Confirmation", "0.19", null, "30301", "0.28", "3.95", "SortHub", "ATL")]
        [InlineData("FFTv3_Export.csv", "20140115", 2, 3, "794512345678", "31.04", "Residential Delivery", "3.10", "20140110", "80202", "2.54", "25.40", "GroundTrackingIdPrefix", "9612019")]
        [InlineData("EDI_ExpressGround.csv", "20140115", 2, 3, "794512345678", "31.04", "Freight", "25.40", "20140110", "80202", "2.54", "25.40", "Region", "US")]
        [InlineData("EDI_ExpressGround_C3PO.csv", "20140115", 2, 3, "061234567890123", "21.43", "Address Correction", "11.00", "20140108", "33602", "0.68", "9.75", "InvoiceType", "E")]
        [InlineData("EDI_ExpressGround_Jan15.csv", "20140115", 2, 3, "794512345679", "22.52", "Declared Value", "2.50", "20140110", "78701", "1.82", "18.20", "Region", "US")]
        [InlineData("EDI_SmartPost.csv", "20140115", 1, 3, "02931503799192054330", "4.97", "Parcel Freight", "4.62", "20140109", "33602", "0.35", "4.62", "Curr", "USD")]
        [InlineData("EDI_SmartPost_BlankFirstLine.csv", "20140115", 1, 3, "02931503799192054330", "4.97", "Parcel Freight", "4.62", "20140109", "33602", "0.35", "4.62", "Curr", "USD")]
        [InlineData("FFTv45_Export.txt", "20140122", 2, 3, "794512399001", "47.91", "Saturday Delivery", "2.59", null, null, "4.12", "41.20", "FileType", "FBOEXPRESSGROUND")]
        public void ASampleFileImportsWithItsValues(string file, string invoiceDate, int invoices, int packages, string trackingId, string net, string charge, string amount, string shipped, string zip,
            string fuel, string transport, string column, string value)
        {
            Connection db = TestSql.NewDatabase("import");

            Assert.Equal("complete", Import(db, file));

            // Both counts go into one string, so a failure shows them together, e.g. expected
            // "2,3".
            Assert.Equal(invoices + "," + packages, db.ExecuteScalar("SELECT COUNT(*) FROM INVOICE") + "," + db.ExecuteScalar("SELECT COUNT(*) FROM PACKAGE"));
            using (SqlConnection sql = db.GetConnection())
            {
                sql.Open();
                // From the package with this tracking ID the query reaches its invoice, its charge
                // row with this description, the FBOData row whose id equals the package id, the
                // ChargeCodes row with the same description, and the flat-charges row, where the
                // charge description is itself the column name, spliced into brackets. CONVERT
                // style 112 gives yyyymmdd, so dates compare as strings such as "20140115".
                var cmd = new SqlCommand(@"SELECT CONVERT(VARCHAR(8), I.INVOICE_DATE, 112), P.NET_CHARGE_AMOUNT, F.NetChargeAmount, PC.CHARGE_AMOUNT, C.Amount, FC.[" + charge + @"],
	CONVERT(VARCHAR(8), F.ShipmentDate, 112), FC.RecipientZipCode, F.FuelSurcharge, F.TransportationCharge
FROM PACKAGE AS P
	JOIN INVOICE AS I ON I.INVOICE_DB_ID = P.INVOICE_DB_ID
	JOIN PACKAGE_CHARGES AS PC ON PC.PACKAGE_DB_ID = P.PACKAGE_DB_ID
	JOIN FBOData AS F ON F.FBODataId = P.PACKAGE_DB_ID
	JOIN ChargeCodes AS C ON C.FBODataId = F.FBODataId AND C.ChargeCode = PC.CHARGE_DESCRIPTION
	JOIN FBODataFlatCharges AS FC ON FC.FBODataId = F.FBODataId
WHERE P.TRACKING_ID = @tracking AND PC.CHARGE_DESCRIPTION = @charge", sql);
                // Tracking ID and charge go in as parameters; only the FC column name has to be
                // spliced.
                cmd.Parameters.AddWithValue("@tracking", trackingId);
                cmd.Parameters.AddWithValue("@charge", charge);
                using (SqlDataReader r = cmd.ExecuteReader())
                {
                    // Exactly one row must match: Read is true here and false after the checks.
                    Assert.True(r.Read());
                    Assert.Equal(invoiceDate, r.GetString(0));
                    // Columns 1 and 2 are the net charge from PACKAGE and FBOData, columns 3 to 5
                    // the charge amount from PACKAGE_CHARGES, ChargeCodes and the flat column; for
                    // FBO_SmartPost.txt that is 4.42 twice and 0.19 three times. Invariant culture
                    // keeps "31.04" parsing the same on any machine locale.
                    Assert.Equal(new[] { net, net, amount, amount, amount }.Select(v => decimal.Parse(v, CultureInfo.InvariantCulture)), Enumerable.Range(1, 5).Select(r.GetDecimal));
                    // IsDBNull turns a NULL shipment date or zip into null, matching rows such as
                    // FFTv45_Export.txt that expect null for both.
                    Assert.Equal(new[] { shipped, zip }, new[] { 6, 7 }.Select(i => r.IsDBNull(i) ? null : r.GetString(i)));
                    Assert.Equal(new[] { fuel, transport }.Select(v => decimal.Parse(v, CultureInfo.InvariantCulture)), new[] { 8, 9 }.Select(r.GetDecimal));
                    Assert.False(r.Read());
                }
                // A plain column the data views name for this layout holds the file's value in both tables.
                cmd = new SqlCommand("SELECT COUNT(*) FROM FBOData AS F JOIN FBODataFlatCharges AS FC ON FC.FBODataId = F.FBODataId WHERE F.[" + column + "] = @value AND FC.[" + column + "] = @value", sql);
                cmd.Parameters.AddWithValue("@value", value);
                // COUNT(*) comes back as a boxed int, hence the cast.
                Assert.NotEqual(0, (int)cmd.ExecuteScalar());
            }
        }

        [Fact]
        public void ImportingTheSameFileAgainAddsNoRows()
        {
            Connection db = TestSql.NewDatabase("reimport");
            Assert.Equal("complete", Import(db, "FBO_SmartPost.txt"));
            string before = Counts(db);

            // The second import of the same file must also end in "complete", and afterwards all
            // seven counts must equal the first snapshot.
            Assert.Equal("complete", Import(db, "FBO_SmartPost.txt"));

            Assert.Equal(before, Counts(db));
        }

        [Fact]
        public void AnEDISmartPostFileEndingOnALeftOutColumnImports()
        {
            // Without its last column, "B Group ID", the sample ends on "Value 1", which the import leaves out.
            string path = Path.Combine(Path.GetTempPath(), "EDI_SmartPost_" + Guid.NewGuid().ToString("N") + ".csv");
            // Each line is cut before its last comma, dropping the last field from the header and
            // every data row alike; the temp name carries a new Guid so runs don't share a file,
            // and finally deletes it even when an assert fails.
            File.WriteAllLines(path, File.ReadAllLines(TestSql.Data("EDI_SmartPost.csv")).Select(l => l.Substring(0, l.LastIndexOf(','))));
            try
            {
                Connection db = TestSql.NewDatabase("lastcol");
                Assert.Equal("complete", Import(db, path));
                // Three packages, the same count the theory expects from the full
                // EDI_SmartPost.csv.
                Assert.Equal(3, (int)db.ExecuteScalar("SELECT COUNT(*) FROM PACKAGE"));
            }
            finally { File.Delete(path); }
        }

        /// <summary>
        /// Assert.Contains matches the message as a substring, so the third row gives only the end
        /// of its message.
        /// </summary>
        [Theory]
        [InlineData("Invoice_Saved_From_Excel.xlsx", "This file is an Excel file")]
        [InlineData("Unknown_Layout.csv", "The file Unknown_Layout.csv is not a valid file.")]
        [InlineData("Mangled_FBO_ExpressGround.txt", "has an invalid value (7.94512E+11) in Express or Ground Tracking ID.")]
        public void TheFactoryRefusesAFileItCannotImport(string file, string message)
        {
            var provider = new ConnectionISqlConnectionProviderAdapter(TestSql.NewDatabase("refuse"));

            // Build itself must throw; no importer is returned and no import runs.
            var e = Assert.Throws<ArgumentException>(() => new ImporterFactory().Build(TestSql.Data(file), provider));

            Assert.Contains(message, e.Message);
        }
    }
}
