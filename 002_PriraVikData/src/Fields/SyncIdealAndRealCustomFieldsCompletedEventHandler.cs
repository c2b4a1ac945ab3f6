/*
 * Handler signature for when syncing ideal and real custom fields completes.
 */
namespace PriraVik.Data.Fields
{
    public delegate void SyncIdealAndRealCustomFieldsCompletedEventHandler(object sender, SyncIdealAndRealCustomFieldsCompletedEventArgs e);
}
