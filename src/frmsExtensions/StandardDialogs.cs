using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace frmsExtensions
{
    /// <summary>
    /// Dateifilter der Standarddialoge
    /// </summary>
    public enum StandardFileExtensions
    {
        AutoCADDrawing,
    }

    /// <summary>
    /// Standard-Dateidialoge
    /// </summary>
    public static class StandardDialogs
    {
        /// <summary>
        /// Datei öffnen
        /// </summary>
        /// <param name="_asm">Assembly, deren Ordner als Startordner dient; null = Standard</param>
        /// <param name="_filter">Dateifilter</param>
        /// <returns>Pfad oder "" bei Abbruch</returns>
        public static string dtOpenFileDialog(Assembly _asm, StandardFileExtensions _filter)
        {
            using (OpenFileDialog _ofd = new OpenFileDialog())
            {
                _ofd.Filter = FilterOf(_filter);
                _ofd.CheckFileExists = true;
                if (_asm != null && !string.IsNullOrEmpty(_asm.Location))
                    _ofd.InitialDirectory = Path.GetDirectoryName(_asm.Location);
                return _ofd.ShowDialog() == DialogResult.OK ? _ofd.FileName : "";
            }
        }

        static string FilterOf(StandardFileExtensions _filter)
        {
            switch (_filter)
            {
                case StandardFileExtensions.AutoCADDrawing:
                default:
                    return "AutoCAD-Zeichnung (*.dwg)|*.dwg";
            }
        }
    }
}
