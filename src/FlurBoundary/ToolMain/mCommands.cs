/*
 * Registers the extension application and this command class with AutoCAD and defines three modal
 * commands in the tool's command group. The boundary command runs the tool only when the shared
 * license dialog exists and reports a valid license. The info command shows that dialog
 * modelessly. The unregister command deletes this application's demand-loading entries and reports
 * the outcome.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;

[assembly: ExtensionApplication(typeof(FlurBoundary.ToolMain.mInitialize))]
[assembly: CommandClass(typeof(FlurBoundary.ToolMain.mCommands))]

namespace FlurBoundary.ToolMain
{
    /// <summary>
    /// Die Befehle des Programms; die Namen stehen auch in commands.resx
    /// </summary>
    public class mCommands : mInitialize
    {
        /// <summary>
        /// A constant, because attribute arguments must be compile-time values.
        /// </summary>
        private const string _CommandGroup = mInitialize._ToolName;

        [CommandMethod(_CommandGroup, "FLURBOUNDARY", CommandFlags.Modal)]
        public void cmdFlurBoundary()
        {
            // Nur mit gültiger Lizenz; sonst bleibt die Zeichnung unverändert.
            if (mInitialize._lwDialog == null || !mInitialize._lwDialog.IsLicenseValid)
            {
                // A null dialog means no check happened; otherwise its StatusText explains the
                // failure.
                Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nKeine gültige Lizenz für " + mInitialize._ToolName + ": "
                    + (mInitialize._lwDialog == null ? "die Lizenz wurde nicht geprüft." : mInitialize._lwDialog.StatusText));
                return;
            }
            Tool.RunTool(false, false);
        }

        [CommandMethod(_CommandGroup, "LizenzInfo-FlurBoundary", CommandFlags.Modal)]
        public void cmdLizenzInfo()
        {
            Application.ShowModelessDialog(mInitialize._lwDialog);
        }

        [CommandMethod(_CommandGroup, "FLURBOUNDARYUNREGISTER", CommandFlags.Modal)]
        public void cmdFlurBoundaryUnregister()
        {
            // Null means no entry existed, so the message tells that case apart from a removal.
            string _removed = RegistryUpdate.DeleteDemandLoadingEntries(ApplicationName);
            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(_removed == null
                ? "\nKeine Einträge für das automatische Laden von " + ApplicationName + " gefunden."
                : "\nEinträge für das automatische Laden entfernt: HKEY_CURRENT_USER\\" + _removed);
        }
    }
}
