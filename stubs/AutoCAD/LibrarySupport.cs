// Stand-in for AutoCAD's managed API (not AutoCAD): members only the library code calls.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum SamplerStatus { OK = 0, NoChange = 1, Cancel = 2 }

    public abstract partial class Jig
    {
        protected abstract SamplerStatus Sampler(JigPrompts prompts);
    }

    public abstract partial class EntityJig : Jig
    {
        protected EntityJig(Entity entity) { Entity = entity; }

        protected Entity Entity { get; }

        protected abstract bool Update();
    }

    public partial class JigPrompts
    {
        public PromptPointResult AcquirePoint(JigPromptPointOptions options) => throw new NotSupportedException();
        public PromptDoubleResult AcquireAngle(JigPromptAngleOptions options) => throw new NotSupportedException();
    }

    public partial class JigPromptPointOptions : PromptOptions
    {
        public JigPromptPointOptions(string message) : base(message) { }
    }

    public partial class JigPromptAngleOptions : PromptOptions
    {
        public JigPromptAngleOptions(string message) : base(message) { }

        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
    }

    public partial class PromptPointResult : PromptResult
    {
        public Point3d Value { get; }
    }
}

namespace Autodesk.AutoCAD.Geometry
{
    public partial struct Point3d
    {
        public static Point3d Origin { get; }

        /// <summary>
        /// Both overloads throw in this stub; AutoCAD compares the points within a tolerance.
        /// </summary>
        public bool IsEqualTo(Point3d point) => throw new NotSupportedException();
        public bool IsEqualTo(Point3d point, Tolerance tolerance) => throw new NotSupportedException();
    }

    public partial struct Vector3d
    {
        /// <summary>
        /// Throws in this stub, whereas AutoCAD returns the dot product.
        /// </summary>
        public double DotProduct(Vector3d vector) => throw new NotSupportedException();
    }

    public partial struct Tolerance
    {
        public Tolerance(double equalVector, double equalPoint)
        {
            EqualVector = equalVector;
            EqualPoint = equalPoint;
        }

        public double EqualVector { get; }
        public double EqualPoint { get; }
    }

    public abstract partial class Curve2d
    {
        public Point2d[] GetSamplePoints(int numSample) => throw new NotSupportedException();
    }

    public partial class LineSegment2d : Curve2d
    {
        public Point2d StartPoint { get; }
    }

    public partial class CircularArc2d : Curve2d
    {
        public Point2d Center { get; }
        public Point2d StartPoint { get; }
        public Point2d EndPoint { get; }
        public bool IsClockWise { get; }
    }

    public partial class Curve2dCollection : Collection<Curve2d> { }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum Intersect { OnBothOperands = 0 }

    public enum TextHorizontalMode { TextLeft = 0 }

    public enum TextVerticalMode { TextBase = 0 }

    public abstract partial class DBObject
    {
        public bool IsWriteEnabled { get; }
    }

    public partial class Database
    {
        public DatabaseSummaryInfo SummaryInfo { get; set; }
    }

    public partial class DatabaseSummaryInfo { }

    public partial class DatabaseSummaryInfoBuilder
    {
        /// <summary>
        /// The given info is ignored, so CustomPropertyTable always starts empty; AutoCAD's builder
        /// starts from the given summary.
        /// </summary>
        public DatabaseSummaryInfoBuilder(DatabaseSummaryInfo info) { }

        public IDictionary CustomPropertyTable { get; } = new Hashtable();

        public DatabaseSummaryInfo ToDatabaseSummaryInfo() => throw new NotSupportedException();
    }

    public partial class BlockTableRecord
    {
        public bool HasAttributeDefinitions { get; }
    }

    public abstract partial class Entity
    {
        public void SetPropertiesFrom(Entity entity) => throw new NotSupportedException();
        /// <summary>
        /// Throws in this stub; AutoCAD fills points with the intersections.
        /// </summary>
        public void IntersectWith(Entity entityPointer, Intersect intersectType, Plane projectionPlane,
            Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker) => throw new NotSupportedException();
    }

    public abstract partial class Curve
    {
        public Point3d GetClosestPointTo(Point3d givenPoint, Vector3d direction, bool extend) => throw new NotSupportedException();
        public double GetParameterAtPoint(Point3d point) => throw new NotSupportedException();
        public DBObjectCollection GetSplitCurves(Point3dCollection points) => throw new NotSupportedException();
    }

    public partial class Arc : Curve
    {
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public Vector3d Normal { get; set; }
    }

    public partial class Circle : Curve
    {
        public Point3d Center { get; set; }
        public Vector3d Normal { get; set; }
    }

    public partial class Polyline
    {
        public Vector3d Normal { get; set; }
    }

    public partial class DBText
    {
        public ObjectId TextStyleId { get; set; }
        public double Height { get; set; }
        public double Oblique { get; set; }
        public double Thickness { get; set; }
        public Vector3d Normal { get; set; }
        public bool IsMirroredInX { get; set; }
        public bool IsMirroredInY { get; set; }
        public TextHorizontalMode HorizontalMode { get; set; }
        public TextVerticalMode VerticalMode { get; set; }
        public Point3d AlignmentPoint { get; set; }
    }

    public partial class DynamicBlockReferenceProperty
    {
        public string PropertyName { get; }
        public bool ReadOnly { get; }
    }

    public partial class Hatch
    {
        public Vector3d Normal { get; set; }
        public double Elevation { get; set; }

        public HatchLoop GetLoopAt(int loopIndex) => throw new NotSupportedException();
    }

    public partial struct BulgeVertex
    {
        public Point2d Vertex { get; }
        public double Bulge { get; }
    }

    public partial class BulgeVertexCollection : Collection<BulgeVertex> { }

    public partial class HatchLoop
    {
        public bool IsPolyline { get; }
        public BulgeVertexCollection Polyline { get; }
        public Curve2dCollection Curves { get; }
    }

    public partial class Region
    {
        public bool IsNull { get; }
        public Vector3d Normal { get; }

        public static DBObjectCollection CreateFromCurves(DBObjectCollection curveSegments) => throw new NotSupportedException();
        public void Explode(DBObjectCollection entitySet) => throw new NotSupportedException();
    }
}

namespace Autodesk.AutoCAD.DatabaseServices.Filters
{
    public partial class SpatialFilterDefinition
    {
        public bool Enabled { get; }
    }
}
