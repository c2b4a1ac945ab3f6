// Stand-in for Microsoft SQL Server (see README, "stubs/"): T-SQL tokens. Parentheses become nested groups,
// dotted names one token, CASE … END one token, so the translator can work on whole operands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// Only the words in Keywords are reserved here, so any other word that SQL Server reserves,
    /// such as MERGE or WAITFOR, lexes as an ordinary Name.
    /// </summary>
    enum TK { Kw, Name, Str, Num, Var, Op, Group, Case, Raw }

    sealed class Tok
    {
        public TK K;
        public string S;
        public string[] Parts;
        public bool Quoted;
        public List<Tok> Sub;

        public bool Is(string kw) => K == TK.Kw && S == kw;
        public bool IsOp(string o) => K == TK.Op && S == o;
        /// <summary>The last part of a name (the object or column), else the text.</summary>
        public string Last => Parts != null ? Parts[Parts.Length - 1] : S;
        public bool IsSimpleName => K == TK.Name && Parts.Length == 1;
        public bool IsOperand => K != TK.Kw && K != TK.Op || Is("NULL");

        public override string ToString()
        {
            switch (K)
            {
                case TK.Name: return string.Join(".", Parts);
                case TK.Str: return "'" + S.Replace("'", "''") + "'";
                case TK.Group: return "(" + string.Join(" ", Sub) + ")";
                case TK.Case: return "CASE " + string.Join(" ", Sub) + " END";
                default: return S;
            }
        }
    }

    static class EngineLexer
    {
        internal static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "SELECT", "FROM", "WHERE", "AND", "OR", "NOT", "IN", "IS", "NULL", "LIKE", "BETWEEN", "EXISTS", "AS", "ON", "JOIN", "INNER", "LEFT", "RIGHT",
            "OUTER", "FULL", "CROSS", "GROUP", "BY", "ORDER", "HAVING", "ASC", "DESC", "DISTINCT", "UNION", "ALL", "CASE", "WHEN", "THEN", "ELSE", "END",
            "INSERT", "INTO", "VALUES", "UPDATE", "SET", "DELETE", "TOP", "OVER", "PARTITION", "ESCAPE", "EXCEPT", "INTERSECT", "PIVOT", "FOR", "IF",
            "BEGIN", "DECLARE", "EXEC", "EXECUTE", "USE", "CREATE", "DROP", "ALTER", "TRUNCATE", "TABLE", "PRIMARY", "KEY", "UNIQUE", "CONSTRAINT",
            "DEFAULT", "IDENTITY", "FOREIGN", "REFERENCES", "CHECK", "CLUSTERED", "NONCLUSTERED", "COLLATE", "PERCENT", "WITH", "TIES", "PRINT",
            "RETURN", "WHILE", "COMMIT", "ROLLBACK", "GRANT", "ANY", "SOME" };

        static readonly string[] Ops = { "<>", "!=", "<=", ">=", "!<", "!>", "+=", "-=", "*=", "/=", "(", ")", ",", ".", ";", "+", "-", "*", "/", "%", "=", "<", ">", "&", "|", "^", "~" };

        static SqlError Syntax(string near) => new SqlError(102, "Incorrect syntax near '" + near + "'.", 15);

        internal static List<Tok> Lex(string sql)
        {
            var flat = new List<Tok>();
            int i = 0, n = sql.Length;
            while (i < n)
            {
                char c = sql[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < n && sql[i + 1] == '-') { while (i < n && sql[i] != '\n') i++; continue; }
                // An unclosed block comment silently runs to the end of the batch, where SQL
                // Server reports a missing end comment mark.
                if (c == '/' && i + 1 < n && sql[i + 1] == '*')
                {
                    int depth = 0;
                    do
                    {
                        if (i + 1 < n && sql[i] == '/' && sql[i + 1] == '*') { depth++; i += 2; }
                        else if (i + 1 < n && sql[i] == '*' && sql[i + 1] == '/') { depth--; i += 2; }
                        else i++;
                    } while (depth > 0 && i < n);
                    continue;
                }
                // The N prefix is dropped, so N'x' and 'x' give the same Str token and later code
                // cannot tell Unicode literals from plain ones.
                if (c == '\'' || (c == 'N' || c == 'n') && i + 1 < n && sql[i + 1] == '\'')
                {
                    if (c != '\'') i++;
                    var sb = new StringBuilder();
                    i++;
                    while (true)
                    {
                        if (i >= n) throw new SqlError(105, "Unclosed quotation mark after the character string '" + sb + "'.", 15);
                        if (sql[i] == '\'') { if (i + 1 < n && sql[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; }
                        sb.Append(sql[i++]);
                    }
                    flat.Add(new Tok { K = TK.Str, S = sb.ToString() });
                    continue;
                }
                // Double quotes always delimit an identifier, as with QUOTED_IDENTIFIER ON; the
                // OFF setting, where SQL Server reads them as strings, is not supported.
                if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"';
                    var sb = new StringBuilder();
                    i++;
                    while (true)
                    {
                        if (i >= n) throw new SqlError(105, "Unclosed quotation mark after the character string '" + sb + "'.", 15);
                        if (sql[i] == close) { if (i + 1 < n && sql[i + 1] == close) { sb.Append(close); i += 2; continue; } i++; break; }
                        sb.Append(sql[i++]);
                    }
                    flat.Add(new Tok { K = TK.Name, Parts = new[] { sb.ToString() }, Quoted = true });
                    continue;
                }
                // Binary constants are not recognised: 0x1F lexes as the number 0 followed by the
                // name x1F; and since $ is no operator, money literals such as $5 raise error 102.
                if (char.IsDigit(c) || c == '.' && i + 1 < n && char.IsDigit(sql[i + 1]))
                {
                    int s = i;
                    while (i < n && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                    if (i < n && (sql[i] == 'e' || sql[i] == 'E') && i + 1 < n && (char.IsDigit(sql[i + 1]) || sql[i + 1] == '-' || sql[i + 1] == '+'))
                    {
                        i += 2;
                        while (i < n && char.IsDigit(sql[i])) i++;
                    }
                    flat.Add(new Tok { K = TK.Num, S = sql.Substring(s, i - s) });
                    continue;
                }
                if (c == '@' || char.IsLetter(c) || c == '_' || c == '#')
                {
                    int s = i;
                    i++;
                    while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$')) i++;
                    var w = sql.Substring(s, i - s);
                    if (c == '@') flat.Add(new Tok { K = TK.Var, S = w.ToLowerInvariant() });
                    else if (Keywords.Contains(w)) flat.Add(new Tok { K = TK.Kw, S = w.ToUpperInvariant() });
                    else flat.Add(new Tok { K = TK.Name, Parts = new[] { w } });
                    continue;
                }
                var op = Ops.FirstOrDefault(o => string.CompareOrdinal(sql, i, o, 0, o.Length) == 0);
                if (op == null) throw Syntax(c.ToString());
                flat.Add(new Tok { K = TK.Op, S = op });
                i += op.Length;
            }
            int p = 0;
            var res = Nest(flat, ref p, false);
            return res;
        }

        static List<Tok> Nest(List<Tok> flat, ref int p, bool inGroup)
        {
            var l = new List<Tok>();
            while (p < flat.Count)
            {
                var t = flat[p++];
                if (t.IsOp("(")) { l.Add(new Tok { K = TK.Group, Sub = Nest(flat, ref p, true) }); continue; }
                if (t.IsOp(")")) { if (!inGroup) throw Syntax(")"); return FoldCase(MergeNames(l)); }
                l.Add(t);
            }
            if (inGroup) throw Syntax(l.Count > 0 ? l[l.Count - 1].ToString() : "(");
            return FoldCase(MergeNames(l));
        }

        static List<Tok> MergeNames(List<Tok> l)
        {
            var r = new List<Tok>();
            for (int i = 0; i < l.Count; i++)
            {
                var t = l[i];
                if (t.K == TK.Name && i + 1 < l.Count && l[i + 1].IsOp("."))
                {
                    var parts = new List<string>(t.Parts);
                    while (i + 1 < l.Count && l[i + 1].IsOp("."))
                    {
                        var nx = i + 2 < l.Count ? l[i + 2] : null;
                        if (nx != null && nx.IsOp(".")) { parts.Add(""); i++; continue; }
                        if (nx == null || !(nx.K == TK.Name || nx.K == TK.Kw || nx.IsOp("*"))) throw Syntax(".");
                        parts.Add(nx.K == TK.Name ? nx.Parts[0] : nx.S);
                        i += 2;
                    }
                    r.Add(new Tok { K = TK.Name, Parts = parts.ToArray(), Quoted = true });
                }
                else r.Add(t);
            }
            return r;
        }

        static List<Tok> FoldCase(List<Tok> l)
        {
            var r = new List<Tok>();
            for (int i = 0; i < l.Count; i++)
            {
                if (!l[i].Is("CASE")) { r.Add(l[i]); continue; }
                int depth = 0, j = i;
                for (; j < l.Count; j++)
                {
                    if (l[j].Is("CASE")) depth++;
                    else if (l[j].Is("END") && --depth == 0) break;
                }
                if (j >= l.Count) throw Syntax("CASE");
                r.Add(new Tok { K = TK.Case, Sub = FoldCase(l.GetRange(i + 1, j - i - 1)) });
                i = j;
            }
            return r;
        }

        /// <summary>Splits a token list at top-level commas.</summary>
        internal static List<List<Tok>> SplitCommas(List<Tok> l)
        {
            var r = new List<List<Tok>> { new List<Tok>() };
            foreach (var t in l)
                if (t.IsOp(",")) r.Add(new List<Tok>());
                else r[r.Count - 1].Add(t);
            if (r.Count == 1 && r[0].Count == 0) r.Clear();
            return r;
        }

        /// <summary>A type written as tokens (VARCHAR(8), [int], DECIMAL(18,4)) as text.</summary>
        internal static string TypeText(List<Tok> l, ref int i)
        {
            if (i >= l.Count || l[i].K != TK.Name && l[i].K != TK.Kw) throw Syntax(i < l.Count ? l[i].ToString() : "");
            var name = l[i].Last;
            i++;
            if (i < l.Count && l[i].K == TK.Name && !l[i].Quoted && name.Equals("double", StringComparison.OrdinalIgnoreCase) && l[i].Last.Equals("precision", StringComparison.OrdinalIgnoreCase)) i++;
            if (i < l.Count && l[i].K == TK.Group)
            {
                name += "(" + string.Join(",", l[i].Sub.Where(t => !t.IsOp(",")).Select(t => t.K == TK.Name ? t.Last : t.S)) + ")";
                i++;
            }
            return name;
        }
    }
}
