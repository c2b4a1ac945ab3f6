/*
 * Converts between System.Data.SqlTypes types and SQL Server type strings in both directions. The
 * MapSqlDataTypeToSqlString overloads build strings such as "VARCHAR(50)" or "DECIMAL(18,2)", and
 * each larger overload delegates to a smaller one. MapSqlStringToSqlDataType parses such a string
 * with a regex and returns the type along with any size values. The two dictionaries are not exact
 * inverses, so a round trip does not always return the starting type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlTypes;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;

namespace PriraVik.Data.Fields
{
    /// <summary>
    /// Support data types Workaround for TreatAsDecimal
    /// Note: Enums are NOT supported
    /// </summary>
   public static class SqlTypesConverter
    {
        /// <summary>
        /// Sixteen types can be looked up by type string; the same sixteen are keys of
        /// _type2string.
        /// </summary>
        private static readonly List<Type> _acceptableDataTypes = new List<Type>()
        {
                typeof (SqlBinary), 
                typeof (SqlBoolean), 
                typeof (SqlByte), 
                typeof (SqlBytes), 
                typeof (SqlDateTime), 
                typeof (SqlDecimal), 
                typeof (SqlDouble), 
                typeof (SqlGuid), 
                typeof (SqlInt16), 
                typeof (SqlInt32), 
                typeof (SqlInt64), 
                typeof (SqlMoney), 
                typeof (SqlSingle), 
                typeof (SqlString), 
                typeof (SqlChars), 
                typeof (SqlXml), 
        };

        public static ReadOnlyCollection<Type> AcceptableDataTypes
        {
            // Each get builds a new read-only wrapper over the same list, so callers cannot add to
            // or remove from it.
            get { return new ReadOnlyCollection<Type>(_acceptableDataTypes); }
        }

        public static Type LookupAcceptableTypeFromTypeString(string typeStr)
        {
            foreach (var accType in AcceptableDataTypes)
            {
                // Type.ToString() gives the full name, so typeStr must look like
                // "System.Data.SqlTypes.SqlInt32". Any other form returns null.
                if (accType.ToString() == typeStr)
                    return accType;
            }

            return null;
        }

        /// <summary>
        /// SqlBinary and SqlBytes both give "BINARY", and SqlString and SqlChars both give
        /// "VARCHAR", so these pairs cannot be told apart from the string alone.
        /// </summary>
        private static Dictionary<Type, string> _type2string = new Dictionary<Type, string>()
        {
            { typeof(SqlBinary), "BINARY" },
            { typeof(SqlBoolean), "BIT" },
            { typeof(SqlByte), "TINYINT" },
            { typeof(SqlBytes), "BINARY" },
            { typeof(SqlDateTime), "SMALLDATETIME" },
            { typeof(SqlDecimal), "DECIMAL" },
            { typeof(SqlDouble), "FLOAT" },
            { typeof(SqlGuid), "UNIQUEIDENTIFIER" },
            { typeof(SqlInt16), "SMALLINT" },
            { typeof(SqlInt32), "INT" },
            { typeof(SqlInt64), "BIGINT" },
            { typeof(SqlMoney), "MONEY" },
            { typeof(SqlSingle), "REAL" },
            { typeof(SqlString), "VARCHAR" },
            { typeof(SqlChars), "VARCHAR" },
            { typeof(SqlXml), "XML" },
        };

        /// <summary>
        /// Reverse lookup keyed by upper-case names. "BINARY" returns only SqlBytes, and CHAR,
        /// NCHAR, VARCHAR and NVARCHAR all return SqlString.
        /// </summary>
        private static Dictionary<string, Type> _string2type = new Dictionary<string, Type>()
        {
            { "BINARY", typeof(SqlBytes) },
            { "BIT", typeof(SqlBoolean) },
            { "TINYINT", typeof(SqlByte) },
            { "SMALLDATETIME", typeof(SqlDateTime) },
            { "DECIMAL", typeof(SqlDecimal) },
            { "FLOAT", typeof(SqlDouble) },
            { "UNIQUEIDENTIFIER", typeof(SqlGuid) },
            { "SMALLINT", typeof(SqlInt16) },
            { "INT", typeof(SqlInt32) },
            { "BIGINT", typeof(SqlInt64) },
            { "MONEY", typeof(SqlMoney) },
            { "REAL", typeof(SqlSingle) },
            { "CHAR", typeof(SqlString) },
            { "NCHAR", typeof(SqlString) },
            { "VARCHAR", typeof(SqlString) },
            { "NVARCHAR", typeof(SqlString) },
            { "XML", typeof(SqlXml) },
        };

        /// <summary>
        /// Only these types get a "(n)" suffix. SqlChars and SqlBinary are not listed, so their
        /// lengths are dropped.
        /// </summary>
        private static List<Type> _singleSizeableTypes = new List<Type>()
        {
            typeof (SqlDecimal),
            typeof (SqlDouble),
            typeof (SqlString),
            typeof (SqlBytes)
        };

        private static List<Type> _doubleSizeableTypes = new List<Type>()
        {
            typeof (SqlDecimal)
        };

        public static bool IsSingleSizeableType(Type dataType)
        {
            return _singleSizeableTypes.Contains(dataType);
        }

        public static bool IsDoubleSizeableType(Type dataType)
        {
            return _doubleSizeableTypes.Contains(dataType);
        }

        public static string MapSqlDataTypeToSqlString(Type sqlDataType)
        {
            string typeStr = "";

            // Any type that is not a key throws a plain Exception rather than returning an empty
            // string.
            if (_type2string.Keys.Contains(sqlDataType))
            {
                typeStr += _type2string[sqlDataType];
            }
            else
            {
                throw new Exception("Invalid Type used for the SqlDataType of the columns");
            }

            return typeStr;
        }

        public static string MapSqlDataTypeToSqlString(Type sqlDataType, int? maxLengthOrNumericPrecision)
        {
            string typeStr = MapSqlDataTypeToSqlString(sqlDataType);

            // E.g. CHAR(20)
            if (maxLengthOrNumericPrecision != null && _singleSizeableTypes.Contains(sqlDataType))
            {
                // For example, SqlString with 50 gives "VARCHAR(50)", while SqlInt32 with 50 gives
                // just "INT".
                int maxLength = maxLengthOrNumericPrecision.Value;
                return string.Format("{0}({1})", typeStr, maxLength);
            }

            return typeStr;
        }

        public static string MapSqlDataTypeToSqlString(Type sqlDataType, int? numericPrecision, int? numericScale)
        {
            // E.g. DECIMAL(n,m)
            if (numericScale != null && _doubleSizeableTypes.Contains(sqlDataType))
            {
                // A null precision with a scale set still reaches this line, and string.Format
                // writes the null as empty text.
                string typeStr = MapSqlDataTypeToSqlString(sqlDataType);
                return string.Format("{0}({1},{2})", typeStr, numericPrecision, numericScale);
            }
            else
            {
                // Without a scale, or for a type other than SqlDecimal, the scale is ignored. For
                // example, SqlDecimal with (10, null) gives "DECIMAL(10)".
                return MapSqlDataTypeToSqlString(sqlDataType, numericPrecision);
            }
        }

        /// <summary>
        /// Group 1 holds the name, group 2 the first number and group 3 the optional second number.
        /// The pattern is not anchored, so "VARCHAR(MAX)" matches only "VARCHAR".
        /// </summary>
        private static readonly Regex _dataTypeRegex = new Regex(@"(\w+)(?:\((\d+)(?:,(\d+))?\))?");

        public static Type MapSqlStringToSqlDataType(string sqlDataTypeDefinition)
        {
            int? maxLenOrPrecision, scale;
            return MapSqlStringToSqlDataType(sqlDataTypeDefinition, out maxLenOrPrecision, out scale);
        }

        public static Type MapSqlStringToSqlDataType(string sqlDatatypeDefinition, out int? maxLengthOrNumericPrecision, out int? numericScale)
        {
            // A null string makes Regex.Match throw ArgumentNullException.
            var match = _dataTypeRegex.Match(sqlDatatypeDefinition);

            Type dataType = null;
            maxLengthOrNumericPrecision = null;
            numericScale = null;
            // Count capture groups:
            int count = 0;
            // Group 0, the whole match, is counted as well. "DECIMAL(10,2)" gives 4, "VARCHAR(50)"
            // gives 3, "INT" gives 2, and no match gives 0.
            foreach (var grp in match.Groups)
            {
                if (((Group)grp).Value != "")
                    count++;
            }

            switch (count)
            {
                // Each case fills its own value and then jumps to the next lower case, so a count
                // of 4 sets scale, precision and type.
                case 4:
                    {
                        int scale;
                        // A number too large for int fails TryParse and leaves the out value null
                        // without throwing.
                        if (int.TryParse(match.Groups[3].Value, out scale))
                            numericScale = scale;
                    }
                    goto case 3;
                case 3:
                    {
                        int mlOrNp;
                        if (int.TryParse(match.Groups[2].Value, out mlOrNp))
                            maxLengthOrNumericPrecision = mlOrNp;
                    }
                    goto case 2;
                case 2:
                    {
                        // Upper-casing makes "varchar" match the same entry as "VARCHAR".
                        string dataTypeStr = match.Groups[1].Value.ToUpper();
                        if (_string2type.Keys.Contains(dataTypeStr))
                            dataType = _string2type[dataTypeStr];
                    }
                    break;
                // A count of 1 cannot happen, because any match has a non-empty group 1, so only a
                // string with no word character reaches this case.
                default:
                    throw new ArgumentException("Unexpected format for the datatype definition (" + sqlDatatypeDefinition + ").");
            }

            // A well-formed name missing from _string2type, such as "DATETIME2", ends up here.
            if (dataType == null)
                throw new ArgumentException("Unsupported SQL DataType in the definition (" + sqlDatatypeDefinition + ").");

            return dataType;
        }
    }
}
