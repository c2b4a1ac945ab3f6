/*
 * Drives the Report Designer tab through its non-public controls, fetched by field name with
 * Ui.Get, to build custom reports, add and edit condition groups, then save and run them. Pick
 * selects a list item by its leading text, Press clicks a named button, and Click raises the
 * protected OnClick of controls that have no PerformClick. NewTrackingIdReport leaves a new report
 * with one display field on the condition groups step, and Oval finds the drawn symbol of one
 * condition so a test can click it. Several tests create a custom field first and call
 * UpdateDataViews so the designer's lists can offer it.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PriraVik.Data.Database;
using PriraVik.Data.DataView;
using PriraVik.Data.Querying;
using PriraVik.Data.Reporting;
using PriraVik.FlatFileTool;
using PriraVik.FlatFileTool.ReportView;
using Xunit;

namespace PriraVik.Tests
{
    /// <summary>A new custom report built in the Report Designer tab, saved into Custom Reports and run with an asked value.</summary>
    public class ReportDesignerTests
    {
        private static void Pick(ListBox list, string text)
        {
            // Clearing first matters on multi-select lists, where setting SelectedItem would add
            // to what is already selected.
            list.ClearSelected();
            // The first item starting with text is taken, so items carrying a suffix such as "*"
            // still match; First throws and fails the test when none does.
            list.SelectedItem = list.Items.Cast<object>().First(i => i.ToString().StartsWith(text));
        }

        /// <summary>
        /// The button is found by its field name in parent, not by its caption.
        /// </summary>
        private static void Press(Control parent, string field) => Ui.Get<Button>(parent, field).PerformClick();

        /// <summary>
        /// OnClick is protected on Control, so reflection raises Click on controls such as
        /// TextSymbol and Label.
        /// </summary>
        private static void Click(Control control) => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });

        /// <summary>A new custom Shipment Data report with Tracking ID in a designer tab, moved on to its condition groups.</summary>
        private static BuildCustomReport NewTrackingIdReport(string name = null)
        {
            // The next line reads the selected tab, so the new report's designer tab has to be the
            // one selected.
            Start.ReportTreeManager.CreateReportBluePrint(Start.ReportTreeManager.CustomReportGroup);
            var build = Ui.Get<BuildCustomReport>(Start.ReportTabManager.ReportTabContainer.SelectedTab.Controls[0], "BuildCustomReport");
            var fields = Ui.Get<DisplayFieldDesigner>(build, "DisplayFieldDesigner");
            if (name != null)
                Ui.Get<TextBox>(fields, "TextBox_ReportName").Text = name;
            Ui.Get<ComboBox>(fields, "ComboBox_DataView").SelectedItem = DataViewLister.GetDataViewByDisplayName(DataViewLister.FBO_DATAVIEW_NAME);
            Pick(Ui.Get<ListBox>(fields, "ListBox_AvailableFields"), "Tracking ID");
            // The Add > button has no field lookup here and is found by its caption.
            fields.Controls.OfType<Button>().First(b => b.Text == "Add >").PerformClick();
            Press(build, "Button_ToConditionGroups");
            return build;
        }

        /// <summary>The condition's oval in the sentence, as drawn.</summary>
        private static TextSymbol Oval(ConditionGroupsDesigner conditions, QueryParameter condition)
        {
            var sentences = Ui.Get<SentenceDisplayer>(conditions, "SentenceDisplayer");
            // Refresh redraws the sentence from the current blueprint, so the symbols searched
            // next reflect conditions added just before.
            sentences.Refresh();
            // Each TextSymbol in the panel holds its own Symbols; Single requires exactly one of
            // them tagged with this condition object.
            return Ui.Get<Panel>(sentences, "Panel_Displayer").Controls.OfType<TextSymbol>().SelectMany(g => g.Symbols).Single(t => t.Tag == condition);
        }

        [Fact]
        public void ANewReportWithAskedAndOrConditionsIsSavedIntoCustomReportsAndRuns()
        {
            using (var ui = new Ui(Ui.Db))
            {
                ui.Main.Show();
                // This placeholder is the blueprint the tab opens with; after the save it must be
                // gone from Custom Reports, and the report is found by its new name.
                ReportBluePrint placeholder = Start.ReportTreeManager.CreateReportBluePrint(Start.ReportTreeManager.CustomReportGroup);
                var designer = (CustomReportDesigner)Start.ReportTabManager.ReportTabContainer.SelectedTab.Controls[0];
                var build = Ui.Get<BuildCustomReport>(designer, "BuildCustomReport");
                var fields = Ui.Get<DisplayFieldDesigner>(build, "DisplayFieldDesigner");
                Ui.Get<TextBox>(fields, "TextBox_ReportName").Text = "Invoices Since";
                Ui.Get<ComboBox>(fields, "ComboBox_DataView").SelectedItem = DataViewLister.GetDataViewByDisplayName(DataViewLister.FBO_DATAVIEW_NAME);
                ListBox available = Ui.Get<ListBox>(fields, "ListBox_AvailableFields");
                foreach (string name in new[] { "Invoice Number", "Tracking ID", "Transportation Charge Amount" })
                    available.SetSelected(available.Items.Cast<object>().Select(i => i.ToString().TrimEnd('*')).ToList().IndexOf(name), true);
                fields.Controls.OfType<Button>().First(b => b.Text == "Add >").PerformClick();
                Pick(Ui.Get<ListBox>(fields, "ListBox_DisplayFields"), "Invoice Number");
                // The index is the SortTypes value, so the combo's items follow the enum's order.
                Ui.Get<ComboBox>(fields, "ComboBox_Group").SelectedIndex = (int)SortTypes.Ascending;
                Pick(Ui.Get<ListBox>(fields, "ListBox_DisplayFields"), "Transportation Charge Amount");
                Ui.Get<CheckBox>(fields, "CheckBox_Sum").Checked = true;
                Pick(Ui.Get<ListBox>(fields, "ListBox_DisplayFields"), "Tracking ID");
                Ui.Get<ComboBox>(fields, "ComboBox_Sort").SelectedIndex = (int)SortTypes.Descending;
                GridControl sample = Ui.Get<GridControl>(build, "GridControl_SampleReport");
                // Grouping Invoice Number shows at once in the sample grid, before any save.
                Assert.Equal(new[] { "Invoice Number" }, sample.GetGridGroupingControl().TableDescriptor.GroupedColumns.Cast<Syncfusion.Grouping.SortColumnDescriptor>().Select(c => c.Name));

                // Invoice Date on or after a date asked at run time, OR one tracking number.
                Press(build, "Button_ToConditionGroups");
                var conditions = Ui.Get<ConditionGroupsDesigner>(build, "ConditionalGroupDesigner");
                Pick(Ui.Get<ListBox>(conditions, "ListBox_FieldList"), "Invoice Date");
                Pick(Ui.Get<ListBox>(conditions, "ListBox_Operators"), "After Or On");
                // Asking the user makes the condition's value LateInput, checked after the save.
                Ui.Get<CheckBox>(conditions, "CheckBox_AskUserForValue").Checked = true;
                Press(conditions, "Button_AddCondition");
                // Later conditions go into a second group.
                Press(conditions, "Button_AddGroup");
                Pick(Ui.Get<ListBox>(conditions, "ListBox_FieldList"), "Tracking ID");
                Pick(Ui.Get<ListBox>(conditions, "ListBox_Operators"), "Is");
                Ui.Get<CheckBox>(conditions, "CheckBox_AskUserForValue").Checked = false;
                // The second condition gets a fixed value instead of asking.
                Ui.Get<SqlValueControl>(conditions, "sqlValueControl").SqlValue = new SqlString("794512345678");
                Press(conditions, "Button_AddCondition");
                Press(build, "Button_Save");

                ReportBluePrint saved = Start.ReportTreeManager.CustomReportGroup.FindReportBluePrint("Invoices Since");
                Assert.DoesNotContain(placeholder, Start.ReportTreeManager.CustomReportGroup.ReportBluePrints);
                // The first group has no join and the second is joined with OR.
                Assert.Equal(new[] { JoinOp.NONE, JoinOp.OR }, saved.Sentences.Select(g => g.JoinOp).ToArray());
                Assert.True(saved.Sentences[0].Parameters.Single().LateInput);
                // The Sort choice survives the save (the sample grid's sorted columns are written back).
                Assert.Equal(SortTypes.Descending, Program.LoadCustomReportGroup().FindReportBluePrint("Invoices Since").DisplayFields.Single(df => df.Column.DisplayName == "Tracking ID").SortType);

                // Run from the tree: the panel asks for the date; one after every invoice leaves the OR'd package only.
                Start.ReportTreeManager.OpenReportBluePrint(saved);
                var shown = (ReportDisplayer)Start.ReportTabManager.ReportTabContainer.SelectedTab.Controls[0];
                // The parameters panel keeps its value controls in a non-public dictionary; only
                // the first condition asks, so it must hold exactly one control, a date picker.
                var asked = Ui.Get<System.Collections.IDictionary>(Ui.Get<ReportParameters>(shown, "ReportParameters"), "qp2ValueControl");
                // Assert.IsType returns the control already cast, so its value is set in the same
                // statement.
                Assert.IsType<SqlValueDatePicker>(asked.Values.Cast<SqlValueControl>().Single()).SqlValue = new SqlString("2030-01-01");
                ReportRunTests.Run("All Data Types");
                // Assert.Single fails unless exactly one record is left.
                Assert.Equal("794512345678", Assert.Single(shown.GetGridGroupingControl().Table.Records).GetValue("Tracking ID"));
            }
        }

        [Fact]
        public void AWholeNumberConditionTakesValuesBelowZeroAndAboveAHundred()
        {
            // Number of Pieces is the whole number column used here.
            DataViewColumn pieces = DataViewLister.GetDataViewByDisplayName(DataViewLister.FBO_DATAVIEW_NAME).RootTable.GetColumnByDisplayName("Number of Pieces");
            foreach (string value in new[] { "150", "-5" })
                Assert.Equal(value, new SqlValueControlFactory().BuildSqlValueControl(pieces, Operator.GREATER_THAN, new SqlString(value)).SqlValue.ToSqlString());
        }

        [Fact]
        public void AConditionEditedToACustomFieldTakesThatField()
        {
            Connection db = TestSql.NewDatabase("cond");
            using (var ui = new Ui(db))
            {
                Ui.CreateCustomField(Program.FieldManager, new ConnectionISqlConnectionProviderAdapter(db));
                // The data views are refreshed after the custom field is created, so the designer
                // built next can list it.
                ui.Main.UpdateDataViews();
                ui.Main.Show();
                var conditions = Ui.Get<ConditionGroupsDesigner>(NewTrackingIdReport(), "ConditionalGroupDesigner");
                Pick(Ui.Get<ListBox>(conditions, "ListBox_FieldList"), "Tracking ID");
                Pick(Ui.Get<ListBox>(conditions, "ListBox_Operators"), "Is");
                Press(conditions, "Button_AddCondition");

                // The condition is clicked, then given the custom field.
                QueryParameter condition = Ui.Get<ReportBluePrint>(conditions, "reportBluePrint").Sentences[0].Parameters.Single();
                Click(Oval(conditions, condition));
                // The custom field is picked from listBox_CustomFields, not from the ordinary
                // field list.
                Pick(Ui.Get<ListBox>(conditions, "listBox_CustomFields"), "Double Net");
                Press(conditions, "Button_AddCondition");
                // With ?. a null Column fails the compare instead of throwing.
                Assert.Equal("Double Net", condition.Column?.DisplayName);
            }
        }

        [Fact]
        public void AReopenedConditionOnACustomFieldSelectsThatFieldAndEdits()
        {
            Connection db = TestSql.NewDatabase("reopen");
            using (var ui = new Ui(db))
            {
                Ui.CreateCustomField(Program.FieldManager, new ConnectionISqlConnectionProviderAdapter(db));
                ui.Main.UpdateDataViews();
                ui.Main.Show();
                BuildCustomReport build = NewTrackingIdReport("Double Net Over");
                var conditions = Ui.Get<ConditionGroupsDesigner>(build, "ConditionalGroupDesigner");
                // Here the first condition is built on the custom field from the start.
                Pick(Ui.Get<ListBox>(conditions, "listBox_CustomFields"), "Double Net");
                Pick(Ui.Get<ListBox>(conditions, "ListBox_Operators"), "More Than");
                Ui.Get<SqlValueControl>(conditions, "sqlValueControl").SqlValue = new SqlString("10");
                Press(conditions, "Button_AddCondition");
                Press(build, "Button_Save");

                // Opened again in a new designer tab, the condition's oval is clicked.
                Start.ReportTreeManager.EditReportBluePrint(Start.ReportTreeManager.CustomReportGroup.FindReportBluePrint("Double Net Over"));
                build = Ui.Get<BuildCustomReport>(Start.ReportTabManager.ReportTabContainer.SelectedTab.Controls[0], "BuildCustomReport");
                Press(build, "Button_ToConditionGroups");
                conditions = Ui.Get<ConditionGroupsDesigner>(build, "ConditionalGroupDesigner");
                QueryParameter condition = Ui.Get<ReportBluePrint>(conditions, "reportBluePrint").Sentences[0].Parameters.Single();
                Click(Oval(conditions, condition));
                // Clicking the oval must load the condition's field, operator and value back into
                // the editor.
                Assert.Equal("Double Net", Ui.Get<ListBox>(conditions, "listBox_CustomFields").SelectedItem?.ToString());
                Assert.Equal("More Than", Ui.Get<ListBox>(conditions, "ListBox_Operators").SelectedItem?.ToString());
                Assert.Equal(condition.Value.ToSqlString(), Ui.Get<SqlValueControl>(conditions, "sqlValueControl")?.SqlValue.ToSqlString());
                Pick(Ui.Get<ListBox>(conditions, "ListBox_Operators"), "Less Than");
                Press(conditions, "Button_AddCondition");
                // The tuple checks field and operator in one assert after the operator is changed.
                Assert.Equal(("Double Net", "Less Than"), (condition.Column?.DisplayName, condition.Op?.DisplayName));

                // The tab's Run Report then runs.
                var designer = (CustomReportDesigner)Start.ReportTabManager.ReportTabContainer.SelectedTab.Controls[0];
                build.RunReportButton.PerformClick();
                // Until polls until the run is done and the button is enabled again.
                Ui.Until(() => designer.GetHasReportRan() && build.RunReportButton.Enabled);
            }
        }

        [Fact]
        public void AConditionGroupAddedAfterADeletedOneIsANewTopLevelGroup()
        {
            using (var ui = new Ui(TestSql.NewDatabase("groups")))
            {
                ui.Main.Show();
                var conditions = Ui.Get<ConditionGroupsDesigner>(NewTrackingIdReport(), "ConditionalGroupDesigner");
                Pick(Ui.Get<ListBox>(conditions, "ListBox_FieldList"), "Tracking ID");
                Press(conditions, "Button_AddCondition");
                Press(conditions, "Button_AddGroup");

                // The second group's "(" is clicked, as the right-click does, and deleted from its menu.
                ReportBluePrint bluePrint = Ui.Get<ReportBluePrint>(conditions, "reportBluePrint");
                var sentences = Ui.Get<SentenceDisplayer>(conditions, "SentenceDisplayer");
                sentences.Refresh();
                // The second group's symbols share its tag; Clickable picks the one that opens the
                // menu.
                TextSymbol group = Ui.Get<Panel>(sentences, "Panel_Displayer").Controls.OfType<TextSymbol>().Single(t => t.Tag == bluePrint.Sentences[1] && t.Clickable);
                Click(group);
                // OnPopup is raised so the menu fills its items as it would on a right-click,
                // before Delete Condition Group is looked up.
                typeof(ContextMenu).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(group.ContextMenu, new object[] { EventArgs.Empty });
                group.ContextMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Delete Condition Group").PerformClick();
                Press(conditions, "Button_AddGroup");
                // One group is left after the delete, so adding one gives two, not three.
                Assert.Equal(2, bluePrint.Sentences.Count);
            }
        }
    }
}
