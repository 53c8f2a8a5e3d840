/*
 * Converts a text stream of "||"-delimited lines into map objects, one per distinct fifth field.
 * Resolve reads line by line, MapObject returns the group for the line's key from a dictionary
 * local to the call, creating it when missing, and MapCell and Analogize add a cell and a unit of
 * sale to it. Every group gets the same fixed metadata.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Catalog.Map.Model;
using Feather.Core;

namespace Catalog.Map.Resolver.Impl {
    [Resolver(KoreaMiscMapResolver.KEY_RESOLVER, ResolverInput.Xml, Input = ResolverInput.Text)]
    public sealed class KoreaMiscMapResolver : CatalogResolver {
        private const string KEY_RESOLVER = "KOREA_MISC";
        public KoreaMiscMapResolver(IMapMetadataHeader info)
            : base(info) { }
        public KoreaMiscMapResolver(IMapMetadataHeader info, ILogger logger)
            : base(info) { }

        /// <summary>
        /// A key seen for the first time creates a group; all later lines with that key are added
        /// to it.
        /// </summary>
        private MapObject MapObject(IEnumerable<string> segments, IDictionary<string, MapObject> indexes, IMapMetadataHeader info) {
            var key = this.GetKey(segments);

            if (!indexes.ContainsKey(key)) {
                MapObject mapObject = null;
                mapObject = new MapObject();
                mapObject.Metadata = this.MapMetadata(new MapMetadata(), info);
                mapObject.Cells = new MapCellCollection();

                indexes.Add(key, mapObject);
            }

            return indexes[key];
        }

        private MapMetadata MapMetadata(MapMetadata data, IMapMetadataHeader info) {
            // The category reuses the resolver key string.
            data.Category = KoreaMiscMapResolver.KEY_RESOLVER;
            data.Type = "Paper";
            data.Version = 0;
            data.SchemaVersion = "1.0.0.0";
            info.SetHeader(new MapMetadataHeader(data));
            return data;
        }

        private MapCell MapCell(IEnumerable<string> segment) {
            var cell = new MapCell();

            // Positions 0, 1, 6 and 7 feed the cell; absent fields give null, except the edition,
            // which becomes empty.
            cell.Name = segment.ElementAtOrDefault(0);
            cell.Title = segment.ElementAtOrDefault(1);
            cell.Edition = segment.ElementAtOrDefault(6) ?? string.Empty;
            cell.Scale = this.NormalizeScale(segment.ElementAtOrDefault(7));

            return cell;
        }

        private UnitOfSale Analogize(MapCell cell) { return new UnitOfSale(cell.Name, string.Empty, cell.Name, null, null, "Y"); }

        private string NormalizeScale(string scale) {
            int value = 0;

            // Example: "0300" yields "300", and text that is not a whole number yields "0".
            if (int.TryParse(scale, out value)) {
                return value.ToString();
            } else return "0";
        }

        private string GetKey(IEnumerable<string> segments) {
            // Lines with fewer than five fields fall into group "B"; trimming merges keys that
            // differ only by spaces.
            return (segments.ElementAtOrDefault(4) ?? "B").Trim();
        }

        protected override IEnumerable<MapObject> Resolve(Stream input, IMapMetadataHeader info, ILogger logger) {
            IDictionary<string, MapObject> indexes = new Dictionary<string, MapObject>();
            using (var inputReader = new StreamReader(input)) {
                string entryLine = null;

                // Stops at end of stream or at the first empty line. Example:
                // "K1||Chart||a||b||E||f||1||75000" adds cell K1 with edition "1" and scale
                // "75000" to group "E".
                while (!string.IsNullOrEmpty(entryLine = inputReader.ReadLine())) {
                    var segments = entryLine.Split(new[] { "||" }, System.StringSplitOptions.None);
                    var mapObject = this.MapObject(segments, indexes, info);
                    if (mapObject != null) {
                        var mapCell = this.MapCell(segments);
                        if (mapCell != null) {

                            mapObject.AddCell(mapCell);
                            mapObject.AddUnitOfSale(this.Analogize(mapCell));

                        }
                    }
                }
                return indexes.Values;
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {

            }
        }
    }
}
