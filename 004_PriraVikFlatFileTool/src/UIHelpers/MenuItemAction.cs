/*
 * Two choices for a menu item: show it or hide it.
 */
namespace PriraVik.FlatFileTool.UIHelpers
{
    enum MenuItemAction { Show, Hide }
}
