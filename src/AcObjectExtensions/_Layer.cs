/*
 * Extension methods on ObjectId, Document and LayerTableRecord that read and change AutoCAD layer
 * state: lock, on/off, freeze/thaw, the current layer, existence checks, creation, and moving
 * entities onto another layer. The methods reach layers in two ways. Most lock the document and
 * open records directly with Open(ForRead), calling UpgradeOpen only when a value must change. The
 * lock helpers and dtLayerMergeTo instead work inside a transaction the caller supplies. Layer
 * names are matched case-insensitively by upper-casing both sides. dtSetCurrentLayer and
 * dtLayerCreate use dtGetLayerObjByName and dtLayer_exists for lookups, and most document-level
 * methods show errors in a message box instead of throwing.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using COD = Autodesk.AutoCAD.Colors;
using System.Windows.Forms;
using Autodesk.AutoCAD.EditorInput;
using WF = System.Windows.Forms;
using CED = Autodesk.AutoCAD.EditorInput;

namespace AcObjectExtensions
{
    /// <summary>
    /// Holds only static extension methods and no state, so every call works directly on the
    /// database or transaction it is given.
    /// </summary>
    internal static class _Layer
    {

        #region Layer Functions as Extensions

        /// <summary>
        /// Locks or Unlocks a given Layer in a given transaction
        /// </summary>
        /// <param name="_LayerId"></param>
        /// <param name="_tr"></param>
        internal static void dtLayerLockUnlock(this ObjectId _LayerId, bool _Lock, Transaction _tr)
        {
            try
            {
                // The record is opened for write in the caller's transaction, so the new lock
                // state is kept only if that transaction is committed. Any failure, such as an id
                // that is not a layer record, goes to AcMain.ErrorHandler.PrintError and is not
                // rethrown.
                using (LayerTableRecord ltr = (LayerTableRecord)_tr.GetObject(_LayerId, OpenMode.ForWrite))
                {
                    ltr.IsLocked = _Lock;
                }
            }
            catch (System.Exception ex)
            {
                AcMain.ErrorHandler.PrintError(ex);
            }

        }
        /// <summary>
        /// Checks if a given Layer is locked and unlocks it on request in a given transaction
        /// </summary>
        /// <param name="_LayerId"></param>
        /// <param name="_UnLockIfLocked"></param>
        /// <param name="_tr"></param>
        internal static bool dtLayerIsLocked(this ObjectId _LayerId, bool _UnLockIfLocked, Transaction _tr)
        {
            // Starts as true, so if opening the record throws, the empty catch below makes the
            // method report the layer as locked.
            bool wasLocked = true;
            try
            {
                using (LayerTableRecord ltr = (LayerTableRecord)_tr.GetObject(_LayerId, OpenMode.ForRead))
                {
                    wasLocked = ltr.IsLocked;
                    if (wasLocked)
                    {
                        if (_UnLockIfLocked)
                        {
                            // UpgradeOpen switches the read-opened record to write in place. It
                            // runs only when the layer is locked and unlocking was requested, so
                            // an unlocked layer is never opened for write.
                            ltr.UpgradeOpen();
                            ltr.IsLocked = false;
                        }
                    }
                }
            }
            catch (System.Exception)
            {

            }
            // Returns the state before any unlock. For a locked layer with _UnLockIfLocked true,
            // the result is true and the layer is now unlocked. A caller can pass that result back
            // to dtLayerLockUnlock to restore the lock after editing.
            return wasLocked;

        }

        /// <summary>
        /// get name of current layer
        /// </summary>
        /// <returns>string</returns>
        internal static string dtGetCurrentLayer(this Document _doc)
        {
            string ReString = "";
            // Clayer holds the ObjectId of the current layer. The record is opened directly rather
            // than through a transaction, and the using block disposes it as soon as the name has
            // been read.
            using (LayerTableRecord CurLayer = (LayerTableRecord)_doc.Database.Clayer.Open(OpenMode.ForRead))
            {
                ReString = CurLayer.Name;
            }

            return ReString;
        }
        /// <summary>
        /// set current layer
        /// </summary>
        /// <param name="LayName"></param>
        /// <returns>bool</returns>
        internal static bool dtSetCurrentLayer(this Document _doc, Database _db, string LayName)
        {
            bool done = false;
            // dtGetLayerObjByName returns ObjectId.Null for a blank or unknown name, so in those
            // cases done stays false and the current layer is left as it was.
            ObjectId LayerId = dtGetLayerObjByName(_doc, _db, LayName);
            if (LayerId != ObjectId.Null)
            {
                // The current layer is set on _doc.Database, while the lookup above also receives
                // _db.
                _doc.Database.Clayer = LayerId;
                done = true;
            }
            return done;
        }
        /// <summary>
        /// set current layer, create if not already exists
        /// </summary>
        /// <param name="LayName"></param>
        /// <param name="CreateIfDoesntExist"></param>
        /// <returns>bool</returns>
        internal static bool dtSetCurrentLayer(this Document _doc, Database _db, string LayName, bool CreateIfDoesntExist)
        {
            bool done = false;
            ObjectId LayerId = dtGetLayerObjByName(_doc, _db, LayName);
            if (LayerId != ObjectId.Null)
            {
                _doc.Database.Clayer = LayerId;
                done = true;
            }
            else
            {
                // The single & evaluates both sides. A name that is empty or only whitespace after
                // Trim skips creation, and the method then returns false.
                if (CreateIfDoesntExist & LayName.Trim() != "")
                {
                    // A missing layer is created with ACI color 7 and the linetype name
                    // "Continuous". The out id stays Null if creation fails, and the check below
                    // then leaves done false.
                    _doc.dtLayerCreate(_db, LayName, 7, "Continuous", out LayerId);
                    if (LayerId != ObjectId.Null)
                    {
                        _doc.Database.Clayer = LayerId;
                        done = true;
                    }
                }
            }
            return done;
        }
        /// <summary>
        /// checks if layer exists. needs name of layer without path.
        /// </summary>
        /// <param name="layer_name"></param>
        /// <returns>bool</returns>
        internal static bool dtLayer_exists(this Document _doc, string layer_name)
        {
            // Set once any record in the layer table matches the requested name.
            bool está = false;
            try
            {
                using (DocumentLock dl = _doc.LockDocument())
                {

                    using (Transaction tr = _doc.Database.TransactionManager.StartTransaction())
                    {
                        // The layer table is opened directly, alongside the transaction started
                        // above, and only read, so no change is made to the database.
                        using (LayerTable lt = (LayerTable)_doc.Database.LayerTableId.Open(OpenMode.ForRead))
                        {
                            foreach (ObjectId Id in lt)
                            {
                                using (LayerTableRecord ltr = (LayerTableRecord)Id.Open(OpenMode.ForRead))
                                {
                                    // Both names are upper-cased, so "walls" finds a layer named
                                    // "Walls". The comparison uses the full stored name, so the
                                    // argument must not carry any prefix the caller adds.
                                    if (ltr.Name.ToUpper() == layer_name.ToUpper())
                                    {
                                        está = true;
                                    }
                                }
                                // Stops scanning after the first match. The record has already
                                // been disposed by its using block at this point.
                                if (está) { break; }
                            }
                        }
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                // The AutoCAD runtime exception is caught first because it derives from
                // System.Exception, which a later catch would otherwise shadow. Both handlers show
                // the same message, and the method then returns false.
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
            catch (System.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
            return está;
        }

        /// <summary>
        /// creates layer. needs name of layer, index of layer-color and transaction
        /// </summary>
        /// <param name="layer_name"></param>
        /// <param name="layer_color"></param>
        /// <param name="tr"></param>
        internal static bool dtCreate_layer(this Document _doc, Database _db, string layer_name, int layer_color)
        {
            bool ok = false;
            try
            {
                // If the layer already exists, the method does nothing and returns false, so false
                // means either "already there" or "failed".
                bool está = _doc.dtLayer_exists(layer_name);
                if (!está)
                {
                    using (DocumentLock dl = _doc.LockDocument())
                    {
                        using (Transaction tr = _db.TransactionManager.StartTransaction())
                        {
                            using (LayerTable lt = (LayerTable)_db.LayerTableId.Open(OpenMode.ForRead))
                            {
                                using (LayerTableRecord ltr = new LayerTableRecord())
                                {
                                    ltr.Name = layer_name;
                                    // The int color is cast to short and used as an AutoCAD Color
                                    // Index value. For example, 1 gives the ACI color at index 1.
                                    ltr.Color = COD.Color.FromColorIndex(COD.ColorMethod.ByAci, (short)layer_color);
                                    try
                                    {
                                        // The table is upgraded to write only at the point of
                                        // adding, after the new record's name and color are set.
                                        lt.UpgradeOpen();
                                        lt.Add(ltr);
                                        // ok is set only when Add did not throw. An invalid or
                                        // duplicate name leaves ok false, and the inner catch
                                        // swallows the error.
                                        ok = true;
                                    }
                                    catch (System.Exception) { }
                                }
                            }
                            // The transaction is committed even if Add failed. Nothing else was
                            // done inside it, so a failed add commits no change.
                            tr.Commit();
                        }
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
            catch (System.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
            return ok;
        }

        /// <summary>
        /// lock all layers in active document
        /// </summary>
        internal static void dtLock_all_layer(this Document _doc, Database _db)
        {
            try
            {
                using (DocumentLock dl = _doc.LockDocument())
                {
                    // The table and each record are opened outside any transaction. Each using
                    // block closes its record before the next one opens, so only one layer record
                    // is open at a time.
                    using (LayerTable lt = (LayerTable)_db.LayerTableId.Open(OpenMode.ForRead))
                    {
                        foreach (ObjectId Id in lt)
                        {
                            using (LayerTableRecord ltr = (LayerTableRecord)Id.Open(OpenMode.ForRead))
                            {
                                // The try sits inside the loop, so a layer that rejects the change
                                // is skipped and the remaining layers are still processed.
                                try
                                {
                                    // Only layers not yet locked are upgraded to write. Layers
                                    // that are already locked are left open for read only.
                                    if (!ltr.IsLocked)
                                    {
                                        ltr.UpgradeOpen();
                                        ltr.IsLocked = true;
                                    }
                                }
                                catch (System.Exception) { }
                            }
                        }
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
            catch (System.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
        }

        /// <summary>
        /// unlock all layers in active document
        /// </summary>
        internal static void dtUnlock_all_layer(this Document _doc, Database _db)
        {
            try
            {
                using (DocumentLock dl = _doc.LockDocument())
                {

                    using (LayerTable lt = (LayerTable)_db.LayerTableId.Open(OpenMode.ForRead))
                    {

                        foreach (ObjectId Id in lt)
                        {
                            using (LayerTableRecord ltr = (LayerTableRecord)Id.Open(OpenMode.ForRead))
                            {
                                try
                                {
                                    // Mirrors the locking loop: only locked layers are upgraded
                                    // and unlocked, and per-layer errors are swallowed so the loop
                                    // continues.
                                    if (ltr.IsLocked)
                                    {
                                        ltr.UpgradeOpen();
                                        ltr.IsLocked = false;
                                    }
                                }
                                catch (System.Exception) { }
                            }
                        }
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
            catch (System.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
        }

        /// <summary>
        /// lock layer in active document
        /// </summary>
        internal static bool dtLock_layer(this Document _doc, Database _db, string layer_name)
        {
            bool found = false;
            // Upper-cased once before the loop, so each record only needs its own name upper-cased
            // for the comparison.
            layer_name = layer_name.ToUpper();
            try
            {
                using (DocumentLock dl = _doc.LockDocument())
                {

                    using (LayerTable lt = (LayerTable)_db.LayerTableId.Open(OpenMode.ForRead))
                    {

                        foreach (ObjectId Id in lt)
                        {
                            using (LayerTableRecord ltr = (LayerTableRecord)Id.Open(OpenMode.ForRead))
                            {
                                try
                                {
                                    // A match also requires the layer to be unlocked now. If the
                                    // named layer is already locked, the condition never holds,
                                    // the loop runs to the end, and the method returns false.
                                    if ((ltr.Name.ToUpper() == layer_name) & !ltr.IsLocked)
                                    {
                                        ltr.UpgradeOpen();
                                        ltr.IsLocked = true;
                                        found = true;
                                        // break leaves the loop after the one change. The using
                                        // block still disposes the record on the way out.
                                        break;
                                    }
                                }
                                catch (System.Exception) { }
                            }
                        }
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
            catch (System.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
            // True only when a layer with this name existed and its lock state was actually
            // changed by this call.
            return found;
        }
        /// <summary>
        /// unlock layer in active document
        /// </summary>
        internal static bool dtUnlock_layer(this Document _doc, Database _db, string layer_name)
        {
            bool found = false;
            layer_name = layer_name.ToUpper();
            try
            {
                using (DocumentLock dl = _doc.LockDocument())
                {
                    using (LayerTable lt = (LayerTable)_db.LayerTableId.Open(OpenMode.ForRead))
                    {

                        foreach (ObjectId Id in lt)
                        {
                            using (LayerTableRecord ltr = (LayerTableRecord)Id.Open(OpenMode.ForRead))
                            {
                                try
                                {
                                    // A match also requires the layer to be locked now. An
                                    // unlocked layer with this name returns false, just as a
                                    // missing name does.
                                    if ((ltr.Name.ToUpper() == layer_name) & ltr.IsLocked)
                                    {
                                        ltr.UpgradeOpen();
                                        ltr.IsLocked = false;
                                        found = true;
                                        break;
                                    }
                                }
                                catch (System.Exception) { }
                            }
                        }
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
            catch (System.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
            return found;
        }

        /// <summary>
        /// switches all layer on in active document
        /// </summary>
        /// Stellt alle Layer ein
        internal static void dtOn_all_layer(this Document _doc, Database _db)
        {
            try
            {
                using (DocumentLock dl = _doc.LockDocument())
                {
                    using (LayerTable lt = (LayerTable)_db.LayerTableId.Open(OpenMode.ForRead))
                    {
                        foreach (ObjectId Id in lt)
                        {
                            using (LayerTableRecord ltr = (LayerTableRecord)Id.Open(OpenMode.ForRead))
                            {
                                try
                                {
                                    // Only layers that are off are upgraded and switched on.
                                    // Failures on single layers are swallowed so the rest are
                                    // still handled.
                                    if (ltr.IsOff)
                                    {
                                        ltr.UpgradeOpen();
                                        ltr.IsOff = false;
                                    }
                                }
                                catch (System.Exception) { }
                            }
                        }
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
            catch (System.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
        }

        /// <summary>
        /// on layer in active document
        /// </summary>
        internal static bool dtOn_layer(this Document _doc, Database _db, string layer_name)
        {
            bool found = false;
            layer_name = layer_name.ToUpper();
            try
            {
                using (DocumentLock dl = _doc.LockDocument())
                {
                    using (LayerTable lt = (LayerTable)_db.LayerTableId.Open(OpenMode.ForRead))
                    {
                        foreach (ObjectId Id in lt)
                        {
                            using (LayerTableRecord ltr = (LayerTableRecord)Id.Open(OpenMode.ForRead))
                            {
                                try
                                {
                                    // A match requires the named layer to be off now, so a layer
                                    // that is already on makes the method return false.
                                    if ((ltr.Name.ToUpper() == layer_name) & ltr.IsOff)
                                    {
                                        ltr.UpgradeOpen();
                                        ltr.IsOff = false;
                                        found = true;
                                        break;
                                    }
                                }
                                catch (System.Exception) { }
                            }
                        }
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
            catch (System.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
            return found;
        }

        /// <summary>
        /// switches all layer off in active document
        /// </summary>
        /// Schaltet alle Layer aus
        internal static void dtOff_all_layer(this Document _doc, Database _db)
        {
            try
            {
                using (DocumentLock dl = _doc.LockDocument())
                {
                    using (LayerTable lt = (LayerTable)_db.LayerTableId.Open(OpenMode.ForRead))
                    {
                        foreach (ObjectId Id in lt)
                        {
                            using (LayerTableRecord ltr = (LayerTableRecord)Id.Open(OpenMode.ForRead))
                            {
                                try
                                {
                                    // Every layer that is on is switched off, with no exception
                                    // made for the current layer. A layer that rejects the change
                                    // is skipped by the empty catch.
                                    if (!ltr.IsOff)
                                    {
                                        ltr.UpgradeOpen();
                                        ltr.IsOff = true;
                                    }
                                }
                                catch (System.Exception) { }
                            }
                        }
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
            catch (System.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
        }
        /// <summary>
        /// thaws all layers in active document
        /// </summary>
        /// Taut alle Layer
        internal static void dtTauen_all_layer(this Document _doc, Database _db)
        {
            try
            {
                using (DocumentLock dl = _doc.LockDocument())
                {
                    using (LayerTable lt = (LayerTable)_db.LayerTableId.Open(OpenMode.ForRead))
                    {
                        foreach (ObjectId Id in lt)
                        {
                            using (LayerTableRecord ltr = (LayerTableRecord)Id.Open(OpenMode.ForRead))
                            {
                                try
                                {
                                    // Only frozen layers are upgraded and thawed. Per-layer errors
                                    // are swallowed, so the loop always reaches the end of the
                                    // table.
                                    if (ltr.IsFrozen)
                                    {
                                        ltr.UpgradeOpen();
                                        ltr.IsFrozen = false;
                                    }
                                }
                                catch (System.Exception) { }
                            }
                        }
                    }

                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
            catch (System.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
        }
        /// <summary>
        /// freezes all layers in active document
        /// </summary>
        /// Friet alle Layer
        internal static void dtFrieren_all_layer(this Document _doc, Database _db)
        {
            try
            {
                using (DocumentLock dl = _doc.LockDocument())
                {
                    using (LayerTable lt = (LayerTable)_db.LayerTableId.Open(OpenMode.ForRead))
                    {
                        foreach (ObjectId Id in lt)
                        {
                            using (LayerTableRecord ltr = (LayerTableRecord)Id.Open(OpenMode.ForRead))
                            {
                                try
                                {
                                    // Each unfrozen layer is upgraded and frozen. If setting
                                    // IsFrozen throws for a layer, that layer stays unfrozen and
                                    // the loop moves on.
                                    if (!ltr.IsFrozen)
                                    {
                                        ltr.UpgradeOpen();
                                        ltr.IsFrozen = true;
                                    }
                                }
                                catch (System.Exception) { }
                            }
                        }
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
            catch (System.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
        }
        /// <summary>
        /// get ObjectId of a Layer by Name
        /// </summary>
        /// <param name="LayName"></param>
        /// <returns>ObjectId</returns>
        internal static ObjectId dtGetLayerObjByName(this Document _doc, Database _db, string LayName)
        {
            // Stays ObjectId.Null whenever the name is blank or no matching layer is found, and
            // callers test against Null.
            ObjectId LayerId; LayerId = ObjectId.Null;
            // A name that is empty or whitespace is rejected before any database access, so no
            // document lock is taken for it.
            if (LayName.Trim() != "")
            {
                // The existence check scans _doc.Database case-insensitively, while the lookup
                // below reads the layer table of _db.
                if (_doc.dtLayer_exists(LayName))
                {
                    using (LayerTable lt = (LayerTable)_db.LayerTableId.Open(OpenMode.ForRead))
                    {
                        // The indexer is reached only after dtLayer_exists has confirmed a
                        // case-insensitive match.
                        LayerId = lt[LayName];
                    }
                }
            }
            return LayerId;
        }

        /// <summary>
        /// create layer
        /// </summary>
        /// <param name="LayName"></param>
        /// <param name="LayCol"></param>
        /// <param name="LinType"></param>
        /// <param name="_LayerObjId"></param>
        /// <returns></returns>
        internal static bool dtLayerCreate(this Document _doc, Database _db, string layer_name, int layer_color, string LinienType, out ObjectId _LayerObjId)
        {
            // Set to Null first, so every failure path returns ok false together with a Null id.
            _LayerObjId = ObjectId.Null;
            bool ok = false;
            try
            {
                // For an existing layer, no new record is made. The method goes to the else
                // branch, returns that layer's id, and reports success.
                bool exis = _doc.dtLayer_exists(layer_name);
                if (!exis)
                {
                    using (DocumentLock dl = _doc.LockDocument())
                    {
                        using (Transaction tr = _db.TransactionManager.StartTransaction())
                        {
                            using (LayerTable lt = (LayerTable)_db.LayerTableId.Open(OpenMode.ForRead))
                            {
                                using (LayerTableRecord ltr = new LayerTableRecord())
                                {
                                    try
                                    {
                                        ltr.Name = layer_name;
                                        // The color index is cast to short as ACI, as in
                                        // dtCreate_layer. LinienType is not read anywhere in this
                                        // method.
                                        ltr.Color = COD.Color.FromColorIndex(COD.ColorMethod.ByAci, (short)layer_color);
                                        try
                                        {
                                            lt.UpgradeOpen();
                                            lt.Add(ltr);
                                            // After Add succeeds, the new layer's id is read back
                                            // from the table by its name.
                                            _LayerObjId = lt[layer_name];
                                            ok = true;
                                        }
                                        catch (System.Exception) { }
                                    }
                                    catch (System.Exception) { }
                                }
                            }
                            // The commit runs even when Add failed, in which case _LayerObjId is
                            // still Null and ok is false.
                            tr.Commit();
                        }
                    }
                }
                else
                {
                    // The existing layer's id is resolved through dtGetLayerObjByName, which
                    // repeats the existence check against the document.
                    _LayerObjId = _doc.dtGetLayerObjByName(_db, layer_name);
                    ok = true;
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
            catch (System.Exception ex)
            {
                WF.MessageBox.Show("Fehler! " + ex.Message);
            }
            return ok;
        }
        /// <summary>
        /// change all entities of this layer to another layer, create it if doesn't exist and in same transaction
        /// </summary>
        /// <param name="_ltr"></param>
        /// <param name="_tr"></param>
        /// <param name="_MoveToLayerId"></param>
        /// <param name="_FilerdIds"></param>
        internal static void dtLayerMergeTo(this LayerTableRecord _ltr, Transaction _tr, string _MoveToLayerName)
        {
            // The target layer id comes from _Database.dtAddLayer, using this layer's database and
            // the caller's transaction, and is passed to the ObjectId overload.
            ObjectId MoveToLayerId = _Database.dtAddLayer(_ltr.Database, _tr, _MoveToLayerName);
            _ltr.dtLayerMergeTo(_tr, MoveToLayerId);
        }
        /// <summary>
        /// change all entities of this layer to another layer, create it if doesn't exist and in same transaction
        /// </summary>
        /// <param name="_ltr"></param>
        /// <param name="_tr"></param>
        /// <param name="_MoveToLayerId"></param>
        /// <param name="_FilerdIds"></param>
        internal static void dtLayerMergeTo(this LayerTableRecord _ltr, Transaction _tr, string _MoveToLayerName , ObjectIdCollection _EntityIdsForChangeLayer)
        {
            // Same as the overload above, except that only the given entity ids are candidates to
            // be moved.
            ObjectId MoveToLayerId = _Database.dtAddLayer(_ltr.Database, _tr, _MoveToLayerName);
            _ltr.dtLayerMergeTo(_tr, MoveToLayerId, _EntityIdsForChangeLayer);
        }
        /// <summary>
        /// change all entities of this layer to another layer, create it if doesn't exist and in same transaction
        /// </summary>
        /// <param name="_ltr"></param>
        /// <param name="_tr"></param>
        /// <param name="_MoveToLayerId"></param>
        /// <param name="_FilerdIds"></param>
        internal static void dtLayerMergeTo(this LayerTableRecord _ltr, Transaction _tr, ObjectId _MoveToLayerId)
        {
            // The candidates are every id returned by _Database.dtGetAllObjectIds for this layer's
            // database. Entities on other layers are skipped by the name check in the final
            // overload.
            _ltr.dtLayerMergeTo(_tr, _MoveToLayerId, _Database.dtGetAllObjectIds(_ltr.Database, _tr));
        }
        /// <summary>
        /// change all entities of this layer to another layer, create it if doesn't exist and in same transaction
        /// </summary>
        /// <param name="_ltr"></param>
        /// <param name="_tr"></param>
        /// <param name="_MoveToLayerId"></param>
        /// <param name="_FilerdIds"></param>
        internal static void dtLayerMergeTo(this LayerTableRecord _ltr, Transaction _tr, ObjectId _MoveToLayerId , ObjectIdCollection _EntityIdsForChangeLayer)
        {
            // Every overload ends here, so the transaction passed in must stay open for the whole
            // loop, and the caller must commit it to keep the changes.
            foreach (ObjectId _enId in _EntityIdsForChangeLayer)
            {
                // The cast happens before the try, so each id passed in must refer to an Entity.
                // Any exception here goes to the caller and stops the loop.
                Entity _entity = (Entity)_tr.GetObject(_enId, OpenMode.ForRead);
                try
                {
                    // Entities are matched by layer name, case-insensitively. For example, an
                    // entity on "wall" matches a record named "WALL", while entities on other
                    // layers are left untouched.
                    if (_entity.Layer.ToUpper() == _ltr.Name.ToUpper())
                    {
                        // The entity is upgraded to write only when it matches. Assigning LayerId
                        // then moves it onto the target layer.
                        _entity.UpgradeOpen();
                        _entity.LayerId = _MoveToLayerId;
                    }
                }
                catch (System.Exception) { }
                finally
                {
                    if (_entity != null)
                    {
                        _entity.Dispose();
                    }
                }
            }

        }
        #endregion Layer Functions as Extensions
    }
}
