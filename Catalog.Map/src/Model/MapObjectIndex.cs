/*
 * Builds in-memory lookup tables over a set of map objects, so cells and sale units can be found
 * by catalogue code, unit id, scale, name or usage, or from the cell itself. The constructor only
 * keys maps by category code, and the other tables stay empty until Indexing walks every map. An
 * optional NormalizeScale call must therefore come before Indexing to affect the scale keys.
 * Indexing also totals maps, cells, polygons, positions and sale units for the count properties.
 * Dispose resets those totals and empties the cell, scale, sale-unit, name and reverse tables,
 * while the map table stays.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Catalog.Map.Model
{
    public sealed class MapObjectIndex : IDisposable
    {
        #region Constructor

        public MapObjectIndex(IEnumerable<MapObject> maps)
        {
            // Two maps with the same category code make ToDictionary throw, and so does a null
            // code, so every code must be present and unique.
            __indexing0 = maps.ToDictionary(o => o.Metadata.CategoryCode, o => o);
        }

        #endregion Constructor

        #region Field

        private int __map;
        private int __cell;
        private int __position;
        private int __uos;
        private int __polygon;

        /// <summary>
        /// The identity function by default, so scales are indexed exactly as stored on each cell.
        /// </summary>
        private Func<string, string> __callback = (i => i);
        private readonly IDictionary<string, MapObject> __indexing0;
        /// <summary>
        /// Keyed by (category code, sale unit id); Index keeps an existing entry, so the first unit
        /// seen for a pair wins.
        /// </summary>
        private readonly IDictionary<Tuple<string, string>, UnitOfSale> __indexing3 = new Dictionary<Tuple<string, string>, UnitOfSale>();
        private readonly IDictionary<Tuple<string, string>, List<MapCell>> __indexing1 = new Dictionary<Tuple<string, string>, List<MapCell>>();
        private readonly IDictionary<string, List<MapCell>> __indexing2 = new Dictionary<string, List<MapCell>>();
        /// <summary>
        /// Grouped first by cell name and then by category code, so one name can span several maps.
        /// </summary>
        private readonly IDictionary<string, Dictionary<string, List<MapCell>>> __indexing4 = new Dictionary<string, Dictionary<string, List<MapCell>>>();
        private readonly IDictionary<MapCell, Tuple<string, string>> __rindexing = new Dictionary<MapCell, Tuple<string, string>>();
        /// <summary>
        /// Grouped by Usage parsed as an integer; only maps whose category code is exactly "101"
        /// feed this table.
        /// </summary>
        private readonly IDictionary<int, List<MapCell>> __uindexing = new Dictionary<int, List<MapCell>>();

        #endregion Field

        #region Method

        public static MapObjectIndex New(IEnumerable<MapObject> maps) => new MapObjectIndex(maps);

        public MapObject Map(string catcd)
        {
            MapObject output;
            // A null code is looked up as the empty string, so it gives null unless some map has
            // that code.
            return __indexing0.TryGetValue(catcd ?? string.Empty, out output) ? output : null;
        }

        public IEnumerable<MapCell> CellAll()
        {
            foreach (var cellList in __indexing1.Values)
                foreach (var cell in cellList)
                    yield return cell;
        }

        /// <summary>
        /// Goes through Index, so an unknown pair stores a new empty list and returns it.
        /// </summary>
        public IEnumerable<MapCell> Cells(string catcd, string unitId) => Index(__indexing1, new Tuple<string, string>(catcd, unitId));

        /// <summary>
        /// Reads the map's own cells rather than the index, so it works before Indexing; an unknown
        /// code gives an empty sequence.
        /// </summary>
        public IEnumerable<MapCell> Cells(string catcd) => Map(catcd)?.Cells ?? Enumerable.Empty<MapCell>();

        /// <summary>
        /// Each category code found under the name becomes a lookup key resolved to its MapObject.
        /// Those codes all came from the map table, so the indexer finds them. An unknown name
        /// gives an empty lookup.
        /// </summary>
        public ILookup<MapObject, List<MapCell>> CellsByName(string name)
        {
            Dictionary<string, List<MapCell>> values = this.IndexNot(__indexing4, name) ?? new Dictionary<string, List<MapCell>>(0);
            return values.ToLookup(o => __indexing0[o.Key], o => o.Value);
        }

        /// <summary>
        /// An unknown scale gets an empty list stored under it, and that scale then also appears in
        /// Scales.
        /// </summary>
        public IEnumerable<MapCell> CellsByScale(string scale) => Index(__indexing2, scale);

        public IEnumerable<MapCell> CellByUsage(int usage)
        {
            List<MapCell> output;
            // An unknown usage gives a fresh empty list that is not stored.
            return __uindexing.TryGetValue(usage, out output) ? output : new List<MapCell>();
        }

        public IEnumerable<MapCell> CellByOverviewUsage() => CellByUsage(1);

        public IEnumerable<MapCell> CellByGeneralUsage() => CellByUsage(2);

        public IEnumerable<MapCell> CellByCostalUsage() => CellByUsage(3);

        public IEnumerable<MapCell> CellByApproachUsage() => CellByUsage(4);

        public IEnumerable<MapCell> CellByHabourUsage() => CellByUsage(5);

        public IEnumerable<MapCell> CellByBerthingUsage() => CellByUsage(6);

        public UnitOfSale UnitOfSales(string catcd, string unitId)
        {
            UnitOfSale output;
            return __indexing3.TryGetValue(new Tuple<string, string>(catcd, unitId), out output) ? output : null;
        }

        /// <summary>
        /// A cell that was never indexed gives null.
        /// </summary>
        public UnitOfSale UnitOfSales(MapCell cell) => __rindexing.ContainsKey(cell) ? this.IndexNot(__indexing3, __rindexing[cell]) : null;

        /// <summary>
        /// For each map, adds its sale units and cells to every table and updates the totals. Each
        /// call appends every cell again and adds to the totals again. Example: in map "M", a cell
        /// with UnitId "A", Name "N" and Scale "S" lands under ("M","A") and under "S", is filed as
        /// "N" then "M", and maps back to ("M","A").
        /// </summary>
        public MapObjectIndex Indexing()
        {
            MapObject map;
            foreach (string key in __indexing0.Keys)
            {
                map = Index(__indexing0, key);
                __map++;
                bool isChart = map.Metadata.CategoryCode.Equals("101");
                foreach  (var uos in map.UnitOfSales)
                {
                    Index(__indexing3, new Tuple<string, string>(key, uos.Id), uos);
                    __uos++;
                }

                foreach (MapCell cell in map.Cells)
                {
                    if (isChart)
                    Index(__uindexing, int.Parse(cell.Usage)).Add(cell);
                    Index(__indexing1, new Tuple<string, string>(key, cell.UnitId)).Add(cell);
                    Index(__indexing2, __callback(cell.Scale)).Add(cell);
                    Index(Index(__indexing4, cell.Name), key).Add(cell);
                    this.IndexNot(__rindexing, cell, new Tuple<string, string>(key, cell.UnitId));
                    __cell++;
                    __polygon += cell.Data.Polygons.Count;
                    __position += cell.Data.Polygons.Sum(p => p.Positions.Count);
                }
            }
            return this;
        }

        /// <summary>
        /// A null callback keeps the current one. Returning this allows
        /// New(maps).NormalizeScale(f).Indexing().
        /// </summary>
        public MapObjectIndex NormalizeScale(Func<string, string> callback)
        {
            __callback = callback ?? __callback;
            return this;
        }

        public void Dispose()
        {
            __map = 0; __cell = 0; __position = 0; __uos = 0; __polygon = 0;
            __indexing1.Clear();
            __indexing2.Clear();
            __indexing3.Clear();
            __indexing4.Clear();
            __rindexing.Clear();
        }

        /// <summary>
        /// Stores the given value, or null when none is given, under a missing key and returns
        /// whatever is stored. An existing entry is never replaced.
        /// </summary>
        private TOut IndexNot<TKey, TOut>(IDictionary<TKey, TOut> indexing, TKey key, TOut @out = null) where TOut : class
        {
            if (!indexing.ContainsKey(key))
                indexing[key] = @out ?? default(TOut);
            return indexing[key];
        }

        /// <summary>
        /// Creates a new TOut when no value is given; this is how grouping lists and inner
        /// dictionaries appear on first use. An existing entry is never replaced.
        /// </summary>
        private TOut Index<TKey, TOut>(IDictionary<TKey, TOut> indexing, TKey key, TOut @out = null) where TOut : class, new()
        {
            if (!indexing.ContainsKey(key))
                indexing[key] = @out ?? new TOut();
            return indexing[key];
        }

        #endregion Method

        #region Property

        public IEnumerable<string> Catalogues
        {
            get { return __indexing0.Keys; }
        }

        public IEnumerable<Tuple<string, string>> Units
        {
            get
            {
                foreach (var utup in __indexing3.Keys)
                    yield return utup;
            }
        }

        public IEnumerable<string> Scales
        {
            get { return __indexing2.Keys; }
        }

        /// <summary>
        /// Copied to an array, so a sequence already returned is unaffected by later changes to the
        /// table.
        /// </summary>
        public IEnumerable<int> Usages => __uindexing.Keys.ToArray();

        public int MapCount
        {
            get { return __map; }
        }

        public int CellCount
        {
            get { return __cell; }
        }

        public int PolygonCount
        {
            get { return __polygon; }
        }

        public int PositionCount
        {
            get { return __position; }
        }

        public int UnitOfSalesCount
        {
            get { return __uos; }
        }

        #endregion  Property
    }
}
