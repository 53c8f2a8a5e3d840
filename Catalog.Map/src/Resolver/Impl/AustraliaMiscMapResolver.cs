/*
 * Reads a plain-text catalogue in which each line holds fields separated by "||", stopping at the
 * first empty line or the end of the stream. Lines are grouped into one map object per trimmed
 * fifth field. Every line adds a cell built from its first, second, seventh and eighth fields,
 * plus a unit of sale named after that cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ClosedXML.Excel;
using Feather.Core;
using Feather.Messaging;
using DocumentFormat.OpenXml.Packaging;
using Catalog.Map.Model;

namespace Catalog.Map.Resolver.Impl
{
	/// <summary>
	/// The named Input argument overrides the positional one, so the factory registers this type
	/// under AUS_MISC for text input.
	/// </summary>
	[ResolverAttribute("AUS_MISC", ResolverInput.Xml, Input = ResolverInput.Text)]
	public sealed class AustraliaMiscMapResolver : CatalogResolver
	{
		const string KEY_RESOLVER = "AUS_MISC";

		public AustraliaMiscMapResolver(IMapMetadataHeader info) : base(info) {}
		/// <summary>
		/// The logger is not passed to the base, so the base class logs nothing for this resolver.
		/// </summary>
		public AustraliaMiscMapResolver(IMapMetadataHeader info, ILogger logger) : this(info) {}

		private MapObject MapObject(
			IEnumerable<string> segments, IDictionary<string, MapObject> indexes, IMapMetadataHeader info)
		{
			var code = GetKey(segments);
			if(!indexes.ContainsKey(code))
			{
				MapObject item = null;
				item = new MapObject();
				// The header callback runs once per new group, when that group's metadata is
				// created.
				item.Metadata = MapMetadata(new MapMetadata(), info);
				item.Cells = new MapCellCollection();
				indexes.Add(code, item);
			}
			return indexes[code];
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
			var entity = new MapCell();
			entity.Name = segment.ElementAtOrDefault(0);
			entity.Title = segment.ElementAtOrDefault(1);
			entity.Edition = segment.ElementAtOrDefault(6) ?? string.Empty;
			entity.Scale = NormalizeScale(segment.ElementAtOrDefault(7));
			return entity;
		}

		private UnitOfSale Analogize(MapCell cell)
		{
			return new UnitOfSale(cell.Name, string.Empty, cell.Name, null, null, "Y");
		}

		private string NormalizeScale(string scale)
		{
			int value = 0;
			// Non-numeric or empty scales become "0"; for example " 25000" parses, since
			// surrounding spaces are allowed, and becomes "25000".
			if (int.TryParse(scale, out value)) return value.ToString();
			else return "0";
		}

		private string GetKey(IEnumerable<string> segments)
		{
			// Lines with fewer than five fields fall into group "A"; an empty fifth field gives
			// the key "".
			return (segments.ElementAtOrDefault(4) ?? "A").Trim();
		}

		protected override IEnumerable<MapObject> Resolve(Stream input, IMapMetadataHeader info, ILogger logger)
		{
			IDictionary<string, MapObject> items = new Dictionary<string, MapObject>();

			using (var reader = new StreamReader(input))
			{
				string line = null;
				while(!string.IsNullOrEmpty(line = reader.ReadLine()))
				{
					var segments = line.Split(new[] { "||" }, StringSplitOptions.None);
					var item = MapObject(segments, items, info);
					if(null == item) continue;

					var cell = MapCell(segments);
					if (null != cell)
					{
						item.AddCell(cell);
						item.AddUnitOfSale(Analogize(cell));
					}
				}
				return items.Values;
			}
		}

		protected override void Dispose(bool disposing) { if(disposing) { } }
	}
}
