using System;
using System.Collections.Generic;
using System.Text;
using PriraVik.Data.DataView;
using PriraVik.Data.Database;
using PriraVik.Data.Querying;
using System.Data;
using System.Linq;

namespace PriraVik.Data.Reporting
{
  /// <summary>
  /// Contains columns and subsentences
  /// </summary>
  [Serializable()]
  public class QueryGroup
  {
    /// <summary>
    /// SubSentences begin a recursive inside the SQL query
    /// </summary>
    public IList<QueryGroup> SubGroups {
      get;
      set;
    }
    /// <summary>
    /// Contains a list of query parameters in this group
    /// </summary>
    public IList<QueryParameter> Parameters {
      get;
      set;
    }
    /// <summary>
    /// The operator to join this sentence with the previous one
    /// </summary>
    public JoinOp JoinOp {
      get;
      set;
    }

    /// <summary>
    /// Get all the parameters from this list and the subsentences
    /// </summary>
    public IList<QueryParameter> AllParameters
    {
      get
			{
				List<QueryParameter> returnList = new List<QueryParameter>();
				// Parameters from subgroups come first, depth-first, and this group's own
				// parameters follow. SubGroups and Parameters must not be null.
				foreach (QueryGroup Sentence in SubGroups)
					returnList.AddRange(Sentence.AllParameters);
				returnList.AddRange(Parameters);
					return returnList;
      }
    }

    /// <summary>
    /// Get all selected parameters for a specific table.
    /// </summary>
    public IList<QueryParameter> AllParametersForTable(DataViewTable table)
    {
      List<QueryParameter> returnList = new List<QueryParameter>();
      foreach(QueryGroup Sentence in SubGroups)
      {
        returnList.AddRange(Sentence.AllParametersForTable(table));
      }
      foreach (QueryParameter qp in Parameters)
      {
        // This compares by reference, so a column from an equal but different DataViewTable
        // instance does not match. A parameter with a null Column throws.
        if (ReferenceEquals(qp.Column.ParentTable, table))
        {
          returnList.Add(qp);
        }
      }
      return returnList;
    }

    /// <summary>
    /// Default constructor
    /// </summary>
    public QueryGroup()
    {
      SubGroups = new List<QueryGroup>();
      Parameters = new List<QueryParameter>();
    }

    /// <summary>
    /// Copy constructor
    /// </summary>
    /// <param name="QueryGroupToCopy">QueryGroup to copy</param>
    public QueryGroup(QueryGroup QueryGroupToCopy) : this()
    {
      // Parameters and subgroups are copied recursively. Each copied parameter still shares its
      // Column and Op with the original.
      foreach (QueryParameter qp in QueryGroupToCopy.Parameters)
        this.Parameters.Add(new QueryParameter(qp));
      foreach (QueryGroup qg in QueryGroupToCopy.SubGroups)
        this.SubGroups.Add(new QueryGroup(qg));
      this.JoinOp = QueryGroupToCopy.JoinOp;
    }

    /// <summary>
    /// Writes out the equivalent SQL statement
    /// </summary>
    /// <returns>An SQL String</returns>
    public string ToSqlString()
    {
      StringBuilder sb = new StringBuilder();

      sb.Append(" ( ");
      foreach (QueryParameter qp in Parameters)
      {
        // A connective goes before every parameter whose JoinOp is AND or OR, the first one
        // included. Any other JoinOp value writes nothing.
        if (qp.JoinOp.Equals(PriraVik.Data.Reporting.JoinOp.AND))
        {
          sb.Append(" AND ");
        }
        else if (qp.JoinOp.Equals(PriraVik.Data.Reporting.JoinOp.OR))
        {
          sb.Append(" OR ");
        }
        sb.Append(qp.ToSqlString());
      }
      
      foreach (QueryGroup qg in SubGroups)
      {
        // SubGroups have SubGroups or Parentgroups check whether parentgroups parameters exist
        if (sb.Length > 3)
        {
          if (qg.JoinOp.Equals(PriraVik.Data.Reporting.JoinOp.AND))
          {
            sb.Append(" AND ");
          }
          else if (qg.JoinOp.Equals(PriraVik.Data.Reporting.JoinOp.OR))
          {
            sb.Append(" OR ");
          } 
        }
        // The nested call adds its own brackets. A group with parameter a and an AND subgroup
        // holding b comes out as " (  a  AND   ( b )  ) ".
        sb.Append(" " + qg.ToSqlString());
      }
      sb.Append(" ) ");
      return sb.ToString();
    }

    /// <summary>
    /// Returns a new group tree keeping only parameters whose column shares at least one bit with
    /// flag. A flag of 0 keeps every parameter. For example, a column flagged 1|2 passes flag 2
    /// because (3 &amp; 2) = 2. Kept parameters are the same instances, not copies. Subgroups are
    /// filtered recursively and are kept even when they end up empty.
    /// </summary>
    public QueryGroup FilterFieldsOnCompanyFlag(ColumnCompanyFlag flag)
    {
      QueryGroup qg = new QueryGroup();

      qg.JoinOp = this.JoinOp;
      qg.Parameters = new List<QueryParameter>();

      foreach (QueryParameter qp in Parameters)
      {
        if ((qp.Column.CompanyFlag & flag) > 0 || flag == 0)
        {
          qg.Parameters.Add(qp);
        }
      }

      qg.SubGroups = new List<QueryGroup>();

      foreach (QueryGroup sub in SubGroups)
      {
        qg.SubGroups.Add(sub.FilterFieldsOnCompanyFlag(flag));
      }

      return qg;
    }
  }

  /// <summary>
  /// Contains a condition to be filled
  /// 
  /// Users add parameters to sentences to set conditions on the SQL query
  /// </summary>
  [Serializable()]
  public class QueryParameter
  {
    /// <summary>
    /// Default Constructor
    /// </summary>
    public QueryParameter()
    {
    }

    /// <summary>
    /// Copy constructor
    /// </summary>
    /// <param name="QueryParameterToCopy">A QueryParameter to copy</param>
    public QueryParameter(QueryParameter QueryParameterToCopy)
    {
      this.Op = QueryParameterToCopy.Op;
      // Value is duplicated through Copy(), and a null stays null. DontUseDefaultValues is not
      // carried over, so it starts false on the copy.
      this.Value = QueryParameterToCopy.Value == null ? null : QueryParameterToCopy.Value.Copy();
      this.LateInput = QueryParameterToCopy.LateInput;
      this.Column = QueryParameterToCopy.Column;
      this.JoinOp = QueryParameterToCopy.JoinOp;
      this.DisplayLabel = QueryParameterToCopy.DisplayLabel;
    }

    /// <summary>
    /// Constructs a Query Parameter from a column and operator
    /// </summary>
    /// <param name="InitColumn">Column to use in the parameter</param>
    /// <param name="InitOperator">What operator will this parameter use</param>
    public QueryParameter(DataViewColumn InitColumn, Operator InitOperator)
    {
      this.Column = InitColumn;
      this.Op = InitOperator;
    }
    /// <summary>
    /// Constructs a Query Parameter from a column operator and Value
    /// </summary>
    /// <param name="InitColumn">Column to use in the parameter</param>
    /// <param name="InitOperator">What operator will this parameter use</param>
    /// <param name="InitValue">Accompanying value</param>
    public QueryParameter(DataViewColumn InitColumn, Operator InitOperator, ISqlValue InitValue) : this(InitColumn, InitOperator)
    {
      this.Value = InitValue;
    }
    /// <summary>
    /// Constructs a Query Parameter from a column operator and Value
    /// </summary>
    /// <param name="InitColumn">Column to use in the parameter</param>
    /// <param name="InitOperator">What operator will this parameter use</param>
    /// <param name="InitValue">Accompanying value</param>
    /// <param name="InitLateInput">True to allow the user to edit this parameter</param>
    public QueryParameter(DataViewColumn InitColumn, Operator InitOperator, ISqlValue InitValue, bool InitLateInput) : this(InitColumn, InitOperator, InitValue)
    {
      this.LateInput = InitLateInput;
    }

    /// <summary>
    /// Gets or sets the column from here the foreign key should be chosen
    /// </summary>
    public DataViewColumn Column {
      get;
      set;
    }
    /// <summary>
    /// The operator
    /// </summary>
    public Operator Op
    {
      get;
      set;
    }
    /// <summary>
    /// The value
    /// </summary>
    public ISqlValue Value
    {
      get;
      set;
    }

    /// <summary>
    /// Allow a user to specify the value parameter
    /// </summary>
    public bool LateInput
    {
      get;
      set;
    }
    /// <summary>
    /// DontUseDefaultValues
    /// </summary>
    public bool DontUseDefaultValues
    {
      get;
      set;
    }
    /// <summary>
    /// Gets or sets the DisplayLabel
    /// </summary>
    public string DisplayLabel
    {
      get {
        // An explicit label wins. Otherwise the label is built from the column and operator names,
        // with a trailing space. A column "Weight" with "Less Than" gives "Weight Less Than ".
        // With no column the label is "".
        if (String.IsNullOrEmpty(this.displayLabel))
        {
          if (Column == null)
            return "";
          if (Op == null)
            return String.Format("{0} ", Column.DisplayName); 
          else
            return String.Format("{0} {1} ", Column.DisplayName, Op.DisplayName); 
        }
        return this.displayLabel;
      }
      set { this.displayLabel = value; }
    }
    
    /// <summary>
    /// Describes the operator with the previous parameter
    /// </summary>
    public JoinOp JoinOp { get; set; }

    /// <summary>
    /// Converts the parameter to an SQL string
    /// </summary>
    /// <returns>A string</returns>
    public string ToSqlString()
    {
        // Every '~' in the operator's SQL is replaced by the value's SQL text. If that text were
        // 42, "Weight" with " < ~ " would give "<table>.<column>  < 42 ". Column, its ParentTable,
        // Op and Value must all be non-null.
        return Column.ParentTable.SqlName + "." + Column.SqlName + " " + Op.SqlString.Replace(Operator.ReplacementString, this.Value.ToSqlString());
    }

    private string displayLabel;
  }

  /// <summary>
  /// A working copy of ReportBluePrint that is subject to editing
  /// </summary>
  [Serializable()]
  public class Report
  {
    public const string FBO_EXPRESSGROUND_COMPANY_FLAG_STRING = "FBO PriraVik Express & PriraVik Ground";
    public const string FBO_SMARTPOST_COMPANY_FLAG_STRING = "FBO PriraVik SmartPost";
    public const string FBO_COMPANY_FLAG_STRING = "FBO PriraVik Express, PriraVik Ground & PriraVik SmartPost";
    public const string EDI_EXPRESSGROUND_COMPANY_FLAG_STRING = "EDI PriraVik Express & PriraVik Ground";
    public const string EDI_SMARTPOST_COMPANY_FLAG_STRING = "EDI PriraVik Express, PriraVik Ground & PriraVik SmartPost";
    public const string ALL_COMPANY_FLAG_STRING = "All Data Types";

    SummaryCreator _summaryCreator = null;

    /// <summary>
    /// Gets or sets the summary creator for this report
    /// </summary>
    public SummaryCreator SummaryCreator
    {
      get { return _summaryCreator; }
      set { _summaryCreator = value; }
    }

    /// <summary>
    /// Internal, so code outside this assembly obtains reports through ReportBluePrint.CreateReport
    /// or the copy constructor. Both lists start empty, never null.
    /// </summary>
    internal Report()
    {
      DisplayFields = new List<DisplayField>();
      Sentences = new List<QueryGroup>();
    }

    /// <summary>
    /// Copy constructor
    /// </summary>
    /// <param name="other">The report to copy</param>
    public Report(Report other)
    {
      // BluePrint is shared, while DisplayFields and Sentences are copied item by item. Locked,
      // Connection, SummaryCreator, SKIP and TOTALROWS are not carried over.
      BluePrint = other.BluePrint;
      CompanyFlag = other.CompanyFlag;
      DisplayFields = new List<DisplayField>();
      foreach (DisplayField df in other.DisplayFields)
        DisplayFields.Add(new DisplayField(df));
      DisplayName = other.DisplayName;
      Sentences = new List<QueryGroup>();
      foreach (QueryGroup qg in other.Sentences)
        Sentences.Add(new QueryGroup(qg));
      Expanded = other.Expanded;
      MAXRECORDS = other.MAXRECORDS;
    }

    /// <summary>
    /// A true or false indicating whether this report is locked
    /// </summary>
    public bool Locked { get; set;}

    /// <summary>
    /// Gets or sets the ReportBluePrint used to create this report
    /// </summary>
    public ReportBluePrint BluePrint { get; set; }

    /// <summary>
    /// Gets or sets the connection to the database to use
    /// </summary>
    public Connection Connection { get; set; }

    /// <summary>
    /// Gets or sets the report's display name
    /// </summary>
    public string DisplayName
    {
      set;
      get;
    }

    /// <summary>
    /// Gets the description of the blueprint
    /// </summary>
    public string Description
    {
      get
      {
        // This reads through BluePrint and throws while BluePrint is null. ShortDescription and
        // DataView do the same.
        return BluePrint.Description;
      }
    }
    /// <summary>
    /// Gets the short description of the blueprint
    /// </summary>
    public string ShortDescription
    {
      get
      {
        return BluePrint.ShortDescription;
      }
    }
    /// <summary>
    /// Gets the DataView of the blueprint; setting it has no effect
    /// </summary>
    public IDataView DataView
    {
      set { ; }
      get { return BluePrint.DataView; }
    }
    /// <summary>
    /// Gets or sets List of DisplayFields which define the organization of the report
    /// 
    /// The first DisplayField in the list is the topmost in the groupings.
    /// While the last DisplayField is the most specific grouping.
    /// No other DisplayField's are allowed to have the same field on another level of the report.
    /// 
    /// Each DisplayField can be ordered or grouped by.  In this way they define the way that
    /// parts of the report are organized.
    /// </summary>
    public List<DisplayField> DisplayFields
    {
      get;
      set;
    }

    public List<DisplayField> GroupFields
    {
      get
      {
        // Only fields with a grouping are kept, ordered by GroupOrder. List.Sort is not stable, so
        // fields with equal GroupOrder may come out in any order.
        List<DisplayField> groups = DisplayFields.FindAll(df => df.Group != SortTypes.NONE);

        groups.Sort((a, b) => a.GroupOrder.CompareTo(b.GroupOrder));

        return groups;
      }
    }

    public List<QueryGroup> Sentences
    {
      get;
      set;
    }

    public List<QueryParameter> BlankParameters
    {
      get
      {
        List<QueryParameter> result = new List<QueryParameter>();
        // Collects the parameters marked LateInput, in the order AllParameters yields them, across
        // every sentence.
        foreach (QueryGroup sentence in Sentences)
        {
          foreach (QueryParameter param in sentence.AllParameters)
          {
            if (param.LateInput == true)
            {
              result.Add(param);
            }
          }
        }
        return result;
      }
    }

    /// <summary>
    /// Describes the ReportType of this report so @command may be altered
    /// </summary>
    public ColumnCompanyFlag CompanyFlag
    {
      get;
      set;
    }

    public string CompanyFlagString
    {
      get
      {
        string cfString = "";
        // Only exact matches are named. Any other flag value, including 0 or a combination not
        // listed here, gives "".
        if (this.CompanyFlag == ColumnCompanyFlag.FBO_EXPRESSGROUND)
          cfString = FBO_EXPRESSGROUND_COMPANY_FLAG_STRING;
        else if (this.CompanyFlag == ColumnCompanyFlag.FBO_SMARTPOST)
          cfString = FBO_SMARTPOST_COMPANY_FLAG_STRING;
        else if (this.CompanyFlag == ColumnCompanyFlag.FBO)
          cfString = FBO_COMPANY_FLAG_STRING;
        else if (this.CompanyFlag == ColumnCompanyFlag.EDI_EXPRESSGROUND)
          cfString = EDI_EXPRESSGROUND_COMPANY_FLAG_STRING;
        else if (this.CompanyFlag == ColumnCompanyFlag.EDI_SMARTPOST)
          cfString = EDI_SMARTPOST_COMPANY_FLAG_STRING;
        else if (this.CompanyFlag == ColumnCompanyFlag.ALL)
          cfString = ALL_COMPANY_FLAG_STRING;

        return cfString;
      }
    }

    /// <summary>
    /// Get's or sets the start record for current reports
    /// </summary>
    public int SKIP
    {
      get;
      set;
    }

    /// <summary>
    /// Get's or sets the maximum records to display in current report
    /// </summary>
    public int MAXRECORDS
    {
      get;
      set;
    }

    /// <summary>
    /// Get's or sets the total possible rows to display
    /// </summary>
    public int TOTALROWS
    {
      get;
      set;
    }

    /// <summary>
    /// Run the report's query and give the results
    /// </summary>
    /// <returns>The results of the query</returns>
    public DataTable RunReport(Connection Connection)
    {
      DataTable queryResult = null;

      try
      {
        // The Connection parameter is used here, not the Connection property. Any exception is
        // swallowed and an empty DataTable is returned, so a failed run looks like a run with no
        // rows.
        queryResult = DataView.RunReport(this, Connection);
      }
      catch
      {
        if(queryResult == null)
        {
          queryResult = new DataTable();
        }
      }
      return queryResult;
    }

    public int RunCount(Connection conn)
    {
      // Unlike RunReport and RunTotals, exceptions from the count query reach the caller.
      return this.DataView.RunCountForReport(this, conn);
    }

    public void RunTotals(Connection conn, out List<List<string[]>> groupings, out List<List<float[]>> results, out List<string> summedFieldsOrder)
    {
      try
      {
        // If the grouping query throws, all three outputs are set to null instead of being partly
        // filled.
        this.DataView.RunGroupingQuery(this, conn, out groupings, out results, out summedFieldsOrder);
      }
      catch
      {
        groupings = null;
        results = null;
        summedFieldsOrder = null;
      }
    }

    /// <summary>
    /// Expanded afects weather the report is expanded in the report explorer
    /// </summary>
    public bool Expanded { get; set; }

    /// <summary>
    /// Builds a report restricted to fields and parameters that match this report's CompanyFlag,
    /// where a flag of 0 keeps everything. Kept DisplayFields are shared instances, not copies.
    /// SummaryCreator, SKIP and TOTALROWS are not carried over.
    /// </summary>
    public Report FilterFieldsOnCompanyFlag()
    {
      Report r = new Report();

      r.BluePrint = this.BluePrint;
      r.CompanyFlag = this.CompanyFlag;
      r.Connection = this.Connection;
      r.CompanyFlag = this.CompanyFlag;
      r.DisplayFields = new List<DisplayField>();

      foreach (DisplayField df in DisplayFields)
      {
        // A display field with a null Column throws here.
        if ((df.Column.CompanyFlag & this.CompanyFlag) > 0 
          || this.CompanyFlag == 0
          )
        {
          r.DisplayFields.Add(df);
        }
      }

      r.DisplayName = this.DisplayName;
      r.Locked = this.Locked;
      r.Sentences = new List<QueryGroup>();

      foreach (QueryGroup qg in Sentences)
        r.Sentences.Add(qg.FilterFieldsOnCompanyFlag(this.CompanyFlag));

      r.Expanded = Expanded;
      r.MAXRECORDS = MAXRECORDS;

      return r;
    }
  }

  /// <summary>
  /// A set of instructions for building a user editable report
  /// </summary>
  [Serializable()]
  public class ReportBluePrint
  {
    /// <summary>
    /// Default Constructor
    /// </summary>
    public ReportBluePrint() : this("New Report")
    {
    }

    /// <summary>
    /// Constructs a ReportBluePrint with a DisplayName
    /// </summary>
    /// <param name="DisplayName">A DisplayName for this Report</param>
    public ReportBluePrint(string DisplayName) : this(DisplayName, DataViewLister.GetDataViewByDisplayName("Shipment Data"))
    {
    }

    /// <summary>
    /// Constructs a ReportBluePrint with a DisplayName and DataView
    /// </summary>
    /// <param name="DisplayName"></param>
    /// <param name="DataView">The DataView that this ReportBluePrint will be based on.</param>
    public ReportBluePrint(string DisplayName, IDataView DataView)
    {
      // With the shorter constructors, DataView is whatever the lookup of "Shipment Data"
      // returned.
      this.DisplayName = DisplayName;
      this.DataView = DataView;
      DisplayFields = new List<DisplayField>();
      Sentences = new List<QueryGroup>();
      SavedReports = new List<Report> ();
    }

    /// <summary>
    /// Constructs a ReportBluePrint with a DisplayName and DisplayFieldRepresentation
    /// </summary>
    /// <param name="DisplayName">A DisplayName for this ReportBluePrint</param>
    /// <param name="DisplayFieldRepresentation">A string representing a DisplayField</param>
    public ReportBluePrint(string DisplayName, IDataView DataView, string DisplayFieldRepresentation) : this(DisplayName, DataView)
    {
      // This runs after the chained constructor has created DisplayFields and set DataView, and
      // the parser needs both.
      DisplayFieldsRepresentationToDisplayFields(DisplayFieldRepresentation);
    }

    /// <summary>
    /// Copy constructor
    /// </summary>
    /// <param name="ReportBluePrint">ReportBluePrint to copy</param>
    public ReportBluePrint(ReportBluePrint ReportBluePrint)
    {
      this.DisplayName = ReportBluePrint.DisplayName;
      this.Description = ReportBluePrint.Description;
      this.ShortDescription = ReportBluePrint.ShortDescription;
      this.ExpandGroups = ReportBluePrint.ExpandGroups;
      this.ExpandRecords = ReportBluePrint.ExpandRecords;
      // Saved reports are not copied, so the copy starts with none. Locked, Expanded and
      // TotalDisplayType are left at their defaults, and DataView is shared.
      this.SavedReports = new List<Report>();

      // Copy the sentences
      this.Sentences = new List<QueryGroup>();
      foreach (QueryGroup querySentence in ReportBluePrint.Sentences)
        this.Sentences.Add(new QueryGroup(querySentence));

      this.DataView = ReportBluePrint.DataView;

      this.DisplayFields = new List<DisplayField>();
      foreach (DisplayField displayField in ReportBluePrint.DisplayFields)
        this.DisplayFields.Add(new DisplayField(displayField));
    }

    /// <summary>
    /// Parses a display field string and creates DisplayField's to match the string representation
    /// </summary>
    /// <param name="Representation">A string similar to this "[TABLENAME].[DISPLAYNAME]-[OPTIONS][,]" where,
    /// 
    /// [TABLENAME] - The display name or name of a database table
    /// [DISPLAYNAME] - The display name of a DataViewColumn
    /// [OPTIONS] - +, >, <, G [Optional]:
    ///             + - The DisplayField will be summed
    ///             > - The DisplayField will be ordered descending
    ///             < - The DisplayField will be ordered ascending
    ///             g or G - The display field will be grouped
    ///             [Options can be combined in any order.]
    /// [,] Comma between entries (names may contain spaces).
    /// </param>
    private void DisplayFieldsRepresentationToDisplayFields(string Representation)
    {
      // Regular expressions for substituting
      System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex(@"\s*(?<TableName>[^.,]+)\.(?<DisplayName>[^,]+?)(?:-(?<Options>[+G<>]*))?\s*(?:,|$)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
      // Gets matches in the string
      System.Text.RegularExpressions.MatchCollection matchCollection = rgx.Matches(Representation);

      // For creating SortOrder and GroupOrder
      int SortingOrder = 0, GroupOrder = 0, DisplayOrder=0;
      
      // In the set of matches
      foreach (System.Text.RegularExpressions.Match match in matchCollection)
      {
        // Check if the match is a success
        if (match.Success)
        {
          // Each match is one comma-separated entry. For example, "Orders.Weight-G+<, Orders.Date"
          // gives table "Orders", name "Weight", options "G+<", and then "Orders", "Date" with no
          // options. An unknown option letter does not match the options part, so it stays in the
          // display name.
          Console.WriteLine("TableName: " + match.Groups["TableName"].Value);
          Console.WriteLine("DisplayName: " + match.Groups["DisplayName"].Value);
          Console.WriteLine("Options: " + match.Groups["Options"].Value);

          // Get the table and display names
          string tableName = match.Groups["TableName"].Value,
                 displayName = match.Groups["DisplayName"].Value,
                 options = match.Groups["Options"].Value;

          // create new column
          DataViewColumn column = null;

          // find the DataViewColumn that it represents
          try
          {
            column = this.DataView.GetColumnByDisplayName(tableName, displayName);
          }
          catch
          {
            // An entry whose column cannot be resolved is skipped with no error. No order counter
            // advances for it.
            continue;
          }

          // create a new DisplayField
          DisplayField displayField = new DisplayField(column);
          // DisplayOrder counts only accepted fields, so the numbers stay contiguous from 0.
          displayField.DisplayOrder = DisplayOrder++;
          // parse the options
          if (options.Contains('G') | options.Contains('g'))
          {
            // Grouping is always ascending. GroupOrder follows the order in which the grouped
            // fields appear in the string.
            displayField.Group = SortTypes.ASC;
            displayField.GroupOrder = GroupOrder;
            GroupOrder++;
          }
          if (options.Contains('+'))
          {
            displayField.Sum = true;
          }
          // When both '<' and '>' are given, '<' wins. SortOrder counts only sorted fields:
          // "T.a-<, T.b, T.c->" gives a 0 ASC, b NONE and c 1 DSC.
          if (options.Contains('<'))
          {
            displayField.SortOrder = SortingOrder;
            displayField.SortType = SortTypes.ASC;
            SortingOrder++;
          }
          else if (options.Contains('>'))
          {
            displayField.SortOrder = SortingOrder;
            displayField.SortType = SortTypes.DSC;
            SortingOrder++;
          }
          else
          {
            displayField.SortType = SortTypes.NONE;
          }

          // Add the new DisplayField to the DisplayFields list
          DisplayFields.Add(displayField);
        }
      }
    }

    /// <summary>
    /// The display name for the report
    /// </summary>
    public string DisplayName
    {
      get;
      set;
    }

    /// <summary>
    /// Expanded affect whether the ReportBluePrint is expanded in the report explorer 
    /// </summary>
    public bool Expanded
    {
      get;
      set; 
    }

    //Description that apears when running the blueprint
    public String Description
    {
      get;
      set;  
    }

    //Short Description for when user is right-clicking for new window
    public String ShortDescription
    {
      get;
      set;  
    }

    /// <summary>
    /// Gets or sets whether groups should be expanded
    /// </summary>
    public bool ExpandGroups
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets whether records should be expanded
    /// </summary>
    public bool ExpandRecords
    {
      get;
      set;
    }
    
    /// <summary>
    /// Gets or sets the total display type
    /// </summary>
    public TotalDisplayType TotalDisplayType
    {
        get;
        set;
    }

    /// <summary>
    /// The DataView that this ReportBluePrint uses.  Sort of a database if you think about it.
    /// </summary>
    public virtual IDataView DataView
    {
      get;
      set;
    }

    /// <summary>
    /// List of DisplayFields which define the organization of the report
    /// 
    /// The first DisplayField in the list is the topmost in the groupings.
    /// While the last DisplayField is the most specific grouping.
    /// No other DisplayField's are allowed to have the same field on another level of the report.
    /// 
    /// Each DisplayField can be ordered or grouped by.  In this way they define the way that
    /// parts of the report are organized.
    /// </summary>
    public List<DisplayField> DisplayFields
    {
      get;
      set;
    }

   /// <summary>
    /// The sentences used to contruble the AssociatedReport's Sql Query string
    /// </summary>
    public List<QueryGroup> Sentences
    {
      get;
      set;
    }

    public List<Report> SavedReports
    {
      get;
      set;
    }

    /// <summary>
    /// Returns true when the user is not allowed to edit or delete this report
    /// </summary>
    public bool Locked
    {
      get;
      set;
    }

    /// <summary>
    /// Creates a Report from ourself
    /// </summary>
    /// <returns>A usable report initialized with our values</returns>
    public Report CreateReport()
    {
      // The report keeps a reference to this blueprint, so its Description and DataView follow
      // later changes here. Report.Expanded is taken from ExpandGroups, not from Expanded.
      Report result = new Report()
      {
        BluePrint = this,
        DisplayName = this.DisplayName,
        Expanded = this.ExpandGroups
      };
      
      // These two names, compared case-insensitively, force the FBO_SMARTPOST flag. Every other
      // report keeps the default flag. A null DisplayName throws here.
      if (result.DisplayName.ToUpper().Equals("SMARTPOST PACKAGE DETAIL REPORT") 
        || result.DisplayName.ToUpper().Equals("SMARTPOST BILLING GROUP ID DETAIL REPORT"))
          result.CompanyFlag = ColumnCompanyFlag.FBO_SMARTPOST;

      // Display fields and sentences are copied, so editing the report leaves the blueprint
      // unchanged. Sentences are appended to the list Report() created.
      result.DisplayFields = new List<DisplayField>();
      foreach (DisplayField df in DisplayFields)
        result.DisplayFields.Add(new DisplayField(df));
      foreach (QueryGroup qg in Sentences)
        result.Sentences.Add(new QueryGroup(qg));
      return result;
    }
  }

  /// <summary>
  /// A group of ReportBluePrints.  Used for the business logic layer.
  /// </summary>
  [Serializable()]
  public class ReportGroup
  {
    public bool Locked
    {
      get;
      set;
    }

    /// <summary>
    /// Sets the lock on this group, its blueprints, their saved reports and, recursively, every
    /// nested group. The group tree must not contain cycles.
    /// </summary>
    private static void ChangeReportsLock(ReportGroup rg, bool locked)
    {
      rg.Locked = locked;
      foreach(ReportBluePrint brp in rg.ReportBluePrints)
      {
        brp.Locked = locked;
        foreach(Report rpt in brp.SavedReports)
        {
          rpt.Locked = locked;
        }
      }
      foreach(ReportGroup grp in rg.ReportGroups)
      {
        ChangeReportsLock(grp, locked);
      }
    }
    /// <summary>
    /// Gets or sets the DisplayName for the ReportGroup.
    /// </summary>
    public string DisplayName
    {
      get;
      set;
    }
    
    /// <summary>
    /// Gets or sets the tooltip description for the ReportGroup.
    /// </summary>
    public string ToolTipDescription
    {
      get;
      set;
    }

    /// <summary>
    /// Returns true or false to affect whether the ReportGroup is Expanded in the report explorer
    /// </summary>
    public bool Expanded
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets a list of ReportGroups
    /// </summary>
    public IList<ReportGroup> ReportGroups
    {
      get
      {
        return this.reportGroups;
      }
      set
      {
        this.reportGroups = value;
      }
    }

    /// <summary>
    /// Gets or sets a list of ReportBluePrints
    /// </summary>
    public IList<ReportBluePrint> ReportBluePrints
    {
      get
      {
        return this.reports;
      }
      set
      {
        this.reports = value;
      }
    }

    /// <summary>
    /// Returns all ReportBluePrints in the ReportGroup and ReportGroups
    /// </summary>
    public IList<ReportBluePrint> AllReportBluePrints
    {
      get
      {
        IList<ReportBluePrint> retReports = new List<ReportBluePrint>();

        // This group's own blueprints come first, then nested ones depth-first. A blueprint held
        // by two groups is listed twice.
        foreach (ReportBluePrint report in ReportBluePrints)
          retReports.Add(report);

        foreach (ReportGroup group in ReportGroups)
        {
          foreach (ReportBluePrint report in group.AllReportBluePrints)
            retReports.Add(report);
        }

        return retReports;
      }
    }

    /// <summary>
    /// Default Constructor
    /// </summary>
    public ReportGroup() : this("New Folder")
    {
    }
    /// <summary>
    /// Field initializers run before any constructor body, so both lists exist even when built
    /// through this("New Folder").
    /// </summary>
    private IList<ReportGroup> reportGroups = new List<ReportGroup>();
    private IList<ReportBluePrint> reports = new List<ReportBluePrint>();
    /// <summary>
    /// Constructs a ReportGroup with a specific display name
    /// </summary>
    /// <param name="DisplayName">The display name of the ReportGroup</param>
    public ReportGroup(string DisplayName)
    {
      this.DisplayName = DisplayName;
    }

    /// <summary>
    /// Determines if a group is in the ReportGroup or in an inner ReportGroup
    /// </summary>
    /// <param name="group">A group to search for.</param>
    /// <returns>True if it exists in this ReportGroup</returns>
    public bool Contains(ReportGroup group)
    {
      // This compares by reference. Direct children are checked before recursing, and a group does
      // not count as containing itself.
      foreach (ReportGroup g in ReportGroups)
      {
        if (g == group)
        {
          return true;
        }
      }
      bool result = false;
      foreach (ReportGroup g in ReportGroups)
      {
        if (g.Contains(group))
        {
          result = true;
          break;
        }
      }
      return result;
    }

    /// <summary>
    /// Determines if a ReportBluePrint is in the ReportGroup or in an inner ReportGroup
    /// </summary>
    /// <param name="bluePrint">A ReportBluePrint to search for.</param>
    /// <returns>True if the ReportBluePrint is in this ReportGroup</returns>
    public bool Contains(ReportBluePrint bluePrint)
    {
      foreach (ReportBluePrint r in ReportBluePrints)
      {
        if (r == bluePrint)
        {
          return true;
        }
      }
      bool result = false;
      foreach (ReportGroup g in ReportGroups)
      {
        if (g.Contains(bluePrint))
        {
          result = true;
          break;
        }
      }
      return result;
    }

    /// <summary>
    /// Determines if a Report is in the ReportGroup or in an inner ReportGroup.
    /// </summary>
    /// <param name="report">A Report to search for.</param>
    /// <returns>True if the Report is in this ReportGroup</returns>
    public bool Contains(Report report)
    {
      foreach (ReportBluePrint r in ReportBluePrints)
      {
        // Report does not override Equals, so List.Contains finds only this exact instance.
        if (r.SavedReports.Contains(report))
        {
          return true;
        }
      }
      bool result = false;
      foreach (ReportGroup g in ReportGroups)
      {
        if (g.Contains(report))
        {
          result = true;
          break;
        }
      }
      return result;
    }

    /// <summary>
    /// Finds a ReportBluePrint that has a certain display name.
    /// </summary>
    /// <param name="rbpDisplayName">The display name.</param>
    /// <returns>The report with the requested display name</returns>
    public ReportBluePrint FindReportBluePrint (string rbpDisplayName)
    {
      foreach (ReportBluePrint rbp in ReportBluePrints)
      {
        // This uses an ordinal, case-sensitive comparison. The first match wins, with this group's
        // blueprints checked before nested groups.
        if (rbp.DisplayName == rbpDisplayName)
        {
          return rbp;
        }
      }
      foreach (ReportGroup rg in ReportGroups)
      {
        ReportBluePrint rbp
            = rg.FindReportBluePrint (rbpDisplayName);
        if (rbp != null)
        {
          return rbp;
        }
      }
      return null;
    }
  }
}
