using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;

namespace AcObjectExtensions
{
    /// <summary>
    /// Erweiterungen für Autodesk.AutoCAD.DatabaseServices.BlockReference
    /// </summary>
    internal static class _BlockReference
    {
        /// <summary>
        /// erzeugt die Attributreferenzen der Blockreferenz aus den Attributdefinitionen ihres Blocks.
        /// Die Blockreferenz muss bereits in der Datenbank und für Schreibzugriff offen sein.
        /// Es wird nicht committet; Werte danach z.B. mit dtSetAttributes setzen.
        /// </summary>
        /// <param name="_br">Blockreferenz</param>
        /// <param name="_tr">Transaction</param>
        internal static void dtAddBlockAttributes(this BlockReference _br, Transaction _tr)
        {
            using (BlockTableRecord _btr = (BlockTableRecord)_tr.GetObject(_br.BlockTableRecord, OpenMode.ForRead))
            {
                if (!_btr.HasAttributeDefinitions) return;

                foreach (ObjectId _entId in _btr)
                {
                    using (DBObject _obj = _tr.GetObject(_entId, OpenMode.ForRead))
                    {
                        AttributeDefinition _adef = _obj as AttributeDefinition;
                        // Constant attributes are shown by the definition itself and get no
                        // reference.
                        if (_adef == null || _adef.Constant) continue;

                        using (AttributeReference _attr = new AttributeReference())
                        {
                            // The same steps as in _BlockTableRecord.dtAddAttributes: the
                            // definition is mapped through the block transform, so the attribute
                            // takes the reference's position, scale and rotation, and starts with
                            // the definition's default text.
                            _attr.SetAttributeFromBlock(_adef, _br.BlockTransform);
                            _attr.Position = _adef.Position.TransformBy(_br.BlockTransform);
                            _br.AttributeCollection.AppendAttribute(_attr);

                            _tr.AddNewlyCreatedDBObject(_attr, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// prüft, ob die Blockreferenz geklippt ist (aktiver räumlicher Filter, XCLIP)
        /// </summary>
        /// <param name="_br">Blockreferenz</param>
        /// <param name="_tr">Transaction</param>
        /// <param name="_FilterId">ObjectId des räumlichen Filters, sonst ObjectId.Null</param>
        /// <returns>true, wenn geklippt</returns>
        internal static bool dtIsClippedBlockreference(this BlockReference _br, Transaction _tr, out ObjectId _FilterId)
        {
            _FilterId = ObjectId.Null;

            // A clip is stored in the reference's extension dictionary, under ACAD_FILTER and
            // there under SPATIAL.
            if (_br.ExtensionDictionary.IsNull) return false;

            ObjectId _SpatialId = ObjectId.Null;
            using (DBDictionary _ExtDic = (DBDictionary)_tr.GetObject(_br.ExtensionDictionary, OpenMode.ForRead))
            {
                if (!_ExtDic.Contains("ACAD_FILTER")) return false;
                using (DBDictionary _FilterDic = (DBDictionary)_tr.GetObject(_ExtDic.GetAt("ACAD_FILTER"), OpenMode.ForRead))
                {
                    if (!_FilterDic.Contains("SPATIAL")) return false;
                    _SpatialId = _FilterDic.GetAt("SPATIAL");
                }
            }
            if (_SpatialId.IsNull || _SpatialId.IsErased) return false;

            // A clip that was switched off (XCLIP Aus) does not count.
            using (SpatialFilter _Filter = (SpatialFilter)_tr.GetObject(_SpatialId, OpenMode.ForRead))
            {
                if (!_Filter.Definition.Enabled) return false;
            }

            _FilterId = _SpatialId;
            return true;
        }

        /// <summary>
        /// liefert alle Attribute der Blockreferenz als Dictionary (Schlüssel = TAG, Wert = Text)
        /// </summary>
        /// <param name="_br">Blockreferenz</param>
        /// <param name="_tr">Transaction</param>
        /// <returns>Dictionary mit den Schlüssel = TAG</returns>
        internal static Dictionary<string, string> dtGetAttributes(this BlockReference _br, Transaction _tr)
        {
            return _br.AttributeCollection.dtGetAttributes(_tr);
        }

        /// <summary>
        /// liefert die Eigenschaften einer dynamischen Blockreferenz (Schlüssel = Name, Wert = Wert)
        /// </summary>
        /// <param name="_br">Blockreferenz</param>
        /// <returns>Dictionary der dynamischen Eigenschaften (leer bei nicht dynamischen Blöcken)</returns>
        internal static Dictionary<string, object> dtGetDynamicProperty(this BlockReference _br)
        {
            Dictionary<string, object> _dic = new Dictionary<string, object>();
            if (!_br.IsDynamicBlock) return _dic;

            foreach (DynamicBlockReferenceProperty _prop in _br.DynamicBlockReferencePropertyCollection)
            {
                // A name can occur more than once (e.g. "Origin"); the first one is kept.
                if (!_dic.ContainsKey(_prop.PropertyName))
                    _dic.Add(_prop.PropertyName, _prop.Value);
            }
            return _dic;
        }

        /// <summary>
        /// setzt eine Eigenschaft einer dynamischen Blockreferenz über ihren Namen.
        /// Die Blockreferenz muss in der Datenbank sein.
        /// </summary>
        /// <param name="_br">Blockreferenz</param>
        /// <param name="_Name">Name der Eigenschaft</param>
        /// <param name="_Value">neuer Wert</param>
        /// <returns>true, wenn die Eigenschaft gesetzt wurde</returns>
        internal static bool dtSetDynamicProperty(this BlockReference _br, string _Name, object _Value)
        {
            if (!_br.IsDynamicBlock) return false;

            foreach (DynamicBlockReferenceProperty _prop in _br.DynamicBlockReferencePropertyCollection)
            {
                // Read-only properties (e.g. "Origin") are skipped, so copying every property of
                // one reference onto another sets only those that can be set.
                if (_prop.PropertyName == _Name && !_prop.ReadOnly)
                {
                    try
                    {
                        _prop.Value = _Value;
                        return true;
                    }
                    catch
                    {
                        // A value the property does not accept (wrong type or outside its
                        // allowed values) leaves it unchanged.
                        return false;
                    }
                }
            }
            return false;
        }
    }
}
