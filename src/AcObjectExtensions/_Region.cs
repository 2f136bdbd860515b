using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace AcObjectExtensions
{
    /// <summary>
    /// Erweiterungen für Autodesk.AutoCAD.DatabaseServices.Region
    /// </summary>
    internal static class _Region
    {
        /// <summary>
        /// Anzahl der Stützpunkte, mit denen eine Randkurve ohne Polylinienform
        /// (z.B. Ellipse, Spline) angenähert wird
        /// </summary>
        private const int _SamplePoints = 32;

        /// <summary>
        /// Toleranz, mit der Endpunkte der Randkurven als verbunden gelten
        /// </summary>
        private static readonly Tolerance _Tol = new Tolerance(1e-6, 1e-6);

        /// <summary>
        /// liefert die Umgrenzungen der Region als geschlossene Polylinien, eine je Umgrenzung
        /// (nicht in der Datenbank, Eigenschaften wie Layer und Farbe von der Region)
        /// </summary>
        /// <param name="_reg">Region</param>
        /// <returns>neue Polylinien</returns>
        internal static DBObjectCollection dtConvertToPolylines(this Region _reg)
        {
            DBObjectCollection _Polylines = new DBObjectCollection();

            // Exploding gives the boundary curves of a simple region, or one region per separate
            // piece of a composite region; those are converted in turn.
            DBObjectCollection _Parts = new DBObjectCollection();
            _reg.Explode(_Parts);

            List<Curve> _Curves = new List<Curve>();
            foreach (DBObject _part in _Parts)
            {
                if (_part is Region)
                {
                    using (Region _sub = (Region)_part)
                    {
                        foreach (DBObject _pl in _sub.dtConvertToPolylines()) _Polylines.Add(_pl);
                    }
                }
                else if (_part is Curve)
                {
                    _Curves.Add((Curve)_part);
                }
                else
                {
                    _part.Dispose();
                }
            }

            // The region's plane: the polylines get its normal, and the points are taken into
            // that plane's coordinate system.
            Vector3d _Normal = _reg.Normal;
            Matrix3d _ToPlane = Matrix3d.WorldToPlane(new Plane(Point3d.Origin, _Normal));

            try
            {
                // The curves come in no particular order; they are chained end to start into
                // closed boundaries. A curve may run either way round in the chain.
                while (_Curves.Count > 0)
                {
                    Curve _first = _Curves[0];
                    _Curves.RemoveAt(0);

                    Polyline _pl = new Polyline();
                    _pl.SetPropertiesFrom(_reg);
                    _pl.Normal = _Normal;
                    _pl.Elevation = StartOf(_first).TransformBy(_ToPlane).Z;

                    AddCurve(_pl, _first, false, _ToPlane, _Normal);
                    Point3d _Start = StartOf(_first);
                    Point3d _End = EndOf(_first);
                    _first.Dispose();

                    while (!_End.IsEqualTo(_Start, _Tol))
                    {
                        int _next = -1;
                        bool _reversed = false;
                        for (int _i = 0; _i < _Curves.Count; _i++)
                        {
                            if (StartOf(_Curves[_i]).IsEqualTo(_End, _Tol)) { _next = _i; _reversed = false; break; }
                            if (EndOf(_Curves[_i]).IsEqualTo(_End, _Tol)) { _next = _i; _reversed = true; break; }
                        }
                        // A chain that cannot be continued is closed straight back to its start.
                        if (_next < 0) break;

                        Curve _crv = _Curves[_next];
                        _Curves.RemoveAt(_next);
                        AddCurve(_pl, _crv, _reversed, _ToPlane, _Normal);
                        _End = _reversed ? StartOf(_crv) : EndOf(_crv);
                        _crv.Dispose();
                    }

                    _pl.Closed = true;
                    _Polylines.Add(_pl);
                }
            }
            finally
            {
                foreach (Curve _crv in _Curves) _crv.Dispose();
            }

            return _Polylines;
        }

        /// <summary>
        /// fügt die Scheitel einer Randkurve an die Polylinie an: vom Anfang der Kurve
        /// (in Laufrichtung) bis ausschließlich ihres Endes
        /// </summary>
        private static void AddCurve(Polyline _pl, Curve _crv, bool _reversed, Matrix3d _ToPlane, Vector3d _Normal)
        {
            if (_crv is Line)
            {
                AddVertex(_pl, _reversed ? EndOf(_crv) : StartOf(_crv), 0, _ToPlane);
            }
            else if (_crv is Arc)
            {
                // Bulge = tan(sweep / 4); it is negative when the arc runs clockwise seen from the
                // polyline's normal, i.e. when its own normal points the other way or it is
                // walked from end to start.
                Arc _arc = (Arc)_crv;
                double _sweep = _arc.EndAngle - _arc.StartAngle;
                while (_sweep <= 0) _sweep += 2 * Math.PI;
                double _bulge = Math.Tan(_sweep / 4);
                if (_arc.Normal.DotProduct(_Normal) < 0) _bulge = -_bulge;
                if (_reversed) _bulge = -_bulge;
                AddVertex(_pl, _reversed ? EndOf(_crv) : StartOf(_crv), _bulge, _ToPlane);
            }
            else if (_crv is Circle)
            {
                // A full circle as two half circles (bulge 1) through opposite points.
                Circle _circle = (Circle)_crv;
                double _bulge = _circle.Normal.DotProduct(_Normal) < 0 ? -1.0 : 1.0;
                Point3d _p0 = _circle.GetPointAtParameter(_circle.StartParam);
                Point3d _p1 = _circle.Center.Add(_p0.GetVectorTo(_circle.Center));
                AddVertex(_pl, _p0, _bulge, _ToPlane);
                AddVertex(_pl, _p1, _bulge, _ToPlane);
            }
            else
            {
                // Ellipses and splines have no bulge form and are approximated by straight
                // pieces of equal parameter steps.
                double _p0 = _crv.StartParam;
                double _p1 = _crv.EndParam;
                for (int _i = 0; _i < _SamplePoints; _i++)
                {
                    double _t = (double)_i / _SamplePoints;
                    double _param = _reversed ? _p1 - _t * (_p1 - _p0) : _p0 + _t * (_p1 - _p0);
                    AddVertex(_pl, _crv.GetPointAtParameter(_param), 0, _ToPlane);
                }
            }
        }

        /// <summary>
        /// Anfangspunkt der Kurve
        /// </summary>
        private static Point3d StartOf(Curve _crv)
        {
            return _crv.GetPointAtParameter(_crv.StartParam);
        }

        /// <summary>
        /// Endpunkt der Kurve
        /// </summary>
        private static Point3d EndOf(Curve _crv)
        {
            return _crv.GetPointAtParameter(_crv.EndParam);
        }

        /// <summary>
        /// fügt einen Punkt (WCS) als Scheitel in der Ebene der Polylinie an
        /// </summary>
        private static void AddVertex(Polyline _pl, Point3d _pt, double _bulge, Matrix3d _ToPlane)
        {
            Point3d _ptPlane = _pt.TransformBy(_ToPlane);
            _pl.AddVertexAt(_pl.NumberOfVertices, new Point2d(_ptPlane.X, _ptPlane.Y), _bulge, 0, 0);
        }
    }
}
