/*
 * Turns a value into SQL text and back, and makes copies of it.
 */
namespace PriraVik.Data.Reporting
{
    public interface ISqlValue
    {
        string ToSqlString();
        void FromSqlString(string SqlString);
        ISqlValue Copy();
    }
}
