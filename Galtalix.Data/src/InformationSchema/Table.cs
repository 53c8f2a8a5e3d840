/*
 * Maps rows of the INFORMATION_SCHEMA.TABLES view into Table objects through the mapping
 * attributes on the class and its properties. Getters and setters replace null with a default and
 * trim values, so readers never see null.
 */
using System;
using System.Collections.Generic;
using Galtalix.Data.Core;
using Galtalix.Data.Definitions;

namespace Galtalix.Data.InformationSchema
{
    [Serializable]
    [TableMapper("TABLES", Schema = "INFORMATION_SCHEMA", MapTo = typeof(Table), View = true)]
    public sealed class Table : ICloneable
    {
        string __catalog;
        string __schema;
        string __table;
        string __type;
        /// <summary>
        /// No mapping attribute is on this list, so it starts empty.
        /// </summary>
        readonly List<TableColumn> __columns = new List<TableColumn>();
        public Table() { }

        [ColumnDefinition(ColumnName = "TABLE_CATALOG", Ordinal = 1)]
        public string Catalog { get { return (__catalog ?? string.Empty); } set { __catalog = (value ?? string.Empty).Trim(); } }

        [ColumnDefinition(ColumnName = "TABLE_SCHEMA", Ordinal = 2)]
        public string Schema { get { return (__schema ?? "dbo"); } set { __schema = (value ?? "dbo").Trim(); } }

        [ColumnDefinition(ColumnName = "TABLE_NAME", Ordinal = 3)]
        public string TableName { get { return (__table ?? string.Empty); } private set { __table = (value ?? string.Empty).Trim(); } }

        [ColumnDefinition(ColumnName = "TABLE_TYPE", Ordinal = 4)]
        public string TableType { get { return (__type ?? "BASE_TABLE"); } private set { __type = (value ?? "BASE_TABLE").Trim(); } }

        public List<TableColumn> Columns { get { return __columns; } }

        object ICloneable.Clone()
        {
            // The shallow copy shares the same Columns list with the source.
            return MemberwiseClone() as Table;
        }
    }
}
