// A stand-in for the map engine (ThinkGeo.MapSuite.Core): keyed collections, layers, feature
// sources and queries, projections and zoom levels as Catalogue calls them. Written from the
// callers. In-memory layers hold and query their features; a shapefile layer only keeps its path,
// because the stand-in renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using ThinkGeo.MapSuite.WpfDesktopEdition;

namespace ThinkGeo.MapSuite.Core
{
    public enum ApplyUntilZoomLevel { Level03 = 3, Level04 = 4, Level05 = 5, Level07 = 7, Level08 = 8, Level09 = 9, Level20 = 20 }

    public enum DrawingQuality { Default, HighSpeed }

    public enum ReturningColumnsType { AllColumns }

    public enum TileType { MultipleTile, SingleTile }

    public enum WrappingMode { None, AutoWrap }

    /// <summary>
    /// Items in insertion order, each under a unique key. Adding a key twice throws; reading a
    /// missing key throws KeyNotFoundException; removing a missing key returns false.
    /// </summary>
    [Serializable]
    public class GeoCollection<T> : IEnumerable<T>
    {
        private readonly List<string> __keys = new List<string>();
        private readonly Dictionary<string, T> __items = new Dictionary<string, T>();
        [NonSerialized] internal Action<T> ItemAdded;

        public int Count => __keys.Count;

        /// <summary>A feature is keyed by its id; other items by a new unique key.</summary>
        public void Add(T item) => Add(item is Feature feature ? feature.Id : Guid.NewGuid().ToString(), item);

        public void Add(string key, T item)
        {
            __items.Add(key, item);
            __keys.Add(key);
            ItemAdded?.Invoke(item);
        }

        public bool Remove(string key) => __items.Remove(key) && __keys.Remove(key);

        public void Clear()
        {
            __items.Clear();
            __keys.Clear();
        }

        public T this[int index]
        {
            get => __items[__keys[index]];
            set => __items[__keys[index]] = value;
        }

        public T this[string key]
        {
            get => __items[key];
            set
            {
                if (!__items.ContainsKey(key)) __keys.Add(key);
                __items[key] = value;
            }
        }

        internal IEnumerable<string> Keys => __keys;

        public IEnumerator<T> GetEnumerator() => __keys.Select(k => __items[k]).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [Serializable]
    public abstract class Layer
    {
        public string Name { get; set; } = string.Empty;
        public bool IsVisible { get; set; } = true;
        public DrawingQuality DrawingQuality { get; set; }
        public WrappingMode WrappingMode { get; set; }
        public RectangleShape WrappingExtent { get; set; }
        internal bool IsOpen { get; private set; }

        public void Open() => IsOpen = true;

        public void Close() => IsOpen = false;
    }

    [Serializable]
    public abstract class FeatureSource
    {
        /// <summary>Converts the stored features (internal) to the map's units (external) when set.</summary>
        public Projection Projection { get; set; }
        public Collection<string> FeatureIdsToExclude { get; private set; } = new Collection<string>();

        internal abstract IEnumerable<Feature> GetStoredFeatures();
    }

    [Serializable]
    internal class InMemoryFeatureSource : FeatureSource
    {
        internal GeoCollection<Feature> InternalFeatures { get; } = new GeoCollection<Feature>();

        internal override IEnumerable<Feature> GetStoredFeatures() => InternalFeatures;
    }

    [Serializable]
    internal class ShapeFileFeatureSource : FeatureSource
    {
        internal ShapeFileFeatureSource(string shapePathFilename) { ShapePathFilename = shapePathFilename; }

        internal string ShapePathFilename { get; }

        /// <summary>The shapefile is drawn only; nothing queries it, so it is not read.</summary>
        internal override IEnumerable<Feature> GetStoredFeatures() => Enumerable.Empty<Feature>();
    }

    [Serializable]
    public abstract class FeatureLayer : Layer
    {
        protected FeatureLayer(FeatureSource featureSource)
        {
            FeatureSource = featureSource;
            QueryTools = new QueryTools(featureSource);
        }

        public FeatureSource FeatureSource { get; }
        public QueryTools QueryTools { get; }
        public ZoomLevelSet ZoomLevelSet { get; set; } = new ZoomLevelSet();
        public Collection<string> FeatureIdsToExclude => FeatureSource.FeatureIdsToExclude;
    }

    [Serializable]
    public class InMemoryFeatureLayer : FeatureLayer
    {
        public InMemoryFeatureLayer() : base(new InMemoryFeatureSource()) { }

        public GeoCollection<Feature> InternalFeatures => ((InMemoryFeatureSource)FeatureSource).InternalFeatures;

        public void Clear() => InternalFeatures.Clear();
    }

    [Serializable]
    public class ShapeFileFeatureLayer : FeatureLayer
    {
        public ShapeFileFeatureLayer(string shapePathFilename) : base(new ShapeFileFeatureSource(shapePathFilename)) { }

        /// <summary>A spatial index only speeds up drawing, and the stand-in draws nothing: no index is built.</summary>
        public static void BuildIndexFile(string shapePathFilename) { }
    }

    /// <summary>
    /// Spatial queries on a feature source. The target is in the map's units; stored features are
    /// converted by the source's projection, excluded ids are skipped, and each hit comes back as
    /// a copy in the map's units with the same id and tag and the asked-for columns.
    /// </summary>
    [Serializable]
    public class QueryTools
    {
        private readonly FeatureSource __source;

        internal QueryTools(FeatureSource source) { __source = source; }

        public Collection<Feature> GetFeaturesIntersecting(BaseShape targetShape, ReturningColumnsType returningColumnsType)
        {
            return GetFeaturesIntersecting(targetShape, (ICollection<string>)null);
        }

        public Collection<Feature> GetFeaturesIntersecting(BaseShape targetShape, IEnumerable<string> returningColumnNames)
        {
            return GetFeaturesIntersecting(targetShape, returningColumnNames.ToList());
        }

        private Collection<Feature> GetFeaturesIntersecting(BaseShape targetShape, ICollection<string> columns)
        {
            var target = Geo.ToNts(targetShape);
            var result = new Collection<Feature>();
            foreach (var feature in __source.GetStoredFeatures())
            {
                if (__source.FeatureIdsToExclude.Contains(feature.Id)) continue;
                var shape = feature.GetShape();
                if (shape == null) continue;
                if (__source.Projection != null) shape = __source.Projection.ConvertToExternalProjection(shape);
                if (target.Intersects(Geo.ToNts(shape))) result.Add(feature.WithShape(shape, feature.Id, columns));
            }
            return result;
        }
    }

    /// <summary>Converts between the stored (internal) and the map's (external) coordinates.</summary>
    [Serializable]
    public abstract class Projection
    {
        /// <summary>Nothing to prepare or release: the conversions are closed formulas.</summary>
        public void Open() { }

        public void Close() { }

        protected abstract Vertex ToExternal(Vertex vertex);

        protected abstract Vertex ToInternal(Vertex vertex);

        public Vertex ConvertToExternalProjection(double x, double y) => ToExternal(new Vertex(x, y));

        public Vertex ConvertToInternalProjection(double x, double y) => ToInternal(new Vertex(x, y));

        public BaseShape ConvertToExternalProjection(BaseShape baseShape) => Convert(baseShape, ToExternal);

        public BaseShape ConvertToInternalProjection(BaseShape baseShape) => Convert(baseShape, ToInternal);

        public Feature ConvertToExternalProjection(Feature feature) => feature.WithShape(Convert(feature.GetShape(), ToExternal), feature.Id, null);

        public Feature ConvertToInternalProjection(Feature feature) => feature.WithShape(Convert(feature.GetShape(), ToInternal), feature.Id, null);

        private static BaseShape Convert(BaseShape shape, Func<Vertex, Vertex> map)
        {
            if (shape == null) return null;
            var copy = shape.CloneShape();
            copy.MapVertices(map);
            return copy;
        }
    }

    /// <summary>
    /// Knows the two systems the code names: longitude/latitude in degrees ("+proj=longlat") and
    /// spherical Mercator in metres ("+proj=merc", sphere radius from "+a="). Latitudes are held
    /// inside ±85.0511°, where the Mercator square ends.
    /// </summary>
    [Serializable]
    public class Proj4Projection : Projection
    {
        private const double MaxLatitude = 85.0511287798066;

        public Proj4Projection() { }

        public Proj4Projection(string internalProjectionParameters, string externalProjectionParameters)
        {
            InternalProjectionParametersString = internalProjectionParameters;
            ExternalProjectionParametersString = externalProjectionParameters;
        }

        public string InternalProjectionParametersString { get; set; }
        public string ExternalProjectionParametersString { get; set; }

        public static string GetWgs84ParametersString() => "+proj=longlat +ellps=WGS84 +datum=WGS84 +no_defs";

        public static string GetSphericalMercatorParametersString() =>
            "+proj=merc +a=6378137 +b=6378137 +lat_ts=0.0 +lon_0=0.0 +x_0=0.0 +y_0=0 +k=1.0 +units=m +nadgrids=@null +no_defs";

        /// <summary>Web maps use the same spherical Mercator.</summary>
        public static string GetGoogleMapParametersString() => GetSphericalMercatorParametersString();

        protected override Vertex ToExternal(Vertex vertex) => FromDegrees(ExternalProjectionParametersString, ToDegrees(InternalProjectionParametersString, vertex));

        protected override Vertex ToInternal(Vertex vertex) => FromDegrees(InternalProjectionParametersString, ToDegrees(ExternalProjectionParametersString, vertex));

        private static double? MercatorRadius(string parameters)
        {
            if (parameters.Contains("+proj=longlat")) return null;
            if (!parameters.Contains("+proj=merc")) throw new NotSupportedException(parameters);
            var a = parameters.Split(' ').FirstOrDefault(p => p.StartsWith("+a="));
            return a == null ? 6378137 : double.Parse(a.Substring(3), CultureInfo.InvariantCulture);
        }

        private static Vertex ToDegrees(string parameters, Vertex vertex)
        {
            var r = MercatorRadius(parameters);
            if (r == null) return vertex;
            return new Vertex(vertex.X / r.Value * 180 / Math.PI, (2 * Math.Atan(Math.Exp(vertex.Y / r.Value)) - Math.PI / 2) * 180 / Math.PI);
        }

        private static Vertex FromDegrees(string parameters, Vertex vertex)
        {
            var r = MercatorRadius(parameters);
            if (r == null) return vertex;
            double latitude = Math.Max(-MaxLatitude, Math.Min(MaxLatitude, vertex.Y));
            return new Vertex(r.Value * vertex.X * Math.PI / 180, r.Value * Math.Log(Math.Tan(Math.PI / 4 + latitude * Math.PI / 360)));
        }
    }

    /// <summary>Styles for one map scale; they apply from this level up to ApplyUntilZoomLevel.</summary>
    [Serializable]
    public class ZoomLevel
    {
        public ZoomLevel(double scale) { Scale = scale; }

        internal double Scale { get; }
        public ApplyUntilZoomLevel ApplyUntilZoomLevel { get; set; }
        public AreaStyle DefaultAreaStyle { get; set; } = new AreaStyle();
        public LineStyle DefaultLineStyle { get; set; } = new LineStyle();
        public PointStyle DefaultPointStyle { get; set; } = new PointStyle();
        public TextStyle DefaultTextStyle { get; set; } = new TextStyle();
        public Collection<Style> CustomStyles { get; } = new Collection<Style>();
    }

    /// <summary>
    /// Twenty levels, each at half the scale of the one before, starting from the scale at which
    /// the whole spherical-Mercator world is 256 pixels wide at 96 dpi.
    /// </summary>
    [Serializable]
    public class ZoomLevelSet
    {
        private const double WorldScale = 2 * Math.PI * 6378137 / 256 * 96 / 0.0254;
        private readonly ZoomLevel[] __levels = Enumerable.Range(0, 20)
            .Select(i => new ZoomLevel(WorldScale / Math.Pow(2, i)) { ApplyUntilZoomLevel = (ApplyUntilZoomLevel)(i + 1) })
            .ToArray();

        public ZoomLevel ZoomLevel01 => __levels[0];
        public ZoomLevel ZoomLevel04 => __levels[3];
        public ZoomLevel ZoomLevel05 => __levels[4];
        public ZoomLevel ZoomLevel06 => __levels[5];
        public ZoomLevel ZoomLevel07 => __levels[6];
        public ZoomLevel ZoomLevel08 => __levels[7];
        public ZoomLevel ZoomLevel09 => __levels[8];
        public ZoomLevel ZoomLevel10 => __levels[9];
        public ZoomLevel ZoomLevel12 => __levels[11];
        public ZoomLevel ZoomLevel13 => __levels[12];

        /// <summary>When not empty, these replace the twenty levels.</summary>
        public Collection<ZoomLevel> CustomZoomLevels { get; } = new Collection<ZoomLevel>();

        public Collection<ZoomLevel> GetZoomLevels() =>
            new Collection<ZoomLevel>(CustomZoomLevels.Count > 0 ? CustomZoomLevels.ToList() : __levels.ToList());
    }

    /// <summary>Where drawn tiles would be cached; the stand-in draws none, so it only keeps the place.</summary>
    [Serializable]
    public class FileBitmapTileCache
    {
        public FileBitmapTileCache(string cacheDirectory, string cacheId)
        {
            CacheDirectory = cacheDirectory;
            CacheId = cacheId;
        }

        internal string CacheDirectory { get; }
        internal string CacheId { get; }
    }

    /// <summary>An overlay of layers, drawn in the order they were added.</summary>
    [Serializable]
    public class LayerOverlay : Overlay, IDisposable
    {
        public GeoCollection<Layer> Layers { get; } = new GeoCollection<Layer>();
        public FileBitmapTileCache TileCache { get; set; }

        public void Open()
        {
            foreach (var layer in Layers) layer.Open();
        }

        public void Close()
        {
            foreach (var layer in Layers) layer.Close();
        }

        /// <summary>Closes the layers; the overlay and its layers stay usable.</summary>
        public void Dispose() => Close();
    }
}
