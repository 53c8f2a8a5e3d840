/*
 * Gives derived query builders an IColumn helper through the Col property. The helper is built
 * once in the constructor from this builder. The delete and single-select builders use it to read
 * primary keys and source values.
 */
namespace Galtalix.Data.Builder
{
    using Galtalix.Data.Core;
    using Galtalix.Data.Columns;
    using Galtalix.Data.Definitions;
    public abstract class ObjectSqlQueryBuilder : SqlQueryBuilder
    {
        private IColumn __col;

        public ObjectSqlQueryBuilder(TableSchema schema,
                                     string tableAliasName = "",
                                     string sqlProviderName = "System.Data.SqlClient")
            : base(schema,
                   tableAliasName,
                   sqlProviderName)
        {
            __col = ColumnFactory.New(this);
        }

        protected internal IColumn Col
        {
            get
            {
                return __col;
            }
        }
    }
}
