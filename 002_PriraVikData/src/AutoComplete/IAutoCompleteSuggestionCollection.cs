/*
 * Exposes a getter-only list of suggestion strings, though the returned List itself stays mutable.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace PriraVik.Data.AutoComplete
{
    public interface IAutoCompleteSuggestionCollection
    {
        List<string> SuggestionList { get; }
    }
}
