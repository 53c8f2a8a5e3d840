/*
 * Serializable list of StockItem. Clone builds a new collection from clones of every element, so
 * the copy shares no items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Feather.Core.Data;

namespace Catalog.Order
{
	[Serializable, XmlType (Namespace = Key.Namespace.Order)]
	public sealed class StockItemCollection : 
		System.Collections.ObjectModel.Collection <StockItem>, ICloneable
	{
		public StockItemCollection ()
		{
		}
		
		public StockItemCollection (IList <StockItem> list) : base (list)
		{
		}

		#region ICloneable 멤버

		public object Clone ()
		{
			// A clone that is not a StockItem becomes null through the as cast.
			return new StockItemCollection (Items.Select (i => i.Clone () as StockItem).ToList ());
		}
		#endregion
	}
}
