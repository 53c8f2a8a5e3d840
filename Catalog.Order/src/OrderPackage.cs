/*
 * Models an incoming order. OrderPackage wraps a VslOrder with sender and customer details.
 * VslOrder gathers catalog order lines, data requests, stock items, an optional registration and a
 * vessel profile with departure and arrival places. Factory methods build packages, Merge folds
 * another order's lines and requests into the current one, and Clone methods copy the nested
 * graph. All types are shaped for XmlSerializer, with element names drawn from Key.Property and
 * ShouldSerialize methods that drop empty parts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using System.Xml.Serialization;

using Galtalix.Core;

namespace Catalog.Order
{
	[Serializable, XmlType(Namespace = Key.Namespace.Order), XmlRoot(Namespace = Key.Namespace.Order)]
	public sealed class OrderPackage :
		ICloneable
	{
		/// <summary>
		/// Not initialized here: NewPackage and Unknown set it, while the parameterless constructor
		/// leaves it null.
		/// </summary>
		private VslOrder    __order;
		private string		__vslcd;	// VESSEL CODE
		private string      __custnm;	// CUSTOMER NAME
		private string		__ordno;	// ORDER NO
		private int			__seqno;	// SEQUENCE NO
		private string      __addr;		// FROM MAIL ADDRESS
		private string      __displayName;	// FROM DISPLAY NAME
		/// <summary>
		/// Starts as None, so packages made by either NewPackage overload report None until Process
		/// is set.
		/// </summary>
		private OrderProcess __process = OrderProcess.None;

		private OrderPackage ()
		{
		}

		private OrderPackage (VslOrder order)
		{
			__order   = order;
		}
		
		
		public static OrderPackage NewPackage (string custname, string vslcode, string emailDisplayName, string emailAddr, VslOrder order)
		{
			return new OrderPackage (order) {
				CustomerName = custname,
				VesselCode   = vslcode,
				FromDisplayName = emailDisplayName,
				FromMailAddress  = emailAddr
			};
		}

		/// <summary>
		/// Customer name and vessel code stay null here, whereas Unknown sets them to empty
		/// strings.
		/// </summary>
		public static OrderPackage NewPackage (string emailDisplayName, string emailAddr, VslOrder order)
		{
			return new OrderPackage (order) {
				FromDisplayName = emailDisplayName,
				FromMailAddress  = emailAddr,
				Process = OrderProcess.None
			};
		}
		
		/// <summary>
		/// Builds a placeholder whose order, profile, both places and item list are all non-null,
		/// so callers can read paths such as Order.Profile.Departure.Port without null checks.
		/// </summary>
		public static OrderPackage Unknown (string emailDisplayName, string emailAddr)
		{
			OrderPackage info = new OrderPackage (new VslOrder ());
			info.CustomerName    = string.Empty;
			info.VesselCode      = string.Empty;
			info.FromDisplayName = emailDisplayName;
			info.FromMailAddress  = emailAddr;
			info.Order = new VslOrder ();
			info.Order.Profile = new VslProfile (); 
			info.Order.Profile.Departure = new VslPlace ();
			info.Order.Profile.Arrival   = new VslPlace ();
			info.Order.OrderItems = new OrderItemCollection ();
			return info;
		}
		
		#region Properties

		/// <summary>
		/// The backing field is a string while the property is CData, so reads and writes go
		/// through CData's implicit conversions.
		/// </summary>
		[XmlElement (ElementName = Key.Property.CustomerName)]
		public CData CustomerName
		{
			get { return __custnm; }
			set { __custnm = value; }
		}

		[XmlElement (ElementName = Key.Property.VslCode)]
		public string VesselCode
		{
			get { return __vslcd; }
			set { __vslcd = value; }
		}
		
		[XmlElement (ElementName = Key.Property.OrderNo)]
		public string OrderNo
		{
			get { return __ordno; }
			set { __ordno = value; }
		}

		[XmlElement (ElementName = Key.Property.SeqNo)]
		public int SeqNo
		{
			get { return __seqno; }
			set { __seqno = value; }
		}
		
		[XmlElement (ElementName = Key.Property.Order)]
		public VslOrder Order
		{
			get { return __order; }
			set { __order = value; }
		}
		
		[XmlElement (ElementName = Key.Property.FromMailAddress)]
		public CData FromMailAddress
		{
			get { return __addr; }
			set { __addr = value;}
		}
		
		[XmlElement (ElementName = Key.Property.FromDisplayName)]
		public CData FromDisplayName
		{
			get { return __displayName; }
			set { __displayName = value;}
		}
		
		[XmlElement (ElementName = Key.Property.Process)]
		public OrderProcess Process
		{
			get { return __process; }
			set { __process = value;}
		}
		#endregion
		
		/// <summary>
		/// Not serialized. Clone copies this reference as is, so a clone shares the same Source
		/// object.
		/// </summary>
		[XmlIgnore]
		public object Source
		{
			get; set;
		}
		
		#region ICloneable Members
		/// <summary>
		/// MemberwiseClone copies every field, then the order is replaced by its own clone, so
		/// edits to the copy's items don't reach this package. Order must be non-null, or the Clone
		/// call throws.
		/// </summary>
		public object Clone ()
		{
			OrderPackage info = null;
			info  = MemberwiseClone () as OrderPackage;
			info.__order = (__order as ICloneable).Clone () as VslOrder;
			info.__custnm = __custnm;
			info.__addr = __addr;
			info.__displayName = __displayName;
			return info;
		}
		#endregion
		
		/// <summary>
		/// Changes this package's order in place and returns the same package for chaining. It
		/// needs Order to be non-null.
		/// </summary>
		public OrderPackage Merge (VslOrder order)
		{
			__order.Merge (order);
			return this;
		}
	}
	
	/// <summary>
	/// Serialized as the root element named by Key.Type.Order, so a VslOrder can be written or read
	/// on its own.
	/// </summary>
	[XmlRoot (Key.Type.Order, Namespace=Key.Namespace.Order), XmlType (Key.Type.Order, Namespace=Key.Namespace.Order), Serializable]
	public sealed class VslOrder :
		ICloneable
	{
		private DateTime            __ordate;
		private object              __tag;
		private	VslProfile			__profile;
		private	ShipRegistration	__registration;
		private bool                __onlyRegistration = false;
		/// <summary>
		/// The three collections start empty, and their setters replace null with a new empty
		/// collection.
		/// </summary>
		private	OrderItemCollection	__ordItems = new OrderItemCollection ();
		private DataRequestCollection	__reqItems = new DataRequestCollection ();
		private	StockItemCollection	__stockItems = new StockItemCollection();
		
		public VslOrder()
		{
		}

		#region ICloneable Members

		/// <summary>
		/// The item, request and stock collections and the registration are deep-copied, but
		/// Profile and Tag are copied by reference, so the clone shares them with the original.
		/// </summary>
		public object Clone ()
		{
			VslOrder order = null;
			order = MemberwiseClone () as VslOrder;
			order.__ordItems   = __ordItems.Clone () as OrderItemCollection;
			order.__reqItems   = __reqItems.Clone () as DataRequestCollection;
			order.__stockItems = __stockItems.Clone () as StockItemCollection;
			order.__registration = __registration != null ? __registration.Clone () as ShipRegistration : null;
			
			return order;
		}

		#endregion
		
		#region Methods

		public VslOrder Merge (VslOrder order)
		{
			// An incoming order with no order items is ignored entirely, requests included: an
			// order with zero items and two requests changes nothing. Incoming items are cloned
			// before AddOrder, so renumbering ItemNo on insert leaves the source order's items
			// untouched.
			if (order == null || (order.__ordItems != null && order.__ordItems.Count == 0))
				return this;

			// 현재 가지고 있는 정보에 옮겨준 항목 정보를 추가한다. 
			foreach (OrderItem item in order.OrderItems)
				AddOrder ((OrderItem) item.Clone ());
			
			// Each request goes through AddRequest, so an incoming request replaces an existing
			// one with the same code, whatever its version.
			foreach (DataRequest item in order.Requests)
				AddRequest (item.Code, item.Version);
			
			
			return this;
		}
		
		public VslOrder AddOrder (OrderItem item)
		{
			if (item == null)
				return this;
			
			// Numbers match ignoring case and the first item wins, so adding "a-1" when "A-1"
			// exists does nothing. An item with a null or empty Number is never found and is
			// always added.
			OrderItem olditem = FindOrder (item.Number);
			if (olditem != null)
				return this;

			__ordItems.Add (item);
			
			return this;
		}
		
		public VslOrder AddRequest (string code, int version)
		{
			// Removing first keeps at most one request per code: [A V1, B V2] plus AddRequest("a",
			// 3) gives [B V2, a V3].
			RemoveRequest (code);
			
			__reqItems.Add (new DataRequest (code, version));
			return this;
		}
		
		public VslOrder AddStock (StockItem item)
		{
			if (item == null)
				return this;

			__stockItems.Add (item);

			return this;
		}
		
		public VslOrder RemoveOrder (string number)
		{
			// Null or empty numbers are ignored. Otherwise only the first case-insensitive match
			// is removed.
			if (string.IsNullOrEmpty (number))
				return this;
			
			OrderItem find = FindOrder (number);
			if (find != null)
				__ordItems.Remove (find);
			
			return this;
		}
		
		public VslOrder RemoveRequest (string code)
		{
			// FindRequest returns the stored instance, so the other overload's Remove finds it. A
			// missing code yields null, which that overload ignores.
			return RemoveRequest (FindRequest (code));
		}
		
		public VslOrder RemoveRequest (DataRequest item)
		{
			if (item == null)
				return this;
			
			// Collection.Remove matches by DataRequest.Equals, so it removes the first request
			// with the same code ignoring case and the same version.
			__reqItems.Remove (item);
			return this;
		}
		
		public VslOrder RemoveStock (StockItem item)
		{
			return this;
		}
		
		public OrderItem FindOrder (string number)
		{
			if (string.IsNullOrEmpty (number))
				return null;

			return __ordItems.FirstOrDefault (item => item.Number.Equals (number, StringComparison.InvariantCultureIgnoreCase));
		}
		
		public DataRequest FindRequest (string code)
		{
			// Every stored request must have a non-null Code, since Equals is called on it.
			return __reqItems.FirstOrDefault (i => i.Code.Equals (code, StringComparison.InvariantCultureIgnoreCase));
		}
		
		public StockItem FindStock (IEnumerable<string> keys)
		{
			return new StockItem ();
		}
		
		public bool ContainsOrder (string number)
		{
			return FindOrder (number) != null;
		}
		
		public bool ContainsRequest (string code)
		{
			return __reqItems.Any (i => i.Code.Equals (code, StringComparison.InvariantCultureIgnoreCase));
		}
		
		public bool ContainsStock (IEnumerable<string> keys)
		{
			return true;
		}

		/// <summary>
		/// Rewrites ItemNo as 0, 1, 2 and so on in list order, whatever values the items carried
		/// before.
		/// </summary>
		public VslOrder Reorder ()
		{
			int index = 0;
			foreach (OrderItem item in __ordItems)
				item.ItemNo = index++;
			
			return this;
		}
		#endregion
		
		/// <summary>
		/// XmlSerializer calls ShouldSerialize methods named after a property, so an empty
		/// collection writes no CATALOG element at all.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Never)]
		public bool ShouldSerializeOrderItems ()
		{
			return __ordItems != null && 0 < __ordItems.Count;
		}
		
		[EditorBrowsable (EditorBrowsableState.Never)]
		public bool ShouldSerializeRequests ()
		{
			return __reqItems != null && 0 < __reqItems.Count;
		}

		[EditorBrowsable (EditorBrowsableState.Never)]
		public bool ShouldSerializeStockItems ()
		{
			return __stockItems != null && 0 < __stockItems.Count;
		}
		
		/// <summary>
		/// Registration is written only when one is set.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Never)]
		public bool ShouldSerializeRegistration ()
		{
			return __registration != null;
		}

		#region Properties
		[XmlElement (ElementName = Key.Property.VslProfile)]
		public VslProfile Profile
		{
			get { return __profile; }
			set { __profile = value; }
		}
		
		/// <summary>
		/// DefaultValue lets XmlSerializer omit ONLY_REG when it is false.
		/// </summary>
		[XmlElement (ElementName = Key.Property.OnlyRegsitration)]
		[DefaultValue (false)]
		public bool OnlyRegistration
		{
			get { return __onlyRegistration; }
			set { __onlyRegistration = value; }
		}

		[XmlArray (ElementName = Key.Property.Catalog), XmlArrayItem (ElementName = Key.Property.Item)]
		public OrderItemCollection OrderItems
		{
			get { return __ordItems; }
			// Replacing null with an empty collection keeps OrderItems non-null for FindOrder,
			// Merge and Clone.
			set { __ordItems = value ?? new OrderItemCollection (); }
		}
		
		[XmlArray (ElementName = Key.Property.Request), XmlArrayItem (ElementName = Key.Property.Item)]
		public DataRequestCollection Requests
		{
			get { return __reqItems; }
			set { __reqItems = value ?? new DataRequestCollection (); }
		}
		
		[XmlArray (ElementName = Key.Property.Stock), XmlArrayItem (ElementName = Key.Property.Item)]
		public StockItemCollection StockItems
		{
			get { return __stockItems; }
			set { __stockItems = value ?? new StockItemCollection (); }
		}

		[XmlElement (ElementName = Key.Property.Registration)]
		public ShipRegistration Registration
		{
			get { return __registration; }
			set { __registration = value; }
		}
		
		[XmlElement (ElementName = Key.Property.OrderDate)]
		public DateTime OrderDate
		{
			get { return __ordate; }
			set { __ordate = value; }
		}

		/// <summary>
		/// Not serialized, and Clone shares this reference.
		/// </summary>
		[XmlIgnore]
		public object Tag
		{
			get { return __tag;  }
			set { __tag = value; }
		}
		#endregion
	}

	/// <summary>
	/// Vessel identity and route. String getters turn a null field into an empty string, while
	/// Departure and Arrival may stay null.
	/// </summary>
	[Serializable, XmlType (Namespace = Key.Namespace.Order)]
	public sealed class VslProfile : 
		ICloneable
	{
		private string	__imo;
		private string	__voyage;
		private string	__vessel;
		private string	__rotation;
		private int		__license;
		private VslPlace	__arrival;
		private VslPlace	__departure;
		
		public VslProfile ()
		{
		}
		
		public VslProfile (string imo, string voyage, string rotation, int license)
		{
			__imo      = imo;
			__voyage   = voyage;
			__rotation = rotation;
			__license  = license;
		}
		
		#region Properties

		[XmlElement (ElementName = Key.Property.IMO)]
		public string IMO
		{
			get { return __imo ?? string.Empty; }
			set { __imo = value; }
		}
		
		[XmlElement (ElementName = Key.Property.Voyage)]
		public string Voyage
		{
			get { return __voyage ?? string.Empty; }
			set { __voyage = value; }
		}
		
		[XmlElement (ElementName = Key.Property.ShipName)]
		public string VesselName
		{
			get { return __vessel ?? string.Empty; }
			set { __vessel = value; }
		}
		
		[XmlElement (ElementName = Key.Property.Departure)]
		public VslPlace Departure
		{
			get { return __departure; }
			set { __departure = value; }
		}
		
		[XmlElement (ElementName = Key.Property.Arrival)]
		public VslPlace Arrival
		{
			get { return __arrival; }
			set { __arrival = value; }
		}

		[XmlElement (ElementName = Key.Property.Rotation)]
		public CData Rotation
		{
			get { return __rotation ?? string.Empty; }
			set { __rotation = value; }
		}
		
		[XmlElement (ElementName = Key.Property.License)]
		public int License
		{
			get { return __license; }
			set { __license = value; }
		}
		#endregion

		#region ICloneable Members
		
		/// <summary>
		/// Explicit implementation, so it is reachable only through an ICloneable reference. The
		/// two places are deep-copied; the rest is copied field by field.
		/// </summary>
		object ICloneable.Clone ()
		{
			VslProfile prof = null;
			prof = MemberwiseClone () as VslProfile;
			
			prof.__arrival    = __arrival != null ? __arrival.Clone () as VslPlace : null;
			prof.__departure  = __departure != null ? __departure.Clone () as VslPlace : null;
			return prof;
		}
		
		#endregion
	}
	
	/// <summary>
	/// Port, estimate and coordinates, all kept as strings. Both getters and setters map null to
	/// empty.
	/// </summary>
	[Serializable, XmlType (Namespace = Key.Namespace.Order)]
	public sealed class VslPlace : 
		ICloneable
	{
		private string __port;
		private string __latitude;
		private string __longitude;
		private string __estimated;

		public VslPlace ()
		{
		}

		public VslPlace (string port, string estimated, string latitude, string longitude)
		{
			__port = port;
			__latitude = latitude;
			__longitude = longitude;
			__estimated = estimated;
		}
		
		#region Properties

		[XmlElement (ElementName = Key.Property.Port, Order = 1)]
		public string Port
		{
			get { return (__port ?? string.Empty); }
			set { __port = value ?? string.Empty; }
		}
		
		[XmlElement (ElementName = Key.Property.EstimatedDate, Order = 2)]
		public string EstimatedDate
		{
			get { return (__estimated ?? string.Empty); }
			set { __estimated = value ?? string.Empty; }
		}
		
		[XmlElement (ElementName = Key.Property.Latitude, Order = 3)]
		public string Latitude
		{
			get { return (__latitude ?? string.Empty); }
			set { __latitude = value ?? string.Empty; }
		}
		
		[XmlElement (ElementName = Key.Property.Longitude, Order = 4)]
		public string Longitude
		{
			get { return (__longitude ?? string.Empty); }
			set { __longitude = value ?? string.Empty; }
		}
		#endregion

		#region ICloneable Members

		public object Clone ()
		{
			// MemberwiseClone is a full copy here because every field is an immutable string.
			return MemberwiseClone ();
		}

		#endregion
	}
}
