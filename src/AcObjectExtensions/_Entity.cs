/*
 * Extension methods for AutoCAD entities: they test an entity against a polygon, sort entities
 * into inside and outside lists, read, write and remove extended data grouped by registered
 * application, find the owning layout's name, and clone entities. The polygon methods build a
 * SpatialFilter from the polygon's points and first ask whether the entity's bounding box touches
 * that clip volume. Only then do they classify by type: curves are split at the boundary, hatches
 * are rebuilt through region boolean operations, and text and other entities are judged by the
 * midpoint of their extents. Callers must pass an open Transaction, and the hatch path needs a
 * database-resident entity because it opens the owner block table record for write. New entities
 * returned in the lists are clones or split pieces that are not in the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;

using Acap = Autodesk.AutoCAD.ApplicationServices.Application;

namespace AcObjectExtensions
{
    internal static class _Entity
    {
        /// <summary>
        /// Funktion berechnet ob ein Entity innerhalb eines Polygon liegt, 
        /// z.B. zur Flurstuecksgrenze gehörige Punkte
        /// </summary>
        /// <param name="_ent"></param>
        /// <param name="_PolygonPoints"></param>
        /// <returns></returns>
        internal static bool dtIsInside(this Entity _ent, Transaction _tr,
            Point3dCollection _PolygonPoints)
        {
            // Result of the filter test below; it stays false only if the overload returns false.
            bool _inside = false;

            // SpatialFilterDefinition takes 2D points, so the polygon's Z values are dropped here.
            Point2dCollection _ptcol = _PointCollection.dtToPoint2dCollection(_PolygonPoints);
            double[] X = new double[_PolygonPoints.Count];
            double[] Y = new double[_PolygonPoints.Count];
            _PointCollection.dtToCoordinatenListe(_ptcol, out X, out Y);

            // Clip boundary with normal +Z, elevation 0, zero front and back clip, and clipping
            // enabled; the volume is the polygon extruded along Z.
            Autodesk.AutoCAD.DatabaseServices.Filters.SpatialFilterDefinition _spFilDef =
                new Autodesk.AutoCAD.DatabaseServices.Filters.SpatialFilterDefinition(_ptcol,
                new Autodesk.AutoCAD.Geometry.Vector3d(0, 0, 1), 0, 0, 0, true);

            // The filter is disposed as soon as the overload has answered, so it is only valid for
            // this one test.
            using (Autodesk.AutoCAD.DatabaseServices.Filters.SpatialFilter _spFil =
                new Autodesk.AutoCAD.DatabaseServices.Filters.SpatialFilter())
            {
                _spFil.Definition = _spFilDef;
                // The work of reading extents and testing them is shared with the overload that
                // takes a prebuilt filter.
                _inside = _ent.dtIsInside(_tr, _PolygonPoints, _spFil);
            }

            return _inside;
        }
        /// <summary>
        /// Overload that reuses a caller-built filter; the polygon points are not used here, only
        /// the filter.
        /// </summary>
        internal static bool dtIsInside(this Entity _ent, Transaction _tr,
            Point3dCollection _PolygonPoints, Autodesk.AutoCAD.DatabaseServices.Filters.SpatialFilter _SpatialFilter)
        {
            // Default extents stay in place if neither property can be read, and that default box
            // is what gets tested.
            Extents3d _Extents = new Extents3d();

            try
            {
                // Reflection reads the property from the runtime type; if the type has no such
                // property, GetProperty returns null and GetValue throws, which the empty catch
                // absorbs.
                PropertyInfo piGeomExtents = _ent.GetType().GetProperty("GeometricExtents");
                _Extents = (Extents3d) piGeomExtents.GetValue(_ent, null);
            }
            catch { }

            try
            {
                // This second attempt runs even after the first one succeeded, so a readable
                // GeomExtents property replaces the value read above.
                PropertyInfo piGeomExtents = _ent.GetType().GetProperty("GeomExtents");
                _Extents = (Extents3d) piGeomExtents.GetValue(_ent, null);
            }
            catch { }

            // This tests the bounding box, not the geometry, so an entity whose box overlaps the
            // polygon counts as inside even if its outline lies entirely outside.
            return _SpatialFilter.ClipVolumeIntersectsExtents(_Extents);
        }
        /// <summary>
        /// Funktion berechnet ob Entity innerhalb oder außerhalb eines Polygon liegt,
        /// definiert durch z.B. Winkelpunkte eines Flurstuecks
        /// </summary>
        /// <param name="_ent"></param>
        /// <param name="_PolygonPoints"></param>
        /// <param name="_EntitiesInnen"></param>
        /// <param name="_EntitiesAussen"></param>
        internal static void dtSplitInsideOutSide(this Entity _ent, Transaction _tr, Point3dCollection _PolygonPoints,
            out List<Entity> _EntitiesInnen, out List<Entity> _EntitiesAussen,
            Autodesk.AutoCAD.DatabaseServices.Filters.SpatialFilter _SpatialFilter,
            Polyline2d _pl)
        {
            // The out lists are always new, so anything the caller held in them is dropped. This
            // overload uses the caller's filter and boundary polyline, and it erases neither the
            // source curve nor the original hatch.
            _EntitiesInnen = new List<Entity>();
            _EntitiesAussen = new List<Entity>();

            Extents3d _Extents = new Extents3d();

            try
            {
                // GeomExtents is read only when reading GeometricExtents throws; if both fail, the
                // default box from above is used.
                PropertyInfo piGeomExtents = _ent.GetType().GetProperty("GeometricExtents");
                _Extents = (Extents3d)piGeomExtents.GetValue(_ent, null);
            }
            catch
            {
                try
                {
                    PropertyInfo piGeomExtents = _ent.GetType().GetProperty("GeomExtents");
                    _Extents = (Extents3d)piGeomExtents.GetValue(_ent, null);
                }
                catch
                {
                }
            }

            Point3d point1 = _Extents.MinPoint;
            Point3d point3 = _Extents.MaxPoint;
            Point3d point2 = new Point3d(point3.X, point1.Y, 0.0);
            Point3d point4 = new Point3d(point1.X, point3.Y, 0.0);

            double x1 = point1.X;
            double x2 = point2.X;
            double x3 = point3.X;
            double x4 = point4.X;

            double y1 = point1.Y;
            double y2 = point2.Y;
            double y3 = point3.Y;
            double y4 = point4.Y;

            // Entities whose box misses the clip volume go to the branch at the end, where only
            // text still gets a midpoint test.
            if (_SpatialFilter.ClipVolumeIntersectsExtents(_Extents))
            {
                Type _entType = _ent.GetType();

                // IsSubclassOf also matches every derived curve type (line, arc, polyline and so
                // on), but never Curve itself.
                if (_entType.IsSubclassOf(typeof(Curve)))
                {
                    try
                    {
                        // Splitting works on a clone, so the source curve here stays unchanged and
                        // is not put in either list.
                        Autodesk.AutoCAD.DatabaseServices.Curve _crv = (Autodesk.AutoCAD.DatabaseServices.Curve)_ent.Clone();
                        // The pieces come from splitting the clone at the boundary polyline _pl.
                        DBObjectCollection _Curves = _crv.dtSplitAt(_tr, _pl);
                        foreach (Entity _entNew in _Curves)
                        {
                            Curve _curve = (Curve)_entNew;

                            // The middle of the parameter range is taken as each piece's
                            // representative point; for example, StartParam 0 and EndParam 4 give
                            // 2.
                            double _param = (_curve.EndParam + _curve.StartParam) / 2;

                            // Pieces whose mid parameter is 0 or less are put in neither list; for
                            // example, StartParam -2 and EndParam 2 give 0.
                            if (_param > 0)
                            {
                                try
                                {
                                    Point3d _MidPoint = _curve.GetPointAtParameter(_param);
                                    // Each piece is assigned by whether that single midpoint lies
                                    // inside the polygon.
                                    if (_MidPoint.dtIsInside(_PolygonPoints))
                                    {
                                        _EntitiesInnen.Add(_entNew);
                                    }
                                    else
                                    {
                                        _EntitiesAussen.Add(_entNew);
                                    }
                                }
                                catch
                                {
                                    // Memory-Object not opened for write for some reason.
                                }
                            }
                        }
                    }
                    catch
                    {
                        // If the clone or split fails, the whole curve goes unsplit into the
                        // outside list.
                        _EntitiesAussen.Add(_ent);
                    }
                }
                else if (_entType == typeof(Autodesk.AutoCAD.DatabaseServices.DBText))
                {
                    // Text is handled by OrderTextInnenAußen, which adds it to at most one list,
                    // and the method returns at once.
                    OrderTextInnenAußen((DBText)_ent, _PolygonPoints, ref _EntitiesInnen, ref _EntitiesAussen);
                    return;
                }
                else if (_entType == typeof(Autodesk.AutoCAD.DatabaseServices.Hatch))
                {
                    // The owner space is opened for write because the temporary boundary, the
                    // hatch clones and the loop polylines are all appended to it, so _ent must
                    // have a valid OwnerId.
                    using (BlockTableRecord _OwnerSpace = (BlockTableRecord)_tr.GetObject(_ent.OwnerId, OpenMode.ForWrite))
                    using (Polyline2d _pl2d = _PointCollection.dtCreatePolyline2dBy(_PolygonPoints))
                    {
                        // The boundary polyline is appended before its region is built and erased
                        // right after, so only the in-memory region stays in use.
                        _OwnerSpace.dtAppendEntity(_tr, _pl2d);
                        using (Region _Region_Polyline = _pl2d.dtConvertToRegion())
                        {
                            _pl2d.Erase(true);
                            // _Hatch_Original is the source entity itself, cast and disposed when
                            // this block ends.
                            using (Hatch _Hatch_Original = (Hatch)_ent)
                            using (Hatch _Hatch_New = (Hatch)_Hatch_Original.Clone())
                            {
                                // The clone must be in the database so that loops can be attached
                                // to it by ObjectId.
                                _OwnerSpace.dtAppendEntity(_tr, _Hatch_New);


                                // Starts empty so the finally loop has nothing to erase if region
                                // conversion throws before any loop polylines exist.
                                DBObjectCollection _Objects = new DBObjectCollection();
                                try
                                {
                                    using (Region _Region_Hatch_Original = _Hatch_New.dtConvertToRegion())
                                    {
                                        using (Region _Region_Result = (Region)_Region_Polyline.Clone())
                                        {
                                            // The hatch region minus the polygon region gives the
                                            // hatch area outside the boundary; the polygon clone is
                                            // used up by the operation. _Hatch_New loses its own
                                            // loops and gets those of that area.
                                            _Region_Hatch_Original.BooleanOperation(BooleanOperationType.BoolSubtract, _Region_Result);
                                            // The polylines that outline the outside area, later
                                            // appended and used as loops.
                                            _Objects = _Region_Hatch_Original.dtConvertToPolylines();
                                            // The clone's old loops are removed before the new
                                            // ones are appended, so only the outside area stays
                                            // filled.
                                            _Hatch_New.dtRemoveLoops();
                                            foreach (DBObject _Object in _Objects)
                                            {
                                                ObjectIdCollection _Objects_IDs = new ObjectIdCollection();
                                                _OwnerSpace.dtAppendEntity(_tr, (Entity)_Object);
                                                _Objects_IDs.Add(_Object.ObjectId);
                                                // Each polyline becomes its own Outermost loop, so
                                                // separate pieces of the outside area each form
                                                // their own filled island.
                                                _Hatch_New.AppendLoop(HatchLoopTypes.Outermost, _Objects_IDs);
                                            }

                                            // Made non-associative because its loop polylines are
                                            // erased in the finally block; EvaluateHatch(true)
                                            // rebuilds the fill from the new loops.
                                            _Hatch_New.Associative = false;
                                            _Hatch_New.EvaluateHatch(true);
                                            // A clone that is not in the database goes to the
                                            // outside list, and the resident working hatch is
                                            // erased, so the caller must append the result itself.
                                            _EntitiesAussen.Add((Entity)_Hatch_New.Clone());
                                            _Hatch_New.Erase(true);

                                            // The difference region is appended only for a while
                                            // and is erased again below.
                                            _OwnerSpace.dtAppendEntity(_tr, _Region_Hatch_Original);
                                            // A fresh region from the original hatch is needed,
                                            // since the first one has already been reduced to the
                                            // outside area.
                                            using (Region _Region_Hatch_ForIntersect = _Hatch_Original.dtConvertToRegion())
                                            {
                                                // _Region_Polyline becomes the overlap of polygon
                                                // and hatch, which is the inside area.
                                                _Region_Polyline.BooleanOperation(BooleanOperationType.BoolIntersect, _Region_Hatch_ForIntersect);

                                                _Hatch_Original.dtGetBoundaryAsPolylines();
                                                DBObjectCollection _Objects_Inside = new DBObjectCollection();
                                                // A second clone of the original, stripped of loops,
                                                // takes the loops of the inside area.
                                                using (Hatch _Hatch_InsideClone = (Hatch)_Hatch_Original.Clone())
                                                {
                                                    _Hatch_InsideClone.dtRemoveLoops();

                                                    _OwnerSpace.dtAppendEntity(_tr, _Hatch_InsideClone);

                                                    // One polyline per piece of the inside area, each
                                                    // appended and added below as its own Outermost
                                                    // loop.
                                                    _Objects_Inside = _Region_Polyline.dtConvertToPolylines();
                                                    foreach (DBObject _Object in _Objects_Inside)
                                                    {
                                                        ObjectIdCollection _Objects_IDs = new ObjectIdCollection();
                                                        _OwnerSpace.dtAppendEntity(_tr, (Entity)_Object);
                                                        _Objects_IDs.Add(_Object.ObjectId);
                                                        _Hatch_InsideClone.AppendLoop(HatchLoopTypes.Outermost, _Objects_IDs);                                                        
                                                    }
                                                    _Hatch_InsideClone.EvaluateHatch(true);                                                                                                           
                                                    // As with the outside hatch, the list gets a clone
                                                    // that is not in the database, and the working hatch
                                                    // is erased.
                                                    _EntitiesInnen.Add((Entity)_Hatch_InsideClone.Clone());
                                                    _Hatch_InsideClone.Erase(true);
                                                    
                                                }
                                                    // The temporary inside-loop polylines are erased
                                                    // once the inside hatch has been cloned.
                                                    for (int _OI = 0; _OI < _Objects_Inside.Count; _OI++)
                                                {
                                                        using (DBObject _O = _Objects_Inside[_OI])
                                                        {
                                                            _O.Erase(true);
                                                        }
                                                    }
                                                // Removes the difference region that was appended
                                                // above.
                                                _Region_Hatch_Original.Erase(true);
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                    // On any failure a clone of the whole hatch goes to the
                                    // outside list; an outside hatch already added earlier stays
                                    // in that list as well.
                                    _EntitiesAussen.Add((Entity)_Hatch_Original.Clone());
                                }
                                finally
                                {
                                    // Whether or not the operation succeeded, the outside-loop
                                    // polylines are erased.
                                    for (int _OI = 0; _OI < _Objects.Count; _OI++)
                                    {
                                        using (DBObject _O = _Objects[_OI])
                                        {
                                            _O.Erase(true);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Every other entity type is judged by the centre of its bounding box. For
                    // example, min (0,0,0) and max (10,4,0) give (5,2,0).
                    Extents3d _Extent = _ent.GeometricExtents;
                    Point3d point1_new = _Extent.MinPoint;
                    Point3d point2_new = _Extent.MaxPoint;

                    using Line _Line = new Line(point1_new, point2_new);
                    Point3d point_mid = point1_new.Add(point1_new.GetVectorTo(point2_new).MultiplyBy(0.5));
                    using DBPoint _Point_Mid = new DBPoint(point_mid);
                    Extents3d _Extent_New = new Extents3d(point_mid, point_mid);

                    if (point_mid.dtIsInside(_PolygonPoints))
                    {
                        _EntitiesInnen.Add(_ent);
                    }
                    else
                    {
                        _EntitiesAussen.Add(_ent);
                    }
                    return;
                }
            }
            else
            {
                // When the box misses the clip volume, text is still tested by its own midpoint,
                // and every other type goes to the outside list.
                if (_ent.GetType() == typeof(Autodesk.AutoCAD.DatabaseServices.DBText))
                {
                    if (_ent.GetType() == typeof(Autodesk.AutoCAD.DatabaseServices.DBText))
                    {
                        OrderTextInnenAußen((DBText)_ent, _PolygonPoints, ref _EntitiesInnen, ref _EntitiesAussen);
                        return;
                    }
                }
                else
                {
                    _EntitiesAussen.Add(_ent);
                }
            }
        }
        /// <summary>
        /// Self-contained overload that builds the boundary polyline and filter from the points.
        /// Unlike the other overload, it erases a database-resident source curve once it has been
        /// split, and it always erases the original hatch.
        /// </summary>
        internal static void dtSplitInsideOutSide(this Entity _ent, Transaction _tr, Point3dCollection _PolygonPoints,
            out List<Entity> _EntitiesInnen, out List<Entity> _EntitiesAussen)
        {
            _EntitiesInnen = new List<Entity>();
            _EntitiesAussen = new List<Entity>();

            // One zero bulge per vertex makes every boundary segment straight.
            DoubleCollection _Bulges = new DoubleCollection();
            foreach (Point3d _P3d in _PolygonPoints)
                _Bulges.Add(0);

            using Polyline2d _Polyline2d = new Polyline2d(Poly2dType.SimplePoly, _PolygonPoints, 0, true, 0, 0, _Bulges);
            // 2D copy of the points for the spatial filter definition, as in the first method.
            Point2dCollection _ptcol = _PointCollection.dtToPoint2dCollection(_PolygonPoints);
            double[] X = new double[_PolygonPoints.Count];
            double[] Y = new double[_PolygonPoints.Count];
            _PointCollection.dtToCoordinatenListe(_ptcol, out X, out Y);

            Autodesk.AutoCAD.DatabaseServices.Filters.SpatialFilterDefinition _spFilDef =
                new Autodesk.AutoCAD.DatabaseServices.Filters.SpatialFilterDefinition(_ptcol,
                new Autodesk.AutoCAD.Geometry.Vector3d(0, 0, 1), 0, 0, 0, true);

            using Autodesk.AutoCAD.DatabaseServices.Filters.SpatialFilter _spFil =
                new Autodesk.AutoCAD.DatabaseServices.Filters.SpatialFilter();

            // With the definition assigned, the clip volume is the polygon with no front or back
            // clip.
            _spFil.Definition = _spFilDef;

            // Default extents, used only when both property reads below fail.
            Extents3d _Extents = new Extents3d();

            try
            {
                // Same reading order as in the other overload: GeomExtents is tried only if
                // GeometricExtents throws.
                PropertyInfo piGeomExtents = _ent.GetType().GetProperty("GeometricExtents");
                _Extents = (Extents3d)piGeomExtents.GetValue(_ent, null);
            }
            catch
            {
                try
                {
                    PropertyInfo piGeomExtents = _ent.GetType().GetProperty("GeomExtents");
                    _Extents = (Extents3d)piGeomExtents.GetValue(_ent, null);
                }
                catch
                {
                }
            }

            Point3d point1 = _Extents.MinPoint;
            Point3d point3 = _Extents.MaxPoint;
            Point3d point2 = new Point3d(point3.X, point1.Y, 0.0);
            Point3d point4 = new Point3d(point1.X, point3.Y, 0.0);

            double x1 = point1.X;
            double x2 = point2.X;
            double x3 = point3.X;
            double x4 = point4.X;

            double y1 = point1.Y;
            double y2 = point2.Y;
            double y3 = point3.Y;
            double y4 = point4.Y;

            // Only entities whose bounding box touches the polygon's clip volume are split or
            // tested further.
            if (_spFil.ClipVolumeIntersectsExtents(_Extents))
            {
                Type _entType = _ent.GetType();

                if (_entType.IsSubclassOf(typeof(Curve)))
                {
                    try
                    {
                        Autodesk.AutoCAD.DatabaseServices.Curve _crv = (Autodesk.AutoCAD.DatabaseServices.Curve)_ent.Clone();
                        // The clone is split, so pieces come from the copy while the source is
                        // handled separately below.
                        DBObjectCollection _Curves = _crv.dtSplitAt(_tr, _Polyline2d);
                        // ObjectId.Null as owner means the entity is not in the database, and then
                        // nothing is erased.
                        if (_ent.OwnerId != ObjectId.Null)
                        {
                            _ent.Erase(true);
                        }
                        foreach (Entity _entNew in _Curves)
                        {
                            Curve _curve = (Curve)_entNew;

                            // Same mid-parameter rule as above; pieces with a value of 0 or less
                            // go to neither list.
                            double _param = (_curve.EndParam + _curve.StartParam) / 2;

                            if (_param > 0)
                            {
                                try
                                {
                                    Point3d _MidPoint = _curve.GetPointAtParameter(_param);
                                    // Each piece goes to the inside or outside list by the point
                                    // at its mid parameter.
                                    if (_MidPoint.dtIsInside(_PolygonPoints))
                                    {
                                        _EntitiesInnen.Add(_entNew);
                                    }
                                    else
                                    {
                                        _EntitiesAussen.Add(_entNew);
                                    }
                                }
                                catch
                                {
                                    // Memory-Object not opened for write for some reason.
                                }
                            }
                        }
                    }
                    catch
                    {
                        // If a step fails, an already erased source curve is restored and goes
                        // unsplit into the outside list.
                        if (_ent.IsErased) _ent.Erase(false);
                        _EntitiesAussen.Add(_ent);
                    }
                }
                else if (_entType == typeof(Autodesk.AutoCAD.DatabaseServices.DBText))
                {
                    // Text goes to at most one list through the shared midpoint test, and the
                    // method returns.
                    OrderTextInnenAußen((DBText)_ent, _PolygonPoints, ref _EntitiesInnen, ref _EntitiesAussen);
                    return;
                }
                else if (_entType == typeof(Autodesk.AutoCAD.DatabaseServices.Hatch))
                {
                    // Needs a database-resident hatch, since its owner space is opened for write
                    // to host the temporary objects.
                    using (BlockTableRecord _OwnerSpace = (BlockTableRecord)_tr.GetObject(_ent.OwnerId, OpenMode.ForWrite))
                    using (Polyline2d _pl2d = _PointCollection.dtCreatePolyline2dBy(_PolygonPoints))
                    {
                        _OwnerSpace.dtAppendEntity(_tr, _pl2d);
                        // The boundary region stays in memory; the polyline it came from is erased
                        // straight away.
                        using (Region _Region_Polyline = _pl2d.dtConvertToRegion())
                        {
                            _pl2d.Erase(true);
                            // The original hatch is the source entity itself; it stays whole until
                            // it is erased at the end.
                            using (Hatch _Hatch_Original = (Hatch)_ent)
                            using (Hatch _Hatch_New = (Hatch)_Hatch_Original.Clone())
                            {
                                _OwnerSpace.dtAppendEntity(_tr, _Hatch_New);


                                DBObjectCollection _Objects = new DBObjectCollection();
                                try
                                {
                                    // Region of the working clone, reduced below to the area
                                    // outside the polygon.
                                    using (Region _Region_Hatch_Original = _Hatch_New.dtConvertToRegion())
                                    {
                                        using (Region _Region_Result = (Region)_Region_Polyline.Clone())
                                        {
                                            // Subtracting the polygon leaves the hatch area
                                            // outside the boundary, and the polygon clone is used
                                            // up.
                                            _Region_Hatch_Original.BooleanOperation(BooleanOperationType.BoolSubtract, _Region_Result);
                                            _Objects = _Region_Hatch_Original.dtConvertToPolylines();
                                            _Hatch_New.dtRemoveLoops();
                                            foreach (DBObject _Object in _Objects)
                                            {
                                                ObjectIdCollection _Objects_IDs = new ObjectIdCollection();
                                                _OwnerSpace.dtAppendEntity(_tr, (Entity)_Object);
                                                _Objects_IDs.Add(_Object.ObjectId);
                                                _Hatch_New.AppendLoop(HatchLoopTypes.Outermost, _Objects_IDs);
                                            }

                                            // Non-associative, because the loop polylines are
                                            // erased in the finally block.
                                            _Hatch_New.Associative = false;
                                            _Hatch_New.EvaluateHatch(true);
                                            // A clone not in the database goes to the outside
                                            // list, and the resident working hatch is removed.
                                            _EntitiesAussen.Add((Entity)_Hatch_New.Clone());
                                            _Hatch_New.Erase(true);

                                            _OwnerSpace.dtAppendEntity(_tr, _Region_Hatch_Original);
                                            using (Region _Region_Hatch_ForIntersect = _Hatch_Original.dtConvertToRegion())
                                            {
                                                // Intersecting leaves in _Region_Polyline the part
                                                // of the hatch inside the polygon.
                                                _Region_Polyline.BooleanOperation(BooleanOperationType.BoolIntersect, _Region_Hatch_ForIntersect);

                                                _Hatch_Original.dtGetBoundaryAsPolylines();
                                                DBObjectCollection _Objects_Inside = new DBObjectCollection();
                                                using (Hatch _Hatch_InsideClone = (Hatch)_Hatch_Original.Clone())
                                                {
                                                    _Hatch_InsideClone.dtRemoveLoops();

                                                    _OwnerSpace.dtAppendEntity(_tr, _Hatch_InsideClone);

                                                    // Each inside polyline becomes its own Outermost
                                                    // loop of the stripped clone.
                                                    _Objects_Inside = _Region_Polyline.dtConvertToPolylines();
                                                    foreach (DBObject _Object in _Objects_Inside)
                                                    {
                                                        ObjectIdCollection _Objects_IDs = new ObjectIdCollection();
                                                        _OwnerSpace.dtAppendEntity(_tr, (Entity)_Object);
                                                        _Objects_IDs.Add(_Object.ObjectId);
                                                        _Hatch_InsideClone.AppendLoop(HatchLoopTypes.Outermost, _Objects_IDs);
                                                    }
                                                    _Hatch_InsideClone.EvaluateHatch(true);
                                                    // The inside list gets a clone that is not in the
                                                    // database; the working copy is erased.
                                                    _EntitiesInnen.Add((Entity)_Hatch_InsideClone.Clone());
                                                    _Hatch_InsideClone.Erase(true);

                                                }
                                                    // Temporary inside-loop polylines are removed once
                                                    // the inside hatch has been cloned.
                                                    for (int _OI = 0; _OI < _Objects_Inside.Count; _OI++)
                                                {
                                                        using (DBObject _O = _Objects_Inside[_OI])
                                                        {
                                                            _O.Erase(true);
                                                        }
                                                    }
                                                _Region_Hatch_Original.Erase(true);
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                    // On failure the whole hatch is cloned into the outside list.
                                    _EntitiesAussen.Add((Entity)_Hatch_Original.Clone());
                                }
                                finally
                                {
                                    // The outside-loop polylines are erased on both success and
                                    // failure.
                                    for (int _OI = 0; _OI < _Objects.Count; _OI++)
                                    {
                                        using (DBObject _O = _Objects[_OI])
                                        {
                                            _O.Erase(true);
                                        }
                                    }
                                }
                                // Runs after the try block in every case, so the source hatch is
                                // erased even when only the fallback clone was produced.
                                _Hatch_Original.Erase(true);
                            }
                        }
                    }
                }
                else
                {
                    // Other entity types stay whole and are sorted by the centre of their bounding
                    // box.
                    Extents3d _Extent = _ent.GeometricExtents;
                    Point3d point1_new = _Extent.MinPoint;
                    Point3d point2_new = _Extent.MaxPoint;

                    using Line _Line = new Line(point1_new, point2_new);
                    Point3d point_mid = point1_new.Add(point1_new.GetVectorTo(point2_new).MultiplyBy(0.5));
                    using DBPoint _Point_Mid = new DBPoint(point_mid);
                    Extents3d _Extent_New = new Extents3d(point_mid, point_mid);

                    // Inside if the box centre lies in the polygon, otherwise outside.
                    if (point_mid.dtIsInside(_PolygonPoints))
                    {
                        _EntitiesInnen.Add(_ent);
                    }
                    else
                    {
                        _EntitiesAussen.Add(_ent);
                    }
                    return;
                }
            }
            else
            {
                // Outside the clip volume, text still gets its own midpoint test, and everything
                // else goes straight to the outside list.
                if (_ent.GetType() == typeof(Autodesk.AutoCAD.DatabaseServices.DBText))
                {
                    if (_ent.GetType() == typeof(Autodesk.AutoCAD.DatabaseServices.DBText))
                    {
                        OrderTextInnenAußen((DBText)_ent, _PolygonPoints, ref _EntitiesInnen, ref _EntitiesAussen);
                        return;
                    }
                }    
                else
                {
                    _EntitiesAussen.Add(_ent);
                }
            }
        }

        /// <summary>
        /// Sorts text by the centre of its extents. A Line runs from parameter 0 to its length, so
        /// the mid parameter is the box centre; for example, min (2,2) and max (8,4) give (5,3).
        /// </summary>
        private static void OrderTextInnenAußen(DBText _text, Point3dCollection _PointCollection,
            ref List<Entity> _EntitiesInnen, ref List<Entity> _EntitiesAussen)
        {
            // If the extents cannot be read, the empty catch leaves the text in neither list.
            try
            {
                Autodesk.AutoCAD.DatabaseServices.Extents3d _ext =
                    _text.GeometricExtents;
                using (Line _line = new Line(
                    _ext.MinPoint, _ext.MaxPoint))
                {
                    double _Lp = (_line.StartParam + _line.EndParam) / 2;

                    Point3d _ptMid = _line.GetPointAtParameter(_Lp);

                    // Inside or outside is decided by this single point, so text that crosses the
                    // boundary goes wholly to one list.
                    if (_ptMid.dtIsInside(_PointCollection))
                    {                        
                        _EntitiesInnen.Add(_text); 

                    }
                    else
                    {
                        _EntitiesAussen.Add(_text);
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Funktion liefert den DXF-Namen zu einem übergebenen Entity-Objekt
        /// </summary>
        /// <param name="_ent"></param>
        /// <returns></returns>
        internal static string dtGetDxfName(this Entity _ent)
        {
            // The DXF name comes from the entity's runtime class.
            return _ent.GetRXClass().DxfName;
        }

        /// <summary>
        /// Funktion liefert den DXF-Namen zu einem übergebenen Entity-Objekt
        /// </summary>
        /// <param name="_entType"></param>
        /// <returns></returns>
        internal static string dtGetDxfName(this Type _entType)
        {
            // Returns an empty string for types that do not derive from Entity, or when the class
            // lookup throws.
            string _dxfName = "";

            try
            {
                if (_entType.IsSubclassOf(typeof(Entity)))
                {
                    // RXObject.GetClass maps the managed type to its runtime class and so to the
                    // DXF name.
                    _dxfName = RXObject.GetClass(_entType).DxfName;
                }
            }
            catch { }

            return _dxfName;
        }       

        /// <summary>
        /// Funktion liefert alle Eingenen Entity-Daten (EEDs) in Form
        /// eines Dictionary Objektes mit der Anwendung als 
        /// String-Key und einer Liste der TypeValues als dessen Value
        /// </summary>
        /// <param name="_ent"></param>
        /// <returns></returns>
        internal static Dictionary<string, List<TypedValue>> dtGetEEDs(this Entity _ent)
        {
            // An entity without XData yields an empty dictionary.
            Dictionary<string, List<TypedValue>> _Dict = new Dictionary<string, List<TypedValue>>();
            if(_ent.XData != null)
            {
                List<TypedValue> _List = new List<TypedValue>();
                // The key stays empty until the first application-name entry, so values that come
                // before any name would be stored under "".
                string _key = "";

                foreach (TypedValue _tv in _ent.XData.AsArray())
                {
                    if (_tv.TypeCode == (int)DxfCode.ExtendedDataRegAppName)
                    {
                        // A group is stored only when the next application name begins, because
                        // only then is it complete.
                        if (_key != "")
                        {
                             _Dict.Add(_key, _List);
                        }
                        _key = (string)_tv.Value;
                        _List = new List<TypedValue>();
                    }
                    else
                    {
                        _List.Add(_tv);
                    }
                }
                // The last group is stored after the loop. For example, [1001 "A", 1000 "x", 1001
                // "B", 1070 5] gives A→[x] and B→[5]. Dictionary.Add throws if a key repeats.
                _Dict.Add(_key, _List);
            }
            return _Dict;    
        }

        /// <summary>
        /// Funktion schreibt Eingenen Entity-Daten (EEDs) in Form
        /// eines Dictionary Objektes mit der Anwendung als 
        /// String-Key und einer Liste der TypeValues als dessen Value
        /// </summary>
        /// <param name="_ent"></param>
        /// <returns></returns>
        internal static bool dtSetEEDs(this Entity _ent,
            Dictionary<string, List<TypedValue>> _newVals)
        {
            // Returns false instead of throwing when the assignment fails, for example when the
            // entity is not open for write or an application name is not registered.
            bool _OK = true;

            ResultBuffer _rbNew = new ResultBuffer();

            // Each group is written back as its application name followed by its values, mirroring
            // the layout that dtGetEEDs reads.
            foreach (KeyValuePair<string, List<TypedValue>> _kV in _newVals)
            {
                _rbNew.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, _kV.Key));
                foreach (TypedValue _tV in _kV.Value)
                {
                    _rbNew.Add(_tV);
                }
            }

            try
            {
                // Only the applications named in the buffer have their data replaced; data of
                // other applications stays on the entity.
                _ent.XData = _rbNew;
            }
            catch
            {
                _OK = false;
            }
            return _OK;
        }

        /// <summary>
        /// Funktion entfernt eine bestimmte Datengruppe der EEDs eines 
        /// Entity-Objektes in Form eines Dictionary Objektes mit 
        /// der Anwendung als String-Key und einer Liste der TypeValues als dessen Value
        /// /// </summary>
        /// <param name="_ent"></param>
        /// <returns></returns>
        internal static bool dtEraseEEDs(this Entity _ent, string _key)
        {
            // Same error rule as dtSetEEDs: false when the assignment throws.
            bool _OK = true;

            ResultBuffer _rbNew = new ResultBuffer();

            // A buffer holding only the application name clears that application's data and leaves
            // other applications' data in place.
            _rbNew.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, _key));

            try
            {
                _ent.XData = _rbNew;
            }
            catch
            {
                _OK = false;
            }
            return _OK;
        }

        /// <summary>Funktion liefert den Namen des Layouts
        /// auf dem das Entity-Objekt liegt bzw. zuletzt gelegen hat
        /// </summary>
        /// <param name="_ent"></param>
        /// <param name="_tr"></param>
        /// <returns></returns>
        internal static string dtGetOwnerLayoutName(this Autodesk.AutoCAD.DatabaseServices.Entity _ent,
            Autodesk.AutoCAD.DatabaseServices.Transaction _tr)
        {
            // Stays empty when the owner block is not a layout block, for example a block
            // definition.
            string _layoutName = "";
            // Reads the owner through the transaction, so the entity must have a valid OwnerId.
            using (BlockTableRecord _btr = (BlockTableRecord)_tr.GetObject(_ent.OwnerId, OpenMode.ForRead))
            {
                if (_btr.LayoutId != Autodesk.AutoCAD.DatabaseServices.ObjectId.Null)
                {
                    using (Layout _Layout = (Layout)_tr.GetObject(_btr.LayoutId, OpenMode.ForRead))
                    {
                        _layoutName = _Layout.LayoutName;
                    }
                }
            }
            return _layoutName;
        }        

        #region Zeug
        /// <summary>
        /// Clone Entity, achtung, kein ForEach benutzen!
        /// </summary>
        /// <param name="ent"></param>
        /// <param name="tr"></param>
        /// <param name="TargetSpace"></param>
        /// <returns>Clone from Entity</returns>
        internal static Entity dtClone(this Entity _ent, Transaction _tr, BlockTableRecord _TargetSpace)
        {
            // Every entity is first cloned in memory; only dynamic block references get the
            // special path below.
            Entity _NewEnt = (Entity)_ent.Clone();
            // An exact type match, so subclasses of BlockReference keep the plain clone.
            if (_ent.GetType() == typeof(BlockReference))
            {
                BlockReference _br1 = (BlockReference)_ent;
                if (_br1.IsDynamicBlock)
                {
                    ObjectId _TableRecord = _br1.DynamicBlockTableRecord;

                    // The new reference points at the dynamic definition itself, and attributes
                    // and dynamic properties are carried over by hand.
                    if (_br1.DynamicBlockTableRecord != ObjectId.Null)
                    {
                        // Attributes and property values are read from the source before the new
                        // reference exists, so they can be reapplied afterwards.
                        Dictionary<string, string> _Attributes = _br1.dtGetAttributes(_tr);
                        Dictionary<string, object> _DynamicProperties = _br1.dtGetDynamicProperty();

                        BlockReference _BlockReference_New = new BlockReference(
                                _br1.Position, _br1.DynamicBlockTableRecord);

                        _BlockReference_New.Rotation = _br1.Rotation;
                        _BlockReference_New.LayerId = _br1.LayerId;
                        _BlockReference_New.LinetypeId = _br1.LinetypeId;
                        _BlockReference_New.LineWeight = _br1.LineWeight;
                        _BlockReference_New.ScaleFactors = _br1.ScaleFactors;

                        // The reference is appended before properties and attributes are set, so
                        // those calls work on a database-resident object.
                        _TargetSpace.dtAppendEntity(_tr, _BlockReference_New);

                        foreach (KeyValuePair<string, object> _kV in _DynamicProperties)
                        {
                            _BlockReference_New.dtSetDynamicProperty(_kV.Key, _kV.Value);
                        }

                        // Attribute references are created from the definition first and then
                        // filled by tag with the saved values.
                        _BlockReference_New.dtAddBlockAttributes(_tr);
                        _BlockReference_New.AttributeCollection.dtSetAttributes(_tr, _Attributes);

                        // In this case the returned reference is already in _TargetSpace, whereas
                        // a plain clone is returned without being appended.
                        _NewEnt = _BlockReference_New;
                    }
                }
            }
            return _NewEnt;
        }
        #endregion
    }
}
