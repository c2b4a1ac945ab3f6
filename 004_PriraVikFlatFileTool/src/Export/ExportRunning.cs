/*
 * A small fixed-size wait form whose only content is a label that fills the 300 by 80 client area
 * and centres its message.
 */
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;

namespace PriraVik.FlatFileTool.Export
{
    /// <summary>
    /// Shown modeless while results are written to Excel on the UI thread.
    /// </summary>
    public class ExportRunning : Office2007Form
    {
        public ExportRunning()
        {
            Label label = new Label() { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = "Exporting the results, please wait..." };
            this.ClientSize = new Size(300, 80);
            this.ColorScheme = Office2007Theme.Silver;
            this.Controls.Add(label);
            // With no control box, the title bar shows no close button or system menu.
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ShowInTaskbar = false;
            this.Text = "Export Running";
            this.UseOffice2007SchemeBackColor = true;
        }
    }
}
