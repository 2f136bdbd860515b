using System;
using Autodesk.AutoCAD.Colors;

namespace AcObjectExtensions
{
    /// <summary>
    /// Farbwerte für Autodesk.AutoCAD.Colors.Color
    /// </summary>
    internal static class _Color
    {
        /// <summary>
        /// Farbe VonLayer (ByLayer)
        /// </summary>
        internal static Color _ByLayer
        {
            // Index 256 with ByLayer, the same value that _BlockReferenceExplode sets on texts. A
            // new instance each time, so no caller can change a shared one.
            get { return Color.FromColorIndex(ColorMethod.ByLayer, 256); }
        }
    }
}
