/*
 * Extends mInitialize with a shared status-dialog slot and a helper that refreshes the shared
 * database, document and editor references from the host. A registry helper walks Software, then
 * the key named by _Company, then Global, to read a ShowUpdateInfo flag.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Colors;
using FlurBoundary.ToolMain;
using System.ComponentModel;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace acMain
{
    internal class acMain : mInitialize
    {
        #region Allgemein
        /// <summary>
        /// Status-Dialog für die Fortschrittsanzeige
        /// </summary>
        protected static AcObjectExtensions.StatusDialog.StatusWindow _StatusDialog;

        // ***************************************
        /// <summary>
        /// ermittelt die aktuelle Zeichnung, das Dokument und den Editor
        /// </summary>
        static internal void _myInit()
        {
            _db = HostApplicationServices.WorkingDatabase;
            _doc = Application.DocumentManager.MdiActiveDocument;
            _ed = _doc.Editor;
        }

        public static void ShowUpdateInfo()
        {
        }

        #region Info-Panel
        public static void ShowUpdateInfo(object _ICM)
        {
        }


        /// <summary>
        /// Returns true only when the whole key path exists and holds a ShowUpdateInfo value; the
        /// out flag is true only when that value's string form is exactly "1". For example, a DWORD
        /// 1 gives "1" and true, while "yes" gives false. Reassigning _reg only changes the local
        /// copy, not the caller's key.
        /// </summary>
        private static bool ShowUpdateInfoExist(Microsoft.Win32.RegistryKey _reg, out bool _ShowUpdateInfo)
        {
            _ShowUpdateInfo = false;
            bool _result = false;
            _reg = _reg.OpenSubKey("Software");
            if (csExtensions._Registry.dtSubKey_Exist(_reg, _Company))
            {

                _reg = _reg.OpenSubKey(_Company);
                if (csExtensions._Registry.dtSubKey_Exist(_reg, "Global"))
                {
                    _reg = _reg.OpenSubKey("Global");
                    if (csExtensions._Registry.dtValue_Exist(_reg, "ShowUpdateInfo"))
                    {
                        _result = true;
                        _ShowUpdateInfo = _reg.GetValue("ShowUpdateInfo").ToString() == "1";
                    }
                }
            }
            return _result;
        } 
        #endregion

        #endregion
    }
}
