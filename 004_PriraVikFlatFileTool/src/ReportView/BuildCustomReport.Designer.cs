using System;
using System.Drawing;
using System.Windows.Forms;
using PriraVik.Data.Reporting;
using Application = System.Windows.Forms.Application;
using Button = System.Windows.Forms.Button;

namespace PriraVik.FlatFileTool.ReportView
{
    partial class BuildCustomReport
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Panel Panel_Nav;
        private Button Button_ToConditionGroups;
        private Button Button_ToDisplayOptions;
        private ImageList ImageList_Nav;
        /// <summary>
        /// Shares panel_ReportDesign with ConditionalGroupDesigner. The navigation buttons switch
        /// which of the two is visible.
        /// </summary>
        private DisplayFieldDesigner DisplayFieldDesigner;
        private ConditionGroupsDesigner ConditionalGroupDesigner;
        private Button Button_Save;
        private Button Button_RunReport;
        private TableLayoutPanel tblPanel_ReportDesigner;
        private GridControl GridControl_SampleReport;
        private Panel panel_NavAndSampleReport;
        private Panel panel_ReportDesign;
        /// <summary>
        /// Shares Button_Save_Click with Button_Save. The two belong to opposite visibility sets,
        /// so only one Save button shows at a time.
        /// </summary>
        private Button Button_SaveFields;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns ImageList_Nav. It is left alone when disposing is false.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BuildCustomReport));
            this.Panel_Nav = new System.Windows.Forms.Panel();
            this.Button_SaveFields = new System.Windows.Forms.Button();
            this.Button_ToConditionGroups = new System.Windows.Forms.Button();
            this.ImageList_Nav = new System.Windows.Forms.ImageList(this.components);
            this.Button_Save = new System.Windows.Forms.Button();
            this.Button_RunReport = new System.Windows.Forms.Button();
            this.Button_ToDisplayOptions = new System.Windows.Forms.Button();
            this.DisplayFieldDesigner = new PriraVik.FlatFileTool.ReportView.DisplayFieldDesigner();
            this.ConditionalGroupDesigner = new PriraVik.FlatFileTool.ReportView.ConditionGroupsDesigner();
            this.tblPanel_ReportDesigner = new System.Windows.Forms.TableLayoutPanel();
            this.panel_ReportDesign = new System.Windows.Forms.Panel();
            this.panel_NavAndSampleReport = new System.Windows.Forms.Panel();
            this.GridControl_SampleReport = new PriraVik.FlatFileTool.ReportView.GridControl();
            this.Panel_Nav.SuspendLayout();
            this.tblPanel_ReportDesigner.SuspendLayout();
            this.panel_ReportDesign.SuspendLayout();
            this.panel_NavAndSampleReport.SuspendLayout();
            this.SuspendLayout();
            // 
            // Panel_Nav
            // 
            this.Panel_Nav.Controls.Add(this.Button_SaveFields);
            this.Panel_Nav.Controls.Add(this.Button_ToConditionGroups);
            this.Panel_Nav.Controls.Add(this.Button_Save);
            this.Panel_Nav.Controls.Add(this.Button_RunReport);
            this.Panel_Nav.Controls.Add(this.Button_ToDisplayOptions);
            this.Panel_Nav.Dock = System.Windows.Forms.DockStyle.Top;
            this.Panel_Nav.Location = new System.Drawing.Point(0, 0);
            this.Panel_Nav.Margin = new System.Windows.Forms.Padding(0);
            this.Panel_Nav.Name = "Panel_Nav";
            this.Panel_Nav.Size = new System.Drawing.Size(646, 31);
            this.Panel_Nav.TabIndex = 2;
            // 
            // Button_SaveFields
            // 
            this.Button_SaveFields.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Button_SaveFields.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Button_SaveFields.Location = new System.Drawing.Point(392, 4);
            this.Button_SaveFields.Name = "Button_SaveFields";
            this.Button_SaveFields.Size = new System.Drawing.Size(89, 23);
            this.Button_SaveFields.TabIndex = 4;
            this.Button_SaveFields.Text = "Save Report";
            this.Button_SaveFields.UseVisualStyleBackColor = true;
            this.Button_SaveFields.Click += new System.EventHandler(this.Button_Save_Click);
            // 
            // Button_ToConditionGroups
            // 
            this.Button_ToConditionGroups.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Button_ToConditionGroups.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Button_ToConditionGroups.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.Button_ToConditionGroups.ImageIndex = 1;
            this.Button_ToConditionGroups.ImageList = this.ImageList_Nav;
            this.Button_ToConditionGroups.Location = new System.Drawing.Point(487, 5);
            this.Button_ToConditionGroups.Name = "Button_ToConditionGroups";
            this.Button_ToConditionGroups.Size = new System.Drawing.Size(156, 23);
            this.Button_ToConditionGroups.TabIndex = 0;
            this.Button_ToConditionGroups.Text = "Build Condition Groups";
            this.Button_ToConditionGroups.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.Button_ToConditionGroups.UseVisualStyleBackColor = true;
            this.Button_ToConditionGroups.Click += new System.EventHandler(this.Button_ToConditionGroups_Click);
            // 
            // ImageList_Nav
            // 
            this.ImageList_Nav.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList_Nav.ImageStream")));
            this.ImageList_Nav.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageList_Nav.Images.SetKeyName(0, "back-alt.png");
            this.ImageList_Nav.Images.SetKeyName(1, "forward-alt.png");
            // 
            // Button_Save
            // 
            this.Button_Save.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Button_Save.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Button_Save.Location = new System.Drawing.Point(467, 4);
            this.Button_Save.Name = "Button_Save";
            this.Button_Save.Size = new System.Drawing.Size(83, 23);
            this.Button_Save.TabIndex = 3;
            this.Button_Save.Text = "Save Report";
            this.Button_Save.UseVisualStyleBackColor = true;
            this.Button_Save.Click += new System.EventHandler(this.Button_Save_Click);
            // 
            // Button_RunReport
            // 
            this.Button_RunReport.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Button_RunReport.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Button_RunReport.Location = new System.Drawing.Point(556, 4);
            this.Button_RunReport.Name = "Button_RunReport";
            this.Button_RunReport.Size = new System.Drawing.Size(87, 23);
            this.Button_RunReport.TabIndex = 2;
            this.Button_RunReport.Text = "Run Report";
            this.Button_RunReport.UseVisualStyleBackColor = true;
            this.Button_RunReport.Click += new System.EventHandler(this.Button_RunReport_Click);
            // 
            // Button_ToDisplayOptions
            // 
            this.Button_ToDisplayOptions.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Button_ToDisplayOptions.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Button_ToDisplayOptions.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.Button_ToDisplayOptions.ImageIndex = 0;
            this.Button_ToDisplayOptions.ImageList = this.ImageList_Nav;
            this.Button_ToDisplayOptions.Location = new System.Drawing.Point(3, 3);
            this.Button_ToDisplayOptions.Name = "Button_ToDisplayOptions";
            this.Button_ToDisplayOptions.Size = new System.Drawing.Size(160, 23);
            this.Button_ToDisplayOptions.TabIndex = 1;
            this.Button_ToDisplayOptions.Text = "Back to Display Options";
            this.Button_ToDisplayOptions.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.Button_ToDisplayOptions.UseVisualStyleBackColor = true;
            this.Button_ToDisplayOptions.Click += new System.EventHandler(this.Button_ToDisplayOptions_Click);
            // 
            // DisplayFieldDesigner
            // 
            this.DisplayFieldDesigner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DisplayFieldDesigner.Location = new System.Drawing.Point(0, 0);
            this.DisplayFieldDesigner.Margin = new System.Windows.Forms.Padding(0);
            this.DisplayFieldDesigner.MinimumSize = new System.Drawing.Size(620, 240);
            this.DisplayFieldDesigner.Name = "DisplayFieldDesigner";
            this.DisplayFieldDesigner.Size = new System.Drawing.Size(640, 247);
            this.DisplayFieldDesigner.TabIndex = 0;
            // 
            // ConditionalGroupDesigner
            // 
            this.ConditionalGroupDesigner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConditionalGroupDesigner.Location = new System.Drawing.Point(0, 0);
            this.ConditionalGroupDesigner.Margin = new System.Windows.Forms.Padding(0);
            this.ConditionalGroupDesigner.MinimumSize = new System.Drawing.Size(630, 246);
            this.ConditionalGroupDesigner.Name = "ConditionalGroupDesigner";
            this.ConditionalGroupDesigner.Size = new System.Drawing.Size(640, 247);
            this.ConditionalGroupDesigner.TabIndex = 1;
            // 
            // tblPanel_ReportDesigner
            // 
            this.tblPanel_ReportDesigner.ColumnCount = 1;
            this.tblPanel_ReportDesigner.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblPanel_ReportDesigner.Controls.Add(this.panel_ReportDesign, 0, 0);
            this.tblPanel_ReportDesigner.Controls.Add(this.panel_NavAndSampleReport, 0, 1);
            this.tblPanel_ReportDesigner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblPanel_ReportDesigner.Location = new System.Drawing.Point(0, 0);
            this.tblPanel_ReportDesigner.Margin = new System.Windows.Forms.Padding(0);
            this.tblPanel_ReportDesigner.Name = "tblPanel_ReportDesigner";
            this.tblPanel_ReportDesigner.RowCount = 2;
            this.tblPanel_ReportDesigner.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblPanel_ReportDesigner.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblPanel_ReportDesigner.Size = new System.Drawing.Size(646, 506);
            this.tblPanel_ReportDesigner.TabIndex = 2;
            // 
            // panel_ReportDesign
            // 
            this.panel_ReportDesign.Controls.Add(this.DisplayFieldDesigner);
            this.panel_ReportDesign.Controls.Add(this.ConditionalGroupDesigner);
            this.panel_ReportDesign.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_ReportDesign.Location = new System.Drawing.Point(3, 3);
            this.panel_ReportDesign.MaximumSize = new System.Drawing.Size(0, 830);
            this.panel_ReportDesign.MinimumSize = new System.Drawing.Size(620, 240);
            this.panel_ReportDesign.Name = "panel_ReportDesign";
            this.panel_ReportDesign.Size = new System.Drawing.Size(640, 247);
            this.panel_ReportDesign.TabIndex = 1;
            // 
            // panel_NavAndSampleReport
            // 
            this.panel_NavAndSampleReport.Controls.Add(this.Panel_Nav);
            this.panel_NavAndSampleReport.Controls.Add(this.GridControl_SampleReport);
            this.panel_NavAndSampleReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_NavAndSampleReport.Location = new System.Drawing.Point(0, 253);
            this.panel_NavAndSampleReport.Margin = new System.Windows.Forms.Padding(0);
            this.panel_NavAndSampleReport.Name = "panel_NavAndSampleReport";
            this.panel_NavAndSampleReport.Size = new System.Drawing.Size(646, 253);
            this.panel_NavAndSampleReport.TabIndex = 0;
            // 
            // GridControl_SampleReport
            // 
            this.GridControl_SampleReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GridControl_SampleReport.IsInReportDesigner = true;
            this.GridControl_SampleReport.Location = new System.Drawing.Point(0, 0);
            this.GridControl_SampleReport.Margin = new System.Windows.Forms.Padding(0);
            this.GridControl_SampleReport.Name = "GridControl_SampleReport";
            this.GridControl_SampleReport.RowsPerPage = 1000;
            this.GridControl_SampleReport.ShowReportToggleButton = false;
            this.GridControl_SampleReport.Size = new System.Drawing.Size(646, 253);
            this.GridControl_SampleReport.TabIndex = 0;
            // 
            // BuildCustomReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.tblPanel_ReportDesigner);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "BuildCustomReport";
            this.Size = new System.Drawing.Size(646, 506);
            this.Resize += BuildCustomReport_Resize;
            Panel_Nav.ResumeLayout(false);
            this.tblPanel_ReportDesigner.ResumeLayout(false);
            this.panel_ReportDesign.ResumeLayout(false);
            this.panel_NavAndSampleReport.ResumeLayout(false);
            this.ResumeLayout(false);
        
        }

        #endregion

       
    }
}
