using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.GraphicsSystem;
using csExtensions;

namespace AcObjectExtensions
{
	/// <summary>
	/// Description of LayoutClass.
	/// </summary>
	internal static class _Layout
	{
		/// <summary>
		/// Returns all Layouts (dictionary &lt;key.LayoutName&gt;). 
		/// </summary>
		/// <param name="_db">Database</param>
		/// <param name="_tr">Transaction</param>
		/// <param name="_ObjectIdsOnly">if <c>true</c> only qObjectIds are returned</param>
		/// <returns>List&lt;ObjectId&gt; Liste mit ObjectIds</returns>
		internal static System.Collections.Generic.List<ObjectId> dtGetLayouts(this Database _db, Transaction _tr, bool _ObjectIdsOnly)
		{
			// Only the ids are kept, so the order is that of the layout dictionary and the layout
			// names are dropped.
			System.Collections.Generic.List<ObjectId> qRet = new System.Collections.Generic.List<ObjectId>();
			foreach (System.Collections.Generic.KeyValuePair<string, ObjectId> qKV in dtGetLayouts(_db, _tr)) {
				qRet.Add(qKV.Value);
			}
			return qRet;
		}
		
		/// <summary>
		/// Returns all Layouts (dictionary &lt;Layout.LayoutName&gt;). 
		/// </summary>
		/// <param name="_db">Database</param>
		/// <param name="_tr">Transaction</param>
		/// <returns>Dictionary&lt;String, ObjectId&gt; </returns>
		internal static System.Collections.Generic.Dictionary<string, ObjectId> dtGetLayouts(this Database _db, Transaction _tr)
		{
			System.Collections.Generic.Dictionary<string, ObjectId> qRet = new System.Collections.Generic.Dictionary<string, ObjectId>();
			ObjectId qLayId = _db.LayoutDictionaryId;
			using (DBDictionary qLays = (DBDictionary)_tr.GetObject(qLayId, OpenMode.ForRead, false)) {
				ObjectId qID;
				Layout qLayout;
				foreach (DBDictionaryEntry qE in qLays) {
					// The model space layout is skipped in any casing, so only paper space layouts
					// are returned.
					if (qE.Key.ToString().ToUpper() != "MODEL") {
						qID = qE.Value;
						if (!qID.IsErased) {
							// Opened directly instead of through the transaction, so it must be
							// disposed here; the finally does that even when Add throws.
							qLayout = (Layout)qID.Open(OpenMode.ForRead);
							try {
								// Add throws if two entries share a layout name.
								qRet.Add(qLayout.LayoutName, qID);
							} finally {
								if (qLayout != null) {
									qLayout.Dispose();
								}
							}
						}
					}
				}
			}
			return qRet;
		}
		
		
		/// <summary>
		/// copies the layout and set the name
		/// </summary>
		/// <param name="_cLayout"></param>
		/// <param name="_tr"></param>
		/// <param name="_NewName"></param>
		internal static void dtLayoutCopy(this Layout _cLayout, Transaction _tr, string _NewName)
		{
			ObjectIdCollection qobCol = new ObjectIdCollection();
			qobCol.Add(_cLayout.ObjectId);
			//Wblock in die Zwischendatenbank
			Database qTempDB = new Database(true, true);
			IdMapping imap = new IdMapping();
			imap.DestinationDatabase = qTempDB;
			try {
				// The layout goes first into a side database so it can be renamed there without
				// clashing with the source name. Replace puts the clone in place of a default
				// layout of the same name (e.g. "Layout1"). Clone errors are swallowed, and then
				// the lookup below fails with a missing key.
				qTempDB.WblockCloneObjects(qobCol, qTempDB.LayoutDictionaryId, imap, DuplicateRecordCloning.Replace, false);
			} catch {
			}
			//jetzt das neue umbenennen
			qobCol = new ObjectIdCollection();
			using (Transaction qtr = qTempDB.TransactionManager.StartTransaction()) {
				Dictionary<string, ObjectId> qDictTemp = qTempDB.dtGetLayouts(qtr);
				// The clone keeps its old name in the side database, so it is found by the source
				// layout name.
				qobCol.Add(qDictTemp[_cLayout.LayoutName]);
				using (Layout qlayNew = (Layout)(qtr.GetObject(qDictTemp[_cLayout.LayoutName], OpenMode.ForWrite))) {
					qlayNew.LayoutName = _NewName;
				}
				qtr.Commit();
			}
			//Zurück in die Source Datenbank
			imap = new IdMapping();
			imap.DestinationDatabase = _cLayout.Database;
			try {
				// With Ignore, a layout whose new name already exists in the source is not copied,
				// and the call still returns normally.
				_cLayout.Database.WblockCloneObjects(qobCol, _cLayout.Database.LayoutDictionaryId, imap, DuplicateRecordCloning.Ignore, false);
			} catch {
			}
			// Disposed only on the normal path; an exception from the rename leaves the side
			// database undisposed.
			qTempDB.Dispose();
		}
		
		
		/// <summary>
		/// ersetzt ein Layout bezüglich der Größe durch ein anderes Layout
		/// </summary>
		/// <param name="_layout"></param>
		/// <param name="_StandardPC3"></param>
		internal static bool dtReplacePC3(this Layout _layout, string _StandardPC3)
		{
			//Liste der verfügbaren Drucker
			System.Collections.Generic.Dictionary<string,
			    System.Collections.Generic.Dictionary<string, Point2d>> qLocalDevices =
			    new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, Point2d>>();
			//Get the layout name
			string layout_name = _layout.LayoutName;
			//Get the PC3 file
			string device_name = _layout.PlotConfigurationName;

			//Get the plot area size in mm
			Extents3d qlayoutExtent = new Extents3d();
			// The limits are turned into 3D extents only to get the width and height; if that
			// conversion throws, the method returns false and nothing changes.
			Extents2d qlayoutExtd = _layout.Limits;
			try {
				qlayoutExtent = new Extents3d(qlayoutExtd.MinPoint.dtToPoint3d(), qlayoutExtd.MaxPoint.dtToPoint3d());
			} catch {
				return false;
			}
			double layout_width = qlayoutExtent.MaxPoint.X - qlayoutExtent.MinPoint.X;
			double layout_height = qlayoutExtent.MaxPoint.Y - qlayoutExtent.MinPoint.Y;
			string device = _StandardPC3;
			PlotSettingsValidator psv = PlotSettingsValidator.Current;
			System.Collections.Specialized.StringCollection devices = psv.GetPlotDeviceList();

			//Set the correct PC3 file if exists in Plotter-Manager
			if (devices.Contains(device)) {
				// Target size is the printable area of the current paper, measured before the
				// device changes.
				Point2d newPaperSize = GetPrintAreaSize(_layout.PlotPaperSize, _layout.PlotPaperMargins);
				double newPaperX = newPaperSize.X;
				double newPaperY = newPaperSize.Y;
				// Make the Layout writeable
				PlotSettings ps = _layout;
				// Switching the device and media needs the layout open for write.
				_layout.UpgradeOpen();
				psv.SetPlotConfigurationName(ps, device, null);
				// Check which media names are supported
				System.Collections.Specialized.StringCollection sc = psv.GetCanonicalMediaNameList(ps);
				// The start distance is from the new device's default paper, so a media is chosen
				// only if it is closer than that default.
				double minDistance = ps.PlotPaperSize.GetDistanceTo(newPaperSize);
				//Newpaper ermitteln
				string mediaName = ps.CanonicalMediaName;
				//Letzte Suche aus Dictionary verwenden
				if (qLocalDevices.ContainsKey(device)) {
					System.Collections.Generic.Dictionary<string, Point2d> qMediaNames = qLocalDevices[device];
					foreach (string medName in qMediaNames.Keys) {
						Point2d qMedia = qMediaNames[medName];
						if (qMedia.GetDistanceTo(newPaperSize) < minDistance) {
							// A media counts only if both sides are within 50 of the target, in
							// either orientation. For example, a 420 x 297 target accepts 297 x
							// 420.
							if ((qMedia.X.dtEqual(newPaperSize.X, 50) &&
							     qMedia.Y.dtEqual(newPaperSize.Y, 50)) || qMedia.Y.dtEqual(newPaperSize.X, 50) && qMedia.X.dtEqual(newPaperSize.Y, 50)) {
								minDistance = qMedia.GetDistanceTo(newPaperSize);
								mediaName = medName;
							}
						}
					}
				} else {
					// The cache is local to this call and always empty here, so every media name
					// of the device is set in turn to read its printable size.
					System.Collections.Generic.Dictionary<string, Point2d> qNewCanonicalMediaNames = new System.Collections.Generic.Dictionary<string, Point2d>();
					foreach (string medName in sc) {
						psv.SetCanonicalMediaName(ps, medName);
						if (!qNewCanonicalMediaNames.ContainsKey(medName)) {
							Point2d qMedia = GetPrintAreaSize(ps.PlotPaperSize, ps.PlotPaperMargins);
							qNewCanonicalMediaNames.Add(medName, qMedia);
							if (qMedia.GetDistanceTo(newPaperSize) < minDistance) {
								if ((qMedia.X.dtEqual(newPaperSize.X, 50) &&
								     qMedia.Y.dtEqual(newPaperSize.Y, 50)) || qMedia.Y.dtEqual(newPaperSize.X, 50) && qMedia.X.dtEqual(newPaperSize.Y, 50)) {
									minDistance = qMedia.GetDistanceTo(newPaperSize);
									mediaName = medName;
								}
							}
						}
					}
					qLocalDevices.Add(device, qNewCanonicalMediaNames);
				}
				// If no media was closer, this restores the default media name read after the
				// device switch.
				psv.SetCanonicalMediaName(ps, mediaName);
				psv.RefreshLists(ps);
			}
			// Also returns true when the device is not in the plotter list and nothing was
			// changed.
			return true;
		}
		
		/// <summary>
		/// Margins are subtracted from the paper size on each axis. For example, paper 420 x 297
		/// with margins (5,5) and (5,5) gives 410 x 287.
		/// </summary>
		private static Point2d GetPrintAreaSize(Point2d _pSize, Extents2d _pMargins)
		{
			Point2d minPoint = _pMargins.MinPoint;
			Point2d maxPoint = _pMargins.MaxPoint;
			double marginX = minPoint.X + maxPoint.X;
			double marginY = minPoint.Y + maxPoint.Y;
			return new Point2d(_pSize.X - marginX, _pSize.Y - marginY);
		}
		
		/// <summary>
		/// friert den angegebenen Layer in allen Viewports im Layout ein
		/// </summary>
		/// <param name="_layout"></param>
		/// <param name="_tr"></param>
		/// <param name="_LayerToFreezeId"></param>
		internal static void dtFreezeLayerInAllViewPorts(this Layout _layout, Transaction _tr, ObjectId _LayerToFreezeId)
		{
			//Alle Viewports holen
			ObjectIdCollection qViewPorts = _layout.GetViewports();
			//Den Layer in jedem Viewport einfrieren
			foreach (ObjectId qVPid in qViewPorts) {
				// Each viewport is opened for write through the transaction; the finally disposes
				// it after each change.
				Viewport qVP = (Viewport)_tr.GetObject(qVPid, OpenMode.ForWrite);
				try {
					ObjectIdCollection qFrozenLayCol = qVP.GetFrozenLayers();
					// The layer is added to the existing frozen list, so layers frozen before stay
					// frozen. A layer already in the list is added a second time.
					qFrozenLayCol.Add(_LayerToFreezeId);
					qVP.FreezeLayersInViewport(qFrozenLayCol.GetEnumerator());
				} finally {
					if (qVP != null) {
						qVP.Dispose();
					}
				}
			}
		}



		/// <summary>
		/// Fügt ein Layout dem Dictionary zu 
		/// </summary>
		/// <param name="_db"></param>
		/// <param name="_tr"></param>
		/// <param name="_LayoutName"></param>
		/// <returns>ObjectId des Layouts</returns>
		internal static ObjectId dtAddLayout(this Database _db, Transaction _tr, string _LayoutName)
		{
			ObjectId qRet = ObjectId.Null;
			Dictionary<string, ObjectId> qLayouts = dtGetLayouts(_db, _tr);
			// Keys are upper-cased so the name lookup ignores case.
			qLayouts = _HelperExtensions.dtKeyToUpper(qLayouts);
			if (qLayouts.ContainsKey(_LayoutName.ToUpper())) {
				// An existing layout is returned as it is and no new layout is created.
				return qLayouts[_LayoutName.ToUpper()];
			}
			using (BlockTableRecord qBtR = new BlockTableRecord()) {
				// The new paper space block record is added with this name.
				qBtR.Name = "*Paper_Space";
				using (BlockTable qB = (BlockTable)_tr.GetObject(_db.BlockTableId, OpenMode.ForWrite)) {
					qB.Add(qBtR);
					_tr.AddNewlyCreatedDBObject(qBtR, true);
					ObjectId qBtRId = qBtR.ObjectId;
					using (Layout qNewLayout = new Layout()) {
						qNewLayout.LayoutName = _LayoutName;
						// The layout must be linked to its block record before it is registered
						// with the transaction.
						qNewLayout.AddToLayoutDictionary(_db, qBtRId);
						_tr.AddNewlyCreatedDBObject(qNewLayout, true);
						qRet = qNewLayout.ObjectId;
					}
				}
			}
			return qRet;
		}

		internal static ObjectId dtGetLayout(this Database _db, Transaction _tr, string _LayoutName)
		{
			// ObjectId.Null means no layout with this name exists, in any casing.
			ObjectId qRet = ObjectId.Null;
			Dictionary<string, ObjectId> qLayouts = dtGetLayouts(_db, _tr);
			qLayouts = _HelperExtensions.dtKeyToUpper(qLayouts);
			if (qLayouts.ContainsKey(_LayoutName.ToUpper())) {
				return qLayouts[_LayoutName.ToUpper()];
			}
			return qRet;
		}
		
		/// <summary>
		/// gibt zurück ob das Layout existiert
		/// </summary>
		/// <param name="_db"></param>
		/// <param name="_tr"></param>
		/// <param name="_LayoutName"></param>
		/// <returns></returns>
		internal static bool dtExist(this Database _db, Transaction _tr, string _LayoutName)
		{
			ObjectId qRet = ObjectId.Null;
			Dictionary<string, ObjectId> qLayouts = dtGetLayouts(_db, _tr);
			qLayouts = _HelperExtensions.dtKeyToUpper(qLayouts);
			return qLayouts.ContainsKey(_LayoutName.ToUpper());
		}


		/// <summary>
		/// Erstellt die Koordinaten der Boundary (in Modelspace)
		/// </summary>
		/// <param name="_vp"></param>
		/// <returns></returns>
		internal static Point3dCollection dtDumpViewPortToModelspace(this Viewport _vp)
		{
			//Height and width of the viewport
			Point3d qDisplayCenter = _vp.ViewCenter.dtToPoint3d();
			double viewportHeight = _vp.ViewHeight;
			// ViewHeight is in model units; the width is scaled by the viewport's paper aspect
			// ratio. For example, ViewHeight 100 with a paper size of 200 x 100 gives a width of
			// 200.
			double viewportWidth = viewportHeight / _vp.Height * _vp.Width;
			double halfX = viewportWidth / 2;
			double halfY = viewportHeight / 2;
			// The corners run counterclockwise from the lower left, around ViewCenter. Twist and
			// the view's target are not applied.
			Point3dCollection qPts = new Point3dCollection();
			//0,0
			qPts.Add(qDisplayCenter.Add(new Vector3d(-1 * halfX, -1 * halfY, 0)));
			//1,0
			qPts.Add(qDisplayCenter.Add(new Vector3d(+1 * halfX, -1 * halfY, 0)));
			//1,1
			qPts.Add(qDisplayCenter.Add(new Vector3d(+1 * halfX, +1 * halfY, 0)));
			//0,1
			qPts.Add(qDisplayCenter.Add(new Vector3d(-1 * halfX, +1 * halfY, 0)));
			return qPts;
		}
		
		/// <summary>
		/// Zuweisung eines neuen Standardstiftes
		/// </summary>
		/// <param name="_layout"></param>
		/// <param name="_psName"></param>
		internal static void dtAssignPlotStyleSheet(this Layout _layout, string _psName)
		{
			List<string> qPlotStyleSheets = Helper.GetPlotStyleSheets();
			List<string> qPlotStyleSheetsUpper = qPlotStyleSheets.dtToUpper();
			// The match ignores case, but the style sheet is set with its name spelled as in the
			// list.
			if (qPlotStyleSheetsUpper.Contains(_psName.ToUpper())) {
				foreach (string _cs in qPlotStyleSheets) {
					if (_cs.ToUpper() == _psName.ToUpper()) {
						var psv = Autodesk.AutoCAD.DatabaseServices.PlotSettingsValidator.Current;
						psv.RefreshLists(_layout);
						psv.SetCurrentStyleSheet(_layout, _cs);
					}
				}
			}
		}

		/// <summary>
		/// These characters are treated here as invalid in layout names.
		/// </summary>
		internal static System.Collections.Generic.List<string> _InvalidLayoutNameCharActers =
		    new System.Collections.Generic.List<string> { "<", ">", @"\", "\"", ":", ";", "?", "*", "|", ",", "=", "'" };
	}
}
