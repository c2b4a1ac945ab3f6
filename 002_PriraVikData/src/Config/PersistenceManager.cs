/*
 * Keeps per-type registries of writers and loaders, and uses them to save an object to a file or
 * fill one from a file. Either direction can pass the bytes through Rijndael in CBC mode, with a
 * key derived from fixed constants. Save finds the writer for the object's runtime type, creates
 * missing folders and copies any existing file to a .bak sibling. It then writes, restores that
 * copy if writing throws, and deletes the copy afterwards. Load finds the loader, does nothing if
 * the file is absent, and decrypts encrypted files fully into memory before calling the loader. A
 * type must be registered before it is saved or loaded.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PriraVik.Data.Config
{
	public class PersistenceManager
	{
		#region ENCRYPTION CONSTANTS

		/// <summary>
		/// Save and Load derive the key identically from these, so changing any of them makes
		/// earlier encrypted files unreadable.
		/// </summary>
		private const string PASS = "PASSWORD_PLACEHOLDER";
		private const string SALT = "SALT_PLACEHOLDER";
		private const string HASH = "SHA1";
		private const int ITERATIONS = 2;
		private const string VECTOR = "IV_PLACEHOLDER16";
		private const int SIZE = 128;

		#endregion

        #region CTOR

        public PersistenceManager()
		{
			RegisteredWriters = new Dictionary<Type, IInstanceWriter>();
			RegisteredLoaders = new Dictionary<Type, IInstanceLoader>();
		}

		#endregion

		#region PROPERTIES

		/// <summary>
		/// Entries are keyed by typeof(T) at registration but looked up by instance.GetType(), so
		/// an object whose runtime type differs, such as a subclass, finds no entry.
		/// </summary>
		private Dictionary<Type, IInstanceWriter> RegisteredWriters { get; set; }
		private Dictionary<Type, IInstanceLoader> RegisteredLoaders { get; set; }

		#endregion

		#region GENERIC METHODS

		public void Save<T>(T instance, string filePath)
		{
			Save(instance, filePath, false);
		}

		public void Save<T>(T instance, string filePath, bool encrypted)
		{
			IInstanceWriter<T> writer = GetWriter(instance);
			FileInfo outFile, backFile;
			GetFiles(filePath, out outFile, out backFile);
			// The backup is taken before the target is opened with FileMode.Create, which
			// truncates it; the finally block deletes the .bak whether the write succeeded or was
			// rolled back.
			bool backedUp = CreateBackupFile(outFile, backFile);
			// Try to write the file, but if we encounter an error, and a backup exists, restore the file
			try
			{
				// Write out the configuration file
				using (FileStream stream = outFile.Open(
					FileMode.Create, FileAccess.Write, FileShare.None))
				{
					if (!encrypted)
					{
                        writer.Write(instance, stream);
                    }
					else
					{
						// Encrypted
                        byte[] initVectorBytes = Encoding.ASCII.GetBytes(VECTOR);
                        byte[] saltValueBytes = Encoding.ASCII.GetBytes(SALT);

                        System.Security.Cryptography.PasswordDeriveBytes passwordBytes =
                            new System.Security.Cryptography.PasswordDeriveBytes(
                            PASS, saltValueBytes, HASH, ITERATIONS);
                        byte[] keyBytes = passwordBytes.GetBytes(SIZE / 8);

                        System.Security.Cryptography.RijndaelManaged rManaged =
                            new System.Security.Cryptography.RijndaelManaged();
                        rManaged.Mode = System.Security.Cryptography.CipherMode.CBC;
                        
                        // Flush does not emit the final padded block; disposing the CryptoStream
                        // does, so the ciphertext is complete only when this using block ends.
                        using (System.Security.Cryptography.CryptoStream cStream =
                            new System.Security.Cryptography.CryptoStream(stream,
                                rManaged.CreateEncryptor(keyBytes, initVectorBytes),
                                System.Security.Cryptography.CryptoStreamMode.Write))
                        {
                            writer.Write(instance, cStream);
                            cStream.Flush();
                        }
					}
				}
			}
			catch (Exception e)
			{
				// If we have a backup file, restore it. Then rethrow the exception.
				if (backedUp) backFile.CopyTo(outFile.FullName, true);
				throw e;
			}
			finally
			{
				// If the backup file exists, delete it.
				if (backFile.Exists) backFile.Delete();
			}
		}

		public IInstanceWriter<T> GetWriter<T>(T instance)
		{
			// A null instance fails here on GetType.
			Type t = instance.GetType();
			IInstanceWriter<T> writer = null;

			try
			{
				// The as-cast yields null when the stored writer does not implement
				// IInstanceWriter<T> for this call's T; that case throws below, like a missing
				// key.
				writer = RegisteredWriters[t] as IInstanceWriter<T>;
			}
			catch (ArgumentNullException e)
			{
				throw new UnregisteredWriterException(
					"PersistenceManager can not handle items with null type.", e);
			}
			catch (KeyNotFoundException e)
			{
				throw new UnregisteredWriterException(
					"No Writer registered for type: " + t.ToString(), e);
			}

			if (writer == null)
				throw new UnregisteredWriterException(
					"No Writer registered for type: " + t.ToString());

			return writer;
		}

		public void GetFiles(string filePath, out FileInfo writeFileInfo, out FileInfo backupFileInfo)
		{
			writeFileInfo = new FileInfo(filePath);
			CreateDirectory(writeFileInfo.Directory);
			// Example: settings/app.cfg gives settings/app.bak, and a path with no extension gets
			// .bak appended.
			backupFileInfo = new System.IO.FileInfo(
				Path.ChangeExtension(writeFileInfo.FullName, ".bak"));
		}

		public bool CreateBackupFile(FileInfo writeFileInfo, FileInfo backupFileInfo)
		{
			bool backedUp = false;
			// Move the configuration, if it exists.
			if (writeFileInfo.Exists)
			{
				// This overwrites any leftover backup; true is returned only when a file existed,
				// which tells Save whether a restore is possible.
				writeFileInfo.CopyTo(backupFileInfo.FullName, true);
				backedUp = true;
			}
			return backedUp;
		}

		public IInstanceLoader<T> GetLoader<T>(T instance)
		{
			Type t = instance.GetType();
			IInstanceLoader<T> loader = null;

			try
			{
				loader = RegisteredLoaders[t] as IInstanceLoader<T>;
			}
			catch (ArgumentNullException e)
			{
				throw new UnregisteredLoaderException(
					"PersistenceManager cannot handle items with a null type.", e);
			}
			catch (KeyNotFoundException e)
			{
				throw new UnregisteredLoaderException(
					"No Loader registered for type: " + t.ToString(), e);
			}

			if (loader == null)
				throw new UnregisteredLoaderException(
					"No Loader registered for type: " + t.ToString() + " was null.");

			return loader;
		}

		private void CreateDirectory(DirectoryInfo info)
		{
			if (info.Exists) return;
			// Recursing to the nearest existing ancestor first creates missing folders from the
			// top down.
			CreateDirectory(info.Parent);
			info.Create();
		}

		public void Load<T>(ref T instance, string filePath)
		{
			Load(ref instance, filePath, false);
		}

		public void Load<T>(ref T instance, string filePath, bool encrypted)
		{
			// The loader is resolved before the file check, so an unregistered type throws even
			// when the file is missing; otherwise a missing file leaves instance unchanged.
			IInstanceLoader<T> loader = GetLoader(instance);
			FileInfo info = new System.IO.FileInfo(filePath);
            
			if (info.Exists)
			{
				using (FileStream stream = info.Open(
					FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					if (!encrypted)
					{
						loader.Load(ref instance, stream);
                    }
					else
					{
                        byte[] initVectorBytes = Encoding.ASCII.GetBytes(VECTOR);
                        byte[] saltValueBytes = Encoding.ASCII.GetBytes(SALT);

                        System.Security.Cryptography.PasswordDeriveBytes passwordBytes =
                            new System.Security.Cryptography.PasswordDeriveBytes(
                                PASS, saltValueBytes, HASH, ITERATIONS);
                        byte[] keyBytes = passwordBytes.GetBytes(SIZE / 8);

                        System.Security.Cryptography.RijndaelManaged rManaged =
                            new System.Security.Cryptography.RijndaelManaged();
                        rManaged.Mode = System.Security.Cryptography.CipherMode.CBC;

                        // The end result of this statement is the entire file in memory.
                        using (System.Security.Cryptography.CryptoStream cStream =
                        new System.Security.Cryptography.CryptoStream(stream,
                            rManaged.CreateDecryptor(keyBytes, initVectorBytes),
                            System.Security.Cryptography.CryptoStreamMode.Read))
                        {
                            // Plaintext is never longer than the ciphertext, so the file length
                            // bounds the buffer; Read may return fewer bytes than asked, hence the
                            // loop. Example: a 32-byte file holding 20 bytes plus 12 padding bytes
                            // ends with total = 20, and the MemoryStream exposes only those 20.
                            byte[] dataBytes = new byte[stream.Length];
                            int total = 0, read;
                            while (total < dataBytes.Length &&
                                (read = cStream.Read(dataBytes, total, dataBytes.Length - total)) > 0)
                                total += read;

                            // We can easily close everything now.
                            using (MemoryStream decFile = new MemoryStream(dataBytes, 0, total))
                            {
                                // Load it from memory stream.
                                loader.Load(ref instance, decFile);
                            }
                        }



                    }
				}
			}
		}

		#endregion


		#region NON GENERIC METHODS

		public void Register<T>(IInstanceWriter<T> writer)
		{
			Type t = typeof(T);
			// The explicit cast requires the writer to also implement the non-generic
			// IInstanceWriter; registering again for the same T replaces the previous writer.
			RegisteredWriters[t] = (IInstanceWriter)writer;
		}

		public void Deregister<T>(IInstanceWriter<T> writer)
		{
			Type t = typeof(T);
			try
			{
				// Only the type argument selects the entry; Remove returns false rather than
				// throwing when nothing is registered, so removing an absent type does nothing.
				RegisteredWriters.Remove(t);
			}
			catch (ArgumentNullException e)
			{
				throw new UnregisteredWriterException(
					"Writer for type " + t.ToString() + " not found under registry.", e);
			}
		}

		public void Register<T>(IInstanceLoader<T> loader)
		{
			Type t = typeof(T);
			// The same rules as for writers apply: the loader must also implement IInstanceLoader,
			// and a later registration for T replaces the earlier one.
			RegisteredLoaders[t] = (IInstanceLoader)loader;
		}

		public void Deregister<T>(IInstanceLoader<T> loader)
		{
			Type t = typeof(T);
			try
			{
				// As with writers, removing a type with no loader leaves the registry unchanged.
				RegisteredLoaders.Remove(t);
			}
			catch (ArgumentNullException e)
			{
				throw new UnregisteredWriterException(
					"Writer for type " + t.ToString() + " not found under registry.", e);
			}
		}

		#endregion
	}
}
