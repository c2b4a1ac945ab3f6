// Stands in for Syncfusion's Essential Studio base libraries (paid licence): list-change events, summaries
// interface, brushes and the converter options, on plain .NET. Syncfusion.Runtime is only named by a `using`.
using System;
using System.Drawing;

namespace Syncfusion.Runtime
{
	internal class Placeholder { }
}

namespace Syncfusion.Collections
{
	public enum ListPropertyChangedType { Add, Remove, Insert, Set, Clear }

	public class ListPropertyChangedEventArgs : EventArgs
	{
		public ListPropertyChangedEventArgs(ListPropertyChangedType action, int index, object item)
		{
			Action = action;
			Index = index;
			Item = item;
		}
		public ListPropertyChangedType Action { get; }
		public int Index { get; }
		public object Item { get; }
	}

	public delegate void ListPropertyChangedEventHandler(object sender, ListPropertyChangedEventArgs e);
}

namespace Syncfusion.Collections.BinaryTree
{
	/// <summary>A summary value that the grouping engine combines per group.</summary>
	public interface ITreeTableSummary { }
}

namespace Syncfusion.Drawing
{
	public enum GradientStyle { Vertical }

	public class BrushInfo
	{
		public BrushInfo(Color color) { BackColor = color; }
		public BrushInfo(GradientStyle style, Color start, Color end) { BackColor = start; }
		internal Color BackColor { get; }
	}
}

namespace Syncfusion.GridExcelConverter
{
	public enum ConverterOptions { Default }
}
