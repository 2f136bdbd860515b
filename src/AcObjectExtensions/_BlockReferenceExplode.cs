using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
namespace AcObjectExtensions {
	/// <summary>
	/// Breaks block references into their single entities, either as the block definition's own
	/// objects or as exploded copies added to the owner space.
	/// </summary>
	internal static class _BlockReferenceExplode {
		/// <summary>
		/// Liste der aus einem Block aufgelösten Entities
		/// </summary>
		private static List<Entity> _ExplodedEntities;

		/// <summary>
		/// Returns the definition's entities opened for write, not copies; each is tagged with the
		/// spatial-filter id and this reference's id. Non-uniformly scaled references only print an
		/// error and yield an empty list.
		/// </summary>
		internal static List<EntitySpatialId> dtExplode(this BlockReference _br, Transaction _tr, bool _EraseBlockReference, bool _CreateNewObjects) {
			//Ist der Block innerhalb einer XRef referenziert, so muss die refid für die spacefilter-Abfrage hinzugefügt werden.
			ObjectId filterId = ObjectId.Null;
			// Fills filterId, which is stored as SpfId on every returned entry.
			_BlockReference.dtIsClippedBlockreference(_br, _tr, out filterId);
			Database db = _br.Database;
			string blocklayer = _br.Layer;
			List<EntitySpatialId> _return = new List<EntitySpatialId>();
			//containerliste
			List<EntitySpatialId> collected = new List<EntitySpatialId>();
			//Skalierung prüfen, ungleichmäßige Skalierung nicht zulässig
			Scale3d blockscale = _br.ScaleFactors;
			if (!blockscale.IsProportional()) {
				AcMain.ErrorHandler.PrintError(new Exception(_br.Name + " ungleichmäßig (" + blockscale.X.ToString("#0.###") + " " + blockscale.Y.ToString("#0.###") + " " + blockscale.Z.ToString("#0.###") + ") skaliert. Auflösen nicht möglich!"));
			} else {
				BlockTableRecord btr = (BlockTableRecord)_tr.GetObject(_br.BlockTableRecord, OpenMode.ForWrite);
				try {
					//Block auflösen
					foreach (ObjectId entid in btr) {
						if (!entid.IsErased) {
							DBObject ent = _tr.GetObject(entid, OpenMode.ForRead, false);
							// Exact type match, so nested references stay whole here and are
							// handled by dtExplodeRecursiv.
							if (ent.GetType() == typeof(BlockReference)) {
								ent.UpgradeOpen();
								collected.Add(new EntitySpatialId((Entity)ent, filterId, _br.ObjectId));
							} else if (ent.GetType() == typeof(AttributeDefinition)) {
								//bei der Konvertierung von AttributeReferences zu Text würde die letzte Änderung verloren gehen. 
								//d.h. durch die Auflösung gingen die aktuellen Texte verloren. Daher werden die Attribute anders beachtet dtConvertToText();
								ent.Close();
							} else {
								ent.UpgradeOpen();
								collected.Add(new EntitySpatialId((Entity)ent, filterId, _br.ObjectId));
							}
						}
					}
				} finally {
					//Objekt schließen
					if (btr != null) btr.Dispose();
				}
				ObjectId ownerId = _br.OwnerId;
				// Returns nothing when the owner is erased, but the reference can still be erased
				// below.
				if (!ownerId.IsErased || ownerId == ObjectId.Null) {
					//UpgradeOpen von allen Attributen außerhalb!
					List<DBText> texts = _AttributeCollection.dtConvertToText(_br.AttributeCollection, _tr, _EraseBlockReference);
					foreach (Entity item in texts) {
						// Index 256 with ByLayer makes the text follow its layer's colour.
						item.Color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
						// Text on layer "0" takes the reference's layer, which it showed through
						// the reference before.
						if (item.Layer == "0") { item.Layer = blocklayer; }
						collected.Add(new EntitySpatialId(item, filterId, _br.ObjectId));
					}
					// Results go to the caller only when the owner check passes; otherwise the
					// collected entities are dropped.
					foreach (EntitySpatialId ent in collected) {
						_return.Add(ent);
					}
				}
				if (_EraseBlockReference) {
					// A failed erase is ignored, so the result is returned even if the reference
					// remains.
					try { _br.Erase(true); }
					catch { }
				}
			}
			return _return;
		}

		/// <summary>
		/// Explodes a copy of each part (already in owner coordinates) and appends it to the space
		/// owning the reference.
		/// </summary>
		internal static List<Entity> dtExplodeToOwnerSpace(this BlockReference _br, Transaction _tr, bool _EraseBlockReference) {
			Database db = _br.Database;
			List<Entity> _return = new List<Entity>();
			using (BlockTableRecord ownerSpace = (BlockTableRecord)_tr.GetObject(_br.OwnerId, OpenMode.ForWrite)) {
				Scale3d blockscale = _br.ScaleFactors;
				if (!blockscale.IsProportional()) {
					AcMain.ErrorHandler.PrintError(new Exception(_br.Name + " ungleichmäßig (" + blockscale.X.ToString("#0.###") + " " + blockscale.Y.ToString("#0.###") + " " + blockscale.Z.ToString("#0.###") + ") skaliert. Auflösen nicht möglich!"));
				} else {
					DBObjectCollection exploded = new DBObjectCollection();
					_br.Explode(exploded);
					foreach (DBObject item in exploded) {
						Entity ent = (Entity)item;
						_BlockTableRecord.dtAppendEntity(ownerSpace, _tr, ent);
						_return.Add(ent);
					}
					if (_EraseBlockReference) {
						// Needs write access; the reference may have been opened for read.
						_br.UpgradeOpen();
						_br.Erase(true);
					}
				}
			}
			return _return;
		}
		/// <summary>
		/// Tritt das Event ObjectAppended ein, so wird das hinzugefügte Objekt in entsprechender Liste gespeichert (_ExplodedEntities).
		/// Wird kein Entity übergeben, so wird das Objekt direkt verworfen.
		/// Im Erfolgsfall wird eine Liste der aufgelösten Enities zurückgegeben.
		/// </summary>
		/// <param name="_br"></param>
		/// <returns></returns>
		internal static List<Entity> dtExplodeToOwnerSpace(this BlockReference _br) {
			// Shared static list, so overlapping calls would mix their results.
			_ExplodedEntities = new List<Entity>();
			// ExplodeToOwnerSpace returns no ids, so new entities are captured as the database
			// appends them.
			_br.Database.ObjectAppended += Database_ObjectAppended;
			try {
				_br.ExplodeToOwnerSpace();
			} catch { ;}
			// Always unsubscribes so later appends are not collected.
			_br.Database.ObjectAppended -= Database_ObjectAppended;
			return _ExplodedEntities;
		}

		/// <summary>
		/// Keeps only Entity subclasses; other appended objects are ignored.
		/// </summary>
		private static void Database_ObjectAppended(object sender, ObjectEventArgs e) {
			if (typeof(Entity).IsAssignableFrom(e.DBObject.GetType()))
				_ExplodedEntities.Add((Entity)e.DBObject);
		}

		/// <summary>
		/// Leaf entities at every depth are added to _return; each nested reference is recorded in
		/// _brtoo with its parent's id before descending. The return value is only this level's
		/// list, including nested references.
		/// </summary>
		internal static List<EntitySpatialId> dtExplodeRecursiv(this BlockReference _br, Transaction _tr, bool _EraseBlockReference, bool _CreateNewObjects, ref List<EntitySpatialId> _return, ref List<BlockReferenceToOwner> _brtoo) {
			Database db = _br.Database;
			List<EntitySpatialId> all = dtExplode(_br, _tr, _EraseBlockReference, _CreateNewObjects);
			ObjectIdCollection idcoll = new ObjectIdCollection();
			foreach (EntitySpatialId item in all) {
				DBObject dbo = item.mEntity;
				if (dbo.GetType() == typeof(BlockReference)) {
					idcoll.Add(dbo.ObjectId);
					_brtoo.Add(new BlockReferenceToOwner(dbo.ObjectId, _br.ObjectId));
					dtExplodeRecursiv((BlockReference)dbo, _tr, _EraseBlockReference, _CreateNewObjects, ref _return, ref _brtoo);
				} else {
					_return.Add(item);
				}
			}
			//Objekte, außer den referenzierten Block liefern
			return (all);
		}


		public struct BlockReferenceToOwner {
			private ObjectId _brId;
			public ObjectId BlockReferenceId { get { return this._brId; } set { this._brId = value; } }
			private ObjectId _OwnerId;
			public ObjectId BlockReferenceOwnerId { get { return this._OwnerId; } set { this._OwnerId = value; } }
			public BlockReferenceToOwner(ObjectId _bid, ObjectId _oid) {
				this._brId = _bid;
				this._OwnerId = _oid;
			}
		}


		public struct EntitySpatialId {
			private Entity _mEntity;
			public Entity mEntity { get { return this._mEntity; } set { this._mEntity = value; } }
			private ObjectId _SpfId;
			public ObjectId SpfId { get { return this._SpfId; } set { this._SpfId = value; } }
			private ObjectId _BlockReferenceId;
			public ObjectId BlockReferenceId { get { return this._BlockReferenceId; } set { this._BlockReferenceId = value; } }

			public EntitySpatialId(Entity _ent, ObjectId _spfid, ObjectId _brId) {
				this._SpfId = _spfid;
				this._mEntity = _ent;
				this._BlockReferenceId = _brId;
			}
		}
	}
}
