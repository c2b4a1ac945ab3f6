using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PriraVik.Data.Database;

namespace DbUpdate
{
    public static class Program
    {
        public static List<Connection> Connections { get; set; }

        /// <summary>
        /// Loads the registered connections through the Flat File Tool's connection-only
        /// persistence manager, which Start also saves them through.
        /// </summary>
        [STAThread]
        static void Main()
        {
            PriraVik.FlatFileTool.Program.SetupPersistenceManagerForConnections();
            Connections = PriraVik.FlatFileTool.Program.LoadConnections();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Start());
        }
    }
}
