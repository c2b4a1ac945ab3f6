/*
 * Rebuilds a ReportGroup tree from a stream that is either a keyed text file or an older binary
 * object graph. Load peeks at the first line: a header naming type ReportGroup and version 1.0
 * sends the reader through the Read_*_1_0 methods, and a stream with no header marker goes to
 * binary deserialization through a binder that limits which types may appear. The text readers
 * read keyed lines in a fixed order and recurse from groups to blueprints, saved reports, query
 * groups and parameters. Names read from the text are matched against the data views, operators
 * and connections given to the constructor.
 */
using System;
using System.Collections.Generic;
using PriraVik.Data.Reporting;
using System.IO;

namespace PriraVik.Data.Config.Loaders
{
    /// <summary>
    /// Loads ReportGroups
    /// </summary>
    public class ReportGroupLoader : IInstanceLoader<ReportGroup>
    {
        /// <summary>
        /// Lookup tables for the text format. Names read from the file are matched against these by
        /// display name or friendly name, and the first match wins.
        /// </summary>
        private List<DataView.IDataView> _dataViews;
        private List<Querying.Operator> _operators;
        private List<Database.Connection> _connections;

        /// <summary>
        /// The lists are stored by reference, so entries added to them after construction are still
        /// seen by later Load calls.
        /// </summary>
        public ReportGroupLoader(List<DataView.IDataView> dataViews,
            List<Querying.Operator> operators, List<Database.Connection> connections)
        {
            _dataViews = dataViews;
            _operators = operators;
            _connections = connections;
        }

        /// <summary>
        /// Loads the collection of ReportBluePrints onto the instance.
        /// </summary>
        /// <param name="instance">The collection to load onto.</param>
        /// <param name="stream">The stream to load from.</param>
        public void Load(ref ReportGroup instance, Stream stream)
        {
            // Disposing the reader also disposes the stream, so the caller's stream cannot be
            // reused after Load.
            using (StreamReader reader = new StreamReader(stream))
            {
                // An empty stream returns here and leaves instance untouched.
                string first = reader.ReadLine();
                if (first == null) return;
                // The peek consumed buffered text, so the buffer is dropped and the stream rewound
                // to let the header reader or the binary formatter start from byte 0; this needs a
                // seekable stream.
                reader.DiscardBufferedData();
                reader.BaseStream.Position = 0;

                if (first.Contains("FILE_TYPE"))
                {
                    string type;
                    string version;
                    ConfigUtils.ReadHeader(reader, out type, out version);

                    // Any other type or version falls through silently, so instance keeps whatever
                    // it held before the call. The 1.0 path fills the existing object rather than
                    // creating one, so instance must not be null here.
                    if (type == "ReportGroup" && version == "1.0") Read_1_0(reader, ref instance);
                }
                else Read_Legacy(reader, ref instance);
            }
        }

        /// <summary>
        /// Replaces instance with the deserialized graph. If the graph's root is not a ReportGroup,
        /// the 'as' cast leaves instance null instead of throwing.
        /// </summary>
        private void Read_Legacy(StreamReader reader, ref ReportGroup instance)
        {
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // Every type named in the stream passes through ReportBinder before it is created.
            formatter.Binder = new ReportBinder();

            try
            {
                instance = formatter.Deserialize(reader.BaseStream) as ReportGroup;
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                // Types rejected by ReportBinder throw SerializationException, so they also
                // surface under this 'different version' message.
                throw new Exception("Unable to load Reports. Appears to be from a different version.", e);
            }
            catch (Exception e)
            {
                // Other failures are rewrapped with only the message text, and the original
                // exception is not attached.
                throw new Exception("The following error occured while trying to load reports." + e.Message);
            }
        }

        /// <summary>
        /// Limits legacy deserialization to the types of the report assembly, lists of them and column types.
        /// </summary>
        private sealed class ReportBinder : System.Runtime.Serialization.SerializationBinder
        {
            private const string ListPrefix = "System.Collections.Generic.List`1[[";

            /// <summary>
            /// Resolves each type name found in the stream, or throws. Types from the assembly that
            /// holds ReportGroup are looked up there. From the core library, only System.Type,
            /// UnitySerializationHolder and generic lists whose item type lives in the report
            /// assembly are allowed.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                System.Reflection.Assembly own = typeof(ReportGroup).Assembly;
                // Only the simple assembly name is compared, so a different version or public key
                // of the same assembly still binds.
                string name = new System.Reflection.AssemblyName(assemblyName).Name;
                Type type = name == own.GetName().Name ? own.GetType(typeName) : null;
                if (type != null) return type;
                if (name == typeof(object).Assembly.GetName().Name)
                {
                    if (typeName == "System.Type" || typeName == "System.UnitySerializationHolder") return typeof(object).Assembly.GetType(typeName);
                    if (typeName.StartsWith(ListPrefix, StringComparison.Ordinal))
                    {
                        // The item type name is the text between the prefix and the first comma.
                        // For "System.Collections.Generic.List`1[[A.B, Asm, Version=1]]" that is
                        // "A.B", which is then looked up in the report assembly whatever assembly
                        // the brackets name.
                        Type item = own.GetType(typeName.Substring(ListPrefix.Length, typeName.IndexOf(',') - ListPrefix.Length));
                        if (item != null) return typeof(List<>).MakeGenericType(item);
                    }
                }
                // Anything not matched above, including types from any other assembly, stops
                // deserialization here.
                throw new System.Runtime.Serialization.SerializationException("Unexpected type in report file: " + typeName);
            }
        }

        /// <summary>
        /// Rebinds a loaded tree to the current definitions: each blueprint's view is replaced by
        /// the view DataViewLister returns for the same display name, and columns and operators are
        /// swapped for current instances. The same is then done for every nested group.
        /// </summary>
        private void Update_Legacy_ReportGroups(ReportGroup reportGroup)
        {
            List<ReportBluePrint> unableToUpdate = new List<ReportBluePrint>();
            foreach (ReportBluePrint bp in reportGroup.ReportBluePrints)
            {
                // Blueprints with no view, or whose view name no longer resolves, are set aside
                // and left unchanged.
                if (bp.DataView == null)
                {
                    unableToUpdate.Add(bp);
                    continue;
                }

                DataView.IDataView newView = null;
                newView = DataView.DataViewLister.GetDataViewByDisplayName(bp.DataView.DisplayName);
                if (newView == null)
                {
                    unableToUpdate.Add(bp);
                    continue;
                }

                if (newView != null)
                {
                    bp.DataView = newView;

                    // Columns are matched by parent table SQL name plus column SQL name. When no
                    // match is found, the old column object is kept instead of being cleared.
                    foreach (DisplayField df in bp.DisplayFields)
                    {
                        DataView.DataViewColumn column = bp.DataView.GetColumnBySqlName(
                            df.Column.ParentTable.SqlName, df.Column.SqlName);
                        if (column != null) df.Column = column;
                    }

                    foreach (QueryGroup qg in bp.Sentences)
                    {
                        foreach (QueryParameter param in qg.AllParameters)
                        {
                            DataView.DataViewColumn column;
                            if (param.Column != null)
                            {
                                column = bp.DataView.GetColumnBySqlName(
                                    param.Column.ParentTable.SqlName, param.Column.SqlName);
                                if (column != null) param.Column = column;

                                
                                // The operator is only replaced when the parameter has a column,
                                // and only when FindOperator returns a match.
                                Querying.Operator newOp = Querying.Operator.FindOperator(param.Op);
                                if (newOp != null) param.Op = newOp;
                            }
                        }
                    }
                }

                // Display fields of saved reports are matched against the report's own view, while
                // their query parameters below are matched against the blueprint's new view.
                foreach (Report rpt in bp.SavedReports)
                {
                    foreach (DisplayField df in rpt.DisplayFields)
                    {
                        DataView.DataViewColumn column = rpt.DataView.GetColumnBySqlName(
                            df.Column.ParentTable.SqlName, df.Column.SqlName);
                        if (column != null) df.Column = column;
                    }

                    foreach (QueryGroup qg in rpt.Sentences)
                    {
                        foreach (QueryParameter param in qg.AllParameters)
                        {
                            DataView.DataViewColumn column = bp.DataView.GetColumnBySqlName(
                                param.Column.ParentTable.SqlName, param.Column.SqlName);
                            if (column != null) param.Column = column;


                            Querying.Operator newOp = Querying.Operator.FindOperator(param.Op);
                            if (newOp != null) param.Op = newOp;
                        }
                    }
                }
            }

            // repeat for any sub groups.
            foreach (ReportGroup rg in reportGroup.ReportGroups) Update_Legacy_ReportGroups(rg);
        }

        /// <summary>
        /// Entry point for the version 1.0 body that follows the header; the root group is filled
        /// in place.
        /// </summary>
        private void Read_1_0(StreamReader reader, ref ReportGroup instance)
        {
            Read_ReportGroup_1_0(reader, ref instance);
        }

        /// <summary>
        /// Reads group fields, then every blueprint, then every child group, which recurses
        /// depth-first. List order follows file order.
        /// </summary>
        private void Read_ReportGroup_1_0(StreamReader reader, ref ReportGroup instance)
        {
            instance.DisplayName = ConfigUtils.ReadLine(reader, "DisplayName");
            instance.Expanded = ConfigUtils.ReadLine<bool>(reader, "Expanded");
            instance.Locked = ConfigUtils.ReadLine<bool>(reader, "Locked");
            instance.ToolTipDescription = ConfigUtils.ReadLine(reader, "ToolTipDescription");

            int bpCount = ConfigUtils.ReadLine<int>(reader, "ReportBluePrints.Count");
            instance.ReportBluePrints = new List<ReportBluePrint>(bpCount);
            for (int i = 0; i < bpCount; i++)
            {
                // Each entry is preceded by an Index line; its value is read only to advance the
                // reader and is not used for placement.
                int index = ConfigUtils.ReadLine<int>(reader, "Index");
                ReportBluePrint bp = new ReportBluePrint();
                Read_ReportBluePrint_1_0(reader, ref bp);
                instance.ReportBluePrints.Add(bp);
            }


            int grCount = ConfigUtils.ReadLine<int>(reader, "ReportGroups.Count");
            instance.ReportGroups = new List<ReportGroup>(grCount);
            for (int i = 0; i < grCount; i++)
            {
                int index = ConfigUtils.ReadLine<int>(reader, "Index");
                ReportGroup rg = new ReportGroup();
                Read_ReportGroup_1_0(reader, ref rg);
                instance.ReportGroups.Add(rg);
            }
        }

        /// <summary>
        /// Field lines must appear in exactly this order, because each ConfigUtils.ReadLine call
        /// consumes the next line for the expected key.
        /// </summary>
        private void Read_ReportBluePrint_1_0(StreamReader reader, ref ReportBluePrint instance)
        {
            instance.Description = ConfigUtils.ReadLine(reader, "Description");
            instance.DisplayName = ConfigUtils.ReadLine(reader, "DisplayName");
            instance.Expanded = ConfigUtils.ReadLine<bool>(reader, "Expanded");
            instance.ExpandGroups = ConfigUtils.ReadLine<bool>(reader, "ExpandGroups");
            instance.ExpandRecords = ConfigUtils.ReadLine<bool>(reader, "ExpandRecords");
            instance.Locked = ConfigUtils.ReadLine<bool>(reader, "Locked");
            instance.ShortDescription = ConfigUtils.ReadLine(reader, "ShortDescription");
            instance.TotalDisplayType = ConfigUtils.ReadLine<TotalDisplayType>(reader, "TotalDisplayType");

            // The view is resolved before display fields and sentences because both look up
            // columns in it. If no view matches, the property keeps whatever value the new
            // ReportBluePrint had.
            string viewDisplayName = ConfigUtils.ReadLine(reader, "DataView.DisplayName");
            foreach (var view in _dataViews)
                if (view.DisplayName == viewDisplayName)
                {
                    instance.DataView = view;
                    break;
                }

            int dfCount = ConfigUtils.ReadLine<int>(reader, "DisplayFields.Count");
            instance.DisplayFields = new List<DisplayField>(dfCount);
            for (int i = 0; i < dfCount; i++)
            {
                int index = ConfigUtils.ReadLine<int>(reader, "Index");
                DisplayField df = new DisplayField();
                Read_DisplayField_1_0(reader, ref df, instance.DataView);
                // Fields whose column is not found in the view are dropped, so the list can end up
                // shorter than dfCount. For example, a count of 5 with one unknown column leaves 4
                // fields.
                if (df.Column != null) instance.DisplayFields.Add(df);
            }

            int rCount = ConfigUtils.ReadLine<int>(reader, "SavedReports.Count");
            instance.SavedReports = new List<Report>(rCount);
            for (int i = 0; i < rCount; i++)
            {
                int index = ConfigUtils.ReadLine<int>(reader, "Index");
                Report r = new Report();
                // The back-reference to the blueprint is set before the report's body is read.
                r.BluePrint = instance;
                Read_Report_1_0(reader, ref r);
                instance.SavedReports.Add(r);
            }


            // Sentences are read last and resolved against the blueprint's view.
            int qgCount = ConfigUtils.ReadLine<int>(reader, "Sentences.Count");
            instance.Sentences = new List<QueryGroup>(qgCount);
            for (int i = 0; i < qgCount; i++)
            {
                int index = ConfigUtils.ReadLine<int>(reader, "Index");
                QueryGroup qg = new QueryGroup();
                Read_QueryGroup_1_0(reader, ref qg, instance.DataView);
                instance.Sentences.Add(qg);
            }
        }

        /// <summary>
        /// Reads the join operator and the parameters, then nested subgroups recursively. Every
        /// level uses the same view for column lookup.
        /// </summary>
        public void Read_QueryGroup_1_0(StreamReader reader, ref QueryGroup instance, DataView.IDataView dataview)
        {
            instance.JoinOp = ConfigUtils.ReadLine<JoinOp>(reader, "JoinOp");

            int pCount = ConfigUtils.ReadLine<int>(reader, "Parameters.Count");
            instance.Parameters = new List<QueryParameter>(pCount);
            for (int i = 0; i < pCount; i++)
            {
                int index = ConfigUtils.ReadLine<int>(reader, "Index");
                QueryParameter param = new QueryParameter();
                Read_QueryParameter_1_0(reader, ref param, dataview);
                instance.Parameters.Add(param);
            }

            int sgCount = ConfigUtils.ReadLine<int>(reader, "SubGroups.Count");
            instance.SubGroups = new List<QueryGroup>(sgCount);
            for (int i = 0; i < sgCount; i++)
            {
                int index = ConfigUtils.ReadLine<int>(reader, "Index");
                QueryGroup qg = new QueryGroup();
                Read_QueryGroup_1_0(reader, ref qg, dataview);
                instance.SubGroups.Add(qg);
            }
        }

        /// <summary>
        /// Reads the parameter's scalar fields, then resolves the operator and column by name, then
        /// rebuilds the value from its recorded type name and SQL text.
        /// </summary>
        private void Read_QueryParameter_1_0(StreamReader reader, ref QueryParameter instance, DataView.IDataView dataview)
        {
            instance.DisplayLabel = ConfigUtils.ReadLine(reader, "DisplayLabel");
            instance.DontUseDefaultValues = ConfigUtils.ReadLine<bool>(reader, "DontUseDefaultValues");
            instance.JoinOp = ConfigUtils.ReadLine<JoinOp>(reader, "JoinOp");
            instance.LateInput = ConfigUtils.ReadLine<bool>(reader, "LateInput");

            string opDisplayName = ConfigUtils.ReadLine(reader, "Operator.DisplayName");
            // If no operator has this display name, Op is left unset.
            foreach (var op in _operators)
                if (op.DisplayName == opDisplayName)
                {
                    instance.Op = op;
                    break;
                }


            // Unlike display fields, the column is matched on its SQL name alone across all
            // columns of the view, so the first column with that name wins even when two tables
            // share it.
            string colSqlName = ConfigUtils.ReadLine(reader, "Column.SqlName");
            foreach (var column in dataview.AllColumns)
                if (column.SqlName == colSqlName)
                {
                    instance.Column = column;
                    break;
                }

            string valTypeString = ConfigUtils.ReadLine(reader, "Value.GetType().ToString()");
            string valString = ConfigUtils.ReadLine(reader, "Value.ToSqlString()");
            // Type.GetType returns null for a name it cannot resolve. IsAssignableFrom(null) is
            // false, so an unknown type name also takes the throw below.
            Type valueType = Type.GetType(valTypeString);
            if (!typeof(Reporting.ISqlValue).IsAssignableFrom(valueType))
                throw new Exception("Unexpected value type in report file: " + valTypeString);
            // The value type needs a public parameterless constructor; FromSqlString then fills
            // the new instance from the stored text.
            System.Reflection.ConstructorInfo constructor = valueType.GetConstructor(new Type[0]);
            object valueObj = constructor.Invoke(new object[0]);
            Reporting.ISqlValue value = valueObj as Reporting.ISqlValue;
            value.FromSqlString(valString);
            instance.Value = value;
        }

        /// <summary>
        /// Reads sort, group and sum settings, then looks up the column by parent table and column
        /// SQL name in the given view. A miss leaves Column null, and the callers use that to drop
        /// the field.
        /// </summary>
        private void Read_DisplayField_1_0(StreamReader reader, ref DisplayField instance, DataView.IDataView instanceDataView)
        {
            instance.DisplayOrder = ConfigUtils.ReadLine<int>(reader, "DisplayOrder");
            instance.Group = ConfigUtils.ReadLine<SortTypes>(reader, "Group");
            instance.GroupOrder = ConfigUtils.ReadLine<int>(reader, "GroupOrder");
            instance.SortOrder = ConfigUtils.ReadLine<int>(reader, "SortOrder");
            instance.SortType = ConfigUtils.ReadLine<SortTypes>(reader, "SortType");
            instance.Sum = ConfigUtils.ReadLine<bool>(reader, "Sum");

            string parentSqlName = ConfigUtils.ReadLine(reader, "Column.ParentTable.SqlName");
            string columnSqlName = ConfigUtils.ReadLine(reader, "Column.SqlName");
            instance.Column = instanceDataView.GetColumnBySqlName(parentSqlName, columnSqlName);
        }

        /// <summary>
        /// Reads one saved report. Its connection and view are resolved by name, and its display
        /// fields and sentences are resolved against its own view rather than the blueprint's.
        /// </summary>
        private void Read_Report_1_0(StreamReader reader, ref Report instance)
        {
            instance.CompanyFlag = ConfigUtils.ReadLine<DataView.ColumnCompanyFlag>(reader, "CompanyFlag");
            instance.DisplayName = ConfigUtils.ReadLine(reader, "DisplayName");
            instance.Locked = ConfigUtils.ReadLine<bool>(reader, "Locked");
            instance.MAXRECORDS = ConfigUtils.ReadLine<int>(reader, "MAXRECORDS");

            string connectionFriendly = ConfigUtils.ReadLine(reader, "Connection.FriendlyName");
            foreach (var connection in _connections)
                if (connection.FriendlyName == connectionFriendly)
                {
                    instance.Connection = connection;
                    break;
                }
            // When no connection has the saved friendly name, the first connection flagged as
            // default is used, and otherwise the first in the list. With an empty list, Connection
            // stays null.
            if (instance.Connection == null)
            {
                instance.Connection = _connections.Find(
                    conn => conn.DefaultConnection);
                if (instance.Connection == null && _connections.Count > 0)
                    instance.Connection = _connections[0];
            }

            // The view must be set before the display fields and sentences below, which look up
            // their columns in it.
            string dvDisplayName = ConfigUtils.ReadLine(reader, "DataView.DisplayName");
            foreach (var dv in _dataViews)
                if (dv.DisplayName == dvDisplayName)
                {
                    instance.DataView = dv;
                    break;
                }

            // As for blueprints, display fields whose column cannot be resolved are left out.
            int dfCount = ConfigUtils.ReadLine<int>(reader, "DisplayFields.Count");
            instance.DisplayFields = new List<DisplayField>(dfCount);
            for (int i = 0; i < dfCount; i++)
            {
                int index = ConfigUtils.ReadLine<int>(reader, "Index");
                DisplayField df = new DisplayField();
                Read_DisplayField_1_0(reader, ref df, instance.DataView);
                if (df.Column != null) instance.DisplayFields.Add(df);
            }

            // Query groups use the report's view for column lookup, so a report can bind to
            // columns that differ from its blueprint's.
            int qgCount = ConfigUtils.ReadLine<int>(reader, "Sentences.Count");
            instance.Sentences = new List<QueryGroup>(qgCount);
            for (int i = 0; i < qgCount; i++)
            {
                int index = ConfigUtils.ReadLine<int>(reader, "Index");
                QueryGroup qg = new QueryGroup();
                Read_QueryGroup_1_0(reader, ref qg, instance.DataView);
                instance.Sentences.Add(qg);
            }
        }
    }
}
