/*
 * Unknown is an alias of Undetermined, so both are zero and compare equal.
 */
namespace PriraVik.Data.Database
{
    public enum DatabaseSqlVersion
    {
        Undetermined,
        Unknown = Undetermined,
        Unsupported,
        Sql2005,
        Sql2008,
        Sql2012,
    }
}
