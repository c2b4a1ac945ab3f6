namespace PriraVik.FlatFileTool.ReportView
{
    partial class ReportParameters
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportParameters));
            this.label_Title = new System.Windows.Forms.Label();
            this.comboBox_Connections = new System.Windows.Forms.ComboBox();
            this.comboBox_DataType = new System.Windows.Forms.ComboBox();
            this.button_RunReport = new System.Windows.Forms.Button();
            this.label_ReportDescription = new System.Windows.Forms.Label();
            this.tableLayoutPanel_Parameters = new System.Windows.Forms.TableLayoutPanel();
            this.label_DataTypeWarning = new System.Windows.Forms.Label();
            this.panel_Progress = new System.Windows.Forms.Panel();
            this.progressBar_Progress = new System.Windows.Forms.ProgressBar();
            System.Windows.Forms.Panel panel_Title = new System.Windows.Forms.Panel();
            System.Windows.Forms.PictureBox PictureBox_PriraVikLogo = new System.Windows.Forms.PictureBox();
            System.Windows.Forms.FlowLayoutPanel flowLayoutPanel_Buttons = new System.Windows.Forms.FlowLayoutPanel();
            System.Windows.Forms.Panel panel_Database = new System.Windows.Forms.Panel();
            System.Windows.Forms.Label label_Database = new System.Windows.Forms.Label();
            System.Windows.Forms.Panel panel_DataType = new System.Windows.Forms.Panel();
            System.Windows.Forms.Label label_DataType = new System.Windows.Forms.Label();
            System.Windows.Forms.FlowLayoutPanel flowLayoutPanel_Base = new System.Windows.Forms.FlowLayoutPanel();
            panel_Title.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(PictureBox_PriraVikLogo)).BeginInit();
            flowLayoutPanel_Buttons.SuspendLayout();
            panel_Database.SuspendLayout();
            panel_DataType.SuspendLayout();
            flowLayoutPanel_Base.SuspendLayout();
            this.panel_Progress.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_Title
            // 
            panel_Title.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            panel_Title.Controls.Add(this.label_Title);
            panel_Title.Controls.Add(PictureBox_PriraVikLogo);
            panel_Title.Location = new System.Drawing.Point(0, 0);
            panel_Title.Margin = new System.Windows.Forms.Padding(0);
            panel_Title.Name = "panel_Title";
            panel_Title.Size = new System.Drawing.Size(799, 62);
            panel_Title.TabIndex = 0;
            // 
            // label_Title
            // 
            this.label_Title.AutoSize = true;
            this.label_Title.Font = new System.Drawing.Font("Arial", 18.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_Title.Location = new System.Drawing.Point(203, 16);
            this.label_Title.Name = "label_Title";
            this.label_Title.Size = new System.Drawing.Size(64, 30);
            this.label_Title.TabIndex = 3;
            this.label_Title.Text = "Title";
            this.label_Title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PictureBox_PriraVikLogo
            // 
            PictureBox_PriraVikLogo.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox_PriraVikLogo.Image")));
            PictureBox_PriraVikLogo.Location = new System.Drawing.Point(3, 3);
            PictureBox_PriraVikLogo.Name = "PictureBox_PriraVikLogo";
            PictureBox_PriraVikLogo.Size = new System.Drawing.Size(180, 56);
            PictureBox_PriraVikLogo.TabIndex = 2;
            PictureBox_PriraVikLogo.TabStop = false;
            // 
            // flowLayoutPanel_Buttons
            // 
            flowLayoutPanel_Buttons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            flowLayoutPanel_Buttons.AutoSize = true;
            flowLayoutPanel_Buttons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            flowLayoutPanel_Buttons.Controls.Add(panel_Database);
            flowLayoutPanel_Buttons.Controls.Add(panel_DataType);
            flowLayoutPanel_Buttons.Controls.Add(this.button_RunReport);
            flowLayoutPanel_Buttons.Location = new System.Drawing.Point(3, 152);
            flowLayoutPanel_Buttons.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            flowLayoutPanel_Buttons.Name = "flowLayoutPanel_Buttons";
            flowLayoutPanel_Buttons.Size = new System.Drawing.Size(793, 29);
            flowLayoutPanel_Buttons.TabIndex = 3;
            // 
            // panel_Database
            // 
            panel_Database.AutoSize = true;
            panel_Database.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            panel_Database.Controls.Add(this.comboBox_Connections);
            panel_Database.Controls.Add(label_Database);
            panel_Database.Location = new System.Drawing.Point(0, 0);
            panel_Database.Margin = new System.Windows.Forms.Padding(0);
            panel_Database.Name = "panel_Database";
            panel_Database.Size = new System.Drawing.Size(270, 27);
            panel_Database.TabIndex = 11;
            // 
            // comboBox_Connections
            // 
            this.comboBox_Connections.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Connections.FormattingEnabled = true;
            this.comboBox_Connections.Location = new System.Drawing.Point(109, 3);
            this.comboBox_Connections.Name = "comboBox_Connections";
            this.comboBox_Connections.Size = new System.Drawing.Size(158, 21);
            this.comboBox_Connections.TabIndex = 5;
            this.comboBox_Connections.SelectedIndexChanged += new System.EventHandler(this.comboBox_Connections_SelectedIndexChanged);
            // 
            // label_Database
            // 
            label_Database.AutoSize = true;
            label_Database.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label_Database.Location = new System.Drawing.Point(0, 6);
            label_Database.Margin = new System.Windows.Forms.Padding(3);
            label_Database.Name = "label_Database";
            label_Database.Size = new System.Drawing.Size(103, 15);
            label_Database.TabIndex = 6;
            label_Database.Text = "Select Database:";
            // 
            // panel_DataType
            // 
            panel_DataType.AutoSize = true;
            panel_DataType.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            panel_DataType.Controls.Add(this.comboBox_DataType);
            panel_DataType.Controls.Add(label_DataType);
            panel_DataType.Location = new System.Drawing.Point(270, 0);
            panel_DataType.Margin = new System.Windows.Forms.Padding(0);
            panel_DataType.Name = "panel_DataType";
            panel_DataType.Size = new System.Drawing.Size(398, 27);
            panel_DataType.TabIndex = 12;
            // 
            // comboBox_DataType
            // 
            this.comboBox_DataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_DataType.FormattingEnabled = true;
            this.comboBox_DataType.Location = new System.Drawing.Point(113, 3);
            this.comboBox_DataType.Name = "comboBox_DataType";
            this.comboBox_DataType.Size = new System.Drawing.Size(282, 21);
            this.comboBox_DataType.TabIndex = 8;
            // 
            // label_DataType
            // 
            label_DataType.AutoSize = true;
            label_DataType.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label_DataType.Location = new System.Drawing.Point(3, 6);
            label_DataType.Margin = new System.Windows.Forms.Padding(3);
            label_DataType.Name = "label_DataType";
            label_DataType.Size = new System.Drawing.Size(104, 15);
            label_DataType.TabIndex = 6;
            label_DataType.Text = "Select Data Type:";
            // 
            // button_RunReport
            // 
            this.button_RunReport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_RunReport.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_RunReport.Location = new System.Drawing.Point(671, 3);
            this.button_RunReport.Name = "button_RunReport";
            this.button_RunReport.Size = new System.Drawing.Size(119, 23);
            this.button_RunReport.TabIndex = 9;
            this.button_RunReport.Text = "&Run Report";
            this.button_RunReport.UseVisualStyleBackColor = true;
            this.button_RunReport.Click += new System.EventHandler(this.RunReportButton_Click);
            // 
            // flowLayoutPanel_Base
            // 
            flowLayoutPanel_Base.AutoScroll = true;
            flowLayoutPanel_Base.AutoSize = true;
            flowLayoutPanel_Base.Controls.Add(panel_Title);
            flowLayoutPanel_Base.Controls.Add(this.label_ReportDescription);
            flowLayoutPanel_Base.Controls.Add(this.tableLayoutPanel_Parameters);
            flowLayoutPanel_Base.Controls.Add(this.label_DataTypeWarning);
            flowLayoutPanel_Base.Controls.Add(flowLayoutPanel_Buttons);
            flowLayoutPanel_Base.Controls.Add(this.panel_Progress);
            flowLayoutPanel_Base.Dock = System.Windows.Forms.DockStyle.Fill;
            flowLayoutPanel_Base.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            flowLayoutPanel_Base.Location = new System.Drawing.Point(0, 0);
            flowLayoutPanel_Base.Margin = new System.Windows.Forms.Padding(0);
            flowLayoutPanel_Base.Name = "flowLayoutPanel_Base";
            flowLayoutPanel_Base.Size = new System.Drawing.Size(862, 303);
            flowLayoutPanel_Base.TabIndex = 3;
            flowLayoutPanel_Base.WrapContents = false;
            // 
            // label_ReportDescription
            // 
            this.label_ReportDescription.AutoSize = true;
            this.label_ReportDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_ReportDescription.Location = new System.Drawing.Point(3, 72);
            this.label_ReportDescription.Margin = new System.Windows.Forms.Padding(3, 10, 3, 10);
            this.label_ReportDescription.MaximumSize = new System.Drawing.Size(500, 600);
            this.label_ReportDescription.MinimumSize = new System.Drawing.Size(500, 0);
            this.label_ReportDescription.Name = "label_ReportDescription";
            this.label_ReportDescription.Size = new System.Drawing.Size(500, 15);
            this.label_ReportDescription.TabIndex = 1;
            this.label_ReportDescription.Text = "Report Description";
            // 
            // tableLayoutPanel_Parameters
            // 
            this.tableLayoutPanel_Parameters.AutoSize = true;
            this.tableLayoutPanel_Parameters.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel_Parameters.ColumnCount = 1;
            this.tableLayoutPanel_Parameters.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_Parameters.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_Parameters.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_Parameters.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_Parameters.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tableLayoutPanel_Parameters.Location = new System.Drawing.Point(3, 107);
            this.tableLayoutPanel_Parameters.Margin = new System.Windows.Forms.Padding(3, 10, 3, 10);
            this.tableLayoutPanel_Parameters.Name = "tableLayoutPanel_Parameters";
            this.tableLayoutPanel_Parameters.RowCount = 1;
            this.tableLayoutPanel_Parameters.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel_Parameters.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel_Parameters.Size = new System.Drawing.Size(0, 0);
            this.tableLayoutPanel_Parameters.TabIndex = 2;
            // 
            // label_DataTypeWarning
            // 
            this.label_DataTypeWarning.AutoSize = true;
            this.label_DataTypeWarning.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_DataTypeWarning.Location = new System.Drawing.Point(3, 127);
            this.label_DataTypeWarning.Margin = new System.Windows.Forms.Padding(3, 10, 3, 5);
            this.label_DataTypeWarning.Name = "label_DataTypeWarning";
            this.label_DataTypeWarning.Size = new System.Drawing.Size(561, 15);
            this.label_DataTypeWarning.TabIndex = 4;
            this.label_DataTypeWarning.Text = "* Choosing this data type has disabled any criteria filters that are incompatible" +
    " with your selection.";
            this.label_DataTypeWarning.Visible = false;
            // 
            // panel_Progress
            // 
            this.panel_Progress.Controls.Add(this.progressBar_Progress);
            this.panel_Progress.Location = new System.Drawing.Point(0, 181);
            this.panel_Progress.Margin = new System.Windows.Forms.Padding(0);
            this.panel_Progress.Name = "panel_Progress";
            this.panel_Progress.Size = new System.Drawing.Size(799, 22);
            this.panel_Progress.TabIndex = 13;
            this.panel_Progress.Visible = false;
            // 
            // progressBar_Progress
            // 
            this.progressBar_Progress.Location = new System.Drawing.Point(386, 3);
            this.progressBar_Progress.Name = "progressBar_Progress";
            this.progressBar_Progress.Size = new System.Drawing.Size(407, 15);
            this.progressBar_Progress.TabIndex = 10;
            // 
            // ReportParameters
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(flowLayoutPanel_Base);
            this.Name = "ReportParameters";
            this.Size = new System.Drawing.Size(862, 303);
            this.Resize += new System.EventHandler(this.ReportParameters_Resize);
            panel_Title.ResumeLayout(false);
            panel_Title.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(PictureBox_PriraVikLogo)).EndInit();
            flowLayoutPanel_Buttons.ResumeLayout(false);
            flowLayoutPanel_Buttons.PerformLayout();
            panel_Database.ResumeLayout(false);
            panel_Database.PerformLayout();
            panel_DataType.ResumeLayout(false);
            panel_DataType.PerformLayout();
            flowLayoutPanel_Base.ResumeLayout(false);
            flowLayoutPanel_Base.PerformLayout();
            this.panel_Progress.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label_Title;
        private System.Windows.Forms.Label label_ReportDescription;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Parameters;
        private System.Windows.Forms.ComboBox comboBox_Connections;
        private System.Windows.Forms.ComboBox comboBox_DataType;
        private System.Windows.Forms.ProgressBar progressBar_Progress;
        private System.Windows.Forms.Label label_DataTypeWarning;
        internal System.Windows.Forms.Button button_RunReport;
        private System.Windows.Forms.Panel panel_Progress;

    }
}
