/*
 * Builds SQL condition clause objects for a query builder, with one factory method per comparison
 * kind: identity, AND, OR, IN, NOT IN, NULL, NOT NULL, BETWEEN, LIKE, and six operators. Most
 * kinds accept the column in three ways: a ready DBColumn, a column name wrapped in a
 * SimpleDBColumn bound to the stored builder, or a selector delegate invoked at once with that
 * builder. The right-hand side is one of four things: a value list, a single value boxed into a
 * one-element array, a SelectSqlQueryBuilder for a subquery, or a second column. The stored
 * builder is the only state and is set once. Apart from Like, which delegates to LikeClause.Like,
 * every method constructs a new clause.
 */
using Galtalix.Data.Builder;
using Galtalix.Data.Columns;
using System;
using Galtalix.Data.Core.Clauses;

namespace Galtalix.Data.Core
{
    /// <summary>
    /// SQLのコンテキストに応じて、条件句を生成するオブジェクトへの  ClauseQuerier を作成します。
    /// </summary>
    public class ClauseQuerier
    {
        /// <summary>
        /// Builder passed to every SimpleDBColumn made from a name and to every column selector
        /// delegate; it is assigned only by the constructor, so all clauses from one ClauseQuerier
        /// share the same builder.
        /// </summary>
        private SqlQueryBuilder __container;

        public ClauseQuerier(SqlQueryBuilder container)
        {
            __container = container;
        }

        public static ClauseQuerier New(SqlQueryBuilder container)
        {
            // Static shorthand for the constructor; it keeps no cache, so each call returns a
            // separate ClauseQuerier.
            return new ClauseQuerier(container);
        }

        #region "Identity"

        /// <summary>
        /// 指定された列の絶対表示に注意し、括弧を添えず列名を表示する条件式を作成します。
        /// </summary>
        public ConditionalClause Identity(DBColumn column)
        {
            // The column is used exactly as given; the string and delegate overloads that follow
            // differ only in how they obtain the DBColumn.
            return new IdentityClause(column);
        }

        public ConditionalClause Identity(string columnName)
        {
            // A bare name is wrapped in a new SimpleDBColumn carrying the stored builder; every
            // string overload in this class uses this same wrapping.
            return new IdentityClause(new SimpleDBColumn(columnName, __container));
        }

        public ConditionalClause Identity(Func<SqlQueryBuilder, DBColumn> func)
        {
            // The selector runs immediately, once, with the stored builder, and its result becomes
            // the clause's column; the delegate itself is not kept. Every Func overload here
            // follows this pattern.
            return new IdentityClause(func(__container));
        }
        #endregion

        #region "AND"
        /// <summary>
        /// 指定された列に対する AND の条件式を作成します。
        /// </summary>
        /// <param name="column">列</param>
        /// <param name="values">値一覧</param>
        /// <returns></returns>
        public ConditionalClause And(DBColumn column, object[] values)
        {
            // AndClause.CreateText turns each value into its own equality test joined by AND, so
            // two values give "col = p0 AND col = p1", where p0 and p1 come from ParameterName.
            return new AndClause(column, values);
        }

        public ConditionalClause And(string columnName, object[] values)
        {
            return new AndClause(new SimpleDBColumn(columnName, __container), values);
        }

        public ConditionalClause And(Func<SqlQueryBuilder, DBColumn> func, object[] values)
        {
            return new AndClause(func(__container), values);
        }

        public ConditionalClause And()
        {
            // Parameterless form: the column has an empty name and the value array has zero
            // elements, so the per-value loop in AndClause.CreateText adds no comparisons.
            return new AndClause(new SimpleDBColumn(string.Empty, __container), new object[0]);
        }
        #endregion

        #region "OR"
        /// <summary>
        /// 指定された列に対する OR の条件式を作成します。
        /// </summary>
        /// <param name="colum">列</param>
        /// <param name="values">値一覧</param>
        /// <returns></returns>
        public ConditionalClause Or(DBColumn colum, object[] values)
        {
            // Built exactly like the AND forms, with OrClause receiving the same column and
            // values; how the values are joined is decided inside OrClause.
            return new OrClause(colum, values);
        }

        public ConditionalClause Or(string columnName, object[] values)
        {
            return new OrClause(new SimpleDBColumn(columnName, __container), values);
        }

        public ConditionalClause Or(Func<SqlQueryBuilder, DBColumn> func, object[] values)
        {
            return new OrClause(func(__container), values);
        }

        public ConditionalClause Or()
        {
            // Like the parameterless And, this pairs an empty-named column with a zero-length
            // value array.
            return new OrClause(new SimpleDBColumn(string.Empty, __container), new object[0]);
        }

        #endregion

        #region "NotIn"
        public ConditionalClause NotIn(DBColumn column, object[] values)
        {
            // The object[] form constructs NotInClause, while the generic T[] forms further down
            // construct NotInClause<T>; the values array is passed straight through.
            return new NotInClause(column, values);
        }

        public ConditionalClause NotIn(Func<SqlQueryBuilder, DBColumn> func, object[] values)
        {
            return new NotInClause(func(__container), values);
        }

        /// <summary>
        /// 副問い合わせを実行する、Not Inを作成します。
        /// </summary>
        /// <param name="column">列</param>
        /// <param name="builder">副問い合わせを実行する</param>
        /// <returns></returns>
        public ConditionalClause NotIn(DBColumn column, SelectSqlQueryBuilder builder)
        {
            // The subquery builder goes into a SqlQueryBuilderNotInClause instead of a value list;
            // this form takes a DBColumn or a selector, with no column-name overload.
            return new SqlQueryBuilderNotInClause(column, builder);
        }

        public ConditionalClause NotIn(Func<SqlQueryBuilder, DBColumn> func, SelectSqlQueryBuilder builder)
        {
            return new SqlQueryBuilderNotInClause(func(__container), builder);
        }

        public ConditionalClause NotIn(string columnName, object[] values)
        {
            return new NotInClause(new SimpleDBColumn(columnName, __container), values);
        }

        /// <summary>
        /// 指定された列に対して値型のリストを Not In で表示します。
        /// </summary>
        /// <param name="column">列</param>
        /// <param name="values">値一覧</param>
        /// <returns></returns>
        public ConditionalClause NotIn<T>(DBColumn column, T[] values)
        {
            // Overload resolution sends any array whose static type is not object[] (for example
            // int[] or string[]) to this generic form; an object[] argument matches both, and the
            // non-generic overload wins the tie.
            return new NotInClause<T>(column, values);
        }

        public ConditionalClause NotIn<T>(Func<SqlQueryBuilder, DBColumn> func, T[] values)
        {
            return new NotInClause<T>(func(__container), values);
        }

        public ConditionalClause NotIn<T>(string columnName, T[] values)
        {
            return new NotInClause<T>(new SimpleDBColumn(columnName, __container), values);
        }

        #endregion

        #region "In"

        /// <summary>
        /// 指定された列に対して値型のリストを In で表示します。
        /// </summary>
        /// <param name="column">列</param>
        /// <param name="values">値一覧</param>
        /// <returns></returns>
        public ConditionalClause In(DBColumn column, object[] values)
        {
            // Same split as NOT IN: object[] values go to InClause, typed arrays to InClause<T>,
            // and a SelectSqlQueryBuilder to SqlQueryBuilderInClause.
            return new InClause(column, values);
        }

        /// <summary>
        /// Inの副問い合わせを作成します。
        /// </summary>
        /// <param name="column">列</param>
        /// <param name="builder">副問い合わせのビルダ</param>
        /// <returns></returns>
        public ConditionalClause In(DBColumn column, SelectSqlQueryBuilder builder)
        {
            // The only IN subquery overload; it takes a ready DBColumn, with no name or selector
            // variant.
            return new SqlQueryBuilderInClause(column, builder);
        }

        public ConditionalClause In(string columnName, object[] values)
        {
            return new InClause(new SimpleDBColumn(columnName, __container), values);
        }

        public ConditionalClause In(Func<SqlQueryBuilder, DBColumn> func, object[] values)
        {
            // A null selector fails here with ArgumentNullException for "func", before the stored
            // builder is passed to anything.
            if (null == func)
            {
                throw new ArgumentNullException("func");
            }

            return new InClause(func(__container), values);
        }

        /// <summary>
        /// 指定された列に対して値型のリストを In で表示します。
        /// </summary>
        /// <param name="column">列</param>
        /// <param name="values">値一覧</param>
        /// <returns></returns>
        public ConditionalClause In<T>(DBColumn column, T[] values)
        {
            return new InClause<T>(column, values);
        }

        public ConditionalClause In<T>(string columnName, T[] values)
        {
            return new InClause<T>(new SimpleDBColumn(columnName, __container), values);
        }

        public ConditionalClause In<T>(Func<SqlQueryBuilder, DBColumn> func, T[] values)
        {
            if (null == func)
            {
                // Same null check as the object[] selector overload above, done before the
                // selector is invoked.
                throw new ArgumentNullException("func");
            }

            return new InClause<T>(func(__container), values);
        }

        #endregion

        #region "Null"
        /// <summary>
        /// 指定された列に対して Null の条件式を作成します。
        /// </summary>
        /// <param name="column">列</param>
        /// <returns></returns>
        public ConditionalClause Null(DBColumn column)
        {
            // NullClause and NotNullClause take only a column, with no value array, in all six of
            // their overloads.
            return new NullClause(column);
        }
        public ConditionalClause Null(Func<SqlQueryBuilder, DBColumn> func)
        {
            return new NullClause(func(__container));
        }
        public ConditionalClause Null(string columnName)
        {
            return new NullClause(new SimpleDBColumn(columnName, __container));
        }

        #endregion

        #region "NotNull"
        /// <summary>
        /// 指定された列に対して Not Null の条件式を作成します。
        /// </summary>
        /// <param name="column">列</param>
        /// <returns></returns>
        public ConditionalClause NotNull(DBColumn column)
        {
            return new NotNullClause(column);
        }
        public ConditionalClause NotNull(Func<SqlQueryBuilder, DBColumn> func)
        {
            return new NotNullClause(func(__container));
        }
        public ConditionalClause NotNull(string columnName)
        {
            return new NotNullClause(new SimpleDBColumn(columnName, __container));
        }
        #endregion

        #region "Between"

        public ConditionalClause Between<T>(DBColumn column, T value1, T value2)
        {
            // The two bounds are boxed into a new two-element array, so the in-place DateTime
            // adjustment in BetweenClause rewrites only this array. For example, two DateTime
            // bounds become midnight of the first day and 23:59:59.997 of the second.
            return new BetweenClause(column, new object[] { value1, value2 });
        }

        public ConditionalClause Between<T>(Func<SqlQueryBuilder, DBColumn> func, T value1, T value2)
        {
            // The selector runs before the array is built; the bounds keep the order value1 then
            // value2, which BetweenClause renders as the lower and upper limit.
            return new BetweenClause(func(__container), new object[] { value1, value2 });
        }

        public ConditionalClause Between<T>(string columnName, T value1, T value2)
        {
            return new BetweenClause(new SimpleDBColumn(columnName, __container), new object[] { value1, value2 });
        }
        #endregion

        #region "Like"

        public ConditionalClause Like(DBColumn column, object value, Suffix suffix)
        {
            // Building is delegated to the static LikeClause.Like, which receives the suffix
            // unchanged; how the suffix shapes the pattern is decided there.
            return LikeClause.Like(column, value, suffix);
        }

        public ConditionalClause Like(Func<SqlQueryBuilder, DBColumn> func, object value, Suffix suffix)
        {
            return LikeClause.Like(func(__container), value, suffix);
        }

        public ConditionalClause Like(string columnName, object value, Suffix suffix)
        {
            return LikeClause.Like(new SimpleDBColumn(columnName, __container), value, suffix);
        }

        #endregion

        #region ClauseInstance
        
        #region "Equals"

        /// <summary>
        /// 指定された列に対するイコールの条件式を作成します。
        /// </summary>
        /// <param name="column">列</param>
        /// <param name="value">属性</param>
        /// <returns></returns>
        public ConditionalClause Equals(DBColumn column, object value)
        {
            // These two-parameter Equals methods overload, not override, object.Equals(object), so
            // a one-argument Equals call still reaches object.Equals. The single value is wrapped
            // in a one-element array for OperatorClause, as in every operator method taking a
            // plain value.
            return new OperatorClause(column, new object[] { value }, Operator.Equals);
        }

        public ConditionalClause Equals(Func<SqlQueryBuilder, DBColumn> func, object value)
        {
            return new OperatorClause(func(__container), new object[] { value }, Operator.Equals);
        }

        public ConditionalClause Equals(string columnName, object value)
        {
            // For Equals("price", 100) the clause gets a SimpleDBColumn named "price" on the
            // stored builder, the array {100} and Operator.Equals.
            return new OperatorClause(new SimpleDBColumn(columnName, __container), new object[] { value }, Operator.Equals);
        }

        /// <summary>
        /// 副問い合わせを実行する、イコールを作成します。
        /// </summary>
        /// <param name="column">列</param>
        /// <param name="builder">副問い合わせを作るビルダ</param>
        /// <returns></returns>
        public ConditionalClause Equals(DBColumn column, SelectSqlQueryBuilder builder)
        {
            // A SelectSqlQueryBuilder argument binds here rather than to Equals(column, object)
            // because the builder type is more specific, so it reaches
            // OperatorClauseForSqlQueryBuilder instead of being treated as a value.
            return new OperatorClauseForSqlQueryBuilder(column, builder, Operator.Equals);
        }

        public ConditionalClause Equals(Func<SqlQueryBuilder, DBColumn> func, SelectSqlQueryBuilder builder)
        {
            return new OperatorClauseForSqlQueryBuilder(func(__container), builder, Operator.Equals);
        }

        public ConditionalClause Equals(string columnName, SelectSqlQueryBuilder builder)
        {
            return new OperatorClauseForSqlQueryBuilder(new SimpleDBColumn(columnName, __container), builder, Operator.Equals);
        }

        /// <summary>
        /// 2つの異なる列に対するイコールの条件式を作成します。
        /// </summary>
        /// <param name="column1">列</param>
        /// <param name="column2">列</param>
        /// <returns></returns>
        public ConditionalClause Equals(DBColumn column1, DBColumn column2)
        {
            // A second DBColumn argument binds here rather than to the object overload, since
            // DBColumn is the more specific type. ColumnOperatorClause receives column1, the
            // operator and column2 in that order. Only this DBColumn form exists for comparing two
            // columns.
            return new ColumnOperatorClause(column1, Operator.Equals, column2); ;
        }
        #endregion

        #region "NotEquals"
        /// <summary>
        /// 指定された列に対するノットイコールの条件式を作成します。
        /// </summary>
        /// <param name="column">列</param>
        /// <param name="value">属性</param>
        /// <returns></returns>
        public ConditionalClause NotEquals(DBColumn column, object value)
        {
            // The NotEquals group repeats the Equals mapping with Operator.NotEquals: plain values
            // go to OperatorClause, subquery builders to OperatorClauseForSqlQueryBuilder and
            // column pairs to ColumnOperatorClause.
            return new OperatorClause(column, new object[] { value }, Operator.NotEquals);
        }

        public ConditionalClause NotEquals(DBColumn column, SelectSqlQueryBuilder builder)
        {
            return new OperatorClauseForSqlQueryBuilder(column, builder, Operator.NotEquals);
        }

        public ConditionalClause NotEquals(string columnName, object value)
        {
            return new OperatorClause(new SimpleDBColumn(columnName, __container), new object[] { value }, Operator.NotEquals);
        }

        public ConditionalClause NotEquals(string columnName, SelectSqlQueryBuilder builder)
        {
            // A column name with a subquery builder: the name is wrapped as in the other string
            // overloads, and the builder is passed along unrendered.
            return new OperatorClauseForSqlQueryBuilder(new SimpleDBColumn(columnName, __container), builder, Operator.NotEquals);
        }

        public ConditionalClause NotEquals(Func<SqlQueryBuilder, DBColumn> func, object value)
        {
            return new OperatorClause(func(__container), new object[] { value }, Operator.NotEquals);
        }

        public ConditionalClause NotEquals(Func<SqlQueryBuilder, DBColumn> func, SelectSqlQueryBuilder builder)
        {
            return new OperatorClauseForSqlQueryBuilder(func(__container), builder, Operator.NotEquals);
        }

        public ConditionalClause NotEquals(DBColumn column1, DBColumn column2)
        {
            return new ColumnOperatorClause(column1, Operator.NotEquals, column2); ;
        }
        #endregion

        #region "GreaterThan"

        /// <summary>
        /// 指定された列に対する Greater Thanの条件式を作成します。
        /// </summary>
        /// <param name="column"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public ConditionalClause GreaterThan(DBColumn column, object value)
        {
            // GreaterThan(col, 5) passes the one-element array {5} with Operator.GreaterThan; the
            // other overloads in this group mirror the Equals ones.
            return new OperatorClause(column, new object[] { value }, Operator.GreaterThan);
        }

        public ConditionalClause GreaterThan(DBColumn column, SelectSqlQueryBuilder builder)
        {
            return new OperatorClauseForSqlQueryBuilder(column, builder, Operator.GreaterThan);
        }

        public ConditionalClause GreaterThan(string columnName, object value)
        {
            return new OperatorClause(new SimpleDBColumn(columnName, __container), new object[] { value }, Operator.GreaterThan);
        }

        public ConditionalClause GreaterThan(string columnName, SelectSqlQueryBuilder builder)
        {
            return new OperatorClauseForSqlQueryBuilder(new SimpleDBColumn(columnName, __container), builder, Operator.GreaterThan);
        }

        public ConditionalClause GreaterThan(Func<SqlQueryBuilder, DBColumn> func, object value)
        {
            return new OperatorClause(func(__container), new object[] { value }, Operator.GreaterThan);
        }

        public ConditionalClause GreaterThan(Func<SqlQueryBuilder, DBColumn> func, SelectSqlQueryBuilder builder)
        {
            return new OperatorClauseForSqlQueryBuilder(func(__container), builder, Operator.GreaterThan);
        }

        public ConditionalClause GreaterThan(DBColumn column1, DBColumn column2)
        {
            // Column-to-column form: column1 is the left operand, so GreaterThan(a, b) keeps a
            // before b in the clause.
            return new ColumnOperatorClause(column1, Operator.GreaterThan, column2); ;
        }
        #endregion

        #region "GreaterThanEquals"

        /// <summary>
        /// 指定された列に対する Greater Than Equalsの条件式を作成します。
        /// </summary>
        /// <param name="column"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public ConditionalClause GreaterThanEquals(DBColumn column, object value)
        {
            // The same mapping again, with Operator.GreaterThanEquals as the only difference from
            // the GreaterThan group.
            return new OperatorClause(column, new object[] { value }, Operator.GreaterThanEquals);
        }

        public ConditionalClause GreaterThanEquals(DBColumn column, SelectSqlQueryBuilder builder)
        {
            return new OperatorClauseForSqlQueryBuilder(column, builder, Operator.GreaterThanEquals);
        }

        public ConditionalClause GreaterThanEquals(string columnName, object value)
        {
            return new OperatorClause(new SimpleDBColumn(columnName, __container), new object[] { value }, Operator.GreaterThanEquals);
        }

        public ConditionalClause GreaterThanEquals(string columnName, SelectSqlQueryBuilder builder)
        {
            return new OperatorClauseForSqlQueryBuilder(new SimpleDBColumn(columnName, __container), builder, Operator.GreaterThanEquals);
        }

        public ConditionalClause GreaterThanEquals(Func<SqlQueryBuilder, DBColumn> func, object value)
        {
            return new OperatorClause(func(__container), new object[] { value }, Operator.GreaterThanEquals);
        }

        public ConditionalClause GreaterThanEquals(Func<SqlQueryBuilder, DBColumn> func, SelectSqlQueryBuilder builder)
        {
            return new OperatorClauseForSqlQueryBuilder(func(__container), builder, Operator.GreaterThanEquals);
        }

        public ConditionalClause GreaterThanEquals(DBColumn column1, DBColumn column2)
        {
            return new ColumnOperatorClause(column1, Operator.GreaterThanEquals, column2); ;
        }
        #endregion

        #region "LessThan"

        /// <summary>
        /// 指定された列に対する Less Thanの条件式を作成します。
        /// </summary>
        /// <param name="column"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public ConditionalClause LessThan(DBColumn column, object value)
        {
            // LessThan(col, 10) passes {10} with Operator.LessThan; the subquery and column-pair
            // overloads follow the same pattern as the groups above.
            return new OperatorClause(column, new object[] { value }, Operator.LessThan);
        }

        public ConditionalClause LessThan(DBColumn column, SelectSqlQueryBuilder builder)
        {
            return new OperatorClauseForSqlQueryBuilder(column, builder, Operator.LessThan);
        }

        public ConditionalClause LessThan(string columnName, object value)
        {
            return new OperatorClause(new SimpleDBColumn(columnName, __container), new object[] { value }, Operator.LessThan);
        }

        public ConditionalClause LessThan(string columnName, SelectSqlQueryBuilder builder)
        {
            return new OperatorClauseForSqlQueryBuilder(new SimpleDBColumn(columnName, __container), builder, Operator.LessThan);
        }

        public ConditionalClause LessThan(Func<SqlQueryBuilder, DBColumn> func, object value)
        {
            return new OperatorClause(func(__container), new object[] { value }, Operator.LessThan);
        }

        public ConditionalClause LessThan(Func<SqlQueryBuilder, DBColumn> func, SelectSqlQueryBuilder builder)
        {
            return new OperatorClauseForSqlQueryBuilder(func(__container), builder, Operator.LessThan);
        }

        public ConditionalClause LessThan(DBColumn column1, DBColumn column2)
        {
            // Argument order is significant here: LessThan(a, b) and LessThan(b, a) give opposite
            // conditions.
            return new ColumnOperatorClause(column1, Operator.LessThan, column2); ;
        }
        #endregion

        #region "LessThanEquals"

        /// <summary>
        /// 指定された列に対する Less Than Equalsの条件式を作成します。
        /// </summary>
        /// <param name="column"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public ConditionalClause LessThanEquals(DBColumn column, object value)
        {
            // The last operator group, identical in shape to the others but with
            // Operator.LessThanEquals.
            return new OperatorClause(column, new object[] { value }, Operator.LessThanEquals);
        }

        public ConditionalClause LessThanEquals(DBColumn column, SelectSqlQueryBuilder builder)
        {
            return new OperatorClauseForSqlQueryBuilder(column, builder, Operator.LessThanEquals);
        }

        public ConditionalClause LessThanEquals(string columnName, object value)
        {
            return new OperatorClause(new SimpleDBColumn(columnName, __container), new object[] { value }, Operator.LessThanEquals);
        }

        public ConditionalClause LessThanEquals(string columnName, SelectSqlQueryBuilder builder)
        {
            return new OperatorClauseForSqlQueryBuilder(new SimpleDBColumn(columnName, __container), builder, Operator.LessThanEquals);
        }

        public ConditionalClause LessThanEquals(Func<SqlQueryBuilder, DBColumn> func, object value)
        {
            return new OperatorClause(func(__container), new object[] { value }, Operator.LessThanEquals);
        }

        public ConditionalClause LessThanEquals(Func<SqlQueryBuilder, DBColumn> func, SelectJoinSqlQueryBuilder builder)
        {
            return new OperatorClauseForSqlQueryBuilder(func(__container), builder, Operator.LessThanEquals);
        }

        public ConditionalClause LessThanEquals(DBColumn column1, DBColumn column2)
        {
            // The column-pair form keeps column1 on the left, as in every other operator group.
            return new ColumnOperatorClause(column1, Operator.LessThanEquals, column2); ;
        }
        #endregion
        #endregion
    }

}
