/*
 * Maps rows of the vessel table to an object and exposes each column as a string property. Every
 * getter reads the base Storage under a Key.Column name and supplies a fallback when the value is
 * unset. Every setter calls SetValue with the same key, the new value and an expression naming the
 * property. ColumnDefinition attributes number the columns with ordinals 1 to 17, mark OrgDiv plus
 * CustCode as the primary key and cap some lengths with MaxSize.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Galtalix;
using Galtalix.Data.Definitions;
using Feather;
using Feather.Core.Data;

namespace Catalog.External.Domain
{
    [Serializable]
    [TableMapper(Key.Table.Vessel, MapTo = typeof(ShipInfo))]
    [XmlType("vessel", Namespace = Key.Namespace.Default)]
    [DataContract]
    public sealed class ShipInfo : NotifierObject
    {
        /// <summary>
        /// Creates an empty instance, so each getter returns its fallback until a value is set.
        /// </summary>
        public ShipInfo()
            : base()
        {
            
        }

        /// <summary>
        /// Passes the source to the base constructor, and the base decides what the new instance
        /// receives. It is internal, so only this assembly can call it.
        /// </summary>
        internal ShipInfo(ShipInfo o)
            : base(o)
        {

        }

        /// <summary>
        /// First part of the composite primary key. It falls back to Key.Default.OrgDiv ("01")
        /// rather than an empty string.
        /// </summary>
        [ColumnDefinition(Key.Column.OrgDiv, PrimaryKey = true, Ordinal = 1)]
        [DataMember]
        public string OrgDiv {
            get { return this.Storage.Get(Key.Column.OrgDiv, Key.Default.OrgDiv); }
            set { SetValue<ShipInfo>(Key.Column.OrgDiv, value, o => o.OrgDiv); }            
        }

        /// <summary>
        /// Second part of the primary key. The getter returns an empty string when unset.
        /// </summary>
        [ColumnDefinition(Key.Column.CustCode, PrimaryKey = true, Ordinal=2)]
        [DataMember]
        public string CustCode
        {
            get { return this.Storage.Get<string>(Key.Column.CustCode, string.Empty); }
            set { SetValue<ShipInfo>(Key.Column.CustCode, value, o => o.CustCode); }
        }

        [ColumnDefinition(Key.Column.CustName, Ordinal = 3, MaxSize = 100)]
        [DataMember]
        public string CustName
        {
            get { return this.Storage.Get<string>(Key.Column.CustName, string.Empty); }
            set { SetValue<ShipInfo>(Key.Column.CustName, value, o => o.CustName); }
        }

        [ColumnDefinition(Key.Column.OwnerCode, Ordinal = 4, MaxSize = 40)]
        [DataMember]
        public string OwnerCode
        {
            get { return this.Storage.Get(Key.Column.OwnerCode, string.Empty); }
            set { SetValue<ShipInfo>(Key.Column.OwnerCode, value, o => o.OwnerCode); }
        }

        [ColumnDefinition(Key.Column.OwnerName, Ordinal = 5, MaxSize = 100)]
        [DataMember]
        public string OwnerName
        {
            get { return this.Storage.Get(Key.Column.OwnerName, string.Empty); }
            set { SetValue<ShipInfo>(Key.Column.OwnerName, value, o => o.OwnerName); }
        }

        /// <summary>
        /// Named Code, but stored under the SHIPCD column; Name is likewise stored under SHIPNM.
        /// </summary>
        [ColumnDefinition(Key.Column.ShipCode, Ordinal = 6, MaxSize = 40)]
        [DataMember]
        public string Code
        {
            get { return this.Storage.Get(Key.Column.ShipCode, string.Empty); }
            set { SetValue<ShipInfo>(Key.Column.ShipCode, value, o => o.Code); }
        }

        [ColumnDefinition(Key.Column.ShipName, Ordinal=7, MaxSize=100)]
        [DataMember]
        public string Name
        {
            get { return this.Storage.Get(Key.Column.ShipName, string.Empty); }
            set { SetValue<ShipInfo>(Key.Column.ShipName, value, o => o.Name); }
        }

        /// <summary>
        /// Stored under Key.Column.IMO, whose value is the CALLSIG column name.
        /// </summary>
        [ColumnDefinition(Key.Column.IMO, Ordinal = 8, MaxSize = 20)]
        [DataMember]
        public string IMO
        {
            get { return this.Storage.Get(Key.Column.IMO, string.Empty); }
            set { SetValue<ShipInfo>(Key.Column.IMO, value, o => o.IMO); }
        }

        [ColumnDefinition(Key.Column.PaymentMethod, Ordinal = 9, MaxSize = 20)]
        [DataMember]
        public string PaymentMethod
        {
            get { return this.Storage.Get(Key.Column.PaymentMethod, string.Empty); }
            set { SetValue<ShipInfo>(Key.Column.PaymentMethod, value, o => o.PaymentMethod); }
        }

        /// <summary>
        /// Uses Key.Column.Email1 ("EMAIL"), not Key.Column.Email ("EMAILADDR"). Like the other
        /// columns from ordinal 10 on, it sets no MaxSize.
        /// </summary>
        [ColumnDefinition(Key.Column.Email1, Ordinal=10)]
        [DataMember]
        public string Email
        {
            get { return this.Storage.Get(Key.Column.Email1, string.Empty); }
            set { SetValue<ShipInfo>(Key.Column.Email1, value, o => o.Email); }
        }

        [ColumnDefinition(Key.Column.Email2, Ordinal = 11)]
        [DataMember]
        public string Email2
        {
            get { return this.Storage.Get(Key.Column.Email2, string.Empty); }
            set { SetValue<ShipInfo>(Key.Column.Email2, value, o => o.Email2); }
        }

        [ColumnDefinition(Key.Column.Email3, Ordinal = 12)]
        [DataMember]
        public string Email3
        {
            get { return this.Storage.Get(Key.Column.Email3, string.Empty); }
            set { SetValue<ShipInfo>(Key.Column.Email3, value, o => o.Email3); }
        }

        [ColumnDefinition(Key.Column.MonetrayUnit, Ordinal = 13)]
        [DataMember]
        public string MonetrayUnit
        {
            get { return this.Storage.Get(Key.Column.MonetrayUnit, string.Empty); }
            set { SetValue<ShipInfo>(Key.Column.MonetrayUnit, value, o => o.MonetrayUnit); }
        }

        /// <summary>
        /// The only property besides OrgDiv with a non-empty fallback: an unset UKHO reads as "0".
        /// </summary>
        [ColumnDefinition(Key.Column.UKHO, Ordinal = 14)]
        [DataMember]
        public string UKHO
        {
            get { return this.Storage.Get(Key.Column.UKHO, "0"); }
            set { SetValue<ShipInfo>(Key.Column.UKHO, value, o => o.UKHO); }
        }

        [ColumnDefinition(Key.Column.Limit, Ordinal = 15)]
        [DataMember]
        public string Limit
        {
            get { return this.Storage.Get(Key.Column.Limit, string.Empty); }
            set { SetValue<ShipInfo>(Key.Column.Limit, value, o => o.Limit); }
        }
        /// <summary>
        /// An unset flag reads as an empty string, not Key.Default.No, so callers that test for "N"
        /// will not match an unset value.
        /// </summary>
        [ColumnDefinition(Key.Column.UseYN, Ordinal = 16)]
        [DataMember]
        public string UseYN
        {
            get { return this.Storage.Get(Key.Column.UseYN, string.Empty); }
            set { SetValue<ShipInfo>(Key.Column.UseYN, value, o => o.UseYN); }
        }

        [ColumnDefinition(Key.Column.UseAOS, Ordinal = 17)]
        [DataMember]
        public string UseAOS
        {
            get { return this.Storage.Get(Key.Column.UseAOS, string.Empty); }
            set { SetValue<ShipInfo>(Key.Column.UseAOS, value, o => o.UseAOS); }
        }
    }
}
