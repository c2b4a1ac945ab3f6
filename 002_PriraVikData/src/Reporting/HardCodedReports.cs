/*
 * Gives the partial HardCodedReports class a public parameterless constructor that does nothing.
 */
using PriraVik.Data.DataView;
using PriraVik.Data.Querying;
using System.Data.SqlTypes;
namespace PriraVik.Data.Reporting
{
	public partial class HardCodedReports
	{
		/// <summary>
		/// Needs no arguments and sets no state.
		/// </summary>
		public HardCodedReports()
		{
		}
	}
}
