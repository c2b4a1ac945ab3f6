/*
 * On a first start with no saved settings, showing Start opens a Tips window owned by Start,
 * displaying the first tip. AnotherTip advances to the next tip and saves LastTip as 2 right away.
 * Clicking ShowTips turns the option off in both the saved settings and Start.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PriraVik.Data.Config;
using PriraVik.FlatFileTool;
using Syncfusion.Windows.Forms.HTMLUI;
using Xunit;

namespace PriraVik.Tests
{
    public class TipsTests
    {
        [Fact]
        public void TipsShowAtStartGoOnToTheNextAndKeepTheirStartupChoiceInTheSettings()
        {
            // A first start: no settings yet, so tips show from the first.
            using (var ui = new Ui(Ui.Db))
            {
                Start start = ui.Main;
                start.Show();
                Tips tips = null;
                // Pumps messages until a Tips form is open, capturing it inside the lambda.
                Ui.Until(() => (tips = Application.OpenForms.OfType<Tips>().FirstOrDefault()) != null);
                Assert.Same(start, tips.Owner);
                var tip = Ui.Get<HTMLUIControl>(tips, "Tip");
                Assert.Contains("Open a standard report.", tip.Text);

                Ui.Get<Button>(tips, "AnotherTip").PerformClick();
                Assert.Contains("Make the report your own.", tip.Text);
                // LoadSettings reads the saved settings again, so this proves the click saved them
                // immediately.
                Assert.Equal(2, Program.LoadSettings().LastTip);

                // Clicked, as the user does (under Mono only a click or CheckState raises CheckStateChanged).
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Ui.Get<CheckBox>(tips, "ShowTips"), new object[] { EventArgs.Empty });
                // Checked both in the saved settings and on the live Start window.
                Assert.False(Program.LoadSettings().ShowTips);
                Assert.False(start.ShowTips);
            }
        }
    }
}
