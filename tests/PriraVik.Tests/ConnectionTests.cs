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
            new Connection("master", "127.0.0.1", "master", TestSql.Port, AuthMethod.SQL, TestSql.User, TestSql.Password)
                .ExecuteNonQuery("CREATE DATABASE [" + conn.Database + "]");
            return conn;
        }

        [Fact]
        public void CreateConnectionWithASqlLoginReadsTheServerAndSchemaVersions()
        {
            Connection db = TestSql.NewDatabase("conn");

            Connection conn = Connection.CreateConnection("mine", "127.0.0.1", db.Database, TestSql.Port, AuthMethod.SQL, TestSql.User, TestSql.Password);

            Assert.Equal(DatabaseType.SQL2012, conn.DatabaseType);
            Assert.Equal(DatabaseVersion.Current, conn.PriraVikDatabaseVersion);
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
            var e = Assert.Throws<CannotFindPriraVikDatabaseVersion>(() => conn.FullCheck(false));
            Assert.Equal(LocalString.Get("ERROR_NO_PRIRAVIK_VERSION"), e.Message);
        }

        [Fact]
        public void ATransactedStatementListIsCommitted()
        {
            Connection conn = Create(TestSql.NewConnection("conn"));

            conn.ExecuteNonQuery(new[] { "CREATE TABLE T (A INT)", "", "INSERT INTO T VALUES (1)", null, "INSERT INTO T VALUES (2)" }, true);

            Assert.Equal(2, (int)conn.ExecuteScalar("SELECT COUNT(*) FROM T"));
        }

        [Fact]
        public void AFailingStatementRollsTheTransactedListBack()
        {
            Connection conn = Create(TestSql.NewConnection("conn"));
            conn.ExecuteNonQuery("CREATE TABLE T (A INT)");

            var e = Assert.Throws<SqlException>(() => conn.ExecuteNonQuery(new[] { "INSERT INTO T VALUES (1)", "INSERT INTO Missing VALUES (1)" }, true));

            Assert.Equal(208, e.Number);
            Assert.Equal(0, (int)conn.ExecuteScalar("SELECT COUNT(*) FROM T"));
        }

        [Fact]
        public void ParameterisedCommandsAndTheReaderSeeTheRows()
        {
            Connection conn = Create(TestSql.NewConnection("conn"));
            conn.ExecuteNonQuery(new[] { "CREATE TABLE T (A INT, B VARCHAR(10))", "INSERT INTO T VALUES (1, 'one'), (2, 'two'), (3, 'three')" });

            using (SqlConnection sql = conn.GetConnection())
            {
                sql.Open();
                var cmd = new SqlCommand("SELECT B FROM T WHERE A = @a", sql);
                cmd.Parameters.AddWithValue("@a", 2);
                Assert.Equal("two", cmd.ExecuteScalar());
                cmd = new SqlCommand("SELECT A FROM T WHERE B LIKE @b ORDER BY A DESC", sql);
                cmd.Parameters.AddWithValue("@b", "t%");
                using (SqlDataReader r = cmd.ExecuteReader())
                {
                    Assert.True(r.Read());
                    Assert.Equal(3, r.GetInt32(0));
                    Assert.True(r.Read());
                    Assert.Equal(2, r.GetInt32(0));
                    Assert.False(r.Read());
                }
            }
            using (SqlDataReader r = conn.ExecuteReader("SELECT SUM(A) FROM T"))
            {
                Assert.True(r.Read());
                Assert.Equal(6, r.GetInt32(0));
            }
        }
    }
}
