using System;

namespace PriraVik.Data.FileHandling
{
    /// <summary>
	/// Describes how the field should be treated by the Column function.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ColumnAttribute : Attribute
    {
        /// <summary>The name of the column in the file.</summary>
        public string FileColumnName { get; set; }

        /// <summary>The name of the column in the database</summary>
        public string DataFieldName { get; set; }

        /// <summary>The name of the column to display in the UI</summary>
        public string DisplayName { get; set; }

        /// <summary>The type of the Column in SQL</summary>
        public System.Data.DbType ColumnType { get; set; }

        /// <summary>The order in which the column appears in the File</summary>
        public int FileOrder { get; set; }

        /// <summary>Whether or not the column is nullable</summary>
        public bool Nullable { get; set; }

        /// <summary>Whether or not the value should be set</summary>
        public ReadWrite ReadWrite { get; set; }

        /// <summary>
        /// FileOrder is set by none of the constructors and stays 0 unless it is given as a named
        /// argument.
        /// </summary>
        public ColumnAttribute(string DataFieldName, string FileColumnName, string DisplayName, System.Data.DbType ColumnType,
            bool Nullable, ReadWrite ReadWrite)
        {
            this.FileColumnName = FileColumnName;
            this.DataFieldName = DataFieldName;
            this.DisplayName = DisplayName;
            this.ColumnType = ColumnType;
            this.Nullable = Nullable;
            this.ReadWrite = ReadWrite;
        }

        /// <summary>
        /// ReadWrite defaults to read-write, so DataHelper.BuildSql includes the column whenever
        /// DataFieldName is set.
        /// </summary>
        public ColumnAttribute(string DataFieldName, string FileColumnName, string DisplayName, System.Data.DbType ColumnType,
            bool Nullable)
        {
            this.FileColumnName = FileColumnName;
            this.DataFieldName = DataFieldName;
            this.DisplayName = DisplayName;
            this.ColumnType = ColumnType;
            this.Nullable = Nullable;
            this.ReadWrite = ReadWrite.ReadWrite;
        }

        /// <summary>
        /// DisplayName falls back to the file column name, and Nullable defaults to true.
        /// </summary>
        public ColumnAttribute(string DataFieldName, string FileColumnName, System.Data.DbType ColumnType,
            bool Nullable = true)
        {
            this.DataFieldName = DataFieldName;
            this.FileColumnName = FileColumnName;
            this.DisplayName = FileColumnName;
            this.ColumnType = ColumnType;
            this.Nullable = Nullable;
            this.ReadWrite = ReadWrite.ReadWrite;
        }
    }

    /// <summary>
    /// Describes the different file versions and configurations
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited=false)]
    public class FileVersionAttribute : Attribute
    {
        /// <summary>The type of data that this Data Core represents</summary>
        public DataViewType DataViewType { get; set; }

        /// <summary>The version of the file</summary>
        public double Version { get; set; }

        /// <summary>Whether or not the file is a Collection type</summary>
        public bool IsCollection { get; set; }

        /// <summary>The fields that uniquely identify one row in the File type</summary>
        public string[] KeyFields { get; set; }

        /// <summary>
        /// With no key fields passed, KeyFields is an empty array rather than null.
        /// </summary>
        public FileVersionAttribute(DataViewType DataViewType, double Version, bool IsCollection, params string[] KeyFields)
        {
            this.DataViewType = DataViewType;
            this.Version = Version;
            this.IsCollection = IsCollection;
            this.KeyFields = KeyFields;
        }
    }
}
