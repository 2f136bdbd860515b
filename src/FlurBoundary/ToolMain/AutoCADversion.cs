namespace FlurBoundary.ToolMain
{
    public static class AutoCADversion
    {
        /// <summary>
        /// Das verwendete CAD-System
        /// </summary>
        public const string CADSystem = "AutoCAD";
        /// <summary>
        /// Die AutoCAD-Version
        /// </summary>
        public const string Version = "R18.200";
    }
}
