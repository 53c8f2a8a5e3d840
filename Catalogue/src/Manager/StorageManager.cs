/*
 * Keeps four in-memory lists of StorageItem (highlight, basket, inventory, paper product
 * management), each holding group items keyed by product type and unit id. Changes can optionally
 * be mirrored to a per-list file through FileHandlerClass. The constructor creates the lists and
 * loads inventory and paper product entries from their files. Public Add, AddRange, Remove and
 * RemoveAll first change a list through private overloads, and touch the file only when that
 * change succeeded and the caller's flag asks for it. Find resolves an item against the lists and
 * sets its basket and highlight flags.
 */
using Catalogue.Repository;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Catalogue.Manager
{
    public class StorageManager
    {
        public enum STORAGE_TYPE
        {
            HIGHLIGHT=0,
            BASKET=1,
            INVENTORY=2,
            PAPER_PRODUCT_MANAGEMENT=3
        }

        /// <summary>
        /// Indexed by the enum's integer value, so the order must match STORAGE_TYPE; for example,
        /// BASKET=1 selects Global.PATH_BASKET.
        /// </summary>
        private string[] __pathArray = {
            Global.PATH_HIGHLIGHT,
            Global.PATH_BASKET,
            Global.PATH_INVENTORY,
            Global.PATH_PAPERMANGEMENT
        };

        /// <summary>
        /// Keyed by the enum name from ToString(), and the constructor adds all four keys, so
        /// lookups for any of the four values find a list.
        /// </summary>
        private Dictionary<string, ObservableCollection<StorageItem>> __Storage = new Dictionary<string, ObservableCollection<StorageItem>>();

        public StorageManager()
        {
            this.__Storage.Add(STORAGE_TYPE.INVENTORY.ToString(), new ObservableCollection<StorageItem>());
            this.__Storage.Add(STORAGE_TYPE.BASKET.ToString(), new ObservableCollection<StorageItem>());
            this.__Storage.Add(STORAGE_TYPE.HIGHLIGHT.ToString(), new ObservableCollection<StorageItem>());
            this.__Storage.Add(STORAGE_TYPE.PAPER_PRODUCT_MANAGEMENT.ToString(), new ObservableCollection<StorageItem>());

            // Load runs after all four lists exist because Add indexes into them.
            Load();
        }

        public ObservableCollection<StorageItem> HighlightStorage { get { return this.__Storage[STORAGE_TYPE.HIGHLIGHT.ToString()]; } }
        public ObservableCollection<StorageItem> BasketStorage { get { return this.__Storage[STORAGE_TYPE.BASKET.ToString()]; } }
        public ObservableCollection<StorageItem> InventoryStorage { get { return this.__Storage[STORAGE_TYPE.INVENTORY.ToString()]; } }
        public ObservableCollection<StorageItem> PaperProductStorage { get { return this.__Storage[STORAGE_TYPE.PAPER_PRODUCT_MANAGEMENT.ToString()]; } }


        private void Load()
        {
            // Only inventory and paper product entries are read back, so highlight and basket
            // start empty, and loaded entries are not written to the file again.
            foreach (var item in FileHandlerClass.GetItemAllList(Global.PATH_INVENTORY))            
                this.Add(STORAGE_TYPE.INVENTORY, item);            

            foreach (var item in FileHandlerClass.GetItemAllList(Global.PATH_PAPERMANGEMENT))            
                this.Add(STORAGE_TYPE.PAPER_PRODUCT_MANAGEMENT, item);            
        }

        private void Store(STORAGE_TYPE STORAGE_TYPE, StorageItem item)
        {
            // Writes the item's ItemBuilder text as one entry in that list's file.
            FileHandlerClass.AddItem(__pathArray[(int)STORAGE_TYPE].ToString(), item.ToItemBuilder().ToString());
        }

        private void StoreRange(STORAGE_TYPE STORAGE_TYPE, StorageItem item)
        {
            // Writes each unit of a group rather than the group itself, and a group with no unit
            // collection writes nothing.
            if (item.UnitItemCollection != null)            
                foreach (var unit in item.UnitItemCollection)
                    FileHandlerClass.AddItem(__pathArray[(int)STORAGE_TYPE].ToString(), unit.ToItemBuilder().ToString());            
        }

        private void Delete(STORAGE_TYPE STORAGE_TYPE, StorageItem item)
        {
            // A group removes one file entry per unit, while an item without units removes its own
            // text.
            if (item.UnitItemCollection != null)
                foreach (StorageItem unit in item.UnitItemCollection)
                    FileHandlerClass.RemoveItem(__pathArray[(int)STORAGE_TYPE].ToString(), unit.ToItemBuilder().ToString());                
            else
                FileHandlerClass.RemoveItem(__pathArray[(int)STORAGE_TYPE].ToString(), item.ToItemBuilder().ToString());
        }

        private void DeleteAll(STORAGE_TYPE STORAGE_TYPE)
        {
            FileHandlerClass.RemoveItemAll(__pathArray[(int)STORAGE_TYPE].ToString());
        }

        private bool Add(STORAGE_TYPE STORAGE_TYPE, StorageItem item, int loadData=0)
        {
            StorageItem findItem = null;
            // Items group by ProductType and UnitId, and the first match is the group a new unit
            // joins.
            findItem = __Storage[STORAGE_TYPE.ToString()].Where(w => w.ProductType.Equals(item.ProductType) && w.UnitId.Equals(item.UnitId))
                .FirstOrDefault();

            if (findItem != null)
            {
                // A unit already in the group (same number and scale) is not added twice.
                if (!findItem.UnitItemCollection.Any(a => a.ProductNo.Equals(item.ProductNo) && a.Scale.Equals(item.Scale)))
                {
                    findItem.UnitItemCollection.Add(item);
                    return true;
                }
                return false;
            }
            else
            {
                // For a new group, the clone becomes the first unit and the passed item turns into
                // the parent; for example, unit A-01 with UnitId A makes a parent with ProductNo A
                // holding one child A-01.
                StorageItem newItem = item.Clone();
                item.UnitItemCollection = new ObservableCollection<StorageItem>();
                item.UnitItemCollection.Add(newItem);

                item.ProductNo = item.UnitId;
                item.IsParent = true;
                
                // Inventory and paper product parents get their membership flag, while highlight
                // and basket parents keep theirs as passed in.
                if (STORAGE_TYPE.Equals(STORAGE_TYPE.INVENTORY))                
                    item.InInventory = true;                
                else if(STORAGE_TYPE.Equals(STORAGE_TYPE.PAPER_PRODUCT_MANAGEMENT))                
                    item.InPaperProductManagerment = true;     

                __Storage[STORAGE_TYPE.ToString()].Add(item);
                return true;
            }
        }

        private bool AddRange(STORAGE_TYPE STORAGE_TYPE, StorageItem item)
        {
            // A whole group is rejected when a group with the same ProductType, UnitId and Scale
            // already exists; unlike Add, Scale is part of this key.
            if (__Storage[STORAGE_TYPE.ToString()].Where(w => w.ProductType.Equals(item.ProductType) && w.UnitId.Equals(item.UnitId) && w.Scale.Equals(item.Scale))
               .FirstOrDefault() != null) 
                return false;

            if(item.UnitItemCollection != null)
            foreach (var unit in item.UnitItemCollection)
            {
                    // Outside the highlight list, expiry dates are cleared on the group and every
                    // unit unless the group is marked InInventory, and a null unit collection
                    // skips this.
                    if (!STORAGE_TYPE.Equals(STORAGE_TYPE.HIGHLIGHT) && !item.InInventory)
                {
                    item.ExpiryDt = "";
                    unit.ExpiryDt = "";
                }
            }
            __Storage[STORAGE_TYPE.ToString()].Add(item);
            return true;            
        }

        private bool Remove(STORAGE_TYPE STORAGE_TYPE, StorageItem item)
        {
            if (item == null) return false;

            // Matches ProductNo against the argument's UnitId because Add set each parent's
            // ProductNo to its UnitId; on a miss fitem is null and Remove returns false.
            StorageItem fitem =
                __Storage[STORAGE_TYPE.ToString()].Where(w => w.ProductType.Equals(item.ProductType)
                                                         && w.ProductNo.Equals(item.UnitId))
                                                         .FirstOrDefault();
            
            return __Storage[STORAGE_TYPE.ToString()].Remove(fitem);           
        }

        private bool RemoveAll(STORAGE_TYPE STORAGE_TYPE)
        {
            // Always reports success, so RemoveAll with isDelete clears the file even when the
            // list was already empty.
            __Storage[STORAGE_TYPE.ToString()].Clear();
            return true;
        }

        public void Add(STORAGE_TYPE STORAGE_TYPE, string item, bool isStore = false)
        {
            StorageItem refineItem = new StorageItem(item);

            // The private Add receives refineItem.Clone(), and Store writes refineItem itself only
            // when Add reported a change.
            if (Add(STORAGE_TYPE, refineItem.Clone(), 0))
                if (isStore)
                    Store(STORAGE_TYPE, refineItem);
        }

        public void Add(STORAGE_TYPE STORAGE_TYPE, StorageItem item, bool isStore = false)
        {
            if (Add(STORAGE_TYPE, item.Clone(), 0))
                if (isStore)
                    this.Store(STORAGE_TYPE, item);
        }

        public void AddRange(STORAGE_TYPE STORAGE_TYPE, List<string> itemes, bool isSave = false)
        {
            // Each string is parsed and added on its own, and a rejected duplicate skips only its
            // own file write.
            foreach (var item in itemes)
            {
                StorageItem refineItem = new StorageItem(item);

                if (Add(STORAGE_TYPE, refineItem.Clone(), 0))
                    if (isSave)
                        this.Store(STORAGE_TYPE, refineItem);
            }                      
        }

        public void AddRange(STORAGE_TYPE STORAGE_TYPE, StorageItem item, bool isSave = false)
        {
            // The group goes in as passed, without cloning, and its units are saved only when the
            // group was new.
            if (AddRange(STORAGE_TYPE, item))
                if (isSave)
                    this.StoreRange(STORAGE_TYPE, item);
        }

        public void AddRange(STORAGE_TYPE STORAGE_TYPE, List<StorageItem> items, bool isSave = false)
        {
            foreach (var item in items)
                if (AddRange(STORAGE_TYPE, item))
                    if (isSave)
                        this.StoreRange(STORAGE_TYPE, item);
        }

        public void Remove(STORAGE_TYPE STORAGE_TYPE, StorageItem item, bool isDelete=false)
        {
            // File entries are removed only when an in-memory group matched.
            if(Remove(STORAGE_TYPE, item))            
                if (isDelete)
                    this.Delete(STORAGE_TYPE, item);
        }

        public void RemoveAll(STORAGE_TYPE STORAGE_TYPE, bool isDelete=false)
        {
            if(RemoveAll(STORAGE_TYPE))
                if (isDelete)
                    this.DeleteAll(STORAGE_TYPE);
        }

        /// <summary>
        /// Returns the live collection, so changes made through it are not written to the file.
        /// </summary>
        public ObservableCollection<StorageItem> GetStorage(STORAGE_TYPE STORAGE_TYPE)
        {
            return __Storage[STORAGE_TYPE.ToString()];
        }

        public StorageItem Find(StorageItem item)
        {
            // Searches inventory first, then basket, matching ProductType, ProductNo and Scale.
            StorageItem findItem = InventoryStorage.Where(w => w.ProductType.Equals(item.ProductType) && w.ProductNo.Equals(item.ProductNo) && w.Scale.Equals(item.Scale)).FirstOrDefault();

            if (findItem == null)
                findItem = BasketStorage.Where(w => w.ProductType.Equals(item.ProductType) && w.ProductNo.Equals(item.ProductNo) && w.Scale.Equals(item.Scale)).FirstOrDefault();

            // Flags are set on the found stored item, not the argument; for example, an item
            // present in both inventory and basket gets InBasket true.
            if (findItem != null)
            {
                findItem.InBasket = BasketStorage.Where(w => w.ProductType.Equals(item.ProductType) && w.ProductNo.Equals(item.ProductNo) && w.Scale.Equals(item.Scale)).FirstOrDefault() != null ? true : false;
                findItem.InHighlight = HighlightStorage.Where(w => w.ProductType.Equals(item.ProductType) && w.ProductNo.Equals(item.ProductNo) && w.Scale.Equals(item.Scale)).FirstOrDefault() != null ? true : false;

                return findItem;
            }
            // An item found only in highlight is returned without flag updates, and with no match
            // at all the argument itself comes back.
            findItem = HighlightStorage.Where(w => w.ProductType.Equals(item.ProductType) && w.ProductNo.Equals(item.ProductNo) && w.Scale.Equals(item.Scale)).FirstOrDefault();
            
            return findItem == null ? item : findItem;            
        }

        public ObservableCollection<StorageItem> Find(ObservableCollection<StorageItem> items)
        {
            // Builds a new collection with one Find result per input, in input order.
            ObservableCollection<StorageItem> results = new ObservableCollection<StorageItem>();

            foreach (var item in items)
                results.Add(this.Find(item));

            return results;
        }
    }
}
