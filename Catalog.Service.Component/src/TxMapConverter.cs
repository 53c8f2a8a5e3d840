/*
 * Assembles map objects from four row sets: map headers, cells, cell positions and units of sale.
 * The constructor indexes headers by a key of category code, type code and system map version.
 * GenerateMap then walks cells, positions and units of sale in that order, attaching children to
 * the map with the same key. When no header has that key, it creates one from the child row. Cells
 * come before positions so positions can find their cell by name and scale. Each GenerateMap call
 * adds to the same index.
 */
using System;
using System.Linq;

namespace Catalog.Service
{
    internal sealed class TxMapConverter
    {
        #region constructor

        /// <summary>
        /// The child row sets are kept as given and enumerated only in GenerateMap. r1 is
        /// enumerated once in the constructor.
        /// </summary>
        private readonly System.Collections.Generic.IEnumerable<Catalog.Domain.Owner.TxMap> __r1;
        private readonly System.Collections.Generic.IEnumerable<Catalog.Domain.Owner.TxMapCell> __r2;
        private readonly System.Collections.Generic.IEnumerable<Catalog.Domain.Owner.TxMapPos> __r3;
        private readonly System.Collections.Generic.IEnumerable<Catalog.Domain.Owner.TxMapUnitOfSale> __r4;
        /// <summary>
        /// Maps a UniqueId key to its map object. Created from header rows and extended by
        /// GenerateMap.
        /// </summary>
        private readonly System.Collections.Generic.IDictionary<string, Catalog.Map.Model.MapObject> __root;

        // ---------------------------------------------------------------------

        private TxMapConverter(
            System.Collections.Generic.IEnumerable<Catalog.Domain.Owner.TxMap> r1,
            System.Collections.Generic.IEnumerable<Catalog.Domain.Owner.TxMapCell> r2,
            System.Collections.Generic.IEnumerable<Catalog.Domain.Owner.TxMapPos> r3,
            System.Collections.Generic.IEnumerable<Catalog.Domain.Owner.TxMapUnitOfSale> r4)
        {
            __r1 = r1;
            __r2 = r2;
            __r3 = r3;
            __r4 = r4;
            #region initialize

            // ToDictionary throws if two header rows produce the same key.
            __root = CreateMapIndex(__r1);

            #endregion
        }

        #endregion

        #region public
        public static TxMapConverter New(
                    System.Collections.Generic.IEnumerable<Catalog.Domain.Owner.TxMap> r1,
                    System.Collections.Generic.IEnumerable<Catalog.Domain.Owner.TxMapCell> r2,
                    System.Collections.Generic.IEnumerable<Catalog.Domain.Owner.TxMapPos> r3,
                    System.Collections.Generic.IEnumerable<Catalog.Domain.Owner.TxMapUnitOfSale> r4)
        { return new TxMapConverter(r1, r2, r3, r4); }

        #endregion

        /// <summary>
        /// Matching is case-insensitive, so "a" gives Added. Any code other than A, M or D gives
        /// Unchanged.
        /// </summary>
        private Feather.Core.Data.DataState State(string state)
        {
            switch (state.ToUpperInvariant())
            {
                case "A": return Feather.Core.Data.DataState.Added;
                case "M": return Feather.Core.Data.DataState.Modified;
                case "D": return Feather.Core.Data.DataState.Removed;
                default: return Feather.Core.Data.DataState.Unchanged;
            }
        }
        /// <summary>
        /// Parts are joined with no separator. For example, category "KR", type "1" and version 5
        /// give "KR15".
        /// </summary>
        private string UniqueId(Catalog.Domain.IMapDefaultProperty input)
        { return String.Concat(input.CategoryCode, input.TypeCode, input.SysMapVersion.ToString()); }

        /// <summary>
        /// Only the header row carries schema version, edition, date stamp and its own state. The
        /// other overloads make reduced metadata with Unchanged state, used when a child row has no
        /// header.
        /// </summary>
        private Catalog.Map.Model.MapObject CreateMapObject(Catalog.Domain.Owner.TxMap input)
        {
            return new Catalog.Map.Model.MapObject()
            {
                Metadata = new Catalog.Map.Model.MapMetadata()
                {
                    CategoryCode = input.CategoryCode,
                    TypeCode = input.TypeCode,
                    SchemaVersion = input.SchemaVersion,
                    Edition = input.OriginalMapVersion,
                    Version = input.SysMapVersion,
                    DateStamp = input.DateStamp,
                    Hash = new Catalog.Map.Model.MapHash(input.HashCode),
                    State = State(input.State)
                }
            };
        }
        /// <summary>
        /// Placeholder map built from a cell row.
        /// </summary>
        private Catalog.Map.Model.MapObject CreateMapObject(Catalog.Domain.Owner.TxMapCell input)
        {
            return new Catalog.Map.Model.MapObject()
            {
                Metadata = new Catalog.Map.Model.MapMetadata()
                {
                    CategoryCode = input.CategoryCode,
                    TypeCode = input.TypeCode,
                    Version = input.SysMapVersion,
                    Hash = new Catalog.Map.Model.MapHash(input.HashCode),
                    State = Feather.Core.Data.DataState.Unchanged
                }
            };
        }
        /// <summary>
        /// Placeholder map built from a position row.
        /// </summary>
        private Catalog.Map.Model.MapObject CreateMapObject(Catalog.Domain.Owner.TxMapPos input)
        {
            return new Catalog.Map.Model.MapObject()
            {
                Metadata = new Catalog.Map.Model.MapMetadata()
                {
                    CategoryCode = input.CategoryCode,
                    TypeCode = input.TypeCode,
                    Version = input.SysMapVersion,
                    Hash = new Catalog.Map.Model.MapHash(input.HashCode),
                    State = Feather.Core.Data.DataState.Unchanged
                }
            };
        }
        /// <summary>
        /// Placeholder map built from a unit-of-sale row.
        /// </summary>
        private Catalog.Map.Model.MapObject CreateMapObject(Catalog.Domain.Owner.TxMapUnitOfSale input)
        {
            return new Catalog.Map.Model.MapObject()
            {
                Metadata = new Catalog.Map.Model.MapMetadata()
                {
                    CategoryCode = input.CategoryCode,
                    TypeCode = input.TypeCode,
                    Version = input.SysMapVersion,
                    Hash = new Catalog.Map.Model.MapHash(input.HashCode),
                    State = Feather.Core.Data.DataState.Unchanged
                }
            };
        }
        // -------------------------------------------------------
        private Catalog.Map.Model.MapCell CreateMapCell(Catalog.Domain.Owner.TxMapCell input)
        {
            // Takes its state from the row and starts with empty CellData.
            return new Catalog.Map.Model.MapCell()
            {
                Scale = input.Scale,
                Name = input.Name,
                Title = input.Title,
                Edition = input.Edition,
                Usage = input.Usage,
                UnitId = input.UnitId,
                Data = new Catalog.Map.Model.CellData(),
                Hash = new Catalog.Map.Model.MapHash(input.HashCode),
                State = State(input.State)
            };
        }
        /// <summary>
        /// Used only when a position group finds no cell from the cell rows. It has empty title and
        /// edition, no usage or unit id, and Unchanged state.
        /// </summary>
        private Catalog.Map.Model.MapCell CreateMapCell(Catalog.Domain.Owner.TxMapPos input)
        {
            return new Catalog.Map.Model.MapCell()
            {
                Scale = input.Scale,
                Name = input.Name,
                Title = String.Empty,
                Edition = String.Empty,
                Data = new Catalog.Map.Model.CellData(),
                Hash = new Catalog.Map.Model.MapHash(input.HashCode),
                State = Feather.Core.Data.DataState.Unchanged
            };
        }
        // -------------------------------------------------------
        private Catalog.Map.Model.Position CreatePosition(Catalog.Domain.Owner.TxMapPos input)
        {
            // Coordinates are stored as integers scaled by one million. For example, 37500000
            // becomes 37.5.
            return new Catalog.Map.Model.Position()
            {
                No = input.SeqNo,
                Latitude = new decimal(input.Latitude) / 1000000M,
                Longitude = new decimal(input.Longitude) / 1000000M,
                Hash = new Catalog.Map.Model.MapHash(input.HashCode),
                State = State(input.State)
            };
        }
        private Catalog.Map.Model.UnitOfSale CreateUnitOfSale(Catalog.Domain.Owner.TxMapUnitOfSale input)
        {
            return new Catalog.Map.Model.UnitOfSale()
            {
                Id = input.Id,
                Title = input.Title,
                UnitType = input.UnitType,
                Usage = input.Usage,
                CatalogueNumber = input.CatalogueNumber,
                Hash = new Catalog.Map.Model.MapHash(input.HashCode),
                State = State(input.State)
            };
        }
        // -------------------------------------------------------------------
        private System.Collections.Generic.IDictionary<string, Catalog.Map.Model.MapObject> CreateMapIndex(System.Collections.Generic.IEnumerable<Catalog.Domain.Owner.TxMap> input)
        {
            // Key and value are built from the same header row.
            return input.ToDictionary(o => UniqueId(o), o => CreateMapObject(o));
        }

        // ------------------------------------------------------------------------------
        // ------------------------------------------------------------------------------
        public System.Collections.Generic.IEnumerable<Catalog.Map.Model.MapObject> GenerateMap()
        {
            string identity;

            // ---------------------------------------------------------             CELL
            foreach (var row in __r2.ToArray())
            {
                identity = UniqueId(row);
                if (!__root.ContainsKey(identity)) { __root.Add(identity, CreateMapObject(row)); }

                __root[identity].AddCell(CreateMapCell(row));
            }

            // ---------------------------------------------------------          POSITION
            foreach (var par in __r3.ToArray().GroupBy(o => new { IX = UniqueId(o), o.Name, o.Scale }))
            {
                identity = par.Key.IX;

                if (par.Count() == 0) continue;

                // The group's first row stands in for the map and cell when neither exists yet.
                var first = par.ElementAt(0);
                if (!__root.ContainsKey(identity))
                    __root.Add(identity, CreateMapObject(first));

                // Finds a cell added from the cell rows, so its polygons join that cell instead of
                // a new one.
                var mapcell = __root[identity].FindCell(first.Name, first.Scale);
                if (mapcell == null)
                    __root[identity].AddCell(mapcell = CreateMapCell(first));

                // Each GroupId becomes one polygon numbered by it. Positions are added in the
                // group's row order.
                foreach (var row in par.GroupBy(o => o.GroupId))
                {
                    var polygon = new Catalog.Map.Model.Polygon() { No = row.Key, State = Feather.Core.Data.DataState.Unchanged };

                    foreach (var rr in row.ToArray())
                    { polygon.AddPosition(CreatePosition(rr)); }

                    mapcell.AddPolygon(polygon);
                }
            }

            // ---------------------------------------------------------              UCTS
            foreach (var row in __r4.ToArray())
            {
                identity = UniqueId(row);

                Catalog.Map.Model.MapObject output;
                // Used only as an existence check; output is not read.
                if (!__root.TryGetValue(identity, out output))
                    __root.Add(identity, CreateMapObject(row));

                __root[identity].AddUnitOfSale(CreateUnitOfSale(row));
            }

            // Returns all maps, ascending by system map version, as a materialized array.
            return __root.Values.OrderBy(v => v.Metadata.Version).ToArray();
        }
    }
}
