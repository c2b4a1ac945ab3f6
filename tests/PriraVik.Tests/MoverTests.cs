using System;
using System.ComponentModel;
using System.Linq;
using PriraVik.Data.Database;
using PriraVik.Data.FileHandling;
using Xunit;

namespace PriraVik.Tests
{
    public class MoverTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void MoveCopiesOrMovesTheInvoicesOfADateRange(bool move)
        {
            // The FBO sample's invoices are dated 2014-01-15, the FFT sample's 2014-01-22.
            Connection from = TestSql.Imported("FBO_ExpressGround.txt", "FFTv45_Export.txt");
            Connection to = TestSql.NewDatabase("mover");
            var before = ExportTests.Shipments(from);
            var inRange = before.Where(s => s.Contains("|20140122|")).ToList();

            Assert.True(new SimpleFFTMover().Move(from, to, move, new DateTime(2014, 1, 20), false, new DateTime(2014, 1, 31), false, "", "", "", "",
                new BackgroundWorker { WorkerReportsProgress = true }));

            Assert.Equal(3, inRange.Count);
            Assert.Equal(inRange, ExportTests.Shipments(to));
            Assert.Equal(move ? before.Except(inRange) : before, ExportTests.Shipments(from));
            Assert.Equal(1, to.ExecuteScalar("SELECT COUNT(*) FROM MULTIWEIGHT"));
            Assert.Equal(3, to.ExecuteScalar("SELECT COUNT(*) FROM BILLING_GROUP_CHARGES"));
        }
    }
}
