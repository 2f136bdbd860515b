using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace AcObjectExtensions
{
    /// <summary>
    /// AutoCAD - Auswahlsatz Extensions
    /// </summary>
    internal static class _EditorSelectionSet
    {
        /// <summary>
        /// Auswahl von Objekten eines Typs
        /// </summary>
        /// <param name="_ed">Editor</param>
        /// <param name="_Type">erlaubter Objekttyp (z. B. DBPoint)</param>
        /// <param name="_Message">Prompt</param>
        /// <param name="_FilterByType">nur Objekte dieses Typs wählbar?</param>
        internal static PromptSelectionResult dtSelectObjects(this Editor _ed, Type _Type, string _Message, bool _FilterByType)
        {
            PromptSelectionOptions _pso = new PromptSelectionOptions();
            _pso.MessageForAdding = _Message;
            // Der Filter vergleicht den DXF-Namen des Typs (DBPoint -> "POINT").
            SelectionFilter _sf = _FilterByType
                ? new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, RXObject.GetClass(_Type).DxfName) })
                : null;
            return _ed.GetSelection(_pso, _sf);
        }

        /// <summary>
        /// ObjectIds des Auswahlsatzes
        /// </summary>
        internal static IEnumerable<ObjectId> dtToObjectIdCollection(PromptSelectionResult _res)
        {
            return _res.Value.GetObjectIds();
        }
    }
}
