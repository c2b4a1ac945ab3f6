using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PriraVik.Data.AutoComplete;

namespace PriraVik.FlatFileTool.AutoComplete.AutoCompleteTextBox
{
    /// <summary>
    /// A multi-line text box for formulas. It lists the suggestions for the word at the caret
    /// (the text after an open '[' or the letters before the caret) and inserts the chosen one
    /// as [Field Name].
    /// </summary>
    public class AutoCompleteTextBox : TextBox
    {
        private readonly ListBox suggestionBox;
        private bool inserting;

        public AutoCompleteTextBox()
        {
            Multiline = true;
            ScrollBars = ScrollBars.Vertical;
            suggestionBox = new ListBox() { Visible = false, Width = 300, Height = 100, Font = new Font(FontFamily.GenericMonospace, 8.25F) };
            suggestionBox.Click += delegate { InsertSuggestion(); };
            suggestionBox.KeyDown += delegate(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab) InsertSuggestion(); };
        }

        public AutoCompleteSuggestionCollection SuggestionList { get; set; }
        /// <summary>
        /// Suggestions show once the word at the caret is longer than this.
        /// </summary>
        public int AutoCompleteThreshold { get; set; }
        /// <summary>
        /// Edit distance of the fuzzy match used when no name starts with or contains the word.
        /// </summary>
        public int LevenshteinDistance { get; set; }

        private int WordStart()
        {
            int caret = SelectionStart;
            string before = Text.Substring(0, caret);
            int open = before.LastIndexOf('[');
            if (open > before.LastIndexOf(']'))
                return open;
            int start = caret;
            while (start > 0 && (char.IsLetterOrDigit(Text[start - 1]) || Text[start - 1] == '_'))
                start--;
            return start;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (inserting || SuggestionList == null || Parent == null)
                return;
            int start = WordStart();
            string word = Text.Substring(start, SelectionStart - start).TrimStart('[');
            List<string> suggestions = word.Length > AutoCompleteThreshold ? SuggestionList.GetSuggestions(word) : new List<string>();
            if (suggestions.Count == 0 && word.Length > 0 && word.Length > AutoCompleteThreshold)
                suggestions = SuggestionList.GetSuggestions(word, LevenshteinDistance);
            if (suggestions.Count == 0)
            {
                suggestionBox.Visible = false;
                return;
            }
            // Added before the list is bound, so the first suggestions already show (binding needs the parent).
            if (suggestionBox.Parent != Parent)
                Parent.Controls.Add(suggestionBox);
            suggestionBox.DataSource = suggestions;
            Point caretPoint = GetPositionFromCharIndex(Math.Max(SelectionStart - 1, 0));
            suggestionBox.Location = new Point(Left + caretPoint.X, Top + caretPoint.Y + Font.Height + 4);
            suggestionBox.Visible = true;
            suggestionBox.BringToFront();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (suggestionBox.Visible && suggestionBox.Items.Count > 0)
            {
                if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
                {
                    int index = suggestionBox.SelectedIndex + (e.KeyCode == Keys.Down ? 1 : -1);
                    suggestionBox.SelectedIndex = Math.Max(0, Math.Min(suggestionBox.Items.Count - 1, index));
                    e.Handled = true;
                    return;
                }
                if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab)
                {
                    InsertSuggestion();
                    e.Handled = e.SuppressKeyPress = true;
                    return;
                }
                if (e.KeyCode == Keys.Escape)
                {
                    suggestionBox.Visible = false;
                    e.Handled = true;
                    return;
                }
            }
            base.OnKeyDown(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // While the list is open, Tab and Enter pick a suggestion and Escape closes the list,
            // instead of moving the focus or pressing the form's accept or cancel button.
            return (suggestionBox.Visible && (keyData == Keys.Tab || keyData == Keys.Enter || keyData == Keys.Escape)) || base.IsInputKey(keyData);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            if (!suggestionBox.Focused)
                suggestionBox.Visible = false;
        }

        /// <summary>
        /// Replaces the word at the caret with the chosen name in brackets. A suggestion reads
        /// "Name (padded) {Type}".
        /// </summary>
        private void InsertSuggestion()
        {
            string suggestion = suggestionBox.SelectedItem as string;
            suggestionBox.Visible = false;
            Focus();
            if (suggestion == null)
                return;
            string name = "[" + suggestion.Substring(0, suggestion.LastIndexOf('{')).TrimEnd() + "]";
            int start = WordStart();
            int caret = SelectionStart;
            inserting = true;
            Text = Text.Substring(0, start) + name + Text.Substring(caret);
            inserting = false;
            SelectionStart = start + name.Length;
        }
    }
}
