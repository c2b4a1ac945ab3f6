using System.Collections.Generic;
using System.Data;
using PriraVik.Data.Reporting;
using PriraVik.Data.Database;
using System.Data.SqlClient;
using System.Collections;

namespace PriraVik.Data.DataView
{
    /// <summary>
    /// A report source: runs reports, counts rows and groups results over a root table and its
    /// columns.
    /// </summary>
    public interface IDataView
    {
        DataTable RunReport(Report report, Connection conn);
        DataViewColumn GetColumnBySqlName(string tableSqlName, string columnSqlName);
        DataViewColumn GetColumnByDisplayName(string tableDisplayName, string columnDisplayName);

        /// <summary>
        /// Just for filling combo box items with the display name of the data view.  
        /// </summary>
        new string ToString();

        DataViewTable RootTable { get; }
        string DisplayName { get; }
        IList<DataViewColumn> UserColumns { get; }
        /// <summary>
        /// Used to build the information used by strongly-typed strings
        /// </summary>
        IList<DataViewColumn> AllColumns { get; }

        /// <summary>
        /// The three out lists are filled together, with results holding sums in the order named by
        /// summedFieldsOrder.
        /// </summary>
        void RunGroupingQuery(Report report, Connection conn, out List<List<string[]>> groupings, out List<List<float[]>> results, out List<string> summedFieldsOrder);

        int RunCountForReport(Report report,Connection fftConn);
    }
}
