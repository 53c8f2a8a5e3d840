/*
 * Renders an AND condition in which one column is compared for equality with each of several
 * values, with any child clauses appended and everything joined by AND. Clone builds a new
 * AndClause from a cloned column and from values that are cloned where possible.
 */
using Galtalix.Data.Columns;
using System;
using System.Linq;
using System.Text;

namespace Galtalix.Data.Core.Clauses
{

    /// <summary>
    /// And において、列に対して複数の値を表現する条件を定義します。
    /// </summary>
    internal class AndClause : ConditionalClause
    {
        public AndClause(DBColumn column, object[] values)
            : base(column, values)
        {
        }

        protected override object Clone()
        {
            // The column is cloned through ICloneable; values implementing ICloneable are cloned,
            // and all others are reused as the same reference.
            return new AndClause(((ICloneable)Column).Clone() as DBColumn, Values.Select(value => value is ICloneable ? (value as ICloneable).Clone() : value).ToArray());
        }

        /// <summary>
        /// 指定された列が等しいならAND条件としてアタリ、値が増えるほど列名自身を反復して表示し、AND条件で束縛する
        /// </summary>
        /// <param name="query">列の文字列</param>
        protected override StringBuilder CreateText(StringBuilder query)
        {
            // Holds one formatted comparison per value, so zero values yield an empty join.
            string[] valueFormat = new string[Values.Length];
            if (Column.HasColumnName)
            {
                for (int i = 0; Values.Length > i; i++)
                {
                    if (Column.ContainsDBColumn)
                    {
                        // When Column.ContainsDBColumn is true, the column text is wrapped in
                        // parentheses, as in "(x) = p0" rather than "x = p0".
                        valueFormat[i] = string.Format("({0}) = {1}", this.ColumnText, ParameterName(i));
                    }
                    else
                    {
                        valueFormat[i] = string.Format("{0} = {1}", this.ColumnText, ParameterName(i));
                    }
                }

                query.Append(string.Join(" AND ", valueFormat));
            }

            if (Column.HasColumnName && HasChildClauses)
            {
                // Separator between the value comparisons and the child clauses; it is appended
                // only when both conditions hold.
                query.Append(" AND ");
            }

            if (HasChildClauses)
            {
                // A child that has its own children renders as "(child text)", which keeps its
                // inner grouping intact inside this AND chain.
                query.Append(string.Join(" AND ", InnerCaluses.Select(clause => clause.HasChildClauses ? string.Format("({0})", clause.Text) : clause.Text)));
            }
            return query;
        }
    }
}
