/*
 * Tests CSVReader on in-memory text: quoted fields may hold the delimiter, and a malformed or
 * unterminated line is skipped and reported through OnParseError with its raw text. Reading then
 * carries on with the next line.
 */
using System.IO;
using PriraVik.Data.CSV;
using PriraVik.Data.CSV.Events;
using Xunit;

namespace PriraVik.Tests
{
    public class CSVReaderTests
    {
        [Fact]
        public void ReadsAQuotedRecordWithDelimitersInsideQuotes()
        {
            // The header line comes back as a record of its own, so the data row is the second
            // read. Spaces around and inside the quotes are expected to be trimmed, which gives
            // 5.60.
            var reader = new CSVReader(new StringReader("\"Account\";\"Amount\"\n\"12;34\" ; \" 5.60 \""), ';', '"');

            Assert.True(reader.ReadNextRecord());
            Assert.True(reader.ReadNextRecord());
            Assert.Equal(2, reader.FieldCount);
            Assert.Equal("12;34", reader[0]);
            Assert.Equal("5.60", reader[1]);
            Assert.False(reader.ReadNextRecord());
        }

        [Fact]
        public void SkipsAMalformedLineAndReportsIt()
        {
            var reader = new CSVReader(new StringReader("\"a\",,b\"\n\"c\",\"d\""), ',', '"');
            ParseErrorEventArgs error = null;
            reader.OnParseError += (s, e) => error = e;

            // The bad first line yields no record, so the first successful read already returns
            // the second line.
            Assert.True(reader.ReadNextRecord());
            Assert.Equal("c", reader[0]);
            Assert.Equal("\"a\",,b\"", error.Error.RawDataRow);
        }

        [Fact]
        public void ReadsASingleFieldRowAndSkipsARowWithoutItsClosingQuote()
        {
            var reader = new CSVReader(new StringReader("\"Account\"\n\"b\",\"c\n\"d\""), ',', '"');
            ParseErrorEventArgs error = null;
            reader.OnParseError += (s, e) => error = e;

            Assert.True(reader.ReadNextRecord());
            Assert.Equal("Account", reader[0]);
            Assert.True(reader.ReadNextRecord());
            Assert.Equal("d", reader[0]);
            Assert.Equal("\"b\",\"c", error.Error.RawDataRow);
        }
    }
}
