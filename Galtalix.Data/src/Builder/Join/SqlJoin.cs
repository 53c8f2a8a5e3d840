using Galtalix.Data.Columns;
using Galtalix.Data.Core;
using Galtalix.Data.Definitions;
using Galtalix.Data.Definitions.Helper;
using System.Linq;
using System.Text;

namespace Galtalix.Data.Builder.Join {
    /// <summary>
    /// 比較を行う DBColumn の結合情報を管理します。
    /// </summary>
    internal class SqlJoin {
        /// <summary>
        /// Inner join is the default when no type is given.
        /// </summary>
        private JoinType __joinType = JoinType.InnerJoin;
        private ConditionalClause __on;
        private ConditionalClause __current;
        /// <summary>
        /// True when B stands for a subquery rather than a table.
        /// </summary>
        private bool __postisquery;
        private SelectSqlQueryBuilder __a;
        private SelectSqlQueryBuilder __b;

        /// <summary>
        /// 項目を初期化して新しいインスタンスを作成します。
        /// </summary>
        /// <param name="a">FromClause で記述した JOIN 対象の DBColumn です。</param>
        /// <param name="b">JoinClause で記述した JOIN 対象の DBColumn です。</param>
        /// <param name="joinType">パラメータ b で指定した JOIN 対象の結合の種類です。</param>
        /// <param name="postisquery">パラメータ b が SELECT クエリを参照するかどうかを判別する値です。</param>
        public SqlJoin(SelectSqlQueryBuilder a, SelectSqlQueryBuilder b, JoinType joinType = JoinType.InnerJoin, bool postisquery = false) {
            __a = a;
            __b = b;
            __postisquery = postisquery;
            // The ON clause is created through A's querier, and new conditions go to it until
            // CurrentClause is moved to a nested group.
            __on = a.Querier.And();
            __current = __on;
            __joinType = joinType;
        }

        /// <summary>
        /// JOIN 構文を表す文字列を返します。
        /// </summary>
        /// <returns>JOIN 構文を表す文字列。</returns>
        public override string ToString() {
            StringBuilder query = new StringBuilder(); query.Append(" ");
            // An unlisted join type writes no keyword, leaving only the table or subquery after
            // the leading space.
            if (JoinType.InnerJoin == __joinType) { query.Append("INNER JOIN"); }
            else if (JoinType.LeftOuterJoin == __joinType) { query.Append("LEFT OUTER JOIN"); }
            else if (JoinType.RightOuterJoin == __joinType) { query.Append("RIGHT OUTER JOIN"); }
            if (__postisquery) {
                // The alias is cleared while the subquery text is built so it is not applied
                // inside the subquery, then restored so it can follow the closing parenthesis.
                var tmp = B.TableAliasName; B.TableAliasName = string.Empty;
                query.Append(" ")
                    .Append("(").Append(B.NewSqlQuery(null, true).CommandText).Append(")")
                    .Append(" ");
                B.TableAliasName = tmp;
            }
            else {
                query.Append(" ")
                     .Append(B.TableSchema.FullTableName())
                     .Append(" ");
            }
            // The alias is written even when empty, giving a table name followed by spaces and
            // then ON.
            query.Append(B.TableAliasName)
                 .Append(" ")
                 .Append("ON")
                 .Append(" ")
                 .Append(__on.Text);
            return query.ToString();
        }

        /// <summary>
        /// B.Querier 句の挙動を集約した句です。
        /// </summary>
        public ConditionalClause On { get { return __on; } }

        /// <summary>
        /// 構文司へオペレーションを追加するどの条件句を参照するかを指定する値です。
        /// </summary>
        public ConditionalClause CurrentClause { get { return __current; } set { __current = value; } }

        /// <summary>
        /// SQL ビルダです。
        /// </summary>
        public SelectSqlQueryBuilder A { get { return __a; } }

        /// <summary>
        /// SQL ビルダです。
        /// </summary>
        public SelectSqlQueryBuilder B { get { return __b; } }

        /// <summary>
        /// JOIN の種類を取得します。
        /// </summary>
        public JoinType JoinType { get { return __joinType; } }

        /// <summary>
        /// B が SELECT クエリの場合 "true" します。
        /// </summary>
        public bool PostIsQuery { get { return __postisquery; } }
    }
}
