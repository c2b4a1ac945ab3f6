/*
 * A WinForms user control that shows a report blueprint's sentences as nested TextSymbol controls
 * in a docked, auto-scrolling panel, with one row per top-level query group. Whenever a blueprint
 * is set, each paint throws away all symbol controls and builds them again. Clicking a group or
 * condition selects its model object, clears the highlight on every other symbol and raises
 * OnSelectedItemChanged. A symbol's context menu records which symbol was right-clicked as the
 * menu opens. The menu handlers then change the blueprint, raise change events and invalidate the
 * control so the next paint shows the result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using PriraVik.Data.Reporting;

namespace PriraVik.FlatFileTool.ReportView
{
	/// <summary>
	/// Displays the query sentences of a report blue print as clickable text symbols.
	/// </summary>
	public class SentenceDisplayer : System.Windows.Forms.UserControl
	{
        #region Instance Variables
        /// <summary>
        /// Set only by Init and null until then. While it is null, Redraw draws nothing, and the
        /// menu handlers read it without checking.
        /// </summary>
        private ReportBluePrint reportBluePrint;
        /// <summary>
        /// Holds the top-level group symbols built by the last Redraw. Nested symbols are reached
        /// through each symbol's Symbols, so Unclick can walk the whole tree from here.
        /// </summary>
        private IList<TextSymbol> SentenceSymbols;
        #endregion

        #region Event Declarations
        /// <summary>
        /// Receives the clicked symbol's Tag, which is a QueryGroup or a QueryParameter, or null
        /// when the selection is cleared.
        /// </summary>
        public delegate void SelectedItemChangedHandler(object newSelectedItem);
		public event SelectedItemChangedHandler OnSelectedItemChanged;

        /// <summary>
        /// Raised after a menu action or DeleteQueryParameter has changed the blueprint.
        /// </summary>
        public delegate void ReportBluePrintChangedHandler(ReportBluePrint ModifiedReportBluePrint);
		public event ReportBluePrintChangedHandler OnReportBluePrintChanged;

		/// <summary>
		/// Raised only when a top-level sentence is deleted, not when a nested subgroup is removed.
		/// </summary>
		public delegate void QueryGroupDeletedHandler();
		public event QueryGroupDeletedHandler OnQueryGroupDeleted;

		public delegate void QueryParameterDeletedHandler();
		public event QueryParameterDeletedHandler OnQueryParameterDeleted;
        #endregion

        #region Properties
        /// <summary>
        /// Rebuilt symbols are compared with this value, so the highlight survives each repaint
        /// even though the controls are recreated.
        /// </summary>
        public Object SelectedItem
        {
            get;
            set;
        }
        #endregion
        /*--------------------------------------*/
		public SentenceDisplayer()
		{
			//
			// Required for Windows Form Designer support
			//
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.SetStyle(ControlStyles.StandardDoubleClick, false);			
			SentenceSymbols = new List<TextSymbol>();
			InitializeComponent();
			// Only clicks on empty panel space reach this handler and clear the selection. Clicks
			// on symbols go to HandleTextSymbolClick.
			Panel_Displayer.Click += new EventHandler(HandleClick);
		}
		/*--------------------------------------*/
		public void Init(ReportBluePrint ReportBluePrintToDisplay)
		{
			// Does not invalidate, so the new blueprint appears only at the next paint.
			reportBluePrint = ReportBluePrintToDisplay;
		}
		/*--------------------------------------*/
		protected override void OnPaint(PaintEventArgs e) 
		{
			base.OnPaint(e);      
			// Layout is done inside painting because the symbols are measured with e.Graphics.
			Redraw(e);
		}
		/*--------------------------------------*/
		public void Redraw(PaintEventArgs e)
		{
			if (reportBluePrint != null)
			{
                List<QueryGroup> sentences = reportBluePrint.Sentences;
				// The controls are copied before Clear because Clear only detaches them from the
				// panel. The copy lets each one still be disposed, along with its nested symbols
				// and context menu.
				Control[] oldControls = new Control[Panel_Displayer.Controls.Count];
				Panel_Displayer.Controls.CopyTo(oldControls, 0);
				Panel_Displayer.Controls.Clear();
				SentenceSymbols.Clear();
				foreach (Control oldControl in oldControls) DisposeControl(oldControl);
				// totalHeight is the top of the next row. totalWidth is the x position within the
				// current row and goes back to 0 after every row.
				int totalHeight = 0;
				int totalWidth  = 0;
                foreach (QueryGroup qg in sentences)
				{
                    // For a non-first sentence, the row holds an operator symbol and then the
                    // group symbol, each centred vertically on the taller of the two. For example,
                    // an operator 20 high and a group 30 high give rowHeight 30. The operator then
                    // sits at y+5 (round(15-10)), the group sits at y+0 after the operator's width
                    // plus 3, and the next row starts 33 lower.
                    if (!qg.JoinOp.Equals(JoinOp.Begin))
                    {
                        TextSymbol joinOpSymbol = BuildJoinOpSymbol(qg);
                        joinOpSymbol.CalcHeightAndWidth(e.Graphics);
                        int rowHeight = joinOpSymbol.Height;
                        TextSymbol qgSymbol = BuildQueryGroupSymbol(qg);
                        qgSymbol.Click += new EventHandler(HandleTextSymbolClick);
                        // Only top-level group symbols are stored here. Nested ones stay inside
                        // their parent's Symbols.
                        SentenceSymbols.Add(qgSymbol);
                        qgSymbol.CalcHeightAndWidth(e.Graphics);
                        if (qgSymbol.Height > rowHeight) rowHeight = qgSymbol.Height;
                        joinOpSymbol.Location = new Point(totalWidth, totalHeight + (int)Math.Round(rowHeight / 2.0f -
                            joinOpSymbol.Height / 2.0f));
                        Panel_Displayer.Controls.Add(joinOpSymbol);
                        totalWidth += joinOpSymbol.Width + 3;
                        qgSymbol.Location = new Point(totalWidth, totalHeight + (int)Math.Round(rowHeight / 2.0f -
                            qgSymbol.Height / 2.0f));
                        Panel_Displayer.Controls.Add(qgSymbol);
                        totalHeight += rowHeight + 3;
                        totalWidth   = 0;
                    }
                    else
                    {
                        // A Begin group gets a row with no operator, placed at the left edge.
                        TextSymbol qgSymbol = BuildQueryGroupSymbol(qg);
                        qgSymbol.Click += new EventHandler(HandleTextSymbolClick);
                        SentenceSymbols.Add(qgSymbol);
                        qgSymbol.CalcHeightAndWidth(e.Graphics);
                        qgSymbol.Location = new Point(totalWidth, totalHeight);
                        Panel_Displayer.Controls.Add(qgSymbol);
                        totalHeight += qgSymbol.Height + 3;
                        totalWidth   = 0;
                    }
                }
			}
		}
        /*--------------------------------------*/
        private void DisposeControl(Control c)
        {
            // Disposes the nested symbols first, then this control's context menu, because every
            // redraw builds fresh menus for each symbol.
            TextSymbol ts = c as TextSymbol;
            if (ts != null) foreach (TextSymbol subTS in ts.Symbols) DisposeControl(subTS);
            if (c.ContextMenu != null) c.ContextMenu.Dispose();
            c.Dispose();
        }
        /*--------------------------------------*/
        private void HandleClick(Object sender, EventArgs e)
        {                        
            // Unclick(null) clears every symbol, since no symbol equals null.
            SelectedItem = null;
            Unclick(null);            
            if (OnSelectedItemChanged != null) OnSelectedItemChanged(SelectedItem);            
        }
        #region TextSymbol-Event-Handlers
        /*--------------------------------------*/
        private void HandleTextSymbolClick(object sender, EventArgs e)
		{
            TextSymbol clickedTextSymbol = sender as TextSymbol;
            // If the symbol reports Clicked after the click, its Tag becomes the selection and all
            // other symbols are cleared. Otherwise nothing is selected.
            if (clickedTextSymbol.Clicked)
            {             
                SelectedItem = clickedTextSymbol.Tag;
                Unclick(clickedTextSymbol);                
            }
            else
            {
                SelectedItem = null;
            }
            if (OnSelectedItemChanged != null) OnSelectedItemChanged(SelectedItem);
        }
        /*--------------------------------------*/
        private void Unclick(TextSymbol clickedSymbol)
        {
            foreach (TextSymbol ts in SentenceSymbols)
                Unclick(ts, clickedSymbol);
        }
        /*--------------------------------------*/
        private void Unclick(TextSymbol ts, TextSymbol sender)
        {
            // Every symbol except the sender is cleared, recursively through Symbols. The sender
            // keeps its current state.
            if (ts != sender) ts.Clicked = false;
            foreach (TextSymbol subTS in ts.Symbols) Unclick(subTS, sender);
        }
        #endregion

        #region TextSymbol Builders
        /*--------------------------------------*/
        
        private TextSymbol BuildQueryGroupSymbol(QueryGroup qg)
        {
            // The text is "(" and ")" around one {n} placeholder per child, and n is the child's
            // position in Symbols, so the counter must advance once per added symbol. For example,
            // parameters p1 (Begin) and p2 (And) plus subgroup g (Or) give [p1, AND, p2, OR, g]
            // and "({0}{1}{2}{3}{4})".
            TextSymbol qgSymbol = new TextSymbol();
            System.Text.StringBuilder sb = new StringBuilder("(");
            int tsIndex = 0;            
            foreach (QueryParameter qp in qg.Parameters)
            {
                // An item whose JoinOp is Begin gets no operator symbol in front of it.
                if (!qp.JoinOp.Equals(JoinOp.Begin))
                {
                    qgSymbol.Symbols.Add(BuildJoinOpSymbol(qp));
                    sb.Append('{');
                    sb.Append(tsIndex);
                    sb.Append('}');
                    tsIndex++;                    
                }
                qgSymbol.Symbols.Add(BuildQueryParameterSymbol(qp));
                sb.Append('{');
                sb.Append(tsIndex);
                sb.Append('}');
                tsIndex++;
            }
            // Subgroups are always placed after all of the group's own parameters, recursing to
            // any depth.
            foreach (QueryGroup childQG in qg.SubGroups)
            {
                if (!childQG.JoinOp.Equals(JoinOp.Begin))
                {
                    qgSymbol.Symbols.Add(BuildJoinOpSymbol(childQG));
                    sb.Append('{');
                    sb.Append(tsIndex);
                    sb.Append('}');
                    tsIndex++;
                }
                qgSymbol.Symbols.Add(BuildQueryGroupSymbol(childQG));
                sb.Append('{');
                sb.Append(tsIndex);
                sb.Append('}');
                tsIndex++;                
            }
            sb.Append(')');
            qgSymbol.Text = sb.ToString();
            qgSymbol.TextBackgroundColor = Color.Transparent;
            qgSymbol.XPadding = 3.0f;
            qgSymbol.YPadding = 3.0f;
            qgSymbol.Clickable = true;
            qgSymbol.Click    += new EventHandler(HandleTextSymbolClick);
            qgSymbol.Tag      = qg;
            qgSymbol.ContextMenu = BuildQueryGroupContextMenu(qgSymbol);
            // Restores the highlight on the recreated symbol if its group is the current
            // selection.
            if (qg == SelectedItem as QueryGroup) qgSymbol.Clicked = true;
            return qgSymbol;
        }
        /*--------------------------------------*/
        private ContextMenu BuildQueryGroupContextMenu(TextSymbol ts)
        {
            MenuItem deleteMI = new MenuItem("Delete Condition Group", this.DeleteQueryGroup);
            ContextMenu cm = new ContextMenu(new MenuItem[]{deleteMI});
            // Popup stores the owning symbol, taken from the menu's Tag, in
            // rightClickedTextSymbolCache. That is how the shared menu handlers know which symbol
            // to act on.
            cm.Popup += new EventHandler(TextSymbolContextMenu_Popup);
            cm.Tag = ts;
            return cm;
        }
        /*--------------------------------------*/
        private TextSymbol BuildJoinOpSymbol(QueryParameter qp)
        {
            
            // Any JoinOp other than And is shown as "OR". The symbol is not made clickable, so it
            // can only be changed through its menu.
            string text = qp.JoinOp.Equals(JoinOp.And) ? "AND" : "OR";
            TextSymbol ts = new TextSymbol();
            ts.TextBackgroundColor = Color.FromArgb(153, 153, 153);
            ts.Text = text;
            ts.XPadding = 3.0f;
            ts.YPadding = 3.0f;            
            ts.ContextMenu = BuildJoinOpContextMenu(ts);
            ts.Tag = qp;
            return ts;
        }
        /*--------------------------------------*/
        private TextSymbol BuildJoinOpSymbol(QueryGroup qg)
        {
            
            // Same as the parameter overload, except that the Tag is the group, which the join-op
            // handlers test by type.
            string text = qg.JoinOp.Equals(JoinOp.And) ? "AND" : "OR";
            TextSymbol ts = new TextSymbol();
            ts.TextBackgroundColor = Color.FromArgb(153, 153, 153);
            ts.Text = text;
            ts.XPadding = 3.0f;
            ts.YPadding = 3.0f;            
            ts.ContextMenu = BuildJoinOpContextMenu(ts);
            ts.Tag = qg;
            return ts;
        }
        /*--------------------------------------*/
        private ContextMenu BuildJoinOpContextMenu(TextSymbol ts)
        {
            // Both items use shared handlers, which find their target through the cached
            // right-clicked symbol.
            MenuItem andMI = new MenuItem("AND", this.ChangeJoinOpToAnd);
            MenuItem orMI = new MenuItem("OR", this.ChangeJoinOpToOr);
            ContextMenu cm = new ContextMenu(new MenuItem[]{andMI, orMI});
            cm.Popup += new EventHandler(TextSymbolContextMenu_Popup);
            cm.Tag = ts;
            return cm;
        }
        /*--------------------------------------*/
        private TextSymbol BuildQueryParameterSymbol(QueryParameter qp)
        {
            TextSymbol qpSymbol = new TextSymbol();
            // The condition shows its display label followed by its value rendered as SQL.
            qpSymbol.Text = string.Format("{0} {1}", qp.DisplayLabel, qp.Value.ToSqlString());
            qpSymbol.TextBackgroundColor = Color.FromArgb(0, 204, 0);
            qpSymbol.XPadding = 3.0f;
            qpSymbol.YPadding = 3.0f;            
            qpSymbol.Clickable = true;
            qpSymbol.Click    += new EventHandler(HandleTextSymbolClick);
            qpSymbol.Tag      = qp;
            qpSymbol.ContextMenu = BuildQueryParameterContextMenu(qpSymbol);
            if (qp == SelectedItem as QueryParameter) qpSymbol.Clicked = true;
            return qpSymbol;
        }
        /*--------------------------------------*/
        private ContextMenu BuildQueryParameterContextMenu(TextSymbol ts)
        {
            MenuItem deleteMI = new MenuItem("Delete Condition", this.DeleteQueryParameter);
            ContextMenu cm = new ContextMenu(new MenuItem[]{deleteMI});
            cm.Popup += new EventHandler(TextSymbolContextMenu_Popup);
            cm.Tag = ts;
            return cm;
        }
        /*--------------------------------------*/
        private void TextSymbolContextMenu_Popup(object sender, EventArgs args)
        {
            TextSymbol senderTS = (sender as ContextMenu).Tag as TextSymbol;
            rightClickedTextSymbolCache = senderTS;
        }
        #endregion

        #region Context Menu Handlers
        /// <summary>
        /// Null until a context menu first opens. After that it holds the last symbol whose menu
        /// was shown.
        /// </summary>
        private TextSymbol rightClickedTextSymbolCache;
        /*--------------------------------------*/        
        private void DeleteQueryGroup(object sender, EventArgs args)
        {
            // The loop stops either at a top-level sentence equal to the group or at the first
            // sentence that contains it below itself.
            QueryGroup qgToDelete = rightClickedTextSymbolCache.Tag as QueryGroup;                      
            QueryGroup parentQG = null;
            bool isInSentences = false;
            foreach (QueryGroup qg in reportBluePrint.Sentences)
            {                
                if (qg == qgToDelete)
                {
                    isInSentences = true;
                    break;
                }
                parentQG = FindParentQueryGroup(qg, qgToDelete);
                if (parentQG != null) break;                
            }
            // A top-level sentence is removed from Sentences. Its OnQueryGroupDeleted event fires
            // only in this case.
            if (isInSentences)
            {
                reportBluePrint.Sentences.Remove(qgToDelete);
                // The first remaining sibling is reset to Begin so that no list starts with an
                // operator. For example, deleting A from [A Begin, B Or] leaves [B Begin].
                if (reportBluePrint.Sentences.Count > 0)
                    reportBluePrint.Sentences[0].JoinOp = JoinOp.Begin;
                if (OnQueryGroupDeleted != null) OnQueryGroupDeleted();
            }
            else
            {
                // A nested group is removed from its parent, and the parent's first remaining
                // subgroup is reset to Begin in the same way.
                parentQG.SubGroups.Remove(qgToDelete);
                if (parentQG.SubGroups.Count > 0)
                {
                    parentQG.SubGroups[0].JoinOp = JoinOp.Begin; 
                }                
            }

            // The deleted group no longer stays selected, so the next group is not added under it.
            SelectedItem = null;
            // Listeners hear about the cleared selection before the blueprint change. Invalidate
            // then triggers a repaint that rebuilds every symbol.
            if (OnSelectedItemChanged != null) OnSelectedItemChanged(SelectedItem);
            if (OnReportBluePrintChanged != null) OnReportBluePrintChanged(reportBluePrint);             
            Invalidate(); //redraw query sentences
        }
        /*--------------------------------------*/
        private QueryGroup FindParentQueryGroup(QueryGroup qgToSearch, QueryGroup qgToFindParentOf)
        {
            // Checks the direct subgroups first, then searches depth first, and returns null if
            // the group is not found. A top-level group therefore never has a parent here.
            foreach (QueryGroup qg in qgToSearch.SubGroups)
                if (qgToFindParentOf == qg) return qgToSearch;
            foreach (QueryGroup qg in qgToSearch.SubGroups)
            {
                QueryGroup parentQG = FindParentQueryGroup(qg, qgToFindParentOf);
                if (parentQG != null) return parentQG;
            }
            return null;
        }
        /*--------------------------------------*/
        private QueryGroup FindParentQueryGroup(QueryGroup qgToSearch, QueryParameter qpToFindParentOf)
        {
            // The group being searched can itself be returned, because its own parameters are
            // checked before the search descends into subgroups.
            foreach (QueryParameter qp in qgToSearch.Parameters)
                if (qpToFindParentOf == qp) return qgToSearch;
            foreach (QueryGroup qg in qgToSearch.SubGroups)
            {
                QueryGroup parentQG = FindParentQueryGroup(qg, qpToFindParentOf);
                if (parentQG != null) return parentQG;
            }
            return null;
        }
        /*--------------------------------------*/
		private void ChangeJoinOpToAnd(object sender, EventArgs e)
        {
            // The Tag's type depends on which BuildJoinOpSymbol overload built the symbol. The
            // operator change is written straight into that model object.
            if (rightClickedTextSymbolCache.Tag is QueryParameter)
                (rightClickedTextSymbolCache.Tag as QueryParameter).JoinOp = JoinOp.And;
            else if (rightClickedTextSymbolCache.Tag is QueryGroup)
                (rightClickedTextSymbolCache.Tag as QueryGroup).JoinOp = JoinOp.And;
            if (OnReportBluePrintChanged != null) OnReportBluePrintChanged(reportBluePrint);
            Invalidate(); //redraw query sentences
        }
        /*--------------------------------------*/
        private void ChangeJoinOpToOr(Object sender, EventArgs args)
        {
            if (rightClickedTextSymbolCache.Tag is QueryParameter)
                (rightClickedTextSymbolCache.Tag as QueryParameter).JoinOp = JoinOp.Or;
            else if (rightClickedTextSymbolCache.Tag is QueryGroup)
                (rightClickedTextSymbolCache.Tag as QueryGroup).JoinOp = JoinOp.Or;
            if (OnReportBluePrintChanged != null) OnReportBluePrintChanged(reportBluePrint);
            Invalidate(); //redraw query sentences
        }
        /*--------------------------------------*/
        private void DeleteQueryParameter(object sender, EventArgs args)
        {
            QueryParameter qp = rightClickedTextSymbolCache.Tag as QueryParameter;              
            DeleteQueryParameter(qp);
        }

        /// <summary>
        /// Public so callers can delete a condition without using the menu. It returns silently if
        /// the parameter is in no sentence.
        /// </summary>
        public void DeleteQueryParameter(QueryParameter qp)
        {
            QueryGroup parentQG = null;
            foreach (QueryGroup qg in reportBluePrint.Sentences)
            {                
                parentQG = FindParentQueryGroup(qg, qp);
                if (parentQG != null) break;
            }
            if (parentQG == null) return;
            parentQG.Parameters.Remove(qp);
            // The same Begin-reset rule applies to the parameters that remain in the group.
            if (parentQG.Parameters.Count > 0)
                parentQG.Parameters[0].JoinOp = JoinOp.Begin;

            if (OnReportBluePrintChanged != null) OnReportBluePrintChanged(reportBluePrint);
            // Listeners hear about the blueprint change before the deletion notice. Then the
            // control is invalidated so the deleted condition disappears.
            if (OnQueryParameterDeleted != null) OnQueryParameterDeleted(); 
            Invalidate(); //redraw query sentences
        }
        #endregion

        #region Clean up
        /*--------------------------------------*/
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// The base Control.Dispose also disposes the child controls that are still in the
			// panel.
			base.Dispose( disposing );
		}
        #endregion

        #region InitializeComponent
        /*--------------------------------------*/
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.Panel_Displayer = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // Panel_Displayer
            // 
            this.Panel_Displayer.AutoScroll = true;
            this.Panel_Displayer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Panel_Displayer.Location = new System.Drawing.Point(0, 0);
            this.Panel_Displayer.Name = "Panel_Displayer";
            this.Panel_Displayer.Size = new System.Drawing.Size(794, 84);
            this.Panel_Displayer.TabIndex = 0;
            // 
            // SentenceDisplayer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Panel_Displayer);
            this.Name = "SentenceDisplayer";
            this.Size = new System.Drawing.Size(794, 84);
            this.ResumeLayout(false);

		}
        #endregion
        #endregion

        #region Component Designer Variables
        private IContainer components;
        private Panel Panel_Displayer;
        #endregion
    }
}
