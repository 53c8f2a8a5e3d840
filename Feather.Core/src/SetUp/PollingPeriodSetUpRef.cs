/*
 * A set-up reference to a PollingPeriod by id. It only overrides Type, so the reference reports
 * PollingPeriod as its target kind, and Type is left out of the XML.
 */
using System;
using System.Xml.Serialization;
using Galtalix.Core;

namespace Feather.Core.SetUp
{
    [Serializable]
    [XmlType(Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
    public sealed class PollingPeriodSetUpRef : SetUpRef
    {
        public PollingPeriodSetUpRef()
            : base()
        { }

        public PollingPeriodSetUpRef(string id)
            : base(id)
        { }

        internal PollingPeriodSetUpRef(Data.CoreObject o)
            : base(o)
        {
        }

        [XmlIgnore]
        public override Type Type
        {
            get
            {
                return typeof(PollingPeriod);
            }
        }
    }
}
