using System.Data;
using PriraVik.Data.Database;
using PriraVik.Data.Reporting;

namespace PriraVik.FlatFileTool.ReportView
{
    /// <summary>
    /// What the report worker runs: a report on a connection.
    /// </summary>
    public class BackgroundWorkerArg
    {
        public Connection conn;
        public Report report;
    }

    /// <summary>
    /// What the report worker hands back: the rows, with the report and connection they came from.
    /// </summary>
    public class BackgroundWorkerResults
    {
        public DataTable result;
        public Report report;
        public Connection conn;
    }
}
