/*
 * Maps one row of TB_LOG_DF_INVENTORY in the dbo schema onto an object holding one value per
 * column in the inherited Storage. Its key spans ITEM_CD, SCALE, VERSION and ITEM_CD2, and most
 * getters pass a default through SetWhenNull so unset columns read as empty text, 0, "Y" or null.
 * Setters hand values to the base SetValue, except that UseYN first filters what it accepts.
 */
namespace Catalog.Domain.Owner
{
    using System;
    using Feather.Core.Data;
    using Galtalix.Data.Definitions;
    [Serializable]
    [TableMapper("TB_LOG_DF_INVENTORY", MapTo = typeof(TxInventory), Schema = "dbo")]
    public sealed class TxInventory : NotifierObject
    {
        public TxInventory()
            : base()
        {
        }
        /// <summary>
        /// Passes an existing CoreObject to the base; only code in this assembly can call it.
        /// </summary>
        internal TxInventory(CoreObject obj)
            : base(obj)
        { }
        /// <summary>
        /// Prints code, name and scale, for example "[A100] Bolt (1)" for Code "A100", ItemName
        /// "Bolt" and Scale "1".
        /// </summary>
        public override string ToString()
        {
            return string.Format("[{0}] {1} ({2})", this.Code, this.ItemName, this.Scale);
        }
        /// <summary>
        /// Key column numbered from ordinal 0, while the map types number their columns from 1.
        /// </summary>
        [ColumnDefinition("ITEM_CD", PrimaryKey = true, Ordinal = 0, MaxSize = 20)]
        public string Code
        {
            get { return this.Storage.SetWhenNull("ITEM_CD", string.Empty).Get<string>("ITEM_CD"); }
            set { base.SetValue<TxInventory>("ITEM_CD", value, o => o.Code); }
        }
        [ColumnDefinition("SCALE", PrimaryKey = true, Ordinal = 1, Optional = false)]
        public string Scale
        {
            get { return this.Storage.SetWhenNull("SCALE", string.Empty).Get<string>("SCALE"); }
            set { base.SetValue<TxInventory>("SCALE", value, o => o.Scale); }
        }
        /// <summary>
        /// Integer key column that reads as 0 when unset.
        /// </summary>
        [ColumnDefinition("VERSION", PrimaryKey = true, Ordinal = 2, Optional = false)]
        public int Version
        {
            get { return this.Storage.SetWhenNull("VERSION", 0).Get<int>("VERSION"); }
            set { base.SetValue<TxInventory>("VERSION", value, o => o.Version); }
        }
        [ColumnDefinition("STATE", Ordinal = 3, Optional = false)]
        public string State
        {
            get { return this.Storage.SetWhenNull("STATE", string.Empty).Get<string>("STATE"); }
            set { base.SetValue<TxInventory>("STATE", value, o => o.State); }
        }
        [ColumnDefinition("ITEM_NM", Ordinal = 4, Optional = true, MaxSize = 100)]
        public string ItemName
        {
            get { return this.Storage.SetWhenNull("ITEM_NM", string.Empty).Get<string>("ITEM_NM"); }
            set { base.SetValue<TxInventory>("ITEM_NM", value, o => o.ItemName); }
        }
        /// <summary>
        /// Key column even though its ordinal places it after the non-key State and ItemName.
        /// </summary>
        [ColumnDefinition("ITEM_CD2", PrimaryKey = true, Ordinal = 5, MaxSize = 20)]
        public string ItemCode2
        {
            get { return this.Storage.SetWhenNull("ITEM_CD2", string.Empty).Get<string>("ITEM_CD2"); }
            set { base.SetValue<TxInventory>("ITEM_CD2", value, o => o.ItemCode2); }
        }
        /// <summary>
        /// ItemValue1 to ItemValue3 are free text columns of up to 20 characters each, empty when
        /// unset.
        /// </summary>
        [ColumnDefinition("ITEM_VL1", Ordinal = 6, MaxSize = 20)]
        public string ItemValue1
        {
            get { return this.Storage.SetWhenNull("ITEM_VL1", string.Empty).Get<string>("ITEM_VL1"); }
            set { base.SetValue<TxInventory>("ITEM_VL1", value, o => o.ItemValue1); }
        }
        [ColumnDefinition("ITEM_VL2", Ordinal = 7, MaxSize = 20)]
        public string ItemValue2
        {
            get { return this.Storage.SetWhenNull("ITEM_VL2", string.Empty).Get<string>("ITEM_VL2"); }
            set { base.SetValue<TxInventory>("ITEM_VL2", value, o => o.ItemValue2); }
        }
        [ColumnDefinition("ITEM_VL3", Ordinal = 8, MaxSize = 20)]
        public string ItemValue3
        {
            get { return this.Storage.SetWhenNull("ITEM_VL3", string.Empty).Get<string>("ITEM_VL3"); }
            set { base.SetValue<TxInventory>("ITEM_VL3", value, o => o.ItemValue3); }
        }
        [ColumnDefinition("EDITION", Ordinal = 9, MaxSize = 20)]
        public string Edition
        {
            get { return this.Storage.SetWhenNull("EDITION", string.Empty).Get<string>("EDITION"); }
            set { base.SetValue<TxInventory>("EDITION", value, o => o.Edition); }
        }
        /// <summary>
        /// Reads as "Y" when unset.
        /// </summary>
        [ColumnDefinition("USE_YN", Ordinal = 10, MaxSize = 1)]
        public string UseYN
        {
            get { return this.Storage.SetWhenNull("USE_YN", "Y").Get<string>("USE_YN"); }
            set
            {
                // Null or empty input is ignored, leaving the stored value as it was.
                if (string.IsNullOrEmpty(value))
                    return;
                // The check runs on an upper-cased copy but the original text is stored: "n"
                // passes as "N" and is saved as "n", while "X" is dropped without any error.
                var verify = value.ToUpperInvariant();

                if (verify.Equals("Y") || verify.Equals("N"))
                {
                    base.SetValue<TxInventory>("USE_YN", value, o => o.UseYN);
                }
            }
        }
        [ColumnDefinition("REG_DATE", Ordinal = 11, AutoGenerated = true, Optional = true)]
        public DateTime? RegDate
        {
            get { return this.Storage.SetWhenNull("REG_DATE", (DateTime?)null).Get<DateTime?>("REG_DATE"); }
            set { base.SetValue<TxInventory>("REG_DATE", value, o => o.RegDate); }
        }
    }
}
