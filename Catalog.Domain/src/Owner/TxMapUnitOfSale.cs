/*
 * Maps one row of the dbo.TB_LOG_DF_MAP_UNIT_OF_SALE table to a serializable object whose
 * properties read and write a shared Storage keyed by column name. The primary key is composite,
 * made of CAT_CD, TYPE, V_MAP and ID. Every setter except HashCode goes through SetValue.
 */
using System;
using Galtalix.Data.Definitions;
using Feather.Core.Data;

namespace Catalog.Domain.Owner
{
    [Serializable]
    [TableMapper("TB_LOG_DF_MAP_UNIT_OF_SALE", Schema = "dbo", MapTo = typeof(TxMapUnitOfSale))]
    public sealed class TxMapUnitOfSale : NotifierObject, IMapDefaultProperty
    {
        public TxMapUnitOfSale() { }

        /// <summary>
        /// Passes the source object to the base constructor and copies nothing itself, because
        /// every value lives in the base Storage.
        /// </summary>
        internal TxMapUnitOfSale(TxMapUnitOfSale o) : base(o) { }

        /// <summary>
        /// Only CAT_CD and TYPE declare a MaxSize (7). The Ordinal values 1 and 2 put them first in
        /// the key.
        /// </summary>
        [ColumnDefinition("CAT_CD", PrimaryKey = true, MaxSize = 7, Ordinal = 1)]
        public string CategoryCode
        {
            // Calls SetWhenNull with String.Empty before Get, so a read can also write the default
            // into Storage. The other getters before State follow the same pattern.
            get { return this.Storage.SetWhenNull("CAT_CD", String.Empty).Get<string>("CAT_CD"); }
            set { SetValue<TxMapUnitOfSale>("CAT_CD", value, o => o.CategoryCode);  }
        }

        [ColumnDefinition("TYPE", PrimaryKey = true, MaxSize = 7, Ordinal = 2)]
        public string TypeCode
        {
            get { return this.Storage.SetWhenNull("TYPE", String.Empty).Get<string>("TYPE"); }
            set { SetValue<TxMapUnitOfSale>("TYPE", value, o => o.TypeCode);  }
        }

        [ColumnDefinition("V_MAP", PrimaryKey = true)]
        public int SysMapVersion
        {
            // Same pattern with an int, so an unset version falls back to 0.
            get { return this.Storage.SetWhenNull("V_MAP", 0).Get<int>("V_MAP"); }
            set { SetValue<TxMapUnitOfSale>("V_MAP", value, o => o.SysMapVersion);  }
        }

        [ColumnDefinition("ID", PrimaryKey = true)]
        public string Id
        {
            get { return this.Storage.SetWhenNull("ID", String.Empty).Get<string>("ID"); }
            set { SetValue<TxMapUnitOfSale>("ID", value, o => o.Id);  }
        }

        [ColumnDefinition("CAT_NO")]
        public string CatalogueNumber
        {
            get { return this.Storage.SetWhenNull("CAT_NO", String.Empty).Get<string>("CAT_NO"); }
            set { SetValue<TxMapUnitOfSale>("CAT_NO", value, o => o.CatalogueNumber);  }
        }		

        [ColumnDefinition("TITLE")]
        public string Title
        {
            get { return this.Storage.SetWhenNull("TITLE", String.Empty).Get<string>("TITLE"); }
            set { SetValue<TxMapUnitOfSale>("TITLE", value, o => o.Title); }
        }		

        [ColumnDefinition("USAGE")]
        public string Usage
        {
            get { return this.Storage.SetWhenNull("USAGE", String.Empty).Get<string>("USAGE"); }
            set { SetValue<TxMapUnitOfSale>("USAGE", value, o => o.Usage); }
        }		

        [ColumnDefinition("U_TYPE")]
        public string UnitType
        {
            get { return this.Storage.SetWhenNull("U_TYPE", String.Empty).Get<string>("U_TYPE"); }
            set { SetValue<TxMapUnitOfSale>("U_TYPE", value, o => o.UnitType); }
        }

        [ColumnDefinition("STATE")]
        public string State
        {
            // Unlike the getters above, uses Get with a fallback of "U" and never calls
            // SetWhenNull first.
            get { return this.Storage.Get<string>("STATE", "U"); }
            set { SetValue<TxMapUnitOfSale>("STATE", value, o => o.State); }
        }

        [ColumnDefinition("HCODE")]
        public int HashCode
        {
            get { return this.Storage.Get<int>("HCODE", 0); }
            // Writes straight to Storage instead of going through SetValue like the other setters.
            set { this.Storage.Set("HCODE", value); }
        }
    }
}
