namespace PriraVik.FlatFileTool
{
   partial class SaveResults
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

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveResults));
         this.saveButton = new System.Windows.Forms.Button();
         this.ComboBox_Format = new System.Windows.Forms.ComboBox();
         this.CancelButton = new System.Windows.Forms.Button();
         this.Label_SelectAFormat = new System.Windows.Forms.Label();
         this.Label_FormatDescription = new System.Windows.Forms.Label();
         this.RichTextBox_FormatDescription = new System.Windows.Forms.RichTextBox();
         this.SuspendLayout();
         // 
         // saveButton
         // 
         this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.saveButton.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.saveButton.Location = new System.Drawing.Point(348, 277);
         this.saveButton.Name = "saveButton";
         this.saveButton.Size = new System.Drawing.Size(104, 23);
         this.saveButton.TabIndex = 0;
         this.saveButton.Text = "&Save Results";
         this.saveButton.UseVisualStyleBackColor = true;
         this.saveButton.Click += new System.EventHandler(this.SaveResultsButton_Click);
         // 
         // ComboBox_Format
         // 
         this.ComboBox_Format.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.ComboBox_Format.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.ComboBox_Format.FormattingEnabled = true;
         this.ComboBox_Format.Location = new System.Drawing.Point(106, 11);
         this.ComboBox_Format.Name = "ComboBox_Format";
         this.ComboBox_Format.Size = new System.Drawing.Size(346, 21);
         this.ComboBox_Format.TabIndex = 0;
         // 
         // CancelButton
         // 
         this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.CancelButton.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.CancelButton.Location = new System.Drawing.Point(262, 277);
         this.CancelButton.Name = "CancelButton";
         this.CancelButton.Size = new System.Drawing.Size(80, 23);
         this.CancelButton.TabIndex = 16;
         this.CancelButton.Text = "&Cancel";
         this.CancelButton.UseVisualStyleBackColor = true;
         this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
         // 
         // Label_SelectAFormat
         // 
         this.Label_SelectAFormat.AutoSize = true;
         this.Label_SelectAFormat.BackColor = System.Drawing.Color.Transparent;
         this.Label_SelectAFormat.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.Label_SelectAFormat.Location = new System.Drawing.Point(5, 14);
         this.Label_SelectAFormat.Name = "Label_SelectAFormat";
         this.Label_SelectAFormat.Size = new System.Drawing.Size(95, 14);
         this.Label_SelectAFormat.TabIndex = 17;
         this.Label_SelectAFormat.Text = "Select a Format:";
         // 
         // Label_FormatDescription
         // 
         this.Label_FormatDescription.AutoSize = true;
         this.Label_FormatDescription.BackColor = System.Drawing.Color.Transparent;
         this.Label_FormatDescription.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.Label_FormatDescription.Location = new System.Drawing.Point(5, 38);
         this.Label_FormatDescription.Name = "Label_FormatDescription";
         this.Label_FormatDescription.Size = new System.Drawing.Size(115, 14);
         this.Label_FormatDescription.TabIndex = 19;
         this.Label_FormatDescription.Text = "Format Description:";
         // 
         // RichTextBox_FormatDescription
         // 
         this.RichTextBox_FormatDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.RichTextBox_FormatDescription.Location = new System.Drawing.Point(8, 55);
         this.RichTextBox_FormatDescription.Name = "RichTextBox_FormatDescription";
         this.RichTextBox_FormatDescription.Size = new System.Drawing.Size(444, 216);
         this.RichTextBox_FormatDescription.TabIndex = 20;
         this.RichTextBox_FormatDescription.TabStop = false;
         this.RichTextBox_FormatDescription.Text = "";
         this.RichTextBox_FormatDescription.Enter += new System.EventHandler(this.RichTextBox_FormatDescription_Enter);
         // 
         // SaveResults
         // 
         this.AcceptButton = this.saveButton;
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(464, 312);
         this.ColorScheme = Syncfusion.Windows.Forms.Office2007Theme.Silver;
         this.Controls.Add(this.RichTextBox_FormatDescription);
         this.Controls.Add(this.Label_FormatDescription);
         this.Controls.Add(this.Label_SelectAFormat);
         this.Controls.Add(this.ComboBox_Format);
         this.Controls.Add(this.saveButton);
         this.Controls.Add(this.CancelButton);
         this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
         this.MaximizeBox = false;
         this.MaximumSize = new System.Drawing.Size(850, 550);
         this.MinimizeBox = false;
         this.MinimumSize = new System.Drawing.Size(330, 240);
         this.Name = "SaveResults";
         this.ShowIcon = false;
         this.ShowInTaskbar = false;
         this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
         this.Text = "Save Report Results";
         this.UseOffice2007SchemeBackColor = true;
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      #endregion

      private System.Windows.Forms.Button saveButton;
      private System.Windows.Forms.Button CancelButton;
      private System.Windows.Forms.ComboBox ComboBox_Format;
      private System.Windows.Forms.Label Label_SelectAFormat;
      private System.Windows.Forms.Label Label_FormatDescription;
      private System.Windows.Forms.RichTextBox RichTextBox_FormatDescription;
   }
}
