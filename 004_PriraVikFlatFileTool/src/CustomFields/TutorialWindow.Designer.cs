namespace PriraVik.FlatFileTool.CustomFields
{
    partial class TutorialWindow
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TutorialWindow));
            this.RTB_Tutorial = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // RTB_Tutorial
            // 
            this.RTB_Tutorial.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.RTB_Tutorial.BackColor = System.Drawing.Color.White;
            this.RTB_Tutorial.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.RTB_Tutorial.Cursor = System.Windows.Forms.Cursors.Default;
            this.RTB_Tutorial.Location = new System.Drawing.Point(24, 24);
            this.RTB_Tutorial.Margin = new System.Windows.Forms.Padding(15);
            this.RTB_Tutorial.MinimumSize = new System.Drawing.Size(300, 300);
            this.RTB_Tutorial.Name = "RTB_Tutorial";
            this.RTB_Tutorial.ReadOnly = true;
            this.RTB_Tutorial.Size = new System.Drawing.Size(631, 642);
            this.RTB_Tutorial.TabIndex = 2;
            this.RTB_Tutorial.TabStop = false;
            this.RTB_Tutorial.Text = "";
            // 
            // TutorialWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(679, 668);
            this.ColorScheme = Syncfusion.Windows.Forms.Office2007Theme.Silver;
            this.Controls.Add(this.RTB_Tutorial);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(1024, 99999);
            this.MinimumSize = new System.Drawing.Size(400, 300);
            this.Name = "TutorialWindow";
            this.Text = "Custom Field Tutorial";
            this.Load += new System.EventHandler(this.TutorialWindow_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RichTextBox RTB_Tutorial;
    }
}
