/*
 * A list of queue definitions whose Clone builds a new collection from each QueueSetUp's own Clone
 * result; a result that is not a QueueSetUp is stored as null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace Feather.Core.SetUp
{
    [Serializable]
    [XmlType(TypeName = "queues", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
    public sealed class QueueSetUpCollection : Collection<QueueSetUp>, ICloneable
    {
        public QueueSetUpCollection() : base() { }

        public QueueSetUpCollection(List<QueueSetUp> list) : base(list) { }

        #region ICloneable Members

        public object Clone()
        {
            return new QueueSetUpCollection(Items.Select(o => o.Clone() as QueueSetUp).ToList());
        }

        #endregion
    }
}
