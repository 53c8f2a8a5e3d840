/*
 * Holds an id-based reference plus a list of named parameters, kept in the shared Storage under
 * the parameter-collection key that both the XML mapping and the accessors use. AddParameter first
 * makes sure a collection exists. It then drops any parameter with the same name, compared without
 * case, and appends the new one, so names stay unique for FindParameter's single-match lookup. The
 * Remove overloads turn a name into a stored parameter through FindParameter and then remove that
 * instance.
 */
using Feather.Core.Data;
using Feather.Core.SetUp;

using System;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;

namespace Catalog.Package
{
    [Serializable]
    [XmlType(Namespace = Key.Namespace.Default)]
    public sealed class InvokerRef : Ref
    {
        #region Init

        public InvokerRef() { }

        /// <summary>
        /// The given collection goes into storage through SetWhenNull, the same call the other
        /// types use to fill a slot that has no value yet.
        /// </summary>
        public InvokerRef(string id, ParameterCollection coll) : base(id)
        {
            this.Storage.SetWhenNull(Key.Property.ParameterCollection, coll); 
        }

        public InvokerRef(InvokerRef o): base(o)
        {

        }

        #endregion 

        #region Public 

        /// <summary>
        /// Returns this so several AddParameter calls can be chained.
        /// </summary>
        public InvokerRef AddParameter(string name, object value)
        {
            // An empty list replaces the parameter collection with a new empty one
            // before the add.
            if (!HasParameters)
                this.Storage.Set(Key.Property.ParameterCollection, new ParameterCollection());

            // Must come after the creation step above, because FindParameter reads Parameters with
            // no null check. Example: adding "Mode" while "mode" exists removes the old one,
            // leaving a single entry.
            RemoveParameter(name);
            this.Parameters.Add(new Parameter(name, value)); 

            return this;    
        }

        public bool RemoveParameter(Parameter p)
        {
            if (p == null)
                return false;

            if (!HasParameters)
                return false; 

            // Remove uses the collection's own equality check; the name overload passes the stored
            // instance that FindParameter returned.
            return this.Parameters.Remove(p); 
        }

        public bool RemoveParameter(string name)
        {
            return this.RemoveParameter(this.FindParameter(name)); 
        }

        public Parameter FindParameter(string name)
        {
            // SingleOrDefault throws if two parameters share a name regardless of case;
            // AddParameter removes the old one first so this stays unique.
            return this.Parameters.SingleOrDefault((p) => p.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)); 
        }

        #endregion

        #region Properties

        [XmlIgnore]
        public bool HasParameters
        {
            get
            {
                // A null collection and an empty one both count as having no parameters.
                return ( Parameters != null && 0 < Parameters.Count); 
            }
        }

        [XmlArray(Key.Property.ParameterCollection, Order = 1)]
        [XmlArrayItem(Key.Property.Parameter)]
        public ParameterCollection Parameters
        {
            set
            {
                this.SetValue<InvokerRef>(Key.Property.ParameterCollection, value, (o) => o.Parameters); 
            }

            get
            {
                return this.Storage.Get<ParameterCollection>(Key.Property.ParameterCollection); 
            }
        }

        #endregion 
    }
}
