using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using PriraVik.Data.DataView;


namespace PriraVik.Data.Querying
{
  /// <summary>
  /// An operator
  /// 
  /// Users add a condition to a query to add context.  For example, you can add the condition,
  /// "until the end of the world" to a query.  These conditions consist of an operator that is
  /// followed by a value.  In this case, 'the end of the world" is the value of the condition.
  /// 
  /// These operators are supported by Sql Server
  /// </summary>
  [Serializable()]
  public class Operator
  {
    /// <summary>
    /// A value to replace '~' with when filling in the values for an operator
    /// </summary>
    public const string ReplacementString = "~";

    /// <summary>
    /// Default constructor for deserialization
    /// </summary>
    private Operator()
    {
    }

    
    /// <summary>
    /// Copy constructor
    /// </summary>
    /// <param name="Op">Operator to make a copy from</param>
    public Operator(Operator Op)
    {
		  // The copy shares the source's SupportedTypes array rather than cloning it, so both
		  // operators see the same Type[] instance.
		  this.SupportedTypes = Op.SupportedTypes;
      this.SqlString = Op.SqlString;
      this.DisplayName = Op.DisplayName;
    }

    /// <summary>
    /// Constructs an operator to use in queries
    /// </summary>
    /// <param name="DisplayName">DisplayName of the operator ("Less Than", "Contains", ect.)</param>
    /// <param name="SqlString">Corresponding Sql Server operator ( " LIKE ", " = ", ect.)</param>
    /// <param name="SupportedTypes">The types that this Operator works on</param>
    private Operator(string DisplayName, string SqlString, Type[] SupportedTypes)
    {
      // Only the static Operators table can call this constructor because it is private. Other
      // instances come from the copy constructor or from deserialization through the parameterless
      // constructor.
      this.SupportedTypes = SupportedTypes;
      this.DisplayName = DisplayName;
      this.SqlString = SqlString;
    }

    /// <summary>
    /// Determines whether this Operator is equal to another Object
    /// </summary>
    /// <param name="obj">Another object</param>
    /// <returns>true if this object is equal to the parameter</returns>
    public override bool Equals(object obj)
    {
      Operator c = obj as Operator;

      // Equality compares only SqlString and DisplayName; SupportedTypes plays no part. Two
      // operators with the same text but different type lists are therefore equal.
      return c != null && (SqlString.Equals(c.SqlString) && DisplayName.Equals(c.DisplayName));
    }

    /// <summary>
    /// Gets the hash code for this class.
    /// </summary>
    /// <returns>The hashcode for this class.</returns>
    public override int GetHashCode()
    {
      // The hash uses the same two fields Equals compares, so equal operators hash alike. For
      // example, "Less Than" with " < ~ " hashes the single string "Less Than < ~ ".
      return (DisplayName + SqlString).GetHashCode();
    }
    #region Properties
    /// <summary>
    /// Stores a list of database types that Operator supports
    /// </summary>
    public Type[] SupportedTypes { get; private set; }
    /// <summary>
    /// StringName for display
    /// </summary>
    public string DisplayName { get; private set; }
    /// <summary>
    /// The associated SQL string
    /// </summary>
    public string SqlString { get; private set; }
    #endregion

    #region Public Methods
    /// <summary>
    /// Gets the display string for this class.
    /// </summary>
    /// <returns>The display string for this class.</returns>
    public override string ToString()
    {
      return DisplayName;
    }
    /// <summary>
    /// Returns operators compatible with a certain column
    /// </summary>
    /// <param name="Column">Column to get operators for</param>
    /// <returns>All acceptable Operators for the column</returns>
    public static IList<Operator> OperatorsForColumn(DataViewColumn Column)
    {
      // Create a temporary operators list to return
      IList<Operator> returnOps = new List<Operator>();

      // A null column yields an empty list, never null.
      if (Column != null)
      {
        // Goes through all operators and locates acceptable ones that go for this column
        for (int i = 0; i < Operators.Length; i++)
          if (Operators[i].SupportedTypes.Contains(Column.ColumnType))
            returnOps.Add(Operators[i]);
      }

      // Return
      return returnOps;
    }
    #endregion

    /// <summary>
    /// All available operators
    /// </summary>
    public readonly static Operator[] Operators =
    {
            // Numeric Operators
            new Operator("Less Than", " < " + ReplacementString + " ", new Type[] { typeof(SqlDecimal), typeof(SqlDouble), typeof(SqlInt16), typeof(SqlInt32), typeof(SqlInt64), typeof(SqlMoney), typeof(SqlSingle) }),
            new Operator("More Than", " > " + ReplacementString + " ", new Type[] { typeof(SqlDecimal), typeof(SqlDouble), typeof(SqlInt16), typeof(SqlInt32), typeof(SqlInt64), typeof(SqlMoney), typeof(SqlSingle) }),
            new Operator("Less Than Or Equal To", " <= " + ReplacementString + " ", new Type[] { typeof(SqlDecimal), typeof(SqlDouble), typeof(SqlInt16), typeof(SqlInt32), typeof(SqlInt64), typeof(SqlMoney), typeof(SqlSingle) }),
            new Operator("More Than Or Equal To", " >= " + ReplacementString + " ", new Type[] { typeof(SqlDecimal), typeof(SqlDouble), typeof(SqlInt16), typeof(SqlInt32), typeof(SqlInt64), typeof(SqlMoney), typeof(SqlSingle) }),
            new Operator("Equal To", " = " + ReplacementString + " ", new Type[] { typeof(SqlDecimal), typeof(SqlDouble), typeof(SqlInt16), typeof(SqlInt32), typeof(SqlInt64), typeof(SqlMoney), typeof(SqlSingle) }),
            new Operator("NOT Equal To", " <> " + ReplacementString + " ", new Type[] { typeof(SqlDecimal), typeof(SqlDouble), typeof(SqlInt16), typeof(SqlInt32), typeof(SqlInt64), typeof(SqlMoney), typeof(SqlSingle) }),
            // String Operators
						new Operator("Starts With", " LIKE '" + ReplacementString + "%' ", new Type[] { typeof(SqlChars), typeof(SqlString) }),
						new Operator("Ends With", " LIKE '%" + ReplacementString + "' ", new Type[] { typeof(SqlChars), typeof(SqlString) }),
						new Operator("Contains", " LIKE '%" + ReplacementString + "%' ", new Type[] { typeof(SqlChars), typeof(SqlString) }),
						new Operator("Does Not Contain", " NOT LIKE '%" + ReplacementString + "%' ", new Type[] { typeof(SqlChars), typeof(SqlString) }),
						new Operator("Is", " LIKE '" + ReplacementString + "' ", new Type[] { typeof(SqlChars), typeof(SqlString) }),
            // Date Operators
						new Operator("Before", " < '" + ReplacementString + "' ", new Type[] { typeof(SqlDateTime) }),
            new Operator("After", " > '" + ReplacementString + "' ", new Type[] { typeof(SqlDateTime) }),
            new Operator("On", " = '" + ReplacementString + "' ", new Type[] { typeof(SqlDateTime) }),
            new Operator("Before Or On", " <= '" + ReplacementString + "' ", new Type[] { typeof(SqlDateTime) }),
            new Operator("After Or On", " >= '" + ReplacementString + "' ", new Type[] { typeof(SqlDateTime) }),
            // Select Box Operators
						new Operator("Is (Select Box)", " LIKE '" + ReplacementString + "' ", new Type[] { typeof(SqlChars), typeof(SqlString) }),
            new Operator("Equal To (Select Box)", " = " + ReplacementString + " ", new Type[] { typeof(SqlDecimal), typeof(SqlDouble), typeof(SqlInt16), typeof(SqlInt32), typeof(SqlInt64), typeof(SqlSingle) }),
            new Operator("On (Select Box)", " = '" + ReplacementString + "' ", new Type[] { typeof(SqlDateTime) }),
    };

    /// <summary>
    /// The "Less Than" operator
    /// </summary>
    public static readonly Operator LESS_THAN = Operators[0];
    /// <summary>
    /// The "Greater Than" operator
    /// </summary>
    public static readonly Operator GREATER_THAN = Operators[1];
    /// <summary>
    /// The "Less Than Or Equal To" operator
    /// </summary>
    public static readonly Operator LESS_THAN_OR_EQUAL_TO = Operators[2];
    /// <summary>
    /// The "Greater Than Or Equal To" operator
    /// </summary>
    public static readonly Operator GREATER_THAN_OR_EQUAL_TO = Operators[3];
    /// <summary>
    /// The "Equal To" operator
    /// </summary>
    public static readonly Operator EQUAL_TO = Operators[4];
    /// <summary>
    /// The "Not Equal To" operator
    /// </summary>
    public static readonly Operator NOT_EQUAL_TO = Operators[5];
    /// <summary>
    /// The "Starts With" operator
    /// </summary>
    public static readonly Operator STARTS_WITH = Operators[6];
    /// <summary>
    /// The "Ends With" operator
    /// </summary>
    public static readonly Operator ENDS_WITH = Operators[7];
    /// <summary>
    /// The "Contains" operator
    /// </summary>
    public static readonly Operator CONTAINS = Operators[8];
    /// <summary>
    /// The "Does Not Contain" operator
    /// </summary>
    public static readonly Operator DOES_NOT_CONTAIN = Operators[9];
    /// <summary>
    /// The "Is" operator
    /// </summary>
    public static readonly Operator IS_FOR_STR = Operators[10];
    /// <summary>
    /// The "Before" operator
    /// </summary>
    public static readonly Operator BEFORE = Operators[11];
    /// <summary>
    /// The "After" operator
    /// </summary>
    public static readonly Operator AFTER = Operators[12];
    /// <summary>
    /// The "On" operator
    /// </summary>
    public static readonly Operator ON = Operators[13];
    /// <summary>
    /// The "Before Or On" operator
    /// </summary>
    public static readonly Operator BEFORE_OR_ON = Operators[14];
    /// <summary>
    /// The "After Or On" operator
    /// </summary>
    public static readonly Operator AFTER_OR_ON = Operators[15];
		/// <summary>
		/// The "Is (Select Box)" operator
		/// </summary>
		public static readonly Operator IS_FOR_STR_SELECT_BOX = Operators[16];
		/// <summary>
		/// The "Equal To (Select Box)" operator
		/// </summary>
		public static readonly Operator EQUAL_TO_SELECT_BOX = Operators[17];
		/// <summary>
		/// The "On (Select Box)" operator
		/// </summary>
		public static readonly Operator ON_SELECT_BOX = Operators[18]; 

    /// <summary>
    /// Maps any Operator instance, such as a copy or a deserialized one, back to the shared entry
    /// in Operators. It returns the first entry in table order that matches, or null. A null p
    /// throws.
    /// </summary>
    public static Operator FindOperator(Operator p)
    {
        foreach (Operator op in Operator.Operators)
        {
            // Matching needs the same display name, the same SQL text and the same number of
            // supported types. It does not compare the types themselves.
            if (op.DisplayName.Equals(p.DisplayName) && op.SqlString.Equals(p.SqlString) && op.SupportedTypes.Length == p.SupportedTypes.Length)
            {
                return op;
            }
        }
        return null;
    }

    /// <summary>
    /// Same lookup as above, taking the three compared values directly so no Operator instance is
    /// needed.
    /// </summary>
    public static Operator FindOperator(string displayName, string sqlString, int supportTypesLength)
    {
        foreach (Operator op in Operator.Operators)
        {
            if (op.DisplayName.Equals(displayName) && op.SqlString.Equals(sqlString) && op.SupportedTypes.Length == supportTypesLength)
            {
                return op;
            }
        }
        return null;
    }
   
  }
}
