using System;
using System.Windows.Forms;
using System.Data;
using PriraVik.Data.Fields;

namespace PriraVik.Data.DataView
{
    /// <summary>
    /// Represents a single column of a DataViewTable
    /// </summary>
    [Serializable]
    public class DataViewColumn
    {
        /// <summary>
        /// Flag indicating if this column is for a user table
        /// </summary>
        public bool UserColumn { get; set; }

        /// <summary>
        /// Column's SQL name, which may be used as an alias
        /// for the ViewName
        /// </summary>
        public string SqlName { get; set; }

        /// <summary>
        /// The display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// The type of data contained by this column
        /// </summary>
        public Type ColumnType { get; set; }

        /// <summary>
        /// The DataViewTable to which this column belongs
        /// </summary>
        public DataViewTable ParentTable { get; set; }

        /// <summary>
        /// Storage for flags that indicate which data views this column
        /// is available in.  FBO and EDI currently available.
        /// </summary>
        public ColumnCompanyFlag CompanyFlag { get; set; }

        /// <summary>
        /// Two columns are equal only when both have a parent table and the table and column SQL
        /// names match. Two columns that both have no parent are never equal, not even a column
        /// compared with itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is DataViewColumn))
                return false;
            DataViewColumn other =  (DataViewColumn) obj;

            if ((ParentTable == null || other.ParentTable == null) && (this.ParentTable != other.ParentTable))
                return false;
            return (other.ParentTable != null && (this.ParentTable != null && (this.ParentTable.SqlName == other.ParentTable.SqlName && this.SqlName == other.SqlName)));
        }

        /// <summary>
        /// Combines the names by joining strings, so table "AB" with column "C" hashes the same as
        /// table "A" with column "BC". This is allowed, since Equals still tells them apart. A null
        /// SqlName with no parent throws.
        /// </summary>
        public override int GetHashCode()
        {
            if (ParentTable != null)
                return (ParentTable.SqlName + SqlName).GetHashCode();

            return SqlName.GetHashCode();
        }

        public override string ToString()
        {
            string footNote = string.Empty;

            // FBO columns are marked by their FBO sub-flags, all other columns by their EDI ones:
            // "*" when SmartPost is missing, and "**" when only Express/Ground is missing.
            if (((this.CompanyFlag & ColumnCompanyFlag.FBO) != 0))
            {
                if ((this.CompanyFlag & ColumnCompanyFlag.FBO_SMARTPOST) == 0)
                {
                    footNote = "*";
                }
                else if ((this.CompanyFlag & ColumnCompanyFlag.FBO_EXPRESSGROUND) == 0)
                {
                    footNote = "**";
                }
            }
            else
            {
                if ((this.CompanyFlag & ColumnCompanyFlag.EDI_SMARTPOST) == 0)
                {
                    footNote = "*";
                }
                else if ((this.CompanyFlag & ColumnCompanyFlag.EDI_EXPRESSGROUND) == 0)
                {
                    footNote = "**";
                }
            }

            return this.DisplayName + footNote;
        }
    }
}
