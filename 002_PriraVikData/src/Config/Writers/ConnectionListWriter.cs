/*
 * Writes a list of Database.Connection objects to a stream in the ConfigUtils line format. The
 * output is the header "ConnectionListWriter"/"1.0", a Count line, then for each connection an
 * Index line followed by eight property lines indented one tab. Disposing the writer flushes the
 * output and closes the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PriraVik.Data.Config.Writers
{
    public class ConnectionListWriter : IInstanceWriter<List<Database.Connection>>, IInstanceWriter
    {
        public void Write(List<Database.Connection> instance, Stream stream)
        {
            using (StreamWriter writer = new StreamWriter(stream))
            {
                Write_1_0(writer, instance);
            }
        }

        private void Write_1_0(StreamWriter writer, List<Database.Connection> instance)
        {
            ConfigUtils.WriteHeader(writer, "ConnectionListWriter", "1.0");
            ConfigUtils.WriteLine(writer, 0, "Count", instance.Count);
            for (int i = 0; i < instance.Count; i++)
            {
                // The Index line comes before each connection's fields, so a reader has to consume
                // it before the eight property lines.
                ConfigUtils.WriteLine(writer, 0, "Index", i);
                WriteConnection_1_0(writer, instance[i]);
            }
        }

        private void WriteConnection_1_0(StreamWriter writer, Database.Connection instance)
        {
            // Each value is written through whichever ConfigUtils.WriteLine overload matches its
            // type.
            ConfigUtils.WriteLine(writer, 1, "AuthMethod", instance.AuthMethod);
            ConfigUtils.WriteLine(writer, 1, "Database", instance.Database);
            ConfigUtils.WriteLine(writer, 1, "DefaultConnection", instance.DefaultConnection);
            ConfigUtils.WriteLine(writer, 1, "FriendlyName", instance.FriendlyName);
            ConfigUtils.WriteLine(writer, 1, "Password", instance.Password);
            ConfigUtils.WriteLine(writer, 1, "Port", instance.Port);
            ConfigUtils.WriteLine(writer, 1, "Server", instance.Server);
            ConfigUtils.WriteLine(writer, 1, "Username", instance.Username);
        }
    }
}
