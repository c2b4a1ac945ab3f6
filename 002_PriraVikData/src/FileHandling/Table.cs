using System;

namespace PriraVik.Data.FileHandling
{
	/// <summary>
	/// Specifies the table and staging table a row type is stored in.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class Table : Attribute
	{
		/// <summary>
		/// Both names are read off the row class, for example Multiweights and STAGE_Multiweights.
		/// </summary>
		public Table(string TableName, string StagingTableName)
		{
			this.TableName = TableName;
			this.StagingTableName = StagingTableName;
		}

		public string TableName { get; set; }

		public string StagingTableName { get; set; }
	} //End of Attribute: Table
} //End of Namespace: PriraVik.Data.FileHandling
