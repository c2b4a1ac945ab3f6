/*
 * Reads a row's values by data field or display name, and reports whether it is valid.
 */
namespace PriraVik.Data.FileHandling
{
    public interface ISaveableDataRow
    {
        object GetValueByDataField(string DataField);
        object GetValueByDisplayName(string DisplayName);

        bool IsValid { get; }
    }
}
