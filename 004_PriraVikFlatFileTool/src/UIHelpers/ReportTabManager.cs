/*
 * Manages the tabbed report area of the main window: it builds three kinds of tab page (a start
 * page, a report designer page and a running report page), each holding one docked control as its
 * first child. The open methods set the current tab type, the saved report and the blueprint
 * backup, add the page and then select it. On each selection change, ReportTabIndexChanged works
 * out those same fields again from the selected page's first control and Tag, refreshes the
 * current grid controls and raises OnSelectedTabChanged. The properties that inspect the selected
 * tab rely on that first control being a designer, displayer or help control. Closing a designer
 * page with unsaved work prompts the user to save, discard or cancel the close.
 */
using PriraVik.Data.Reporting;
using PriraVik.FlatFileTool.ReportView;
using PriraVik.Data.Database;

using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Windows.Forms.Tools;

using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace PriraVik.FlatFileTool.UIHelpers
{
    public class ReportTabManager
    {
        public delegate void SelectedTabChangedHandler(TabPageAdv tabPage);
        /// <summary>
        /// Raised at the end of the selection handler, after the current-tab properties have been
        /// refreshed, so subscribers read state that matches the page they are given.
        /// </summary>
        public event SelectedTabChangedHandler OnSelectedTabChanged;

        /// <summary>
        /// Backing field for LastConnection; a null here means the next read falls back to
        /// Program.DefaultConnection.
        /// </summary>
        private Connection lastConnection = null;

        public ReportTabManager(TabControlAdv ReportTabContainer)
        {
            this.ReportTabContainer = ReportTabContainer;
            // Subscribing here, before any tab is opened, lets the selection changes made by the
            // open methods below reach ReportTabIndexChanged.
            ReportTabContainer.SelectedIndexChanged += new EventHandler(ReportTabIndexChanged);
        }
        public TabControlAdv ReportTabContainer { get; private set; }
        /// <summary>
        /// Written by the open methods and by ReportTabIndexChanged; CurrentReportBluePrint uses it
        /// to decide whether the selected page is a designer.
        /// </summary>
        public TabType CurrentTabType { get; private set; }
        public Report CurrentSavedReport { get; set; }
        /// <summary>
        /// Asks the control in the selected page whether its report has run; gives false when
        /// nothing is selected or when the page holds neither a displayer nor a designer, such as
        /// the start page.
        /// </summary>
        public bool HasCurrentReportRan
        {
            get
            {
                TabPageAdv selectedTab = this.ReportTabContainer.SelectedTab;
                if (selectedTab == null)
                    return false;
                Control mainControl = selectedTab.Controls[0];
                if (mainControl is ReportDisplayer)
                {
                    ReportDisplayer reportRunningTab = (ReportDisplayer)mainControl;
                    return reportRunningTab.GetHasReportRan();
                }
                else if (mainControl is CustomReportDesigner)
                {
                    CustomReportDesigner reportDesignTab = (CustomReportDesigner)mainControl;
                    return reportDesignTab.GetHasReportRan();
                }
                return false;
            }
        }
        /// <summary>
        /// Both grid properties are set only in ReportTabIndexChanged, from the getters of the
        /// selected displayer or designer.
        /// </summary>
        public GridControl CurrentGridControl { get; private set; }
        public GridGroupingControl CurrentGridGroupingControl { get; private set; }
        /// <summary>
        /// Holds the blueprint of the designer page in focus: it is set when a blueprint is opened
        /// and read back from the page's Tag when that page is selected again. It is null while a
        /// running report or the start page is current.
        /// </summary>
        public ReportBluePrint ReportBluePrintBackup { get; private set; }
        /// <summary>
        /// Returns the blueprint held by the designer control in the selected page, and only while
        /// CurrentTabType marks a designer page as current. The direct cast relies on that flag
        /// matching the selected page, and ReportTabIndexChanged keeps the two in step.
        /// </summary>
        public ReportBluePrint CurrentReportBluePrint {
            get
            {
                if (this.CurrentTabType.Equals(TabType.CustomizingReportTab))
                {
                    TabPageAdv reportTab = this.ReportTabContainer.SelectedTab;
                    if (reportTab == null)
                        return null;
                    CustomReportDesigner reportTabControl = (CustomReportDesigner)reportTab.Controls[0];
                    return reportTabControl.ReportBluePrint;
                }
                return null;
            }
        }
        /// <summary>
        /// Guards against a second start page; the page's Closed handler clears it so OpenStartTab
        /// will build a new one.
        /// </summary>
        public bool StartTabOpened { get; set; }
        public List<ReportBluePrint> CurrentReportBluePrintsBeingEdited { get; private set; }
        public List<Report> CurrentReportsBeingRun { get; private set; }
        /// <summary>
        /// Falls back to Program.DefaultConnection both when nothing is stored on read and when
        /// null is assigned, so it returns null only if that default is itself null.
        /// </summary>
        public Connection LastConnection
        {
            get
            {
                if (lastConnection == null)
                    lastConnection = Program.DefaultConnection;
                return lastConnection;
            }
            set
            {
                if (value == null)
                    lastConnection = Program.DefaultConnection;
                else
                    lastConnection = value;
            }
        }

        //This method pulls up the Instructions tab.
        public void OpenStartTab()
        {
            // When the start page already exists, it is not rebuilt; the method only selects it
            // below.
            if (!this.StartTabOpened)
            {
                //Set up global variables.
                this.ReportBluePrintBackup = null;
                this.CurrentSavedReport = null;
                this.CurrentTabType = TabType.StartTab;
                //Build the start tab and insert it into the report tab manager.
                TabPageAdv startTab = BuildStartTab();

                // The page is inserted at index 0 rather than added at the end, which is what the
                // selection of index 0 below depends on.
                this.ReportTabContainer.TabPages.Insert(0, startTab);
                this.StartTabOpened = true;
            }

            //Jump to the tab!
            this.ReportTabContainer.SelectedIndex = 0;
        }
        /// <summary>
        /// Builds the start page around a HelpControl that gets the same welcome text twice: as
        /// plain text with inserted links in its RichTextBox, and as HTML in its TextDisplay.
        /// </summary>
        private TabPageAdv BuildStartTab()
        {
            TabPageAdv returnTab = new TabPageAdv("Start");
            // Clearing the flag when the page is closed makes the next OpenStartTab build and
            // insert a fresh page instead of just selecting index 0.
            returnTab.Closed += delegate (Object param0, EventArgs param1)
            {
                this.StartTabOpened = false;
            };
            HelpControl bodyHelpControl = new HelpControl();
            returnTab.Controls.Add(bodyHelpControl);
            bodyHelpControl.SetHelp(string.Empty, String.Empty, true);
            // Each SelectedText assignment inserts at the current caret, so these assignments and
            // the InsertLink calls below must stay in this order to keep each link inside its
            // sentence.
            bodyHelpControl.RichTextBox.SelectedText = "Welcome to the PriraVik Flat File Tool version 4.5!  " +
            "With this version of the tool, you can report on PriraVik SmartPost invoicing data separate from (or along with) your Express and Ground information.  As with the previous version, " +
            "you can choose from a variety of standard reports or customize your own. Both enable you to see your shipment information organized in the ways that help you most." + "\r\n\r\n" +
            "If this is your first time using the PriraVik Flat File Tool, begin by clicking the “Import” icon located on the top left corner of the page.\r\n\r\nTo import data from PriraVik Billing Online, " +
            "you will first need to download the data files using the correct templates.  For PriraVik Express / PriraVik Ground invoice data, create a download using the Detailed Report Template.  For PriraVik SmartPost " +
            "invoice data, search Invoice – SmartPost Details, and a download file will be automatically produced." + "\r\n\r\n" +
            "If you receive your invoice data in an EDI CSV or EDI CSV Selectable file format, you can import this into the PriraVik Flat File Reporting tool in the same manner." + "\r\n\r\n" +
            "Once you have imported your invoice data, you can manipulate it using the reports listed in the left column or create your own custom reports." + "\r\n\r\n" +
            "In addition to the ability to create your own custom reports, you can now add your own custom fields to existing reports." + "\r\n\r\n" +
            "Did you use version 3.0 of the PriraVik Flat File Tool?  If so, you can transfer your previous data into the new version." + "\r\n" +
            "    1) Open the previous version of the PriraVik Flat File Tool." + "\r\n" +
            "    2) Go to the File menu and select the Export function." + "\r\n" +
            "    3) Export all the desired data to a file on your PC." + "\r\n" +
            "    4) In the most recent version of the tool (4.5), go to the Home tab and select the Import function." + "\r\n" +
            "    5) In the “File to Import” field, select the file that was exported from the previous version of the PriraVik Flat File Tool." + "\r\n\r\n" +
            "For your convenience, if you are using version 4.0 or higher, the application has automatically updated your data to the new format. " + "\r\n\r\n" +
            "The PriraVik Flat File Tool stores your data locally so you do not have to be connected to the internet while using the application." +
            " However, you may return to ";

            bodyHelpControl.RichTextBox.InsertLink("carrier.example", "http://www.carrier.example/us");
            bodyHelpControl.RichTextBox.SelectedText = " to view ";
            bodyHelpControl.RichTextBox.InsertLink("Flat File Tool General Information", "https://www.carrier.example/us/fbo/fft45/fft4_information.html");
            bodyHelpControl.RichTextBox.SelectedText = " or the ";
            bodyHelpControl.RichTextBox.InsertLink("Quickstart Guide", "https://www.carrier.example/us/fbo/fft45/fft4_quickstart.html");
            bodyHelpControl.RichTextBox.SelectedText = ".";
            // The HTML copy repeats the plain-text content above, so any change to the wording has
            // to be made in both places.
            bodyHelpControl.TextDisplay.DocumentText = "<div style='font-family:Verdana, Geneva, sans-serif; font-size:14;font-weight:lighter;'>" +
            "Welcome to the PriraVik Flat File Tool version 4.5!  With this version of the tool, you can report on PriraVik SmartPost invoicing data separate from (or along with) your Express and Ground information.  " +
            "As with the previous version, you can choose from a variety of standard reports or customize your own. Both enable you to see your shipment information organized in the ways that help you most.\r\n<br /><br />\r\n" +

            "If this is your first time using the PriraVik Flat File Tool, begin by clicking the “Import” icon located on the top left corner of the page.\r\n<br /><br />\r\n" +

            "To import data from PriraVik Billing Online, you will first need to download the data files using the correct templates.  For PriraVik Express / PriraVik Ground invoice data, create a " +
            "download using the Detailed Report Template.  For PriraVik SmartPost invoice data, search Invoice – SmartPost Details, and a download file will be automatically produced.\r\n<br /><br />\r\n" +

            "If you receive your invoice data in an EDI CSV or EDI CSV Selectable file format, you can import this into the PriraVik Flat File Reporting tool in the same manner.\r\n<br /><br />\r\n" +

            "Once you have imported your invoice data, you can manipulate it using the reports listed in the left column or create your own custom reports.\r\n<br /><br />\r\n" +

            "In addition to the ability to create your own custom reports, you can now add your own custom fields to existing reports.\r\n<br /><br />\r\n" +

            "Did you use version 3.0 of the PriraVik Flat File Tool?  If so, you can transfer your previous data into the new version.<br />\r\n" +
            "<ol>\r\n" +
            "    <li>Open the previous version of the PriraVik Flat File Tool.</li>\r\n" +
            "    <li>Go to the File menu and select the Export function.</li>\r\n" +
            "    <li>Export all the desired data to a file on your PC.</li>\r\n" +
            "    <li>In the most recent version of the tool (4.5), go to the Home tab and select the Import function.</li>\r\n" +
            "    <li>In the “File to Import” field, select the file that was exported from the previous version of the PriraVik Flat File Tool.</li>\r\n" +
            "</ol>\r\n" +
            "<br />\r\n" +
            "For your convenience, if you are using version 4.0 or higher, the application has automatically updated your data to the new format. \r\n<br /><br />\r\n" +

            "The PriraVik Flat File Tool stores your data locally so you do not have to be connected to the internet while using the application. However, you may return to\r\n" +
            "<a href='http://www.carrier.example/us' TARGET='_blank'>carrier.example</a> to view \r\n" +
            "<a href='https://www.carrier.example/us/fbo/fft45/fft4_information.html' TARGET='_blank'>Flat File Tool General Information</a> or the \r\n" +
            "<a href='https://www.carrier.example/us/fbo/fft45/fft4_quickstart.html' TARGET='_blank'>Flat File Tool Quickstart Guide</a>.</div>";
            // Docking to Fill makes the help control take up the whole page.
            bodyHelpControl.Dock = DockStyle.Fill;
            return returnTab;
        }

        //This method creates a new report blueprint.
        public void CreateReportBluePrint(ReportBluePrint NewReportBluePrint)
        {
            // A new blueprint opens in a designer page exactly as an existing one does; no
            // separate state is kept for new blueprints.
            EditReportBluePrint(NewReportBluePrint);
        }

        //This method creates the open report blueprint tab.
        public void EditReportBluePrint(ReportBluePrint ReportBluePrintToEdit)
        {
            //Set up variables.
            this.ReportBluePrintBackup = ReportBluePrintToEdit;
            // The state is set before the page is added, so it is already in place when selecting
            // the new page runs the selection handler.
            this.CurrentSavedReport = null;
            this.CurrentTabType = TabType.CustomizingReportTab;

            //Build the tab container.
            TabPageAdv reportBluePrintTab = BuildCustomizeReportBluePrintTab(ReportBluePrintToEdit);

            //Push the tab to the stack and jump to it.
            this.ReportTabContainer.TabPages.Add(reportBluePrintTab);
            // Count - 1 is the page just added; for example, with the start page and two reports
            // open, Add makes four pages and index 3 is selected.
            this.ReportTabContainer.SelectedIndex = this.ReportTabContainer.TabPages.Count - 1;
        }
        //This method builds the customize report form.
        private TabPageAdv BuildCustomizeReportBluePrintTab(ReportBluePrint reportBluePrintToEdit)
        {
            // Storing the blueprint in Tag lets ReportTabIndexChanged restore
            // ReportBluePrintBackup when the user comes back to this page.
            TabPageAdv returnTab = new TabPageAdv("Report Designer - " + reportBluePrintToEdit.DisplayName);
            // Only designer pages get the save prompt; running-report pages and the start page
            // close without one.
            returnTab.Closing += new TabPageAdvClosingEventHandler(TabPageAdvClosing_WarnSave);
            returnTab.Tag = reportBluePrintToEdit;
            CustomReportDesigner baseControl = BuildCustomizeReportBluePrintControl(reportBluePrintToEdit);
            returnTab.Controls.Add(baseControl);
            return returnTab;
        }
        /// <summary>
        /// Prompts only when the designer reports unsaved progress. Yes asks the designer to save
        /// and lets the close go on, Cancel keeps the page open through args.Cancel, and No just
        /// logs and closes.
        /// </summary>
        private void TabPageAdvClosing_WarnSave(object sender, TabPageAdvClosingEventArgs args)
        {
            TabPageAdv tab = (TabPageAdv)sender;

            //Check for an unsaved report.
            if (tab.Controls[0] is CustomReportDesigner)
            {
                CustomReportDesigner reportDesignTab = (CustomReportDesigner)tab.Controls[0];
                if (reportDesignTab.HasUnsavedProgress)
                {
                    DialogResult userChoice = MessageBox.Show(
                    "You have unsaved changes in this report." + Environment.NewLine +
                    "Would you like to save them before exiting?", "Unsaved Data.", MessageBoxButtons.YesNoCancel);

                    // The dialog offers Yes, No and Cancel, so the final else handles No.
                    if (userChoice == DialogResult.Yes)
                        reportDesignTab.TriggerReportSave();
                    else if (userChoice == DialogResult.Cancel)
                        args.Cancel = true;
                    else
                        Console.WriteLine("Closing an unsaved report.");
                }
            }
        }
        private CustomReportDesigner BuildCustomizeReportBluePrintControl(ReportBluePrint reportBluePrintToEdit)
        {
            // Docked to Fill so the designer takes up the whole page.
            CustomReportDesigner customReportDesigner = new CustomReportDesigner(reportBluePrintToEdit) { Dock = DockStyle.Fill };
            return customReportDesigner;
        }

        //This method pulls up that saved report in a new tab.
        public void OpenSavedReport(Report SavedReportToOpen)
        {
            //Set up variables.
            this.ReportBluePrintBackup = null;
            // Mirrors what the selection handler sets for a running-report page, so the state is
            // right before the page is even selected.
            this.CurrentSavedReport = SavedReportToOpen;
            this.CurrentTabType = TabType.RunningReportTab;

            //Build out the tab itself, then push it into the stack.
            TabPageAdv savedReportTab = BuildRunningReportTabPage(SavedReportToOpen);
            this.ReportTabContainer.TabPages.Add(savedReportTab);

            //Jump to the tab.
            this.ReportTabContainer.SelectedIndex = this.ReportTabContainer.TabPages.Count - 1;
        }
        //This method builds out the new report tab.
        private TabPageAdv BuildRunningReportTabPage(Report savedReportToOpen)
        {
            TabPageAdv savedReportTab = new TabPageAdv(savedReportToOpen.DisplayName);
            // The Report is kept in Tag so reselecting this page can restore CurrentSavedReport.
            savedReportTab.Tag = savedReportToOpen;

            //Build out main control - the entire point of this tab.
            Control mainControl = BuildRunningReportControl(savedReportToOpen);
            savedReportTab.Controls.Add(mainControl);
            return savedReportTab;
        }
        private ReportDisplayer BuildRunningReportControl(Report savedReportToOpen)
        {
            // Docked to Fill so the report display takes up the whole page.
            ReportDisplayer reportDisplayer = new ReportDisplayer(savedReportToOpen) { Dock = DockStyle.Fill };
            return reportDisplayer;
        }

        //This method updates the UI
        private void ReportTabIndexChanged(object sender, EventArgs args)
        {
            // When no page is selected, the handler keeps all current state and raises no event.
            TabPageAdv selectedTab = this.ReportTabContainer.SelectedTab;
            if (selectedTab == null)
                return;
            // The page's first child decides its kind; each builder above adds exactly one
            // control, so this is the displayer, the designer or the help control.
            Control mainControl = selectedTab.Controls[0];
            if (mainControl is ReportDisplayer)
            {
                ReportDisplayer reportRunningTab = (ReportDisplayer)mainControl;
                this.CurrentGridControl = reportRunningTab.GetGridControl();
                this.CurrentGridGroupingControl = reportRunningTab.GetGridGroupingControl();

                // The as cast yields null rather than throwing if the Tag is not a Report.
                this.CurrentSavedReport = selectedTab.Tag as Report;
                this.ReportBluePrintBackup = null;

                this.CurrentTabType = TabType.RunningReportTab;
            }
            else if (mainControl is CustomReportDesigner)
            {
                CustomReportDesigner customControl = (CustomReportDesigner)mainControl;
                this.CurrentGridControl = customControl.GetGridControl();
                this.CurrentGridGroupingControl = customControl.GetGridGroupingControl();

                this.CurrentSavedReport = null;
                // Restores the backup from the Tag set when the designer page was built, so
                // switching between two designer pages tracks the blueprint of whichever one is in
                // front.
                this.ReportBluePrintBackup = selectedTab.Tag as ReportBluePrint;

                this.CurrentTabType = TabType.CustomizingReportTab;
            }
            else if (mainControl is HelpControl)
            {
                // The start page has no grouping grid or report, so those fields are cleared to
                // leave nothing pointing at another page's data.
                this.CurrentGridGroupingControl = null;

                this.CurrentSavedReport = null;
                this.ReportBluePrintBackup = null;

                this.CurrentTabType = TabType.StartTab;
            }

            // The event fires for every non-null selection, including a page whose control matches
            // none of the branches above, in which case the earlier state is passed along
            // unchanged.
            if (OnSelectedTabChanged != null)
                this.OnSelectedTabChanged(selectedTab);
        }
    }
}
