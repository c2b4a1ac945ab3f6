namespace PriraVik.FlatFileTool.ReportView {
    partial class CustomReportDesigner {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomReportDesigner));
            this.XPTaskBarBox_Designer = new Syncfusion.Windows.Forms.Tools.XPTaskBar();
            this.XPTaskBarBox_Help = new Syncfusion.Windows.Forms.Tools.XPTaskBarBox();
            this.ImageList_DisplayFieldDesigner = new System.Windows.Forms.ImageList(this.components);
            this.Panel_Help = new System.Windows.Forms.Panel();
            this.XPTaskBarBox_DisplayDesigner = new Syncfusion.Windows.Forms.Tools.XPTaskBarBox();
            this.Panel_CustomReport = new System.Windows.Forms.Panel();
            this.XPTaskBarBox_Report = new Syncfusion.Windows.Forms.Tools.XPTaskBarBox();
            this.Panel_ReportResults = new System.Windows.Forms.Panel();
            this.richTextBox_ReportDesignerTutorial = new System.Windows.Forms.RichTextBox();
            this.BuildCustomReport = new PriraVik.FlatFileTool.ReportView.BuildCustomReport();
            this.GridControl = new PriraVik.FlatFileTool.ReportView.GridControl();
            ((System.ComponentModel.ISupportInitialize)(this.XPTaskBarBox_Designer)).BeginInit();
            this.XPTaskBarBox_Designer.SuspendLayout();
            this.XPTaskBarBox_Help.SuspendLayout();
            this.Panel_Help.SuspendLayout();
            this.XPTaskBarBox_DisplayDesigner.SuspendLayout();
            this.Panel_CustomReport.SuspendLayout();
            this.XPTaskBarBox_Report.SuspendLayout();
            this.Panel_ReportResults.SuspendLayout();
            this.SuspendLayout();
            // 
            // XPTaskBarBox_Designer
            // 
            this.XPTaskBarBox_Designer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.XPTaskBarBox_Designer.Controls.Add(this.XPTaskBarBox_Help);
            this.XPTaskBarBox_Designer.Controls.Add(this.XPTaskBarBox_DisplayDesigner);
            this.XPTaskBarBox_Designer.Controls.Add(this.XPTaskBarBox_Report);
            this.XPTaskBarBox_Designer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.XPTaskBarBox_Designer.Location = new System.Drawing.Point(0, 0);
            this.XPTaskBarBox_Designer.MinimumSize = new System.Drawing.Size(0, 0);
            this.XPTaskBarBox_Designer.Name = "XPTaskBarBox_Designer";
            this.XPTaskBarBox_Designer.Office2007ColorScheme = Syncfusion.Windows.Forms.Office2007Theme.Silver;
            this.XPTaskBarBox_Designer.Size = new System.Drawing.Size(800, 614);
            this.XPTaskBarBox_Designer.Style = Syncfusion.Windows.Forms.Tools.XPTaskBarStyle.Office2007;
            this.XPTaskBarBox_Designer.TabIndex = 0;
            // 
            // XPTaskBarBox_Help
            // 
            this.XPTaskBarBox_Help.AnimationDelay = 10;
            this.XPTaskBarBox_Help.AnimationPositionsCount = 5;
            this.XPTaskBarBox_Help.Controls.Add(this.Panel_Help);
            this.XPTaskBarBox_Help.HeaderFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.XPTaskBarBox_Help.HeaderImageIndex = 0;
            this.XPTaskBarBox_Help.HeaderImageList = this.ImageList_DisplayFieldDesigner;
            this.XPTaskBarBox_Help.HitTaskBoxArea = false;
            this.XPTaskBarBox_Help.ImageList = this.ImageList_DisplayFieldDesigner;
            this.XPTaskBarBox_Help.Location = new System.Drawing.Point(0, 0);
            this.XPTaskBarBox_Help.Name = "XPTaskBarBox_Help";
            this.XPTaskBarBox_Help.PreferredChildPanelHeight = 500;
            this.XPTaskBarBox_Help.Size = new System.Drawing.Size(798, 532);
            this.XPTaskBarBox_Help.TabIndex = 0;
            this.XPTaskBarBox_Help.Text = "Help with the Report Designer";
            // 
            // ImageList_DisplayFieldDesigner
            // 
            this.ImageList_DisplayFieldDesigner.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList_DisplayFieldDesigner.ImageStream")));
            this.ImageList_DisplayFieldDesigner.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageList_DisplayFieldDesigner.Images.SetKeyName(0, "info.png");
            this.ImageList_DisplayFieldDesigner.Images.SetKeyName(1, "edit.png");
            this.ImageList_DisplayFieldDesigner.Images.SetKeyName(2, "file-doc.png");
            // 
            // Panel_Help
            // 
            this.Panel_Help.Controls.Add(this.richTextBox_ReportDesignerTutorial);
            this.Panel_Help.Location = new System.Drawing.Point(2, 30);
            this.Panel_Help.Name = "Panel_Help";
            this.Panel_Help.Size = new System.Drawing.Size(794, 500);
            this.Panel_Help.TabIndex = 0;
            // 
            // XPTaskBarBox_DisplayDesigner
            // 
            this.XPTaskBarBox_DisplayDesigner.AnimationDelay = 10;
            this.XPTaskBarBox_DisplayDesigner.AnimationPositionsCount = 5;
            this.XPTaskBarBox_DisplayDesigner.Collapsed = true;
            this.XPTaskBarBox_DisplayDesigner.Controls.Add(this.Panel_CustomReport);
            this.XPTaskBarBox_DisplayDesigner.HeaderFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.XPTaskBarBox_DisplayDesigner.HeaderImageIndex = 1;
            this.XPTaskBarBox_DisplayDesigner.HeaderImageList = this.ImageList_DisplayFieldDesigner;
            this.XPTaskBarBox_DisplayDesigner.HitTaskBoxArea = false;
            this.XPTaskBarBox_DisplayDesigner.ImageList = this.ImageList_DisplayFieldDesigner;
            this.XPTaskBarBox_DisplayDesigner.Location = new System.Drawing.Point(0, 533);
            this.XPTaskBarBox_DisplayDesigner.Name = "XPTaskBarBox_DisplayDesigner";
            this.XPTaskBarBox_DisplayDesigner.PreferredChildPanelHeight = 500;
            this.XPTaskBarBox_DisplayDesigner.Size = new System.Drawing.Size(798, 28);
            this.XPTaskBarBox_DisplayDesigner.TabIndex = 1;
            this.XPTaskBarBox_DisplayDesigner.Text = "Build Custom Report";
            // 
            // Panel_CustomReport
            // 
            this.Panel_CustomReport.Controls.Add(this.BuildCustomReport);
            this.Panel_CustomReport.Location = new System.Drawing.Point(2, 30);
            this.Panel_CustomReport.Name = "Panel_CustomReport";
            this.Panel_CustomReport.Size = new System.Drawing.Size(794, 500);
            this.Panel_CustomReport.TabIndex = 0;
            // 
            // XPTaskBarBox_Report
            // 
            this.XPTaskBarBox_Report.AnimationDelay = 10;
            this.XPTaskBarBox_Report.AnimationPositionsCount = 5;
            this.XPTaskBarBox_Report.Collapsed = true;
            this.XPTaskBarBox_Report.Controls.Add(this.Panel_ReportResults);
            this.XPTaskBarBox_Report.HeaderFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.XPTaskBarBox_Report.HeaderImageIndex = 2;
            this.XPTaskBarBox_Report.HeaderImageList = this.ImageList_DisplayFieldDesigner;
            this.XPTaskBarBox_Report.HitTaskBoxArea = false;
            this.XPTaskBarBox_Report.ImageList = this.ImageList_DisplayFieldDesigner;
            this.XPTaskBarBox_Report.Location = new System.Drawing.Point(0, 562);
            this.XPTaskBarBox_Report.Name = "XPTaskBarBox_Report";
            this.XPTaskBarBox_Report.PreferredChildPanelHeight = 150;
            this.XPTaskBarBox_Report.Size = new System.Drawing.Size(798, 28);
            this.XPTaskBarBox_Report.TabIndex = 2;
            this.XPTaskBarBox_Report.Text = "Report Results";
            // 
            // Panel_ReportResults
            // 
            this.Panel_ReportResults.Controls.Add(this.GridControl);
            this.Panel_ReportResults.Location = new System.Drawing.Point(2, 30);
            this.Panel_ReportResults.Name = "Panel_ReportResults";
            this.Panel_ReportResults.Size = new System.Drawing.Size(794, 150);
            this.Panel_ReportResults.TabIndex = 0;
            // 
            // richTextBox_ReportDesignerTutorial
            // 
            this.richTextBox_ReportDesignerTutorial.BackColor = System.Drawing.Color.White;
            this.richTextBox_ReportDesignerTutorial.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox_ReportDesignerTutorial.Location = new System.Drawing.Point(0, 0);
            this.richTextBox_ReportDesignerTutorial.Name = "richTextBox_ReportDesignerTutorial";
            this.richTextBox_ReportDesignerTutorial.ReadOnly = true;
            this.richTextBox_ReportDesignerTutorial.Size = new System.Drawing.Size(794, 500);
            this.richTextBox_ReportDesignerTutorial.TabIndex = 0;
            this.richTextBox_ReportDesignerTutorial.Text = "";
            // 
            // BuildCustomReport
            // 
            this.BuildCustomReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BuildCustomReport.Location = new System.Drawing.Point(0, 0);
            this.BuildCustomReport.Name = "BuildCustomReport";
            this.BuildCustomReport.Size = new System.Drawing.Size(794, 500);
            this.BuildCustomReport.TabIndex = 0;
            this.BuildCustomReport.OnRunReport += new PriraVik.FlatFileTool.ReportView.BuildCustomReport.RunReportHandler(this.BuildCustomReport_OnRunReport);
            this.BuildCustomReport.OnSaveReportBluePrint += new PriraVik.FlatFileTool.ReportView.BuildCustomReport.SaveReportBluePrintHandler(this.BuildCustomReport_OnSaveReportBluePrint);
            // 
            // GridControl
            // 
            this.GridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GridControl.Location = new System.Drawing.Point(0, 0);
            this.GridControl.Name = "GridControl";
            this.GridControl.Size = new System.Drawing.Size(794, 150);
            this.GridControl.TabIndex = 0;
            this.GridControl.OnReportFinishedRunning += new PriraVik.FlatFileTool.ReportView.GridControl.OnReportFinishedRunningHandler(this.GridControl_OnReportFinishedRunning);
            // 
            // CustomReportDesigner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.XPTaskBarBox_Designer);
            this.Name = "CustomReportDesigner";
            this.Size = new System.Drawing.Size(800, 614);
            ((System.ComponentModel.ISupportInitialize)(this.XPTaskBarBox_Designer)).EndInit();
            this.XPTaskBarBox_Designer.ResumeLayout(false);
            this.XPTaskBarBox_Help.ResumeLayout(false);
            this.Panel_Help.ResumeLayout(false);
            this.XPTaskBarBox_DisplayDesigner.ResumeLayout(false);
            this.Panel_CustomReport.ResumeLayout(false);
            this.XPTaskBarBox_Report.ResumeLayout(false);
            this.Panel_ReportResults.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Syncfusion.Windows.Forms.Tools.XPTaskBar XPTaskBarBox_Designer;
        private Syncfusion.Windows.Forms.Tools.XPTaskBarBox XPTaskBarBox_Help;
        private System.Windows.Forms.Panel Panel_Help;
        private Syncfusion.Windows.Forms.Tools.XPTaskBarBox XPTaskBarBox_DisplayDesigner;
        private System.Windows.Forms.Panel Panel_CustomReport;
        private Syncfusion.Windows.Forms.Tools.XPTaskBarBox XPTaskBarBox_Report;
        private System.Windows.Forms.Panel Panel_ReportResults;
        private BuildCustomReport BuildCustomReport;
        private GridControl GridControl;
        private System.Windows.Forms.ImageList ImageList_DisplayFieldDesigner;
        private System.Windows.Forms.RichTextBox richTextBox_ReportDesignerTutorial;
    }
}
