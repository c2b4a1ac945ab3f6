/*
 * Drives the custom-field window end to end on the test database. A formula naming an unknown
 * field is refused, while a valid one is built with the autocomplete box and then appears both in
 * the designer and in a report's results. Deleting the field removes it from that report, and the
 * tutorial link opens the tutorial window.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PriraVik.Data.DataView;
using PriraVik.Data.Fields;
using PriraVik.Data.Fields.Info;
using PriraVik.Data.Reporting;
using PriraVik.FlatFileTool;
using PriraVik.FlatFileTool.AutoComplete.AutoCompleteTextBox;
using PriraVik.FlatFileTool.CustomFields;
using Xunit;

namespace PriraVik.Tests
{
    public class CustomFieldsWindowTests
    {
        [Fact]
        public void AFormulaFieldIsCheckedCreatedUsedInAReportAndDeletedFromIt()
        {
            using (var ui = new Ui(Ui.Db))
            {
                var view = new CustomFieldsView();
                new CustomFieldsPresenter(view, Program.Connections, new SimpleFFTParser()).ShowView(ui.Main);
                var name = Ui.Get<TextBox>(view, "TextBox_CustomFieldName");
                var formula = Ui.Get<AutoCompleteTextBox>(view, "TextBox_NewFormula");
                var create = Ui.Get<Button>(view, "Button_Save");
                // Clicks Create, with the given handler answering the dialog that opens, then
                // polls until the button reads &Create so that later checks see the finished save.
                void Create(Action<Form> answer)
                {
                    ui.Answering(create.PerformClick, answer);
                    Ui.Until(() => create.Text == "&Create");
                }

                // A formula naming an unknown field shows its error, and no field is made.
                name.Text = "Bad Field";
                formula.Text = "[No Such Field] + 1";
                Create(Ui.Press("OK"));
                Assert.Contains("[No Such Field]", ui.Messages.Last());
                Assert.DoesNotContain(Program.FieldManager.IdealCustomFields, f => f.FieldName == "Bad Field");

                // The box completes the field name at the caret; Enter inserts it.
                name.Text = "Double Net";
                formula.Text = "[Shipment Ne";
                // Putting the caret at the end and setting SelectedText types the t as a user
                // would, so the box can offer completions for the partial name; DoEvents lets that
                // happen before Enter is sent.
                formula.Select(formula.Text.Length, 0);
                formula.SelectedText = "t";
                Application.DoEvents();
                // OnKeyDown is protected, so reflection raises the Enter key that accepts the
                // suggested field name.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(formula, new object[] { new KeyEventArgs(Keys.Enter) });
                formula.AppendText(" * 2");
                Assert.Equal("[Shipment Net Charge Amount] * 2", formula.Text);
                Create(Ui.Press("OK"));

                // The designer lists it (the view's columns) and a report shows it.
                Assert.Contains(ui.Main.FBODataCustomColumns, c => c.DisplayName == "Double Net");
                var bluePrint = new ReportBluePrint("Double Net Report", DataViewLister.GetDataViewByDisplayName(DataViewLister.FBO_DATAVIEW_NAME), "FBOData.Tracking ID-<, FBOData.Double Net");
                Start.ReportTreeManager.CustomReportGroup.ReportBluePrints.Add(bluePrint);
                DataTable rows = bluePrint.CreateReport().RunReport(Ui.Db);
                // DisplayFields[1] is the Double Net column, and its SqlName names the result
                // column holding the computed value for that tracking ID.
                Assert.Equal(62.08m, Convert.ToDecimal(rows.Select("TrackingId = '794512345678'")[0][bluePrint.DisplayFields[1].Column.SqlName]));

                // Deleting it, after Yes to the warning naming the report, takes it out of that report.
                var fields = Ui.Get<ComboBox>(view, "ComboBox_SelectedCustomField");
                fields.SelectedItem = fields.Items.Cast<IdealCustomFieldInfo>().First(f => f.FieldName == "Double Net");
                // Yes answers the deletion warning, and the following line polls the field manager
                // until the field is gone.
                ui.Answering(Ui.Get<Button>(view, "Button_DeleteSelectedField").PerformClick, Ui.Press("Yes"));
                Ui.Until(() => !Program.FieldManager.IdealCustomFields.Any(f => f.FieldName == "Double Net"));
                Assert.Contains("Double Net Report", ui.Messages.Last());
                Assert.Equal(new[] { "Tracking ID" }, bluePrint.DisplayFields.Select(d => d.Column.DisplayName));

                // The intro's link opens the tutorial.
                typeof(CustomFieldsView).GetMethod("OnClick_ShowTutorialWindow", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { null, null });
                TutorialWindow tutorial = Application.OpenForms.OfType<TutorialWindow>().Single();
                Assert.StartsWith("Custom Field Tutorial", Ui.Get<RichTextBox>(tutorial, "RTB_Tutorial").Text);
                // Closed so the tutorial window does not stay open after the test.
                tutorial.Close();
            }
        }
    }
}
