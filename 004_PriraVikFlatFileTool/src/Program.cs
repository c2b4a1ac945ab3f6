/*
 * Application start-up and the shared persistence layer for the flat file tool. Main fills the
 * static managers, loads connections, then starts the Start form. Settings, connections, standard
 * and custom report groups each load from the current version's app-data folder. If the file is
 * missing there, the load falls back to the newest older version folder, then to a fixed backup
 * folder, and copies the result forward by saving it to the current path. The rest of the class
 * holds SQL Server helpers: listing local instances, testing a connection, and running the
 * external setup program.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Windows.Forms;
using PriraVik.Data.Reporting;
using System.Threading;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Text.RegularExpressions;
using ElevateSQL;
using PriraVik.Data.DataView;
using PriraVik.Data.Querying;
using PriraVik.Data.Database;
using PriraVik.Data.Config;
using PriraVik.Data.Config.Loaders;
using PriraVik.Data.Config.Writers;
using PriraVik.Data.Fields;

namespace PriraVik.FlatFileTool
{
	public static class Program
	{
        /// <summary>
        /// These bare file names are reused when searching older version folders and the backup
        /// folder, so renaming one stops earlier copies from being found.
        /// </summary>
        public static readonly string SETTINGS_FILE_NAME = "settings.bin";
        public static readonly string CONNECTIONS_FILE_NAME = "connections.bin";
        public static readonly string PRIRAVIK_REPORTS_FILE_NAME = "PriraVikReports.bin";
        public static readonly string CUSTOM_REPORTS_FILE_NAME = "CustomReports.bin";
        public static readonly string CUSTOM_FIELDS_FILE_NAME = "CustomFields.bin";

        /// <summary>
        /// Each assembly version gets its own folder, for example ...\PriraVik Flat File
        /// Tool\5.2.0.0. That is why every load falls back to older sibling folders.
        /// </summary>
        public static readonly string BASE_APP_DATA_PATH = Path.Combine(Path.Combine(Path.Combine(Environment.ExpandEnvironmentVariables("%APPDATA%"), "PriraVik"), "PriraVik Flat File Tool"), Assembly.GetExecutingAssembly().GetName().Version.ToString());
        public static readonly string SETTINGS_FILE_PATH = Path.Combine(BASE_APP_DATA_PATH, SETTINGS_FILE_NAME);
        public static readonly string CONNECTIONS_FILE_PATH = Path.Combine(BASE_APP_DATA_PATH, CONNECTIONS_FILE_NAME);
        public static readonly string PRIRAVIK_REPORTS_FILE_PATH = Path.Combine(BASE_APP_DATA_PATH, PRIRAVIK_REPORTS_FILE_NAME);
        public static readonly string CUSTOM_REPORTS_FILE_PATH = Path.Combine(BASE_APP_DATA_PATH, CUSTOM_REPORTS_FILE_NAME);
        public static readonly string CUSTOM_FIELDS_FILE_PATH = Path.Combine(BASE_APP_DATA_PATH, CUSTOM_FIELDS_FILE_NAME);

        /// <summary>
        /// This fixed backup folder sits outside the per-version folders; FindMostRecentVersion
        /// checks it last, only after no version folder holds the file.
        /// </summary>
        public static readonly string MIGRATION_DIRECTORY_PATH = Path.Combine(Environment.ExpandEnvironmentVariables("%APPDATA%"), "PriraVik\\PriraVik Flat File Tool 4\\backup");

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
            // Managers must exist before any form is created, because the forms read the static
            // PersistenceManager, FieldManager and Connections.
            SetupManagers();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Only exceptions raised on the Windows Forms UI thread reach this handler; it reports
            // them and lets the message loop keep running.
            Application.ThreadException += Application_ThreadException;
            Application.Run(new Start());
		}

        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			MessageBox.Show("The following unhandled exception was thrown:" + "\n\n" + e.Exception.Message + "\n\n" + e.Exception.Source);
		}

        /// <summary>
        /// Builds the shared PersistenceManager and FieldManager; the order matters because later
        /// registrations depend on data loaded by earlier ones.
        /// </summary>
        public static void SetupManagers()
		{
            PersistenceManager = new PersistenceManager();
            PersistenceManager.Register<List<Connection>>(new ConnectionListLoader());
            PersistenceManager.Register<List<Connection>>(new ConnectionListWriter());
            PersistenceManager.Register<FFTSettings>(new FFTSettingsLoader());
            PersistenceManager.Register<FFTSettings>(new FFTSettingsWriter());
            PersistenceManager.Register<ReportGroup>(new ReportGroupWriter());
            var viewDefinitions = DataViewLister.DataViews.ToList();
            var operators = Operator.Operators.ToList();
            // Connections are loaded here, after the connection loader and writer are registered,
            // because LoadConnections goes through PersistenceManager; the ReportGroupLoader below
            // needs this list.
            Connections = LoadConnections();
            PersistenceManager.Register<ReportGroup>(new ReportGroupLoader(viewDefinitions, operators, Connections));

            // If the current version folder has no custom fields file, the newest earlier copy is
            // copied in, so FieldManager only ever works with the current path.
            if (!File.Exists(CUSTOM_FIELDS_FILE_PATH))
            {
                string oldFile = FindMostRecentVersion(CUSTOM_FIELDS_FILE_PATH);
                if (oldFile != null)
                    File.Copy(oldFile, CUSTOM_FIELDS_FILE_PATH);
            }
            // FieldManager takes ISqlConnectionProvider, so each loaded Connection is wrapped in
            // an adapter; the adapters are built from the list as it stands now.
            var iConnectionList = new List<ISqlConnectionProvider>();
            foreach (var conn in Connections)
            {
                iConnectionList.Add(new ConnectionISqlConnectionProviderAdapter(conn));
            }
            FieldManager = new FieldManager(PersistenceManager, CUSTOM_FIELDS_FILE_PATH, iConnectionList);
		}

        /// <summary>
        /// Replaces the shared PersistenceManager with one that knows only the connection list,
        /// dropping the settings and report-group registrations that SetupManagers made.
        /// </summary>
        public static void SetupPersistenceManagerForConnections()
        {
            PersistenceManager = new PersistenceManager();
            PersistenceManager.Register<List<Connection>>(new ConnectionListLoader());
            PersistenceManager.Register<List<Connection>>(new ConnectionListWriter());
        }

        public static PersistenceManager PersistenceManager { get; set; }
        public static FieldManager FieldManager { get; set; }
        public static List<Connection> Connections { get; set; }
        public static FFTSettings Settings { get; set; }
        /// <summary>
        /// Returns the first connection flagged as default; when none is flagged, it returns the
        /// first in the list, or null for an empty list.
        /// </summary>
        public static Connection DefaultConnection
        {
            get
            {
                foreach (Connection conn in Connections)
                {
                    if (conn.DefaultConnection)
                        return conn;
                }

                if (Connections.Count > 0)
                    return Connections[0];
                else
                    return null;
            }
        }
        /// <summary>
        /// Cache for ListLocalSqlInstances; it stays null until the first call, then holds the same
        /// list for the rest of the process.
        /// </summary>
        static List<string> _localSqlInstances = null;

        public static void SaveConnections(List<Connection> connections)
        {
            SaveConnections(connections, CONNECTIONS_FILE_PATH);
        }

        /// <summary>
        /// Tries the save twice, with a 250 ms pause between attempts; if the second attempt also
        /// throws, the error is swallowed and the caller gets no signal.
        /// </summary>
        public static void SaveConnections(List<Connection> connections, string filePath)
        {
            try
            {
                PersistenceManager.Save<List<Connection>>(connections, filePath, true);
            }
            catch
            {
                try
                {
                    #region HACK HACK HACK - I don't know why the first time save fails.
                    Thread.Sleep(250);
                    PersistenceManager.Save<List<Connection>>(connections, filePath, true);
                    #endregion
                }
                catch
                { }
            }
        }
        
        public static List<Connection> LoadConnections()
        {
            return LoadConnections(CONNECTIONS_FILE_PATH);
        }

        /// <summary>
        /// Loads connections from the given path or the newest earlier copy; an unreadable file
        /// yields an empty list.
        /// </summary>
        public static List<Connection> LoadConnections(string overridePath)
        {
            var connections = new List<Connection>(0);

            // if it doesn't exist in this directory, look in the previous to find it
            string fileToLoad = FindMostRecentVersion(overridePath);

            if (fileToLoad != null)
            {
                try
                {
                    PersistenceManager.Load<List<Connection>>(ref connections, fileToLoad, true);
                }
                catch
                {
                    connections = new List<Connection>();
                }
            }
            // When the data came from another folder, or from nowhere, it is written to the
            // requested path so the next start finds it directly; with no source file this saves
            // an empty list.
            if (fileToLoad != overridePath)
            {
                SaveConnections(connections, overridePath);
            }
            return connections;
        }

        public static void SaveSettings(FFTSettings settings)
        {
            try
            {
                PersistenceManager.Save<FFTSettings>(settings, SETTINGS_FILE_PATH);
            }
            catch
            {
                try
                {
                    #region HACK HACK HACK - I don't know why the first time save fails.
                    Thread.Sleep(250);
                    PersistenceManager.Save<FFTSettings>(settings, SETTINGS_FILE_PATH);
                    #endregion
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Loads settings the same way; a missing or unreadable file gives default FFTSettings.
        /// </summary>
        public static FFTSettings LoadSettings()
        {
            FFTSettings temp = new FFTSettings();
            // if it doesn't exist in this directory, look in the previous to find it
            string fileToLoad = FindMostRecentVersion(SETTINGS_FILE_PATH);
            if (fileToLoad != null)
            {
                try
                {
                    PersistenceManager.Load<FFTSettings>(ref temp, fileToLoad);
                }
                catch
                {
                    temp = new FFTSettings();
                }
            }
            else
            {
                temp = new FFTSettings();
            }

            // A settings file taken from an older folder, or none at all, counts as an update: the
            // tips are reset and the first-run flag is set before the settings are saved to the
            // current path. On the next start the file is found in place and the flag reads false.
            if (fileToLoad != SETTINGS_FILE_PATH)
            {
				temp.FirstRunSinceUpdate = true;
				temp.ShowTips = true;
				temp.LastTip = 0;

                SaveSettings(temp);
            }
            else
                temp.FirstRunSinceUpdate = false;

            return temp;
        }

        /// <summary>
        /// The standard reports are always rebuilt from HardCodedReports; only the user's saved
        /// reports are carried over from the stored file.
        /// </summary>
        public static ReportGroup LoadPriraVikReportGroup()
        {
			ReportGroup priravikReportGroup = new ReportGroup();
            // if it doesn't exist in this directory, look in the previous to find it
            string fileToLoad = FindMostRecentVersion(PRIRAVIK_REPORTS_FILE_PATH);
            if (fileToLoad != null)
			{
				try
				{
					PersistenceManager.Load<ReportGroup>(ref priravikReportGroup, fileToLoad);
				}
				catch
				{
					priravikReportGroup = HardCodedReports.GeneratePriraVikReports();
				}
			}

			// migrate the new standard reports in
			try
			{
				// The stored group's saved reports are moved onto the matching blueprints of a
				// freshly generated group. That group is saved, then read back from the current
				// path, so the caller gets what round-trips through the persistence layer.
				priravikReportGroup = UpdatePriraVikStandardReports(priravikReportGroup, HardCodedReports.GeneratePriraVikReports());
				SavePriraVikReportGroup(priravikReportGroup);
				PersistenceManager.Load<ReportGroup>(ref priravikReportGroup, PRIRAVIK_REPORTS_FILE_PATH);
			}
			catch
			{
				// If merging, saving or reloading throws, the caller gets plain generated reports,
				// and any saved reports from the stored file are not returned.
				priravikReportGroup = HardCodedReports.GeneratePriraVikReports();
			}

            return priravikReportGroup;
		}

		/// <summary>
		/// Merges by display name: for each blueprint in the stored group, the saved reports are
		/// appended to the blueprint that FindReportBluePrint returns from the new group by that
		/// name. Blueprints with no match lose their saved reports.
		/// </summary>
		private static ReportGroup UpdatePriraVikStandardReports(ReportGroup priravikReportGroup, ReportGroup newStandardReports)
		{
			if (priravikReportGroup == null)
			{
				return newStandardReports;
			}
			foreach (ReportBluePrint bp in priravikReportGroup.ReportBluePrints)
			{
				ReportBluePrint newBp = newStandardReports.FindReportBluePrint(bp.DisplayName);

				if (newBp != null)
				{
					foreach (Report report in bp.SavedReports)
					{
						newBp.SavedReports.Add(report);
					}
				}
			}
			// Subgroups are walked against the same new group, so their saved reports land in it
			// too; the recursive return value is not needed because the new group is changed in
			// place.
			foreach (ReportGroup rg in priravikReportGroup.ReportGroups)
			{
				UpdatePriraVikStandardReports(rg, newStandardReports);
			}
			return newStandardReports;
		}

        public static void SavePriraVikReportGroup(ReportGroup priravikReportGroup)
        {
            try
            {
                PersistenceManager.Save<ReportGroup>(priravikReportGroup, PRIRAVIK_REPORTS_FILE_PATH);
            }
            catch
            {
                try
                {
                    #region HACK HACK HACK - I don't know why the first time save fails.
                    Thread.Sleep(250);
                    PersistenceManager.Save<ReportGroup>(priravikReportGroup, PRIRAVIK_REPORTS_FILE_PATH);
                    #endregion
                }
                catch
                { }
            }
        }

        public static ReportGroup LoadCustomReportGroup()
		{
            ReportGroup customReportGroup = new ReportGroup("Custom Reports");
            customReportGroup.Expanded = true;
            // if it doesn't exist in this directory, look in the previous to find it
            string fileToLoad = FindMostRecentVersion(CUSTOM_REPORTS_FILE_PATH);
            if (fileToLoad != null)
            {
                // A load error reaches the caller, so the file that failed is not saved over.
                PersistenceManager.Load<ReportGroup>(ref customReportGroup, fileToLoad);
            }

            // Copies the custom reports forward when they came from an older or backup folder, or
            // when no file existed and the empty default group was used.
            if (fileToLoad != CUSTOM_REPORTS_FILE_PATH)
            {
                try
                {
                    SaveCustomReportGroup(customReportGroup);
                    PersistenceManager.Load<ReportGroup>(ref customReportGroup, CUSTOM_REPORTS_FILE_PATH);
                }
                catch
                {
                    // If saving or reloading the copied group throws, an empty Custom Reports
                    // group replaces it and is saved, so the loaded reports are dropped in that
                    // case.
                    customReportGroup = new ReportGroup("Custom Reports");
                    customReportGroup.Expanded = true;
                    SaveCustomReportGroup(customReportGroup);
                }
            }
            return customReportGroup;
		}

        public static void SaveCustomReportGroup(ReportGroup customReportGroup)
        {
            try
            {
                PersistenceManager.Save<ReportGroup>(customReportGroup, CUSTOM_REPORTS_FILE_PATH);
            }
            catch
            {
                try
                {
                    #region HACK HACK HACK - I don't know why the first time save fails.
                    Thread.Sleep(250);
                    PersistenceManager.Save<ReportGroup>(customReportGroup, CUSTOM_REPORTS_FILE_PATH);
                    #endregion
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Returns the path itself when the file exists there; otherwise it returns the same file
        /// name in the newest version folder not above the running version, then the backup folder,
        /// or null if none holds it.
        /// </summary>
        private static string FindMostRecentVersion(string filePath)
        {
            if (File.Exists(filePath))
            {
                return filePath;
            }
            string newFileToLoad = null;

            // if it doesn't exist in this directory, look in the previous to find it
            DirectoryInfo parentDir = Directory.GetParent(Path.GetDirectoryName(filePath));
            if (parentDir.Exists && parentDir.GetDirectories().Length > 0)
            {
                var directories = parentDir.GetDirectories().ToList();

                // order descending by version
                directories.Sort((DirectoryInfo a, DirectoryInfo b) =>
                {
                    return CompareVersionStrings(a.Name, b.Name) * -1;
                });

                foreach (DirectoryInfo dirPreviousVersion in directories)
                {
                    // confirm it's an older or equal version folder.
                    if (CompareVersionStrings(dirPreviousVersion.Name, Assembly.GetExecutingAssembly().GetName().Version.ToString()) <= 0)
                    {
                        string fileNamePreviousVersion = Path.Combine(dirPreviousVersion.FullName, Path.GetFileName(filePath));
                        if (File.Exists(fileNamePreviousVersion))
                        {
                            newFileToLoad = fileNamePreviousVersion;
                            break;
                        }
                    }
                }
            }

            // if you haven't found a migration, try the old 4.0 directory
            if (newFileToLoad == null)
            {
                string fn = Path.Combine(MIGRATION_DIRECTORY_PATH, Path.GetFileName(filePath));
                if (File.Exists(fn))
                {
                    newFileToLoad = fn;
                }
            }

            return newFileToLoad;
        }

        /// <summary>
        /// Compares as System.Version values, so "5.10" is greater than "5.9" even though it is
        /// smaller as text. A name that Version cannot parse, such as one with a single part or
        /// letters, counts as lower than any valid version, and two such names are equal.
        /// </summary>
        public static int CompareVersionStrings(string a, string b)
        {
            Version nA = null;
            Version nB = null;

            try
            {
                nA = new Version(a);
            }
            catch
            { }
            try
            {
                nB = new Version(b);
            }
            catch
            { }

            if (nA == null && nB == null)
                return 0;

            if (nA == null)
                return -1;

            if (nB == null)
                return 1;

            return nA.CompareTo(nB);
        }

        /// <summary>
        /// Creates missing ancestors first, recursing up until it reaches a directory that exists,
        /// then creates each level on the way back down.
        /// </summary>
        private static void CreateDirectory(DirectoryInfo info)
        {
            if (info.Exists)
            {
                return;
            }
            CreateDirectory(info.Parent);
            info.Create();
        }

        private static void CreateDirectory(string directoryPath)
        {
            CreateDirectory(new DirectoryInfo(directoryPath));
        }

        internal static void RunPriraVikSQLServerSetup(bool elevate, string connServer)
        {
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "PriraVikFFT_SQLServerSetup.exe"), String.Format("{0} {1} {2}", QuoteArgument(connServer), QuoteArgument(Environment.UserDomainName + "\\" + Environment.UserName), elevate));

            if (elevate)
            {
                // The runas verb asks the shell to start the program elevated, which shows the UAC
                // prompt; without elevation the program runs hidden.
                info.Verb = "runas";
            }
            else
            {
                info.WindowStyle = ProcessWindowStyle.Hidden;
                info.CreateNoWindow = true;
            }

            // If the setup executable is missing next to this assembly, the method returns without
            // any notice.
            if (!File.Exists(info.FileName))
                return;

            Process p = Process.Start(info);
            int loop = 0;
            // Polls once a second and pumps UI messages through DoEvents so the window keeps
            // responding. After 301 checks, about five minutes, loop is 301 and a process that is
            // still running is killed.
            while (!p.HasExited && loop <= 300)
            {
                Thread.Sleep(1000);
                Application.DoEvents();
                loop++;
            }

            if (loop > 300 && !p.HasExited)
            {
                // kill the process on hang
                p.Kill();
            }
        }

        /// <summary>
        /// Quotes a value for the Windows command-line parser, with null becoming an empty quoted
        /// argument.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (value == null)
                return "\"\"";
            // Backslashes directly before a quote are doubled and the quote is escaped, so a\"b
            // becomes a\\\"b.
            string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            escaped = Regex.Replace(escaped, @"(\\+)$", @"$1$1");
            return "\"" + escaped + "\"";
        }

        /// <summary>
        /// Chooses an instance: if listing throws or finds nothing, (local)\SQLEXPRESS; if it finds
        /// one, that one; if it finds several, SQLEXPRESS when it is present, else the first.
        /// Unlike ListLocalSqlInstances, this queries every time and does not cache.
        /// </summary>
        public static string FindDefaultLocalSQLServerInstance()
        {
            List<string> instances = new List<string>();
            try
            {
                instances = ElevateSQL.Program.ListLocalSqlInstances();
            }
            catch { }

            if (instances.Count == 0)
            {
                return "(local)\\SQLEXPRESS";
            }
            else if (instances.Count == 1)
            {
                return instances[0];
            }
            else if (instances.Count > 1)
            {
                // if we have more than one, see if SQLEXPRESS is present, otherwise just take the first instance.
                if (instances.Contains("(local)\\SQLEXPRESS"))
                {
                    return "(local)\\SQLEXPRESS";
                }
                else
                {
                    return instances[0];
                }
            }
            // we wouldn't get here because we have better error handling in the above checks, but just incase we do.
            return "(local)\\SQLEXPRESS";
        }

        /// <summary>
        /// The first call fills the cache, adding (local)\SQLEXPRESS when nothing is found. Later
        /// calls return the same list object, so a caller that changes it changes what later
        /// callers see.
        /// </summary>
        public static List<string> ListLocalSqlInstances()
        {
            if (_localSqlInstances == null)
            {
                _localSqlInstances = new List<string>();
                try
                {
                    _localSqlInstances = ElevateSQL.Program.ListLocalSqlInstances();
                }
                catch
                { }

                if (_localSqlInstances.Count == 0)
                {
                    _localSqlInstances.Add("(local)\\SQLEXPRESS");
                }
            }
            return _localSqlInstances;
        }

        /// <summary>
        /// Opens a Windows-authenticated connection to master with a 10-second timeout. Any
        /// exception gives false, and the using block closes the connection when returning true.
        /// </summary>
        public static bool CanConnectToServerInstance(string localSQLServerInstance)
        {
            SqlConnectionStringBuilder scsb = new SqlConnectionStringBuilder();
            scsb.ApplicationName = "PriraVikFFRT";
            scsb.ConnectTimeout = 10;
            scsb.DataSource = localSQLServerInstance;
            scsb.InitialCatalog = "master";
            scsb.IntegratedSecurity = true;
            try
            {
                using (SqlConnection conn = new SqlConnection(scsb.ConnectionString))
                {
                    conn.Open();
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }
	}
}
