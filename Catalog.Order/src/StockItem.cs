/*
 * Stock entry for a catalog code, kept in the inherited Storage. The code and the onboard and new
 * edition values are XML attributes, and the title is a child element.
 */
using System;

using System.Linq;
using System.Xml.Serialization;

using Feather.Core.Data;

namespace Catalog.Order
{
	[Serializable, XmlType (Namespace = Key.Namespace.Order)]
	public sealed class StockItem :
		NotifierObject
	{
		public StockItem ()
		{
		}
		
		internal StockItem (StockItem obj) : base (obj)
		{
		}
		
		#region Properties

		[XmlAttribute (AttributeName = Key.Property.Code)]
		public string Code
		{
			// Code passes string.Empty as the fallback, while the two edition getters pass none.
			get { return Storage.Get <string> (Key.Property.Code, string.Empty); }
			set { SetValue<StockItem>(Key.Property.Code, value, o => o.Code); }
		}
		
		[XmlAttribute (AttributeName = Key.Property.OnboardEdition)]
		public string OnboardEdition
		{
			get { return Storage.Get <string> (Key.Property.OnboardEdition); }
			set { SetValue<StockItem>(Key.Property.OnboardEdition, value, o => o.OnboardEdition);	}
		}
		
		[XmlAttribute (AttributeName = Key.Property.NewEdition)]
		public string NewEdition
		{
			get { return Storage.Get <string> (Key.Property.NewEdition); }
			set { SetValue<StockItem>(Key.Property.NewEdition, value, o => o.NewEdition);	}
		}
		
		[XmlElement (ElementName = Key.Property.Title, Order = 1)]
		public Galtalix.Core.CData Title
		{
			// string.Empty reaches the CData parameter through CData's implicit conversion from
			// string.
			get { return Storage.Get <Galtalix.Core.CData> (Key.Property.Title, string.Empty); }
			set { SetValue<StockItem>(Key.Property.Title, value, o => o.Title); }
		}
		#endregion
	}
}
