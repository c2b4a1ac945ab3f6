/*
 * Lists two authentication choices, Integrated and SQL; Integrated is the default, zero.
 */
using System.Data.SqlClient;

namespace PriraVik.Data
{
    public enum AuthMethod
    {
        Integrated,
        SQL
    }
}
