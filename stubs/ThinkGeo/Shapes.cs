// A stand-in for the map engine (ThinkGeo.MapSuite.Core): vertices, shapes and features as
// Catalogue calls them. Written from the callers. Shapes keep their own vertices and write WKT
// in the form the callers splice by hand ("LINESTRING(x y,x y)"); WKT reading, buffers,
// intersection and distances go through NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using NetTopologySuite.Operation.Distance;

namespace ThinkGeo.MapSuite.Core
{
    public enum GeographyUnit { DecimalDegree, Meter }

    public enum DistanceUnit { Meter }

    [Serializable]
    public struct Vertex
    {
        public Vertex(double x, double y) { X = x; Y = y; }
        public Vertex(PointShape point) : this(point.X, point.Y) { }

        public double X { get; set; }
        public double Y { get; set; }
    }

    [Serializable]
    public abstract class BaseShape
    {
        public abstract string GetWellKnownText();

        /// <summary>The centre of the bounding box.</summary>
        public PointShape GetCenterPoint()
        {
            var box = Geo.ToNts(this).EnvelopeInternal;
            return new PointShape((box.MinX + box.MaxX) / 2, (box.MinY + box.MaxY) / 2);
        }

        public bool Intersects(Feature targetFeature)
        {
            var target = targetFeature.GetShape();
            return target != null && Geo.ToNts(this).Intersects(Geo.ToNts(target));
        }

        /// <summary>Moves this shape in place.</summary>
        public void TranslateByOffset(double xOffset, double yOffset)
        {
            MapVertices(v => new Vertex(v.X + xOffset, v.Y + yOffset));
        }

        internal abstract BaseShape CloneShape();

        /// <summary>Replaces every vertex of this shape by map(vertex), in place.</summary>
        internal abstract void MapVertices(Func<Vertex, Vertex> map);

        public override string ToString() => GetWellKnownText();
    }

    [Serializable]
    public class PointShape : BaseShape
    {
        public PointShape() { }
        public PointShape(double x, double y) { X = x; Y = y; }
        public PointShape(Vertex vertex) : this(vertex.X, vertex.Y) { }
        public PointShape(string wellKnownText) : this(((PointShape)Geo.Parse(wellKnownText)).ToVertex()) { }

        public double X { get; set; }
        public double Y { get; set; }

        /// <summary>
        /// The distanceUnit argument is ignored here and the result is always in metres, whereas
        /// the library converts the distance into the unit asked for; since this DistanceUnit holds
        /// only Meter, the two agree for every value a caller can pass.
        /// </summary>
        public double GetDistanceTo(BaseShape targetShape, GeographyUnit shapeUnit, DistanceUnit distanceUnit)
        {
            var from = Geo.ToNts(this);
            var to = Geo.ToNts(targetShape);
            if (shapeUnit == GeographyUnit.Meter)
                return from.Distance(to);
            var nearest = DistanceOp.NearestPoints(from, to);
            return Geo.GreatCircleMeters(nearest[0].X, nearest[0].Y, nearest[1].X, nearest[1].Y);
        }

        internal Vertex ToVertex() => new Vertex(X, Y);

        public override string GetWellKnownText() => "POINT(" + Geo.Coordinates(new[] { ToVertex() }) + ")";

        internal override BaseShape CloneShape() => new PointShape(X, Y);

        internal override void MapVertices(Func<Vertex, Vertex> map)
        {
            var v = map(ToVertex());
            X = v.X;
            Y = v.Y;
        }
    }

    [Serializable]
    public abstract class LineBaseShape : BaseShape
    {
    }

    [Serializable]
    public class LineShape : LineBaseShape
    {
        public LineShape() { }
        public LineShape(IEnumerable<Vertex> points) { Vertices = new Collection<Vertex>(points.ToList()); }
        public LineShape(string wellKnownText) : this(((LineShape)Geo.Parse(wellKnownText)).Vertices) { }

        public Collection<Vertex> Vertices { get; private set; } = new Collection<Vertex>();

        /// <summary>
        /// The sum of the segment lengths: great-circle metres between degree vertices, plain
        /// Euclidean length between projected (metre) vertices.
        /// </summary>
        public double GetLength(GeographyUnit shapeUnit, DistanceUnit returningUnit)
        {
            // The returningUnit argument is ignored and the sum is always in metres, whereas the
            // library returns the length in returningUnit; here that enum has only Meter, so no
            // call can ask for anything else.
            double length = 0;
            for (int i = 1; i < Vertices.Count; i++)
            {
                Vertex a = Vertices[i - 1], b = Vertices[i];
                length += shapeUnit == GeographyUnit.DecimalDegree
                    ? Geo.GreatCircleMeters(a.X, a.Y, b.X, b.Y)
                    : Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
            }
            return length;
        }

        /// <summary>
        /// The distanceUnit argument is ignored and distance is always read as metres, whereas the
        /// library reads it in the given unit; with Meter as the only DistanceUnit the results
        /// match.
        /// </summary>
        public MultipolygonShape Buffer(double distance, GeographyUnit shapeUnit, DistanceUnit distanceUnit)
        {
            return Geo.Buffer(this, distance, shapeUnit);
        }

        public override string GetWellKnownText() => "LINESTRING(" + Geo.Coordinates(Vertices) + ")";

        internal override BaseShape CloneShape() => new LineShape(Vertices);

        internal override void MapVertices(Func<Vertex, Vertex> map)
        {
            for (int i = 0; i < Vertices.Count; i++) Vertices[i] = map(Vertices[i]);
        }
    }

    [Serializable]
    public class RingShape : BaseShape
    {
        public RingShape() { }
        public RingShape(IEnumerable<Vertex> points) { Vertices = new Collection<Vertex>(points.ToList()); }

        public Collection<Vertex> Vertices { get; private set; } = new Collection<Vertex>();

        public override string GetWellKnownText() => "POLYGON(" + Geo.Ring(Vertices) + ")";

        internal override BaseShape CloneShape() => new RingShape(Vertices);

        internal override void MapVertices(Func<Vertex, Vertex> map)
        {
            for (int i = 0; i < Vertices.Count; i++) Vertices[i] = map(Vertices[i]);
        }
    }

    [Serializable]
    public class PolygonShape : BaseShape
    {
        public PolygonShape() { }
        public PolygonShape(string wellKnownText)
        {
            var polygon = (PolygonShape)Geo.Parse(wellKnownText);
            OuterRing = polygon.OuterRing;
            InnerRings = polygon.InnerRings;
        }

        public RingShape OuterRing { get; set; } = new RingShape();
        internal Collection<RingShape> InnerRings { get; private set; } = new Collection<RingShape>();

        internal IEnumerable<RingShape> Rings => new[] { OuterRing }.Concat(InnerRings);

        public override string GetWellKnownText() => "POLYGON(" + Geo.Rings(this) + ")";

        internal override BaseShape CloneShape()
        {
            var copy = new PolygonShape { OuterRing = (RingShape)OuterRing.CloneShape() };
            foreach (var ring in InnerRings) copy.InnerRings.Add((RingShape)ring.CloneShape());
            return copy;
        }

        internal override void MapVertices(Func<Vertex, Vertex> map)
        {
            foreach (var ring in Rings) ring.MapVertices(map);
        }
    }

    [Serializable]
    public class MultipolygonShape : BaseShape
    {
        internal Collection<PolygonShape> Polygons { get; private set; } = new Collection<PolygonShape>();

        public override string GetWellKnownText() =>
            "MULTIPOLYGON(" + string.Join(",", Polygons.Select(p => "(" + Geo.Rings(p) + ")")) + ")";

        internal override BaseShape CloneShape()
        {
            var copy = new MultipolygonShape();
            foreach (var polygon in Polygons) copy.Polygons.Add((PolygonShape)polygon.CloneShape());
            return copy;
        }

        internal override void MapVertices(Func<Vertex, Vertex> map)
        {
            foreach (var polygon in Polygons) polygon.MapVertices(map);
        }
    }

    [Serializable]
    public class RectangleShape : BaseShape
    {
        public RectangleShape(double minX, double maxY, double maxX, double minY)
        {
            UpperLeftPoint = new PointShape(minX, maxY);
            LowerRightPoint = new PointShape(maxX, minY);
        }

        public PointShape UpperLeftPoint { get; private set; }
        internal PointShape LowerRightPoint { get; private set; }
        internal double Width => LowerRightPoint.X - UpperLeftPoint.X;
        internal double Height => UpperLeftPoint.Y - LowerRightPoint.Y;

        internal RingShape ToRing() => new RingShape(new[]
        {
            UpperLeftPoint.ToVertex(), new Vertex(LowerRightPoint.X, UpperLeftPoint.Y),
            LowerRightPoint.ToVertex(), new Vertex(UpperLeftPoint.X, LowerRightPoint.Y)
        });

        public override string GetWellKnownText() => ToRing().GetWellKnownText();

        internal override BaseShape CloneShape() =>
            new RectangleShape(UpperLeftPoint.X, UpperLeftPoint.Y, LowerRightPoint.X, LowerRightPoint.Y);

        internal override void MapVertices(Func<Vertex, Vertex> map)
        {
            UpperLeftPoint.MapVertices(map);
            LowerRightPoint.MapVertices(map);
        }
    }

    /// <summary>
    /// A shape with an id, column values and a tag. The feature keeps its own copy of the shape:
    /// changing a shape passed in, or one returned by GetShape, does not change the feature.
    /// </summary>
    [Serializable]
    public class Feature
    {
        private BaseShape __shape;

        public Feature() : this((BaseShape)null) { }
        public Feature(BaseShape baseShape) : this(baseShape, Guid.NewGuid().ToString()) { }
        public Feature(string wellKnownText) : this(Geo.Parse(wellKnownText)) { }
        public Feature(Vertex vertex) : this(new PointShape(vertex)) { }

        private Feature(BaseShape baseShape, string id)
        {
            __shape = baseShape?.CloneShape();
            Id = id;
        }

        public string Id { get; private set; }
        public Dictionary<string, string> ColumnValues { get; private set; } = new Dictionary<string, string>();
        public object Tag { get; set; }

        public BaseShape GetShape() => __shape?.CloneShape();

        public string GetWellKnownText() => __shape == null ? string.Empty : __shape.GetWellKnownText();

        public bool Intersects(Feature targetFeature) => __shape != null && __shape.Intersects(targetFeature);

        /// <summary>A new feature (new id) holding the buffered area, with this feature's columns and tag.</summary>
        public Feature Buffer(double distance, GeographyUnit shapeUnit, DistanceUnit distanceUnit)
        {
            // As with LineShape.Buffer, distanceUnit is ignored here and distance is always taken
            // as metres, while the library would read it in that unit.
            return WithShape(Geo.Buffer(__shape, distance, shapeUnit), Guid.NewGuid().ToString(), null);
        }

        /// <summary>A copy with the same id, column values and tag.</summary>
        public Feature CloneDeep() => WithShape(__shape, Id, null);

        /// <summary>A copy with the same id and tag, another shape, and the named columns only (all when null).</summary>
        internal Feature WithShape(BaseShape shape, string id, ICollection<string> columns)
        {
            var copy = new Feature(shape, id) { Tag = Tag };
            foreach (var column in ColumnValues)
                if (columns == null || columns.Contains(column.Key)) copy.ColumnValues.Add(column.Key, column.Value);
            return copy;
        }

        /// <summary>The shape's WKT; callers extend a route line by editing this text.</summary>
        public override string ToString() => GetWellKnownText();
    }

    /// <summary>Conversions between the shapes above, WKT and NetTopologySuite geometries.</summary>
    internal static class Geo
    {
        /// <summary>Metres per degree along the equator of the WGS84 ellipsoid (a = 6378137 m).</summary>
        internal const double MetersPerDegree = Math.PI * 6378137 / 180;
        private const double EarthRadius = 6371008.8;
        private static readonly GeometryFactory Factory = new GeometryFactory();

        internal static string Coordinates(IEnumerable<Vertex> vertices) =>
            string.Join(",", vertices.Select(v => Number(v.X) + " " + Number(v.Y)));

        private static string Number(double value) => value.ToString("0.###############", CultureInfo.InvariantCulture);

        private static List<Vertex> Closed(IEnumerable<Vertex> vertices)
        {
            var list = vertices.ToList();
            if (list.Count > 0 && !list[0].Equals(list[list.Count - 1])) list.Add(list[0]);
            return list;
        }

        internal static string Ring(IEnumerable<Vertex> vertices) => "(" + Coordinates(Closed(vertices)) + ")";

        internal static string Rings(PolygonShape polygon) => string.Join(",", polygon.Rings.Select(r => Ring(r.Vertices)));

        internal static double GreatCircleMeters(double lon1, double lat1, double lon2, double lat2)
        {
            double toRad = Math.PI / 180;
            double dLat = (lat2 - lat1) * toRad, dLon = (lon2 - lon1) * toRad;
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                       Math.Cos(lat1 * toRad) * Math.Cos(lat2 * toRad) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * EarthRadius * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }

        /// <summary>A distance in metres is turned into degrees for shapes held in degrees.</summary>
        internal static MultipolygonShape Buffer(BaseShape shape, double meters, GeographyUnit shapeUnit)
        {
            double distance = shapeUnit == GeographyUnit.DecimalDegree ? meters / MetersPerDegree : meters;
            var result = FromNts(ToNts(shape).Buffer(distance));
            if (result is MultipolygonShape multi) return multi;
            var single = new MultipolygonShape();
            if (result is PolygonShape polygon && polygon.OuterRing.Vertices.Count > 0) single.Polygons.Add(polygon);
            return single;
        }

        internal static BaseShape Parse(string wellKnownText) => FromNts(new WKTReader().Read(wellKnownText));

        private static Coordinate[] Coords(IEnumerable<Vertex> vertices) => vertices.Select(v => new Coordinate(v.X, v.Y)).ToArray();

        private static LinearRing ToRing(IEnumerable<Vertex> vertices) => Factory.CreateLinearRing(Coords(Closed(vertices)));

        private static Polygon ToPolygon(PolygonShape polygon) =>
            Factory.CreatePolygon(ToRing(polygon.OuterRing.Vertices), polygon.InnerRings.Select(r => ToRing(r.Vertices)).ToArray());

        internal static Geometry ToNts(BaseShape shape)
        {
            switch (shape)
            {
                case PointShape point:
                    return Factory.CreatePoint(new Coordinate(point.X, point.Y));
                case LineShape line:
                    // A track of one vertex is still a line: its single point is doubled.
                    var coordinates = Coords(line.Vertices.Count == 1 ? new[] { line.Vertices[0], line.Vertices[0] } : line.Vertices);
                    return Factory.CreateLineString(coordinates);
                case RingShape ring:
                    return Factory.CreatePolygon(ToRing(ring.Vertices));
                case PolygonShape polygon:
                    return ToPolygon(polygon);
                case MultipolygonShape multi:
                    return Factory.CreateMultiPolygon(multi.Polygons.Select(ToPolygon).ToArray());
                case RectangleShape rectangle:
                    return ToNts(rectangle.ToRing());
            }
            throw new NotSupportedException(shape.GetType().Name);
        }

        private static IEnumerable<Vertex> Vertices(Geometry geometry) => geometry.Coordinates.Select(c => new Vertex(c.X, c.Y));

        private static PolygonShape FromPolygon(Polygon polygon)
        {
            var shape = new PolygonShape { OuterRing = new RingShape(Vertices(polygon.ExteriorRing)) };
            foreach (var hole in polygon.InteriorRings) shape.InnerRings.Add(new RingShape(Vertices(hole)));
            return shape;
        }

        internal static BaseShape FromNts(Geometry geometry)
        {
            switch (geometry)
            {
                case Point point:
                    return new PointShape(point.X, point.Y);
                case LineString line:
                    return new LineShape(Vertices(line));
                case Polygon polygon:
                    return FromPolygon(polygon);
                case MultiPolygon multi:
                    var shape = new MultipolygonShape();
                    foreach (Polygon polygon in multi.Geometries) shape.Polygons.Add(FromPolygon(polygon));
                    return shape;
            }
            throw new NotSupportedException(geometry.GeometryType);
        }
    }
}
