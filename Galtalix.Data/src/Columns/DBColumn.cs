/*
 * Represents a column in a SQL query builder: it holds the owning builder, the column name, an
 * optional alias and a schema definition looked up once when it is built. The subclass's Wrap
 * renders the column expression, and Pack appends the alias clause to it; Text and ToString both
 * return that result. A column that wraps another reports it through InnerColumn, and Root follows
 * those links down to the base column. The arithmetic operators combine two columns into a new
 * column object. Cloning goes through the subclass's protected Clone.
 */
using Galtalix.Data.Builder;
using Galtalix.Common.Utils;
using System;
using System.Linq;
using System.Text;
using Galtalix.Data.Definitions;

namespace Galtalix.Data.Columns
{
    /// <summary>
    /// DB列情報を抽象化したクラスです。
    /// </summary>
    [Serializable]
    public abstract class DBColumn : IDBColumnText, ICloneable
    {
        #region [Fields]

        /// <summary>
        /// Owning builder, which may be null; TableAliasName and the definition lookup both read
        /// it.
        /// </summary>
        private SqlQueryBuilder __builder;
        /// <summary>
        /// Set only in the constructor, so it is never looked up again when ColumnName changes
        /// later.
        /// </summary>
        private IColumnDefinition __columnDefinition;
        private string __columnName;
        private string __columnAliasName;
        private string __tag;

        #endregion
        #region [Constructors]

        /// <summary>
        /// 列名を指定して, DB列情報オブジェクト(列データ, クエリ文)を生成します
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <param name="container">親となる要素</param>
        public DBColumn(string columnName, SqlQueryBuilder container, string columnAliasName = "")
        {
            // The fields are set directly, so constructor values skip the null-to-empty conversion
            // and trimming done by the property setters; a null alias stays null.
            this.__builder = container;
            this.__columnName = columnName;
            this.__columnAliasName = columnAliasName;

            if (__builder != null && !string.IsNullOrWhiteSpace(this.__columnName))
            {
                // The definition is looked up by case-insensitive name; it stays null with no
                // container, a blank name or no match.
                this.__columnDefinition = this.__builder.TableSchema.Columns.FirstOrDefault((col) => col.ColumnName.Equals(columnName, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        #endregion

        #region [Methods-Public,Override]

        public override string ToString()
        {
            return this.Text;
        }

        #endregion
        #region [Methods-Protected]

        /// <summary>
        /// Builds "expr AS [alias]"; the alias suffix is added only when the alias is not blank.
        /// </summary>
        protected virtual string Pack()
        {
            // Wrap receives this column, so each subclass decides how the expression is written
            // before any alias is added.
            StringBuilder query = new StringBuilder(this.Wrap(this));

            if (this.HasColumnAliasName)
            {
                query.Append(" AS ").Append(ColumnAliasName.WrapWithSquareBracket());
            }

            return query.ToString();
        }

        /// <summary>
        /// Kept protected and exposed only through the explicit ICloneable implementation, so
        /// callers clone through an ICloneable cast, as the clause classes do.
        /// </summary>
        protected abstract object Clone();

        #endregion
        #region [Methods-Public]

        public abstract string Wrap(DBColumn column);

        #endregion
        #region [Methods-Explicit]

        object System.ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion

        #region [Properties-Public,Virtual]

        /// <summary>
        /// Pack runs again on every read with nothing cached, so alias changes show up at once.
        /// </summary>
        public virtual string Text
        {
            get
            {
                return this.Pack();
            }
        }

        /// <summary>
        /// Base columns wrap nothing; subclasses that wrap another column override this, and both
        /// ContainsDBColumn and Root depend on it.
        /// </summary>
        public virtual DBColumn InnerColumn
        {
            get { return null; }
        }

        public virtual bool ContainsDBColumn
        {
            get { return (this.InnerColumn != null); }
        }

        #endregion
        #region [Properties-Public]

        /// <summary>
        /// Throws NullReferenceException when the column has no container.
        /// </summary>
        public string TableAliasName
        {
            get { return this.__builder.TableAliasName; }
        }

        public bool HasTableAliasName
        {
            // This reads TableAliasName, so it throws in the same way when there is no container.
            get { return !string.IsNullOrWhiteSpace(this.TableAliasName); }
        }

        public virtual string ColumnName
        {
            get { return this.__columnName; }
            // Null becomes an empty string and surrounding spaces are trimmed.
            protected set { this.__columnName = (value ?? string.Empty).Trim(); }
        }

        public bool HasColumnName
        {
            get { return !string.IsNullOrWhiteSpace(this.ColumnName); }
        }

        public virtual string ColumnAliasName
        {
            get { return this.__columnAliasName; }
            // Null becomes an empty string and surrounding spaces are trimmed.
            protected internal set { this.__columnAliasName = (value ?? string.Empty).Trim(); }
        }

        public bool HasColumnAliasName
        {
            get { return !string.IsNullOrWhiteSpace(this.ColumnAliasName); }
        }

        public string Tag
        {
            get { return this.__tag; }
            set { this.__tag = value; }
        }

        /// <summary>
        /// Follows InnerColumn links down to the innermost column, e.g. COUNT(MAX(x)) gives x.
        /// </summary>
        public DBColumn Root
        {
            get
            {
                DBColumn current = this;

                // When InnerColumn is null the loop body never runs, and the column itself is
                // returned.
                for (; current.InnerColumn != null; current = current.InnerColumn)
                {
                }

                return current;
            }
        }

        /// <summary>
        /// Null when no definition matched at construction; later renames do not update it.
        /// </summary>
        public IColumnDefinition ColumnDefinition
        {
            get { return this.__columnDefinition; }
        }

        public bool HasColumnDefinition
        {
            get { return (this.__columnDefinition != null); }
        }

        /// <summary>
        /// Null when the column was built without a container.
        /// </summary>
        protected internal SqlQueryBuilder Container
        {
            get { return this.__builder; }
        }

        #endregion

        #region [Operators]

        //加算
        public static DBColumn operator +(DBColumn pre, DBColumn post)
        {
            // Each operator returns a new column built from pre and post with the matching
            // operator value. The result is itself a DBColumn, so it can be chained: (a + b) * c
            // nests the Add node inside the multiply node.
            return new Microsoft.ArithmeticOperationDBColumn(pre, post, Microsoft.ArithmeticOperator.Add);
        }

        //減算
        public static DBColumn operator -(DBColumn pre, DBColumn post)
        {
            return new Microsoft.ArithmeticOperationDBColumn(pre, post, Microsoft.ArithmeticOperator.Substract);
        }

        //乗算
        public static DBColumn operator *(DBColumn pre, DBColumn post)
        {
            return new Microsoft.ArithmeticOperationDBColumn(pre, post, Microsoft.ArithmeticOperator.Mulitiply);
        }

        //除算
        public static DBColumn operator /(DBColumn pre, DBColumn post)
        {
            return new Microsoft.ArithmeticOperationDBColumn(pre, post, Microsoft.ArithmeticOperator.Divide);
        }

        //剰余
        public static DBColumn operator %(DBColumn pre, DBColumn post)
        {
            return new Microsoft.ArithmeticOperationDBColumn(pre, post, Microsoft.ArithmeticOperator.Modulus);
        }

        #endregion
    }
}
