using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace AcObjectExtensions
{
    /// <summary>
    /// Erweiterungen für Autodesk.AutoCAD.DatabaseServices.Hatch
    /// </summary>
    internal static class _Hatch
    {
        /// <summary>
        /// Anzahl der Stützpunkte, mit denen ein Randsegment ohne Polylinienform
        /// (z.B. Ellipsenbogen, Spline) angenähert wird
        /// </summary>
        private const int _SamplePoints = 32;

        /// <summary>
        /// liefert die Umgrenzungen der Schraffur als geschlossene Polylinien, eine je Umgrenzung
        /// (nicht in der Datenbank, Eigenschaften wie Layer und Farbe von der Schraffur)
        /// </summary>
        /// <param name="_hatch">Schraffur</param>
        /// <returns>Polylinien in der Reihenfolge der Umgrenzungen</returns>
        internal static DBObjectCollection dtGetBoundaryAsPolylines(this Hatch _hatch)
        {
            DBObjectCollection _Polylines = new DBObjectCollection();
            for (int _i = 0; _i < _hatch.NumberOfLoops; _i++)
            {
                _Polylines.Add(LoopToPolyline(_hatch, _hatch.GetLoopAt(_i)));
            }
            return _Polylines;
        }

        /// <summary>
        /// entfernt alle Umgrenzungen der Schraffur; von hinten, da beim Entfernen an Index 0 die
        /// übrigen Indizes nachrücken, während die Anzahl schrumpft
        /// </summary>
        /// <param name="_hatch">Schraffur</param>
        internal static void dtRemoveLoops(this Hatch _hatch)
        {
            while (_hatch.NumberOfLoops > 0)
            {
                _hatch.RemoveLoopAt(_hatch.NumberOfLoops - 1);
            }
        }

        /// <summary>
        /// erzeugt aus den Umgrenzungen der Schraffur eine Region (nicht in der Datenbank).
        /// Verschachtelte Umgrenzungen wechseln zwischen Fläche und Loch (wie Schraffurstil Normal).
        /// </summary>
        /// <param name="_hatch">Schraffur</param>
        /// <returns>neue Region</returns>
        internal static Region dtConvertToRegion(this Hatch _hatch)
        {
            Region _Result = null;
            DBObjectCollection _Polylines = _hatch.dtGetBoundaryAsPolylines();
            try
            {
                foreach (DBObject _obj in _Polylines)
                {
                    // Each boundary becomes its own region through _Curve.dtConvertToRegion.
                    Region _LoopRegion = ((Curve)_obj).dtConvertToRegion();
                    if (_Result == null)
                    {
                        _Result = _LoopRegion;
                        continue;
                    }
                    using (_LoopRegion)
                    {
                        // Combined by exclusive or: a loop inside the area cuts a hole, a loop
                        // inside a hole fills it again, and separate loops add their areas.
                        ExclusiveOr(_Result, _LoopRegion);
                    }
                }
            }
            finally
            {
                foreach (DBObject _obj in _Polylines) _obj.Dispose();
            }

            if (_Result == null)
                throw new InvalidOperationException("Die Schraffur hat keine Umgrenzung, aus der eine Region erzeugt werden kann.");

            // The region takes layer, colour and the like from the hatch, as callers append it to
            // the hatch's space.
            _Result.SetPropertiesFrom(_hatch);
            return _Result;
        }

        /// <summary>
        /// _Target wird zu (_Target ∪ _Other) \ (_Target ∩ _Other); _Other wird dabei verbraucht
        /// </summary>
        private static void ExclusiveOr(Region _Target, Region _Other)
        {
            using (Region _Common = (Region)_Target.Clone())
            using (Region _OtherCopy = (Region)_Other.Clone())
            {
                _Common.BooleanOperation(BooleanOperationType.BoolIntersect, _OtherCopy);
                _Target.BooleanOperation(BooleanOperationType.BoolUnite, _Other);
                if (!_Common.IsNull)
                    _Target.BooleanOperation(BooleanOperationType.BoolSubtract, _Common);
            }
        }

        /// <summary>
        /// wandelt eine Umgrenzung in eine geschlossene Polylinie in der Ebene der Schraffur
        /// </summary>
        private static Polyline LoopToPolyline(Hatch _hatch, HatchLoop _loop)
        {
            // Loop coordinates are 2D in the hatch's plane, which a polyline with the hatch's
            // normal and elevation shares, so the points carry over unchanged.
            Polyline _pl = new Polyline();
            _pl.SetPropertiesFrom(_hatch);
            _pl.Normal = _hatch.Normal;
            _pl.Elevation = _hatch.Elevation;

            if (_loop.IsPolyline)
            {
                BulgeVertexCollection _Vertices = _loop.Polyline;
                int _count = _Vertices.Count;
                // A closing vertex that repeats the first one is left out; Closed draws that edge.
                if (_count > 1 && _Vertices[0].Vertex.GetDistanceTo(_Vertices[_count - 1].Vertex) < 1e-9) _count--;
                for (int _i = 0; _i < _count; _i++)
                {
                    _pl.AddVertexAt(_pl.NumberOfVertices, _Vertices[_i].Vertex, _Vertices[_i].Bulge, 0, 0);
                }
            }
            else
            {
                // Each segment adds the vertices from its start up to, not including, its end;
                // the next segment starts there.
                foreach (Curve2d _seg in _loop.Curves)
                {
                    if (_seg is LineSegment2d)
                    {
                        _pl.AddVertexAt(_pl.NumberOfVertices, ((LineSegment2d)_seg).StartPoint, 0, 0, 0);
                    }
                    else if (_seg is CircularArc2d)
                    {
                        AddArc(_pl, (CircularArc2d)_seg);
                    }
                    else
                    {
                        // Elliptical arcs and splines have no bulge form and are approximated by
                        // straight pieces.
                        Point2d[] _pts = _seg.GetSamplePoints(_SamplePoints);
                        for (int _i = 0; _i < _pts.Length - 1; _i++)
                        {
                            _pl.AddVertexAt(_pl.NumberOfVertices, _pts[_i], 0, 0, 0);
                        }
                    }
                }
            }

            _pl.Closed = true;
            return _pl;
        }

        /// <summary>
        /// fügt einen Kreisbogen als Scheitel mit Ausbuchtung (Bulge) an die Polylinie an
        /// </summary>
        private static void AddArc(Polyline _pl, CircularArc2d _arc)
        {
            // The sweep is measured from the centre, counter-clockwise from start to end; a
            // clockwise arc sweeps the rest of the circle and gets a negative bulge. Bulge =
            // tan(sweep / 4), e.g. a half circle gives 1.
            Vector2d _toStart = _arc.StartPoint - _arc.Center;
            Vector2d _toEnd = _arc.EndPoint - _arc.Center;
            double _aStart = Math.Atan2(_toStart.Y, _toStart.X);
            double _aEnd = Math.Atan2(_toEnd.Y, _toEnd.X);
            double _sweep = _aEnd - _aStart;
            while (_sweep < 0) _sweep += 2 * Math.PI;
            while (_sweep >= 2 * Math.PI) _sweep -= 2 * Math.PI;

            if (_sweep < 1e-12)
            {
                // A full circle: start and end coincide. It is drawn as two half circles, through
                // the start point and the point opposite it.
                double _halfCircleBulge = _arc.IsClockWise ? -1.0 : 1.0;
                Point2d _opposite = _arc.Center + (_arc.Center - _arc.StartPoint);
                _pl.AddVertexAt(_pl.NumberOfVertices, _arc.StartPoint, _halfCircleBulge, 0, 0);
                _pl.AddVertexAt(_pl.NumberOfVertices, _opposite, _halfCircleBulge, 0, 0);
                return;
            }

            double _bulge = _arc.IsClockWise ? -Math.Tan((2 * Math.PI - _sweep) / 4) : Math.Tan(_sweep / 4);
            _pl.AddVertexAt(_pl.NumberOfVertices, _arc.StartPoint, _bulge, 0, 0);
        }
    }
}
