/*
 * Looks up, for a data view column, the earliest and latest date and the distinct values in its
 * parent table, and keeps each result in two static caches keyed first by connection and then by
 * column. A lookup checks its cache first. Only on a miss does it build a SELECT over the column's
 * parent table, run it through the connection and store the result, so later calls for the same
 * pair skip the database. The caches are shared by every caller and are emptied only by
 * ClearCache, either entirely or for one connection.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
#region

using PriraVik.Data.Database;
using PriraVik.Data.DataView;

#endregion

namespace PriraVik.Data.Helpers
{
    /// <summary>
    /// Both ends start at the view's null date, which is also what is kept when the table has no
    /// rows or the column holds only NULLs.
    /// </summary>
    public class MinMaxDate
    {
        public DateTime minDate = PriraVik.Data.DataView.FBODataView.NULL_DATETIME;
        public DateTime maxDate = PriraVik.Data.DataView.FBODataView.NULL_DATETIME;
    }

    public class DefaultValueFinder
    {
        /// <summary>
        /// A connection's inner dictionary is created when its first result is stored.
        /// </summary>
        static Dictionary<Connection, Dictionary<DataViewColumn, MinMaxDate>> conn2column2MinMaxDate =
            new Dictionary<Connection, Dictionary<DataViewColumn, MinMaxDate>>();
        static Dictionary<Connection, Dictionary<DataViewColumn, List<Object>>> conn2column2distinct =
            new Dictionary<Connection, Dictionary<DataViewColumn, List<Object>>>();

        public static void ClearCache()
        {
            // Swapping in new empty dictionaries makes every later lookup query the database
            // again.
            conn2column2MinMaxDate = new Dictionary<Connection, Dictionary<DataViewColumn, MinMaxDate>>();
            conn2column2distinct = new Dictionary<Connection, Dictionary<DataViewColumn, List<object>>>();
        }

        public static void ClearCache(Connection ConnectionToClearCacheFor)
        {
            // Drops only this connection's cached ranges and distinct lists; a connection with
            // nothing cached is left unchanged.
            if (conn2column2distinct.ContainsKey(ConnectionToClearCacheFor))
            {
                conn2column2distinct.Remove(ConnectionToClearCacheFor);
            }
            if (conn2column2MinMaxDate.ContainsKey(ConnectionToClearCacheFor))
            {
                conn2column2MinMaxDate.Remove(ConnectionToClearCacheFor);
            }
        }

        public static MinMaxDate FindMinMax(Connection connection, DataViewColumn Column)
        {
            MinMaxDate ret = new MinMaxDate();

            // A null connection gets the null-date range back at once, and nothing is cached for
            // it.
            if (connection == null)
            {
                ret.minDate = PriraVik.Data.DataView.FBODataView.NULL_DATETIME;
                ret.maxDate = PriraVik.Data.DataView.FBODataView.NULL_DATETIME;

                return ret;
            }

            // A failed query stores today's date as the minimum, so such an entry is never served
            // from the cache and the query is retried on the next call. A table whose real minimum
            // is today is re-queried on every call as well.
            if (conn2column2MinMaxDate.ContainsKey(connection) && conn2column2MinMaxDate[connection].ContainsKey(Column) &&
                !conn2column2MinMaxDate[connection][Column].minDate.Equals(DateTime.Today)) //this is to keep seeing a "today" default that was created while Iv'e been testing, as opposed to a "blank" that should be the default
            {
                return conn2column2MinMaxDate[connection][Column];
            }

            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT ");
            // For example, column X of table T gives SELECT MIN(T.X) AS MINDATE, MAX(T.X) AS
            // MAXDATE, then FROM T on the next line.
            sql.AppendFormat("MIN({0}.{1}) AS MINDATE, ", Column.ParentTable.SqlName, Column.SqlName);
            sql.AppendFormat("MAX({0}.{1}) AS MAXDATE ", Column.ParentTable.SqlName, Column.SqlName);
            sql.AppendLine();
            sql.Append("FROM ");
            sql.Append(Column.ParentTable.SqlName);

            SqlDataReader reader = null;

            try
            {
                reader = connection.ExecuteReader(sql.ToString());

                if (reader.Read())
                {
                    ret.minDate = reader.IsDBNull(0) ? PriraVik.Data.DataView.FBODataView.NULL_DATETIME : reader.GetDateTime(0);
                    ret.maxDate = reader.IsDBNull(1) ? PriraVik.Data.DataView.FBODataView.NULL_DATETIME : reader.GetDateTime(1);
                }
            }
            catch
            {
                // Any failure in running the query or reading a date yields today for both ends,
                // and that range is still cached below.
                ret.minDate = DateTime.Today;
                ret.maxDate = DateTime.Today;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            if (!conn2column2MinMaxDate.ContainsKey(connection))
            {
                conn2column2MinMaxDate[connection] = new Dictionary<DataViewColumn, MinMaxDate>();
            }
            conn2column2MinMaxDate[connection][Column] = ret;

            return ret;
        }

        public static List<Object> FindDistinctValues(Connection connection, DataViewColumn Column)
        {
            // The cached list itself is returned, not a copy, so a caller that changes it changes
            // what later callers get.
            if (conn2column2distinct.ContainsKey(connection) && conn2column2distinct[connection].ContainsKey(Column))
            {
                return conn2column2distinct[connection][Column];
            }

            List<Object> ret = new List<Object>();

            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT ");
            sql.AppendFormat("DISTINCT {0}.{1} ", Column.ParentTable.SqlName, Column.SqlName);
            sql.AppendLine();
            sql.Append("FROM ");
            sql.Append(Column.ParentTable.SqlName);

            SqlDataReader reader = null;

            try
            {
                reader = connection.ExecuteReader(sql.ToString());

                while (reader.Read())
                {
                    // Values are added in the order the reader returns them, and a NULL in the
                    // column shows up as DBNull.Value.
                    ret.Add(reader[0]);
                }

            }
            catch
            {

            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            // Errors are swallowed above, so whatever was read before a failure, possibly an empty
            // list, is cached and not queried again until the cache is cleared.
            if (!conn2column2distinct.ContainsKey(connection))
            {
                conn2column2distinct[connection] = new Dictionary<DataViewColumn, List<object>>();
            }
            conn2column2distinct[connection][Column] = ret;

            return ret;
        }
    }
}
