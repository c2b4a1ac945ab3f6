using System;
using PriraVik.Data;
using PriraVik.Data.Database;
using Xunit;

namespace PriraVik.Tests
{
    public class DatabaseCreationTests
    {
        [Fact]
        public void AServerThatDoesNotAnswerFailsWithTheCodesMessage()
        {
            int closedPort = TestSql.FreePort();

            var e = Assert.Throws<CannotConnectException>(() => Connection.CreateConnection("none", "127.0.0.1", "none", closedPort, AuthMethod.SQL, TestSql.User, TestSql.Password));

            Assert.Equal(LocalString.Get("ERROR_CANT_CONNECT"), e.Message);
            // Equal alone would also pass if both texts were empty.
            Assert.NotEmpty(e.Message);
        }
    }
}
