using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using Catalog.Map.Model;

namespace Catalogue.Repository
{
    /// <summary>
    /// One catalogue product as the storage files hold it: an eleven-field tab-separated line
    /// (type, number, title, scale, unit id, edition, state, expiry, auto flag, onboard edition,
    /// usage), the same line the map features carry as their tag. Type, number and scale (fields
    /// 0, 1 and 3) identify an item. A parent groups the cells of one unit in UnitItemCollection
    /// and carries the unit id as its ProductNo.
    /// </summary>
    public class StorageItem : INotifyPropertyChanged
    {
        public string ProductType { get; set; } = "";
        public string ProductNo { get; set; } = "";
        public string Title { get; set; } = "";
        public string UnitId { get; set; } = "";
        public string Edition { get; set; } = "";
        public string State { get; set; } = "";
        public string ExpiryDt { get; set; } = "";
        public string AutoGB { get; set; } = "";
        public string OnboardEdition { get; set; } = "";
        /// <summary>
        /// The usage band (1 to 6) that places AVCS and KENC cells in their scale layer.
        /// </summary>
        public string Usage { get; set; } = "0";
        public bool IsParent { get; set; }
        public ObservableCollection<StorageItem> UnitItemCollection { get; set; }

        /// <summary>
        /// Scale text as written in field 3, for example "1 : 50000"; empty when the product has
        /// no scale.
        /// </summary>
        public string Scale { get; set; } = "";

        /// <summary>
        /// The scale as a number for sorting: "1 : 50000" gives 50000, an empty scale 0.
        /// </summary>
        public long ScaleForSort
        {
            get
            {
                long scale;
                long.TryParse(Scale.Replace(" ", "").Replace("1:", ""), out scale);
                return scale;
            }
        }

        public bool __inBasket;
        public bool InBasket
        {
            get { return __inBasket; }
            set { __inBasket = value; OnPropertyChanged("InBasket"); }
        }

        private bool __inInventory;
        public bool InInventory
        {
            get { return __inInventory; }
            set { __inInventory = value; OnPropertyChanged("InInventory"); }
        }

        private bool __inHighlight;
        public bool InHighlight
        {
            get { return __inHighlight; }
            set { __inHighlight = value; OnPropertyChanged("InHighlight"); }
        }

        private bool __inPaperProductManagerment;
        public bool InPaperProductManagerment
        {
            get { return __inPaperProductManagerment; }
            set { __inPaperProductManagerment = value; OnPropertyChanged("InPaperProductManagerment"); }
        }

        private bool __isBasketEnabled = true;
        public bool IsBasketEnabled
        {
            get { return __isBasketEnabled; }
            set { __isBasketEnabled = value; OnPropertyChanged("IsBasketEnabled"); }
        }

        private bool __isInventoryEnabled = true;
        public bool IsInventoryEnabled
        {
            get { return __isInventoryEnabled; }
            set { __isInventoryEnabled = value; OnPropertyChanged("IsInventoryEnabled"); }
        }

        private bool __isPaperProductEnabled = true;
        public bool IsPaperProductEnabled
        {
            get { return __isPaperProductEnabled; }
            set { __isPaperProductEnabled = value; OnPropertyChanged("IsPaperProductEnabled"); }
        }

        private bool __visible = true;
        /// <summary>
        /// The basket window's filter shows a row only while this is true.
        /// </summary>
        public bool Visible
        {
            get { return __visible; }
            set { __visible = value; OnPropertyChanged("Visible"); }
        }

        public StorageItem()
        {
        }

        /// <summary>
        /// Reads a storage line. Fields past the eighth may be missing; a blank unit id falls
        /// back to the product number.
        /// </summary>
        public StorageItem(string line)
        {
            string[] fields = line.Split('\t');
            ProductType = Field(fields, 0, "");
            ProductNo = Field(fields, 1, "");
            Title = Field(fields, 2, "");
            Scale = Field(fields, 3, "");
            UnitId = Field(fields, 4, "").Equals("") ? ProductNo : fields[4];
            Edition = Field(fields, 5, "");
            State = Field(fields, 6, "");
            ExpiryDt = Field(fields, 7, "");
            AutoGB = Field(fields, 8, "");
            OnboardEdition = Field(fields, 9, "");
            Usage = Field(fields, 10, "0");
        }

        public StorageItem(string productType, MapCell cell)
        {
            ProductType = productType;
            ProductNo = cell.Name;
            Title = cell.Title;
            // Written as the map features' tags write it, so item lines and tags compare equal.
            Scale = cell.Scale.Equals("") ? "" : string.Format("1 : {0}", cell.Scale);
            UnitId = cell.UnitId;
            Edition = cell.Edition;
            State = cell.State.ToString();
            Usage = cell.Usage;
        }

        /// <summary>
        /// A cell named in a permit file, with the expiry date the permit gives it.
        /// </summary>
        public StorageItem(string productType, MapCell cell, string expiryDt) : this(productType, cell)
        {
            ExpiryDt = expiryDt;
        }

        private static string Field(string[] fields, int index, string missing)
        {
            return index < fields.Length ? fields[index] : missing;
        }

        /// <summary>
        /// A shallow copy: the copy shares the unit collection and has no listeners.
        /// </summary>
        public StorageItem Clone()
        {
            StorageItem clone = (StorageItem)MemberwiseClone();
            clone.PropertyChanged = null;
            return clone;
        }

        public StringBuilder ToItemBuilder()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ProductType).Append("\t");
            sb.Append(ProductNo).Append("\t");
            sb.Append(Title).Append("\t");
            sb.Append(Scale).Append("\t");
            sb.Append(UnitId).Append("\t");
            sb.Append(Edition).Append("\t");
            sb.Append(State).Append("\t");
            sb.Append(ExpiryDt).Append("\t");
            sb.Append(AutoGB).Append("\t");
            sb.Append(OnboardEdition).Append("\t");
            sb.Append(Usage);
            return sb;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
