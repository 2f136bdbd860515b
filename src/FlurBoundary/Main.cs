/*
 * Traces a boundary around each point the user picks and adds the traced entities to model space;
 * a second class chooses German or English resources from the host language. RunTool(bool, bool)
 * loads settings and runs _myInit before it hands the initialized database to RunTool(Database).
 * That overload finishes every trace first, then appends all results inside a single transaction.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using AcObjectExtensions;
using FlurBoundary.Properties;

namespace FlurBoundary
{
    internal class Tool : acMain.acMain
    {
        internal static Settings _Settings;

        /// <summary>
        /// _myInit runs before the delegation, so ToolMain.mInitialize._db is read only after
        /// initialization.
        /// </summary>
        public static void RunTool(bool _ExportToAutoCAD, bool _Batch)
        {
            _Settings = Settings.Default;
            _myInit();
            RunTool(ToolMain.mInitialize._db);
        }

        public static void RunTool(Database _db)
        {
            _Settings = Settings.Default;

            // Only DBPoint objects can be picked. Any status other than OK ends the command before
            // a transaction is started.
            PromptSelectionResult selection = _EditorSelectionSet.dtSelectObjects(ToolMain.mInitialize._ed, typeof(DBPoint), "\nPunkte wählen: ", true);
            if (selection.Status != PromptStatus.OK)
            {
                return;
            }

            using (Transaction trans = _db.TransactionManager.StartTransaction())
            {
                List<DBObjectCollection> boundaries = new List<DBObjectCollection>();
                foreach (ObjectId id in _EditorSelectionSet.dtToObjectIdCollection(selection))
                {
                    DBPoint point = (DBPoint)trans.GetObject(id, OpenMode.ForRead);

                    // Trace the boundary around the selected point
                    try
                    {
                        // The false argument turns off island detection, so a trace is not
                        // extended with the boundaries of inner islands.
                        boundaries.Add(ToolMain.mInitialize._ed.TraceBoundary(point.Position, false));
                    }
                    finally
                    {
                        if (point != null) point.Dispose();
                    }
                }
                foreach (DBObjectCollection coll in boundaries)
                {
                    // Null or empty collections are skipped, so a point where no boundary was
                    // found adds nothing.
                    if ((coll == null) || (coll.Count < 1)) continue;
                    
                    // Collect the boundary objects and add them to model space
                    var objs = new List<DBObject>();
                    foreach (DBObject o in coll)
                    {
                        objs.Add(o);
                    }
                    // The entities are appended in the reverse of the order in which the trace
                    // returned them.
                    objs.Reverse();

                    foreach (DBObject o in objs)
                    {
                        // Model space is fetched and disposed again for each entity, not once per
                        // collection.
                        BlockTableRecord modelSpace = _Database.dtGetModelSpace(_db, trans);
                        try {
                            _BlockTableRecord.dtAppendEntity(modelSpace, trans, (Entity)o);
                        }
                        finally {
                            if (modelSpace != null) modelSpace.Dispose();
                        }
                    }
                }

                // Nothing reaches the drawing unless this commit runs. If any trace or append
                // throws, the transaction is disposed without committing.
                trans.Commit();
            }
        }

    }
}

namespace FlurBoundary.ToolMain
{
    class LanguageHandling
    {
        internal static void SetCurrentLanguageRessources()
        {
            CultureInfo ci = new CultureInfo(SystemObjects.DynamicLinker.ProductLcid);

            // Only the first two letters are compared, so de-AT or de-CH also map to de-DE
            // resources, and every other language falls back to en-US.
            if (ci.Name.ToUpper().StartsWith("DE"))
            {
                Resources.Res.Culture = CultureInfo.CreateSpecificCulture("de-DE");
            }
            else
            {
                Resources.Res.Culture = CultureInfo.CreateSpecificCulture("en-US");
            }
        }
    }
}
