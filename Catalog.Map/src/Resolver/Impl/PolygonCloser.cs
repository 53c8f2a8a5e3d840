/*
 * Closes a polygon ring by appending a copy of its first position when the first and last
 * positions differ.
 */
using System.Linq;
using Catalog.Map.Model;

namespace Catalog.Map.Resolver.Impl {
    internal sealed class PolygonCloser {
        private static readonly int MUPLTIPLIER = 1000;

        private PolygonCloser() { }

        public static PolygonCloser New() { return new PolygonCloser(); }

        public void Close(string name, Polygon polygon) {
           
            if (null == polygon || polygon.Positions.Count == 0) return;

            Position a = polygon.Positions.FirstOrDefault();
            Position b = polygon.Positions.LastOrDefault();
            
            // A single position, or the same object at both ends, needs nothing appended.
            if (object.ReferenceEquals(a, b)) return;
            
            // Each delta is the absolute coordinate difference times 1000, so both are zero only
            // when the first and last coordinates match exactly.
            var deltaLatitude = (b.Latitude - a.Latitude) * PolygonCloser.MUPLTIPLIER * (b.Latitude < a.Latitude ? -1 : +1);
            var deltaLongitude = (b.Longitude - a.Longitude) * PolygonCloser.MUPLTIPLIER * (b.Longitude < a.Longitude ? -1 : +1);
            if (decimal.Zero == deltaLatitude && decimal.Zero == deltaLongitude) return;
            
            polygon.AddPosition(a.Latitude, a.Longitude);
            
        }
    }
}
