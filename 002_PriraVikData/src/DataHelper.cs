/*
 * Moves values between plain objects and their sources or targets by reflection. The AbsorbData
 * overloads walk a field list, a DataRow or an IDataReader, look each name up upper-cased in a
 * hashtable of PropertyInfo, and hand the raw value to FillProperty (text) or
 * FillPropertyFromDataRow (typed values). Text goes through ParseToNull and ParseDate, which turn
 * blank, zero-filled and compact date or time strings into forms that convert cleanly. In the
 * other direction, BuildSql reads the Table and Column attributes to write one INSERT statement,
 * with GetSqlValue and SqlSafe formatting each value, while GetStringValue and
 * PropertiesIntoString build delimited text.
 */
using System;
using System.Reflection;
using System.Collections;
using PriraVik.Data.Database;
using System.Collections.Generic;
using System.Data;

namespace PriraVik.Data
{
	//Helper functions for the Data namespace
	public static class DataHelper
	{
        /// <summary>
        /// Fills an object property with a seperated string
        /// </summary>
        /// <param name="ToFill">the object being filled</param>
        /// <param name="Properties">hashtable of string, reflected properties</param>
        /// <param name="FieldNames">a list of property names, in the order they exist in the string</param>
        /// <param name="Data">a seperated string containing data representing the propoerties to fill, in the order they were given in Properties</param>
        public static void AbsorbData(object ToFill, Hashtable Properties, IList<string> FieldNames, IList<string> Data)
        {
            // FieldNames and Data are paired by index, so Data needs at least as many entries as
            // FieldNames; names with no matching property are skipped and their values dropped.
            for (int i = 0; i < FieldNames.Count; i++)
            {
                // The lookup only matches when the hashtable is keyed by upper-case names;
                // trimming lets " Amount" and "AMOUNT" reach the same key.
                PropertyInfo PropInfo = (PropertyInfo)Properties[FieldNames[i].ToUpper().Trim()];
                if (PropInfo != null)
                    FillProperty(ToFill, PropInfo, Data[i]);
            }
        }

        public static void AbsorbData(object ToFill, Hashtable Properties, DataRow Row)
        {
            for (int i = 0; i < Row.Table.Columns.Count; i++)
            {
                // Unlike the text overload, column names are upper-cased but not trimmed, and each
                // value is taken from the same index in ItemArray.
                PropertyInfo PropInfo = (PropertyInfo)Properties[Row.Table.Columns[i].ColumnName.ToUpper()];
                if (PropInfo != null)
                    FillPropertyFromDataRow(ToFill, PropInfo, Row.ItemArray[i]);
            }
        }

        public static void AbsorbData(object ToFill, Hashtable Properties, IDataReader Reader)
        {
            for (int i = 0; i < Reader.FieldCount; i++)
            {
                // Values come from the reader's current record, so the caller must already have
                // advanced the reader onto a row.
                PropertyInfo PropInfo = (PropertyInfo)Properties[Reader.GetName(i).ToUpper()];
                if (PropInfo != null)
                    FillPropertyFromDataRow(ToFill, PropInfo, Reader[i]);
            }
        }

        /// <summary>
        /// Fills an object property
        /// </summary>
        /// <param name="ToFill">the object being filled</param>
        /// <param name="Property">property of the specified object</param>
        /// <param name="Value">value representing the property field</param>
        public static void FillProperty(object ToFill, PropertyInfo Property, string Value)
        {
            try
            {
                // Blank and all-zero placeholders become null here, and a null value clears the
                // property instead of being converted.
                Value = ParseToNull(Value);
                if (Value == null)
                {
                    Property.SetValue(ToFill, null, null);
                    return;
                }

                // A string property takes the raw text unchanged; the later checks only run for
                // non-string targets.
                if (Property.PropertyType == Value.GetType())
                    Property.SetValue(ToFill, Value, null);
                else if (Property.PropertyType == typeof(DateTime?))
                    Property.SetValue(ToFill, ParseNullableDateTime(Value), null);
                else
                    switch (Property.PropertyType.ToString())
                    {
                        case "System.DateTime":
                            // ParseDate rebuilds compact forms such as YYYYMMDD into a slashed
                            // form Convert.ToDateTime accepts; an unparseable date comes back as
                            // "" and makes the conversion throw, while a lone "0" comes back null
                            // and converts to DateTime.MinValue.
                            Property.SetValue(ToFill, Convert.ToDateTime(ParseDate(Value)), null);
                            break;
                        case "System.Double":
                            // Removes spaces between a leading minus and the digits, so "- 12.5"
                            // becomes "-12.5" before conversion.
                            if (Value.StartsWith("-"))
                                Value = "-" + Value.Remove(0, 1).Trim();
                            Property.SetValue(ToFill, Convert.ToDouble(Value), null);
                            break;
                        case "System.String":
                            Property.SetValue(ToFill, Value.ToString(), null);
                            break;
                        default:
                            try
                            {
                                // Any other type goes through Convert.ChangeType; a failed
                                // conversion is ignored here and leaves the property at its
                                // current value without raising FileParsingException.
                                Property.SetValue(ToFill, Convert.ChangeType(Value, Property.PropertyType), null);
                            }
                            catch { }
                            break;
                    }
            }
            catch (Exception ex)
            {
                // Every other failure is rethrown as FileParsingException carrying the localized
                // message, the property name and the inner message, so callers see one exception
                // type per bad field.
                throw new FileParsingException(LocalString.Get("CouldNotParseField") + " " + Property.Name + " " + ex.Message);
            }
        }

        public static void FillPropertyFromDataRow(object Sender, PropertyInfo Property, object Value)
        {
            try
            {
                // DBNull leaves the property untouched rather than clearing it, and a property
                // named FileType is never overwritten from a row.
                if (Value is System.DBNull || Property.Name == "FileType")
                    return;
                Property.SetValue(Sender, Convert.ChangeType(Value, Property.PropertyType), null);
            }
            catch (System.ArgumentException)
            {//This is thrown if the field types do not match.  This is ok.
                return;
            }
            catch (System.InvalidCastException)
            {
                return;
            }
            catch (Exception ex)
            {
                // Only conversion errors other than the two ignored above reach here, such as a
                // FormatException or OverflowException from ChangeType.
                throw new FileParsingException(LocalString.Get("CouldNotParseField") + " " + Property.Name + " " + ex.Message);
            }
        }

        /// <summary>
        /// Builds an INSERT Sql string given the import data object, the hashtable of properties and a connection
        /// </summary>
        /// <returns>An INSERT SQL string</returns>
        public static string BuildSql(object DataObject, Hashtable Properties, Connection cn, bool IsStaging)
        {
            string ret = "";
            string TableName = null;

            //Writes the INSERT INTO part of the statement, then adds every writable column
            //with its value formatted for its column type.
            object[] Attributes = DataObject.GetType().GetCustomAttributes(typeof(FileHandling.Table), true);
            // The Table attribute is searched on the object's type including inherited attributes,
            // and IsStaging picks the staging table name over the main one.
            if (Attributes.Length > 0)
            {
                FileHandling.Table TableAttribute = (FileHandling.Table)Attributes[0];
                TableName = IsStaging ? TableAttribute.StagingTableName : TableAttribute.TableName;
            }

            // Thrown both when the type has no Table attribute and when the chosen name is null.
            if (TableName == null)
                throw new Exception("Could not determine table name on the import object.");

            ret = "INSERT INTO " + TableName + " (";

            string SqlColumns = "", SqlData = "";

            // Columns follow the hashtable's enumeration order rather than declaration order, but
            // each column name and its value are appended in the same pass, so the two lists stay
            // aligned.
            IDictionaryEnumerator Enum = Properties.GetEnumerator();
            while (Enum.MoveNext())
            {
                PropertyInfo Prop = (PropertyInfo)Enum.Value;
                // Every property in the hashtable must carry a ColumnAttribute, otherwise indexing
                // the empty attribute array throws.
                FileHandling.ColumnAttribute CAttribute = (FileHandling.ColumnAttribute)Prop.GetCustomAttributes(typeof(FileHandling.ColumnAttribute), true)[0];
                // Properties without a database field name or marked ReadOnly are left out of the
                // statement entirely.
                if (CAttribute.DataFieldName == null || CAttribute.ReadWrite == ReadWrite.ReadOnly)
                    continue;

                SqlColumns += "[" + CAttribute.DataFieldName + "], ";
                object val = Prop.GetValue(DataObject, null);
                SqlData += GetSqlValue(CAttribute.ColumnType, val) + ", ";
            }
            if (SqlColumns.Length == 0 || SqlData.Length == 0)
                throw new Exception("Sql Columns or Sql Data string is empty.");

            // Strips the trailing ", " from both lists; for columns A and B holding "x" and 5 the
            // result is INSERT INTO T ([A], [B]) VALUES ('x', 5);
            SqlColumns = SqlColumns.Remove(SqlColumns.Length - 2, 2);
            SqlData = SqlData.Remove(SqlData.Length - 2, 2);
            ret += SqlColumns + ") VALUES (" + SqlData + ");";
            return ret;
        }

        public static string GetSqlValue(DbType DataType, object Value)
        {
            // The column's DbType, not the value's runtime type, picks the formatting; a null
            // value becomes the SQL literal null whatever the type.
            if (Value == null)
                return "null";

            switch (DataType)
            {
                case DbType.String:
                case DbType.AnsiString:
                    return "'" + SqlSafe(Value.ToString()) + "'";
                case DbType.Boolean:
                    // Boolean columns require an actual bool value, since the cast throws on
                    // anything else.
                    return (bool)Value ? "1" : "0";
                case DbType.DateTime:
                    // DateTime.MinValue is treated as no date and written as null; other values
                    // use an invariant ISO-style format with milliseconds so the text does not
                    // depend on the current culture.
                    if ((DateTime)Value == DateTime.MinValue)
                        return "null";
                    return "'" + Convert.ToDateTime(Value).ToString("yyyy-MM-ddTHH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + "'";
            }
            // For any other DbType, CLR numeric values are written bare and everything else is
            // quoted and escaped like a string.
            if (IsNumericValue(Value))
                return Value.ToString();
            return "'" + SqlSafe(Value.ToString()) + "'";
        }

        private static bool IsNumericValue(object Value)
        {
            return Value is sbyte || Value is byte || Value is short || Value is ushort
                || Value is int || Value is uint || Value is long || Value is ulong
                || Value is float || Value is double || Value is decimal;
        }

        /// <summary>
        /// Gets a string version of the value.
        /// </summary>
        /// <param name="Value">an object to convert to a string</param>
        /// <returns>string representation</returns>
        public static string GetStringValue(object Value)
        {
            // Null and DateTime.MinValue both become an empty string; other dates are written as
            // yyyyMMdd with no separators.
            if (Value == null)
                return "";

            switch (Value.GetType().ToString())
            {
                case "System.DateTime":
                    DateTime temp = (DateTime)Value;
                    return temp > DateTime.MinValue ? temp.ToString("yyyyMMdd") : "";
                case "System.Double":
                    double temp2 = (double)Value;
                    // A zero double is written as "0.00"; other doubles use their default ToString
                    // form.
                    return temp2 == 0 ? "0.00" : temp2.ToString();
            }

            return Value.ToString();
        }

        /// <summary>
        /// Takes the properties and fields and returns a single string with strings surrounded by the
        /// FieldDelimiter and the strings seperated by the Separator character
        /// </summary>
        /// <param name="Separator">the character to seperate the fields with</param>
        /// <param name="FieldDelimiter">the character to put before AND after the field value</param>
        /// <param name="Properties">The values to put into the string</param>
        /// <returns>string representation of the put in values</returns>
        public static string PropertiesIntoString(char Separator, char FieldDelimiter, params object[] Properties)
        {
            string ret = "";
            // Each value is wrapped in the delimiter and followed by the separator, including the
            // last one: separator ',' and delimiter '"' with values 1 and "a" give "1","a", with a
            // trailing comma.
            for (int i = 0; i < Properties.Length; i++)
            ret += FieldDelimiter + GetStringValue(Properties[i]) + FieldDelimiter + Separator;
            return ret;
        }

        public static string SqlSafe(string Value)
        {
            // Doubling each single quote lets the text sit inside a quoted SQL literal, so it's
            // becomes it''s; no other characters are changed.
            Value = Value.Replace("'", "''");
            return Value;
        }

        public static DateTime? ParseNullableDateTime(string Input)
        {
            Input = ParseDate(Input);
            // ParseDate returns null for blank or "0" input and "" when the date could not be
            // parsed; both give an empty DateTime?.
            return Input == null || Input == "" ? new DateTime?() : Convert.ToDateTime(Input);
        }

        public static string ParseDate(string Input)
        {
            Input = ParseToNull(Input);
            if (Input != null)
            {
                // A nine-character value is read as one ignored leading character, then month, day
                // and a four-digit year, and rebuilt as YYYY/MM/DD; this branch has no catch, so a
                // bad value throws to the caller.
                if (Input.Length == 9)
                {
                    Input = string.Format("{0}/{1}/{2}", Input.Substring(5), Input.Substring(1, 2), Input.Substring(3, 2));
                    DateTime dt = Convert.ToDateTime(Input);
                    Input = dt.ToShortDateString();
                }
                else
                    if (Input.Length == 8)
                    {
                        // Eight characters are taken as YYYYMMDD; the parsed date comes back as
                        // the current culture's short date string, or "" if it is not a valid
                        // date.
                        Input = Input.Substring(0, 4) + "/" + Input.Substring(4, 2) + "/" + Input.Substring(6);
                        try
                        {
                            DateTime dt = Convert.ToDateTime(Input);
                            Input = dt.ToShortDateString();
                        }
                        catch
                        {
                            Input = "";
                        }
                    }
                    else
                        if ((Input.Length == 5) || (Input.Length == 4) || (Input.Length == 3))
                        {
                            // Three to five characters are read as a time: a five-character value
                            // loses its first character and a three-digit one gains a leading
                            // zero, so "930" becomes "09:30" and returns as a short time string.
                            if (Input.Length == 5)
                                Input = Input.Substring(1);
                            if (Input.Length == 3)
                                Input = "0" + Input;

                            Input = Input.Substring(0, 2) + ":" + Input.Substring(2);
                            try
                            {
                                DateTime dt = Convert.ToDateTime(Input);
                                Input = dt.ToShortTimeString();
                            }
                            catch
                            {
                                Input = "";
                            }
                        }
                        else
                            if (Input == "0")
                                Input = null;
                            else
                            {
                                // Any other length is split as four characters, two characters and
                                // the rest, and returned as the current culture's full
                                // date-and-time string, or "" on failure.
                                Input = Input.Substring(0, 4) + "/" + Input.Substring(4, 2) + "/" + Input.Substring(6);
                                try
                                {
                                    Input = Convert.ToDateTime(Input).ToString();
                                }
                                catch { Input = ""; }
                            }
            }
            return Input;
        }

        public static string ParseToNull(string Input)
        {
            // Input must not be null, since it is trimmed before testing; whitespace-only text
            // becomes null, as do the listed zero-filled forms, which are compared untrimmed.
            if (Input.Trim() == "" || Input == "00000" || Input == "0000/00/00" || (Input == "00000000") || (Input == "000000000"))
                Input = null;
            return Input;
        }
	}
}
