/*
 * Selects notice file rows (T1) that join to their notice (T2) on parent index and to the notice
 * relation (T3) on token. Only T1 columns are returned. Customer and version filtering is
 * delegated to a NoticeTxVerCriteria built with the same customer code and bounds, which receives
 * T3's builder. The customer code is also kept in Storage, and CustCode falls back to a fixed
 * default when nothing is stored.
 */
using Galtalix.Data.Columns.Common;

namespace Catalog.Service
{
    [System.SerializableAttribute]
    public sealed class NoticeFileTxVersionCriteria : VersionCriteria
    {
        /// <summary>
        /// Created once in the constructor. Version filtering therefore uses the constructor's from
        /// and to, and Assign's own from, to and range parameters are not read here.
        /// </summary>
        private readonly Galtalix.Data.Repository.IAssignRepositoryFilter __subcriteria;

        // ------------------------------------------------------

        public NoticeFileTxVersionCriteria(string custcd, int? from, int? to)
            : base(from, to)
        {
            Storage.SetWhenNull("s_03", custcd);

            __subcriteria = new NoticeTxVerCriteria(custcd, from, to);
        }

        /// <summary>
        /// Each instance builds its own schemas for the three joined tables, aliased T1, T2 and T3
        /// in Assign.
        /// </summary>
        Galtalix.Data.Definitions.TableSchema __schema1 = Galtalix.Data.Definitions.TableSchema.New(typeof(Catalog.Domain.Owner.TxNoticeFile), true);
        Galtalix.Data.Definitions.TableSchema __schema2 = Galtalix.Data.Definitions.TableSchema.New(typeof(Catalog.Domain.Owner.TxNotice), true);
        Galtalix.Data.Definitions.TableSchema __schema3 = Galtalix.Data.Definitions.TableSchema.New(typeof(Catalog.Domain.Owner.TxNoticeRel), true);

        protected override Galtalix.Data.Builder.SqlQueryBuilder Assign(Galtalix.Data.Builder.SqlQueryBuilder builder, int from, int to, VersionSelection range)
        {
            // TxNoticeFile.PIdx = TxNotice.Idx. The completed join is cast to
            // SelectJoinSqlQueryBuilder so its parts can be addressed by alias.
            var b = ((Galtalix.Data.Builder.Join.ISqlJoinOnClause)__schema1.SelectJoinBuilder("T1", "System.Data.SqlClient")
                             .Join(__schema2, "T2", Galtalix.Data.Builder.Join.JoinType.InnerJoin))
                             .Equals(
                                    c => { return c.Column<Catalog.Domain.Owner.TxNoticeFile>(o => o.PIdx); }
                                    , c => { return c.Column<Catalog.Domain.Owner.TxNotice>(o => o.Idx); }
                                    ).Complete() as Galtalix.Data.Builder.SelectJoinSqlQueryBuilder;

            // T1 supplies every output column.
            b.InPart("T1").Builder.RegisterAll();
            // T2 supplies no columns, so it only limits files to those that have a matching
            // notice.
            b.InPart("T2").Builder.UnregisterAll();

            // The notice relation joins on the file's token; the notice criteria applies its
            // customer and version filter to that side, and DISTINCT keeps one row per file.
            ((Galtalix.Data.Builder.Join.ISqlJoinOnClause)b.Join(__schema3, "T3", Galtalix.Data.Builder.Join.JoinType.InnerJoin))
                .Equals(c => c.Column<Catalog.Domain.Owner.TxNoticeFile>(o => o.TokenId), c => c.Column<Catalog.Domain.Owner.TxNoticeRel>(o => o.TokenId)).Complete();
            // T3 likewise supplies no columns. It is only there for the sub-criteria's filters.
            b.InPart("T3").Builder.UnregisterAll();
            b.UseDistinct = true;
            // This must follow the completed T3 join, because InPart("T3") needs that part to
            // exist. T3's table is the notice relation, so NoticeTxVerCriteria adds its filters
            // directly instead of joining again.
            __subcriteria.Assign(b.InPart("T3").Builder);

            return b;
        }

        // --------------------------------------------------
        internal string CustCode
        { get { return Storage.Get<string>("s_03", "TORVELIN"); } }
    }
}
