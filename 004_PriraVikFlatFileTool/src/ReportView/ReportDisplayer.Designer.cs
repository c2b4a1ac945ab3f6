namespace PriraVik.FlatFileTool.ReportView
{
    partial class ReportDisplayer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportDisplayer));
            this.XPTaskBar_Report = new Syncfusion.Windows.Forms.Tools.XPTaskBar();
            this.XPTaskBarBox_ReportParameters = new Syncfusion.Windows.Forms.Tools.XPTaskBarBox();
            this.XPTaskBarBox_Grid = new Syncfusion.Windows.Forms.Tools.XPTaskBarBox();
            this.Panel_ReportResults = new System.Windows.Forms.Panel();
            this.MessagePanel = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.ImageList_HeaderImages = new System.Windows.Forms.ImageList(this.components);
            this.GridControl_Grid = new GridControl();
            this.ReportParameters = new ReportParameters();
            this.Panel_Help = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.XPTaskBar_Report)).BeginInit();
            this.XPTaskBar_Report.SuspendLayout();
            this.XPTaskBarBox_ReportParameters.SuspendLayout();
            this.XPTaskBarBox_Grid.SuspendLayout();
            this.Panel_ReportResults.SuspendLayout();
            this.MessagePanel.SuspendLayout();
            this.Panel_Help.SuspendLayout();
            this.SuspendLayout();
            // 
            // XPTaskBar_Report
            // 
            this.XPTaskBar_Report.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.XPTaskBar_Report.Controls.Add(this.XPTaskBarBox_ReportParameters);
            this.XPTaskBar_Report.Controls.Add(this.XPTaskBarBox_Grid);
            this.XPTaskBar_Report.Dock = System.Windows.Forms.DockStyle.Fill;
            this.XPTaskBar_Report.HeaderImageList = this.ImageList_HeaderImages;
            this.XPTaskBar_Report.Location = new System.Drawing.Point(0, 0);
            this.XPTaskBar_Report.MinimumSize = new System.Drawing.Size(0, 0);
            this.XPTaskBar_Report.Name = "XPTaskBar_Report";
            this.XPTaskBar_Report.Office2007ColorScheme = Syncfusion.Windows.Forms.Office2007Theme.Silver;
            this.XPTaskBar_Report.Size = new System.Drawing.Size(845, 614);
            this.XPTaskBar_Report.Style = Syncfusion.Windows.Forms.Tools.XPTaskBarStyle.Office2007;
            this.XPTaskBar_Report.TabIndex = 0;
            this.XPTaskBar_Report.VerticalPadding = 1;
            // 
            // XPTaskBarBox_ReportParameters
            // 
            this.XPTaskBarBox_ReportParameters.AnimationDelay = 0;
            this.XPTaskBarBox_ReportParameters.Controls.Add(this.Panel_Help);
            this.XPTaskBarBox_ReportParameters.HeaderFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.XPTaskBarBox_ReportParameters.HeaderImageIndex = 3;
            this.XPTaskBarBox_ReportParameters.HitTaskBoxArea = false;
            this.XPTaskBarBox_ReportParameters.Location = new System.Drawing.Point(0, 0);
            this.XPTaskBarBox_ReportParameters.Name = "XPTaskBarBox_ReportParameters";
            this.XPTaskBarBox_ReportParameters.PreferredChildPanelHeight = 400;
            this.XPTaskBarBox_ReportParameters.Size = new System.Drawing.Size(843, 432);
            this.XPTaskBarBox_ReportParameters.TabIndex = 0;
            this.XPTaskBarBox_ReportParameters.Text = "Report Parameters";
            this.XPTaskBarBox_ReportParameters.Click += new System.EventHandler(this.xBox_Click);
            // 
            // XPTaskBarBox_Grid
            // 
            this.XPTaskBarBox_Grid.AnimationDelay = 0;
            this.XPTaskBarBox_Grid.Controls.Add(this.Panel_ReportResults);
            this.XPTaskBarBox_Grid.HeaderFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.XPTaskBarBox_Grid.HeaderImageIndex = 2;
            this.XPTaskBarBox_Grid.HitTaskBoxArea = false;
            this.XPTaskBarBox_Grid.Location = new System.Drawing.Point(0, 433);
            this.XPTaskBarBox_Grid.Name = "XPTaskBarBox_Grid";
            this.XPTaskBarBox_Grid.PreferredChildPanelHeight = 150;
            this.XPTaskBarBox_Grid.Size = new System.Drawing.Size(843, 182);
            this.XPTaskBarBox_Grid.TabIndex = 2;
            this.XPTaskBarBox_Grid.Text = "Report Results";
            this.XPTaskBarBox_Grid.Click += new System.EventHandler(this.xBox_Click);
            // 
            // Panel_ReportResults
            // 
            this.Panel_ReportResults.Controls.Add(this.MessagePanel);
            this.Panel_ReportResults.Controls.Add(this.GridControl_Grid);
            this.Panel_ReportResults.Location = new System.Drawing.Point(2, 30);
            this.Panel_ReportResults.Name = "Panel_ReportResults";
            this.Panel_ReportResults.Size = new System.Drawing.Size(839, 150);
            this.Panel_ReportResults.TabIndex = 0;
            // 
            // MessagePanel
            // 
            this.MessagePanel.Controls.Add(this.label1);
            this.MessagePanel.Location = new System.Drawing.Point(2, 3);
            this.MessagePanel.Name = "MessagePanel";
            this.MessagePanel.Size = new System.Drawing.Size(808, 20);
            this.MessagePanel.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(4, 2);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(675, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = "Select and enter parameters in the Report Parameters panel, and then click \"Run Report\" to view your results.";
            // 
            // ImageList_HeaderImages
            // 
            this.ImageList_HeaderImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList_HeaderImages.ImageStream")));
            this.ImageList_HeaderImages.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageList_HeaderImages.Images.SetKeyName(0, "save.png");
            this.ImageList_HeaderImages.Images.SetKeyName(1, "question.png");
            this.ImageList_HeaderImages.Images.SetKeyName(2, "file-doc.png");
            this.ImageList_HeaderImages.Images.SetKeyName(3, "star.png");
            // 
            // GridControl_Grid
            // 
            this.GridControl_Grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GridControl_Grid.IsInReportDesigner = false;
            this.GridControl_Grid.Location = new System.Drawing.Point(0, 0);
            this.GridControl_Grid.Name = "GridControl_Grid";
            this.GridControl_Grid.RowsPerPage = 1000;
            this.GridControl_Grid.ShowReportToggleButton = true;
            this.GridControl_Grid.Size = new System.Drawing.Size(839, 150);
            this.GridControl_Grid.TabIndex = 0;
            this.GridControl_Grid.Visible = false;
            // 
            // ReportParameters
            // 
            this.ReportParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ReportParameters.Location = new System.Drawing.Point(0, 0);
            this.ReportParameters.Name = "ReportParameters";
            this.ReportParameters.Size = new System.Drawing.Size(839, 400);
            this.ReportParameters.TabIndex = 2;
            // 
            // Panel_Help
            // 
            this.Panel_Help.Controls.Add(this.ReportParameters);
            this.Panel_Help.Location = new System.Drawing.Point(2, 30);
            this.Panel_Help.Name = "Panel_Help";
            this.Panel_Help.Size = new System.Drawing.Size(839, 400);
            this.Panel_Help.TabIndex = 0;
            // 
            // ReportDisplayer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.XPTaskBar_Report);
            this.Name = "ReportDisplayer";
            this.Size = new System.Drawing.Size(845, 614);
            ((System.ComponentModel.ISupportInitialize)(this.XPTaskBar_Report)).EndInit();
            this.XPTaskBar_Report.ResumeLayout(false);
            this.XPTaskBarBox_ReportParameters.ResumeLayout(false);
            this.XPTaskBarBox_Grid.ResumeLayout(false);
            this.Panel_ReportResults.ResumeLayout(false);
            this.MessagePanel.ResumeLayout(false);
            this.MessagePanel.PerformLayout();
            this.Panel_Help.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Syncfusion.Windows.Forms.Tools.XPTaskBar XPTaskBar_Report;
        private Syncfusion.Windows.Forms.Tools.XPTaskBarBox XPTaskBarBox_ReportParameters;
        private Syncfusion.Windows.Forms.Tools.XPTaskBarBox XPTaskBarBox_Grid;
        private System.Windows.Forms.ImageList ImageList_HeaderImages;
        private System.Windows.Forms.Panel Panel_ReportResults;
        private GridControl GridControl_Grid;
        private System.Windows.Forms.Panel MessagePanel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel Panel_Help;
        private ReportParameters ReportParameters;
    }
}
