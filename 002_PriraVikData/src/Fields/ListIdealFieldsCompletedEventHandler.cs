/*
 * Handler signature for when listing the ideal fields completes.
 */
namespace PriraVik.Data.Fields
{
    public delegate void ListIdealFieldsCompletedEventHandler(object sender, ListIdealFieldsCompletedEventArgs e);
}
