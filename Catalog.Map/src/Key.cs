/*
 * Groups the string constants used to name map parts: type tags, property names, spreadsheet
 * column headers and the default XML namespace. The values are lower-case hyphenated names, except
 * the upper-case column headers and the Sale property.
 */
using System;

namespace Catalog.Map
{
	internal class Key
	{
		/// <summary>
		/// Inside Key, the name Type refers to this nested class, so System.Type must be written in
		/// full here.
		/// </summary>
		public sealed class Type
		{
			public const string Cell = "cell";
			public const string CellCollection = "cell-coll";
			public const string CellData = "data";
			public const string MapHash = "hash";
			public const string Map = "map";
			public const string MapCollection = "map-coll";
			public const string MapMetadata = "metadata";
			public const string Panel = "panel";
			public const string PanelCollection = "panel-coll";
			public const string Polygon = "polygon";
			public const string PolygonCollection = "polygon-coll";
			public const string Position = "position";
			public const string PositionCollection = "position-coll";
			public const string BoundBox = "bound-box";
			public const string UnitOfSale = "unit-of-sale";
			public const string UnitOfSaleCollection = "unit-of-sale-coll";
		}

		/// <summary>
		/// Several properties share a value: CellEdition and MapEdition are both edition, Id and
		/// UnitId are both id, and Type and UnitType are both type, so code reading by these names
		/// cannot tell those pairs apart.
		/// </summary>
		public sealed class Property
		{
			public const string Category = "category";
			public const string CategoryCode = "category-code";
			public const string CatalogueNumber = "catalogue-num";
			public const string CellEdition = "edition";
			public const string Cell = "cell";
			public const string CellCollection = "cells";
			public const string CellData = "data";
			public const string DataState = "data-state";
			public const string DateStamp = "stamp";
			public const string GroupId = "group-id";
			public const string Id = "id";
			public const string Latitude = "lat";
			public const string Longitude = "long";
			public const string Map = "map";
			public const string MapCollection = "maps";
			public const string MapEdition = "edition";
			public const string MapHash = "hash";
			public const string Metadata = "metadata";
			public const string Name = "name";
			public const string No = "no";
			public const string Panel = "panel";
			public const string PanelCollection = "panels";
			public const string Position = "position";
			public const string PositionCollection = "positions";
			public const string Polygon = "polygon";
			public const string PolygonCollection = "polygons";
			public const string Scale = "scale";
			/// <summary>
			/// Unlike the other property names this value starts with a capital letter, so a
			/// case-sensitive comparison must match it exactly.
			/// </summary>
			public const string Sale = "Sale";
			public const string SchemaVersion = "schema-version";
			public const string SeqNo = "seq-no";
			public const string Title = "title";
			public const string Type = "type";
			public const string TypeCode = "type-code";
			public const string Usage = "usage";
			public const string UnitId = "id";
			public const string UnitType = "type";
			public const string UnitOfSale = "unit-of-sale";
			public const string UnitOfSaleCollection = "unit-of-sales";
			public const string Version = "version";
			public const string PreviousHash = "prev-hash";
			public const string NextHash = "next-hash";
			public const string BoundBox = "bound-box";
			public const string NorthLimit = "north";
			public const string SouthLimit = "south";
			public const string EastLimit = "east";
			public const string WestLimit = "west";
		}

		/// <summary>
		/// Upper-case header names for spreadsheet columns; Group and Seq use abbreviated header
		/// text.
		/// </summary>
		public static class Column
		{
			public const string Category = "CATEGORY";
			public const string Type = "TYPE";
			public const string Name = "NAME";
			public const string Scale = "SCALE";
			public const string Title = "TITLE";
			public const string Group = "GRP";
			public const string Seq = "SEQ";
			public const string Latitude = "LAT";
			public const string Longitude = "LONG";
		}

		public static class Namespace
		{
			/// <summary>
			/// The namespace URI string used as the default for the catalog XML.
			/// </summary>
			public const string Default = "http://Catalog.Map.example/2017/05/Catalog.Mapue";
		}
	}
}
