// A stand-in for SQL Server: turns the T-SQL that the code sends into SQLite's, and nothing more:
// TOP n (nested too), @@IDENTITY, TRUNCATE TABLE, INFORMATION_SCHEMA.TABLES, IF EXISTS ... DROP TABLE,
// IF SCHEMA_ID(..) IS NULL EXEC('CREATE SCHEMA ..') (schemas are attached databases), IDENTITY
// primary keys, (MAX) sizes and GETDATE() defaults in DDL, N'..' literals and the dbo schema (the
// main database).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServer.Stub
{
    public static class TSql
    {
        private const RegexOptions Opt = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;

        private static readonly Regex __dropIfExists = new Regex(
            @"IF\s+EXISTS\s*\(\s*SELECT\s+\*\s+FROM\s+INFORMATION_SCHEMA\.TABLES\b[^()]*\)\s*BEGIN\s+DROP\s+TABLE\s+([^\s;]+)\s+END", Opt);
        private static readonly Regex __createSchema = new Regex(
            @"IF\s+SCHEMA_ID\s*\(\s*N?'\w+'\s*\)\s+IS\s+NULL\s+EXEC\s*\(\s*N?'CREATE\s+SCHEMA\s+\w+'\s*\)\s*;?", Opt);
        private static readonly Regex __identity = new Regex(
            @"\b(BIG|SMALL|TINY)?INT\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+NOT\s+NULL)?\s+PRIMARY\s+KEY", Opt);
        private static readonly Regex __token = new Regex(
            @"'(?:[^']|'')*'|\[[^\]]*\]|""[^""]*""|--[^\n]*|/\*.*?\*/|@@?\w+|[A-Za-z_#]\w*|\d+(?:\.\d+)?|\s+|.", RegexOptions.Singleline);

        /// <summary>
        /// TABLE_CATALOG is the fixed text 'catalog' here, where SQL Server gives the database's
        /// name; the dbo schema stands for SQLite's main database.
        /// </summary>
        private static readonly string __tables = "(" + string.Join(" UNION ALL ",
            new[] { "main" }.Concat(SqlServerConnection.Schemas).Select(s => string.Format(
                "SELECT 'catalog' AS TABLE_CATALOG, '{0}' AS TABLE_SCHEMA, name AS TABLE_NAME, " +
                "CASE type WHEN 'view' THEN 'VIEW' ELSE 'BASE TABLE' END AS TABLE_TYPE " +
                "FROM {1}.sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite_%'",
                s == "main" ? "dbo" : s, s))) + ")";

        public static string Translate(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            sql = __dropIfExists.Replace(sql, "DROP TABLE IF EXISTS $1");
            sql = __createSchema.Replace(sql, string.Empty);
            // The seed and increment inside IDENTITY(..) are dropped, so keys follow SQLite's
            // AUTOINCREMENT from 1 upward, where SQL Server would start at the seed and step by
            // the increment.
            sql = __identity.Replace(sql, "INTEGER PRIMARY KEY AUTOINCREMENT");

            var t = __token.Matches(sql).Cast<Match>().Select(m => m.Value).ToList();
            var output = new StringBuilder();
            // Each open SELECT TOP n: the paren depth it stands at and the n to write as LIMIT.
            var limits = new Stack<Tuple<int, string>>();
            int depth = 0;
            for (int i = 0; i < t.Count; i++)
            {
                string w = t[i];
                if (w == "(" && Word(t, Next(t, i)) == "MAX" && Word(t, Next(t, Next(t, i))) == ")")
                { i = Next(t, Next(t, i)); continue; }
                if (w == "(") depth++;
                if (w == ")" || w == ";")
                {
                    while (limits.Count > 0 && limits.Peek().Item1 == depth)
                        output.Append(" LIMIT ").Append(limits.Pop().Item2).Append(' ');
                    if (w == ")") depth--;
                    output.Append(w);
                    continue;
                }
                if (w.StartsWith("--") || w.StartsWith("/*")) { output.Append(' '); continue; }
                switch (w.ToUpperInvariant())
                {
                    case "N":
                        if (i + 1 < t.Count && t[i + 1].StartsWith("'")) continue;
                        break;
                    case "GETDATE":
                        if (Word(t, Next(t, i)) == "(" && Word(t, Next(t, Next(t, i))) == ")")
                        { output.Append("datetime('now','localtime')"); i = Next(t, Next(t, i)); continue; }
                        break;
                    case "@@IDENTITY":
                        output.Append("last_insert_rowid()");
                        continue;
                    case "DBO":
                        if (i + 1 < t.Count && t[i + 1] == ".") { output.Append("main"); continue; }
                        break;
                    case "INFORMATION_SCHEMA":
                        if (i + 2 < t.Count && t[i + 1] == "." && t[i + 2].ToUpperInvariant() == "TABLES")
                        { output.Append(__tables); i += 2; continue; }
                        break;
                    case "TRUNCATE":
                        // Unlike SQL Server's TRUNCATE TABLE, DELETE FROM does not reset the
                        // identity, so SQLite's AUTOINCREMENT goes on from the highest key already
                        // used.
                        if (Word(t, Next(t, i)) == "TABLE") { output.Append("DELETE FROM"); i = Next(t, i); continue; }
                        break;
                    case "SELECT":
                        output.Append(w);
                        int j = Next(t, i);
                        if (Word(t, j) == "DISTINCT") { Copy(t, i + 1, j, output); i = j; j = Next(t, j); }
                        if (Word(t, j) == "TOP")
                        {
                            int k = Next(t, j);
                            bool paren = Word(t, k) == "(";
                            if (paren) k = Next(t, k);
                            limits.Push(Tuple.Create(depth, Word(t, k)));
                            if (paren) k = Next(t, k);
                            i = k;
                        }
                        continue;
                }
                output.Append(w);
            }
            while (limits.Count > 0)
                output.Append(" LIMIT ").Append(limits.Pop().Item2);
            return output.ToString();
        }

        /// <summary>
        /// Index of the next token after i that is not blank.
        /// </summary>
        private static int Next(List<string> t, int i)
        {
            do i++; while (i < t.Count && t[i].Trim().Length == 0);
            return i;
        }

        private static string Word(List<string> t, int i)
        {
            return i < t.Count ? t[i].ToUpperInvariant() : string.Empty;
        }

        private static void Copy(List<string> t, int from, int to, StringBuilder output)
        {
            for (int i = from; i <= to; i++) output.Append(t[i]);
        }
    }
}
