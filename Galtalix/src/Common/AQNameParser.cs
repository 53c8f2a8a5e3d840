/*
 * Splits an assembly-qualified name into its five parts with one anchored regular expression and
 * builds an AQName from the captured groups.
 */
namespace Galtalix.Common
{
    using System;
    using System.Text.RegularExpressions;

    internal static class AQNameParser
    {
        private static readonly Regex REGEX_ASSEMBLY_NAME = new Regex(@"^(?<type>.+?),\s+(?<assembly>[a-zA-Z0-9._-]+),\s+Version=(?<version>[a-zA-Z0-9.]+),\s+Culture=(?<culture>[a-zA-Z0-9.=-]+),\s+PublicKeyToken=(?<token>[a-zA-Z0-9.=]+)$", RegexOptions.Compiled | RegexOptions.Singleline);

        public static bool TryParse(string assemblyQualifiedName, out AQName aqname)
        {
            if (!REGEX_ASSEMBLY_NAME.IsMatch(assemblyQualifiedName))
            {
                aqname = null;
                return false;
            }

            var current = REGEX_ASSEMBLY_NAME.Match(assemblyQualifiedName);
            aqname = new AQName(
                current.Groups["type"].Value,
                current.Groups["assembly"].Value,
                current.Groups["version"].Value,
                current.Groups["culture"].Value,
                current.Groups["token"].Value);

            return true;
        }

        public static AQName Parse(string assemblyQualifiedName)
        {
            AQName aqname = null;

            // Returns null instead of throwing when the text does not match.
            return TryParse(assemblyQualifiedName, out aqname) ? aqname : null;
        }
    }
}
