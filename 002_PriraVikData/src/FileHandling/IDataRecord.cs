namespace PriraVik.Data.FileHandling
{
    /// <summary>
    /// Indicates that this object has the ability to add and/or modify data
    /// in its parent datafile objects.
    /// </summary>
    public interface IDataRecord
    {
        /// <summary>
        /// Calculates and records in the record object any field information that
        /// would be helpful in recreating the source file.
        /// </summary>
        void DetermineInferredFields();

        /// <summary>
        /// Performs the actions necessary to incorporate the record into the database.
        /// </summary>
        void ImportData();
    }
}
