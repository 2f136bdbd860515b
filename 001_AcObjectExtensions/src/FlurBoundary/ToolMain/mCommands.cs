using Autodesk.AutoCAD.Runtime;

[assembly: ExtensionApplication(typeof(FlurBoundary.ToolMain.mInitialize))]
[assembly: CommandClass(typeof(FlurBoundary.ToolMain.mCommands))]

namespace FlurBoundary.ToolMain
{
    /// <summary>
    /// Die Befehle des Programms; die Namen stehen auch in commands.resx
    /// </summary>
    public class mCommands
    {
        private const string _CommandGroup = mInitialize._ToolName;

        [CommandMethod(_CommandGroup, "FLURBOUNDARY", CommandFlags.Modal)]
        public void cmdFlurBoundary()
        {
            Tool.RunTool(false, false);
        }

        [CommandMethod(_CommandGroup, "LizenzInfo-FlurBoundary", CommandFlags.Modal)]
        public void cmdLizenzInfo()
        {
        }

        [CommandMethod(_CommandGroup, "FLURBOUNDARYUNREGISTER", CommandFlags.Modal)]
        public void cmdFlurBoundaryUnregister()
        {
        }
    }
}
