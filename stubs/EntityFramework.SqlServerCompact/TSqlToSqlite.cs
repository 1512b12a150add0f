// Part of the SQL Server Compact stand-in: rewrites the T-SQL that EF6's SQL Server provider and
// migration generator write into SQLite's dialect, leaving string literals and [identifiers] alone.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.Entity.SqlServerCompact
{
    internal static class TSqlToSqlite
    {
        private static readonly Regex Tokens = new Regex(@"N?'(?:[^']|'')*'|\[[^\]]*\]|0x[0-9A-Fa-f]*|\w+|\s+|.", RegexOptions.Singleline);

        internal static string Rewrite(string sql)
        {
            var tokens = Tokens.Matches(sql).Cast<Match>().Select(m => m.Value).ToList();
            var output = new StringBuilder();
            // The LIMIT clause owed by a SELECT TOP, one entry for each depth of parentheses.
            var limits = new Stack<string>();
            limits.Push(null);

            for (var i = 0; i < tokens.Count; i++)
            {
                var token = tokens[i];
                if (Is(tokens, i, "[dbo]", ".")) // [dbo].[Table] -> [Table]
                {
                    i++;
                }
                else if (Is(tokens, i, "(", "max", ")")) // [nvarchar](max) -> [nvarchar]
                {
                    i += 2;
                }
                else if (token == "(")
                {
                    limits.Push(null);
                    output.Append(token);
                }
                else if (token == ")")
                {
                    output.Append(limits.Pop()).Append(token);
                }
                else if (token.StartsWith("N'")) // N'text' -> 'text'
                {
                    output.Append(token.Substring(1));
                }
                else if (token.StartsWith("0x")) // 0x1F8B -> X'1F8B'
                {
                    output.Append("X'").Append(token.Substring(2)).Append('\'');
                }
                else if (token.Equals("INSERT", StringComparison.OrdinalIgnoreCase) && !Is(tokens, i + 2, "INTO"))
                {
                    output.Append(token).Append(" INTO");
                }
                else if (token.Equals("SELECT", StringComparison.OrdinalIgnoreCase) && IsTop(tokens, i + 1, out var end, out var count))
                {
                    // SELECT TOP (n) ... -> SELECT ... LIMIT n, at the end of the same SELECT
                    limits.Pop();
                    limits.Push(" LIMIT " + count + " ");
                    output.Append(token);
                    i = end;
                }
                else
                {
                    output.Append(token);
                }
            }

            return output.Append(limits.Pop()).ToString();
        }

        /// <summary>
        /// Whether the tokens from start are " TOP (n)"; end is the index of its closing parenthesis.
        /// </summary>
        private static bool IsTop(IReadOnlyList<string> tokens, int start, out int end, out string count)
        {
            var significant = Enumerable.Range(start, tokens.Count - start).Where(k => !string.IsNullOrWhiteSpace(tokens[k])).Take(4).ToList();
            end = significant.LastOrDefault();
            count = significant.Count == 4 ? tokens[significant[2]] : null;
            return significant.Count == 4 && Is(tokens, significant[0], "TOP") && tokens[significant[1]] == "(" &&
                   count.All(char.IsDigit) && tokens[end] == ")";
        }

        private static bool Is(IReadOnlyList<string> tokens, int start, params string[] expected) =>
            start + expected.Length <= tokens.Count &&
            expected.Select((e, k) => tokens[start + k].Equals(e, StringComparison.OrdinalIgnoreCase)).All(x => x);
    }
}
