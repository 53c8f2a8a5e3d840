/*
 * Maps one row of a CAT schema table onto an object whose values sit in the inherited Storage,
 * keyed by column name. Each getter reads its column with Storage.Get. Most setters hand the
 * inherited SetValue the column name, the value and a selector naming the property, but Usage
 * writes through Storage.Set instead. The four columns marked PrimaryKey together form the row's
 * key.
 */
using System;

using Feather.Core.Data;
using Galtalix.Data.Definitions;
using System.Linq.Expressions;

namespace Catalog.Domain.Cat
{
    [TableMapper("", Schema = "CAT", MapTo=typeof(MapCellT))]
    [Serializable]
    public sealed class MapCellT : NotifierObject
    {
        #region Constructors & Destructor
        public MapCellT() : base()
        {
        }

        /// <summary>
        /// Copy constructor, visible only inside this assembly, that passes the source object to
        /// the base constructor and does nothing else.
        /// </summary>
        internal MapCellT(MapCellT obj) : base(obj)
        {
        }

        public override string ToString()
        {
            // Prints the four key parts joined by bars, so category A1, type B, name N3 and scale
            // 50 print as A1 | B | N3 | 50.
            return string.Format("{0} | {1} | {2} | {3}", CategoryCode, TypeCode, Name, Scale);
        }
        #endregion

        #region Properties
        [ColumnDefinition("CAT_CD", PrimaryKey=true)]
        public string CategoryCode {
            get { return Storage.Get<string>("CAT_CD"); }
            set { SetValue<MapCellT>("CAT_CD", value, o => o.CategoryCode); }
        }

        [ColumnDefinition("TYPE", PrimaryKey=true)]
        public string TypeCode {
            get { return Storage.Get<string>("TYPE"); }
            set { SetValue<MapCellT>("TYPE", value, o => o.TypeCode); }
        }

        [ColumnDefinition("NAME", PrimaryKey=true)]
        public string Name {
            get { return Storage.Get<string>("NAME"); }
            set { SetValue<MapCellT>("NAME", value, o => o.Name); }
        }

        [ColumnDefinition("SCALE", PrimaryKey=true)]
        public string Scale {
            get { return Storage.Get<string>("SCALE"); }
            set { SetValue<MapCellT>("SCALE", value, o => o.Scale); }
        }

        [ColumnDefinition("USAGE")]
        public string Usage {
            // Passes "0" as the fallback, so an unset Usage reads as the text 0 rather than null;
            // its setter bypasses SetValue.
            get { return Storage.Get<string>("USAGE", "0"); }
            set { Storage.Set("USAGE", value); }
        }

        [ColumnDefinition("TITLE")]
        public string Title {
            get { return Storage.Get<string>("TITLE"); }
            set { SetValue<MapCellT>("TITLE", value, o => o.Title); }
        }

        [ColumnDefinition("EDITION")]
        public string Edition {
            get { return Storage.Get<string>("EDITION"); }
            set { SetValue<MapCellT>("EDITION", value, o => o.Edition); }
        }

        [ColumnDefinition("U_ID")]
        public string UnitId {
            get { return Storage.Get<string>("U_ID"); }
            set { SetValue<MapCellT>("U_ID", value, o => o.UnitId); }
        }

        [ColumnDefinition("HCODE")]
        public int HashCode {
            get { return Storage.Get<int>("HCODE", 0); }
            set { SetValue<MapCellT>("HCODE", value, o => o.HashCode); }
        }
        #endregion
    }
}
