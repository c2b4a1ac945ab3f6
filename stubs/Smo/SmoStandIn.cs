// Stand-in for SQL Server Management Objects (Microsoft.SqlServer.Management.Smo and .Smo.Wmi).
// The real package reads Windows services through WMI, which does not exist here. This one reports
// the SQL Server stand-in (stubs/SqlServer) as the services "SQL Server (<INSTANCE>)" and
// "SQL Server Browser": installed when its program is found (SQLSTANDIN_DLL), Running when its TCP
// port (SQLSTANDIN_PORT, default 1433) or its SSRP port (UDP 1434) answers on 127.0.0.1.
// Start() launches it with `dotnet SQLSTANDIN_DLL --port .. --instance .. --data SQLSTANDIN_DATA`.
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Microsoft.SqlServer.Management.Smo
{
    public enum SqlSmoState { Existing, Creating, Dropped, Pending, ToBeDropped }

    public static class SmoApplication
    {
        /// <summary>Asks the SQL Browser (SSRP, UDP 1434 on this machine) for its instances.</summary>
        public static DataTable EnumAvailableSqlServers(bool localOnly)
        {
            // localOnly is ignored: unlike SMO, only the browser on this machine is asked, and
            // every row has IsLocal true.
            var table = new DataTable();
            foreach (var c in new[] { "Name", "Server", "Instance", "IsClustered", "Version" }) table.Columns.Add(c);
            table.Columns.Add("IsLocal", typeof(bool));
            string reply = Wmi.StandIn.QueryBrowser(new byte[] { 0x03 });
            if (reply == null) return table;
            foreach (string entry in reply.Split(new[] { ";;" }, StringSplitOptions.RemoveEmptyEntries))
            {
                var f = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                string[] parts = entry.Split(';');
                for (int i = 0; i + 1 < parts.Length; i += 2) f[parts[i]] = parts[i + 1];
                if (!f.ContainsKey("ServerName")) continue;
                string instance = f.ContainsKey("InstanceName") ? f["InstanceName"] : "";
                table.Rows.Add(f["ServerName"] + "\\" + instance, f["ServerName"], instance, f.ContainsKey("IsClustered") ? f["IsClustered"] : "No", f.ContainsKey("Version") ? f["Version"] : "", true);
            }
            return table;
        }
    }
}

namespace Microsoft.SqlServer.Management.Smo.Wmi
{
    public enum ServiceState { Unknown, Stopped, StartPending, StopPending, Running, ContinuePending, PausePending, Paused }
    public enum ServiceStartMode { Boot, System, Auto, Manual, Disabled }

    internal static class StandIn
    {
        internal static string Dll => Environment.GetEnvironmentVariable("SQLSTANDIN_DLL");
        internal static int Port => int.TryParse(Environment.GetEnvironmentVariable("SQLSTANDIN_PORT"), out int p) ? p : 1433;
        internal static string Instance => Environment.GetEnvironmentVariable("SQLSTANDIN_INSTANCE") ?? "SQLEXPRESS";
        internal static bool Installed => Dll != null && File.Exists(Dll);

        internal static bool TcpAnswers()
        {
            try { using (var c = new TcpClient()) return c.ConnectAsync(IPAddress.Loopback, Port).Wait(1000) && c.Connected; }
            catch { return false; }
        }

        /// <summary>Sends an SSRP request to 127.0.0.1:1434 and returns the reply's text, or null.</summary>
        internal static string QueryBrowser(byte[] request)
        {
            try
            {
                using (var udp = new UdpClient())
                {
                    udp.Client.ReceiveTimeout = 1000;
                    udp.Send(request, request.Length, new IPEndPoint(IPAddress.Loopback, 1434));
                    IPEndPoint from = null;
                    byte[] reply = udp.Receive(ref from);
                    return reply.Length > 3 && reply[0] == 0x05 ? Encoding.ASCII.GetString(reply, 3, reply.Length - 3) : null;
                }
            }
            catch { return null; }
        }

        internal static void Start()
        {
            string data = Environment.GetEnvironmentVariable("SQLSTANDIN_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SqlServerStandIn");
            var psi = new ProcessStartInfo("dotnet", $"\"{Dll}\" --port {Port} --instance {Instance} --data \"{data}\"") { UseShellExecute = false, CreateNoWindow = true, RedirectStandardOutput = true, RedirectStandardError = true };
            Process.Start(psi);
        }
    }

    public class ManagedComputer
    {
        /// <summary>
        /// machineName is ignored, so the services are always this machine's, where SMO would
        /// connect to WMI on the named computer.
        /// </summary>
        public ManagedComputer(string machineName) { }

        public ServiceCollection Services
        {
            get
            {
                var list = new ServiceCollection();
                if (StandIn.Installed)
                {
                    list.Add(new Service("SQL Server (" + StandIn.Instance + ")", StandIn.TcpAnswers));
                    list.Add(new Service("SQL Server Browser", () => StandIn.QueryBrowser(new byte[] { 0x03 }) != null));
                }
                return list;
            }
        }

        public ServerInstanceCollection ServerInstances
        {
            get
            {
                var list = new ServerInstanceCollection();
                if (StandIn.Installed) list.Add(new ServerInstance { Name = StandIn.Instance });
                return list;
            }
        }
    }

    public class ServiceCollection : List<Service> { }
    public class ServerInstanceCollection : List<ServerInstance> { }

    public class ServerInstance
    {
        public string Name { get; internal set; }
        public SqlSmoState State => SqlSmoState.Existing;
    }

    public class Service
    {
        private readonly Func<bool> answers;
        private bool starting;

        internal Service(string displayName, Func<bool> answers)
        {
            DisplayName = displayName;
            this.answers = answers;
            Refresh();
        }

        public string DisplayName { get; }
        public SqlSmoState State => SqlSmoState.Existing;
        /// <summary>
        /// StartMode is fixed at Manual and State at Existing, whatever the program does.
        /// </summary>
        public ServiceStartMode StartMode => ServiceStartMode.Manual;
        public ServiceState ServiceState { get; private set; }

        /// <summary>Starts the stand-in program (it serves both the instance and the browser).</summary>
        public void Start()
        {
            if (!answers()) StandIn.Start();
            starting = true;
            ServiceState = ServiceState.StartPending;
        }

        /// <summary>
        /// Resume just starts the program as Start does; this stub has no paused state to leave.
        /// </summary>
        public void Resume() => Start();

        public void Refresh()
        {
            bool running = answers();
            ServiceState = running ? ServiceState.Running : starting ? ServiceState.StartPending : ServiceState.Stopped;
            if (running) starting = false;
        }
    }
}
