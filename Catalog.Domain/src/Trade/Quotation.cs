/*
 * Pairs a QuotationInfo header with a collection of QuotationItem lines in the inherited Storage,
 * using the same keys and accessor pattern as Order.
 */
using System;
using System.Collections.Generic;
using Feather.Core.Data;

namespace Catalog.Domain.Trade
{
    [Serializable]
    public sealed class Quotation : NotifierObject
    {
        public Quotation() { }

        public Quotation(QuotationInfo info, ICollection<QuotationItem> items)
        {
            this.Storage
                .SetWhenNull(Key.Info, info)
                .SetWhenNull(Key.Items, items);
        }

        /// <summary>
        /// Same key strings as Order.Key, private to this class.
        /// </summary>
        private class Key
        {
            public const string Info = "__info";
            public const string Items = "__items";
        }

        internal Quotation(CoreObject o)
            : base(o) { }

        public override string ToString()
        {
            // Gives only the base text, with no header-based code as Order.ToString builds.
            return base.ToString();
        }

        /// <summary>
        /// 견적서 정보를 구합니다.
        /// </summary>
        public QuotationInfo Info
        {
            get { return this.Storage.Get<QuotationInfo>(Key.Info); }
            set { this.SetValue<Quotation>(Key.Info, value, o => o.Info); }
        }

        /// <summary>
        /// 견적서 항목들을 구합니다.
        /// </summary>
        public ICollection<QuotationItem> Items
        {
            // Passes a new empty List to SetWhenNull before Get, so HasItems has a collection to
            // count even when Items was never assigned.
            get { return this.Storage.SetWhenNull(Key.Items, new List<QuotationItem>()).Get<ICollection<QuotationItem>>(Key.Items); }
            set { this.SetValue<Quotation>(Key.Items, value, o => o.Items); }
        }

        /// <summary>
        /// 견적서 항목들이 존재하는지 여부를 구합니다.
        /// </summary>
        public bool HasItems
        {
            get { return (0 < this.Items.Count); }
        }
    }
}
