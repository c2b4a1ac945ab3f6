/*
 * Names an importer's states: just opened, importing, cancelled, imported, exception or syncing
 * fields.
 */
using System;

namespace PriraVik.FlatFileTool
{
    public enum ImporterState
    {
        JustOpened,
        Importing,
        Cancelled,
        Imported,
        Exception,
        SyncingFields,
    }
}
