using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using Galtalix.Core;
using System.ComponentModel;
using System.Diagnostics;
using Feather.Core.Data;

namespace Feather.Core.SetUp
{
    [Serializable]
    [XmlType(TypeName = "invoker", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
    public class Invoker : TypeDefinition
    {
        public Invoker() : base() { }

        public Invoker(string id, System.Type type) : base(type)
        {
            Id = id;
        }

        public Invoker(string id)
        {
            Id = id;
        }

        internal Invoker(CoreObject o)
            : base(o)
        {
        }

        #region Persistence

        [XmlAttribute("ordinal")]
        public int Ordinal { get { return Storage.SetWhenNull("ordinal", 0).Get<int>("ordinal"); } set { Storage.Set("ordinal", value); } }

        [XmlElement("method", Order = 90)]
        public string Method { get { return Storage.Get<string>("method"); } set { Storage.Set("method", value); } }

        [XmlElement("description", Order = 91)]
        public CData Description { get { return Storage.Get<CData>("description", string.Empty); } set { Storage.Set("description", value); } }
            
        
        [XmlArray(Order = 92, ElementName = "construct_args")]
        [XmlArrayItem(ElementName = "construct_arg")]
        public ParameterCollection Constructors { get { return Storage.SetWhenNull("construct_args", new ParameterCollection()).Get<ParameterCollection>("construct_args"); } set { Storage.Set("construct_args", value); } }
        
        [XmlArray(Order = 93, ElementName = "params")]
        [XmlArrayItem(ElementName = "param")]
        public ParameterCollection Parameters { get { return Storage.SetWhenNull("params", new ParameterCollection()).Get<ParameterCollection>("params"); } set { Storage.Set("params", value); } }
        #endregion

        #region Methods
        /// <summary>
        /// Create a Parameter instance with specified name and value.
        /// </summary>
        /// <param name="n">The parameter name.</param>
        /// <param name="v">The parameter value.</param>
        /// <returns>The parameter is initialized with name and value.</returns>
        private Parameter CreateParameter(string n, object v)
        {
            // Sets ValueType again, so a null value gives a null ValueType, which reads back as
            // System.String.
            return new Parameter(n, v) { ValueType = (null == v) ? null : v.GetType().FullName };
        }

        /// <summary>
        /// Renumbers from zero in the current ordinal order; equal ordinals keep their list order,
        /// since OrderBy is stable.
        /// </summary>
        private Invoker SetOrdinal(ParameterCollection coll)
        {
            int i = 0;
            foreach (var p in coll.OrderBy(p => p.Ordinal).ToArray())
                p.Ordinal = i++;
            
            return this;
        }


        /// <summary>
        /// Replace an existing parameter or add a new one if it does not exist.
        /// </summary>
        /// <typeparam name="T">The type of parameter value.</typeparam>
        /// <param name="n">The name of the parameter.</param>
        /// <param name="v">The parameter value.</param>
        /// <returns>Current instance.</returns>
        public Invoker AddParameter<T>(string n, T v)
        {
            Parameter p = FindParameter(n);

            // Remove existing.
            if (null != p) Parameters.Remove(p);

            Parameters.Add(CreateParameter(n, v));

            return SetOrdinal(Parameters);
            
        }
        /// <summary>
        /// Replace an existing parameter or add a new one if it does not exist.
        /// </summary>
        /// <param name="n">The name of the parameter.</param>
        /// <param name="v">The parameter value.</param>
        /// <returns>Current instance.</returns>
        public Invoker AddParameter(string n, object v)
        {
            return this.AddParameter<object>(n, v);
        }

        /// <summary>
        /// Replace an existing constructor parameter or add a new one if it does not exist.
        /// </summary>
        /// <typeparam name="T">The type of parameter value.</typeparam>
        /// <param name="n">The name of the constructor parameter.</param>
        /// <param name="v">The parameter value.</param>
        /// <returns>Current instance.</returns>
        public Invoker AddConstructor<T>(string n, T v)
        {
            Parameter p = FindConstructor(n);

            // Remove existing.
            if (null != p) Constructors.Remove(p);

            Constructors.Add(CreateParameter(n, v));

            return SetOrdinal(Constructors);
        }
        /// <summary>
        /// Replace an existing constructor parameter or add a new one if it does not exist.
        /// </summary>
        /// <param name="n">The name of the constructor parameter.</param>
        /// <param name="v">The parameter value.</param>
        /// <returns>Current instance.</returns>
        public Invoker AddConstructor(string n, object v)
        {
            return this.AddConstructor<object>(n, v);
        }

        /// <summary>
        /// An unknown name changes nothing, but the list is renumbered all the same.
        /// </summary>
        public Invoker RemoveConstructor(string n)
        {
            Parameter p = FindConstructor(n);
            // Remove existing.
            if (null != p) Constructors.Remove(p);

            return SetOrdinal(Constructors);
        }
        public Invoker RemoveParameter(string n)
        {
            Parameter p = FindParameter(n);
            // Remove existing.
            if (null != p) Parameters.Remove(p);

            return SetOrdinal(Parameters);
        }

        /// <summary>
        /// Find a constructor parameter by name.
        /// </summary>
        /// <param name="n">The name of parameter to find.</param>
        /// <returns>A constructor parameter with specified name.</returns>
        public Parameter FindConstructor(string n)
        {
            // Null or empty names return null; FindParameter has no such check.
            if (string.IsNullOrEmpty(n)) return null;
            return Constructors.FirstOrDefault(c => c.Name.Equals(n, StringComparison.InvariantCultureIgnoreCase));
        }
        /// <summary>
        /// Find a parameter by name.
        /// </summary>
        /// <param name="n">The name of parameter to find.</param>
        /// <returns>A parameter with specified name.</returns>
        public Parameter FindParameter(string n)
        {
            // Names match without regard to case.
            return Parameters.FirstOrDefault(p => p.Name.Equals(n, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Find the ordinal index of specified parameter.
        /// </summary>
        public int IndexOf(Parameter p)
        {
            // A null argument gives -1, as does a parameter that is not in the list.
            return null == p ? -1 : Parameters.IndexOf(p);
        }

        /// <summary>
        /// Find the ordinal index of parameter with specified name.
        /// </summary>
        public int IndexOf(string n)
        {
            return IndexOf(FindParameter(n));
        }
        
        /// <summary>
        /// Gets all the constructor parmeter values as object array.
        /// </summary>
        /// <returns>An array of constructor paramter initialized values.</returns>
        public object[] GetConstructorValues(IDictionary<string,object> template = null)
        {
            return Constructors.Select(c => (null != template && template.ContainsKey(c.ValueString)) ? template[c.ValueString] : c.GetValue()).ToArray();
        }

        /// <summary>
        /// Gets all the parameter paramter values as object array.
        /// </summary>
        /// <returns>An array of paramter values.</returns>
        public object[] GetParameterValues(IDictionary<string, object> template = null)
        {
            return Parameters.Select(p => (null != template && template.ContainsKey(p.ValueString)) ? template[p.ValueString] : p.GetValue()).ToArray();
        }
        #endregion

        #region XMLIO Filter
        
        /// <summary>
        /// Gets a value indicating if Description property should serialize.
        /// </summary>
        /// <returns>True if Description has a value.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerStepThrough]
        public bool ShouldSerializeDescription()
        {
            // Leaves out the description element when it is empty.
            return !string.IsNullOrEmpty((string)Description);
        }

        /// <summary>
        /// Gets a value indicating if Constructors property should serialize.
        /// </summary>
        /// <returns>True if Constructors has at least one item.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerStepThrough]
        public bool ShouldSerializeConstructors()
        {
            // Leaves out an empty construct_args element.
            return 0 < Constructors.Count;
        }

        /// <summary>
        /// Gets a value indicating if Parameters property should serialize.
        /// </summary>
        /// <returns>True if Parameters has at least one item.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerStepThrough]
        public bool ShouldSerializeParameters()
        {
            return 0 < Parameters.Count;
        }
        #endregion
    }
}
