/*
 * Holds one product row for an inventory list and converts it to and from two forms: a
 * Catalog.Client.ShipInventory record and a tab-separated text line. The string constructor reads
 * the line's fields by position, and ToItemBuilder writes them back in the same order with a
 * trailing Usage field. The Edition and OnboardEdition setters recompute IsDiff on every change,
 * so IsDiff follows whichever of the two was set last. AutoGB is the one property that raises
 * PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace PaperProductManagement.Repository
{
    public class ManageItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as "N", and the setter turns an empty string into "N", so an empty text field
        /// reads back as "N".
        /// </summary>
        private string __AutoGB = "N";
        public string AutoGB
        {
            get { return __AutoGB; }
            set
            {
                __AutoGB = value.Equals("") ? "N" : value;
                OnPropertyChanged("AutoGB");
            }
        }
        private bool __InBasket;
        public bool InBasket
        {
            get { return __InBasket; }
            set
            {
                __InBasket = value;

            }
        }

        public string ProductType { get; set; }
        public string ProductNo { get; set; }
        public string Title { get; set; }
        public string State { get; set; }
        public string UnitId { get; set; }
        public string ExpiryDt { get; set; }
        public string OnboardYN { get; set; }
        public string Usage { get; set; }

        /// <summary>
        /// Starts as "0" until the setter runs; the setter stores "1 : 0" for null or empty input.
        /// </summary>
        private string __scale = "0";
        public string Scale
        {
            get { return __scale; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    __scale = "1 : 0";
                else
                    __scale = value;
            }
        }

        /// <summary>
        /// Edition and OnboardEdition both start as empty strings, so the Equals call in either
        /// setter has a value to compare from the first assignment.
        /// </summary>
        private string __edition = "";
        public string Edition
        {
            get { return __edition; }
            set
            {
                __edition = value;
                IsDiff = !Edition.Equals(OnboardEdition);
            }
        }

        public string __onboardEdition = "";
        public string OnboardEdition
        {
            get { return __onboardEdition; }
            set
            {
                __onboardEdition = value;
                IsDiff = !Edition.Equals(OnboardEdition);
            }
        }

        /// <summary>
        /// True when Edition and OnboardEdition differ; for example, Edition "5" with
        /// OnboardEdition "" gives true.
        /// </summary>
        public bool IsDiff { get; set; }

        public List<ManageItem> UnitItems { get; set; }

        public ManageItem()
        {

        }

        /// <summary>
        /// Builds an item from an inventory record: ProductNo and UnitId both take ItemCode,
        /// OnboardEdition is empty and Usage is "0", so IsDiff ends true unless the record's
        /// Edition is empty.
        /// </summary>
        public ManageItem(string productType, Catalog.Client.ShipInventory inventory)
        {
            this.ProductType = productType;
            this.OnboardEdition = "";
            this.AutoGB = inventory.AutoGB;
            this.OnboardYN = "Y";
            this.Edition = inventory.Edition;
            this.ProductNo = inventory.ItemCode;
            this.Title = inventory.ItemName;
            this.Scale = "";
            this.UnitId = inventory.ItemCode;
            this.State = "";
            this.ExpiryDt = "";
            this.Usage = "0";

            IsDiff = !Edition.Equals(OnboardEdition);
        }

        /// <summary>
        /// Parses a tab-separated line by position: type, number, title, scale, unit id, edition,
        /// state and expiry, then optional AutoGB and onboard edition. A line with fewer than eight
        /// fields throws from here; a missing ninth or tenth field is caught and becomes empty.
        /// </summary>
        public ManageItem(string item)
        {
            this.ProductType = item.Split('\t')[0];
            this.ProductNo = item.Split('\t')[1];
            this.Title = item.Split('\t')[2];
            this.Scale = item.Split('\t')[3];
            // An empty unit id field falls back to the product number in field 1.
            this.UnitId = item.Split('\t')[4].Equals("") ? item.Split('\t')[1] : item.Split('\t')[4];
            this.Edition = item.Split('\t')[5];
            this.State = item.Split('\t')[6];
            this.ExpiryDt = item.Split('\t')[7] == null ? "" : item.Split('\t')[7];

            // With exactly eight fields, index 8 throws, the catch sets "", and the AutoGB setter
            // then stores "N".
            try
            {
                this.AutoGB = item.Split('\t')[8] == null ? "" : item.Split('\t')[8];
            }
            catch
            {
                this.AutoGB = "";
            }

            try
            {
                this.OnboardEdition = item.Split('\t')[9] == null ? "" : item.Split('\t')[9];
            }
            catch
            {
                this.OnboardEdition = "";
            }

            // Usage is reset to "0", so a Usage value in an eleventh field written by
            // ToItemBuilder is not read back.
            this.Usage = "0";


            IsDiff = !Edition.Equals(OnboardEdition);
        }

        /// <summary>
        /// Copies only AutoGB, Edition, ItemCode and ItemName from this item; OnboardEdition and
        /// OnboardYN are fixed to "" and "Y" whatever this item holds.
        /// </summary>
        public Catalog.Client.ShipInventory ToShipInventory()
        {
            return new Catalog.Client.ShipInventory()
            {
                OnboardEdition = "",
                AutoGB = this.AutoGB,
                OnboardYN = "Y",
                Edition = this.Edition,
                ItemCode = this.ProductNo,
                ItemName = this.Title
            };
        }
        public StringBuilder ToItemBuilder()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ProductType);
            sb.Append("\t");
            sb.Append(ProductNo);
            sb.Append("\t");
            sb.Append(Title);
            sb.Append("\t");
            // The assignment goes through the Scale setter. "1 : " becomes "", which the setter
            // stores as "1 : 0", and that is what gets written; any other value, such as "1 : 0",
            // is assigned back unchanged.
            Scale = Scale.Replace("1 : ", "").Equals("") ? "" : Scale;
            sb.Append(Scale);
            sb.Append("\t");
            sb.Append(UnitId);
            sb.Append("\t");
            sb.Append(Edition);
            sb.Append("\t");
            sb.Append(State);
            sb.Append("\t");
            sb.Append(ExpiryDt);
            sb.Append("\t");
            sb.Append(AutoGB);
            sb.Append("\t");
            sb.Append(OnboardEdition);
            sb.Append("\t");
            sb.Append(Usage);

            return sb;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
