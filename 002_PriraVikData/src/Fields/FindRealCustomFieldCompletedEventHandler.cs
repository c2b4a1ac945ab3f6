/*
 * Handler signature for when looking up a real custom field completes.
 */
namespace PriraVik.Data.Fields
{
    public delegate void FindRealCustomFieldCompletedEventHandler(object sender, FindRealCustomFieldCompletedEventArgs e);
}
