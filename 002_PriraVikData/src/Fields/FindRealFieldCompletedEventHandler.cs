/*
 * Handler signature for when looking up a real field completes.
 */
namespace PriraVik.Data.Fields
{
    public delegate void FindRealFieldCompletedEventHandler(object sender, FindRealFieldCompletedEventArgs e);
}
