/*
 * Describes one file in a package: id and name attributes, a size attribute and a hash child
 * element, all read and written through the shared Storage. PackageFileCollection holds these
 * descriptions and finds one by id, ignoring case. Has(PackageFile) checks the file's id rather
 * than the object itself, so a different object with the same id counts as present.
 */
using Feather.Core.Data;

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace Catalog.Package
{
    [Serializable]
    [XmlType(Key.Type.File, Namespace = Key.Namespace.Default)]
    public sealed class PackageFile : NotifierObject
    {
        #region Init

        public PackageFile() { }

        public PackageFile(string id, string name)
        {
            // The chained SetWhenNull calls fill the id and then the name in the new object's
            // storage.
            this.Storage.SetWhenNull(Key.Property.Id, id).SetWhenNull(Key.Property.Name, name); 
        }

        internal PackageFile(PackageFile o) : base(o) { }

        public override string ToString()
        {
            // An unset Hash prints as empty text.
            return string.Format("Name={0}, Size={1}, Hash={2}", Name, Size, string.Concat((Hash ?? new byte[0]).Select((s) => s.ToString("X2")).ToArray()));
        }
        #endregion 

        #region Presentation

        [XmlAttribute(Key.Property.Id)]
        public string Id
        {
            set
            {
                this.SetValue<PackageFile>(Key.Property.Id, value, (f) => f.Id); 
            }
            get
            {
                return this.Storage.Get<string>(Key.Property.Id);
            }
        }

        [XmlAttribute(Key.Property.Name)]
        public string Name
        {
            set
            {
                this.SetValue<PackageFile>(Key.Property.Name, value, (f) => f.Name); 
            }
            get
            {
                return this.Storage.Get<string>(Key.Property.Name);
            }
        }

        [XmlAttribute(Key.Property.Size)]
        public int Size
        {
            set
            {
                this.SetValue<PackageFile>(Key.Property.Size, value, (f) => f.Size); 
            }
            get
            {
                // An unset size reads as 0 and is written into storage on that read.
                return this.Storage.SetWhenNull(Key.Property.Size, 0).Get<int>(Key.Property.Size);
            }
        }

        /// <summary>
        /// XmlSerializer writes a byte array element as base64 text.
        /// </summary>
        [XmlElement(Key.Property.Hash, Order = 3)]
        public byte[] Hash
        {
            set
            {
                // A null hash is stored as an empty array, so a set Hash is never null.
                this.SetValue<PackageFile>(Key.Property.Hash, value ?? new byte[0], (f) => f.Hash); 
            }
            get
            {
                return this.Storage.Get<byte[]>(Key.Property.Hash);
            }
        }

        #endregion 
    }

    [Serializable]
    [XmlType(Key.Type.FileCollection, Namespace = Key.Namespace.Default)]
    public sealed class PackageFileCollection : Collection<PackageFile>, ICloneable
    {
        #region Init

        public PackageFileCollection() { }

        /// <summary>
        /// Wraps the given list without copying it, as Collection&lt;T&gt; does.
        /// </summary>
        public PackageFileCollection(System.Collections.Generic.List<PackageFile> list) : base(list) { }

        #endregion 

        #region Presentation

        public PackageFile Find(string id)
        {
            return this.Items.SingleOrDefault((i)=> i.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase)); 
        }
        
        public bool Has(string id)
        {
            return Find(id) != null; 
        }

        public bool Has(PackageFile file)
        {
            // A null file, or one with a null or empty id, is reported absent without a lookup.
            if ( file == null || string.IsNullOrEmpty(file.Id) )
                return false;
            return Find(file.Id) != null; 
        } 

        #endregion 

        #region ICloneable implementation 

        public object Clone()
        {
            // Builds the copy from each item's Clone result cast to PackageFile; any result that
            // is not a PackageFile becomes null.
            return new PackageFileCollection(this.Items.Select((i) => i.Clone() as PackageFile).ToList()); 
        }
        
        #endregion 
    }
}
