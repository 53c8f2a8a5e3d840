/*
 * Maps one column description row through ordinal-ordered ColumnDefinition attributes and exposes
 * the nullability text as a boolean.
 */
using System;
using Galtalix.Data.Core;
using Galtalix.Data.Definitions;

namespace Galtalix.Data.InformationSchema
{
    [Serializable]
    public sealed class TableColumn: ICloneable
    {
        public TableColumn() { }

        object ICloneable.Clone()
        {
            return MemberwiseClone();
        }

        [ColumnDefinition(ColumnName = "COLUMN_NAME", Ordinal = 1)]
        public string ColumnName { get; private set; }

        [ColumnDefinition(ColumnName = "ORDINAL", Ordinal = 2)]
        public int Ordinal { get; private set; }

        [ColumnDefinition("IS_NULLABLE", Ordinal = 3)]
        private string __Optional { get; set; }
        /// <summary>
        /// True only when the raw text is exactly "YES" by ordinal string equality, so "yes" or
        /// null give false.
        /// </summary>
        public bool Optional { get { return "YES" == __Optional; } }

        [ColumnDefinition("DATA_TYPE", Ordinal = 4)]
        public string DataType { get; private set; }

        /// <summary>
        /// Nullable, so rows with no length map to null.
        /// </summary>
        [ColumnDefinition("CHARACTER_MAX_LENGTH", Ordinal = 5)]
        public int? CharMaxLength { get; private set; }
    }
}
