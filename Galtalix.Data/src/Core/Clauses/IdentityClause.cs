/*
 * A condition clause that matches a column against the identity value the database generated last.
 * It renders "col=@@IDENTITY" and binds no parameter.
 */
using System;
using System.Linq;
using System.Data.Common;
using System.Text;
using Galtalix.Common.Utils;
using Galtalix.Data.Columns;
namespace Galtalix.Data.Core.Clauses
{
    /// <summary>
    /// @@Identity節を表すクラスです。
    /// </summary>
    internal class IdentityClause : ConditionalClause
    {
        #region @ Constructors

        public IdentityClause(DBColumn column)
            : base(column, new object[0])
        {
        }

        #endregion

        #region @ Methods

        protected override StringBuilder CreateText(StringBuilder query)
        {
            // No spaces are written around "=", so a column text of Id gives "Id=@@IDENTITY".
            query
                .Append(this.ColumnText)
                .Append("=")
                .Append("@@IDENTITY");
            // The same builder that was passed in is returned, so the caller can keep appending to
            // it.
            return query;
        }

        protected override object Clone()
        {
            // Only the column is cloned; the new clause builds its own empty value array.
            return new IdentityClause((this.Column as ICloneable).Clone() as DBColumn);
        }

        #endregion

        #region @ Properties

        /// <summary>
        /// Reports no child clauses, so an enclosing OR never wraps this clause in parentheses.
        /// </summary>
        protected internal override bool HasChildClauses
        {
            get { return false; }
        }

        #endregion
    }
}
