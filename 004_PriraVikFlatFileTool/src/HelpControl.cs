using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace PriraVik.FlatFileTool
{
    /// <summary>
    /// A help page: rich text with clickable links. TextDisplay keeps an HTML copy of the same
    /// text for a browser view; no browser control runs under Mono, so the rich text is shown.
    /// </summary>
    public class HelpControl : UserControl
    {
        public HelpControl()
        {
            RichTextBox = new LinkRichTextBox() { Dock = DockStyle.Fill, ReadOnly = true, BackColor = Color.White, BorderStyle = BorderStyle.None };
            TextDisplay = new TextDisplay();
            Controls.Add(RichTextBox);
        }

        public LinkRichTextBox RichTextBox { get; private set; }
        public TextDisplay TextDisplay { get; private set; }

        /// <summary>
        /// Shows the title in bold followed by the text; with clear, the old text goes first. Later
        /// SelectedText and InsertLink calls append after it.
        /// </summary>
        public void SetHelp(string title, string text, bool clear)
        {
            if (clear)
                RichTextBox.Clear();
            RichTextBox.SelectionFont = new Font(RichTextBox.Font, FontStyle.Bold);
            RichTextBox.SelectedText = title;
            RichTextBox.SelectionFont = RichTextBox.Font;
            RichTextBox.SelectedText = text;
        }
    }

    /// <summary>
    /// A RichTextBox whose inserted links open their address when clicked.
    /// </summary>
    public class LinkRichTextBox : RichTextBox
    {
        private readonly List<KeyValuePair<CharacterRange, string>> links = new List<KeyValuePair<CharacterRange, string>>();

        /// <summary>
        /// Inserts text at the caret, shown as a link to hyperlink.
        /// </summary>
        public void InsertLink(string text, string hyperlink)
        {
            links.Add(new KeyValuePair<CharacterRange, string>(new CharacterRange(SelectionStart, text.Length), hyperlink));
            SelectionColor = Color.Blue;
            SelectionFont = new Font(Font, FontStyle.Underline);
            SelectedText = text;
            SelectionColor = ForeColor;
            SelectionFont = Font;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            int index = GetCharIndexFromPosition(e.Location);
            // A click beside or below the text maps to the nearest character: it opens no link.
            Point at = GetPositionFromCharIndex(index);
            if (e.Y >= at.Y + Font.Height || Math.Abs(e.X - at.X) >= Font.Height)
                return;
            foreach (KeyValuePair<CharacterRange, string> link in links)
            {
                if (index >= link.Key.First && index < link.Key.First + link.Key.Length)
                    Process.Start(link.Value);
            }
        }
    }

    /// <summary>
    /// Holds the HTML form of a help text.
    /// </summary>
    public class TextDisplay
    {
        public string DocumentText { get; set; }
    }
}
