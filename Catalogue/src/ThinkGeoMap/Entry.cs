/*
 * Holds one untyped key and value pair; the parameterless constructor leaves both fields null.
 */
using ThinkGeo.MapSuite.Core;

namespace Catalogue.ThinkGeoMap
{
    public class Entry
    {
        public object Key;
        public object Value;

        public Entry()
        {

        }
        public Entry(object key, object value)
        {
            this.Key = key;
            this.Value = value;
        }

    }
}
