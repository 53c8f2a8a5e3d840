/*
 * One catalog order line, held in the inherited Storage and serialized as five ordered child
 * elements. Its position number, ItemNo, is kept by OrderItemCollection and is not written to XML.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

using Feather.Core.Data;

namespace Catalog.Order
{
	[Serializable, XmlType (Namespace = Key.Namespace.Order)]
	public sealed class OrderItem : NotifierObject
	{
		public OrderItem ()
		{
		}
		
		/// <summary>
		/// Values are seeded through chained SetWhenNull calls keyed by the same constants the
		/// properties read.
		/// </summary>
		public OrderItem (string type, string number, string title, string scale, string license)
		{
			Storage.SetWhenNull (Key.Property.Type, type)
			       .SetWhenNull (Key.Property.Number, number)
			       .SetWhenNull (Key.Property.Title, title)
			       .SetWhenNull (Key.Property.Scale, scale)
			       .SetWhenNull (Key.Property.License, license);
		}

		internal OrderItem (OrderItem obj) : base (obj)
		{
		}
		
		#region Properties
		/// <summary>
		/// Not serialized, so it is rebuilt from position whenever items are added to an
		/// OrderItemCollection, including when XmlSerializer fills the collection through Add.
		/// </summary>
		[XmlIgnore]
		public int ItemNo
		{
			get { return Storage.Get <int> (Key.Property.ItemNo); }
			set { SetValue<OrderItem>(Key.Property.ItemNo, value, o => o.ItemNo); }
		}
		
		/// <summary>
		/// The Order values fix the element sequence TYPE, NUMBER, TITLE, SCALE, LICENSE.
		/// </summary>
		[XmlElement (ElementName = Key.Property.Type, Order = 1)]
		public string Type
		{
			get { return Storage.Get <string> (Key.Property.Type); }
			set { SetValue<OrderItem>(Key.Property.Type, value, o => o.Type);	}
		}
		
		[XmlElement (ElementName = Key.Property.Number, Order = 2)]
		public string Number
		{
			// The string.Empty fallback matters because VslOrder.FindOrder calls Number.Equals on
			// every item.
			get { return Storage.Get <string> (Key.Property.Number, string.Empty); }
			set { SetValue<OrderItem>(Key.Property.Number, value, o => o.Number);	}
		}
		
		[XmlElement (ElementName = Key.Property.Title, Order = 3)]
		public Galtalix.Core.CData Title
		{
			// Passing string.Empty where a CData is expected relies on CData's implicit conversion
			// from string.
			get { return Storage.Get <Galtalix.Core.CData> (Key.Property.Title, string.Empty); }
			set { SetValue<OrderItem>(Key.Property.Title, value, o => o.Title); }
		}
		
		[XmlElement (ElementName = Key.Property.Scale, Order = 4)]
		public string Scale
		{
			get { return Storage.Get <string> (Key.Property.Scale, string.Empty); }
			set { SetValue<OrderItem>(Key.Property.Scale, value, o => o.Scale);	}
		}
		
		[XmlElement (ElementName = Key.Property.License, Order = 5)]
		public int License
		{
			get { return Storage.Get (Key.Property.License, 0); }
			set { SetValue<OrderItem>(Key.Property.License, value, o => o.License); }
		}
		#endregion
	}
}
