using Syncfusion.Windows.Forms.Grid.Grouping;
using System.Collections.Generic;

namespace PriraVik.FlatFileTool.Export
{
    /// <summary>
    /// Defines members that enable a generic, universally accessible 
    /// <see cref="Syncfusion.Windows.Forms.Grid.Grouping.GridGroupingControl"/> container.
    /// </summary>
    public interface IExportGridHolder
    {
        /// <summary>
        /// Gets the total column count of the grid.
        /// </summary>
        int ColumnCount { get; }

        /// <summary>
        /// Gets a list of column names.
        /// </summary>
        IList<string> ColumnNames { get; }

        /// <summary>
        /// Gets or sets the grid control that holds the data of an export.
        /// </summary>
        GridGroupingControl Grid { get; set; }

        /// <summary>
        /// Move to the next row.
        /// </summary>
        bool NextRow();

        /// <summary>
        /// Resets a grid to the begining.
        /// </summary>
        void Reset();

        /// <summary>
        /// Gets the total record count of the grid.
        /// </summary>
        int RowCount { get; }

        /// <summary>
        /// Gets or sets the array of data the grid will use to create a new record.
        /// </summary>
        object[] RowData { get; set; }
    }
}
