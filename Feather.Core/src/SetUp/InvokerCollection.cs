/*
 * Keeps each Invoker's Ordinal equal to its position in the list. Every insert, remove or replace
 * first applies the base change and then renumbers all items from zero. For example, inserting at
 * index 0 into [a(0), b(1)] leaves new(0), a(1), b(2). The XmlInclude lets XmlSerializer handle
 * LoggerType items.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Feather.Core.SetUp
{
	[Serializable()]
	[XmlType("invoker", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
	[XmlInclude(typeof(LoggerType))]
	public sealed class InvokerCollection : Collection<Invoker>, ICloneable
	{
		#region Constructors

		public InvokerCollection()
		{
		}
		public InvokerCollection(IList<Invoker> list)
			: base(list)
		{
		}

		#endregion Constructors

		#region Private Methods

		private void SetOrdinalIndex()
		{
			var i = 0;

			foreach (var s in Items)
			{
				s.Ordinal = i++;
			}
		}

		#endregion Private Methods

		#region Collection<Invoker> Members

		protected override void InsertItem(int index, Invoker item)
		{
			base.InsertItem(index, item);

			this.SetOrdinalIndex();
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);

			this.SetOrdinalIndex();
		}

		protected override void SetItem(int index, Invoker item)
		{
			base.SetItem(index, item);

			this.SetOrdinalIndex();
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			// The list constructor wraps the cloned list without calling InsertItem, so the copies
			// keep the ordinals they had when cloned.
			return new InvokerCollection(
				(from i in Items select i.Clone() as Invoker).ToList()
			);
		}

		#endregion
	}
}
