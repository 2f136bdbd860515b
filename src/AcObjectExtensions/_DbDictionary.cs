using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace AcObjectExtensions
{
    /// <summary>
    /// Erweiterungen für Autodesk.AutoCAD.DatabaseServices.DBDictionary
    /// </summary>
    internal static class _DbDictionary
    {
        /// <summary>
        /// liefert die Namen (Schlüssel) aller Einträge des Dictionarys
        /// </summary>
        /// <param name="_dic">geöffnetes Dictionary</param>
        /// <returns>Liste der Schlüssel in der Reihenfolge des Dictionarys</returns>
        internal static List<string> dtGetKeys(this DBDictionary _dic)
        {
            List<string> _keys = new List<string>();
            // The keys keep their spelling; callers that ignore case compare them upper-cased.
            foreach (DBDictionaryEntry _entry in _dic)
            {
                _keys.Add(_entry.Key);
            }
            return _keys;
        }
    }
}
