namespace PriraVik.FlatFileTool.ReportView
{
    partial class ConditionGroupsDesigner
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.GroupBox_ConditionGroup = new System.Windows.Forms.GroupBox();
            this.tblPanel_ConditionGroups = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ListBox_FieldList = new System.Windows.Forms.ListBox();
            this.listBox_CustomFields = new System.Windows.Forms.ListBox();
            this.ListBox_Operators = new System.Windows.Forms.ListBox();
            this.panel_ComparisonValue = new System.Windows.Forms.Panel();
            this.CheckBox_AskUserForValue = new System.Windows.Forms.CheckBox();
            this.Label_FriendlyName = new System.Windows.Forms.TextBox();
            this.panel_ActionButtons = new System.Windows.Forms.Panel();
            this.Button_AddCondition = new System.Windows.Forms.Button();
            this.Button_AddGroup = new System.Windows.Forms.Button();
            this.tblPanel_SetupCondition = new System.Windows.Forms.TableLayoutPanel();
            this.SentenceDisplayer = new PriraVik.FlatFileTool.ReportView.SentenceDisplayer();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label_OR = new System.Windows.Forms.Label();
            System.Windows.Forms.Label Label_QueryParamInput = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label_ComparisonValue = new System.Windows.Forms.Label();
            System.Windows.Forms.Label Label_FieldList = new System.Windows.Forms.Label();
            System.Windows.Forms.Label Label_ComparisonType = new System.Windows.Forms.Label();
            System.Windows.Forms.Panel panel_ConditionStatmentText = new System.Windows.Forms.Panel();


            System.Windows.Forms.Label Label_ConditionStatementInstructions = new System.Windows.Forms.Label();
            System.Windows.Forms.Label Label_ConditionStatement = new System.Windows.Forms.Label();
            
            panel_ConditionStatmentText.SuspendLayout();
            this.GroupBox_ConditionGroup.SuspendLayout();
            this.tblPanel_ConditionGroups.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel_ComparisonValue.SuspendLayout();
            this.panel_ActionButtons.SuspendLayout();
            this.tblPanel_SetupCondition.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_CustomFields
            // 
            label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new System.Drawing.Point(3, 72);
            label1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
            label1.Name = "label_CustomFields";
            label1.Size = new System.Drawing.Size(90, 14);
            label1.TabIndex = 1;
            label1.Text = "Custom Fields:";
            // 
            // label_OR
            // 
            label_OR.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            label_OR.AutoSize = true;
            label_OR.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label_OR.Location = new System.Drawing.Point(61, 28);
            label_OR.Name = "label_OR";
            label_OR.Size = new System.Drawing.Size(30, 16);
            label_OR.TabIndex = 11;
            label_OR.Text = "OR";
            //
            // Label_QueryParamInput
            //
            Label_QueryParamInput.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            Label_QueryParamInput.AutoSize = true;
            Label_QueryParamInput.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            Label_QueryParamInput.Location = new System.Drawing.Point(3, 80);
            Label_QueryParamInput.Name = "Label_QueryParamInput";
            Label_QueryParamInput.Size = new System.Drawing.Size(138, 14);
            Label_QueryParamInput.TabIndex = 6;
            Label_QueryParamInput.Text = "Enter a name to display:";
            // 
            // label_ComparisonValue
            // 
            label_ComparisonValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            label_ComparisonValue.AutoSize = true;
            label_ComparisonValue.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label_ComparisonValue.Location = new System.Drawing.Point(322, 3);
            label_ComparisonValue.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            label_ComparisonValue.Name = "label_ComparisonValue";
            label_ComparisonValue.Size = new System.Drawing.Size(143, 14);
            label_ComparisonValue.TabIndex = 4;
            label_ComparisonValue.Text = "Enter Comparison Value:";
            // 
            // Label_FieldList
            // 
            Label_FieldList.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Label_FieldList.AutoSize = true;
            Label_FieldList.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            Label_FieldList.Location = new System.Drawing.Point(0, 3);
            Label_FieldList.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            Label_FieldList.Name = "Label_FieldList";
            Label_FieldList.Size = new System.Drawing.Size(97, 14);
            Label_FieldList.TabIndex = 1;
            Label_FieldList.Text = "Select Field List:";
            // 
            // Label_ComparisonType
            // 
            Label_ComparisonType.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Label_ComparisonType.AutoSize = true;
            Label_ComparisonType.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            Label_ComparisonType.Location = new System.Drawing.Point(161, 3);
            Label_ComparisonType.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            Label_ComparisonType.Name = "Label_ComparisonType";
            Label_ComparisonType.Size = new System.Drawing.Size(144, 14);
            Label_ComparisonType.TabIndex = 3;
            Label_ComparisonType.Text = "Select Comparison Type:";
            // 
            // panel_ConditionStatmentText
            // 
            panel_ConditionStatmentText.Controls.Add(Label_ConditionStatementInstructions);
            panel_ConditionStatmentText.Controls.Add(Label_ConditionStatement);
            panel_ConditionStatmentText.Dock = System.Windows.Forms.DockStyle.Fill;
            panel_ConditionStatmentText.Location = new System.Drawing.Point(0, 179);
            panel_ConditionStatmentText.Margin = new System.Windows.Forms.Padding(0);
            panel_ConditionStatmentText.Name = "panel_ConditionStatmentText";
            panel_ConditionStatmentText.Size = new System.Drawing.Size(630, 22);
            panel_ConditionStatmentText.TabIndex = 4;
            //
            // Label_ConditionStatementInstructions
            //
            Label_ConditionStatementInstructions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            Label_ConditionStatementInstructions.AutoSize = true;
            Label_ConditionStatementInstructions.Location = new System.Drawing.Point(232, 6);
     Label_ConditionStatementInstructions.Name = "label_ConditionStatementInstructions";
            Label_ConditionStatementInstructions.Size = new System.Drawing.Size(398, 13);
            Label_ConditionStatementInstructions.TabIndex = 4;
            Label_ConditionStatementInstructions.Text = "Clicking the condition ovals or right-clicking AND/OR ovals will allow you edit them.";
            Label_ConditionStatementInstructions.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Label_ConditionStatement
            // 
            Label_ConditionStatement.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            Label_ConditionStatement.AutoSize = true;
            Label_ConditionStatement.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            Label_ConditionStatement.Location = new System.Drawing.Point(3, 6);
            Label_ConditionStatement.Margin = new System.Windows.Forms.Padding(0);
            Label_ConditionStatement.Name = "Label_ConditionStatement";
            Label_ConditionStatement.Size = new System.Drawing.Size(123, 14);
            Label_ConditionStatement.TabIndex = 3;
            Label_ConditionStatement.Text = "Condition Statement:";
            Label_ConditionStatement.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

            // 
            // GroupBox_ConditionGroup
            // 
            this.GroupBox_ConditionGroup.Controls.Add(this.tblPanel_ConditionGroups);
            this.GroupBox_ConditionGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GroupBox_ConditionGroup.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.GroupBox_ConditionGroup.Location = new System.Drawing.Point(3, 3);
            this.GroupBox_ConditionGroup.MinimumSize = new System.Drawing.Size(626, 160);
            this.GroupBox_ConditionGroup.Name = "GroupBox_ConditionGroup";
            this.GroupBox_ConditionGroup.Size = new System.Drawing.Size(626, 173);
            this.GroupBox_ConditionGroup.TabIndex = 0;
            this.GroupBox_ConditionGroup.TabStop = false;
            this.GroupBox_ConditionGroup.Text = "3. Conditional Groups (Optional)";
            // 
            // tblPanel_ConditionGroups
            // 
            this.tblPanel_ConditionGroups.ColumnCount = 4;
            this.tblPanel_ConditionGroups.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblPanel_ConditionGroups.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblPanel_ConditionGroups.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblPanel_ConditionGroups.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblPanel_ConditionGroups.Controls.Add(this.tableLayoutPanel1, 0, 1);
            this.tblPanel_ConditionGroups.Controls.Add(this.ListBox_Operators, 1, 1);
            this.tblPanel_ConditionGroups.Controls.Add(this.panel_ComparisonValue, 2, 1);
            this.tblPanel_ConditionGroups.Controls.Add(this.panel_ActionButtons, 3, 1);
            this.tblPanel_ConditionGroups.Controls.Add(label_ComparisonValue, 2, 0);
            this.tblPanel_ConditionGroups.Controls.Add(Label_FieldList, 0, 0);
            this.tblPanel_ConditionGroups.Controls.Add(Label_ComparisonType, 1, 0);
            this.tblPanel_ConditionGroups.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblPanel_ConditionGroups.Location = new System.Drawing.Point(3, 17);
            this.tblPanel_ConditionGroups.Margin = new System.Windows.Forms.Padding(0);
            this.tblPanel_ConditionGroups.Name = "tblPanel_ConditionGroups";
            this.tblPanel_ConditionGroups.RowCount = 2;
            this.tblPanel_ConditionGroups.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblPanel_ConditionGroups.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblPanel_ConditionGroups.Size = new System.Drawing.Size(620, 153);
            this.tblPanel_ConditionGroups.TabIndex = 0;
            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.ListBox_FieldList, 0, 0);
            this.tableLayoutPanel1.Controls.Add(label1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.listBox_CustomFields, 0, 2);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 20);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(161, 133);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // ListBox_FieldList
            // 
            this.ListBox_FieldList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ListBox_FieldList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ListBox_FieldList.FormattingEnabled = true;
            this.ListBox_FieldList.Location = new System.Drawing.Point(3, 0);
            this.ListBox_FieldList.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.ListBox_FieldList.Name = "ListBox_FieldList";
            this.ListBox_FieldList.Size = new System.Drawing.Size(155, 69);
            this.ListBox_FieldList.TabIndex = 0;
            this.ListBox_FieldList.SelectedIndexChanged += new System.EventHandler(this.SelectedFieldChanged);
            // 
            // listBox_CustomFields
            // 
            this.listBox_CustomFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.listBox_CustomFields.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listBox_CustomFields.FormattingEnabled = true;
            this.listBox_CustomFields.Location = new System.Drawing.Point(3, 87);
            this.listBox_CustomFields.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.listBox_CustomFields.Name = "listBox_CustomFields";
            this.listBox_CustomFields.Size = new System.Drawing.Size(155, 43);
            this.listBox_CustomFields.TabIndex = 2;
            this.listBox_CustomFields.SelectedIndexChanged += new System.EventHandler(this.listBox_CustomFields_SelectedIndexChanged);
            // 
            // ListBox_Operators
            // 
            this.ListBox_Operators.Anchor =  ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                      | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ListBox_Operators.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ListBox_Operators.FormattingEnabled = true;
            this.ListBox_Operators.Location = new System.Drawing.Point(164, 20);
            this.ListBox_Operators.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.ListBox_Operators.Name = "ListBox_Operators";
            this.ListBox_Operators.Size = new System.Drawing.Size(155, 121);
            this.ListBox_Operators.TabIndex = 2;
            this.ListBox_Operators.SelectedIndexChanged += new System.EventHandler(this.SelectedOperatorChanged);
            // 
            // panel_ComparisonValue
            // 
            this.panel_ComparisonValue.Controls.Add(label_OR);
            this.panel_ComparisonValue.Controls.Add(Label_QueryParamInput);
            this.panel_ComparisonValue.Controls.Add(this.CheckBox_AskUserForValue);
            this.panel_ComparisonValue.Controls.Add(this.Label_FriendlyName);
            this.panel_ComparisonValue.Location = new System.Drawing.Point(322, 20);
            this.panel_ComparisonValue.Margin = new System.Windows.Forms.Padding(0);
            this.panel_ComparisonValue.Name = "panel_ComparisonValue";
            this.panel_ComparisonValue.Size = new System.Drawing.Size(156, 122);
            this.panel_ComparisonValue.TabIndex = 3;
            // 
            // CheckBox_AskUserForValue
            // 
            this.CheckBox_AskUserForValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CheckBox_AskUserForValue.AutoSize = true;
            this.CheckBox_AskUserForValue.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CheckBox_AskUserForValue.Location = new System.Drawing.Point(6, 47);
            this.CheckBox_AskUserForValue.Name = "CheckBox_AskUserForValue";
            this.CheckBox_AskUserForValue.Size = new System.Drawing.Size(128, 32);
            this.CheckBox_AskUserForValue.TabIndex = 5;
            this.CheckBox_AskUserForValue.Text = "Ask User for value\r\nwhen report runs.";
            this.CheckBox_AskUserForValue.UseVisualStyleBackColor = true;
            this.CheckBox_AskUserForValue.CheckedChanged += new System.EventHandler(this.CheckBox_AskUserForValue_CheckedChanged);
            // 
            // Label_FriendlyName
            // 
            this.Label_FriendlyName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Label_FriendlyName.Enabled = false;
            this.Label_FriendlyName.Location = new System.Drawing.Point(6, 96);
            this.Label_FriendlyName.Name = "Label_FriendlyName";
            this.Label_FriendlyName.Size = new System.Drawing.Size(142, 21);
            this.Label_FriendlyName.TabIndex = 7;

            // 
            // panel_ActionButtons
            // 
            this.panel_ActionButtons.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.panel_ActionButtons.AutoSize = true;
            this.panel_ActionButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel_ActionButtons.Controls.Add(this.Button_AddCondition);
            this.panel_ActionButtons.Controls.Add(this.Button_AddGroup);
            this.panel_ActionButtons.Location = new System.Drawing.Point(478, 55);
            this.panel_ActionButtons.Margin = new System.Windows.Forms.Padding(0);
            this.panel_ActionButtons.Name = "panel_ActionButtons";
            this.panel_ActionButtons.Size = new System.Drawing.Size(142, 62);
            this.panel_ActionButtons.TabIndex = 4;
            // 
            // Button_AddCondition
            // 
            this.Button_AddCondition.AutoSize = true;
            this.Button_AddCondition.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Button_AddCondition.Location = new System.Drawing.Point(2, 2);
            this.Button_AddCondition.Name = "Button_AddCondition";
            this.Button_AddCondition.Size = new System.Drawing.Size(136, 25);
            this.Button_AddCondition.TabIndex = 8;
            this.Button_AddCondition.Text = "Add Condition";
            this.Button_AddCondition.UseVisualStyleBackColor = true;
            this.Button_AddCondition.Click += new System.EventHandler(this.AddConditionClicked);
            // 
            // Button_AddGroup
            // 
            this.Button_AddGroup.AutoSize = true;
            this.Button_AddGroup.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Button_AddGroup.Location = new System.Drawing.Point(3, 34);
            this.Button_AddGroup.Name = "Button_AddGroup";
            this.Button_AddGroup.Size = new System.Drawing.Size(136, 25);
            this.Button_AddGroup.TabIndex = 10;
            this.Button_AddGroup.Text = "Add Condition Group";
            this.Button_AddGroup.UseVisualStyleBackColor = true;
            this.Button_AddGroup.Click += new System.EventHandler(this.Button_AddConditionGroup_Click);
            // 
            // tblPanel_SetupCondition
            // 
            this.tblPanel_SetupCondition.ColumnCount = 1;
            this.tblPanel_SetupCondition.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblPanel_SetupCondition.Controls.Add(this.SentenceDisplayer, 0, 2);
            this.tblPanel_SetupCondition.Controls.Add(this.GroupBox_ConditionGroup, 0, 0);
            this.tblPanel_SetupCondition.Controls.Add(panel_ConditionStatmentText, 0, 1);
            this.tblPanel_SetupCondition.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblPanel_SetupCondition.Location = new System.Drawing.Point(0, 0);
            this.tblPanel_SetupCondition.Margin = new System.Windows.Forms.Padding(0);
            this.tblPanel_SetupCondition.MinimumSize = new System.Drawing.Size(624, 246);
            this.tblPanel_SetupCondition.Name = "tblPanel_SetupCondition";
            this.tblPanel_SetupCondition.RowCount = 3;
            this.tblPanel_SetupCondition.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblPanel_SetupCondition.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tblPanel_SetupCondition.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblPanel_SetupCondition.Size = new System.Drawing.Size(630, 246);
            this.tblPanel_SetupCondition.TabIndex = 4;
            // 
            // SentenceDisplayer
            // 
            this.SentenceDisplayer.AutoScroll = true;
            this.SentenceDisplayer.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.SentenceDisplayer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.SentenceDisplayer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SentenceDisplayer.Location = new System.Drawing.Point(0, 201);
            this.SentenceDisplayer.Margin = new System.Windows.Forms.Padding(0);
            this.SentenceDisplayer.Name = "SentenceDisplayer";
            this.SentenceDisplayer.SelectedItem = null;
            this.SentenceDisplayer.Size = new System.Drawing.Size(630, 45);
            this.SentenceDisplayer.TabIndex = 3;
            this.SentenceDisplayer.OnSelectedItemChanged += new PriraVik.FlatFileTool.ReportView.SentenceDisplayer.SelectedItemChangedHandler(this.SelectedSentenceItemChanged);
            // 
            // ConditionGroupsDesigner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tblPanel_SetupCondition);
            this.MinimumSize = new System.Drawing.Size(630, 246);
            this.Name = "ConditionGroupsDesigner";
            this.Size = new System.Drawing.Size(630, 246);
            panel_ConditionStatmentText.ResumeLayout(false);
            panel_ConditionStatmentText.PerformLayout();
            this.GroupBox_ConditionGroup.ResumeLayout(false);
            this.tblPanel_ConditionGroups.ResumeLayout(false);
            this.tblPanel_ConditionGroups.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel_ComparisonValue.ResumeLayout(false);
            this.panel_ComparisonValue.PerformLayout();
            this.panel_ActionButtons.ResumeLayout(false);
            this.panel_ActionButtons.PerformLayout();
            this.tblPanel_SetupCondition.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox GroupBox_ConditionGroup;
        private System.Windows.Forms.ListBox ListBox_FieldList;
        private System.Windows.Forms.ListBox ListBox_Operators;
        private System.Windows.Forms.CheckBox CheckBox_AskUserForValue;
        private System.Windows.Forms.TextBox Label_FriendlyName;
        private System.Windows.Forms.Button Button_AddCondition;
        private SentenceDisplayer SentenceDisplayer;
        private System.Windows.Forms.Button Button_AddGroup;
        private System.Windows.Forms.TableLayoutPanel tblPanel_SetupCondition;
        private System.Windows.Forms.TableLayoutPanel tblPanel_ConditionGroups;
        private System.Windows.Forms.Panel panel_ComparisonValue;
        private System.Windows.Forms.Panel panel_ActionButtons;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ListBox listBox_CustomFields;
    }
}
