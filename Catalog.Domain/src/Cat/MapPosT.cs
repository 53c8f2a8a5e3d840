/*
 * Maps a CAT schema row whose key adds GRP_ID and SEQ_NO to the four key columns that map cells
 * use, giving six key parts, and which also carries LATITUDE, LONGITUDE and HCODE. Every getter
 * reads the inherited Storage by column name. Every setter passes the column, the value and a
 * property selector to the inherited SetValue.
 */
using System;

using Feather.Core.Data;
using Galtalix.Data.Definitions;
using System.Linq.Expressions;

namespace Catalog.Domain.Cat
{
    [TableMapper("", Schema = "CAT", MapTo=typeof(MapPosT))]
    [Serializable]
    public sealed class MapPosT : NotifierObject
    {
        #region Constructors & Destructor
        public MapPosT() : base()
        {
        }

        internal MapPosT(MapPosT obj) : base(obj)
        {
        }

        public override string ToString()
        {
            // Shows only the first four key parts, so rows that differ only in GroupId or SegNo,
            // such as groups 1 and 2 under A1 | B | N3 | 50, print as the same text.
            return string.Format("{0} | {1} | {2} | {3}", CategoryCode, TypeCode, Name, Scale);
        }
        #endregion

        #region Properties
        [ColumnDefinition("CAT_CD", PrimaryKey=true)]
        public string CategoryCode {
            get { return Storage.Get<string>("CAT_CD"); }
            set { SetValue<MapPosT>("CAT_CD", value, o => o.CategoryCode); }
        }

        [ColumnDefinition("TYPE", PrimaryKey=true)]
        public string TypeCode {
            get { return Storage.Get<string>("TYPE"); }
            set { SetValue<MapPosT>("TYPE", value, o => o.TypeCode); }
        }

        [ColumnDefinition("NAME", PrimaryKey=true)]
        public string Name { 
            get { return Storage.Get<string>("NAME"); }
            set { SetValue<MapPosT>("NAME", value, o => o.Name); }
        }

        [ColumnDefinition("SCALE", PrimaryKey=true)]
        public string Scale { 
            get { return Storage.Get<string>("SCALE"); }
            set { SetValue<MapPosT>("SCALE", value, o => o.Scale); }
        }

        [ColumnDefinition("GRP_ID", PrimaryKey=true)]
        public short GroupId { 
            // Falls back to 0 when the column holds no value, so an unset group reads as 0.
            get { return Storage.Get<short>("GRP_ID", 0); }
            set { SetValue<MapPosT>("GRP_ID", value, o => o.GroupId); }
        }

        [ColumnDefinition("SEQ_NO", PrimaryKey=true)]
        public int SegNo { 
            get { return Storage.Get<short>("SEQ_NO", 0); }
            set { SetValue<MapPosT>("SEQ_NO", value, o => o.SegNo); }
        }

        [ColumnDefinition("LATITUDE")]
        public int Latitude { 
            // Coordinates are stored as whole ints with a fallback of 0, and nothing here converts
            // or scales them.
            get { return Storage.Get<int>("LATITUDE", 0); }
            set { SetValue<MapPosT>("LATITUDE", value, o => o.Latitude); }
        }

        [ColumnDefinition("LONGITUDE")]
        public int Longitude { 
            get { return Storage.Get<int>("LONGITUDE", 0); }
            set { SetValue<MapPosT>("LONGITUDE", value, o => o.Longitude); }
        }

        [ColumnDefinition("HCODE")]
        public int HashCode { 
            // HCODE is a stored column value, separate from the GetHashCode method that every
            // object inherits.
            get { return Storage.Get<int>("HCODE", 0); }
            set { SetValue<MapPosT>("HCODE", value, o => o.HashCode); }
        }
        #endregion
    }
}
