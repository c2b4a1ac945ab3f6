/*
 * Places a total either in a summary row or in the caption.
 */
namespace PriraVik.Data.Reporting
{
    public enum TotalDisplayType
    {
        InSummaryRow,
        InCaption
    }
}
