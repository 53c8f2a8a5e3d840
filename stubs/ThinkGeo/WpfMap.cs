// A stand-in for the map engine's WPF control (ThinkGeo.MapSuite.WpfDesktopEdition): the map,
// its overlays, the track/edit/extent interactive overlays, the map tools and the event
// arguments as Catalogue calls them. Written from the callers. The map keeps its extent and
// scale, turns mouse input into map clicks, pans, wheel zooms, tracks lines, polygons and
// rectangles, and raises the events; it renders no map content (only a plain background).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ThinkGeo.MapSuite.Core;
using Keys = System.Windows.Forms.Keys;

namespace ThinkGeo.MapSuite.Core
{
    public enum MapLeftClickDragMode { Disabled }

    public enum MapMouseButton { None, Left, Middle, Right }

    public enum MapPanMode { Default }

    public enum TrackMode { None, Line, Polygon, Rectangle }
}

namespace ThinkGeo.MapSuite.WpfDesktopEdition
{
    [Serializable]
    public abstract class Overlay
    {
        /// <summary>Set by the map that shows the overlay (a delegate, so that the overlay types load without WPF).</summary>
        [NonSerialized] internal Action<Overlay> RefreshRequested;

        public string Name { get; set; } = string.Empty;
        public bool IsVisible { get; set; } = true;
        public DrawingQuality DrawingQuality { get; set; }
        public TileType TileType { get; set; }
        public WrappingMode WrappingMode { get; set; }
        public RectangleShape WrappingExtent { get; set; }

        public void Refresh() => RefreshRequested?.Invoke(this);
    }

    public class InteractionArguments
    {
        public MapMouseButton MouseButton { get; set; }
        public double WorldX { get; set; }
        public double WorldY { get; set; }
    }

    /// <summary>
    /// Draws a new shape from the user's clicks: Line and Polygon add a vertex per left click and
    /// end on a double click once they have two vertices; Rectangle follows a left drag. The shape
    /// being drawn is kept in TrackShapeLayer, and stays there when the track ends.
    /// </summary>
    public class TrackInteractiveOverlay : Overlay
    {
        private const string TrackingKey = "InTrackingFeature";

        public TrackMode TrackMode { get; set; }
        public InMemoryFeatureLayer TrackShapeLayer { get; } = new InMemoryFeatureLayer();
        private Vertex? __lastClicked;

        public event EventHandler<VertexAddedTrackInteractiveOverlayEventArgs> VertexAdded;
        public event EventHandler<TrackEndedTrackInteractiveOverlayEventArgs> TrackEnded;

        public virtual void MouseClick(InteractionArguments interactionArguments)
        {
            if (interactionArguments.MouseButton != MapMouseButton.Left || (TrackMode != TrackMode.Line && TrackMode != TrackMode.Polygon))
                return;
            var vertex = new Vertex(interactionArguments.WorldX, interactionArguments.WorldY);
            var tracking = TrackingVertices();
            // The clicks of a double click land on the same spot: the vertex is taken once, also
            // when a VertexAdded handler has cleared the track in between.
            if (vertex.Equals(__lastClicked)) return;
            __lastClicked = vertex;
            tracking.Add(vertex);
            TrackShapeLayer.InternalFeatures[TrackingKey] = new Feature(TrackingShape(tracking));
            OnVertexAdded(new VertexAddedTrackInteractiveOverlayEventArgs { AddedVertex = vertex });
        }

        /// <summary>Raises VertexAdded for a clicked vertex; a derived overlay may hold it back.</summary>
        protected virtual void OnVertexAdded(VertexAddedTrackInteractiveOverlayEventArgs e) => VertexAdded?.Invoke(this, e);

        internal void MouseDoubleClick(InteractionArguments interactionArguments)
        {
            var tracking = TrackingVertices();
            if (tracking.Count > 1 && (TrackMode == TrackMode.Line || TrackMode == TrackMode.Polygon)) EndTrack(TrackingShape(tracking));
        }

        internal void RectangleDragged(Vertex from, Vertex to)
        {
            var rectangle = new RectangleShape(Math.Min(from.X, to.X), Math.Max(from.Y, to.Y), Math.Max(from.X, to.X), Math.Min(from.Y, to.Y));
            EndTrack(new PolygonShape { OuterRing = rectangle.ToRing() });
        }

        /// <summary>The vertices of the shape being drawn, as the layer holds it now.</summary>
        private List<Vertex> TrackingVertices()
        {
            if (!TrackShapeLayer.InternalFeatures.Keys.Contains(TrackingKey)) return new List<Vertex>();
            var shape = TrackShapeLayer.InternalFeatures[TrackingKey].GetShape();
            return (shape is PolygonShape polygon ? polygon.OuterRing.Vertices : ((LineShape)shape).Vertices).ToList();
        }

        private BaseShape TrackingShape(List<Vertex> tracking) =>
            TrackMode == TrackMode.Polygon && tracking.Count > 2 ? new PolygonShape { OuterRing = new RingShape(tracking) } : (BaseShape)new LineShape(tracking);

        private void EndTrack(BaseShape shape)
        {
            TrackShapeLayer.InternalFeatures.Remove(TrackingKey);
            TrackShapeLayer.InternalFeatures.Add(new Feature(shape));
            TrackEnded?.Invoke(this, new TrackEndedTrackInteractiveOverlayEventArgs { TrackShape = shape });
        }
    }

    /// <summary>
    /// Holds the shapes being edited and the edit switches. A double click on the map is reported
    /// through MapMouseDoubleClick; the stand-in shows no control points, so vertices are not
    /// dragged, added or removed by hand here.
    /// </summary>
    public class EditInteractiveOverlay : Overlay
    {
        public InMemoryFeatureLayer EditShapesLayer { get; } = new InMemoryFeatureLayer();
        public bool CanAddVertex { get; set; }
        public bool CanDrag { get; set; }
        public bool CanReshape { get; set; }
        public bool CanResize { get; set; }
        public bool CanRotate { get; set; }
        public bool IsEmpty => EditShapesLayer.InternalFeatures.Count == 0;

        public event EventHandler<FeatureEditedEditInteractiveOverlayEventArgs> FeatureEdited;
        public event EventHandler<MapMouseDoubleClickInteractiveOverlayEventArgs> MapMouseDoubleClick;
        public event EventHandler<VertexAddedEditInteractiveOverlayEventArgs> VertexAdded;
        public event EventHandler<VertexMovingEditInteractiveOverlayEventArgs> VertexMoving;
        public event EventHandler<VertexRemovedEditInteractiveOverlayEventArgs> VertexRemoved;

        /// <summary>Control points are the handles drawn on the edited shapes; the stand-in draws none.</summary>
        public void CalculateAllControlPoints() { }

        internal void MouseDoubleClick(InteractionArguments interactionArguments)
        {
            MapMouseDoubleClick?.Invoke(this, new MapMouseDoubleClickInteractiveOverlayEventArgs { InteractionArguments = interactionArguments });
        }
    }

    public class ExtentInteractiveOverlay : Overlay
    {
        public Keys LeftClickDragKey { get; set; }
        public MapLeftClickDragMode LeftClickDragMode { get; set; }
        public MapPanMode PanMode { get; set; }
    }

    public class LogoMapTool
    {
        public bool IsEnabled { get; set; } = true;
    }

    public class PanZoomBarMapTool
    {
        public event EventHandler<GlobeButtonClickPanZoomBarMapToolEventArgs> GlobeButtonClick;

        /// <summary>Handlers may change NewExtent; the map then shows it.</summary>
        internal RectangleShape OnGlobeButtonClick(RectangleShape extent)
        {
            var args = new GlobeButtonClickPanZoomBarMapToolEventArgs { NewExtent = extent };
            GlobeButtonClick?.Invoke(this, args);
            return args.NewExtent;
        }
    }

    public class MapTools
    {
        public LogoMapTool Logo { get; } = new LogoMapTool();
        public PanZoomBarMapTool PanZoomBar { get; } = new PanZoomBarMapTool();
    }

    /// <summary>
    /// The map control. Its view is a centre and a scale; the extent follows from the control's
    /// size at 96 dpi. A left drag pans (or draws the rectangle in Rectangle track mode), the wheel
    /// zooms by two, and the "Globe" button asks the pan-zoom bar for the full-world extent.
    /// </summary>
    public class WpfMap : UserControl
    {
        private const double Dpi = 96, InchesPerMeter = 39.3701, InchesPerDegree = Geo.MetersPerDegree * InchesPerMeter;
        private double __centerX, __centerY, __scale = 1;
        private TrackInteractiveOverlay __trackOverlay;
        private Point? __downAt;
        private Vertex __downWorld;

        public WpfMap()
        {
            Overlays.ItemAdded = overlay => overlay.RefreshRequested = Refresh;
            TrackOverlay = new TrackInteractiveOverlay();
            EditOverlay.RefreshRequested = Refresh;
            Background = Brushes.AliceBlue;
            var globe = new Button { Content = "Globe", HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(4) };
            globe.Click += (s, e) => CurrentExtent = MapTools.PanZoomBar.OnGlobeButtonClick(CurrentExtent);
            Content = new Grid { Children = { globe } };
        }

        public GeographyUnit MapUnit { get; set; } = GeographyUnit.DecimalDegree;
        public GeoCollection<Overlay> Overlays { get; } = new GeoCollection<Overlay>();
        public EditInteractiveOverlay EditOverlay { get; } = new EditInteractiveOverlay();
        public ExtentInteractiveOverlay ExtentOverlay { get; } = new ExtentInteractiveOverlay();
        public MapTools MapTools { get; } = new MapTools();
        public ZoomLevelSet ZoomLevelSet { get; set; } = new ZoomLevelSet();

        public TrackInteractiveOverlay TrackOverlay
        {
            get => __trackOverlay;
            set
            {
                __trackOverlay = value;
                __trackOverlay.RefreshRequested = Refresh;
            }
        }

        public event EventHandler<MapClickWpfMapEventArgs> MapClick;
        public event EventHandler<CurrentExtentChangedWpfMapEventArgs> CurrentExtentChanged;

        public double CurrentScale
        {
            get => __scale;
            set => SetView(__centerX, __centerY, value);
        }

        public RectangleShape CurrentExtent
        {
            get
            {
                double halfWidth = ViewWidth * Resolution / 2, halfHeight = ViewHeight * Resolution / 2;
                return new RectangleShape(__centerX - halfWidth, __centerY + halfHeight, __centerX + halfWidth, __centerY - halfHeight);
            }
            set
            {
                // The whole rectangle is shown: the scale follows the side that needs more room.
                double resolution = Math.Max(value.Width / ViewWidth, value.Height / ViewHeight);
                var center = value.GetCenterPoint();
                SetView(center.X, center.Y, resolution * Dpi * InchesPerUnit);
            }
        }

        public void CenterAt(PointShape centerPoint) => SetView(centerPoint.X, centerPoint.Y, __scale);

        public void ZoomTo(PointShape centerPoint, double scale) => SetView(centerPoint.X, centerPoint.Y, scale);

        /// <summary>Nothing is drawn but the background, so a refresh only repaints the control.</summary>
        public void Refresh(Overlay overlay) => InvalidateVisual();

        public void Refresh(IEnumerable<Overlay> overlays) => InvalidateVisual();

        public PointShape ToWorldCoordinate(Point screenPoint)
        {
            var extent = CurrentExtent;
            return new PointShape(extent.UpperLeftPoint.X + screenPoint.X * Resolution, extent.UpperLeftPoint.Y - screenPoint.Y * Resolution);
        }

        private double InchesPerUnit => MapUnit == GeographyUnit.Meter ? InchesPerMeter : InchesPerDegree;
        /// <summary>Map units per pixel.</summary>
        private double Resolution => __scale / (Dpi * InchesPerUnit);
        private double ViewWidth => ActualWidth > 0 ? ActualWidth : 800;
        private double ViewHeight => ActualHeight > 0 ? ActualHeight : 600;

        private void SetView(double centerX, double centerY, double scale)
        {
            __centerX = centerX;
            __centerY = centerY;
            __scale = scale;
            CurrentExtentChanged?.Invoke(this, new CurrentExtentChangedWpfMapEventArgs());
            InvalidateVisual();
        }

        private InteractionArguments Arguments(MouseEventArgs e, MapMouseButton button)
        {
            var world = ToWorldCoordinate(e.GetPosition(this));
            return new InteractionArguments { MouseButton = button, WorldX = world.X, WorldY = world.Y };
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            __downAt = e.GetPosition(this);
            __downWorld = new Vertex(ToWorldCoordinate(__downAt.Value));
            CaptureMouse();
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (__downAt == null) return;
            ReleaseMouseCapture();
            var at = e.GetPosition(this);
            bool dragged = Math.Abs(at.X - __downAt.Value.X) > 3 || Math.Abs(at.Y - __downAt.Value.Y) > 3;
            __downAt = null;
            var button = e.ChangedButton == MouseButton.Left ? MapMouseButton.Left
                : e.ChangedButton == MouseButton.Middle ? MapMouseButton.Middle
                : e.ChangedButton == MouseButton.Right ? MapMouseButton.Right : MapMouseButton.None;
            var args = Arguments(e, button);
            if (button == MapMouseButton.Left && TrackOverlay.TrackMode == TrackMode.Rectangle)
            {
                if (dragged) TrackOverlay.RectangleDragged(__downWorld, new Vertex(args.WorldX, args.WorldY));
            }
            else if (button == MapMouseButton.Left && dragged)
            {
                // A left drag pans: the point grabbed stays under the mouse.
                SetView(__centerX - (args.WorldX - __downWorld.X), __centerY - (args.WorldY - __downWorld.Y), __scale);
            }
            else if (!dragged)
            {
                MapClick?.Invoke(this, new MapClickWpfMapEventArgs { MouseButton = button, WorldLocation = new PointShape(args.WorldX, args.WorldY) });
                TrackOverlay.MouseClick(args);
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (e.ChangedButton != MouseButton.Left) return;
            EditOverlay.MouseDoubleClick(Arguments(e, MapMouseButton.Left));
            TrackOverlay.MouseDoubleClick(Arguments(e, MapMouseButton.Left));
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            // The point under the mouse stays in place while the scale halves or doubles.
            var at = ToWorldCoordinate(e.GetPosition(this));
            double factor = e.Delta > 0 ? 0.5 : 2;
            SetView(at.X + (__centerX - at.X) * factor, at.Y + (__centerY - at.Y) * factor, __scale * factor);
        }
    }

    public class CurrentExtentChangedWpfMapEventArgs : EventArgs { }

    public class MapClickWpfMapEventArgs : EventArgs
    {
        public MapMouseButton MouseButton { get; set; }
        public PointShape WorldLocation { get; set; }
    }

    public class GlobeButtonClickPanZoomBarMapToolEventArgs : EventArgs
    {
        public RectangleShape NewExtent { get; set; }
    }

    public class MapMouseDoubleClickInteractiveOverlayEventArgs : EventArgs
    {
        public InteractionArguments InteractionArguments { get; set; }
    }

    public class TrackEndedTrackInteractiveOverlayEventArgs : EventArgs
    {
        public BaseShape TrackShape { get; set; }
    }

    public class VertexAddedTrackInteractiveOverlayEventArgs : EventArgs
    {
        public Vertex AddedVertex { get; set; }
    }

    public class FeatureEditedEditInteractiveOverlayEventArgs : EventArgs
    {
        public Feature EditedFeature { get; set; }
    }

    public class VertexAddedEditInteractiveOverlayEventArgs : EventArgs
    {
        public Vertex AddedVertex { get; set; }
        public Feature AffectedVertexFeature { get; set; }
    }

    public class VertexMovingEditInteractiveOverlayEventArgs : EventArgs
    {
        public Vertex MovingVertex { get; set; }
    }

    public class VertexRemovedEditInteractiveOverlayEventArgs : EventArgs
    {
        public Feature AffectedVertexFeature { get; set; }
        public Vertex RemovedVertex { get; set; }
    }
}
