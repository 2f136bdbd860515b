using System;
using System.IO;

namespace AcObjectExtensions
{
    /// <summary>
    /// Erweiterungen für System.IO.FileInfo
    /// </summary>
    internal static class _FileInfo
    {
        /// <summary>
        /// liest die ganze Datei als Byte-Array (Blob)
        /// </summary>
        /// <param name="_fi">Datei</param>
        /// <returns>Inhalt der Datei</returns>
        internal static byte[] dtToBlob(this FileInfo _fi)
        {
            return File.ReadAllBytes(_fi.FullName);
        }
    }
}
