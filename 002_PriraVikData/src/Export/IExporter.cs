/*
 * Describes an exporter that writes to FilePath using Delimiter and an optional Quote, reading
 * through ConnectionProvider; BeginExport starts it, and status, percent and three events report
 * progress.
 */
using System;
using PriraVik.Data.Database;

namespace PriraVik.Data.Export
{
    public interface IExporter
    {
        /// <summary>
        /// Nullable, so an exporter can be given no quote character at all.
        /// </summary>
        char? Quote { get; set; }
        char Delimiter { get; set; }
        string FilePath { get; set; }
        ISqlConnectionProvider ConnectionProvider { get; set; }

        string DisplayStatus { get; }

        int PercentComplete { get; }

        void BeginExport(ExportParameters parameters);
        void CancelExport();

        event EventHandler OnProgressChanged;
        event EventHandler OnExportCancelled;
        event EventHandler OnExportComplete;
    }
}
