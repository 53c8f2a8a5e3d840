/*
 * Groups queue references under an id with an enabled flag and sorts them by Direction into inputs
 * and outputs. The references live in a SetUpRefCollection that is written as repeated queue
 * elements typed as QueueSetUpRef. Lookups match ids ignoring case under the current culture, and
 * AddSetUpRef replaces any entry with the same id.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;

namespace Feather.Core.SetUp
{
    [Serializable]
    [XmlType(TypeName = "queue_ref_group", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
    public sealed class QueueSetUpRefGroup : Data.NotifierObject
    {
        public QueueSetUpRefGroup() : base() { }
        /// <summary>
        /// The id goes through SetWhenNull rather than Set.
        /// </summary>
        public QueueSetUpRefGroup(string id) : base() { Storage.SetWhenNull("id", id); }
        internal QueueSetUpRefGroup(QueueSetUpRefGroup o)
            : base(o)
        {
        }

        [XmlAttribute("id")]
        public string Id { get { return Storage.Get<string>("id"); } set { SetValue<QueueSetUpRefGroup>("id", value, o => o.Id); } }

        /// <summary>
        /// Because of DefaultValue(true), XmlSerializer writes the attribute only when Enabled is
        /// false.
        /// </summary>
        [XmlAttribute("endabled"), DefaultValue(true)]
        public bool Enabled { get { return Storage.SetWhenNull("endabled", true).Get<bool>("endabled"); } set { SetValue<QueueSetUpRefGroup>("endabled", value, o => o.Enabled); } }

        [XmlElement("queue", Type=typeof(QueueSetUpRef))]
        public SetUpRefCollection Queues { get { return Storage.SetWhenNull("queues", new SetUpRefCollection()).Get<SetUpRefCollection>("queues"); } set { SetValue<QueueSetUpRefGroup>("queues", value, o => o.Queues); } }

        private QueueSetUpRef CreateSetUpRef(string id, Direction dir = Direction.Terminate)
        {
            return new QueueSetUpRef(id) { Direction = dir };
        }

        public QueueSetUpRefGroup AddSetUpRef(string id, Direction dir = Direction.Terminate)
        {
            RemoveSetUpRef(id);
            Queues.Add(CreateSetUpRef(id, dir));
            return this;
        }

        public QueueSetUpRef FindSetUpRef(string id)
        {
            // A match that is not a QueueSetUpRef gives null, so RemoveSetUpRef and AddSetUpRef
            // leave that entry in place.
            return Queues.FirstOrDefault(o => o.Id.Equals(id, StringComparison.CurrentCultureIgnoreCase)) as QueueSetUpRef;
        }

        public bool RemoveSetUpRef(QueueSetUpRef @ref)
        {
            return (null == @ref) ? false : Queues.Remove(@ref);
        }

        public bool RemoveSetUpRef(string id)
        {
            return RemoveSetUpRef(FindSetUpRef(id));
        }

        public IEnumerable<QueueSetUpRef> GetQueuesByDirection(Direction dir = Direction.Terminate)
        {
            // Entries that are not QueueSetUpRef are skipped, and the result is an array snapshot,
            // so later changes to Queues do not affect it.
            return Queues.OfType<QueueSetUpRef>().Where(o => o.Direction == dir).ToArray();
        }

        public IEnumerable<QueueSetUpRef> GetInputs()
        {
            return GetQueuesByDirection(Direction.Input);
        }

        public IEnumerable<QueueSetUpRef> GetOutputs()
        {
            return GetQueuesByDirection(Direction.Output);
        }
        /// <summary>
        /// True when the group has no Output queue, whatever inputs it has.
        /// </summary>
        [XmlIgnore]
        public bool NoFlow { get { return null == GetQueuesByDirection(Direction.Output).FirstOrDefault(); } }
    }
}
