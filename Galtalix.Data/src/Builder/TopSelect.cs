/*
 * Represents the TOP part of a SELECT as a count plus a method, either rows or percent. Parse
 * reads it from text, and ToString renders it back; Text returns the same string for use as column
 * text.
 */
#region Imported Types

using System;
using Galtalix.Data.Columns;
using System.Text;
using System.Text.RegularExpressions;

#endregion

namespace Galtalix.Data.Builder
{
    [Serializable]
    public class TopSelect : IDBColumnText
    {
        /// <summary>
        /// The pattern is not anchored and both keywords are optional, so the first run of digits
        /// is taken. For example, "top 10 percent" gives 10 and Percent, and "5" gives 5 and Row.
        /// </summary>
        private readonly static Regex __regex = new Regex(@"(TOP)?\s*(\d+)\s*(PERCENT)?", 
            RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        private readonly static TopSelect __none = new TopSelect(0, TopMethod.None);

        private int __topCount;
        private TopMethod __method;

        public TopSelect(int topCount, TopMethod method)
        {
            __topCount = topCount;
            __method = method;
        }

        public static TopSelect Parse(string topClause)
        {
            if (__regex.IsMatch(topClause ?? string.Empty))
            {
                Match m = __regex.Match(topClause);

                int top = 0;
                TopMethod method = TopMethod.Row;

                if (m.Groups[2].Success)
                {
                    top = Int32.Parse(m.Groups[2].Value);
                }

                if (m.Groups[3].Success)
                {
                    // IgnoreCase lets this group hold "percent" in any case, which is why it is
                    // upper-cased before the comparison.
                    if ("PERCENT".Equals(m.Groups[3].Value.ToUpper()))
                    {
                        method = TopMethod.Percent;
                    }
                }

                return new TopSelect(top, method);
            }
            // Null, empty or digit-free text throws here. A digit run too large for Int32 instead
            // makes Int32.Parse throw OverflowException.
            throw new Exception();
        }

        public int TopCount
        {
            get { return __topCount; }
        }

        public TopMethod Method
        {
            get { return __method; }
        }
        
        public string Text
        {
            get { return ToString(); }
        }

        public override string ToString()
        {
            // Gives "TOP 10 PERCENT" for Percent. Any other method leaves a trailing space, as in
            // "TOP 5 ".
            return new StringBuilder()
                .Append("TOP").Append(" ")
                .Append(__topCount).Append(" ")
                .Append(TopMethod.Percent == __method ? __method.ToString().ToUpper() : string.Empty)
                .ToString();
        }

        /// <summary>
        /// Represents Select without TOP clause
        /// </summary>
        public static TopSelect None
        {
            get { return __none; }
        }
    }
}
