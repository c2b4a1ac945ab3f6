using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using PriraVik.Data.Config;
using PriraVik.Data.Config.Loaders;
using PriraVik.Data.Config.Writers;
using PriraVik.Data.Database;
using PriraVik.Data.DataView;
using PriraVik.Data.Fields.Info;

namespace PriraVik.Data.Fields
{
    /// <summary>
    /// Knows the fields of FBOData and FBODataFlatCharges: the ideal ones (the data views' columns
    /// and the custom fields kept in CustomFields.bin) and the real ones of a database, where a
    /// custom field is a column filled by its SQL SET expressions and described by a row of the
    /// CustomFields table.
    /// </summary>
    public class FieldManager
    {
        /// <summary>
        /// Joins the SqlSetExpressions in CustomFields.SqlSetExpressions. The parser glues tokens
        /// with spaces, so an expression holds no line break.
        /// </summary>
        private const string SET_EXPRESSION_SEPARATOR = "\n";

        private PersistenceManager _persistenceManager;
        private string _customFieldsFilePath;

        public event FieldManagerProgressChangedEventHandler ProgressChanged;
        public event UpdateCustomFieldsCompletedEventHandler UpdateCustomFieldsCompleted;
        public event SyncIdealAndRealCustomFieldsCompletedEventHandler SyncIdealAndRealCustomFieldsCompleted;

        /// <summary>
        /// Loads the custom fields from customFieldsFilePath (none when it does not exist). The
        /// connections are not kept: every database call names its provider.
        /// </summary>
        public FieldManager(PersistenceManager persistenceManager, string customFieldsFilePath, List<ISqlConnectionProvider> connections)
        {
            _persistenceManager = persistenceManager;
            _customFieldsFilePath = customFieldsFilePath;
            _persistenceManager.Register<List<IdealCustomFieldInfo>>(new IdealCustomFieldInfoListLoader());
            _persistenceManager.Register<List<IdealCustomFieldInfo>>(new IdealCustomFieldInfoListWriter());

            List<IdealCustomFieldInfo> customFields = new List<IdealCustomFieldInfo>();
            _persistenceManager.Load(ref customFields, _customFieldsFilePath);
            IdealCustomFields = customFields;
        }

        public List<IdealCustomFieldInfo> IdealCustomFields { get; private set; }

        /// <summary>
        /// The root table columns of the data view over table, then the custom fields of table,
        /// keeping those that carry every flag asked for.
        /// </summary>
        public List<IdealFieldInfo> ListIdealFields(string table, FieldFlags fieldFlags)
        {
            List<IdealFieldInfo> fields = new List<IdealFieldInfo>();
            foreach (IDataView view in DataViewLister.DataViews.Where(v => v.RootTable.SqlName == table))
            {
                foreach (DataViewColumn column in view.RootTable.Columns)
                {
                    FieldFlags flags = FieldFlags.Standard | FieldFlags.AllFileTypes;
                    if (column.UserColumn)
                        flags |= FieldFlags.StandardFieldFunctions | FieldFlags.IsEnabled | FieldFlags.IsPublicField | FieldFlags.IsUserConfigurable;
                    fields.Add(new IdealFieldInfo(column.DisplayName, "", flags, table, column.SqlName, column.ColumnType, null, null));
                }
            }
            fields.AddRange(IdealCustomFields.Where(f => f.Table == table));
            return fields.Where(f => HasFlags(f, fieldFlags)).ToList();
        }

        /// <summary>
        /// The columns of table as the database has them; a column described in CustomFields comes
        /// back as a RealCustomFieldInfo. SkipRelationship only says so and filters nothing.
        /// </summary>
        public List<RealFieldInfo> ListRealFields(ISqlConnectionProvider provider, string table, FieldFlags fieldFlags)
        {
            List<RealFieldInfo> fields = new List<RealFieldInfo>();
            using (SqlConnection conn = provider.GetConnection())
            {
                conn.Open();
                Dictionary<string, IdealCustomFieldInfo> customFields = new Dictionary<string, IdealCustomFieldInfo>(StringComparer.OrdinalIgnoreCase);
                using (SqlCommand cmd = new SqlCommand("SELECT ColumnName, FieldName, Description, SqlDataType, ClientGuid, UserName, WorkStation, Formula, SqlSetExpressions FROM CustomFields WHERE TableName = @TableName", conn))
                {
                    cmd.Parameters.AddWithValue("@TableName", table);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string setExpressions = reader.IsDBNull(8) ? "" : reader.GetString(8);
                            customFields[reader.GetString(0)] = new IdealCustomFieldInfo(reader.GetString(1), NullableString(reader, 2), FieldFlags.DefaultCustomFieldFlags,
                                table, reader.GetString(0), reader.GetString(3), NullableString(reader, 4), NullableString(reader, 5), NullableString(reader, 6), NullableString(reader, 7),
                                setExpressions.Split(new string[] { SET_EXPRESSION_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries).ToList());
                        }
                    }
                }

                using (SqlCommand cmd = new SqlCommand("SELECT COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @TableName ORDER BY ORDINAL_POSITION", conn))
                {
                    cmd.Parameters.AddWithValue("@TableName", table);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string column = reader.GetString(0);
                            IdealCustomFieldInfo customField;
                            if (customFields.TryGetValue(column, out customField))
                            {
                                fields.Add(new RealCustomFieldInfo(customField, conn.DataSource, conn.Database));
                                continue;
                            }

                            // Types SqlTypesConverter does not know (DATETIME, for one) are listed with no DataType.
                            Type dataType = null;
                            try { dataType = SqlTypesConverter.MapSqlStringToSqlDataType(reader.GetString(1)); }
                            catch (ArgumentException) { }
                            int? size = reader.IsDBNull(2) ? (reader.IsDBNull(3) ? (int?)null : Convert.ToInt32(reader.GetValue(3))) : Convert.ToInt32(reader.GetValue(2));
                            int? scale = reader.IsDBNull(4) ? (int?)null : Convert.ToInt32(reader.GetValue(4));
                            fields.Add(new RealFieldInfo(column, "", FieldFlags.Standard, table, column, dataType, size, scale, conn.DataSource, conn.Database));
                        }
                    }
                }
            }
            return fields.Where(f => HasFlags(f.IdealFieldInfo, fieldFlags)).ToList();
        }

        /// <summary>
        /// The custom column of the field's table and column in the database, or null.
        /// </summary>
        public RealCustomFieldInfo FindRealCustomField(ISqlConnectionProvider provider, IdealCustomFieldInfo field)
        {
            return RealCustomFields(provider, field.Table).FirstOrDefault(r => IsSameColumn(r.IdealCustomFieldInfo, field));
        }

        /// <summary>
        /// Adds the column, fills it and stores the definition, in one transaction; then keeps the
        /// field among the ideal custom fields.
        /// </summary>
        public RealCustomFieldInfo CreateCustomField(ISqlConnectionProvider provider, IdealCustomFieldInfo field)
        {
            RealCustomFieldInfo realField;
            using (SqlConnection conn = provider.GetConnection())
            {
                conn.Open();
                using (SqlTransaction tx = conn.BeginTransaction())
                {
                    Execute(conn, tx, string.Format("ALTER TABLE [{0}] ADD [{1}] {2}", field.Table, field.Column, field.SqlDataTypeString));
                    RunSetExpressions(conn, tx, field);
                    Execute(conn, tx, "INSERT INTO CustomFields (TableName, ColumnName, FieldName, Description, SqlDataType, ClientGuid, UserName, WorkStation, Formula, SqlSetExpressions) " +
                        "VALUES (@TableName, @ColumnName, @FieldName, @Description, @SqlDataType, @ClientGuid, @UserName, @WorkStation, @Formula, @SqlSetExpressions)",
                        new SqlParameter("@TableName", field.Table),
                        new SqlParameter("@ColumnName", field.Column),
                        new SqlParameter("@FieldName", field.FieldName),
                        new SqlParameter("@Description", (object)field.Description ?? DBNull.Value),
                        new SqlParameter("@SqlDataType", field.SqlDataTypeString),
                        new SqlParameter("@ClientGuid", (object)field.ClientGuid ?? DBNull.Value),
                        new SqlParameter("@UserName", (object)field.User ?? DBNull.Value),
                        new SqlParameter("@WorkStation", (object)field.WorkStation ?? DBNull.Value),
                        new SqlParameter("@Formula", (object)field.Formula ?? DBNull.Value),
                        new SqlParameter("@SqlSetExpressions", string.Join(SET_EXPRESSION_SEPARATOR, field.SqlSetExpressions ?? new List<string>())));
                    tx.Commit();
                }
                realField = new RealCustomFieldInfo(field, conn.DataSource, conn.Database);
            }
            if (!IdealCustomFields.Any(f => IsSameColumn(f, field)))
            {
                IdealCustomFields.Add(field);
                SaveIdealCustomFields();
            }
            return realField;
        }

        /// <summary>
        /// Drops the column and its definition, in one transaction, and forgets the ideal field.
        /// </summary>
        public void DeleteCustomField(ISqlConnectionProvider provider, RealCustomFieldInfo field)
        {
            using (SqlConnection conn = provider.GetConnection())
            {
                conn.Open();
                using (SqlTransaction tx = conn.BeginTransaction())
                {
                    Execute(conn, tx, string.Format("ALTER TABLE [{0}] DROP COLUMN [{1}]", field.Table, field.Column));
                    Execute(conn, tx, "DELETE FROM CustomFields WHERE TableName = @TableName AND ColumnName = @ColumnName",
                        new SqlParameter("@TableName", field.Table), new SqlParameter("@ColumnName", field.Column));
                    tx.Commit();
                }
            }
            IdealCustomFields.RemoveAll(f => IsSameColumn(f, field.IdealCustomFieldInfo));
            SaveIdealCustomFields();
        }

        /// <summary>
        /// Keeps a field found in a database among the ideal custom fields, creating it there
        /// first when the database lacks it.
        /// </summary>
        public void AddFieldToIdealCustomFields(ISqlConnectionProvider provider, IdealCustomFieldInfo field)
        {
            if (FindRealCustomField(provider, field) == null)
            {
                CreateCustomField(provider, field);
                return;
            }
            if (!IdealCustomFields.Any(f => IsSameColumn(f, field)))
            {
                IdealCustomFields.Add(field);
                SaveIdealCustomFields();
            }
        }

        public void DeleteFieldFromIdealCustomFields(IdealCustomFieldInfo field)
        {
            IdealCustomFields.Remove(field);
            SaveIdealCustomFields();
        }

        /// <summary>
        /// Custom columns must exist in both FBOData and FBODataFlatCharges: a custom field known
        /// for one table only gets a copy for the other.
        /// </summary>
        public void SyncIdealCustomFieldsAcrossTable()
        {
            string[] tables = { "FBOData", "FBODataFlatCharges" };
            foreach (IdealCustomFieldInfo f in IdealCustomFields.ToList())
            {
                foreach (string table in tables)
                {
                    if (!IdealCustomFields.Any(o => o.Table == table && string.Equals(o.Column, f.Column, StringComparison.OrdinalIgnoreCase)))
                    {
                        IdealCustomFields.Add(new IdealCustomFieldInfo(f.FieldName, f.Description, f.FieldFlags, table, f.Column, f.DataType, f.CharacterMaxLength ?? f.NumericPrecision, f.NumericScale,
                            f.ClientGuid, f.User, f.WorkStation, f.Formula, new List<string>(f.SqlSetExpressions ?? new List<string>())));
                    }
                }
            }
            SaveIdealCustomFields();
        }

        /// <summary>
        /// Re-runs the SET expressions of every custom field of table in the database (after an
        /// import, say). Raises ProgressChanged, then UpdateCustomFieldsCompleted.
        /// </summary>
        public IAsyncResult UpdateCustomFieldsAsync(ISqlConnectionProvider provider, string table, object userState)
        {
            AsyncOperation operation = AsyncOperationManager.CreateOperation(userState);
            return Task.Factory.StartNew(() =>
            {
                Exception error = null;
                try
                {
                    List<RealCustomFieldInfo> fields = RealCustomFields(provider, table);
                    using (SqlConnection conn = provider.GetConnection())
                    {
                        conn.Open();
                        using (SqlTransaction tx = conn.BeginTransaction())
                        {
                            for (int i = 0; i < fields.Count; i++)
                            {
                                ReportProgress(operation, i * 100 / fields.Count, "Updating custom field " + fields[i].FieldName + " in " + table);
                                RunSetExpressions(conn, tx, fields[i].IdealCustomFieldInfo);
                            }
                            tx.Commit();
                        }
                    }
                    ReportProgress(operation, 100, "Custom fields of " + table + " updated");
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                operation.PostOperationCompleted(state => { if (UpdateCustomFieldsCompleted != null) UpdateCustomFieldsCompleted(this, (UpdateCustomFieldsCompletedEventArgs)state); },
                    new UpdateCustomFieldsCompletedEventArgs(error, false, userState));
            });
        }

        /// <summary>
        /// Adopts the custom fields the database has for table into the ideal custom fields, and
        /// creates in the database the ideal ones of table it lacks. Raises ProgressChanged, then
        /// SyncIdealAndRealCustomFieldsCompleted.
        /// </summary>
        public IAsyncResult SyncIdealAndRealCustomFieldsAsync(ISqlConnectionProvider provider, string table, object userState)
        {
            AsyncOperation operation = AsyncOperationManager.CreateOperation(userState);
            return Task.Factory.StartNew(() =>
            {
                Exception error = null;
                try
                {
                    List<RealCustomFieldInfo> realFields = RealCustomFields(provider, table);
                    foreach (RealCustomFieldInfo real in realFields.Where(r => !IdealCustomFields.Any(f => IsSameColumn(f, r.IdealCustomFieldInfo))))
                        IdealCustomFields.Add(real.IdealCustomFieldInfo);
                    SaveIdealCustomFields();

                    List<IdealCustomFieldInfo> missing = IdealCustomFields.Where(f => f.Table == table && !realFields.Any(r => IsSameColumn(f, r.IdealCustomFieldInfo))).ToList();
                    for (int i = 0; i < missing.Count; i++)
                    {
                        ReportProgress(operation, i * 100 / missing.Count, "Creating custom field " + missing[i].FieldName + " in " + table);
                        CreateCustomField(provider, missing[i]);
                    }
                    ReportProgress(operation, 100, "Custom fields of " + table + " synchronised");
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                operation.PostOperationCompleted(state => { if (SyncIdealAndRealCustomFieldsCompleted != null) SyncIdealAndRealCustomFieldsCompleted(this, (SyncIdealAndRealCustomFieldsCompletedEventArgs)state); },
                    new SyncIdealAndRealCustomFieldsCompletedEventArgs(error, false, userState));
            });
        }

        private List<RealCustomFieldInfo> RealCustomFields(ISqlConnectionProvider provider, string table)
        {
            return ListRealFields(provider, table, FieldFlags.Custom).OfType<RealCustomFieldInfo>().ToList();
        }

        /// <summary>
        /// Each expression is the right side of the SET and may end in its own WHERE clause.
        /// </summary>
        private static void RunSetExpressions(SqlConnection conn, SqlTransaction tx, IdealCustomFieldInfo field)
        {
            foreach (string expression in field.SqlSetExpressions ?? new List<string>())
                Execute(conn, tx, string.Format("UPDATE [{0}] SET [{1}] = {2}", field.Table, field.Column, expression));
        }

        private static void Execute(SqlConnection conn, SqlTransaction tx, string sql, params SqlParameter[] parameters)
        {
            using (SqlCommand cmd = new SqlCommand(sql, conn, tx))
            {
                cmd.CommandTimeout = 0;
                cmd.Parameters.AddRange(parameters);
                cmd.ExecuteNonQuery();
            }
        }

        private static string NullableString(SqlDataReader reader, int i)
        {
            return reader.IsDBNull(i) ? null : reader.GetString(i);
        }

        /// <summary>
        /// SkipRelationship is an option, not a property, so it is left out of the test.
        /// </summary>
        private static bool HasFlags(IdealFieldInfo field, FieldFlags fieldFlags)
        {
            FieldFlags wanted = fieldFlags & ~FieldFlags.SkipRelationship;
            return (field.FieldFlags & wanted) == wanted;
        }

        private static bool IsSameColumn(IdealCustomFieldInfo a, IdealCustomFieldInfo b)
        {
            return a.Table == b.Table && string.Equals(a.Column, b.Column, StringComparison.OrdinalIgnoreCase);
        }

        private void ReportProgress(AsyncOperation operation, int percent, string message)
        {
            operation.Post(state => { if (ProgressChanged != null) ProgressChanged(this, (FieldManagerProgressChangedEventArgs)state); },
                new FieldManagerProgressChangedEventArgs(percent, message, operation.UserSuppliedState));
        }

        private void SaveIdealCustomFields()
        {
            _persistenceManager.Save(IdealCustomFields, _customFieldsFilePath);
        }
    }
}
