/*
 * Extension methods on an AutoCAD Database for looking up, creating, importing, purging and
 * removing symbol table records, blocks, layers, plot settings and attached references. Most
 * methods take a Transaction from the caller; a few start their own or work on the database
 * directly. Name lookups mostly go through dtGetTableRecord, which maps a short table name such as
 * "LAYER" to a table id and returns either the record, opened for write, or its ObjectId.
 * Drawing-wide scans go through the dtGetAllObjectIds overloads, which walk every block, model
 * space and layout record and can skip dimension graphics blocks. Imports read a side Database
 * from a DWG file and copy records with WblockCloneObjects or Database.Insert, while purges
 * repeatedly ask Database.Purge which records are unreferenced, erase them and ask again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using csExtensions;
using System.IO;

namespace AcObjectExtensions
{
    /// <summary>
    /// Erweiterungen für die Database Klasse
    /// </summary>
    static class _Database
    {

        /// <summary>
        /// Nicht referenzierte Pdfs werden gelöscht
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        public static void dtRemoveNotReferecedPDFs(this Database _db, Transaction _tr)
        {
            // Set in the first region and reused in the last, so the underlay dictionary is looked
            // up once and then reopened for write only when a definition is removed.
            ObjectId PdfDictionaryId = ObjectId.Null;
            // Starts as every PDF definition in the drawing. Referenced ones are struck off by the
            // scan below, so what remains at the end is the set to delete.
            List<ObjectId> PDFDefinitionIds = new List<ObjectId>();
            #region PdfDictionaryId ermitteln
            // The named objects dictionary is opened for write because the PDF underlay dictionary
            // is created here when it is missing. On a drawing without one, an empty one is left
            // behind and the method returns at the Count check.
            using (DBDictionary _ownNamedObjectsDictionary = _tr.GetObject(_db.NamedObjectsDictionaryId, OpenMode.ForWrite) as DBDictionary)
            {
                // GetDictionaryKey gives the key under which the named objects dictionary stores
                // definitions of this underlay type. The same key is used for the Contains test,
                // the SetAt and the GetAt below.
                string _underlayDictionaryKey = UnderlayDefinition.GetDictionaryKey(typeof(PdfDefinition));
                if (!_ownNamedObjectsDictionary.Contains(_underlayDictionaryKey))
                {
                    using (DBDictionary _underlaydict = new DBDictionary())
                    {
                        // SetAt makes the named objects dictionary own the new dictionary, and
                        // AddNewlyCreatedDBObject ties it to the transaction so an abort removes
                        // it again. Both are needed before GetAt can return its id.
                        _ownNamedObjectsDictionary.SetAt(_underlayDictionaryKey, _underlaydict);
                        _tr.AddNewlyCreatedDBObject(_underlaydict, true);
                    }
                }
                // From here on PdfDictionaryId is never ObjectId.Null, because the entry either
                // existed or was just created.
                PdfDictionaryId = _ownNamedObjectsDictionary.GetAt(_underlayDictionaryKey);
            }
            #endregion

            #region PdfDictionaryIds in Liste überführen
            // Read access is enough here; each entry value is the ObjectId of one PdfDefinition.
            using (DBDictionary _underlaydict = _tr.GetObject(PdfDictionaryId, OpenMode.ForRead) as DBDictionary)
            {
                foreach (DBDictionaryEntry _entry in _underlaydict)
                {
                    // Only the ids are kept; the keys are not needed, because removal below goes
                    // by ObjectId.
                    PDFDefinitionIds.Add(_entry.Value);
                }
            }
            #endregion

            #region PdfReferencen aus der Liste entfernen
            // With no definitions there is nothing to test, so the drawing-wide scan is skipped.
            if (PDFDefinitionIds.Count == 0) return;
            // This overload matches by exact runtime type and leaves out dimension graphics
            // blocks, so every PdfReference in model space, layouts and block definitions is
            // visited.
            foreach (ObjectId _entId in _db.dtGetAllObjectIds(_tr, new List<Type>() { typeof(PdfReference) }))
            {
                // The fourth argument forces the open on locked layers, so a reference on a locked
                // layer still counts as a use of its definition.
                using (PdfReference _pdfRef = _tr.GetObject(_entId, OpenMode.ForRead, false, true) as PdfReference)
                {
                    // A definition used by several references is struck off at the first one;
                    // later references find it gone and the Contains test skips them. Example:
                    // definitions {D1, D2} and two references to D1 leave only D2 for deletion.
                    if (PDFDefinitionIds.Contains(_pdfRef.DefinitionId))
                    {
                        PDFDefinitionIds.Remove(_pdfRef.DefinitionId);
                    }
                }
            }
            #endregion

            #region Pdf-Definitions löschen
            // Each remaining id is a definition with no PdfReference in any scanned block.
            foreach (ObjectId _notRefPdfDefId in PDFDefinitionIds)
            {
                // The definition is opened for write first, then its dictionary entry is dropped,
                // then it is erased, so the dictionary never keeps an entry that points at an
                // erased object.
                using (PdfDefinition _notRefPdfDef = _tr.GetObject(_notRefPdfDefId, OpenMode.ForWrite) as PdfDefinition)
                {
                    // The dictionary was only read above, so it is opened for write for each
                    // removal.
                    using (DBDictionary _underlaydict = _tr.GetObject(PdfDictionaryId, OpenMode.ForWrite) as DBDictionary)
                    {
                        // Remove by ObjectId finds the entry whose value is this definition.
                        _underlaydict.Remove(_notRefPdfDefId);
                    }
                    // Erase(true) marks the definition erased within the caller's transaction; it
                    // is undone if that transaction aborts.
                    _notRefPdfDef.Erase(true);
                }
            }
            #endregion
        }

        /// <summary>
        /// Nicht referenzierte Raster-Bilder werden gelöscht
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        public static void dtRemoveNotReferecedImages(this Database _db, Transaction _tr)
        {
            // dtGetDBDictionary compares keys ignoring case and returns ObjectId.Null when the
            // drawing has no image dictionary; that ends the method with nothing removed, and
            // unlike the PDF variant no dictionary is created.
            ObjectId RasterDictionaryId = _db.dtGetDBDictionary(_tr, "ACAD_IMAGE_DICT");
            if (RasterDictionaryId == ObjectId.Null)
            {
                return;
            }
            // Filled from the image dictionary and thinned out by the scan below, the same
            // approach as for PDF definitions.
            List<ObjectId> RasterDefinitionIds = new List<ObjectId>();
            #region RasterDefinitionsIds in Liste überführen
            using (DBDictionary _rasterDict = _tr.GetObject(RasterDictionaryId, OpenMode.ForRead) as DBDictionary)
            {
                foreach (DBDictionaryEntry _entry in _rasterDict)
                {
                    // Each value is the ObjectId of a RasterImageDef.
                    RasterDefinitionIds.Add(_entry.Value);
                }
            }
            // No image definitions means the drawing-wide scan is not needed.
            if (RasterDefinitionIds.Count == 0) return;
            #endregion

            #region ausreferenzierte Bilder aus Liste entfernen
            // Only objects whose runtime type is exactly RasterImage are found; dimension graphics
            // blocks are not scanned.
            foreach (ObjectId _entityId in _db.dtGetAllObjectIds(_tr, new List<Type>() { typeof(RasterImage) }))
            {
                // Forced open on locked layers so images there still keep their definitions.
                using (RasterImage _ri = _tr.GetObject(_entityId, OpenMode.ForRead, false, true) as RasterImage)
                {
                    // ImageDefId links an image to its definition. Example: definitions {I1, I2,
                    // I3} with images using I1 and I3 leave I2, which is deleted below.
                    if (RasterDefinitionIds.Contains(_ri.ImageDefId))
                    {
                        RasterDefinitionIds.Remove(_ri.ImageDefId);
                    }
                }
            }
            #endregion

            #region eigentliches Bild aus Liste löschen
            foreach (ObjectId _notRefRasterDefId in RasterDefinitionIds)
            {
                // Opened for write, then its ACAD_IMAGE_DICT entry is removed and the definition
                // erased, in the same order as for PDF definitions.
                using (RasterImageDef _nrrdef = _tr.GetObject(_notRefRasterDefId, OpenMode.ForWrite) as RasterImageDef)
                {
                    using (DBDictionary _rasterDict = _tr.GetObject(RasterDictionaryId, OpenMode.ForWrite) as DBDictionary)
                    {
                        // Removal by ObjectId, so the entry's key name is never needed.
                        _rasterDict.Remove(_notRefRasterDefId);
                    }
                    _nrrdef.Erase(true);
                }
            }
            #endregion
        }

        /// <summary>
        /// Prüft, ob der Layer existiert.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Name"></param>
        /// <returns></returns>
        internal static bool dtLayerExists(this Database _db, Transaction _tr, string _Name)
        {
            // Exact matching goes through the table indexer in dtTableObjectExist.
            return dtTableObjectExist(_db, _tr, _db.LayerTableId, _Name, true);
        }

        /// <summary>
        /// Prüft, ob der Dimstyle existiert.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Name"></param>
        /// <returns></returns>
        internal static bool dtDimstyleExists(this Database _db, Transaction _tr, string _Name)
        {
            // Dimension style lookup through the indexer path of dtTableObjectExist.
            return dtTableObjectExist(_db, _tr, _db.DimStyleTableId, _Name, true);
        }

        /// <summary>
        /// Prüft, ob der Layer existiert.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Name"></param>
        /// <param name="_ExactMatch"></param>
        /// <returns></returns>
        internal static bool dtLayerExists(this Database _db, Transaction _tr, string _Name, bool _ExactMatch)
        {
            // With _ExactMatch false every layer record is opened and compared upper-cased, so the
            // cost grows with the size of the layer table.
            return dtTableObjectExist(_db, _tr, _db.LayerTableId, _Name, _ExactMatch);
        }

        /// <summary>
        /// Prüft, ob der Block existiert.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Name"></param>
        /// <returns></returns>
        internal static bool dtBlockExists(this Database _db, Transaction _tr, string _Name)
        {
            // Block table lookup through the indexer; anonymous and layout block records are found
            // by name too.
            return dtTableObjectExist(_db, _tr, _db.BlockTableId, _Name, true);
        }

        /// <summary>
        /// Prüft, ob der Block existiert
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Name"></param>
        /// <param name="_ExactMatch"></param>
        /// <returns></returns>
        internal static bool dtBlockExists(this Database _db, Transaction _tr, string _Name, bool _ExactMatch)
        {
            // Same block lookup, with the choice between indexer lookup and a full upper-cased
            // scan.
            return dtTableObjectExist(_db, _tr, _db.BlockTableId, _Name, _ExactMatch);
        }

        /// <summary>
        /// Prüft, ob der Linientyp existiert
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Name"></param>
        /// <returns></returns>
        internal static bool dtLineTypeExists(this Database _db, Transaction _tr, string _Name)
        {
            // Linetype lookup through the indexer path.
            return dtTableObjectExist(_db, _tr, _db.LinetypeTableId, _Name, true);
        }

        /// <summary>
        /// Prüft, ob der Linientyp existiert
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Name"></param>
        /// <param name="_ExactMatch"></param>
        /// <returns></returns>
        internal static bool dtLineTypeExists(this Database _db, Transaction _tr, string _Name, bool _ExactMatch)
        {
            // Linetype lookup with the choice of exact or upper-cased comparison.
            return dtTableObjectExist(_db, _tr, _db.LinetypeTableId, _Name, _ExactMatch);
        }

        /// <summary>
        /// Prüft, ob die Schriftart existiert
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Name"></param>
        /// <returns></returns>
        internal static bool dtTextsytleExists(this Database _db, Transaction _tr, string _Name)
        {
            // Text style lookup through the indexer path.
            return dtTableObjectExist(_db, _tr, _db.TextStyleTableId, _Name, true);
        }

        /// <summary>
        /// prüft, ob der Schriftstil existiert
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Name"></param>
        /// <param name="_ExactMatch"></param>
        /// <returns></returns>
        internal static bool dtTextsytleExists(this Database _db, Transaction _tr, string _Name, bool _ExactMatch)
        {
            // Text style lookup with the choice of exact or upper-cased comparison.
            return dtTableObjectExist(_db, _tr, _db.TextStyleTableId, _Name, _ExactMatch);
        }

        /// <summary>
        /// Prüft, ob ein Eintrag in der angegebenen Tabelle existiert
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_TableId"></param>
        /// <param name="_Name"></param>
        /// <param name="_ExactMatch">
        /// false: Vergleich ohne Beachtung der Gross/Kleinschreibung
        /// </param>
        /// <returns></returns>
        private static bool dtTableObjectExist(Database _db, Transaction _tr, ObjectId _TableId, string _Name, bool _ExactMatch)
        {
            // Stays false unless a lookup succeeds, so any failure below reads as "does not
            // exist".
            bool _re = false;
            // _TableId must be a symbol table id; every caller passes one of the database's own
            // table ids.
            using (SymbolTable _st = _tr.GetObject(_TableId, OpenMode.ForRead) as SymbolTable)
            {
                if (_ExactMatch)
                {
                    try
                    {
                        // A name the indexer cannot resolve raises an exception, which the empty
                        // catch turns into a false result; the Null test covers a lookup that
                        // yields no id.
                        ObjectId _recId = _st[_Name];
                        if (_recId != ObjectId.Null)
                        {
                            _re = true;
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // Walks every record and compares upper-cased names. There is no break, so the
                    // scan runs to the end even after a hit. Example: "wall" matches a record
                    // named "WALL".
                    foreach (ObjectId _recId in _st)
                    {
                        // Each record is opened read-only only to read its Name.
                        using (SymbolTableRecord _record = _tr.GetObject(_recId, OpenMode.ForRead) as SymbolTableRecord)
                        {
                            if (_record.Name.ToUpper() == _Name.ToUpper())
                            {
                                _re = true;
                            }
                        }
                    }
                }
            }
            return _re;
        }

        #region einige Abfragen

        /// <summary>
        /// Geht alle Blocktable und alle Layouts durch und gibt diese als 
        /// Liste wieder
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <returns></returns>
        internal static ObjectIdCollection dtGetAllBlockTableRecordsAndLayouts(this Database _db, Transaction _tr)
        {
            // Passing true includes anonymous blocks, so dimension graphics blocks and other "*"
            // blocks are part of the result. Model space and layouts are then added only when not
            // already present, so each record appears once.
            ObjectIdCollection _re = _db.dtGetBlockTableRecords(_tr, true);
            // dtGetModelSpace opens the record through dtGetTableRecord, which opens it for write.
            using (BlockTableRecord _btr = _db.dtGetModelSpace(_tr))
            {
                if (!_re.Contains(_btr.ObjectId))
                {
                    _re.Add(_btr.ObjectId);
                }
            }
            // Layout records, paper spaces among them, are appended with the same Contains test
            // against duplicates.
            foreach (ObjectId _layoutBtrId in _db.dtGetLayoutsBlockTableRecords(_tr))
            {
                if (!_re.Contains(_layoutBtrId))
                {
                    _re.Add(_layoutBtrId);
                }
            }
            // The order is the block table result first, then any model space or layout record it
            // lacked.
            return _re;
        }

        /// <summary>
        /// Liefert eine ObjectIdCollection aller Objekte der Zeichnung.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <returns></returns>
        internal static ObjectIdCollection dtGetAllObjectIds(this Database _db, Transaction _tr)
        {
            // An empty type list means no type filter; the chain ends in the overload that also
            // skips dimension graphics blocks.
            return _db.dtGetAllObjectIds(_tr, new List<Type>());
        }

        /// <summary>
        /// Liefert eine ObjectIdCollection aller Objekte der Zeichnung.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_IncludeDimensionBlocks"></param>
        /// <returns></returns>
        internal static ObjectIdCollection dtGetAllObjectIds(this Database _db, Transaction _tr, bool _IncludeDimensionBlocks)
        {
            // Same as the overload above, but lets the caller keep dimension graphics blocks in
            // the scan.
            return _db.dtGetAllObjectIds(_tr, new List<Type>(), _IncludeDimensionBlocks);
        }

        /// <summary>
        /// gibt alle Objektids einer Zeichnung wieder
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_ofType"></param>
        /// <returns></returns>
        internal static ObjectIdCollection dtGetAllObjectIds(this Database _db, Transaction _tr, Type _ofType)
        {
            // Wraps one type in a list. Matching is by exact runtime type, except that Dimension
            // also matches its derived types.
            List<Type> _types = new List<Type>();
            _types.Add(_ofType);
            return _db.dtGetAllObjectIds(_tr, _types);
        }

        /// <summary>
        /// Gibt alle ObjectIds einer Zeichnung wieder
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_ofType"></param>
        /// <param name="_IncludeDimensionBlocks"></param>
        /// <returns></returns>
        internal static ObjectIdCollection dtGetAllObjectIds(this Database _db, Transaction _tr, Type _ofType, bool _IncludeDimensionBlocks)
        {
            // Single type plus the choice of scanning dimension graphics blocks.
            List<Type> _types = new List<Type>();
            _types.Add(_ofType);
            return _db.dtGetAllObjectIds(_tr, _types, _IncludeDimensionBlocks);
        }

        /// <summary>
        /// gibt alle Objektids einer Zeichnung wieder
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_ofTypeList"></param>
        /// <returns></returns>
        internal static ObjectIdCollection dtGetAllObjectIds(this Database _db, Transaction _tr, List<Type> _ofTypeList)
        {
            // Dimension graphics blocks are left out by default.
            return _db.dtGetAllObjectIds(_tr, _ofTypeList, false);
        }

        /// <summary>
        /// gibt alle Objektids einer Zeichnung wieder
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_ofTypeList"></param>
        /// <param name="_IncludeDimensionBlocks"></param>
        /// <returns></returns>
        internal static ObjectIdCollection dtGetAllObjectIds(this Database _db, Transaction _tr, List<Type> _ofTypeList, bool _IncludeDimensionBlocks)
        {
            // Names of the block records to skip; stays empty when dimension blocks are wanted.
            List<string> _DimBlockNames = new List<string>();
            if (!_IncludeDimensionBlocks)
            {
                List<Type> _DimensionTypes = new List<Type>();
                _DimensionTypes.Add(typeof(Dimension));
                // Collects dimensions with an empty exclusion list, so dimensions inside every
                // block, even other dimension blocks, are found. The typeof(Dimension) entry
                // matches each derived dimension type through the IsAssignableFrom test below.
                foreach (ObjectId _dimId in _db.dtGetAllObjectIds(_tr, _DimensionTypes, new List<string>()))
                {
                    using (Dimension _dim = _tr.GetObject(_dimId, OpenMode.ForRead) as Dimension)
                    {
                        // DimBlockId is the anonymous block holding the dimension's graphics; its
                        // name is what the main scan must skip.
                        using (BlockTableRecord _btr = _tr.GetObject(_dim.DimBlockId, OpenMode.ForRead) as BlockTableRecord)
                        {
                            // Stored upper-cased and once each, because the main scan compares
                            // against upper-cased block names and several dimensions may share a
                            // block.
                            if (!_DimBlockNames.Contains(_btr.Name.ToUpper()))
                            {
                                _DimBlockNames.Add(_btr.Name.ToUpper());
                            }
                        }
                    }
                }
            }
            // Hands the collected names to the scanning overload as its exclusion list.
            return _db.dtGetAllObjectIds(_tr, _ofTypeList, _DimBlockNames);
        }

        /// <summary>
        /// gibt alle Objektids einer Zeichnung wieder
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_ofTypeList"></param>
        /// <param name="_BlocksDontUse"></param>
        /// <returns></returns>
        internal static ObjectIdCollection dtGetAllObjectIds(this Database _db, Transaction _tr, List<Type> _ofTypeList, List<string> _BlocksDontUse)
        {
            // The list is replaced by the dtToUpper result before it is compared with
            // _btr.Name.ToUpper(), so the comparison below works on upper-cased names.
            _BlocksDontUse = _BlocksDontUse.dtToUpper();
            ObjectIdCollection _re = new ObjectIdCollection();
            // Covers every block record, anonymous ones included, plus model space and all
            // layouts; each record's entities are visited once.
            foreach (ObjectId _btrId in _db.dtGetAllBlockTableRecordsAndLayouts(_tr))
            {
                using (BlockTableRecord _btr = _tr.GetObject(_btrId, OpenMode.ForRead) as BlockTableRecord)
                {
                    // A block in the exclusion list is skipped whole, including the attributes of
                    // block references inside it.
                    if (!_BlocksDontUse.Contains(_btr.Name.ToUpper()))
                    {
                        foreach (ObjectId _objId in _btr)
                        {
                            // Opened as DBObject rather than Entity, so the type test below sees
                            // the exact runtime type of anything the record holds.
                            using (DBObject _ents = _tr.GetObject(_objId, OpenMode.ForRead))
                            {
                                // An object is kept when there is no filter, when its exact type
                                // is listed, or when Dimension is listed and the object derives
                                // from it. Example: {Line} keeps Line objects only; {Dimension}
                                // keeps RotatedDimension and AlignedDimension too.
                                if (_ofTypeList.Count == 0 || _ofTypeList.Contains(_ents.GetType()) ||
                                    (_ofTypeList.Contains(typeof(Dimension)) && typeof(Dimension).IsAssignableFrom(_ents.GetType())))
                                {
                                    _re.Add(_objId);
                                }
                                #region Attribute?
                                // Exact type test, so block references of a derived type are not
                                // searched for attributes here.
                                if (_ents.GetType() == typeof(BlockReference))
                                {
                                    // Attributes are collected when no filter is given or
                                    // AttributeReference is requested. With {AttributeReference}
                                    // alone, the attributes are returned but the block references
                                    // that own them are not.
                                    if (_ofTypeList.Count == 0 || _ofTypeList.Contains(typeof(AttributeReference)))
                                    {
                                        AttributeCollection _atts = ((BlockReference)_ents).AttributeCollection;
                                        // A block reference without attributes is skipped by the
                                        // Count test.
                                        if (_atts != null && _atts.Count > 0)
                                        {
                                            foreach (ObjectId _attId in _atts)
                                            {
                                                // Each attribute is opened before its id is added,
                                                // so an id that cannot be opened raises an exception
                                                // instead of entering the result.
                                                using (Entity _att = _tr.GetObject(_attId, OpenMode.ForRead) as Entity)
                                                {
                                                    _re.Add(_attId);
                                                }
                                            }
                                        }
                                    }
                                }
                                #endregion
                            }
                        }
                    }
                }
            }
            // Ids come in block-record order, each entity followed by its attributes when those
            // are requested.
            return _re;
        }

        /// <summary>
        /// gibt alle Blocknamen von Bemaßungsblöcken
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <returns></returns>
        internal static List<string> dtGetAllDimensionBlockNames(this Database _db, Transaction _tr)
        {
            // Names are upper-cased and de-duplicated, so a block shared by several dimensions
            // appears once. DimBlockId is the dimension's own graphics block; BlockName would be
            // the owning space.
            List<string> _DimBlockNames = new List<string>();
            // Dimension is the only type, and it matches every derived dimension class.
            List<Type> _Types = new List<Type>();
            _Types.Add(typeof(Dimension));
            // The empty exclusion list means dimensions nested in any block, dimension blocks
            // included, are scanned.
            foreach (ObjectId _objId in _db.dtGetAllObjectIds(_tr, _Types, new List<string>()))
            {
                using (Dimension _Dim = _tr.GetObject(_objId, OpenMode.ForRead) as Dimension)
                {
                    // The record at DimBlockId is opened through the transaction and cast directly
                    // to BlockTableRecord to read its name.
                    string _DimBlockName = ((BlockTableRecord)_tr.GetObject(_Dim.DimBlockId, OpenMode.ForRead)).Name.ToUpper();
                    if (!_DimBlockNames.Contains(_DimBlockName))
                    {
                        _DimBlockNames.Add(_DimBlockName);
                    }
                }
            }
            return _DimBlockNames;
        }

        /// <summary>
        /// gibt alle Objektids von Bemaßungsblöcken
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <returns></returns>
        internal static ObjectIdCollection dtGetAllDimensionBlockTableRecords(this Database _db, Transaction _tr)
        {
            // Ids are kept once each, since several dimensions can share one graphics block.
            ObjectIdCollection _Btrs = new ObjectIdCollection();
            List<Type> _Types = new List<Type>();
            _Types.Add(typeof(Dimension));
            // Dimension.DimBlockId is the dimension's own graphics block; BlockId would be the
            // owning space or block.
            foreach (ObjectId _objId in _db.dtGetAllObjectIds(_tr, _Types, new List<string>()))
            {
                using (Dimension _Dim = _tr.GetObject(_objId, OpenMode.ForRead) as Dimension)
                {
                    // ObjectIdCollection.Contains searches linearly, so this check grows with the
                    // number of distinct blocks found.
                    if (!_Btrs.Contains(_Dim.DimBlockId))
                    {
                        _Btrs.Add(_Dim.DimBlockId);
                    }
                }
            }
            return _Btrs;
        }

        /// <summary>
        /// gibt alle Objektids von Bemaßungen
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <returns></returns>
        internal static ObjectIdCollection dtGetAllDimensions(this Database _db, Transaction _tr)
        {
            List<Type> _Types = new List<Type>();
            _Types.Add(typeof(Dimension));
            // Same search as the two methods above, returning the dimensions themselves;
            // dimensions nested in blocks are included.
            return _db.dtGetAllObjectIds(_tr, _Types, new List<string>());
        }

        /// <summary>
        /// gibt den Blocktablerecord des Modellbereichs
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <returns></returns>
        internal static BlockTableRecord dtGetModelSpace(this Database _db, Transaction _tr)
        {
            // BlockTableRecord.ModelSpace is the fixed name of the model space record;
            // dtGetBlockTableRecord returns it opened for write.
            return _db.dtGetBlockTableRecord(_tr, BlockTableRecord.ModelSpace);
        }

        /// <summary>
        /// gibt den aktiven Blocktablerecord
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <returns></returns>
        internal static BlockTableRecord dtGetCurrentSpace(this Database _db, Transaction _tr)
        {
            // When CurrentSpaceId is Null, switching CTAB to Model and back to the saved tab name
            // makes the application activate a space so the id is filled in. These calls go
            // through the application's system variables, which belong to the active document.
            if (_db.CurrentSpaceId == ObjectId.Null)
            {
                string _CurrentLayoutName = (string)Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable("CTAB");
                Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable("CTAB", "Model");
                Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable("CTAB", _CurrentLayoutName);
            }
            // The current space is returned opened for write; the overload taking an OpenMode lets
            // the caller choose.
            return _tr.GetObject(_db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;
        }

        /// <summary>
        /// gibt eine spezielle SymbolTable
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_SymbolTableName">
        /// "Layer", "Block", "Style", "Ltyp", "Appid", "DimStyle", "Viewport", "View", "Ucs"
        /// </param>
        /// <returns></returns>
        internal static SymbolTable dtGetTable(this Database _db, Transaction _tr, string _SymbolTableName)
        {
            ObjectId _SymboltableId = ObjectId.Null;
            // Upper-cased first, so "Layer", "layer" and "LAYER" all select the layer table.
            switch (_SymbolTableName.ToUpper())
            {
                case "LAYER":
                    _SymboltableId = _db.LayerTableId;
                    break;
                case "BLOCK":
                    _SymboltableId = _db.BlockTableId;
                    break;
                case "STYLE":
                    _SymboltableId = _db.TextStyleTableId;
                    break;
                case "LTYP":
                    _SymboltableId = _db.LinetypeTableId;
                    break;
                case "APPID":
                    _SymboltableId = _db.RegAppTableId;
                    break;
                case "DIMSTYLE":
                    _SymboltableId = _db.DimStyleTableId;
                    break;
                case "VIEWPORT":
                    _SymboltableId = _db.ViewportTableId;
                    break;
                case "VIEW":
                    _SymboltableId = _db.ViewTableId;
                    break;
                case "UCS":
                    _SymboltableId = _db.UcsTableId;
                    break;
            }
            // An unknown name leaves the id at ObjectId.Null, and opening Null through the
            // transaction fails rather than returning null.
            return _tr.GetObject(_SymboltableId, OpenMode.ForRead) as SymbolTable;
        }

        #endregion

        #region Db Features Einfügen
        /// <summary>
        /// legt benannten Block an
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_BlockName"></param>
        /// <returns></returns>
        internal static ObjectId dtAddNamedBlock(this Database _db, Transaction _tr, string _BlockName)
        {
            ObjectId result = ObjectId.Null;
            // The block table is opened for write up front because a record may be added.
            using (BlockTable _neubt = _tr.GetObject(_db.BlockTableId, OpenMode.ForWrite) as BlockTable)
            {
                try
                {
                    // An existing name returns its id unchanged; a missing name makes the indexer
                    // throw, and the empty catch leaves result Null so a new block is created.
                    result = _neubt[_BlockName];
                }
                catch
                {
                }
                if (result == ObjectId.Null)
                {
                    using (BlockTableRecord _neubtr = new BlockTableRecord())
                    {
                        // The name is set before Add, since the table keys the record by its name.
                        _neubtr.Name = _BlockName;
                        // The new record is registered with the transaction, so an abort rolls it
                        // back.
                        result = _neubt.Add(_neubtr);
                        _tr.AddNewlyCreatedDBObject(_neubtr, true);
                    }
                }
            }
            // The id of the existing or newly created, still empty, block record.
            return result;
        }

        /// <summary>
        /// Legt einen Benannten Block an
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_BlockName"></param>
        /// <param name="_ToAddEntities"></param>
        /// <param name="_BasePoint"></param>
        internal static ObjectId dtAddNamedBlock(this Database _db, Transaction _tr, string _BlockName, List<Entity> _ToAddEntities, Point3d _BasePoint)
        {
            ObjectId result = ObjectId.Null;
            using (BlockTable _neubt = _tr.GetObject(_db.BlockTableId, OpenMode.ForWrite) as BlockTable)
            {
                using (BlockTableRecord _neubtr = new BlockTableRecord())
                {
                    _neubtr.Name = _BlockName;
                    // A plane through _BasePoint with the Z axis as normal; WorldToPlane maps WCS
                    // points into that plane's coordinates, so the base point becomes the block
                    // origin. Example: with base point (10,5,0), a line end at (12,5,0) is stored
                    // at (2,0,0).
                    Plane _plane = new Plane(_BasePoint, Vector3d.ZAxis);
                    Matrix3d _wcs2BasePoint = Matrix3d.WorldToPlane(_plane);
                    // Add and AddNewlyCreatedDBObject come before the entities, because appending
                    // needs a database-resident block record. No lookup is done first, so the name
                    // must not exist yet.
                    result = _neubt.Add(_neubtr);
                    _tr.AddNewlyCreatedDBObject(_neubtr, true);
                    // The entities must not belong to a database yet. Each is transformed in
                    // place, appended and then disposed by the using, so the caller must not use
                    // them afterwards.
                    for (int i = 0; i < _ToAddEntities.Count; i++)
                    {
                        using (Entity item = _ToAddEntities[i])
                        {
                            // An entity that cannot be transformed or appended throws to the
                            // caller, whose transaction then drops the whole block.
                            item.TransformBy(_wcs2BasePoint);
                            // dtAppendEntity returns ObjectId.Null when it could not add the
                            // entity; that case becomes an exception naming the block.
                            if (_BlockTableRecord.dtAppendEntity(_neubtr, _tr, item) == ObjectId.Null)
                            {
                                throw new Exception("Objekt konnte dem Block \"" + _BlockName + "\" nicht hinzugefügt werden!");
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Legt einen unbenannten Block an
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_KennBuchstabe">Ohne den Stern!!!</param>
        /// <returns></returns>
        internal static ObjectId dtAddUnnamedBlock(this Database _db, Transaction _tr, string _KennBuchstabe)
        {
            ObjectId result = ObjectId.Null;
            using (BlockTable _neubt = _tr.GetObject(_db.BlockTableId, OpenMode.ForWrite) as BlockTable)
            {
                using (BlockTableRecord _neubtr = new BlockTableRecord())
                {
                    // "*" plus the letter, e.g. "U" gives "*U". A leading asterisk marks an
                    // anonymous block, which the database gives a unique name when it is added.
                    _neubtr.Name = "*" + _KennBuchstabe;
                    // Add returns the new record's id; no lookup is needed, since anonymous names
                    // do not collide.
                    result = _neubt.Add(_neubtr);
                    _tr.AddNewlyCreatedDBObject(_neubtr, true);
                }
            }
            return result;
        }

        /// <summary>
        /// Legt einen unbenannten Block an
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_KennBuchstabe">Ohne den Stern!!!</param>
        /// <param name="_ToAddEntities"></param>
        /// <param name="_BasePoint"></param>
        /// <returns></returns>
        internal static ObjectId dtAddUnnamedBlock(this Database _db, Transaction _tr, string _KennBuchstabe, List<Entity> _ToAddEntities, Point3d _BasePoint)
        {
            ObjectId result = ObjectId.Null;
            using (BlockTable _neubt = _tr.GetObject(_db.BlockTableId, OpenMode.ForWrite) as BlockTable)
            {
                using (BlockTableRecord _neubtr = new BlockTableRecord())
                {
                    // As in dtAddNamedBlock: the anonymous name is set, the base point is moved to
                    // the origin, and a failing entity throws to the caller.
                    _neubtr.Name = "*" + _KennBuchstabe;
                    // Same plane and transform as in the named variant: the base point ends up at
                    // the block origin.
                    Plane _plane = new Plane(_BasePoint, Vector3d.ZAxis);
                    Matrix3d _wcs2BasePoint = Matrix3d.WorldToPlane(_plane);
                    result = _neubt.Add(_neubtr);
                    _tr.AddNewlyCreatedDBObject(_neubtr, true);
                    for (int i = 0; i < _ToAddEntities.Count; i++)
                    {
                        using (Entity item = _ToAddEntities[i])
                        {
                            item.TransformBy(_wcs2BasePoint);
                            // Entities are appended one by one; the same precondition applies that
                            // they are not yet in a database.
                            if (_BlockTableRecord.dtAppendEntity(_neubtr, _tr, item) == ObjectId.Null)
                            {
                                // _neubtr.Name is read after Add, so the message shows the name
                                // the database assigned rather than the bare "*" plus letter.
                                throw new Exception("Objekt konnte dem Block \"" + _neubtr.Name + "\" nicht hinzugefügt werden!");
                            }
                        }
                    }
                }
            }
            return result;
        }
        #endregion

        #region Db Features Wiedergeben
        /// <summary>
        /// Gibt die ObjectIds aller Xrefs wieder.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <returns></returns>
        internal static ObjectIdCollection dtGetXrefs(this Database _db, Transaction _tr)
        {
            // The empty collection is replaced by the _BlockTable helper's result; the block table
            // is only read.
            ObjectIdCollection result = new ObjectIdCollection();
            using (BlockTable _bt = _tr.GetObject(_db.BlockTableId, OpenMode.ForRead) as BlockTable)
            {
                result = _BlockTable.dtGetXrefs(_bt, _tr);
            }
            return result;
        }

        /// <summary>
        /// Gibt alle Layouts wieder.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <returns></returns>
        internal static ObjectIdCollection dtGetLayoutsBlockTableRecords(this Database _db, Transaction _tr)
        {
            // Layout block records as returned by the _BlockTable helper;
            // dtGetAllBlockTableRecordsAndLayouts relies on this list.
            ObjectIdCollection result = new ObjectIdCollection();
            using (BlockTable _bt = _tr.GetObject(_db.BlockTableId, OpenMode.ForRead) as BlockTable)
            {
                result = _BlockTable.dtGetLayouts(_bt, _tr);
            }
            return result;
        }

        /// <summary>
        /// Gibt alle Blöcke wieder.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_IncludeAnonym"></param>
        /// <returns></returns>
        internal static ObjectIdCollection dtGetBlockTableRecords(this Database _db, Transaction _tr, bool _IncludeAnonym)
        {
            // _IncludeAnonym is passed through; with true, dimension and other "*" blocks are part
            // of the result.
            ObjectIdCollection result = new ObjectIdCollection();
            using (BlockTable _bt = _tr.GetObject(_db.BlockTableId, OpenMode.ForRead) as BlockTable)
            {
                result = _BlockTable.dtGetBlocks(_bt, _tr, _IncludeAnonym);
            }
            return result;
        }

        /// <summary>
        /// Gibt alle Blöcke wieder.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_IncludeAnonym"></param>
        /// <returns></returns>
        internal static List<string> dtGetBlockNames(this Database _db, Transaction _tr, bool _IncludeAnonym)
        {
            // Names rather than ids, from the same block table helper family.
            List<string> result = new List<string>();
            using (BlockTable _bt = _tr.GetObject(_db.BlockTableId, OpenMode.ForRead) as BlockTable)
            {
                result = _BlockTable.dtGetBlockNames(_bt, _tr, _IncludeAnonym);
            }
            return result;
        }


        /// <summary>
        /// Opens the named block record for write through dtGetTableRecord; the name must exist,
        /// since a missing one leads to opening ObjectId.Null.
        /// </summary>
        internal static BlockTableRecord dtGetBlockTableRecord(this Database _db, Transaction _tr, string _Name)
        {
            return _db.dtGetTableRecord(_tr, "BLOCK", _Name, true) as BlockTableRecord;
        }

        /// <summary>
        /// Returns the block record id, or ObjectId.Null when the name is not in the block table;
        /// the cast unboxes the ObjectId that dtGetTableRecord returns as object.
        /// </summary>
        internal static ObjectId dtGetBlockTableRecordId(this Database _db, Transaction _tr, string _Name)
        {
            return (ObjectId)_db.dtGetTableRecord(_tr, "BLOCK", _Name, false);
        }

        /// <summary>
        /// Layer record opened for write, for callers that change it; the name must exist.
        /// </summary>
        internal static LayerTableRecord dtGetLayerTableRecord(this Database _db, Transaction _tr, string _Name)
        {
            return _db.dtGetTableRecord(_tr, "LAYER", _Name, true) as LayerTableRecord;
        }

        /// <summary>
        /// Gibt eine Layer TableRecordID
        /// bei Nichtvorhandensein ObjectId.Null
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Name"></param>
        /// <returns></returns>
        internal static ObjectId dtGetLayerTableRecordId(this Database _db, Transaction _tr, string _Name)
        {
            // The id path never opens a record, so a missing layer simply gives ObjectId.Null.
            return (ObjectId)_db.dtGetTableRecord(_tr, "LAYER", _Name, false);
        }

        /// <summary>
        /// Gibt eine Linientyp TableRecordID
        /// bei Nichtvorhandensein ObjectId.Null
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Name"></param>
        /// <returns></returns>
        internal static ObjectId dtGetLinetypeTableRecordId(this Database _db, Transaction _tr, string _Name)
        {
            // "LTYP" selects the linetype table in dtGetTableRecord.
            return (ObjectId)_db.dtGetTableRecord(_tr, "LTYP", _Name, false);
        }

        /// <summary>
        /// Gibt einen TableRecord wieder 
        /// wird er nicht gefunden wird er erstellt.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Name"></param>
        /// <param name="_CreateIfDoesntExist"></param>
        /// <returns></returns>
        internal static ObjectId dtGetLayerTableRecord(this Database _db, Transaction _tr, string _Name, bool _CreateIfDoesntExist)
        {
            // Looked up first; with _CreateIfDoesntExist false a missing layer simply yields
            // ObjectId.Null.
            ObjectId _TableRecordId = (ObjectId)_db.dtGetTableRecord(_tr, "LAYER", _Name, false);
            if (_TableRecordId == ObjectId.Null)
            {
                if (_CreateIfDoesntExist)
                {
                    // The layer table is opened for write only when a layer must be added.
                    using (LayerTable _lt = _tr.GetObject(_db.LayerTableId, OpenMode.ForWrite) as LayerTable)
                    {
                        using (LayerTableRecord _ltr = new LayerTableRecord())
                        {
                            _ltr.Name = _Name;
                            _lt.Add(_ltr);
                            _tr.AddNewlyCreatedDBObject(_ltr, true);
                            // The ObjectId is valid only after Add and AddNewlyCreatedDBObject
                            // have made the record part of the database.
                            _TableRecordId = _ltr.ObjectId;
                        }
                    }
                }
            }
            return _TableRecordId;
        }

        /// <summary>
        /// Gibt einen TableRecord wieder 
        /// wird er nicht gefunden wird er erstellt.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Name"></param>
        /// <param name="_CreateIfDoesntExist"></param>
        /// <param name="_AcCol"></param>
        /// <returns></returns>
        internal static ObjectId dtGetLayerTableRecord(this Database _db, Transaction _tr, string _Name, bool _CreateIfDoesntExist, Color _AcCol)
        {
            // Same as the overload above, but a new layer also gets _AcCol; an existing layer
            // keeps its color.
            ObjectId _TableRecordId = (ObjectId)_db.dtGetTableRecord(_tr, "LAYER", _Name, false);
            if (_TableRecordId == ObjectId.Null)
            {
                if (_CreateIfDoesntExist)
                {
                    using (LayerTable _lt = _tr.GetObject(_db.LayerTableId, OpenMode.ForWrite) as LayerTable)
                    {
                        using (LayerTableRecord _ltr = new LayerTableRecord())
                        {
                            _ltr.Name = _Name;
                            _ltr.Color = _AcCol;
                            _lt.Add(_ltr);
                            _tr.AddNewlyCreatedDBObject(_ltr, true);
                            _TableRecordId = _ltr.ObjectId;
                        }
                    }
                }
            }
            return _TableRecordId;
        }

        /// <summary>
        /// Gibt einen TableRecord wieder 
        /// wird er nicht gefunden wird er erstellt.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Name"></param>
        /// <param name="_CreateIfDoesntExist"></param>
        /// <param name="_AcCol"></param>
        /// <param name="_LineTypeId"></param>
        /// <returns></returns>
        internal static ObjectId dtGetLayerTableRecord(this Database _db, Transaction _tr, string _Name, bool _CreateIfDoesntExist, Color _AcCol, ObjectId _LineTypeId)
        {
            // Asterisks and colons are removed before both lookup and creation, so both see the
            // same name. Example: "A*B:C" is looked up and created as "ABC".
            ObjectId _TableRecordId = (ObjectId)_db.dtGetTableRecord(_tr, "LAYER", _Name.Replace("*", "").Replace(":", ""), false);
            if (_TableRecordId == ObjectId.Null)
            {
                if (_CreateIfDoesntExist)
                {
                    using (LayerTable _lt = _tr.GetObject(_db.LayerTableId, OpenMode.ForWrite) as LayerTable)
                    {
                        using (LayerTableRecord _ltr = new LayerTableRecord())
                        {
                            _ltr.Name = _Name.Replace("*", "").Replace(":", "");
                            _ltr.Color = _AcCol;
                            // _LineTypeId must be a linetype id of this database; it is set only
                            // on a newly created layer.
                            _ltr.LinetypeObjectId = _LineTypeId;
                            _lt.Add(_ltr);
                            _tr.AddNewlyCreatedDBObject(_ltr, true);
                            _TableRecordId = _ltr.ObjectId;
                        }
                    }
                }
            }
            return _TableRecordId;
        }

        /// <summary>
        /// Text style record opened for write; a missing name leads to opening ObjectId.Null.
        /// </summary>
        internal static TextStyleTableRecord dtGetTextStyleTableRecord(this Database _db, Transaction _tr, string _Name)
        {
            return _db.dtGetTableRecord(_tr, "STYLE", _Name, true) as TextStyleTableRecord;
        }

        /// <summary>
        /// "STYLE" selects the text style table; a missing name gives ObjectId.Null.
        /// </summary>
        internal static ObjectId dtGetTextStyleTableRecordId(this Database _db, Transaction _tr, string _Name)
        {
            return (ObjectId)_db.dtGetTableRecord(_tr, "STYLE", _Name, false);
        }

        /// <summary>
        /// Dimension style id, or ObjectId.Null when the name is not found.
        /// </summary>
        internal static ObjectId dtGetDimStyleTableRecordId(this Database _db, Transaction _tr, string _Name)
        {
            return (ObjectId)_db.dtGetTableRecord(_tr, "DIMSTYLE", _Name, false);
        }

        /// <summary>
        /// Looks up a text style by name and, if asked, creates it with the given font. Example:
        /// "'Arial'" and "Arial" are the same name here.
        /// </summary>
        internal static ObjectId dtGetTextStyleTableRecordId(this Database _db, Transaction _tr, string _Name, string _font, bool _AddIfNotExist)
        {
            // Apostrophes are stripped from both strings, so lookup and creation use the cleaned
            // names.
            _Name = _Name.Replace("'", "");
            _font = _font.Replace("'", "");
            // A missing style is created only when _AddIfNotExist is true; otherwise Null is
            // returned.
            ObjectId _id = (ObjectId)_db.dtGetTableRecord(_tr, "STYLE", _Name, false);
            if (_id != ObjectId.Null || !_AddIfNotExist)
            {
                // An existing style is returned as it is, its font untouched; with _AddIfNotExist
                // false a missing one gives ObjectId.Null.
                return _id;
            }
            using (TextStyleTable _tsT = _tr.GetObject(_db.TextStyleTableId, OpenMode.ForWrite) as TextStyleTable)
            {
                using (TextStyleTableRecord _tsTr = new TextStyleTableRecord())
                {
                    _tsTr.Name = _Name;
                    // FontDescriptor takes typeface, bold, italic, character set and
                    // pitch-and-family: here regular weight, upright, with zero for the last two
                    // values.
                    _tsTr.Font = new Autodesk.AutoCAD.GraphicsInterface.FontDescriptor(_font, false, false, 0, 0);
                    _tsT.Add(_tsTr);
                    _tr.AddNewlyCreatedDBObject(_tsTr, true);
                    // The id is read after the record has been added and registered with the
                    // transaction.
                    _id = _tsTr.ObjectId;
                }
            }
            return _id;
        }


        /// <summary>
        /// Central lookup behind the typed wrappers: resolves the table from a short name, then
        /// returns either the record opened for write or its ObjectId, both typed as object.
        /// Callers cast the result to what they asked for.
        /// </summary>
        internal static object dtGetTableRecord(this Database _db, Transaction _tr, string _SymbolTableName, string _Name, bool _AsObject)
        {
            ObjectId _SymboltableId = ObjectId.Null;
            // Table chosen ignoring case; any other name leaves ObjectId.Null, and the GetObject
            // below then fails.
            switch (_SymbolTableName.ToUpper())
            {
                case "LAYER":
                    _SymboltableId = _db.LayerTableId;
                    break;
                case "BLOCK":
                    _SymboltableId = _db.BlockTableId;
                    break;
                case "STYLE":
                    _SymboltableId = _db.TextStyleTableId;
                    break;
                case "LTYP":
                    _SymboltableId = _db.LinetypeTableId;
                    break;
                case "APPID":
                    _SymboltableId = _db.RegAppTableId;
                    break;
                case "DIMSTYLE":
                    _SymboltableId = _db.DimStyleTableId;
                    break;
                case "VIEWPORT":
                    _SymboltableId = _db.ViewportTableId;
                    break;
                case "VIEW":
                    _SymboltableId = _db.ViewTableId;
                    break;
                case "UCS":
                    _SymboltableId = _db.UcsTableId;
                    break;
            }
            ObjectId _SymboltableRecordId = ObjectId.Null;
            using (SymbolTable _st = _tr.GetObject(_SymboltableId, OpenMode.ForRead) as SymbolTable)
            {
                try
                {
                    // A missing name throws from the indexer; the empty catch keeps ObjectId.Null,
                    // which the id callers compare against.
                    _SymboltableRecordId = _st[_Name];
                }
                catch
                {
                }
            }
            // With _AsObject true a missing record means GetObject on Null, which throws; only the
            // id path reports absence as Null.
            if (_AsObject)
            {
                return _tr.GetObject(_SymboltableRecordId, OpenMode.ForWrite) as SymbolTableRecord;
            }
            // The ObjectId is boxed here; the wrappers unbox it with an (ObjectId) cast.
            return _SymboltableRecordId;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_SymbolTableName">
        /// "Layer", "Block", "Style", "Ltyp", "Appid", "DimStyle", "Viewport", "View", "Ucs"
        /// </param>
        /// <param name="_tr"></param>
        /// <param name="_Name"></param>
        /// <returns></returns>
        internal static ObjectId dtGetTableRecordId(this Database _db, Transaction _tr, string _SymbolTableName, string _Name)
        {
            // Generic form of the id wrappers; _SymbolTableName takes the same short names as
            // dtGetTable.
            return (ObjectId)_db.dtGetTableRecord(_tr, _SymbolTableName, _Name, false);
        }
        #endregion

        #region DB Objekte aus einer DB in eine andere kopieren

        /// <summary>
        /// exportiert ausgewählte Bloecke einer Quellzeichnung in eine andere
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_TargetFileName"></param>
        /// <param name="_BlockNameForExport">die zu exportierenden Blockdefinitionen</param>
        internal static bool dtExportBlocks(this Database _db, Transaction _tr, string _TargetFileName, string _BlockNameForExport)
        {
            bool _re = false;
            // Only an existing target drawing is written; a missing file returns false before
            // anything is opened.
            if (!System.IO.File.Exists(_TargetFileName)) return false;
            try
            {
                // The side database starts empty (buildDefaultDrawing false) and has no document,
                // so it can be read and saved without opening in the editor. The using disposes it
                // also when reading, importing or saving throws.
                using (Database _targetDb = new Database(false, false))
                {
                    // FileShare.ReadWrite lets other processes keep the file open while it is
                    // read; the empty string is the password.
                    _targetDb.ReadDwgFile(_TargetFileName, System.IO.FileShare.ReadWrite, true, "");
                    // CloseInput(true) reads the whole file into memory and releases it, so that
                    // SaveAs below can write onto the same file.
                    _targetDb.CloseInput(true);
                    // A transaction on the target database, separate from the caller's transaction
                    // on this one.
                    using (Transaction tr = _targetDb.TransactionManager.StartTransaction())
                    {
                        // This database is the source here: roles flip compared with
                        // dtImportBlocks, which clones from its _sourceDb argument into the
                        // database it extends.
                        _re = _targetDb.dtImportBlocks(tr, _db, new List<string>() { _BlockNameForExport });
                        // Committed before SaveAs so the cloned block is part of what is written.
                        tr.Commit();
                    }
                    // Saved only when the clone reported success; otherwise the file on disk is
                    // not rewritten.
                    if (_re)
                    {
                        // DwgVersion.Current writes the current release's format over the target
                        // file.
                        _targetDb.SaveAs(_TargetFileName, DwgVersion.Current);
                    }
                }
            }
            catch
            {
                // Any failure in this method returns false, also when the block was already
                // cloned but the save failed.
                _re = false;
            }
            return _re;
        }

        /// <summary>
        /// Liefert True auch falls der Block schon in der Zielzeichnung vorhanden ist
        /// </summary>
        /// <param name="_db">Zielzeichnung</param>
        /// <param name="_tr"></param>
        /// <param name="_SourceFileName">Quellzeichnung</param>
        /// <param name="_BlockNameForImport">die zu importierenden Blockdefinitionen</param>
        /// <returns></returns>
        internal static bool dtImportBlocks(this Database _db, Transaction _tr, string _SourceFileName, string _BlockNameForImport)
        {
            // One name wrapped in a list; see the Database overload for how names are matched.
            return _db.dtImportBlocks(_tr, _SourceFileName, new List<string>() { _BlockNameForImport });
        }

        /// <summary>
        /// Liefert True auch falls der Block schon in der Zielzeichnung vorhanden ist
        /// </summary>
        /// <param name="_db">Zielzeichnung</param>
        /// <param name="_tr"></param>
        /// <param name="_SourceFileName">Quellzeichnung</param>
        /// <param name="_BlockNamesForImport">Liste der Blockdefinitionen</param>
        /// <returns></returns>
        internal static bool dtImportBlocks(this Database _db, Transaction _tr, string _SourceFileName, List<string> _BlockNamesForImport)
        {
            bool _re = false;
            // A missing source file returns false; errors from ReadDwgFile are not caught here and
            // reach the caller.
            if (!System.IO.File.Exists(_SourceFileName)) return false;
            // Side database without default content; the using disposes it after the import.
            using (Database _sourceDb = new Database(false, true))
            {
                // Read-only sharing, code page conversion allowed, empty password.
                _sourceDb.ReadDwgFile(_SourceFileName, System.IO.FileShare.Read, true, "");
                // Selection and cloning happen in the Database overload, which reports errors
                // itself.
                _re = _db.dtImportBlocks(_tr, _sourceDb, _BlockNamesForImport);
            }

            return _re;
        }

        /// <summary>
        /// Liefert True auch falls der Block schon in der Zielzeichnung vorhanden ist
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_SourceFileName"></param>
        /// <returns></returns>
        internal static bool dtImportBlocks(this Database _db, Transaction _tr, string _SourceFileName)
        {
            bool _re = false;
            if (!File.Exists(_SourceFileName)) return false;
            // Passing an empty name list means every ordinary block of the source is imported.
            // The using disposes the source also when reading or importing throws.
            using (Database _sourceDb = new Database(false, false))
            {
                _sourceDb.ReadDwgFile(_SourceFileName, System.IO.FileShare.Read, true, "");
                _re = _db.dtImportBlocks(_tr, _sourceDb, new List<string>());
                // CloseInput releases the file before Dispose.
                _sourceDb.CloseInput(true);
            }
            return _re;
        }

        /// <summary>
        /// Liefert True auch falls der Block schon in der Zielzeichnung vorhanden ist
        /// </summary>
        /// <param name="_db">Zielzeichnung</param>
        /// <param name="_tr"></param>
        /// <param name="_sourceDb">die Quellzeichnung</param>
        /// <param name="_BlockNamesForImport">
        /// zu importierenden Blöcke mit Gross/Kleinschreibung
        /// bei leerer Liste werden alle importiert
        /// </param>
        /// <returns></returns>
        internal static bool dtImportBlocks(this Database _db, Transaction _tr, Database _sourceDb, List<string> _BlockNamesForImport)
        {
            // Result flag; see the catch below for how it follows the last attempt when names are
            // given.
            bool _Copy = false;
            // An empty name list switches to importing every ordinary block.
            bool _ALL = _BlockNamesForImport.Count == 0;
            List<string> _BlockNames = new List<string>();
            // Names are upper-cased so matching against source block names ignores case.
            foreach (string _Name in _BlockNamesForImport)
            {
                _BlockNames.Add(_Name.ToUpper());
            }
            try
            {
                ObjectIdCollection _Btrs = new ObjectIdCollection();
                // The source transaction only reads records and ends without Commit when disposed.
                using (Transaction _sourceTr = _sourceDb.TransactionManager.StartTransaction())
                {
                    #region Liste der zu uebertragenden BlockIds ermitteln
                    using (BlockTable _srcBt = (BlockTable)_sourceTr.GetObject(_sourceDb.BlockTableId, OpenMode.ForRead, false))
                    {
                        foreach (ObjectId _Id in _srcBt)
                        {
                            using (BlockTableRecord _srcbtr = (BlockTableRecord)_sourceTr.GetObject(_Id, OpenMode.ForRead, false))
                            {
                                // A listed name is taken whatever kind of block it is, anonymous,
                                // layout or xref included.
                                if (_BlockNames.Contains(_srcbtr.Name.ToUpper()))
                                {
                                    _Btrs.Add(_Id);
                                }
                                else if (_ALL && !_srcbtr.IsAnonymous && !_srcbtr.IsAProxy && !_srcbtr.IsErased && !_srcbtr.IsFromExternalReference
                                    && !_srcbtr.IsFromOverlayReference && !_srcbtr.IsLayout)
                                {
                                    // In import-all mode only plain named blocks are taken:
                                    // anonymous, proxy, erased, xref, overlay and layout records
                                    // are left out.
                                    _Btrs.Add(_Id);
                                }
                            }
                        }
                    }
                    #endregion
                    if (_Btrs.Count > 0)
                    {
                        // Each block is cloned in its own call with its own IdMapping, so a
                        // failure on one does not stop the others.
                        foreach (ObjectId _Id in _Btrs)
                        {
                            ObjectIdCollection _Idc = new ObjectIdCollection();
                            _Idc.Add(_Id);
                            try
                            {
                                using (IdMapping _map = new IdMapping())
                                {
                                    // Clones into this database's block table.
                                    // DuplicateRecordCloning.Replace overwrites a block definition
                                    // of the same name in the target, and deferTranslation false
                                    // completes id translation inside this call.
                                    _sourceDb.WblockCloneObjects(_Idc, _db.BlockTableId, _map, DuplicateRecordCloning.Replace, false);
                                    _Copy = true;
                                }
                            }
                            catch
                            {
                                // With named blocks the flag follows the last attempt: [A, B] with
                                // A cloned and B failing gives false, A failing and B cloned gives
                                // true. In import-all mode a failure leaves any earlier success
                                // standing.
                                if (!_ALL) _Copy = false;
                            }
                        }
                    }
                }
            }
            catch (Exception _e)
            {
                // Errors outside the per-block try, such as opening the source block table, are
                // reported through AcMain.ErrorHandler, and the method returns the flag as it
                // stood.
                AcMain.ErrorHandler.PrintError(new Exception("\nBeim Import ist ein Fehler aufgetreten (" + _e.Message + ")"));
            }
            return _Copy;
        }

        /// <summary>
        /// Liefert True auch falls der Block schon in der Zielzeichnung vorhanden ist
        /// </summary>
        /// <param name="_db">Zielzeichnung</param>
        /// <param name="_SourceFileName">Quellzeichnung</param>
        /// <param name="_SymTableClassName">
        /// "Layer",  "SHX", "TextStyle", "Linetype", "Appid", "DimStyle", "Viewport", "View", "UCS" ,",'RegAppTable"
        /// </param>
        /// <param name="_SymbolNamesForImport">zu importierenden Blöcke mit Gross/Kleinschreibung</param>
        /// <returns></returns>
        internal static bool dtImportSymbols(this Database _db, string _SourceFileName, string _SymTableClassName, List<string> _SymbolNamesForImport)
        {
            bool _re = false;
            // A missing source returns false without touching either database.
            if (!System.IO.File.Exists(_SourceFileName)) return false;
            // Unlike block import this source is built with default content (buildDefaultDrawing
            // true) before ReadDwgFile replaces it. The using disposes it also when reading or
            // importing throws.
            using (Database _sourceDb = new Database(true, true))
            {
                _sourceDb.ReadDwgFile(_SourceFileName, System.IO.FileShare.Read, true, "");
                // Selection and cloning are done by the Database overload; the source is closed
                // and disposed afterwards.
                _re = _db.dtImportSymbols(_sourceDb, _SymTableClassName, _SymbolNamesForImport);
                _sourceDb.CloseInput(true);
            }
            return _re;
        }

        /// <summary>
        /// Liefert True auch falls der Block schon in der Zielzeichnung vorhanden ist
        /// </summary>
        /// <param name="_db">Zielzeichnung</param>
        /// <param name="_sourceDb">die Quellzeichnung</param>
        /// <param name="_SymTableClassName">
        /// "Layer",  "SHX", "TextStyle", "Linetype", "Appid", "DimStyle", "Viewport", "View", "UCS" ,",'RegAppTable"
        /// </param>
        /// <param name="_SymbolNamesForImport">zu importierenden Blöcke mit Gross/Kleinschreibung</param>
        /// <returns></returns>
        internal static bool dtImportSymbols(this Database _db, Database _sourceDb, string _SymTableClassName, List<string> _SymbolNamesForImport)
        {
            bool _re = false;
            // Both forms of class name are accepted: "Layer" becomes "LayerTable", while
            // "LayerTable" or "layertable" is left as given, since GetSymbolTableByClassName
            // compares ignoring case.
            if (!_SymTableClassName.ToUpper().EndsWith("TABLE")) _SymTableClassName += "Table";
            List<string> _Names = new List<string>();
            // Upper-cased copies so record names match in any case; an empty list selects every
            // record.
            foreach (string _Name in _SymbolNamesForImport)
            {
                _Names.Add(_Name.ToUpper());
            }
            try
            {
                ObjectIdCollection _SymbolIds = new ObjectIdCollection();
                #region Liste der zu uebertragenden BlockIds ermitteln
                // Both table ids are found by runtime class name; when no table matches, the id is
                // ObjectId.Null and opening it throws into the outer catch.
                ObjectId _SourceTableId = _sourceDb.GetSymbolTableByClassName(_SymTableClassName);
                ObjectId _TargetTableId = _db.GetSymbolTableByClassName(_SymTableClassName);
                // The source transaction only reads and ends without Commit.
                using (Transaction _sourceTr = _sourceDb.TransactionManager.StartTransaction())
                {
                    using (SymbolTable _srcTable = _sourceTr.GetObject(_SourceTableId, OpenMode.ForRead, false) as SymbolTable)
                    {
                        foreach (ObjectId _Id in _srcTable)
                        {
                            using (SymbolTableRecord _Srcst = _sourceTr.GetObject(_Id, OpenMode.ForRead, false) as SymbolTableRecord)
                            {
                                // Empty list means every record; otherwise only the listed names.
                                if ((_Names.Count == 0) || (_Names.Contains(_Srcst.Name.ToUpper())))
                                {
                                    _SymbolIds.Add(_Id);
                                }
                            }
                        }
                    }
                }
                #endregion
                // Nothing selected means nothing to clone and a false result.
                if (_SymbolIds.Count > 0)
                {
                    // One mapping object serves the first attempt and, if that throws, the
                    // fallback.
                    IdMapping _map = new IdMapping();
                    try
                    {
                        // Replace overwrites records of the same name in the target table.
                        _sourceDb.WblockCloneObjects(_SymbolIds, _TargetTableId, _map, DuplicateRecordCloning.Replace, false);
                        _re = true;
                    }
                    catch
                    {
                        // Fallback with Ignore: records whose names already exist in the target
                        // are kept unchanged. If this also throws, the outer catch reports it and
                        // the result stays false.
                        _sourceDb.WblockCloneObjects(_SymbolIds, _TargetTableId, _map, DuplicateRecordCloning.Ignore, false);
                        _re = true;
                    }
                }
            }
            catch (Exception _e)
            {
                AcMain.ErrorHandler.PrintError(new Exception("\nBeim Import ist ein Fehler aufgetreten (" + _e.Message + ")"));
            }
            return _re;
        }

        /// <summary>
        /// liefert die Objektid einer Datenbanktabelle nach der Typbezeichnung
        /// </summary>
        /// <param name="_cdb"></param>
        /// <param name="_SymTableClassName">ClassName mit dem Zusatz- Table</param>
        /// <returns></returns>
        internal static ObjectId GetSymbolTableByClassName(this Database _cdb, string _SymTableClassName)
        {
            ObjectId _re = ObjectId.Null;
            // Reflection over every public property of Database; those of type ObjectId include
            // the symbol table ids, so no fixed list of tables is needed.
            System.Reflection.PropertyInfo[] _PropInfos = typeof(Autodesk.AutoCAD.DatabaseServices.Database).GetProperties();
            ObjectIdCollection _Ids = new ObjectIdCollection();
            foreach (System.Reflection.PropertyInfo _pi in _PropInfos)
            {
                // Only ObjectId properties are candidates.
                if (_pi.PropertyType == typeof(Autodesk.AutoCAD.DatabaseServices.ObjectId))
                {
                    try
                    {
                        // A property that throws when read is skipped by the empty catch, and Null
                        // ids are not collected.
                        Autodesk.AutoCAD.DatabaseServices.ObjectId _propertyId = (Autodesk.AutoCAD.DatabaseServices.ObjectId)_pi.GetValue(_cdb, null);
                        if (_propertyId != ObjectId.Null)
                        {
                            _Ids.Add(_propertyId);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // Own transaction on _cdb, used only to read and ended without Commit.
            Transaction _Tr = _cdb.TransactionManager.StartTransaction();
            using (_Tr)
            {
                foreach (ObjectId _Id in _Ids)
                {
                    try
                    {
                        // "as SymbolTable" gives null for objects of other classes, and an id that
                        // cannot be opened is skipped by the catch.
                        using (SymbolTable _SymbTab = _Tr.GetObject(_Id, OpenMode.ForRead) as SymbolTable)
                        {
                            // Runtime class name compared upper-cased. Example: "LayerTable"
                            // matches the object at LayerTableId. If several ids match, the last
                            // one wins.
                            if ((_SymbTab != null) && _SymbTab.GetType().Name.ToUpper() == _SymTableClassName.ToUpper())
                            {
                                _re = _Id;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // ObjectId.Null when no table of that class was found.
            return _re;
        }

        /// <summary>
        /// Importiert einen Block aus einer DWG-Datei
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Blockdatei"></param>
        /// <param name="_BtrId"></param>
        /// <returns></returns>
        internal static bool dtImportBlockDWG(this Database _db, Transaction _tr, string _Blockdatei, out ObjectId _BtrId)
        {
            FileInfo fi = new FileInfo(_Blockdatei);
            // The block name is the file name minus its last four characters. Example: "Pump.dwg"
            // gives "Pump". A file name shorter than four characters makes Substring throw.
            string _Blockname = fi.Name.Substring(0, fi.Name.Length - 4);
            return _db.dtImportBlockDWG(_tr, _Blockdatei, out _BtrId, _Blockname);
        }

        /// <summary>
        /// Importiert einen Block aus einer DWG-Datei
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Blockdatei"></param>
        /// <param name="_BtrId"></param>
        /// <param name="_BlockName"></param>
        /// <returns></returns>
        internal static bool dtImportBlockDWG(this Database _db, Transaction _tr, string _Blockdatei, out ObjectId _BtrId, string _BlockName)
        {
            // The out parameter is set first, so it is Null on every failing path.
            _BtrId = ObjectId.Null;
            bool _re = false;
            // A missing file returns false without any message.
            if (System.IO.File.Exists(_Blockdatei))
            {
                using (Database _sourceDb = new Database(false, false))
                {
                    try
                    {
                        // null as password; an error here that is not an AutoCAD runtime exception
                        // passes to the caller.
                        _sourceDb.ReadDwgFile(_Blockdatei, System.IO.FileShare.Read, true, null);
                        // Insert creates a block definition named _BlockName from the source's
                        // model space; false means the source database need not be preserved.
                        _db.Insert(_BlockName, _sourceDb, false);
                        _re = true;
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception _e)
                    {
                        // AutoCAD runtime errors are shown in an alert prefixed "006 - " and give
                        // a false result.
                        Autodesk.AutoCAD.ApplicationServices.Application.ShowAlertDialog("006 - " + _e.Message);
                        _re = false;
                    }
                }
            }
            if (_re)
            {
                // The id is looked up by name after the insert and is ObjectId.Null if that name
                // is not found.
                _BtrId = _db.dtGetBlockTableRecordId(_tr, _BlockName);
            }
            return _re;
        }

        /// <summary>
        /// Importiert einen Block aus einer DWG-Datei
        /// und setzt alle Objekte auf Layer 0
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Blockdatei"></param>
        /// <param name="_BtrId"></param>
        /// <param name="_BlockName"></param>
        /// <returns></returns>
        internal static bool dtImportBlockDWGAndSetAllToLayer0(this Database _db, Transaction _tr, string _Blockdatei, out ObjectId _BtrId, string _BlockName)
        {
            _BtrId = ObjectId.Null;
            bool _re = false;
            if (System.IO.File.Exists(_Blockdatei))
            {
                using (Database _sourceDb = new Database(false, false))
                {
                    try
                    {
                        _sourceDb.ReadDwgFile(_Blockdatei, System.IO.FileShare.Read, true, null);
                        // A transaction on the side database; its changes must be committed before
                        // Insert copies the model space.
                        using (Transaction _tr1 = _sourceDb.TransactionManager.StartTransaction())
                        {
                            // Only top-level model space entities are changed; entities inside
                            // block definitions keep their own layers.
                            using (BlockTableRecord _msbtr = _sourceDb.dtGetModelSpace(_tr1))
                            {
                                foreach (ObjectId _entId in _msbtr)
                                {
                                    // Forced open on locked layers, so entities there are moved as
                                    // well.
                                    using (DBObject _dbo = _tr1.GetObject(_entId, OpenMode.ForRead, false, true))
                                    {
                                        // Objects that are not entities are passed over.
                                        if (typeof(Entity).IsAssignableFrom(_dbo.GetType()))
                                        {
                                            Entity _ent = _dbo as Entity;
                                            #region Farbe und Linetype bestimmen
                                            // The entity's own color and linetype are the
                                            // defaults, used as they are when not ByLayer or when
                                            // the entity is already on layer "0".
                                            Color _byColor = _ent.Color;
                                            ObjectId _byLinetypeId = _ent.LinetypeId;
                                            // On layer "0", ByLayer already refers to layer 0, so
                                            // nothing needs resolving.
                                            if (_ent.Layer != "0")
                                            {
                                                using (LayerTableRecord _entLayer = _tr1.GetObject(_ent.LayerId, OpenMode.ForRead) as LayerTableRecord)
                                                {
                                                    // ByLayer values are replaced by the layer's actual
                                                    // color and linetype so the entity looks the same on
                                                    // "0". Example: a ByLayer line on red layer "Wall"
                                                    // becomes an explicitly red line on "0".
                                                    if (_ent.Color == _Color._ByLayer) _byColor = _entLayer.Color;
                                                    // ByLayerLinetype is the database's id for the
                                                    // ByLayer linetype.
                                                    if (_ent.LinetypeId == _sourceDb.ByLayerLinetype) _byLinetypeId = _entLayer.LinetypeObjectId;
                                                }
                                            }
                                            #endregion
                                            // The entity was opened for read; UpgradeOpen is
                                            // needed before its properties can be set.
                                            _ent.UpgradeOpen();
                                            _ent.Layer = "0";
                                            _ent.Color = _byColor;
                                            _ent.LinetypeId = _byLinetypeId;
                                        }
                                    }
                                }
                            }
                            // After the move most old layers are unreferenced, and dtPurgeTable
                            // erases those it can, so they are not carried into this drawing by
                            // Insert.
                            _sourceDb.dtPurgeTable(_tr1, "LAYER");
                            // Committed before Insert so the changed entities are what gets
                            // inserted.
                            _tr1.Commit();
                        }
                        _db.Insert(_BlockName, _sourceDb, false);
                        _re = true;
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception _e)
                    {
                        Autodesk.AutoCAD.ApplicationServices.Application.ShowAlertDialog("006 - " + _e.Message);
                        _re = false;
                    }
                }
            }
            if (_re)
            {
                // Looked up in this database after the insert; Null if no block of that name is
                // found.
                _BtrId = _db.dtGetBlockTableRecordId(_tr, _BlockName);
            }
            return _re;
        }

        #endregion

        #region Plotsettings
        /// <summary>
        /// importiert ein Plotsettings aus einer anderen Zeichnung
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_SourceFileName"></param>
        /// <param name="_PlotSettingsName"></param>
        internal static void dtImportPlotSettings(this Database _db, Transaction _tr, string _SourceFileName, string _PlotSettingsName)
        {
            // A missing file does nothing and raises no error.
            if (System.IO.File.Exists(_SourceFileName))
            {
                // Side database built with default content before ReadDwgFile replaces it;
                // disposed after the copy.
                using (Database _sourceDb = new Database(true, true))
                {
                    _sourceDb.ReadDwgFile(_SourceFileName, System.IO.FileShare.Read, true, "");
                    _db.dtImportPlotSettings(_tr, _sourceDb, _PlotSettingsName);
                }
            }
        }

        /// <summary>
        /// importiert ein Plotsettings aus einer anderen Zeichnung
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_dbSource"></param>
        /// <param name="_PlottSettingsName"></param>
        internal static void dtImportPlotSettings(this Database _db, Transaction _tr, Database _dbSource, string _PlottSettingsName)
        {
            // The source transaction only frames the read; entries are opened through
            // ObjectId.Open and it ends without Commit.
            using (Transaction _tr1 = _dbSource.TransactionManager.StartTransaction())
            {
                ObjectId _psId;
                ObjectIdCollection _psIdcol = new ObjectIdCollection();
                // An empty name copies nothing.
                if (_PlottSettingsName != "")
                {
                    // The source's plot settings dictionary, opened read-only.
                    using (DBDictionary _pdct = (_tr1.GetObject(_dbSource.PlotSettingsDictionaryId, OpenMode.ForRead, false, false) as DBDictionary))
                    {
                        foreach (DBDictionaryEntry _dbe in _pdct)
                        {
                            _psId = _dbe.Value;
                            // Opened with Open outside the transaction, so the using is what
                            // closes each object.
                            using (PlotSettings _ps = _psId.Open(OpenMode.ForRead) as PlotSettings)
                            {
                                // Names are compared with case here, while dtCreateNewPlotSettings
                                // ignores case; every entry with this exact name is copied.
                                if (_ps.PlotSettingsName == _PlottSettingsName)
                                {
                                    // PlotSettings(false) creates a layout, not model, settings
                                    // object; CopyFrom then takes over the source values.
                                    using (PlotSettings _nps = new PlotSettings(false))
                                    {
                                        _nps.CopyFrom(_ps);
                                        // Adds the copy to this database's plot settings
                                        // dictionary.
                                        _nps.AddToPlotSettingsDictionary(_db);
                                    }
                                    _psIdcol.Add(_psId);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// gibt alle Plotsettings wieder
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <returns></returns>
        internal static Dictionary<string, ObjectId> dtGetPlotSettings(this Database _db, Transaction _tr)
        {
            Helper.GetPrinters();
            Helper.GetPlotStyleSheets();
            Dictionary<string, ObjectId> _re = new Dictionary<string, ObjectId>();
            // Opened read-only; each value is expected to be a PlotSettings id.
            using (DBDictionary _pdct = _tr.GetObject(_db.PlotSettingsDictionaryId, OpenMode.ForRead, false, false) as DBDictionary)
            {
                foreach (DBDictionaryEntry _entry in _pdct)
                {
                    using (PlotSettings _ps = _tr.GetObject(_entry.Value, OpenMode.ForRead) as PlotSettings)
                    {
                        // Keyed by PlotSettingsName; Dictionary.Add throws if two entries carry
                        // the same name.
                        _re.Add(_ps.PlotSettingsName, _ps.ObjectId);
                    }
                }
            }
            return _re;
        }

        /// <summary>
        /// gibt alle Plotsettings wieder
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <returns></returns>
        internal static Dictionary<string, Dictionary<string, object>> dtPlotSettingsList(this Database _db, Transaction _tr)
        {
            Helper.GetPrinters();
            Helper.GetPlotStyleSheets();
            // Outer key is the settings name; inner keys are fixed German labels, each holding the
            // raw property value boxed as object.
            Dictionary<string, Dictionary<string, object>> _re = new Dictionary<string, Dictionary<string, object>>();

            using (DBDictionary _pdct = _tr.GetObject(_db.PlotSettingsDictionaryId, OpenMode.ForRead, false, false) as DBDictionary)
            {
                foreach (DBDictionaryEntry _entry in _pdct)
                {
                    Dictionary<string, object> _PlaySettingData = new Dictionary<string, object>();
                    // Opened with ObjectId.Open rather than the transaction and closed by the
                    // using after the values are read.
                    using (PlotSettings _ps = _entry.Value.Open(OpenMode.ForRead) as PlotSettings)
                    {
                        _PlaySettingData.Add("Druckername", _ps.PlotConfigurationName);
                        _PlaySettingData.Add("Papierformat (Medium)", _ps.CanonicalMediaName);
                        _PlaySettingData.Add("Name der Plotansicht (nur Plotten Ansicht)", _ps.PlotViewName);
                        _PlaySettingData.Add("Name der cbt Datei", _ps.CurrentStyleSheet);
                        // PlotPaperMargins is an Extents2d: MinPoint gives left and bottom,
                        // MaxPoint right and top.
                        _PlaySettingData.Add("Papierrand links", _ps.PlotPaperMargins.MinPoint.X);
                        _PlaySettingData.Add("Papierrand unten", _ps.PlotPaperMargins.MinPoint.Y);
                        _PlaySettingData.Add("Papierrand rechts", _ps.PlotPaperMargins.MaxPoint.X);
                        _PlaySettingData.Add("Papierrand oben", _ps.PlotPaperMargins.MaxPoint.Y);
                        // PlotPaperSize holds width in X and height in Y.
                        _PlaySettingData.Add("Papierbreite", _ps.PlotPaperSize.X);
                        _PlaySettingData.Add("PapierHöhe", _ps.PlotPaperSize.Y);
                        _PlaySettingData.Add("Plotursprung X", _ps.PlotOrigin.X);
                        _PlaySettingData.Add("Plotursprung Y", _ps.PlotOrigin.Y);
                        // Window corners only matter when the plot type is Window.
                        _PlaySettingData.Add("PlotFenster links (nur Plotten Fenster)", _ps.PlotWindowArea.MinPoint.X);
                        _PlaySettingData.Add("PlotFenster unten (nur Plotten Fenster)", _ps.PlotWindowArea.MinPoint.Y);
                        // Enum values are stored as enum values, not converted to text.
                        _PlaySettingData.Add("Papiereinheiten beim Plotten", _ps.PlotPaperUnits);
                        _PlaySettingData.Add("Plotdrehung (0=90, 1=180, ..)", _ps.PlotRotation);
                        _PlaySettingData.Add("Plottyp (0=Ansicht,1=Extents, 2=Limits,3=View, 4=Window)", _ps.PlotType);
                        _PlaySettingData.Add("Skalierung (16=1:1)", _ps.StdScaleType);
                        _PlaySettingData.Add("PlotFenster rechts (nur Plotten Fenster)", _ps.PlotWindowArea.MaxPoint.X);
                        _PlaySettingData.Add("PlotFenster oben (nur Plotten Fenster)", _ps.PlotWindowArea.MaxPoint.Y);
                        // The custom scale is stored as its two parts rather than as one ratio.
                        _PlaySettingData.Add("Druckmasstab Zähler (Papier)", _ps.CustomPrintScale.Numerator);
                        _PlaySettingData.Add("Druckmasstab Nenner (Medium)", _ps.CustomPrintScale.Denominator);
                        // Add throws on a repeated settings name.
                        _re.Add(_ps.PlotSettingsName, _PlaySettingData);
                    }
                }
            }
            return _re;
        }

        /// <summary>
        /// erstellt ein neues Plotsetting
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Name"></param>
        /// <param name="_PlotModelType">"Modell" oder Layout</param>
        /// <param name="_PlotConfigurationName"></param>
        /// <param name="_MediaName"></param>
        /// <param name="_PlotViewName"></param>
        /// <param name="_cStyleSheetName"></param>
        /// <param name="_Origin"></param>
        /// <param name="_WindowArea"></param>
        /// <param name="_PlotPaperUnit"></param>
        /// <param name="_PlotRotation"></param>
        /// <param name="_PlotType"></param>
        /// <param name="_StdScaleType"></param>
        /// <param name="_CustomScale"></param>
        /// <param name="OverwriteIfExists"></param>
        internal static void dtCreateNewPlotSettings(this Database _db, Transaction _tr,
            string _Name, string _PlotModelType,
            string _PlotConfigurationName, string _MediaName,
            string _PlotViewName, string _cStyleSheetName, Point2d _Origin,
            Extents2d _WindowArea, PlotPaperUnit _PlotPaperUnit,
            PlotRotation _PlotRotation, PlotType _PlotType,
            StdScaleType _StdScaleType, CustomScale _CustomScale,
            bool OverwriteIfExists
            )
        {
            ObjectId _psId;
            ObjectId _plotDictId = _db.PlotSettingsDictionaryId;
            bool _exists = false;
            // First pass: look for an entry whose name matches ignoring case.
            using (DBDictionary _pdct = _tr.GetObject(_plotDictId, OpenMode.ForRead, false, false) as DBDictionary)
            {
                foreach (DBDictionaryEntry _entry in _pdct)
                {
                    _psId = _entry.Value;
                    // Opened through ObjectId.Open, so the using closes it.
                    using (PlotSettings _ps = _psId.Open(OpenMode.ForRead) as PlotSettings)
                    {
                        // Example: "a3 pdf" matches an existing "A3 PDF".
                        if (_Name.ToUpper() == _ps.PlotSettingsName.ToUpper())
                        {
                            _exists = true;
                            // falls es ein Overwrite ist -> Settings entfernen
                            if (OverwriteIfExists)
                            {
                                // Settings object and dictionary are both upgraded before they
                                // change: the object is erased and its entry removed, so new
                                // settings can be created under the same name.
                                _ps.UpgradeOpen(); _ps.Erase(); _pdct.UpgradeOpen(); _pdct.Remove(_psId);
                                // Clearing _exists sends control to the creation branch below.
                                _exists = false;
                            }
                        }
                    }
                    // Stops at the first match that is kept.
                    if (_exists)
                    {
                        break;
                    }
                }
            }
            // falls es nur ein Überschreiben ist oder neu erstellt werden soll
            if (!_exists)
            {
                #region PlotSettings erstellen
                // The validator sets each value and checks it against the configured device.
                PlotSettingsValidator _psv = PlotSettingsValidator.Current;
                // Model type is chosen only for "Modell" in any case; any other text, such as
                // "Layout", gives layout settings.
                using (PlotSettings _ps = new PlotSettings(_PlotModelType.ToUpper() == "MODELL"))
                {
                    _ps.PlotSettingsName = _Name;
                    try
                    {
                        // The device comes first, with the media name passed along, since later
                        // values are checked against this device.
                        _psv.SetPlotConfigurationName(_ps, _PlotConfigurationName, _MediaName);
                    }
                    catch
                    {
                        try
                        {
                            // Retry with ".pc3" appended. Example: "DWG To PDF" fails and "DWG To
                            // PDF.pc3" is tried. If both fail the settings keep their default
                            // device.
                            _psv.SetPlotConfigurationName(_ps, _PlotConfigurationName + ".pc3", _MediaName);
                        }
                        catch { }
                    }
                    // Each setter has its own try, so a value the validator rejects leaves that
                    // property as it was and the rest are still applied.
                    try
                    {
                        _psv.SetPlotViewName(_ps, _PlotViewName);
                    }
                    catch { }
                    try
                    {
                        _psv.SetCurrentStyleSheet(_ps, _cStyleSheetName);
                    }
                    catch { }
                    try
                    {
                        _psv.SetPlotOrigin(_ps, _Origin);
                    }
                    catch { }
                    try
                    {
                        _psv.SetPlotWindowArea(_ps, _WindowArea);
                    }
                    catch { }
                    try
                    {
                        _psv.SetPlotPaperUnits(_ps, _PlotPaperUnit);
                    }
                    catch { }
                    try
                    {
                        _psv.SetPlotRotation(_ps, _PlotRotation);
                    }
                    catch { }
                    try
                    {
                        // The plot type is set after the view name and window area it may refer
                        // to.
                        _psv.SetPlotType(_ps, _PlotType);
                    }
                    catch { }
                    try
                    {
                        _psv.SetStdScaleType(_ps, _StdScaleType);
                    }
                    catch { }
                    try
                    {
                        _psv.SetCustomPrintScale(_ps, _CustomScale);
                    }
                    catch { }
                    try
                    {
                        // Added to this database's plot settings dictionary, then RefreshLists
                        // updates the validator's lists for it; failures here are ignored and
                        // nothing is added.
                        _ps.AddToPlotSettingsDictionary(_db);
                        _psv.RefreshLists(_ps);
                    }
                    catch
                    { }
                }
                #endregion
            }
            else if (OverwriteIfExists)
            {
                // falls es nur ein Überschreiben ist
                #region PlotSettings überschreiben
                ObjectId _psIdforOverwrite = ObjectId.Null;
                // Looks the entry up by name again, opening each one for write.
                using (DBDictionary _pdct = _tr.GetObject(_plotDictId, OpenMode.ForRead, false, false) as DBDictionary)
                {
                    foreach (DBDictionaryEntry _entry in _pdct)
                    {
                        _psId = _entry.Value;
                        using (PlotSettings _ps = _psId.Open(OpenMode.ForWrite) as PlotSettings)
                        {
                            if (_Name.ToUpper() == _ps.PlotSettingsName.ToUpper())
                            {
                                _exists = true;
                            }
                        }
                        if (_exists)
                        {
                            break;
                        }
                    }
                }
                // Applies the same validator calls as the creation path to the record in
                // _psIdforOverwrite, without adding it to the dictionary again.
                if (_psIdforOverwrite != ObjectId.Null)
                {
                    using (PlotSettings _ps = _tr.GetObject(_psIdforOverwrite, OpenMode.ForWrite) as PlotSettings)
                    {
                        PlotSettingsValidator _psv = PlotSettingsValidator.Current;
                        try
                        {
                            _psv.SetPlotConfigurationName(_ps, _PlotConfigurationName, _MediaName);
                        }
                        catch
                        {
                            try
                            {
                                _psv.SetPlotConfigurationName(_ps, _PlotConfigurationName + ".pc3", _MediaName);
                            }
                            catch { }
                        }
                        try
                        {
                            _psv.SetPlotViewName(_ps, _PlotViewName);
                        }
                        catch { }
                        try
                        {
                            _psv.SetCurrentStyleSheet(_ps, _cStyleSheetName);
                        }
                        catch { }
                        try
                        {
                            _psv.SetPlotOrigin(_ps, _Origin);
                        }
                        catch { }
                        try
                        {
                            _psv.SetPlotWindowArea(_ps, _WindowArea);
                        }
                        catch { }
                        try
                        {
                            _psv.SetPlotPaperUnits(_ps, _PlotPaperUnit);
                        }
                        catch { }
                        try
                        {
                            _psv.SetPlotRotation(_ps, _PlotRotation);
                        }
                        catch { }
                        try
                        {
                            _psv.SetPlotType(_ps, _PlotType);
                        }
                        catch { }
                        try
                        {
                            _psv.SetStdScaleType(_ps, _StdScaleType);
                        }
                        catch { }
                        try
                        {
                            _psv.SetCustomPrintScale(_ps, _CustomScale);
                        }
                        catch { }
                        try
                        {
                            _psv.RefreshLists(_ps);
                        }
                        catch { }
                    }
                }
                #endregion
            }
        }
        #endregion

        #region Layer

        /// <summary>
        /// Layer eintragen
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_LayerName"></param>
        internal static ObjectId dtAddLayer(this Database _db, Transaction _tr, string _LayerName)
        {
            // An existing layer wins: its id is returned without any change.
            ObjectId _LayerId = _db.dtGetLayerTableRecordId(_tr, _LayerName);
            if (_LayerId == ObjectId.Null)
            {
                using (LayerTable _lt = _tr.GetObject(_db.LayerTableId, OpenMode.ForWrite) as LayerTable)
                {
                    using (LayerTableRecord _ltr = new LayerTableRecord())
                    {
                        // Checks the name as a new name, without allowing "|", and not in
                        // compatibility mode.
                        Autodesk.AutoCAD.Runtime.ErrorStatus es = SymbolUtilityServices.ValidateCompatibleSymbolName(_LayerName, true, false, false);
                        if (es == Autodesk.AutoCAD.Runtime.ErrorStatus.OK)
                        {
                            _ltr.Name = _LayerName;
                            _lt.Add(_ltr);
                            _tr.AddNewlyCreatedDBObject(_ltr, true);
                            _LayerId = _ltr.ObjectId;
                        }
                        else
                        {
                            try
                            {
                                // RepairPreExtendedSymbolName turns the invalid name into a valid
                                // one; if a layer of that name already exists, its id is returned
                                // instead of creating another.
                                string _RepairedName = SymbolUtilityServices.RepairPreExtendedSymbolName(_LayerName, false);
                                if (_db.dtLayerExists(_tr, _RepairedName))
                                {
                                    _LayerId = _db.dtGetLayerTableRecordId(_tr, _RepairedName);
                                }
                                else
                                {
                                    _ltr.Name = _RepairedName;
                                    _lt.Add(_ltr);
                                    _tr.AddNewlyCreatedDBObject(_ltr, true);
                                    _LayerId = _ltr.ObjectId;
                                }
                            }
                            catch
                            {
                                // If repairing throws, the original name is tried as a last
                                // resort; if that fails too, ObjectId.Null is returned.
                                try
                                {
                                    _ltr.Name = _LayerName;
                                    _lt.Add(_ltr);
                                    _tr.AddNewlyCreatedDBObject(_ltr, true);
                                    _LayerId = _ltr.ObjectId;
                                }
                                catch { }
                            }
                        }
                    }
                }
            }
            return _LayerId;
        }

        /// <summary>
        /// Layer eintragen
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_LayerName"></param>
        /// <param name="_PlottAble"></param>
        internal static ObjectId dtAddLayer(this Database _db, Transaction _tr, string _LayerName, bool _PlottAble)
        {
            ObjectId _LayerId = ObjectId.Null;

            using (LayerTable _lt = _tr.GetObject(_db.LayerTableId, OpenMode.ForWrite) as LayerTable)
            {
                // dtGetLayerTableRecordId on the open LayerTable gives an existing layer's id,
                // which is returned unchanged, plot flag included.
                _LayerId = _lt.dtGetLayerTableRecordId(_tr, _LayerName);
                if (_LayerId == ObjectId.Null)
                {
                    using (LayerTableRecord _ltr = new LayerTableRecord())
                    {
                        Autodesk.AutoCAD.Runtime.ErrorStatus es = SymbolUtilityServices.ValidateCompatibleSymbolName(_LayerName, true, false, false);
                        // An invalid name gives ObjectId.Null; this overload does not repair
                        // names.
                        if (es == Autodesk.AutoCAD.Runtime.ErrorStatus.OK)
                        {
                            _ltr.Name = _LayerName;
                            // Only new layers get the plot flag.
                            _ltr.IsPlottable = _PlottAble;
                            _lt.Add(_ltr);
                            _tr.AddNewlyCreatedDBObject(_ltr, true);
                            _LayerId = _ltr.ObjectId;
                        }
                    }
                }
            }
            return _LayerId;
        }

        /// <summary>
        /// Layer eintragen
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_LayerName"></param>
        /// <param name="_color"></param>
        internal static ObjectId dtAddLayer(this Database _db, Transaction _tr, string _LayerName, Color _color)
        {
            // Empty description; see the overload below.
            return _db.dtAddLayer(_tr, _LayerName, "", _color);
        }

        /// <summary>
        /// Layer eintragen
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_LayerName"></param>
        /// <param name="_description"></param>
        /// <param name="_color"></param>
        internal static ObjectId dtAddLayer(this Database _db, Transaction _tr, string _LayerName, string _description, Color _color)
        {
            ObjectId _LayerId = ObjectId.Null;

            using (LayerTable _lt = _tr.GetObject(_db.LayerTableId, OpenMode.ForWrite) as LayerTable)
            {
                _LayerId = _lt.dtGetLayerTableRecordId(_tr, _LayerName);
                if (_LayerId == ObjectId.Null)
                {
                    using (LayerTableRecord _ltr = new LayerTableRecord())
                    {
                        // No name check in this overload: an invalid name makes the Name setter or
                        // Add throw to the caller.
                        _ltr.Name = _LayerName;
                        _ltr.Color = _color;
                        _lt.Add(_ltr);
                        _tr.AddNewlyCreatedDBObject(_ltr, true);
                        _LayerId = _ltr.ObjectId;
                        // Set after the record is added, while it is still open for write.
                        _ltr.Description = _description;
                    }
                }
            }
            return _LayerId;
        }

        /// <summary>
        /// Layer eintragen
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_LayerName"></param>
        /// <param name="_color"></param>
        /// <param name="_width"></param>
        internal static ObjectId dtAddLayer(this Database _db, Transaction _tr, string _LayerName, Color _color, int _width)
        {
            // The width is in hundredths of a millimetre. Example: 25 gives LineWeight025, that is
            // 0.25 mm. A value not listed, such as 10, keeps LineWeight000.
            LineWeight _lineWeight = LineWeight.LineWeight000;
            switch (_width)
            {
                case 0:
                    _lineWeight = LineWeight.LineWeight000; break;
                case 5:
                    _lineWeight = LineWeight.LineWeight005; break;
                case 7:
                    _lineWeight = LineWeight.LineWeight070; break;
                case 9:
                    _lineWeight = LineWeight.LineWeight009; break;
                case 13:
                    _lineWeight = LineWeight.LineWeight013; break;
                case 15:
                    _lineWeight = LineWeight.LineWeight015; break;
                case 18:
                    _lineWeight = LineWeight.LineWeight018; break;
                case 20:
                    _lineWeight = LineWeight.LineWeight020; break;
                case 25:
                    _lineWeight = LineWeight.LineWeight025; break;
                case 30:
                    _lineWeight = LineWeight.LineWeight030; break;
                case 35:
                    _lineWeight = LineWeight.LineWeight035; break;
                case 40:
                    _lineWeight = LineWeight.LineWeight040; break;
                case 50:
                    _lineWeight = LineWeight.LineWeight050; break;
                case 53:
                    _lineWeight = LineWeight.LineWeight053; break;
                case 60:
                    _lineWeight = LineWeight.LineWeight060; break;
                case 70:
                    _lineWeight = LineWeight.LineWeight070; break;
                case 80:
                    _lineWeight = LineWeight.LineWeight080; break;
                case 90:
                    _lineWeight = LineWeight.LineWeight090; break;
                case 100:
                    _lineWeight = LineWeight.LineWeight100; break;
                case 106:
                    _lineWeight = LineWeight.LineWeight106; break;
                case 120:
                    _lineWeight = LineWeight.LineWeight120; break;
                case 140:
                    _lineWeight = LineWeight.LineWeight140; break;
                case 158:
                    _lineWeight = LineWeight.LineWeight158; break;
                case 200:
                    _lineWeight = LineWeight.LineWeight200; break;
                case 211:
                    _lineWeight = LineWeight.LineWeight211; break;
            }
            // An existing layer keeps its color and lineweight; only a missing one is created with
            // these values.
            LayerTable _lt = _tr.GetObject(_db.LayerTableId, OpenMode.ForWrite) as LayerTable;
            ObjectId _LayerId = _lt.dtGetLayerTableRecordId(_tr, _LayerName);
            if (_LayerId == ObjectId.Null)
            {
                LayerTableRecord _ltr = new LayerTableRecord();
                _ltr.Name = _LayerName;
                _ltr.Color = _color;
                _ltr.LineWeight = _lineWeight;
                _lt.Add(_ltr);
                _tr.AddNewlyCreatedDBObject(_ltr, true);
                _LayerId = _ltr.ObjectId;
                return _LayerId;
            }
            return _LayerId;
        }

        /// <summary>
        /// Layer eintragen
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_LayerName"></param>
        /// <param name="_color"></param>
        /// <param name="_LintypeName"></param>
        internal static ObjectId dtAddLayer(this Database _db, Transaction _tr, string _LayerName, Color _color, string _LintypeName)
        {
            ObjectId _LayerId = ObjectId.Null;

            using (LayerTable _lt = _tr.GetObject(_db.LayerTableId, OpenMode.ForWrite) as LayerTable)
            {
                _LayerId = _lt.dtGetLayerTableRecordId(_tr, _LayerName);
                if (_LayerId == ObjectId.Null)
                {
                    using (LayerTableRecord _ltr = new LayerTableRecord())
                    {
                        Autodesk.AutoCAD.Runtime.ErrorStatus es = SymbolUtilityServices.ValidateCompatibleSymbolName(_LayerName, true, false, false);
                        // An invalid name leaves ObjectId.Null, and the color and linetype steps
                        // below are skipped.
                        if (es == Autodesk.AutoCAD.Runtime.ErrorStatus.OK)
                        {
                            _ltr.Name = _LayerName;
                            _lt.Add(_ltr);
                            _tr.AddNewlyCreatedDBObject(_ltr, true);
                            _LayerId = _ltr.ObjectId;
                        }
                    }
                }
                // Unlike the other overloads, color and linetype are applied to an existing layer
                // as well as a new one.
                if (_LayerId != ObjectId.Null)
                {
                    using (LayerTableRecord _ltr = _tr.GetObject(_LayerId, OpenMode.ForWrite) as LayerTableRecord)
                    {
                        // Color is set before the linetype, so a linetype error still leaves the
                        // new color in place.
                        _ltr.Color = _color;
                        try
                        {
                            LinetypeTable _lit = _tr.GetObject(_db.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;
                            // The linetype must already be loaded; a missing name makes the
                            // indexer throw and the error is printed.
                            _ltr.LinetypeObjectId = _lit[_LintypeName];
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception _e)
                        {
                            // Autodesk.AutoCAD.Runtime.Exception derives from System.Exception:
                            // the first clause takes AutoCAD errors, the second all others, and
                            // both print the same text.
                            AcMain.ErrorHandler.PrintError(new Exception("\nBei Zuweisung des Linientyps ist ein Fehler aufgetreten (" + _e.Message + ")"));
                        }
                        catch (Exception _e)
                        {
                            AcMain.ErrorHandler.PrintError(new Exception("\nBei Zuweisung des Linientyps ist ein Fehler aufgetreten (" + _e.Message + ")"));
                        }
                    }
                }
            }
            return _LayerId;
        }

        /// <summary>
        /// Layer eintragen
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_update"></param>
        /// <param name="_LayerName"></param>
        /// <param name="_incXref"></param>
        /// <param name="_color"></param>
        /// <param name="_PlottAble"></param>
        /// <param name="_LineTypeFileName"></param>
        /// <param name="_LintypeName"></param>
        /// <param name="_LineWeightName"></param>
        /// <param name="_Transparenz"></param>
        /// <param name="_LayerDescription"></param>
        internal static ObjectId dtAddLayer_DB(this Database _db, Transaction _tr, bool _update, string _LayerName, bool _incXref, Color _color, bool _PlottAble, string _LineTypeFileName, string _LintypeName, string _LineWeightName, int _Transparenz, string _LayerDescription)
        {
            ObjectId _LayerId = ObjectId.Null;

            using (LayerTable _lt = _tr.GetObject(_db.LayerTableId, OpenMode.ForWrite) as LayerTable)
            {
                // Only the id is read here; the table is closed again before the branches below
                // reopen it.
                _LayerId = _lt.dtGetLayerTableRecordId(_tr, _LayerName);
            }
            // With _update false a missing layer is created and then gets the properties, while an
            // existing one is returned untouched. With _update true only an existing layer is
            // updated, and a missing one yields ObjectId.Null.
            if ((_LayerId != ObjectId.Null) || (!_update))
            {
                if ((_LayerId == ObjectId.Null) && (!_update))
                {
                    using (LayerTable _lt = _tr.GetObject(_db.LayerTableId, OpenMode.ForWrite) as LayerTable)
                    {
                        using (LayerTableRecord _ltr = new LayerTableRecord())
                        {
                            // The fourth argument enables compatibility mode for the name check;
                            // an invalid name leaves ObjectId.Null and no properties are set.
                            Autodesk.AutoCAD.Runtime.ErrorStatus es = SymbolUtilityServices.ValidateCompatibleSymbolName(_LayerName, true, false, true);
                            if (es == Autodesk.AutoCAD.Runtime.ErrorStatus.OK)
                            {
                                _ltr.Name = _LayerName;
                                _ltr.Description = _LayerDescription;
                                _lt.Add(_ltr);
                                _tr.AddNewlyCreatedDBObject(_ltr, true);
                                _LayerId = _ltr.ObjectId;
                            }
                        }
                    }
                }
                else if ((_update) && (_LayerId != ObjectId.Null))
                {
                    string _LayerNameIst = "";
                    using (LayerTableRecord _ltr = _tr.GetObject(_LayerId, OpenMode.ForWrite) as LayerTableRecord)
                    {
                        _LayerNameIst = _ltr.Name;
                    }
                    // A "|" marks an xref-dependent layer such as "Plan|Walls"; without _incXref
                    // such a layer is returned unchanged.
                    if (_LayerNameIst.Contains("|") && !_incXref)
                    {
                        return _LayerId;
                    }
                }
                else
                {
                    // Reached for an existing layer with _update false: nothing is changed.
                    return _LayerId;
                }
            }
            // Each property below has its own try, so one bad value does not stop the others.
            if (_LayerId != ObjectId.Null)
            {
                using (LayerTableRecord _ltr = _tr.GetObject(_LayerId, OpenMode.ForWrite) as LayerTableRecord)
                {
                    try
                    {
                        // Percent transparency becomes alpha by integer arithmetic: 30 gives
                        // 70*255/100 = 178, 0 gives 255 (opaque), 100 gives 0. A value below 0 or
                        // above 100 falls outside a byte, Convert.ToByte throws, and the error is
                        // printed.
                        byte _alpha = Convert.ToByte((100 - _Transparenz) * 255 / 100);
                        _ltr.Transparency = new Transparency(_alpha);
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception _e)
                    {
                        AcMain.ErrorHandler.PrintError(new Exception("\nBei Zuweisung der Transparenz ist ein Fehler aufgetreten (" + _e.Message + ")"));
                    }
                    catch (Exception _e)
                    {
                        AcMain.ErrorHandler.PrintError(new Exception("\nBei Zuweisung der Transparenz ist ein Fehler aufgetreten (" + _e.Message + ")"));
                    }
                    try
                    {
                        _ltr.Description = _LayerDescription;
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception _e)
                    {
                        AcMain.ErrorHandler.PrintError(new Exception("\nBei Zuweisung der Beschreibung ist ein Fehler aufgetreten (" + _e.Message + ")"));
                    }
                    catch (Exception _e)
                    {
                        AcMain.ErrorHandler.PrintError(new Exception("\nBei Zuweisung der FarBeschreibung ist ein Fehler aufgetreten (" + _e.Message + ")"));
                    }
                    try
                    {
                        _ltr.Color = _color;
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception _e)
                    {
                        AcMain.ErrorHandler.PrintError(new Exception("\nBei Zuweisung der Farbe ist ein Fehler aufgetreten (" + _e.Message + ")"));
                    }
                    catch (Exception _e)
                    {
                        AcMain.ErrorHandler.PrintError(new Exception("\nBei Zuweisung der Farbe ist ein Fehler aufgetreten (" + _e.Message + ")"));
                    }
                    // IsPlottable is set without a try, so an error here leaves the method with an
                    // exception.
                    _ltr.IsPlottable = _PlottAble;
                    try
                    {
                        // The name must match a LineWeight member, e.g. "LineWeight025" or
                        // "ByLayer"; this Enum.Parse call is case-sensitive, and a failing parse
                        // is printed.
                        _ltr.LineWeight = (LineWeight)Enum.Parse(typeof(LineWeight), _LineWeightName);
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception _e)
                    {
                        AcMain.ErrorHandler.PrintError(new Exception("\nBei Zuweisung der Linienstärke ist ein Fehler aufgetreten (" + _e.Message + ")"));
                    }
                    catch (Exception _e)
                    {
                        AcMain.ErrorHandler.PrintError(new Exception("\nBei Zuweisung der Linienstärke ist ein Fehler aufgetreten (" + _e.Message + ")"));
                    }
                    try
                    {
                        using (LinetypeTable _lit = _tr.GetObject(_db.LinetypeTableId, OpenMode.ForRead) as LinetypeTable)
                        {
                            ObjectId _linetypeId = ObjectId.Null;
                            // First lookup; a missing linetype makes the indexer throw and the id
                            // stays Null.
                            try
                            {
                                _linetypeId = _lit[_LintypeName];
                            }
                            catch { }
                            if (_linetypeId == ObjectId.Null)
                            {
                                // FindFile searches the support paths for the linetype file, then
                                // LoadLineTypeFile loads the named linetype from it into this
                                // database; errors land in the catches below.
                                string _fn = HostApplicationServices.Current.FindFile(_LineTypeFileName, _db, FindFileHint.Default);
                                _db.LoadLineTypeFile(_LintypeName, _fn);
                            }
                            try
                            {
                                // Second lookup after the load; if the linetype is still missing,
                                // the layer keeps its current linetype.
                                _linetypeId = _lit[_LintypeName];
                            }
                            catch { }
                            if (_linetypeId != ObjectId.Null)
                            {
                                _ltr.LinetypeObjectId = _linetypeId;
                            }
                        }
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception _e)
                    {
                        AcMain.ErrorHandler.PrintError(new Exception("\nBei Zuweisung des Linientyps ist ein Fehler aufgetreten (" + _e.Message + ")"));
                    }
                    catch (Exception _e)
                    {
                        AcMain.ErrorHandler.PrintError(new Exception("\nBei Zuweisung des Linientyps ist ein Fehler aufgetreten (" + _e.Message + ")"));
                    }
                }
            }
            return _LayerId;
        }

        /// <summary>
        /// Entsperrt alle Layer und gibt deren Namen als Liste wieder
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <returns></returns>
        internal static List<string> dtLayerUnlockAll(this Database _db, Transaction _tr)
        {
            List<string> _UnlockedLayers = new List<string>();
            // Only layers that were locked are upgraded and listed, so the list can later go to
            // dtLayerLock to restore exactly those locks, as dtXRefsBind does.
            Dictionary<string, ObjectId> _LayersDic = _db.dtGetLayers(_tr);
            foreach (string _LyaerName in _LayersDic.Keys)
            {
                ObjectId _LayerId = _LayersDic[_LyaerName];
                using (LayerTableRecord _ltr = _tr.GetObject(_LayerId, OpenMode.ForRead) as LayerTableRecord)
                {
                    if (_ltr.IsLocked)
                    {
                        // Opened for read first, so layers that are not locked are never opened
                        // for write.
                        _ltr.UpgradeOpen();
                        _ltr.IsLocked = false;
                        _UnlockedLayers.Add(_LyaerName);
                    }
                }
            }
            return _UnlockedLayers;
        }

        /// <summary>
        /// Entsperre alle Layer und schaltet alle Layer auf "Tauen" und "An"
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        internal static void dtLayerUnlockThawOnAll(this Database _db, Transaction _tr)
        {
            Dictionary<string, ObjectId> _LayersDic = _db.dtGetLayers(_tr);
            foreach (string _LyaerName in _LayersDic.Keys)
            {
                ObjectId _LayerId = _LayersDic[_LyaerName];
                using (LayerTableRecord _ltr = _tr.GetObject(_LayerId, OpenMode.ForRead) as LayerTableRecord)
                {
                    // Every layer is upgraded for write, unlocked and switched on.
                    _ltr.UpgradeOpen();
                    _ltr.IsLocked = false;
                    _ltr.IsOff = false;
                    // The current layer cannot be frozen, so it is left out of thawing.
                    if (_LayerId != _db.Clayer)
                    {
                        _ltr.IsFrozen = false;
                    }
                }
            }
        }

        /// <summary>
        /// sperrt die angegebenen Layer
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_LayerToLock"></param>
        internal static void dtLayerLock(this Database _db, Transaction _tr, List<string> _LayerToLock)
        {
            // Passes true for _Lock, the value given to IsLocked: true locks.
            _db.dtLayerLock(_tr, _LayerToLock, true);
        }

        /// <summary>
        /// setzt die Sperre der angegebenen Layer
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_LayerToLock"></param>
        /// <param name="_Lock">Wert für IsLocked</param>
        internal static void dtLayerLock(this Database _db, Transaction _tr, List<string> _LayerToLock, bool _Lock)
        {
            // Names that are not keys in the layer dictionary are skipped silently.
            Dictionary<string, ObjectId> _LayersDic = _db.dtGetLayers(_tr);
            foreach (string _LyaerName in _LayerToLock)
            {
                if (_LayersDic.ContainsKey(_LyaerName))
                {
                    ObjectId _LayerId = _LayersDic[_LyaerName];
                    using (LayerTableRecord _ltr = _tr.GetObject(_LayerId, OpenMode.ForWrite) as LayerTableRecord)
                    {
                        _ltr.IsLocked = _Lock;
                    }
                }
            }
        }

        /// <summary>
        /// friert die angegebenen Layer ein
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_LayerNames"></param>
        internal static void dtLayerFreeze(this Database _db, Transaction _tr, List<string> _LayerNames)
        {
            // false for _Tauen means freeze, since IsFrozen is set to its negation.
            _db.dtLayerFreeze(_tr, _LayerNames, false);
        }

        /// <summary>
        /// schaltet die angegebenen Layer auf Frieren bzw. Tauen
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_LayerNames"></param>
        /// <param name="_Tauen"></param>
        internal static void dtLayerFreeze(this Database _db, Transaction _tr, List<string> _LayerNames, bool _Tauen)
        {
            Dictionary<string, ObjectId> _LayersDic = _db.dtGetLayers(_tr);
            foreach (string _LyaerName in _LayerNames)
            {
                if (_LayersDic.ContainsKey(_LyaerName))
                {
                    ObjectId _LayerId = _LayersDic[_LyaerName];
                    using (LayerTableRecord _ltr = _tr.GetObject(_LayerId, OpenMode.ForWrite) as LayerTableRecord)
                    {
                        // true thaws, false freezes; unknown names are skipped.
                        _ltr.IsFrozen = !_Tauen;
                    }
                }
            }
        }

        /// <summary>
        /// schaltet die angegebenen Layer aus
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_LayerNames"></param>
        internal static void dtLayerOff(this Database _db, Transaction _tr, List<string> _LayerNames)
        {
            // false for _On switches the named layers off.
            _db.dtLayerOff(_tr, _LayerNames, false);
        }

        /// <summary>
        /// schaltet die angegebenen Layer an bzw. aus
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_LayerNames"></param>
        /// <param name="_On"></param>
        internal static void dtLayerOff(this Database _db, Transaction _tr, List<string> _LayerNames, bool _On)
        {
            Dictionary<string, ObjectId> _LayersDic = _db.dtGetLayers(_tr);
            foreach (string _LyaerName in _LayerNames)
            {
                if (_LayersDic.ContainsKey(_LyaerName))
                {
                    ObjectId _LayerId = _LayersDic[_LyaerName];
                    using (LayerTableRecord _ltr = _tr.GetObject(_LayerId, OpenMode.ForWrite) as LayerTableRecord)
                    {
                        // true switches on, false switches off.
                        _ltr.IsOff = !_On;
                    }
                }
            }
        }

        /// <summary>
        /// Layer names mapped to record ids, as built by the LayerTable extension
        /// dtGetLayerTableRecord.
        /// </summary>
        internal static Dictionary<string, ObjectId> dtGetLayers(this Database _db, Transaction _tr)
        {
            Dictionary<string, ObjectId> result = new Dictionary<string, ObjectId>();
            using (LayerTable _lt = _tr.GetObject(_db.LayerTableId, OpenMode.ForRead) as LayerTable)
            {
                result = _lt.dtGetLayerTableRecord(_tr);
            }
            return result;
        }

        /// <summary>
        /// Same map, with the _OhneXRefLayer flag passed to the LayerTable extension.
        /// </summary>
        internal static Dictionary<string, ObjectId> dtGetLayers(this Database _db, Transaction _tr, bool _OhneXRefLayer)
        {
            Dictionary<string, ObjectId> result = new Dictionary<string, ObjectId>();
            using (LayerTable _lt = _tr.GetObject(_db.LayerTableId, OpenMode.ForRead) as LayerTable)
            {
                result = _lt.dtGetLayerTableRecord(_tr, _OhneXRefLayer);
            }
            return result;
        }

        /// <summary>
        /// Same map, with both xref flags passed through; used by dtSelectLayerDialog.
        /// </summary>
        internal static Dictionary<string, ObjectId> dtGetLayers(this Database _db, Transaction _tr, bool _IncludeXRefLayers, bool _OnlyXRefLayers)
        {
            Dictionary<string, ObjectId> result = new Dictionary<string, ObjectId>();
            using (LayerTable _lt = _tr.GetObject(_db.LayerTableId, OpenMode.ForRead) as LayerTable)
            {
                result = _lt.dtGetLayerTableRecord(_tr, _IncludeXRefLayers, _OnlyXRefLayers);
            }
            return result;
        }

        /// <summary>
        /// erstellt einen kleinen Dialog zur Auswahl eines Layers
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Message">Meldungstext im Dialog</param>
        /// <returns>CurrentText</returns>
        internal static string dtSelectLayerDialog(this Database _db, Transaction _tr, string _Message)
        {
            // Both xref flags false.
            return _db.dtSelectLayerDialog(_tr, _Message, false, false);
        }

        /// <summary>
        /// erstellt einen kleinen Dialog zur Auswahl eines Layers
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Message">Meldungstext im Dialog</param>
        /// <param name="_OhneXRefLayers"></param>
        /// <returns>CurrentText</returns>
        internal static string dtSelectLayerDialog(this Database _db, Transaction _tr, string _Message, bool _OhneXRefLayers)
        {
            // The "without xref layers" flag is inverted into "include xref layers".
            return _db.dtSelectLayerDialog(_tr, _Message, !_OhneXRefLayers, false);
        }

        /// <summary>
        /// erstellt einen kleinen Dialog zur Auswahl eines Layers
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Message">Meldungstext im Dialog</param>
        /// <param name="_IncludeXRefLayers"></param>
        /// <param name="_OnlyXRefLayers"></param>
        /// <returns>CurrentText</returns>
        internal static string dtSelectLayerDialog(this Database _db, Transaction _tr, string _Message, bool _IncludeXRefLayers, bool _OnlyXRefLayers)
        {
            string _return = "";
            List<string> _layerNames = new List<string>();
            foreach (string _lname in _db.dtGetLayers(_tr, _IncludeXRefLayers, _OnlyXRefLayers).Keys)
            {
                _layerNames.Add(_lname);
            }
            // No layers gives null, not an empty string.
            if (_layerNames.Count == 0) return null;
            // The dialog appears only when there is a real choice; a single layer is returned
            // directly.
            if (_layerNames.Count > 1)
            {
                frmsExtensions.SelectListItemDialog _dialog = new frmsExtensions.SelectListItemDialog("Layer wählen", _Message, _layerNames);
                _dialog.ShowDialog();
                // The chosen name is read from the dialog's _StyleName field after ShowDialog
                // returns.
                _return = _dialog._StyleName;
            }
            else
            {
                _return = _layerNames[0];
            }
            return _return;
        }
        #endregion

        #region DB-Purge
        /// <summary>
        /// die Objektid ausgehend von der Db feststellen
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_HandleStr"></param>
        /// <returns></returns>
        internal static ObjectId dtHandleToObjectId(this Database _db, string _HandleStr)
        {
            // ausgehend von der Db und nicht von einem Editor
            try
            {
                // The handle string is read as hexadecimal. Example: "1F" gives 31. A string that
                // is not hex throws and the method returns ObjectId.Null.
                long _LongValue = System.Convert.ToInt64(_HandleStr, 16);
                Handle _Handle = new Handle(_LongValue);
                // createIfNotFound false does not create an id for an unknown handle; if the call
                // throws, the catch returns ObjectId.Null.
                return _db.GetObjectId(false, _Handle, 0);
            }
            catch
            {
            }
            return ObjectId.Null;
        }

        /// <summary>
        /// die Datenbank vollständig bereinigen
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        internal static void dtPurgeAll(this Database _db, Transaction _tr)
        {
            int _PurgedObjects = 1;
            ObjectIdCollection _AllIds = new ObjectIdCollection();
            // _AllIds tracks every record not yet erased; _IdsToPurge holds those Purge reports as
            // unreferenced.
            ObjectIdCollection _IdsToPurge = new ObjectIdCollection();
            ObjectIdCollection _SymbolTablesToPurge = new ObjectIdCollection();
            // Nine symbol tables are covered, the same set dtGetTableRecord knows.
            _SymbolTablesToPurge.Add(_db.LayerTableId);
            _SymbolTablesToPurge.Add(_db.BlockTableId);
            _SymbolTablesToPurge.Add(_db.TextStyleTableId);
            _SymbolTablesToPurge.Add(_db.LinetypeTableId);
            _SymbolTablesToPurge.Add(_db.RegAppTableId);
            _SymbolTablesToPurge.Add(_db.DimStyleTableId);
            _SymbolTablesToPurge.Add(_db.ViewportTableId);
            _SymbolTablesToPurge.Add(_db.ViewTableId);
            _SymbolTablesToPurge.Add(_db.UcsTableId);
            foreach (ObjectId _symTableId in _SymbolTablesToPurge)
            {
                using (SymbolTable _symTable = _tr.GetObject(_symTableId, OpenMode.ForRead) as SymbolTable)
                {
                    foreach (ObjectId _symRecordId in _symTable)
                    {
                        _IdsToPurge.Add(_symRecordId);
                        _AllIds.Add(_symRecordId);
                    }
                }
            }
            // Purge removes from the collection every id that is still referenced, leaving only
            // those that may be erased.
            _db.Purge(_IdsToPurge);
            // Repeats until a round finds nothing: erasing a block can free the layers, styles and
            // linetypes its entities used, which only then become purgeable.
            while (_IdsToPurge.Count > 0)
            {
                // in der folgenden Schleife wird ein Objekt nach dem anderen mit Erase(true) gelöscht
                // und seine Id jedes Mal aus der ObjectIDCollection _AllIds entfernt
                foreach (ObjectId _idToErase in _IdsToPurge)
                {
                    _AllIds.Remove(_idToErase);
                    using (SymbolTableRecord _record = _tr.GetObject(_idToErase, OpenMode.ForWrite) as SymbolTableRecord)
                    {
                        // Erase is not wrapped in a try; an error ends the method with an
                        // exception.
                        _record.Erase(true);
                        _PurgedObjects++;
                    }
                }
                // The next candidate set is every record not yet erased, filtered again by Purge.
                _IdsToPurge = new ObjectIdCollection();
                foreach (ObjectId _symTableRecordId in _AllIds)
                {
                    _IdsToPurge.Add(_symTableRecordId);
                }
                _db.Purge(_IdsToPurge);
            }
        }

        /// <summary>
        /// die Datenbank vollständig bereinigen
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        internal static Dictionary<string, int> dtPurge(this Database _db, Transaction _tr)
        {
            Dictionary<string, int> _re = new Dictionary<string, int>();
            // Three rounds, i = 0, 1 and 2, because a record freed in one round may become
            // purgeable only in the next; blocks come first since their contents reference the
            // other tables. Example: an unused block whose lines sit on layer "X" is erased in the
            // block step, and "X" is then free for the layer step.
            for (int i = 0; i <= 2; i++)
            {
                int _pcnt = _db.dtPurgeTable(_tr, "BLOCK");
                // Counts add up over the rounds under fixed keys: "Block", "Layer", "Style",
                // "LTyp", "Appid" and "DimStyle".
                if (_re.ContainsKey("Block")) _re["Block"] += _pcnt;
                else _re.Add("Block", _pcnt);
                _pcnt = _db.dtPurgeTable(_tr, "LAYER");
                if (_re.ContainsKey("Layer")) _re["Layer"] += _pcnt;
                else _re.Add("Layer", _pcnt);
                _pcnt = _db.dtPurgeTable(_tr, "STYLE");
                if (_re.ContainsKey("Style")) _re["Style"] += _pcnt;
                else _re.Add("Style", _pcnt);
                _pcnt = _db.dtPurgeTable(_tr, "LTYP");
                if (_re.ContainsKey("LTyp")) _re["LTyp"] += _pcnt;
                else _re.Add("LTyp", _pcnt);
                _pcnt = _db.dtPurgeTable(_tr, "APPID");
                if (_re.ContainsKey("Appid")) _re["Appid"] += _pcnt;
                else _re.Add("Appid", _pcnt);
                _pcnt = _db.dtPurgeTable(_tr, "DIMSTYLE");
                if (_re.ContainsKey("DimStyle")) _re["DimStyle"] += _pcnt;
                else _re.Add("DimStyle", _pcnt);
            }
            return _re;
        }

        /// <summary>
        /// die Datenbank vollständig bereinigen
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_NotToPurgeAppIDNames">
        /// Namen der AppIDs, die nicht gelöscht werden sollen
        /// </param>
        internal static Dictionary<string, int> dtPurge(this Database _db, Transaction _tr, List<string> _NotToPurgeAppIDNames)
        {
            Dictionary<string, int> _re = new Dictionary<string, int>();
            // Same rounds and keys as the overload above; only registered applications are
            // filtered by name.
            for (int i = 0; i <= 2; i++)
            {
                int _pcnt = _db.dtPurgeTable(_tr, "BLOCK");
                if (_re.ContainsKey("Block")) _re["Block"] += _pcnt;
                else _re.Add("Block", _pcnt);
                _pcnt = _db.dtPurgeTable(_tr, "LAYER");
                if (_re.ContainsKey("Layer")) _re["Layer"] += _pcnt;
                else _re.Add("Layer", _pcnt);
                _pcnt = _db.dtPurgeTable(_tr, "STYLE");
                if (_re.ContainsKey("Style")) _re["Style"] += _pcnt;
                else _re.Add("Style", _pcnt);
                _pcnt = _db.dtPurgeTable(_tr, "LTYP");
                if (_re.ContainsKey("LTyp")) _re["LTyp"] += _pcnt;
                else _re.Add("LTyp", _pcnt);
                // Names in _NotToPurgeAppIDNames protect matching registered applications from
                // erasure.
                _pcnt = _db.dtPurgeTable(_tr, "APPID", _NotToPurgeAppIDNames);
                if (_re.ContainsKey("Appid")) _re["Appid"] += _pcnt;
                else _re.Add("Appid", _pcnt);
                _pcnt = _db.dtPurgeTable(_tr, "DIMSTYLE");
                if (_re.ContainsKey("DimStyle")) _re["DimStyle"] += _pcnt;
                else _re.Add("DimStyle", _pcnt);
            }
            return _re;
        }

        /// <summary>
        /// die Datenbanktabelle des Typs bereinigen
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_SymbolTableName">
        /// mögliche Werte:
        /// "LAYER", "BLOCK",  "STYLE", "LTYP", "APPID", "DIMSTYLE", "VIEWPORT", "VIEW", "UCS"
        /// </param>
        internal static int dtPurgeTable(this Database _db, Transaction _tr, string _SymbolTableName)
        {
            int _PurgedObjects = 0;
            ObjectId _SymboltableId = ObjectId.Null;
            // Table chosen ignoring case; an unknown name leaves ObjectId.Null and the GetObject
            // below throws.
            switch (_SymbolTableName.ToUpper())
            {
                case "LAYER":
                    _SymboltableId = _db.LayerTableId;
                    break;
                case "BLOCK":
                    _SymboltableId = _db.BlockTableId;
                    break;
                case "STYLE":
                    _SymboltableId = _db.TextStyleTableId;
                    break;
                case "LTYP":
                    _SymboltableId = _db.LinetypeTableId;
                    break;
                case "APPID":
                    _SymboltableId = _db.RegAppTableId;
                    break;
                case "DIMSTYLE":
                    _SymboltableId = _db.DimStyleTableId;
                    break;
                case "VIEWPORT":
                    _SymboltableId = _db.ViewportTableId;
                    break;
                case "VIEW":
                    _SymboltableId = _db.ViewTableId;
                    break;
                case "UCS":
                    _SymboltableId = _db.UcsTableId;
                    break;
            }
            using (SymbolTable _symTable = _tr.GetObject(_SymboltableId, OpenMode.ForRead) as SymbolTable)
            {
                // der erste Lauf, noch kein Löschen, nur ein Markieren der zu löschenden Objekte
                ObjectIdCollection _IdstoDelete = new ObjectIdCollection();
                foreach (ObjectId _symRecordId in _symTable)
                {
                    ObjectIdCollection _SingleObjectId = new ObjectIdCollection();
                    // Erased or invalid ids go to Purge as an empty collection, so they are never
                    // marked.
                    if (!_symRecordId.IsErased && !_symRecordId.IsEffectivelyErased && _symRecordId.IsValid)
                    {
                        _SingleObjectId.Add(_symRecordId);
                    }
                    try
                    {
                        // Each record is tested alone, so a failing Purge call only skips that
                        // record.
                        _db.Purge(_SingleObjectId);
                        // Purge left the id in the collection, so nothing references it.
                        if (_SingleObjectId.Count > 0)
                        {
                            _IdstoDelete.Add(_symRecordId);
                        }
                    }
                    catch { }
                }
                // jetzt wird gelöscht, eins nach dem anderen
                // sollte das Löschen nicht gelingen, wird das Objekt in den weiteren Läufen nicht mehr berücksichtigt
                while (_IdstoDelete.Count > 0) 
                {
                    ObjectIdCollection _KeineZeichnungsDbanhaengigen = new ObjectIdCollection();
                    foreach (ObjectId _IdToDelete in _IdstoDelete)
                    {
                        using (SymbolTableRecord _record = _tr.GetObject(_IdToDelete, OpenMode.ForWrite) as SymbolTableRecord)
                        {
                            try
                            {
                                // Erase can fail for records the database keeps; those ids are set
                                // aside.
                                _record.Erase(true);
                                _PurgedObjects++;
                            }
                            catch 
                            {
                                _KeineZeichnungsDbanhaengigen.Add(_IdToDelete);
                            }
                        }
                    }
                    // The next candidate set is rebuilt from the table without any id whose erase
                    // failed, so the loop cannot retry it forever.
                    _IdstoDelete = new ObjectIdCollection();
                    // jetzt nur mit den Objekten weitermachen, deren Löschen nicht fehlgeschlagen ist
                    foreach (ObjectId _symRecordId in _symTable)
                    {
                        if (!_KeineZeichnungsDbanhaengigen.Contains(_symRecordId))
                        {
                            ObjectIdCollection _weiter = new ObjectIdCollection();
                            _weiter.Add(_symRecordId);
                            try
                            {
                                _db.Purge(_weiter);
                                if (_weiter.Count > 0)
                                {
                                    _IdstoDelete.Add(_symRecordId);
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
            return _PurgedObjects;
        }

        /// <summary>
        /// die Datenbanktabelle des Typs bereinigen
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_SymbolTableName">
        /// mögliche Werte:
        /// "LAYER", "BLOCK",  "STYLE", "LTYP", "APPID", "DIMSTYLE", "VIEWPORT", "VIEW", "UCS"
        /// </param>
        /// <param name="_NotToPurgeAppIDNames">
        /// Namen der AppIDs, die nicht gelöscht werden sollen
        /// </param>
        internal static int dtPurgeTable(this Database _db, Transaction _tr, string _SymbolTableName, List<string> _NotToPurgeAppIDNames)
        {
            int _PurgedObjects = 0;
            ObjectId _SymboltableId = ObjectId.Null;
            switch (_SymbolTableName.ToUpper())
            {
                case "LAYER":
                    _SymboltableId = _db.LayerTableId;
                    break;
                case "BLOCK":
                    _SymboltableId = _db.BlockTableId;
                    break;
                case "STYLE":
                    _SymboltableId = _db.TextStyleTableId;
                    break;
                case "LTYP":
                    _SymboltableId = _db.LinetypeTableId;
                    break;
                case "APPID":
                    _SymboltableId = _db.RegAppTableId;
                    break;
                case "DIMSTYLE":
                    _SymboltableId = _db.DimStyleTableId;
                    break;
                case "VIEWPORT":
                    _SymboltableId = _db.ViewportTableId;
                    break;
                case "VIEW":
                    _SymboltableId = _db.ViewTableId;
                    break;
                case "UCS":
                    _SymboltableId = _db.UcsTableId;
                    break;
            }
            using (SymbolTable _symTable = _tr.GetObject(_SymboltableId, OpenMode.ForRead) as SymbolTable)
            {
                // _Counter counts candidates kept because of the exclusion list; the loop runs
                // while more candidates remain than were kept.
                int _Counter = 0;
                ObjectIdCollection _SymbolTableIds = new ObjectIdCollection();
                foreach (ObjectId _symRecordId in _symTable)
                {
                    _SymbolTableIds.Add(_symRecordId);
                }
                _db.Purge(_SymbolTableIds);
                // Example: exclusions ["ACAD"], candidates {ACAD_PSEXT, MYAPP}: MYAPP is erased
                // and _Counter is 1; the rebuilt set is {ACAD_PSEXT}, 1 - 1 = 0, and the loop
                // ends.
                while ((_SymbolTableIds.Count - _Counter) > 0)
                {
                    _Counter = 0;
                    foreach (ObjectId _symRecordId in _SymbolTableIds)
                    {
                        using (SymbolTableRecord _record = _tr.GetObject(_symRecordId, OpenMode.ForWrite) as SymbolTableRecord)
                        {
                            bool _NotToPurge = false;
                            foreach (string _NotToPurgeAppIDName in _NotToPurgeAppIDNames)
                            {
                                // Substring match ignoring case, so "ACAD" protects "ACAD_PSEXT"
                                // and every other name containing it. The list applies to whatever
                                // table is passed, and an empty string protects every record.
                                if (_record.Name.ToUpper().Contains(_NotToPurgeAppIDName.ToUpper()))
                                {
                                    _NotToPurge = true;
                                    break;
                                }
                            }
                            if (_NotToPurge)
                            {
                                _Counter++;
                            }
                            else
                            {
                                // Not wrapped in a try: an erase error passes to the caller.
                                _record.Erase(true);
                                _PurgedObjects++;
                            }
                        }
                    }
                    // Rebuilt from all records not yet erased, then filtered by Purge.
                    _SymbolTableIds = new ObjectIdCollection();
                    foreach (ObjectId _symRecordId in _symTable)
                    {
                        if (!_symRecordId.IsErased)
                        {
                            _SymbolTableIds.Add(_symRecordId);
                        }
                    }
                    _db.Purge(_SymbolTableIds);
                }
            }
            return _PurgedObjects;
        }

        /// <summary>
        /// ermittelt und löscht alle bereinigbaren Objekte der Datenbank
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_purgeableObjects"></param>
        internal static void dtPurgeGetToPurgeableItems(this Database _db, Transaction _tr, ref ObjectIdCollection _purgeableObjects)
        {
            // Three rounds over all nine tables, blocks first, so records freed by erasing others
            // are caught later. Each call erases what it finds and appends those ids to
            // _purgeableObjects, so the caller receives the ids of erased records.
            for (int r = 0; r <= 2; r++)
            {
                _db.dtPurgeTableGetToPurgeItems(_tr, "BLOCK", ref _purgeableObjects);
                _db.dtPurgeTableGetToPurgeItems(_tr, "LAYER", ref _purgeableObjects);
                _db.dtPurgeTableGetToPurgeItems(_tr, "STYLE", ref _purgeableObjects);
                _db.dtPurgeTableGetToPurgeItems(_tr, "LTYP", ref _purgeableObjects);
                _db.dtPurgeTableGetToPurgeItems(_tr, "APPID", ref _purgeableObjects);
                _db.dtPurgeTableGetToPurgeItems(_tr, "DIMSTYLE", ref _purgeableObjects);
                _db.dtPurgeTableGetToPurgeItems(_tr, "VIEWPORT", ref _purgeableObjects);
                _db.dtPurgeTableGetToPurgeItems(_tr, "VIEW", ref _purgeableObjects);
                _db.dtPurgeTableGetToPurgeItems(_tr, "UCS", ref _purgeableObjects);
            }
        }

        /// <summary>
        /// ermittelt und löscht alle bereinigbaren Einträge einer Tabelle
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_SymbolTableName"></param>
        /// <param name="_PurgeableObjects"></param>
        internal static void dtPurgeTableGetToPurgeItems(this Database _db, Transaction _tr, string _SymbolTableName, ref ObjectIdCollection _PurgeableObjects)
        {
            ObjectId _SymboltableId = ObjectId.Null;
            switch (_SymbolTableName.ToUpper())
            {
                case "LAYER":
                    _SymboltableId = _db.LayerTableId;
                    break;
                case "BLOCK":
                    _SymboltableId = _db.BlockTableId;
                    break;
                case "STYLE":
                    _SymboltableId = _db.TextStyleTableId;
                    break;
                case "LTYP":
                    _SymboltableId = _db.LinetypeTableId;
                    break;
                case "APPID":
                    _SymboltableId = _db.RegAppTableId;
                    break;
                case "DIMSTYLE":
                    _SymboltableId = _db.DimStyleTableId;
                    break;
                case "VIEWPORT":
                    _SymboltableId = _db.ViewportTableId;
                    break;
                case "VIEW":
                    _SymboltableId = _db.ViewTableId;
                    break;
                case "UCS":
                    _SymboltableId = _db.UcsTableId;
                    break;
            }
            using (SymbolTable _symTable = _tr.GetObject(_SymboltableId, OpenMode.ForRead) as SymbolTable)
            {
                ObjectIdCollection _ids = new ObjectIdCollection();
                foreach (ObjectId _symId in _symTable)
                {
                    _ids.Add(_symId);
                }
                // Purge keeps only unreferenced ids in _ids.
                _db.Purge(_ids);
                while (_ids.Count > 0)
                {
                    foreach (ObjectId _symId in _ids)
                    {
                        // Each id is recorded before its record is erased; _PurgeableObjects must
                        // not be null.
                        _PurgeableObjects.Add(_symId);
                        using (SymbolTableRecord _record = _tr.GetObject(_symId, OpenMode.ForWrite) as SymbolTableRecord)
                        {
                            // No try here: an erase error passes to the caller.
                            _record.Erase(true);
                        }
                    }
                    _ids = new ObjectIdCollection();
                    // Only records not yet erased are tested again.
                    foreach (ObjectId _symId in _symTable)
                    {
                        if (!_symId.IsErased)
                        {
                            _ids.Add(_symId);
                        }
                    }
                    _db.Purge(_ids);
                }
            }
        }
        #endregion

        #region allgemeine Features ab ca. 2009

        /// <summary>
        /// alle Xrefs werden im Binding-Modus abgelöst
        /// in einer Liste werden die Blockbezeichnungen der Xrefs wieder gegeben
        /// </summary>
        /// <param name="_db"></param>
        /// <returns></returns>
        internal static List<string> dtXRefsBind(this Database _db)
        {
            ObjectIdCollection _Xrefs = new ObjectIdCollection();
            List<string> _Xrefnamen = new List<string>();
            List<string> _LockedLayers = new List<string>();
            // Unlocking runs and is committed in its own transaction before any binding starts.
            using (Transaction _tr = _db.TransactionManager.StartTransaction())
            {
                // Only layers that were locked come back, so the same set can be relocked at the
                // end.
                _LockedLayers = _db.dtLayerUnlockAll(_tr);
                _tr.Commit();
            }
            using (Transaction _trRead = _db.TransactionManager.StartTransaction())
            {
                // Read-only transaction to collect the xref block records; it ends without Commit.
                _Xrefs = _db.dtGetXrefs(_trRead);
            }
            foreach (ObjectId _Xref in _Xrefs)
            {
                // One transaction per xref, so a failure on one does not undo the others.
                Transaction _tr = _db.TransactionManager.StartTransaction();
                using (_tr)
                {
                    bool _isxref = false;
                    using (BlockTableRecord _XrefBtr = _tr.GetObject(_Xref, OpenMode.ForWrite) as BlockTableRecord)
                    {
                        // The name is recorded first and removed again in the catch if binding
                        // fails.
                        _Xrefnamen.Add(_XrefBtr.Name);
                        // Overlays count as xrefs too; a block record that is neither keeps its
                        // name in the result without being bound.
                        _isxref = _XrefBtr.IsFromExternalReference || _XrefBtr.IsFromOverlayReference;
                    }
                    ObjectIdCollection _XrefIdcol = new ObjectIdCollection();
                    _XrefIdcol.Add(_Xref);
                    if (_isxref)
                    {
                        try
                        {
                            // Xref neu laden
                            _db.ReloadXrefs(_XrefIdcol);
                            // und binden
                            _db.BindXrefs(_XrefIdcol, false);
                        }
                        catch
                        {
                            // Nicht gebunden: der Name wird nicht zurückgegeben.
                            _Xrefnamen.RemoveAt(_Xrefnamen.Count - 1);
                        }
                    }
                    // Committed also after a failed bind, which only removed the name.
                    _tr.Commit();
                }
            }
            using (Transaction _trUnlock = _db.TransactionManager.StartTransaction())
            {
                // Relocks by name just the layers unlocked above.
                _db.dtLayerLock(_trUnlock, _LockedLayers);
                _trUnlock.Commit();
            }
            return _Xrefnamen;
        }

        /// <summary>
        /// entfernt alle XRefs
        /// </summary>
        /// <param name="_db"></param>
        internal static void dtXrefLösen(this Database _db)
        {
            // The host's xref graph, with true to include ghost nodes; its root node is this
            // drawing.
            XrefGraph xrefGraph = _db.GetHostDwgXrefGraph(true);
            ObjectIdCollection Xrefs = new ObjectIdCollection();
            // Only the root's direct children are collected, i.e. the xrefs attached to this
            // drawing.
            for (int i = 0; i < xrefGraph.RootNode.NumOut; i++)
            {
                XrefGraphNode xNode = xrefGraph.RootNode.Out(i) as XrefGraphNode;
                Xrefs.Add(xNode.BlockTableRecordId);
            }
            foreach (ObjectId _Objectid in Xrefs)
            {
                // Each collected xref is detached by its block record id.
                _db.DetachXref(_Objectid);
            }
            // ResolveXrefs(false, false) resolves again without the thread engine and for all
            // xrefs, not only new ones.
            _db.ResolveXrefs(false, false);
        }

        /// <summary>
        /// entfernt alle Bilder
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        internal static void dtImageLösen(this Database _db, Transaction _tr)
        {
            // Uses ACAD_IMAGE_DICT; a drawing without it is left unchanged.
            ObjectId _RasterDictionarieId = _db.dtGetDBDictionary(_tr, "ACAD_IMAGE_DICT");
            // Definition id mapped to its dictionary key, so the entry can be removed by name and
            // the object erased by id.
            Dictionary<ObjectId, string> _RasterDefinitionIds_2_Name = new Dictionary<ObjectId, string>();
            if (_RasterDictionarieId != ObjectId.Null)
            {
                using (DBDictionary _rasterDict = _tr.GetObject(_RasterDictionarieId, OpenMode.ForRead) as DBDictionary)
                {
                    foreach (DBDictionaryEntry _entry in _rasterDict)
                    {
                        _RasterDefinitionIds_2_Name.Add(_entry.Value, _entry.Key);
                    }
                }
                // Every RasterImage outside dimension graphics blocks is erased first, so no image
                // still points at a definition when the definitions go.
                foreach (ObjectId _entityOid in _db.dtGetAllObjectIds(_tr, new List<Type>() { typeof(RasterImage) }))
                {
                    using (RasterImage _rimg = _tr.GetObject(_entityOid, OpenMode.ForWrite) as RasterImage)
                    {
                        _rimg.Erase(true);
                    }
                }
                // Opened for write once for all removals.
                using (DBDictionary _rasterDict = _tr.GetObject(_RasterDictionarieId, OpenMode.ForWrite) as DBDictionary)
                {
                    foreach (string _n in _RasterDefinitionIds_2_Name.Values)
                    {
                        // Each entry is removed by key before the definitions are erased.
                        _rasterDict.Remove(_n);
                    }
                    foreach (ObjectId _oid in _RasterDefinitionIds_2_Name.Keys)
                    {
                        using (RasterImageDef _def = _tr.GetObject(_oid, OpenMode.ForWrite) as RasterImageDef)
                        {
                            // Erase() without an argument erases the definition.
                            _def.Erase();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// entfernt alle Dwfs
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        internal static void dtDwfLösen(this Database _db, Transaction _tr)
        {
            ObjectId _DictionarieId = ObjectId.Null;
            Dictionary<ObjectId, string> _DefinitionIds_2_Name = new Dictionary<ObjectId, string>();
            #region DwfDictionaryId ermitteln
            // The named objects dictionary is opened for write because the DWF underlay dictionary
            // is created if missing; after this block the id is never Null.
            using (DBDictionary _ownNamedObjectsDictionary = _tr.GetObject(_db.NamedObjectsDictionaryId, OpenMode.ForWrite) as DBDictionary)
            {
                // Key under which DwfDefinition objects are stored, taken from the API rather than
                // spelled out.
                string _underlayDictionaryKey = UnderlayDefinition.GetDictionaryKey(typeof(DwfDefinition));
                if (!_ownNamedObjectsDictionary.Contains(_underlayDictionaryKey))
                {
                    using (DBDictionary _underlaydict = new DBDictionary())
                    {
                        _ownNamedObjectsDictionary.SetAt(_underlayDictionaryKey, _underlaydict);
                        _tr.AddNewlyCreatedDBObject(_underlaydict, true);
                    }
                }
                _DictionarieId = _ownNamedObjectsDictionary.GetAt(_underlayDictionaryKey);
            }
            #endregion
            if (_DictionarieId != ObjectId.Null)
            {
                using (DBDictionary _underlaydict = _tr.GetObject(_DictionarieId, OpenMode.ForRead) as DBDictionary)
                {
                    foreach (DBDictionaryEntry _entry in _underlaydict)
                    {
                        // Each definition is opened only to be disposed by the using; the entry
                        // alone supplies id and key.
                        DwfDefinition _def = _tr.GetObject(_entry.Value, OpenMode.ForRead) as DwfDefinition;
                        using (_def)
                        {
                            _DefinitionIds_2_Name.Add(_entry.Value, _entry.Key);
                        }
                    }
                }
                // All DwfReference objects outside dimension graphics blocks are erased first.
                foreach (ObjectId _entityOid in _db.dtGetAllObjectIds(_tr, new List<Type>() { typeof(DwfReference) }))
                {
                    using (DBObject _ents = _tr.GetObject(_entityOid, OpenMode.ForWrite))
                    {
                        _ents.Erase(true);
                    }
                }
                using (DBDictionary _underlaydict = _tr.GetObject(_DictionarieId, OpenMode.ForWrite) as DBDictionary)
                {
                    // Entries removed by key, then each definition erased by id.
                    foreach (string _n in _DefinitionIds_2_Name.Values)
                    {
                        _underlaydict.Remove(_n);
                    }
                    foreach (ObjectId _oid in _DefinitionIds_2_Name.Keys)
                    {
                        using (DBObject _def = _tr.GetObject(_oid, OpenMode.ForWrite))
                        {
                            _def.Erase();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// entfernt alle Pdfs
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        internal static void dtPdfLösen(this Database _db, Transaction _tr)
        {
            ObjectId _DictionarieId = ObjectId.Null;
            Dictionary<ObjectId, string> _DefinitionIds_2_Name = new Dictionary<ObjectId, string>();
            #region PdfDictionaryId ermitteln
            // Same pattern as dtDwfLösen for PDF underlays: dictionary created if missing,
            // references erased, then entries and definitions.
            using (DBDictionary _ownNamedObjectsDictionary = _tr.GetObject(_db.NamedObjectsDictionaryId, OpenMode.ForWrite) as DBDictionary)
            {
                string _underlayDictionaryKey = UnderlayDefinition.GetDictionaryKey(typeof(PdfDefinition));
                if (!_ownNamedObjectsDictionary.Contains(_underlayDictionaryKey))
                {
                    using (DBDictionary _underlaydict = new DBDictionary())
                    {
                        _ownNamedObjectsDictionary.SetAt(_underlayDictionaryKey, _underlaydict);
                        _tr.AddNewlyCreatedDBObject(_underlaydict, true);
                    }
                }
                _DictionarieId = _ownNamedObjectsDictionary.GetAt(_underlayDictionaryKey);
            }
            #endregion

            if (_DictionarieId != ObjectId.Null)
            {
                using (DBDictionary _underlaydict = _tr.GetObject(_DictionarieId, OpenMode.ForRead) as DBDictionary)
                {
                    foreach (DBDictionaryEntry _entry in _underlaydict)
                    {
                        _DefinitionIds_2_Name.Add(_entry.Value, _entry.Key);
                    }
                }
                // Exact type PdfReference; block definitions are scanned too.
                foreach (ObjectId _entityOid in _db.dtGetAllObjectIds(_tr, new List<Type>() { typeof(PdfReference) }))
                {
                    using (DBObject _ents = _tr.GetObject(_entityOid, OpenMode.ForWrite))
                    {
                        _ents.Erase(true);
                    }
                }
                using (DBDictionary _underlaydict = _tr.GetObject(_DictionarieId, OpenMode.ForWrite) as DBDictionary)
                {
                    foreach (string _n in _DefinitionIds_2_Name.Values)
                    {
                        _underlaydict.Remove(_n);
                    }
                    // Definitions are erased after their entries are gone and no reference
                    // remains.
                    foreach (ObjectId _oid in _DefinitionIds_2_Name.Keys)
                    {
                        using (DBObject _def = _tr.GetObject(_oid, OpenMode.ForWrite))
                        {
                            _def.Erase();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// entfernt alle Dgns
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        internal static void dtDgnLösen(this Database _db, Transaction _tr)
        {
            ObjectId _DictionarieId = ObjectId.Null;
            Dictionary<ObjectId, string> _DefinitionIds_2_Name = new Dictionary<ObjectId, string>();
            #region DgnDictionaryId ermitteln
            // Same pattern again for DGN underlays.
            using (DBDictionary _ownNamedObjectsDictionary = _tr.GetObject(_db.NamedObjectsDictionaryId, OpenMode.ForWrite) as DBDictionary)
            {
                string _underlayDictionaryKey = UnderlayDefinition.GetDictionaryKey(typeof(DgnDefinition));
                if (!_ownNamedObjectsDictionary.Contains(_underlayDictionaryKey))
                {
                    using (DBDictionary _underlaydict = new DBDictionary())
                    {
                        _ownNamedObjectsDictionary.SetAt(_underlayDictionaryKey, _underlaydict);
                        _tr.AddNewlyCreatedDBObject(_underlaydict, true);
                    }
                }
                _DictionarieId = _ownNamedObjectsDictionary.GetAt(_underlayDictionaryKey);
            }
            #endregion

            if (_DictionarieId != ObjectId.Null)
            {
                using (DBDictionary _underlaydict = _tr.GetObject(_DictionarieId, OpenMode.ForRead) as DBDictionary)
                {
                    foreach (DBDictionaryEntry _entry in _underlaydict)
                    {
                        _DefinitionIds_2_Name.Add(_entry.Value, _entry.Key);
                    }
                }
                // Exact type DgnReference, outside dimension graphics blocks.
                foreach (ObjectId _entityOid in _db.dtGetAllObjectIds(_tr, new List<Type>() { typeof(DgnReference) }))
                {
                    using (DBObject _ents = _tr.GetObject(_entityOid, OpenMode.ForWrite))
                    {
                        _ents.Erase(true);
                    }
                }
                using (DBDictionary _underlaydict = _tr.GetObject(_DictionarieId, OpenMode.ForWrite) as DBDictionary)
                {
                    foreach (string _n in _DefinitionIds_2_Name.Values)
                    {
                        _underlaydict.Remove(_n);
                    }
                    foreach (ObjectId _oid in _DefinitionIds_2_Name.Keys)
                    {
                        // Erased last, once their entries and references are gone.
                        using (DBObject _def = _tr.GetObject(_oid, OpenMode.ForWrite))
                        {
                            _def.Erase();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// alle Referenzen werden entfernt
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        internal static void dtLöseAllRefs(this Database _db, Transaction _tr)
        {
            // Underlays first, then xrefs through dtXrefLösen, which works on the database
            // directly without _tr, and images last.
            _db.dtPdfLösen(_tr);
            _db.dtDwfLösen(_tr);
            _db.dtDgnLösen(_tr);
            _db.dtXrefLösen();
            _db.dtImageLösen(_tr);
        }

        /// <summary>
        /// gibt alle NamedDictionaries wieder
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <returns></returns>
        internal static List<ObjectId> dtGetDBDictionaries(this Database _db, Transaction _tr)
        {
            List<ObjectId> _re = new List<ObjectId>();
            // Every top-level entry of the named objects dictionary; values may be dictionaries or
            // other objects.
            using (DBDictionary _namedObjectsDict = _tr.GetObject(_db.NamedObjectsDictionaryId, OpenMode.ForWrite) as DBDictionary)
            {
                foreach (DBDictionaryEntry _entry in _namedObjectsDict)
                {
                    _re.Add(_entry.Value);
                }
            }
            return _re;
        }

        /// <summary>
        /// liefert innerhalb der Db die Objektid eines Objektes nach seiner DBDictionaries-Bezeichnung
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_Key"></param>
        /// <returns></returns>
        internal static ObjectId dtGetDBDictionary(this Database _db, Transaction _tr, string _Key)
        {
            ObjectId _re = ObjectId.Null;
            using (DBDictionary _namedObjectsDict = _tr.GetObject(_db.NamedObjectsDictionaryId, OpenMode.ForWrite) as DBDictionary)
            {
                foreach (DBDictionaryEntry _entry in _namedObjectsDict)
                {
                    // Case-insensitive key match. Example: "acad_image_dict" finds
                    // ACAD_IMAGE_DICT. ObjectId.Null when no key matches.
                    if (_entry.Key.ToUpper() == _Key.ToUpper())
                    {
                        _re = _entry.Value;
                    }
                }
            }
            return _re;
        }

        /// <summary>
        /// Setzt den Layout mit dem Namen "_LayoutName" als Aktuelles
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_LayoutName"></param>
        internal static void dtSetLayoutToCurrent(this Database _db, string _LayoutName)
        {
            using (Transaction _tr = _db.TransactionManager.StartTransaction())
            {
                // CTAB takes the layout tab name; it is set through the application and so applies
                // to the active document. The transaction holds no objects.
                Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable("CTAB", _LayoutName);
                _tr.Commit();
            }
        }

        /// <summary>
        /// Setzt den Layout mit der ID als Aktuelles
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_LayoutId"></param>
        /// <param name="_IdIsBlocktableRecordId"></param>
        internal static void dtSetLayoutToCurrent(this Database _db, ObjectId _LayoutId, bool _IdIsBlocktableRecordId)
        {
            using (Transaction _tr = _db.TransactionManager.StartTransaction())
            {
                ObjectId _Loid = _LayoutId;
                // With a block record id, its LayoutId leads to the Layout object; otherwise
                // _LayoutId must already be a Layout id.
                if (_IdIsBlocktableRecordId)
                {
                    using (BlockTableRecord _layoutBtr = _tr.GetObject(_LayoutId, OpenMode.ForRead) as BlockTableRecord)
                    {
                        _Loid = _layoutBtr.LayoutId;
                    }
                }
                string _laName = "";
                using (Layout _la = _tr.GetObject(_Loid, OpenMode.ForRead) as Layout)
                {
                    // Only the name is needed, since CTAB is set by name.
                    _laName = _la.LayoutName;
                }
                Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable("CTAB", _laName);
                _tr.Commit();
            }
        }

        /// <summary>
        /// setzt einen Zeichnungsparameter
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_PropertyName"></param>
        /// <param name="_PropertyValue"></param>
        /// <param name="_Overwrite"></param>
        internal static void dtSetDwgProperty(this Database _db, string _PropertyName, string _PropertyValue, bool _Overwrite)
        {
            using (Transaction _tr = _db.TransactionManager.StartTransaction())
            {
                // dtSetCostumProperties does the work; _Overwrite is passed through unchanged.
                DrawingProperties.dtSetCostumProperties(_db, _PropertyName, _PropertyValue, _Overwrite);
                _tr.Commit();
            }
        }

        /// <summary>
        /// setzt mehrere Zeichnungsparameter
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_Properties"></param>
        /// <param name="_Overwrite"></param>
        internal static void dtSetDwgProperties(this Database _db, List<KeyValuePair<string, string>> _Properties, bool _Overwrite)
        {
            using (Transaction _tr = _db.TransactionManager.StartTransaction())
            {
                // All properties are set inside one committed transaction, in list order.
                foreach (KeyValuePair<string, string> _property in _Properties)
                {
                    DrawingProperties.dtSetCostumProperties(_db, _property.Key, _property.Value, _Overwrite);
                }
                _tr.Commit();
            }
        }

        /// <summary>
        /// gibt alle Blöcke einer Zeichnung wieder,
        /// die über ein bestimmtes Attribut besitzen
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_Attribute"></param>
        /// <returns></returns>
        internal static List<string> dtGetBlocksWithAttribute(this Database _db, string _Attribute)
        {
            List<string> _Attr = new List<string>();
            _Attr.Add(_Attribute);
            return _db.dtGetBlocksWithAttribute(_Attr);
        }

        /// <summary>
        /// gibt alle Blöcke einer Zeichnung wieder,
        /// die über ein Muster des Parameternamens übereinstimmen
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_AttributePattern">
        /// "?" = 1 Zeichen beliebig, "*" = beliebig viele Zeichen in Folge beliebig
        /// </param>
        /// <returns></returns>
        internal static List<string> dtGetBlocksWithAttributeByPattern(this Database _db, string _AttributePattern)
        {
            List<string> _Attrs = new List<string>();
            using (Transaction _tr = _db.TransactionManager.StartTransaction())
            {
                // All block definitions, anonymous ones included, are searched.
                foreach (ObjectId _btrId in _db.dtGetBlockTableRecords(_tr, true))
                {
                    using (BlockTableRecord _btr = _tr.GetObject(_btrId, OpenMode.ForRead) as BlockTableRecord)
                    {
                        string _BlockName = _btr.Name;
                        bool _stop = false;
                        foreach (ObjectId _attrid in _btr)
                        {
                            using (Entity _ent = _tr.GetObject(_attrid, OpenMode.ForRead) as Entity)
                            {
                                // Exact type AttributeDefinition; tag and pattern are both
                                // upper-cased before dtWcMatch, so matching ignores case. Example:
                                // pattern "pos*" matches tag "POS1".
                                if ((_ent.GetType() == typeof(AttributeDefinition))
                                    && (_HelperExtensions.dtWcMatch(((AttributeDefinition)_ent).Tag.ToUpper(), _AttributePattern.ToUpper())))
                                {
                                    _Attrs.Add(_BlockName);
                                    _stop = true;
                                }
                            }
                            // One hit is enough; the scan of this block stops so its name is added
                            // once.
                            if (_stop)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return _Attrs;
        }

        /// <summary>
        /// gibt alle Blöcke einer Zeichnung wieder,
        /// die über alle angegebenen Attribute verfügen
        /// parameter die mit "*" enden werden als Prefix des gesuchten Attributnamens ergänzt
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_Attributes"></param>
        /// <returns></returns>
        internal static List<string> dtGetBlocksWithAttribute(this Database _db, List<string> _Attributes)
        {
            // One flag per requested name, keyed upper-cased; two entries that differ only in case
            // make Add throw.
            Dictionary<string, bool> _attrnames = new Dictionary<string, bool>();
            foreach (string _attr in _Attributes)
            {
                _attrnames.Add(_attr.ToUpper(), false);
            }
            List<string> _MatchingBlockNames = new List<string>();
            using (Transaction _tr = _db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId _btrId in _db.dtGetBlockTableRecords(_tr, true))
                {
                    using (BlockTableRecord _btr = _tr.GetObject(_btrId, OpenMode.ForRead) as BlockTableRecord)
                    {
                        string _BlockName = _btr.Name;
                        foreach (ObjectId _attrdefid in _btr)
                        {
                            using (Entity _ent = _tr.GetObject(_attrdefid, OpenMode.ForRead) as Entity)
                            {
                                if (_ent.GetType() == typeof(AttributeDefinition))
                                {
                                    // An exact tag hit sets its flag.
                                    if (_attrnames.ContainsKey(((AttributeDefinition)_ent).Tag.ToUpper()))
                                    {
                                        _attrnames[((AttributeDefinition)_ent).Tag.ToUpper()] = true;
                                    }
                                    else
                                    {
                                        // alle mit "*" endenden als Prefix einsetzen
                                        foreach (string _attr in _Attributes)
                                        {
                                            // The prefix is the entry without its last character;
                                            // it is used only for entries that end in "*".
                                            string _prefix = _attr.Substring(0, _attr.Length - 1);
                                            // Example: entry "POS*" has prefix "POS" and is met by
                                            // tag "POS12".
                                            if ((_attr.EndsWith("*"))
                                                && (((AttributeDefinition)_ent).Tag.ToUpper().StartsWith(_prefix.ToUpper())))
                                            {
                                                // A wildcard hit marks the wildcard entry itself
                                                // for this block only; the caller's list stays
                                                // unchanged.
                                                _attrnames[_attr.ToUpper()] = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Every requested entry must be met for the block to count.
                        bool _HasAll = true;
                        foreach (string _attr in _Attributes)
                        {
                            // A wildcard entry is met by a tag with its prefix that is not
                            // itself listed by exact name.
                            if (!(_attrnames[_attr.ToUpper()]))
                            {
                                _HasAll = false;
                            }
                            // Flags are reset here so the next block starts fresh.
                            _attrnames[_attr.ToUpper()] = false;
                        }
                        if (_HasAll)
                        {
                            _MatchingBlockNames.Add(_BlockName);
                        }
                    }
                }
                _tr.Commit();
            }
            return _MatchingBlockNames;
        }

        /// <summary>
        /// gibt alle Blöcke einer Zeichnung wieder,
        /// die nach der ersten Fundstelle eines Attributes wieder exakt übereinstimmen
        /// falls _MustHaveAll false ist wird der Block bei der ersten übereinstimmung gewertet
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_Attribute"></param>
        /// <param name="_MustHaveAll"></param>
        /// <returns></returns>
        internal static List<string> dtGetBlocksWithAttribute(this Database _db, string _Attribute, bool _MustHaveAll)
        {
            List<string> _Attr = new List<string>();
            _Attr.Add(_Attribute);
            return _db.dtGetBlocksWithAttribute(_Attr, _MustHaveAll);
        }

        /// <summary>
        /// gibt alle Blöcke einer Zeichnung wieder,
        /// die nach der ersten Fundstelle eines Attributes wieder exakt übereinstimmen
        /// falls _MustHaveAll false ist wird der Block bei der ersten übereinstimmung gewertet
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_Attributes"></param>
        /// <param name="_MustHaveAll"></param>
        /// <returns></returns>
        internal static List<string> dtGetBlocksWithAttribute(this Database _db, List<string> _Attributes, bool _MustHaveAll)
        {
            // With _MustHaveAll true the all-entries search above is used, with its "*" prefix
            // support.
            if (_MustHaveAll) return _db.dtGetBlocksWithAttribute(_Attributes);
            Dictionary<string, bool> _attrnames = new Dictionary<string, bool>();
            foreach (string _attr in _Attributes)
            {
                _attrnames.Add(_attr.ToUpper(), false);
            }
            List<string> _MatchingBlockNames = new List<string>();
            using (Transaction _tr = _db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId _btrId in _db.dtGetBlockTableRecords(_tr, true))
                {
                    using (BlockTableRecord _btr = _tr.GetObject(_btrId, OpenMode.ForRead) as BlockTableRecord)
                    {
                        string _BlockName = _btr.Name;
                        foreach (ObjectId _attrdefid in _btr)
                        {
                            using (Entity _ent = _tr.GetObject(_attrdefid, OpenMode.ForRead) as Entity)
                            {
                                // Only exact tags count in this branch; an entry ending in "*" is
                                // compared literally.
                                if ((_ent.GetType() == typeof(AttributeDefinition))
                                    && (_attrnames.ContainsKey(((AttributeDefinition)_ent).Tag.ToUpper())))
                                {
                                    _attrnames[((AttributeDefinition)_ent).Tag.ToUpper()] = true;
                                }
                            }
                        }
                        // Example: requested ["NR", "POS"]; a block with only tag NR is listed, a
                        // block with neither is not.
                        bool _HasOne = false;
                        foreach (string _attr in _Attributes)
                        {
                            if (_attrnames[_attr.ToUpper()])
                            {
                                _HasOne = true;
                            }
                            // Reset per block, as in the all-entries search.
                            _attrnames[_attr.ToUpper()] = false;
                        }
                        if (_HasOne)
                        {
                            _MatchingBlockNames.Add(_BlockName);
                        }
                    }
                }
                _tr.Commit();
            }
            return _MatchingBlockNames;
        }

        /// <summary>
        /// gibt die aktuelle Arbeitsoberfläche wieder
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_tr"></param>
        /// <param name="_om">ForRead oder ForWrite</param>
        /// <returns></returns>
        internal static BlockTableRecord dtGetCurrentSpace(this Database _db, Transaction _tr, OpenMode _om)
        {
            // No Null handling for CurrentSpaceId here, unlike the overload without an OpenMode.
            return _tr.GetObject(_db.CurrentSpaceId, _om) as BlockTableRecord;
        }

        /// <summary>
        /// prüft ob der Blockname in der Zeichnung bereits vorhanden ist
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_ed"></param>
        /// <param name="Blockname"></param>
        /// <param name="_showMessage"></param>
        /// <returns></returns>
        internal static bool dtBlockExist(this Database _db, Editor _ed, string Blockname, bool _showMessage)
        {
            string _message = "\nBlock \"" + Blockname + "\" ";
            bool _re = false;
            using (Transaction _tr = _db.TransactionManager.StartTransaction())
            {
                using (BlockTable _neubt = _tr.GetObject(_db.BlockTableId, OpenMode.ForRead) as BlockTable)
                {
                    try
                    {
                        // A missing name throws from the indexer and the empty catch leaves _re
                        // false.
                        ObjectId _btrId = _neubt[Blockname];
                        if (_btrId == ObjectId.Null)
                        {
                            _re = false;
                        }
                        else
                        {
                            _re = true;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            if (!_re)
            {
                // The message then reads, e.g., Block "Door"  NICHT gefunden.
                _message += " NICHT ";
            }
            _message += "gefunden.";
            // _ed is used only when _showMessage is true.
            if (_showMessage) _ed.WriteMessage(_message);
            return _re;
        }

        /// <summary>
        /// verschiebt alle Elemente der Zeichnung von einer Ebene auf eine andere
        /// </summary>
        /// <param name="_db">Datenbank, in der verschoben wird</param>
        /// <param name="_tr">Transaktionsmanager</param>
        /// <param name="_vonLayer">Ebene von der die Objekte verschoben werden</param>
        /// <param name="_nachLayer">Ebene auf die die Objekte verschoben werden</param>
        internal static void dtMergeLayer(this Database _db, Transaction _tr, String _vonLayer, String _nachLayer)
        {
            // The default set is every object dtGetAllObjectIds finds: entities of all blocks,
            // model space and layouts, with attributes, but not the contents of dimension graphics
            // blocks.
            _db.dtMergeLayer(_tr, _vonLayer, _nachLayer, _db.dtGetAllObjectIds(_tr));
        }

        /// <summary>
        /// verschiebt alle Elemente (bezogen auf übergebene ObjectIdCollection)
        /// von einer Ebene auf eine andere
        /// </summary>
        /// <param name="_db">Datenbank, in der verschoben wird</param>
        /// <param name="_tr">Transaktionsmanager</param>
        /// <param name="_vonLayer">Ebene von der die Objekte verschoben werden</param>
        /// <param name="_nachLayer">Ebene auf die die Objekte verschoben werden</param>
        /// <param name="_EntityIdsForChangeLayer"></param>
        internal static void dtMergeLayer(this Database _db, Transaction _tr, String _vonLayer, String _nachLayer, ObjectIdCollection _EntityIdsForChangeLayer)
        {
            // The source layer is opened for write through dtGetLayerTableRecord and must exist;
            // the move itself is done by dtLayerMergeTo on that record.
            using (LayerTableRecord _lay = _db.dtGetLayerTableRecord(_tr, _vonLayer))
            {
                _lay.dtLayerMergeTo(_tr, _nachLayer, _EntityIdsForChangeLayer);
            }
        }

        /// <summary>
        /// verschiebt alle Elemente der Zeichnung von einer Ebene auf eine andere
        /// </summary>
        /// <param name="_db">Datenbank, in der verschoben wird</param>
        /// <param name="_tr">Transaktionsmanager</param>
        /// <param name="_vonLayerId">Ebene von der die Objekte verschoben werden</param>
        /// <param name="_nachLayerId">Ebene auf die die Objekte verschoben werden</param>
        internal static void dtMergeLayer(this Database _db, Transaction _tr, ObjectId _vonLayerId, ObjectId _nachLayerId)
        {
            // Id form of the merge, with the same default object set.
            _db.dtMergeLayer(_tr, _vonLayerId, _nachLayerId, _db.dtGetAllObjectIds(_tr));
        }

        /// <summary>
        /// verschiebt alle Elemente (bezogen auf übergebene ObjectIdCollection)
        /// von einer Ebene auf eine andere
        /// </summary>
        /// <param name="_db">Datenbank, in der verschoben wird</param>
        /// <param name="_tr">Transaktionsmanager</param>
        /// <param name="_vonLayerId">Ebene von der die Objekte verschoben werden</param>
        /// <param name="_nachLayerId">Ebene auf die die Objekte verschoben werden</param>
        /// <param name="_EntityIdsForChangeLayer"></param>
        internal static void dtMergeLayer(this Database _db, Transaction _tr, ObjectId _vonLayerId, ObjectId _nachLayerId, ObjectIdCollection _EntityIdsForChangeLayer)
        {
            // Opened read-only here; dtLayerMergeTo receives the record, the target id and the
            // objects to move.
            using (LayerTableRecord _lay = _tr.GetObject(_vonLayerId, OpenMode.ForRead) as LayerTableRecord)
            {
                _lay.dtLayerMergeTo(_tr, _nachLayerId, _EntityIdsForChangeLayer);
            }
        }

        #endregion

    }
}
