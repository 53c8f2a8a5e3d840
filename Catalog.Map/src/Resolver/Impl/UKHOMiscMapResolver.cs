/*
 * Reads a text catalog in which each line is a record of fields separated by "||", and groups the
 * records into MapObjects by the trimmed fifth field. Resolve reads lines until the first empty
 * one. MapObject finds or creates the group for a line, and each line becomes one MapCell plus a
 * unit of sale named after it. Every new group republishes its metadata as the shared header in
 * info, so info ends up holding the metadata of the last group created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Feather.Core;

using Catalog.Map.Model;

namespace Catalog.Map.Resolver.Impl
{
    [ResolverAttribute(KEY_RESOLVER, ResolverInput.Xml, Input = ResolverInput.Text)]
    public sealed class UKHOMiscMapResolver : CatalogResolver
    {
        #region Private Static Constants

        /// <summary>
        /// UKHO_MISC
        /// </summary>
        private const string KEY_RESOLVER = "UKHO_MISC";

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="UKHOMiscMapResolver"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        public UKHOMiscMapResolver(IMapMetadataHeader info)
            : base(info)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UKHOMiscMapResolver"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="logger">The logger.</param>
        public UKHOMiscMapResolver(IMapMetadataHeader info, ILogger logger)
            : base(info)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the existing group for the line's key, or creates it with fresh metadata and an
        /// empty cell collection; lines with keys "G1" and " G1 " land in the same group.
        /// </summary>
        private MapObject MapObject(IEnumerable<string> segments, IDictionary<string, MapObject> indexes, IMapMetadataHeader info)
        {
            var key = GetKey(segments);
            if (!indexes.ContainsKey(key))
            {
                MapObject output = null;

                output = new MapObject();
                output.Metadata = MapMetadata(new MapMetadata(), info);
                output.Cells = new MapCellCollection();

                indexes.Add(key, output);
            }

            return indexes[key];
        }

        private MapMetadata MapMetadata(MapMetadata data, IMapMetadataHeader info)
        {
            data.Category = KEY_RESOLVER;
            data.Type = "Paper";
            data.Version = 0;
            data.SchemaVersion = "1.0.0.0";
            info.SetHeader(new MapMetadataHeader(data));
            return data;
        }

        private MapCell MapCell(IEnumerable<string> segment)
        {
            var cell = new MapCell();

            cell.Name = segment.ElementAtOrDefault(0);
            cell.Title = segment.ElementAtOrDefault(1);
            // Fields 0, 1, 6 and 7 give the name, title, edition and scale. When fields are
            // missing, name and title stay null and edition becomes empty.
            cell.Edition = segment.ElementAtOrDefault(6) ?? string.Empty;
            cell.Scale = NormalizeScale(segment.ElementAtOrDefault(7));
            // -----------------------
            return cell;
        }

        private UnitOfSale Analogize(MapCell cell)
        {
            return new UnitOfSale(cell.Name, string.Empty, cell.Name, null, null, "Y");
        }

        /// <summary>
        /// Only plain integers pass: "50000" stays "50000", while "1:50,000", "50,000" or a missing
        /// field give "0".
        /// </summary>
        private string NormalizeScale(string scale)
        {
            int val = 0;
            if (int.TryParse(scale, out val))
            {
                return val.ToString();
            }
            else
            {
                return "0";
            }
        }

        private string GetKey(IEnumerable<string> segments)
        {
            // A line with fewer than five fields goes to the group "A".
            return (segments.ElementAtOrDefault(0x04) ?? "A").Trim();
        }

        #endregion

        #region DocumentMapResolver Overrides

        protected override IEnumerable<MapObject> Resolve(Stream input, IMapMetadataHeader info, ILogger logger)
        {
            IDictionary<string, MapObject> indexes = new Dictionary<string, MapObject>();

            // Disposing the reader also closes input.
            using (var reader = new StreamReader(input))
            {
                string line = null;
                // Reading stops at the end of input or at the first blank line, so records after a
                // blank line are not read.
                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                {
                    var segments = line.Split(new string[] { "||" }, StringSplitOptions.None);
                    var output = MapObject(segments, indexes, info);
                    if (output != null)
                    {
                        var cell = MapCell(segments);
                        if (cell != null)
                        {
                            output.AddCell(cell);
                            output.AddUnitOfSale(Analogize(cell));
                        }
                    }
                }
                return indexes.Values;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            { }
        }

        #endregion
    }
}
