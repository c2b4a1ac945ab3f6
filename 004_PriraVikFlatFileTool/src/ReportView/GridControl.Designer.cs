namespace PriraVik.FlatFileTool.ReportView
{
    partial class GridControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.BackgroundWorker_RunReport = new System.ComponentModel.BackgroundWorker();
            this.GridGroupingControl_Grid = new Syncfusion.Windows.Forms.Grid.Grouping.GridGroupingControl();
            this.Label_NoResults = new System.Windows.Forms.Label();
            this.tableLayoutPanel_Base = new System.Windows.Forms.TableLayoutPanel();
            this.pane_Nav = new System.Windows.Forms.Panel();
            this.pnlPageControls = new System.Windows.Forms.Panel();
            this.lblGoToPage = new System.Windows.Forms.Label();
            this.lblPageSlot0 = new System.Windows.Forms.Label();
            this.lblPageSlot1 = new System.Windows.Forms.Label();
            this.lblPageSlot2 = new System.Windows.Forms.Label();
            this.lblPageSlot3 = new System.Windows.Forms.Label();
            this.lblPageSlot4 = new System.Windows.Forms.Label();
            this.lblRotatePagesRight = new System.Windows.Forms.Label();
            this.lblRotatePagesLeft = new System.Windows.Forms.Label();
            this.lblPageXofX = new System.Windows.Forms.Label();
            this.btnReportModeToggleBottom = new System.Windows.Forms.Button();
            this.lblPage1 = new System.Windows.Forms.Label();
            this.panel_QuickView = new System.Windows.Forms.Panel();
            this.progressBar_Progress = new System.Windows.Forms.ProgressBar();
            this.lblQuickViewMode = new System.Windows.Forms.Label();
            this.btnReportModeToggleTop = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.GridGroupingControl_Grid)).BeginInit();
            this.tableLayoutPanel_Base.SuspendLayout();
            this.pane_Nav.SuspendLayout();
            this.pnlPageControls.SuspendLayout();
            this.panel_QuickView.SuspendLayout();
            this.SuspendLayout();
            // 
            // BackgroundWorker_RunReport
            // 
            this.BackgroundWorker_RunReport.WorkerSupportsCancellation = true;
            // 
            // GridGroupingControl_Grid
            // 
            this.GridGroupingControl_Grid.AllowedOptimizations = Syncfusion.Grouping.EngineOptimizations.PassThroughSort;
            this.GridGroupingControl_Grid.Appearance.ColumnHeaderCell.AutoSize = false;
            this.GridGroupingControl_Grid.Appearance.GroupHeaderRowHeaderCell.AutoSize = false;
            this.GridGroupingControl_Grid.BackColor = System.Drawing.SystemColors.Window;
            this.GridGroupingControl_Grid.CausesValidation = false;
            this.GridGroupingControl_Grid.ChildGroupOptions.SummaryRowPlacement = Syncfusion.Windows.Forms.Grid.Grouping.GridSummaryRowPlacement.Bottom;
            this.GridGroupingControl_Grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GridGroupingControl_Grid.Location = new System.Drawing.Point(3, 39);
            this.GridGroupingControl_Grid.Name = "GridGroupingControl_Grid";
            this.GridGroupingControl_Grid.NestedTableGroupOptions.ShowCaptionPlusMinus = false;
            this.GridGroupingControl_Grid.NestedTableGroupOptions.SummaryRowPlacement = Syncfusion.Windows.Forms.Grid.Grouping.GridSummaryRowPlacement.Bottom;
            this.GridGroupingControl_Grid.ShowGroupDropArea = true;
            this.GridGroupingControl_Grid.Size = new System.Drawing.Size(417, 99);
            this.GridGroupingControl_Grid.TabIndex = 0;
            this.GridGroupingControl_Grid.TableOptions.AllowDropDownCell = false;
            this.GridGroupingControl_Grid.TableOptions.ColumnHeaderRowHeight = 26;
            this.GridGroupingControl_Grid.TableOptions.RecordRowHeight = 22;
            this.GridGroupingControl_Grid.UseDefaultsForFasterDrawing = true;
            this.GridGroupingControl_Grid.UseLazyUniformChildListRelation = true;
            this.GridGroupingControl_Grid.VersionInfo = "6.303.0.6";
            // 
            // Label_NoResults
            // 
            this.Label_NoResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Label_NoResults.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label_NoResults.Location = new System.Drawing.Point(0, 0);
            this.Label_NoResults.Name = "Label_NoResults";
            this.Label_NoResults.Size = new System.Drawing.Size(423, 178);
            this.Label_NoResults.TabIndex = 1;
            this.Label_NoResults.Text = "No results found. \r";
            this.Label_NoResults.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tableLayoutPanel_Base
            // 
            this.tableLayoutPanel_Base.ColumnCount = 1;
            this.tableLayoutPanel_Base.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_Base.Controls.Add(this.GridGroupingControl_Grid, 0, 1);
            this.tableLayoutPanel_Base.Controls.Add(this.pane_Nav, 0, 2);
            this.tableLayoutPanel_Base.Controls.Add(this.panel_QuickView, 0, 0);
            this.tableLayoutPanel_Base.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_Base.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel_Base.Name = "tableLayoutPanel_Base";
            this.tableLayoutPanel_Base.RowCount = 3;
            this.tableLayoutPanel_Base.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel_Base.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_Base.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel_Base.Size = new System.Drawing.Size(423, 178);
            this.tableLayoutPanel_Base.TabIndex = 2;
            // 
            // pane_Nav
            // 
            this.pane_Nav.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pane_Nav.AutoSize = false;
            this.pane_Nav.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pane_Nav.Controls.Add(this.pnlPageControls);
            this.pane_Nav.Controls.Add(this.lblPageXofX);
            this.pane_Nav.Controls.Add(this.btnReportModeToggleBottom);
            this.pane_Nav.Controls.Add(this.lblPage1);
            this.pane_Nav.Location = new System.Drawing.Point(123, 144);
            this.pane_Nav.Name = "pane_Nav";
            this.pane_Nav.Size = new System.Drawing.Size(297, 31);
            this.pane_Nav.TabIndex = 2;
            // 
            // pnlPageControls
            // 
            this.pnlPageControls.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.pnlPageControls.Controls.Add(this.lblGoToPage);
            this.pnlPageControls.Controls.Add(this.lblPageSlot0);
            this.pnlPageControls.Controls.Add(this.lblPageSlot1);
            this.pnlPageControls.Controls.Add(this.lblPageSlot2);
            this.pnlPageControls.Controls.Add(this.lblPageSlot3);
            this.pnlPageControls.Controls.Add(this.lblPageSlot4);
            this.pnlPageControls.Controls.Add(this.lblRotatePagesRight);
            this.pnlPageControls.Controls.Add(this.lblRotatePagesLeft);
            this.pnlPageControls.Location = new System.Drawing.Point(11, 5);
            this.pnlPageControls.Name = "pnlPageControls";
            this.pnlPageControls.Size = new System.Drawing.Size(271, 22);
            this.pnlPageControls.TabIndex = 2;
            this.pnlPageControls.Visible = false;
            // 
            // lblGoToPage
            // 
            this.lblGoToPage.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblGoToPage.AutoSize = true;
            this.lblGoToPage.Location = new System.Drawing.Point(8, 6);
            this.lblGoToPage.Name = "lblGoToPage";
            this.lblGoToPage.Size = new System.Drawing.Size(40, 13);
            this.lblGoToPage.TabIndex = 0;
            this.lblGoToPage.Text = "Go To:";
            // 
            // lblPageSlot0
            // 
            this.lblPageSlot0.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblPageSlot0.AutoSize = true;
            this.lblPageSlot0.Location = new System.Drawing.Point(76, 6);
            this.lblPageSlot0.Margin = new System.Windows.Forms.Padding(0);
            this.lblPageSlot0.Name = "lblPageSlot0";
            this.lblPageSlot0.Size = new System.Drawing.Size(13, 13);
            this.lblPageSlot0.TabIndex = 7;
            this.lblPageSlot0.Text = "8";
            this.lblPageSlot0.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblPageSlot0.Click += new System.EventHandler(this.lblPageSlot0_Click);
            // 
            // lblPageSlot1
            // 
            this.lblPageSlot1.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblPageSlot1.AutoSize = true;
            this.lblPageSlot1.Location = new System.Drawing.Point(113, 6);
            this.lblPageSlot1.Margin = new System.Windows.Forms.Padding(0);
            this.lblPageSlot1.Name = "lblPageSlot1";
            this.lblPageSlot1.Size = new System.Drawing.Size(19, 13);
            this.lblPageSlot1.TabIndex = 6;
            this.lblPageSlot1.Text = "88";
            this.lblPageSlot1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblPageSlot1.Click += new System.EventHandler(this.lblPageSlot1_Click);
            // 
            // lblPageSlot2
            // 
            this.lblPageSlot2.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblPageSlot2.AutoSize = true;
            this.lblPageSlot2.Location = new System.Drawing.Point(147, 6);
            this.lblPageSlot2.Margin = new System.Windows.Forms.Padding(0);
            this.lblPageSlot2.Name = "lblPageSlot2";
            this.lblPageSlot2.Size = new System.Drawing.Size(25, 13);
            this.lblPageSlot2.TabIndex = 5;
            this.lblPageSlot2.Text = "888";
            this.lblPageSlot2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblPageSlot2.Click += new System.EventHandler(this.lblPageSlot2_Click);
            // 
            // lblPageSlot3
            // 
            this.lblPageSlot3.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblPageSlot3.AutoSize = true;
            this.lblPageSlot3.Location = new System.Drawing.Point(181, 6);
            this.lblPageSlot3.Margin = new System.Windows.Forms.Padding(0);
            this.lblPageSlot3.Name = "lblPageSlot3";
            this.lblPageSlot3.Size = new System.Drawing.Size(31, 13);
            this.lblPageSlot3.TabIndex = 4;
            this.lblPageSlot3.Text = "8888";
            this.lblPageSlot3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblPageSlot3.Click += new System.EventHandler(this.lblPageSlot3_Click);
            // 
            // lblPageSlot4
            // 
            this.lblPageSlot4.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblPageSlot4.AutoSize = true;
            this.lblPageSlot4.Location = new System.Drawing.Point(215, 6);
            this.lblPageSlot4.Margin = new System.Windows.Forms.Padding(0);
            this.lblPageSlot4.Name = "lblPageSlot4";
            this.lblPageSlot4.Size = new System.Drawing.Size(37, 13);
            this.lblPageSlot4.TabIndex = 3;
            this.lblPageSlot4.Text = "88888";
            this.lblPageSlot4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblPageSlot4.Click += new System.EventHandler(this.lblPageSlot4_Click);
            // 
            // lblRotatePagesRight
            // 
            this.lblRotatePagesRight.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblRotatePagesRight.AutoSize = true;
            this.lblRotatePagesRight.Location = new System.Drawing.Point(249, 6);
            this.lblRotatePagesRight.Name = "lblRotatePagesRight";
            this.lblRotatePagesRight.Size = new System.Drawing.Size(19, 13);
            this.lblRotatePagesRight.TabIndex = 2;
            this.lblRotatePagesRight.Text = ">>";
            this.lblRotatePagesRight.Click += new System.EventHandler(this.lblRotatePagesRight_Click);
            // 
            // lblRotatePagesLeft
            // 
            this.lblRotatePagesLeft.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblRotatePagesLeft.AutoSize = true;
            this.lblRotatePagesLeft.Location = new System.Drawing.Point(54, 6);
            this.lblRotatePagesLeft.Name = "lblRotatePagesLeft";
            this.lblRotatePagesLeft.Size = new System.Drawing.Size(19, 13);
            this.lblRotatePagesLeft.TabIndex = 1;
            this.lblRotatePagesLeft.Text = "<<";
            this.lblRotatePagesLeft.Click += new System.EventHandler(this.lblRotatePagesLeft_Click);
            // 
            // lblPageXofX
            // 
            this.lblPageXofX.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblPageXofX.AutoSize = true;
            this.lblPageXofX.Location = new System.Drawing.Point(-75, 11);
            this.lblPageXofX.MaximumSize = new System.Drawing.Size(80, 0);
            this.lblPageXofX.MinimumSize = new System.Drawing.Size(80, 0);
            this.lblPageXofX.Name = "lblPageXofX";
            this.lblPageXofX.Size = new System.Drawing.Size(80, 13);
            this.lblPageXofX.TabIndex = 1;
            this.lblPageXofX.Text = "Page 1 of 24";
            this.lblPageXofX.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnReportModeToggleBottom
            // 
            this.btnReportModeToggleBottom.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnReportModeToggleBottom.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnReportModeToggleBottom.Location = new System.Drawing.Point(181, 5);
            this.btnReportModeToggleBottom.Name = "btnReportModeToggleBottom";
            this.btnReportModeToggleBottom.Size = new System.Drawing.Size(113, 23);
            this.btnReportModeToggleBottom.TabIndex = 0;
            this.btnReportModeToggleBottom.Text = "Run Full Report";
            this.btnReportModeToggleBottom.UseVisualStyleBackColor = true;
            this.btnReportModeToggleBottom.Click += new System.EventHandler(this.btnReportModeToggleBottom_Click);
            // 
            // lblPage1
            // 
            this.lblPage1.AutoSize = true;
            this.lblPage1.Location = new System.Drawing.Point(209, 10);
            this.lblPage1.MaximumSize = new System.Drawing.Size(50, 0);
            this.lblPage1.MinimumSize = new System.Drawing.Size(50, 0);
            this.lblPage1.Name = "lblPage1";
            this.lblPage1.Size = new System.Drawing.Size(50, 13);
            this.lblPage1.TabIndex = 3;
            this.lblPage1.Text = "Page 1";
            this.lblPage1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panel_QuickView
            // 
            this.panel_QuickView.AutoSize = true;
            this.panel_QuickView.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel_QuickView.Controls.Add(this.progressBar_Progress);
            this.panel_QuickView.Controls.Add(this.lblQuickViewMode);
            this.panel_QuickView.Controls.Add(this.btnReportModeToggleTop);
            this.panel_QuickView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_QuickView.Location = new System.Drawing.Point(3, 3);
            this.panel_QuickView.Name = "panel_QuickView";
            this.panel_QuickView.Size = new System.Drawing.Size(417, 30);
            this.panel_QuickView.TabIndex = 3;
            // 
            // progressBar_Progress
            // 
            this.progressBar_Progress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar_Progress.Location = new System.Drawing.Point(162, 7);
            this.progressBar_Progress.Name = "progressBar_Progress";
            this.progressBar_Progress.Size = new System.Drawing.Size(126, 15);
            this.progressBar_Progress.TabIndex = 3;
            this.progressBar_Progress.Visible = false;
            // 
            // lblQuickViewMode
            // 
            this.lblQuickViewMode.AutoSize = true;
            this.lblQuickViewMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblQuickViewMode.ForeColor = System.Drawing.Color.Maroon;
            this.lblQuickViewMode.Location = new System.Drawing.Point(20, 5);
            this.lblQuickViewMode.Name = "lblQuickViewMode";
            this.lblQuickViewMode.Size = new System.Drawing.Size(92, 18);
            this.lblQuickViewMode.TabIndex = 2;
            this.lblQuickViewMode.Text = "Quick View";
            // 
            // btnReportModeToggleTop
            // 
            this.btnReportModeToggleTop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReportModeToggleTop.AutoSize = true;
            this.btnReportModeToggleTop.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnReportModeToggleTop.Location = new System.Drawing.Point(298, 3);
            this.btnReportModeToggleTop.Name = "btnReportModeToggleTop";
            this.btnReportModeToggleTop.Size = new System.Drawing.Size(116, 24);
            this.btnReportModeToggleTop.TabIndex = 1;
            this.btnReportModeToggleTop.Text = "Show Quick View";
            this.btnReportModeToggleTop.UseVisualStyleBackColor = true;
            this.btnReportModeToggleTop.Click += new System.EventHandler(this.btnReportModeToggleTop_Click);
            // 
            // GridControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel_Base);
            this.Controls.Add(this.Label_NoResults);
            this.Name = "GridControl";
            this.Size = new System.Drawing.Size(423, 178);
            ((System.ComponentModel.ISupportInitialize)(this.GridGroupingControl_Grid)).EndInit();
            this.tableLayoutPanel_Base.ResumeLayout(false);
            this.tableLayoutPanel_Base.PerformLayout();
            this.pane_Nav.ResumeLayout(false);
            this.pane_Nav.PerformLayout();
            this.pnlPageControls.ResumeLayout(false);
            this.pnlPageControls.PerformLayout();
            this.panel_QuickView.ResumeLayout(false);
            this.panel_QuickView.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.BackgroundWorker BackgroundWorker_RunReport;
        private Syncfusion.Windows.Forms.Grid.Grouping.GridGroupingControl GridGroupingControl_Grid;
        private System.Windows.Forms.Label Label_NoResults;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Base;
        private System.Windows.Forms.Button btnReportModeToggleTop;
        private System.Windows.Forms.Panel pane_Nav;
        private System.Windows.Forms.Label lblPageXofX;
        private System.Windows.Forms.Button btnReportModeToggleBottom;
        private System.Windows.Forms.Panel pnlPageControls;
        private System.Windows.Forms.Label lblPageSlot0;
        private System.Windows.Forms.Label lblPageSlot1;
        private System.Windows.Forms.Label lblPageSlot2;
        private System.Windows.Forms.Label lblPageSlot3;
        private System.Windows.Forms.Label lblPageSlot4;
        private System.Windows.Forms.Label lblRotatePagesRight;
        private System.Windows.Forms.Label lblRotatePagesLeft;
        private System.Windows.Forms.Label lblGoToPage;
        private System.Windows.Forms.Label lblPage1;
        private System.Windows.Forms.Panel panel_QuickView;
        private System.Windows.Forms.Label lblQuickViewMode;
        private System.Windows.Forms.ProgressBar progressBar_Progress;
    }
}
