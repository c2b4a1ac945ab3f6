using System;
using PriraVik.Data.DataView;
using PriraVik.Data.Querying;
using PriraVik.Data.Reporting;
using System.Data.SqlTypes;
using System.Windows.Forms;
using SqlString = System.Data.SqlTypes.SqlString;
namespace PriraVik.FlatFileTool.ReportView
{
    /// <summary>
    /// This class is responsible for creating SqlValueControl instances given input parameters.
    /// </summary>
    public class SqlValueControlFactory
    {
        /// <summary>
        /// Keeps track of the associated operator and column for this control
        /// </summary>
        private DataViewColumn column = null;
        private Operator op = null;
        private Operator[] operatorHeader;
        /// <summary>
        /// We have a list of available <c>DataViewColumn</c> and operators.  For each
        /// column type that we have, we have a list of compatable operators.  For
        /// each combination of operator--type, we have a SqlValue control that
        /// we wish to draw.  This array stores the Type of the <c>DataViewColumn</c>.
        /// </summary>
        private Type[] typeHeader;
        /// <summary>
        /// For each combination of column type and operator, this table stores the
        /// type of SqlValue control to draw.  It is one index longer than the number
        /// of column types and one index longer than the number of operators; these
        /// last spots are reserved for types and operators that aren't in the headers.
        /// </summary>
        private Type[,] controlLookupTable;
        /// <summary>
        /// Creates an instance of a SqlValue factory object.  There is a need
        /// to create an instance of this object before one can draw a <c>SqlValueControl</c>
        /// Data members for this control are initialized here.
        /// </summary>
        public SqlValueControlFactory()
        {
            // The headers and table are built once per factory, and every lookup depends on them
            // being set.
            this.SetupHeadersAndLookupTable();
        }
        /// <summary>
        /// Returns the appropriate Control to draw given this column and operator.
        /// </summary>
        /// <param name="column">The column that is being draw</param>
        /// <param name="Operator">The operator to use to compare the windows control to the database</param>
        /// <returns></returns>
        public SqlValueControl BuildSqlValueControl(DataViewColumn column, 
            Operator Operator)
        {
            // The fields are stored before the null check, so a null argument still replaces the
            // previous column and operator.
            this.column = column;
            this.op = Operator;
            
            // No column or operator selected yet, return null
            if (column == null || Operator == null)
            {
                return null;
            }

            Type controlToDraw = this.LookupControlToDraw(this.column, this.op);

            // Every control type in the table must be a SqlValueControl with a public
            // parameterless constructor, or GetConstructor returns null and Invoke fails.
            SqlValueControl control = (SqlValueControl) controlToDraw.GetConstructor(
                   new Type[]{}).Invoke(new object[]{});

            // Init runs before the control is returned so it already knows its column and operator
            // when the caller adds it to a form.
            control.Init(this.column, this.op);

            return control;
        }

        /// <summary>
        /// Returns the appropriate Control to draw given this column and operator and sqlValue
        /// </summary>
        /// <param name="column">The column that is being draw</param>
        /// <param name="Operator">the operator that is being used</param>
        /// <param name="value">The SqlValue that is being created on this control</param>
        /// <returns></returns>
        public SqlValueControl BuildSqlValueControl(DataViewColumn column,
            Operator Operator,
            ISqlValue value)
        {
            this.column = column;
            this.op = Operator;
            
            // No column or operator selected yet, return null
            if (column == null || Operator == null)
            {
                return null;
            }

            Type controlToDraw = LookupControlToDraw(this.column, this.op);
            SqlValueControl control = 
                (SqlValueControl) controlToDraw.GetConstructor(new Type[]{}).Invoke(new object[]{});
            control.Init(this.column, this.op);
            // A null value keeps whatever default Init set up instead of overwriting it.
            if(value != null)
            {
                // SqlValue is assigned after Init so the value is applied to a control already set
                // up for this column and operator.
                control.SqlValue = value;
            }
            // Force the repaint
            control.Invalidate();
 
            return control;
        }


        /// <summary>
        /// This method does a table lookup and returns the Type of control that
        /// for a given column, operator combination
        /// </summary>
        /// <param name="col">The column requesting the control.</param>
        /// <param name="op">The operator for the column requesting the control.</param>
        /// <returns></returns>
        private Type LookupControlToDraw(DataViewColumn col, 
            Operator op)
        {
            // Returns null for a null column or operator; both public builders already return
            // before reaching this point.
            if(col == null || op == null) { return null;}

            int type = this.FindTypeIndex(col.ColumnType);
            int oper = this.FindOperatorIndex(op);

            return this.controlLookupTable[type, oper];
        }
        /// <summary>
        /// Find and return the index of this type in the type array
        /// </summary>
        /// <param name="colType"></param>
        /// <returns>index of the type or the length of the array if the index doesn't exit</returns>
        private int FindTypeIndex(Type colType)
        {
            for (int i = 0; i < this.typeHeader.Length; i++)
            {
                if (typeHeader[i].Equals(colType))
                {
                    return i;
                }
            }

            // Returning Length rather than -1 lands on the extra catch-all row of
            // controlLookupTable, so an unlisted type such as SqlBoolean maps to row 6.
            return this.typeHeader.Length;
        }

        /// <summary>
        /// Find and return the index of this operator in the operator array
        /// </summary>
        /// <param name="op"></param>
        /// <returns>index of the operator or the length of the array if the index doesn't exit</returns>
        private int FindOperatorIndex(Operator op)
        {   
            for (int i = 0; i < this.operatorHeader.Length; i++)
            {
                // Compares with op.Equals, so matching follows however Operator defines equality;
                // op must be non-null, which LookupControlToDraw checks first.
                if (op.Equals(this.operatorHeader[i]))
                {
                    return i;
                }
            }

            // Returning Length lands on the extra catch-all column, so every operator outside the
            // header shares column 3.
            return this.operatorHeader.Length;
        }
        /// <summary>
        /// This method builds the header lists and the lookuptable.
        /// </summary>
        private void SetupHeadersAndLookupTable()
        {

            operatorHeader = new Operator[] 
            { 
                Operator.IS_FOR_STR_SELECT_BOX, 
                Operator.ON_SELECT_BOX, 
                Operator.EQUAL_TO_SELECT_BOX
            };
            
            typeHeader = new Type[] 
            {
                typeof(SqlInt32),
                typeof(SqlByte),
                typeof(SqlDouble),
                typeof(SqlMoney),
                typeof(SqlDateTime),
                typeof(SqlString)
            };
            // Cells left unset stay null, e.g. SqlMoney with EQUAL_TO [3,2] or an unlisted type
            // with ON [6,1]; BuildSqlValueControl calls GetConstructor on the looked-up Type, so a
            // null cell throws there.
            controlLookupTable = new Type[typeHeader.Length + 1, operatorHeader.Length + 1];
            // Rows follow typeHeader order (0 SqlInt32 … 5 SqlString, 6 any other type) and
            // columns follow operatorHeader order (0 IS_FOR_STR, 1 ON, 2 EQUAL_TO, 3 any other
            // operator); reordering either header silently remaps every entry below.
            controlLookupTable[0, 2] = typeof(SqlValueComboBox); // SqlInt32 EQUAL_TO SqlComboBox
            controlLookupTable[1, 2] = typeof(SqlValueComboBox); // SqlByte EQUAL_TO SqlComboBox
            controlLookupTable[2, 2] = typeof(SqlValueComboBox); // SqlDouble EQUAL_TO SqlComboBox
            controlLookupTable[4, 1] = typeof(SqlValueComboBox); // SqlDateTime ON SqlComboBox
            controlLookupTable[1, 0] = typeof(SqlValueComboBox); // SqlByte IS_FOR_STRING SqlComboBox

            controlLookupTable[5, 0] = typeof(SqlValueComboBox); // SqlString IS_FOR_STRING SqlComboBox
            controlLookupTable[0, 3] = typeof(SqlValueNumericUpDown); // SqlInt32 other operator SqlIntegerNumericUpDown
            controlLookupTable[1, 3] = typeof(SqlValueNumericUpDown); // SqlByte other operator SqlIntegerNumericUpDown
            controlLookupTable[2, 3] = typeof(SqlValueDoubleTextBox); // SqlDouble other operator SqlDoubleTextBox
            controlLookupTable[3, 3] = typeof(SqlValueCurrencyTextBox); // SqlMoney other operator SqlCurrencyTextBox
            controlLookupTable[4, 3] = typeof(SqlValueDatePicker); // SqlDateTime other operator SqlDateControl
            controlLookupTable[5, 3] = typeof(SqlValueTextBox); // SqlString other operator SqlTextBox
            controlLookupTable[6, 3] = typeof(SqlValueTextBox); // other type, other operator SqlTextBox

        }
    }
}
