/*
 * Describes one code category: its name, its entries, and lookups of an entry by code, by tag or
 * by typed value.
 */
#region Reference namespaces
using System.Collections.Generic;
#endregion

namespace Catalog.Code
{
    public interface ICodeTypes
    {
        CodeInfo ByCode(string code);
        CodeInfo ByTag(string tag);
        CodeInfo ByValue<T>(T value);

        string Category { get; }
        ICollection<CodeInfo> Infos { get; }
    }
}
