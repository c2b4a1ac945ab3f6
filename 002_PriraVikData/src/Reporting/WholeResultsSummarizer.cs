/*
 * Supplies grid group summaries from totals computed beforehand instead of from the grid's own
 * rows. Groupings holds, for each group level, rows of key strings that must be sorted in
 * CompareRow order. Results holds the matching floats, indexed by group level, row and summary
 * position. CreateWholeResultSummary turns a grid record into those three indexes and wraps the
 * stored value in a WholeResultSummary. When several summaries are combined, the one from the
 * lowest group level wins.
 */
using System;
using System.Collections.Generic;
using PriraVik.Data.Database;
using Syncfusion.Grouping;
using System.Data;
using System.Windows.Forms;
using Syncfusion.Collections;
using Syncfusion.Collections.BinaryTree;

namespace PriraVik.Data.Reporting
{
	public class SummaryCreator
	{
		private List<List<string[]>> _groupings = new List<List<string[]>>();
		public List<List<string[]>> Groupings { get { return _groupings; } set { _groupings = value; } }
		
		
		public List<List<float[]>> Results { get; set; }
		public List<string> SummedFieldsOrder = new List<string>();

		/// <summary>
		/// Example: a record at group level 2 whose grouped columns hold "East" and "Retail" is
		/// binary-searched in Groupings[2]. If it is found at row 4 and the summary resolves to
		/// index 1, the value is Results[2][4][1]. A null record gets group level int.MaxValue, so
		/// it loses every Combine.
		/// </summary>
		public ITreeTableSummary CreateWholeResultSummary(SummaryDescriptor sd, Record record)
		{
			if (record != null)
			{
				int groupLevel = record.GroupLevel;
				int rowLevel = 0;
				if (groupLevel > 0)
				{
					object[] values = new object[record.ParentTableDescriptor.GroupedColumns.Count];
					for (int i = 0; i < record.ParentTableDescriptor.GroupedColumns.Count; i++)
					{
						values[i] = record.GetValue(record.ParentTableDescriptor.GroupedColumns[i].FieldDescriptor);
					}
					rowLevel = LookupRowLevel(record.GroupLevel, values);
					//if the record level lookup fails, let's move up to the parent row and creat the row level query from there
					if (rowLevel == -1)
					{
						// The fallback rebuilds the key from the chain of parent group categories,
						// deepest group first. Dates are formatted as MM/dd/yyyy so they compare
						// equal to the stored key text.
						int index = groupLevel;
						Group pGroup = record.ParentGroup;
						while (index > 0)
						{
							values[index - 1] = pGroup.Category;
							if (values[index - 1] is DateTime)
							{
								values[index - 1] = string.Format("{0:MM/dd/yyyy}",(DateTime)values[index-1]);
							}
							pGroup = pGroup.ParentGroup;
							index -= 1;
						}
						rowLevel = LookupRowLevel(groupLevel, values);
					}
				}
				int summaryLevel = LookupSummaryLevel(sd, record.ParentTable.TableDescriptor.Summaries);

				if (rowLevel == -1 || summaryLevel == -1)
				{
					return new WholeResultSummary(groupLevel, rowLevel, summaryLevel, 0, false);
				}

				float result = LookupResult(groupLevel, rowLevel, summaryLevel);

				return new WholeResultSummary(groupLevel, rowLevel, summaryLevel, result, true);

				
			}
			else
			{
				return new WholeResultSummary(int.MaxValue, -1, -1, 0, false);
			}
		}

		private int LookupRowLevel(int groupLevel, object[] values)
		{
			// Returns -1 for an unknown level or an empty list. With an empty list the loop never
			// runs and compareResult stays -1.
			if (groupLevel >= Groupings.Count)
			{
				return -1;
			}

			List<string[]> TableGroupings = Groupings[groupLevel];

			int lo = 0;
			int hi = TableGroupings.Count-1;
			int mid = (hi + lo) / 2;
			int compareResult = -1;

			while (lo <= hi)
			{
				compareResult = CompareRow(values, TableGroupings[mid]);
				if (compareResult < 0)
				{
					hi = mid - 1;
				}
				else if (compareResult > 0)
				{
					lo = mid + 1;
				}
				else
				{
					break;
				}
				mid = (hi + lo) / 2;
			}

			if (compareResult != 0)
			{
				return -1;
			}

			return mid;
		}

		
		private int CompareRow(object[] values, string[] row)
		{

			for (int i = 0; i < row.Length; i++)
			{
				string valueStr = values[i] != null ? values[i].ToString() : "null";
				string rowStr = row[i] != null ? row[i] : "null";

				int cr;
				//strings of 30 or more characters may have been cut off at the 30 char limit,
				//so a prefix match counts as a match unless the stored string is blank.
				if (rowStr.Length >= 30 && rowStr.StartsWith(valueStr) && (rowStr.Trim().Length != 0 || valueStr == rowStr))
				{
					cr = 0;
				}
				else if(valueStr.Contains(".")&&valueStr.EndsWith("00")&&valueStr.Equals(rowStr+"00"))
				{
					cr = 0;
				}
				else
				{
					cr = valueStr.CompareTo(rowStr);
				}


				if (cr != 0)
				{
					return cr;
				}
			}

			return 0;
		}

		private int LookupSummaryLevel(SummaryDescriptor sd, SummaryDescriptorCollection sdc)
		{
			// A summary named "Total<field>_SUM" takes that field's position in SummedFieldsOrder.
			// Any other summary falls back to its position in the table's summary collection.
			for (int i = 0; i < SummedFieldsOrder.Count; i++)
			{
				string sfn = SummedFieldsOrder[i];
				if ("Total" + sfn + "_SUM" == sd.Name)
				{
					return i;
				}
			}

			for (int i = 0; i < sdc.Count; i++)
			{
				if (sd == sdc[i])
				{
					return i;
				}
			}

			return -1;
		}

		private float LookupResult(int groupLevel, int rowLevel, int summaryLevel)
		{
			// Out-of-range indexes give 0 instead of throwing. A row level of -1 never gets here,
			// because CreateWholeResultSummary returns before calling this method.
			if (groupLevel >= Results.Count ||
				rowLevel >= Results[groupLevel].Count ||
				summaryLevel >= Results[groupLevel][rowLevel].Length)
			{
				return 0;
			}

			if (rowLevel < Results[groupLevel].Count)
			{
				return Results[groupLevel][rowLevel][summaryLevel];
			}
			return 0;
		}
		
	}

	public class WholeResultSummary : SummaryBase
	{
		private readonly float _sum;
		private readonly int _groupLevel;
		private int _rowLevel;
		private int _summaryLevel;
		private bool _fromRecord;
		public WholeResultSummary(int groupLevel, int rowLevel, int summaryLevel, float sum, bool fromRecord)
		{
			_sum = sum;
			_groupLevel = groupLevel;
			_rowLevel = rowLevel;
			_summaryLevel = summaryLevel;
			_fromRecord = fromRecord;
		}
		public float Sum
		{
			get { return _sum; }
		}

		public override SummaryBase Combine(SummaryBase other)
		{
			var otherDa = other as WholeResultSummary;
			if (otherDa == null)
			{
				return this;
			}
			// Return the value with the record at the highest group level
			if (otherDa._groupLevel < _groupLevel)
				return otherDa;

			return this;
		}

		public override string ToString()
		{
			return _sum.ToString();
		}
	}
}
