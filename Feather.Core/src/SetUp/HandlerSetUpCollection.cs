/*
 * A list of HandlerSetUp items serialized as "handlers"; Clone copies each item through its own
 * Clone into a new list, so the copy shares no items with the source.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace Feather.Core.SetUp
{
	[Serializable]
	[XmlType("handlers", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	public sealed class HandlerSetUpCollection : Collection<HandlerSetUp>, ICloneable
	{
		#region Constructors

		public HandlerSetUpCollection()
		{
		}

		public HandlerSetUpCollection(List<HandlerSetUp> list)
			: base(list)
		{
		}

		#endregion Constructors

		#region ICloneable Members

		public object Clone()
		{
			return new HandlerSetUpCollection(
				(from i in Items select i.Clone() as HandlerSetUp).ToList()
			);
		}

		#endregion ICloneable Members
	}
}
