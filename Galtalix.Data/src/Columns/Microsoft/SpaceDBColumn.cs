/*
 * Renders SPACE(n) for a fixed count. It has no source column, so the base column name is empty.
 */
using System;
using System.Text;

using Galtalix.Data.Builder;

namespace Galtalix.Data.Columns.Microsoft
{
    [Serializable]
    class SpaceDBColumn : SimpleDBColumn
    {
        int __count;

        public SpaceDBColumn(int count, SqlQueryBuilder container, string columnAliasName = "")
            : base(string.Empty, container, columnAliasName)
        {
            __count = count;
        }

        /// <summary>
        /// Wrap ignores its argument, and the count is written as an integer, e.g. 5 gives
        /// SPACE(5).
        /// </summary>
        public override string Wrap(DBColumn column)
        {
            return new StringBuilder()
                .Append("SPACE")
                .Append("(")
                .Append(__count)
                .Append(")")
                .ToString();
        }

        protected override object Clone(SqlQueryBuilder container)
        {
            // The clone is rebuilt on the container passed in, with the same count and alias.
            return new SpaceDBColumn(__count, container, ColumnAliasName);
        }
    }
}
