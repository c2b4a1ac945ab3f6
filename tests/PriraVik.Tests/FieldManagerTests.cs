/*
 * Creates, syncs and deletes formula-based custom fields through FieldManager on databases filled
 * from sample files, then checks the generated columns with SQL. Create mirrors the custom fields
 * window: the formula is validated and parsed against the listed FBOData fields, then created in
 * FBOData and FBODataFlatCharges. Each FieldManager stores its definitions in a temporary file of
 * its own unless a path is passed in, so a second manager only learns of a field through sync with
 * the database or by loading the same file.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Threading;
using PriraVik.Data.Config;
using PriraVik.Data.Database;
using PriraVik.Data.Fields;
using PriraVik.Data.Fields.Info;
using PriraVik.Data.Import;
using Xunit;

namespace PriraVik.Tests
{
    /// <summary>
    /// Custom formula fields through FieldManager on databases of the SQL Server stand-in.
    /// </summary>
    public class FieldManagerTests
    {
        /// <summary>
        /// The display name of the net charge field, in the bracket form formulas use; it maps to
        /// the NetChargeAmount column.
        /// </summary>
        private const string NET = "[Shipment Net Charge Amount]";
        private static readonly string[] Tables = { "FBOData", "FBODataFlatCharges" };

        private static FieldManager NewFieldManager(string path = null)
        {
            path = path ?? Path.Combine(Path.GetTempPath(), "CustomFields-" + Guid.NewGuid().ToString("N") + ".bin");
            // An empty provider list; the tests always pass the database to each call.
            return new FieldManager(new PersistenceManager(), path, new List<ISqlConnectionProvider>());
        }

        private static ISqlConnectionProvider ImportedDatabase(params string[] files) => TestSql.Import(new ConnectionISqlConnectionProviderAdapter(TestSql.NewDatabase("fm")), files);

        /// <summary>
        /// As the custom fields window does: validates the formula against the FBOData fields, then
        /// parses it and creates the field in both tables; null when the parser refuses it.
        /// </summary>
        private static List<RealCustomFieldInfo> Create(FieldManager fm, ISqlConnectionProvider provider, string name, string formula)
        {
            var parser = new SimpleFFTParser();
            // Only public, user-configurable fields may appear in a formula.
            List<IdealFieldInfo> fields = fm.ListIdealFields("FBOData", FieldFlags.IsPublicField | FieldFlags.IsUserConfigurable);
            if (!parser.ValidateFormula(name, formula, fields))
                return null;
            // The parser gives the column's .NET type, an optional size and a further list that is
            // passed on unchanged to the field info.
            parser.ParseFormula(name, formula, fields, out Type type, out int? size, out List<string> set);
            var created = new List<RealCustomFieldInfo>();
            foreach (string table in Tables)
                created.Add(fm.CreateCustomField(provider, new IdealCustomFieldInfo(name, "", table, type, size, null, formula, set)));
            return created;
        }

        private static object Scalar(ISqlConnectionProvider provider, string sql)
        {
            using (SqlConnection conn = provider.GetConnection())
            {
                conn.Open();
                using (var cmd = new SqlCommand(sql, conn))
                    return cmd.ExecuteScalar();
            }
        }

        /// <summary>Rows of table whose custom column does not hold what the expression gives.</summary>
        private static int Wrong(ISqlConnectionProvider provider, string table, string column, string expected)
        {
            // Written as NOT (column IS NOT NULL AND column = expected) so that a NULL column
            // counts as wrong instead of making the comparison unknown and dropping the row.
            return Convert.ToInt32(Scalar(provider, string.Format(
                "SELECT COUNT(*) FROM [{0}] WHERE NetChargeAmount IS NOT NULL AND NOT ([{1}] IS NOT NULL AND [{1}] = {2})", table, column, expected)));
        }

        private static void WaitFor(IAsyncResult result)
        {
            // Polls every 100 ms for at most 1200 rounds, so up to two minutes.
            for (int i = 0; i < 1200 && !result.IsCompleted; i++)
                Thread.Sleep(100);
            Assert.True(result.IsCompleted);
        }

        [Fact]
        public void FormulasBecomeColumnsOfBothTablesHoldingTheComputedValues()
        {
            ISqlConnectionProvider provider = ImportedDatabase("FBO_ExpressGround.txt");
            FieldManager fm = NewFieldManager();

            // A custom field's column is CF_ followed by its name with spaces turned into
            // underscores, as the checks below show.
            List<RealCustomFieldInfo> doubled = Create(fm, provider, "Double Net", NET + " * 2");
            List<RealCustomFieldInfo> big = Create(fm, provider, "Big Net", "IF " + NET + " > 25 THEN 'big'");

            Assert.Equal("MONEY", doubled[0].SqlDataTypeString);
            // The three-character literal 'big' gives VARCHAR(3).
            Assert.Equal("VARCHAR(3)", big[0].SqlDataTypeString);
            foreach (string table in Tables)
            {
                // Makes sure the sample has rows above 25, so the IF branch is exercised.
                Assert.True(Convert.ToInt32(Scalar(provider, "SELECT COUNT(*) FROM [" + table + "] WHERE NetChargeAmount > 25")) > 0);
                Assert.Equal(0, Wrong(provider, table, "CF_Double_Net", "NetChargeAmount * 2"));
                // IF without ELSE must leave NULL wherever the condition is false.
                Assert.Equal(0, Convert.ToInt32(Scalar(provider, "SELECT COUNT(*) FROM [" + table + "] WHERE (NetChargeAmount > 25 AND ISNULL(CF_Big_Net, '') <> 'big') OR (NetChargeAmount <= 25 AND CF_Big_Net IS NOT NULL)")));
            }
            // Both new fields now show up among the listed fields as custom ones.
            Assert.Equal(2, fm.ListIdealFields("FBOData", FieldFlags.IsPublicField | FieldFlags.IsUserConfigurable).FindAll(f => f is IdealCustomFieldInfo).Count);
        }

        [Fact]
        public void ASecondFieldManagerFindsTheFieldThroughSync()
        {
            ISqlConnectionProvider provider = ImportedDatabase("FBO_ExpressGround.txt");
            FieldManager first = NewFieldManager();
            Create(first, provider, "Double Net", NET + " * 2");
            string path = Path.Combine(Path.GetTempPath(), "CustomFields-" + Guid.NewGuid().ToString("N") + ".bin");
            // A manager with its own empty file, so it only knows fields found through sync.
            FieldManager second = NewFieldManager(path);

            foreach (string table in Tables)
                WaitFor(second.SyncIdealAndRealCustomFieldsAsync(provider, table, table));

            Assert.Equal(first.IdealCustomFields, second.IdealCustomFields);
            // A third manager on the same path loads the synced definitions from the file.
            Assert.Equal(first.IdealCustomFields, NewFieldManager(path).IdealCustomFields);
        }

        [Fact]
        public void SyncCreatesIdealFieldsADatabaseLacks()
        {
            FieldManager fm = NewFieldManager();
            Create(fm, ImportedDatabase("FBO_ExpressGround.txt"), "Double Net", NET + " * 2");
            // A second database that never had the field.
            ISqlConnectionProvider other = ImportedDatabase("FBO_ExpressGround.txt");

            foreach (string table in Tables)
                WaitFor(fm.SyncIdealAndRealCustomFieldsAsync(other, table, table));

            foreach (string table in Tables)
                Assert.Equal(0, Wrong(other, table, "CF_Double_Net", "NetChargeAmount * 2"));
        }

        [Fact]
        public void DeletingTheFieldDropsColumnsAndDefinitions()
        {
            ISqlConnectionProvider provider = ImportedDatabase("FBO_ExpressGround.txt");
            FieldManager fm = NewFieldManager();
            // One RealCustomFieldInfo per table, so both columns are dropped.
            foreach (RealCustomFieldInfo real in Create(fm, provider, "Double Net", NET + " * 2"))
                fm.DeleteCustomField(provider, real);

            Assert.Equal(0, Convert.ToInt32(Scalar(provider, "SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE COLUMN_NAME = 'CF_Double_Net'")));
            Assert.Equal(0, Convert.ToInt32(Scalar(provider, "SELECT COUNT(*) FROM CustomFields")));
            // The stored definitions in the database and in the manager are both gone.
            Assert.Empty(fm.IdealCustomFields);
        }

        [Fact]
        public void AFormulaWithAnUnknownFieldIsRefusedBeforeAnythingIsCreated()
        {
            // No files, so the database holds no data rows.
            ISqlConnectionProvider provider = ImportedDatabase();
            FieldManager fm = NewFieldManager();

            // Validation fails, so Create returns null before CreateCustomField is called and
            // nothing is stored.
            Assert.Null(Create(fm, provider, "Bad", NET + " * [No Such Field]"));
            Assert.Empty(fm.IdealCustomFields);
            Assert.Equal(0, Convert.ToInt32(Scalar(provider, "SELECT COUNT(*) FROM CustomFields")));
        }
    }
}
