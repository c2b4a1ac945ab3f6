/*
 * Handler signature for the event raised when creating a field completes.
 */
namespace PriraVik.Data.Fields
{
    public delegate void CreateFieldCompletedEventHandler(object sender, CreateFieldCompletedEventArgs e);
}
