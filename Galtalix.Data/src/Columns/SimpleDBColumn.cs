/*
 * Represents a plain named column, rendered as an optional table alias and dot followed by its
 * name passed through WrapWithSquareBracket. Every cloning path ends in the virtual
 * Clone(SqlQueryBuilder). The sealed parameterless Clone reuses this column's Container, while the
 * explicit ICloneableWithSqlBuilder method lets a caller bind the copy to another builder.
 * Subclasses change what is copied only by overriding Clone(SqlQueryBuilder).
 */
using System;
using System.Linq;
using Galtalix.Data.Builder;
using System.Text;
using Galtalix.Data.Definitions;
using Galtalix.Common.Utils;
namespace Galtalix.Data.Columns
{
    [Serializable]
    public class SimpleDBColumn : DBColumn, ICloneableWithSqlBuilder
    {
        #region [Constructors]

        public SimpleDBColumn(string columnName, SqlQueryBuilder container, string columnAliasName = "")
            :base(columnName, container, columnAliasName)
        {
        }

        #endregion

        #region [Methods-Public,Override]

        public override string Wrap(DBColumn column)
        {
            StringBuilder query = new StringBuilder();

            if (this.HasTableAliasName)
            {
                // For a table alias T the text begins with T. and the wrapped name follows;
                // without an alias only the wrapped name is emitted.
                query.Append(this.TableAliasName).Append(".");
            }

            query.Append(this.ColumnName.WrapWithSquareBracket());

            return query.ToString();
        }

        #endregion

        #region [Methods-Explicit]

        object ICloneableWithSqlBuilder.Clone(SqlQueryBuilder container)
        {
            return this.Clone(container);
        }

        #endregion
        #region [Methods-Protected]

        protected sealed override object Clone()
        {
            return this.Clone(this.Container);
        }

        protected virtual object Clone(SqlQueryBuilder container)
        {
            return new SimpleDBColumn(this.ColumnName, container, this.ColumnAliasName);
        }

        #endregion
    }
}
