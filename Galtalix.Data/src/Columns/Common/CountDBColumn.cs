/*
 * Renders a COUNT aggregate over an inner column. When ContainsDBColumn holds and the inner column
 * is an AsteriskDBColumn, Wrap returns COUNT(*). Otherwise it defers to the ComplexDBColumn
 * rendering. Clone copies the inner column and keeps the alias.
 */
using System;
using System.Linq.Expressions;
using Galtalix.Data.Builder;

namespace Galtalix.Data.Columns.Common
{
    /// <summary>
    /// 件数取得処理用の列情報クラスです。
    /// </summary>
    public class CountDBColumn : ComplexDBColumn
    {
        #region [Constructors]

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="innerDbColumn"></param>
        /// <param name="columnAliasName"></param>
        public CountDBColumn(DBColumn innerDbColumn, string columnAliasName = "")
            : base(innerDbColumn, columnAliasName)
        {
        }

        #endregion
        #region [Methods]

        /// <summary>
        /// 列情報を文字列表現で返します
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public override string Wrap(DBColumn column)
        {
            if (this.ContainsDBColumn)
            {
                // The argument column is not used here: both this call and the fallback below pass
                // this COUNT column itself to Wrap.
                return string.Format("COUNT({0})", this.InnerColumn.Wrap(this));
            }
            return base.Wrap(this);
        }

        protected override object Clone()
        {
            return new CountDBColumn((this.InnerColumn as ICloneable).Clone() as DBColumn, this.ColumnAliasName);
        }

        #endregion
    }
}
