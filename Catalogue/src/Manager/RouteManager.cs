/*
 * Keeps one ship route on a WPF map in spherical Mercator and shows it as three copies, one world
 * width apart, so the line stays visible and editable across the date line. A master line is built
 * from degree input in SetRoute or from a drawn or edited copy in RouteCopy. CalculateRoutPath
 * then places the three copies around the current view, AddRouteFeature puts them in the edit
 * layer under the keys Route1, Route2 and Route3, ApplyXTD draws cross-track buffers in the track
 * layer, and BuildRouteNoFeature adds numbered vertex points. AddRouteFeature empties the track
 * layer and ClearRouteOverlay empties both layers, so the public methods run these steps in that
 * order and refresh the map last. The same route also becomes a table of positions, legs, courses
 * and nautical-mile distances, and a set of buffered search shapes for finding intersecting
 * features in another layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ThinkGeo.MapSuite.WpfDesktopEdition;
using ThinkGeo.MapSuite.Core;
using System.Windows.Forms;
using Catalogue.Repository;
using System.Collections.ObjectModel;

namespace Catalogue.Manager
{
    public class RouteManager
    {
        WpfMap __baseMap = null;
        SettingInfo __settingInfo = null;
        /// <summary>
        /// Master route line in Mercator metres; the three display copies are derived from it by
        /// whole-world shifts. Null means there is no route, which CanEdit, GetWellKnownText and
        /// RoutePathChange test.
        /// </summary>
        Feature __routeOrgFeature = null;
        bool __isShowRouteNo = false;
        RectangleShape __previousExtent;

        /// <summary>
        /// Converts between WGS84 degrees (internal) and spherical Mercator metres (external).
        /// ConvertToExternalProjection(180, 0) gives the Mercator X of longitude 180, which is half
        /// a world width, so center.X * 2 used throughout is one full world width of about
        /// 40,075,017 m.
        /// </summary>
        Proj4Projection __proj4Projection = new Proj4Projection(Proj4Projection.GetWgs84ParametersString(), Proj4Projection.GetSphericalMercatorParametersString());

        public Proj4Projection Proj4Projection { get { return __proj4Projection; } }

        /// <summary>
        /// Metres in one nautical mile; ApplyXTD and BuildSearchFeature multiply the XTD setting by
        /// it.
        /// </summary>
        public double __nauticalMile = 1852;

        /// <summary>
        /// The three display copies; their NAME values Route1, Route2 and Route3 match the keys
        /// they get in the edit layer.
        /// </summary>
        Feature __routeFeature = new Feature();
        Feature __routeDummyFeature = new Feature();
        Feature __routeDummyFeature2 = new Feature();

        public EditMode RouteEditMode { get; set; }

        public Feature RouteOriginalFeature { get { return __routeOrgFeature; } set { __routeOrgFeature = value; } }

        public Feature RouteFeature
        {
            get
            {
                // Each read replaces all column values with NAME and OFFSET, so columns set
                // elsewhere on this feature do not survive a read; the two dummy getters below
                // behave the same, and AddRouteFeature reads through all three.
                __routeFeature.ColumnValues.Clear();
                __routeFeature.ColumnValues.Add("NAME", "Route1");
                __routeFeature.ColumnValues.Add("OFFSET", "0");
                return __routeFeature;
            }
            set { __routeFeature = value; }
        }
        public Feature RouteDummyFeature
        {
            get
            {
                __routeDummyFeature.ColumnValues.Clear();
                __routeDummyFeature.ColumnValues.Add("NAME", "Route2");
                __routeDummyFeature.ColumnValues.Add("OFFSET", "0");
                return __routeDummyFeature;
            }
            set { __routeDummyFeature = value; }
        }
        public Feature RouteDummyFeature2
        {
            get
            {
                __routeDummyFeature2.ColumnValues.Clear();
                __routeDummyFeature2.ColumnValues.Add("NAME", "Route3");
                __routeDummyFeature2.ColumnValues.Add("OFFSET", "0");
                return __routeDummyFeature2;
            }
            set { __routeDummyFeature2 = value; }
        }

        /// <summary>
        /// True once a master route exists, whether it was set, drawn or edited.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                if (__routeOrgFeature == null) { return false; }
                return true;
            }
        }

        string __editedRouteName = "";
        public string EditedRouteName { get { return __editedRouteName; } set { __editedRouteName = value; } }

        public bool IsShowRouteNo { get { return __isShowRouteNo; } set { __isShowRouteNo = value; } }

        public RouteManager(ref WpfMap baseMap, ref SettingInfo settingInfo)
        {
            __baseMap = baseMap;
            __settingInfo = settingInfo;
        }

        /// <summary>
        /// Takes a line in degrees, turns it into the master route in Mercator, and rebuilds the
        /// edit layer from scratch.
        /// </summary>
        public void SetRoute(string wellKnownText, bool IsRefresh = false)
        {
            //add by 2013.0326 route centerline globe
            __proj4Projection.Open();
            // Mercator X of longitude 180, half a world width.
            Vertex center = __proj4Projection.ConvertToExternalProjection(180, 0);

            LineShape originalLine = new LineShape();
            LineShape targetLine = new LineShape(wellKnownText);
            int dCount = 0;
            // Longitudes beyond ±180 stay continuous: the whole multiple of 180 is removed before
            // projecting and added back as half-widths, and (int) truncates toward zero. For X =
            // 200, dCount = 1, so 20 is projected and center.X added, giving the Mercator X of 200
            // degrees instead of -160; for X = -200, -20 is projected and center.X subtracted.
            foreach (Vertex tempVertex in targetLine.Vertices)
            {
                dCount = (int)(tempVertex.X / 180);
                Vertex newVertex = __proj4Projection.ConvertToExternalProjection(tempVertex.X - (180 * dCount), tempVertex.Y);
                newVertex.X += (center.X * dCount);
                originalLine.Vertices.Add(newVertex);
            }

            RouteOriginalFeature = new Feature(originalLine);

            __proj4Projection.Close();
            //add by 2013.0326 route centerline globe

            ClearRouteOverlay(false);
            // The three copies are seeded from the master; the edit layer was emptied just before,
            // so the Route keys can be added again.
            BuilderRouteFeature(__routeOrgFeature.GetWellKnownText());
            AddRouteFeature();
            BuildRouteNoFeature(__baseMap.EditOverlay.EditShapesLayer);
            RefreshLayer(IsRefresh);
        }

        /// <summary>
        /// Drops the master and all three copies and stops any tracking; afterwards CanEdit is
        /// false and GetWellKnownText returns an empty string.
        /// </summary>
        public void ClearRoute(bool IsRefresh = false)
        {
            __routeOrgFeature = null;
            __routeFeature = null;
            __routeDummyFeature = null;
            __routeDummyFeature2 = null;

            __baseMap.TrackOverlay.TrackMode = TrackMode.None;
            ClearRouteOverlay(IsRefresh);
        }

        /// <summary>
        /// Empties the track layer, which holds the buffers, and the edit layer, which holds the
        /// route copies and number points, opening and closing each around the clear.
        /// </summary>
        public void ClearRouteOverlay(bool IsRefresh = false)
        {
            __baseMap.TrackOverlay.TrackShapeLayer.Open();
            __baseMap.TrackOverlay.TrackShapeLayer.Clear();
            __baseMap.TrackOverlay.TrackShapeLayer.Close();

            __baseMap.EditOverlay.EditShapesLayer.Open();
            __baseMap.EditOverlay.EditShapesLayer.Clear();
            __baseMap.EditOverlay.EditShapesLayer.Close();

            RefreshLayer(IsRefresh);
        }

        /// <summary>
        /// Removes only the track layer's shapes and refreshes the track overlay every time, with
        /// no flag.
        /// </summary>
        public void EndAreaMode()
        {
            __baseMap.TrackOverlay.TrackShapeLayer.Open();
            __baseMap.TrackOverlay.TrackShapeLayer.Clear();
            __baseMap.TrackOverlay.TrackShapeLayer.Close();

            __baseMap.Refresh(__baseMap.TrackOverlay);
        }

        /// <summary>
        /// Appends a point to whichever displayed copy ends nearest to it, then rebuilds the other
        /// two copies from that one. Route1, Route2 and Route3 must all be in the edit layer.
        /// </summary>
        public void AddVertex(string wellKnownText, bool IsRefresh = false)
        {
            Feature orgFeature = __baseMap.EditOverlay.EditShapesLayer.InternalFeatures["Route1"];
            Feature dummy1Feature = __baseMap.EditOverlay.EditShapesLayer.InternalFeatures["Route2"];
            Feature dummy2Feature = __baseMap.EditOverlay.EditShapesLayer.InternalFeatures["Route3"];

            PointShape orgEndPoint = new PointShape(((LineShape)orgFeature.GetShape()).Vertices.Last());
            PointShape dummy1EndPoint = new PointShape(((LineShape)dummy1Feature.GetShape()).Vertices.Last());
            PointShape dummy2EndPoint = new PointShape(((LineShape)dummy2Feature.GetShape()).Vertices.Last());

            PointShape newPoint = new PointShape(wellKnownText);

            // Distances are between Mercator coordinates treated as metres; only their order
            // matters here.
            double dOrgDistance = newPoint.GetDistanceTo(orgEndPoint, GeographyUnit.Meter, DistanceUnit.Meter);
            double dDummyDistance1 = newPoint.GetDistanceTo(dummy1EndPoint, GeographyUnit.Meter, DistanceUnit.Meter);
            double dDummyDistance2 = newPoint.GetDistanceTo(dummy2EndPoint, GeographyUnit.Meter, DistanceUnit.Meter);

            Feature newFeature = null;

            // Ties go to Route1 first, then Route2, then Route3.
            if (dOrgDistance <= dDummyDistance1 && dOrgDistance <= dDummyDistance2)
            {
                // The text splice drops every ')' from the chosen feature's string and turns
                // "POINT(x y)" into ",x y)", so when that string is line text the point becomes
                // its new last vertex.
                newFeature = new Feature(orgFeature.ToString().Replace(")", "") + wellKnownText.ToString().Replace("POINT(", ","));
                newFeature.ColumnValues.Add("NAME", "Route1");
            }
            else if (dDummyDistance1 <= dOrgDistance && dDummyDistance1 <= dDummyDistance2)
            {
                newFeature = new Feature(dummy1Feature.ToString().Replace(")", "") + wellKnownText.ToString().Replace("POINT(", ","));
                newFeature.ColumnValues.Add("NAME", "Route2");
            }            
            else
            {
                newFeature = new Feature(dummy2Feature.ToString().Replace(")", "") + wellKnownText.ToString().Replace("POINT(", ","));
                newFeature.ColumnValues.Add("NAME", "Route3");
            }

            // RouteCopy reads NAME to learn which copy was extended, then regenerates the master
            // and the other two copies from it.
            RouteCopy(newFeature);

            ClearRouteOverlay(false);
            AddRouteFeature();
            BuildRouteNoFeature(__baseMap.EditOverlay.EditShapesLayer);
            RefreshLayer(IsRefresh);
        }

        /// <summary>
        /// Turns vertex adding and dragging on the edit overlay on or off; control points are
        /// recalculated so the handles match the new setting.
        /// </summary>
        public void CanReshape(bool IsReshape, bool IsRefresh = false)
        {
            __baseMap.EditOverlay.CanAddVertex = IsReshape;
            __baseMap.EditOverlay.CanReshape = IsReshape;
            __baseMap.EditOverlay.CalculateAllControlPoints();
            RefreshLayer(IsRefresh);
        }

        /// <summary>
        /// Refreshes the edit and track overlays together only when asked; methods that chain
        /// several steps pass false until the last one.
        /// </summary>
        public void RefreshLayer(bool IsRefresh = false)
        {
            if (IsRefresh) { __baseMap.Refresh(new Overlay[2] { __baseMap.EditOverlay, __baseMap.TrackOverlay }); }
        }

        /// <summary>
        /// Rebuilds the master and the three copies from the one copy the user changed, picked by
        /// its NAME value; any other NAME leaves everything unchanged. W below stands for one world
        /// width, center.X * 2.
        /// </summary>
        private void RouteCopy(Feature editedFeature)
        {
            //add by 2013.0326 route centerline globe
            __proj4Projection.Open();
            Vertex center = __proj4Projection.ConvertToExternalProjection(180, 0);
            __proj4Projection.Close();
            //add by 2013.0326 route centerline globe

            if (editedFeature.ColumnValues["NAME"].Equals("Route1"))
            {
                // Route1 was edited: it is kept as given, Route2 becomes it shifted one world
                // west, and the master is the edited line shifted back by dOffset worlds.
                LineBaseShape lineBaseShape = new LineShape(editedFeature.GetWellKnownText());
                __routeFeature = new Feature(lineBaseShape);

                LineShape line = __routeFeature.GetShape() as LineShape;
                line.TranslateByOffset(center.X * -2, 0);

                __routeDummyFeature = new Feature(line.GetWellKnownText());

                // dOffset is how many worlds the view's left edge lies from zero, rounded to the
                // nearest. With an upper-left X of -45,000,000 the ratio is about -1.12, so
                // dOffset = -1 and the master is the edited line shifted one world east.
                int dOffset = (int)Math.Round(__baseMap.CurrentExtent.UpperLeftPoint.X / (center.X * 2), 0);

                LineShape originline = new Feature(editedFeature.GetWellKnownText()).GetShape() as LineShape;
                originline.TranslateByOffset(center.X * 2 * -dOffset, 0);

                __routeOrgFeature = new Feature(originline.GetWellKnownText());
                // Route3 gets the -dOffset and then the dOffset + 1 shift, which net to one world
                // east of the edited line.
                dOffset++;
                LineShape line2 = new Feature(originline.GetWellKnownText()).GetShape() as LineShape;
                line2.TranslateByOffset(center.X * 2 * dOffset, 0);
                __routeDummyFeature2 = new Feature(line2.GetWellKnownText());
            }
            else if (editedFeature.ColumnValues["NAME"].Equals("Route2"))
            {
                // Route2 was edited: Route1 is it shifted one world east, and the master is it
                // shifted back by dOffset worlds.
                LineBaseShape lineBaseShape = new LineShape(editedFeature.GetWellKnownText());
                __routeDummyFeature = new Feature(lineBaseShape);

                LineShape line = new Feature(editedFeature.GetWellKnownText()).GetShape() as LineShape;
                line.TranslateByOffset(center.X * 2, 0);
                __routeFeature = new Feature(line.GetWellKnownText());

                int dOffset = (int)Math.Round(__baseMap.CurrentExtent.UpperLeftPoint.X / (center.X * 2), 0);

                LineShape originline = new Feature(editedFeature.GetWellKnownText()).GetShape() as LineShape;
                originline.TranslateByOffset(center.X * 2 * -dOffset, 0);
                __routeOrgFeature = new Feature(originline.GetWellKnownText());
                // Route3 gets -dOffset and then dOffset - 1, netting one world west of the edited
                // Route2 and two worlds west of Route1.
                dOffset--;
                LineShape line2 = new Feature(originline.GetWellKnownText()).GetShape() as LineShape;
                line2.TranslateByOffset(center.X * 2 * dOffset, 0);
                __routeDummyFeature2 = new Feature(line2.GetWellKnownText());
            }
            else if (editedFeature.ColumnValues["NAME"].Equals("Route3"))
            {
                // Route3 was edited: Route1 is it shifted one world west, and the master is it
                // shifted back by dOffset worlds.
                LineBaseShape lineBaseShape = new LineShape(editedFeature.GetWellKnownText());
                __routeDummyFeature2 = new Feature(lineBaseShape);

                LineShape line = new Feature(editedFeature.GetWellKnownText()).GetShape() as LineShape;
                line.TranslateByOffset(center.X * -2, 0);
                __routeFeature = new Feature(line.GetWellKnownText());

                int dOffset = (int)Math.Round(__baseMap.CurrentExtent.UpperLeftPoint.X / (center.X * 2), 0);

                LineShape originline = new Feature(editedFeature.GetWellKnownText()).GetShape() as LineShape;
                originline.TranslateByOffset(center.X * 2 * -dOffset, 0);
                __routeOrgFeature = new Feature(originline.GetWellKnownText());
                // Route2 gets -dOffset and then dOffset + 1, netting one world east of the edited
                // Route3.
                dOffset++;
                LineShape line2 = new Feature(originline.GetWellKnownText()).GetShape() as LineShape;
                line2.TranslateByOffset(center.X * 2 * dOffset, 0);
                __routeDummyFeature = new Feature(line2.GetWellKnownText());
            }
        }

        /// <summary>
        /// Finds how many whole worlds to shift the master so its centre lies nearest the view
        /// centre, trying every shift from -10 to 10. Needs a non-null master.
        /// </summary>
        private int GetNearstOffset(RectangleShape currentExtent)
        {
            #region add by 2013.0326 route centerline globe
            __proj4Projection.Open();
            Vertex center = __proj4Projection.ConvertToExternalProjection(180, 0);
            __proj4Projection.Close();
            #endregion

            Dictionary<int, double> score = new Dictionary<int, double>();

            int nOffset = 0;
            double currentMinX = currentExtent.GetCenterPoint().X;

            # region change by 2013.0326 route centerline globe
            for (int count = -10; count < 11; count++)
            {
                PointShape orgRoutePoint = __routeOrgFeature.GetShape().GetCenterPoint();
                orgRoutePoint.TranslateByOffset(center.X * 2 * count, 0);
                Vertex orgVertex = new Vertex(currentExtent.GetCenterPoint());
                Vertex targetVertex = new Vertex(orgRoutePoint);
                List<Vertex> lines = new List<Vertex>() { orgVertex, targetVertex };
                // Straight-line length in metres scaled to nautical miles; only the comparison
                // between shifts uses it, so the unit does not change which shift wins.
                double score2 = (new LineShape(lines)).GetLength(GeographyUnit.Meter, DistanceUnit.Meter)/1000*100/1.852/100;

                score.Add(count, score2);
            }
            #endregion

            double min = score.Min(m => m.Value);
            // On equal scores the first matching entry is taken.
            nOffset = score.Where(w => w.Value.Equals(min)).FirstOrDefault().Key;

            # region add by 2013.0326 route centerline globe
            // When the master's centre lies west of zero the chosen shift is lowered by one.
            if (__routeOrgFeature.GetShape().GetCenterPoint().X < 0)
            {
                nOffset--;
            }
            #endregion

            return nOffset;
        }

        /// <summary>
        /// Replaces the three copies with the master shifted by the chosen offset, by one world
        /// less and by one world more, so Route2 lies one world west of Route1 and Route3 one world
        /// east. The master itself is not moved, and it must not be null.
        /// </summary>
        private void CalculateRoutPath(RectangleShape currentExtent)
        {
            __proj4Projection.Open();
            Vertex center = __proj4Projection.ConvertToExternalProjection(180, 0);
            
            __routeFeature = new Feature();
            __routeDummyFeature = new Feature();
            __routeDummyFeature2 = new Feature();

            int nOffset = 0;

            currentExtent.Intersects(__routeOrgFeature);
            nOffset = GetNearstOffset(currentExtent);

            LineShape line = new LineShape(__routeOrgFeature.GetShape().GetWellKnownText());
            line.TranslateByOffset(center.X * 2 * nOffset, 0);
            __routeFeature = new Feature(line);

            LineShape line2 = new LineShape(__routeOrgFeature.GetShape().GetWellKnownText());
            line2.TranslateByOffset(center.X * 2 * (nOffset - 1), 0);
            __routeDummyFeature = new Feature(line2);

            LineShape line3 = new LineShape(__routeOrgFeature.GetShape().GetWellKnownText());
            line3.TranslateByOffset(center.X * 2 * (nOffset + 1), 0);
            __routeDummyFeature2 = new Feature(line3);

            __proj4Projection.Close();
            __previousExtent = currentExtent;
        }
        
        /// <summary>
        /// Adds the three copies to the edit layer under keys matching their NAME values, reading
        /// through the properties so NAME and OFFSET are reset. Callers clear the overlay first so
        /// those keys are free. Emptying the track layer here removes old buffers, which is why
        /// ApplyXTD has to run after this call.
        /// </summary>
        private void AddRouteFeature()
        {
            __proj4Projection.Open();
            __baseMap.EditOverlay.EditShapesLayer.InternalFeatures.Add("Route1", RouteFeature);
            __baseMap.EditOverlay.EditShapesLayer.InternalFeatures.Add("Route2", RouteDummyFeature);
            __baseMap.EditOverlay.EditShapesLayer.InternalFeatures.Add("Route3", RouteDummyFeature2);
            __proj4Projection.Close();
            __baseMap.TrackOverlay.TrackShapeLayer.InternalFeatures.Clear();
            __baseMap.EditOverlay.CalculateAllControlPoints();
        }

        /// <summary>
        /// Seeds the three copies from one line and sets their NAME values; Route2 and Route3 are
        /// both the line shifted by -360 along X.
        /// </summary>
        private void BuilderRouteFeature(string wellKnownText)
        {
            LineBaseShape line = new LineShape(wellKnownText);
            __routeFeature = new Feature(line);
            __routeFeature.ColumnValues.Add("NAME", "Route1");

            LineBaseShape line2 = new LineShape(wellKnownText);
            line2.TranslateByOffset(-360, 0);
            __routeDummyFeature = new Feature(line2);
            __routeDummyFeature.ColumnValues.Add("NAME", "Route2");

            LineBaseShape line3 = new LineShape(wellKnownText);
            line3.TranslateByOffset(-360, 0);
            __routeDummyFeature2 = new Feature(line3);
            __routeDummyFeature2.ColumnValues.Add("NAME", "Route3");
        }

        /// <summary>
        /// Re-centres the copies on the current view, for use after panning or zooming; does
        /// nothing when there is no route.
        /// </summary>
        public void RoutePathChange(bool IsRefresh = false)
        {
            if (this.__routeOrgFeature != null)
            {
                ClearRouteOverlay(false);
                CalculateRoutPath(__baseMap.CurrentExtent);
                AddRouteFeature();
                ApplyXTD();
                BuildRouteNoFeature(__baseMap.EditOverlay.EditShapesLayer);
                RefreshLayer(IsRefresh);               
            }
        }

        /// <summary>
        /// Takes the copy the user reshaped: RouteCopy derives the master from it, the copies are
        /// re-centred on the view, and the map is refreshed every time.
        /// </summary>
        public void RouteEdited(Feature editedFeature)
        {
            RouteCopy(editedFeature);
            
            ClearRouteOverlay(false);
            CalculateRoutPath(__baseMap.CurrentExtent);
            AddRouteFeature();
            ApplyXTD();
            BuildRouteNoFeature(__baseMap.EditOverlay.EditShapesLayer);
            RefreshLayer(true);
        }

        /// <summary>
        /// Draws a buffer around each copy in the track layer when XTD is on. BufferXTD is the full
        /// corridor width in nautical miles, so each side gets half: BufferXTD = 2 gives a radius
        /// of 1852 m. It reads the Route keys from the edit layer, so AddRouteFeature must run
        /// first.
        /// </summary>
        public void ApplyXTD()
        {
            if (__settingInfo.UseXTD)
            {
                double bufferDist = (__nauticalMile * __settingInfo.BufferXTD) / 2;
                __baseMap.TrackOverlay.TrackShapeLayer.InternalFeatures.Add(__baseMap.EditOverlay.EditShapesLayer.InternalFeatures["Route1"].Buffer(bufferDist, GeographyUnit.Meter, DistanceUnit.Meter));
                __baseMap.TrackOverlay.TrackShapeLayer.InternalFeatures.Add(__baseMap.EditOverlay.EditShapesLayer.InternalFeatures["Route2"].Buffer(bufferDist, GeographyUnit.Meter, DistanceUnit.Meter));
                __baseMap.TrackOverlay.TrackShapeLayer.InternalFeatures.Add(__baseMap.EditOverlay.EditShapesLayer.InternalFeatures["Route3"].Buffer(bufferDist, GeographyUnit.Meter, DistanceUnit.Meter));
            }
        }

        /// <summary>
        /// Handles a finished drawing. With no route yet, the drawn line becomes Route1 and the
        /// master and the other copies follow from it; once a route exists, clearing the track
        /// layer discards the drawn shape. In both cases buffers and vertex numbers are rebuilt.
        /// </summary>
        public void TrackOverlayTrackEnded(string wellKnownText, bool IsRefresh = false)
        {
            if (__routeOrgFeature == null)
            {
                Feature newFeature = new Feature(wellKnownText);
                newFeature.ColumnValues.Add("NAME", "Route1");

                RouteCopy(newFeature);

                ClearRouteOverlay(false);
                AddRouteFeature();
            }
            else
            {
                __baseMap.TrackOverlay.TrackShapeLayer.Open();
                __baseMap.TrackOverlay.TrackShapeLayer.Clear();
                __baseMap.TrackOverlay.TrackShapeLayer.Close();
            }
            ApplyXTD();

            __baseMap.EditOverlay.CalculateAllControlPoints();
            BuildRouteNoFeature(__baseMap.EditOverlay.EditShapesLayer);
            RefreshLayer(IsRefresh);
        }

        /// <summary>
        /// Adds a point for each vertex of the three copies, keyed SEQ1_n, SEQ2_n and SEQ3_n with
        /// POINT_NO "_n_", n counting from 1. It runs only when IsShowRouteNo is true and the layer
        /// is not empty, and then all three Route keys must be present.
        /// </summary>
        public void BuildRouteNoFeature(InMemoryFeatureLayer layer)
        {
            if (!__isShowRouteNo || layer.InternalFeatures.Count == 0) { return; }
            LineShape orgShape = layer.InternalFeatures["Route1"].GetShape() as LineShape;

            int nSeq = 1;
            foreach (Vertex vertex in orgShape.Vertices)
            {
                // The same key is removed before adding, so calling this again replaces the points
                // for existing indices instead of adding duplicates.
                layer.InternalFeatures.Remove("SEQ1_" + nSeq.ToString());
                Feature tempfeature = new Feature(new PointShape(vertex.X, vertex.Y));
                tempfeature.ColumnValues.Add("POINT_NO", "_" + nSeq.ToString() + "_");
                layer.InternalFeatures.Add("SEQ1_" + nSeq++.ToString(), tempfeature);
            }

            LineShape orgShape2 = layer.InternalFeatures["Route2"].GetShape() as LineShape;
            nSeq = 1;
            foreach (Vertex vertex in orgShape2.Vertices)
            {
                layer.InternalFeatures.Remove("SEQ2_" + nSeq.ToString());
                Feature tempfeature2 = new Feature(new PointShape(vertex.X, vertex.Y));
                tempfeature2.ColumnValues.Add("POINT_NO", "_" + nSeq.ToString() + "_");
                layer.InternalFeatures.Add("SEQ2_" + nSeq++.ToString(), tempfeature2);
            }
            LineShape orgShape3 = layer.InternalFeatures["Route3"].GetShape() as LineShape;
            nSeq = 1;
            foreach (Vertex vertex in orgShape3.Vertices)
            {
                layer.InternalFeatures.Remove("SEQ3_" + nSeq.ToString());
                Feature tempfeature3 = new Feature(new PointShape(vertex.X, vertex.Y));
                tempfeature3.ColumnValues.Add("POINT_NO", "_" + nSeq.ToString() + "_");
                layer.InternalFeatures.Add("SEQ3_" + nSeq++.ToString(), tempfeature3);
            }

        }

        /// <summary>
        /// Shows or hides the number points through excluded feature ids: every feature in the edit
        /// layer is excluded or included, then the three route lines are put back in. This does not
        /// set IsShowRouteNo, and BuildRouteNoFeature returns early unless that flag is already
        /// true. An empty edit layer returns without a refresh.
        /// </summary>
        public void ShowHideRouteNo(bool value)
        {
            if (__baseMap.EditOverlay.EditShapesLayer.InternalFeatures.Count == 0) { return; }
            if (value)
            {
                BuildRouteNoFeature(__baseMap.EditOverlay.EditShapesLayer);
            }

            InMemoryFeatureLayer layer = __baseMap.EditOverlay.EditShapesLayer;
            layer.Open();
            foreach (Feature fe in layer.InternalFeatures)
            {
                if (value)
                {
                    layer.FeatureIdsToExclude.Remove(fe.Id);
                }
                else
                {
                    layer.FeatureIdsToExclude.Add(fe.Id);
                }
            }

            Feature routeFeature = layer.InternalFeatures["Route1"];
            layer.FeatureIdsToExclude.Remove(routeFeature.Id);

            Feature dummytFeature = layer.InternalFeatures["Route2"];
            layer.FeatureIdsToExclude.Remove(dummytFeature.Id);

            Feature dummy2Feature = layer.InternalFeatures["Route3"];
            layer.FeatureIdsToExclude.Remove(dummy2Feature.Id);

            layer.Close();

            RefreshLayer(true);

        }

        /// <summary>
        /// Plain mean of the master's vertex coordinates in Mercator, not a length-weighted
        /// midpoint: vertices (0,0), (10,0) and (20,30) give (10,10). Returns (0, 0) when there are
        /// no vertices.
        /// </summary>
        public PointShape GetRouteCenter()
        {
            if (this.RouteFeature != null && ((LineShape)RouteOriginalFeature.GetShape()).Vertices.Count > 0)
            {
                return new PointShape(
                    ((LineShape)RouteOriginalFeature.GetShape()).Vertices.Average(a => a.X),
                    ((LineShape)RouteOriginalFeature.GetShape()).Vertices.Average(a => a.Y));
            }
            return new PointShape(0, 0);
        }

        public string GetWellKnownText()
        {
            if (__routeOrgFeature == null) { return string.Empty; }
            return __routeOrgFeature.GetWellKnownText();
        }

        /// <summary>
        /// Builds one row per vertex of the Route1 copy in the edit layer, in order, with position
        /// text, the leg distance and course from the previous vertex, and the distance still to
        /// go. Route1 must be present.
        /// </summary>
        public List<TableRoutePosition> LoadForRouteTable()
        {
            ObservableCollection<TableRoutePosition> positions = new ObservableCollection<TableRoutePosition>();

            Feature routeFeature  = __baseMap.EditOverlay.EditShapesLayer.InternalFeatures["Route1"];

            LineShape routeShape = (routeFeature.GetShape() as LineShape);
            __proj4Projection.Open();
            // Total route length in nautical miles, rounded as in GetLineDistance.
            double dDistanceToGo = GetLineDistance(routeFeature);
            __proj4Projection.Close();

            Vertex befVertex = new Vertex();
            foreach (Vertex vertex in routeShape.Vertices)
            {
                // Unwraps the Mercator vertex to degrees between -180 and 180 before formatting.
                Vertex newVertex = ConvertPositionForWrapDateLine(vertex, "3857");
                TableRoutePosition position = new TableRoutePosition();
                newVertex.X = Math.Round(newVertex.X, 5);
                newVertex.Y = Math.Round(newVertex.Y, 5);

                if (newVertex.Y >= 0)
                {
                    // Degrees and decimal minutes: for Y = -33.5, (int) gives -33, its absolute
                    // value 33, and the fraction 0.5 × 60 gives "33 30.000", with hemisphere S
                    // from the branch below.
                    position.Lat = string.Format("{0:D2} {1}" , Math.Abs((int)newVertex.Y), ((Math.Abs(newVertex.Y - (int)newVertex.Y) * 60).ToString("00.000")));
                    position.LatH = "N";
                }
                else
                {
                    position.Lat = string.Format("{0:D2} {1}", Math.Abs((int)newVertex.Y), ((Math.Abs(newVertex.Y - (int)newVertex.Y) * 60).ToString("00.000")));
                    position.LatH = "S";
                }

                
                // Longitude uses three-digit degrees, and values east of 180 or west of -180 are
                // folded back; X = -170.25 gives "170 15.000" W.
                if (newVertex.X >= 0)
                {
                    if (newVertex.X > 180)
                    {
                        double adjValue = 360 - newVertex.X;
                        position.Lon = string.Format("{0:D3} {1}", Math.Abs((int)adjValue), (Math.Abs(adjValue - (int)adjValue) * 60).ToString("00.000") );
                        position.LonH = "W";
                    }
                    else
                    {
                        position.Lon = string.Format("{0:D3} {1}", Math.Abs((int)newVertex.X), (Math.Abs(newVertex.X - (int)newVertex.X) * 60).ToString("00.000"));
                        position.LonH = "E";
                    }
                }
                else
                {
                    if (newVertex.X > -180)
                    {
                        double adjValue = newVertex.X * -1;
                        position.Lon = string.Format("{0:D3} {1}", Math.Abs((int)adjValue), (Math.Abs(adjValue - (int)adjValue) * 60).ToString("00.000"));
                        position.LonH = "W";
                    }
                    else
                    {
                        double adjValue = 360 + newVertex.X;
                        position.Lon = string.Format("{0:D3} {1}", Math.Abs((int)adjValue), (Math.Abs(adjValue - (int)adjValue) * 60).ToString("00.000"));
                        position.LonH = "E";
                    }
                }

                // The first row has no previous vertex, so its distance and course are zero.
                if(positions.Count == 0)
                {
                    position.Distance = 0;
                    position.Course = 0; 
                }
                else
                {
                    // Legs use the raw Mercator vertices: GetSegmentDistance unwraps them itself,
                    // while GetSegmentCourse works on the Mercator differences.
                    position.Distance = GetSegmentDistance(befVertex, vertex);
                    position.Course = GetSegmentCourse(befVertex, vertex);
                }
                // Distance to go after this row is the total minus all earlier legs minus this
                // leg; it reaches zero at the last row only when the rounded legs add up exactly
                // to the rounded total.
                position.DistanceToGo = dDistanceToGo - positions.Sum(s => s.Distance) - position.Distance;
                position.No = (positions.Count) + 1;
                position.RouteBuffer = __settingInfo.UseXTD ? __settingInfo.BufferXTD : 0;
                befVertex = vertex;
                positions.Add(position);
            }
            return positions.ToList();
        }

        public double GetLineDistance(Feature lineFeature)
        {
            LineShape routeShape1 = lineFeature.GetShape() as LineShape;
            LineShape routeShape = new LineShape();
            List<Vertex> lstVertex = new List<Vertex>();

            #region apply wrapdateline
            // Each Mercator vertex is brought into degrees in the -180 to 180 range so that
            // GetLength can treat the line as decimal degrees.
            foreach (Vertex vertex in routeShape1.Vertices)
            {
                Vertex convertedPoint = ConvertPositionForWrapDateLine(vertex, "3857");
                routeShape.Vertices.Add(convertedPoint);
                    
            }
            #endregion
            // Metres are rounded to hundredths of a kilometre and then divided by 1.852 to give
            // nautical miles. GetLength in decimal degrees measures each leg along the great circle,
            // so a leg across the date line is measured the short way.
            return Math.Round((routeShape.GetLength(GeographyUnit.DecimalDegree, DistanceUnit.Meter) / 1000) * 100) / 1.852 / 100;
        }

        /// <summary>
        /// Length of one leg in nautical miles with the same rounding as GetLineDistance: 10,000 m
        /// becomes 10.00 km, and 10 / 1.852 ≈ 5.3996.
        /// </summary>
        public double GetSegmentDistance(Vertex start, Vertex end)
        {
            start = ConvertPositionForWrapDateLine(start, "3857");
            end = ConvertPositionForWrapDateLine(end, "3857");
            return Math.Round(new LineShape(new List<Vertex>() { start, end }).GetLength(GeographyUnit.DecimalDegree, DistanceUnit.Meter) / 1000 * 100) / 1.852 / 100;
        }
        
        /// <summary>
        /// Course in degrees clockwise from north, from plain X and Y differences rather than a
        /// great-circle bearing. Traced through the branches: (+1, +1) gives 45, (+1, -1) gives
        /// 135, (-1, -1) gives 225 and (-1, +1) gives 315.
        /// </summary>
        public double GetSegmentCourse(Vertex start, Vertex end)
        {
            double dX = end.X - start.X;
            double dY = end.Y - start.Y;
            // A zero dX makes dY / dX infinite, so atan gives ±90: due north comes out as 0 and
            // due south as 180, while identical points give NaN from 0 / 0.
            double result = Math.Atan(dY / dX) * 180 / Math.PI;
            if (dX >= 0.0 && dY >= 0.0)
            {
                result = 90.0 - result;
            }
            else if (dX < 0.0)
            {
                result = 270.0 - result;
            }
            else
            {
                result = 90.0 - result;
            }

            return result;
        }

        /// <summary>
        /// Projects a Mercator point to degrees when projection is "3857"; any other value keeps
        /// the input as degrees. Longitudes outside ±180 are then folded back into range, and
        /// latitude is left as it is.
        /// </summary>
        public Vertex ConvertPositionForWrapDateLine(Vertex checkPoint, string projection = "3857")
        {
            Vertex internalProj;
            if (projection.Equals("3857"))
            {
                __proj4Projection.Open();
                internalProj = __proj4Projection.ConvertToInternalProjection(checkPoint.X, checkPoint.Y);
                __proj4Projection.Close();
            }
            else
            {
                internalProj = checkPoint;
            }
            
            // Examples: -200 gives offset 20 and becomes 160; -400 gives offset 220 and becomes
            // -40; -360 gives offset exactly 180 and becomes 0.
            if (internalProj.X < -180)
            {
                double offset = (Math.Abs(internalProj.X) - 180) % 360;
                if (offset == 180)
                {
                    internalProj.X = 0;
                }
                else if (offset > 180)
                {
                    internalProj.X = 0 - (offset - 180);
                }
                else if (offset < 180)
                {
                    internalProj.X = 180 - offset;
                }
            }
            else if (internalProj.X > 180)
            {
                // Examples: 200 gives offset 20 and becomes -160; 400 gives offset 220 and becomes
                // 40; 360 becomes 0.
                double offset = (Math.Abs(internalProj.X) - 180) % 360;
                if (offset == 180)
                {
                    internalProj.X = 0;
                }
                else if (offset < 180)
                {
                    internalProj.X = -180 + offset;
                }
                else if (offset > 180)
                {
                    internalProj.X = 0 + (offset - 180);
                }
            }

            return internalProj;
        }


        /// <summary>
        /// Turns a route line or an area into search shapes spread over neighbouring worlds, for
        /// use by FindBasketFeature. Any shape whose type name is not exactly LineShape is treated
        /// as a PolygonShape. W below is one world width, center.X * 2.
        /// </summary>
        public List<Feature> BuildSearchFeature(BaseShape baseShape)
        {
            List<Feature> searchFeatures = new List<Feature>();
            BaseShape newBaseMap = null;
            
            __proj4Projection.Open();
            Vertex center = __proj4Projection.ConvertToExternalProjection(180, 0);
            __proj4Projection.Close();
            
            if (baseShape.GetType().Name.Equals("LineShape"))
            {
                // Corridor half-width in metres when XTD is on; otherwise a tiny buffer, so the
                // line still becomes an area.
                double dBuffer = __settingInfo.UseXTD ? ((__nauticalMile * __settingInfo.BufferXTD) / 2) : 0.0001;
                LineShape line1 = baseShape as LineShape;
                double dMinVertexX = (baseShape as LineShape).Vertices.Min(m => m.X);
                double dMaxVertexX = line1.Vertices.Max(m => m.X);
                newBaseMap = line1.Buffer(dBuffer, GeographyUnit.Meter, DistanceUnit.Meter);
                searchFeatures.Add(new Feature(newBaseMap));

                // Two more copies follow, and each shift builds on the last. If all X are
                // positive, the shape moves one world west and then another; if all are negative,
                // it moves east twice; otherwise, including an X of exactly 0, it moves one world
                // west and then two east, giving copies one world on either side.
                if (dMinVertexX > 0 && dMaxVertexX > 0)
                {
                    newBaseMap.TranslateByOffset(center.X * 2 * -1, 0);
                    searchFeatures.Add(new Feature(newBaseMap));
                    newBaseMap.TranslateByOffset(center.X * 2 * -1, 0);
                    searchFeatures.Add(new Feature(newBaseMap));
                }
                else if (dMinVertexX < 0 && dMaxVertexX < 0)
                {
                    newBaseMap.TranslateByOffset(center.X * 2 * 1, 0);
                    searchFeatures.Add(new Feature(newBaseMap));
                    newBaseMap.TranslateByOffset(center.X * 2 * 1, 0);
                    searchFeatures.Add(new Feature(newBaseMap));
                }
                else {
                    newBaseMap.TranslateByOffset(center.X * 2 * -1, 0);
                    searchFeatures.Add(new Feature(newBaseMap));
                    newBaseMap.TranslateByOffset(center.X * 2 * 2, 0);
                    searchFeatures.Add(new Feature(newBaseMap));;
                }
            }
            else
            {   
                // The polygon argument itself is moved by whole worlds toward the 0 to W band: a
                // minimum X of -0.3W gives dOffset = trunc(0.3) + 1 = 1 and a shift one world
                // east, and a minimum of 1.3W gives dOffset 1 and a shift one world west.
                if ((baseShape as PolygonShape).OuterRing.Vertices.Where(w => w.X < 0).Count() > 0)
                {
                    double dOffset = Math.Truncate((baseShape as PolygonShape).OuterRing.Vertices.Min(m => m.X) / (-center.X * 2)) + 1;
                    baseShape.TranslateByOffset(center.X * 2 * dOffset, 0);
                }
                else
                {
                    double dOffset = Math.Truncate((baseShape as PolygonShape).OuterRing.Vertices.Min(m => m.X) / (center.X * 2));
                    baseShape.TranslateByOffset((-(center.X * 2)) * dOffset, 0);
                }
                
                newBaseMap = baseShape;

                // Searches with the placed polygon and with one copy shifted one world west.
                searchFeatures.Add(new Feature(newBaseMap));
                newBaseMap.TranslateByOffset(-center.X * 2, 0);
                searchFeatures.Add(new Feature(newBaseMap));
            }

            return searchFeatures;
        }

        /// <summary>
        /// Appends to selectedFeatures each feature of the named in-memory layer that intersects a
        /// route search shape once it is projected to Mercator. A feature that meets several search
        /// shapes is added once per shape, and the list is not cleared first.
        /// </summary>
        public void FindBasketFeature(LayerOverlay targetLayer, string targetFeatureKey, List<Feature> selectedFeatures, List<Feature> routeFeatures)
        {
            InMemoryFeatureLayer tempLayer = targetLayer.Layers[targetFeatureKey] as InMemoryFeatureLayer;

            foreach (var feature in routeFeatures)
            {
                __proj4Projection.Open();
                selectedFeatures.AddRange(tempLayer.InternalFeatures.Where(w =>
                    __proj4Projection.ConvertToExternalProjection(w).Intersects(feature)).ToList());
                __proj4Projection.Close();
            }
        }
    }
}
