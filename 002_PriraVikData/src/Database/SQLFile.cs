/*
 * Reads a script text stream into a list of SQL batches plus header metadata, then exposes the
 * parsed version details. Lines that start with "--" and a known tag set properties. Lines whose
 * trimmed text starts with GO close the open batch. Every other line that is not blank and does
 * not start with "--" is appended to the open batch. Parsing runs from the stream constructor, and
 * it throws UnknownFileType when the header marker, the version or every batch is missing.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace PriraVik.Data.Database
{
	public class SQLFile
	{
		private IList<string> statements = new List<string>();
		public string FilePath { get; set; }
		public string Version { get; set; }
		public FileType FileType { get; set; }
		private DatabaseType databaseType = DatabaseType.SQL2005;
		public DatabaseType DatabaseType
		{
			get { return databaseType; }
			set { databaseType = value; }
		}
		public string PreviousVersion { get; set; }
		public IList<string> Statements
		{
			get { return statements; }
		}

		/// <summary>
		/// Takes the digits before the first dot, so "3.2" gives 3 and a null or empty version
		/// gives 0. A version with no dot gives Substring a length of -1, which throws.
		/// </summary>
		public int MajorVersion
		{
			get
			{
				if (string.IsNullOrEmpty(Version)) return 0;
				return Convert.ToInt32(Version.Substring(0, Version.IndexOf(".")));
			}
		}
		
		public SQLFile() { }

		public SQLFile(Stream fileStream)
		{
			// Disposing the StreamReader also closes the stream that was passed in.
			using( StreamReader sr = new StreamReader(fileStream))
			{
				ParseFile(sr);
			}
			
		}

		public void ParseFile(StreamReader reader)
		{
			string current = null;
			bool isValid = false;
			string CurrentStatement = "";

			while ((current = reader.ReadLine()) != null)
			{
				if (current.StartsWith("--PriraVik SQL File"))
				{
					isValid = true;
				}
				else if (current.StartsWith("--Version:"))
				{
					// Header values keep everything after the first colon, spaces included. In the
					// switches below, a value that matches no case leaves the earlier setting,
					// such as the SQL2005 default.
					this.Version = current.Substring(current.IndexOf(":") + 1);
				}
				else if (current.StartsWith("--DataBaseType:"))
				{
					string dbType = current.Substring(current.IndexOf(":") + 1);
					switch (dbType.ToUpper())
					{
						case "SQL2005": this.DatabaseType = DatabaseType.SQL2005; break;
						case "SQL2008": this.DatabaseType = DatabaseType.SQL2008; break;
						case "SQL2012": this.DatabaseType = DatabaseType.SQL2012; break;
					}
				}
				else if (current.StartsWith("--Type:"))
				{
					string type = current.Substring(current.IndexOf(":") + 1);
					switch (type.ToUpper())
					{
						case "FULL": this.FileType = FileType.Full; break;
						case "PATCH": this.FileType = FileType.Patch; break;
					}

				}
				else if (current.StartsWith("--Previous:"))
				{
					this.PreviousVersion = current.Substring(current.IndexOf(":") + 1);
				}
				else if (current.Trim().StartsWith("GO"))
				{
					statements.Add(CurrentStatement);
					CurrentStatement = "";
				}
				else if (!current.StartsWith("--") && !string.IsNullOrEmpty(current.Trim()))
				{
					// Lines after the last GO are collected here but never added, so a final batch
					// with no GO after it is dropped.
					CurrentStatement += current + "\n";
				}
			}

			if (!isValid || string.IsNullOrEmpty(this.Version) || this.statements.Count == 0 || this.databaseType == DatabaseType.Unsupported)
			{
				throw new UnknownFileType(LocalString.Get("ERROR_UNKNOWN_FILE_TYPE"));
			}
		}

		
		public bool RunStatments( Connection Connection )
		{
			return this.RunStatements(Connection, true);
		}

		public bool RunStatements( Connection Connection, bool Transacted )
		{

			return true;
		}

		
	}
}
