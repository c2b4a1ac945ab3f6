// Stand-in for Microsoft SQL Server (see README, "stubs/"): writes the TDS 7.4 tokens of a server reply
// (LOGINACK, ENVCHANGE, COLMETADATA, ROW, RETURNVALUE, RETURNSTATUS, ERROR, DONE*) and the values of each SQL type.
using System;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
	public sealed class TdsWriter
	{
		/// <summary>SQL_Latin1_General_CP1_CI_AS: LCID 0x0409, flags 0xD0 (case/accent/width/kana insensitive), sort id 52; code page 1252.</summary>
		public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
		static readonly Encoding Ansi = Encoding.GetEncoding(1252);
		static readonly DateTime Epoch1900 = new DateTime(1900, 1, 1);

		public const byte DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF;
		public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;

		readonly MemoryStream ms = new MemoryStream();
		readonly BinaryWriter w;

		public TdsWriter() { w = new BinaryWriter(ms, Encoding.Unicode); }

		public byte[] ToArray() { return ms.ToArray(); }

		public void Done(byte token, ushort status, ushort curCmd, long count)
		{
			w.Write(token);
			w.Write(status);
			w.Write(curCmd);
			w.Write(count);
		}

		public void EnvChange(byte type, string newValue, string oldValue)
		{
			w.Write((byte)0xE3);
			w.Write((ushort)(3 + 2 * (newValue.Length + oldValue.Length)));
			w.Write(type);
			BVarChar(newValue);
			BVarChar(oldValue);
		}

		public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
		{
			w.Write((byte)0xE3);
			w.Write((ushort)(3 + newValue.Length + oldValue.Length));
			w.Write(type);
			w.Write((byte)newValue.Length);
			w.Write(newValue);
			w.Write((byte)oldValue.Length);
			w.Write(oldValue);
		}

		public void LoginAck(string productVersion)
		{
			string[] v = productVersion.Split('.');
			int build = int.Parse(v[2]);
			const string prog = "Microsoft SQL Server";
			w.Write((byte)0xAD);
			w.Write((ushort)(1 + 4 + 1 + 2 * prog.Length + 4));
			w.Write((byte)1);
			w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
			BVarChar(prog);
			w.Write((byte)int.Parse(v[0]));
			w.Write((byte)int.Parse(v[1]));
			w.Write((byte)(build >> 8));
			w.Write((byte)build);
		}

		/// <summary>
		/// The state is always written as 1, the procedure name empty and the line number as 1,
		/// where a real server sends the state, procedure and line of the statement that raised the
		/// error.
		/// </summary>
		public void Error(int number, byte cls, string message, string server)
		{
			w.Write((byte)0xAA);
			w.Write((ushort)(4 + 1 + 1 + 2 + 2 * message.Length + 1 + 2 * server.Length + 1 + 4));
			w.Write(number);
			w.Write((byte)1);
			w.Write(cls);
			w.Write((ushort)message.Length);
			w.Write(message.ToCharArray());
			BVarChar(server);
			BVarChar("");
			w.Write(1);
		}

		public void ReturnStatus(int value)
		{
			w.Write((byte)0x79);
			w.Write(value);
		}

		public void ColMetadata(ResultSet rs)
		{
			w.Write((byte)0x81);
			w.Write((ushort)rs.Columns.Count);
			foreach (SqlColumn c in rs.Columns)
			{
				w.Write(0u);
				w.Write((ushort)(c.Nullable ? 0x09 : 0x08));
				TypeInfo(c);
				BVarChar(c.Name);
			}
		}

		public void Row(ResultSet rs, object[] row)
		{
			w.Write((byte)0xD1);
			for (int i = 0; i < rs.Columns.Count; i++)
				Value(rs.Columns[i], row[i]);
		}

		public void ReturnValue(ushort ordinal, SqlParam p)
		{
			var c = new SqlColumn { Name = p.Name, Type = p.Type, Length = p.Length, Precision = p.Precision, Scale = p.Scale };
			w.Write((byte)0xAC);
			w.Write(ordinal);
			BVarChar(p.Name);
			w.Write((byte)0x01);
			w.Write(0u);
			w.Write((ushort)0x09);
			TypeInfo(c);
			Value(c, p.Value);
		}

		void BVarChar(string s)
		{
			w.Write((byte)s.Length);
			w.Write(s.ToCharArray());
		}

		static bool IsPlp(SqlColumn c)
		{
			int max = c.Type == SqlType.NVarChar ? 4000 : 8000;
			return c.Length < 0 || c.Length > max;
		}

		static byte FixedLength(SqlColumn c)
		{
			switch (c.Type)
			{
				case SqlType.TinyInt: case SqlType.Bit: return 1;
				case SqlType.SmallInt: return 2;
				case SqlType.Int: case SqlType.Real: case SqlType.SmallDateTime: return 4;
				case SqlType.UniqueIdentifier: return 16;
				case SqlType.Decimal: return (byte)(c.Precision <= 9 ? 5 : c.Precision <= 19 ? 9 : c.Precision <= 28 ? 13 : 17);
				default: return 8;
			}
		}

		void TypeInfo(SqlColumn c)
		{
			switch (c.Type)
			{
				case SqlType.VarChar:
				case SqlType.NVarChar:
					w.Write((byte)(c.Type == SqlType.VarChar ? 0xA7 : 0xE7));
					w.Write((ushort)(IsPlp(c) ? 0xFFFF : c.Type == SqlType.VarChar ? c.Length : 2 * c.Length));
					// Every string column and output parameter is described with this one fixed
					// collation, where a real server sends each column's own collation.
					w.Write(Collation);
					return;
				case SqlType.VarBinary:
					w.Write((byte)0xA5);
					w.Write((ushort)(IsPlp(c) ? 0xFFFF : c.Length));
					return;
			}
			byte type;
			switch (c.Type)
			{
				case SqlType.Bit: type = 0x68; break;
				case SqlType.Money: type = 0x6E; break;
				case SqlType.Decimal: type = 0x6A; break;
				case SqlType.Float: case SqlType.Real: type = 0x6D; break;
				case SqlType.DateTime: case SqlType.SmallDateTime: type = 0x6F; break;
				case SqlType.UniqueIdentifier: type = 0x24; break;
				default: type = 0x26; break;
			}
			w.Write(type);
			w.Write(FixedLength(c));
			if (c.Type == SqlType.Decimal)
			{
				w.Write(c.Precision);
				w.Write(c.Scale);
			}
		}

		void Value(SqlColumn c, object v)
		{
			CultureInfo inv = CultureInfo.InvariantCulture;
			if (c.Type == SqlType.VarChar || c.Type == SqlType.NVarChar || c.Type == SqlType.VarBinary)
			{
				byte[] b = v == null ? null : c.Type == SqlType.VarBinary ? (byte[])v
					: (c.Type == SqlType.VarChar ? Ansi : Encoding.Unicode).GetBytes(Convert.ToString(v, inv));
				if (!IsPlp(c))
				{
					w.Write((ushort)(b == null ? 0xFFFF : b.Length));
				}
				else if (b == null)
				{
					w.Write(ulong.MaxValue);
					return;
				}
				else
				{
					w.Write((ulong)b.Length);
					if (b.Length > 0)
						w.Write(b.Length);
				}
				if (b != null)
					w.Write(b);
				if (b != null && IsPlp(c))
					w.Write(0);
				return;
			}
			if (v == null)
			{
				w.Write((byte)0);
				return;
			}
			byte len = FixedLength(c);
			w.Write(len);
			switch (c.Type)
			{
				case SqlType.TinyInt: w.Write(Convert.ToByte(v, inv)); break;
				case SqlType.SmallInt: w.Write(Convert.ToInt16(v, inv)); break;
				case SqlType.Int: w.Write(Convert.ToInt32(v, inv)); break;
				case SqlType.BigInt: w.Write(Convert.ToInt64(v, inv)); break;
				case SqlType.Bit: w.Write(Convert.ToBoolean(v, inv)); break;
				case SqlType.Float: w.Write(Convert.ToDouble(v, inv)); break;
				case SqlType.Real: w.Write(Convert.ToSingle(v, inv)); break;
				case SqlType.UniqueIdentifier: w.Write((v is Guid g ? g : Guid.Parse(Convert.ToString(v, inv))).ToByteArray()); break;
				case SqlType.Money:
					long m = (long)decimal.Round(Convert.ToDecimal(v, inv) * 10000m);
					w.Write((int)(m >> 32));
					w.Write((uint)m);
					break;
				case SqlType.DateTime:
				case SqlType.SmallDateTime:
					DateTime d = Convert.ToDateTime(v, inv);
					if (c.Type == SqlType.SmallDateTime)
					{
						w.Write((ushort)(d.Date - Epoch1900).TotalDays);
						w.Write((ushort)Math.Round(d.TimeOfDay.TotalMinutes));
					}
					else
					{
						w.Write((int)Math.Floor((d.Date - Epoch1900).TotalDays));
						w.Write((uint)Math.Round(d.TimeOfDay.Ticks * 3 / 100000.0));
					}
					break;
				case SqlType.Decimal:
					decimal x = Convert.ToDecimal(v, inv);
					int[] bits = decimal.GetBits(x);
					var mant = new BigInteger((uint)bits[0]) | new BigInteger((uint)bits[1]) << 32 | new BigInteger((uint)bits[2]) << 64;
					int scale = (bits[3] >> 16) & 0xFF;
					mant = scale <= c.Scale ? mant * BigInteger.Pow(10, c.Scale - scale)
						: BigInteger.Divide(mant + BigInteger.Pow(10, scale - c.Scale) / 2, BigInteger.Pow(10, scale - c.Scale));
					w.Write((byte)(x < 0 ? 0 : 1));
					byte[] mb = mant.ToByteArray();
					Array.Resize(ref mb, len - 1);
					w.Write(mb);
					break;
			}
		}
	}
}
