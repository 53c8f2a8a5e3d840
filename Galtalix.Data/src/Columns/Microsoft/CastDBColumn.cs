/*
 * Renders a CAST of the inner column to a named database type, with a size only when one is given.
 */
using System;


namespace Galtalix.Data.Columns.Microsoft
{
    [Serializable]
    public class CastDBColumn : ComplexDBColumn
    {
        /// <summary>
        /// A size of -1 means no size; Wrap writes any larger size in parentheses.
        /// </summary>
        private const int DEFAULT_CAST_SIZE = -1;

        private string __dbType;

        private int __size;


        public CastDBColumn(DBColumn innerDbColumn, string type, int size = DEFAULT_CAST_SIZE, string columnAliasName = "")
            : base(innerDbColumn, columnAliasName)
        {
            __dbType = type;
            __size = size;
        }

        public override string Wrap(DBColumn column)
        {
            if (ContainsDBColumn)
            {
                // A size of zero or more is included, e.g. type nvarchar with size 50 gives CAST(x
                // AS nvarchar(50)). The default of -1, or anything smaller, gives CAST(x AS
                // nvarchar).
                if (__size > CastDBColumn.DEFAULT_CAST_SIZE)
                {
                    return string.Format("CAST({0} AS {1}({2}))",
                        InnerColumn.Wrap(column), __dbType, __size);
                }
                else
                {
                    return string.Format("CAST({0} AS {1})",
                        InnerColumn.Wrap(column), __dbType);
                }
            }
            return base.Wrap(column);
        }

        protected override object Clone()
        {
            // The clone keeps the same type text and size, so it renders the same CAST.
            return new CastDBColumn(((System.ICloneable)InnerColumn).Clone() as DBColumn, __dbType, __size, ColumnAliasName);
        }
    }
}
