/*
 * A list of polling periods in which one period can be flagged as the default by its Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace Feather.Core.SetUp
{
    [Serializable]
    [XmlType(TypeName = "pollings", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
    public sealed class PollingPeriodCollection : Collection<PollingPeriod>, ICloneable
    {
        public PollingPeriodCollection() : base() { }
        public PollingPeriodCollection(IList<PollingPeriod> list) : base(list) { }

        public PollingPeriodCollection SetDefault(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return this;
            // Every item is reassigned, so earlier flags are cleared. A name that matches no Id,
            // ignoring case, leaves no period flagged, and duplicate Ids all become flagged. A
            // blank name returns without changing any flag.
            foreach (var p in Items) p.Default = p.Id.Equals(name, StringComparison.InvariantCultureIgnoreCase);
            return this;
        }

        #region ICloneable Members

        public object Clone()
        {
            return new PollingPeriodCollection(Items.Select(i => ((ICloneable)i).Clone() as PollingPeriod).ToList());
        }

        #endregion

        /// <summary>
        /// If several items are flagged, the first one in list order is returned.
        /// </summary>
        [XmlIgnore]
        public PollingPeriod Default { get { return Items.FirstOrDefault(i => i.Default); } }

        [XmlIgnore]
        public bool HasDefault { get { return null != Default; } }
    }
}
