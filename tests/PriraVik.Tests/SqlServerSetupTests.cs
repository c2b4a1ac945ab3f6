/*
 * Checks that Program lists a local instance named SETUPTEST and starts it when it is stopped.
 * UseInstance describes the instance through four SQLSTANDIN_ environment variables: name, library
 * path, port and a data folder. The test calls the public listing method, then invokes the private
 * StartSqlServicesIfNeeded by reflection and reads its results back from the argument array.
 * Afterwards it kills the server process on that port and restores the variables.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using ElevateSQL;
using Xunit;

namespace PriraVik.Tests
{
    /// <summary>003: finds the local instances and starts a stopped one, through the SMO stand-in.</summary>
    public class SqlServerSetupTests
    {
        /// <summary>
        /// The data folder is named after the port, so runs on different ports never share files.
        /// </summary>
        private static void UseInstance(string instance, string dll, int port)
        {
            Environment.SetEnvironmentVariable("SQLSTANDIN_INSTANCE", instance);
            Environment.SetEnvironmentVariable("SQLSTANDIN_DLL", dll);
            Environment.SetEnvironmentVariable("SQLSTANDIN_PORT", port.ToString());
            Environment.SetEnvironmentVariable("SQLSTANDIN_DATA", Path.Combine(Path.GetTempPath(), "setup-" + port));
        }

        private static string StandInDll()
        {
            // Reads the RepoRoot assembly metadata and searches stubs/SqlServer/bin recursively.
            // First throws if no match is found.
            string root = typeof(TestSql).Assembly.GetCustomAttributes(typeof(AssemblyMetadataAttribute), false)
                .Cast<AssemblyMetadataAttribute>().First(a => a.Key == "RepoRoot").Value;
            return Directory.GetFiles(Path.Combine(root, "stubs", "SqlServer", "bin"), "SqlServerStandIn.dll", SearchOption.AllDirectories).First();
        }

        [Fact]
        public void AStoppedInstanceIsFoundAndStarted()
        {
            // TestSql reads SQLSTANDIN_PORT lazily for its shared server, so the saved value is
            // put back for later tests.
            string saved = Environment.GetEnvironmentVariable("SQLSTANDIN_PORT");
            int port = TestSql.FreePort();
            UseInstance("SETUPTEST", StandInDll(), port);
            try
            {
                Assert.Contains(@"(local)\SETUPTEST", Program.ListLocalSqlInstances());

                // Reflection's Invoke writes out and ref values back into this array, which is why
                // args[0] and args[1] are read after the call.
                object[] args = { false, false, false, false, @"(local)\SETUPTEST" };
                typeof(Program).GetMethod("StartSqlServicesIfNeeded", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
                Assert.True((bool)args[0]);
                Assert.True((bool)args[1]);
            }
            finally
            {
                // pkill -f matches any command line containing "port N --instance", so only the
                // server for this test's port is stopped.
                Process.Start("pkill", "-f \"port " + port + " --instance\"").WaitForExit();
                // Null removes the instance and library variables; the port is then restored on
                // the next line.
                UseInstance(null, null, 0);
                Environment.SetEnvironmentVariable("SQLSTANDIN_PORT", saved);
            }
        }
    }
}
