using System;
using System.Linq;
using Microsoft.Win32;

namespace csExtensions {
    /// <summary>
    /// Erweiterungen für die Registry (Microsoft.Win32.RegistryKey)
    /// </summary>
    internal static class _Registry {

        /// <summary>
        /// prüft, ob unter dem Schlüssel ein Unterschlüssel mit dem Namen existiert
        /// </summary>
        /// <param name="_key">Schlüssel (null ergibt false)</param>
        /// <param name="_Name">Name des Unterschlüssels</param>
        /// <returns>true, wenn der Unterschlüssel existiert</returns>
        internal static bool dtSubKey_Exist(this RegistryKey _key, string _Name) {
            // A null key stands for a level that could not be opened, so nothing exists below it.
            if (_key == null) return false;
            // Opened read-only only to test for it, and closed again at once.
            using (RegistryKey _subKey = _key.OpenSubKey(_Name)) {
                return _subKey != null;
            }
        }

        /// <summary>
        /// prüft, ob unter dem Schlüssel ein Wert mit dem Namen existiert
        /// </summary>
        /// <param name="_key">Schlüssel (null ergibt false)</param>
        /// <param name="_Name">Name des Wertes</param>
        /// <returns>true, wenn der Wert existiert</returns>
        internal static bool dtValue_Exist(this RegistryKey _key, string _Name) {
            if (_key == null) return false;
            // Registry value names ignore case, so the comparison does too.
            return _key.GetValueNames().Contains(_Name, StringComparer.OrdinalIgnoreCase);
        }
    }
}
