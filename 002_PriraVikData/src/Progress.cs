using System;

namespace PriraVik.Data
{
    /// <summary>
    /// Stages reported by import and export, not in run order; Connecting and CheckingVersion come
    /// at the end of the list.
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
        CheckingVersion
    }
}
