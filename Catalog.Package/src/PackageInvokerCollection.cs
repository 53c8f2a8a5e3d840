/*
 * An XML-serializable list of invokers named through the Key constants, with lookup by id that
 * ignores case, and a Clone that copies each item by calling its own Clone.
 */
using Feather.Core.Data;

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace Catalog.Package
{
    [Serializable]
    [XmlType(Key.Type.InvokerCollection, Namespace = Key.Namespace.Default)]
    public sealed class PackageInvokerCollection : Collection<PackageInvoker>, ICloneable
    {

        #region Init

        public PackageInvokerCollection() { }

        public PackageInvokerCollection(System.Collections.Generic.List<PackageInvoker> list) : base(list) { }

        #endregion 

        #region Presentation 
        /// <summary>
        /// Returns null when no id matches; SingleOrDefault throws InvalidOperationException if two
        /// items have ids that differ only in case.
        /// </summary>
        public PackageInvoker Find(string id)
        {
            return this.Items.SingleOrDefault((i)=> i.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase)); 
        }
        
        public bool Has(string id)
        {
            return Find(id) != null; 
        }

        /// <summary>
        /// A null invoker returns false instead of reaching Find.
        /// </summary>
        public bool Has(PackageInvoker invoker)
        {
            if (invoker == null)
                return false;
            return Find(invoker.Id) != null; 
        }
        #endregion 

        #region ICloneable implementation 

        /// <summary>
        /// An item whose Clone result is not a PackageInvoker becomes null in the copy because of
        /// the "as" cast.
        /// </summary>
        public object Clone()
        {
            return new PackageInvokerCollection(this.Items.Select((i) => i.Clone() as PackageInvoker).ToList()); 
        }
        
        #endregion 
    }
}
