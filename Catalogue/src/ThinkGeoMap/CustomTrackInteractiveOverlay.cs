using System.Collections.ObjectModel;
using System.Linq;
using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.WpfDesktopEdition;

namespace Catalogue.ThinkGeoMap
{
    /// <summary>
    /// The map's track overlay while routes are drawn and edited. Vertices that the edit overlay
    /// adds, moves or removes on the route are applied to the track line too (the first line in
    /// TrackShapeLayer), so drawing goes on from the edited route.
    /// </summary>
    public class CustomTrackInteractiveOverlay : TrackInteractiveOverlay
    {
        private WpfMap __map;

        /// <summary>
        /// True while the route is edited on the map rather than drawn.
        /// </summary>
        public bool __isEditMode = false;

        /// <summary>
        /// The vertex the edit overlay last removed; a click replayed with no mouse button takes
        /// it out of the track line.
        /// </summary>
        public Vertex __removedVertex;

        public CustomTrackInteractiveOverlay(ref WpfMap map)
        {
            __map = map;
        }

        public override void MouseClick(InteractionArguments interactionArguments)
        {
            if (interactionArguments.MouseButton == MapMouseButton.None)
            {
                Collection<Vertex> vertices = TrackVertices();
                if (vertices != null)
                {
                    vertices.Remove(__removedVertex);
                    SetTrackVertices(vertices);
                }
                return;
            }
            base.MouseClick(interactionArguments);
        }

        /// <summary>
        /// The clicks that draw a new route only make the track, which becomes the route when it
        /// ends (TrackEnded); a clicked vertex is reported as added to the route (VertexAdded) only
        /// while the route is edited, as a route exists then.
        /// </summary>
        protected override void OnVertexAdded(VertexAddedTrackInteractiveOverlayEventArgs e)
        {
            if (__isEditMode) base.OnVertexAdded(e);
        }

        /// <summary>
        /// Puts the vertex into the segment of the track line it lies closest to.
        /// </summary>
        public void VertexInsert(Vertex vertex)
        {
            Collection<Vertex> vertices = TrackVertices();
            if (vertices == null || vertices.Count < 2) return;

            int index = Enumerable.Range(1, vertices.Count - 1)
                .OrderBy(i => Distance(vertices[i - 1], vertex) + Distance(vertex, vertices[i]) - Distance(vertices[i - 1], vertices[i]))
                .First();
            vertices.Insert(index, vertex);
            SetTrackVertices(vertices);
        }

        /// <summary>
        /// A dragged vertex: the track line takes the vertices of the line as edited.
        /// </summary>
        public void VertexMoved(LineShape beforeLine, LineShape afterLine)
        {
            if (TrackVertices() != null && afterLine != null)
                SetTrackVertices(afterLine.Vertices);
        }

        private Collection<Vertex> TrackVertices()
        {
            Feature track = TrackShapeLayer.InternalFeatures.FirstOrDefault(f => f.GetShape() is LineShape);
            return track == null ? null : ((LineShape)track.GetShape()).Vertices;
        }

        private void SetTrackVertices(Collection<Vertex> vertices)
        {
            for (int i = 0; i < TrackShapeLayer.InternalFeatures.Count; i++)
            {
                if (TrackShapeLayer.InternalFeatures[i].GetShape() is LineShape)
                {
                    TrackShapeLayer.InternalFeatures[i] = new Feature(new LineShape(vertices));
                    break;
                }
            }
            __map.Refresh(this);
        }

        private static double Distance(Vertex a, Vertex b)
        {
            return System.Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }
    }
}
