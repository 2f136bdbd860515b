/*
 * Traces a closed boundary around each point the user picks and adds the traced outlines to model
 * space. The two-flag RunTool loads settings and runs the shared initialisation, then passes the
 * database from mInitialize to the second overload. That second overload therefore expects the
 * editor in mInitialize to be set already. Everything runs in one transaction: all boundaries are
 * traced first, then each non-empty result is appended, and nothing is kept unless the run reaches
 * Commit.
 */
using System;
using System.Runtime;
using System.Collections.Generic;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;

using acMain;
using FlurBoundary.ToolMain;
using AcObjectExtensions;




namespace FlurBoundary
{
    class Tool : acMain.acMain
    {
        #region Ensurehandling Objekte


        /// <summary>
        /// Settings shared with the rest of the tool; both RunTool overloads reload it from the
        /// defaults before use.
        /// </summary>
        internal static Properties.Settings _Settings;

        #endregion

        public static void RunTool(bool _ExportToAutoCAD, bool _Batch)
        {
            _Settings = Properties.Settings.Default;
            acMain.acMain._myInit();

            RunTool(mInitialize._db);
        }

        public static void RunTool(Autodesk.AutoCAD.DatabaseServices.Database _db)
        {
            _Settings = Properties.Settings.Default;
            PromptSelectionResult acPSRes = mInitialize._ed.dtSelectObjects(typeof(DBPoint), "\nPunkte wählen: ", true);

            // Any status other than OK leaves before a transaction is started, so nothing is
            // traced or written.
            if (acPSRes.Status != PromptStatus.OK) return;

            using (Transaction tr = _db.TransactionManager.StartTransaction())
            {


                List<DBObjectCollection> _BoundaryAreaCollectionList = new List<DBObjectCollection>();

                foreach (var item in _EditorSelectionSet.dtToObjectIdCollection(acPSRes))
                {
                    using (DBPoint _BoundaryObj = (DBPoint)tr.GetObject(item, OpenMode.ForRead))
                    {
                        // The point is only read for its position; passing false turns off island
                        // detection in TraceBoundary.
                        _BoundaryAreaCollectionList.Add(mInitialize._ed.TraceBoundary(_BoundaryObj.Position, false));

                    }
                }
                foreach (var _BoundaryAreaCollection in _BoundaryAreaCollectionList)
                {
                    // A null or empty collection means no boundary was found around that point,
                    // and that point is skipped.
                    if (_BoundaryAreaCollection != null && _BoundaryAreaCollection.Count >= 1)
                    {

                        //Hier werden die Regionen in der richtigen Reihenfolge abgespeichert
                        List<DBObject> _AreaList = new List<DBObject>(); 
                        foreach (var item in _BoundaryAreaCollection)
                        {
                            _AreaList.Add((DBObject)item);
                        }
                        // Entities are appended in the reverse of the order TraceBoundary returned
                        // them.
                        _AreaList.Reverse();

                        foreach (var item in _AreaList)
                        {
                            // Model space is fetched again for each entity and disposed after the
                            // append; the traced objects only persist because they are appended
                            // here before commit.
                            using (BlockTableRecord _BlockModel = _Database.dtGetModelSpace(_db, tr))
                            {

                                _BlockModel.dtAppendEntity(tr, (Entity)item);
                            }
                        }

                    }
                }

                tr.Commit();
                tr.Dispose();
            }

        }
    }//end of class
}
