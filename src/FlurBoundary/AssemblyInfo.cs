using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using Autodesk.AutoCAD.Runtime;

namespace FlurBoundary.AssemblyInfo
{
    /// <summary>
    /// Liest Name, Ort und Befehle der Assembly und übergibt sie an mInitialize
    /// </summary>
    public class AssemblyInfo : ToolMain.mInitialize
    {
        public AssemblyInfo()
        {
            Assembly _asm = Assembly.GetExecutingAssembly();
            ApplicationName = _asm.GetName().Name;
            ApplicationLocation = Path.GetDirectoryName(_asm.Location) + Path.DirectorySeparatorChar;
            ApplicationFilenBaseName = Path.GetFileNameWithoutExtension(_asm.Location);
            CommandsGlobal = new List<string>();
            CommandsLocal = new List<string>();
            CommandGroups = new List<string>();
            foreach (Type _t in _asm.GetTypes())
            {
                foreach (MethodInfo _m in _t.GetMethods())
                {
                    foreach (CommandMethodAttribute _cma in _m.GetCustomAttributes(typeof(CommandMethodAttribute), false))
                    {
                        // Globaler und lokaler Befehlsname sind gleich.
                        CommandsGlobal.Add(_cma.GlobalName);
                        CommandsLocal.Add(_cma.GlobalName);
                        if (!CommandGroups.Contains(_cma.GroupName))
                        {
                            CommandGroups.Add(_cma.GroupName);
                        }
                    }
                }
            }
        }
    }
}
