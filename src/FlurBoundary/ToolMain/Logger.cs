using System.IO;

namespace FlurBoundary.ToolMain
{
    /// <summary>
    /// Protokolldatei des Programms
    /// </summary>
    internal static class Logger
    {
        private static readonly string _LogFile = Path.Combine(Path.GetTempPath(), mInitialize._ToolName + ".log");

        /// <summary>
        /// Leert das Protokoll
        /// </summary>
        internal static void Clear()
        {
            File.WriteAllText(_LogFile, "");
        }
    }
}
