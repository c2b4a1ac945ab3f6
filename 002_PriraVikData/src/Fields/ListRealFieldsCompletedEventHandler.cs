/*
 * Handler signature for when listing the real fields completes.
 */
namespace PriraVik.Data.Fields
{
    public delegate void ListRealFieldsCompletedEventHandler(object sender, ListRealFieldsCompletedEventArgs e);
}
