/*
 * Handler signature for the event raised when updating several custom fields completes.
 */
namespace PriraVik.Data.Fields
{
    public delegate void UpdateCustomFieldsCompletedEventHandler(object sender, UpdateCustomFieldsCompletedEventArgs e);
}
