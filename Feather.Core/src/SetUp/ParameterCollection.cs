/*
 * A plain list of Parameter objects whose Clone builds a new collection from each item's own Clone
 * result; a result that is not a Parameter becomes a null entry.
 */
using System;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace Feather.Core.SetUp
{
    [Serializable]
    [XmlType(TypeName = "params", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
    public sealed class ParameterCollection : Collection<Parameter>, ICloneable
    {
        public ParameterCollection() : base() { }

        public ParameterCollection(IList<Parameter> list) : base(list) { }

        #region ICloneable Members

        public object Clone()
        {
            return new ParameterCollection(Items.Select(i => i.Clone() as Parameter).ToList());
        }

        #endregion
    }
}
