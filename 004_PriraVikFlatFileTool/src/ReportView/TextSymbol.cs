namespace PriraVik.FlatFileTool.ReportView
{
    using System.Drawing;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;
    using System;

    /// <summary>
    /// A TextSymbol is just a UserControl whose Text
    /// can be symbols too. The idea is to keep one
    /// text box with several symbols inside.
    /// </summary>
    public class TextSymbol : UserControl
    {
        #region Private fields
        private bool clickState;
        private bool clickable;
        private EventHandler clickHandler;
        #endregion

        /// <summary>
        /// Constructor - sets the style flags for a transparent
        /// background and no standard double click handling.
        /// </summary>
        public TextSymbol()
        {
            // Lets BackColor be transparent, so the parent shows around the rounded ends.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.StandardDoubleClick, false);
			
			InitializeComponent();
            // Kept in a field, so the Clickable setter subscribes and unsubscribes one handler
            // instance.
            clickHandler = new EventHandler(TextSymbol_Click);
        }

        /// <summary>
        /// Called when this symbol is clicked. It just toggles
        /// the click state (and forces a repaint).
        /// </summary>
        private void TextSymbol_Click(object sender, EventArgs e) {
            clickState = !clickState;
            // Repaint so the red outline appears or disappears.
            Invalidate();
        }

        /// <summary>
        /// Paint. If there are no symbols contained in
        /// this TextSymbol, then just draw the Text as is.
        /// Otherwise draw the text pieces and place the
        /// contained symbols between them.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            // No embedded symbols: draw the plain rounded box around Text.
            if (Symbols == null || Symbols.Count < 1) {
                DrawLeafSymbol(pe);
                return;
            }
            DrawCompositeSymbol(pe);
        }

        /// <summary>
        /// Draw the most complex case - called only if
        /// this TextSymbol contains a non-zero number of
        /// other TextSymbols.
        /// </summary>
        private void DrawCompositeSymbol(PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;

            List<string> texts = new List<string>();
            List<int> syms = new List<int>();

            // break up the Text into the pieces of non symbol
            // text and the {n} symbol indexes between them:
            int i = Text.IndexOf('{');
            int lastEnd = -1;
            while (i > -1) {
                // Each pass takes the text before '{' and the integer between it and the next '}'.
                // "a{0}b{1}" gives texts "a", "b", "" and syms 0, 1, so texts always has one more
                // entry than syms. A '{' with no later '}' makes Substring throw, and a
                // non-integer index makes int.Parse throw.
                string text = Text.Substring(lastEnd + 1, i - (lastEnd + 1));
                lastEnd = Text.IndexOf('}', i);
                int sym = int.Parse(Text.Substring(i + 1, lastEnd - (i + 1)));
                texts.Add(text);
                syms.Add(sym);
                i = Text.IndexOf('{', lastEnd + 1);
            }
            texts.Add(Text.Substring(lastEnd + 1, Text.Length - (lastEnd + 1)));

            // compute the overall height and width of
            // the text and the symbols:
            float totalHeight = 0;
            float totalWidth = 0;
            foreach (string s in texts) {
                SizeF sz = g.MeasureString(s, Font);
                if (sz.Height > totalHeight) {
                    totalHeight = sz.Height;
                }
                totalWidth += sz.Width + XPadding;
            }
            foreach (int indx in syms) {
                // Every index must lie inside Symbols, or the indexer throws.
                if (Symbols[indx].Height > totalHeight) {
                    Symbols[indx].CalcHeightAndWidth(g);
                    totalHeight = Symbols[indx].Height;
                }
                totalWidth += Symbols[indx].Width + XPadding;
            }

            float radiusLoc  = 0.5f;
            float textBoxRadius = radiusLoc * (totalHeight + YPadding * 2f);
            // Example: texts of width 10, 10 and 0, symbols of width 30 and 30, XPadding 4, height
            // 20 and YPadding 5 give 14 + 14 + 4 + 34 + 34 = 100, then r = 15 and a width of 100 +
            // 30 + 4 = 134.
            totalWidth += 2 * textBoxRadius + XPadding;

            // do this before messing with the children, else the
            // children will not be where we expect them.
            Height = (int) Math.Round(totalHeight + YPadding * 2f + 0.5);
            Width = (int) Math.Round(totalWidth + 0.5);
                        
            // now to drawing...reset the total Width - since
            // we want to place the first text at 0:
            float midHeight = (totalHeight + YPadding*2f) / 2f;
            // Layout starts after the left rounded end, one padding in.
            totalWidth = textBoxRadius + XPadding;
            for (int i2 = 0; i2 < syms.Count; i2++) {
                // draw text
                if (!String.IsNullOrEmpty(texts[i2])) {
                    SizeF textSz = g.MeasureString(texts[i2], Font);
                    g.DrawString(texts[i2], Font,
                                 new SolidBrush(ForeColor),
                                 new PointF(totalWidth,
                                            midHeight - textSz.Height / 2f));
                    totalWidth += XPadding + textSz.Width;
                }

                // add the control, make sure the text doesn't
                // overlap it in the display
                TextSymbol sym = Symbols[syms[i2]];
                // A repeated index moves the same child again, so its Location ends at the last
                // occurrence while width is reserved for each.
                sym.Location = new Point((int)Math.Round(totalWidth + 0.5),
                                         (int)Math.Round(midHeight - sym.Height / 2f + 0.5f));
                // Adding makes this control the child's parent, so Location is relative to this
                // box.
                Controls.Add(sym);

                totalWidth += XPadding + sym.Width;
            }

            // last draw...
            if (!String.IsNullOrEmpty(texts[texts.Count - 1]))
            {
                SizeF textSz = g.MeasureString(texts[texts.Count - 1], Font);
                g.DrawString(texts[texts.Count - 1], Font,
                             new SolidBrush(ForeColor),
                             new PointF(totalWidth,
                                        midHeight - textSz.Height / 2f));
                totalWidth += XPadding + textSz.Width;
            }

            // Each call raises that child to the top of the z-order, so after the loop the last
            // symbol in the list is frontmost.
            foreach (TextSymbol ctrl in Symbols) {
                ctrl.BringToFront();
            }
            
            // when we are clicked, draw a red outline
            // around the control:
            if (clickState) {
                Pen redLine = new Pen(Brushes.Red);
                redLine.Width = 1.0f;

                PointF tl = new PointF(textBoxRadius, 0);
                // The right end follows the running x reached by the drawing loop.
                PointF tr = new PointF(totalWidth - 1, 0);
                PointF bl = new PointF(textBoxRadius, YPadding * 2f + totalHeight - 1);
                PointF br = new PointF(totalWidth - 1, YPadding * 2f + totalHeight - 1);

                g.DrawLine(redLine, tl.X - textBoxRadius / 2, tl.Y,
                                    tr.X + textBoxRadius / 2, tr.Y);
                g.DrawLine(redLine, bl.X - textBoxRadius / 2, bl.Y,
                                    br.X + textBoxRadius / 2, br.Y);
                // Same outline geometry as in DrawLeafSymbol, with the full composite height.
                g.DrawArc(redLine, tl.X - textBoxRadius, tl.Y,
                          textBoxRadius, bl.Y - tl.Y,
                          270, -180);
                g.DrawArc(redLine, tr.X, tr.Y,
                          textBoxRadius, br.Y - tr.Y, 270, 180);
            }
        }

        /// <summary>
        /// Draw the simple, leaf-type symbol. Assuming it
        /// doesn't contain any symbols, this implementation
        /// just draws the text.
        /// </summary>
        private void DrawLeafSymbol(PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;
            
            // just measure the given string:
            SizeF textSz = g.MeasureString(Text, Font);

            float textWidth = textSz.Width;
            float textHeight = textSz.Height;

            // the factor by which we must multiply the height of the bounding
            // rectangle of the text plus twice the specified Y padding to
            // get the "radius" of the semicircular ends of the rectangle.
            float radiusLocation  = 0.5f;
            float textBoxRadius = radiusLocation * (textHeight + YPadding * 2f);
            // Adding 0.5 before Math.Round rounds fractions up, but Math.Round rounds a .5 to
            // even, so an exact 30 stays 30 while 31 becomes 32.
            Height = (int)Math.Round(YPadding * 2f + textHeight + 0.5);
            Width = (int)Math.Round(textBoxRadius * 2f + XPadding * 2f
                                        + textWidth + 0.5);
            
            // create the brush, pen which will be used to draw the text box
            // background. The text box gets a vertical bell-shaped gradient
            // from transparent to the text background color.
            PointF textBoxPos = new PointF(textBoxRadius, 0);
            SizeF textBoxSize = new SizeF(XPadding * 2f + textWidth,
                                          YPadding * 2f + textHeight);
            RectangleF rect = new RectangleF(textBoxPos, textBoxSize);
            LinearGradientBrush brush = new LinearGradientBrush(rect,
                                                                Color.Transparent,
                                                                TextBackgroundColor,
                                                                LinearGradientMode.Vertical);
            // The colour peaks at 20% of the box height and fades to transparent toward the top
            // and bottom edges.
            brush.SetSigmaBellShape(0.2f, 1f);

            Pen pen = new Pen(brush);
            // The pen is as thick as the whole box, so one line fills it. The line runs along the
            // vertical middle from x = radius to x = radius + 2 * XPadding + textWidth, and its
            // caps reach 0 and Width.
            pen.Width = textHeight + YPadding * 2f;
            pen.StartCap = LineCap.Round;
            pen.EndCap = LineCap.Round;

            PointF lineStart = new PointF(textBoxRadius, YPadding + textHeight / 2f);
            PointF lineEnd = new PointF(textBoxRadius + 2 * XPadding + textWidth, YPadding + textHeight / 2f);

            // draw background and text
            g.DrawLine(pen, lineEnd, lineStart);
            g.DrawString(Text, Font,
                         new SolidBrush(ForeColor),
                         textBoxRadius + XPadding, YPadding);

            // when we are clicked, draw a red outline
            // around the text box:
            if (clickState) {
                Pen redLine = new Pen(Brushes.Red);
                redLine.Width = 1.0f;

                PointF tl = new PointF(textBoxRadius, 0);
                PointF tr = new PointF(textBoxRadius + XPadding * 2f
                                           + textWidth - 1, 0);
                PointF bl = new PointF(textBoxRadius,
                                       YPadding * 2f + textHeight - 1);
                PointF br = new PointF(textBoxRadius + XPadding * 2f
                                          + textWidth - 1, YPadding * 2f + textHeight - 1);

                // Each line extends half a radius past its corner, to the centre x of the arc's
                // ellipse, so lines and arcs join.
                g.DrawLine(redLine, tl.X - textBoxRadius / 2, tl.Y,
                                    tr.X + textBoxRadius / 2, tr.Y);
                g.DrawLine(redLine, bl.X - textBoxRadius / 2, bl.Y,
                                    br.X + textBoxRadius / 2, br.Y);
                // A start of 270 with a sweep of -180 draws the left half of an ellipse one radius
                // wide. The -1 on the corners keeps the 1-pixel outline inside the client area.
                g.DrawArc(redLine, tl.X - textBoxRadius, tl.Y,
                          textBoxRadius, bl.Y - tl.Y,
                          270, -180);
                g.DrawArc(redLine, tr.X, tr.Y,
                          textBoxRadius, br.Y - tr.Y, 270, 180);
            }
        }

        /// <summary>
        /// Calculate the appropriate dimensions of this
        /// text symbol. The idea here is that we basically
        /// do the same things as in OnPaint(), but use
        /// the specified Graphics g instead of the pe's Graphics.
        /// This way the Height and Width of this component
        /// will have the proper dimensions when OnPaint() is
        /// called by some other parent.
        /// </summary>
        public void CalcHeightAndWidth(Graphics g) {
            // Symbols is never null here, because its getter creates an empty list on first
            // access.
            if (Symbols.Count < 1) {
                // just do the below:
                SizeF textSz = g.MeasureString(Text, Font);
                float textWidth = textSz.Width;
                float textHeight = textSz.Height;
                float leafRadiusLoc  = 0.5f;
                float leafTextBoxRadius = (leafRadiusLoc) * (textHeight + YPadding * 2f);
                Height = (int)Math.Round(YPadding * 2f + textHeight + 0.5);
                Width = (int) Math.Round(leafTextBoxRadius * 2f + XPadding * 2f
                                         + textWidth + 0.5);
                return;
            }

            List<string> texts = new List<string>();
            List<int> syms = new List<int>();

            // break up the Text into the pieces of non symbol
            // text and the {n} symbol indexes between them:
            int i = Text.IndexOf('{');
            int lastEnd = -1;
            while (i > -1) {
                string text = Text.Substring(lastEnd + 1, i - (lastEnd + 1));
                lastEnd = Text.IndexOf('}', i);
                int sym = int.Parse(Text.Substring(i + 1, lastEnd - (i + 1)));
                texts.Add(text);
                syms.Add(sym);
                i = Text.IndexOf('{', lastEnd + 1);
            }
            texts.Add(Text.Substring(lastEnd + 1, Text.Length - (lastEnd + 1)));

            // compute the overall height and width of
            // the text and the symbols:
            float totalHeight = 0;
            float totalWidth = 0;
            foreach (string s in texts) {
                SizeF sz = g.MeasureString(s, Font);
                if (sz.Height > totalHeight) {
                    totalHeight = sz.Height;
                }
                totalWidth += sz.Width + XPadding;
            }
            foreach (int indx in syms) {
                if (Symbols[indx].Height > totalHeight) {
                    Symbols[indx].CalcHeightAndWidth(g);
                    totalHeight = Symbols[indx].Height;
                }
                totalWidth += Symbols[indx].Width + XPadding;
            }

            float radiusLoc = 0.5f;
            float textBoxRadius = radiusLoc * (totalHeight + YPadding * 2f);
            totalWidth += 2 * textBoxRadius + XPadding;

            Height = (int) Math.Round(totalHeight + YPadding * 2f + 0.5);
            Width = (int) Math.Round(totalWidth + 0.5);
        }

        /// <summary>
        /// Set/Get this symbol's text box's background color.
        /// </summary>
        public Color TextBackgroundColor { get; set;}

        /// <summary>
        /// Get/Set the Clickable state. If this symbol is
        /// part of a clickable composite symbol set, then this
        /// symbol should be clickable in its own right.
        /// Set this flag to true in each TextSymbol in the
        /// composite symbol.
        /// </summary>
        public bool Clickable {
            get {
                return clickable;
            }
            set {
                clickable = value;
                // Each assignment adds or removes one subscription of the toggling handler.
                if (clickable) {
                    Click += clickHandler;
                    return;
                }
                Click -= clickHandler;
            }
        }

        /// <summary>
        /// The list of TextSymbols contained in this
        /// TextSymbol.
        /// </summary>
        public IList<TextSymbol> Symbols { 
            get {
                // Created on first access, so callers never get null.
                if (symbols == null) {
                    symbols = new List<TextSymbol>();
                }
                return symbols;
            }
            private set { 
                symbols = value;
            }
        }
        private IList<TextSymbol> symbols;


        /// <summary>
        /// Access the YPadding.
        /// </summary>
        public float YPadding { get; set; }

        /// <summary>
        /// Access the XPadding.
        /// </summary>
        public float XPadding { get; set; }

        /// <summary>
        /// Access the click state programatically. Set = true
        /// for clicked, set = false for unclicked. Get the
        /// click state (true if clicked).
        /// </summary>
        public bool Clicked {
            get {
                return clickState;
            }
            set {
                // Only a real change repaints, so setting the same value again does nothing.
                if (clickState != value) {
                    clickState = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
