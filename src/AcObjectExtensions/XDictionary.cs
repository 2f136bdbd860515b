/*
 * Stores and reads program data in an object's extension dictionary, as an Xrecord filed under an
 * application-name key. GetXdata follows the object to its extension dictionary and then to the
 * named Xrecord, and copies its TypedValues into a list. AppendXDictAt builds an Xrecord through
 * MakeXRecord and files it with SetAt, which replaces any entry of that name. The MakeXRecord
 * overloads turn object arrays, TypedValue arrays or a ResultBuffer into record data, and
 * GetTypedValue maps each CLR type to a DXF group code. Methods that open objects use the
 * database's top transaction, so the caller must have one open and commit it. ObjectID2Handle and
 * Handle2ObjectID convert between ids and hexadecimal handle strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.Windows.Forms;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Colors;

namespace AcObjectExtensions
{ 
    internal static class XDictionary
    {
        /// <summary>
        /// Ermittelt die AutoCAD-XData der Programmkennung
        /// </summary>
        /// <param name="_oid">die XData-Trägerkomponente</param>
        /// <param name="_ApplicationNameDisplayed">die im Programm verwendete Programmkennung</param>
        /// <returns>die XData-Künette der im Programm verwendete Programmkennung</returns>
        internal static List<TypedValue> GetXdata(ObjectId _oid,string _ApplicationNameDisplayed)
        {
            // An empty list comes back for a null id, a missing extension dictionary or a missing
            // key, so callers cannot tell absence from an empty record.
            List<TypedValue> _result = new List<TypedValue>();

            // ***************************************
            if (_oid != ObjectId.Null)
            {
                Database db = _oid.Database;
                // TopTransaction is null when no transaction is running, and GetObject then fails,
                // so callers must wrap this call in a started transaction.
                Transaction _tr = db.TransactionManager.TopTransaction;

                // ***************************************
                using (DBObject _DbO = _tr.GetObject(_oid, OpenMode.ForRead))
                {
                    // ***************************************
                    if (_DbO.ExtensionDictionary != ObjectId.Null)
                    {
                        ObjectId _XDictId = _DbO.ExtensionDictionary;
                        using (DBObject _DbO2 = _tr.GetObject(_XDictId, OpenMode.ForRead))
                        {
                            // ***************************************
                            DBDictionary _XDictionary = _DbO2 as DBDictionary;
                            // The lookup is by exact key, so reading must use the same application
                            // name that was used when writing.
                            if (_XDictionary.Contains(_ApplicationNameDisplayed))
                            {
                                ObjectId _xDataId = _XDictionary.GetAt(_ApplicationNameDisplayed);
                                using (Xrecord _xRecord = _tr.GetObject(_xDataId, OpenMode.ForRead) as Xrecord)
                                {
                                    ResultBuffer _rb = _xRecord.Data;
                                    // ***************************************
                                    foreach (TypedValue _tv in _rb)
                                    {
                                        // Values are copied in stored order, so list positions
                                        // match the order the record was written in.
                                        _result.Add(_tv);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return _result;
        }
        /// <summary>
        /// Ergänzt das AutoCAD-XData mit einen Eintrag
        /// </summary>
        /// <param name="_oid">die XData-Trägerkomponente</param>
        /// <param name="_ApplicationNameDisplayed">die im Programm verwendete Programmkennung</param>
        /// <param name="_Datas">die hinzuzufügenden Informationen</param>
        internal static void AppendXDictAt(ObjectId _oid, string _ApplicationNameDisplayed, object[] _Datas)
        {
            // A null id makes the call do nothing, without an error.
            if (_oid != ObjectId.Null)
            {
                Database db = _oid.Database;
                Transaction _tr = db.TransactionManager.TopTransaction;

                // ***************************************
                using (DBObject _DbO = _tr.GetObject(_oid, OpenMode.ForWrite))
                using (Xrecord _xRecord = MakeXRecord(_Datas))
                {
                    // ***************************************
                    if (_DbO.ExtensionDictionary == ObjectId.Null)
                    {
                        // The dictionary is created only when missing, so existing entries under
                        // other keys are kept.
                        _DbO.CreateExtensionDictionary();
                    }
                    ObjectId _XDictId = _DbO.ExtensionDictionary;
                    using (DBObject _DbO2 = _tr.GetObject(_XDictId, OpenMode.ForWrite))
                    {
                        // ***************************************
                        DBDictionary _XDictionary = _DbO2 as DBDictionary;
                        // SetAt replaces an existing entry with the same key, so calling with {1}
                        // and then {2} leaves only a record holding {2} rather than both.
                        _XDictionary.SetAt(_ApplicationNameDisplayed, _xRecord);
                        // Registering the new Xrecord with the transaction after SetAt makes it
                        // commit or roll back together with the dictionary change.
                        _tr.AddNewlyCreatedDBObject(_xRecord, true);
                    }
                }
            }
        }
        /// <summary>
        /// Ergänzt das AutoCAD-XData mit einen Eintrag
        /// </summary>
        /// <param name="_oid">die XData-Trägerkomponente</param>
        /// <param name="_ApplicationNameDisplayed">die im Programm verwendete Programmkennung</param>
        /// <param name="_Datas">die hinzuzufügenden Informationen</param>
        internal static void AppendXDictAt(ObjectId _oid, string _ApplicationNameDisplayed, TypedValue[] _Datas)
        {
            // Precondition: _oid must be a valid id, because its Database and that database's top
            // transaction are used directly without checks.
            Database db = _oid.Database;
            Transaction _tr = db.TransactionManager.TopTransaction;

            // ***************************************
            using (DBObject _DbO = _tr.GetObject(_oid, OpenMode.ForWrite))
            using (Xrecord _xRecord = MakeXRecord(_Datas))
            {
                // ***************************************
                _DbO.CreateExtensionDictionary();
                ObjectId _XDictId = _DbO.ExtensionDictionary;
                using (DBObject _DbO2 = _tr.GetObject(_XDictId, OpenMode.ForWrite))
                {
                    // ***************************************
                    DBDictionary _XDictionary = _DbO2 as DBDictionary;
                    _XDictionary.SetAt(_ApplicationNameDisplayed, _xRecord);
                    _tr.AddNewlyCreatedDBObject(_xRecord, true);
                }
            }
        }
        /// <summary>
        /// Ergänzt das AutoCAD-XData mit einen Eintrag
        /// </summary>
        /// <param name="_oid">die XData-Trägerkomponente</param>
        /// <param name="_ApplicationNameDisplayed">die im Programm verwendete Programmkennung</param>
        /// <param name="_Datas">die hinzuzufügenden Informationen</param>
        internal static void AppendXDictAt(ObjectId _oid, string _ApplicationNameDisplayed, ResultBuffer _Datas)
        {
            // Works like the TypedValue overload, but the ResultBuffer goes into the record as
            // given, with no conversion.
            Database db = _oid.Database;
            Transaction _tr = db.TransactionManager.TopTransaction;

            // ***************************************
            using (DBObject _DbO = _tr.GetObject(_oid, OpenMode.ForWrite))
            using (Xrecord _xRecord = MakeXRecord(_Datas))
            {
                // ***************************************
                _DbO.CreateExtensionDictionary();
                ObjectId _XDictId = _DbO.ExtensionDictionary;
                using (DBObject _DbO2 = _tr.GetObject(_XDictId, OpenMode.ForWrite))
                {
                    // ***************************************
                    DBDictionary _XDictionary = _DbO2 as DBDictionary;
                    // Replaces any existing record under this key, as in the other overloads.
                    _XDictionary.SetAt(_ApplicationNameDisplayed, _xRecord);
                    _tr.AddNewlyCreatedDBObject(_xRecord, true);
                }
            }
        }
        /// <summary>
        /// Ermittelt die im Xrecord verwalteten Information
        /// </summary>
        /// <param name="_datas">Xrecord</param>
        /// <returns>Xrecord verwaltete Daten</returns>
        internal static Xrecord MakeXRecord(object[] _datas)
        {
            // Null elements are skipped, and each other element is converted with _asXData false
            // and integer code 90. An int 5 therefore becomes (90, 5), a string becomes a
            // DxfCode.Text value, and an unsupported type adds default(TypedValue).
            Xrecord rec = new Xrecord();
            ResultBuffer rb = new ResultBuffer();
            foreach (object _s in _datas)
            {
                if (_s != null)
                {
                    rb.Add(GetTypedValue(_s, false, 90));
                }
            }
            rec.Data = rb;
            return rec;
        }
        /// <summary>
        /// Ermittelt die im Xrecord verwalteten Information
        /// </summary>
        /// <param name="_rb">AutoCAD-Datenstruktur</param>
        /// <returns>Xrecord verwaltete Daten</returns>
        internal static Xrecord MakeXRecord(ResultBuffer _rb)
        {
            // The buffer is assigned as the record's data without filtering or conversion.
            Xrecord rec = new Xrecord();
            rec.Data = _rb;
            return rec;
        }
        /// <summary>
        /// Ermittelt die im Xrecord verwalteten Information
        /// </summary>
        /// <param name="_datas">verwaltete Daten</param>
        /// <returns>Xrecord</returns>
        internal static Xrecord MakeXRecord(TypedValue[] _datas)
        {
            // Values are added in array order, unchanged.
            Xrecord rec = new Xrecord();
            ResultBuffer rb = new ResultBuffer();
            foreach (TypedValue _tv in _datas)
            {
                rb.Add(_tv);
            }
            rec.Data = rb;
            return rec;
        }
        /// <summary>
        /// Ermittelt die im Xrecord verwalteten Information
        /// </summary>
        /// <param name="_datas">verwaltete Daten</param>
        /// <param name="_IntAsDxfCode">DxfCode, falls ein normaler Int eingegeben wurde</param>
        /// <returns>Xrecord</returns>
        internal static Xrecord MakeXRecord(object[] _datas, int _IntAsDxfCode)
        {
            // Same as the object[] overload except that the caller picks the code for plain ints;
            // with 70, an int 3 becomes (70, 3).
            Xrecord rec = new Xrecord();
            ResultBuffer rb = new ResultBuffer();
            foreach (object _s in _datas)
            {
                if (_s != null)
                    rb.Add(GetTypedValue(_s, false, _IntAsDxfCode));
            }
            rec.Data = rb;
            return rec;
        }
        /// <summary>
        /// Formatiert das Element in das für das corr. Datenfeld
        /// </summary>
        /// <param name="_obj">zu ermittelndes Objekt</param>
        /// <returns>entsprechender DataField-Eintrag</returns>
        internal static TypedValue GetTypedValue(object _obj)
        {
            // Types match exactly, so a float, long or short falls through to default(TypedValue);
            // a null _obj throws at GetType. Unlike the three-argument overload, this one always
            // uses extended-data codes.
            Type _type = _obj.GetType();
            if (_type == typeof(string))
            {
                return new TypedValue((int)DxfCode.ExtendedDataAsciiString, (string)_obj);
            }
            else if (_type == typeof(double))
            {
                return new TypedValue((int)DxfCode.ExtendedDataReal, (double)_obj);
            }
            else if (_type == typeof(int))
            {
                return new TypedValue((int)DxfCode.ExtendedDataInteger32, (int)_obj);
            }
            else if (_type == typeof(ObjectId))
            {
                // The id is stored as its handle string, which needs a running top transaction
                // through ObjectID2Handle.
                return new TypedValue((int)DxfCode.ExtendedDataHandle, ObjectID2Handle((ObjectId)_obj));
            }
            else if (_type == typeof(Point2d))
            {
                // Point2d and Point3d both use ExtendedDataXCoordinate in this overload.
                return new TypedValue((int)DxfCode.ExtendedDataXCoordinate, (Point2d)_obj);
            }
            else if (_type == typeof(Point3d))
            {
                return new TypedValue((int)DxfCode.ExtendedDataXCoordinate, (Point3d)_obj);
            }
            else if (_type == typeof(LayerTableRecord))
            {
                return new TypedValue((int)DxfCode.ExtendedDataLayerName, ((LayerTableRecord)_obj).Name);
            }
            // Unsupported types yield default(TypedValue), and MakeXRecord adds it to the buffer
            // as is.
            return default(TypedValue);
        }
        /// <summary>
        /// Formatiert das Element in das für das corr. Datenfeld
        /// </summary>
        /// <param name="_obj">zu ermittelndes Objekt</param>
        /// <param name="_asXData">Ob der TypedValue für ein XData formatiert werden soll</param>
        /// <param name="_IntegerAsDxfCode">ID für code für Integer-Inhalte</param>
        /// <returns>entsprechender DataField-Eintrag</returns>
        internal static TypedValue GetTypedValue(object _obj, bool _asXData, int _IntegerAsDxfCode)
        {
            // The 1000 shift applies only to int values. For example, with _IntegerAsDxfCode 70,
            // _asXData true gives code 1070 and false gives 70. Strings instead switch between
            // ExtendedDataAsciiString and Text, and doubles always use ExtendedDataReal whatever
            // the flag.
            int _CodeShift = 0;
            if (_asXData) _CodeShift = 1000;
            Type _type = _obj.GetType();
            if (_type == typeof(string))
            {
                if (_asXData) return new TypedValue((int)DxfCode.ExtendedDataAsciiString, (string)_obj);
                else return new TypedValue((int)DxfCode.Text, (string)_obj);
            }
            else if (_type == typeof(double))
            {
                return new TypedValue((int)DxfCode.ExtendedDataReal, (double)_obj);
            }
            else if (_type == typeof(int))
            {
                return new TypedValue(_IntegerAsDxfCode + _CodeShift, (int)_obj);
            }
            else if (_type == typeof(short))
            {
                // Shorts always use the LispDataType.Int16 code, ignoring both the flag and
                // _IntegerAsDxfCode.
                return new TypedValue((int)LispDataType.Int16, (short)_obj);
            }
            else if (_type == typeof(ObjectId))
            {
                return new TypedValue((int)DxfCode.ExtendedDataHandle, ObjectID2Handle((ObjectId)_obj));
            }
            else if (_type == typeof(Point2d))
            {
                return new TypedValue((int)DxfCode.ExtendedDataXCoordinate, (Point2d)_obj);
            }
            else if (_type == typeof(Point3d))
            {
                // This overload stores Point3d under ExtendedDataWorldXCoordinate, while the
                // one-argument overload uses ExtendedDataXCoordinate, so the same point gets a
                // different code depending on which overload built it.
                return new TypedValue((int)DxfCode.ExtendedDataWorldXCoordinate, (Point3d)_obj);
            }
            else if (_type == typeof(bool))
            {
                // true becomes a T_atom entry and false a Nil entry, each carrying -1 as its
                // value.
                if ((bool)_obj)
                    return new TypedValue((int)LispDataType.T_atom, -1);
                else
                    return new TypedValue((int)LispDataType.Nil, -1);
            }
            else if (_type == typeof(LayerTableRecord))
            {
                return new TypedValue((int)DxfCode.ExtendedDataLayerName, ((LayerTableRecord)_obj).Name);
            }
            return default(TypedValue);
        }
        /// <summary>
        /// Umwandeln einer ObjectID in einen Handle-String
        /// </summary>
        /// <param name="_oID">zu untersuchende ObjectID</param>
        /// <returns>corr. Handle</returns>
        internal static string ObjectID2Handle(ObjectId _oID)
        {
            // Handle.ToString gives the hexadecimal form, which Handle2ObjectID parses back with
            // base 16; a top transaction must be running to open the object.
            string _Handle = "";
            Transaction _tr = _oID.Database.TransactionManager.TopTransaction;
            using (DBObject _ent = _tr.GetObject(_oID, OpenMode.ForRead))
            {
                _Handle = _ent.Handle.ToString();
            }
            return _Handle;
        }
        /// <summary>
        /// Umwandeln eines Handle-Strings in eine entsprechende ObjectID
        /// </summary>
        /// <param name="_handleStr">zu untersuchender Handle</param>
        /// <returns>ObjectID</returns>
        internal static ObjectId Handle2ObjectID(string _handleStr)
        {
            Handle _handle;
            ObjectId _oid;
            // The lookup always targets the working database, even when the handle came from an id
            // in another database.
            Database _db = HostApplicationServices.WorkingDatabase;
            try
            {
                // Parses base 16, so "1A" gives 26; an empty or non-hex string, or a handle that
                // GetObjectId rejects, ends in the catch and returns ObjectId.Null.
                long _handleValue = Convert.ToInt64(_handleStr, 16);
                _handle = new Handle(_handleValue);
                _oid = _db.GetObjectId(false, _handle, 0);
                return _oid;
            }
            catch { }
            return ObjectId.Null;
        }
    }
}
