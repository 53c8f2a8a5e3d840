/*
 * Static entry points that hand out the SQL Server builders which render statements with inlined
 * literals. Each call creates a new builder and returns it as the common SqlQueryBuilder base
 * type.
 */
using Galtalix.Data.Core;
using Galtalix.Data.Definitions;
using Galtalix.Data.Definitions.Helper;

namespace Galtalix.Data.Builder.General
{
    /**
     * 쿼리 빌더에 대한 팩토리 패턴을 적용시킨 클래스형태로, 일반적으로 재사용이 필요한 쿼리문을
     * 처리시에 전역변수처럼 사용하면 편리.
     **/
    public static class SqlStringBuilderFactory
    {
        /// <summary>
        /// The alias is passed straight to the select builder, whose own constructor defaults it to
        /// an empty string.
        /// </summary>
        public static SqlQueryBuilder SelectBuilder(TableSchema schema, string tableAliasName)
        {
            return new SelectSqlStringBuilder(schema, tableAliasName);
        }

        public static SqlQueryBuilder UpdateBuilder(TableSchema schema)
        {
            return new UpdateSqlStringBuilder(schema);
        }

        public static SqlQueryBuilder DeleteBuilder(TableSchema schema)
        {
            return new DeleteSqlStringBuilder(schema);
        }

        public static SqlQueryBuilder InsertBuilder(TableSchema schema)
        {
            return new InsertSqlStringBuilder(schema);
        }
    }
}
