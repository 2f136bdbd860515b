// Stand-in for AutoCAD's managed API (written from this project's call sites); this is not AutoCAD.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum BooleanOperationType { BoolUnite = 0, BoolIntersect = 1, BoolSubtract = 2 }

    public enum HatchLoopTypes { Default = 0, External = 1, Outermost = 16 }

    public enum Poly2dType { SimplePoly = 0, FitCurvePoly = 1, QuadSplinePoly = 2, CubicSplinePoly = 3 }

    public abstract partial class Entity : DBObject
    {
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByLayer, 256);
        public string Layer { get; set; } = "0";
        public ObjectId LayerId { get; set; }
        public ObjectId LinetypeId { get; set; }
        public LineWeight LineWeight { get; set; }
        public bool Visible { get; set; } = true;
        public ResultBuffer XData { get; set; }

        /// <summary>
        /// GeometricExtents and TransformBy throw NotSupportedException in this stub, unlike
        /// AutoCAD, which computes extents and transforms the entity.
        /// </summary>
        public virtual Extents3d GeometricExtents => throw new NotSupportedException();

        public virtual void TransformBy(Matrix3d transform) => throw new NotSupportedException();
    }

    public abstract partial class Curve : Entity
    {
        /// <summary>
        /// StartParam, EndParam and GetPointAtParameter throw here, unlike AutoCAD, which evaluates
        /// the curve.
        /// </summary>
        public virtual double StartParam => throw new NotSupportedException();
        public virtual double EndParam => throw new NotSupportedException();

        public virtual Point3d GetPointAtParameter(double value) => throw new NotSupportedException();
    }

    public partial class DBPoint : Entity
    {
        public DBPoint() { }
        public DBPoint(Point3d position) { Position = position; }

        public Point3d Position { get; set; }
    }

    public partial class Polyline : Curve
    {
        internal partial struct Vertex
        {
            public Point2d Point;
            public double Bulge, StartWidth, EndWidth;
        }

        internal List<Vertex> Vertices { get; } = new List<Vertex>();

        public bool Closed { get; set; }
        public double Elevation { get; set; }
        public int NumberOfVertices => Vertices.Count;

        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            if (index < 0 || index > Vertices.Count) throw new ArgumentOutOfRangeException(nameof(index));
            Vertices.Insert(index, new Vertex { Point = pt, Bulge = bulge, StartWidth = startWidth, EndWidth = endWidth });
        }

        public Point2d GetPoint2dAt(int index) => Vertices[index].Point;

        public Point3d GetPoint3dAt(int index)
        {
            Point2d p = Vertices[index].Point;
            return new Point3d(p.X, p.Y, Elevation);
        }
    }

    public partial class Line : Curve
    {
        public Line() { }
        public Line(Point3d pointer1, Point3d pointer2) { StartPoint = pointer1; EndPoint = pointer2; }

        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
    }

    public partial class Polyline2d : Curve
    {
        /// <summary>
        /// This constructor ignores all of its arguments and builds an empty Polyline2d, unlike
        /// AutoCAD, which creates the vertices from them.
        /// </summary>
        public Polyline2d(Poly2dType type, Point3dCollection vertices, double elevation, bool closed,
            double startWidth, double endWidth, DoubleCollection bulges) { }
    }

    public partial class DBText : Entity
    {
        public Point3d Position { get; set; }
        public string TextString { get; set; }
        public double WidthFactor { get; set; } = 1;
        public double Rotation { get; set; }
    }

    public partial class AttributeDefinition : DBText
    {
        public string Tag { get; set; }
        public bool Constant { get; set; }
    }

    public partial class AttributeReference : DBText
    {
        public AttributeReference() { }

        public string Tag { get; set; }
        public bool Invisible { get; set; }
        public bool HasFields { get; }

        public void SetAttributeFromBlock(AttributeDefinition attDef, Matrix3d blockTransform) => throw new NotSupportedException();
        public void RemoveField() => throw new NotSupportedException();
    }

    public partial class AttributeCollection : IEnumerable<ObjectId>
    {
        private readonly List<ObjectId> _ids = new List<ObjectId>();

        internal AttributeCollection() { }

        public int Count => _ids.Count;

        /// <summary>
        /// AppendAttribute throws, so the collection stays empty, unlike AutoCAD, which adds the
        /// attribute to the reference.
        /// </summary>
        public ObjectId AppendAttribute(AttributeReference attribute) => throw new NotSupportedException();

        public IEnumerator<ObjectId> GetEnumerator() => _ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class BlockReference : Entity
    {
        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            Position = position;
            BlockTableRecord = blockTableRecord;
        }

        public Point3d Position { get; set; }
        public double Rotation { get; set; }
        public Scale3d ScaleFactors { get; set; } = new Scale3d(1);
        /// <summary>
        /// BlockTransform, Name and IsDynamicBlock are never set here, so they stay at their
        /// defaults, unlike AutoCAD, which derives them from the reference and its block.
        /// </summary>
        public Matrix3d BlockTransform { get; }
        public AttributeCollection AttributeCollection { get; } = new AttributeCollection();
        public string Name { get; }
        public ObjectId BlockTableRecord { get; }
        public bool IsDynamicBlock { get; }
        public ObjectId DynamicBlockTableRecord { get; }
        public DynamicBlockReferencePropertyCollection DynamicBlockReferencePropertyCollection { get; } = new DynamicBlockReferencePropertyCollection();

        /// <summary>
        /// Both explode methods throw here, unlike AutoCAD, which splits the reference into its
        /// entities.
        /// </summary>
        public void Explode(DBObjectCollection entitySet) => throw new NotSupportedException();
        public void ExplodeToOwnerSpace() => throw new NotSupportedException();
    }

    public partial class DynamicBlockReferenceProperty
    {
        public short PropertyTypeCode { get; }
        public object Value { get; set; }
    }

    public partial class DynamicBlockReferencePropertyCollection : Collection<DynamicBlockReferenceProperty> { }

    public partial class MText : Entity
    {
        public string Contents { get; set; }
        /// <summary>
        /// Text is never set here and is always null, unlike AutoCAD, which returns the contents
        /// without formatting.
        /// </summary>
        public string Text { get; }
        public bool BackgroundFill { get; set; }
    }

    public partial class Hatch : Entity
    {
        public bool Associative { get; set; }
        /// <summary>
        /// NumberOfLoops is always 0, and every loop method throws here, unlike AutoCAD.
        /// </summary>
        public int NumberOfLoops { get; }

        public void AppendLoop(HatchLoopTypes loopType, ObjectIdCollection dbObjIds) => throw new NotSupportedException();
        public void EvaluateHatch(bool underEstimateNumLines) => throw new NotSupportedException();
        public void RemoveLoopAt(int loopIndex) => throw new NotSupportedException();
    }

    public partial class Region : Entity
    {
        public void BooleanOperation(BooleanOperationType operation, Region otherRegion) => throw new NotSupportedException();
    }

    public abstract partial class Dimension : Entity
    {
        public ObjectId DimBlockId { get; set; }
        public ObjectId BlockId { get; }
        public string BlockName { get; }
    }

    public partial class DgnReference : Entity { }

    public partial class DwfReference : Entity { }

    public partial class PdfReference : Entity
    {
        public ObjectId DefinitionId { get; set; }
    }

    public partial class RasterImage : Entity
    {
        public ObjectId ImageDefId { get; set; }
    }

    public partial class Viewport : Entity
    {
        public Point2d ViewCenter { get; set; }
        public double ViewHeight { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }

        /// <summary>
        /// Both layer methods throw here, unlike AutoCAD, which reads or freezes viewport layers.
        /// </summary>
        public ObjectIdCollection GetFrozenLayers() => throw new NotSupportedException();
        public void FreezeLayersInViewport(IEnumerator layerIds) => throw new NotSupportedException();
    }
}
