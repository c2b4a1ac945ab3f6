// Stand-in for Microsoft SQL Server (see README, "stubs/"): SQL Server's types and value conversions for the
// SQLite engine. Dates are stored as 'yyyy-MM-dd HH:mm:ss.fff' text so that they compare and sort as dates.
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    /// <summary>
    /// Converts values between the SQLite storage forms (text, long, double, byte arrays) and T‑SQL
    /// types: it parses type names into wire columns, runs CAST and CONVERT with styles, does '+',
    /// and maps stored values to and from CLR values. Money and decimal are held as double, and
    /// dates as canonical text.
    /// </summary>
    static class EngineValues
    {
        internal const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture, Us = new CultureInfo("en-US");
        static readonly Regex Canonical = new Regex(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}$");
        static readonly Regex TypeRx = new Regex(@"^\s*(\w+)\s*(?:\(\s*(-?\w+)\s*(?:,\s*(\d+)\s*)?\))?", RegexOptions.IgnoreCase);
        static readonly string[] DateFormats = {
            "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss.ff", "yyyy-MM-dd HH:mm:ss.f", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd",
            "yyyy-MM-ddTHH:mm:ss.fff", "yyyy-MM-ddTHH:mm:ss", "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyyMMdd HH:mm:ss.fff", "yyyy/MM/dd", "yyyy/M/d", "yyyy.MM.dd",
            "M/d/yyyy", "M/d/yyyy h:mm:ss tt", "M/d/yyyy H:mm:ss", "M/d/yyyy h:mm tt", "M/d/yyyy H:mm", "M/d/yyyy H:mm:ss.fff", "M/d/yy",
            "M-d-yyyy", "M.d.yyyy", "MMM d yyyy h:mmtt", "MMM d yyyy", "MMM d, yyyy", "d MMM yyyy", "MMMM d, yyyy", "MMMM d yyyy" };

        internal static bool IsDateType(string t) { var b = Base(t); return b == "datetime" || b == "smalldatetime" || b == "date" || b == "datetime2" || b == "time"; }
        internal static bool IsCharType(string t) { var b = Base(t); return b.Contains("char") || b == "text" || b == "ntext" || b == "sysname" || b == "xml"; }
        internal static bool IsNumericType(string t)
        {
            switch (Base(t)) { case "int": case "integer": case "bigint": case "smallint": case "tinyint": case "bit": case "money": case "smallmoney": case "decimal": case "numeric": case "float": case "real": return true; }
            return false;
        }
        internal static string Base(string t) { if (t == null) return ""; var m = TypeRx.Match(t); return m.Success ? m.Groups[1].Value.ToLowerInvariant() : t.Trim().ToLowerInvariant(); }

        /// <summary>The wire column for a T-SQL type text such as "varchar(8)", "money", "decimal(18,4)"; null when unknown.</summary>
        internal static SqlColumn Column(string type)
        {
            if (type == null) return null;
            var m = TypeRx.Match(type);
            if (!m.Success) return null;
            string a1 = m.Groups[2].Value, a2 = m.Groups[3].Value;
            int len = a1.Equals("max", StringComparison.OrdinalIgnoreCase) || a1 == "-1" ? -1 : int.TryParse(a1, out var l) ? l : 0;
            var c = new SqlColumn();
            switch (m.Groups[1].Value.ToLowerInvariant())
            {
                case "int": case "integer": c.Type = SqlType.Int; break;
                case "bigint": c.Type = SqlType.BigInt; break;
                case "smallint": c.Type = SqlType.SmallInt; break;
                case "tinyint": c.Type = SqlType.TinyInt; break;
                case "bit": c.Type = SqlType.Bit; break;
                // smallmoney is reported as money(19,4) here; SQL Server gives it its own 4‑byte
                // type.
                case "money": case "smallmoney": c.Type = SqlType.Money; c.Precision = 19; c.Scale = 4; break;
                case "decimal": case "numeric": c.Type = SqlType.Decimal; c.Precision = (byte)(len > 0 ? len : 18); c.Scale = (byte)(a2.Length > 0 ? int.Parse(a2) : 0); break;
                case "float": case "double": c.Type = len >= 1 && len <= 24 ? SqlType.Real : SqlType.Float; break;
                case "real": c.Type = SqlType.Real; break;
                // datetime2, date and time all go on the wire as datetime here; SQL Server sends
                // each as its own type with its own precision.
                case "datetime": case "datetime2": case "date": case "time": c.Type = SqlType.DateTime; break;
                case "smalldatetime": c.Type = SqlType.SmallDateTime; break;
                // char is treated as varchar, so it is never blank‑padded as in SQL Server. A
                // missing length gives 8000 here, and 4000 for nvarchar below; SQL Server gives 1
                // in a declaration.
                case "char": case "varchar": c.Type = SqlType.VarChar; c.Length = len != 0 ? len : a1.Length > 0 ? 8000 : 8000; break;
                case "text": c.Type = SqlType.VarChar; c.Length = -1; break;
                case "nchar": case "nvarchar": c.Type = SqlType.NVarChar; c.Length = len != 0 ? len : 4000; break;
                // xml and sql_variant are sent as nvarchar(max); SQL Server sends them as their
                // own types.
                case "ntext": case "xml": case "sql_variant": c.Type = SqlType.NVarChar; c.Length = -1; break;
                case "sysname": c.Type = SqlType.NVarChar; c.Length = 128; break;
                case "uniqueidentifier": c.Type = SqlType.UniqueIdentifier; break;
                case "binary": case "varbinary": case "image": case "blob": c.Type = SqlType.VarBinary; c.Length = len > 0 ? len : -1; break;
                default: return null;
            }
            return c;
        }

        internal static string TypeName(SqlType t, int length, byte precision, byte scale)
        {
            switch (t)
            {
                case SqlType.VarChar: return "varchar(" + (length < 0 ? "max" : length.ToString()) + ")";
                case SqlType.NVarChar: return "nvarchar(" + (length < 0 ? "max" : length.ToString()) + ")";
                case SqlType.Decimal: return "decimal(" + precision + "," + scale + ")";
                case SqlType.UniqueIdentifier: return "uniqueidentifier";
                case SqlType.VarBinary: return "varbinary(max)";
                default: return t.ToString().ToLowerInvariant();
            }
        }

        internal static bool TryParseDate(string s, out DateTime d)
        {
            s = s.Trim();
            if (DateTime.TryParseExact(s, DateFormats, Us, DateTimeStyles.AllowWhiteSpaces, out d)) return true;
            return Regex.IsMatch(s, @"[/\-]|[A-Za-z]{3}") && !Regex.IsMatch(s, @"^[\d.]+$") && DateTime.TryParse(s, Us, DateTimeStyles.AllowWhiteSpaces, out d);
        }

        internal static string DateText(DateTime d) => d.ToString(DateFormat, Inv);

        internal static DateTime ToDate(object v, string type)
        {
            DateTime d;
            if (v is DateTime dt) d = dt;
            else if (v is string s)
            {
                if (s.Trim().Length == 0) d = new DateTime(1900, 1, 1);
                else if (!TryParseDate(s, out d)) throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
            }
            else if (v is long || v is double || v is int || v is decimal) d = new DateTime(1900, 1, 1).AddDays(Convert.ToDouble(v, Inv));
            else throw new SqlError(529, "Explicit conversion from data type varbinary to datetime is not allowed.");
            var b = Base(type);
            if (b == "smalldatetime") d = new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, 0).AddMinutes(d.Second >= 30 ? 1 : 0);
            else if (b == "date") d = d.Date;
            return d;
        }

        static string SourceTypeName(object v) => v is string ? "varchar" : v is double ? "float" : v is long ? "int" : "varbinary";

        static double ToDouble(object v, string type)
        {
            if (v is long l) return l;
            if (v is double d) return d;
            if (v is int i) return i;
            if (v is decimal m) return (double)m;
            if (v is bool b) return b ? 1 : 0;
            var s = (v as string ?? "").Trim();
            var bt = Base(type);
            if (bt == "money" || bt == "smallmoney") s = s.Replace("$", "").Replace(",", "");
            if (s.Length == 0 && bt != "decimal" && bt != "numeric") return 0;
            if (double.TryParse(s, NumberStyles.Float, Inv, out var r)) return r;
            if (bt == "money" || bt == "smallmoney") throw new SqlError(235, "Cannot convert a char value to money. The char value has incorrect syntax.");
            if (bt == "float" || bt == "real") throw new SqlError(8114, "Error converting data type varchar to float.");
            throw new SqlError(8114, "Error converting data type varchar to numeric.");
        }

        /// <summary>CAST(v AS type) on stored values: the result is a stored value again (dates as canonical text).</summary>
        internal static object Cast(object v, string type)
        {
            if (v == null || v is DBNull) return null;
            var m = TypeRx.Match(type);
            var b = Base(type);
            switch (b)
            {
                case "int": case "integer": case "bigint": case "smallint": case "tinyint":
                    if (v is string s)
                    {
                        s = s.Trim();
                        if (s.Length == 0) return 0L;
                        if (long.TryParse(s, NumberStyles.AllowLeadingSign, Inv, out var n)) return n;
                        throw new SqlError(245, "Conversion failed when converting the varchar value '" + v + "' to data type " + b + ".");
                    }
                    if (v is byte[]) throw new SqlError(529, "Explicit conversion is not allowed.");
                    // No range check is made, so CAST(300 AS tinyint) gives 300 here, where SQL
                    // Server raises an arithmetic overflow. ToClr's unchecked narrowing later
                    // wraps such values.
                    return (long)Math.Truncate(ToDouble(v, type));
                case "bit":
                    if (v is string bs)
                    {
                        bs = bs.Trim();
                        if (bs.Equals("true", StringComparison.OrdinalIgnoreCase)) return 1L;
                        if (bs.Equals("false", StringComparison.OrdinalIgnoreCase)) return 0L;
                        if (!double.TryParse(bs, NumberStyles.Float, Inv, out _)) throw new SqlError(245, "Conversion failed when converting the varchar value '" + bs + "' to data type bit.");
                    }
                    return ToDouble(v, type) != 0 ? 1L : 0L;
                case "money": case "smallmoney": return Math.Round(ToDouble(v, type), 4);
                case "decimal": case "numeric":
                    {
                        var scale = m.Groups[3].Value.Length > 0 ? int.Parse(m.Groups[3].Value) : 0;
                        // The rounding uses double, capped at 15 places, and precision is not
                        // enforced. Large or very exact values lose digits here, and overflow
                        // raises no error as it would in SQL Server.
                        var r = Math.Round(ToDouble(v, type), Math.Min(scale, 15), MidpointRounding.AwayFromZero);
                        return scale == 0 && Math.Abs(r) < 9e18 ? (object)(long)r : r;
                    }
                case "float": case "real": return ToDouble(v, type);
                case "datetime": case "smalldatetime": case "date": case "datetime2":
                    return DateText(ToDate(v, type));
                case "uniqueidentifier":
                    // Only strings are accepted; SQL Server also converts binary(16) to
                    // uniqueidentifier.
                    if (v is string gs && Guid.TryParse(gs, out var g)) return g.ToString().ToUpperInvariant();
                    throw new SqlError(8169, "Conversion failed when converting from a character string to uniqueidentifier.");
                case "binary": case "varbinary": case "image":
                    // Strings become UTF‑8 bytes here; SQL Server uses the code page of a varchar
                    // or UTF‑16 for an nvarchar, so non‑ASCII text gives different bytes.
                    return v is string bstr ? System.Text.Encoding.UTF8.GetBytes(bstr) : v;
                default:
                    if (!IsCharType(type)) throw new SqlError(243, "Type " + b + " is not a defined system type.");
                    var str = ToText(v);
                    var a = m.Groups[2].Value;
                    int len = a.Length == 0 ? 30 : a.Equals("max", StringComparison.OrdinalIgnoreCase) || a == "-1" ? int.MaxValue : int.Parse(a);
                    return str.Length > len ? str.Substring(0, len) : str;
            }
        }

        /// <summary>A stored value as SQL Server would show it converted to varchar (style 0).</summary>
        internal static string ToText(object v)
        {
            switch (v)
            {
                case string s: return Canonical.IsMatch(s) ? DateTime.ParseExact(s, DateFormat, Inv).ToString("MMM d yyyy h:mmtt", Us).Replace("  ", " ") : s;
                // Up to 14 decimals are written here; SQL Server's style 0 for float keeps at most
                // 6 significant digits.
                case double d: return d.ToString("0.##############", Inv);
                case byte[] b: return System.Text.Encoding.UTF8.GetString(b);
                default: return Convert.ToString(v, Inv);
            }
        }

        internal static object ConvertStyled(string type, object v, long style)
        {
            if (v == null || v is DBNull) return null;
            if (IsDateType(type)) return v is string s && style != 0 ? DateText(ParseStyled(s, style, type)) : Cast(v, type);
            if (!IsCharType(type) || !(v is string ds && Canonical.IsMatch(ds))) return Cast(v, type);
            var d = DateTime.ParseExact(ds, DateFormat, Inv);
            string f;
            switch (style)
            {
                case 1: f = "MM/dd/yy"; break; case 101: f = "MM/dd/yyyy"; break;
                case 2: f = "yy.MM.dd"; break; case 102: f = "yyyy.MM.dd"; break;
                case 3: f = "dd/MM/yy"; break; case 103: f = "dd/MM/yyyy"; break;
                case 4: f = "dd.MM.yy"; break; case 104: f = "dd.MM.yyyy"; break;
                case 5: f = "dd-MM-yy"; break; case 105: f = "dd-MM-yyyy"; break;
                case 10: f = "MM-dd-yy"; break; case 110: f = "MM-dd-yyyy"; break;
                case 11: f = "yy/MM/dd"; break; case 111: f = "yyyy/MM/dd"; break;
                case 12: f = "yyMMdd"; break; case 112: f = "yyyyMMdd"; break;
                case 8: case 108: f = "HH:mm:ss"; break;
                case 20: case 120: f = "yyyy-MM-dd HH:mm:ss"; break;
                case 21: case 121: case 25: f = "yyyy-MM-dd HH:mm:ss.fff"; break;
                case 23: f = "yyyy-MM-dd"; break;
                case 126: f = "yyyy-MM-ddTHH:mm:ss.fff"; break;
                // An unknown style silently falls back to the default format; SQL Server rejects
                // an invalid style with an error.
                default: f = "MMM d yyyy h:mmtt"; break;
            }
            return Cast(d.ToString(f, Us), type);
        }

        static DateTime ParseStyled(string s, long style, string type)
        {
            // Only styles 3, 103 and 112 are honoured when parsing. Any other style goes through
            // the US‑ordered formats, so style 104 text "01.02.2020" is read as January 2.
            var fmt = style == 103 || style == 3 ? "d/M/yyyy" : style == 112 ? "yyyyMMdd" : null;
            if (fmt != null && DateTime.TryParseExact(s.Trim(), fmt, Inv, DateTimeStyles.None, out var d)) return d;
            return ToDate(s, type);
        }

        /// <summary>T-SQL '+': concatenation of strings, else addition (a string meeting a number is converted).</summary>
        internal static object Add(object a, object b)
        {
            if (a == null || a is DBNull || b == null || b is DBNull) return null;
            if (a is string sa && b is string sb) return sa + sb;
            if (a is string da && Canonical.IsMatch(da) && !(b is string)) return DateText(DateTime.ParseExact(da, DateFormat, Inv).AddDays(Convert.ToDouble(b, Inv)));
            if (a is string) a = Cast(a, b is long ? "int" : "float");
            if (b is string) b = Cast(b, a is long ? "int" : "float");
            if (a is long la && b is long lb) return la + lb;
            return Convert.ToDouble(a, Inv) + Convert.ToDouble(b, Inv);
        }

        /// <summary>A stored value as the CLR value of the wire column.</summary>
        internal static object ToClr(object v, SqlColumn c)
        {
            if (v == null || v is DBNull) return null;
            switch (c.Type)
            {
                case SqlType.Int: return (int)(long)Cast(v, "int");
                case SqlType.BigInt: return (long)Cast(v, "bigint");
                case SqlType.SmallInt: return (short)(long)Cast(v, "smallint");
                case SqlType.TinyInt: return (byte)(long)Cast(v, "tinyint");
                case SqlType.Bit: return (long)Cast(v, "bit") != 0;
                case SqlType.Money: return Math.Round((decimal)ToDouble(v, "money"), 4);
                case SqlType.Decimal: return Math.Round((decimal)ToDouble(v, "decimal"), c.Scale);
                case SqlType.Float: return ToDouble(v, "float");
                case SqlType.Real: return (float)ToDouble(v, "real");
                case SqlType.DateTime: case SqlType.SmallDateTime: return ToDate(v, c.Type == SqlType.SmallDateTime ? "smalldatetime" : "datetime");
                case SqlType.UniqueIdentifier: return v is byte[] gb && gb.Length == 16 ? new Guid(gb) : Guid.Parse(ToText(v));
                case SqlType.VarBinary: return v is byte[] ? v : System.Text.Encoding.UTF8.GetBytes(ToText(v));
                default: return v is string s ? s : ToText(v);
            }
        }

        /// <summary>A parameter's CLR value as SQLite stores it.</summary>
        internal static object ToStored(object v)
        {
            switch (v)
            {
                case null: return null;
                case DBNull _: return null;
                case DateTime d: return DateText(d);
                case DateTimeOffset o: return DateText(o.DateTime);
                case decimal m: return (double)m;
                case bool b: return b ? 1L : 0L;
                case Guid g: return g.ToString().ToUpperInvariant();
                case int i: return (long)i;
                case short s: return (long)s;
                case byte by: return (long)by;
                case float f: return (double)f;
                default: return v;
            }
        }
    }
}
