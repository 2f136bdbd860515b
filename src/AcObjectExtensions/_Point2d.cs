using System;
using Autodesk.AutoCAD.Geometry;

namespace AcObjectExtensions
{
    /// <summary>
    /// Erweiterungen für Autodesk.AutoCAD.Geometry.Point2d
    /// </summary>
    internal static class _Point2d
    {
        /// <summary>
        /// wandelt den 2D-Punkt in einen 3D-Punkt mit Z = 0
        /// </summary>
        /// <param name="_pt">Punkt</param>
        /// <returns>Point3d (X, Y, 0)</returns>
        internal static Point3d dtToPoint3d(this Point2d _pt)
        {
            return new Point3d(_pt.X, _pt.Y, 0.0);
        }
    }
}
