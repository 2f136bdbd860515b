using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.GraphicsSystem;


namespace AcObjectExtensions
{
	/// <summary>
	/// Class ObjectId-Extensions
	/// </summary>
	internal static class _ObjectId
	{
		/// <summary>
		/// Prüft ob es sich um den entsprechenden Typ handelt wie als Parameter angegeben
		/// </summary>
		/// <param name="_oid">das zu prüfende Objekt</param>
		/// <param name="_tr">die entsprechende Transaction</param>
		/// <param name="_CheckType">der Typ der geprüft werden soll</param>
		/// <returns>bool ob es sich um den angegebenen Typen handelt</returns>
		internal static bool dtIsTypeOf(this ObjectId _oid, Transaction _tr, Type _CheckType)
		{
			bool qRet = false;
			using (var qO = _tr.GetObject(_oid, OpenMode.ForRead)) {
				// The match is exact; a subtype of _CheckType gives false.
				qRet = qO.GetType() == _CheckType;
			}
			return qRet;
			
		}

		
		/// <summary>
		/// Gibt den Handle als String zurück
		/// </summary>
		/// <param name="_oid"></param>
		/// <returns></returns>
		internal static string dtToHandleString(this ObjectId _oid)
		{
			return _oid.Handle.ToString();
		}
		
		/// <summary>
		/// Konvertiert eine List&lt;ObjectId&gt; in ein ObjectIdCollection
		/// </summary>
		/// <param name="_oids"></param>
		/// <returns></returns>
		internal static ObjectIdCollection dtToObjectIdCollection(this List<ObjectId> _oids)
		{
			ObjectIdCollection qRet = new ObjectIdCollection();
			foreach (ObjectId qOid in _oids) {
				qRet.Add(qOid);
			}
			return qRet;
		}
		

		/// <summary>
		/// gibt die gesamte Geometrische Ausdehnung vom ObjektIdCollection zurück
		/// </summary>
		/// <param name="_oids"></param>
		/// <param name="_tr"></param>
		/// <returns></returns>
		internal static Extents3d dtGeometricExtents(this ObjectIdCollection _oids, Transaction _tr)
		{
			// With an empty collection the result keeps these starting values, so min is greater
			// than max.
			double qXmin = double.MaxValue;
			double qYmin = double.MaxValue;
			double qZmin = double.MaxValue;
			double qXmax = double.MinValue;
			double qYmax = double.MinValue;
			double qZmax = double.MinValue;
			foreach (ObjectId _oid in _oids) {
				using (Entity _entity = (Entity)_tr.GetObject(_oid, OpenMode.ForRead)) {
					// Reading GeometricExtents can throw for entities that have no extents.
					Extents3d _extEntity = _entity.GeometricExtents;
					Point3d _extEntityMax = _extEntity.MaxPoint;
					Point3d _extEntityMin = _extEntity.MinPoint;
					if (_extEntityMin.X < qXmin) {
						qXmin = _extEntityMin.X;
					}
					if (_extEntityMin.Y < qYmin) {
						qYmin = _extEntityMin.Y;
					}
					if (_extEntityMin.Z < qZmin) {
						qZmin = _extEntityMin.Z;
					}
					if (_extEntityMax.X > qXmax) {
						qXmax = _extEntityMax.X;
					}
					if (_extEntityMax.Y > qYmax) {
						qYmax = _extEntityMax.Y;
					}
					if (_extEntityMax.Z > qZmax) {
						qZmax = _extEntityMax.Z;
					}
				}
			}
			
			return new Extents3d(new Point3d(qXmin, qYmin, qZmin), new Point3d(qXmax, qYmax, qZmax));
		}


		/// <summary>
		/// Wandelt das Object in einen Block um und fügt ihm der Datenbank zu
		/// </summary>
		/// <param name="_oids"></param>
		/// <param name="_Name"></param>
		internal static void dtToBlock(this ObjectIdCollection _oids, string _Name)
		{
			// All ids are taken to be from the database of the first one; an empty collection
			// throws here.
			Database qAktDb = _oids[0].Database;
			using (Transaction qTr = qAktDb.TransactionManager.StartTransaction()) {
				// Neue Objekte sammeln
				List<Entity> qLstEs = new List<Entity>();
				foreach (ObjectId qOid in _oids) {
					using (Entity qEn = (Entity)qTr.GetObject(qOid, OpenMode.ForRead)) {
						// Clones are not added to the database here; they are handed to
						// dtAddNamedBlock.
						qLstEs.Add((Entity)qEn.Clone());
					}
				}
				// Neuen Block erzeugen
				_Database.dtAddNamedBlock(qAktDb, qTr, _Name, qLstEs, new Point3d(0, 0, 0));
				qTr.Commit();
			}
		}


		/// <summary>
		/// Wandelt das Objekt in eine Wblock-Datenbank um.
		/// </summary>
		/// <param name="_oids"></param>
		internal static Database dtWblock(this ObjectIdCollection _oids)
		{
			Database qAktDb = _oids[0].Database;
			// The base point is the origin, so the drawing keeps its coordinates.
			return qAktDb.Wblock(_oids, new Point3d(0, 0, 0));
		}
		
		
		/// <summary>
		/// Wandelt das Objekt in ein Wblock mit Namen um und schreibt die Datei.
		/// </summary>
		/// <param name="_oids"></param>
		/// <param name="_nFileName"></param>
		internal static void dtToWBlock(this ObjectIdCollection _oids, string _nFileName)
		{
			_oids.dtToXRef(_nFileName, false, false);
		}

		/// <summary>
		/// Wandelt das Objekt in ein Wblock mit Namen um, schreibt die Datei und fügt es dem Dokument als XRef wieder ein.
		/// </summary>
		/// <param name="_oids"></param>
		/// <param name="_nFileName"></param>
		internal static void dtToXRef(this ObjectIdCollection _oids, string _nFileName)
		{
			_oids.dtToXRef(_nFileName, false, true);
		}
		
		/// <summary>
		/// Wandelt das Objekt in ein Wblock mit Namen um, schreibt die Datei und fügt es dem Dokument als XRef wieder ein.
		/// </summary>
		/// <param name="_oids"></param>
		/// <param name="_nFileName"></param>
		/// <param name="_EraseObjects"></param>
		/// <param name="_ReInsertAsXRef"></param>
		internal static void dtToXRef(this ObjectIdCollection _oids, string _nFileName, bool _EraseObjects, bool _ReInsertAsXRef)
		{
			Database qAktDb = _oids[0].Database;
			ObjectId qBlkRecId = ObjectId.Null;
			using (Transaction qTr = qAktDb.TransactionManager.StartTransaction()) {
				using (Entity qEn = (Entity)qTr.GetObject(_oids[0], OpenMode.ForRead)) {
					// The owner of the first object is the block the xref is inserted into; the
					// others are taken to share that owner.
					qBlkRecId = qEn.OwnerId;
				}
				// Pur den neuen Block erzeugen und Schreiben
				using (Database qWblDb = _oids.dtWblock()) {
					qWblDb.SaveAs(_nFileName, DwgVersion.Current);
				}
				if (_ReInsertAsXRef) {
					string _Name = new System.IO.FileInfo(_nFileName).Name;
					// ".dwg" rauskürzen
					_Name = _Name.Substring(0, _Name.Length - 4);
					// Xref anhängen
					ObjectId qUid = qAktDb.AttachXref(_nFileName, _Name);
					// Block ermitteln in welchem eingefügt werden soll
					using (BlockTableRecord qBtRins = (BlockTableRecord)qTr.GetObject(qBlkRecId, OpenMode.ForWrite)) {
						// XRef-BlockDef holen
						using (BlockTableRecord qBlkDef = (BlockTableRecord)qTr.GetObject(qUid, OpenMode.ForRead)) {
							// Und einfügen
							qBlkDef.dtInsert(new Point3d(0, 0, 0), qBtRins);
						}
					}
				}

				if (_EraseObjects) {
					// Und die Originalen Objekte löschen
					foreach (ObjectId qOid in _oids) {
						// The last argument also opens objects on locked layers so they can be
						// erased.
						using (Entity qEn2 = (Entity)qTr.GetObject(qOid, OpenMode.ForWrite, false, true)) {
							qEn2.Erase(true);
						}
					}
				}
				qTr.Commit();
			}


		}
		




		/// <summary>
		/// Prüft die Validität des Objektes
		/// </summary>
		/// <param name="_oid"></param>
		/// <returns></returns>
		internal static bool dtIsValid(this ObjectId _oid)
		{
			return (!_oid.IsErased && !_oid.IsEffectivelyErased && _oid.IsValid && !_oid.IsNull);
		}
	}
}
