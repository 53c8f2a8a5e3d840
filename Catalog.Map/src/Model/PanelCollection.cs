/*
 * A serializable list of panels that reports its largest numeric scale and can be copied panel by
 * panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace Catalog.Map.Model
{
    [Serializable]
    [XmlType("panels", Namespace = "http://Catalog.Map.torvelin.co.kr/2017/05/Catalog.Mapue")]
    public sealed class PanelCollection : Collection<Panel>, ICloneable
    {
        public PanelCollection()
        {
        }

        public PanelCollection(IList<Panel> list) : base(list)
        {
        }

        #region Property

        public string MaxScale
        {
            get
            {
                // Scales that do not parse as plain integers count as 0, including ones with
                // thousands separators, and an empty list yields "0". For "50000", "n/a" and
                // "120000" the result is "120000".
                return Items.Select(item =>
                {
                    int val;
                    return int.TryParse(item.Scale, out val) ? val : 0;
                })
                .DefaultIfEmpty(0)
                .Max()
                .ToString();
            }
        }

        #endregion Property

        #region Method

        public object Clone()
        {
            // Each panel is cloned into a new list, so edits to the copy's panels leave the
            // original unchanged.
            return new PanelCollection(Items.Select(i => i.Clone() as Panel).ToList());
        }

        #endregion Method
    }
}
