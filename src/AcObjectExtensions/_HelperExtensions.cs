using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using csExtensions;

namespace AcObjectExtensions
{
    /// <summary>
    /// allgemeine Hilfsfunktionen (Platzhaltervergleich, Dictionary-Schlüssel)
    /// </summary>
    internal static class _HelperExtensions
    {
        /// <summary>
        /// Platzhaltervergleich: "?" = 1 Zeichen beliebig, "*" = beliebig viele Zeichen in Folge beliebig.
        /// Der ganze Text muss zum Muster passen; Groß-/Kleinschreibung wird unterschieden.
        /// </summary>
        /// <param name="_text">Text</param>
        /// <param name="_pattern">Muster mit Platzhaltern</param>
        /// <returns>true, wenn der Text zum Muster passt</returns>
        internal static bool dtWcMatch(this string _text, string _pattern)
        {
            // The pattern is turned into an anchored regular expression: every other character is
            // escaped so it matches literally, and [\s\S] lets the wildcards match any character,
            // line breaks included. The match itself is done by _String.dtMatchIt.
            string _rx = "^" + Regex.Escape(_pattern).Replace(@"\*", @"[\s\S]*").Replace(@"\?", @"[\s\S]") + "$";
            return _rx.dtMatchIt(_text);
        }

        /// <summary>
        /// liefert eine Kopie des Dictionarys mit Schlüsseln in Großbuchstaben
        /// (für einen Vergleich ohne Beachtung der Groß-/Kleinschreibung)
        /// </summary>
        /// <param name="_dic">Dictionary</param>
        /// <returns>neues Dictionary mit Schlüsseln in Großbuchstaben</returns>
        internal static Dictionary<string, T> dtKeyToUpper<T>(this Dictionary<string, T> _dic)
        {
            // Upper-casing is done by _String.dtToUpper, so keys change exactly like its lists.
            List<string> _keys = _dic.Keys.ToList();
            List<string> _keysUpper = _keys.dtToUpper();

            Dictionary<string, T> _ret = new Dictionary<string, T>();
            for (int _i = 0; _i < _keys.Count; _i++)
            {
                // Keys that differ only in case fall together; the first one in the dictionary's
                // order keeps its value.
                if (!_ret.ContainsKey(_keysUpper[_i]))
                    _ret.Add(_keysUpper[_i], _dic[_keys[_i]]);
            }
            return _ret;
        }
    }
}
