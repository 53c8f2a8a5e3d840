using System;
using System.Xml.Serialization;
using Feather.Core.Data;

namespace Catalog.Package {
    /// <summary>
    /// Represents a sequence of the package.
    /// </summary>
    [Serializable, XmlType("sequence", Namespace = "http://catalog.torvelin.co.kr/2017/05/catalogue/package")]
    public sealed class Sequence : NotifierObject {
        /// <summary>
        /// Creates a new instance of the <see cref="Sequence"/> class.
        /// </summary>
        public Sequence() { }

        /// <summary>
        /// Creates a new instance of the <see cref="Sequence"/> class
        /// using the specified arguments.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="ordinal"></param>
        public Sequence(String id, Int32 ordinal) {
            // The constructor stores values directly; later changes go through SetValue and notify
            // listeners.
            Storage
                .SetWhenNull("id", id)
                .SetWhenNull("order", ordinal);
        }

        /// <summary>
        /// Gets or sets the identifier for the sequence.
        /// </summary>
        [XmlAttribute("id")]
        public String Id {
            get {
                return Storage.Get<String>("id");
            }
            set {
                SetValue<Sequence>("id", value, o => o.Id);
            }
        }

        /// <summary>
        /// Gets or sets the execution ordinal of the sequence.
        /// </summary>
        [XmlAttribute("order")]
        public Int32 Ordinal {
            get {
                // A missing ordinal is stored as 0 on first read, so reading can write to storage.
                return Storage.SetWhenNull("order", 0).Get<Int32>("order");
            }
            set {
                SetValue<Sequence>("order", value, o => o.Ordinal);
            }
        }

        /// <summary>
        /// Gets or sets the invoker referene.
        /// </summary>
        [XmlElement("invoker", Order = 1)]
        public InvokerRef Invoker {
            get {
                return Storage.Get<InvokerRef>("invoker");
            }
            set {
                SetValue<Sequence>("invoker", value, o => o.Invoker);
            }
        }

        /// <summary>
        /// Gets a reference to the entry.
        /// </summary>
        [XmlElement("entry", Order = 2)]
        public Ref Entry {
            get {
                return Storage.Get<Ref>("entry");
            }
            set {
                SetValue<Sequence>("entry", value, o => o.Entry);
            }
        }

        #region Clone implementation

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        internal Sequence(Sequence o) : base(o) { }

        #endregion
    }
}
