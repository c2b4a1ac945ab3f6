/*
 * Shows a read-only custom field tutorial loaded from an RTF file embedded in the assembly, and
 * exposes a public event raised when the window closes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;

namespace PriraVik.FlatFileTool.CustomFields
{
    public partial class TutorialWindow : Office2007Form
    {
        #region factory methods and constructors

        public TutorialWindow()
            : base()
        {
            InitializeComponent();
        }

        #endregion

        #region form events and closing

        // subscribe to publicly accessible close event
        public event System.EventHandler OnClosedPublic;

        private void TutorialWindow_Load(object sender, EventArgs e)
        {
            // GetManifestResourceStream returns null when no embedded resource has exactly this
            // name.
            Stream readerStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("PriraVik.FlatFileTool.Resources.CustomFieldTutorial.rtf");
            RTB_Tutorial.LoadFile(readerStream, RichTextBoxStreamType.RichText);
        }

        /// <summary>
        /// Subscribers to OnClosedPublic are notified before the base close handling runs.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            // fire publicly accessible close event
            if (OnClosedPublic != null)
                OnClosedPublic(this, e);

            base.OnClosed(e);
        }

        #endregion

    }
}
