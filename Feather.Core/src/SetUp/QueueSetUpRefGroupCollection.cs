/*
 * A list of queue reference groups whose Clone builds a new collection from each group's own Clone
 * result, cast to QueueSetUpRefGroup; a result of any other type becomes a null entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace Feather.Core.SetUp
{
    [Serializable]
    [XmlType(Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
    public sealed class QueueSetUpRefGroupCollection : Collection<QueueSetUpRefGroup>, ICloneable
    {
        public QueueSetUpRefGroupCollection() : base() { }
        public QueueSetUpRefGroupCollection(List<QueueSetUpRefGroup> list) : base(list) { }

        #region ICloneable Members

        public object Clone()
        {
            return new QueueSetUpRefGroupCollection(Items.Select(o => o.Clone() as QueueSetUpRefGroup).ToList());
        }

        #endregion
    }
}
