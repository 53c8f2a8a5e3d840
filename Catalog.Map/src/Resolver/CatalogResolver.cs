/*
 * Base resolvers that turn a transfer source into map objects. CatalogResolver.Resolve validates
 * the source, opens its stream and hands it to the abstract stream overload. It returns null on a
 * failed validation or any exception, logging when a logger exists. Three subclasses seal that
 * overload and open the stream as a ClosedXML workbook, an Open XML spreadsheet or an XmlReader
 * before calling their own abstract overload. XmlMapResolver adds forward-only reader helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using DocumentFormat.OpenXml.Packaging;
using ClosedXML.Excel;
using Catalog.Map;
using Catalog.Map.Model;
using Feather.Core;
using Feather.Core.Net;
using Feather.Messaging;

namespace Catalog.Map.Resolver
{
	public abstract class CatalogResolver : IResolver<INetworkTransferSource, IEnumerable<MapObject>>, IDisposable
	{
		private readonly ILogger __logger;
		private readonly IMapMetadataHeader __info;

		protected abstract void Dispose(bool disposing);

		protected abstract IEnumerable<MapObject> Resolve(
			Stream input, IMapMetadataHeader info, ILogger logger);

		/// <summary>
		/// Without a logger the field stays null, and the null checks in this class then skip
		/// logging.
		/// </summary>
		protected CatalogResolver(IMapMetadataHeader info)
		{
			__info = info;
		}

		protected CatalogResolver(IMapMetadataHeader info, ILogger logger)
		{
			__info = info;
			__logger = logger;
		}

		public IEnumerable<MapObject> Resolve(INetworkTransferSource source)
		{
			var result = source.Validate();
			if(result.Valid)
			{
				// The stream is disposed as soon as the overload returns, so the result must be
				// fully read from the stream before then.
				using(var stream = source.GetStream())
				{
					try
					{
						return Resolve(stream, __info, __logger);
					}
					catch(Exception e)
					{
						if(null != __logger)
							__logger.Exception(e.ToString());
						return null;
					}
				}
			}
			if(null != __logger)
				__logger.Trace(result.ToString());
			return null;
		}

		public void Dispose()
		{
			try { Dispose(true); }
			catch(Exception e)
			{
				if(null != __logger)
					__logger.Exception(e.ToString());
			}
		}
	}

	public abstract class ClosedXMLExcelMapResolver : CatalogResolver
	{
		protected ClosedXMLExcelMapResolver(IMapMetadataHeader info) : base(info) {}
		protected ClosedXMLExcelMapResolver(IMapMetadataHeader info, ILogger logger = null) : base(info, logger) { }

		protected IList<string> GetValuesFromXLCells(IXLCells cells)
		{
			var items = new List<string>();

			foreach(var cell in cells)
			{
				// Dates become yyyy-MM-dd text without a time part; every other value is converted
				// to text and trimmed.
				if(XLDataType.DateTime == cell.DataType)
					items.Add(string.Format("{0:yyyy-MM-dd}", cell.Value));
				else
					items.Add(cell.Value.ToString().Trim());
			}
			return items;
		}

		protected abstract IEnumerable<MapObject> Resolve(
			XLWorkbook wb, IMapMetadataHeader info, ILogger logger);

		protected sealed override IEnumerable<MapObject> Resolve(
			Stream input, IMapMetadataHeader info, ILogger logger)
		{
			using(var clxExcel = new XLWorkbook(input))
			{
				return Resolve(clxExcel, info, logger);
			}
		}
	}

	public abstract class OpenXmlExcelMapResolver : CatalogResolver
	{

		protected OpenXmlExcelMapResolver(IMapMetadataHeader info) : base(info) {}
		protected OpenXmlExcelMapResolver(IMapMetadataHeader info, ILogger logger = null) : 
			base(info, logger) { }

		protected abstract IEnumerable<MapObject> Resolve(
			SpreadsheetDocument doc, ILogger logger);

		protected sealed override IEnumerable<MapObject> Resolve(
			Stream input, IMapMetadataHeader info, ILogger logger)
		{
			// The package is opened read-only, and the info argument is not passed on to the
			// document overload.
			using(var doc = SpreadsheetDocument.Open(input, false))
			{
				try { return Resolve(doc, logger);}
				catch (Exception e)
				{
					logger.Exception(e.StackTrace);
					return null;
				}
			}
		}
	}

	public abstract class XmlMapResolver : CatalogResolver
	{
		public XmlMapResolver(IMapMetadataHeader info) : base(info) { }
		public XmlMapResolver(IMapMetadataHeader info, ILogger logger) :
			base(info, logger) { }

		protected abstract IEnumerable<MapObject> Resolve(
			XmlReader r, IMapMetadataHeader info, ILogger logger);

		protected sealed override IEnumerable<MapObject> Resolve(
			Stream input, IMapMetadataHeader info, ILogger logger)
		{
			using(var r = XmlReader.Create(input))
			{
				try { return Resolve(r, info, logger); }
				catch (Exception e)
				{
					logger.Exception(e.StackTrace);
					return null;
				}
			}
		}

		protected bool SkipToNextElement(XmlReader r)
		{
			// Always moves past the current node first, then reads until the reader stands on a
			// start element, skipping text, comments and end tags; false means the document ended
			// first.
			while(r.Read() &&
				 (XmlNodeType.Element != r.NodeType ||
				 !r.IsStartElement())) { }
			return !r.EOF;
		}

		protected bool SkipToElement(XmlReader r, IEnumerable<string> localNames)
		{
			while(r.Read())
			{
				// Matching uses the qualified Name with a case-sensitive comparison, so a prefixed
				// element matches only a prefixed entry.
				if(XmlNodeType.Element == r.NodeType &&
					r.IsStartElement() &&
					localNames.Contains(r.Name))
					return true;
			}
			return false;
		}

		protected bool SkipToElement(XmlReader r, string localName)
		{
			return SkipToElement(r, new [] { localName });
		}
		
		protected bool HasName(XmlReader r, string name)
		{
			return r.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase);
		}

		protected string Value(XmlReader r)
		{
			// For a non-empty element the reader moves to the next node and returns its value,
			// which is the text for text content and empty when a child element or end tag comes
			// next; the reader stays on that node.
			if(r.IsEmptyElement) return string.Empty;
			r.Read();
			return r.Value;
		}
	}
}
