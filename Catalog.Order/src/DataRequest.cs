/*
 * Holds a code and version pair. Both values live in the inherited Storage under Key.Property
 * names and are serialized as two XML attributes. Its equality rules let VslOrder keep one request
 * per code and let a collection remove a found request.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

using Catalog.Core;
using Feather.Core.Data;

namespace Catalog.Order
{
	[Serializable, XmlType (Namespace = Key.Namespace.Order)]
	public sealed class DataRequest :
		NotifierObject, IVersionData, ICloneable
	{
		public DataRequest ()
		{
		}
		
		public DataRequest (string code, int version)
		{
			// Both calls chain on the value SetWhenNull returns, so code and version are stored
			// under the same keys the properties read.
			Storage.SetWhenNull (Key.Property.Code, code)
			       .SetWhenNull (Key.Property.Version, version);
		}
		
		internal DataRequest (DataRequest item) : base (item)
		{
		}
		
		#region Methods

		/// <summary>
		/// Code is compared ignoring case and GetHashCode hashes Code ignoring case as well;
		/// both throw on a null code.
		/// </summary>
		public override bool Equals (object obj)
		{
			if (obj == null) return false;
			if (obj == this) return true;

			DataRequest dr = obj as DataRequest;
			if (dr == null) return false;
			
			// Case is ignored only for Code, so "abc" V2 equals "ABC" V2 but not "abc" V3.
			return Code.Equals (dr.Code, StringComparison.InvariantCultureIgnoreCase)
			    && Version.Equals (dr.Version);
		}

		public override int GetHashCode ()
		{
			// The hash uses the same case-insensitive comparer as Equals, so "abc" and "ABC" with
			// equal versions hash alike.
			return StringComparer.InvariantCultureIgnoreCase.GetHashCode (Code) ^ Version.GetHashCode ();
		}

		public override string ToString ()
		{
			return string.Format ("{0} | V{1}", Code, Version);
		}
		#endregion
		
		#region IVersionData 멤버

		[XmlAttribute (AttributeName = Key.Property.Code)]
		public string Code
		{
			get { return Storage.Get <string> (Key.Property.Code); }
			set { SetValue<DataRequest>(Key.Property.Code, value, o => o.Code); }
		}

		[XmlAttribute (AttributeName = Key.Property.Version)]
		public int Version
		{
			get { return Storage.Get (Key.Property.Version, 0); }
			set { SetValue<DataRequest>(Key.Property.Version, value, o => o.Version); }
		}
		#endregion
	}
}
