/*
 * Builds the WHERE and ORDER BY parts of a map transaction query. It keeps rows whose CAT_CD is
 * one of the given category codes and filters V_MAP according to the version selection the base
 * class passes in, highest version first. The code list is kept in the base Storage under a key
 * and read back through Codes. The nested Null class only supplies column names to the builder's
 * expressions.
 */
using System.Linq;
using Galtalix.Data.Columns.Common;

namespace Catalog.Service
{
    /// <summary>
    /// 전자해도 업데이트 쿼리문을 작성
    /// </summary>
    [System.SerializableAttribute]
    public sealed class MapTxVersionCriteria : VersionCriteria
    {
        public MapTxVersionCriteria(System.Collections.Generic.IEnumerable<string> catcd, int? from, int? to)
            : base(from, to)
        {
            // An empty sequence is given as the fallback for a null catcd, so the IN clause below
            // is built from an empty array rather than from null.
            Storage.SetWhenNull("S99", catcd, Enumerable.Empty<string>());

        }
        private class Null
        {
            [Galtalix.Data.Definitions.ColumnDefinitionAttribute("CAT_CD")]
            public string CategoryCode { get; }

            [Galtalix.Data.Definitions.ColumnDefinitionAttribute("V_MAP")]
            public string SysMapVersion { get; }
        }
        /// <summary>
        /// MAP 트랜젝션 쿼리 작성
        /// </summary>
        protected override Galtalix.Data.Builder.SqlQueryBuilder Assign(Galtalix.Data.Builder.SqlQueryBuilder builder, int from, int to, VersionSelection range)
        {
            // The builder must be a SelectSqlQueryBuilder, because the ordering step below
            // dereferences b.
            var b = builder as Galtalix.Data.Builder.SelectSqlQueryBuilder;

            builder.Where.AddClause(qr => qr.In(x => x.Column<Null>(o => o.CategoryCode), Codes.ToArray()));

            // At most one version clause is added. Range uses both bounds, ExactVal and
            // GreaterThanEquals use only from, and LessThanEquals uses only to. Any other
            // selection leaves V_MAP unfiltered.
            if (VersionSelection.Range == range)
                builder.Where.AddClause(q => q.Between(x => x.Column<Null>(c => c.SysMapVersion), from, to));
            else if (VersionSelection.ExactVal == range)
                builder.Where.AddClause(q => q.Equals(x => x.Column<Null>(c => c.SysMapVersion), from));
            else if (VersionSelection.GreaterThanEquals == range)
                builder.Where.AddClause(q => q.GreaterThanEquals(x => x.Column<Null>(c => c.SysMapVersion), from));
            else if (VersionSelection.LessThanEquals == range)
                builder.Where.AddClause(q => q.LessThanEquals(x => x.Column<Null>(c => c.SysMapVersion), to));

            b.UseOrderBy = true;
            // Descending on V_MAP puts the newest map version first.
            b.OrderBy.Add(new Galtalix.Data.Columns.SortDBColumn(b.Column<Null>(c => c.SysMapVersion), Galtalix.Data.Columns.SortDirection.DESC));

            return builder;
        }

        // --------------------------------------------------------------
        public System.Collections.Generic.IEnumerable<string> Codes
        {
            get { return Storage.Get<System.Collections.Generic.IEnumerable<string>>("S99"); }
        }
    }
}
