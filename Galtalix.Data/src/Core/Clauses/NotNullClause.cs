/*
 * Tests one column with IS NOT NULL. It passes an empty value array to the base because the
 * condition binds no parameters, and its text is the column text followed by IS NOT NULL. Clone
 * copies only the column.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.Common;
using Galtalix.Common.Utils;
using Galtalix.Data.Columns;
namespace Galtalix.Data.Core.Clauses
{
    /// <summary>
    /// IsNotNull句を表すクラスです。
    /// </summary>
    internal class NotNullClause : ConditionalClause
    {
        #region @ Constructors

        public NotNullClause(DBColumn column)
            : base(column, new object[0])
        {
        }

        #endregion

        #region @ Methods

        protected override StringBuilder CreateText(StringBuilder query)
        {
            return query
                .Append(this.ColumnText)
                .Append(" ")
                .Append("IS NOT NULL");
        }

        protected override object Clone()
        {
            return new NotNullClause((this.Column as ICloneable).Clone() as DBColumn);
        }

        #endregion
    }
}
