// Stands in for Syncfusion's grouping engine (Syncfusion.Grouping, paid licence): tables, records, groups,
// sort/group descriptors and summaries over a System.Data source, on plain .NET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using Syncfusion.Collections;
using Syncfusion.Collections.BinaryTree;

namespace Syncfusion.Grouping
{
	public enum EngineOptimizations { None, PassThroughSort }

	/// <summary>
	/// Only two kinds exist in this stub; Syncfusion's SummaryType has more, such as Count.
	/// </summary>
	public enum SummaryType { DoubleAggregate, Int64Aggregate }

	public class FieldDescriptor
	{
		internal FieldDescriptor(string name) { Name = name; }
		public string Name { get; }
	}

	public class RelationDescriptor
	{
		public string Name { get; internal set; }
	}

	/// <summary>A grouped or sorted column; two descriptors of the same column are equal.</summary>
	public class SortColumnDescriptor
	{
		public SortColumnDescriptor(string name, ListSortDirection direction)
		{
			Name = name;
			SortDirection = direction;
		}
		public string Name { get; }
		public ListSortDirection SortDirection { get; internal set; }
		public FieldDescriptor FieldDescriptor => new FieldDescriptor(Name);
		public override bool Equals(object obj) => obj is SortColumnDescriptor other && other.Name == Name;
		public override int GetHashCode() => (Name ?? "").GetHashCode();
	}

	/// <summary>Raises Changing before and Changed after every change.</summary>
	public class SortColumnDescriptorCollection : IEnumerable
	{
		readonly List<SortColumnDescriptor> items = new List<SortColumnDescriptor>();
		public event ListPropertyChangedEventHandler Changing;
		public event ListPropertyChangedEventHandler Changed;
		public int Count => items.Count;
		public SortColumnDescriptor this[int index] => items[index];
		public bool Contains(SortColumnDescriptor item) => items.Contains(item);
		public void Add(SortColumnDescriptor item) => Change(ListPropertyChangedType.Add, items.Count, item, () => items.Add(item));
		public void Remove(SortColumnDescriptor item) => Change(ListPropertyChangedType.Remove, items.IndexOf(item), item, () => items.Remove(item));
		public void Clear() => Change(ListPropertyChangedType.Clear, -1, null, items.Clear);
		public IEnumerator GetEnumerator() => items.GetEnumerator();

		/// <summary>Reverses the direction of one column (a header click on a sorted column).</summary>
		internal void Toggle(int index)
		{
			SortColumnDescriptor item = items[index];
			Change(ListPropertyChangedType.Set, index, item, () => item.SortDirection = item.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending);
		}

		void Change(ListPropertyChangedType action, int index, SortColumnDescriptor item, Action apply)
		{
			var e = new ListPropertyChangedEventArgs(action, index, item);
			Changing?.Invoke(this, e);
			apply();
			Changed?.Invoke(this, e);
		}
	}

	public abstract class SummaryBase : ITreeTableSummary
	{
		public abstract SummaryBase Combine(SummaryBase other);
	}

	public delegate ITreeTableSummary CreateSummaryDelegate(SummaryDescriptor sd, Record record);

	public class SummaryDescriptor
	{
		public string Name { get; internal set; }
		public CreateSummaryDelegate CreateSummaryMethod { get; set; }
		internal string DataMember;
		internal SummaryType Type;

		internal SummaryBase Create(Record record)
		{
			if (CreateSummaryMethod != null) return (SummaryBase)CreateSummaryMethod(this, record);
			double value = record == null ? 0 : Number(record.GetValue(DataMember));
			return new AggregateSummary(Type == SummaryType.Int64Aggregate ? (object)(long)Math.Round(value) : value);
		}

		static double Number(object v)
		{
			if (v == null) return 0;
			if (v is string s) return double.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out double d) ? d : 0;
			return Convert.ToDouble(v, CultureInfo.CurrentCulture);
		}
	}

	/// <summary>The built-in sum of a column (DoubleAggregate or Int64Aggregate); read as {Sum} in formats.</summary>
	internal class AggregateSummary : SummaryBase
	{
		/// <summary>
		/// Only Sum is kept here. Syncfusion's aggregate summaries also give Count, Minimum,
		/// Maximum and Average, which format as empty text in this stub.
		/// </summary>
		public AggregateSummary(object sum) { Sum = sum; }
		public object Sum { get; }
		public override SummaryBase Combine(SummaryBase other)
		{
			object o = ((AggregateSummary)other).Sum;
			return new AggregateSummary(Sum is long l ? (object)(l + (long)o) : (double)Sum + (double)o);
		}
	}

	public class SummaryDescriptorCollection : List<SummaryDescriptor> { }

	public class TableDescriptor
	{
		public string Name { get; internal set; }
		public SortColumnDescriptorCollection GroupedColumns { get; } = new SortColumnDescriptorCollection();
		public SortColumnDescriptorCollection SortedColumns { get; } = new SortColumnDescriptorCollection();
		public SummaryDescriptorCollection Summaries => BuildSummaries();
		internal virtual SummaryDescriptorCollection BuildSummaries() => new SummaryDescriptorCollection();
	}

	public class RecordsInTableCollection : List<Record> { }
	public class RecordsInDetailsCollection : List<Record> { }
	public class GroupCollection : List<Group> { }
	public class TableCollection : List<Table> { }
	public class NestedTableCollection : List<NestedTable> { }

	public class Table
	{
		internal Table(TableDescriptor td) { Descriptor = td; }
		internal readonly TableDescriptor Descriptor;
		public TableDescriptor TableDescriptor => Descriptor;
		public RecordsInTableCollection Records { get; } = new RecordsInTableCollection();
		public TableCollection RelatedTables { get; } = new TableCollection();
		public Group TopLevelGroup { get; internal set; }
	}

	public class Group
	{
		public object Category { get; internal set; }
		public int GroupLevel { get; internal set; }
		public GroupCollection Groups { get; } = new GroupCollection();
		public RecordsInDetailsCollection Records { get; } = new RecordsInDetailsCollection();
		public bool IsExpanded { get; set; } = true;
		public Group ParentGroup { get; internal set; }
		internal string CategoryName;
		internal IEnumerable<Record> AllRecords => Records.Concat(Groups.SelectMany(g => g.AllRecords));
		readonly Dictionary<SummaryDescriptor, SummaryBase> sums = new Dictionary<SummaryDescriptor, SummaryBase>();

		/// <summary>The summary of every record in this group, combined in record order; each record is seen
		/// from this group (its GroupLevel is this group's), so a custom summary can answer for the group.</summary>
		internal SummaryBase Summary(SummaryDescriptor sd)
		{
			if (!sums.TryGetValue(sd, out SummaryBase sum))
			{
				foreach (Record r in AllRecords)
				{
					SummaryBase one = sd.Create(new Record { Row = r.Row, ParentRecord = r.ParentRecord, ParentTable = r.ParentTable, ParentGroup = this });
					sum = sum == null ? one : sum.Combine(one);
				}
				sums[sd] = sum = sum ?? sd.Create(null);
			}
			return sum;
		}

		/// <summary>Splits the records (already in display order) by the grouped columns from <paramref name="level"/> on.</summary>
		internal void Fill(List<Record> records, IList<string> groupBy, int level)
		{
			GroupLevel = level;
			if (level >= groupBy.Count)
			{
				foreach (Record r in records) r.ParentGroup = this;
				Records.AddRange(records);
				return;
			}
			foreach (var part in records.GroupBy(r => r.GetValue(groupBy[level])))
			{
				var g = new Group { Category = part.Key, CategoryName = groupBy[level], ParentGroup = this };
				Groups.Add(g);
				g.Fill(part.ToList(), groupBy, level + 1);
			}
		}
	}

	/// <summary>The child records of one record for one relation.</summary>
	public class ChildTable : Group { }

	public class NestedTable
	{
		public bool IsExpanded { get; set; } = true;
		internal ChildTable ChildTable;
		internal RelationDescriptor Relation;
	}

	public class Record
	{
		internal DataRow Row;
		internal Record ParentRecord;

		/// <summary>The field's value; null for a database null or a column this record's table lacks.</summary>
		public object GetValue(string name)
		{
			object v = name != null && Row.Table.Columns.Contains(name) ? Row[name] : null;
			return v is DBNull ? null : v;
		}
		public object GetValue(FieldDescriptor fd) => GetValue(fd.Name);
		public ChildTable GetRelatedChildTable(RelationDescriptor rd) => NestedTables.Find(n => n.Relation.Name == rd.Name)?.ChildTable ?? new ChildTable();
		public bool IsExpanded { get; set; }
		public NestedTableCollection NestedTables { get; } = new NestedTableCollection();
		public object Parent => (object)ParentRecord ?? ParentGroup;
		public Group ParentGroup { get; internal set; }
		public Table ParentTable { get; internal set; }
		public TableDescriptor ParentTableDescriptor => ParentTable.TableDescriptor;
		public int GroupLevel => ParentGroup == null ? 0 : ParentGroup.GroupLevel;
	}
}
