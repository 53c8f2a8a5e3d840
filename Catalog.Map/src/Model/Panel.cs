/*
 * Describes one panel by id, area, name and scale, all kept as strings. XmlSerializer writes the
 * four public properties under their own names, and the panel can be printed or copied.
 */
using System;
using System.Xml.Serialization;

namespace Catalog.Map.Model
{
    [Serializable]
    [XmlType("panel", Namespace = "http://Catalog.Map.torvelin.co.kr/2017/05/Catalog.Mapue")]
    public sealed class Panel : ICloneable
    {
        private string __id;
        private string __area;
        private string __name;
        private string __scale;

        public Panel()
        {
        }

        public Panel(string id, string area, string name, string scale)
        {
            __id = id;
            __area = area;
            __name = name;
            __scale = scale;
        }

        #region Method

        /// <summary>
        /// Joins the values with " | " in id, area, name, scale order; a null value prints as
        /// empty.
        /// </summary>
        public override string ToString() => string.Format("{0} | {1} | {2} | {3}", __id, __area, __name, __scale);

        /// <summary>
        /// The fields are immutable strings, so the shallow copy behaves as an independent one.
        /// </summary>
        public object Clone() => MemberwiseClone();

        #endregion Method

        #region Property

        public string Id
        {
            get => __id;
            set => __id = value;
        }

        public string Area
        {
            get => __area;
            set => __area = value;
        }

        public string Name
        {
            get => __name;
            set => __name = value;
        }

        public string Scale
        {
            get => __scale;
            set => __scale = value;
        }

        #endregion Property
    }
}
