// Stand-in for Microsoft SQL Server (see README, "stubs/"): turns T-SQL statements into SQLite SQL
// (functions, TOP, PIVOT, DELETE … FROM, string '+', dates written in any form) and infers result types.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    sealed class ColInfo { public string Name, Type, Default; public bool NotNull, Identity; public int Ordinal; }

    sealed class TableInfo
    {
        public string Name;
        public bool IsView;
        public List<ColInfo> Cols = new List<ColInfo>();
        public ColInfo Find(string c) => Cols.FirstOrDefault(x => x.Name.Equals(c, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>What the translation of a SELECT knows about its result columns: T-SQL types by column name.</summary>
    sealed class SelectMeta { public Dictionary<string, string> Types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); }

    sealed class EngineTranslator
    {
        /// <summary>
        /// Here sys.objects reads the same view as sys.tables and sys.server_principals the same as
        /// sys.syslogins. In SQL Server, sys.objects also lists views, procedures and constraints,
        /// while sys.tables lists only user tables, so the two give different rows there.
        /// </summary>
        internal static readonly Dictionary<string, string> SystemViews = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
            { "sys.databases", "__sys_databases" }, { "sys.syslogins", "__sys_syslogins" }, { "sys.server_principals", "__sys_syslogins" },
            { "information_schema.tables", "__is_tables" }, { "information_schema.columns", "__is_columns" },
            { "sys.tables", "__sys_tables" }, { "sys.objects", "__sys_tables" }, { "sys.columns", "__sys_columns" } };

        readonly EngineSession _s;
        readonly Dictionary<string, TableInfo> _schema;
        readonly Dictionary<string, TableInfo> _aliases = new Dictionary<string, TableInfo>(StringComparer.OrdinalIgnoreCase);
        readonly List<TableInfo> _tables = new List<TableInfo>();
        public readonly HashSet<string> Vars = new HashSet<string>();
        public readonly HashSet<string> SysViews = new HashSet<string>();
        int _exprNo;

        public EngineTranslator(EngineSession s, List<Tok> statement)
        {
            _s = s;
            _schema = s.Schema;
            if (statement != null) CollectTables(statement);
        }

        static SqlError Syntax(object near) => new SqlError(102, "Incorrect syntax near '" + near + "'.", 15);

        void CollectTables(List<Tok> l)
        {
            for (int i = 0; i < l.Count; i++)
            {
                var t = l[i];
                if (t.Sub != null) CollectTables(t.Sub);
                if (t.K == TK.Group && t.Sub.Count > 0 && t.Sub[0].Is("SELECT"))
                {
                    int k = i + 1;
                    if (k < l.Count && l[k].Is("AS")) k++;
                    if (k < l.Count && l[k].IsSimpleName) { var d = Derived(t.Sub); _aliases[l[k].Parts[0]] = d; _tables.Insert(0, d); }
                }
                if (t.K != TK.Name || !_schema.TryGetValue(ObjectName(t), out var ti)) continue;
                if (!_tables.Contains(ti)) _tables.Add(ti);
                _aliases[ti.Name] = ti;
                int j = i + 1;
                if (j < l.Count && l[j].Is("AS")) j++;
                if (j < l.Count && l[j].IsSimpleName && !(j + 1 < l.Count && l[j + 1].K == TK.Group)) _aliases[l[j].Parts[0]] = ti;
            }
        }

        /// <summary>A derived table (SELECT …) AS alias: its columns with the types its select list gives them.</summary>
        TableInfo Derived(List<Tok> select)
        {
            var inner = new EngineTranslator(_s, select);
            var meta = new SelectMeta();
            inner.NameSelectList(inner.Rewrite(select), meta);
            var d = new TableInfo();
            foreach (var c in meta.Types) d.Cols.Add(new ColInfo { Name = c.Key, Type = c.Value });
            return d;
        }

        /// <summary>The object a (possibly dotted) name means in this database: dbo and the database's own name dropped.</summary>
        internal string ObjectName(Tok t)
        {
            var p = t.Parts;
            return p.Length >= 2 && (p[p.Length - 2].Length == 0 || p[p.Length - 2].Equals("dbo", StringComparison.OrdinalIgnoreCase)) || p.Length == 1 ? p[p.Length - 1] : string.Join(".", p);
        }

        internal TableInfo Table(Tok name)
        {
            if (_schema.TryGetValue(ObjectName(name), out var t)) return t;
            throw new SqlError(208, "Invalid object name '" + string.Join(".", name.Parts) + "'.");
        }

        internal static string Q(string name) => "`" + name.Replace("`", "``") + "`";
        internal static string Lit(string s) => "'" + s.Replace("'", "''") + "'";

        /// <summary>The declared T-SQL type of a column reference, or null.</summary>
        internal string ColType(Tok t)
        {
            if (t.K != TK.Name) return null;
            var col = t.Last;
            if (t.Parts.Length >= 2)
            {
                var q = t.Parts[t.Parts.Length - 2];
                if (_aliases.TryGetValue(q, out var ti)) return ti.Find(col)?.Type;
            }
            foreach (var ti in _tables) { var c = ti.Find(col); if (c != null) return c.Type; }
            return null;
        }

        // ---------- types of expressions ----------

        internal string InferType(List<Tok> e)
        {
            if (e.Count == 1)
            {
                var t = e[0];
                switch (t.K)
                {
                    case TK.Name: return ColType(t);
                    case TK.Str: return "varchar(" + Math.Max(1, t.S.Length) + ")";
                    case TK.Num: return t.S.Contains('.') ? null : long.TryParse(t.S, out var n) && n <= int.MaxValue ? "int" : "bigint";
                    case TK.Var: return t.S.StartsWith("@@") ? (t.S == "@@version" || t.S == "@@servername" ? "nvarchar(300)" : "int") : _s.VarType(t.S);
                    case TK.Group: return InferType(t.Sub);
                    // A CASE gets the type of its first THEN branch only. SQL Server picks the
                    // result type by type precedence across all branches, so a later branch of a
                    // wider type changes the result there but not here.
                    case TK.Case:
                        int th = t.Sub.FindIndex(x => x.Is("THEN"));
                        if (th < 0) return null;
                        int end = t.Sub.FindIndex(th + 1, x => x.Is("WHEN") || x.Is("ELSE"));
                        return InferType(t.Sub.GetRange(th + 1, (end < 0 ? t.Sub.Count : end) - th - 1));
                }
                return null;
            }
            if (e.Count == 2 && (e[0].IsSimpleName && !e[0].Quoted || e[0].K == TK.Kw) && e[1].K == TK.Group) return FuncType(e[0].Last.ToUpperInvariant(), e[1].Sub);
            if (e.Count >= 3 && e[1].K == TK.Group && e[2].Is("OVER"))
            {
                var f = e[0].Last.ToUpperInvariant();
                return f == "ROW_NUMBER" || f == "RANK" || f == "DENSE_RANK" ? "bigint" : FuncType(f, e[1].Sub);
            }
            if (e.Count == 2 && (e[0].IsOp("-") || e[0].IsOp("+"))) return InferType(e.GetRange(1, 1));
            // additive (else multiplicative) chains: a string anywhere makes a string, else the widest number
            var terms = SplitTerms(e, 0, e.Count, out var ops);
            if (terms.Count == 1)
            {
                terms = new List<List<Tok>> { new List<Tok>() };
                foreach (var t in e)
                    if ((t.IsOp("*") || t.IsOp("/") || t.IsOp("%")) && terms[terms.Count - 1].Count > 0) terms.Add(new List<Tok>()); else terms[terms.Count - 1].Add(t);
            }
            if (terms.Count > 1)
            {
                var types = terms.Select(x => InferType(x)).ToList();
                if (types.All(x => x != null && EngineValues.IsCharType(x))) return "varchar(8000)";
                if (types.All(x => x != null && (EngineValues.IsNumericType(x) || EngineValues.IsCharType(x))))
                    return types.FirstOrDefault(x => EngineValues.Base(x) == "float") ?? types.FirstOrDefault(x => EngineValues.Base(x) == "money") ?? types.FirstOrDefault(x => EngineValues.Base(x) == "decimal") ?? types.First(EngineValues.IsNumericType);
            }
            return null;
        }

        string FuncType(string f, List<Tok> args)
        {
            var a = EngineLexer.SplitCommas(args);
            switch (f)
            {
                case "CAST":
                    int asi = args.FindLastIndex(x => x.Is("AS"));
                    if (asi < 0) return null;
                    int p = asi + 1;
                    return CastType(EngineLexer.TypeText(args, ref p));
                case "CONVERT": { int q = 0; return a.Count > 0 ? CastType(EngineLexer.TypeText(a[0], ref q)) : null; }
                case "SUM": case "MIN": case "MAX": case "AVG": case "ROUND": case "ABS": case "ISNULL": case "COALESCE": case "FLOOR": case "CEILING": case "NULLIF":
                    if (a.Count == 0) return null;
                    var inner = a[0].Where(x => !x.Is("DISTINCT")).ToList();
                    var t = InferType(inner);
                    if (t != null && EngineValues.Base(t) == "smallint" || EngineValues.Base(t) == "tinyint") t = f == "SUM" || f == "AVG" ? "int" : t;
                    return t;
                case "COUNT": case "LEN": case "CHARINDEX": case "DATEDIFF": case "DATEPART": case "YEAR": case "MONTH": case "DAY": case "DATALENGTH": case "ISNUMERIC": case "ISDATE": case "PATINDEX": return "int";
                case "COUNT_BIG": case "ROW_NUMBER": return "bigint";
                case "GETDATE": case "DATEADD": case "GETUTCDATE": case "SYSDATETIME": return "datetime";
                case "UPPER": case "LOWER": case "LTRIM": case "RTRIM": case "SUBSTRING": case "REPLACE": case "LEFT": case "RIGHT": case "REPLICATE": case "SPACE": case "STUFF":
                    return "varchar(8000)";
                case "QUOTENAME": case "DB_NAME": case "SUSER_SNAME": case "SUSER_NAME": case "USER_NAME": case "SERVERPROPERTY": case "HOST_NAME": case "DATENAME": return "nvarchar(256)";
                case "SCOPE_IDENTITY": case "IDENT_CURRENT": return "decimal(38,0)";
                case "NEWID": return "uniqueidentifier";
                case "OBJECT_ID": case "DB_ID": return "int";
            }
            return null;
        }

        static string CastType(string t) => EngineValues.IsCharType(t) && !t.Contains("(") ? t + "(30)" : t;

        /// <summary>Splits tokens [from,to) at binary + and -.</summary>
        static List<List<Tok>> SplitTerms(List<Tok> l, int from, int to, out List<string> ops)
        {
            var terms = new List<List<Tok>> { new List<Tok>() };
            ops = new List<string>();
            for (int k = from; k < to; k++)
            {
                var t = l[k];
                if ((t.IsOp("+") || t.IsOp("-")) && terms[terms.Count - 1].Count > 0 && terms[terms.Count - 1].Last().IsOperand)
                {
                    ops.Add(t.S);
                    terms.Add(new List<Tok>());
                }
                else terms[terms.Count - 1].Add(t);
            }
            return terms;
        }

        // ---------- emitting SQLite ----------

        static bool IsBoundary(List<Tok> l, int i)
        {
            var t = l[i];
            if (t.K == TK.Op) return t.S == "," || t.S == "=" || t.S == "<" || t.S == ">" || t.S == "<=" || t.S == ">=" || t.S == "<>" || t.S == "!=" || t.S == "!<" || t.S == "!>" || t.S == ";";
            if (t.K == TK.Kw) return !(t.Is("NULL") || t.Is("OVER") || (t.Is("LEFT") || t.Is("RIGHT")) && i + 1 < l.Count && l[i + 1].K == TK.Group);
            return false;
        }

        /// <summary>Any T-SQL token sequence (query, expression, list) as SQLite text. meta: collect result types of the outer SELECT.</summary>
        internal string Emit(List<Tok> seq, SelectMeta meta = null)
        {
            var l = Rewrite(seq);
            if (meta != null) l = NameSelectList(l, meta);
            var sb = new StringBuilder();
            int i = 0;
            while (i < l.Count)
            {
                if (IsBoundary(l, i)) { sb.Append(EmitOne(l, ref i)).Append(' '); continue; }
                int j = i;
                while (j < l.Count && !IsBoundary(l, j)) j++;
                sb.Append(EmitSegment(l, i, j)).Append(' ');
                i = j;
            }
            return sb.ToString().TrimEnd();
        }

        string EmitPlain(List<Tok> l, int from, int to)
        {
            var sb = new StringBuilder();
            for (int i = from; i < to;) sb.Append(EmitOne(l, ref i)).Append(' ');
            return sb.ToString().TrimEnd();
        }

        string EmitSegment(List<Tok> l, int from, int to)
        {
            var terms = SplitTerms(l, from, to, out var ops);
            if (!ops.Contains("+")) return EmitPlain(l, from, to);
            string acc = EmitPlain(terms[0], 0, terms[0].Count);
            string accType = InferType(terms[0]);
            for (int k = 0; k < ops.Count; k++)
            {
                var term = terms[k + 1];
                var tt = InferType(term);
                var ts = EmitPlain(term, 0, term.Count);
                if (ops[k] == "-") { acc = "(" + acc + " - " + ts + ")"; accType = accType != null && tt != null && EngineValues.IsNumericType(accType) && EngineValues.IsNumericType(tt) ? accType : null; continue; }
                bool num = accType != null && tt != null && EngineValues.IsNumericType(accType) && EngineValues.IsNumericType(tt);
                bool str = accType != null && tt != null && EngineValues.IsCharType(accType) && EngineValues.IsCharType(tt);
                acc = num ? "(" + acc + " + " + ts + ")" : str ? "(" + acc + " || " + ts + ")" : "tsql_add(" + acc + ", " + ts + ")";
                accType = num ? accType : str ? "varchar(8000)" : null;
            }
            return acc;
        }

        string EmitOne(List<Tok> l, ref int i)
        {
            var t = l[i++];
            switch (t.K)
            {
                case TK.Kw:
                    if ((t.S == "LEFT" || t.S == "RIGHT") && i < l.Count && l[i].K == TK.Group) return EmitFunc(t.S, l[i++].Sub);
                    return t.S;
                case TK.Name:
                    if (t.IsSimpleName && !t.Quoted && i < l.Count && l[i].K == TK.Group) return EmitFunc(t.S ?? t.Parts[0], l[i++].Sub);
                    return EmitName(t);
                case TK.Str: return Lit(t.S);
                case TK.Num: return t.S;
                case TK.Var: return EmitVar(t.S);
                case TK.Op: return t.S == "!<" ? ">=" : t.S == "!>" ? "<=" : t.S;
                case TK.Group: return "(" + Emit(t.Sub) + ")";
                case TK.Case: return "CASE " + Emit(t.Sub) + " END";
                default: return t.S;
            }
        }

        internal string EmitVar(string v)
        {
            switch (v)
            {
                case "@@version": return Lit(_s.Engine.VersionText);
                case "@@rowcount": return _s.LastRowCount.ToString();
                case "@@identity": return "last_insert_rowid()";
                // @@trancount here is only 0 or 1, while SQL Server counts nested BEGIN
                // TRANSACTION levels. @@error below is always 0, where SQL Server gives the error
                // number of the last statement. @@spid is always 51 rather than the session id of
                // the connection.
                case "@@trancount": return _s.InTransaction ? "1" : "0";
                case "@@error": return "0";
                case "@@spid": return "51";
                case "@@servername": return Lit(Environment.MachineName);
            }
            if (!_s.HasVar(v)) throw new SqlError(137, "Must declare the scalar variable \"" + v + "\".", 15);
            Vars.Add(v);
            return v;
        }

        internal string EmitName(Tok t)
        {
            var p = t.Parts;
            if (p.Length == 2 && SystemViews.TryGetValue(p[0] + "." + p[1], out var sv)) { SysViews.Add(sv); return "temp." + Q(sv); }
            int start = 0;
            if (p.Length >= 3 && (p[p.Length - 2].Length == 0 || p[p.Length - 2].Equals("dbo", StringComparison.OrdinalIgnoreCase)))
            {
                // A three-part name naming another database fails with error 208 here, while SQL
                // Server resolves such a name in that other database.
                if (p.Length == 3 && !p[0].Equals(_s.Database, StringComparison.OrdinalIgnoreCase)) throw new SqlError(208, "Invalid object name '" + string.Join(".", p) + "'.");
                start = p.Length - 1;
            }
            else if (p.Length == 2 && p[0].Equals("dbo", StringComparison.OrdinalIgnoreCase)) start = 1;
            return string.Join(".", p.Skip(start).Select(x => x == "*" ? "*" : Q(x)));
        }

        string EmitFunc(string name, List<Tok> args)
        {
            var a = EngineLexer.SplitCommas(args);
            string A(int k) => k < a.Count ? Emit(a[k]) : throw new SqlError(174, "The " + name.ToLowerInvariant() + " function requires more arguments.", 15);
            string Part(int k) => k < a.Count && a[k].Count == 1 ? Lit((a[k][0].K == TK.Str ? a[k][0].S : a[k][0].Last).ToLowerInvariant()) : throw Syntax(name);
            switch (name.ToUpperInvariant())
            {
                case "ISNULL": return "ifnull(" + A(0) + ", " + A(1) + ")";
                case "NULLIF": return "nullif(" + A(0) + ", " + (a.Count > 1 && a[1].Count == 1 && EngineValues.IsDateType(InferType(a[0])) ? EmitPlain(new List<Tok> { AsDate(a[1][0]) }, 0, 1) : A(1)) + ")";
                case "GETDATE": case "SYSDATETIME": case "CURRENT_TIMESTAMP": return "tsql_getdate()";
                case "GETUTCDATE": case "SYSUTCDATETIME": return "tsql_getutcdate()";
                case "CAST":
                    {
                        int asi = args.FindLastIndex(x => x.Is("AS"));
                        if (asi < 0) throw Syntax("CAST");
                        int p = asi + 1;
                        var type = EngineLexer.TypeText(args, ref p);
                        var src = args.GetRange(0, asi);
                        var v = Emit(src);
                        if (EngineValues.IsCharType(type) && EngineValues.Base(InferType(src)).Contains("money")) v = "CASE WHEN (" + v + ") IS NULL THEN NULL ELSE printf('%.2f', " + v + ") END";
                        return "tsql_cast(" + v + ", " + Lit(type) + ")";
                    }
                case "CONVERT":
                    {
                        int p = 0;
                        var type = EngineLexer.TypeText(a[0], ref p);
                        return "tsql_convert(" + Lit(type) + ", " + A(1) + ", " + (a.Count > 2 ? A(2) : "0") + ")";
                    }
                case "LEN": return "tsql_len(" + A(0) + ")";
                // SQLite length() counts characters for text values, while DATALENGTH in SQL
                // Server counts bytes. For nvarchar N'abc', SQL Server gives 6, but this
                // translation gives 3 when the value is stored as text.
                case "DATALENGTH": return "length(" + A(0) + ")";
                case "SUBSTRING": return "substr(" + A(0) + ", " + A(1) + ", " + A(2) + ")";
                case "CHARINDEX": return "tsql_charindex(" + A(0) + ", " + A(1) + ", " + (a.Count > 2 ? A(2) : "1") + ")";
                case "LEFT": return "substr(" + A(0) + ", 1, " + A(1) + ")";
                case "RIGHT": return "tsql_right(" + A(0) + ", " + A(1) + ")";
                case "QUOTENAME": return "tsql_quotename(" + A(0) + ", " + (a.Count > 1 ? A(1) : "'['") + ")";
                case "NEWID": return "tsql_newid()";
                case "SCOPE_IDENTITY": return "last_insert_rowid()";
                case "SERVERPROPERTY": return "tsql_serverproperty(" + A(0) + ")";
                case "DB_NAME": return a.Count == 0 ? Lit(_s.Database) : "tsql_dbname(" + A(0) + ")";
                case "DB_ID": return "tsql_dbid(" + (a.Count == 0 ? Lit(_s.Database) : A(0)) + ")";
                // The login is returned whatever argument is passed. SUSER_SNAME(sid) in SQL
                // Server looks up the login of the given sid. USER_NAME below is always dbo, even
                // when an id is passed, unlike SQL Server, which gives the database user of the
                // current session or of that id.
                case "SUSER_SNAME": case "SUSER_NAME": case "ORIGINAL_LOGIN": return Lit(_s.Login);
                case "USER_NAME": return Lit("dbo");
                case "HOST_NAME": return Lit(Environment.MachineName);
                case "DATEADD": return "tsql_dateadd(" + Part(0) + ", " + A(1) + ", " + A(2) + ")";
                case "DATEDIFF": return "tsql_datediff(" + Part(0) + ", " + A(1) + ", " + A(2) + ")";
                case "DATEPART": return "tsql_datepart(" + Part(0) + ", " + A(1) + ")";
                case "DATENAME": return "tsql_datename(" + Part(0) + ", " + A(1) + ")";
                case "YEAR": case "MONTH": case "DAY": return "tsql_datepart(" + Lit(name.ToLowerInvariant()) + ", " + A(0) + ")";
                case "CEILING": return "ceil(" + A(0) + ")";
                case "POWER": return "pow(" + A(0) + ", " + A(1) + ")";
                case "REPLICATE": return "tsql_replicate(" + A(0) + ", " + A(1) + ")";
                case "SPACE": return "tsql_replicate(' ', " + A(0) + ")";
                case "ISNUMERIC": return "tsql_isnumeric(" + A(0) + ")";
                case "ISDATE": return "tsql_isdate(" + A(0) + ")";
                case "COUNT_BIG": return "count(" + Emit(args) + ")";
                // The value is the table's rowid in sqlite_master, not a SQL Server object id, and
                // only tables and views are found. SQL Server's OBJECT_ID also finds procedures,
                // functions and constraints.
                case "OBJECT_ID": return "(SELECT rowid FROM sqlite_master WHERE type IN ('table','view') AND name = tsql_objname(" + A(0) + ") COLLATE NOCASE)";
                case "STR": return "tsql_cast(round(" + A(0) + ", " + (a.Count > 2 ? A(2) : "0") + "), 'varchar(" + (a.Count > 1 && a[1].Count == 1 ? a[1][0].S : "10") + ")')";
                default: return name + "(" + Emit(args) + ")";
            }
        }

        // ---------- rewrites of a token level ----------

        List<Tok> Rewrite(List<Tok> seq)
        {
            var l = new List<Tok>(seq);
            // WITH (NOLOCK) and other table hints
            for (int i = 0; i + 1 < l.Count; i++)
                if (l[i].Is("WITH") && l[i + 1].K == TK.Group && l[i + 1].Sub.Count > 0 && l[i + 1].Sub[0].IsSimpleName && i > 0 && l[i - 1].K == TK.Name) l.RemoveRange(i, 2);
            RewriteTop(l);
            RewritePivot(l);
            DatesInComparisons(l);
            return l;
        }

        void RewriteTop(List<Tok> l)
        {
            for (int i = 0; i < l.Count; i++)
            {
                if (!l[i].Is("SELECT")) continue;
                int j = i + 1;
                if (j < l.Count && (l[j].Is("DISTINCT") || l[j].Is("ALL"))) j++;
                if (j >= l.Count || !l[j].Is("TOP")) continue;
                if (j + 1 >= l.Count) throw Syntax("TOP");
                var n = l[j + 1];
                int k = j + 2;
                // TOP n PERCENT gets no LIMIT at all, so every row comes back; SQL Server returns
                // only that share of the rows. WITH TIES is dropped, so rows tied with the last
                // one are cut off by the LIMIT, where SQL Server returns them too.
                bool percent = k < l.Count && l[k].Is("PERCENT");
                if (percent) k++;
                if (k + 1 < l.Count && l[k].Is("WITH") && l[k + 1].K == TK.Name && l[k + 1].Last.Equals("TIES", StringComparison.OrdinalIgnoreCase)) k += 2;
                else if (k < l.Count && l[k].Is("WITH") && k + 1 < l.Count && l[k + 1].Is("TIES")) k += 2;
                l.RemoveRange(j, k - j);
                int end = i + 1;
                while (end < l.Count && !(l[end].Is("UNION") || l[end].Is("EXCEPT") || l[end].Is("INTERSECT"))) end++;
                if (!percent) l.Insert(end, new Tok { K = TK.Raw, S = "LIMIT " + EmitPlain(new List<Tok> { n }, 0, 1) });
            }
        }

        void RewritePivot(List<Tok> l)
        {
            int pv = l.FindIndex(x => x.Is("PIVOT"));
            if (pv < 0) return;
            if (pv + 1 >= l.Count || l[pv + 1].K != TK.Group) throw Syntax("PIVOT");
            int s = pv - 1;
            if (s >= 0 && l[s].IsSimpleName) s--;
            if (s >= 0 && l[s].Is("AS")) s--;
            if (s < 0 || l[s].K != TK.Group && l[s].K != TK.Name) throw Syntax("PIVOT");
            string src = l[s].K == TK.Group ? "(" + Emit(l[s].Sub) + ")" : EmitName(l[s]);
            int e = pv + 2;
            if (e < l.Count && l[e].Is("AS")) e++;
            if (e >= l.Count || !l[e].IsSimpleName) throw Syntax(")");
            var alias = l[e].Parts[0];
            var p = l[pv + 1].Sub;
            if (p.Count != 6 || p[1].K != TK.Group || !p[2].Is("FOR") || p[3].K != TK.Name || !p[4].Is("IN") || p[5].K != TK.Group) throw Syntax("PIVOT");
            var agg = p[0].Last;
            var val = p[1].Sub.Count == 1 ? p[1].Sub[0].Last : throw Syntax("PIVOT");
            var col = p[3].Last;
            var srcCols = _s.ColumnNames("SELECT * FROM " + src + " AS __pvs", Vars);
            var groupCols = srcCols.Where(c => !c.Equals(val, StringComparison.OrdinalIgnoreCase) && !c.Equals(col, StringComparison.OrdinalIgnoreCase)).Select(Q).ToList();
            var pivots = EngineLexer.SplitCommas(p[5].Sub).Select(x => x.Count == 1 ? x[0].Last : throw Syntax("IN"))
                .Select(v => agg + "(CASE WHEN " + Q(col) + " = " + Lit(v) + " THEN " + Q(val) + " END) AS " + Q(v));
            var sql = "(SELECT " + string.Join(", ", groupCols.Concat(pivots)) + " FROM " + src + " AS __pvs" + (groupCols.Count > 0 ? " GROUP BY " + string.Join(", ", groupCols) : "") + ") AS " + Q(alias);
            l.RemoveRange(s, e - s + 1);
            l.Insert(s, new Tok { K = TK.Raw, S = sql });
        }

        /// <summary>A string compared with a datetime column is read as a date (written canonically); a string variable is converted.</summary>
        void DatesInComparisons(List<Tok> l)
        {
            bool IsDateCol(Tok t) => t.K == TK.Name && EngineValues.IsDateType(ColType(t));
            for (int i = 1; i + 1 < l.Count; i++)
            {
                var t = l[i];
                if (t.K == TK.Op && (t.S == "=" || t.S == "<" || t.S == ">" || t.S == "<=" || t.S == ">=" || t.S == "<>" || t.S == "!="))
                {
                    if (IsDateCol(l[i - 1]) && !(i + 2 < l.Count && IsArith(l[i + 2]))) l[i + 1] = AsDate(l[i + 1]);
                    else if (IsDateCol(l[i + 1]) && !(i >= 2 && IsArith(l[i - 2]))) l[i - 1] = AsDate(l[i - 1]);
                }
                else if (t.Is("BETWEEN") && i + 3 < l.Count && IsDateCol(l[i - 1]) && l[i + 2].Is("AND"))
                {
                    l[i + 1] = AsDate(l[i + 1]);
                    l[i + 3] = AsDate(l[i + 3]);
                }
                else if (t.Is("IN") && IsDateCol(l[i - 1]) && l[i + 1].K == TK.Group && !(l[i + 1].Sub.Count > 0 && l[i + 1].Sub[0].Is("SELECT")))
                    l[i + 1] = new Tok { K = TK.Group, Sub = l[i + 1].Sub.Select(AsDate).ToList() };
            }
        }

        static bool IsArith(Tok t) => t.K == TK.Op && (t.S == "+" || t.S == "-" || t.S == "*" || t.S == "/");

        Tok AsDate(Tok t)
        {
            if (t.K == TK.Str) return new Tok { K = TK.Str, S = EngineValues.DateText(EngineValues.ToDate(t.S, "datetime")) };
            if (t.K == TK.Var && !t.S.StartsWith("@@") && !EngineValues.IsDateType(_s.VarType(t.S))) return new Tok { K = TK.Raw, S = "tsql_cast(" + EmitVar(t.S) + ", 'datetime')" };
            return t;
        }

        /// <summary>Gives every result column of the outer SELECT a name SQL Server would give and records its type.</summary>
        List<Tok> NameSelectList(List<Tok> l, SelectMeta meta)
        {
            int s = l.FindIndex(x => x.Is("SELECT"));
            if (s < 0) return l;
            int i = s + 1;
            if (i < l.Count && (l[i].Is("DISTINCT") || l[i].Is("ALL"))) i++;
            int e = i;
            while (e < l.Count && !(l[e].Is("FROM") || l[e].Is("INTO") || l[e].Is("WHERE") || l[e].Is("GROUP") || l[e].Is("ORDER") || l[e].Is("UNION") || l[e].Is("EXCEPT") || l[e].Is("INTERSECT") || l[e].Is("HAVING") || l[e].K == TK.Raw && l[e].S.StartsWith("LIMIT"))) e++;
            var items = EngineLexer.SplitCommas(l.GetRange(i, e - i));
            var outList = new List<Tok>();
            foreach (var it in items)
            {
                if (it.Count == 0) throw Syntax(",");
                if (outList.Count > 0) outList.Add(new Tok { K = TK.Op, S = "," });
                string alias = null;
                var expr = it;
                int n = it.Count;
                if (n >= 3 && it[n - 2].Is("AS") && (it[n - 1].IsSimpleName || it[n - 1].K == TK.Str)) { alias = it[n - 1].K == TK.Str ? it[n - 1].S : it[n - 1].Parts[0]; expr = it.GetRange(0, n - 2); }
                else if (n >= 2 && (it[n - 1].IsSimpleName || it[n - 1].K == TK.Str) && it[n - 2].IsOperand && !(n == 2 && it[1].K == TK.Group)) { alias = it[n - 1].K == TK.Str ? it[n - 1].S : it[n - 1].Parts[0]; expr = it.GetRange(0, n - 1); }
                else if (n >= 3 && (it[0].IsSimpleName || it[0].K == TK.Str) && it[1].IsOp("=")) { alias = it[0].K == TK.Str ? it[0].S : it[0].Parts[0]; expr = it.GetRange(2, n - 2); }
                outList.AddRange(expr);
                if (alias == null && expr.Count == 1 && (expr[0].K == TK.Name || expr[0].IsOp("*")))
                {
                    if (ColType(expr[0]) is string ct) meta.Types[expr[0].Last] = ct;
                    var star = expr[0].IsOp("*") ? _tables : expr[0].Last == "*" && _aliases.TryGetValue(expr[0].Parts[expr[0].Parts.Length - 2], out var st) ? new List<TableInfo> { st } : new List<TableInfo>();
                    foreach (var c in star.Where(x => x.Name == null).SelectMany(x => x.Cols)) if (c.Type != null && !meta.Types.ContainsKey(c.Name)) meta.Types[c.Name] = c.Type;
                    continue;
                }
                if (alias == null) alias = "__e" + (_exprNo++);
                var type = InferType(expr);
                if (type != null) meta.Types[alias] = type;
                outList.Add(new Tok { K = TK.Kw, S = "AS" });
                outList.Add(new Tok { K = TK.Raw, S = Q(alias) });
            }
            var r = l.GetRange(0, i);
            r.AddRange(outList);
            r.AddRange(l.GetRange(e, l.Count - e));
            return r;
        }

        // ---------- statements ----------

        /// <summary>A value written into a column of the given type, converted as SQL Server would.</summary>
        string Conv(string sql, string type, List<Tok> e = null)
        {
            if (type == null || EngineValues.IsCharType(type)) return sql;
            if (e != null && e.Count == 1 && (e[0].Is("NULL") || e[0].K == TK.Num && EngineValues.IsNumericType(type) && !EngineValues.Base(type).Contains("int"))) return sql;
            return "tsql_cast(" + sql + ", " + Lit(type) + ")";
        }

        internal string Insert(List<Tok> l)
        {
            int i = 1;
            if (i < l.Count && l[i].Is("INTO")) i++;
            if (i >= l.Count || l[i].K != TK.Name) throw Syntax(i < l.Count ? l[i] : (object)"INSERT");
            var table = Table(l[i++]);
            List<ColInfo> cols;
            if (i < l.Count && l[i].K == TK.Group && !(l[i].Sub.Count > 0 && l[i].Sub[0].Is("SELECT")))
            {
                cols = EngineLexer.SplitCommas(l[i].Sub).Select(c => c.Count == 1 && c[0].K == TK.Name ? table.Find(c[0].Last) ?? throw new SqlError(207, "Invalid column name '" + c[0].Last + "'.") : throw Syntax(c.FirstOrDefault())).ToList();
                i++;
            }
            else cols = table.Cols.Where(c => !c.Identity).ToList();
            var head = "INSERT INTO " + Q(table.Name) + " (" + string.Join(", ", cols.Select(c => Q(c.Name))) + ") ";
            if (i < l.Count && l[i].Is("VALUES"))
            {
                var rows = EngineLexer.SplitCommas(l.GetRange(i + 1, l.Count - i - 1));
                var sb = new StringBuilder(head).Append("VALUES ");
                for (int r = 0; r < rows.Count; r++)
                {
                    if (rows[r].Count != 1 || rows[r][0].K != TK.Group) throw Syntax(rows[r].FirstOrDefault() ?? (object)",");
                    var vals = EngineLexer.SplitCommas(rows[r][0].Sub);
                    if (vals.Count != cols.Count)
                        throw new SqlError(vals.Count > cols.Count ? 110 : 109, vals.Count > cols.Count
                            ? "There are fewer columns in the INSERT statement than values specified in the VALUES clause. The number of values in the VALUES clause must match the number of columns specified in the INSERT statement."
                            : "There are more columns in the INSERT statement than values specified in the VALUES clause. The number of values in the VALUES clause must match the number of columns specified in the INSERT statement.");
                    if (r > 0) sb.Append(", ");
                    sb.Append('(').Append(string.Join(", ", vals.Select((v, k) => Conv(Emit(v), cols[k].Type, v)))).Append(')');
                }
                return sb.ToString();
            }
            if (i + 1 < l.Count && l[i].Is("DEFAULT") && l[i + 1].Is("VALUES")) return "INSERT INTO " + Q(table.Name) + " DEFAULT VALUES";
            if (i >= l.Count || !(l[i].Is("SELECT") || l[i].K == TK.Group || l[i].Is("WITH"))) throw Syntax(i < l.Count ? l[i] : (object)table.Name);
            var query = Emit(l.GetRange(i, l.Count - i));
            if (cols.All(c => c.Type == null || EngineValues.IsCharType(c.Type))) return head + query;
            var names = cols.Select((c, k) => "c" + k).ToList();
            return "WITH __src(" + string.Join(", ", names) + ") AS (" + query + ") " + head + "SELECT " + string.Join(", ", cols.Select((c, k) => Conv(names[k], c.Type))) + " FROM __src";
        }

        internal string Update(List<Tok> l)
        {
            if (l.Count < 2 || l[1].K != TK.Name) throw Syntax(l.Count > 1 ? l[1] : (object)"UPDATE");
            var table = Table(l[1]);
            int i = 2;
            if (i >= l.Count || !l[i].Is("SET")) throw Syntax(i < l.Count ? l[i] : (object)table.Name);
            i++;
            int e = i;
            while (e < l.Count && !l[e].Is("FROM") && !l[e].Is("WHERE")) e++;
            if (e < l.Count && l[e].Is("FROM")) throw new SqlError(102, "Incorrect syntax near 'FROM'. (UPDATE … FROM is not supported by this stand-in)", 15);
            var sets = EngineLexer.SplitCommas(l.GetRange(i, e - i)).Select(a =>
            {
                if (a.Count < 3 || a[0].K != TK.Name || !a[1].IsOp("=")) throw Syntax(a.FirstOrDefault() ?? (object)"SET");
                var c = table.Find(a[0].Last) ?? throw new SqlError(207, "Invalid column name '" + a[0].Last + "'.");
                var v = a.GetRange(2, a.Count - 2);
                return Q(c.Name) + " = " + Conv(Emit(v), c.Type, v);
            });
            return "UPDATE " + Q(table.Name) + " SET " + string.Join(", ", sets) + (e < l.Count ? " " + Emit(l.GetRange(e, l.Count - e)) : "");
        }

        internal string Delete(List<Tok> l)
        {
            int i = 1;
            if (i < l.Count && l[i].Is("FROM")) i++;
            if (i >= l.Count || l[i].K != TK.Name) throw Syntax(i < l.Count ? l[i] : (object)"DELETE");
            var target = l[i++];
            if (i < l.Count && l[i].Is("FROM"))
            {
                var alias = target.Last;
                var from = l.GetRange(i + 1, l.Count - i - 1);
                TableInfo table = null;
                for (int k = 0; k < from.Count && table == null; k++)
                {
                    if (from[k].K != TK.Name) continue;
                    int a = k + 1;
                    if (a < from.Count && from[a].Is("AS")) a++;
                    if (a < from.Count && from[a].IsSimpleName && from[a].Parts[0].Equals(alias, StringComparison.OrdinalIgnoreCase) || ObjectName(from[k]).Equals(ObjectName(target), StringComparison.OrdinalIgnoreCase))
                        table = Table(from[k]);
                }
                if (table == null) throw new SqlError(208, "Invalid object name '" + alias + "'.");
                return "DELETE FROM " + Q(table.Name) + " WHERE rowid IN (SELECT " + Q(alias) + ".rowid FROM " + Emit(from) + ")";
            }
            var t = Table(target);
            return "DELETE FROM " + Q(t.Name) + (i < l.Count ? " " + Emit(l.GetRange(i, l.Count - i)) : "");
        }

        /// <summary>CREATE TABLE: keeps the declared T-SQL types; an IDENTITY column becomes the rowid.</summary>
        internal string CreateTable(string name, List<Tok> body)
        {
            var defs = new List<string>();
            var cons = new List<string>();
            string identity = null;
            foreach (var item in EngineLexer.SplitCommas(body))
            {
                if (item.Count == 0) continue;
                int i = 0;
                if (item[0].Is("CONSTRAINT")) i = 2;
                if (i < item.Count && (item[i].Is("PRIMARY") || item[i].Is("UNIQUE")))
                {
                    var g = item.FirstOrDefault(x => x.K == TK.Group) ?? throw Syntax(item[i]);
                    var cols = EngineLexer.SplitCommas(g.Sub).Select(c => c[0].Last).ToList();
                    cons.Add((item[i].Is("PRIMARY") ? "PRIMARY KEY" : "UNIQUE") + " (" + string.Join(", ", cols.Select(Q)) + ")");
                    continue;
                }
                // FOREIGN KEY and CHECK table constraints are skipped, so they are never enforced,
                // unlike SQL Server, which rejects rows that break them.
                if (i < item.Count && (item[i].Is("FOREIGN") || item[i].Is("CHECK"))) continue;
                if (item[0].K != TK.Name) throw Syntax(item[0]);
                var col = item[0].Last;
                i = 1;
                var type = System.Text.RegularExpressions.Regex.Replace(EngineLexer.TypeText(item, ref i), @"\(max\)", "(-1)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                if (EngineValues.Base(type) == "real") type = "float(24)"; // SQLite reports a REAL column like a float value
                bool notNull = false, pk = false, unique = false, ident = false;
                string dflt = null;
                // Column-level REFERENCES, CHECK and COLLATE clauses are read past and discarded,
                // so the references and checks are never enforced and a declared collation is not
                // used.
                while (i < item.Count)
                {
                    var t = item[i++];
                    // The seed and increment inside IDENTITY(seed, increment) are skipped. The
                    // column becomes a SQLite AUTOINCREMENT rowid, while SQL Server starts
                    // numbering at the seed and steps by the increment.
                    if (t.Is("IDENTITY")) { ident = true; if (i < item.Count && item[i].K == TK.Group) i++; }
                    else if (t.Is("NOT") && i < item.Count && item[i].Is("NULL")) { notNull = true; i++; }
                    else if (t.Is("NULL")) { }
                    else if (t.Is("CONSTRAINT")) i++;
                    else if (t.Is("PRIMARY") && i < item.Count && item[i].Is("KEY")) { pk = true; i++; }
                    else if (t.Is("UNIQUE")) unique = true;
                    else if (t.Is("CLUSTERED") || t.Is("NONCLUSTERED") || t.K == TK.Name && !t.Quoted && (t.Last.Equals("ROWGUIDCOL", StringComparison.OrdinalIgnoreCase) || t.Last.Equals("SPARSE", StringComparison.OrdinalIgnoreCase))) { }
                    else if (t.Is("COLLATE")) i++;
                    else if (t.Is("REFERENCES")) { i++; if (i < item.Count && item[i].K == TK.Group) i++; }
                    else if (t.Is("CHECK")) i++;
                    else if (t.Is("DEFAULT"))
                    {
                        int s = i;
                        if (i < item.Count && (item[i].IsOp("-") || item[i].IsOp("+"))) i++;
                        if (i < item.Count && item[i].IsSimpleName && !item[i].Quoted && i + 1 < item.Count && item[i + 1].K == TK.Group) i += 2; else i++;
                        dflt = DefaultSql(item.GetRange(s, i - s));
                    }
                    else if (t.Is("WITH") || t.Is("ON")) i++;
                    else throw Syntax(t);
                }
                if (ident) identity = col;
                // Every character column gets COLLATE NOCASE, so comparisons are case-insensitive
                // even where SQL Server would use a declared case-sensitive collation.
                defs.Add(Q(col) + (ident ? " INTEGER PRIMARY KEY AUTOINCREMENT" : " " + type.ToUpperInvariant() + (notNull ? " NOT NULL" : "") + (pk ? " PRIMARY KEY" : "") + (unique ? " UNIQUE" : "")
                    + (dflt != null ? " DEFAULT " + dflt : "") + (EngineValues.IsCharType(type) ? " COLLATE NOCASE" : "")));
            }
            if (identity != null)
            {
                // When a table has an IDENTITY column, any other PRIMARY KEY, on a column or as a
                // table constraint, becomes UNIQUE. SQL Server keeps it as the primary key.
                for (int k = 0; k < defs.Count; k++) if (!defs[k].Contains("AUTOINCREMENT")) defs[k] = defs[k].Replace(" PRIMARY KEY", " UNIQUE");
                cons = cons.Where(c => c != "PRIMARY KEY (" + Q(identity) + ")").Select(c => c.StartsWith("PRIMARY KEY") ? "UNIQUE" + c.Substring(11) : c).ToList();
            }
            if (defs.Count == 0) throw Syntax(")");
            return "CREATE TABLE " + Q(name) + " (" + string.Join(", ", defs.Concat(cons)) + ")";
        }

        internal string DefaultSql(List<Tok> e)
        {
            while (e.Count == 1 && e[0].K == TK.Group) e = e[0].Sub;
            if (e.Count == 2 && e[0].IsSimpleName && e[1].K == TK.Group)
            {
                var f = e[0].Last.ToUpperInvariant();
                if (f == "GETDATE" || f == "SYSDATETIME" || f == "CURRENT_TIMESTAMP") return "(strftime('%Y-%m-%d %H:%M:%f','now','localtime'))";
                if (f == "GETUTCDATE") return "(strftime('%Y-%m-%d %H:%M:%f','now'))";
                if (f == "NEWID") return "(upper(substr(hex(randomblob(4)),1) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6))))";
            }
            return "(" + Emit(e) + ")";
        }

        /// <summary>ALTER TABLE t ADD col type … [, …] / DROP COLUMN c [, …]; constraints are accepted and not kept.</summary>
        internal List<string> AlterTable(List<Tok> l)
        {
            var table = Table(l[2]);
            int i = 3;
            var r = new List<string>();
            if (i < l.Count && l[i].Is("WITH")) i += 2;
            if (i >= l.Count) throw Syntax(table.Name);
            // WITH CHECK / NOCHECK CONSTRAINT forms produce no statements here, so constraint
            // enabling and disabling has no effect, unlike SQL Server.
            if (l[i].Is("CHECK") || l[i].K == TK.Name && l[i].Last.Equals("NOCHECK", StringComparison.OrdinalIgnoreCase)) return r;
            if (l[i].K == TK.Name && l[i].Last.Equals("ADD", StringComparison.OrdinalIgnoreCase))
            {
                foreach (var item in EngineLexer.SplitCommas(l.GetRange(i + 1, l.Count - i - 1)))
                {
                    if (item.Count == 0 || item[0].Is("CONSTRAINT") || item[0].Is("PRIMARY") || item[0].Is("UNIQUE") || item[0].Is("FOREIGN") || item[0].Is("CHECK") || item[0].Is("DEFAULT")) continue;
                    var def = CreateTable(table.Name, item).Substring(("CREATE TABLE " + Q(table.Name) + " (").Length);
                    def = def.Substring(0, def.Length - 1);
                    // Adding an IDENTITY column fails here with 4901. SQL Server accepts ALTER
                    // TABLE … ADD with IDENTITY and numbers the existing rows.
                    if (def.Contains("AUTOINCREMENT")) throw new SqlError(4901, "ALTER TABLE only allows columns to be added that can contain nulls, or have a DEFAULT definition specified.");
                    // A NOT NULL column added without a DEFAULT silently loses NOT NULL here. SQL
                    // Server adds it as NOT NULL to an empty table and refuses it on a table that
                    // has rows.
                    if (def.Contains(" NOT NULL") && !def.Contains(" DEFAULT ")) def = def.Replace(" NOT NULL", "");
                    // PRIMARY KEY and UNIQUE on an added column are dropped, so SQL Server's
                    // uniqueness rule for it is not kept.
                    r.Add("ALTER TABLE " + Q(table.Name) + " ADD COLUMN " + def.Replace(" PRIMARY KEY", "").Replace(" UNIQUE", ""));
                }
                return r;
            }
            if (l[i].Is("DROP"))
            {
                i++;
                // DROP CONSTRAINT does nothing here, while SQL Server removes the constraint or
                // fails when no constraint has that name.
                if (i < l.Count && l[i].Is("CONSTRAINT")) return r;
                if (i < l.Count && l[i].K == TK.Name && l[i].Last.Equals("COLUMN", StringComparison.OrdinalIgnoreCase)) i++;
                foreach (var item in EngineLexer.SplitCommas(l.GetRange(i, l.Count - i)))
                {
                    var c = item.Count == 1 && item[0].K == TK.Name ? item[0].Last : throw Syntax(item.FirstOrDefault() ?? (object)"COLUMN");
                    if (table.Find(c) == null) throw new SqlError(4924, "ALTER TABLE DROP COLUMN failed because column '" + c + "' does not exist in table '" + table.Name + "'.");
                    r.Add("ALTER TABLE " + Q(table.Name) + " DROP COLUMN " + Q(c));
                }
                return r;
            }
            throw Syntax(l[i]);
        }
    }
}
