/*
 * Defines the root XML document of a package, made of four collections (files, entries, invokers
 * and sequences), each stored in the shared Storage under its own key. Each getter stores an empty
 * collection through SetWhenNull before reading it. Each setter goes through SetValue, which is
 * given a lambda that names the property being changed. XmlSerializer writes the four collections
 * in their Order values.
 */
using Feather.Core.Data;

using System;
using System.Linq.Expressions;
using System.Xml.Serialization;

namespace Catalog.Package
{
    [Serializable]
    [XmlRoot(Key.Type.Manifest, Namespace = Key.Namespace.Default)]
    public sealed class Manifest : NotifierObject
    {
        #region Init

        public Manifest() { }

        /// <summary>
        /// Internal copy constructor that only hands the source to the base constructor; no
        /// collection is touched here.
        /// </summary>
        internal Manifest(Manifest o) : base(o) { }

        #endregion 

        #region Presentation 

        /// <summary>
        /// Order values fix the element order in the XML: files, entries, invokers, sequences.
        /// </summary>
        [XmlArray(Key.Property.FileCollection, Order = 1)]
        [XmlArrayItem(Key.Property.File)]
        public PackageFileCollection Files
        {
            set
            {
                // Setter and getter share the FileCollection key; if they used different keys,
                // assigned values would not show up on reads.
                this.SetValue<Manifest>(Key.Property.FileCollection, value, (o) => o.Files);
            }
            get
            {
                // Each collection getter creates and stores an empty collection on first read, so
                // callers can add without a null check.
                return this.Storage.SetWhenNull(Key.Property.FileCollection, new PackageFileCollection()).Get<PackageFileCollection>(Key.Property.FileCollection);
            }
        }

        [XmlArray(Key.Property.EntryCollection, Order = 2)]
        [XmlArrayItem(Key.Property.Entry)]
        public PackageEntryCollection Entries
        {
            set
            {
                this.SetValue<Manifest>(Key.Property.EntryCollection, value, (o) => o.Entries); 
            }
            get
            {
                // Same create-on-read pattern as Files, keyed by EntryCollection.
                return this.Storage.SetWhenNull(Key.Property.EntryCollection, new PackageEntryCollection()).Get<PackageEntryCollection>(Key.Property.EntryCollection); 
            }
        }

        [XmlArray(Key.Property.InvokerCollection, Order = 3)]
        [XmlArrayItem(Key.Property.Invoker)]
        public PackageInvokerCollection Invokers
        {
            set
            {
                this.SetValue<Manifest>(Key.Property.InvokerCollection, value, (o) => o.Invokers); 
            }
            get
            {
                // Same create-on-read pattern, keyed by InvokerCollection.
                return this.Storage.SetWhenNull(Key.Property.InvokerCollection, new PackageInvokerCollection()).Get<PackageInvokerCollection>(Key.Property.InvokerCollection); 
            }
        }

        [XmlArray(Key.Property.SequenceCollection, Order = 4)]
        [XmlArrayItem(Key.Property.Sequence)]
        public SequenceCollection Sequences
        {
            set
            {
                this.SetValue<Manifest>(Key.Property.SequenceCollection, value, (o) => o.Sequences);
            }
            get
            {
                // Same create-on-read pattern, keyed by SequenceCollection.
                return this.Storage.SetWhenNull(Key.Property.SequenceCollection, new SequenceCollection()).Get<SequenceCollection>(Key.Property.SequenceCollection); 
            }
        }

        #endregion 
    }
}
