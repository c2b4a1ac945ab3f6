using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraVik.Data;
using PriraVik.Data.Config;
using PriraVik.Data.Database;
using PriraVik.Data.Fields;
using PriraVik.Data.Fields.Info;
using PriraVik.Data.Reporting;
using PriraVik.FlatFileTool;
using Xunit;
using GridControl = PriraVik.FlatFileTool.ReportView.GridControl;

namespace PriraVik.Tests
{
    /// <summary>
    /// One test's Flat File Tool session: Program set up as at a first start (no files left by earlier tests)
    /// with the given connections, a main window, and an answerer for the modal windows the forms open:
    /// the answers a test hands to Answering, in turn, else Yes to a message box. Every message box text is
    /// kept. Dispose closes every form and takes the session's custom columns out of the shared data views.
    /// </summary>
    internal sealed class Ui : IDisposable
    {
        static Ui()
        {
            // Program's paths are read from APPDATA once, so it is set before Program is touched.
            Environment.SetEnvironmentVariable("APPDATA", Path.Combine(Path.GetTempPath(), "fft-ui-" + Guid.NewGuid().ToString("N")));
        }

        // The imported sample database, made once; imported off this thread (a window made here would hold the importer's completion).
        private static readonly Lazy<Connection> db = new Lazy<Connection>(() => Task.Run(() => TestSql.Imported("FBO_ExpressGround.txt", "FBO_SmartPost.txt")).Result);
        public static Connection Db => db.Value;

        public readonly Start Main;
        public readonly List<string> Messages = new List<string>();
        private readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();
        private readonly HashSet<Form> answered = new HashSet<Form>();
        private readonly System.Windows.Forms.Timer answerer = new System.Windows.Forms.Timer { Interval = 50 };

        public Ui(params Connection[] connections)
        {
            if (Directory.Exists(Program.BASE_APP_DATA_PATH))
                Directory.Delete(Program.BASE_APP_DATA_PATH, true);
            Program.SetupManagers();
            // Into the list the report loader was given, and saved, as when the program starts with them.
            Program.Connections.AddRange(connections);
            Program.SaveConnections(Program.Connections);
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            PostToThisThread();
            Main = new Start();
            answerer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !answered.Contains(f));
                bool box = dialog?.GetType().Name == "MessageBoxForm";
                if (dialog == null || answers.Count == 0 && !box)
                    return;
                answered.Add(dialog);
                if (box)
                    Messages.Add(Get<string>(dialog, "msgbox_text"));
                if (answers.Count > 0)
                    answers.Dequeue()(dialog);
                else
                    dialog.DialogResult = DialogResult.Yes;
            };
            answerer.Start();
        }

        /// <summary>
        /// Mono's WindowsFormsSynchronizationContext posts to one control, made by the first thread that used it, and xunit can
        /// go on with later tests on another thread: the forms' workers are made to report to a control of this thread.
        /// </summary>
        public static void PostToThisThread()
        {
            var poster = new Control();
            poster.CreateControl();
            typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, poster);
        }

        public static T Get<T>(object form, string name) => (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        /// <summary>Pumps the UI until done() holds.</summary>
        public static void Until(Func<bool> done)
        {
            for (DateTime end = DateTime.Now.AddMinutes(1); !done(); Thread.Sleep(20))
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
            }
        }

        /// <summary>Runs action; each modal window it opens is handed, in turn, to the next answer.</summary>
        public void Answering(Action action, params Action<Form>[] answers)
        {
            foreach (Action<Form> answer in answers)
                this.answers.Enqueue(answer);
            action();
            Until(() => this.answers.Count == 0);
        }

        /// <summary>Presses the button with this text (a message box's Yes/No/OK, a file dialog's Save).</summary>
        public static Action<Form> Press(string text) => f => All(f).OfType<Button>().First(b => b.Text.Replace("&", "") == text).PerformClick();

        /// <summary>Types the path into a save file dialog and presses Save.</summary>
        public static Action<Form> SaveAs(string path) => f =>
        {
            All(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && !c.Text.Contains("*.")).Text = path;
            Press("Save")(f);
        };

        /// <summary>The component (PrintDialog, SaveFileDialog) whose window this is.</summary>
        public static object DialogOf(Form f) => f.GetType().BaseType.GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f)
            ?? f.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);

        private static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(All(k)));

        public static Report Create(string bluePrint) => HardCodedReports.GeneratePriraVikReports().FindReportBluePrint(bluePrint).CreateReport();

        /// <summary>A grid showing the report as its tab runs it (Quick View) on the database (the sample one unless given), on a shown form.</summary>
        public GridControl RunInGrid(Report report, Connection conn = null)
        {
            var host = new Form { Width = 1000, Height = 600, Owner = Main };
            var grid = new GridControl { Dock = DockStyle.Fill };
            host.Controls.Add(grid);
            host.Show();
            bool ran = false;
            grid.OnReportFinishedRunning += r => ran = true;
            grid.DisplayReportAsync(report, conn ?? Db);
            Until(() => ran);
            return grid;
        }

        /// <summary>"Double Net" in both custom field tables of the database, as the custom fields window creates it.</summary>
        public static void CreateCustomField(FieldManager fm, ISqlConnectionProvider provider)
        {
            var parser = new SimpleFFTParser();
            List<IdealFieldInfo> fields = fm.ListIdealFields("FBOData", FieldFlags.IsPublicField | FieldFlags.IsUserConfigurable);
            parser.ParseFormula("Double Net", "[Shipment Net Charge Amount] * 2", fields, out Type type, out int? size, out List<string> set);
            foreach (string table in new[] { "FBOData", "FBODataFlatCharges" })
                fm.CreateCustomField(provider, new IdealCustomFieldInfo("Double Net", "", table, type, size, null, "[Shipment Net Charge Amount] * 2", set));
        }

        public void Dispose()
        {
            answerer.Dispose();
            // The data views are shared by the whole process: this window's custom columns leave them.
            Program.FieldManager = new FieldManager(new PersistenceManager(), Path.Combine(Program.BASE_APP_DATA_PATH, "none"), new List<ISqlConnectionProvider>());
            if (!Main.IsDisposed)
                Main.UpdateDataViews();
            foreach (Form form in Application.OpenForms.Cast<Form>().Reverse().ToList())
                form.Dispose();
            Main.Dispose();
        }
    }
}
