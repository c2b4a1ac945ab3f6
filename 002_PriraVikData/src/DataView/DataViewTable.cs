using System;
using System.Collections.Generic;
using System.Data;
using PriraVik.Data.Fields;
using System.Linq;

namespace PriraVik.Data.DataView
{
    /// <summary>
    /// The DataViewTable class represents a single database table that may be part of a DataView, or be
    /// part of the underlying table view for a DataView (ShipmentView for FBO, SmartPostView for Parcel Data and EDIView for EDI data).
    /// </summary>
    [Serializable]
    public class DataViewTable
    {
        #region Construction and Properties
        /// <summary>
        /// Initializes a new DataViewTable instance.
        /// </summary>
        public DataViewTable()
        {
            // Both lists start empty so adding columns or child tables never needs a null check.
            this.ChildTables = new List<DataViewTable>();
            this.Columns = new List<DataViewColumn>();
        }

        /// <summary>
        /// Stores the text to be displayed for the DataViewTable.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Stores the name of the SQL table represented by the DataViewTable.
        /// </summary>
        public string SqlName { get; set; }

        /// <summary>
        /// Stores a reference to the DataViewTable instance that represents the parent data view table.
        /// </summary>
        public DataViewTable ParentTable { get; set; }

        /// <summary>
        /// Stores teh DataViewColumn instance that represents the child column that is used for the parent JOIN condition.
        /// </summary>
        public DataViewColumn ParentJOINColumn { get; set; }

        /// <summary>
        /// Stores the DataViewColumn instance that represents this child table's child JOIN column.
        /// </summary>
        public DataViewColumn JOINColumn { get; set; }

        /// <summary>
        /// Stores a reference ot the DataViewTable instances that represent this DataViewTable's child tables.
        /// </summary>
        public IList<DataViewTable> ChildTables { get; set; }

        /// <summary>
        /// Stores the collection of DataViewColumn instances that represent the columns contained by this DataViewTable.
        /// </summary>
        internal IList<DataViewColumn> Columns { get; set; }

        /// <summary>
        /// Stores the DataViewColumn instance that represents the primary key column for this DataViewTable.
        /// </summary>
        public DataViewColumn PrimaryKeyColumn { get; set; }

        /// <summary>
        /// Adds a new DataViewColumn instance to the list of available columns for this DataViewTable.
        /// </summary>
        /// <param name="column">The DataViewColumn instance to add.</param>
        public void AddColumn(DataViewColumn column)
        {
            // Sets the back reference before adding, since column Equals and GetHashCode depend on
            // ParentTable.
            column.ParentTable = this;
            Columns.Add(column);
        }

        /// <summary>
        /// Removes an existing DataViewColumn from the list of available columns for this DataViewTable.
        /// </summary>
        /// <param name="column"></param>
        public void RemoveColumn(DataViewColumn column)
        {
            // Contains uses DataViewColumn.Equals, which compares table and column SQL names, so a
            // different instance with the same names can be removed. Removal does not clear
            // ParentTable.
            if (Columns.Contains(column))
                Columns.Remove(column);
        }

        /// <summary>
        /// Overriden to return the display name of the DataViewTable instead of the fully qualified type name.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return DisplayName != null ? DisplayName : "";
        }

        #endregion
        #region Methods
        public delegate bool IsColumn(DataViewColumn column);

        public DataViewColumn GetColumn(IsColumn isColumnFunc)
        {
            return Columns.FirstOrDefault(col => isColumnFunc(col));
        }

        public DataViewColumn GetColumnByDisplayName (string DisplayName)
        {
          if (DisplayName == null)
            throw new ArgumentNullException("DisplayName argument is null.");
        
          foreach (DataViewColumn column in Columns)
          {
            // Columns with no display name are skipped, so they can never be found this way.
            if (!String.IsNullOrEmpty(column.DisplayName))
              if (DisplayName.Equals(column.DisplayName))
                return column;
          }

          return null;
        }
        
        public DataViewColumn GetColumnBySqlName(string SqlName)
        {
          // These two names are mapped to the SQL names actually stored, so a lookup by either
          // name gets the stored column.
          if (SqlName == "ActualWeight")
          {
            SqlName = "ActualWeightAmount";
          }
          if (SqlName == "ActualWeightUnit")
          {
            SqlName = "ActualWeightUnits";
          }
            

          // An empty name throws ArgumentNullException as well as a null one.
          if (string.IsNullOrEmpty(SqlName))
            throw new ArgumentNullException("SqlName argument is null.");

          return Columns.FirstOrDefault(col => SqlName.Equals(col.SqlName));
        }
        #endregion

    }//DataViewTable
}//Namespace
