/*
 * Serializable list of DataRequest items whose Clone returns a new collection of cloned elements,
 * not shared references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Feather.Core.Data;

namespace Catalog.Order
{
	[Serializable, XmlType (Namespace = Key.Namespace.Order)]
	public sealed class DataRequestCollection :
		System.Collections.ObjectModel.Collection<DataRequest>, ICloneable
	{
		public DataRequestCollection ()
		{
		}
		
		public DataRequestCollection (IList<DataRequest> list) : base (list)
		{
		}

		#region ICloneable Members

		public object Clone ()
		{
			// Each element is cloned and cast with as, so a clone that is not a DataRequest
			// becomes null in the copy.
			return new DataRequestCollection (
				Items.Select (i => i.Clone () as DataRequest).ToList ()
				);
		}
		#endregion
	}
}
