/*
 * Implements a Windows Forms dialog where a user picks a database connection, views or deletes
 * existing custom fields, and creates a new one from a name and a formula typed with autocomplete.
 * The form holds no business logic. It raises events (save, cancel, delete, selection changes,
 * closing) for an outside listener, and it exposes properties and Display/Start/End methods that
 * the listener calls back, possibly from a worker thread. When called off the UI thread, each
 * setter and display method posts its control update with BeginInvoke, so the call returns before
 * the screen changes. The Save and Delete buttons show "Cancel" between the matching Start and End
 * calls, and that caption decides which event a click raises.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PriraVik.Data.AutoComplete;
using PriraVik.Data.Database;
using PriraVik.Data.Fields.Info;
using Action = System.Action;
using SplitContainer = System.Windows.Forms.SplitContainer;

namespace PriraVik.FlatFileTool.CustomFields
{
    /// <summary>
    /// Derives from the Syncfusion Office 2007 form for its themed frame; the public members below
    /// implement ICustomFieldsView for the listener.
    /// </summary>
    public class CustomFieldsView : Syncfusion.Windows.Forms.Office2007Form, ICustomFieldsView
    {
        /// <summary>
        /// The open tutorial window, or null when none is showing; OnClick_ShowTutorialWindow sets
        /// it and _tut_OnClosedPublic clears it.
        /// </summary>
        private TutorialWindow _tut;
        /// <summary>
        /// Disposed in Dispose when it is not null.
        /// </summary>
        private IContainer components;
        private TableLayoutPanel TableLayoutPanel_Base;
        private Label Label_SelectFieldInstructions;
        private ComboBox ComboBox_SelectedCustomField;
        private Button Button_DeleteSelectedField;
        private Button Button_Save;
        private Button Button_Close;
        private Label Label_ProgressText_Deleting;
        private ProgressBar ProgressBar_Deleting;
        private FlowLayoutPanel FlowLayoutPanel_FieldName;
        private Label Label_CustomFieldName;
        private TextBox TextBox_CustomFieldName;
        private Label Label_CustomFieldFormula;
        private FlowLayoutPanel FlowLayoutPanel_Top;
        private Label Label_FieldDescriptionHeader;
        private FlowLayoutPanel flowLayoutPanel1;
        private Label Label_SelectCustomField;
        /// <summary>
        /// Formula editor with suggestions; the constructor replaces its designer-time suggestion
        /// list and threshold.
        /// </summary>
        private PriraVik.FlatFileTool.AutoComplete.AutoCompleteTextBox.AutoCompleteTextBox TextBox_NewFormula;
        private Label Label_ProgressText_Creating;
        private ProgressBar ProgressBar_Creating;
        private GroupBox GroupBox_CreateCustomField;
        private GroupBox GroupBox_ViewDeleteCustomField;
        private FlowLayoutPanel flowLayoutPanel3;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel Panel_CreateProgressPanel;
        private Panel Panel_DeleteProgressPanel;
        private FlowLayoutPanel FlowLayoutPanel_SelectDatabase;
        private Label Label_SelectDatabase;
        private ComboBox ComboBox_SelectedConnection;
        private LinkLabel LinkLabel_IntroText;
        private LinkLabel LinkLabel_CreateFieldInstructions;
        private SplitContainer SplitContainer_CreateCustomField;
        private TextBox TextBox_FieldDescription;

        /// <summary>
        /// InitializeComponent must run first, since it creates TextBox_NewFormula and gives it an
        /// empty suggestion collection and its own threshold; the two assignments below then
        /// replace both.
        /// </summary>
        public CustomFieldsView()
        {
            InitializeComponent();


            // Suggestions come from Program.FieldManager.ListIdealFields, called with "FBOData"
            // and FieldFlags.IsEnabled.
            TextBox_NewFormula.SuggestionList = new AutoCompleteSuggestionCollection(
                Program.FieldManager.ListIdealFields("FBOData", PriraVik.Data.Fields.Info.FieldFlags.IsEnabled));
            TextBox_NewFormula.AutoCompleteThreshold = 0;
        }

        /// <summary>
        /// The getter returns null when nothing is selected or the selected item is not a
        /// Connection.
        /// </summary>
        public Connection SelectedConnection
        {
            get
            { return ComboBox_SelectedConnection.SelectedItem as Connection; }
            set
            {
                // Selects value only if it is already one of the items, so DisplayConnections must
                // have listed it first, otherwise the call does nothing. Setting SelectedItem in
                // code does not raise SelectionChangeCommitted, so this never fires
                // OnSelectedConnectionChanged.
                Action action = () =>
                {
                    if (ComboBox_SelectedConnection.Items.Contains(value) && ComboBox_SelectedConnection.SelectedItem != value)
                    {
                        ComboBox_SelectedConnection.SelectedItem = value;
                    }
                };

                // Off the UI thread the change is posted with BeginInvoke and applied later; on
                // the UI thread it runs at once. Every setter and display method below uses this
                // same pattern.
                if (ComboBox_SelectedConnection.InvokeRequired)
                {
                    ComboBox_SelectedConnection.BeginInvoke(action);
                }
                else
                {
                    action();
                }
            }
        }

        public IdealCustomFieldInfo SelectedCustomField
        {
            get
            {
                return ComboBox_SelectedCustomField.SelectedItem as IdealCustomFieldInfo; ;
            }
            set
            {
                Action action = () =>
                {
                    // A non-null value is applied only when it is already in the list and not
                    // already selected.
                    if (value != null)
                    {
                        if (ComboBox_SelectedCustomField.Items.Contains(value) && ComboBox_SelectedCustomField.SelectedItem != value)
                        {
                            ComboBox_SelectedCustomField.SelectedItem = value;
                        }
                    }
                    else
                    {
                        // Null clears both the selection and the visible text, so the editable
                        // combo shows nothing rather than leftover text.
                        ComboBox_SelectedCustomField.SelectedItem = null;
                        ComboBox_SelectedCustomField.Text = "";
                    }
                };

                if (ComboBox_SelectedCustomField.InvokeRequired)
                {
                    ComboBox_SelectedCustomField.BeginInvoke(action);
                }
                else
                {
                    action();
                }
            }
        }

        /// <summary>
        /// Backs the read-only formula box on the view/delete side, which shows "No field
        /// selected." until a value is set.
        /// </summary>
        public string SelectedCustomFieldDescription
        {
            get
            {
                return TextBox_FieldDescription.Text;
            }
            set
            {
                Action action = () =>
                {
                    if (TextBox_FieldDescription.Text != value)
                    {
                        TextBox_FieldDescription.Text = value;
                    }
                };

                if (TextBox_FieldDescription.InvokeRequired)
                {
                    TextBox_FieldDescription.BeginInvoke(action);
                }
                else
                {
                    action();
                }
            }
        }


        public string CustomFieldName
        {
            get
            {
                return TextBox_CustomFieldName.Text;
            }
            set
            {
                // Writes only when the text differs, so repeated calls with the same value leave
                // the box untouched.
                Action action = () =>
                {
                    if (TextBox_CustomFieldName.Text != value)
                    {
                        TextBox_CustomFieldName.Text = value;
                    }
                };

                if (TextBox_CustomFieldName.InvokeRequired)
                {
                    TextBox_CustomFieldName.BeginInvoke(action);
                }
                else
                {
                    action();
                }
            }
        }


        public string CustomFieldFormula
        {
            get
            {
                return TextBox_NewFormula.Text;
            }
            set
            {
                Action action = () =>
                {
                    if (TextBox_NewFormula.Text != value)
                    {
                        TextBox_NewFormula.Text = value;
                    }
                };

                if (TextBox_NewFormula.InvokeRequired)
                {
                    TextBox_NewFormula.BeginInvoke(action);
                }
                else
                {
                    action();
                }
            }
        }

        /// <summary>
        /// Replaces the whole list, and Items.Clear also drops the previous selection, so set
        /// SelectedConnection after this call to restore a choice. BeginUpdate and EndUpdate
        /// suppress repainting while items are added one at a time.
        /// </summary>
        public void DisplayConnections(List<Connection> connections)
        {
            Action action = () =>
            {
                ComboBox_SelectedConnection.BeginUpdate();
                ComboBox_SelectedConnection.Items.Clear();
                foreach (Connection connection in connections)
                {
                    ComboBox_SelectedConnection.Items.Add(connection);
                }
                ComboBox_SelectedConnection.EndUpdate();
            };

            if (ComboBox_SelectedConnection.InvokeRequired)
            {
                ComboBox_SelectedConnection.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// An empty list disables the combo and shows placeholder text instead of items; a
        /// non-empty list re-enables it. The placeholder is only Text, not an item, so
        /// SelectedCustomField still returns null.
        /// </summary>
        public void DisplayCustomFields(List<IdealCustomFieldInfo> customFields)
        {
            Action action = () =>
            {
                ComboBox_SelectedCustomField.BeginUpdate();
                ComboBox_SelectedCustomField.Items.Clear();
                if (customFields.Count > 0)
                {
                    foreach (IdealCustomFieldInfo customField in customFields)
                    {
                        ComboBox_SelectedCustomField.Items.Add(customField);
                    }
                    ComboBox_SelectedCustomField.Enabled = true;
                }
                else
                {
                    ComboBox_SelectedCustomField.Text = "No Custom Fields Present";
                    ComboBox_SelectedCustomField.Enabled = false;
                }
                ComboBox_SelectedCustomField.EndUpdate();
            };

            // Posted through ComboBox_SelectedConnection when either combo needs marshaling; both
            // were created by InitializeComponent on the form's thread, so either can carry the
            // call.
            if (ComboBox_SelectedConnection.InvokeRequired || ComboBox_SelectedCustomField.InvokeRequired)
            {
                ComboBox_SelectedConnection.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Adjusts the value first, then updates the bar and the label as two separately posted
        /// actions, so from a worker thread they may change a moment apart.
        /// </summary>
        public void DisplayDeleteProgress(int percentComplete, string message)
        {
            // Keeps the value inside the bar's default 0–100 range (the designer sets no Minimum
            // or Maximum), because ProgressBar.Value throws outside it. For example, -5 becomes 0
            // and 40 passes through.
            if (percentComplete > 100)
            {
                percentComplete = 0;;
            }
            else if (percentComplete < 0)
            {
                percentComplete = 0;
            }

            if (ProgressBar_Deleting.InvokeRequired)
            {
                Action action = () =>
                {
                    ProgressBar_Deleting.Value = percentComplete;
                };
                ProgressBar_Deleting.BeginInvoke(action);
            }
            else 
            {
                ProgressBar_Deleting.Value = percentComplete;
            }

            if (Label_ProgressText_Deleting.InvokeRequired)
            {
                Action action = () =>
                {
                    Label_ProgressText_Deleting.Text = message;
                };
                Label_ProgressText_Deleting.BeginInvoke(action);
            }
            else
            {
                Label_ProgressText_Deleting.Text = message;
            }
        }

        /// <summary>
        /// Same steps as DisplayDeleteProgress, applied to the create-side bar and label.
        /// </summary>
        public void DisplayCreateProgress(int percentComplete, string message)
        {
            if (percentComplete > 100)
            {
                percentComplete = 0; ;
            }
            else if (percentComplete < 0)
            {
                percentComplete = 0;
            }

            if (ProgressBar_Creating.InvokeRequired)
            {
                Action action = () =>
                {
                    ProgressBar_Creating.Value = percentComplete;
                };
                ProgressBar_Creating.BeginInvoke(action);
            }
            else
            {
                ProgressBar_Creating.Value = percentComplete;
            }

            if (Label_ProgressText_Creating.InvokeRequired)
            {
                Action action = () =>
                {
                    Label_ProgressText_Creating.Text = message;
                };
                Label_ProgressText_Creating.BeginInvoke(action);
            }
            else
            {
                Label_ProgressText_Creating.Text = message;
            }
        }

        /// <summary>
        /// Uses the blocking Invoke rather than BeginInvoke because the caller needs the
        /// DialogResult, so a worker thread calling this waits until the box is dismissed. Passing
        /// this as owner keeps the box modal to the form.
        /// </summary>
        public DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButton)
        {
            if (InvokeRequired)
            {
                Func<DialogResult> showMessage = () => MessageBox.Show(this, text, caption, buttons, icon, defaultButton);
                return (DialogResult)Invoke(showMessage);
            }
            return MessageBox.Show(this, text, caption, buttons, icon, defaultButton);
        }


        /// <summary>
        /// These are raised only from the click and SelectionChangeCommitted handlers below, that
        /// is, by user actions, never by the property setters.
        /// </summary>
        public event EventHandler OnSelectedConnectionChanged;

        public event EventHandler OnSelectedCustomFieldChanged;

        public event EventHandler OnSave;

        public event EventHandler OnCancel;

        public event EventHandler OnDelete;

        /// <summary>
        /// Raised before base.OnFormClosing runs, so a listener can set e.Cancel on the same args
        /// object.
        /// </summary>
        public event FormClosingEventHandler OnFormClosingEvent;

        public event FormClosedEventHandler OnFormClosedEvent;


        /// <summary>
        /// Button_Close is also the form's CancelButton, so pressing Esc reaches this handler as
        /// well.
        /// </summary>
        private void HandleButtonCloseClick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// While StartCreate has set the caption to "Cancel", a click raises OnCancel; otherwise it
        /// raises OnSave. The comparison is exact, so this string and the one in StartCreate must
        /// stay identical.
        /// </summary>
        private void HandleButtonSaveClick(object sender, EventArgs e)
        {
            if (Button_Save.Text == "Cancel")
            {
                if (OnCancel != null)
                {
                    OnCancel(this, e);
                }
            }
            else
            {
                if (OnSave != null)
                {
                    OnSave(this, e);
                }
            }
        }

        private void HandleButtonCancelClick(object sender, EventArgs e)
        {
            if (OnCancel != null)
            {
                OnCancel(this, e);
            }
        }

        /// <summary>
        /// Same toggle as the Save button: the "Cancel" caption set by StartDelete routes the click
        /// to OnCancel, and any other caption routes it to OnDelete.
        /// </summary>
        private void HandleButtonDeleteSelectedFieldClick(object sender, EventArgs e)
        {
            if (Button_DeleteSelectedField.Text == "Cancel")
            {
                if (OnCancel != null)
                {
                    OnCancel(this, e);
                }
            }
            else
            {
                if (OnDelete != null)
                {
                    OnDelete(this, e);
                }
            }
        }

        /// <summary>
        /// SelectionChangeCommitted fires only when the user picks an item, so this handler does
        /// not loop back when SelectedConnection is set in code.
        /// </summary>
        private void HandleSelectedConnectionChangeComitted(object sender, EventArgs e)
        {
            if (OnSelectedConnectionChanged != null)
            {
                OnSelectedConnectionChanged(this, e);
            }
        }

        private void HandleSelectedFieldChangeCommitted(object sender, EventArgs e)
        {
            if (OnSelectedCustomFieldChanged != null)
            {
                OnSelectedCustomFieldChanged(this, e);
            }
        }


        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (OnFormClosingEvent != null)
            {
                OnFormClosingEvent(this, e);
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// The listener hears the close before base raises FormClosed to any other subscribers.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (OnFormClosedEvent != null)
            {
                OnFormClosedEvent(this, e);
            }
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Puts the create side into running mode: the Save button becomes a cancel button, the
        /// progress panel (hidden by default) appears, and the bar and label are reset. Each
        /// control is marshaled on its own, so off the UI thread all four changes are only queued
        /// when this returns.
        /// </summary>
        public void StartCreate()
        {
            if (Button_Save.InvokeRequired)
            {
                Action action = () =>
                {
                    Button_Save.Text = "Cancel";
                };
                Button_Save.BeginInvoke(action);
            }
            else
            {
                Button_Save.Text = "Cancel";
            }

            if (Panel_CreateProgressPanel.InvokeRequired)
            {
                Action action = () =>
                {
                    Panel_CreateProgressPanel.Visible = true;
                };
                Panel_CreateProgressPanel.BeginInvoke(action);
            }
            else
            {
                Panel_CreateProgressPanel.Visible = true;
            }

            if (ProgressBar_Creating.InvokeRequired)
            {
                Action action = () =>
                {
                    ProgressBar_Creating.Value = 0; ;
                };
                ProgressBar_Creating.BeginInvoke(action);
            }
            else
            {
                ProgressBar_Creating.Value = 0;
            }

            if (Label_ProgressText_Creating.InvokeRequired)
            {
                Action action = () =>
                {
                    Label_ProgressText_Creating.Text = "";
                };
                Label_ProgressText_Creating.BeginInvoke(action);
            }
            else
            {
                Label_ProgressText_Creating.Text = "";
            }
        }

        /// <summary>
        /// Undoes StartCreate. "&amp;Create" must match the designer caption and the text
        /// HandleButtonSaveClick compares against; the &amp; gives the button an Alt+C access key.
        /// </summary>
        public void EndCreate()
        {
            if (Button_Save.InvokeRequired)
            {
                Action action = () =>
                {
                    Button_Save.Text = "&Create";
                };
                Button_Save.BeginInvoke(action);
            }
            else
            {
                Button_Save.Text = "&Create";
            }

            if (Panel_CreateProgressPanel.InvokeRequired)
            {
                Action action = () =>
                {
                    Panel_CreateProgressPanel.Visible = false;
                };
                Panel_CreateProgressPanel.BeginInvoke(action);
            }
            else
            {
                Panel_CreateProgressPanel.Visible = false;
            }

            if (ProgressBar_Creating.InvokeRequired)
            {
                Action action = () =>
                {
                    ProgressBar_Creating.Value = 0;
                };
                ProgressBar_Creating.BeginInvoke(action);
            }
            else
            {
                ProgressBar_Creating.Value = 0;
            }

            if (Label_ProgressText_Creating.InvokeRequired)
            {
                Action action = () =>
                {
                    Label_ProgressText_Creating.Text = "";
                };
                Label_ProgressText_Creating.BeginInvoke(action);
            }
            else
            {
                Label_ProgressText_Creating.Text = "";
            }
        }

        /// <summary>
        /// Delete-side counterpart of StartCreate: the caption becomes "Cancel", the hidden
        /// progress panel appears, and the bar and label are reset.
        /// </summary>
        public void StartDelete()
        {
            if (Button_DeleteSelectedField.InvokeRequired)
            {
                Action action = () =>
                {
                    Button_DeleteSelectedField.Text = "Cancel";
                };
                Button_DeleteSelectedField.BeginInvoke(action);
            }
            else
            {
                Button_DeleteSelectedField.Text = "Cancel";
            }

            if (Panel_DeleteProgressPanel.InvokeRequired)
            {
                Action action = () =>
                {
                    Panel_DeleteProgressPanel.Visible = true;
                };
                Panel_DeleteProgressPanel.BeginInvoke(action);
            }
            else
            {
                Panel_DeleteProgressPanel.Visible = true;
            }

            if (ProgressBar_Deleting.InvokeRequired)
            {
                Action action = () =>
                {
                    ProgressBar_Deleting.Value = 0; ;
                };
                ProgressBar_Deleting.BeginInvoke(action);
            }
            else
            {
                ProgressBar_Deleting.Value = 0;
            }

            if (Label_ProgressText_Deleting.InvokeRequired)
            {
                Action action = () =>
                {
                    Label_ProgressText_Deleting.Text = "";
                };
                Label_ProgressText_Deleting.BeginInvoke(action);
            }
            else
            {
                Label_ProgressText_Deleting.Text = "";
            }
        }

        /// <summary>
        /// Undoes StartDelete. "&amp;Delete Selected Field" restores the designer caption along
        /// with its Alt+D access key.
        /// </summary>
        public void EndDelete()
        {
            if (Button_DeleteSelectedField.InvokeRequired)
            {
                Action action = () =>
                {
                    Button_DeleteSelectedField.Text = "&Delete Selected Field";
                };
                Button_DeleteSelectedField.BeginInvoke(action);
            }
            else
            {
                Button_DeleteSelectedField.Text = "&Delete Selected Field";
            }

            if (Panel_DeleteProgressPanel.InvokeRequired)
            {
                Action action = () =>
                {
                    Panel_DeleteProgressPanel.Visible = false;
                };
                Panel_DeleteProgressPanel.BeginInvoke(action);
            }
            else
            {
                Panel_DeleteProgressPanel.Visible = false;
            }

            if (ProgressBar_Deleting.InvokeRequired)
            {
                Action action = () =>
                {
                    ProgressBar_Deleting.Value = 0;
                };
                ProgressBar_Deleting.BeginInvoke(action);
            }
            else
            {
                ProgressBar_Deleting.Value = 0;
            }

            if (Label_ProgressText_Deleting.InvokeRequired)
            {
                Action action = () =>
                {
                    Label_ProgressText_Deleting.Text = "";
                };
                Label_ProgressText_Deleting.BeginInvoke(action);
            }
            else
            {
                Label_ProgressText_Deleting.Text = "";
            }
        }

        /// <summary>
        /// Keeps at most one tutorial window: the first click creates it and shows it owned by this
        /// form, and later clicks only focus it until OnClosedPublic clears _tut. Both link labels
        /// share this handler.
        /// </summary>
        private void OnClick_ShowTutorialWindow(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (_tut == null)
            {
                _tut = new TutorialWindow();
                _tut.OnClosedPublic += _tut_OnClosedPublic;
                _tut.Show(this);
            }
            else
            {
                _tut.Focus();
            }
        }

        /// <summary>
        /// Clearing the reference lets the next link click open a fresh window.
        /// </summary>
        private void _tut_OnClosedPublic(object sender, EventArgs e)
        {
            _tut = null;
        }

        /// <summary>
        /// Caps the instruction label's width at its panel's width minus 8 so the auto-sized text
        /// wraps instead of running past the edge; 9999 leaves the height effectively unlimited.
        /// For example, a 335-pixel-wide panel gives a maximum width of 327.
        /// </summary>
        private void splitContainer1_Panel1_Resize(object sender, EventArgs e)
        {
            LinkLabel_CreateFieldInstructions.MaximumSize = new System.Drawing.Size(LinkLabel_CreateFieldInstructions.Parent.Width - 8, 9999);
        }

        /// <summary>
        /// The components container is disposed only on an explicit Dispose, not from a finalizer;
        /// base.Dispose then disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a two-column base table whose top row, spanning both columns, holds
        /// the intro text and database picker, with view/delete on the left and create on the
        /// right. Layout is suspended while properties are set and resumed at the end, so the
        /// panels are arranged once. Both progress panels start hidden, and the captions set here
        /// are the ones the End methods restore.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CustomFieldsView));
            AutoCompleteSuggestionCollection suggestionCollection = new AutoCompleteSuggestionCollection();
            TableLayoutPanel_Base = new TableLayoutPanel();
            FlowLayoutPanel_Top = new FlowLayoutPanel();
            LinkLabel_IntroText = new LinkLabel();
            FlowLayoutPanel_SelectDatabase = new FlowLayoutPanel();
            Label_SelectDatabase = new Label();
            ComboBox_SelectedConnection = new ComboBox();
            GroupBox_CreateCustomField = new GroupBox();
            tableLayoutPanel2 = new TableLayoutPanel();
            Button_Close = new Button();
            Button_Save = new Button();
            Panel_CreateProgressPanel = new Panel();
            ProgressBar_Creating = new ProgressBar();
            Label_ProgressText_Creating = new Label();
            SplitContainer_CreateCustomField = new SplitContainer();
            LinkLabel_CreateFieldInstructions = new LinkLabel();
            FlowLayoutPanel_FieldName = new FlowLayoutPanel();
            Label_CustomFieldName = new Label();
            TextBox_CustomFieldName = new TextBox();
            TextBox_NewFormula = new PriraVik.FlatFileTool.AutoComplete.AutoCompleteTextBox.AutoCompleteTextBox();
            Label_CustomFieldFormula = new Label();
            GroupBox_ViewDeleteCustomField = new GroupBox();
            tableLayoutPanel1 = new TableLayoutPanel();
            Button_DeleteSelectedField = new Button();
            Panel_DeleteProgressPanel = new Panel();
            Label_ProgressText_Deleting = new Label();
            ProgressBar_Deleting = new ProgressBar();
            flowLayoutPanel3 = new FlowLayoutPanel();
            Label_SelectFieldInstructions = new Label();
            flowLayoutPanel1 = new FlowLayoutPanel();
            Label_SelectCustomField = new Label();
            ComboBox_SelectedCustomField = new ComboBox();
            Label_FieldDescriptionHeader = new Label();
            TextBox_FieldDescription = new TextBox();
            TableLayoutPanel_Base.SuspendLayout();
            FlowLayoutPanel_Top.SuspendLayout();
            FlowLayoutPanel_SelectDatabase.SuspendLayout();
            GroupBox_CreateCustomField.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            Panel_CreateProgressPanel.SuspendLayout();
            SplitContainer_CreateCustomField.Panel1.SuspendLayout();
            SplitContainer_CreateCustomField.Panel2.SuspendLayout();
            SplitContainer_CreateCustomField.SuspendLayout();
            FlowLayoutPanel_FieldName.SuspendLayout();
            GroupBox_ViewDeleteCustomField.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            Panel_DeleteProgressPanel.SuspendLayout();
            flowLayoutPanel3.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // TableLayoutPanel_Base
            // 
            TableLayoutPanel_Base.BackColor = Color.Transparent;
            TableLayoutPanel_Base.ColumnCount = 2;
            TableLayoutPanel_Base.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            TableLayoutPanel_Base.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            TableLayoutPanel_Base.Controls.Add(FlowLayoutPanel_Top, 0, 0);
            TableLayoutPanel_Base.Controls.Add(GroupBox_CreateCustomField, 1, 1);
            TableLayoutPanel_Base.Controls.Add(GroupBox_ViewDeleteCustomField, 0, 1);
            TableLayoutPanel_Base.Dock = DockStyle.Fill;
            TableLayoutPanel_Base.Location = new Point(0, 0);
            TableLayoutPanel_Base.Name = "TableLayoutPanel_Base";
            TableLayoutPanel_Base.RowCount = 3;
            TableLayoutPanel_Base.RowStyles.Add(new RowStyle());
            TableLayoutPanel_Base.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            TableLayoutPanel_Base.RowStyles.Add(new RowStyle());
            TableLayoutPanel_Base.Size = new Size(693, 563);
            TableLayoutPanel_Base.TabIndex = 0;
            // 
            // FlowLayoutPanel_Top
            // 
            FlowLayoutPanel_Top.AutoSize = true;
            FlowLayoutPanel_Top.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            TableLayoutPanel_Base.SetColumnSpan(FlowLayoutPanel_Top, 2);
            FlowLayoutPanel_Top.Controls.Add(LinkLabel_IntroText);
            FlowLayoutPanel_Top.Controls.Add(FlowLayoutPanel_SelectDatabase);
            FlowLayoutPanel_Top.Dock = DockStyle.Fill;
            FlowLayoutPanel_Top.FlowDirection = FlowDirection.TopDown;
            FlowLayoutPanel_Top.Location = new Point(3, 3);
            FlowLayoutPanel_Top.Name = "FlowLayoutPanel_Top";
            FlowLayoutPanel_Top.Size = new Size(687, 75);
            FlowLayoutPanel_Top.TabIndex = 7;
            // 
            // LinkLabel_IntroText
            // 
            LinkLabel_IntroText.AutoSize = true;
            LinkLabel_IntroText.DisabledLinkColor = Color.Black;
            LinkLabel_IntroText.LinkArea = new LinkArea(296, 307);
            LinkLabel_IntroText.Location = new Point(3, 0);
            LinkLabel_IntroText.Name = "LinkLabel_IntroText";
            LinkLabel_IntroText.Size = new Size(681, 42);
            LinkLabel_IntroText.TabIndex = 3;
            LinkLabel_IntroText.TabStop = true;
            LinkLabel_IntroText.Text = resources.GetString("LinkLabel_IntroText.Text");
            LinkLabel_IntroText.UseCompatibleTextRendering = true;
            LinkLabel_IntroText.VisitedLinkColor = Color.Blue;
            LinkLabel_IntroText.LinkClicked += OnClick_ShowTutorialWindow;
            // 
            // FlowLayoutPanel_SelectDatabase
            // 
            FlowLayoutPanel_SelectDatabase.AutoSize = true;
            FlowLayoutPanel_SelectDatabase.Controls.Add(Label_SelectDatabase);
            FlowLayoutPanel_SelectDatabase.Controls.Add(ComboBox_SelectedConnection);
            FlowLayoutPanel_SelectDatabase.Location = new Point(3, 45);
            FlowLayoutPanel_SelectDatabase.Name = "FlowLayoutPanel_SelectDatabase";
            FlowLayoutPanel_SelectDatabase.Size = new Size(287, 27);
            FlowLayoutPanel_SelectDatabase.TabIndex = 2;
            // 
            // Label_SelectDatabase
            // 
            Label_SelectDatabase.AutoSize = true;
            Label_SelectDatabase.Font = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Label_SelectDatabase.Location = new Point(3, 3);
            Label_SelectDatabase.Margin = new Padding(3, 3, 0, 3);
            Label_SelectDatabase.Name = "Label_SelectDatabase";
            Label_SelectDatabase.Padding = new Padding(3, 3, 0, 3);
            Label_SelectDatabase.Size = new Size(104, 20);
            Label_SelectDatabase.TabIndex = 2;
            Label_SelectDatabase.Text = "*Select Database:";
            // 
            // ComboBox_SelectedConnection
            // 
            ComboBox_SelectedConnection.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            ComboBox_SelectedConnection.AutoCompleteSource = AutoCompleteSource.ListItems;
            ComboBox_SelectedConnection.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ComboBox_SelectedConnection.FormattingEnabled = true;
            ComboBox_SelectedConnection.Location = new Point(110, 3);
            ComboBox_SelectedConnection.Name = "ComboBox_SelectedConnection";
            ComboBox_SelectedConnection.Size = new Size(174, 21);
            ComboBox_SelectedConnection.TabIndex = 1;
            ComboBox_SelectedConnection.SelectionChangeCommitted += HandleSelectedConnectionChangeComitted;
            // 
            // GroupBox_CreateCustomField
            // 
            GroupBox_CreateCustomField.BackColor = Color.Transparent;
            GroupBox_CreateCustomField.Controls.Add(tableLayoutPanel2);
            GroupBox_CreateCustomField.Controls.Add(SplitContainer_CreateCustomField);
            GroupBox_CreateCustomField.Dock = DockStyle.Fill;
            GroupBox_CreateCustomField.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            GroupBox_CreateCustomField.Location = new Point(349, 84);
            GroupBox_CreateCustomField.Name = "GroupBox_CreateCustomField";
            GroupBox_CreateCustomField.Size = new Size(341, 476);
            GroupBox_CreateCustomField.TabIndex = 8;
            GroupBox_CreateCustomField.TabStop = false;
            GroupBox_CreateCustomField.Text = "Create a new custom field";
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.AutoSize = true;
            tableLayoutPanel2.ColumnCount = 3;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel2.Controls.Add(Button_Close, 2, 0);
            tableLayoutPanel2.Controls.Add(Button_Save, 0, 0);
            tableLayoutPanel2.Controls.Add(Panel_CreateProgressPanel, 1, 0);
            tableLayoutPanel2.Dock = DockStyle.Bottom;
            tableLayoutPanel2.Location = new Point(3, 430);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 1;
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.Size = new Size(335, 43);
            tableLayoutPanel2.TabIndex = 6;
            // 
            // Button_Close
            // 
            Button_Close.DialogResult = DialogResult.Cancel;
            Button_Close.Font = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Button_Close.Location = new Point(255, 10);
            Button_Close.Margin = new Padding(5, 10, 5, 10);
            Button_Close.MinimumSize = new Size(75, 23);
            Button_Close.Name = "Button_Close";
            Button_Close.Size = new Size(75, 23);
            Button_Close.TabIndex = 1;
            Button_Close.Text = "Close";
            Button_Close.UseVisualStyleBackColor = true;
            Button_Close.Click += HandleButtonCloseClick;
            // 
            // Button_Save
            // 
            Button_Save.Font = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Button_Save.Location = new Point(5, 10);
            Button_Save.Margin = new Padding(5, 10, 5, 10);
            Button_Save.MinimumSize = new Size(75, 23);
            Button_Save.Name = "Button_Save";
            Button_Save.Size = new Size(75, 23);
            Button_Save.TabIndex = 0;
            Button_Save.Text = "&Create";
            Button_Save.UseVisualStyleBackColor = true;
            Button_Save.Click += HandleButtonSaveClick;
            // 
            // Panel_CreateProgressPanel
            // 
            Panel_CreateProgressPanel.AutoSize = true;
            Panel_CreateProgressPanel.Controls.Add(ProgressBar_Creating);
            Panel_CreateProgressPanel.Controls.Add(Label_ProgressText_Creating);
            Panel_CreateProgressPanel.Dock = DockStyle.Fill;
            Panel_CreateProgressPanel.Location = new Point(85, 0);
            Panel_CreateProgressPanel.Margin = new Padding(0);
            Panel_CreateProgressPanel.Name = "Panel_CreateProgressPanel";
            Panel_CreateProgressPanel.Size = new Size(165, 43);
            Panel_CreateProgressPanel.TabIndex = 2;
            Panel_CreateProgressPanel.Visible = false;
            // 
            // ProgressBar_Creating
            // 
            ProgressBar_Creating.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ProgressBar_Creating.Location = new Point(3, 3);
            ProgressBar_Creating.Name = "ProgressBar_Creating";
            ProgressBar_Creating.Size = new Size(159, 17);
            ProgressBar_Creating.TabIndex = 1;
            // 
            // Label_ProgressText_Creating
            // 
            Label_ProgressText_Creating.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Label_ProgressText_Creating.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Label_ProgressText_Creating.Location = new Point(3, 24);
            Label_ProgressText_Creating.Name = "Label_ProgressText_Creating";
            Label_ProgressText_Creating.Size = new Size(159, 13);
            Label_ProgressText_Creating.TabIndex = 1;
            Label_ProgressText_Creating.Text = "Creating field...";
            // 
            // SplitContainer_CreateCustomField
            // 
            SplitContainer_CreateCustomField.Dock = DockStyle.Fill;
            SplitContainer_CreateCustomField.FixedPanel = FixedPanel.Panel2;
            SplitContainer_CreateCustomField.Location = new Point(3, 18);
            SplitContainer_CreateCustomField.Name = "SplitContainer_CreateCustomField";
            SplitContainer_CreateCustomField.Orientation = Orientation.Horizontal;
            SplitContainer_CreateCustomField.Panel1.AutoScroll = true;
            SplitContainer_CreateCustomField.Panel1.Controls.Add(LinkLabel_CreateFieldInstructions);
            SplitContainer_CreateCustomField.Panel1.Resize += splitContainer1_Panel1_Resize;
            SplitContainer_CreateCustomField.Panel2.AutoScroll = true;
            SplitContainer_CreateCustomField.Panel2.Controls.Add(FlowLayoutPanel_FieldName);
            SplitContainer_CreateCustomField.Panel2.Controls.Add(TextBox_NewFormula);
            SplitContainer_CreateCustomField.Panel2.Controls.Add(Label_CustomFieldFormula);
            SplitContainer_CreateCustomField.Size = new Size(335, 455);
            SplitContainer_CreateCustomField.SplitterDistance = 221;
            SplitContainer_CreateCustomField.SplitterWidth = 3;
            SplitContainer_CreateCustomField.TabIndex = 5;
            // 
            // LinkLabel_CreateFieldInstructions
            // 
            LinkLabel_CreateFieldInstructions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            LinkLabel_CreateFieldInstructions.AutoSize = true;
            LinkLabel_CreateFieldInstructions.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            LinkLabel_CreateFieldInstructions.LinkArea = new LinkArea(862, 879);
            LinkLabel_CreateFieldInstructions.Location = new Point(0, 0);
            LinkLabel_CreateFieldInstructions.Margin = new Padding(0);
            LinkLabel_CreateFieldInstructions.MaximumSize = new Size(334, 8666);
            LinkLabel_CreateFieldInstructions.Name = "LinkLabel_CreateFieldInstructions";
            LinkLabel_CreateFieldInstructions.Size = new Size(334, 217);
            LinkLabel_CreateFieldInstructions.TabIndex = 6;
            LinkLabel_CreateFieldInstructions.TabStop = true;
            LinkLabel_CreateFieldInstructions.Text = resources.GetString("LinkLabel_CreateFieldInstructions.Text");
            LinkLabel_CreateFieldInstructions.UseCompatibleTextRendering = true;
            LinkLabel_CreateFieldInstructions.VisitedLinkColor = Color.Blue;
            LinkLabel_CreateFieldInstructions.LinkClicked += OnClick_ShowTutorialWindow;
            // 
            // FlowLayoutPanel_FieldName
            // 
            FlowLayoutPanel_FieldName.AutoSize = true;
            FlowLayoutPanel_FieldName.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FlowLayoutPanel_FieldName.Controls.Add(Label_CustomFieldName);
            FlowLayoutPanel_FieldName.Controls.Add(TextBox_CustomFieldName);
            FlowLayoutPanel_FieldName.Location = new Point(5, 3);
            FlowLayoutPanel_FieldName.Name = "FlowLayoutPanel_FieldName";
            FlowLayoutPanel_FieldName.Size = new Size(300, 30);
            FlowLayoutPanel_FieldName.TabIndex = 2;
            // 
            // Label_CustomFieldName
            // 
            Label_CustomFieldName.AutoSize = true;
            Label_CustomFieldName.Dock = DockStyle.Fill;
            Label_CustomFieldName.Font = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Label_CustomFieldName.Location = new Point(0, 0);
            Label_CustomFieldName.Margin = new Padding(0);
            Label_CustomFieldName.Name = "Label_CustomFieldName";
            Label_CustomFieldName.Padding = new Padding(0, 3, 0, 3);
            Label_CustomFieldName.Size = new Size(121, 30);
            Label_CustomFieldName.TabIndex = 0;
            Label_CustomFieldName.Text = "*Custom Field Name:";
            Label_CustomFieldName.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // TextBox_CustomFieldName
            // 
            TextBox_CustomFieldName.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            TextBox_CustomFieldName.Location = new Point(126, 5);
            TextBox_CustomFieldName.Margin = new Padding(5);
            TextBox_CustomFieldName.Name = "TextBox_CustomFieldName";
            TextBox_CustomFieldName.Size = new Size(169, 20);
            TextBox_CustomFieldName.TabIndex = 1;
            // 
            // TextBox_NewFormula
            // 
            TextBox_NewFormula.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            TextBox_NewFormula.AutoCompleteThreshold = -23;
            TextBox_NewFormula.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            TextBox_NewFormula.LevenshteinDistance = 2;
            TextBox_NewFormula.Location = new Point(8, 55);
            TextBox_NewFormula.Margin = new Padding(3, 4, 3, 4);
            TextBox_NewFormula.Name = "TextBox_NewFormula";
            TextBox_NewFormula.Size = new Size(322, 125);
            TextBox_NewFormula.SuggestionList = suggestionCollection;
            TextBox_NewFormula.TabIndex = 5;
            // 
            // Label_CustomFieldFormula
            // 
            Label_CustomFieldFormula.AutoSize = true;
            Label_CustomFieldFormula.Font = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Label_CustomFieldFormula.Location = new Point(5, 36);
            Label_CustomFieldFormula.Margin = new Padding(3);
            Label_CustomFieldFormula.Name = "Label_CustomFieldFormula";
            Label_CustomFieldFormula.Size = new Size(135, 14);
            Label_CustomFieldFormula.TabIndex = 4;
            Label_CustomFieldFormula.Text = "*Custom Field Formula:";
            // 
            // GroupBox_ViewDeleteCustomField
            // 
            GroupBox_ViewDeleteCustomField.Controls.Add(tableLayoutPanel1);
            GroupBox_ViewDeleteCustomField.Controls.Add(flowLayoutPanel3);
            GroupBox_ViewDeleteCustomField.Dock = DockStyle.Fill;
            GroupBox_ViewDeleteCustomField.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            GroupBox_ViewDeleteCustomField.Location = new Point(3, 84);
            GroupBox_ViewDeleteCustomField.Name = "GroupBox_ViewDeleteCustomField";
            GroupBox_ViewDeleteCustomField.Size = new Size(340, 476);
            GroupBox_ViewDeleteCustomField.TabIndex = 9;
            GroupBox_ViewDeleteCustomField.TabStop = false;
            GroupBox_ViewDeleteCustomField.Text = "View or delete a custom field:";
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(Button_DeleteSelectedField, 0, 0);
            tableLayoutPanel1.Controls.Add(Panel_DeleteProgressPanel, 1, 0);
            tableLayoutPanel1.Dock = DockStyle.Bottom;
            tableLayoutPanel1.Location = new Point(3, 430);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new Size(334, 43);
            tableLayoutPanel1.TabIndex = 1;
            // 
            // Button_DeleteSelectedField
            // 
            Button_DeleteSelectedField.Font = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Button_DeleteSelectedField.Location = new Point(5, 10);
            Button_DeleteSelectedField.Margin = new Padding(5, 10, 5, 10);
            Button_DeleteSelectedField.MinimumSize = new Size(116, 23);
            Button_DeleteSelectedField.Name = "Button_DeleteSelectedField";
            Button_DeleteSelectedField.Size = new Size(116, 23);
            Button_DeleteSelectedField.TabIndex = 0;
            Button_DeleteSelectedField.Text = "&Delete Selected Field";
            Button_DeleteSelectedField.UseVisualStyleBackColor = true;
            Button_DeleteSelectedField.Click += HandleButtonDeleteSelectedFieldClick;
            // 
            // Panel_DeleteProgressPanel
            // 
            Panel_DeleteProgressPanel.AutoSize = true;
            Panel_DeleteProgressPanel.Controls.Add(Label_ProgressText_Deleting);
            Panel_DeleteProgressPanel.Controls.Add(ProgressBar_Deleting);
            Panel_DeleteProgressPanel.Dock = DockStyle.Fill;
            Panel_DeleteProgressPanel.Location = new Point(126, 0);
            Panel_DeleteProgressPanel.Margin = new Padding(0);
            Panel_DeleteProgressPanel.Name = "Panel_DeleteProgressPanel";
            Panel_DeleteProgressPanel.Size = new Size(208, 43);
            Panel_DeleteProgressPanel.TabIndex = 1;
            Panel_DeleteProgressPanel.Visible = false;
            // 
            // Label_ProgressText_Deleting
            // 
            Label_ProgressText_Deleting.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Label_ProgressText_Deleting.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Label_ProgressText_Deleting.Location = new Point(3, 24);
            Label_ProgressText_Deleting.Name = "Label_ProgressText_Deleting";
            Label_ProgressText_Deleting.Size = new Size(205, 13);
            Label_ProgressText_Deleting.TabIndex = 0;
            Label_ProgressText_Deleting.Text = "Deleting Field...";
            // 
            // ProgressBar_Deleting
            // 
            ProgressBar_Deleting.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ProgressBar_Deleting.Location = new Point(5, 3);
            ProgressBar_Deleting.Name = "ProgressBar_Deleting";
            ProgressBar_Deleting.Size = new Size(202, 17);
            ProgressBar_Deleting.TabIndex = 0;
            // 
            // flowLayoutPanel3
            // 
            flowLayoutPanel3.AutoScroll = true;
            flowLayoutPanel3.AutoSize = true;
            flowLayoutPanel3.Controls.Add(Label_SelectFieldInstructions);
            flowLayoutPanel3.Controls.Add(flowLayoutPanel1);
            flowLayoutPanel3.Controls.Add(Label_FieldDescriptionHeader);
            flowLayoutPanel3.Controls.Add(TextBox_FieldDescription);
            flowLayoutPanel3.Dock = DockStyle.Fill;
            flowLayoutPanel3.FlowDirection = FlowDirection.TopDown;
            flowLayoutPanel3.Location = new Point(3, 18);
            flowLayoutPanel3.Name = "flowLayoutPanel3";
            flowLayoutPanel3.Size = new Size(334, 455);
            flowLayoutPanel3.TabIndex = 0;
            flowLayoutPanel3.WrapContents = false;
            // 
            // Label_SelectFieldInstructions
            // 
            Label_SelectFieldInstructions.AutoSize = true;
            Label_SelectFieldInstructions.Dock = DockStyle.Top;
            Label_SelectFieldInstructions.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Label_SelectFieldInstructions.Location = new Point(5, 5);
            Label_SelectFieldInstructions.Margin = new Padding(5);
            Label_SelectFieldInstructions.Name = "Label_SelectFieldInstructions";
            Label_SelectFieldInstructions.Size = new Size(313, 78);
            Label_SelectFieldInstructions.TabIndex = 0;
            Label_SelectFieldInstructions.Text = resources.GetString("Label_SelectFieldInstructions.Text");
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.Controls.Add(Label_SelectCustomField);
            flowLayoutPanel1.Controls.Add(ComboBox_SelectedCustomField);
            flowLayoutPanel1.Dock = DockStyle.Top;
            flowLayoutPanel1.Location = new Point(3, 91);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(317, 31);
            flowLayoutPanel1.TabIndex = 4;
            // 
            // Label_SelectCustomField
            // 
            Label_SelectCustomField.AutoSize = true;
            Label_SelectCustomField.Dock = DockStyle.Fill;
            Label_SelectCustomField.Font = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Label_SelectCustomField.Location = new Point(0, 0);
            Label_SelectCustomField.Margin = new Padding(0);
            Label_SelectCustomField.Name = "Label_SelectCustomField";
            Label_SelectCustomField.Padding = new Padding(0, 3, 0, 3);
            Label_SelectCustomField.Size = new Size(120, 31);
            Label_SelectCustomField.TabIndex = 3;
            Label_SelectCustomField.Text = "Select Custom Field:";
            Label_SelectCustomField.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ComboBox_SelectedCustomField
            // 
            ComboBox_SelectedCustomField.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            ComboBox_SelectedCustomField.AutoCompleteSource = AutoCompleteSource.ListItems;
            ComboBox_SelectedCustomField.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ComboBox_SelectedCustomField.FormattingEnabled = true;
            ComboBox_SelectedCustomField.Location = new Point(125, 5);
            ComboBox_SelectedCustomField.Margin = new Padding(5);
            ComboBox_SelectedCustomField.Name = "ComboBox_SelectedCustomField";
            ComboBox_SelectedCustomField.Size = new Size(157, 21);
            ComboBox_SelectedCustomField.TabIndex = 2;
            ComboBox_SelectedCustomField.SelectionChangeCommitted += HandleSelectedFieldChangeCommitted;
            // 
            // Label_FieldDescriptionHeader
            // 
            Label_FieldDescriptionHeader.AutoSize = true;
            Label_FieldDescriptionHeader.Font = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Label_FieldDescriptionHeader.Location = new Point(3, 130);
            Label_FieldDescriptionHeader.Margin = new Padding(3, 5, 5, 5);
            Label_FieldDescriptionHeader.Name = "Label_FieldDescriptionHeader";
            Label_FieldDescriptionHeader.Size = new Size(135, 14);
            Label_FieldDescriptionHeader.TabIndex = 0;
            Label_FieldDescriptionHeader.Text = "Selected Field Formula:";
            Label_FieldDescriptionHeader.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // TextBox_FieldDescription
            // 
            TextBox_FieldDescription.BackColor = Color.FromArgb(202, 207, 217);
            TextBox_FieldDescription.BorderStyle = BorderStyle.None;
            TextBox_FieldDescription.Dock = DockStyle.Bottom;
            TextBox_FieldDescription.Font = new Font("Microsoft Sans Serif", 8.25F);
            TextBox_FieldDescription.Location = new Point(8, 154);
            TextBox_FieldDescription.Margin = new Padding(8, 5, 3, 5);
            TextBox_FieldDescription.Multiline = true;
            TextBox_FieldDescription.Name = "TextBox_FieldDescription";
            TextBox_FieldDescription.ReadOnly = true;
            TextBox_FieldDescription.ScrollBars = ScrollBars.Horizontal;
            TextBox_FieldDescription.Size = new Size(312, 204);
            TextBox_FieldDescription.TabIndex = 5;
            TextBox_FieldDescription.Text = "No field selected.";
            // 
            // CustomFieldsView
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = Button_Close;
            ClientSize = new Size(693, 563);
            ColorScheme = Syncfusion.Windows.Forms.Office2007Theme.Silver;
            Controls.Add(TableLayoutPanel_Base);
            Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MinimumSize = new Size(615, 422);
            Name = "CustomFieldsView";
            Text = "Custom Fields Designer";
            UseOffice2007SchemeBackColor = true;
            TableLayoutPanel_Base.ResumeLayout(false);
            TableLayoutPanel_Base.PerformLayout();
            FlowLayoutPanel_Top.ResumeLayout(false);
            FlowLayoutPanel_Top.PerformLayout();
            FlowLayoutPanel_SelectDatabase.ResumeLayout(false);
            FlowLayoutPanel_SelectDatabase.PerformLayout();
            GroupBox_CreateCustomField.ResumeLayout(false);
            GroupBox_CreateCustomField.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            Panel_CreateProgressPanel.ResumeLayout(false);
            SplitContainer_CreateCustomField.Panel1.ResumeLayout(false);
            SplitContainer_CreateCustomField.Panel1.PerformLayout();
            SplitContainer_CreateCustomField.Panel2.ResumeLayout(false);
            SplitContainer_CreateCustomField.Panel2.PerformLayout();
            SplitContainer_CreateCustomField.ResumeLayout(false);
            FlowLayoutPanel_FieldName.ResumeLayout(false);
            FlowLayoutPanel_FieldName.PerformLayout();
            GroupBox_ViewDeleteCustomField.ResumeLayout(false);
            GroupBox_ViewDeleteCustomField.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            Panel_DeleteProgressPanel.ResumeLayout(false);
            flowLayoutPanel3.ResumeLayout(false);
            flowLayoutPanel3.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }

    }
}
