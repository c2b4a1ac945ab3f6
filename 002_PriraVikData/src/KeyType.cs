/*
 * Says whether a key refers to a file field or a data column.
 */
namespace PriraVik.Data
{
    public enum KeyType
    {
        FileField,
        DataColumn
    }
}
