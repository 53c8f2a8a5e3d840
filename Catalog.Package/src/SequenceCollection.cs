using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace Catalog.Package {
    /// <summary>
    /// Represents a collection of <see cref="Sequence"/>.
    /// </summary>
    [Serializable, XmlType("sequences", Namespace = "http://catalog.torvelin.co.kr/2017/05/catalogue/package")]
    public sealed class SequenceCollection : Collection<Sequence>, ICloneable {
        /// <summary>
        /// Creates a new instance of the <see cref="SequenceCollection"/> class.
        /// </summary>
        public SequenceCollection() { }

        /// <summary>
        /// Builds a collection directly from the list, so InsertItem does not run and the given
        /// ordinals are kept as they are.
        /// </summary>
        internal SequenceCollection(List<Sequence> list) : base(list) { }

        /// <summary>
        /// Re-order the entries within the specified sequences.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="sequences"></param>
        private void ReorderSequence(Int32 index, IEnumerable<Sequence> sequences) {
            // Numbering is 1-based from index + 1: index 2 with three items gives ordinals 3, 4,
            // 5.
            foreach(var sequence in sequences) sequence.Ordinal = index = index + 1;
        }

        public Sequence Find(String id) {
            // Ids match ignoring case; SingleOrDefault throws if two sequences share an id, and a
            // sequence with a null Id throws here.
            return Items.SingleOrDefault(i => i.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));
        }

        public Boolean Has(String id) { 
            return Find(id) != null; 
        }

        protected override void InsertItem(Int32 index, Sequence item) {
            // Items at and after the insertion point move up one place before the new item takes
            // 'index'.
            ReorderSequence(index, Items.Where((s, i) => i >= index).ToArray());
            // The new item gets the 0-based index while the shifted items get 1-based ordinals, so
            // inserting at 0 into [a, b] gives new=0, a=1, b=2.
            item.Ordinal = index;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(Int32 index) {
            // Items after the removed one are renumbered starting from 'index' itself.
            ReorderSequence(index - 1, Items.Where((s, i) => i > index).ToArray());
            base.RemoveItem(index);
        }

        protected override void SetItem(Int32 index, Sequence item) {
            // Replacing an item gives it the slot's index and leaves the other ordinals unchanged.
            item.Ordinal = index;
            base.SetItem(index, item);
        }

        #region Clone implementation
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns></returns>
        public object Clone() {
            // Deep copy through the list constructor, so the cloned sequences keep their ordinals.
            return new SequenceCollection(Items.Select(i => i.Clone() as Sequence).ToList());
        }
        #endregion
    }
}
