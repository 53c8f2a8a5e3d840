/*
 * Fluent CASE WHEN chain. Then leads to IThenSentence, which can add another CaseWhen, go to Else,
 * or End. Else leads only to End, which yields the finished DBColumn with an optional alias that
 * is empty by default.
 */
using System;
using Galtalix.Data.Builder;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Microsoft;
using Galtalix.Data.Core;
using Galtalix.Data.Core.Clauses;
using Galtalix.Data.Definitions;

namespace Galtalix.Data.Columns
{
    /// <summary>
    /// Case When
    /// </summary>
    public interface ICaseWhenSentence
    {
        IThenSentence Then(Object value);
        IElseSentence Else(Object value);
    }

    /// <summary>
    /// THEN
    /// </summary>
    public interface IThenSentence : IEndSentenceChecker, IDBColumnText
    {
        ICaseWhenSentence CaseWhen(DBColumn column, Operator @operator, Object value);
        ICaseWhenSentence CaseWhen(Operator @operator, Object value);
        IElseSentence Else(Object value);
        DBColumn End(String columnAliasName = "");
    }

    public interface IElseSentence
    {
        DBColumn End(String columnAliasName = "");
    }
}
