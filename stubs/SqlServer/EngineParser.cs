// Stand-in for Microsoft SQL Server (see README, "stubs/"): splits a T-SQL batch into statements, which may be
// separated by ';' or by nothing but the next statement's first keyword, and builds IF/ELSE and BEGIN…END blocks.
using System;
using System.Collections.Generic;

namespace SqlServerStandIn
{
    sealed class Stmt
    {
        public string Kind;
        public List<Tok> Toks = new List<Tok>();
        public List<Stmt> Children = new List<Stmt>();
    }

    static class EngineParser
    {
        static readonly HashSet<string> Starts = new HashSet<string> {
            "SELECT", "INSERT", "UPDATE", "DELETE", "CREATE", "DROP", "ALTER", "TRUNCATE", "IF", "BEGIN", "END", "ELSE", "DECLARE", "SET",
            "EXEC", "EXECUTE", "USE", "PRINT", "RETURN", "WHILE", "COMMIT", "ROLLBACK", "GRANT" };

        static SqlError Syntax(object near) => new SqlError(102, "Incorrect syntax near '" + near + "'.", 15);

        internal static List<Stmt> Parse(List<Tok> t)
        {
            int i = 0;
            var l = new List<Stmt>();
            while (true)
            {
                while (i < t.Count && t[i].IsOp(";")) i++;
                if (i >= t.Count) return l;
                if (t[i].Is("END") || t[i].Is("ELSE")) throw Syntax(t[i]);
                l.Add(Statement(t, ref i));
            }
        }

        static bool IsWord(Tok t, string w) => t.K == TK.Name && !t.Quoted && t.Parts.Length == 1 && t.Parts[0].Equals(w, StringComparison.OrdinalIgnoreCase);

        static Stmt Statement(List<Tok> t, ref int i)
        {
            var k = t[i];
            if (k.K == TK.Kw)
                switch (k.S)
                {
                    case "IF":
                        {
                            i++;
                            var s = new Stmt { Kind = "IF", Toks = Until(t, ref i, "IF") };
                            if (s.Toks.Count == 0 || i >= t.Count) throw Syntax(i < t.Count ? t[i] : (object)"IF");
                            s.Children.Add(Statement(t, ref i));
                            int j = i;
                            while (j < t.Count && t[j].IsOp(";")) j++;
                            if (j < t.Count && t[j].Is("ELSE"))
                            {
                                i = j + 1;
                                if (i >= t.Count) throw Syntax("ELSE");
                                s.Children.Add(Statement(t, ref i));
                            }
                            return s;
                        }
                    case "BEGIN":
                        {
                            if (i + 1 < t.Count && (IsWord(t[i + 1], "TRAN") || IsWord(t[i + 1], "TRANSACTION")))
                            {
                                i += 2;
                                if (i < t.Count && t[i].K == TK.Name && !IsWord(t[i], "TRAN")) i++;
                                return new Stmt { Kind = "BEGINTRAN" };
                            }
                            i++;
                            var b = new Stmt { Kind = "BLOCK" };
                            while (true)
                            {
                                while (i < t.Count && t[i].IsOp(";")) i++;
                                if (i >= t.Count) throw Syntax("BEGIN");
                                if (t[i].Is("END")) { i++; return b; }
                                if (t[i].Is("ELSE")) throw Syntax("ELSE");
                                b.Children.Add(Statement(t, ref i));
                            }
                        }
                    case "COMMIT":
                    case "ROLLBACK":
                        {
                            i++;
                            if (i < t.Count && (IsWord(t[i], "TRAN") || IsWord(t[i], "TRANSACTION") || IsWord(t[i], "WORK"))) i++;
                            if (i < t.Count && t[i].K == TK.Name && !t[i].Quoted && !Starts.Contains(t[i].Last.ToUpperInvariant())) i++;
                            return new Stmt { Kind = k.S };
                        }
                    case "DECLARE": i++; return new Stmt { Kind = "DECLARE", Toks = Until(t, ref i, "DECLARE") };
                    case "SET":
                        {
                            i++;
                            if (i + 1 < t.Count && t[i].K == TK.Var && t[i + 1].K == TK.Op && t[i + 1].S.EndsWith("=")) return new Stmt { Kind = "SETVAR", Toks = Until(t, ref i, "SET") };
                            return new Stmt { Kind = "SETOPT", Toks = Until(t, ref i, "SET") };
                        }
                    case "EXEC":
                    case "EXECUTE": i++; return new Stmt { Kind = "EXEC", Toks = Until(t, ref i, "EXEC") };
                    case "USE": i++; return new Stmt { Kind = "USE", Toks = Until(t, ref i, "USE") };
                    case "PRINT":
                    // PRINT and RETURN do nothing here. The PRINT message is dropped, and RETURN
                    // does not end the batch, so the statements after it still run. In SQL Server,
                    // PRINT sends a message and RETURN exits the batch.
                    case "RETURN": i++; Until(t, ref i, "PRINT"); return new Stmt { Kind = "NOOP" };
                    // WHILE always raises error 102 here, whereas SQL Server runs WHILE loops.
                    case "WHILE": throw Syntax("WHILE");
                }
            if (k.K == TK.Kw || k.K == TK.Group) { var s = new Stmt { Kind = "SQL" }; s.Toks.Add(t[i++]); s.Toks.AddRange(Until(t, ref i, k.K == TK.Kw ? k.S : "SELECT")); return s; }
            throw Syntax(k);
        }

        /// <summary>Tokens up to the end of the current statement: ';' (consumed) or the first keyword of the next one.</summary>
        static List<Tok> Until(List<Tok> t, ref int i, string kind)
        {
            var r = new List<Tok>();
            bool seenSelect = kind == "SELECT", seenSet = false;
            for (; i < t.Count; i++)
            {
                var x = t[i];
                if (x.IsOp(";")) { i++; break; }
                if (x.K == TK.Kw && Starts.Contains(x.S))
                {
                    var prev = r.Count > 0 ? r[r.Count - 1] : null;
                    bool part = false;
                    switch (x.S)
                    {
                        case "SELECT":
                            part = prev != null && (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT") || prev.Is("AS"))
                                || kind == "INSERT" && !seenSelect || kind == "IF" && r.Count == 0;
                            if (kind == "INSERT") seenSelect = true;
                            break;
                        case "SET": part = kind == "UPDATE" && !seenSet || kind == "ALTER"; seenSet = true; break;
                        case "DROP": part = kind == "ALTER" && prev != null && r.Count <= 4; break;
                    }
                    if (!part) break;
                }
                if (kind == "INSERT" && x.Is("VALUES")) seenSelect = true;
                r.Add(x);
            }
            return r;
        }
    }
}
