/*
 * Drops the SQL Server databases listed in the flat file tool's saved connection files, then keeps
 * only the entries that were not removed. Main registers a loader and writer with the shared
 * persistence manager. LoadAllConnections then uses it to gather entries from each per-version
 * folder and the backup folder, deleting each file it reads. Each entry is dropped from a master
 * session. Entries that were dropped or could not be reached leave the list, and the rest are
 * saved to the current version's file.
 */
using PriraVik.Data.Config;
using PriraVik.Data.Config.Loaders;
using PriraVik.Data.Config.Writers;
using PriraVik.Data.Database;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace FFT_Database_Remover
{
	class Program
	{
		public static readonly String CONNECTIONS_FILE_NAME = "connections.bin";
		/// <summary>
		/// Resolves to %APPDATA%\PriraVik\PriraVik Flat File Tool, whose subfolders are scanned for
		/// connection files.
		/// </summary>
		public static readonly String FFT_APP_DATA_PATH = Path.Combine(Path.Combine(Environment.ExpandEnvironmentVariables("%APPDATA%"), "PriraVik"), "PriraVik Flat File Tool");
		/// <summary>
		/// Subfolder named by this assembly's version, so the remaining entries are written under
		/// the running version.
		/// </summary>
		public static readonly String CURRENT_VERSION_APP_DATA_PATH = Path.Combine(FFT_APP_DATA_PATH, Assembly.GetExecutingAssembly().GetName().Version.ToString());
		public static readonly String CONNECTIONS_FILE_PATH = Path.Combine(CURRENT_VERSION_APP_DATA_PATH, CONNECTIONS_FILE_NAME);
		/// <summary>
		/// Backup folder outside the version tree; LoadAllConnections adds it to the scan
		/// explicitly.
		/// </summary>
		public static readonly String MIGRATION_DIRECTORY_PATH = Path.Combine(Environment.ExpandEnvironmentVariables("%APPDATA%"),@"PriraVik\PriraVik Flat File Tool 4\backup");

		private const int CONNECTIONS_FILE_PATH_ARG = 1;
		/// <summary>
		/// Shared by Main and LoadAllConnections, so it must be created and given its loader and
		/// writer before any load.
		/// </summary>
		private static PersistenceManager _persistenceManager;
		
		static void Main(String[] args)
		{
			// Registering both the loader and the writer for List<Connection> lets the same
			// manager serve the Load calls and the final Save.
			_persistenceManager = new PersistenceManager();
			_persistenceManager.Register<List<Connection>>(new ConnectionListLoader());
			_persistenceManager.Register<List<Connection>>(new ConnectionListWriter());

			List<Connection> connections = LoadAllConnections();
			if (connections.Count == 0)
			{
				Console.WriteLine(String.Format("No connections found in {0}.", CONNECTIONS_FILE_PATH));
				Console.WriteLine("Exiting...");
				// The pause keeps the message readable before the console closes.
				Thread.Sleep(3000);
				return;
			}
			int deletedCount = 0;
			int totalCount = connections.Count;

			List<Connection> deletedConnections = new List<Connection>();
			foreach(Connection conn in connections)
			{
				Console.WriteLine(String.Format("Deleting Database {0} ({1}.{2}) - {3} of {4}...", conn.FriendlyName, conn.Server, conn.Database, deletedCount+1, totalCount));

				bool connected = false;

				String dbName = conn.Database;
				try
				{
					// The session connects to master because SQL Server will not drop a database
					// the session is using.
					conn.Database = "master";
					// Pooled connections to the target database could keep it in use and make the
					// DROP fail, so they are cleared first.
					SqlConnection.ClearAllPools();
					using (SqlConnection sqlConn = new SqlConnection(conn.ConnectionString))
					{
						sqlConn.Open();
						connected = true;

						// Doubling "]" keeps the name one bracketed identifier, so "a]b" becomes
						// [a]]b].
						using (SqlCommand command = new SqlCommand(String.Format("DROP DATABASE [{0}]", dbName.Replace("]", "]]")), sqlConn))
						{
							command.ExecuteNonQuery();
						}
					}

					WriteSuccess(String.Format("\tDeleted {0}.", conn.FriendlyName));
					deletedConnections.Add(conn);

					deletedCount += 1;
				}
				catch(Exception ex)
				{
					// The flag separates a failed connect, counted as removed, from a failed drop,
					// which keeps the entry for a later run.
					if (!connected)
					{
						Console.WriteLine(String.Format("\tUnable to connect to {0}. Assuming permission denied or instance has already been deleted.", conn.FriendlyName));
						deletedConnections.Add(conn);
					}
					else
					{
						WriteError(String.Format("\tUnable to delete {0}. Error: {1}", conn.FriendlyName, ex.Message));
					}
				}
				// Restoring the name on both paths means any entry saved back keeps its own
				// database rather than master.
				conn.Database = dbName;
			}

			if (deletedConnections.Count == totalCount)
			{
				WriteSuccess(String.Format("Deleted {0} of {1} Databases.", deletedConnections.Count, totalCount));
			} else
			{
				Console.WriteLine(String.Format("Deleted {0} of {1} Databases.", deletedConnections.Count, totalCount));
			}

			// Dropped and unreachable entries are taken out, so only failed drops remain to be
			// saved.
			foreach(var deleted in deletedConnections)
			{
				connections.Remove(deleted);
			}

			// With nothing left the current file is deleted; otherwise the remaining entries are
			// rewritten to it.
			if(connections.Count < 1)
			{
				if (File.Exists(CONNECTIONS_FILE_PATH))
					File.Delete(CONNECTIONS_FILE_PATH);
			}
			
			if(connections.Count > 0)
				_persistenceManager.Save(connections, CONNECTIONS_FILE_PATH, true);
			Thread.Sleep(5000);
		}

		static void WriteSuccess(String message)
		{
			Console.ForegroundColor = ConsoleColor.Green;
			Console.BackgroundColor = ConsoleColor.Black;
			Console.WriteLine(message);
			Console.ResetColor();
		}

		static void WriteError(String message)
		{
			Console.ForegroundColor = ConsoleColor.Red;
			Console.BackgroundColor = ConsoleColor.Black;
			Console.WriteLine(message);
			Console.ResetColor();
		}

		public static List<Connection> LoadAllConnections()
		{
			List<Connection> allConnections = new List<Connection>();
			DirectoryInfo info = new DirectoryInfo(FFT_APP_DATA_PATH);

			if (info.Exists)
			{
				DirectoryInfo[] dirs = info.GetDirectories();
				List<DirectoryInfo> dirList = dirs.ToList();
				// The backup folder is checked only when the app data folder itself exists.
				dirList.Add(new DirectoryInfo(MIGRATION_DIRECTORY_PATH));
				foreach (DirectoryInfo dirInfo in dirList)
				{
					if (dirInfo.Exists)
					{
						String possibleConnectionsPath = Path.Combine(dirInfo.FullName, CONNECTIONS_FILE_NAME);
						if (File.Exists(possibleConnectionsPath))
						{
							List<Connection> connections = new List<Connection>();
							_persistenceManager.Load(ref connections, possibleConnectionsPath, true);

							foreach(var conn in connections)
							{
								// Two local server names match when both name the default instance,
								// or both carry an instance after a backslash and the instance names
								// are equal, so ".\A" matches "(local)\A" and "." matches
								// "(local)". Other names are compared ignoring case and outer spaces.
								if (!allConnections.Any(testConn =>
								{
									bool serverMatch = false;
									bool databaseMatch = false;

									if (testConn.Server.StartsWith("(local)") || testConn.Server.StartsWith(".") || testConn.Server.StartsWith(Environment.MachineName))
									{
										if (conn.Server.StartsWith("(local)") || conn.Server.StartsWith(".") || conn.Server.StartsWith(Environment.MachineName))
										{
											String[] testServer = testConn.Server.Split('\\');
											String[] connServer = conn.Server.Split('\\');

											if (testServer.Length == 2 && connServer.Length == 2)
											{
												// Instance names are compared exactly, so ".\SQL"
												// and ".\sql" do not match.
												serverMatch = testServer[1] == connServer[1];
											}
											else
											{
												serverMatch = testServer.Length == 1 && connServer.Length == 1;
											}
										} else
										{
											// A local name against a non-local one falls back to
											// plain text comparison.
											serverMatch = testConn.Server.ToUpper().Trim() == conn.Server.ToUpper().Trim();
										}
									}
									else
									{
										serverMatch = testConn.Server.ToUpper().Trim() == conn.Server.ToUpper().Trim();
									}
									
									databaseMatch = testConn.Database.ToUpper().Trim() == conn.Database.ToUpper().Trim();

									// An entry counts as a duplicate only when both server and
									// database match, and the database is compared ignoring case
									// and outer spaces.
									if (serverMatch)
									{
										return databaseMatch;
									}
									
									return false;
								}))
								{
									allConnections.Add(conn);
								}
							}
							
							// Each file read is deleted, so surviving entries exist only in the
							// file Main writes.
							if (File.Exists(possibleConnectionsPath))
							{
								File.Delete(possibleConnectionsPath);
							}
						}
					}
				}
			}

			// The current-version file is read here only if it still exists after the loop, and
			// its entries are added without the duplicate check.
			if (File.Exists(CONNECTIONS_FILE_PATH)) {
				List<Connection> connections = new List<Connection>();
				_persistenceManager.Load(ref connections, CONNECTIONS_FILE_PATH, true);
				allConnections.AddRange(connections);
			}

			return allConnections; 
		}
	}
}
