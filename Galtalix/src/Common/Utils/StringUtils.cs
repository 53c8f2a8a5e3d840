/*
 * Static string helpers for blank checks, trimming, whitespace handling and turning HTML fragments
 * into plain text. Most helpers treat a whitespace-only string like null through IsNullOrEmpty and
 * return a trimmed result. ToPlainText chains the HTML helpers in a fixed order and relies on the
 * shared compiled regular expressions declared at the top.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Galtalix.Common.Utils
{
    public static class StringUtils
    {
        #region ::  fields.declare :

        /// <summary>
        /// Matches opening tags that start with a letter, and closing tags; markup such as &lt;!--
        /// or &lt;!DOCTYPE starts with '!' and is not matched.
        /// </summary>
        private static readonly Regex REGEX_TAG = new Regex("(<[a-z]+[^>]*>)|(</[a-z\\d]+>)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
        /// <summary>
        /// Matches &lt;br&gt;, &lt;br/&gt; and &lt;br /&gt; in any case.
        /// </summary>
        private static readonly Regex REGEX_BR = new Regex(@"<br\s*/{0,1}>", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
        /// <summary>
        /// Without Singleline the dot stops at line breaks, so a comment spanning lines is left as
        /// is; the lazy .*? removes each comment separately.
        /// </summary>
        private static readonly Regex REGEX_HTML_COMMENT = new Regex(@"<!--\s*.*?(//){0,1}-->", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
        private static readonly Regex REGEX_WHITE_SPACE = new Regex(@"\s+", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
        private static readonly Regex REGEX_QUTATION = new Regex("(?<qutation>'|\")", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

        public const string NBSP = "&nbsp;";
        public const string BR = "<br/>";

        #endregion


        #region ::  Repeat : static

        /// <summary>
        /// Example: Repeat("ab", 3) returns "ababab" and a count of 0 returns empty; a negative
        /// count makes the capacity negative, and the StringBuilder constructor throws.
        /// </summary>
        public static string Repeat(string text, int count)
        {
            StringBuilder sb = new StringBuilder(text.Length * count);

            for (int n = 0; n < (count); n++)
            {
                sb.Append(text);
            }

            return sb.ToString();
        }

        #endregion

        #region ::  ReplaceNewLineToBr : static

        /// <summary>
        /// \r\n is tried before \n, so a Windows line break becomes one &lt;br/&gt;, not two; a
        /// lone \r is left alone.
        /// </summary>
        private static readonly Regex m_regex2BR = new Regex(@"(\r\n|\n)", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

        public static string ReplaceNewLineToBr(string text)
        {
            return m_regex2BR.Replace(text, BR);
        }

        #endregion


        #region ::  RemoveHtmlTags : static

        public static string RemoveHtmlTags(string text, string replacement)
        {
            return REGEX_TAG.Replace(text, replacement);
        }

        #region ::  RemoveHtmlTags overload : static

        public static string RemoveHtmlTags(string html)
        {
            return RemoveHtmlTags(html, string.Empty);
        }

        #endregion

        #endregion

        #region ::  RemoveInvalidFileNameChar : static

        public static string RemoveInvalidFileNameChar(string value, char replaceValue)
        {
            string validFileNameString = value;

            // The invalid set comes from the running platform, so the same input can give
            // different results on different systems.
            foreach (char invalid in Path.GetInvalidFileNameChars())
            {
                validFileNameString = validFileNameString.Replace(invalid, replaceValue);
            }

            return validFileNameString;
        }

        #endregion


        #region ::  ReplaceNull : static

        /// <summary>
        /// Whitespace-only input counts as empty and yields defaultValue; anything else comes back
        /// trimmed.
        /// </summary>
        public static string ReplaceNull(string originalValue, string defaultValue)
        {
            return (IsNullOrEmpty(originalValue) ? defaultValue : originalValue.Trim());
        }

        #region ::  ReplaceNull overload : static

        public static string ReplaceNull(string originalValue)
        {
            return ReplaceNull(originalValue, string.Empty);
        }

        #endregion

        #endregion

        #region ::  IsNullOrEmpty : static

        public static bool IsNullOrEmpty(string originalValue)
        {
            if (string.IsNullOrEmpty(originalValue))
            {
                return true;
            }

            // Trim removes all leading and trailing whitespace, so "  \t" counts as empty.
            return string.IsNullOrEmpty(originalValue.Trim());
        }

        #endregion

        #region ::  IsNotNullOrEmpty : static

        public static bool IsNotNullOrEmpty(this string originalValue)
        {
            return !IsNullOrEmpty(originalValue);
        }

        #endregion

        #region ::  ContainsWhiteSpace : static

        /// <summary>
        /// 前後の空白を除いた文字列に半角スペースを含むか
        /// </summary>
        public static bool ContainsWhiteSpace(string value)
        {
            if (string.IsNullOrEmpty(value)) { return false; }

            // Tabs and line breaks inside the value do not count.
            return value.Trim().Contains(" ");
        }

        #endregion

        #region ::  RemoveWhiteSpace

        public static string RemoveWhiteSpace(string html)
        {
            if (StringUtils.IsNullOrEmpty(html)) { return string.Empty; }

            // Only space characters are removed; tabs and line breaks inside the text stay.
            return html.Trim().Replace(" ", string.Empty);
        }

        #endregion

        #region ::  WrapWithSquareBracket : static

        public static string WrapWithSquareBracket(this string value, bool checkWhiteSpace = false)
        {
            if (StringUtils.IsNullOrEmpty(value)) { return string.Empty; }

            // With checkWhiteSpace, brackets are added only when a space remains after trimming: "
            // a b " gives "[a b]", while "ab" gives "ab".
            if (checkWhiteSpace)
            {
                return (StringUtils.ContainsWhiteSpace(value) ? string.Format("[{0}]", value.Trim()) : value.Trim());
            }
            else
            {
                return string.Format("[{0}]", value.Trim());
            }
        }

        #endregion

        #region ::  Abbreviate : static

        public static string Abbreviate(string value, int maxLength, string ellipsis)
        {
            if (StringUtils.IsNullOrEmpty(value)) { return string.Empty; }

            if (value.Trim().Length <= maxLength) { return value.Trim(); }
            // At this point the trimmed length exceeds maxLength, so Math.Min always picks
            // maxLength - 1. Example: "abcdefgh" with maxLength 5 gives "abcd...", seven
            // characters. A maxLength of 0 or below makes the length negative, and Substring
            // throws.
            return value.Trim().Substring(0, Math.Min(maxLength - 1, value.Trim().Length - 1)) + ellipsis;
        }

        #region ::  Abbreviate overload : static

        public static string Abbreviate(string value, int maxLength)
        {
            return Abbreviate(value, maxLength, "...");
        }

        #endregion

        #endregion

        #region ::  CollapseWhiteSpace : static

        public static string CollapseWhiteSpace(string value)
        {
            // Null or whitespace-only input comes back unchanged rather than as empty; otherwise
            // each run of whitespace, line breaks included, becomes one space, with no trimming.
            if (StringUtils.IsNullOrEmpty(value)) { return value; }
            return REGEX_WHITE_SPACE.Replace(value, " ");
        }

        #endregion

        #region ::  ReplaceNewLineToWhiteSpace : static

        public static string ReplaceNewLineToWhiteSpace(string value)
        {
            if (string.IsNullOrEmpty(value)) return value;
            // Only the Environment.NewLine sequence is replaced; other line endings survive until
            // CollapseWhiteSpace.
            return value.Replace(Environment.NewLine, " ");
        }

        #endregion

        #region ::  ReplaceBrToNewLine : static

        public static string ReplaceBrToNewLine(string html)
        {
            // Returns the same instance when no <br> is present; a null input makes IsMatch throw.
            if (REGEX_BR.IsMatch(html))
            {
                return REGEX_BR.Replace(html, Environment.NewLine);
            }

            return html;
        }

        #endregion

        #region ::  ToPlainText : static

        public static string ToPlainText(string html)
        {
            string ret = null;

            // The order matters. Source line breaks are flattened first so that only <br> tags
            // produce line breaks, and tags are removed after that conversion because REGEX_TAG
            // also matches <br>. Example on Windows: "<p>a\r\nb<br/>c</p>" becomes "<p>a
            // b<br/>c</p>", then "<p>a b\r\nc</p>", then "a b\r\nc".
            ret = ReplaceNewLineToWhiteSpace(html);
            ret = CollapseWhiteSpace(ret);
            ret = ReplaceBrToNewLine(ret);
            ret = RemoveHtmlTags(ret);
            // These last two steps trim the result and turn whitespace-only text into an empty
            // string; &nbsp; is removed, not turned into a space.
            ret = ReplaceNbsp(ret, string.Empty);
            ret = ReplaceHtmlComment(ret, string.Empty);

            return ret;
        }

        #region ::  ToPlainText overload : static

        public static string ToPlainText(string html, MatchEvaluator evaluator)
        {
            string ret = null;

            ret = ReplaceNewLineToWhiteSpace(html);
            ret = CollapseWhiteSpace(ret);
            // The evaluator sees every tag, <br> included, before the <br> conversion; a <br> it
            // returns unchanged still becomes a line break, and one it replaces does not.
            ret = REGEX_TAG.Replace(ret, evaluator);
            ret = ReplaceBrToNewLine(ret);
            ret = ReplaceNbsp(ret, string.Empty);
            ret = ReplaceHtmlComment(ret, string.Empty);

            return ret;
        }

        #endregion

        #endregion

        #region ::  ToFormattedPlainText : static

        public static string ToFormattedPlainText(string html, bool toBR)
        {
            // & is escaped first so that the & in the &gt; and &lt; added afterwards is not
            // escaped again. Example: "a<b&c" becomes "a&lt;b&amp;c". Quotes are left as they are.
            html = html.Replace("&", "&amp;")
                       .Replace(">", "&gt;")
                       .Replace("<", "&lt;");
            if (toBR)
            {
                html = ReplaceNewLineToBr(html);
            }

            return html;
        }

        #endregion

        #region ::  EscapeQutation : static

        public static string EscapeQutation(string text)
        {
            if (REGEX_QUTATION.IsMatch(text))
            {
                // Each quote gets a backslash in front, so it's becomes it\'s; existing
                // backslashes are not doubled.
                return REGEX_QUTATION.Replace(text, match =>
                {
                    return @"\" + match.Groups["qutation"].Value;
                });
            }

            return text;
        }

        #endregion


        #region ::  ReplaceNbsp : static

        public static string ReplaceNbsp(string html, string replacement)
        {
            if (IsNullOrEmpty(html)) { return string.Empty; }

            // Only the exact lower-case entity is replaced; a null replacement removes it.
            return html.Trim().Replace(NBSP, replacement ?? string.Empty);
        }

        #endregion

        #region ::  ReplaceHtmlComment : static

        public static string ReplaceHtmlComment(string html, string replacement)
        {
            if (IsNullOrEmpty(html)) { return string.Empty; }

            return REGEX_HTML_COMMENT.Replace(html.Trim(), replacement);
        }

        #endregion
    }
}
