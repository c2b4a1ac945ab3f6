using System;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Sockets;
using PriraVik.Data;
using PriraVik.Data.Database;
using PriraVik.Data.Import;
using Xunit;

namespace PriraVik.Tests
{
    public class DatabaseCreationTests
    {
        [Fact]
        public void ANewDatabaseIsCreatedAtTheCurrentVersion()
        {
            Connection conn = TestSql.NewConnection("create");

            UpdateDatabase.CreateNewDatabase(conn);
            Assert.True(UpdateDatabase.BringToExpectedVersion(conn));

            Assert.True(conn.GetPriraVikVersion());
            Assert.Equal("4.5.3.60", conn.PriraVikDatabaseVersion);
            string file = TestSql.Data("FBO_ExpressGround.txt");
            Assert.IsType<Importer_FBOExpressGround>(new ImporterFactory().Build(file, new ConnectionISqlConnectionProviderAdapter(conn)));
        }

        [Fact]
        public void ADatabaseAt4_5_3_58IsBroughtTo4_5_3_60()
        {
            Connection conn = TestSql.NewDatabase("upgrade");
            using (SqlConnection sql = conn.GetConnection())
            {
                sql.Open();
                var cmd = new SqlCommand("UPDATE DBVersion SET VersionNumber = @old WHERE VersionNumber = @current", sql);
                cmd.Parameters.AddWithValue("@old", "4.5.3.58");
                cmd.Parameters.AddWithValue("@current", DatabaseVersion.Current);
                cmd.ExecuteNonQuery();
            }
            conn.GetPriraVikVersion();
            Assert.Equal("4.5.3.58", conn.PriraVikDatabaseVersion);
            string file = TestSql.Data("FBO_ExpressGround.txt");
            Assert.Throws<ArgumentException>(() => new ImporterFactory().Build(file, new ConnectionISqlConnectionProviderAdapter(conn)));

            Assert.True(UpdateDatabase.BringToExpectedVersion(conn));

            Assert.Equal("4.5.3.60", conn.PriraVikDatabaseVersion);
            Assert.True(conn.InstalledPriraVikVersion("4.5.3.58"));
        }

        [Fact]
        public void AServerThatDoesNotAnswerFailsWithTheCodesMessage()
        {
            int closedPort = TestSql.FreePort();

            var e = Assert.Throws<CannotConnectException>(() => Connection.CreateConnection("none", "127.0.0.1", "none", closedPort, AuthMethod.SQL, TestSql.User, TestSql.Password));

            Assert.Equal(LocalString.Get("ERROR_CANT_CONNECT"), e.Message);
            Assert.NotEmpty(e.Message);
        }
    }
}
