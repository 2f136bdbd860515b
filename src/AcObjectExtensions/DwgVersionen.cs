using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace AcObjectExtensions
{
    /// <summary>
    /// DWG-Versionen zum Speichern, von neu nach alt
    /// </summary>
    internal static class DwgVersionen
    {
        /// <summary>
        /// DWG-Versionen: zuerst die Version der laufenden Anwendung, dann von neu nach alt
        /// (2018, 2013, 2010, 2007, 2004, 2000). dtConvertBlockTableRecordToStream überspringt den
        /// ersten Eintrag und versucht die übrigen der Reihe nach; eine Version, die die laufende
        /// Anwendung nicht schreiben kann, scheitert beim Speichern, dann gilt die nächste.
        /// </summary>
        internal static IEnumerable<DwgVersion> DwgVersions
        {
            // A new list each time, so a caller that changes it changes only its own copy.
            get
            {
                return new List<DwgVersion>
                {
                    DwgVersion.Current,
                    DwgVersion.AC1032,
                    DwgVersion.AC1027,
                    DwgVersion.AC1024,
                    DwgVersion.AC1021,
                    DwgVersion.AC1018,
                    DwgVersion.AC1015
                };
            }
        }
    }
}
