using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Smo.Wmi;
using Microsoft.Win32;
using System.Security.Principal;
using System.Security.AccessControl;

namespace ElevateSQL
{
	/// <summary>
	/// ElevateSQL is used to
	/// 1.start SQL instance services and browser services if needed
	/// 2.grant SQL permissions to the setup login
	/// </summary>
	public class Program
	{
		/// <summary>
		/// If the exit is canceled, showWindow is ignored because the user is waiting for a response.
		/// </summary>
		private static bool exitCanceled = false;

		/// <summary>
		/// The program entry point.
		/// Begins SQL Server checking process.
		/// Closes the program, after all processing is complete. 
		/// Allows the program to stay open longer, if so directed by user.
		/// </summary>
		/// <param name="args">
		/// args[0] - the sqlServerFullName, defaults to (local)\SQLEXPRESS
		/// args[1] - the sqlWinLogin, defaults to the current user's {Domain}\{User Name}
		/// args[2] - "true" or "false", whether the exit countdown is shown, defaults to true</param>
		static void Main(string[] args)
		{
			Console.Title = "PriraVik Flat File Reporting Tool - SQL Server Setup Helper";

			bool foundSqlServerDatabaseEngine = false;
			bool foundSqlInstanceService = false;
			bool foundSqlBrowserService = false;
			bool sqlInstanceRunning = false;
			bool sqlBrowserRunning = false;
			bool autoClose = true;
			int showWindowSeconds = 15000; //default to 15 seconds

			string sqlServerFullName;
			string sqlServerMachineName;
			string sqlServerInstanceName;
			string sqlWinLogin;
			List<string> sqlInstances;

			ParseArguments(args, out sqlServerFullName, out sqlServerMachineName, out sqlServerInstanceName, out sqlWinLogin, out autoClose);

			// Separate the user name from the login's domain
			string sqlWinUserName = "";
			// A login with no backslash, such as "user", yields one part. The user name then stays
			// empty and only affects the intro message.
			string[] sqlWinLoginParts = sqlWinLogin.Split('\\');
			if (sqlWinLoginParts.Length >= 2)
			{
				sqlWinUserName = sqlWinLoginParts[1];
			}

			Console.WriteLine();
			Console.WriteLine();
			Console.WriteLine("This program will attempt to fix any setup problems with your local SQL Server.");
			Console.WriteLine("It will first check to see if you have SQL Server installed locally.");
			Console.WriteLine("It will then check to see SQL Server is running and start it if not.");
			Console.WriteLine("Lastly it will correct any SQL permission errors that exist for " + sqlWinUserName + ".");
			Console.WriteLine("It typically runs in 2 minutes or less.");
			Console.WriteLine();
			Console.WriteLine();

			sqlInstances = ListLocalSqlInstances();
			if (sqlInstances.Count < 1)
			{
				Console.WriteLine();
				WriteError("There are no SQL Server Instances installed on your computer.");
				Console.WriteLine();
				Console.WriteLine("PriraVik Flat File Reporting Tool requires SQL Server to work.");
				Console.WriteLine("Uninstall and reinstall PriraVik Flat File Reporting Tool to correct this problem.");
				Console.WriteLine("The installer should install SQL Server Express for you.");

				// Raising the wait from 15000 to 60000 ms gives the user time to read the
				// missing-server instructions. The countdown message divides by 1000, so it shows
				// 60 seconds.
				showWindowSeconds = 60000; // up to 60 seconds, unless other operations finish first
			}
			else
			{
				foundSqlServerDatabaseEngine = true;
			}

			// This is false only when no instance was found in the registry, through SQL Browser,
			// or through WMI.
			if (foundSqlServerDatabaseEngine)
			{
				foreach (string sqlInstance in sqlInstances)
				{
					Console.WriteLine("\nConfiguring SQL Server Instance: " + sqlInstance);
					// The ref flags are never reset between instances, so a true value from an
					// earlier instance carries into the next one. Each call only assigns
					// sqlInstanceRunning when it finds a matching service.
					StartSqlServicesIfNeeded(ref foundSqlInstanceService, ref sqlInstanceRunning, ref foundSqlBrowserService, ref sqlBrowserRunning, sqlInstance); //has .NET instance name instead of real instance name

					//stop here if there is no database instance
					if (foundSqlServerDatabaseEngine)
					{
						//add the login to the SQL instance, and grant the login sysadmin server role (the recommended role for install)
						if (sqlInstanceRunning)
						{
							// With a server argument the grant goes to sqlServerFullName, the parsed
							// argument. Without one it goes to the instance being looped over.
							// With several instances and an argument it can therefore run more than
							// once against the same server.
							GrantSQLWinLoginPermissions(args.Length < 1 ? sqlInstance : sqlServerFullName, sqlWinLogin);
						}
					}
				}
			}

			if (autoClose)
			{
				Console.WriteLine("\n\nThis application will exit in " + (showWindowSeconds / 1000) + " seconds. Press any key to cancel...");

				//close this program after the specified time
				new Timer(new TimerCallback(TimedExit), null, showWindowSeconds, -1);

				//wait for user input to cancel forced exit
				System.Console.ReadKey();
				System.Console.CursorLeft = 0;
				// This flag is set after the first key press. TimedExit checks it when it fires
				// and returns instead of exiting the process.
				exitCanceled = true;
				Console.WriteLine("Exit canceled. When you are done, press ENTER to exit.");
				Console.ReadLine();
			}

			//close the program
			Environment.Exit(0);
		}

		/// <summary>
		/// Closes this program if exit is not canceled
		/// </summary>
		/// <param name="state">timer callback object - no op</param>
		private static void TimedExit(Object state)
		{
			// Checking this flag lets a user who pressed a key keep the window open until they
			// press ENTER. Without the check, the timer would end the process while they were
			// still reading.
			if (exitCanceled)
			{
				return;
			}

			// Close programs
			Environment.Exit(0);
		}

		/// <summary>
		/// Grants SQLWinLogin full permissions on SQLServer
		/// </summary>
		/// <param name="sqlServerFullName">the full name of the SQL Server to grant permissions on</param>
		/// <param name="sqlWinLogin">the login name to grant permissions to</param>
		/// <returns>true if the permissions were granted</returns>
		private static bool GrantSQLWinLoginPermissions(string sqlServerFullName, string sqlWinLogin)
		{
			Console.WriteLine("\tGranting " + sqlWinLogin + " permissions to " + sqlServerFullName + "...");
			bool success = false;
			SqlConnectionStringBuilder sqlConnectionStringBuilder = new SqlConnectionStringBuilder();
			sqlConnectionStringBuilder.ApplicationName = "PriraVikFFRT";
			sqlConnectionStringBuilder.DataSource = sqlServerFullName;
			sqlConnectionStringBuilder.IntegratedSecurity = true;

			try
			{
				using (SqlConnection conn = new SqlConnection(sqlConnectionStringBuilder.ConnectionString))
				{
					conn.Open();
					// The login name is passed as a parameter and wrapped with QUOTENAME before
					// the dynamic CREATE LOGIN. DDL cannot take a parameter directly, so the name
					// has to be built into the statement text. The NOT EXISTS check makes a rerun
					// skip creation when the login is already present.
					using (SqlCommand cmd = new SqlCommand(@"IF NOT EXISTS(SELECT [name] FROM SYS.SYSLOGINS WHERE [name] = @login) BEGIN DECLARE @sql NVARCHAR(MAX); SET @sql = N'CREATE LOGIN ' + QUOTENAME(@login) + N' FROM WINDOWS'; EXEC(@sql); END", conn))
					{
						cmd.Parameters.AddWithValue("@login", sqlWinLogin);
						cmd.ExecuteNonQuery();
						// The same command object is reused, so the @login parameter added above
						// still binds here. Adding the server role runs after the login is known
						// to exist, because the role membership needs the login first.
						cmd.CommandText = @"EXEC SP_ADDSRVROLEMEMBER @login, 'sysadmin'";
						cmd.ExecuteNonQuery();
						// success is set only after both statements finish. Any exception from
						// opening the connection or running either statement leaves it false and
						// is reported, not rethrown.
						success = true;
						WriteSuccess("\tPermissons granted to " + sqlWinLogin + "...");
					}
				}
			}
			catch (Exception e)
			{
				WriteError("\tError occured granting " + sqlWinLogin + " permissions to " + sqlServerFullName + ".");
				WriteError("\tError: " + e.Message);
				Console.WriteLine();
			}
			return success;
		}

		/// <summary>
		/// Print success message to output stream
		/// </summary>
		/// <param name="message">the message to print</param>
		private static void WriteSuccess(string message)
		{
			System.Console.ForegroundColor = ConsoleColor.Green;
			System.Console.BackgroundColor = ConsoleColor.Black;
			System.Console.WriteLine(message);
			System.Console.ResetColor();
		}

		/// <summary>
		/// Print an failure message to the output stream
		/// </summary>
		/// <param name="message">the message to print</param>
		private static void WriteError(string message)
		{
			System.Console.ForegroundColor = ConsoleColor.Red;
			System.Console.BackgroundColor = ConsoleColor.Black;
			System.Console.WriteLine(message);
			System.Console.ResetColor();
		}

		/// <summary>
		/// Starts any SQL services using the WMI or service interface
		/// </summary>
		private static void StartSqlServicesIfNeeded(ref bool foundSqlInstanceService, ref bool sqlInstanceRunning, ref bool foundSqlBrowserService, ref bool sqlBrowserRunning, string sqlServerInstanceName)
		{
			//find and startup SQL Services Using WMI
			//api documentation: http://msdn.microsoft.com/en-us/library/microsoft.sqlserver.management.smo.wmi.managedcomputer.aspx
			//walkthrough: http://www.mssqltips.com/sqlservertip/1701/how-to-start-and-stop-sql-server-services-using-smo-and-wmi/
			try
			{
				ManagedComputer mc = new ManagedComputer(Environment.MachineName);
				foreach (Service svc in mc.Services)
				{
					try
					{
						// The service is matched by display name "SQL Server (NAME)", where NAME
						// is the part after the backslash in "(local)\NAME". A name with no
						// backslash makes Split return one element, so [1] throws and the catch
						// below skips this service.
						if (svc.DisplayName.Trim().ToUpper() == ("SQL Server (" + sqlServerInstanceName.Split('\\')[1] + ")").Trim().ToUpper() && svc.State == Microsoft.SqlServer.Management.Smo.SqlSmoState.Existing)
						{
							foundSqlInstanceService = true;
							if (svc.ServiceState == Microsoft.SqlServer.Management.Smo.Wmi.ServiceState.Running)
							{
								WriteSuccess("\tFound " + svc.DisplayName + " with WMI - State: " + svc.ServiceState.ToString());
							}
							else
							{
								WriteError("\tFound " + svc.DisplayName + " with WMI - State: " + svc.ServiceState.ToString());
							}

							if (svc.StartMode == Microsoft.SqlServer.Management.Smo.Wmi.ServiceStartMode.Disabled)
							{
								WriteError("\t" + svc.DisplayName + " has startup type set Disabled.");
								WriteError("\tIt is recommended that the Startup Type be Automatic.");
								WriteError("\tService's Startup Types can only be changed manually by an Administrator.");
								WriteError("\tPlease go to Control Panel > Administrative Tools > Services.");
								WriteError("\tFind " + svc.DisplayName + " under the name column.");
								WriteError("\tRight-Click " + svc.DisplayName + " and select Properties.");
								WriteError("\tIn the Properties window:");
								WriteError("\t\t1.Change Startup Type to Automatic.");
								WriteError("\t\t2.Click Apply.");
								WriteError("\t\t3.Click Start.");
								WriteError("\t\t4.Click OK.");
							}

							if (svc.StartMode == Microsoft.SqlServer.Management.Smo.Wmi.ServiceStartMode.Manual)
							{
								WriteError("\t" + svc.DisplayName + " has startup type set to Manual.");
								WriteError("\tIt is recommended that the Startup Type be Automatic.");
								WriteError("\tService's Startup Types can only be changed manually by an Administrator.");
								WriteError("\tPlease go to Control Panel > Administrative Tools > Services.");
								WriteError("\tFind " + svc.DisplayName + " under the name column.");
								WriteError("\tRight-Click " + svc.DisplayName + " and select Properties.");
								WriteError("\tIn the Properties window:");
								WriteError("\t\t1.Change Startup Type to Automatic.");
								WriteError("\t\t2.Click Apply.");
								WriteError("\t\t3.Click Start.");
								WriteError("\t\t4.Click OK.");
							}

							// This records whether the service is already running. If it is not,
							// the WMI start path below is tried next.
							sqlInstanceRunning = (svc.ServiceState == Microsoft.SqlServer.Management.Smo.Wmi.ServiceState.Running);
							if (!sqlInstanceRunning)
							{
								if (StartWMIServiceIfNeeded(svc) == Microsoft.SqlServer.Management.Smo.Wmi.ServiceState.Running)
								{
									sqlInstanceRunning = true;
								}
							}
						}
						else if (svc.DisplayName.Trim().ToUpper() == ("SQL Server Browser").Trim().ToUpper()
							&& svc.State == Microsoft.SqlServer.Management.Smo.SqlSmoState.Existing) //make sure we ignore Analysis Services and don't ignore SQL Server Browser
						{
							foundSqlBrowserService = true;
							// A disabled Browser service cannot be started here, so it is only
							// reported. sqlBrowserRunning keeps whatever value it had.
							if (svc.StartMode == Microsoft.SqlServer.Management.Smo.Wmi.ServiceStartMode.Disabled)
							{
								Console.WriteLine("\tSQL Browser has setup type set to Disabled");
								Console.WriteLine("\tIgnoring SQL Browser.");
							}
							else
							{
								if (svc.ServiceState == Microsoft.SqlServer.Management.Smo.Wmi.ServiceState.Running)
								{
									WriteSuccess("\tFound " + svc.DisplayName + " with WMI - State: " + svc.ServiceState.ToString());
								}
								else
								{
									WriteError("\tFound " + svc.DisplayName + " with WMI - State: " + svc.ServiceState.ToString());
								}
								sqlBrowserRunning = (svc.ServiceState == Microsoft.SqlServer.Management.Smo.Wmi.ServiceState.Running);
								if (!sqlBrowserRunning)
								{
									if (StartWMIServiceIfNeeded(svc) == Microsoft.SqlServer.Management.Smo.Wmi.ServiceState.Running)
									{
										sqlBrowserRunning = true;
									}
								}
							}
						}
					}
					catch (Exception e1)
					{
						string serviceName = "Unknown Service";
						// Reading DisplayName may itself throw, since it may be the property that
						// failed above. In that case the placeholder name is used instead.
						try
						{
							serviceName = svc.DisplayName;
						}
						catch { } //intentionly ignore exceptions during error reporting
						WriteError("\tError occured gathering information for service " + serviceName);
						WriteError("\tError: " + e1.Message);
						Console.WriteLine();
					}
				}
			}
			catch (Exception e2)
			{
				WriteError("\tError occured gathering information for computer " + Environment.MachineName + " using WMI.");
				WriteError("\tError: " + e2.Message);
				Console.WriteLine();
			}

			//if sql instance service wasn't found or started with WMI, try finding it with the service controller
			if (!foundSqlInstanceService || !sqlInstanceRunning)
			{
				try
				{
					ServiceController[] scServices;
					scServices = ServiceController.GetServices(Environment.MachineName);
					foreach (ServiceController svc in scServices)
					{
						try
						{
							// This fallback matches on the display name or on the service name
							// "MSSQL$NAME", so it can still find a named instance whose display
							// name differs. The same one-backslash rule as the WMI pass applies:
							// without it, indexing [1] throws and only that service is skipped.
							if (svc.DisplayName.Trim().ToUpper() == ("SQL Server (" + sqlServerInstanceName.Split('\\')[1] + ")").Trim().ToUpper() || svc.ServiceName.Trim().ToUpper() == ("MSSQL$" + sqlServerInstanceName.Split('\\')[1]).Trim().ToUpper())
							{
								foundSqlInstanceService = true;
								if (svc.Status == ServiceControllerStatus.Running)
								{
									WriteSuccess("\tFound " + svc.DisplayName + " with Service Control - Status: " + svc.Status.ToString());
								}
								else
								{
									WriteError("\tFound " + svc.DisplayName + " with Service Control - Status: " + svc.Status.ToString());
								}
								sqlInstanceRunning = (svc.Status == System.ServiceProcess.ServiceControllerStatus.Running);
								if (!sqlInstanceRunning)
								{
									if (StartServiceProcessIfNeeded(svc) == System.ServiceProcess.ServiceControllerStatus.Running)
									{
										sqlInstanceRunning = true;
									}
								}
							}
							else if (svc.DisplayName.Trim().ToUpper() == ("SQL Server Browser").Trim().ToUpper() || svc.ServiceName.Trim().ToUpper() == ("SQLBrowser").Trim().ToUpper())
							{
								foundSqlBrowserService = true;
								if (svc.Status == ServiceControllerStatus.Running)
								{
									WriteSuccess("\tFound " + svc.DisplayName + " with Service Control - Status: " + svc.Status.ToString());
								}
								else
								{
									WriteError("\tFound " + svc.DisplayName + " with Service Control - Status: " + svc.Status.ToString());
								}
								sqlBrowserRunning = (svc.Status == System.ServiceProcess.ServiceControllerStatus.Running);
								if (!sqlBrowserRunning)
								{
									if (StartServiceProcessIfNeeded(svc) == System.ServiceProcess.ServiceControllerStatus.Running)
									{
										sqlBrowserRunning = true;
									}
								}
							}
						}
						catch (Exception e3)
						{
							string serviceName = "Unknown Service";
							try
							{
								serviceName = svc.DisplayName;
							}
							catch { } //intentionly ignore exceptions during error reporting
							WriteError("\tError occured gathering information for service " + serviceName);
							WriteError("\tError: " + e3.Message);
						}
					}
				}
				catch (Exception e4)
				{
					WriteError("\tError occured gathering service information for computer " + Environment.MachineName + " using the Service Controller.");
					WriteError("\tError: " + e4.Message);
				}
			}
		}

		/// <summary>
		/// Waits for the user to input a yes or no response
		/// </summary>
		/// <returns>true if the user answered yes</returns>
		private static bool GetYesNo()
		{
			// Read a single character.
			ConsoleKeyInfo cki = Console.ReadKey();
			Console.WriteLine();

			// Loop until Y or N are selected
			while ((cki.Key != ConsoleKey.Y && cki.Key != ConsoleKey.N))
			{
				Console.Write("Type 'Y' for Yes or 'N' for No: ");
				cki = Console.ReadKey();
				Console.WriteLine();
			}
			return cki.Key == ConsoleKey.Y ? true : false;
		}

		/// <summary>
		/// Starts up a service if its stopped,paused or pending using WMI management toolset
		/// </summary>
		/// <returns>new service status</returns>
		private static ServiceState StartWMIServiceIfNeeded(Service svc)
		{
			// The checks run in order, so one call can move a service through several states. For
			// example, StopPending waits until Stopped, then the Stopped branch starts it and
			// waits until Running. Each wait is capped at 30 seconds, so one call can take about
			// 30 s × 3.
			if (svc.ServiceState == ServiceState.StopPending)
			{
				Console.WriteLine("\t\tService," + svc.DisplayName + " is being stopped.");
				Console.WriteLine("\t\tWaiting 30 seconds " + svc.DisplayName + " to stop.");
				WaitForServiceState(svc, ServiceState.Stopped, new TimeSpan(0, 0, 30));
			}

			if (svc.ServiceState == ServiceState.Stopped)
			{
				Console.WriteLine("\t\t" + svc.DisplayName + " is stopped.");
				Console.WriteLine("\t\tStarting " + svc.DisplayName + ".");
				// Start returns before the service is actually running. The wait below refreshes
				// the state and polls until the service reaches Running or 30 seconds pass.
				svc.Start();
				Console.WriteLine("\t\tWaiting 30 seconds for " + svc.DisplayName + " to start.");
				WaitForServiceState(svc, ServiceState.Running, new TimeSpan(0, 0, 30));
			}

			if (svc.ServiceState == ServiceState.PausePending)
			{
				Console.WriteLine("\t\t" + svc.DisplayName + " is being paused.");
				Console.WriteLine("\t\tWaiting 30 seconds for " + svc.DisplayName + " to pause.");
				WaitForServiceState(svc, ServiceState.Paused, new TimeSpan(0, 0, 30));
			}

			if (svc.ServiceState == ServiceState.Paused)
			{
				Console.WriteLine("\t\t" + svc.DisplayName + " is paused.");
				Console.WriteLine("\t\tResuming " + svc.DisplayName + ".");
				svc.Resume();
				Console.WriteLine("\t\tWaiting 30 seconds for " + svc.DisplayName + " to start.");
				WaitForServiceState(svc, ServiceState.Running, new TimeSpan(0, 0, 30));
			}

			if (svc.ServiceState == ServiceState.StartPending)
			{
				Console.WriteLine("\t\t" + svc.DisplayName + " is being started.");
				Console.WriteLine("\t\tWaiting 30 seconds for " + svc.DisplayName + " to start.");
				WaitForServiceState(svc, ServiceState.Running, new TimeSpan(0, 0, 30));
			}

			if (svc.ServiceState == ServiceState.Running)
			{
				WriteSuccess("\t\tService " + svc.DisplayName + " is running.");
			}
			else
			{
				WriteError("\t\tCould not start " + svc.DisplayName + ".\n\t\tAre you an administrator for this computer?");
			}
			// The result is the last refreshed state, which can still be a pending or stopped
			// state if a wait timed out.
			return svc.ServiceState;
		}

		/// <summary>
		/// Waits for a Service to get into a specified state
		/// </summary>
		/// <param name="svc">the WMI Service (should have been updated recently to get accurate readings)</param>
		/// <param name="serviceStateToWaitFor">the ServiceState to wait for</param>
		/// <param name="waitTime">the amount of time to wait for the service</param>
		/// <returns>the original waitTime (not extended or shortened)</returns>
		private static TimeSpan WaitForServiceState(Service svc, ServiceState serviceStateToWaitFor, TimeSpan waitTime)
		{
			Stopwatch sw = Stopwatch.StartNew();
			// The state is re-read only through svc.Refresh(). Without that call, the loop would
			// see a cached value and would always run for the full waitTime.
			while (svc.ServiceState != serviceStateToWaitFor && sw.Elapsed < waitTime)
			{
				// The timer display uses the seconds field plus milliseconds mod 1000, without
				// zero padding. For example, 2.045 s prints as "2.45".
				string elapsedMessage = "\t\t\tElapsed Time: " + sw.Elapsed.Seconds + "." + (sw.ElapsedMilliseconds % 1000);
				System.Console.CursorLeft = 0;
				System.Console.Write(elapsedMessage);
				Thread.Sleep(500);
				svc.Refresh();
			}
			Console.WriteLine();
			// The caller must re-read the service state after this returns, because the returned
			// value is always the input waitTime and never reports whether the target state was
			// reached.
			return waitTime;
		}

		/// <summary>
		/// Waits for a service to get into a specified state
		/// </summary>
		/// <param name="svc">the ServiceController service (may need refreshed)</param>
		/// <param name="serviceStatusToWaitFor">the ServiceControllerStatus to wait for</param>
		/// <param name="waitTime">the amount of time to wait for the service</param>
		/// <returns>the original waitTime (not extended or shortened)</returns>
		private static TimeSpan WaitForServiceStatus(ServiceController svc, ServiceControllerStatus serviceStatusToWaitFor, TimeSpan waitTime)
		{
			Stopwatch sw = Stopwatch.StartNew();
			// ServiceController caches Status until Refresh is called, so the Refresh inside the
			// loop is what lets the loop end early.
			while (svc.Status != serviceStatusToWaitFor && sw.Elapsed < waitTime)
			{
				string elapsedMessage = "\t\t\tElapsed Time: " + sw.Elapsed.Seconds + "." + (sw.ElapsedMilliseconds % 1000);
				System.Console.CursorLeft = 0;
				System.Console.Write(elapsedMessage);
				Thread.Sleep(500);
				svc.Refresh();
			}
			Console.WriteLine();
			return waitTime;
		}

		/// <summary>
		/// Starts up a service if its stopped,paused or pending using the service controller management toolset
		/// </summary>
		/// <returns>new service status</returns>
		private static ServiceControllerStatus StartServiceProcessIfNeeded(ServiceController svc)
		{
			if (svc.Status == ServiceControllerStatus.StopPending)
			{
				Console.WriteLine("\t\tService," + svc.DisplayName + " is being stopped.");
				Console.WriteLine("\t\tWaiting 30 seconds for " + svc.DisplayName + " to stop.");
				WaitForServiceStatus(svc, ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 30));
			}

			if (svc.Status == ServiceControllerStatus.Stopped)
			{
				Console.WriteLine("\t\t" + svc.DisplayName + " is stopped.");
				Console.WriteLine("\t\tStarting " + svc.DisplayName + ".");
				svc.Start();
				Console.WriteLine("\t\tWaiting 30 seconds for " + svc.DisplayName + " to start.");
				WaitForServiceStatus(svc, ServiceControllerStatus.Running, new TimeSpan(0, 0, 30));
			}

			if (svc.Status == ServiceControllerStatus.PausePending)
			{
				Console.WriteLine("\t\t" + svc.DisplayName + " is being paused.");
				Console.WriteLine("\t\tWaiting 30 seconds for " + svc.DisplayName + " to pause.");
				WaitForServiceStatus(svc, ServiceControllerStatus.Paused, new TimeSpan(0, 0, 30));
			}

			if (svc.Status == ServiceControllerStatus.Paused)
			{
				Console.WriteLine("\t\t" + svc.DisplayName + " is paused.");
				Console.WriteLine("\t\tResuming " + svc.DisplayName + ".");
				// ServiceController resumes a paused service through Continue, which is the
				// counterpart of Resume in the WMI version.
				svc.Continue();
				Console.WriteLine("\t\tWaiting 30 seconds for " + svc.DisplayName + " to start.");
				WaitForServiceStatus(svc, ServiceControllerStatus.Running, new TimeSpan(0, 0, 30));
			}

			if (svc.Status == ServiceControllerStatus.StartPending)
			{
				Console.WriteLine("\t\t" + svc.DisplayName + " is being started.");
				Console.WriteLine("\t\tWaiting 30 seconds for " + svc.DisplayName + " to start.");
				WaitForServiceStatus(svc, ServiceControllerStatus.Running, new TimeSpan(0, 0, 30));
			}

			if (svc.Status == ServiceControllerStatus.Running)
			{
				WriteSuccess("\t\tService " + svc.DisplayName + " is running.");
			}
			else
			{
				WriteError("\t\tCould not start " + svc.DisplayName + ".\n\t\tAre you an administrator for this computer?");
			}
			return svc.Status;
		}

		/// <summary>
		/// Lists all the local SQL Server Instances
		/// </summary>
		/// <returns>list of SQL instance names</returns>
		public static List<string> ListLocalSqlInstances()
		{
			List<string> instanceNames = new List<string>();

			//WIndows Registry approach
			try
			{
				Console.WriteLine("Searching for Local SQL Server Instances in Windows Registry...");
				using (RegistryKey baseKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Microsoft SQL Server\", false))
				{
					if (baseKey != null)
					{
						string[] subKeys = baseKey.GetSubKeyNames();
						foreach (string subKey in subKeys)
						{
							// Only subkeys whose names start with "MSSQL" are considered. A subkey
							// counts as an instance only if it also has a Setup subkey. The
							// instance name is read from the key's default value.
							if (subKey.StartsWith("MSSQL"))
							{
								using (RegistryKey key = baseKey.OpenSubKey(subKey.ToString(), false))
								using (RegistryKey subKeySetup = baseKey.OpenSubKey(subKey.ToString() + "\\Setup\\", false))
								{
									//use subKeySetup otherwise you have to use MSSQL.#, which is ugly
									if (subKeySetup != null)
									{
										var instanceName = key.GetValue(string.Empty) as string;
										if (instanceName != null)
										{
											Console.WriteLine("\tFound instance named " + instanceName + " in Windows Registry.");
											// Every name is stored as "(local)\NAME" so callers
											// can split on the backslash and take part [1] as the
											// instance name.
											instanceNames.Add(String.Format(@"{0}\{1}", "(local)", instanceName));
										}
									}
								}
							}
						}
					}
				}
			}
			catch (Exception e5)
			{
				WriteError("\tCould not use Windows Registry to list instances.");
				WriteError("\tError: " + e5.Message);
			}

			//if we found instances that exist, that should be enough info for installation
			if (instanceNames.Count > 0)
			{
				return instanceNames;
			}

			//Attempt to detect instance from SQL Browser
			//WARNING: this uses SQL Browser and will fail is SQL Browser is not running (but system may work with that arrangement)
			try
			{
				string instanceName;

				Console.WriteLine("Searching for Local SQL Server Instances with SQL Browser...");
				int instanceCount = 0;
				int attemptCount = 0;

				DataTable table = new DataTable();
				//this make take a while, so try a few times
				while (instanceCount == 0 && attemptCount < 3)
				{
					//try to find SQL Instances on this computer using the SQL Browser Service
					table = Microsoft.SqlServer.Management.Smo.SmoApplication.EnumAvailableSqlServers(true);
					instanceCount = table.Rows.Count;
					attemptCount++;

					Console.WriteLine("\tFound " + instanceCount + " instance" + (instanceCount == 1 ? "" : "s") + " on attempt " + attemptCount + " with SQL Browser.");
					foreach (DataRow svr in table.Rows)
					{
						instanceName = svr["Instance"] as string;
						if (instanceName != null && instanceName.Trim().Length > 0)
						{
							Console.WriteLine("\tFound instance named " + instanceName + " with SQL Browser.");
							instanceNames.Add(String.Format(@"{0}\{1}", "(local)", instanceName));
						}
					}
				}
			}
			catch (Exception e5)
			{
				WriteError("\tCould not use SQL Browser to list instances.");
				WriteError("\tError: " + e5.Message);
			}

			//Use WMI to detect SQL instances
			{
				try
				{
					string instanceName;
					//try to search for SQL Instances using WMI
					Console.WriteLine("Searching for Local SQL Server Instances with WMI...");
					ManagedComputer mc = new ManagedComputer(Environment.MachineName);
					// The WMI search always runs after the Browser search and adds to the same
					// list. An instance found by both can appear twice.
					foreach (ServerInstance si in mc.ServerInstances)
					{
						if (si.State == Microsoft.SqlServer.Management.Smo.SqlSmoState.Existing)
						{
							instanceName = si.Name;
							Console.WriteLine("\tFound instance named " + instanceName + " with WMI.");
							instanceNames.Add(String.Format(@"{0}\{1}", "(local)", instanceName));
						}
					}
				}
				catch (Exception e4)
				{
					WriteError("\tCould not use the Window Management Instruments to list instances.");
					WriteError("\tError: " + e4.Message);
					Console.WriteLine();
				}
				return instanceNames;
			}
		}

		/// <summary>
		/// Parse the command line arguments into human readable variables
		/// </summary>
		/// <param name="args">raw incoming command line arguments</param>
		/// <param name="sqlServerFullName">
		/// guessed sql server full name or "(local)\SQLEXPRESS" if no arguments are passed
		/// otherwise the first parameter or "(local)\SQLEXPRESS" if the first arguments is empty
		/// </param>
		/// <param name="sqlServerMachineName">
		/// guessed sql server machine name or "(local)" if no arguments are passed 
		/// the sql server machine name from the first argument, or "(local)" if the first argument is empty
		/// </param>
		/// <param name="sqlServerInstanceName">
		/// guessed sql server instance name or "SQLEXPRESS" if no arguments are passed
		/// sql server instance name from the first argument, or "SQLEXPRESS" if the first argument is empty
		/// </param>
		/// <param name="sqlWinLogin">
		/// The second argument or "{UserDomainName}\{UserName}" of the current user if there is no second argument
		/// </param>
		/// <param name="showingWindow">
		/// "true" if this program should stay open until the close message has displayed
		/// "false" only if the program should close itself
		/// </param>
		private static void ParseArguments(string[] args,
			out string sqlServerFullName,
			out string sqlServerMachineName,
			out string sqlServerInstanceName,
			out string sqlWinLogin,
			out bool showingWindow)
		{
			// Original or default data
			if (args.Length < 1)
			{
				sqlServerFullName = "(local)\\SQLEXPRESS";
			}
			else
			{
				sqlServerFullName = args[0];
			}

			// Separate machine name and instance name
			string[] ssnSplit = sqlServerFullName.Split('\\');
			//the machine name is the first part of the full name, if none hardcode a machine name
			if (ssnSplit.Length < 1)
			{
				sqlServerMachineName = "(local)";
			}
			else
			{
				sqlServerMachineName = ssnSplit[0];
				// Exact machine-name matches become "(local)". The comparison is case-sensitive,
				// so a match that differs only in case keeps the typed name.
				if (sqlServerMachineName == System.Environment.MachineName) //we normalize to "(local)", because SQL wants the local instance set to that.
				{
					sqlServerMachineName = "(local)";
				}
			}

			//the instance name is the second part of the full name, if none hardcode an instance name
			if (ssnSplit.Length < 2)
			{
				sqlServerInstanceName = "SQLEXPRESS";
			}
			else
			{
				// The instance name is upper-cased. A full name with extra backslashes keeps only
				// its first two parts.
				sqlServerInstanceName = ssnSplit[1].ToUpper();
			}

			// Put the machine name and instance name back together.
			sqlServerFullName = string.Format(@"{0}\{1}", sqlServerMachineName, sqlServerInstanceName);

			// Original or default data
			if (args.Length < 2)
			{
				sqlWinLogin = System.Environment.UserDomainName + "\\" + System.Environment.UserName;
			}
			else
			{
				sqlWinLogin = args[1];
			}

			//the third argument decides whether the window is shown, if none default to showing it
			if (args.Length < 3)
			{
				showingWindow = true;
			}
			else
			{
				// TryParse accepts "true" or "false" in any case, with surrounding spaces. Any
				// other value falls back to showing the countdown.
				if (!Boolean.TryParse(args[2], out showingWindow))
				{
					showingWindow = true;
				}
			}
		}
	}
}
