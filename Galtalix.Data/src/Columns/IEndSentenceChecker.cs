/*
 * A settable Ended flag plus a read-only ColumnAliasName; IThenSentence inherits both.
 */
using System;

namespace Galtalix.Data.Columns
{
    public interface IEndSentenceChecker
    {
        Boolean Ended { get; set; }
        String ColumnAliasName { get; }
    }
}
