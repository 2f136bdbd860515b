using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;


namespace AcObjectExtensions
{
    /// <summary>
    /// Hilfsklasse für DB-Funktionen
    /// </summary>
    static class Helper
    {
        #region "freie Funktionen"
        /// <summary>
        /// freie Funktion zum generieren einer Xrecord-Klasse,
        /// basierend auf den uebergebenen Datenwerten.
        /// Typenumsetzung zu native Datatypes.
        /// Datenstrings werden immer DXF-Code 1 geschrieben
        /// </summary>
        /// <param name="_datas">Dateninputarray</param>
        /// <returns>Xrecord</returns>
        internal static Xrecord MakeXRecord(object[] _datas)
        {
            // Strings go out as DXF code 1 (Text) and ints use code 90, because the non-XData
            // branch of GetTypedValue is used.
            Xrecord xrecord = new Xrecord();

            ResultBuffer rb = new ResultBuffer();

            foreach (object _dat in _datas)
            {
                // Null entries are skipped, so the record can hold fewer values than the input
                // array.
                if (_dat != null)
                {
                    rb.Add(GetTypedValue(_dat, false, 90));
                }
            }

            xrecord.Data = rb;

            return xrecord;
        }

        /// <summary>
        /// freie Funktion zum generieren eines Xrecords,
        /// basierend auf einem ResultBuffer
        /// </summary>
        /// <param name="_rb">Resultbuffer</param>
        /// <returns>Xrecord</returns>
        internal static Xrecord MakeXRecord(ResultBuffer _rb)
        {
            Xrecord xrecord = new Xrecord();

            // The buffer is used as it is given; the caller's ResultBuffer becomes the record
            // data.
            xrecord.Data = _rb;

            return xrecord;
        }

        /// <summary>
        /// freie Funktion zum generieren einer Xrecord-Klasse,
        /// basierend auf den uebergebenen Datenwerten.
        /// </summary>
        /// <param name="_datas">Dateninputarray</param>
        /// <returns>Xrecord</returns>
        internal static Xrecord MakeXRecord(TypedValue[] _datas)
        {
            Xrecord xrecord = new Xrecord();

            ResultBuffer rb = new ResultBuffer();

            foreach (TypedValue _dat in _datas)
            {
                rb.Add(_dat);
            }

            xrecord.Data = rb;

            return xrecord;
        }

        /// <summary>
        /// freie Funktion zum generieren einer Xrecord-Klasse,
        /// basierend auf den uebergebenen Datenwerten.
        /// Es ist der IntergerAsDxfCode zu hinterlegen.
        /// Es handelt sich um einen DXFCode
        /// </summary>
        /// <param name="_datas">Dateninputarray</param>
        /// <param name="_IntAsDxfCode">IntegerAsDxfCode</param>
        /// <returns>Xrecord</returns>
        internal static Xrecord MakeXRecord(object[] _datas,
            int _IntAsDxfCode)
        {
            Xrecord xrecord = new Xrecord();

            ResultBuffer rb = new ResultBuffer();

            // As in the overload without a code, null entries are skipped.
            foreach (object _dat in _datas)
            {
                // Ints are written with the given DXF code unchanged, because the XData flag is
                // false and no 1000 offset is added.
                if (_dat != null)
                    rb.Add(GetTypedValue(_dat, false, _IntAsDxfCode));
            }

            xrecord.Data = rb;

            return xrecord;
        }

        /// <summary>
        /// freie Funktion zum umwandeln eines Objekt in ein
        /// TypedValue mit einem nativen Datentyp
        /// ist der Datentyp nicht unterstuetzt, wird ein
        /// luzeres TypedValue zurueckgegeben
        /// </summary>
        /// <param name="_obj">Objekt</param>
        /// <returns>TypedValue</returns>
        internal static TypedValue GetTypedValue(object _obj)
        {
            // A null argument throws here, before any type test.
            Type type = _obj.GetType();

            if (type == typeof(string))
                return new TypedValue((int)DxfCode.XDataAsciiString,
                    (string)_obj);

            if (type == typeof(double))
                return new TypedValue((int)DxfCode.XDataReal,
                    (double)_obj);


            if (type == typeof(int))
                return new TypedValue((int)DxfCode.ExtendedDataInteger32, (int)_obj);

            // ObjectIds are stored as handle strings, which stay stable between sessions, unlike
            // the ObjectId itself.
            if (type == typeof(ObjectId))
                return new TypedValue((int)DxfCode.XDataHandle,
                    _ObjectId.dtToHandleString((ObjectId)_obj));
            if (type == typeof(Point2d))
                return new TypedValue((int)DxfCode.XDataXCoordinate,
                    (Point2d)_obj);

            if (type == typeof(Point3d))
                return new TypedValue((int)DxfCode.XDataXCoordinate,
                    (Point3d)_obj);

            if (type == typeof(LayerTableRecord))
                return new TypedValue((int)DxfCode.XDataLayerName,
                    ((LayerTableRecord)_obj).Name);


            // An unsupported type gives a default TypedValue instead of throwing, so the caller
            // must check for it.
            return new TypedValue();
        }

        /// <summary>
        /// freie Funktion zum umwandeln eines Objekt in ein
        /// TypedValue mit einem nativen Datentyp. Das Flag wird
        /// bei einigen Datentypen (2d Points) gesetzt, um die
        /// Benutztbarkeit in XData zu erhoehen. 
        /// </summary>
        /// <param name="_obj">Objekt</param>
        /// <param name="_asXData">Als XData setzen</param>
        /// <param name="_IntegerAsDxfCode">Integer als DXFCode</param>
        /// <returns>Typed Value</returns>
        internal static TypedValue GetTypedValue(object _obj, bool _asXData, int _IntegerAsDxfCode)
        {
            int add = 0;
            // The 1000 offset applies only to ints: with the XData flag set, code 70 becomes 1070.
            if (_asXData) add = 1000;

            Type type = _obj.GetType();

            // Strings become code 1000 in XData and code 1 (Text) otherwise.
            if (type == typeof(string))
            {
                if (_asXData)
                    return new TypedValue((int)DxfCode.XDataAsciiString,
                        (string)_obj);
                else
                    return new TypedValue((int)DxfCode.Text, (string)_obj);
            }

            if (type == typeof(double))
                return new TypedValue((int)DxfCode.XDataReal,
                    (double)_obj);

            if (type == typeof(int))
                return new TypedValue(_IntegerAsDxfCode + add,
                    (int)_obj);

            if (type == typeof(short))
                return new TypedValue((int)LispDataType.Int16,
                    (short)_obj);


            if (type == typeof(ObjectId))
                return new TypedValue((int)DxfCode.XDataHandle,
                    _ObjectId.dtToHandleString((ObjectId)_obj));

            if (type == typeof(Point2d))
                return new TypedValue((int)DxfCode.XDataXCoordinate,
                    (Point2d)_obj);

            // Unlike the overload without flags, 3D points use the world-coordinate code here.
            if (type == typeof(Point3d))
                return new TypedValue((int)DxfCode.XDataWorldXCoordinate,
                    (Point3d)_obj);

            // Bools map to the Lisp T and Nil types with the value -1; the existing comment notes
            // that 0 does not work.
            if (type == typeof(bool))
                if ((bool)_obj)
                    return new TypedValue((int)LispDataType.T_atom,
                        -1);
                else
                    return new TypedValue((int)LispDataType.Nil,
                        -1); //0 geht nicht

            if (type == typeof(LayerTableRecord))
                return new TypedValue((int)DxfCode.XDataLayerName,
                    ((LayerTableRecord)_obj).Name);

            // Unsupported types, bool among the supported ones aside, return an empty TypedValue.
            return new TypedValue();

        }

        /// <summary>
        /// freie Funktion zum Ermitteln der Druckerliste
        /// </summary>
        /// <returns>List<string> mit Druckernamen</returns>
        internal static List<string> GetPrinters()
        {
            PlotSettingsValidator _psv = PlotSettingsValidator.Current;

            System.Collections.Specialized.StringCollection _sc;

            _sc = _psv.GetPlotDeviceList();

            List<string> _names = new List<string>();
            // Copies the plotter names from the StringCollection into a List in the same order.
            for (int _i = 0; _i < _sc.Count; _i++) _names.Add(_sc[_i]);
            return _names;
        }

        /// <summary>
        /// freie Funktion zum Ermitteln der Plotstylplottabellen
        /// </summary>
        /// <returns>List<string> mit Namen</returns>
        internal static List<string> GetPlotStyleSheets()
        {
            PlotSettingsValidator _psv = PlotSettingsValidator.Current;

            System.Collections.Specialized.StringCollection _sc;

            _sc = _psv.GetPlotStyleSheetList();
            List<string> _names = new List<string>();
            for (int _i = 0; _i < _sc.Count; _i++) _names.Add(_sc[_i]);
            return _names;//listenlist
        }

        /// <summary>
        /// freie Funktion zum Ermitteln der kanonischen 
        /// Materialnamen der Druckvorgabe
        /// </summary>
        /// <returns>List<string> mit Namen</returns>
        internal static List<string> GetCaononicalMediaNames(
            PlotSettings _ps)
        {
            // The media names depend on the plot settings passed in, mainly on the device chosen
            // there.
            PlotSettingsValidator _psv = PlotSettingsValidator.Current;

            System.Collections.Specialized.StringCollection _sc;

            _sc = _psv.GetCanonicalMediaNameList(_ps);
            List<string> _names = new List<string>();
            for (int _i = 0; _i < _sc.Count; _i++) _names.Add(_sc[_i]);
            return _names;//listenlist
        }
        #endregion
    }

}


namespace AcObjectExtensions
{
    // AttributeCollection
    internal static class _AttributeCollection
    {
        /// <summary>
        /// freie Funktion zum wandeln der Attribute in 
        /// reine Texte. Das Original wird gelöscht.
        /// die neuen Texte (jetzt in MS) werden zurückgebeben.
        /// </summary>
        /// <param name="_atts">Attribute</param>
        /// <param name="_tr">Transaction</param>
        /// <param name="_DeleteAttribute">
        /// true, wenn Attribute gelöscht werden sollen
        /// </param>
        /// <returns>Liste mit neuen Texten</returns>
        internal static List<DBText> dtConvertToText(
            this AttributeCollection _atts, Transaction _tr,
            bool _DeleteAttribute)
        {
            List<DBText> _texts = new List<DBText>();

            try
            {
                foreach (ObjectId _AttId in _atts)
                {
                    if (!_AttId.IsErased)
                    {
                        using (AttributeReference _att =
                            (AttributeReference)_tr.GetObject(_AttId, OpenMode.ForRead))
                        {
                            // Only visible attributes are converted; hidden ones are at most
                            // erased, and only when deletion is asked for.
                            if (!_att.Invisible && _att.Visible)
                            {

                                // Attributes whose owning block reference is erased are left
                                // untouched.
                                if (!_att.OwnerId.IsErased)
                                {
                                    _texts.Add(
                                        _AttributReference.dtConvertToText(
                                        _att, _tr, _DeleteAttribute));
                                }
                            }
                            else
                            {
                                if (_DeleteAttribute)
                                {
                                    _att.UpgradeOpen();
                                    _att.Erase(true);
                                }
                            }
                        }

                    }
                }
            }
            catch
            {
                throw;
            }
            return _texts;
        }

        /// <summary>
        /// freie Funktion zum wandeln der Attribute ueber 
        /// ihre Object-ID in
        /// reine Texte. Das Original wird gelöscht.
        /// die neuen Texte (jetzt in MS) werden zurückgebeben.
        /// </summary>
        /// <param name="_atts">Attribute</param>
        /// <param name="_tr">Transaction</param>
        /// <param name="_DeleteAttribute">
        /// true, wenn Attribute gelöscht werden sollen
        /// </param>
        /// <returns>Liste mit neuen Texten</returns>
        internal static List<DBText> dtConvertToText(
            this ObjectIdCollection _atts,
            Transaction _tr, bool _DeleteAttribute)
        {
            List<DBText> _texts = new List<DBText>();

            try
            {
                foreach (ObjectId _AttId in _atts)
                {
                    if (!_AttId.IsErased)
                    {
                        using (AttributeReference _att =
                            (AttributeReference)_tr.GetObject(_AttId,
                            OpenMode.ForRead))
                        {

                            // Unlike the overload for an AttributeCollection, visibility is not
                            // checked, so hidden attributes are converted as well.
                            if (!_att.OwnerId.IsErased)
                            {
                                _texts.Add(
                                    _AttributReference.dtConvertToText(
                                    _att, _tr, _DeleteAttribute));
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            return _texts;
        }

        /// <summary>
        /// freie Funktion zum Löschen von Attributen.
        /// Es wird der ParentBlock über den Layer
        /// geprüft und gegebenfalls ein- und wieder
        /// ausgepowert. Dieser Layer wird nicht freigegeben.
        /// </summary>
        /// <param name="_atts">Attribute</param>
        /// <param name="_tr">Transaction</param>
        internal static void dtDeleteAll(
            this AttributeCollection _atts, Transaction _tr)
        {
            foreach (ObjectId _AttId in _atts)
            {
                if (!_AttId.IsErased)
                {
                    using (AttributeReference _att =
                        (AttributeReference)_tr.GetObject(_AttId, OpenMode.ForRead))
                    {

                        if (!_att.OwnerId.IsErased)
                        {
                            // The attribute's layer is checked and, when locked, unlocked for the
                            // erase; this flag records whether it needs locking again afterwards.
                            bool _wasLocked =
                                _Layer.dtLayerIsLocked(_att.LayerId, true, _tr);
                            // Write access is needed before the erase; on a locked layer that
                            // upgrade would fail.
                            _att.UpgradeOpen();
                            _att.Erase(true);
                            if (_wasLocked)
                                _Layer.dtLayerLockUnlock(_att.LayerId, true, _tr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// prineRia-Funktion
        /// Attribute werden um den Transformationsvektor verschoben.
        /// (auch wenn diese aus einem geschachtelten Block stammen).
        /// <seealso cref="dtTransformAttributes"/>
        /// </summary>
        /// <param name="_atts">Attribute</param>
        /// <param name="_tr">Transaction</param>
        /// <param name="_moveVector">Verschiebungsvektor</param>
        internal static void dtMoveAttributes(
            this AttributeCollection _atts, Transaction _tr,
            Vector3d _moveVector)
        {
            // A move is applied as a pure displacement matrix, so every attribute moves by the
            // same vector.
            Matrix3d _matrix =
                Matrix3d.Displacement(_moveVector);

            _atts.dtTransformAttributes(_tr, _matrix);
        }

        /// <summary>
        /// prineRia-Fucntion
        /// Attribute werden um die angegebe Transformationsmatrix
        /// verschoben (auch wenn diese aus einem geschachtelten Block stammen).
        /// </summary>
        /// <param name="_atts">Attribute</param>
        /// <param name="_tr">Transaction</param>
        /// <param name="_TransMatrix">Transformationsmatrix</param>
        internal static void dtTransformAttributes(
            this AttributeCollection _atts, Transaction _tr,
            Matrix3d _TransMatrix)
        {
            foreach (ObjectId _AttId in _atts)
            {
                // Erased attribute ids are not filtered here, unlike in the other methods.
                using (AttributeReference _att =
                    (AttributeReference)_tr.GetObject(_AttId, OpenMode.ForWrite))
                {
                    _att.TransformBy(_TransMatrix);
                }
            }
        }

        /// <summary>
        /// freie Funktion zum zurückgeben aller Attribute
        /// in eine Dictionary-Collection mit den
        /// Attributtags (variable im Block) als Schlüssel
        /// und ihr jeweiligen Inhalten (in der Zeichnung)
        /// </summary>
        /// <param name="_atts">Attribute</param>
        /// <param name="_tr">Transaction</param>
        /// <returns>Dictionary mit den Schlüssel = TAG</returns>
        internal static Dictionary<string, string> dtGetAttributes(
            this AttributeCollection _atts, Transaction _tr)
        {
            Dictionary<string, string> _dic =
                new Dictionary<string, string>();

            // Keeps every tag used so far, including the suffixed ones, so the suffixes chosen
            // below do not collide.
            List<string> _keys = new List<string>();

            Dictionary<ObjectId, string> _probs =
                new Dictionary<ObjectId, string>();

            foreach (ObjectId _AttId in _atts)
            {
                // Also skips attributes whose owner chain is erased.
                if (!_AttId.IsErased && !_AttId.IsEffectivelyErased)
                {
                    using (AttributeReference _att =
                        (AttributeReference)_tr.GetObject(_AttId, OpenMode.ForRead))
                    {
                        //nicht vorhandene Schluessel hinzufügen,
                        //die betroffenen Objekte als ObjectID für die
                        //Heilung speichern
                        if (!_dic.ContainsKey(_att.Tag))
                        {
                            _keys.Add(_att.Tag);
                            _dic.Add(_att.Tag, _att.TextString);
                        }
                        else
                        {
                            // Duplicate tags are collected and renamed after the first pass so the
                            // first occurrence keeps the plain tag.
                            _probs.Add(_AttId, _att.Tag);
                        }
                    }
                }
            }


            // defekte Attribute reparieren
            if (_probs.Count > 0)
            {
                foreach (KeyValuePair<ObjectId, string> _kv in _probs)
                {
                    // Picks the first free suffix: with tag A and A-1 already taken, the next
                    // duplicate becomes A-2.
                    int _i = 1;
                    while (_keys.Contains(_kv.Value + "-" + _i.ToString())) _i++;

                    using (AttributeReference _att =
                        (AttributeReference)_tr.GetObject(_kv.Key, OpenMode.ForRead))
                    {
                        // Only the dictionary key is suffixed; the attribute itself keeps its tag.
                        _keys.Add(_att.Tag + "-" + _i.ToString());
                        _dic.Add(_att.Tag + "-" + _i.ToString(), _att.TextString);
                    }
                }
            }

            return _dic;
        }

        /// <summary>
        /// freie Funktion zum zurückgeben aller Attribute
        /// in eine Dictionary-Collection mit den
        /// Attributtags (variable im Block) als Schlüssel
        /// und ihr jeweiligen ObjectID. Bei false wird lediglich
        /// die ObjectID zurückgegeben.
        /// </summary>
        /// <param name="_atts">Attribute</param>
        /// <param name="_tr">Transaction</param>
        /// <param name="_AsObjectId">true, wenn als ObjectID false,
        /// wenn als String</param>
        /// <returns>Dictionary mit den Schlüssel = TAG</returns>
        internal static Dictionary<string, object> dtGetAttributes(
            this AttributeCollection _atts, Transaction _tr,
            bool _AsObjectId)
        {
            Dictionary<string, object> _dic =
                new Dictionary<string, object>();

            // Tags are upper-cased, so tags that differ only by case count as duplicates; the
            // first one wins and later ones are dropped.
            foreach (ObjectId _AttId in _atts)
            {
                if (!_AttId.IsErased)
                {
                    using (AttributeReference _att =
                        (AttributeReference)_tr.GetObject(_AttId, OpenMode.ForRead))
                    {
                        // Both branches store the ObjectId; the flag does not change the result.
                        if (_AsObjectId)
                        {
                            try
                            {
                                _dic.Add(_att.Tag.ToUpper(), _AttId);
                            }
                            catch
                            {
                                continue;
                            }
                        }
                        else
                        {
                            try { _dic.Add(_att.Tag.ToUpper(), _AttId); }
                            catch { }
                        }
                    }
                }
            }

            return _dic;
        }

        /// <summary>
        /// freie Funktion zum Einsetzen neuer Attributtexte anhand
        /// einer Dictionary-Collection.
        /// Key = Attribute-TAG,
        /// Value = Neuer Text
        /// </summary>
        /// <param name="_atts">Attribute</param>
        /// <param name="_tr">Transaction</param>
        /// <param name="_NewValues">
        /// Dictionary mit den Schlüssel = TAG
        /// </param>
        internal static void dtSetAttributes(
            this AttributeCollection _atts, Transaction _tr,
            Dictionary<string, string> _NewValues)
        {
            foreach (ObjectId _AttId in _atts)
            {
                using (AttributeReference _att =
                    (AttributeReference)_tr.GetObject(_AttId, OpenMode.ForRead)) 
                {
                    // Looks up the exact tag first and falls back to the upper-case tag, so keys
                    // returned by the ObjectId variant also match.
                    if (_NewValues.ContainsKey(_att.Tag))
                    {
                        try
                        {
                            // Opens for write only when a new value exists; a failed upgrade, for
                            // example on a locked layer, skips this attribute.
                            _att.UpgradeOpen();
                            _att.TextString = _NewValues[_att.Tag];
                        }
                        catch { continue; }
                    }
                    else
                    {
                        if (_NewValues.ContainsKey(_att.Tag.ToUpper()))
                        {
                            try
                            {
                                _att.UpgradeOpen();
                                _att.TextString = _NewValues[_att.Tag.ToUpper()];
                            }
                            catch { }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// freie Funktion zum Setzen neuer Attributbreiten
        /// anhand einer Dictionary-Collection.
        /// Key = Attribute_TAG,
        /// Value = Neue Breite
        /// <seealso cref="dtSetAttributesRotation"/>    
        /// </summary>
        /// <param name="_atts">Attribute</param>
        /// <param name="_tr">Transaction</param>
        /// <param name="_NewWidths">Dictionary key = TAG,
        /// value = Breitenfaktor</param>
        internal static void dtSetAttributesWidthFactors(
            this AttributeCollection _atts, Transaction _tr,
            Dictionary<string, double> _NewWidths)
        {
            foreach (ObjectId _AttId in _atts)
            {
                using (AttributeReference _att =
                    (AttributeReference)_tr.GetObject(_AttId, OpenMode.ForWrite))
                {
                    // Tag matching is case-sensitive here, with no upper-case fallback.
                    if (_NewWidths.ContainsKey(_att.Tag))
                    {
                        _att.WidthFactor = _NewWidths[_att.Tag];
                    }
                }
            }
        }

        /// <summary>
        /// freie Funktion zum Setzen neuer Attributwinkel
        /// anhand einer Dictionary-Collection. Diese Funktion
        /// addiert den Winkel zum bisherigen Winkel hinzu oder
        /// ersetzt den Attributwert wenn die entsprechende
        /// Flag gesetzt ist.
        /// Key = Attribute_TAG; Value = Winkel im Bogenmaß.
        /// <seealso cref="dtSetAttributesWidthFactors"/>
        /// </summary>
        /// <param name="_atts">Attribute</param>
        /// <param name="_tr">Transaction</param>
        /// <param name="_NewRotations">TAG, Wert(rad)</param>
        /// <param name="_Add">true = bisherigem Wert addieren,
        /// false = setzen/ersetzen</param>
        internal static void dtSetAttributesRotation(
            this AttributeCollection _atts, Transaction _tr,
            Dictionary<string, double> _NewRotations, bool _Add)
        {
            foreach (ObjectId _AttId in _atts)
            {
                using (AttributeReference _att =
                    (AttributeReference)_tr.GetObject(_AttId, OpenMode.ForWrite))
                {
                    if (_NewRotations.ContainsKey(_att.Tag))
                        _att.Rotation = _Add ? _att.Rotation +
                            _NewRotations[_att.Tag] : 
                            _NewRotations[_att.Tag];
                }
            }
        }

        /// <summary>
        /// prineRia-Funktion
        /// freie Funktion zum Lösen der Feldverbindung der
        /// Attribute und ihrem Attributwert
        /// </summary>
        /// <param name="_atts">Attributecollection</param>
        /// <param name="_tr">Transaction</param>
        internal static void dtRemoveFieldLinks(
            this AttributeCollection _atts, Transaction _tr)
        {
            // The current text of each attribute is read before its field link is removed, then
            // written back to the same attribute, so the shown value stays as plain text (also with
            // duplicate tags).
            foreach (ObjectId _AttId in _atts)
            {

                using (AttributeReference _att =
                    (AttributeReference)_tr.GetObject(_AttId, OpenMode.ForWrite))
                {
                    if (_att.HasFields)
                    {
                        string _text = _att.TextString;
                        _att.RemoveField();
                        _att.TextString = _text;
                    }
                }
            }
        }
    }
}
