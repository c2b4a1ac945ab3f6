/*
 * Provides WinForms input controls that each edit one value of a report filter condition and
 * expose it as an ISqlValue. A caller creates a concrete control, calls Init with the filtered
 * column and operator, then reads or writes SqlValue; UpdateValue reloads defaults from another
 * connection. The date picker and combo box look up defaults through DefaultValueFinder. They use
 * Program.DefaultConnection during Init and the passed connection in UpdateValue, and keep the
 * operator and column from Init for later refreshes. Each control wraps one child control docked
 * to fill it and snaps to 150 by 30 pixels when AutoSize is switched on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PriraVik.Data.Database;
using PriraVik.Data.DataView;
using PriraVik.Data.Helpers;
using PriraVik.Data.Querying;
using PriraVik.Data.Reporting;
using Syncfusion.Windows.Forms.Tools;
using Operator=PriraVik.Data.Querying.Operator;
namespace PriraVik.FlatFileTool.ReportView
{
    public abstract class SqlValueControl : UserControl
    {
        /// <summary>
        /// Does nothing by default, so only controls whose defaults come from the database override
        /// it: SqlValueDatePicker and SqlValueComboBox.
        /// </summary>
        public virtual void UpdateValue(Connection conn)
        {
        }
        /// <summary>
        /// Receives the column being filtered and the chosen operator; implementations that need
        /// neither leave the body empty.
        /// </summary>
        public abstract void Init(DataViewColumn Column, Operator Operator);
        /// <summary>
        /// Reading turns the current input into SQL-ready text wrapped in a SqlString; writing
        /// loads a saved value back into the control.
        /// </summary>
        public abstract ISqlValue SqlValue { get; set; }
    }
    
    public class SqlValueNumericUpDown : SqlValueControl
    {
        NumericUpDown control;
        /// <summary>
        /// Nothing assigns it, so it keeps the decimal default of 0 and the box starts at 0.
        /// </summary>
        private decimal defaultValue;

        public SqlValueNumericUpDown()
        {
            // The range is widened to the full int range so the int cast in the SqlValue getter
            // stays in range.
            control = new NumericUpDown() {Dock = DockStyle.Fill, Minimum = int.MinValue, Maximum = int.MaxValue};
            // Only the switch to AutoSize = true applies the fixed size; turning it off keeps
            // whatever size is current.
            this.AutoSizeChanged += (sender, arg) =>
                                        {
                                            if (this.AutoSize)
                                            {
                                                this.Height = 30;
                                                this.Width = 150;
                                            }
                                        };
            control.Value = defaultValue;
            this.Controls.Add(control);
        }

        public override void Init(DataViewColumn Column, Operator Operator)
        {

        }

        public override ISqlValue SqlValue
        {
            // The cast drops any fraction toward zero, so a value of 42 is sent as the text "42".
            get { return new SqlString(((int)control.Value).ToString()); }
            // int.Parse throws a FormatException when the saved text is not a plain integer, such
            // as "4.5".
            set { control.Value = int.Parse(value.ToSqlString()); }
        }
    }


    public class SqlValueDoubleTextBox : SqlValueControl
    {
        Syncfusion.Windows.Forms.Tools.DoubleTextBox control;
        /// <summary>
        /// Nothing assigns it, so the box starts at 0.0.
        /// </summary>
        private double defaultValue;
        public SqlValueDoubleTextBox()
        {
            control = new DoubleTextBox() {Dock = DockStyle.Fill};
            this.AutoSizeChanged += (sender, arg) =>
                                        {
                                            if (this.AutoSize)
                                            {
                                                this.Height = 30;
                                                this.Width = 150;
                                            }
                                        };
            control.DoubleValue = defaultValue;
            this.Controls.Add(control);
        }


        public override void Init(DataViewColumn Column, Operator Operator)
        {

        }

        public override ISqlValue SqlValue
        {
            // Returns the displayed text as it is, without parsing it into a number.
            get { return new SqlString(control.Text); }
            set { control.Text = value.ToSqlString(); }
        }
    }

    public class SqlValueCurrencyTextBox : SqlValueControl
    {
        CurrencyTextBox control;
        private decimal defaultValue = 0.00M;
        public SqlValueCurrencyTextBox()
        {
            control = new CurrencyTextBox() {Dock = DockStyle.Fill};
            this.AutoSizeChanged += (sender, arg) =>
                                        {
                                            if (this.AutoSize)
                                            {
                                                this.Height = 30;
                                                this.Width = 150;
                                            }
                                        };
            control.DecimalValue = defaultValue;
            this.Controls.Add(control);
        }


        public override void Init(DataViewColumn Column, Operator Operator)
        {

        }

        public override ISqlValue SqlValue
        {
            // Decimal.ToString formats with the current culture, and the setter parses with the
            // same culture, so a value read here round-trips through the setter on the same
            // machine.
            get { return new SqlString(control.DecimalValue.ToString()); }
            // decimal.Parse throws a FormatException on text that is not a number.
            set { control.DecimalValue = decimal.Parse(value.ToSqlString()); }
        }
    }

    public class SqlValueDatePicker : SqlValueControl
    {
        DateTimePickerAdv control;
        /// <summary>
        /// Set to the current date and time in the constructor, so the picker shows now until Init
        /// or UpdateValue replaces it.
        /// </summary>
        private DateTime defaultValue;
        /// <summary>
        /// Kept from Init so UpdateValue and the SqlValue getter can repeat the operator-specific
        /// handling.
        /// </summary>
        PriraVik.Data.Querying.Operator op;
        DataViewColumn column;
        public SqlValueDatePicker()
        {
            // With no checkbox, an empty date is represented only by BindableValue being null.
            control = new DateTimePickerAdv() {Dock = DockStyle.Fill, Format = DateTimePickerFormat.Short, ShowCheckBox = false};
            defaultValue = DateTime.Now;
            this.AutoSizeChanged += (sender, arg) =>
                                        {
                                            if (this.AutoSize)
                                            {
                                                this.Height = 30;
                                                this.Width = 150;
                                            }
                                        };
            control.Value = defaultValue;
            this.Controls.Add(control);

        }

        public override void Init(DataViewColumn Column, Operator Operator)
        {
            this.op = Operator;
            this.column = Column;
            // Only columns of type SqlDateTime get database defaults. Other columns, or a missing
            // Program.DefaultConnection, leave the picker at the current date.
            if (typeof (System.Data.SqlTypes.SqlDateTime).Equals(Column.ColumnType))
            {
                if (Program.DefaultConnection != null)
                {
                    // Looks up the earliest and latest dates stored in the column.
                    MinMaxDate minMax = PriraVik.Data.Helpers.DefaultValueFinder.FindMinMax(Program.DefaultConnection, Column);

                    // Lower-bound operators start at the earliest stored date, while upper-bound
                    // and exact-match operators start at the latest. A bound equal to the
                    // NULL_DATETIME sentinel clears the picker, and operators not listed here
                    // leave it unchanged.
                    if (Operator.AFTER == Operator || Operator.AFTER_OR_ON == Operator)
                    {
                        // Dates are compared by their string form rather than by value, so a date
                        // that prints the same as the sentinel counts as the sentinel.
                        if (minMax.minDate.ToString().Equals(FBODataView.NULL_DATETIME.ToString()))
                            control.BindableValue = null;
                        else
                            control.Value = minMax.minDate;

                    }
                    else if (Operator.BEFORE == Operator || Operator.BEFORE_OR_ON == Operator)
                    {
                        if (minMax.maxDate.ToString().Equals(FBODataView.NULL_DATETIME.ToString()))
                            control.BindableValue = null;
                        else
                            control.Value = minMax.maxDate;

                    }
                    else if (Operator.ON == Operator)
                    {
                        if (minMax.maxDate.ToString().Equals(FBODataView.NULL_DATETIME.ToString()))
                            control.BindableValue = null;
                        else
                            control.Value = minMax.maxDate;
                    }
                   
                    // Forces a repaint so the new value or the cleared state shows at once.
                    this.control.Invalidate();
                }
            }
        }

        /// <summary>
        /// Repeats Init's choice of default with the given connection but without the SqlDateTime
        /// type check or the connection null check, so it relies on Init having stored a column
        /// first.
        /// </summary>
        public override void UpdateValue(Connection conn)
        {
            MinMaxDate minMax = PriraVik.Data.Helpers.DefaultValueFinder.FindMinMax(conn, column);

            if (Operator.AFTER == op || Operator.AFTER_OR_ON == op)
            {
                if (minMax.minDate.ToString().Equals(FBODataView.NULL_DATETIME.ToString()))
                    control.BindableValue = null;
                else
                    control.Value = minMax.minDate;

            }
            else if (Operator.BEFORE == op || Operator.BEFORE_OR_ON == op)
            {
                if (minMax.maxDate.ToString().Equals(FBODataView.NULL_DATETIME.ToString()))
                    control.BindableValue = null;
                else
                    control.Value = minMax.maxDate;

            }
            else if (Operator.ON == op)
            {
                if (minMax.maxDate.ToString().Equals(FBODataView.NULL_DATETIME.ToString()))
                    control.BindableValue = null;
                else
                    control.Value = minMax.maxDate;
            }

            this.control.Invalidate();
        }

        public override ISqlValue SqlValue
        {
            get {
                // For lower-bound operators, an empty picker is sent as the NULL_DATETIME sentinel
                // text rather than as an empty string.
                if (op == Operator.AFTER || op == Operator.AFTER_OR_ON)
                {
                    if (control.BindableValue == null)
                    {
                        return new SqlString(FBODataView.NULL_DATETIME.ToString());
                    }
                }
                // Other operators send an empty string for an empty picker, and otherwise the
                // date's ToString form.
                return new SqlString(control.BindableValue == null ? "" : (control.BindableValue).ToString()); 
            }

            set
            {

                DateTime parsed;
                // Parses value.ToString(), not ToSqlString(). Text that fails to parse, such as an
                // empty value, clears the picker.
                if (DateTime.TryParse(value.ToString(), out parsed))
                {
                    // The sentinel becomes an empty picker again, which mirrors what the getter
                    // emits for AFTER operators.
                    if (parsed.Equals(FBODataView.NULL_DATETIME))
                        control.BindableValue = null;
                    else
                        control.BindableValue = parsed;
                }
                else
                {
                    control.BindableValue = null;
                }
                
            }
        }
    }

    public class SqlValueTextBox : SqlValueControl
    {
        TextBox control;
        private string defaultValue = "";
        public SqlValueTextBox()
        {
            control = new TextBox() {Dock = DockStyle.Fill};
            this.AutoSizeChanged += (sender, arg) =>
                                        {
                                            if (this.AutoSize)
                                            {
                                                this.Height = 30;
                                                this.Width = 150;
                                            }
                                        };
            control.Text = defaultValue;
            this.Controls.Add(control);
        }


        public override void Init(DataViewColumn Column, Operator Operator)
        {

        }

        public override ISqlValue SqlValue
        {
            get { return new SqlString(control.Text); }
            set { control.Text = value.ToSqlString(); }
        }
    }

    public class SqlValueComboBox : SqlValueControl
    {
        ComboBox control;
        /// <summary>
        /// Starts empty, so the constructor's loop adds nothing. Init and UpdateValue replace the
        /// list with the column's distinct values for select-box operators.
        /// </summary>
        private List<object> defaultValue = new List<object>();
        private Operator op;
        private DataViewColumn column;
        public SqlValueComboBox()
        {
            // Suggest-append completion draws from the loaded items, but the default DropDown
            // style still accepts typed text that is not in the list.
            control = new ComboBox() {Dock = DockStyle.Fill, AutoCompleteMode = AutoCompleteMode.SuggestAppend, AutoCompleteSource = AutoCompleteSource.ListItems};
            this.AutoSizeChanged += (sender, arg) =>
                                        {
                                            if (this.AutoSize)
                                            {
                                                this.Height = 30;
                                                this.Width = 150;
                                            }
                                        };
            foreach (var item in defaultValue)
            {
                control.Items.Add(item);
            }
            this.Controls.Add(control);
        }


        public override void Init(DataViewColumn Column, Operator Operator)
        {
            this.op = Operator;
            this.column = Column;
            if (Program.DefaultConnection != null)
            {
                // The distinct values are fetched for every operator, even ones that then ignore
                // them.
                List<object> values =
                    PriraVik.Data.Helpers.DefaultValueFinder.FindDistinctValues(Program.DefaultConnection, Column);

                // Only the three select-box operators adopt the fetched values. Any other operator
                // reuses the list from an earlier call, which is empty on the first call.
                if (Operator.IS_FOR_STR_SELECT_BOX == op)
                {
                    defaultValue = values;
                }
                else if (Operator.EQUAL_TO_SELECT_BOX == op)
                {
                    defaultValue = values;
                }
                else if (Operator.ON_SELECT_BOX == op)
                {
                    defaultValue = values;
                }
                // BeginUpdate and EndUpdate suppress repainting while the list is rebuilt.
                control.BeginUpdate();
                control.Items.Clear();
                // "Any" always goes first, so the list is never empty, the Count check always
                // passes, and index 0 selects "Any".
                control.Items.Add("Any");
                foreach (var item in defaultValue)
                {
                    control.Items.Add(item);
                }
                if (control.Items.Count > 0)
                    control.SelectedIndex = 0;
                control.EndUpdate();


            }
        }

        /// <summary>
        /// Does the same rebuild as Init against the given connection and resets the selection to
        /// "Any". A null connection leaves the items and the selection untouched.
        /// </summary>
        public override void UpdateValue(Connection conn)
        {
            if (conn != null)
            {
                List<object> values = PriraVik.Data.Helpers.DefaultValueFinder.FindDistinctValues(conn, column);



                if (Operator.IS_FOR_STR_SELECT_BOX == op)
                {
                    defaultValue = values;
                }
                else if (Operator.EQUAL_TO_SELECT_BOX == op)
                {
                    defaultValue = values;
                }
                else if (Operator.ON_SELECT_BOX == op)
                {
                    defaultValue = values;
                }
                control.BeginUpdate();
                control.Items.Clear();
                control.Items.Add("Any");
                foreach (var item in defaultValue)
                {
                    control.Items.Add(item);
                }
                if (control.Items.Count > 0)
                    control.SelectedIndex = 0;
                control.EndUpdate();


            }
        }

        public override ISqlValue SqlValue
        {
            get
            {
                string rs = control.Text;
                // "Any", or no text, maps to an empty SqlString. Anything else, including typed
                // text that is not in the list, passes through unchanged.
                if (rs == null || rs == "Any") return new SqlString("");
                return new SqlString(rs);
            }
            set
            {
                // Selects the first item whose string form matches. If none matches, the selection
                // stays as it was, so a value written before the items are loaded is not shown.
                for (int i = 0; i < control.Items.Count; i++)
                {
                    if (value.ToString().Equals(control.Items[i].ToString()))
                    {
                        control.SelectedIndex = i;
                        return;
                    }
                }
            }
        }
    }
}
