/*
 * Handler signature for the event raised when deleting a custom field completes.
 */
namespace PriraVik.Data.Fields
{
    public delegate void DeleteCustomFieldCompletedEventHandler(object sender, DeleteCustomFieldCompletedEventArgs e);
}
