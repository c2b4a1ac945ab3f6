/*
 * Declares the contract for a Windows Forms window that manages custom fields per database
 * connection. Callers fill it with DisplayConnections and DisplayCustomFields, and read or set the
 * selected connection, the selected field and its name, formula and description through
 * properties. They react to its events for selection changes, save, cancel, delete and closing.
 * Create and delete work is reported through progress calls alongside the Start and End methods.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PriraVik.Data.Fields;
using PriraVik.Data.Fields.Info;
using PriraVik.Data.Database;

namespace PriraVik.FlatFileTool.CustomFields
{
    public interface ICustomFieldsView
    {
        Connection SelectedConnection { get; set; }

        IdealCustomFieldInfo SelectedCustomField { get; set; }

        string SelectedCustomFieldDescription { get; set; }

        string CustomFieldName { get; set; }

        string CustomFieldFormula { get; set; }
                
        void Show();

        void Show(IWin32Window owner);

        void Close();

        void BringToFront();

        DialogResult ShowDialog();

        DialogResult ShowDialog(IWin32Window owner);

        DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton);

        void DisplayConnections(List<Connection> connections);

        void DisplayCustomFields(List<IdealCustomFieldInfo> customFields);

        void DisplayDeleteProgress(int percentComplete, string message);

        void DisplayCreateProgress(int percentComplete, string message);

        event EventHandler OnSelectedConnectionChanged;

        event EventHandler OnSelectedCustomFieldChanged;

        event EventHandler OnSave;

        event EventHandler OnCancel;

        event EventHandler OnDelete;

        /// <summary>
        /// A closing handler can stop shutdown by setting FormClosingEventArgs.Cancel; the closed
        /// event fires only after the form has closed.
        /// </summary>
        event FormClosingEventHandler OnFormClosingEvent;

        event FormClosedEventHandler OnFormClosedEvent;

        void StartCreate();

        void EndCreate();

        void StartDelete();

        void EndDelete();
    }
}
