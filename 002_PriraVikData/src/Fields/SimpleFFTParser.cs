/*
 * Checks the formulas of calculated fields and translates them into SQL set expressions. A lexer
 * turns the text into tokens. ValidateFormula checks the parenthesis counts, each token and the
 * IF/THEN shape, and records messages in Errors. ParseFormula does no checking and relies on that
 * validation; it swaps bracketed field names for their column names, builds the SET text and
 * infers a result type and size. DetermineType then finds fields by column name, so both steps
 * need the same fields list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PriraVik.Data.Fields.Info;

namespace PriraVik.Data.Fields
{
	public class SimpleFFTParser : ICustomFieldParser<string>
	{
		/// <summary>
		/// The operator and keyword lists are held in upper case because CheckToken upper-cases
		/// each token before it looks it up.
		/// </summary>
		private static List<string> ConditionalOperators = new List<string>() { "AND", "OR" };
		private static List<string> ComparisonOperators = new List<string>() { "=", "<=", ">=", "<", ">", "!=" };
		private static List<string> BinaryOperators = new List<string>() { "*", "/", "+", "-" };
		private static List<string> Keywords = new List<string>() { "IF", "THEN" };
		private static List<string> SpecialChars = new List<string>() { "(", ")" };

		/// <summary>
		/// Cleared at the start of every ValidateFormula call. It holds at most one message, since
		/// each failing check returns at once.
		/// </summary>
		private List<string> _errors = new List<string>();
		public IList<string> Errors
		{
			get { return _errors; }
		}

		private ILexer lexer = new SimpleFFTLexer();

		public bool ValidateFormula(string fieldName, string expression, IList<IdealFieldInfo> fields)
		{
			_errors.Clear();
			string[] tokens = lexer.Tokenize(expression);

			int numOpen = CountOccurences(tokens, "(");
			int numClosed = CountOccurences(tokens, ")");
			// Only the counts are compared, so ")(" passes this check.
			if (numOpen != numClosed)
			{
				_errors.Add("Error: Imbalanced parentheses; expression has " + numOpen + " open parentheses and " + numClosed + "closed parentheses");
				return false;
			}

			string badTermStr = "";
			for (int i = 0; i < tokens.Length; i++)
			{
				if (!CheckToken(tokens[i], fieldName, fields))
				{
					badTermStr += "\n\t\t" + tokens[i];
				}
				// A token equal to the new field's name, ignoring case and whitespace, gets the
				// circular-reference note after it. CheckToken has already rejected an exact
				// case-insensitive match of that name.
				if (StripWhitespace(tokens[i].ToUpper()) == StripWhitespace(fieldName.ToUpper()))
				{
					badTermStr += " (circular reference: can't use new field in calculation expression)";
				}
			}
			if (badTermStr.Length > 0)
			{
				_errors.Add("Error: The following term(s) were invalid:" + badTermStr);
				return false;
			}

			int numIF = CountOccurences(tokens, "IF");
			int numTHEN = CountOccurences(tokens, "THEN");

			// An expression with an IF must start with it, may hold only one, and must hold
			// exactly one THEN. A THEN with no IF passes these checks.
			if (numIF > 0 && !string.Equals(tokens[0], "IF", StringComparison.OrdinalIgnoreCase))
			{
				_errors.Add("Error: Illegal IF Clause: Expressions containing IF clauses must begin with the word 'IF'. This expression instead begins with '" + tokens[0] + "'");
				return false;
			}
			if (numIF > 1)
			{
				_errors.Add("Error: Illegal IF Clause: Expressions may contain only one IF clause.  This expression instead contains " + numIF + " IF clauses.");
				return false;
			}
			if (numIF == 1 && numTHEN != 1)
			{
				_errors.Add("Error: Bad IF Clause: IF clauses must contain exactly one THEN clause.  This expression instead contains " + numTHEN + " THEN clauses.");
				return false;
			}

			return true;
		}

		public bool ParseFormula(string fieldName, string expression, IList<IdealFieldInfo> fields, 
			out Type dataType, out int? dataSize, out List<string> sqlSetExpressions)
		{
			string[] tokens = lexer.Tokenize(expression);
			for (int i = 0; i < tokens.Length; i++)
			{
				string t = tokens[i];
				// A name found in fields becomes "[Column]". An unknown name becomes null, which
				// CombineTokens appends as nothing.
				if (t.StartsWith("["))
				{
					tokens[i] = GetDbColumnName(t, fields);
				}
			}

			bool hasIfClause = false;
			if (string.Equals(tokens[0], "IF", StringComparison.OrdinalIgnoreCase))
			{
				hasIfClause = true;
			}

			sqlSetExpressions = new List<string>();
			string setExpression;
			// Example: for IF [Region] = 'East' THEN [Price] * 2, with Region stored in column c1
			// and Price in column c2, the result is "[c2] * 2 WHERE [c1] = 'East'". Only the
			// tokens after THEN decide the type.
			if (hasIfClause)
			{
				int thenIndex = GetTokenIndex(tokens, "THEN");
				string whereClause = CombineTokens(tokens, 1, thenIndex, " ");
				string thenClause = CombineTokens(tokens, thenIndex + 1, " ");
				setExpression = thenClause + " WHERE " + whereClause;
				sqlSetExpressions.Add(setExpression);

				int size = 0;
				dataType = DetermineType(fields, tokens, thenIndex + 1, out size);
				// DetermineType returns a size of 0 for every non-VARCHAR result, and that 0 is
				// reported as a null dataSize.
				if (size == 0)
				{
					dataSize = null;
				}
				else
				{
					dataSize = size;
				}
			}
			else
			{
				setExpression = CombineTokens(tokens, " ");
				sqlSetExpressions.Add(setExpression);

				int size = 0;
				dataType = DetermineType(fields, tokens, out size);
				if (size == 0)
				{
					dataSize = null;
				}
				else
				{
					dataSize = size;
				}

			}

			return true;
		}
		
		private string StripWhitespace(string source)
		{
			return Regex.Replace(source, @"\s", "");
		}

		private Type DetermineType(IList<IdealFieldInfo> fields, string[] tokens, out int size)
		{
			return DetermineType(fields, tokens, 0, tokens.Length, out size);
		}
		private Type DetermineType(IList<IdealFieldInfo> fields, string[] tokens, int startIndex, out int size)
		{
			return DetermineType(fields, tokens, startIndex, tokens.Length, out size);
		}
		/// <summary>
		/// Counts the tokens in [startIndex, endIndex) by category. Known columns count by their
		/// stored SQL type; other tokens count as integer, floating, date or quoted-text literals.
		/// Operators and unlisted types count nothing. The first matching rule picks the type: any
		/// text gives VARCHAR, money without dates gives MONEY, any float gives FLOAT, integers
		/// alone give BIGINT, exactly one date alone gives SMALLDATETIME, and anything else gives
		/// VARCHAR. Example: [c2] * 2, with c2 a MONEY column, counts one money and one integer and
		/// returns MONEY.
		/// </summary>
		private Type DetermineType(IList<IdealFieldInfo> fields, string[] tokens, int startIndex, int endIndex, out int size)
		{
			int msSizeCalculation = 0;

			Type retVal = SqlTypesConverter.MapSqlStringToSqlDataType("VARCHAR");
			int nVarChars = 0;
			int nMoneys = 0;
			int nInts = 0;
			int nFloats = 0;
			int nDates = 0;
			
			long dummyLong = 0L;
			double dummyDouble = 0.0;
			DateTime dummyDate = new DateTime();
			for (int i = startIndex; i < endIndex; i++)
			{
				string token = tokens[i];
				IdealFieldInfo info = GetFieldByDbColumnName(token, fields);
				if (info == null)
				{
					if (long.TryParse(token, out dummyLong))
					{
						nInts += 1;
					}
					else if (double.TryParse(token, out dummyDouble))
					{
						nFloats += 1;
					}
					else if (DateTime.TryParse(token, out dummyDate))
					{
						nDates += 1;
					}
					else if (token != null && token.Length > 1 && token.StartsWith("'") && token.EndsWith("'")
							&& DateTime.TryParse(token.Substring(1, token.Length-2), out dummyDate))
					{
						nDates += 1;
					}
					else if (token != null && token.Length > 1 && token.StartsWith("'") && token.EndsWith("'"))
					{
						nVarChars += 1;
						// The VARCHAR size adds each literal's length without its quotes and each
						// text column's maximum length. For example, 'abc' plus a column of length
						// 20 gives 23.
						msSizeCalculation += token.Length - 2;
					}
				}
				else
				{
					if (info.DataType == SqlTypesConverter.MapSqlStringToSqlDataType("VARCHAR"))
					{
						nVarChars += 1;
						int? fieldSize = info.CharacterMaxLength;
						if (fieldSize.HasValue)
						{
							msSizeCalculation += info.CharacterMaxLength.Value;
						}
					}
					else if (info.DataType == SqlTypesConverter.MapSqlStringToSqlDataType("MONEY"))
					{
						nMoneys += 1;
					}
					else if (info.DataType == SqlTypesConverter.MapSqlStringToSqlDataType("INT"))
					{
						nInts += 1;
					}
					else if (info.DataType == SqlTypesConverter.MapSqlStringToSqlDataType("BIGINT"))
					{
						nInts += 1;
					}
					else if (info.DataType == SqlTypesConverter.MapSqlStringToSqlDataType("TINYINT"))
					{
						nInts += 1;
					}
					else if (info.DataType == SqlTypesConverter.MapSqlStringToSqlDataType("SMALLINT"))
					{
						nInts += 1;
					}
					else if (info.DataType == SqlTypesConverter.MapSqlStringToSqlDataType("FLOAT"))
					{
						nFloats += 1;
					}
					else if (info.DataType == SqlTypesConverter.MapSqlStringToSqlDataType("DECIMAL"))
					{
						nFloats += 1;
					}
					else if (info.DataType == SqlTypesConverter.MapSqlStringToSqlDataType("REAL"))
					{
						nFloats += 1;
					}
					else if (info.DataType == SqlTypesConverter.MapSqlStringToSqlDataType("SMALLDATETIME"))
					{
						nDates += 1;
					}
				}
			}

			if (nVarChars > 0)
			{
				retVal = SqlTypesConverter.MapSqlStringToSqlDataType("VARCHAR");
			}
			else if (nMoneys > 0 && nDates == 0)
			{
				retVal = SqlTypesConverter.MapSqlStringToSqlDataType("MONEY");
			}
			else if (nFloats > 0)
			{
				retVal = SqlTypesConverter.MapSqlStringToSqlDataType("FLOAT");
			}
			else if (nInts > 0 && nMoneys == 0 && nFloats == 0 && nDates == 0)
			{
				retVal = SqlTypesConverter.MapSqlStringToSqlDataType("BIGINT");
			}
			else if (nDates == 1 && nInts == 0 && nFloats == 0 && nMoneys == 0 && nVarChars == 0)
			{
				retVal = SqlTypesConverter.MapSqlStringToSqlDataType("SMALLDATETIME");
			}

			else
			{
				retVal = SqlTypesConverter.MapSqlStringToSqlDataType("VARCHAR");
			}

			if (retVal == SqlTypesConverter.MapSqlStringToSqlDataType("VARCHAR"))
			{
				size = msSizeCalculation;
			}
			else
			{
				size = 0;
			}
			return retVal;
		}

		/// <summary>
		/// Returns the index of the first token equal to THEN, ignoring case, or -1 when there is
		/// none.
		/// </summary>
		private int GetTokenIndex(string[] tokens, string token)
		{
			for (int i = 0; i < tokens.Length; i++)
			{
				if (string.Equals(tokens[i], "THEN", StringComparison.OrdinalIgnoreCase))
				{
					return i;
				}
			}
			return -1;
		}
		private string CombineTokens(string[] tokens, string glueString)
		{
			return CombineTokens(tokens, 0, tokens.Length, glueString);
		}
		private string CombineTokens(string[] tokens, int startIndex, string glueString)
		{
			return CombineTokens(tokens, startIndex, tokens.Length, glueString);
		}
		/// <summary>
		/// Joins the tokens from startIndex up to but not including endIndex and puts glueString
		/// after each one. The final Trim removes the trailing glue. A null glue joins the tokens
		/// with nothing between them.
		/// </summary>
		private string CombineTokens(string[] tokens, int startIndex, int endIndex, string glueString)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = startIndex; i < endIndex; i++)
			{
				string token = tokens[i];
				sb.Append(token);
				if (glueString != null)
				{
					sb.Append(glueString);
				}
			}
			return sb.ToString().Trim();
		}

		/// <summary>
		/// Compares names ignoring case and all whitespace, so "[Unit Price]" matches a field named
		/// "UNITPRICE".
		/// </summary>
		private string GetDbColumnName(string fieldName, IList<IdealFieldInfo> fields)
		{
			foreach (IdealFieldInfo info in fields)
			{
				string fname = "[" + info.FieldName.ToUpper() + "]";
				if (fieldName != null && StripWhitespace(fname) == StripWhitespace(fieldName.ToUpper()))
				{
					return "[" + info.Column + "]";
				}
			}
			return null;
		}
		private IdealFieldInfo GetFieldByFieldName(string fieldName, IList<IdealFieldInfo> fields)
		{
			foreach (IdealFieldInfo info in fields)
			{
				string fname = "[" + info.FieldName.ToUpper() + "]";
				if (fieldName != null && StripWhitespace(fname) == StripWhitespace(fieldName.ToUpper()))
				{
					return info;
				}
			}
			return null;
		}
		private IdealFieldInfo GetFieldByDbColumnName(string columnName, IList<IdealFieldInfo> fields)
		{
			foreach (IdealFieldInfo info in fields)
			{
				string fname = "[" + info.Column.ToUpper() + "]";
				if (columnName != null && StripWhitespace(fname) == StripWhitespace(columnName.ToUpper()))
				{
					return info;
				}
			}
			return null;
		}
		/// <summary>
		/// Accepts a quoted token only when any inner quotes are doubled: 'it''s' passes, while
		/// 'a'b' fails.
		/// </summary>
		private bool IsStringLiteral(string token)
		{
			if (token == null || token.Length < 2 || !token.StartsWith("'") || !token.EndsWith("'"))
			{
				return false;
			}
			string inner = token.Substring(1, token.Length - 2);
			return inner.Replace("''", "").IndexOf('\'') < 0;
		}
		private int CountOccurences(string[] tokens, string pattern)
		{
			int retVal = 0;
			foreach (string token in tokens)
			{
				if (string.Equals(token, pattern, StringComparison.OrdinalIgnoreCase))
				{
					retVal += 1;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Rejects the new field's own name. It then accepts, in this order, operators, keywords
		/// and parentheses, string literals, numbers, dates, and the bracketed names of the given
		/// fields. Any other token is invalid.
		/// </summary>
		private bool CheckToken(string token, string CustomFieldName, IList<IdealFieldInfo> otherFields)
		{
			string token_upper = token.ToUpper();

			if (token_upper == CustomFieldName.ToUpper()) return false;
			else if (ConditionalOperators.Contains(token_upper) ||
					ComparisonOperators.Contains(token_upper) ||
					BinaryOperators.Contains(token_upper) ||
					Keywords.Contains(token_upper) ||
					SpecialChars.Contains(token_upper)) return true;
			else if (IsStringLiteral(token_upper)) return true;
			else
			{
				double parsed_double;
				if (double.TryParse(token_upper, out parsed_double)) return true;
				DateTime parsed_date;
				if (DateTime.TryParse(token_upper, out parsed_date)) return true;
				for (int i = 0; i < otherFields.Count; i++)
				{
					string otherField = "[" + otherFields[i].FieldName.ToUpper() + "]";
					if (StripWhitespace(token_upper) == StripWhitespace(otherField.ToUpper())) return true;
				}
			}
			return false;
		}
	}
}
