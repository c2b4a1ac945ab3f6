/*
 * Runs Connection against a test SQL Server. It checks existence and connectivity before and after
 * a database is created, and that transacted statement lists commit together or roll back
 * together.
 */
using System.Data.SqlClient;
using PriraVik.Data;
using PriraVik.Data.Database;
using Xunit;

namespace PriraVik.Tests
{
    public class ConnectionTests
    {
        /// <summary>Makes conn's database with a plain CREATE DATABASE: no PriraVik schema in it.</summary>
        private static Connection Create(Connection conn)
        {
            // Connects to master on the local server because the target database does not exist
            // yet; the brackets quote the name as a T-SQL identifier.
            new Connection("master", "127.0.0.1", "master", TestSql.Port, AuthMethod.SQL, TestSql.User, TestSql.Password)
                .ExecuteNonQuery("CREATE DATABASE [" + conn.Database + "]");
            return conn;
        }

        [Fact]
        public void ADatabaseIsSeenOnceCreatedAndWithoutTheSchemaHasNoVersion()
        {
            Connection conn = TestSql.NewConnection("conn");
            Assert.False(conn.DoesDatabaseExist());
            Assert.False(conn.CheckConnection());

            Create(conn);

            Assert.True(conn.DoesDatabaseExist());
            Assert.True(conn.CheckConnection());
            conn.FullCheck(true);
            // Without the PriraVik schema, FullCheck(true) passes but FullCheck(false) throws,
            // carrying the localized no-version text.
            var e = Assert.Throws<CannotFindPriraVikDatabaseVersion>(() => conn.FullCheck(false));
            Assert.Equal(LocalString.Get("ERROR_NO_PRIRAVIK_VERSION"), e.Message);
        }

        [Fact]
        public void ATransactedStatementListIsCommitted()
        {
            Connection conn = Create(TestSql.NewConnection("conn"));

            // The empty and null entries are expected to be passed over without failing the list.
            conn.ExecuteNonQuery(new[] { "CREATE TABLE T (A INT)", "", "INSERT INTO T VALUES (1)", null, "INSERT INTO T VALUES (2)" }, true);

            Assert.Equal(2, (int)conn.ExecuteScalar("SELECT COUNT(*) FROM T"));
        }

        [Fact]
        public void AFailingStatementRollsTheTransactedListBack()
        {
            Connection conn = Create(TestSql.NewConnection("conn"));
            conn.ExecuteNonQuery("CREATE TABLE T (A INT)");

            var e = Assert.Throws<SqlException>(() => conn.ExecuteNonQuery(new[] { "INSERT INTO T VALUES (1)", "INSERT INTO Missing VALUES (1)" }, true));

            // 208 is SQL Server's invalid-object-name error. The zero count shows that the first
            // insert was undone along with the failed one.
            Assert.Equal(208, e.Number);
            Assert.Equal(0, (int)conn.ExecuteScalar("SELECT COUNT(*) FROM T"));
        }
    }
}
