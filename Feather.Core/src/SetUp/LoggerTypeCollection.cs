/*
 * Keeps each logger's Ordinal equal to its list position: every insert, removal or replacement
 * renumbers all items from zero, so removing the first of three items leaves ordinals 0 and 1.
 */
using System;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
namespace Feather.Core.SetUp
{
    [Serializable]
    [XmlType(TypeName = "loggers", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
    public sealed class LoggerTypeCollection : Collection<LoggerType>, ICloneable
    {
        public LoggerTypeCollection() : base() { }

        /// <summary>
        /// Wrapping an existing list makes no InsertItem call, so those items keep whatever Ordinal
        /// values they already had.
        /// </summary>
        public LoggerTypeCollection(IList<LoggerType> list) : base(list) { }

        private void SetOrdinalIndex()
        {
            int i = 0;
            foreach (var item in Items) item.Ordinal = i++;
        }

        protected override void InsertItem(int index, LoggerType item)
        {
            base.InsertItem(index, item);
            SetOrdinalIndex();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            SetOrdinalIndex();
        }

        protected override void SetItem(int index, LoggerType item)
        {
            base.SetItem(index, item);
            SetOrdinalIndex();
        }

        #region ICloneable Members

        public object Clone()
        {
            // Each item is copied through its own Clone, and a result that is not a LoggerType
            // becomes a null entry.
            return new LoggerTypeCollection(Items.Select(i => i.Clone() as LoggerType).ToList());
        }

        #endregion
    }
}
