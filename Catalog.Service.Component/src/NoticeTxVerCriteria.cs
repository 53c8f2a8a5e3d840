/*
 * Adds a customer filter on IMO and a version filter on the notice relation's Version column,
 * ordered newest first. When the given builder is for another table, it first wraps that table in
 * a DISTINCT join to the notice relation on TKN_ID. In that case it returns only the input table's
 * columns and applies the filters to the relation side. The private attributed properties supply
 * column names for the builder's expressions.
 */
using Galtalix.Data.Columns.Common;

namespace Catalog.Service
{
    [System.SerializableAttribute]
    public sealed class NoticeTxVerCriteria : VersionCriteria
    {
        /// <summary>
        /// Never assigned. Only its TKN_ID column name is used, on both sides of the join
        /// condition.
        /// </summary>
        [Galtalix.Data.Definitions.ColumnDefinitionAttribute("TKN_ID")]
        private System.Guid TokenId { get; }


        /// <summary>
        /// Reads the stored code with an empty-string fallback. The constructor already stores a
        /// default when imo is null.
        /// </summary>
        [Galtalix.Data.Definitions.ColumnDefinitionAttribute("IMO")]
        private string CustCode { get { return Storage.Get<string>("S_210", string.Empty); } }

        // -------------------------------------------------------------------

        private static readonly Galtalix.Data.Definitions.TableSchema __scmNtcRelTx
        = Galtalix.Data.Definitions.TableSchema.New(typeof(Catalog.Domain.Owner.TxNoticeRel), true);

        public NoticeTxVerCriteria(string imo, int? from, int? to)
            : base(from, to)
        {
            // A null imo is replaced by a fixed default code.
            Storage.SetWhenNull("S_210", imo, "TORVELIN");
        }
        // --------------------------------------------------

        protected override Galtalix.Data.Builder.SqlQueryBuilder Assign(Galtalix.Data.Builder.SqlQueryBuilder builder, int from, int to, VersionSelection rng)
        {
            // Receives the ORDER BY and customer clause. It stays null if the builder is not a
            // select builder, in which case no filters are added.
            Galtalix.Data.Builder.SelectSqlQueryBuilder b = null;
            Galtalix.Data.Definitions.TableSchema input = Galtalix.Data.Definitions.TableSchema.Extract(builder);
            // Table sources are compared case-insensitively, so a builder already on the notice
            // relation skips the join.
            if (!input.Source.Equals(__scmNtcRelTx.Source, System.StringComparison.InvariantCultureIgnoreCase))
            {
                // Both lambdas name TKN_ID, so the input table must have a TKN_ID column to match
                // against the relation's.
                var join = ((Galtalix.Data.Builder.Join.ISqlJoinOnClause)input.SelectJoinBuilder("T1", "System.Data.SqlClient")
                             .Join(__scmNtcRelTx, "T2", Galtalix.Data.Builder.Join.JoinType.InnerJoin))
                             .Equals(
                                    c => { return c.Column<NoticeTxVerCriteria>(o => o.TokenId); }
                                    , c => { return c.Column<NoticeTxVerCriteria>(o => o.TokenId); }
                                    ).Complete() as Galtalix.Data.Builder.SelectJoinSqlQueryBuilder;

                // DISTINCT with only T1's columns returns an input row once even when several
                // relation rows match it.
                join.UseDistinct = true;
                join.RegisterAll("T1");

                // From here, the returned builder and the target of the version clauses is the
                // join, not the original builder.
                builder = join;
                b = join.InPart("T2").Builder;
            }
            else
                b = builder as Galtalix.Data.Builder.SelectSqlQueryBuilder;

            if (null != b)
            {
                var fg = b.Column<Catalog.Domain.Owner.TxNoticeRel>(o => o.Version);

                b.UseOrderBy = true;
                b.OrderBy.Add(new Galtalix.Data.Columns.SortDBColumn(fg, Galtalix.Data.Columns.SortDirection.DESC));

                // The customer clause goes on b, while the version clauses go on builder. Both are
                // the same object when no join was made.
                b.Where.AddClause(qr => qr.Equals(x => x.Column<NoticeTxVerCriteria>(o => o.CustCode), CustCode));
                if (VersionSelection.Range == rng)
                    builder.Where.AddClause(qr => qr.Between(fg, from, to));
                else if (VersionSelection.ExactVal == rng)
                    builder.Where.AddClause(qr => qr.Equals(fg, from));
                else if (VersionSelection.GreaterThanEquals == rng)
                    builder.Where.AddClause(qr => qr.GreaterThanEquals(fg, from));
                else if (VersionSelection.LessThanEquals == rng)
                    builder.Where.AddClause(qr => qr.LessThanEquals(fg, to));
            }

            // Returns the new join when one was built, otherwise the original builder.
            return builder;
        }

    }
}
