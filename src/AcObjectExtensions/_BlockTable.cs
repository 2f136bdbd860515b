using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
namespace AcObjectExtensions {

	/// <summary>
	/// Lookup and listing helpers over the block table, plus block creation.
	/// </summary>
	internal static class _BlockTable {

		/// <summary>
		/// Rückgabe eine Blocktabellenrecords
		/// </summary>
		/// <param name="_bt"></param>
		/// <param name="_tr"></param>
		/// <param name="_Name"></param>
		/// <returns></returns>
		internal static BlockTableRecord dtGetBlockTableRecord(this BlockTable _bt, Transaction _tr, string _Name) {
			BlockTableRecord _return = null;
			try {
				// The indexer throws for unknown names; the error is printed and null returned.
				_return = (BlockTableRecord)_tr.GetObject(_bt[_Name], OpenMode.ForWrite);
			} catch {
				AcMain.ErrorHandler.PrintError(new System.Exception("Block \"" + _Name + "\" wurde nicht gefunden!"));
			}
			return _return;
		}


		/// <summary>
		/// Rückgabe einer Blocktabellenrecord-id
		/// </summary>
		/// <param name="_bt"></param>
		/// <param name="_tr"></param>
		/// <param name="_Name"></param>
		/// <returns></returns>
		internal static ObjectId dtGetBlockTableRecordId(this BlockTable _bt, Transaction _tr, string _Name) {
			ObjectId _return = ObjectId.Null;
			try {
				// Unknown names print an error and return ObjectId.Null, which callers test for.
				_return = _bt[_Name];
			} catch {
				AcMain.ErrorHandler.PrintError(new System.Exception("Block \"" + _Name + "\" wurde nicht gefunden!"));
			}
			return _return;
		}


		/// <summary>
		/// Rückgabe der Blockreferenz-Id-Collection
		/// </summary>
		/// <param name="_bt"></param>
		/// <param name="_tr"></param>
		/// <param name="_Name"></param>
		/// <returns></returns>
		internal static ObjectIdCollection dtGetBlockReferenzen(this BlockTable _bt, Autodesk.AutoCAD.DatabaseServices.Transaction _tr, string _Name) {
			// Null, not an empty collection, when the block is missing.
			ObjectIdCollection _return = null;
			ObjectId btrId = _bt.dtGetBlockTableRecordId(_tr, _Name);
			if (btrId != ObjectId.Null) {
				using (BlockTableRecord btr = (BlockTableRecord)_tr.GetObject(btrId, OpenMode.ForRead)) {
					// First flag false restricts to direct references; second false includes
					// erased ones.
					_return = btr.GetBlockReferenceIds(false, false);
				}
			}
			return _return;
		}


		/// <summary>
		/// Rückgabe alle Referenznamen im Format ObjectId
		/// </summary>
		/// <param name="_bt"></param>
		/// <param name="_tr"></param>
		/// <returns></returns>
		internal static ObjectIdCollection dtGetXrefs(this BlockTable _bt, Autodesk.AutoCAD.DatabaseServices.Transaction _tr) {
			ObjectIdCollection _return = new ObjectIdCollection();
			foreach (ObjectId blockid in _bt) {
				BlockTableRecord btr = (BlockTableRecord)_tr.GetObject(blockid, OpenMode.ForRead, false);
				try {
					// Both attached and overlaid external references count.
					if (btr.IsFromExternalReference || btr.IsFromOverlayReference) {
						_return.Add(blockid);
					}
				} finally {
					if (btr != null) btr.Dispose();
				}
			}
			return _return;
		}

		/// <summary>
		/// Rückgabe alle Layouts im Format ObjectId
		/// </summary>
		/// <param name="_bt"></param>
		/// <param name="_tr"></param>
		/// <returns></returns>
		internal static ObjectIdCollection dtGetLayouts(this BlockTable _bt, Autodesk.AutoCAD.DatabaseServices.Transaction _tr) {
			ObjectIdCollection _return = new ObjectIdCollection();
			foreach (ObjectId blockid in _bt) {
				BlockTableRecord btr = (BlockTableRecord)_tr.GetObject(blockid, OpenMode.ForRead, false);
				try {
					// Includes model space and every paper-space layout record.
					if (blockid.IsValid && !blockid.IsErased && btr.IsLayout) {
						_return.Add(blockid);
					}
				} finally {
					if (btr != null) btr.Dispose();
				}
			}
			return _return;
		}

		/// <summary>
		/// Rückgabe alle Blöcke im Format ObjectId
		/// </summary>
		/// <param name="_bt"></param>
		/// <param name="_tr"></param>
		/// <param name="_IncludeAnonym"></param>
		/// <returns></returns>
		internal static ObjectIdCollection dtGetBlocks(this BlockTable _bt, Autodesk.AutoCAD.DatabaseServices.Transaction _tr,bool _IncludeAnonym) {
			ObjectIdCollection _return = new ObjectIdCollection();
			foreach (ObjectId btrId in _bt) {
				if (!btrId.IsErased) {
					BlockTableRecord btr = (BlockTableRecord)_tr.GetObject(btrId, OpenMode.ForRead, false);
					try {
						if (btrId.IsValid && !btrId.IsErased && !btr.IsLayout && !btr.IsFromExternalReference && !btr.IsFromOverlayReference) {
							// Anonymous blocks are kept only when requested.
							if (_IncludeAnonym || (!_IncludeAnonym && !btr.IsAnonymous)) {
								_return.Add(btrId);
							}
						}
					} finally {
						if (btr != null) btr.Dispose();
					}
				}
			}
			return _return;
		}


		/// <summary>
		/// Rückgabe alle Blöcke im Format Blockname
		/// </summary>
		/// <param name="_bt"></param>
		/// <param name="_tr"></param>
		/// <param name="_IncludeAnonym"></param>
		/// <returns></returns>
		internal static List<string> dtGetBlockNames(this BlockTable _bt, Autodesk.AutoCAD.DatabaseServices.Transaction _tr, bool _IncludeAnonym) {
			return dtGetBlockNames(_bt, _tr, _IncludeAnonym, false);
		}
		/// <summary>
		/// _IncludeXRef is not read: external references and dependent records are always excluded.
		/// </summary>
		internal static List<string> dtGetBlockNames(this BlockTable _bt, Autodesk.AutoCAD.DatabaseServices.Transaction _tr, bool _IncludeAnonym, bool _IncludeXRef) {
			List<string> _return = new List<string>();
			foreach (ObjectId btrId in _bt) {
				BlockTableRecord btr = (BlockTableRecord)_tr.GetObject(btrId, OpenMode.ForRead, false);
				try {
					if (btrId.IsValid && !btrId.IsErased && !btr.IsLayout && !btr.IsFromExternalReference && !btr.IsFromOverlayReference) {
						if (_IncludeAnonym || (!_IncludeAnonym && !btr.IsAnonymous)) {
							// Skips records brought in by external references, whose names carry
							// the xref prefix.
							if (!btr.IsDependent) {
								_return.Add(btr.Name);
							}
						}
					}
				} finally {
					if (btr != null) btr.Dispose();
				}
			}
			return _return;
		}


		/// <summary>
		/// Blockliste/Blocktabledefnition in Database hinzufügen
		/// </summary>
		/// <param name="_db"></param>
		/// <param name="_tr"></param>
		/// <param name="_BlockName"></param>
		/// <param name="_ToAddEntities"></param>
		/// <param name="_BasePoint"></param>
		/// <returns></returns>
		internal static ObjectId dtAddBlock(this Database _db
																				, Autodesk.AutoCAD.DatabaseServices.Transaction _tr
																				, string _BlockName
																				, List<Entity> _ToAddEntities
																				, Point3d _BasePoint) {
			ObjectId _return = ObjectId.Null;
			using (BlockTable bt = (BlockTable)_tr.GetObject(_db.BlockTableId, OpenMode.ForWrite)) {
				ObjectId btId = bt.dtGetBlockTableRecordId(_tr, _BlockName);
				if (btId != ObjectId.Null) {
					_return = btId;
				} else {
					using (BlockTableRecord btr = new BlockTableRecord()) {
						btr.Name = _BlockName;
						// Plane through the base point with the world Z normal.
						Plane plane = new Plane(_BasePoint, Vector3d.ZAxis);
						//Ausrichtung von Welt auf lokales Koordinatensystem der Ebene
						Matrix3d worldToPlane = Matrix3d.WorldToPlane(plane);
						// The record is added before entities so they get an owner in the
						// database.
						_return = bt.Add(btr);
						_tr.AddNewlyCreatedDBObject(btr, true);
						// A failing entity throws to the caller, whose transaction then drops the
						// whole block instead of keeping it incomplete.
						foreach (Entity ent in _ToAddEntities) {
							ent.TransformBy(worldToPlane);
							if (_BlockTableRecord.dtAppendEntity(btr, _tr, ent) == ObjectId.Null) {
								throw new System.Exception("Objekt konnte dem Block \"" + _BlockName + "\" nicht hinzugefügt werden!");
							}
							ent.Close();
						}
					}
				}
			}
			return _return;
		}
	}
}
