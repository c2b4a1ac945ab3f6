namespace PriraVik.Data
{
    /// <summary>
    /// Access mode.
    /// </summary>
    public enum ReadWrite
    {
        Read,
        Write,
        ReadWrite
    }
}
