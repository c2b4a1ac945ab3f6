using PriraVik.Data.Database;

namespace PriraVik.Data.Import
{
    /// <summary>
    /// Method signature of methods that will import data from various file types into the database
    /// </summary>
    public interface IImporter
    {
        string FilePath { get; set; }
        ISqlConnectionProvider ConnectionProvider { get; set; }
        string DisplayStatus { get; }
        int PercentComplete { get; }
        string ExceptionMessage { get; }
        /// <summary>
        /// Completion or failure is reported through the events; on OnImportException, read
        /// ExceptionMessage. PercentComplete is a 0 to 100 percent.
        /// </summary>
        void BeginImport();
        void CancelImport();
        event System.EventHandler OnProgressChanged;
        event System.EventHandler OnImportCancelled;
        event System.EventHandler OnImportComplete;
        event System.EventHandler OnImportException;
    }
}
