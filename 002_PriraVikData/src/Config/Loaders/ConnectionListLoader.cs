/*
 * Fills a list of database connections from a seekable stream in one of two layouts. Load reads
 * the first line: if it contains the FILE_TYPE marker, the stream is rewound and read as a
 * versioned header, then a count, then that many connection records. Otherwise the stream is
 * rewound and binary-deserialized. If that attempt throws, the whole stream is decrypted and
 * deserialized again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PriraVik.Data.Database;
using System.IO;

namespace PriraVik.Data.Config.Loaders
{
	public class ConnectionListLoader : IInstanceLoader<List<Connection>>
	{
		#region ENCRYPTION CONSTANTS

		/// <summary>
		/// Password, salt, hash name and iteration count feed PasswordDeriveBytes in Decrypt; they
		/// must equal the ones used to encrypt the data, or decryption fails or yields garbage.
		/// </summary>
		private const string PASS = "PASSWORD_PLACEHOLDER";
		private const string SALT = "SALT_PLACEHOLDER";
		private const string HASH = "SHA1";
		private const int ITERATIONS = 2;
		/// <summary>
		/// Serves as the CBC initialization vector, so its ASCII bytes must number 16, Rijndael's
		/// default block size.
		/// </summary>
		private const string VECTOR = "IV_PLACEHOLDER16";
		/// <summary>
		/// SIZE / 8 = 16, the byte count requested for a 128-bit key.
		/// </summary>
		private const int SIZE = 128;

		#endregion

		public void Load(ref List<Connection> instance, Stream stream)
		{
			using (StreamReader reader = new StreamReader(stream))
			{
				string first_line = reader.ReadLine();
				// An empty stream gives null here and leaves instance untouched.
				if (first_line == null) return;

				if (first_line.Contains("FILE_TYPE"))
				{
					// The reader has buffered past the first line, so the buffer is dropped before
					// rewinding; otherwise ReadHeader would resume from stale buffered text.
					reader.DiscardBufferedData();
					reader.BaseStream.Position = 0;
					string fileType;
					string version;
					ConfigUtils.ReadHeader(reader, out fileType, out version);

					// Any version other than 1.0 returns with instance unchanged.
					if (version == "1.0") Load_1_0(reader, ref instance);
				}
				else
				{
					reader.BaseStream.Position = 0;
					Load_Legacy(reader, ref instance);
				}
			}
		}

		private void Load_1_0(StreamReader reader, ref List<Connection> instance)
		{
			int count = ConfigUtils.ReadLine<int>(reader, "Count");
			// Instance must be non-null and hold no more than count items, since a Capacity below
			// Count throws.
			instance.Capacity = count;

			for (int i = 0; i < count; i++)
			{
				int index = ConfigUtils.ReadLine<int>(reader, "Index");
				Connection conn = new Connection();
				LoadConnection_1_0(reader, ref conn);
				instance.Add(conn);
			}
		}

		private void LoadConnection_1_0(StreamReader reader, ref Connection conn)
		{
			conn.AuthMethod = ConfigUtils.ReadLine<AuthMethod>(reader, "AuthMethod");
			conn.Database = ConfigUtils.ReadLine(reader, "Database");
			conn.DefaultConnection = ConfigUtils.ReadLine<bool>(reader, "DefaultConnection");
			conn.FriendlyName = ConfigUtils.ReadLine(reader, "FriendlyName");
			conn.Password = ConfigUtils.ReadLine(reader, "Password");
			conn.Port = ConfigUtils.ReadLine<int>(reader, "Port");
			conn.Server = ConfigUtils.ReadLine(reader, "Server");
			conn.Username = ConfigUtils.ReadLine(reader, "Username");
		}

		private void Load_Legacy(StreamReader reader, ref List<Connection> instance)
		{
			reader.DiscardBufferedData();
			reader.BaseStream.Position = 0;
			var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			formatter.Binder = new ConnectionBinder();

			try
			{
				// The binder limits which types may be created; the as-cast sets instance to null
				// if the stream holds another permitted object.
				instance = formatter.Deserialize(reader.BaseStream) as List<Connection>;
			}
			catch
			{
				reader.BaseStream.Position = 0;
				byte[] encrypted = new byte[reader.BaseStream.Length];
				reader.BaseStream.Read(encrypted, 0, encrypted.Length);
				byte[] bytes = Decrypt(encrypted);
				MemoryStream stream = new MemoryStream(bytes);
				instance = formatter.Deserialize(stream) as List<Connection>;
			}
		}

		/// <summary>
		/// Limits legacy deserialization to the connection list and types of the connection assembly.
		/// </summary>
		private sealed class ConnectionBinder : System.Runtime.Serialization.SerializationBinder
		{
			/// <summary>
			/// For List&lt;Connection&gt;, the serialized name is the List`1 name, then [[,
			/// Connection's full name and a comma before its assembly details, so the prefix
			/// matches; the comma stops a type whose name merely begins with that full name.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (typeName.StartsWith("System.Collections.Generic.List`1[[" + typeof(Connection).FullName + ",", StringComparison.Ordinal))
					return typeof(List<Connection>);
				System.Reflection.Assembly own = typeof(Connection).Assembly;
				// Only the simple assembly name is compared, so differing version or key details
				// in the stream still bind to the loaded assembly.
				if (new System.Reflection.AssemblyName(assemblyName).Name == own.GetName().Name)
				{
					Type type = own.GetType(typeName);
					if (type != null) return type;
				}
				throw new System.Runtime.Serialization.SerializationException("Unexpected type in connection file: " + typeName);
			}
		}

		/// <summary>
		/// Decrypts the connections. Returns the byte array in an unencrypted form.
		/// </summary>
		/// <param name="Bytes">The bytes to decrypt.</param>
		/// <returns></returns>
		private static byte[] Decrypt(byte[] Bytes)
		{
			byte[] initVectorBytes = Encoding.ASCII.GetBytes(VECTOR);
			byte[] saltValueBytes = Encoding.ASCII.GetBytes(SALT);

			System.Security.Cryptography.PasswordDeriveBytes passwordBytes =
				new System.Security.Cryptography.PasswordDeriveBytes(
					PASS, saltValueBytes, HASH, ITERATIONS);
			// The key comes from the constants via SHA1 over two iterations, truncated to 16
			// bytes.
			byte[] keyBytes = passwordBytes.GetBytes(SIZE / 8);

			System.Security.Cryptography.RijndaelManaged rManaged =
				new System.Security.Cryptography.RijndaelManaged();
			rManaged.Mode = System.Security.Cryptography.CipherMode.CBC;
			System.Security.Cryptography.ICryptoTransform dTransform =
				rManaged.CreateDecryptor(keyBytes, initVectorBytes);

			MemoryStream msDecrypted = new MemoryStream(Bytes);
			System.Security.Cryptography.CryptoStream csDecrypted =
				new System.Security.Cryptography.CryptoStream(msDecrypted,
					dTransform, System.Security.Cryptography.CryptoStreamMode.Read);
			// Removing padding leaves the plaintext no longer than the ciphertext, so a buffer of
			// the input length suffices; bytes past the plaintext stay zero.
			byte[] fromEncrypt = new byte[Bytes.Length];
			csDecrypted.Read(fromEncrypt, 0, fromEncrypt.Length);
			msDecrypted.Close();
			csDecrypted.Close();

			return fromEncrypt;
		}
	}
}
