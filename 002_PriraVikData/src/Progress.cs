using System;

namespace PriraVik.Data
{
    /// <summary>
    /// Stages reported by import and export, not in run order; Connecting and CheckingVersion come
    /// after Finished.
    /// </summary>
    public enum Progress
    {
        DetermineFileType,
        ParseFile,
        GatheringData,
        PreppingForImport,
        PreppingForExport,
        MovingData,
        ExportingData,
        ImportingData,
        CleaningUp,
        DeletingExportedData,
        DeletingMovedData,
        Finished,
        Connecting,
        CheckingVersion,
        Cancelled,
        Error,
        // The export dialog's names.
        Starting = PreppingForExport,
        Complete = Finished
    }
}
