/*
 * Maps one row of the TB_INFO_INVT table onto a CoreObject whose properties keep no fields of
 * their own. Each getter and setter goes through the base Storage, using the same name that its
 * ColumnDefinition gives the column. The customer, ship and item codes together form the primary
 * key. ShipInventoryCriteria picks its filter columns by pointing at these properties.
 */
namespace Catalog.Client
{
    using Galtalix.Data.Definitions;
    using Feather.Core.Data;

    // Three properties below carry PrimaryKey = true, so a row is identified by customer, ship and
    // item code together. These are the same three values that the key constructor of
    // ShipInventoryCriteria takes.
    [TableMapper("TB_INFO_INVT", MapTo = typeof(ShipInventory))]
    #region Class

    public sealed class ShipInventory : CoreObject
    {
        #region Constructors
        public ShipInventory() : base() { }
        /// <summary>
        /// The source instance is handed straight to the CoreObject base, and nothing in this class
        /// adds to what the base does with it.
        /// </summary>
        internal ShipInventory(ShipInventory ship) : base(ship) { }
        #endregion //Constructors

        #region Methods
        /// <summary>
        /// Only the three key codes, the item name and the edition appear. Names, IMO, onboard
        /// fields and RegDate are left out.
        /// </summary>
        public override string ToString()
        {
            // Unset parts print as empty text because the getters fall back to string.Empty, so an
            // instance with only ItemCode "A" gives " |  | A |  | ".
            return string.Format("{0} | {1} | {2} | {3} | {4}",
                CustCode, ShipCode, ItemCode, ItemName, Edition
            );
        }
        #endregion //Methods
        
        #region public Properties
        /// <summary>Gets or sets ShipInventory.CustCode</summary>
        [ColumnDefinition("CUST_CD", PrimaryKey = true)]
        public string CustCode
        {
            // The Storage key is the literal column name from the attribute above, and the two
            // must change together. The same holds for every property below.
            get { return this.Storage.Get("CUST_CD", string.Empty); }
            set { this.Storage.Set("CUST_CD", value); }
        }

        /// <summary>Gets or sets ShipInventory.ShipCode</summary>
        [ColumnDefinition("SHIP_CD", PrimaryKey = true)]
        public string ShipCode
        {
            get { return this.Storage.Get("SHIP_CD", string.Empty); }
            set { this.Storage.Set("SHIP_CD", value); }
        }

        /// <summary>Gets or sets ShipInventory.ItemCode</summary>
        [ColumnDefinition("ITEM_CD", PrimaryKey = true)]
        public string ItemCode
        {
            get { return this.Storage.Get("ITEM_CD", string.Empty); }
            set { this.Storage.Set("ITEM_CD", value); }
        }

        /// <summary>Gets or sets ShipInventory.CustName</summary>
        [ColumnDefinition("CUST_NM")]
        public string CustName
        {
            // The customer name, ship name and IMO are plain columns, not part of the key.
            get { return this.Storage.Get("CUST_NM", string.Empty); }
            set { this.Storage.Set("CUST_NM", value); }
        }

        /// <summary>Gets or sets ShipInventory.ShipName</summary>
        [ColumnDefinition("SHIP_NM")]
        public string ShipName
        {
            get { return this.Storage.Get("SHIP_NM", string.Empty); }
            set { this.Storage.Set("SHIP_NM", value); }
        }

        /// <summary>Gets or sets ShipInventory.IMO</summary>
        [ColumnDefinition("IMO")]
        public string IMO
        {
            get { return this.Storage.Get("IMO", string.Empty); }
            set { this.Storage.Set("IMO", value); }
        }

        /// <summary>Gets or sets ShipInventory.ItemName</summary>
        [ColumnDefinition("ITEM_NM")]
        public string ItemName
        {
            get { return this.Storage.Get("ITEM_NM", string.Empty); }
            set { this.Storage.Set("ITEM_NM", value); }
        }

        /// <summary>Gets or sets ShipInventory.Edition</summary>
        [ColumnDefinition("EDITION")]
        public string Edition
        {
            get { return this.Storage.Get("EDITION", string.Empty); }
            set { this.Storage.Set("EDITION", value); }
        }

        /// <summary>Gets or sets ShipInventory.AutoGB</summary>
        [ColumnDefinition("AUTOGB")]
        public string AutoGB
        {
            get { return this.Storage.Get("AUTOGB", string.Empty); }
            set { this.Storage.Set("AUTOGB", value); }
        }

        /// <summary>Gets or sets ShipInventory.OnboardYN</summary>
        [ColumnDefinition("ONBOARD_YN")]
        public string OnboardYN
        {
            // OnboardYN is kept as a plain string, and nothing here checks it against a fixed set
            // of values.
            get { return this.Storage.Get("ONBOARD_YN", string.Empty); }
            set { this.Storage.Set("ONBOARD_YN", value); }
        }

        /// <summary>Gets or sets ShipInventory.OnboardEdition</summary>
        [ColumnDefinition("ONBOARD_EDT")]
        public string OnboardEdition
        {
            get { return this.Storage.Get("ONBOARD_EDT", string.Empty); }
            set { this.Storage.Set("ONBOARD_EDT", value); }
        }

        /// <summary>Gets or sets ShipInventory.RegDate</summary>
        [ColumnDefinition("REG_DATE")]
        public System.Nullable<System.DateTime> RegDate
        {
            // The cast gives the null fallback a type, which a bare null literal lacks, so an
            // unset registration date is reported as null.
            get { return this.Storage.Get("REG_DATE", (System.Nullable<System.DateTime>)null); }
            set { this.Storage.Set("REG_DATE", value); }
        }


        #endregion //public Properties
    }
    #endregion //Class
}
