using AcMain;
using csExtensions;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Internal.DatabaseServices;
using System.IO;


namespace AcObjectExtensions
{
    internal static class _BlockTableRecord
    {
        #region Entities

        /// <summary>
        /// Appends an Entity to a BlockTableRecord and notifies the transaction. Method will not commit the transaction, commit must be executed after method call!
        /// </summary>
        /// <param name="_Owner"></param>
        /// <param name="_tr"></param>
        /// <param name="_ent"></param>
        internal static ObjectId dtAppendEntity(this BlockTableRecord _Owner, Transaction _tr, Entity _ent)
        {
            // An entity that already has an id is taken to be in a database already and is not
            // appended again. Its existing id is returned unchanged.
            if (_ent.ObjectId == ObjectId.Null)
            {
                // Any failure during append is swallowed. The caller then gets ObjectId.Null back
                // for a new entity, because it never received an id.
                try
                {
                    _Owner.AppendEntity(_ent);
                    // Registering the entity with the transaction makes it part of the commit or
                    // abort. Without this the new object is not managed by the transaction.
                    _tr.AddNewlyCreatedDBObject(_ent, true);
                }
                catch { }
            }

            return _ent.ObjectId;
        }

        /// <summary>
        /// Appends an List(Of Entity) to a BlockTableRecord and notifies the transaction. Method will not commit the transaction, commit must be executed after method call! 
        /// </summary>
        /// <param name="_OwnerBtr"></param>
        /// <param name="_tr"></param>
        /// <param name="_ents"></param>
        internal static List<ObjectId> dtAppendEntity(this BlockTableRecord _OwnerBtr, Transaction _tr, List<Entity> _ents)
        {
            // The ids come back in the same order as the input list. An entity that failed to
            // append gives ObjectId.Null at its position.
            List<ObjectId> _ids = new List<ObjectId>();

            foreach (Entity _ent in _ents)
                _ids.Add(dtAppendEntity(_OwnerBtr, _tr, _ent));

            return _ids;
        }

        #endregion

        #region Blocks

        /// <summary>
        /// Inserts a Block from a BlockTableRecord identified by an ObjectID into an model space with editor interaction
        /// </summary>
        /// <param name="_ed">AutoCAD Editor</param>
        /// <param name="_tr">Transaction. Method will not commit the transaction, commit must be executed after method call!</param>
        /// <param name="_BlockTableRecordId">ObjectId</param>
        /// <param name="_AskForRotate">If true method will ask for an optional rotation value</param>
        /// <returns>The id of the created block (as BlockReference) in model space</returns>
        internal static ObjectId dtInsert(this Editor _ed, Transaction _tr, ObjectId _BlockTableRecordId, bool _AskForRotate)
        {
            return _ed.dtInsert(_tr, _BlockTableRecordId, null, _AskForRotate);
        }

        /// <summary>
        /// Inserts a Block from a BlockTableRecord identified by an ObjectID into an model space with editor interaction
        /// </summary>
        /// <param name="_ed">AutoCAD Editor</param>
        /// <param name="_tr">Transaction. Method will not commit the transaction, commit must be executed after method call!</param>
        /// <param name="_BlockTableRecordId">ObjectId</param>
        /// <returns>The id of the created block (as BlockReference) in model space</returns>
        internal static ObjectId dtInsert(this Editor _ed, Transaction _tr, ObjectId _BlockTableRecordId)
        {
            return _ed.dtInsert(_tr, _BlockTableRecordId, null, true);
        }

        /// <summary>
        /// Inserts a Block from a BlockTableRecord identified by an ObjectID into an model space with editor interaction
        /// </summary>
        /// <param name="_ed">AutoCAD Editor</param>
        /// <param name="_tr">Transaction. Method will not commit the transaction, commit must be executed after method call!</param>
        /// <param name="_BlockTableRecordId">ObjectId</param>
        /// <param name="_ScaleFaktor">Double</param>
        /// <returns>Return the id of the created block (as BlockReference) in model space</returns>
        internal static ObjectId dtInsert(this Editor _ed, Transaction _tr, ObjectId _BlockTableRecordId, Double _ScaleFaktor)
        {
            return _ed.dtInsert(_tr, _BlockTableRecordId, null, true, _ScaleFaktor);
        }

        /// <summary>
        /// Inserts a Block from a BlockTableRecord identified by an ObjectID into an model space with editor interaction
        /// </summary>
        /// <param name="_ed">AutoCAD Editor</param>
        /// <param name="_tr">Transaction. Method will not commit the transaction, commit must be executed after method call!</param>
        /// <param name="_BlockTableRecordId">ObjectId</param>
        /// <param name="_NewAttValues">Dictionary with new Attributetags as key and new values as string (Value can be an empty string)</param>
        /// <param name="_AskForRotate">If true method will ask for an optional rotation value</param>
        /// <returns>Return the id of the created block (as BlockReference) in model space</returns>
        internal static ObjectId dtInsert(this Editor _ed, Transaction _tr, ObjectId _BlockTableRecordId, Dictionary<string, string> _NewAttValues, bool _AskForRotate)
        {
            return _ed.dtInsert(_tr, _BlockTableRecordId, _NewAttValues, _AskForRotate, 1);
        }

        internal static ObjectId dtInsert(this Editor _ed, Transaction _tr, ObjectId _BlockTableRecordId, Dictionary<string, string> _NewAttValues, bool _AskForRotate, double _ScaleFaktor)
        {
            var objectId = ObjectId.Null;

            using (var currentSpace = _Database.dtGetCurrentSpace(_BlockTableRecordId.Database, _tr))
            {
                try
                {
                    var point = new Point3d(0d, 0d, 0d);

                    using (var blockReference = new BlockReference(point, _BlockTableRecordId))
                    {
                        // scalling the blockreference before injected to display size preview of block on plan
                        blockReference.ScaleFactors = new Scale3d(_ScaleFaktor);

                        var blockRefJig = new BlockRefJig(blockReference);
                        var promptResult = _ed.Drag(blockRefJig);

                        // weird exception in autocad at the first jig strike
                        if (promptResult.Status == PromptStatus.Error)
                        {
                            promptResult = _ed.Drag(blockRefJig);
                        }

                        if (promptResult.Status == PromptStatus.OK)
                        {
                            double angle = 0.0;

                            if (_AskForRotate == true)
                            {
                                // jig for block rotation
                                var blockJigRotate = new BlockJigRotate(blockReference, "\nDrehwinkel: ");
                                var promptRotateResult = _ed.Drag(blockJigRotate);

                                // If the rotation prompt is cancelled, the angle stays 0. The
                                // reference is still inserted.
                                if (promptRotateResult.Status == PromptStatus.OK)
                                {
                                    angle = blockJigRotate.mActualRotation;
                                }
                            }

                            // append the blockreference into curspace
                            objectId = currentSpace.dtAppendEntity(_tr, blockReference);
                            // blockReference is already inside the outer using, so it is disposed
                            // twice. The attributes must be created after the append, because
                            // attribute references need a reference that is already in the
                            // database.
                            using (blockReference)
                            {
                                blockReference.Rotation = angle;

                                // create attributes
                                blockReference.dtAddBlockAttributes(_tr);

                                // update attributes
                                if (_NewAttValues is object && _NewAttValues.Count > 0)
                                {
                                    blockReference.AttributeCollection.dtSetAttributes(_tr, _NewAttValues);
                                }

                                // set the object id to the method result variable
                                objectId = blockReference.Id;
                            }
                        }
                    }
                }
                catch
                {
                    // Eine bereits angehängte Referenz wird wieder gelöscht, damit kein halber Block bleibt.
                    if (!objectId.IsNull) _tr.GetObject(objectId, OpenMode.ForWrite).Erase();
                    objectId = ObjectId.Null;
                }
            }

            // The result is ObjectId.Null whenever the placement was cancelled or failed.
            return objectId;
        }

        /// <summary>
        /// Inserts a blockreference of a BlockTableRecord into the model space at the given point and creates its attributes.
        /// </summary>
        /// <param name="_btr">block definition</param>
        /// <param name="_tr">open transaction</param>
        /// <param name="_ipt">insert point</param>
        /// <returns>created block-reference</returns>
        internal static BlockReference dtInsert(this BlockTableRecord _btr, Transaction _tr, Point3d _ipt)
        {
            // Despite the summary, this overload always places the reference in model space, not
            // in the current space. The caller's transaction is used and nothing is committed
            // here.
            BlockReference _br = new BlockReference(_ipt, _btr.Id);//erzeugen Blockreferenz die im den aktuellen Raum eingefuegt werden soll

            using (BlockTableRecord _ModelSpace = _Database.dtGetModelSpace(_btr.Database, _tr))
            {
                dtAppendEntity(_ModelSpace, _tr, _br);
            }

            //create attributes
            _BlockReference.dtAddBlockAttributes(_br, _tr);

            return _br;
        }

        /// <summary>
        /// Inserts a Block from a Block into an model space no additional actions
        /// </summary>
        /// <param name="_btr">ObjectId of Block</param>
        /// <param name="_ipt">Position to Insert the Block</param>
        /// <param name="_Owner">BlockTableRecord which owns the blockreference</param>
        /// <returns>The id of the created block (as BlockReference) in model space</returns>
        internal static ObjectId dtInsert(this BlockTableRecord _btr, Point3d _ipt, BlockTableRecord _Owner)
        {
            return _btr.dtInsert(_ipt, "", _Owner);
        }

        /// <summary>
        /// Inserts a Block from a Block into an model space by setting a specific layer name.
        /// </summary>
        /// <param name="_btr">ObjectId of Block</param>
        /// <param name="_ipt">Position to Insert the Block</param>
        /// <param name="_LayerName">Layer Name used to insert the blockreference</param>
        /// <param name="_Owner">BlockTableRecord which owns the blockreference</param>
        /// <returns>The id of the created block (as BlockReference) in model space</returns>
        internal static ObjectId dtInsert(this BlockTableRecord _btr, Point3d _ipt, string _LayerName, BlockTableRecord _Owner)
        {
            ObjectId _retVal = ObjectId.Null;
            BlockReference br = new BlockReference(_ipt, _btr.Id);//erzeugen Blockreferenz die im den aktuellen Raum eingefuegt werden soll

            Database db = _Owner.Database;

            // This overload starts and commits its own transaction. It must not be relied on to
            // join a caller's transaction for undo or rollback.
            using (Transaction _tr = db.TransactionManager.StartTransaction())
            {
                ObjectId _LayerTrId = ObjectId.Null;

                // An empty layer name means the reference goes on the current layer. A name that
                // is not found is created. If creation also fails, the current layer is used and
                // an error is reported.
                if (_LayerName == "")
                {
                    _LayerTrId = db.Clayer;
                }
                else
                {
                    //hole die Objektid des Layers, der der neuen Blockreferenz mitgegeben werden soll
                    _LayerTrId = _Database.dtGetLayerTableRecordId(db, _tr, _LayerName);
                    if (_LayerTrId == ObjectId.Null)
                    {
                        _LayerTrId = _Database.dtAddLayer(db, _tr, _LayerName);
                        if (_LayerTrId == ObjectId.Null)
                        {
                            ErrorHandler.PrintError(new System.Exception("Layer konnte nicht erzeugt werden"));
                            _LayerTrId = db.Clayer;
                        }
                    }
                }

                //uebergeben der LayerID an die Blockreferenz
                br.LayerId = _LayerTrId;
                //Einfuegen der Blockreferenz und des oder der zugehörigen Attributreferenze
                _retVal = _Owner.dtAppendEntity(_tr, br);
                //create attributes
                br.dtAddBlockAttributes(_tr);
                _tr.Commit();

            }
            return _retVal;
        }

        internal static ObjectId dtInsert(this BlockTableRecord _btr, Point3d _ipt, string _LayerName, Double _ScaleFActor, BlockTableRecord _Owner)
        {
            ObjectId _retVal = ObjectId.Null;
            BlockReference br = new BlockReference(_ipt, _btr.Id);//erzeugen Blockreferenz die im den aktuellen Raum eingefuegt werden soll

            Database db = _Owner.Database;

            using (Transaction _tr = db.TransactionManager.StartTransaction())
            {
                ObjectId _LayerTrId = ObjectId.Null;

                if (_LayerName == "")
                {
                    _LayerTrId = db.Clayer;
                }
                else
                {
                    //hole die Objektid des Layers, der der neuen Blockreferenz mitgegeben werden soll
                    _LayerTrId = _Database.dtGetLayerTableRecordId(db, _tr, _LayerName);
                    if (_LayerTrId == ObjectId.Null)
                    {
                        _LayerTrId = _Database.dtAddLayer(db, _tr, _LayerName);
                        if (_LayerTrId == ObjectId.Null)
                        {
                            ErrorHandler.PrintError(new System.Exception("Layer konnte nicht erzeugt werden"));
                            _LayerTrId = db.Clayer;
                        }
                    }
                }

                //uebergeben der LayerID an die Blockreferenz
                br.LayerId = _LayerTrId;
                //Scalieren der Referenz
                br.ScaleFactors = new Scale3d(_ScaleFActor);
                //Einfuegen der Blockreferenz und des oder der zugehörigen Attributreferenze
                _retVal = _Owner.dtAppendEntity(_tr, br);
                //create attributes
                br.dtAddBlockAttributes(_tr);
                _tr.Commit();

            }
            return _retVal;
        }

        /// <summary>
        /// These overloads only set rotation, and scale where given. Unlike the layer overloads,
        /// they create no attribute references and leave the layer at its default.
        /// </summary>
        internal static ObjectId dtInsert(this BlockTableRecord _btr, Point3d _ipt, double _rotation, BlockTableRecord _Owner)
        {
            ObjectId _retVal = ObjectId.Null;

            BlockReference br = new BlockReference(_ipt, _btr.Id);//erzeugen Blockreferenz die im den aktuellen Raum eingefuegt werden soll
            br.Rotation = _rotation;

            using (Transaction _tr = _Owner.Database.TransactionManager.StartTransaction())
            {
                _retVal = _Owner.dtAppendEntity(_tr, br);
                _tr.Commit();
            }

            return _retVal;
        }

        internal static ObjectId dtInsert(this BlockTableRecord _btr, Point3d _ipt, double _rotation, double _ScaleFActor, BlockTableRecord _Owner)
        {
            ObjectId _retVal = ObjectId.Null;

            BlockReference br = new BlockReference(_ipt, _btr.Id);//erzeugen Blockreferenz die im den aktuellen Raum eingefuegt werden soll
            br.Rotation = _rotation;
            // One factor is applied to all three axes, so the block is scaled uniformly.
            br.ScaleFactors = new Scale3d(_ScaleFActor, _ScaleFActor, _ScaleFActor);
            using (Transaction _tr = _Owner.Database.TransactionManager.StartTransaction())
            {
                _retVal = _Owner.dtAppendEntity(_tr, br);
                _tr.Commit();
            }

            return _retVal;
        }

        #endregion

        #region Attribute

        /// <summary>
        /// Copies AttributeDefinition entities from a BlockTableRecord by its ObjectID. (Duplicates will not be included in the block)
        /// </summary>
        /// <param name="_btr">BlockTableRecord which receives the copies</param>
        /// <param name="_tr">Transaction. Method will not commit the transaction, commit must be executed after method call!</param>
        /// <param name="_copyByBtrId">Id of the BlockTableRecord which contains the AttributeDefinition</param>
        internal static void dtCopyAttributeDefinitionsBy(this BlockTableRecord _btr, Transaction _tr, ObjectId _copyByBtrId)
        {
            using (BlockTableRecord copyByBtr = (BlockTableRecord)_tr.GetObject(_copyByBtrId, OpenMode.ForRead))
                //copy AttributeDefinition entities
                dtCopyAttributeDefinitionsBy(_btr, _tr, copyByBtr);
        }

        /// <summary>
        /// Copies AttributeDefinition entities from a BlockTableRecord. (Duplicates will not be included in the block)
        /// </summary>
        /// <param name="_btr">BlockTableRecord which receives the copies</param>
        /// <param name="_tr">Transaction. Method will not commit the transaction, commit must be executed after method call!</param>
        /// <param name="_copyByBtr">The BlockTableRecord which contains the AttributeDefinition</param>
        internal static void dtCopyAttributeDefinitionsBy(this BlockTableRecord _btr, Transaction _tr, BlockTableRecord _copyByBtr)
        {
            List<string> _orgAttTags = new List<string>();

            foreach (ObjectId _id in _btr)
            {
                using (Entity _ent = (Entity)_tr.GetObject(_id, OpenMode.ForRead))
                {
                    // An exact type check is used, so types derived from AttributeDefinition are
                    // ignored.
                    if (_ent.GetType() == typeof(AttributeDefinition))
                    {
                        // Tags are compared in upper case. Definitions that differ only in letter
                        // case count as duplicates and are not copied.
                        _orgAttTags.Add(((AttributeDefinition)_ent).Tag.ToUpper());
                    }
                }
            }

            //copy AttributeDefinition entities
            foreach (ObjectId _id in _copyByBtr)
            {
                using (Entity _ent = (Entity)_tr.GetObject(_id, OpenMode.ForRead))
                {
                    if (_ent.GetType() == typeof(AttributeDefinition))
                    {
                        // Only the target's original tags are checked. Two source definitions with
                        // the same tag are therefore both copied.
                        if (!_orgAttTags.Contains(((AttributeDefinition)_ent).Tag.ToUpper()))
                        {
                            //Copy AttDef entities to the current block
                            using (AttributeDefinition _cloneAttDef = (AttributeDefinition)_ent.Clone())
                            {
                                _btr.dtAppendEntity(_tr, _cloneAttDef);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Gets a Dictionary of AttributeDefinition-entities as ObjectId and as string (Tag)
        /// </summary>
        /// <param name="_btr">BlockTableRecord which containes the AttributeDefinition entities</param>
        /// <param name="_tr">Transaction. Method will not commit the transaction, commit must be executed after method call!</param>
        /// <returns>Dictionary of ObjectId and the Tag as String</returns>
        internal static Dictionary<ObjectId, string> dtGetAttributeDefinitions(this BlockTableRecord _btr, Transaction _tr)
        {
            return _btr.dtGetAttributeDefinitions(_tr, true);
        }

        /// <summary>
        /// Gets a Dictionary of AttributeDefinition-entities as ObjectId and as string (Tag)
        /// </summary>
        /// <param name="_btr">BlockTableRecord which containes the AttributeDefinition entities</param>
        /// <param name="_tr">Transaction. Method will not commit the transaction, commit must be executed after method call!</param>
        /// <param name="_IncludeConstantAttributes">If bool is true constanttextfileds will be included in the result</param>
        /// <returns>Dictionary of ObjectId and the Tag as String</returns>
        internal static Dictionary<ObjectId, string> dtGetAttributeDefinitions(this BlockTableRecord _btr, Transaction _tr, bool _IncludeConstantAttributes)
        {
            // The key is the definition's id. Tags can repeat across entries.
            Dictionary<ObjectId, string> _definitions = new Dictionary<ObjectId, string>();

            foreach (ObjectId _id in _btr)
            {
                using (Entity _ent = (Entity)_tr.GetObject(_id, OpenMode.ForRead))
                {
                    if (_ent.GetType() == typeof(AttributeDefinition))
                    {
                        //bei konstangten Attributen wird entsprechend dem Parameter entschieden
                        if (((AttributeDefinition)_ent).Constant == true)
                        {
                            if (_IncludeConstantAttributes == true)
                                _definitions.Add(_id, ((AttributeDefinition)_ent).Tag);
                        }
                        else
                        {
                            _definitions.Add(_id, ((AttributeDefinition)_ent).Tag);
                        }
                    }
                }
            }

            return _definitions;
        }

        /// <summary>
        /// Addes a missed AttributeDefinition entity to a BlockTableRecord
        /// </summary>
        /// <param name="_btr">BlockTableRecord whichs AttributeDefinitions will checked</param>
        /// <param name="_tr">Transaction. Method will not commit the transaction, commit must be executed after method call!</param>
        /// <param name="_AttdefObjects">List of AttributeDefinition entities which can hold as a a missed AttributeDefinition</param>
        internal static void dtAddAttributes(this BlockTableRecord _btr, Transaction _tr, List<AttributeDefinition> _AttdefObjects)
        {
            //Convert list into a hashtable
            Hashtable _attdefsByTag = new Hashtable();
            foreach (AttributeDefinition _xAttdef in _AttdefObjects)
            {
                // Tags are upper-cased here, so two input definitions whose tags differ only in
                // case make Hashtable.Add throw.
                _attdefsByTag.Add(_xAttdef.Tag.ToUpper(), _xAttdef);
            }

            // The working copy is trimmed as tags are found in the block. The original table stays
            // unchanged and is used for lookup.
            Hashtable _missingAttdefs = new Hashtable();

            //copy list
            foreach (string _key in _attdefsByTag.Keys)
                _missingAttdefs.Add(_key, _attdefsByTag[_key]);

            //do not try to add attributes to xref blocks, layouts etc
            if (_btr.IsAProxy == false && _btr.IsErased == false && _btr.IsFromExternalReference == false && _btr.IsFromOverlayReference == false && _btr.IsLayout == false)
            {
                //check for the existence of each AttributeDefinition
                foreach (ObjectId _id in _btr)
                {
                    // An entity that is not an attribute definition keeps the empty tag, which
                    // matches no key unless an input tag is itself empty.
                    string _Tag = "";
                    using (Entity _ent = (Entity)_tr.GetObject(_id, OpenMode.ForRead))
                    {
                        if (_ent.GetType() == typeof(AttributeDefinition))
                        {
                            _Tag = ((AttributeDefinition)_ent).Tag;
                        }
                    }

                    if (_attdefsByTag.Contains(_Tag.ToUpper()))
                    {
                        _missingAttdefs.Remove(_Tag.ToUpper());
                    }
                }

                if (_missingAttdefs.Count > 0)
                {
                    foreach (string key in _missingAttdefs.Keys)
                    {
                        //create a clone of AttributeDefinition and append it to the BlockTableRecord
                        using (AttributeDefinition _adef = (AttributeDefinition)((Entity)_missingAttdefs[key]).Clone())
                        {
                            //append AttributeDefinition into BlockTableRecord
                            _btr.AppendEntity(_adef);
                            _tr.AddNewlyCreatedDBObject(_adef, true);

                            //get blockreferences of the BlockTableRecord
                            ObjectIdCollection _brOids = _btr.GetBlockReferenceIds(false, true);
                            foreach (ObjectId _brOid in _brOids)
                            {
                                //edit blockreference
                                try
                                {
                                    using (BlockReference _Br = (BlockReference)_tr.GetObject(_brOid, OpenMode.ForWrite))
                                    {
                                        using (AttributeReference _attr = new AttributeReference())
                                        {
                                            // The definition is mapped through the reference's
                                            // block transform so the new attribute takes on the
                                            // reference's position, scale and rotation. Position
                                            // is then set again from the definition's position
                                            // transformed the same way.
                                            _attr.SetAttributeFromBlock(_adef, _Br.BlockTransform);
                                            _attr.Position = _adef.Position.TransformBy(_Br.BlockTransform);
                                            _Br.AttributeCollection.AppendAttribute(_attr);

                                            _tr.AddNewlyCreatedDBObject(_attr, true);
                                        }
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                }
            }

        }

        #endregion

        #region Draworder
        /// <summary>
        /// Sorts a selected set of objects to top of draworder
        /// </summary>
        /// <param name="_btr">BlockTableRecord</param>
        /// <param name="_tr">Transaction. Method will not commit the transaction, commit must be executed after method call!</param>
        /// <param name="_doOids">ObjectIdCollection of objects to sort</param>
        internal static void dtDraworder_ToTop(this BlockTableRecord _btr, Transaction _tr, ObjectIdCollection _doOids)
        {
            // The block record's draw order table is opened for write. The ids passed in are
            // expected to belong to this block record.
            using (DrawOrderTable _drawOrder = (DrawOrderTable)_tr.GetObject(_btr.DrawOrderTableId, OpenMode.ForWrite))
            {
                //put the objects on top ...
                _drawOrder.MoveToTop(_doOids);
            }
        }

        /// <summary>
        /// Sorts a selected set of objects to bottom of draworder
        /// </summary>
        /// <param name="_btr">BlockTableRecord</param>
        /// <param name="_tr">Transaction. Method will not commit the transaction, commit must be executed after method call!</param>
        /// <param name="_doOids">ObjectIdCollection of objects to sort</param>
        internal static void dtDraworder_ToBottom(this BlockTableRecord _btr, Transaction _tr, ObjectIdCollection _doOids)
        {
            using (DrawOrderTable _drawOrder = (DrawOrderTable)_tr.GetObject(_btr.DrawOrderTableId, OpenMode.ForWrite))
            {
                //put the objects at the bottom ...
                _drawOrder.MoveToBottom(_doOids);
            }
        }
        #endregion

        #region Convert BlockTableRecord

        /// <summary>
        /// Clones a BlockTableRecord into a new BlockTableRecord with a new name in the same database
        /// </summary>
        /// <param name="_btr">BlockTableRecord</param>
        /// <param name="_tr">Transaction. Method will not commit the transaction, commit must be executed after method call!</param>
        /// <param name="_Name">New name of the BlockTableRecord</param>
        /// <returns>ID of the new BlockTableRecord</returns>
        internal static ObjectId dtCloneBlockTableRecord(this BlockTableRecord _btr, Transaction _tr, string _Name)
        {
            // wblock the block to a new database
            using (Database _smalldb = _btr.Database.Wblock(_btr.Id))
            {
                //insert the new block from new database into current database
                return _btr.Database.Insert(_Name, _smalldb, false);
            }
        }

        /// <summary>
        /// Save a BlockTableRecord into its own database. Return the drawing as stream (byte-array). The new created database will be an attached database
        /// </summary>
        /// <param name="_db">Database - must be the database which contains the BlockTableRecord</param>
        /// <param name="_btrId">Id of the BlockTableRecord</param>
        /// <param name="_Name">New name of the stored BlockTableRecord in memory</param>
        /// <param name="_ChanegeToLayer0">If true the program will change all objects from prior layer to layer 0</param>
        /// <returns>Returns the BlockTableRecord as byte-array</returns>
        internal static byte[] dtConvertBlockTableRecordToStream(this Database _db, ObjectId _btrId, string _Name, bool _ChanegeToLayer0)
        {
            string _TempFile = System.IO.Path.GetTempFileName();

            bool _saved = false;

            using (Database tDatabase = _db.Wblock(_btrId))
            {
                if (_ChanegeToLayer0 == true)
                {
                    using (Transaction _tr = tDatabase.TransactionManager.StartTransaction())
                    {
                        using (BlockTableRecord _ModelSpace = tDatabase.dtGetModelSpace(_tr))
                        {
                            foreach (ObjectId _id in _ModelSpace)
                            {
                                using (DBObject _obj = _tr.GetObject(_id, OpenMode.ForRead, false, true))
                                {
                                    if (typeof(Entity).IsAssignableFrom(_obj.GetType()))
                                    {
                                        Entity _ent = (Entity)_obj;
                                        // The color and linetype are captured before the layer
                                        // change, so entities that relied on ByLayer keep how they
                                        // looked on their old layer once they are moved to layer
                                        // 0.
                                        Color _color = _ent.Color;
                                        ObjectId _linetype = _ent.LinetypeId;
                                        if (_ent.Layer != "0")
                                        {
                                            using (LayerTableRecord _ltr = (LayerTableRecord)_tr.GetObject(_ent.LayerId, OpenMode.ForRead))
                                            {
                                                if (_ent.Color == _Color._ByLayer) _color = _ltr.Color;
                                                if (_ent.LinetypeId == tDatabase.ByLayerLinetype) _linetype = _ltr.LinetypeObjectId;
                                            }
                                        }
                                        // The entity was opened for read, with erased objects
                                        // included, so it has to be upgraded before it can be
                                        // written.
                                        _ent.UpgradeOpen();
                                        _ent.Layer = "0";
                                        _ent.Color = _color;
                                        _ent.LinetypeId = _linetype;
                                    }
                                }
                            }
                        }
                        // Purging runs after every entity has moved to layer 0, so the layers that
                        // are now unused can be removed.
                        _Database.dtPurgeTable(tDatabase, _tr, "LAYER");
                        _tr.Commit();
                    }
                }

                //the drawing is saved with the first version after the first entry of the version list that succeeds
                bool _doit = true;
                List<DwgVersion> _Versions = new List<DwgVersion>();
                foreach (DwgVersion _ver in DwgVersionen.DwgVersions)
                {
                    _Versions.Add(_ver);
                }
                // The first entry of the version list is never tried. Later entries are tried in
                // order until SaveAs succeeds. If all of them fail, an alert is shown and the
                // method returns null.
                _Versions.RemoveAt(0);
                while (_doit)
                {
                    // Each attempt takes the version off the list, so the loop ends once the list
                    // is empty. If the list holds only one entry, the first RemoveAt leaves it
                    // empty and indexing element 0 here throws.
                    DwgVersion _actVers = _Versions[0];
                    _Versions.RemoveAt(0);
                    try
                    {
                        tDatabase.SaveAs(_TempFile, _actVers);
                        _doit = false;
                        _saved = true;
                    }
                    catch
                    {
                    }

                    if (_doit == true && _Versions.Count == 0)
                    {
                        _doit = false;
                        Autodesk.AutoCAD.ApplicationServices.Application.ShowAlertDialog("Fehler beim Speichern des Blocks");
                    }
                }
                // CloseInput(true) reads the whole wblocked database into memory before it is
                // disposed.
                tDatabase.CloseInput(true);
            }


            byte[] _Out = null;
            // The temp file is only read back after a successful save. If the save fails, the
            // file made by GetTempFileName is deleted and the method returns null.
            if (_saved == true)
            {
                _Out = new FileInfo(_TempFile).dtToBlob();
                File.Delete(_TempFile);
            }
            else File.Delete(_TempFile);
            return _Out;
        }

        /// <summary>
        /// Convert a stream (byte-array) as a BlockTableRecord into the database. If called a new blocktable-entity will be added to database
        /// </summary>
        /// <param name="_db">Database - here will the block be convert into</param>
        /// <param name="_daten">Byte-Array of the block</param>
        /// <param name="_tr">Transaction</param>
        /// <param name="_BlockName">New block name into database</param>
        /// <returns>Id of the new entry in blocktable</returns>
        internal static ObjectId dtInsertBlockByStream(this Database _db, byte[] _daten, Transaction _tr, string _BlockName)
        {
            string _TempFile = System.IO.Path.GetTempFileName();
            _TempFile.dtBlobToFile(_daten);

            ObjectId _BlockTableRecordId = ObjectId.Null;

            _Database.dtImportBlockDWG(_db, _tr, _TempFile, out _BlockTableRecordId, _BlockName);

            return _BlockTableRecordId;
        }

        /// <summary>
        /// Convert a stream (byte-array) as a BlockTableRecord into the database. If called a new blocktable-entity will be added to database and all entity-colors will be set by layer "0"
        /// </summary>
        /// <param name="_db">Database - here will the block be convert into</param>
        /// <param name="_daten">Byte-Array of the block</param>
        /// <param name="_tr">Transaction</param>
        /// <param name="_BlockName">New block name into database</param>
        /// <returns>Id of the new entry in blocktable</returns>
        internal static ObjectId dtInsertBlockByStreamAndSetAllToLayer0(this Database _db, byte[] _daten, Transaction _tr, string _BlockName)
        {
            string _TempFile = System.IO.Path.GetTempFileName();
            _TempFile.dtBlobToFile(_daten);

            ObjectId _BlockTableRecordId = ObjectId.Null;

            _Database.dtImportBlockDWGAndSetAllToLayer0(_db, _tr, _TempFile, out _BlockTableRecordId, _BlockName);

            return _BlockTableRecordId;
        }

        #endregion

        #region DynamicBlock

        /// <summary>
        /// Gets a list of avaible viewstates as string from a BlockTableRecord
        /// </summary>
        /// <param name="_btr">BlockTableRecord</param>
        /// <param name="_tr">Transaction. Method will not commit the transaction, commit must be executed after method call!</param>
        /// <returns>Returns a list of avaible viewstates as String</returns>
        internal static List<string> dtGetViewStates(this BlockTableRecord _btr, Transaction _tr)
        {
            List<string> viewStates = new List<string>();

            // Only dynamic block definitions carry the extension-dictionary graph read here. For
            // any other block, an empty list is returned.
            if (_btr.IsDynamicBlock == false) return viewStates;

            ObjectId _dicID = _btr.ExtensionDictionary;//geht nur auf Eigenschaftsblock

            using (DBObject _dbObj = _tr.GetObject(_dicID, OpenMode.ForRead))
            {
                DBDictionary _dbDic = (DBDictionary)_dbObj;

                List<string> _ExtDicEntryNames = _DbDictionary.dtGetKeys(_dbDic);

                bool _found = false;
                foreach (string _xName in _ExtDicEntryNames)
                {
                    // The dictionary key is compared without regard to case.
                    if (_xName.ToUpper() == "ACAD_ENHANCEDBLOCK")
                    {
                        using (DBObject _dbObj0 = _tr.GetObject(_dbDic.GetAt(_xName), OpenMode.ForRead))
                        {
                            if (_dbObj0.GetType() == typeof(EvalGraph))
                            {
                                EvalGraph _evalGraph = (EvalGraph)_dbObj0;
                                foreach (int _nodeId in _evalGraph.GetAllNodes())
                                {
                                    // The graph returns node ids as int, and GetNode takes uint,
                                    // so the id is cast.
                                    using (DBObject _node = _evalGraph.GetNode((uint)_nodeId, OpenMode.ForRead, _tr))
                                    {
                                        // Only the visibility parameter is read. Its value set
                                        // lists the visibility state names.
                                        if ("AcDbBlockVisibilityParameter".ToUpper() == _node.GetRXClass().Name.ToUpper())
                                        {
                                            Block1PointParameter _param = (Block1PointParameter)_node;

                                            foreach (BlockParameterPropertyDescriptor _pPropDesc in _param.PropertyDescription)
                                            {
                                                for (int _nC = 0; _nC < _pPropDesc.ValueSetValues.Length; _nC++)
                                                {
                                                    viewStates.Add((string)_pPropDesc.ValueSetValues.GetValue(_nC));
                                                }
                                            }

                                            _found = true;
                                        }

                                    }

                                    // The search stops after the first visibility parameter, so
                                    // states from any other visibility parameter are not read.
                                    if (_found == true) break;
                                }
                            }
                        }
                    }
                    if (_found == true) break;
                }

            }
            return viewStates;
        }

        /// <summary>
        /// Gets a ObjectIdCollection of all BlockReferences include dynamic blocks
        /// </summary>
        /// <param name="_btr">BlockTableRecord</param>
        /// <param name="_tr">Transaction. Method will not commit the transaction, commit must be executed after method call!</param>
        /// <param name="_IncludeDynamicReferencies">If true method will also return the BlockReferences of the anonymous blocks of a dynamic block.</param>
        /// <returns>
        /// ObjectIdCollection of all BlockReferences.
        /// </returns>
        internal static ObjectIdCollection dtGetBlockreferencies(this BlockTableRecord _btr, Transaction _tr, bool _IncludeDynamicReferencies)
        {
            //direkte z. B. Statische Blocks
            ObjectIdCollection _blockRefIds = _btr.GetBlockReferenceIds(true, true);

            if (_IncludeDynamicReferencies)
            {
                ObjectIdCollection _aNonymousBlockIds = _btr.GetAnonymousBlockIds();

                foreach (ObjectId _aNonymousBlockId in _aNonymousBlockIds)
                {
                    //z.Blockreferenzien (Block im Block case):
                    using (BlockTableRecord _btrAnonymous = (BlockTableRecord)_tr.GetObject(_aNonymousBlockId, OpenMode.ForRead))
                    {
                        foreach (ObjectId _brN in _btrAnonymous.GetBlockReferenceIds(true, true))
                        {
                            _blockRefIds.Add(_brN);
                        }
                    }
                }
            }
            return _blockRefIds;
        }

        /// <summary>
        /// Gets a list with the name of a Block and all dynamic definitions of the block
        /// </summary>
        /// <param name="_btr">BlockTableRecord</param>
        /// <param name="_tr">Transaction. Method will not commit the transaction, commit must be executed after method call!</param>
        /// <param name="_IncludeDynamicReferencies">If false only the name of the block is returned.</param>
        /// <returns>
        /// List name of a Block and all dynamic definitions of the block
        /// </returns>
        internal static List<string> dtGetBlockDynamicNames(this BlockTableRecord _btr, Transaction _tr, bool _IncludeDynamicReferencies)
        {
            List<string> _BlockNames = new List<string>();
            _BlockNames.Add(_btr.Name);

            // Without dynamic references, only the definition's own name is returned.
            if (!_IncludeDynamicReferencies) return _BlockNames;

            //direkte z. B. Statische Blocks
            ObjectIdCollection _blockRefIds = _btr.GetBlockReferenceIds(true, true);

            if (_IncludeDynamicReferencies)
            {
                ObjectIdCollection _aNonymousBlockIds = _btr.GetAnonymousBlockIds();

                foreach (ObjectId _aNonymousBlockId in _aNonymousBlockIds)
                {
                    //z.Blockreferenzien (Block im Block case):
                    using (BlockTableRecord _btrAnonymous = (BlockTableRecord)_tr.GetObject(_aNonymousBlockId, OpenMode.ForRead))
                    {
                        foreach (ObjectId _brN in _btrAnonymous.GetBlockReferenceIds(true, true))
                        {
                            _blockRefIds.Add(_brN);
                        }
                    }
                }
            }

            foreach (ObjectId _brId in _blockRefIds)
            {
                using (BlockReference _br = (BlockReference)_tr.GetObject(_brId, OpenMode.ForRead))
                {
                    // Anonymous variants of a dynamic block give references whose names differ
                    // from the definition name. Each name is listed once.
                    if (!_BlockNames.Contains(_br.Name))
                        _BlockNames.Add(_br.Name);
                }
            }

            return _BlockNames;
        }

        /// <summary>
        /// Gets a ObjectIdCollection of BlockReferences of all BlockReferences. With a specific viewstate. Include dynamic blocks
        /// </summary>
        /// <param name="_btr">BlockTableRecord</param>
        /// <param name="_tr">Transaction. Method will not commit the transaction, commit must be executed after method call!</param>
        /// <param name="_ViewState">Viewstate searched in the blockreference</param>
        /// <returns></returns>
        internal static ObjectIdCollection dtGetBlockReferencesByViewState(this BlockTableRecord _btr, Transaction _tr, string _ViewState)
        {
            ObjectIdCollection _blockRefIds = new ObjectIdCollection();


            ObjectIdCollection _blockRefIds0 = _btr.dtGetBlockreferencies(_tr, true);

            foreach (ObjectId _brId in _blockRefIds0)
            {
                var _ent = _tr.GetObject(_brId, OpenMode.ForRead);
                if (_ent.GetType() == typeof(BlockReference))
                {
                    if (((BlockReference)_ent).IsDynamicBlock == true)
                    {
                        var _br = ((BlockReference)_ent);
                        var _props = _br.DynamicBlockReferencePropertyCollection;
                        for (int _nCount = 0; _nCount < _props.Count; _nCount += 1)
                        {
                            DynamicBlockReferenceProperty _dbRefProp = _props[_nCount];
                            // Type code 5 marks a string property. Every string property is
                            // compared, not only the visibility one, and the match ignores case.
                            if (_dbRefProp.PropertyTypeCode == 5)
                            {
                                string _valueString = (string)_dbRefProp.Value;
                                // A reference is added once for each matching property, so it can
                                // appear more than once if several string properties hold the
                                // value.
                                if (_ViewState.ToUpper() == _valueString.ToUpper()) _blockRefIds.Add(_brId);
                            }
                        }
                    }
                }
            }

            return _blockRefIds;
        }

        #endregion

        #region BRefCount

        /// <summary>
        /// Counts the direct and nested BlockReferences of a BlockTableRecord in the model space and optionally in the layouts
        /// </summary>
        /// <param name="_btr">BlockTableRecord</param>
        /// <param name="_tr">Transaction. Method will not commit the transaction, commit must be executed after method call!</param>
        /// <param name="_db">Database</param>
        /// <param name="_IncludeLayouts">Include layouts</param>
        /// <param name="_IncludeDynamicReferencies"></param>
        /// <returns>Number of BlockReferences</returns>
        internal static int dtGetBlockReferencesCountIncludeNested(this BlockTableRecord _btr, Transaction _tr, Database _db, bool _IncludeLayouts, bool _IncludeDynamicReferencies)
        {
            //von wo kann aus der Block referenziert werden
            int _ret = 0;

            List<ObjectId> _SpaceIdsScan = (_IncludeLayouts == true ? _Layout.dtGetLayouts(_db, _tr, true) : new List<ObjectId>());
            ObjectId _BlockModelspace = SymbolUtilityServices.GetBlockModelSpaceId(_db);
            // Model space is always scanned, even when layouts are excluded or the layout list
            // does not hold the model space id. The Contains check stops model space being counted
            // twice when the layout list already includes it.
            if (!_SpaceIdsScan.Contains(_BlockModelspace)) _SpaceIdsScan.Add(_BlockModelspace);

            //alle Blockreferenten in der Zeichnung stehen in dieser Liste
            ObjectIdCollection _BRefIds0 = _btr.dtGetBlockreferencies(_tr, _IncludeDynamicReferencies);

            foreach (var _SpaceId in _SpaceIdsScan)
            {
                // A fresh list per space, because the owner comparison below is made against this
                // space only.
                BRefs _BRefListe = new BRefs();

                foreach (ObjectId _brId in _BRefIds0)
                {
                    Bref _br = new Bref(_brId, _tr);
                    _BRefListe.Add(_br);
                    // A reference owned by another block definition is nested. The inserts of that
                    // owning block are followed up to the space, so one nested reference counts
                    // once for each time its owning block is placed in the space.
                    if (_br.OwnerId != _SpaceId)//ist der Owner nicht der aktuelle Space dann muss die Blockreference schachtel im Modelspace gesucht werden
                    {
                        CollectBrefsUpToSpace(_db, _tr, _br.OwnerId, _SpaceId, ref _BRefListe);
                    }
                }

                //die ergebnisse werden in der Liste _BRefListe abgelegt. Es wird der aktuelle SpaceId mit dem einfügeSpaceId verglichen 
                _ret += (from Bref b in _BRefListe where b.OwnerId == _SpaceId select b).Count();
            }
            return _ret;
        }

        /// <summary>
        /// GetBlockReferencesCount "inlines" Gibt die Anzahl aller direkten und indirekten Blockreferenzen im Space als Int zurück. Das bedeutet als int wird die Anzahl aller Blockreferenzen zurückgegeben, die nicht nur eine direkte Referenz von einem anderndann vorhandenen Block haben.
        /// </summary>
        /// <param name="_Bname">Name des gesuchten Blocks</param>
        /// <param name="_SpaceId">Space in dem gesucht werden soll</param>
        /// <returns>Int Anzahl der Blockreferenzen</returns>
        internal static int GetBrefCountInSpace(this Database _db, Transaction _tr, string _Bname, ObjectId _SpaceId, bool _IncludeDynamicReferencies = true)
        {
            BRefs _BRefListe = new BRefs();
            // If the name is not found, the id is null and GetObject fails, so the block has to
            // exist.
            ObjectId _BlockDefId = _Database.dtGetBlockTableRecordId(_db, _tr, _Bname);

            //alle Blockreferenten in der Zeichnung stehen in dieser Liste
            ObjectIdCollection _BRefIds0 = new ObjectIdCollection();
            using (BlockTableRecord _btrBlockdef = (BlockTableRecord)_tr.GetObject(_BlockDefId, OpenMode.ForRead))
            {
                _BRefIds0 = _btrBlockdef.dtGetBlockreferencies(_tr, _IncludeDynamicReferencies);
            }

            foreach (ObjectId _brId in _BRefIds0)
            {
                Bref _br = new Bref(_brId, _tr);
                _BRefListe.Add(_br);
                if (_br.OwnerId != _SpaceId)//ist der Owner nicht der aktuelle Space dann muss die Blockreference schachtel im Modelspace gesucht werden
                {
                    CollectBrefsUpToSpace(_db, _tr, _br.OwnerId, _SpaceId, ref _BRefListe);
                }
            }
            //die ergebnisse werden in der Liste _BRefListe abgelegt. Es wird der aktuelle SpaceId mit dem einfügeSpaceId verglichen 
            return (from Bref b in _BRefListe where b.OwnerId == _SpaceId select b).Count();
        }

        /// <summary>
        /// Walks upward from a block definition to every insert of it. Each reference found is
        /// added to the list, and when its owner is not the target space, the block that owns it is
        /// searched in turn. Recursion ends when a reference sits in the target space or its owning
        /// block has no references. A block that contains itself, directly or through another
        /// block, would recurse without end.
        /// </summary>
        private static void CollectBrefsUpToSpace(this Database _db, Transaction _tr, ObjectId _btrId, ObjectId _SpaceId, ref BRefs _BRefListe)
        {
            ObjectIdCollection _BRefIds0 = new ObjectIdCollection();
            using (BlockTableRecord _btrBlockdef = (BlockTableRecord)_tr.GetObject(_btrId, OpenMode.ForRead))
            {
                _BRefIds0 = _btrBlockdef.GetBlockReferenceIds(true, false);
            }

            foreach (ObjectId _brId in _BRefIds0)
            {
                Bref _br = new Bref(_brId, _tr);
                _BRefListe.Add(_br);
                if (_br.OwnerId != _SpaceId)//ist der Owner nicht der aktuelle Space dann muss die Blockreference schachtel im Modelspace gesucht werden
                {
                    CollectBrefsUpToSpace(_db, _tr, _br.OwnerId, _SpaceId, ref _BRefListe);
                }
            }
        }
        
        /// <summary>
        /// Gibt für alle Blockdefinitionen des Dokuments deren direkte Blockreferenzen als Liste von Eigentümern zurück.
        /// </summary>
        /// <returns>Liste der Blockreferenzen mit ihren Eigentümern</returns>
        internal static OwnersByBlockreference dtGetBlockReferencesCountAll(this Database _db, Transaction _tr)
        {
            OwnersByBlockreference _retVal = new OwnersByBlockreference();

            foreach (ObjectId _btrId in _Database.dtGetBlockTableRecords(_db, _tr, true))
            {
                using (BlockTableRecord _btr = (BlockTableRecord)_tr.GetObject(_btrId, OpenMode.ForRead))
                {
                    // Only direct references of each definition are listed, each paired with its
                    // owner.
                    foreach (ObjectId _brOid in _btr.dtGetBlockreferencies(_tr, false))
                    {
                        using (BlockReference _br = (BlockReference)_tr.GetObject(_brOid, OpenMode.ForRead))
                            _retVal.Add(new OwnerByBlockreference(_br));
                    }
                }
            }
            return _retVal;

        }

        #endregion

        internal class BRefs : List<Bref> { }

        /// <summary>
        /// Stores only the reference's owner, read while the transaction is open, so the counting
        /// code can compare owners without keeping the object open.
        /// </summary>
        internal class Bref
        {
            private ObjectId ObjectId { get; set; }
            public ObjectId OwnerId { get; set; }

            public Bref(ObjectId _brId, Transaction _tr)
            {
                ObjectId = _brId;
                using (BlockReference _br = (BlockReference)_tr.GetObject(_brId, OpenMode.ForRead))
                {
                    OwnerId = _br.OwnerId;
                }
            }
        }
    }
}
