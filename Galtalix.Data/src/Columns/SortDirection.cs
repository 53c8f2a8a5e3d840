/*
 * Sort directions with Default equal to ASC, plus an interface that clones an object against a
 * given SqlQueryBuilder.
 */
using Galtalix.Data.Builder;

namespace Galtalix.Data.Columns
{
    /// <summary>
    /// 정렬기준
    /// </summary>
    public enum SortDirection : byte
    {
        DESC = 0x1,
        ASC = 0x2,
        Default = ASC
    }

    public interface ICloneableWithSqlBuilder
    {
        object Clone(SqlQueryBuilder container);
    }
}
