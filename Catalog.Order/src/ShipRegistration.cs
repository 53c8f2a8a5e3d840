/*
 * Ship registration details held in the inherited Storage and serialized as nine ordered elements.
 * VslOrder writes it only when set and deep-copies it in Clone.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

using Feather.Core.Data;

namespace Catalog.Order
{
	[Serializable, XmlType (Namespace = Key.Namespace.Order)]
	public sealed class ShipRegistration : NotifierObject
	{
		public ShipRegistration ()
		{
		}
		
		internal ShipRegistration (ShipRegistration obj) : base (obj)
		{
		}
		
		#region Method
		/// <summary>
		/// Produces the form "ShipName | IMO | EmailAddr(EmailDisplayName)".
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("{0} | {1} | {2}({3})", ShipName, IMO, EmailAddr, EmailDisplayName);
		}
		
		#endregion
		
		#region Properties

		[XmlElement (ElementName = Key.Property.ShipName, Order = 1)]
		public Galtalix.Core.CData ShipName
		{
			get { return Storage.Get <Galtalix.Core.CData> (Key.Property.ShipName); }
			set { SetValue<ShipRegistration>(Key.Property.ShipName, value, o => o.ShipName);	}
		}
		
		/// <summary>
		/// Stored and serialized under the CustomerName key rather than a name of its own.
		/// </summary>
		[XmlElement (ElementName = Key.Property.CustomerName, Order = 2)]
		public Galtalix.Core.CData CustName
		{
			get { return Storage.Get <Galtalix.Core.CData> (Key.Property.CustomerName); }
			set { SetValue<ShipRegistration>(Key.Property.CustomerName, value, o => o.CustName);	}
		}
		
		[XmlElement (ElementName = Key.Property.Email, Order = 3)]
		public Galtalix.Core.CData EmailAddr
		{
			get { return Storage.Get <Galtalix.Core.CData> (Key.Property.Email); }
			set { SetValue<ShipRegistration>(Key.Property.Email, value, o => o.EmailAddr);	}
		}
		
		/// <summary>
		/// Shares the FromDisplayName key with OrderPackage, so both write the same element name.
		/// </summary>
		[XmlElement (ElementName = Key.Property.FromDisplayName, Order = 4)]
		public Galtalix.Core.CData EmailDisplayName
		{
			get { return Storage.Get <Galtalix.Core.CData> (Key.Property.FromDisplayName); }
			set { SetValue<ShipRegistration>(Key.Property.FromDisplayName, value, o => o.EmailDisplayName);	}
		}
		
		[XmlElement (ElementName = Key.Property.IMO, Order = 5)]
		public string IMO
		{
			get { return Storage.Get <string> (Key.Property.IMO); }
			set { SetValue<ShipRegistration>(Key.Property.IMO, value, o => o.IMO);	}
		}
		
		/// <summary>
		/// Unlike the properties above, these four write straight through Storage.Set instead of
		/// going through SetValue, and their getters pass string.Empty as the fallback.
		/// </summary>
		[XmlElement (ElementName = Key.Property.VslType, Order = 6)]
		public string VslType
		{
			get { return Storage.Get (Key.Property.VslType, string.Empty); }
			set { Storage.Set (Key.Property.VslType, value); }
		}
		
		[XmlElement (ElementName = Key.Property.CallSign, Order = 7)]
		public string CallSign
		{
			get { return Storage.Get (Key.Property.CallSign, string.Empty); }
			set { Storage.Set (Key.Property.CallSign, value); }
		}
		
		[XmlElement (ElementName = Key.Property.Flag, Order = 8)]
		public string Flag
		{
			get { return Storage.Get (Key.Property.Flag, string.Empty); }
			set { Storage.Set (Key.Property.Flag, value); }
		}
		
		[XmlElement (ElementName = Key.Property.GrossTonnage, Order = 9)]
		public string GrossTonnage
		{
			get { return Storage.Get (Key.Property.GrossTonnage, string.Empty); }
			set { Storage.Set (Key.Property.GrossTonnage, value); }
		}
		#endregion
	}
}
