using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using PriraVik.Data;
using PriraVik.Data.Database;
using PriraVik.Data.Import;
using Xunit;

namespace PriraVik.Tests
{
    /// <summary>
    /// The SQL Server stand-in (stubs/SqlServer) for the tests: the one on SQLSTANDIN_PORT when it
    /// answers (.ci/run starts it), else one started here on a free port.
    /// </summary>
    internal static class TestSql
    {
        public const string User = "sa", Password = "StandIn1!";
        private static readonly Lazy<int> port = new Lazy<int>(StartServer);
        public static int Port => port.Value;

        /// <summary>A new, empty database on the stand-in, not yet created.</summary>
        public static Connection NewConnection(string prefix = "t")
        {
            string name = prefix + "_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            return new Connection(name, "127.0.0.1", name, Port, AuthMethod.SQL, User, Password);
        }

        /// <summary>A new database brought to the current schema by the data library's own calls.</summary>
        public static Connection NewDatabase(string prefix = "t")
        {
            Connection conn = NewConnection(prefix);
            UpdateDatabase.CreateNewDatabase(conn);
            UpdateDatabase.BringToExpectedVersion(conn);
            return conn;
        }

        /// <summary>The path of a sample file of tests/data (a full path stays as it is).</summary>
        public static string Data(string file) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", file);

        /// <summary>A new database with the files imported through the factory.</summary>
        public static Connection Imported(params string[] files)
        {
            Connection conn = NewDatabase("imp");
            Import(new ConnectionISqlConnectionProviderAdapter(conn), files);
            return conn;
        }

        /// <summary>Imports the files into the database through the factory.</summary>
        public static ISqlConnectionProvider Import(ISqlConnectionProvider provider, params string[] files)
        {
            foreach (string file in files)
            {
                IImporter importer = new ImporterFactory().Build(Data(file), provider);
                var done = new ManualResetEventSlim();
                importer.OnImportComplete += (s, e) => done.Set();
                importer.OnImportException += (s, e) => done.Set();
                importer.BeginImport();
                Assert.True(done.Wait(TimeSpan.FromMinutes(2)), file);
                Assert.True(string.IsNullOrEmpty(importer.ExceptionMessage), importer.ExceptionMessage);
            }
            return provider;
        }

        /// <summary>A port nothing listens on.</summary>
        public static int FreePort()
        {
            var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int p = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return p;
        }

        private static bool Answers(int p)
        {
            try { using (var c = new TcpClient()) return c.ConnectAsync("127.0.0.1", p).Wait(1000) && c.Connected; }
            catch { return false; }
        }

        private static int StartServer()
        {
            if (int.TryParse(Environment.GetEnvironmentVariable("SQLSTANDIN_PORT"), out int p) && Answers(p)) return p;
            string dll = Environment.GetEnvironmentVariable("SQLSTANDIN_DLL");
            if (dll == null)
            {
                string root = typeof(TestSql).Assembly.GetCustomAttributes(typeof(AssemblyMetadataAttribute), false)
                    .Cast<AssemblyMetadataAttribute>().First(a => a.Key == "RepoRoot").Value;
                dll = Directory.GetFiles(Path.Combine(root, "stubs", "SqlServer", "bin"), "SqlServerStandIn.dll", SearchOption.AllDirectories).First();
            }
            p = FreePort();
            string data = Path.Combine(Path.GetTempPath(), "standin-tests-" + p);
            // A shell keeps the server while this test process lives and stops it after.
            int self = Process.GetCurrentProcess().Id;
            Process.Start(new ProcessStartInfo("sh", $"-c 'dotnet \"{dll}\" --port {p} --data \"{data}\" & s=$!; while kill -0 {self} 2>/dev/null; do sleep 1; done; kill $s'") { UseShellExecute = false });
            for (int i = 0; i < 300 && !Answers(p); i++) System.Threading.Thread.Sleep(100);
            return p;
        }
    }
}
