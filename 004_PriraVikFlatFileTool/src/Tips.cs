/*
 * Shows a dialog of rotating tips from an embedded text resource whose entries are separated by
 * '|'. The constructor splits the resource into tipcontent once. SetTip reads the saved LastTip
 * index from Program settings, shows the next entry as HTML and saves the new index, so the
 * rotation continues across runs. Both Load and the Get Another Tip button go through SetTip, and
 * the startup checkbox writes its state to the settings and to the owning Start form.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace PriraVik.FlatFileTool
{

	public class Tips : Office2007Form
	{
		#region Global Instances
		string[] tipcontent;
		int			lastTip;
		#endregion
		
		#region Windows Forms Designer
        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.HTMLUI.HTMLUIControl Tip;
        private Syncfusion.Windows.Forms.ButtonAdv CloseButton;
        private Syncfusion.Windows.Forms.ButtonAdv AnotherTip;
        private Syncfusion.Windows.Forms.Tools.CheckBoxAdv ShowTips;

		public Tips()
		{
			//
			// Required for Windows Forms Designer support
			//
			InitializeComponent();
			
			Stream fStream = GetType().Assembly.GetManifestResourceStream("PriraVik.FlatFileTool.Tips.txt");
			if (fStream!=null)
			{
				StreamReader sr = new StreamReader(fStream);
				string tipS = sr.ReadToEnd();
				sr.Close();
				// Empty segments, such as one after a trailing '|', stay null in tipcontent and
				// are skipped when shown.
				string[] s = tipS.Split(new char[]{'|'});

				tipcontent = new string[s.Length];
				for (int i=0; i<s.Length;++i)
					if (s[i]!="")
						tipcontent[i] = s[i];
			}
			if (tipcontent==null || tipcontent.Length==0)
			{
				// Reached when the resource is missing, so SetTip has one entry to index.
				tipcontent = new string[1];
				tipcontent[0] = "No tips loaded";
			}
			
		}

		private void Tips_Load(object sender, System.EventArgs e)
		{
			Program.Settings = Program.LoadSettings();
			// Setting Checked can raise CheckStateChanged, whose handler casts Owner to Start, so
			// the form needs a Start owner.
			ShowTips.Checked = Program.Settings.ShowTips;
			SetTip();
		}
		private void ShowTips_CheckStateChanged(object sender, System.EventArgs e)
		{
			Program.Settings.ShowTips = ((Start)this.Owner).ShowTips = ShowTips.Checked;
			Program.SaveSettings(Program.Settings);
		}

		#endregion
		#region Other Methods
		public void SetTip()
		{
			Program.Settings = Program.LoadSettings();
			lastTip = Program.Settings.LastTip;
			// Wraps past the end: with 5 tips and LastTip 4, nextTip is 0.
			int nextTip = lastTip+1>=tipcontent.Length?0:lastTip+1;
			string tip = tipcontent[nextTip];

			if (tip!=null)
			{
				Stream str = new MemoryStream( new ASCIIEncoding().GetBytes(tip));
				Tip.LoadHTML(str);
			}
			// The index advances and is saved even when the entry is null.
			Program.Settings.LastTip = nextTip;
			Program.SaveSettings(Program.Settings);
		}
		#endregion
		#region Event Handlers

		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void AnotherTip_Click(object sender, System.EventArgs e)
		{
			this.SetTip();
		}

		private void Tip_LinkClicked(object sender, Syncfusion.Windows.Forms.HTMLUI.LinkForwardEventArgs e)
		{
            Process.Start(e.Path);
			// Stops the HTML control from following the link itself once the path has been opened.
			e.Cancel =true;
        }


		#endregion

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Tips));
            this.Tip = new Syncfusion.Windows.Forms.HTMLUI.HTMLUIControl();
            this.CloseButton = new Syncfusion.Windows.Forms.ButtonAdv();
            this.AnotherTip = new Syncfusion.Windows.Forms.ButtonAdv();
            this.ShowTips = new Syncfusion.Windows.Forms.Tools.CheckBoxAdv();
            ((System.ComponentModel.ISupportInitialize)(this.Tip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ShowTips)).BeginInit();
            this.SuspendLayout();
            // 
            // Tip
            // 
            this.Tip.BackColor = System.Drawing.Color.White;
            this.Tip.EnableMultithreading = false;
            this.Tip.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Tip.IsOriginalTextCached = true;
            this.Tip.Location = new System.Drawing.Point(13, 12);
            this.Tip.Name = "Tip";
            this.Tip.ShowTitle = false;
            this.Tip.Size = new System.Drawing.Size(404, 262);
            this.Tip.StartupDocument = "";
            this.Tip.StartupFolder = "";
            this.Tip.TabIndex = 0;
            this.Tip.Text = "<title></title>Tips Here";
            this.Tip.Title = "";
            this.Tip.LinkClicked += new Syncfusion.Windows.Forms.HTMLUI.LinkForwardEventHandler(this.Tip_LinkClicked);
            // 
            // CloseButton
            // 
            this.CloseButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Metro;
            this.CloseButton.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseButton.Location = new System.Drawing.Point(342, 280);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(75, 23);
            this.CloseButton.TabIndex = 1;
            this.CloseButton.Text = "Close";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // AnotherTip
            // 
            this.AnotherTip.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Metro;
            this.AnotherTip.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AnotherTip.Location = new System.Drawing.Point(238, 280);
            this.AnotherTip.Name = "AnotherTip";
            this.AnotherTip.Size = new System.Drawing.Size(98, 23);
            this.AnotherTip.TabIndex = 2;
            this.AnotherTip.Text = "Get Another Tip";
            this.AnotherTip.Click += new System.EventHandler(this.AnotherTip_Click);
            // 
            // ShowTips
            // 
            this.ShowTips.BackColor = System.Drawing.Color.Transparent;
            this.ShowTips.BorderColor = System.Drawing.SystemColors.WindowFrame;
            this.ShowTips.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ShowTips.GradientEnd = System.Drawing.Color.Transparent;
            this.ShowTips.GradientStart = System.Drawing.Color.Transparent;
            this.ShowTips.HotBorderColor = System.Drawing.SystemColors.WindowFrame;
            this.ShowTips.ImageCheckBoxSize = new System.Drawing.Size(13, 13);
            this.ShowTips.Location = new System.Drawing.Point(13, 282);
            this.ShowTips.Name = "ShowTips";
            this.ShowTips.ShadowColor = System.Drawing.Color.Black;
            this.ShowTips.ShadowOffset = new System.Drawing.Point(2, 2);
            this.ShowTips.Size = new System.Drawing.Size(150, 21);
            this.ShowTips.TabIndex = 3;
            this.ShowTips.Text = "Show Tips on Startup";
            this.ShowTips.ThemesEnabled = false;
            this.ShowTips.CheckStateChanged += new System.EventHandler(this.ShowTips_CheckStateChanged);
            // 
            // Tips
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(429, 315);
            this.ColorScheme = Syncfusion.Windows.Forms.Office2007Theme.Black;
            this.Controls.Add(this.ShowTips);
            this.Controls.Add(this.AnotherTip);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.Tip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Tips";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Quick Tip";
            this.UseOffice2007SchemeBackColor = true;
            this.Load += new System.EventHandler(this.Tips_Load);
            ((System.ComponentModel.ISupportInitialize)(this.Tip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ShowTips)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
