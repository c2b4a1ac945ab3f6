/*
 * Parses a SQL script from a stream: a header of "--" lines naming version, database type, file
 * kind and previous version, followed by statements separated by GO lines. Comment lines and blank
 * lines inside a statement are dropped, a GO line may be indented, and each kept line keeps its
 * line ending. A stream whose first line is not the header is refused with UnknownFileType.
 */
using System.IO;
using System.Text;
using PriraVik.Data;
using PriraVik.Data.Database;
using Xunit;

namespace PriraVik.Tests
{
    public class SQLFileTests
    {
        private static SQLFile Parse(string text)
        {
            // The text is turned into ASCII bytes, so a test string must use only ASCII
            // characters.
            return new SQLFile(new MemoryStream(Encoding.ASCII.GetBytes(text)));
        }

        [Fact]
        public void ReadsTheHeaderAndGoSeparatedStatements()
        {
            SQLFile file = Parse("--PriraVik SQL File\n--Version:4.5.3.59\n--DataBaseType:SQL2012\n--Type:PATCH\n--Previous:4.5.3.28\n"
                + "CREATE TABLE A (X INT)\n-- a comment\n\nGO\nINSERT A VALUES (1)\nINSERT A VALUES (2)\n  GO\n");

            Assert.Equal("4.5.3.59", file.Version);
            Assert.Equal(DatabaseType.SQL2012, file.DatabaseType);
            Assert.Equal(FileType.Patch, file.FileType);
            Assert.Equal("4.5.3.28", file.PreviousVersion);
            // The comment and the blank line are gone, the indented GO still ends the second
            // statement, and every kept line ends with \n.
            Assert.Equal(new[] { "CREATE TABLE A (X INT)\n", "INSERT A VALUES (1)\nINSERT A VALUES (2)\n" }, file.Statements);
        }

        [Fact]
        public void RefusesAFileWithoutTheHeader()
        {
            // Without the opening title line, a version header alone is not enough to accept the
            // file.
            var e = Assert.Throws<UnknownFileType>(() => Parse("--Version:4.5.3.59\nSELECT 1\nGO\n"));
            Assert.Contains("SQL file", e.Message);
        }
    }
}
