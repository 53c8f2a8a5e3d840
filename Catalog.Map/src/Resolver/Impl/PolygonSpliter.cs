/*
 * Splits a polygon that spans the 180° meridian into pieces on either side of it. GetPolygons
 * writes the polygon as WKT with longitude as X and checks CanSplitPolygon; if true, it shifts
 * negative longitudes up by 360, cuts the shape along X = 180 with NetTopologySuite, and shifts
 * pieces lying past 180 back down.
 */
using System;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using Catalog.Map.Model;
using NetTopologySuite.IO;
using NetTopologySuite.Geometries;
using IGeometry = NetTopologySuite.Geometries.Geometry;
using IPolygon = NetTopologySuite.Geometries.Polygon;
using Polygon = Catalog.Map.Model.Polygon;
using Position = Catalog.Map.Model.Position;
using NetTopologySuite.Geometries.Utilities;
using NetTopologySuite.Operation.Polygonize;

namespace Catalog.Map.Resolver.Impl {
	public sealed class PolygonSpliter {
		/// <summary>
		/// Fixed WKT shapes with longitude as X: an eastern box of X 0 to 180, a western box, and
		/// the cutting line X = 180.
		/// </summary>
		static readonly string __const1 = "POLYGON((0 -180,0 180,180 180,180 -180,0 -180))",
            __const2 = "POLYGON((0 -180,0 180,-180 180,-180 -180,0 -180))",
            __const3 = "LINESTRING(180 180,180 -180)";
			
		static readonly IGeometry __g1 = new WKTReader().Read(__const1),
            __g2 = new WKTReader().Read(__const2),
            __g3 = new WKTReader().Read(__const3);
			
		private PolygonSpliter() { }

		public static PolygonSpliter New() => new PolygonSpliter();

		public IEnumerable<Polygon> GetPolygons(Polygon polygon) {
			if (polygon.Positions.Count == 0) {
				yield return polygon;
				yield break;
			}

			string polygonA = StringifyPolygon(polygon);
			var g = new WKTReader().Read(polygonA);

			if (!CanSplitPolygon(g)) {
				yield return polygon;
				yield break;
			}

			// Changes the caller's positions, and only once the result is enumerated. Example: a
			// ring from 170 to -170 becomes 170 to 190, is cut at 180, and the piece reaching 190
			// is shifted back to -180 to -170.
			TransformA(polygon);
            
			string polygonB = StringifyPolygon(polygon);
			IGeometry result = SplitPolygon(new WKTReader().Read(polygonB), __g3);
			for (int i = 0; i < result.NumGeometries; i++) {
				var poly = new Polygon();
				var gPolygon = result.GetGeometryN(i);
				var arr = gPolygon.Coordinates;
				// A piece is shifted back by 360 when any of its X values exceeds 180, which also
				// turns its 180 edge into -180.
				var x = arr.Any(e => e.X > 180d);
				foreach(var e in arr) {
					poly.AddPosition(GetNormalizedPosition(e, x));
				}
				yield return poly;
			}

		}
		
		private void TransformA(Polygon polygon) {
			foreach (Position position in polygon.Positions) {
				decimal x = position.Longitude;
				if (decimal.Zero > x) {
                    position.Longitude = 360 + x;
                }
			}
		}

		private Position GetNormalizedPosition(Coordinate c, bool west = false) {
			if (west) {
				return new Position((decimal)c.Y, (decimal)(c.X - 360d));
			} else return new Position((decimal)c.Y, (decimal)(c.X));
		}

		private IGeometry SplitPolygon(IGeometry polygon, IGeometry line) {
            IGeometry nodedLines = polygon.Boundary.Union(line);
			IGeometry polys = Polygonize(nodedLines);

			IList<IGeometry> result = new List<IGeometry>();
			for (int i=0; i<polys.NumGeometries; i++) {
				IPolygon candPoly = (IPolygon)polys.GetGeometryN(i);
				// Polygonizing the noded lines can also yield faces outside the shape, such as
				// holes, so only faces whose interior point lies inside the original polygon are
				// kept.
				if (polygon.Contains(candPoly.InteriorPoint))
					result.Add(candPoly);
			}
			return polygon.Factory.BuildGeometry(result);
		}

		private IGeometry Polygonize(IGeometry geometry) {
			var lines = LineStringExtracter.GetLines(geometry);
			
			var polygonizer = new Polygonizer(false);
			polygonizer.Add(lines);
			IList<IGeometry> collPolys = new List<IGeometry>(polygonizer.GetPolygons());
			IGeometry[] polyArray = NetTopologySuite.Geometries.GeometryFactory.ToGeometryArray(collPolys);
			return geometry.Factory.BuildGeometry(polyArray);
		}

		private bool CanSplitPolygon(IGeometry geom) {
			if (__g1.Covers(geom) || __g3.Covers(geom)) return false;

			if (0 < geom.NumGeometries) {
				var arrO = geom.GetGeometryN(0).GetOrdinates(Ordinate.X);
				// Only the first geometry's X values are checked; a range above 90 and below -90
				// is taken as spanning the meridian.
				return arrO.Max() > (double)90 && arrO.Min() < (double)-90;
			}

			return false;
		}

		private string StringifyPolygon(Polygon p) {
			if (p.Positions.Count == 0) return string.Empty;
			
			var sb = new StringBuilder("POLYGON((");
			// Each position but the last is written with a trailing comma, and InvariantCulture
			// keeps the decimal separator a period.
			for (int i=0; i<p.Positions.Count - 1; i++) {
				var position = p.Positions.ElementAt(i);
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0} {1},", position.Longitude, position.Latitude);
			}

			sb.AppendFormat(CultureInfo.InvariantCulture, "{0} {1}", p.Positions.Last().Longitude, p.Positions.Last().Latitude);

			return sb.Append("))").ToString();
		}
	}
}
