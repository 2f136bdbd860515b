using System;
using System.IO;

namespace AcObjectExtensions
{
    /// <summary>
    /// Erweiterungen für Dateipfade (string)
    /// </summary>
    internal static class _FilePath
    {
        /// <summary>
        /// schreibt ein Byte-Array (Blob) in die Datei; eine vorhandene Datei wird überschrieben
        /// </summary>
        /// <param name="_Path">Dateipfad</param>
        /// <param name="_Blob">Daten</param>
        internal static void dtBlobToFile(this string _Path, byte[] _Blob)
        {
            File.WriteAllBytes(_Path, _Blob);
        }
    }
}
