/*
 * Handler signature for the event raised when deleting a field completes.
 */
namespace PriraVik.Data.Fields
{
    public delegate void DeleteFieldCompletedEventHandler(object sender, DeleteFieldCompletedEventArgs e);
}
