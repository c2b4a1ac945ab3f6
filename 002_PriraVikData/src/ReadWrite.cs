/*
 * ReadOnly is an alias of Read, both zero; Write and ReadWrite follow.
 */
namespace PriraVik.Data
{
    public enum ReadWrite
    {
        Read,
        ReadOnly = Read,
        Write,
        ReadWrite
    }
}
