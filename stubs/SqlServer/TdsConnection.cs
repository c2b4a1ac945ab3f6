// Stand-in for Microsoft SQL Server (see README, "stubs/"): one client connection speaking TDS 7.4 —
// PRELOGIN (no encryption), LOGIN7 (SQL logins), SQL batches, RPC sp_executesql, transaction manager
// requests, attention and the reset-connection flag — with the work done by an IEngine session.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
	/// <summary>
	/// Serves one client socket. It reassembles TDS messages and dispatches them by packet type to
	/// login, batch, RPC or transaction handling on an IEngine session. It splits replies into
	/// packets of the negotiated size, and the connection ends on a failed login or a read error.
	/// </summary>
	public sealed class TdsConnection
	{
		const byte SqlBatch = 1, Rpc = 3, Attention = 6, TransactionManager = 14, Login7 = 16, PreLogin = 18;

		readonly TcpClient client;
		readonly Stream stream;
		readonly IEngine engine;
		readonly string serverName;
		readonly bool verbose;
		ISession session;
		string database;
		int packetSize = 4096;
		long transactionId;

		public TdsConnection(TcpClient client, IEngine engine, string serverName, bool verbose)
		{
			this.client = client;
			stream = client.GetStream();
			this.engine = engine;
			this.serverName = serverName;
			this.verbose = verbose;
		}

		public void Run()
		{
			try
			{
				while (true)
				{
					byte[] msg = ReadMessage(out byte type, out byte status);
					if (msg == null || !Handle(type, status, msg))
						break;
				}
			}
			catch (IOException) { }
			catch (Exception e) { Console.Error.WriteLine("connection ended: " + e); }
			finally
			{
				session?.Dispose();
				client.Close();
			}
		}

		bool Handle(byte type, byte status, byte[] msg)
		{
			var w = new TdsWriter();
			switch (type)
			{
				case PreLogin:
					// The client's PRELOGIN options are never read, and the fixed reply always
					// says encryption is not supported. Clients that require encryption cannot
					// connect, unlike with a SQL Server that offers TLS.
					Send(PreLoginReply());
					return true;
				case Login7:
					bool ok = Login(msg, w);
					Send(w.ToArray());
					return ok;
				case Attention:
					Log("attention");
					// Messages are handled one at a time, so an attention only acknowledges after
					// the earlier batch has already run to completion. SQL Server would cancel the
					// running batch instead.
					w.Done(TdsWriter.DONE, TdsWriter.DoneAttn, 0, 0);
					break;
				default:
					if ((status & 0x18) != 0)
					{
						Log("reset connection");
						session.Reset();
						database = session.Database;
					}
					var r = new Reader(msg);
					r.Pos = r.Int32();
					if (type == SqlBatch)
						RunBatch(r.Unicode((msg.Length - r.Pos) / 2), new List<SqlParam>(), w, false);
					else if (type == Rpc)
						RunRpc(r, w);
					else if (type == TransactionManager)
						RunTransaction(r, w);
					else
						throw new InvalidDataException("packet type " + type);
					break;
			}
			Send(w.ToArray());
			return true;
		}

		static byte[] PreLoginReply()
		{
			// options VERSION, ENCRYPTION (NOT_SUP), INSTOPT, THREADID (empty), MARS, terminator; then their data
			return new byte[] {
				0, 0, 26, 0, 6,  1, 0, 32, 0, 1,  2, 0, 33, 0, 1,  3, 0, 34, 0, 0,  4, 0, 34, 0, 1,  0xFF,
				11, 0, 0x08, 0x34, 0, 0,  2,  0,  0 };
		}

		bool Login(byte[] msg, TdsWriter w)
		{
			var r = new Reader(msg);
			r.Pos = 8;
			packetSize = r.Int32();
			string user = LoginField(r, 40, false), password = LoginField(r, 44, true);
			string app = LoginField(r, 48, false), db = LoginField(r, 68, false);
			if (db == "")
				db = "master";
			Log("login " + user + " app '" + app + "' database " + db);
			try
			{
				session = engine.Open(user, password, db);
			}
			catch (Exception e)
			{
				var se = e as SqlError;
				w.Error(se?.Number ?? 50000, se?.Class ?? 16, e.Message, serverName);
				w.Done(TdsWriter.DONE, TdsWriter.DoneError, 0, 0);
				return false;
			}
			database = session.Database;
			w.EnvChange(1, database, "master");
			w.EnvChange(7, TdsWriter.Collation, new byte[0]);
			w.EnvChange(2, "us_english", "");
			w.EnvChange(4, packetSize.ToString(), "4096");
			w.LoginAck(engine.ProductVersion);
			w.Done(TdsWriter.DONE, 0, 0, 0);
			return true;
		}

		static string LoginField(Reader r, int at, bool password)
		{
			r.Pos = at;
			int offset = r.UInt16(), length = r.UInt16();
			byte[] b = new byte[2 * length];
			Array.Copy(r.Data, offset, b, 0, b.Length);
			if (password)
				for (int i = 0; i < b.Length; i++)
				{
					int x = b[i] ^ 0xA5;
					b[i] = (byte)((x << 4 | x >> 4) & 0xFF);
				}
			return Encoding.Unicode.GetString(b);
		}

		/// <summary>Runs a batch, writing each statement's result; false when a statement failed.</summary>
		bool RunBatch(string sql, List<SqlParam> parameters, TdsWriter w, bool inProc)
		{
			Log((inProc ? "rpc: " : "batch: ") + sql);
			byte done = inProc ? TdsWriter.DONEINPROC : TdsWriter.DONE;
			ushort? pendingStatus = null;
			ushort pendingCmd = 0;
			long pendingCount = 0;
			try
			{
				foreach (StatementResult res in session.Execute(sql, parameters))
				{
					if (pendingStatus != null)
						w.Done(done, (ushort)(pendingStatus | TdsWriter.DoneMore), pendingCmd, pendingCount);
					if (res.Rows != null)
					{
						w.ColMetadata(res.Rows);
						foreach (object[] row in res.Rows.Rows)
							w.Row(res.Rows, row);
					}
					DatabaseChange(w);
					pendingStatus = res.RowCount.HasValue ? TdsWriter.DoneCount : (ushort)0;
					pendingCmd = (ushort)(res.Rows != null ? 0xC1 : 0);
					pendingCount = res.RowCount ?? 0;
				}
			}
			catch (Exception e)
			{
				if (pendingStatus != null)
					w.Done(done, (ushort)(pendingStatus | TdsWriter.DoneMore), pendingCmd, pendingCount);
				var se = e as SqlError;
				Log(se == null ? e.ToString() : "error " + se.Number + ": " + se.Message);
				w.Error(se?.Number ?? 50000, se?.Class ?? 16, e.Message, serverName);
				DatabaseChange(w);
				w.Done(done, (ushort)(TdsWriter.DoneError | (inProc ? TdsWriter.DoneMore : 0)), 0, 0);
				return false;
			}
			DatabaseChange(w);
			if (pendingStatus == null)
				w.Done(done, (ushort)(inProc ? TdsWriter.DoneMore : 0), 0, 0);
			else
				w.Done(done, (ushort)(pendingStatus | (inProc ? TdsWriter.DoneMore : 0)), pendingCmd, pendingCount);
			return true;
		}

		void DatabaseChange(TdsWriter w)
		{
			if (session.Database == database)
				return;
			w.EnvChange(1, session.Database, database);
			database = session.Database;
		}

		void RunRpc(Reader r, TdsWriter w)
		{
			int nameLength = r.UInt16();
			string proc = nameLength == 0xFFFF ? (r.UInt16() == 10 ? "sp_executesql" : "proc id") : r.Unicode(nameLength);
			r.UInt16();
			var all = new List<SqlParam>();
			while (r.Pos < r.Data.Length)
				all.Add(ReadParam(r));
			bool ok;
			// Only sp_executesql is served, by name or by procedure id 10. Any other procedure,
			// such as sp_prepare or sp_execute, gets error 2812, though SQL Server would run it.
			if (!string.Equals(proc, "sp_executesql", StringComparison.OrdinalIgnoreCase) && !proc.EndsWith(".sp_executesql", StringComparison.OrdinalIgnoreCase))
			{
				w.Error(2812, 16, "Could not find stored procedure '" + proc + "'.", serverName);
				ok = false;
			}
			else
			{
				// The second parameter, the definition list, is skipped unparsed. Parameters are
				// passed on by name without checking them against the declarations, as SQL Server
				// does.
				ok = RunBatch((string)all[0].Value, all.GetRange(Math.Min(2, all.Count), all.Count - Math.Min(2, all.Count)), w, true);
			}
			if (ok)
				for (int i = 2; i < all.Count; i++)
					if (all[i].IsOutput)
						w.ReturnValue((ushort)i, all[i]);
			w.ReturnStatus(ok ? 0 : -6);
			w.Done(TdsWriter.DONEPROC, ok ? (ushort)0 : TdsWriter.DoneError, 0, 0);
		}

		static SqlParam ReadParam(Reader r)
		{
			var p = new SqlParam { Name = r.Unicode(r.Byte()) };
			p.IsOutput = (r.Byte() & 0x01) != 0;
			byte type = r.Byte();
			switch (type)
			{
				case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
					int size = r.Byte();
					int len = r.Byte();
					p.Type = type == 0x26 ? (size == 1 ? SqlType.TinyInt : size == 2 ? SqlType.SmallInt : size == 4 ? SqlType.Int : SqlType.BigInt)
						: type == 0x68 ? SqlType.Bit : type == 0x6D ? (size == 4 ? SqlType.Real : SqlType.Float)
						: type == 0x6E ? SqlType.Money : type == 0x6F ? (size == 4 ? SqlType.SmallDateTime : SqlType.DateTime) : SqlType.UniqueIdentifier;
					if (len == 0)
						break;
					switch (type)
					{
						case 0x26: p.Value = len == 1 ? r.Byte() : len == 2 ? (short)r.UInt16() : len == 4 ? r.Int32() : (object)r.Int64(); break;
						case 0x68: p.Value = r.Byte() != 0; break;
						case 0x6D: p.Value = len == 4 ? BitConverter.Int32BitsToSingle(r.Int32()) : (object)BitConverter.Int64BitsToDouble(r.Int64()); break;
						case 0x6E: p.Value = (len == 4 ? r.Int32() : (long)r.Int32() << 32 | (uint)r.Int32()) / 10000m; break;
						case 0x24: p.Value = new Guid(r.Bytes(16)); break;
						default:
							p.Value = len == 4 ? new DateTime(1900, 1, 1).AddDays(r.UInt16()).AddMinutes(r.UInt16())
								: new DateTime(1900, 1, 1).AddDays(r.Int32()).AddTicks((uint)r.Int32() * 100000L / 3);
							break;
					}
					break;
				case 0x6A: case 0x6C:
					p.Type = SqlType.Decimal;
					r.Byte();
					p.Precision = r.Byte();
					p.Scale = r.Byte();
					int dlen = r.Byte();
					if (dlen == 0)
						break;
					bool positive = r.Byte() == 1;
					byte[] m = new byte[16];
					Array.Copy(r.Bytes(dlen - 1), m, dlen - 1);
					p.Value = new decimal(BitConverter.ToInt32(m, 0), BitConverter.ToInt32(m, 4), BitConverter.ToInt32(m, 8), !positive, p.Scale);
					break;
				case 0x28: case 0x29: case 0x2A:
					p.Type = SqlType.DateTime;
					int scale = type == 0x28 ? 0 : r.Byte();
					int tlen = r.Byte();
					if (tlen == 0)
						break;
					long time = 0, day = 0;
					if (type != 0x28)
					{
						byte[] t = new byte[8];
						Array.Copy(r.Bytes(scale <= 2 ? 3 : scale <= 4 ? 4 : 5), t, scale <= 2 ? 3 : scale <= 4 ? 4 : 5);
						time = BitConverter.ToInt64(t, 0);
						for (int i = scale; i < 7; i++)
							time *= 10;
					}
					if (type != 0x29)
					{
						byte[] d = r.Bytes(3);
						day = d[0] | d[1] << 8 | d[2] << 16;
					}
					p.Value = type == 0x29 ? new DateTime(1900, 1, 1).AddTicks(time) : new DateTime(day * TimeSpan.TicksPerDay + time);
					break;
				case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD:
					int max = r.UInt16();
					bool binary = type == 0xA5 || type == 0xAD, unicode = type == 0xE7 || type == 0xEF;
					if (!binary)
						r.Bytes(5);
					p.Type = binary ? SqlType.VarBinary : unicode ? SqlType.NVarChar : SqlType.VarChar;
					p.Length = max == 0xFFFF ? -1 : unicode ? max / 2 : max;
					byte[] b = max == 0xFFFF ? r.Plp() : r.Var(r.UInt16(), 0xFFFF);
					p.Value = b == null || binary ? b : (object)(unicode ? Encoding.Unicode : Encoding.GetEncoding(1252)).GetString(b);
					break;
				case 0x23: case 0x63: case 0x22:
					r.Int32();
					if (type != 0x22)
						r.Bytes(5);
					p.Type = type == 0x22 ? SqlType.VarBinary : type == 0x63 ? SqlType.NVarChar : SqlType.VarChar;
					p.Length = -1;
					byte[] lb = r.Var(r.Int32(), -1);
					p.Value = lb == null || type == 0x22 ? lb : (object)(type == 0x63 ? Encoding.Unicode : Encoding.GetEncoding(1252)).GetString(lb);
					break;
				default:
					// Any type not listed here (datetimeoffset, xml, table‑valued, UDT) throws,
					// and that ends the connection. SQL Server accepts these types.
					throw new InvalidDataException("parameter type 0x" + type.ToString("X2"));
			}
			return p;
		}

		void RunTransaction(Reader r, TdsWriter w)
		{
			int request = r.UInt16();
			Log("transaction manager request " + request);
			byte[] old = BitConverter.GetBytes(transactionId);
			try
			{
				// Only begin (5), commit (7) and rollback (8) do anything. Other requests, such as
				// save (9) or promote (6), just get a DONE. The isolation level and transaction
				// names the client sends are ignored.
				bool begin = request == 5;
				if (request == 7 || request == 8)
				{
					r.Bytes(r.Byte());
					if (request == 7)
						session.Commit();
					else
						session.Rollback();
					w.EnvChange((byte)(request == 7 ? 9 : 10), new byte[0], old);
					begin = r.Pos < r.Data.Length && r.Byte() != 0;
				}
				if (begin)
				{
					session.BeginTransaction();
					w.EnvChange(8, BitConverter.GetBytes(++transactionId), new byte[0]);
				}
				w.Done(TdsWriter.DONE, 0, 0, 0);
			}
			catch (Exception e)
			{
				var se = e as SqlError;
				w.Error(se?.Number ?? 50000, se?.Class ?? 16, e.Message, serverName);
				w.Done(TdsWriter.DONE, TdsWriter.DoneError, 0, 0);
			}
		}

		byte[] ReadMessage(out byte type, out byte status)
		{
			type = status = 0;
			var body = new MemoryStream();
			byte[] h = new byte[8];
			for (bool first = true; ; first = false)
			{
				if (!ReadExact(h))
					return null;
				type = h[0];
				if (first)
					status = h[1];
				byte[] part = new byte[(h[2] << 8 | h[3]) - 8];
				if (!ReadExact(part))
					return null;
				body.Write(part, 0, part.Length);
				if ((h[1] & 0x01) != 0)
					return body.ToArray();
			}
		}

		bool ReadExact(byte[] b)
		{
			for (int n = 0; n < b.Length; )
			{
				int k = stream.Read(b, n, b.Length - n);
				if (k <= 0)
					return false;
				n += k;
			}
			return true;
		}

		void Send(byte[] data)
		{
			int room = packetSize - 8, id = 1;
			for (int at = 0; at < data.Length || at == 0; at += room)
			{
				int n = Math.Min(room, data.Length - at);
				bool last = at + n >= data.Length;
				var p = new byte[8 + n];
				p[0] = 4;
				p[1] = (byte)(last ? 1 : 0);
				p[2] = (byte)((8 + n) >> 8);
				p[3] = (byte)(8 + n);
				// The SPID field is 51 for every connection; SQL Server gives each session its
				// own.
				p[5] = 51;
				p[6] = (byte)id++;
				Array.Copy(data, at, p, 8, n);
				stream.Write(p, 0, p.Length);
				if (last)
					break;
			}
		}

		void Log(string text)
		{
			if (verbose)
				Console.Error.WriteLine(text.Replace('\n', ' ').Replace("\r", ""));
		}

		sealed class Reader
		{
			public readonly byte[] Data;
			public int Pos;
			public Reader(byte[] data) { Data = data; }
			public byte Byte() { return Data[Pos++]; }
			public int UInt16() { Pos += 2; return BitConverter.ToUInt16(Data, Pos - 2); }
			public int Int32() { Pos += 4; return BitConverter.ToInt32(Data, Pos - 4); }
			public long Int64() { Pos += 8; return BitConverter.ToInt64(Data, Pos - 8); }
			public byte[] Bytes(int n) { var b = new byte[n]; Array.Copy(Data, Pos, b, 0, n); Pos += n; return b; }
			public string Unicode(int chars) { return Encoding.Unicode.GetString(Bytes(2 * chars)); }
			public byte[] Var(int length, int nullLength) { return length == nullLength ? null : Bytes(length); }
			public byte[] Plp()
			{
				if (Int64() == -1)
					return null;
				var ms = new MemoryStream();
				for (int n; (n = Int32()) != 0; )
					ms.Write(Bytes(n), 0, n);
				return ms.ToArray();
			}
		}
	}
}
