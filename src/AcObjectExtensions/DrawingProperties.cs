using System;
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;

namespace AcObjectExtensions
{
    /// <summary>
    /// Zeichnungseigenschaften (Database.SummaryInfo)
    /// </summary>
    internal static class DrawingProperties
    {
        /// <summary>
        /// setzt eine benutzerdefinierte Zeichnungseigenschaft. Wirkt direkt auf die SummaryInfo der Datenbank.
        /// </summary>
        /// <param name="_db">Database</param>
        /// <param name="_Name">Name der Eigenschaft</param>
        /// <param name="_Value">Wert</param>
        /// <param name="_Overwrite">false = ein vorhandener Wert bleibt erhalten</param>
        internal static void dtSetCostumProperties(this Database _db, string _Name, string _Value, bool _Overwrite)
        {
            // The summary info is read-only; a builder copy is changed and written back whole.
            DatabaseSummaryInfoBuilder _Builder = new DatabaseSummaryInfoBuilder(_db.SummaryInfo);
            IDictionary _Custom = _Builder.CustomPropertyTable;

            // Property names are matched without regard to case, so "Projekt" and "PROJEKT" are
            // the same property and the existing spelling is kept.
            object _ExistingKey = null;
            foreach (object _key in _Custom.Keys)
            {
                if (string.Equals(_key as string, _Name, StringComparison.OrdinalIgnoreCase))
                {
                    _ExistingKey = _key;
                    break;
                }
            }

            if (_ExistingKey != null)
            {
                if (!_Overwrite) return;
                _Custom[_ExistingKey] = _Value;
            }
            else
            {
                _Custom.Add(_Name, _Value);
            }

            _db.SummaryInfo = _Builder.ToDatabaseSummaryInfo();
        }
    }
}
