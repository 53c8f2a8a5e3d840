/*
 * Points at a QueueSetUp by id and adds a Direction, which defaults to Terminate, plus a list of
 * named parameters. Parameters are handled as in Invoker: names match ignoring case, adding a name
 * replaces the old entry, and each add or remove renumbers Ordinal values through SetOrdinal.
 * GetParameterValues turns the list, in list order, into call arguments.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using Feather.Core.Data;

namespace Feather.Core.SetUp
{
    [Serializable]
    [XmlType(TypeName = "queue_ref", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
    public sealed class QueueSetUpRef : SetUpRef
    {
        public QueueSetUpRef() : base() { }

        public QueueSetUpRef(string id)
            : base(id)
        { }

        internal QueueSetUpRef(CoreObject obj)
            : base(obj)
        {
        }

        #region Setter & Getter
        [XmlArray("params", Order = 90)]
        [XmlArrayItem(ElementName = "param", Type=typeof(Parameter))]
        public ParameterCollection Parameters { get { return Storage.SetWhenNull("params", new ParameterCollection()).Get<ParameterCollection>("params"); } set { SetValue<QueueSetUpRef>("params", value, o => o.Parameters); } }

        [XmlAttribute("direction")]
        public Direction Direction { get { return Storage.SetWhenNull("direction", Direction.Terminate).Get<Direction>("direction"); } set { SetValue<QueueSetUpRef>("direction", value, o => o.Direction); } }
        #endregion

        #region Methods
        /// <summary>
        /// Sorts by the current Ordinal in a stable way and renumbers from zero without reordering
        /// the list itself. A new parameter starts at 0, so with a=0 and b=1, adding x yields a=0,
        /// x=1, b=2, while x stays last in the list.
        /// </summary>
        private QueueSetUpRef SetOrdinal(ParameterCollection coll)
        {
            int i = 0;
            foreach (var p in coll.OrderBy(p => p.Ordinal).ToArray())
                p.Ordinal = i++;

            return this;
        }

        private Parameter CreateParameter(string n, object v)
        {
            // A null value leaves ValueType null, which the Parameter getter then replaces with
            // the string type name through SetWhenNull.
            return new Parameter(n, v) { ValueType = (null == v) ? null : v.GetType().FullName };
        }


        public QueueSetUpRef AddParameter<T>(string n, T v)
        {
            Parameter p = FindParameter(n);

            // Remove existing.
            if (null != p) Parameters.Remove(p);

            // A replaced parameter is appended at the end of the list instead of keeping its old
            // position.
            Parameters.Add(CreateParameter(n, v));

            return SetOrdinal(Parameters);

        }
        public QueueSetUpRef AddParameter(string n, object v)
        {
            return this.AddParameter<object>(n, v);
        }

        public QueueSetUpRef RemoveParameter(string n)
        {
            Parameter p = FindParameter(n);
            // Remove existing.
            if (null != p) Parameters.Remove(p);

            return SetOrdinal(Parameters);
        }
        public Parameter FindParameter(string n)
        {
            return Parameters.FirstOrDefault(p => p.Name.Equals(n, StringComparison.InvariantCultureIgnoreCase));
        }

        public int IndexOf(Parameter p)
        {
            // Returns the position in the list, which can differ from the Ordinal value that
            // SetOrdinal assigns.
            return null == p ? -1 : Parameters.IndexOf(p);
        }

        public int IndexOf(string n)
        {
            return IndexOf(FindParameter(n));
        }

        public object[] GetParameterValues(IDictionary<string, object> template = null)
        {
            // A parameter whose ValueString is a key in template takes the template's object, and
            // all others are converted by GetValue. For example, ValueString "host" with a
            // template mapping "host" to x yields x.
            return Parameters.Select(p => (null != template && template.ContainsKey(p.ValueString)) ? template[p.ValueString] : p.GetValue()).ToArray();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeParameters()
        {
            // Lets XmlSerializer leave out an empty params element.
            return null != Parameters && 0 < Parameters.Count;
        }
        #endregion

        [XmlIgnore]
        public override Type Type
        {
            get
            {
                return typeof(QueueSetUp);
            }
        }
    }
}
