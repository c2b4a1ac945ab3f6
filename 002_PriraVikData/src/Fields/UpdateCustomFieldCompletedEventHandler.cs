/*
 * Handler signature for the event raised when updating one custom field completes.
 */
namespace PriraVik.Data.Fields
{
    public delegate void UpdateCustomFieldCompletedEventHandler(object sender, UpdateCustomFieldCompletedEventArgs e);
}
