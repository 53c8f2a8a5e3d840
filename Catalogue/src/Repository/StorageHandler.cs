using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Catalog.Map.Model;
using Catalogue.ThinkGeoMap;
using ThinkGeo.MapSuite.Core;

namespace Catalogue.Repository
{
    /// <summary>
    /// Turns search hits into the grouped items the selection popup and the storages work with:
    /// one parent per unit, holding one item per cell of that unit, with the unit id as its
    /// ProductNo (the same grouping StorageManager applies when it stores an item).
    /// </summary>
    public static class StorageHandler
    {
        /// <summary>
        /// Map features hit on the map. Each feature's tag is its item line; the hit stands for
        /// its whole unit, so the unit's cells are taken from the map data when the product has
        /// them there (KENC features are copies of AVCS cells and keep their own line).
        /// </summary>
        public static ObservableCollection<StorageItem> Builder(List<Feature> features, ref MapManager mapManager)
        {
            List<StorageItem> items = new List<StorageItem>();
            List<string> units = new List<string>();

            foreach (Feature feature in features)
            {
                StorageItem hit = new StorageItem(feature.Tag.ToString());
                string unitKey = hit.ProductType + "\t" + hit.UnitId;
                if (units.Contains(unitKey)) continue;
                units.Add(unitKey);

                List<MapCell> cells = mapManager.GetMapObject(hit.ProductType).Cells.Where(w => w.UnitId.Equals(hit.UnitId)).ToList();
                if (cells.Count > 0)
                    items.AddRange(cells.Select(cell => new StorageItem(hit.ProductType, cell)));
                else
                    items.Add(hit);
            }

            return Group(items);
        }

        /// <summary>
        /// Cells found by a search of one product family.
        /// </summary>
        public static ObservableCollection<StorageItem> Builder(string chartType, List<MapCell> cells)
        {
            return Group(cells.Select(cell => new StorageItem(chartType, cell)).ToList());
        }

        private static ObservableCollection<StorageItem> Group(List<StorageItem> items)
        {
            ObservableCollection<StorageItem> parents = new ObservableCollection<StorageItem>();

            foreach (StorageItem item in items)
            {
                StorageItem parent = parents.Where(w => w.ProductType.Equals(item.ProductType) && w.UnitId.Equals(item.UnitId)).FirstOrDefault();
                if (parent == null)
                {
                    parent = item.Clone();
                    parent.UnitItemCollection = new ObservableCollection<StorageItem>();
                    parent.ProductNo = item.UnitId;
                    parent.IsParent = true;
                    parents.Add(parent);
                }
                parent.UnitItemCollection.Add(item);
            }

            return parents;
        }
    }
}
