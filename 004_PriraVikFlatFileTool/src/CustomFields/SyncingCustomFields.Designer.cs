namespace PriraVik.FlatFileTool.CustomFields
{
    partial class SyncingCustomFields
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SyncingCustomFields));
            this.ProgressBar_Progress = new System.Windows.Forms.ProgressBar();
            this.Label_ProgressMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ProgressBar_Progress
            // 
            this.ProgressBar_Progress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ProgressBar_Progress.Location = new System.Drawing.Point(10, 10);
            this.ProgressBar_Progress.Name = "ProgressBar_Progress";
            this.ProgressBar_Progress.Size = new System.Drawing.Size(300, 20);
            this.ProgressBar_Progress.TabIndex = 0;
            // 
            // Label_ProgressMessage
            // 
            this.Label_ProgressMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Label_ProgressMessage.AutoEllipsis = true;
            this.Label_ProgressMessage.BackColor = System.Drawing.Color.Transparent;
            this.Label_ProgressMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label_ProgressMessage.Location = new System.Drawing.Point(10, 33);
            this.Label_ProgressMessage.MinimumSize = new System.Drawing.Size(300, 22);
            this.Label_ProgressMessage.Name = "Label_ProgressMessage";
            this.Label_ProgressMessage.Size = new System.Drawing.Size(300, 22);
            this.Label_ProgressMessage.TabIndex = 1;
            this.Label_ProgressMessage.Text = "Progress Message...";
            // 
            // SyncingCustomFields
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(321, 62);
            this.ColorScheme = Syncfusion.Windows.Forms.Office2007Theme.Silver;
            this.ControlBox = false;
            this.Controls.Add(this.Label_ProgressMessage);
            this.Controls.Add(this.ProgressBar_Progress);
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(327, 90);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(327, 90);
            this.Name = "SyncingCustomFields";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Updating and Syncing Custom Fields";
            this.UseOffice2007SchemeBackColor = true;
            this.Load += new System.EventHandler(this.SyncingCustomFields_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ProgressBar ProgressBar_Progress;
        private System.Windows.Forms.Label Label_ProgressMessage;
    }
}
