/*
 * Holds values that are written into SQL text. SqlString returns its stored text unchanged.
 * SqlNull always renders " null ", with spaces so it can sit between other fragments, and it
 * ignores any parsed input. Copy builds a new instance of the same type.
 */
using System;

namespace PriraVik.Data.Reporting
{
	[Serializable]
	public class SqlString : ISqlValue
	{
		public string Str
		{
			get;
			set;
		}

		public SqlString() { }

		public SqlString(string Str)
		{
			this.Str = Str;
		}

		#region ISqlValue Members

		public string ToSqlString()
		{
			return Str;
		}

		public void FromSqlString(string SqlString)
		{
			Str = SqlString;
		}

		#endregion

		public ISqlValue Copy()
		{
			return new SqlString(Str);
		}

		public override string ToString()
		{
			return Str;
		}
	}

	[Serializable]
	public class SqlNull : ISqlValue
	{
		#region ISqlValue Members

		public string ToSqlString()
		{
			return " null ";
		}

		public void FromSqlString(string str) { }

		#endregion

		#region ISqlValue Members


		public ISqlValue Copy()
		{
			return new SqlNull();
		}

		#endregion
	}
}
