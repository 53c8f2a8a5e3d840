using System;
using System.Xml.Serialization;
using Feather.Core.Data;

namespace Catalog.Package {
    /// <summary>
    /// Respresents a references to <see cref="PackageEntry"/> or <see cref="PackageFile"/>, etc.
    /// </summary>
    [Serializable, XmlType("ref", Namespace = "http://catalog.torvelin.co.kr/2017/05/catalogue/package")]
    public class Ref : NotifierObject {
        /// <summary>
        /// Creates a new instance of the <see cref="Ref"/>.
        /// </summary>
        public Ref() { }

        /// <summary>
        /// Creates a new instance of the <see cref="Ref"/> class
        /// using the specified 'id'.
        /// </summary>
        /// <param name="id"></param>
        public Ref(String id) {
            // SetWhenNull only fills an unset slot, so this constructor records the id without
            // raising change notification.
            Storage.SetWhenNull("id", id);
        }

        #region Properties

        /// <summary>
        /// Gets the value that indicates whether the object has an Id.
        /// </summary>
        [XmlIgnore]
        public Boolean HasId {
            get {
                // An empty id counts as no id, the same as null.
                return !string.IsNullOrEmpty(Id);
            }
        }

        /// <summary>
        /// Gets or sets the reference id.
        /// </summary>
        [XmlAttribute(AttributeName = "ref-id")]
        public String Id {
            get { return Storage.Get<String>("id"); }
            set { SetValue<Ref>("id", value, o => o.Id); }
        }

        #endregion

        #region Clone implements
        internal Ref(Ref o) : base(o) { }
        #endregion

        #region Overrides
        /// <summary>
        /// Gets the <see cref="String"/> description of the current instance.
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // Used for display only; a null Id prints as "* Ref = ".
            return string.Format("* Ref = {0}", Id);
        }
        #endregion        
    }
}
