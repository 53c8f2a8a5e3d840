/*
 * Builds a trim by nesting the given column in an LTrimDBColumn inside an RTrimDBColumn. Only the
 * outer TrimDBColumn carries the alias; the inner wrappers get the default alias.
 */
using System;


namespace Galtalix.Data.Columns.Common
{
    [Serializable]
    public class TrimDBColumn : ComplexDBColumn
    {
        public TrimDBColumn(DBColumn innerDbColumn, string columnAliasName = "")
            : base(new RTrimDBColumn(new LTrimDBColumn(innerDbColumn)), columnAliasName)
        {
        }
        
        protected override object Clone()
        {
            return new TrimDBColumn(((System.ICloneable)InnerColumn).Clone() as DBColumn, ColumnAliasName);
        }
    }
}
