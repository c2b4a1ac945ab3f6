/*
 * Two kinds of file, Patch or Full; Patch is the default, zero.
 */
namespace PriraVik.Data
{
    public enum FileType
    {
        Patch,
        Full
    }
}
