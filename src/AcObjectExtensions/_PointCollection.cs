using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace AcObjectExtensions
{
    /// <summary>
    /// Erweiterungen für Punktlisten (Point3dCollection, Point2dCollection)
    /// </summary>
    internal static class _PointCollection
    {
        /// <summary>
        /// projiziert die Punkte in die XY-Ebene (Z entfällt)
        /// </summary>
        /// <param name="_pts">Punkte</param>
        /// <returns>Point2dCollection in gleicher Reihenfolge</returns>
        internal static Point2dCollection dtToPoint2dCollection(this Point3dCollection _pts)
        {
            Point2dCollection _pts2d = new Point2dCollection();
            foreach (Point3d _pt in _pts)
            {
                _pts2d.Add(new Point2d(_pt.X, _pt.Y));
            }
            return _pts2d;
        }

        /// <summary>
        /// teilt die Punkte in eine Liste der X- und eine Liste der Y-Koordinaten
        /// </summary>
        /// <param name="_pts">Punkte</param>
        /// <param name="_X">X-Koordinaten</param>
        /// <param name="_Y">Y-Koordinaten</param>
        internal static void dtToCoordinatenListe(this Point2dCollection _pts, out double[] _X, out double[] _Y)
        {
            _X = new double[_pts.Count];
            _Y = new double[_pts.Count];
            for (int _i = 0; _i < _pts.Count; _i++)
            {
                _X[_i] = _pts[_i].X;
                _Y[_i] = _pts[_i].Y;
            }
        }

        /// <summary>
        /// erzeugt eine geschlossene Polyline2d ohne Bögen durch die Punkte (nicht in der Datenbank)
        /// </summary>
        /// <param name="_pts">Eckpunkte</param>
        /// <returns>neue Polyline2d</returns>
        internal static Polyline2d dtCreatePolyline2dBy(this Point3dCollection _pts)
        {
            // The same construction as the polyline built inline in
            // _Entity.dtSplitInsideOutSide: one bulge of 0 per vertex gives straight segments.
            DoubleCollection _Bulges = new DoubleCollection();
            foreach (Point3d _pt in _pts)
                _Bulges.Add(0);

            return new Polyline2d(Poly2dType.SimplePoly, _pts, 0, true, 0, 0, _Bulges);
        }
    }
}
