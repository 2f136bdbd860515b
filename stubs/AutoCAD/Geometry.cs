// Stand-in for AutoCAD's managed API (written from this project's call sites); this is not AutoCAD.
using System;
using System.Collections.ObjectModel;

namespace Autodesk.AutoCAD.Geometry
{
    public partial struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }

        public double X { get; }
        public double Y { get; }

        public double GetDistanceTo(Point2d point)
        {
            double dx = point.X - X, dy = point.Y - Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        public static Vector2d operator -(Point2d a, Point2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);
        public static Point2d operator +(Point2d p, Vector2d v) => new Point2d(p.X + v.X, p.Y + v.Y);

        public override string ToString() => "(" + X + "," + Y + ")";
    }

    public partial struct Vector2d
    {
        public Vector2d(double x, double y) { X = x; Y = y; }

        public double X { get; }
        public double Y { get; }

        public static Vector2d operator /(Vector2d v, double d) => new Vector2d(v.X / d, v.Y / d);

        public override string ToString() => "(" + X + "," + Y + ")";
    }

    public partial struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public Point3d TransformBy(Matrix3d matrix) => matrix.Apply(this);
        public Point3d Add(Vector3d vector) => new Point3d(X + vector.X, Y + vector.Y, Z + vector.Z);
        public Vector3d GetVectorTo(Point3d point) => new Vector3d(point.X - X, point.Y - Y, point.Z - Z);

        public override string ToString() => "(" + X + "," + Y + "," + Z + ")";
    }

    public partial struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static Vector3d ZAxis => new Vector3d(0, 0, 1);

        public Vector3d MultiplyBy(double factor) => new Vector3d(X * factor, Y * factor, Z * factor);

        public override string ToString() => "(" + X + "," + Y + "," + Z + ")";
    }

    // Row-major 4x4; default(Matrix3d) is the identity.
    public partial struct Matrix3d
    {
        private readonly double[] _m;

        private Matrix3d(double[] m) { _m = m; }

        public static Matrix3d Displacement(Vector3d vector) =>
            new Matrix3d(new double[] { 1, 0, 0, vector.X, 0, 1, 0, vector.Y, 0, 0, 1, vector.Z, 0, 0, 0, 1 });

        /// <summary>
        /// WorldToPlane throws in this stub, unlike AutoCAD, which builds the transform to the
        /// plane.
        /// </summary>
        public static Matrix3d WorldToPlane(Plane plane) => throw new NotSupportedException();

        internal Point3d Apply(Point3d p)
        {
            if (_m == null) return p;
            double x = _m[0] * p.X + _m[1] * p.Y + _m[2] * p.Z + _m[3];
            double y = _m[4] * p.X + _m[5] * p.Y + _m[6] * p.Z + _m[7];
            double z = _m[8] * p.X + _m[9] * p.Y + _m[10] * p.Z + _m[11];
            double w = _m[12] * p.X + _m[13] * p.Y + _m[14] * p.Z + _m[15];
            return w == 1 || w == 0 ? new Point3d(x, y, z) : new Point3d(x / w, y / w, z / w);
        }
    }

    public partial class Plane
    {
        /// <summary>
        /// The constructor ignores its origin and normal, unlike AutoCAD's Plane, which stores
        /// them.
        /// </summary>
        public Plane(Point3d origin, Vector3d normal) { }
    }

    public partial struct Scale3d
    {
        public Scale3d(double factor) : this(factor, factor, factor) { }
        public Scale3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public bool IsProportional() => X == Y && Y == Z;
    }

    public partial class Point2dCollection : Collection<Point2d> { }

    public partial class Point3dCollection : Collection<Point3d> { }

    public partial class DoubleCollection : Collection<double> { }
}
