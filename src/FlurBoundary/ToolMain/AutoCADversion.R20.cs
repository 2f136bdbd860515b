using System;

namespace FlurBoundary.ToolMain
{
    /// <summary>
    /// ANGABE ZUR OBEREN AutoCAD-LIZENZSTUFE UND VERSION DIESES TOOLS
    /// </summary>
    public static class AutoCADversion
    {
        public const string CADSystem = "AutoCAD";

        /// <summary>
        /// Const values are compiled into every caller, so a change needs callers rebuilt.
        /// </summary>
        public const string Version = "R20.000";
    }
}
