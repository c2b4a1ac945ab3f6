/*
 * Handler signature for progress updates reported while field manager work runs.
 */
namespace PriraVik.Data.Fields
{
    public delegate void FieldManagerProgressChangedEventHandler(object sender, FieldManagerProgressChangedEventArgs e);
}
