using System;
using Autodesk.AutoCAD.Geometry;

namespace AcObjectExtensions
{
    /// <summary>
    /// Erweiterungen für Autodesk.AutoCAD.Geometry.Point3d
    /// </summary>
    internal static class _Point3d
    {
        /// <summary>
        /// prüft, ob der Punkt innerhalb eines Polygons liegt (in der XY-Ebene),
        /// z.B. innerhalb der Flurstücksgrenze
        /// </summary>
        /// <param name="_pt">Punkt</param>
        /// <param name="_PolygonPoints">Eckpunkte des Polygons (geschlossen gedacht)</param>
        /// <returns>true, wenn der Punkt innerhalb liegt</returns>
        internal static bool dtIsInside(this Point3d _pt, Point3dCollection _PolygonPoints)
        {
            // Even-odd rule: a ray from the point towards +X crosses the edges; an odd number of
            // crossings means inside. Z values are ignored. A closing point equal to the first
            // one only adds an edge of length zero, which never counts. For points exactly on an
            // edge the result is not fixed.
            bool _inside = false;
            int _count = _PolygonPoints.Count;

            for (int _i = 0, _j = _count - 1; _i < _count; _j = _i++)
            {
                Point3d _pi = _PolygonPoints[_i];
                Point3d _pj = _PolygonPoints[_j];

                // Only edges that span the point's Y value can be crossed; this also keeps the
                // division below away from horizontal edges.
                if ((_pi.Y > _pt.Y) != (_pj.Y > _pt.Y))
                {
                    double _xCross = _pi.X + (_pt.Y - _pi.Y) * (_pj.X - _pi.X) / (_pj.Y - _pi.Y);
                    if (_pt.X < _xCross) _inside = !_inside;
                }
            }

            return _inside;
        }
    }
}
