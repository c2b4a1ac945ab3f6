/*
 * Runs the standard report blueprints against one database filled from two sample files, and
 * checks row counts, paging, charge columns and totals. The class fixture builds the connection
 * once, and every test reuses it, so a test must not change the imported data. Each test makes a
 * new Report from a blueprint through Create and adds query groups to its Sentences. It then
 * compares RunCount, the rows from RunReport and the sums from RunTotals. A sum is found by its
 * display name through the order list, and results[0] is read as the whole report's totals. The
 * last test saves a report through PersistenceManager to a temporary file and loads it back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using PriraVik.Data.Config;
using PriraVik.Data.Config.Loaders;
using PriraVik.Data.Config.Writers;
using PriraVik.Data.Database;
using PriraVik.Data.DataView;
using PriraVik.Data.Helpers;
using PriraVik.Data.Import;
using PriraVik.Data.Querying;
using PriraVik.Data.Reporting;
using Xunit;

namespace PriraVik.Tests
{
    /// <summary>One database with the FBO Express/Ground (3 shipments) and FBO SmartPost (2 packages) samples imported.</summary>
    public class ImportedReportDatabase
    {
        /// <summary>
        /// xUnit builds this once for ReportTests and hands the same connection to every test; the
        /// tests here only run queries and reports on it.
        /// </summary>
        public readonly Connection Conn = TestSql.Imported("FBO_ExpressGround.txt", "FBO_SmartPost.txt");
    }

    public class ReportTests : IClassFixture<ImportedReportDatabase>
    {
        private readonly Connection conn;

        public ReportTests(ImportedReportDatabase db) { conn = db.Conn; }

        /// <summary>
        /// Generates the standard report group anew on each call and creates a report from the
        /// blueprint with that display name.
        /// </summary>
        private Report Create(string bluePrint)
        {
            Report report = HardCodedReports.GeneratePriraVikReports().FindReportBluePrint(bluePrint).CreateReport();
            // 1000 is far above the five imported rows, so RunReport returns every row in one page
            // unless a test sets SKIP or a smaller MAXRECORDS.
            report.MAXRECORDS = 1000; // one page, as the report grid asks for it
            return report;
        }

        /// <summary>
        /// A top-level group with JoinOp NONE holding one exact match on the root table's
        /// InvoiceNumber; the tests expect it to keep the two shipments of that invoice.
        /// </summary>
        private static void OnlyInvoice712345678(Report report)
        {
            // The first sentence of a report uses NONE throughout these tests; later sentences say
            // how they join the ones before.
            var sentence = new QueryGroup { JoinOp = JoinOp.NONE };
            sentence.Parameters.Add(new QueryParameter(report.DataView.RootTable.GetColumnBySqlName("InvoiceNumber"), Operator.IS_FOR_STR, new SqlString("712345678")));
            report.Sentences.Add(sentence);
        }

        [Fact]
        public void EveryStandardReportRunsOnTheImportedShipments()
        {
            ReportGroup standard = HardCodedReports.GeneratePriraVikReports();
            // Each of the six blueprints must be locked, have every display field bound to a
            // column and return all five rows.
            Assert.Equal(6, standard.AllReportBluePrints.Count);
            foreach (ReportBluePrint bp in standard.AllReportBluePrints)
            {
                Assert.True(bp.Locked);
                Assert.All(bp.DisplayFields, df => Assert.NotNull(df.Column));
                Report report = Create(bp.DisplayName);
                DataTable rows = report.RunReport(conn);
                Assert.Equal(5, rows.Rows.Count);
                // TOTALROWS equals the page's row count here only because the page of 1000 holds
                // every row.
                Assert.Equal(5, report.TOTALROWS);
            }
            DataTable detail = Create("Shipment Detail Report").RunReport(conn);
            // This is the order the report returns rows in, and the SKIP check below relies on it.
            Assert.Equal(new[] { "794512345678", "794512345679", "061234567890123", "02931503799192054321", "02931503799192054322" }, detail.Rows.Cast<DataRow>().Select(r => (string)r["TrackingId"]));
            Report secondPage = Create("Shipment Detail Report");
            // Skipping three rows of that order leaves the last two tracking ids.
            secondPage.SKIP = 3;
            Assert.Equal(new[] { "02931503799192054321", "02931503799192054322" }, secondPage.RunReport(conn).Rows.Cast<DataRow>().Select(r => (string)r["TrackingId"]));
            // TOTALROWS still counts all five rows, so it is the count before paging.
            Assert.Equal(5, secondPage.TOTALROWS);
            DataTable flat = Create("Flat Charges Report").RunReport(conn);
            // The Flat Charges report has a column per charge name; this shipment's Residential
            // Delivery charge lands under that name.
            Assert.Equal(3.10m, flat.Rows.Cast<DataRow>().Single(r => (string)r["TrackingId"] == "794512345678")["Residential Delivery"]);
        }

        [Theory]
        [InlineData("Invoice Summary Report")]
        [InlineData("Flat Charges Report")]
        public void AConditionNarrowsTheRowsAndTheTotalsAddUpToThem(string bluePrint)
        {
            Report report = Create(bluePrint);
            OnlyInvoice712345678(report);

            // RunCount answers on its own, before any rows are read, and must agree with the rows
            // RunReport returns.
            Assert.Equal(2, report.RunCount(conn));
            DataTable rows = report.RunReport(conn);
            report.RunTotals(conn, out List<List<string[]>> groupings, out List<List<float[]>> results, out List<string> order);

            Assert.Equal(2, rows.Rows.Count);
            // order gives the display name for each position of a float[] in results, so net is
            // the index of the net charge total.
            int net = order.IndexOf("Shipment Net Charge Amount");
            decimal sum = rows.Rows.Cast<DataRow>().Sum(r => (decimal)r["NetChargeAmount"]);
            // 53.56 is 31.04 + 22.52, the net charges of the two shipments on invoice 712345678.
            Assert.Equal(53.56m, sum);
            // Totals come back as float, so they are compared to two decimal places.
            Assert.Equal((float)sum, results[0].Single()[net], 2);
            // The last grouping level holds one group here, and its key ends with the invoice
            // number.
            Assert.Equal("712345678", groupings.Last().Single().Last());
            Assert.Equal((float)sum, results.Last().Single()[net], 2);
        }

        [Theory]
        [InlineData("Invoice Summary Report")]
        [InlineData("Flat Charges Report")]
        public void AConditionInASubgroupOfAnEmptyGroupNarrowsTheRows(string bluePrint)
        {
            Report report = Create(bluePrint);
            // The outer sentence holds no parameter of its own; the only condition sits in its AND
            // subgroup, and it must still filter the count, the rows and the totals.
            var sub = new QueryGroup { JoinOp = JoinOp.AND };
            sub.Parameters.Add(new QueryParameter(report.DataView.RootTable.GetColumnBySqlName("InvoiceNumber"), Operator.IS_FOR_STR, new SqlString("712345678")));
            var sentence = new QueryGroup { JoinOp = JoinOp.NONE };
            sentence.SubGroups.Add(sub);
            report.Sentences.Add(sentence);

            Assert.Equal(2, report.RunCount(conn));
            Assert.Equal(2, report.RunReport(conn).Rows.Count);
            report.RunTotals(conn, out List<List<string[]>> groupings, out List<List<float[]>> results, out List<string> order);
            Assert.Equal(53.56f, results[0].Single()[order.IndexOf("Shipment Net Charge Amount")], 2);
        }

        /// <summary>The group the parameters panel adds for the data type "FBO Express & Ground".</summary>
        internal static void OnlyExpressGround(Report report)
        {
            // Joined with AND after the test's other groups, so it narrows whatever they match;
            // the trailing false is passed where the asked value in
            // AnAskedValueLeftEmptyInASubgroupIsLeftOut passes true.
            var fileType = new QueryGroup { JoinOp = JoinOp.AND };
            fileType.Parameters.Add(new QueryParameter(report.DataView.RootTable.GetColumnBySqlName("FileType"), Operator.IS_FOR_STR, new SqlString("FBOEXPRESSGROUND"), false));
            report.Sentences.Add(fileType);
        }

        /// <summary>
        /// A group's first parameter keeps NONE, and later parameters pass AND or OR to join the
        /// one before them.
        /// </summary>
        private static QueryParameter Condition(Report report, string column, Operator op, string value, JoinOp join = JoinOp.NONE) =>
            new QueryParameter(report.DataView.RootTable.GetColumnBySqlName(column), op, new SqlString(value)) { JoinOp = join };

        /// <summary>
        /// Checks that the count, the rows and the report-wide net charge total all agree with the
        /// expected count and sum.
        /// </summary>
        private void AssertNetCharges(Report report, int count, decimal net)
        {
            Assert.Equal(count, report.RunCount(conn));
            DataTable rows = report.RunReport(conn);
            Assert.Equal(count, rows.Rows.Count);
            Assert.Equal(net, rows.Rows.Cast<DataRow>().Sum(r => (decimal)r["NetChargeAmount"]));
            report.RunTotals(conn, out List<List<string[]>> groupings, out List<List<float[]>> results, out List<string> order);
            Assert.Equal((float)net, results[0].Single()[order.IndexOf("Shipment Net Charge Amount")], 2);
        }

        [Theory]
        [InlineData("Invoice Summary Report")]
        [InlineData("Flat Charges Report")]
        public void TheDataTypeNarrowsConditionGroupsJoinedByOr(string bluePrint)
        {
            Report report = Create(bluePrint);
            // Together the groups read as ((net > -5 AND net < 25 AND (ServiceType contains Smart
            // OR is Ground)) OR ServiceType is Priority Overnight) AND the data type.
            var smartOrGround = new QueryGroup { JoinOp = JoinOp.AND };
            smartOrGround.Parameters.Add(Condition(report, "ServiceType", Operator.CONTAINS, "Smart"));
            smartOrGround.Parameters.Add(Condition(report, "ServiceType", Operator.IS_FOR_STR, "Ground", JoinOp.OR));
            var cheap = new QueryGroup { JoinOp = JoinOp.NONE };
            cheap.Parameters.Add(Condition(report, "NetChargeAmount", Operator.GREATER_THAN, "-5"));
            cheap.Parameters.Add(Condition(report, "NetChargeAmount", Operator.LESS_THAN, "25", JoinOp.AND));
            cheap.SubGroups.Add(smartOrGround);
            var overnight = new QueryGroup { JoinOp = JoinOp.OR };
            overnight.Parameters.Add(Condition(report, "ServiceType", Operator.IS_FOR_STR, "Priority Overnight"));
            report.Sentences.Add(cheap);
            report.Sentences.Add(overnight);
            OnlyExpressGround(report);

            // The SmartPost parcels match the first group, but not the data type.
            AssertNetCharges(report, 2, 52.47m);
        }

        [Theory]
        [InlineData("Invoice Summary Report")]
        [InlineData("Flat Charges Report")]
        public void AnAskedValueLeftEmptyInASubgroupIsLeftOut(string bluePrint)
        {
            Report report = Create(bluePrint);
            var asked = new QueryGroup { JoinOp = JoinOp.AND };
            // An asked value with an empty string; the test expects the whole condition to be
            // dropped rather than to match empty tracking ids.
            asked.Parameters.Add(new QueryParameter(report.DataView.RootTable.GetColumnBySqlName("TrackingId"), Operator.IS_FOR_STR, new SqlString(""), true));
            var sentence = new QueryGroup { JoinOp = JoinOp.NONE };
            // Every express/ground service type here contains an o, so with the data type all
            // three shipments remain: 31.04 + 22.52 + 21.43 = 74.99.
            sentence.Parameters.Add(Condition(report, "ServiceType", Operator.CONTAINS, "o"));
            sentence.SubGroups.Add(asked);
            report.Sentences.Add(sentence);
            OnlyExpressGround(report);

            AssertNetCharges(report, 3, 74.99m);
        }

        [Fact]
        public void TotalsOfAReportFilteredOnAChargeNameAddUpItsRows()
        {
            Report report = Create("Invoice Summary Report");
            var sentence = new QueryGroup { JoinOp = JoinOp.NONE };
            // The column comes from the ChargeCodes table rather than the root table, so the
            // condition is matched against a shipment's charge rows.
            sentence.Parameters.Add(new QueryParameter(report.DataView.GetColumnBySqlName("ChargeCodes", "ChargeCode"), Operator.IS_FOR_STR, new SqlString("Residential Delivery")));
            report.Sentences.Add(sentence);

            DataTable rows = report.RunReport(conn);
            report.RunTotals(conn, out List<List<string[]>> groupings, out List<List<float[]>> results, out List<string> order);

            Assert.Equal(new[] { "794512345678" }, rows.Rows.Cast<DataRow>().Select(r => (string)r["TrackingId"]));
            Assert.NotNull(results);
            // The total must equal that one shipment's net charge, so joining on its charges must
            // not count its net charge more than once.
            Assert.Equal((float)(decimal)rows.Rows[0]["NetChargeAmount"], results.Last().Single()[order.IndexOf("Shipment Net Charge Amount")], 2);
        }

        [Fact]
        public void AShipmentWithTwoMatchingChargesCountsOnceInTheCountAndTheTotals()
        {
            Report report = Create("Charges by Service Type Report");
            // Fuel Surcharge OR any charge over 2 lets one shipment match through several charge
            // rows.
            var fuel = new QueryGroup { JoinOp = JoinOp.NONE };
            fuel.Parameters.Add(new QueryParameter(report.DataView.GetColumnBySqlName("ChargeCodes", "ChargeCode"), Operator.IS_FOR_STR, new SqlString("Fuel Surcharge")));
            var over2 = new QueryGroup { JoinOp = JoinOp.OR };
            over2.Parameters.Add(new QueryParameter(report.DataView.GetColumnBySqlName("ChargeCodes", "Amount"), Operator.GREATER_THAN, new SqlString("2")));
            report.Sentences.Add(fuel);
            report.Sentences.Add(over2);

            Assert.Equal(5, report.RunCount(conn));
            Assert.Equal(5, report.RunReport(conn).Rows.Count);
            report.RunTotals(conn, out List<List<string[]>> groupings, out List<List<float[]>> results, out List<string> order);
            int net = order.IndexOf("Shipment Net Charge Amount");
            // 85.28 is the sum of all five net charges (31.04 + 22.52 + 21.43 + 4.42 + 5.87), each
            // counted once.
            Assert.Equal(85.28f, results[0].Single()[net], 2);
            // The second grouping level is keyed by service type; the Ground group holds only
            // 061234567890123, net 21.43.
            Assert.Equal(21.43f, results[1][groupings[1].FindIndex(g => g[0] == "Ground")][net], 2);
        }

        [Fact]
        public void ChargeColumnsSummedBeforeTheNetChargeKeepTheNetChargeUnderItsName()
        {
            Report report = Create("Flat Charges Report");
            DisplayField net = report.DisplayFields.Single(df => df.Column.DisplayName == "Shipment Net Charge Amount");
            DisplayField charges = report.DisplayFields.Single(df => df.Column.DisplayName == "Charges (Columns)");
            // Swapping the display orders puts the charge columns before the net charge in the
            // totals.
            int netOrder = net.DisplayOrder;
            net.DisplayOrder = charges.DisplayOrder;
            charges.DisplayOrder = netOrder;
            OnlyInvoice712345678(report);

            report.RunTotals(conn, out List<List<string[]>> groupings, out List<List<float[]>> results, out List<string> order);

            // No name may appear twice in order, or IndexOf could pick a charge column instead of
            // the net charge.
            Assert.Equal(order.Count, order.Distinct().Count());
            Assert.Equal(53.56f, results[0].Single()[order.IndexOf("Shipment Net Charge Amount")], 2);
        }

        [Fact]
        public void EveryPageOfTheFlatChargesReportFindsTheWholeReportsTotalUnderEachChargeName()
        {
            // The full report in one page gives the expected per-charge sums that every page is
            // checked against.
            DataTable all = Create("Flat Charges Report").RunReport(conn);
            Report report = Create("Flat Charges Report");
            report.MAXRECORDS = 2; // RowsPerPage 2: three pages
            // skip is 0, 2 and 4, which covers the five rows in three pages of two.
            for (int skip = 0; skip <= 4; skip += 2)
            {
                // The grid reads the totals before it sets the next page's SKIP.
                report.RunTotals(conn, out List<List<string[]>> groupings, out List<List<float[]>> results, out List<string> order);
                report.SKIP = skip;
                // In the full report, the columns to the right of NetChargeAmount are the
                // per-charge columns.
                foreach (DataColumn charge in report.RunReport(conn).Columns.Cast<DataColumn>().Where(c => all.Columns.IndexOf(c.ColumnName) > all.Columns.IndexOf("NetChargeAmount")))
                {
                    Assert.Contains(charge.ColumnName, order);
                    // A shipment without a given charge has no decimal in that cell, so it counts
                    // as 0; each page must show the whole report's sum, not the page's own.
                    Assert.Equal((float)all.Rows.Cast<DataRow>().Sum(r => r[charge.ColumnName] as decimal? ?? 0m), results[0].Single()[order.IndexOf(charge.ColumnName)], 2);
                }
            }
        }

        [Fact]
        public void DefaultValuesComeFromTheImportedShipments()
        {
            // Distinct values and the date range are read straight from the imported rows.
            Assert.Contains("Ground", DefaultValueFinder.FindDistinctValues(conn, FBODataView.SERVICE_TYPE_COLUMN));
            MinMaxDate invoiceDates = DefaultValueFinder.FindMinMax(conn, FBODataView.INVOICE_DATE_COLUMN);
            // Both samples' invoices are dated 2014-01-15.
            Assert.Equal(new[] { new DateTime(2014, 1, 15), new DateTime(2014, 1, 15) }, new[] { invoiceDates.minDate, invoiceDates.maxDate });
        }

        [Fact]
        public void AReportSavedUnderAStandardBluePrintIsThereAfterSavingAndLoading()
        {
            var manager = new PersistenceManager();
            manager.Register<ReportGroup>(new ReportGroupWriter());
            // One writer and one loader are registered for ReportGroup; the loader gets the data
            // views, the operators and the test connection.
            manager.Register<ReportGroup>(new ReportGroupLoader(DataViewLister.DataViews.ToList(), Operator.Operators.ToList(), new List<Connection> { conn }));
            ReportGroup standard = HardCodedReports.GeneratePriraVikReports();
            Report saved = standard.FindReportBluePrint("Invoice Summary Report").CreateReport();
            saved.DisplayName = "My invoices";
            saved.Connection = conn;
            OnlyInvoice712345678(saved);
            // The saved report hangs under the standard blueprint, and the whole group is written
            // to the file.
            standard.FindReportBluePrint("Invoice Summary Report").SavedReports.Add(saved);
            // A unique temporary file, removed in finally whether or not the assertions pass.
            string path = Path.Combine(Path.GetTempPath(), "PriraVikReports_" + Guid.NewGuid().ToString("N") + ".rpt");
            try
            {
                manager.Save(standard, path);
                var loaded = new ReportGroup();
                manager.Load(ref loaded, path);

                ReportBluePrint bp = loaded.FindReportBluePrint("Invoice Summary Report");
                // After the round trip, the blueprint must still be locked and carry just the one
                // saved report.
                Assert.True(bp.Locked);
                Report report = Assert.Single(bp.SavedReports);
                Assert.Equal("My invoices", report.DisplayName);
                report.MAXRECORDS = 1000;
                // Two rows show that the invoice condition survived saving and loading.
                Assert.Equal(2, report.RunReport(conn).Rows.Count);
            }
            finally { File.Delete(path); }
        }
    }
}
