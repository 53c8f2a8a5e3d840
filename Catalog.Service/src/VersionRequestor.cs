/*
 * Describes who asks for a catalog version: a type code, a user-type code, a customer code and an
 * optional holder. Each property reads and writes the CoreObject Storage under a Key constant, and
 * that same constant is used as its XML name. The three codes serialize as attributes and the
 * holder as a child element in the service's default namespace.
 */
using Feather.Core.Data;
using System;
using System.Xml.Serialization;

namespace Catalog.Service
{
    [Serializable, XmlType(Key.Type.VersionRequestor, Namespace = Key.Namespace.Default)]
    public sealed class VersionRequestor : CoreObject
    {
        #region 생성자

        /// <summary>
        /// XML deserialization creates the object through this constructor and then fills it
        /// through the property setters.
        /// </summary>
        public VersionRequestor() { }

        public VersionRequestor(String cdType, String cdUser, String cdCust)
        {
            // Values are stored through SetWhenNull, and each uses the same key that its property
            // getter reads.
            Storage.SetWhenNull(Key.Property.TypeCode, cdType)
                   .SetWhenNull(Key.Property.UserTypeCode, cdUser)
                   .SetWhenNull(Key.Property.CustCode, cdCust);
        }

        /// <summary>
        /// The copy is made entirely by the CoreObject base constructor.
        /// </summary>
        internal VersionRequestor(VersionRequestor o) : base(o)
        {
        }

        #endregion 생성자

        #region 프로퍼티

        [XmlAttribute(Key.Property.TypeCode)]
        public String TypeCode
        {
            get { return Storage.Get<String>(Key.Property.TypeCode); }
            set { Storage.Set(Key.Property.TypeCode, value); }
        }

        [XmlAttribute(Key.Property.UserTypeCode)]
        public String UserTypeCode
        {
            get { return Storage.Get<String>(Key.Property.UserTypeCode); }
            set { Storage.Set(Key.Property.UserTypeCode, value); }
        }

        [XmlAttribute(Key.Property.CustCode)]
        public String CustCode
        {
            get { return Storage.Get<String>(Key.Property.CustCode); }
            set { Storage.Set(Key.Property.CustCode, value); }
        }

        /// <summary>
        /// This element uses Key.Type.Holder, not Key.Property.Holder, and the getter and setter
        /// use the same key.
        /// </summary>
        [XmlElement(Key.Type.Holder, Order = 0)]
        public Holder Holder
        {
            get { return Storage.Get<Holder>(Key.Type.Holder); }
            set { Storage.Set(Key.Type.Holder, value); }
        }

        #endregion 프로퍼티
    }
}
