/*
 * Models one package entry: an id attribute plus a list of file references, each a Ref whose Id
 * names a file. AddFileRef, HasFileRef and RemoveFileRef all go through FindFileRef, a
 * single-match lookup that ignores case, so adding an id that differs only by case does nothing.
 * PackageEntryCollection wraps a list of entries with the same kind of id lookup and a Clone that
 * clones each entry.
 */
using Feather.Core.Data; 

using System;
using System.Linq; 
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Catalog.Package
{
    [Serializable]
    [XmlType(Key.Type.Entry, Namespace = Key.Namespace.Default)]
    public sealed class PackageEntry : NotifierObject
    {
        #region Init

        public PackageEntry() { }

        internal PackageEntry(PackageEntry o) :
            base(o)
        {

        }

        #endregion 

        #region Public Method(s)

        /// <summary>
        /// The id is trimmed when stored, but the duplicate check uses the untrimmed id, so " a"
        /// and "a" can both be added.
        /// </summary>
        public PackageEntry AddFileRef ( string id)
        {
            // Null or empty ids are ignored and the entry is returned unchanged, so a chain of
            // calls keeps going.
            if (string.IsNullOrEmpty(id))
                return this;

            // Example: with "Data.bin" stored, AddFileRef("data.BIN") finds the match and adds
            // nothing.
            if ( FindFileRef(id) == null )
            {
                Files.Add(new Ref { Id = id.Trim() });
            }

            return this; 
        }
        
        public Ref FindFileRef(string id)
        {
            // Throws if two refs share an id regardless of case.
            return Files.SingleOrDefault((f) => f.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));
        }
        
        public bool HasFileRef(string id)
        {
            return FindFileRef(id) != null; 
        }

        public bool RemoveFileRef(string id)
        {
            // An unknown id yields null, which the Ref overload turns into false.
            return this.RemoveFileRef(FindFileRef(id)); 
        }
        
        public bool RemoveFileRef(Ref @ref)
        {
            if (@ref == null)
                return false;

            // Removal uses the collection's own equality check; the id overload supplies the
            // stored instance that FindFileRef found.
            return Files.Remove(@ref); 
        }

        #endregion 

        #region Public Properties

        [XmlAttribute(Key.Property.Id)]
        public string Id
        {
            set
            {
                this.SetValue<PackageEntry>(Key.Property.Id, value, (f) => f.Id); 
            }
            get
            {
                return this.Storage.Get<string>(Key.Property.Id);
            }
        }

        [XmlArray(Key.Property.FileCollection, Order = 1)]
        [XmlArrayItem(Key.Property.File)]
        public RefCollection Files
        {
            set
            {
                // Stored under "file-refs" while the XML element is "files"; both accessors must
                // use the same key.
                this.SetValue<PackageEntry>(Key.Property.FileRefCollection, value, (f) => f.Files); 
            }

            get
            {
                // Create-on-read: the first access stores an empty RefCollection, which lets
                // AddFileRef call Files.Add directly.
                return this.Storage.SetWhenNull(Key.Property.FileRefCollection, new RefCollection()).Get<RefCollection>(Key.Property.FileRefCollection); 
            }
        }
       
        #endregion 
    }

    [Serializable]
    [XmlType(Key.Type.EntryCollection, Namespace = Key.Namespace.Default)]
    public sealed class PackageEntryCollection : Collection<PackageEntry>, ICloneable
    {

        #region Init

        public PackageEntryCollection() { }

        /// <summary>
        /// Collection&lt;T&gt; wraps the given list rather than copying it, so later changes to
        /// that list show up here.
        /// </summary>
        public PackageEntryCollection(System.Collections.Generic.List<PackageEntry> list) : base(list) { }

        #endregion 

        #region Presentation 

        /// <summary>
        /// Throws when two entries share an id, compared without case.
        /// </summary>
        public PackageEntry Find( string id )
        {
            // Searches Items, the wrapped list, comparing ids without case.
            return this.Items.SingleOrDefault((i)=> i.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase)); 
        }
        
        public bool Has( string id )
        {
            return Find(id) != null; 
        }         
        #endregion 

        #region ICloneable implementation 

        public object Clone()
        {
            // Each item is cloned and cast with as; an item whose Clone result is not a
            // PackageEntry becomes null in the new list.
            return new PackageEntryCollection(this.Items.Select((i) => i.Clone() as PackageEntry).ToList()); 
        }
        
        #endregion 
    }
}
