/*
 * Defines a queue by id, path, type and a Use flag, all held in Storage. Setters go through the
 * base SetValue, passing a selector for the property being changed, while getters read Storage
 * directly.
 */
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Galtalix.Core;
using System.Text.RegularExpressions;

namespace Feather.Core.SetUp
{
    [Serializable]
    [XmlType(TypeName = "queue", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
    public sealed class QueueSetUp : Data.NotifierObject
    {
        public QueueSetUp() : base() { }

        public QueueSetUp(string id, QueueType type = QueueType.Unknown)
            : base()
        {
            // A null id is stored as an empty string, and the type is stored at once rather than
            // waiting for the getter's Unknown fallback.
            Storage.Set("id", id ?? string.Empty).Set("type", type);
        }

        [XmlAttribute("id")]
        public string Id { get { return Storage.Get<string>("id"); } set { SetValue<QueueSetUp>("id", value, o => o.Id); } }

        [XmlElement("path", Order = 90)]
        public CData QueuePath { get { return Storage.Get<CData>("path", string.Empty); } set { SetValue<QueueSetUp>("path", value, o => o.QueuePath); } }

        /// <summary>
        /// A queue counts as in use unless Use has been set to false.
        /// </summary>
        [XmlAttribute("use")]
        public bool Use { get { return Storage.SetWhenNull("use", true).Get<bool>("use"); } set { SetValue<QueueSetUp>("use", value, o => o.Use); } }

        [XmlAttribute("type")]
        public QueueType Type { get { return Storage.SetWhenNull("type", QueueType.Unknown).Get<QueueType>("type"); } set { SetValue<QueueSetUp>("type", value, o => o.Type); } }

        static readonly Regex REGEX_TEMPLATE = new Regex(@"\${\\w+}", RegexOptions.IgnoreCase
            | RegexOptions.Singleline | RegexOptions.Compiled);
    }
}
