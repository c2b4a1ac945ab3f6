/*
 * Edits the application's list of SQL Server database connections in a dialog, and for new
 * connections it checks the server, creates the database when needed and brings the schema to the
 * expected version. OnLoad runs BuildDropDown, which picks the connection to show, and then Build,
 * which fills the fields from that connection or from new-connection defaults. Choosing another
 * list entry rebuilds the fields the same way. The selected connection, the addingNew and
 * createFirst flags and the shared Program.Connections list are the state every handler reads and
 * writes. SaveButton_Click validates the fields, calls Save, and then either closes the first-run
 * dialog or rebuilds the list.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using PriraVik.Data.Database;
using PriraVik.Data.Fields.Info;
using System.Text.RegularExpressions;
using System.Text;

namespace PriraVik.FlatFileTool
{
    using PriraVik.Data;

    using Syncfusion.Windows.Forms;
    using Syncfusion.Windows.Forms.Tools;

    /// <summary>
    /// Modal dialog for adding, editing, deleting and choosing the default among the connections
    /// held in Program.Connections.
    /// </summary>
    public class DataConfig : Office2007Form
    {
        /// <summary>
        /// The connection the fields show and that Save writes into. It is either a member of
        /// Program.Connections or a new object that Save adds to the list once every check passes.
        /// </summary>
        private Connection selectedConnection;
        /// <summary>
        /// True while the selection is a new connection. Save uses it to run the server checks,
        /// create the database, and append the connection to Program.Connections. Save clears it
        /// after persisting, and selecting an existing entry clears it too.
        /// </summary>
        private bool addingNew;
        /// <summary>
        /// Set only by BuildDropDown when the dialog opens with no connections, and never cleared
        /// by this class. While set, Build prefills "Main" and the default flag, Save treats the
        /// entry as new, and a successful save closes the dialog.
        /// </summary>
        private bool createFirst;

        public DataConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Cached result of the local SQL Server instance lookup. Build fetches it once, on its
        /// first run, and reuses it as the server for every new-connection form after that.
        /// </summary>
        private string _defaultLocalSQLServerInstance = null;

        /// <summary>
        /// BuildDropDown must run first because it chooses selectedConnection and the flags that
        /// Build then copies into the fields.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            this.BuildDropDown();
            this.Build();
        }
        /// <summary>
        /// After the base handler runs, the selection is dropped. If no connection exists at that
        /// point, the user is told and the start form is closed as well, so the application cannot
        /// go on without a connection.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            this.selectedConnection = null;

            if (Program.Connections == null || Program.Connections.Count == 0)
            {
                MessageBox.Show(Start.StartForm, LocalString.Get("NO_CONNECTIONS_CREATED"));
                Start.StartForm.Close();
            }
        }

        /// <summary>
        /// Fills the fields from selectedConnection, or with defaults for a new connection, then
        /// re-evaluates the Save button. It runs again after every list change, so the server
        /// suggestions are reloaded each time.
        /// </summary>
        protected void Build()
        {
            if (_defaultLocalSQLServerInstance == null)
            {
                _defaultLocalSQLServerInstance = Program.FindDefaultLocalSQLServerInstance();
            }

            ServerName.Items.Clear();
            foreach (string instance in Program.ListLocalSqlInstances())
            {
                ServerName.Items.Add(instance);
            }

            //If it's empty or null we'll rebuild it
            if (this.selectedConnection != null && !string.IsNullOrEmpty(this.selectedConnection.FriendlyName))
            {
                // A connection with a non-empty friendly name is shown as an existing one.
                // Username and password are blanked for integrated authentication, and Delete is
                // offered.
                CheckBox_DefaultConnection.Checked = this.selectedConnection.DefaultConnection;
                FriendlyName.Text = this.selectedConnection.FriendlyName;
                ServerName.Text = this.selectedConnection.Server;
                DatabaseName.Text = this.selectedConnection.Database;
                PortNumber.Text = this.selectedConnection.Port.ToString();
                this.UseIntegrated.Checked = this.selectedConnection.AuthMethod == AuthMethod.Integrated;
                Username.Text = !this.UseIntegrated.Checked ? this.selectedConnection.Username : "";
                Password.Text = !this.UseIntegrated.Checked ? this.selectedConnection.Password : "";
                this.DeleteButton.Visible = true;
            }
            else
            {
                // New-connection defaults: port 1433, integrated security, database PriravikFFT
                // and the local default instance. On first run the name "Main" is prefilled and
                // the default box is checked.
                CheckBox_DefaultConnection.Checked = createFirst;
                FriendlyName.Text = createFirst ? "Main" : "";
                ServerName.Text = _defaultLocalSQLServerInstance;
                PortNumber.Text = "1433";
                this.UseIntegrated.Checked = true;
                this.DatabaseName.Text = "PriravikFFT";
                this.DeleteButton.Visible = false;
                FriendlyName.Focus();
            }

            CheckSaveButton();
        }
        /// <summary>
        /// Rebuilds the connection list: saved connections sorted by friendly name, followed by the
        /// "add new" entry. Changing the selection here raises SelectedIndexChanged, whose handler
        /// sets selectedConnection and calls Build.
        /// </summary>
        protected void BuildDropDown()
        {
            if (Program.Connections.Count == 0)//There are no connections
            {
                // No connections exist, so the list is locked to the single "add new" entry and
                // both flags are set. Setting SelectedIndex to 0 from -1 after Clear raises the
                // change handler, which assigns its own new Connection.
                this.ConnectionList.Items.Clear();
                this.ConnectionList.Enabled = false;

                this.ConnectionList.Items.Add(LocalString.Get("AddNewConnection"));

                this.selectedConnection = new Connection();
                this.selectedConnection.DefaultConnection = true;
                this.addingNew = true;
                this.createFirst = true;
                this.ConnectionList.SelectedIndex = 0;
                return;
            }
            else
            {
                this.ConnectionList.Enabled = true;
                this.ConnectionList.Items.Clear();
                var itemsSorted = 
                    from connection in Program.Connections
                    orderby connection.FriendlyName
                    select connection;
                
                foreach (var connection in itemsSorted)
                {
                    ConnectionList.Items.Add(connection.FriendlyName);
                    // With nothing selected yet, the first connection flagged as default becomes
                    // the selection. A connection already selected keeps its entry selected across
                    // the rebuild.
                    if (this.selectedConnection == null && connection.DefaultConnection)
                    {
                        this.ConnectionList.SelectedItem = connection.FriendlyName;
                        this.selectedConnection = connection;
                    }
                    if (connection == this.selectedConnection)
                    {
                        ConnectionList.SelectedItem = this.selectedConnection.FriendlyName;
                    }
                }
                this.ConnectionList.Items.Add(LocalString.Get("AddNewConnection"));

                // When neither a prior selection nor a default exists, the trailing "add new"
                // entry is selected.
                if (this.ConnectionList.SelectedItem == null)
                {
                    this.ConnectionList.SelectedIndex = this.ConnectionList.Items.Count - 1;
                }
            }
        }
        
        /// <summary>
        /// Validates and stores the current fields into selectedConnection and returns true when
        /// the list was persisted. For new connections it first tests the server, creates the
        /// database if it is local, updates its schema and offers to import custom fields. All
        /// failures are turned into message boxes and a false result, either here or in the catch
        /// at the end. Returning false before SaveConnections leaves the stored list as it was.
        /// </summary>
        public bool Save()
        {
            try
            {
                if (this.addingNew || this.createFirst)
                {
                    // A database name must start with a letter or underscore and continue with
                    // letters, digits or underscores. "DB_2010" passes, while "2010DB" and "My-DB"
                    // are rejected.
                    Regex databaseNameRegex = new Regex("^[a-zA-Z_][a-zA-Z_0-9]*$");
                    if (!databaseNameRegex.IsMatch(DatabaseName.Text.Trim()))
                    {
                        MessageBox.Show(this,
                            "Please correct the database field. The database name, " + DatabaseName.Text.Trim() + ", is invalid.\nDatabase names should start with a letter and only contain letters, numbers, and underscores.\n\nExamples of valid database names: DB1, Database_FBO, MY_Database, SmartPostData, DB_2010",
                            "Invalid Database Name",
                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                            );
                        return false;
                    }

                    // Test connection to master, built from the raw fields because
                    // selectedConnection has not been updated yet.
                    SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder();
                    sb.ApplicationName = "PriraVikFFRT";
                    sb.DataSource = ServerName.Text.Trim();
                    int port = 1433;
                    // An unparsable port falls back to 1433.
                    if (!int.TryParse(PortNumber.Text.Trim(), out port))
                    {
                        port = 1433;
                    }
                    // A port is appended only when it is positive and not 1433. For example,
                    // server HOST with port 1500 gives DataSource "HOST,1500", and port 1433
                    // leaves "HOST" alone.
                    sb.DataSource += port > 0 && port != 1433 ? ("," + port.ToString()) : "";
                    sb.InitialCatalog = "master";
                    sb.IntegratedSecurity = this.UseIntegrated.Checked;
                    if (!sb.IntegratedSecurity)
                    {
                        sb.UserID = this.Username.Text;
                        sb.Password = this.Password.Text;
                    }

                    using (SqlConnection sqlConnection = new SqlConnection(sb.ConnectionString))
                    {
                        try
                        {
                            sqlConnection.Open();
                            // Only ServerVersion strings beginning with 11, 10 or 09 are accepted.
                            // Any other version stops the save with the unsupported-server
                            // message.
                            if (!sqlConnection.ServerVersion.StartsWith("11") && !sqlConnection.ServerVersion.StartsWith("10") && !sqlConnection.ServerVersion.StartsWith("09"))
                            {
                                MessageBox.Show(this,
                                    selectedConnection.Server + " is not a supported database server.\n\nSupported versions include SQL Server 2005 Express, SQL Server 2008 Express, SQL Server 2012 Express, SQL Server 2005, SQL Server 2008, and SQL Server 2012.", "Unsupported Server",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                                    );
                                return false;
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                // Moving an existing connection to another server or database needs an explicit
                // Yes, because the same object and friendly name would then point at different
                // data.
                if (this.selectedConnection != null)
                {
                    if (this.selectedConnection.FriendlyName != null)
                    {
                        if (selectedConnection.Database != DatabaseName.Text.Trim() || selectedConnection.Server != ServerName.Text.Trim())
                        {
                            if (MessageBox.Show(this, "You have changed the server or the database name on an existing connection. If you are intending to add a new connection, then press No and select 'Add New Connection' from the drop down.  Are you sure you want to continue?", "Are you sure?", MessageBoxButtons.YesNo) == DialogResult.No)
                            {
                                return false;
                            }
                        }
                    }

                    // Rejects a server and database pair that another connection already uses. The
                    // comparison is case-insensitive and trimmed, and the selected connection is
                    // skipped so it does not match itself.
                    foreach (Connection connection in Program.Connections)
                    {
                        if (this.selectedConnection != connection &&
                            connection.Server.ToUpper().Trim().Equals(this.ServerName.Text.ToUpper().Trim()) &&
                            connection.Database.ToUpper().Trim().Equals(this.DatabaseName.Text.ToUpper().Trim())
                            )
                        {
                            MessageBox.Show(this, string.Format("You already have a database connection with that server ({0}) and database ({1}) name called: {2}.\nPlease edit that connection if you wish to make changes, or enter different information.",
                                connection.Server, connection.Database, connection.FriendlyName
                                ));
                            return false;
                        }
                    }
                }

                PriraVik.Data.AuthMethod authMethod = this.UseIntegrated.Checked ? PriraVik.Data.AuthMethod.Integrated : PriraVik.Data.AuthMethod.SQL;
                // Convert.ToInt32 throws on non-numeric text. The exception reaches the catch at
                // the end and is shown as the generic error message.
                int portNumber = Convert.ToInt32(this.PortNumber.Text);
                // On first run a selection that was cleared is recreated, so the steps below
                // always have a connection object to fill.
                if (this.selectedConnection == null && this.createFirst)
                {
                    this.selectedConnection = new PriraVik.Data.Database.Connection();
                    this.addingNew = true;
                }
                if (this.selectedConnection != null)
                {
                    // The old server and database are kept so a full check can be rerun after the
                    // values change.
                    String oldserver = this.selectedConnection.Server;
                    String olddatabase = this.selectedConnection.Database;
                    this.selectedConnection.FriendlyName = this.FriendlyName.Text;
                    this.selectedConnection.Server = this.ServerName.Text;
                    this.selectedConnection.Database = this.DatabaseName.Text;
                    this.selectedConnection.Port = portNumber;
                    this.selectedConnection.AuthMethod = authMethod;
                    this.selectedConnection.Username = Username.Text;
                    this.selectedConnection.Password = Password.Text;
                    // Making this connection the default clears the flag and the 11-character "
                    // (Default) " suffix on every listed connection, then re-adds both to this
                    // one. For example, "Old (Default) " becomes "Old", and "Main" becomes "Main
                    // (Default) ". An existing selection is stripped in the loop first, so its
                    // suffix never doubles.
                    if (CheckBox_DefaultConnection.Checked)
                    {
                        foreach (Connection con in Program.Connections)
                        {
                            if (con != null)
                            {
                                con.DefaultConnection = false;

                                if (con.FriendlyName.EndsWith(" (Default) "))
                                {
                                    con.FriendlyName = con.FriendlyName.Remove(con.FriendlyName.Length - 11);
                                }

                            }
                        }
                        this.selectedConnection.DefaultConnection = true;
                        this.selectedConnection.FriendlyName = this.selectedConnection.FriendlyName + " (Default) ";
                    }

                    // Repeats the duplicate check for new connections, now against the values just
                    // copied into the connection.
                    if (this.addingNew || this.createFirst)
                    {
                        foreach (Connection connection in Program.Connections)
                        {
                            if (this.selectedConnection != connection &&
                                connection.Server.ToUpper().Trim().Equals(this.ServerName.Text.ToUpper().Trim()) &&
                                connection.Database.ToUpper().Trim().Equals(this.DatabaseName.Text.ToUpper().Trim())
                                )
                            {
                                MessageBox.Show(this, string.Format("You already have a database connection with that server ({0}) and database ({1}) name called: {2}.\nPlease edit that connection if you wish to make changes, or enter different information.",
                                    connection.Server, connection.Database, connection.FriendlyName
                                    ));
                                return false;
                            }
                        }
                        try
                        {
                            // The database is created only when the server name starts with
                            // "(local)", ".", or this machine's name, compared case-sensitively.
                            // For remote servers the database is expected to exist already.
                            if (this.selectedConnection.Server.StartsWith("(local)") ||
                                this.selectedConnection.Server.StartsWith(".") ||
                                this.selectedConnection.Server.StartsWith(Environment.MachineName)
                                )
                            {
                                SqlConnectionStringBuilder sqlConnectionStringBuilder = new SqlConnectionStringBuilder(this.selectedConnection.ConnectionString);
                                sqlConnectionStringBuilder.InitialCatalog = "master";
                                // Creates the database only if it is missing. The name is passed
                                // as a parameter and bracket-quoted by QUOTENAME, so 'PriravikFFT'
                                // becomes [PriravikFFT] inside the dynamic CREATE DATABASE.
                                String commandString = "IF NOT EXISTS(SELECT * FROM sys.databases WHERE name = @name) BEGIN DECLARE @sql nvarchar(max); SET @sql = N'CREATE DATABASE ' + QUOTENAME(@name); EXEC(@sql) END";
                                using (SqlConnection sqlConnection = new SqlConnection(sqlConnectionStringBuilder.ConnectionString))
                                {
                                    try
                                    {
                                        sqlConnection.Open();
                                        using (SqlCommand command = new SqlCommand(commandString, sqlConnection))
                                        {
                                            command.CommandTimeout = 30;
                                            command.Parameters.AddWithValue("@name", this.selectedConnection.Database);
                                            command.ExecuteNonQuery();
                                        }
                                    }
                                    catch
                                    {
                                        // First failure: setup runs with false and the creation is
                                        // retried once.
                                        Program.RunPriraVikSQLServerSetup(false, this.selectedConnection.Server);

                                        try
                                        {
                                            using (SqlConnection sqlConnection2 = new SqlConnection(sqlConnectionStringBuilder.ConnectionString))
                                            {
                                                sqlConnection2.Open();
                                                using (SqlCommand command = new SqlCommand(commandString, sqlConnection2))
                                                {
                                                    command.CommandTimeout = 30;
                                                    command.Parameters.AddWithValue("@name", this.selectedConnection.Database);
                                                    command.ExecuteNonQuery();
                                                }
                                            }
                                        }
                                        catch
                                        {
                                            MessageBox.Show(this,
                                                "Could not establish a connection to your local SQL Server Instance or your account does not have proper permissions setup on the SQL Server Database.\n\nPriraVik Flat File Reporting Tool will attempt to correct these problems. You might be asked to temporarily upgrade you account to an administrator, please use the administrator account that installed PriraVik Flat File Reporting Tool.",
                                                "Unable to Create Database",
                                                MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1
                                                );

                                            // Second failure: the user is warned, setup runs again
                                            // with true, and a last retry is made. If that retry
                                            // also fails, the save is abandoned with the server's
                                            // error text.
                                            Program.RunPriraVikSQLServerSetup(true, this.selectedConnection.Server);

                                            try
                                            {
                                                using (SqlConnection sqlConnection2 = new SqlConnection(sqlConnectionStringBuilder.ConnectionString))
                                                {
                                                    sqlConnection2.Open();
                                                    using (SqlCommand command = new SqlCommand(commandString, sqlConnection2))
                                                    {
                                                        command.CommandTimeout = 30;
                                                        command.Parameters.AddWithValue("@name", this.selectedConnection.Database);
                                                        command.ExecuteNonQuery();
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                MessageBox.Show(this,
                                                    "Could not create a new database for the following reason below.\n\n" + ex.Message,
                                                    "Unable to Create Database",
                                                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                return false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                        // Runs for every new connection, whether local or remote. It creates the
                        // schema and then upgrades it to the expected version.
                        PriraVik.Data.Database.UpdateDatabase.CreateNewDatabase(this.selectedConnection);
                        PriraVik.Data.Database.UpdateDatabase.BringToExpectedVersion(this.selectedConnection);

                        //ask if you want to add any custom fields in the database
                        try
                        {
                            selectedConnection.FullCheck(false);
                            if (selectedConnection.GetPriraVikVersion())
                            {
                                var provider = new PriraVik.Data.Database.ConnectionISqlConnectionProviderAdapter(this.selectedConnection);
                                if (Program.CompareVersionStrings(selectedConnection.PriraVikDatabaseVersion, "4.5.3.0") >= 0)
                                {
                                    var FBODataFields = Program.FieldManager.ListRealFields(provider, "FBOData", FieldFlags.SkipRelationship);
                                    var flatChargesFields = Program.FieldManager.ListRealFields(provider, "FBODataFlatCharges", FieldFlags.SkipRelationship);
                                    var customFieldsToAdd = new System.Collections.Generic.List<IdealCustomFieldInfo>();
                                    foreach (var realFieldInfo in FBODataFields)
                                    {
                                        var realCustomFieldInfo = realFieldInfo as RealCustomFieldInfo;
                                        // A field is collected when it is a custom field from
                                        // FBOData or FBODataFlatCharges and its ideal definition
                                        // is not already in FieldManager.IdealCustomFields.
                                        if (realCustomFieldInfo != null && !Program.FieldManager.IdealCustomFields.Contains(realCustomFieldInfo.IdealCustomFieldInfo))
                                        {
                                            customFieldsToAdd.Add(realCustomFieldInfo.IdealCustomFieldInfo);
                                        }
                                    }
                                    foreach (var realFieldInfo in flatChargesFields)
                                    {
                                        var realCustomFieldInfo = realFieldInfo as RealCustomFieldInfo;
                                        if (realCustomFieldInfo != null && !Program.FieldManager.IdealCustomFields.Contains(realCustomFieldInfo.IdealCustomFieldInfo))
                                        {
                                            customFieldsToAdd.Add(realCustomFieldInfo.IdealCustomFieldInfo);
                                        }
                                    }

                                    if (customFieldsToAdd.Count > 0)
                                    {
                                        StringBuilder customFieldList = new StringBuilder();
                                        int i = 1;
                                        foreach (var idealCustomFieldInfo in customFieldsToAdd)
                                        {
                                            // Only FBOData entries are numbered in the prompt, but
                                            // a Yes adds every collected entry. With two FBOData
                                            // fields and one flat-charges field, the list shows
                                            // "1." and "2.", and three fields are added.
                                            if (idealCustomFieldInfo.Table == "FBOData")
                                            {
                                                customFieldList.AppendFormat("{0}. {1}\n", i, idealCustomFieldInfo.FieldName);
                                                i++;
                                            }
                                        }
                                        string message = string.Format("The database you are connecting has the following custom fields in it.\n{0}\n\nWould you like to add these custom fields to File File Reporting Tool?", customFieldList.ToString());
                                        var result = MessageBox.Show(this, message, "Add custom fields?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                                        if (result == DialogResult.Yes)
                                        {
                                            foreach (var idealCustomFieldInfo in customFieldsToAdd)
                                            {
                                                // Each field is added in its own try, so one failure
                                                // is reported and the remaining fields are still
                                                // added.
                                                try
                                                {
                                                    Program.FieldManager.AddFieldToIdealCustomFields(provider, idealCustomFieldInfo);
                                                }
                                                catch (Exception ex)
                                                {
                                                    MessageBox.Show(this, string.Format("An error occured while trying to add custom field {0} to PriraVik Flat File Tool.\n\n{1}", idealCustomFieldInfo.FieldName, ex.Message), "Error Adding Custom Field", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch 
                        { 
                        }
                    }

                    // A full check is rerun when the server or database changed, or when the type
                    // or version is still unknown, so that the version comparison below has values
                    // to compare.
                    if (oldserver != this.selectedConnection.Server || olddatabase != this.selectedConnection.Database)
                    {
                        this.selectedConnection.FullCheck(false);
                    }
                    if ((this.selectedConnection.DatabaseType == PriraVik.Data.DatabaseType.Undefined) ||
                         (this.selectedConnection.PriraVikDatabaseVersion == null))
                    {
                        this.selectedConnection.FullCheck(false);
                    }
                }
                else
                {
                    // A missing selection ends in the generic error branch of the catch at the
                    // end.
                    throw new Exception(LocalString.Get("ERROR_UNKNOWN_CONNECTION"));
                }

                // A known but outdated version needs the user's consent before the upgrade, and No
                // aborts the save. A null version is upgraded without asking.
                if (PriraVik.Data.Database.DatabaseVersion.Current != this.selectedConnection.PriraVikDatabaseVersion)
                {
                    if (this.selectedConnection.PriraVikDatabaseVersion != null &&
                        System.Windows.Forms.MessageBox.Show(this, LocalString.Get("BringToCurrentQuestion"), null, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                    {
                        return false;
                    }
                    PriraVik.Data.Database.UpdateDatabase.BringToExpectedVersion(this.selectedConnection);
                }
                // Last duplicate check before the new connection joins the shared list. Only after
                // this check is the list written to storage.
                if (this.addingNew)
                {
                    foreach (PriraVik.Data.Database.Connection connection in Program.Connections)
                    {
                        if (this.selectedConnection != connection &&
                            connection.Server.ToUpper().Trim().Equals(this.ServerName.Text.ToUpper().Trim()) &&
                            connection.Database.ToUpper().Trim().Equals(this.DatabaseName.Text.ToUpper().Trim())
                            )
                        {
                            MessageBox.Show(this, string.Format("You already have a database connection with that server ({0}) and database ({1}) name called: {2}.\nPlease edit that connection if you wish to make changes, or enter different information.",
                                connection.Server, connection.Database, connection.FriendlyName
                            ));
                            return false;
                        }
                    }
                    Program.Connections.Add(this.selectedConnection);
                }
                Program.SaveConnections(Program.Connections);
                string message2 = this.addingNew ? LocalString.Get("NewDatabaseAdded") : LocalString.Get("ChangesSaved");
                MessageBox.Show(message2);
                // Cleared so that a later save on the same selection edits the connection instead
                // of adding it again.
                this.addingNew = false;
            }
            catch (Exception ex2)
            {
                // Known connection exceptions map to specific localized messages. Everything else
                // shows UNKNOWN_ERROR followed by the exception text.
                if (ex2 is PriraVik.Data.InvalidConnectionException)
                {
                    MessageBox.Show(this, LocalString.Get("ERROR_INVALID_CONNECTION"));
                    return false;
                }
                if (ex2 is PriraVik.Data.CannotConnectException)
                {
                    MessageBox.Show(this, LocalString.Get("ERROR_COULD_NOT_CONNECT"));
                    return false;
                }
                if (ex2 is PriraVik.Data.CannotIdentifyDatabaseException)
                {
                    MessageBox.Show(this, LocalString.Get("ERROR_INVALID_DBTYPE"));
                    return false;
                }
                if (ex2 is PriraVik.Data.CannotFindPriraVikDatabaseVersion)
                {
                    MessageBox.Show(this, "Database does not contain a version table. Cannot determine the current database version.");
                    return false;
                }

                MessageBox.Show(this, LocalString.Get("UNKNOWN_ERROR") + ex2.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The "add new" entry is found by a case-insensitive match on its localized label and
        /// starts a fresh connection. Any other entry is looked up by friendly name, and if no name
        /// matches, the previous selection stays. In both cases the fields are rebuilt.
        /// </summary>
        private void ConnectionList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ConnectionList.SelectedItem.ToString().ToLower() == LocalString.Get("AddNewConnection").ToLower())
            {
                //If they're adding new let's create a new connection
                this.selectedConnection = new Connection();
                addingNew = true;
            }
            else
            {
                //We're editing an existing connection
                this.addingNew = false;
                //Find the one they want
                foreach (Connection connection in Program.Connections)
                {
                    if (connection.FriendlyName.ToLower() == ConnectionList.SelectedItem.ToString().ToLower())
                    {
                        this.selectedConnection = connection;
                        break;
                    }
                }
            }

            this.Build();
        }
        /// <summary>
        /// Stops at the first empty required field, after trimming, and fills an empty port with
        /// 1433. It then shows a busy state, calls Save, and on success opens the custom-field sync
        /// dialog, whose errors are ignored.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(FriendlyName.Text.Trim()))
            {
                MessageBox.Show(this, LocalString.Get("FriendlyRequired"));
                return;
            }
            if (String.IsNullOrEmpty(ServerName.Text.Trim()))
            {
                MessageBox.Show(this, LocalString.Get("ServerNameRequired"));
                return;
            }
            if (String.IsNullOrEmpty(DatabaseName.Text.Trim()))
            {
                MessageBox.Show(this, LocalString.Get("DatabaseNameRequired"));
                return;
            }
            if (this.UseIntegrated.Checked == false)
            {
                if (String.IsNullOrEmpty(Username.Text.Trim()))
                {
                    MessageBox.Show(this, LocalString.Get("UsernameRequired"));
                    return;
                }
                if (String.IsNullOrEmpty(Password.Text.Trim()))
                {
                    MessageBox.Show(this, LocalString.Get("PasswordRequired"));
                    return;
                }
            }
            if (string.IsNullOrEmpty(PortNumber.Text.Trim()))
            {
                PortNumber.Text = "1433";
            }
            this.SaveButton.Text = "Please Wait";
            this.SaveButton.Enabled = false;
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            // Refresh paints the busy text and cursor before Save blocks the UI thread.
            this.Refresh();

            bool result = Save();

            if (result)
            {
                try
                {
                    CustomFields.SyncingCustomFields cfsf = new CustomFields.SyncingCustomFields(new PriraVik.Data.Database.ConnectionISqlConnectionProviderAdapter(this.selectedConnection), false);
                    cfsf.ShowDialog(this);
                }
                catch
                {
                }
            }
            this.SaveButton.Text = "Save";
            this.SaveButton.Enabled = true;
            this.Cursor = System.Windows.Forms.Cursors.Arrow;

            // A successful first-run save closes the dialog. Otherwise the list and fields are
            // rebuilt so renamed or added connections and the default suffix show up.
            if (createFirst && result)
            {
                this.Close();
            }
            else
            {
                this.ConnectionList.Focus();
                this.BuildDropDown();
                this.Build();
            }
        }
        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Closed before it is disposed: Mono leaves the owner disabled when a modal dialog is
            // disposed first.
            this.Close();
            this.Dispose();
        }
        /// <summary>
        /// Removes the selected connection by reference after confirmation, persists the list, and
        /// rebuilds. Because the selection is cleared first, BuildDropDown falls back to the
        /// default connection or to the "add new" entry.
        /// </summary>
        private void DeleteButton_Click(object sender, EventArgs e)
        {
            if(this.selectedConnection == null)
            {
                return;
            }

            if (System.Windows.Forms.MessageBox.Show(this, LocalString.Get("AreYouSureRemoveConnection"), null, System.Windows.Forms.MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            foreach(Connection connection in Program.Connections)
            {
                if(connection == this.selectedConnection)
                {
                    Program.Connections.Remove(connection);
                    // Stops right after Remove, so enumeration does not continue over the changed
                    // collection.
                    break;
                }
            }
            this.selectedConnection = null;
            Program.SaveConnections(Program.Connections);
            this.ConnectionList.Focus();
            BuildDropDown();
            this.Build();
        }
        /// <summary>
        /// Credentials are editable only for SQL authentication.
        /// </summary>
        private void UseIntegrated_CheckedChanged(object sender, EventArgs e)
        {
            Username.Enabled = !this.UseIntegrated.Checked;
            Password.Enabled = !this.UseIntegrated.Checked;
            CheckSaveButton();
        }
        /// <summary>
        /// Friendly names must be unique, ignoring case, among the other connections. A clash
        /// clears the box and returns focus to it, so the Save button becomes disabled again.
        /// </summary>
        private void FriendlyName_Leave(object sender, EventArgs e)
        {
            foreach (Connection connection in Program.Connections)
            {
                if (selectedConnection != connection && connection.FriendlyName.ToLower() == this.FriendlyName.Text.ToLower())
                {
                    MessageBox.Show(this, String.Format(LocalString.Get("NonUniqueFriendlyName"), this.FriendlyName.Text));
                    this.FriendlyName.Text = "";
                    this.FriendlyName.Focus();
                    return;
                }
            }
            CheckSaveButton();
        }
        /// <summary>
        /// Save is enabled when name, server, database and port are non-empty and, for SQL
        /// authentication, username and password are too. These checks are untrimmed, which is why
        /// SaveButton_Click checks the trimmed values again.
        /// </summary>
        protected void CheckSaveButton()
        {
            this.SaveButton.Enabled = !String.IsNullOrEmpty(this.FriendlyName.Text) &&
                                      !String.IsNullOrEmpty(this.ServerName.Text) &&
                                      !String.IsNullOrEmpty(this.DatabaseName.Text) &&
                                      !String.IsNullOrEmpty(this.PortNumber.Text) &&
                                      (this.UseIntegrated.Checked || (!String.IsNullOrEmpty(this.Username.Text) && !String.IsNullOrEmpty(this.Password.Text)));
        }
        /// <summary>
        /// Each field's text handler only re-evaluates the Save button.
        /// </summary>
        private void FriendlyName_TextChanged(object sender, EventArgs e)
        {
            CheckSaveButton();
        }
        private void ServerName_TextChanged(object sender, EventArgs e)
        {
            CheckSaveButton();
        }
        private void DatabaseName_TextChanged(object sender, EventArgs e)
        {
            CheckSaveButton();
        }
        private void Username_TextChanged(object sender, EventArgs e)
        {
            CheckSaveButton();
        }
        private void Password_TextChanged(object sender, EventArgs e)
        {
            CheckSaveButton();
        }

        private void CheckBox_DefaultConnection_Click(object sender, EventArgs e)
        {

        }

        private void PortNumber_TextChanged(object sender, EventArgs e)
        {
            CheckSaveButton();
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer's component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies sizes and text from the form's resources, and wires the
        /// event handlers. The Syncfusion Office 2007 silver scheme and the fixed dialog border are
        /// set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataConfig));
            this.label1 = new System.Windows.Forms.Label();
            this.ConnectionList = new System.Windows.Forms.ComboBox();
            this.cardLayout1 = new Syncfusion.Windows.Forms.Tools.CardLayout(this.components);
            this.DeleteButton = new System.Windows.Forms.Button();
            this.FriendlyName = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.Password = new System.Windows.Forms.TextBox();
            this.Username = new System.Windows.Forms.TextBox();
            this.DatabaseName = new System.Windows.Forms.TextBox();
            this.PortNumber = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.UseIntegrated = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.CancelButton = new System.Windows.Forms.Button();
            this.SaveButton = new System.Windows.Forms.Button();
            this.CheckBox_DefaultConnection = new System.Windows.Forms.CheckBox();
            this.Label_HelpText = new System.Windows.Forms.Label();
            this.ServerName = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.cardLayout1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            // 
            // ConnectionList
            // 
            this.ConnectionList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ConnectionList, "ConnectionList");
            this.ConnectionList.FormattingEnabled = true;
            this.ConnectionList.Name = "ConnectionList";
            this.ConnectionList.SelectedIndexChanged += new System.EventHandler(this.ConnectionList_SelectedIndexChanged);
            // 
            // DeleteButton
            // 
            resources.ApplyResources(this.DeleteButton, "DeleteButton");
            this.DeleteButton.Name = "DeleteButton";
            this.DeleteButton.UseVisualStyleBackColor = true;
            this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
            // 
            // FriendlyName
            // 
            resources.ApplyResources(this.FriendlyName, "FriendlyName");
            this.FriendlyName.Name = "FriendlyName";
            this.FriendlyName.TextChanged += new System.EventHandler(this.FriendlyName_TextChanged);
            this.FriendlyName.Leave += new System.EventHandler(this.FriendlyName_Leave);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Name = "label7";
            this.label7.Tag = "";
            // 
            // Password
            // 
            resources.ApplyResources(this.Password, "Password");
            this.Password.Name = "Password";
            this.Password.UseSystemPasswordChar = true;
            this.Password.TextChanged += new System.EventHandler(this.Password_TextChanged);
            // 
            // Username
            // 
            resources.ApplyResources(this.Username, "Username");
            this.Username.Name = "Username";
            this.Username.TextChanged += new System.EventHandler(this.Username_TextChanged);
            // 
            // DatabaseName
            // 
            resources.ApplyResources(this.DatabaseName, "DatabaseName");
            this.DatabaseName.Name = "DatabaseName";
            this.DatabaseName.TextChanged += new System.EventHandler(this.DatabaseName_TextChanged);
            // 
            // PortNumber
            // 
            resources.ApplyResources(this.PortNumber, "PortNumber");
            this.PortNumber.Name = "PortNumber";
            this.PortNumber.TextChanged += new System.EventHandler(this.PortNumber_TextChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Name = "label5";
            // 
            // UseIntegrated
            // 
            resources.ApplyResources(this.UseIntegrated, "UseIntegrated");
            this.UseIntegrated.BackColor = System.Drawing.Color.Transparent;
            this.UseIntegrated.Checked = true;
            this.UseIntegrated.CheckState = System.Windows.Forms.CheckState.Checked;
            this.UseIntegrated.Name = "UseIntegrated";
            this.UseIntegrated.UseVisualStyleBackColor = false;
            this.UseIntegrated.CheckedChanged += new System.EventHandler(this.UseIntegrated_CheckedChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Name = "label2";
            // 
            // CancelButton
            // 
            resources.ApplyResources(this.CancelButton, "CancelButton");
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // SaveButton
            // 
            resources.ApplyResources(this.SaveButton, "SaveButton");
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.UseVisualStyleBackColor = true;
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // CheckBox_DefaultConnection
            // 
            resources.ApplyResources(this.CheckBox_DefaultConnection, "CheckBox_DefaultConnection");
            this.CheckBox_DefaultConnection.BackColor = System.Drawing.Color.Transparent;
            this.CheckBox_DefaultConnection.Name = "CheckBox_DefaultConnection";
            this.CheckBox_DefaultConnection.UseVisualStyleBackColor = false;
            this.CheckBox_DefaultConnection.Click += new System.EventHandler(this.CheckBox_DefaultConnection_Click);
            // 
            // Label_HelpText
            // 
            this.Label_HelpText.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.Label_HelpText, "Label_HelpText");
            this.Label_HelpText.Name = "Label_HelpText";
            // 
            // ServerName
            // 
            this.ServerName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.ServerName.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.ServerName.FormattingEnabled = true;
            resources.ApplyResources(this.ServerName, "ServerName");
            this.ServerName.Name = "ServerName";
            // 
            // DataConfig
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ColorScheme = Syncfusion.Windows.Forms.Office2007Theme.Silver;
            this.Controls.Add(this.ServerName);
            this.Controls.Add(this.DeleteButton);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.Label_HelpText);
            this.Controls.Add(this.CheckBox_DefaultConnection);
            this.Controls.Add(this.FriendlyName);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.Password);
            this.Controls.Add(this.Username);
            this.Controls.Add(this.DatabaseName);
            this.Controls.Add(this.PortNumber);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.UseIntegrated);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.ConnectionList);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataConfig";
            this.ShowInTaskbar = false;
            this.UseOffice2007SchemeBackColor = true;
            ((System.ComponentModel.ISupportInitialize)(this.cardLayout1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Controls created in InitializeComponent. Their text and layout come from the form's
        /// resource file.
        /// </summary>
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox ConnectionList;
        private Syncfusion.Windows.Forms.Tools.CardLayout cardLayout1;
        private System.Windows.Forms.Button DeleteButton;
        private System.Windows.Forms.TextBox FriendlyName;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox Password;
        private System.Windows.Forms.TextBox Username;
        private System.Windows.Forms.TextBox DatabaseName;
        private System.Windows.Forms.TextBox PortNumber;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox UseIntegrated;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.Button SaveButton;
        private System.Windows.Forms.CheckBox CheckBox_DefaultConnection;
        private System.Windows.Forms.Label Label_HelpText;
        private System.Windows.Forms.ComboBox ServerName;
    }
}
