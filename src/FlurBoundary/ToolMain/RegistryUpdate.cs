/*
 * Writes and removes per-user demand-loading entries below the host product's user registry root
 * in HKEY_CURRENT_USER. CreateDemandLoadingEntries opens or creates the application key, sets its
 * four values and fills the Commands and Groups subkeys. DeleteDemandLoadingEntries checks that
 * the key exists before deleting its whole tree. Both build the path from ApplicationsKey, so they
 * address the same key.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Microsoft.Win32;

namespace FlurBoundary.ToolMain
{
    /// <summary>
    /// Einträge für das automatische Laden (Demand Loading) unter dem Produktschlüssel des Benutzers
    /// </summary>
    internal static class RegistryUpdate
    {
        private static string ApplicationsKey
        {
            // The trailing backslash lets callers append the application name directly.
            get { return HostApplicationServices.Current.UserRegistryProductRootKey + @"\Applications\"; }
        }

        /// <summary>
        /// Schreibt Applications\&lt;Name&gt; mit Loader, Befehlen und Befehlsgruppen
        /// </summary>
        internal static void CreateDemandLoadingEntries(string _AppName, string _DllPath, List<string> _CommandsGlobal, List<string> _CommandsLocal, List<string> _CommandGroups, int _LoadCtrls, bool _Managed)
        {
            using (RegistryKey _app = Registry.CurrentUser.CreateSubKey(ApplicationsKey + _AppName))
            {
                _app.SetValue("DESCRIPTION", _AppName);
                _app.SetValue("LOADCTRLS", _LoadCtrls, RegistryValueKind.DWord);
                _app.SetValue("LOADER", _DllPath);
                _app.SetValue("MANAGED", _Managed ? 1 : 0, RegistryValueKind.DWord);
                using (RegistryKey _cmds = _app.CreateSubKey("Commands"))
                {
                    // Names are paired by index, so _CommandsLocal needs at least as many entries
                    // as _CommandsGlobal; extra local names are ignored.
                    for (int i = 0; i < _CommandsGlobal.Count; i++)
                    {
                        _cmds.SetValue(_CommandsGlobal[i], _CommandsLocal[i]);
                    }
                }
                using (RegistryKey _grps = _app.CreateSubKey("Groups"))
                {
                    foreach (string _grp in _CommandGroups)
                    {
                        // Each group name is both value name and data; a repeated name just
                        // overwrites itself.
                        _grps.SetValue(_grp, _grp);
                    }
                }
            }
        }

        /// <summary>
        /// Entfernt Applications\&lt;Name&gt; samt Befehlen und Befehlsgruppen; gibt den entfernten Schlüssel zurück, null wenn es keinen gab
        /// </summary>
        internal static string DeleteDemandLoadingEntries(string _AppName)
        {
            string _key = ApplicationsKey + _AppName;
            // Opened read-only only to test for it, because DeleteSubKeyTree throws when the key
            // is missing.
            using (RegistryKey _app = Registry.CurrentUser.OpenSubKey(_key))
            {
                if (_app == null)
                {
                    return null;
                }
            }
            Registry.CurrentUser.DeleteSubKeyTree(_key);
            return _key;
        }
    }
}
