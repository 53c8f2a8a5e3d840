/*
 * Describes an invoker in a package: an id, two integer attributes SIN and MIN, and an optional
 * type definition element. The value -1 marks SIN or MIN as unset. Their getters fill an empty
 * slot with -1, and the ShouldSerialize methods keep such values out of the XML. The Id setter
 * substitutes a new GUID string for null.
 */
using Feather.Core.Data;
using Feather.Core.SetUp;

using System;
using System.Linq.Expressions;
using System.Xml.Serialization;

namespace Catalog.Package
{
    /// <summary>
    /// XmlInclude lets XmlSerializer read and write a PackageInvokerTypeDefinition in the Type
    /// property, which is declared as TypeDefinition.
    /// </summary>
    [Serializable]
    [XmlType(Key.Type.Invoker, Namespace = Key.Namespace.Default)]
    [XmlInclude(typeof(PackageInvokerTypeDefinition))]
    public sealed class PackageInvoker : NotifierObject
    {
        #region Init

        /// <summary>
        /// The parameterless form used by XML deserialization gives a random id and -1 for both
        /// numbers.
        /// </summary>
        public PackageInvoker() : this(Guid.NewGuid().ToString(), -1, -1){ }

        /// <summary>
        /// min defaults to 0, not -1, so new PackageInvoker(id, 5) writes MIN as 0, while the
        /// parameterless form leaves MIN out of the XML.
        /// </summary>
        public PackageInvoker(string id, int sin, int min = 0)
        {
            this.Storage.SetWhenNull(Key.Property.Id, id)
                .SetWhenNull(Key.Property.SIN, sin)
                .SetWhenNull(Key.Property.MIN, min); 
        }

        internal PackageInvoker(PackageInvoker o) : base(o) { }

        /// <summary>
        /// SIN and MIN of -1 mean unset and are left out of the XML.
        /// </summary>
        public bool ShouldSerializeSIN()
        {
            // XmlSerializer finds this method through the ShouldSerialize plus property name
            // pattern; a SIN of 0 or more is written.
            return -1 < SIN; 
        }

        public bool ShouldSerializeMIN()
        {
            return -1 < MIN; 
        }


        #endregion 

        #region Properties

        [XmlAttribute(Key.Property.Id)]
        public string Id
        {
            get
            {
                return this.Storage.Get<string>(Key.Property.Id);
            }

            set
            {
                // A null id becomes a fresh GUID string, so each null assignment produces a
                // different id.
                this.SetValue<PackageInvoker>(Key.Property.Id, value ?? Guid.NewGuid().ToString(), (o) => o.Id); 
            }
        }

        [XmlAttribute(Key.Property.SIN)]
        public int SIN
        {
            set
            {
                this.SetValue<PackageInvoker>(Key.Property.SIN, value, (o) => o.SIN);
            }
            get
            {                
                // Reading an unset value writes -1 into storage first, so a read can change the
                // stored state.
                return this.Storage.SetWhenNull(Key.Property.SIN, -1).Get<int>(Key.Property.SIN); 
            }
        }

        [XmlAttribute(Key.Property.MIN)]
        public int MIN
        {
            set
            {
                this.SetValue<PackageInvoker>(Key.Property.MIN, value, (o) => o.MIN);
            }
            get
            {
                return this.Storage.SetWhenNull(Key.Property.MIN, -1).Get<int>(Key.Property.MIN); 
            }
        }

        [XmlElement(Key.Property.Type, Order = 3)]
        public TypeDefinition Type
        {
            set
            {
                this.SetValue<PackageInvoker>(Key.Property.Type, value, (o) => o.Type); 
            }

            get
            {
                return this.Storage.Get<TypeDefinition>(Key.Property.Type); 
            }
        }

        [XmlIgnore]
        public bool TypeDefined
        {
            get
            {
                // Marked XmlIgnore because its value comes from Type rather than being stored.
                return (Type != null); 
            }
        }

        #endregion 
    }
}
