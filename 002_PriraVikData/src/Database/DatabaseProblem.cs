namespace PriraVik.Data.Database
{
    public enum DatabaseProblem
    {
        Unchecked,
        InvalidConnectionInformation,
        ServerInaccessible,
        DatabaseNonexistent,
        OldDatabaseVersion,

        /// <summary>
        /// Code may treat values below None as problems, so new problems go before it.
        /// </summary>
        None //Leave this at the very end; it should be an always-incrementing number.
    }
}
