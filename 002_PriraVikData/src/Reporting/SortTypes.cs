using System;

namespace PriraVik.Data.Reporting
{
    /// <summary>
    /// This enum declares the different types of ways a column can be sorted 
    /// in a Report object.
    /// </summary>
    [Serializable()]
    public enum SortTypes
    {
        /// <summary>
        /// DSC means descending.
        /// </summary>
        NONE,
        ASC,
        DSC,
        None = NONE,
        Ascending = ASC,
        Descending = DSC
    }
}
