/*
 * List of OrderItem that keeps each item's ItemNo equal to its index as items are added, replaced
 * and removed. Clone copies every item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Feather.Core.Data;

namespace Catalog.Order
{
	[Serializable, XmlType (Namespace = Key.Namespace.Order)]
	public sealed class OrderItemCollection : 
		System.Collections.ObjectModel.Collection <OrderItem>, ICloneable
	{
		public OrderItemCollection ()
		{
		}
		
		public OrderItemCollection (IList <OrderItem> list) : base (list)
		{
		}

		#region Protected methods

		protected override void InsertItem (int index, OrderItem item)
		{
			item.ItemNo = index;
			base.InsertItem (index, item);
		}

		/// <summary>
		/// Example: ItemNos 0,1,2,3 and removing index 1 leaves 0,2,3, which the loop rewrites to
		/// 0,1,2.
		/// </summary>
		protected override void RemoveItem (int index)
		{
			base.RemoveItem (index);

			// 저장된 인덱스 번호를 정렬한다. 
			foreach (var r in Items.Where (r => r.ItemNo > index))
				r.ItemNo = index++;
		}

		protected override void SetItem (int index, OrderItem item)
		{
			if (item != null)
				item.ItemNo = index;

			base.SetItem (index, item);
		}
		#endregion
		
		#region ICloneable Members

		public object Clone ()
		{
			// Every item must be ICloneable or Cast throws. The base constructor wraps the new
			// list without passing through InsertItem, so the clones keep their copied ItemNo
			// values.
			return new OrderItemCollection (
				Items.Cast <ICloneable> ().Select (c => c.Clone () as OrderItem).ToList () 
				);
		}
		#endregion
	}
}
