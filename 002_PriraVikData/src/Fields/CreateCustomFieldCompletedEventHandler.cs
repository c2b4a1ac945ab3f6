/*
 * Handler signature for the event raised when creating a custom field completes.
 */
namespace PriraVik.Data.Fields
{
    public delegate void CreateCustomFieldCompletedEventHandler(object sender, CreateCustomFieldCompletedEventArgs e);
}
