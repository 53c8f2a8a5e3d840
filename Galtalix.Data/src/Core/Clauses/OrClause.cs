/*
 * Builds an OR chain from one column's values and from child clauses. Each value gives a column =
 * parameter comparison, with the column text in parentheses when ContainsDBColumn is true. Child
 * clauses follow, and a child that has children of its own is parenthesised so its inner ORs stay
 * grouped.
 */
using System;
using System.Linq;
using System.Text;
using Galtalix.Data.Columns;
using Galtalix.Common.Utils;
namespace Galtalix.Data.Core.Clauses
{
    /// <summary>
    /// Or句を表すクラスです。
    /// </summary>
    internal class OrClause : ConditionalClause
    {
        #region [Constructors]

        public OrClause(DBColumn column, object[] values)
            : base(column, values)
        {

        }

        #endregion
        #region [Methods-Private,Override]

        /// <summary>
        /// クローンを作ります
        /// </summary>
        /// <returns></returns>
        protected override object Clone()
        {
            return new OrClause((this.Column as ICloneable).Clone() as DBColumn, this.Values);
        }

        #endregion
        #region [Methods-Protected,Override]

        protected override StringBuilder CreateText(StringBuilder query)
        {
            string[] queryPhrases = new string[this.Values.Length];

            // A column without a name contributes no value comparisons, so only child clauses are
            // rendered.
            if (this.Column.HasColumnName)
            {
                for (int i = 0; i < this.Values.Length; i++)
                {
                    if (this.Column.ContainsDBColumn)
                    {
                        // With two values and no children, the result is the column text =
                        // ParameterName(0) OR the column text = ParameterName(1).
                        queryPhrases[i] = string.Format("({0}) = {1}", this.ColumnText, this.ParameterName(i));
                    }
                    else
                    {
                        queryPhrases[i] = string.Format("{0} = {1}", this.ColumnText, this.ParameterName(i));
                    }
                }

                query.Append(string.Join(" OR ", queryPhrases));
            }

            if (this.Column.HasColumnName && this.HasChildClauses)
            {
                // Joins the value comparisons to the child clauses only when both a column name
                // and child clauses exist.
                query.Append(" OR ");
            }

            if (this.HasChildClauses)
            {
                query.Append(string.Join(" OR ", this.InnerCaluses.Select((clause) => (clause.HasChildClauses) ? string.Format("({0})", clause.Text) : clause.Text)));
            }

            return query;
        }

        #endregion
    }
}
