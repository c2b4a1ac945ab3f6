// Stands in for Syncfusion's Office2007Form, ButtonAdv and HTMLUIControl (Syncfusion.Windows.Forms, .HTMLUI; paid
// licence), on plain WinForms: the HTML control shows a document's text with its links as clickable links.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
	public enum Office2007Theme { Silver, Black }
	public enum ButtonAppearance { Office2007, Metro }
	public enum VisualStyle { Default }

	public class Office2007Form : Form
	{
		public Office2007Theme ColorScheme { get; set; }
		public bool UseOffice2007SchemeBackColor { get; set; }
	}

	public class ButtonAdv : Button
	{
		public ButtonAppearance Appearance { get; set; }
		public Office2007Theme Office2007ColorScheme { get; set; }
		public bool UseVisualStyle { get; set; }
	}
}

namespace Syncfusion.Windows.Forms.HTMLUI
{
	public class LinkForwardEventArgs : EventArgs
	{
		internal LinkForwardEventArgs(string path) { Path = path; }
		public string Path { get; }
		public bool Cancel { get; set; }
	}

	public delegate void LinkForwardEventHandler(object sender, LinkForwardEventArgs e);

	public class HTMLUIControl : Control, ISupportInitialize
	{
		readonly LinkLabel view = new LinkLabel { Dock = DockStyle.Fill, AutoSize = false };

		public HTMLUIControl()
		{
			Controls.Add(view);
			view.LinkClicked += (s, e) => LinkClicked?.Invoke(this, new LinkForwardEventArgs((string)e.Link.LinkData));
		}
		public bool EnableMultithreading { get; set; }
		public bool IsOriginalTextCached { get; set; }
		public bool ShowTitle { get; set; }
		public string StartupDocument { get; set; }
		public string StartupFolder { get; set; }
		public string Title { get; set; }
		public event LinkForwardEventHandler LinkClicked;
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		/// <summary>The HTML shown; its text appears without tags, each &lt;a href&gt; as a link.</summary>
		public override string Text
		{
			get { return base.Text; }
			set
			{
				base.Text = value;
				Render(value);
			}
		}

		public void LoadHTML(Stream stream)
		{
			using (var reader = new StreamReader(stream)) Text = reader.ReadToEnd();
		}

		/// <summary>
		/// Shows the page only as plain text in a LinkLabel: title, script and style blocks and all
		/// tags are dropped, block tags become line breaks and each a href becomes a clickable
		/// link, where Syncfusion's control lays the HTML out with its formatting.
		/// </summary>
		void Render(string html)
		{
			var text = new StringBuilder();
			var links = new List<Tuple<int, int, string>>();
			string href = null;
			int start = 0;
			html = Regex.Replace(html ?? "", @"<(title|script|style)[^>]*>.*?</\1>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			foreach (Match m in Regex.Matches(Regex.Replace(html, @"\s+", " "), @"<(/?)(\w+)([^>]*)>|[^<]+"))
			{
				string tag = m.Groups[2].Value.ToLowerInvariant();
				bool close = m.Groups[1].Value == "/";
				if (!m.Groups[2].Success)
					text.Append(WebUtility.HtmlDecode(m.Value));
				else if (tag == "br" || (tag == "p" || tag == "div" || tag == "li" || tag == "tr" || tag == "h1" || tag == "h2" || tag == "h3") && text.Length > 0)
					text.Append(tag == "li" && !close ? "\n\u2022 " : "\n");
				else if (tag == "a" && !close)
				{
					href = Regex.Match(m.Groups[3].Value, @"href\s*=\s*[""']?([^""'\s>]+)", RegexOptions.IgnoreCase).Groups[1].Value;
					start = text.Length;
				}
				else if (tag == "a" && href != null)
				{
					if (text.Length > start) links.Add(Tuple.Create(start, text.Length - start, href));
					href = null;
				}
			}
			view.Text = text.ToString();
			view.Links.Clear();
			foreach (var l in links) view.Links.Add(l.Item1, l.Item2, l.Item3);
		}
	}
}
