using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace AcObjectExtensions
{
    /// <summary>
    /// Erweiterungen für Autodesk.AutoCAD.DatabaseServices.Curve
    /// </summary>
    internal static class _Curve
    {
        /// <summary>
        /// teilt die Kurve an ihren Schnittpunkten mit der Grenze (in der XY-Ebene).
        /// Die Teile sind neue Objekte im Speicher; ohne Schnittpunkt wird die Kurve selbst zurückgegeben.
        /// </summary>
        /// <param name="_crv">Kurve (z.B. Klon im Speicher)</param>
        /// <param name="_tr">Transaktion des Aufrufers (für die Teilung nicht benötigt)</param>
        /// <param name="_Boundary">Grenze, z.B. Flurstücksgrenze</param>
        /// <returns>Teilkurven in der Reihenfolge entlang der Kurve</returns>
        internal static DBObjectCollection dtSplitAt(this Curve _crv, Transaction _tr, Polyline2d _Boundary)
        {
            // The intersection is taken in projection onto the XY plane, so curves at another
            // elevation than the boundary are split as well. Each point is then put back onto the
            // curve along Z, because split points must lie on the curve itself.
            Point3dCollection _IntersectionPoints = new Point3dCollection();
            _crv.IntersectWith(_Boundary, Intersect.OnBothOperands, new Plane(Point3d.Origin, Vector3d.ZAxis),
                _IntersectionPoints, IntPtr.Zero, IntPtr.Zero);

            List<double> _Params = new List<double>();
            foreach (Point3d _pt in _IntersectionPoints)
            {
                Point3d _ptOnCurve = _crv.GetClosestPointTo(_pt, Vector3d.ZAxis, false);
                _Params.Add(_crv.GetParameterAtPoint(_ptOnCurve));
            }
            _Params.Sort();

            // Points that coincide (e.g. at a boundary vertex, found once per edge) are used once.
            // On an open curve its start and end cannot be split points.
            const double _Tol = 1e-9;
            bool _Closed = _crv.GetPointAtParameter(_crv.StartParam).IsEqualTo(_crv.GetPointAtParameter(_crv.EndParam));
            Point3dCollection _SplitPoints = new Point3dCollection();
            double _last = double.NaN;
            foreach (double _param in _Params)
            {
                if (!double.IsNaN(_last) && Math.Abs(_param - _last) <= _Tol) continue;
                if (!_Closed && (Math.Abs(_param - _crv.StartParam) <= _Tol || Math.Abs(_param - _crv.EndParam) <= _Tol)) continue;
                _SplitPoints.Add(_crv.GetPointAtParameter(_param));
                _last = _param;
            }

            if (_SplitPoints.Count == 0)
            {
                DBObjectCollection _Single = new DBObjectCollection();
                _Single.Add(_crv);
                return _Single;
            }

            // The points are in order along the curve, as the split expects.
            return _crv.GetSplitCurves(_SplitPoints);
        }

        /// <summary>
        /// erzeugt aus der geschlossenen, ebenen Kurve eine Region (nicht in der Datenbank)
        /// </summary>
        /// <param name="_crv">geschlossene Kurve, z.B. Grenzpolylinie</param>
        /// <returns>neue Region</returns>
        internal static Region dtConvertToRegion(this Curve _crv)
        {
            DBObjectCollection _Curves = new DBObjectCollection();
            _Curves.Add(_crv);

            DBObjectCollection _Regions = Region.CreateFromCurves(_Curves);
            if (_Regions.Count == 0)
                throw new InvalidOperationException("Aus der Kurve konnte keine Region erzeugt werden (Kurve nicht geschlossen oder nicht eben).");

            // Should the curve yield several regions, they are united into the first one; the
            // others are then empty and are disposed.
            Region _Region = (Region)_Regions[0];
            for (int _i = 1; _i < _Regions.Count; _i++)
            {
                using (Region _other = (Region)_Regions[_i])
                {
                    _Region.BooleanOperation(BooleanOperationType.BoolUnite, _other);
                }
            }
            return _Region;
        }
    }
}
