/*
 * Manages one modeless progress window kept in the shared static _StatusDialog. Each _myInit
 * overload refreshes the database, document and editor references, closes and disposes any window
 * still alive, and builds a new one. That window takes either explicit titles or the displayed
 * application name and a list of entries. SD_Initialize then shows it modeless, SD_AddItem appends
 * to it or opens a fresh one, SD_PerformStep advances it, and SD_Close either disposes it or marks
 * it finished. When the window is missing or cannot be created, the SD_ methods return false.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Colors;
using FlurBoundary.ToolMain;
using acMain;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace AcObjectExtensions
{
    internal class StatusDialogByLisp : acMain.acMain
    {
        #region Progress-Dialog

        /// <summary>
        /// Every overload replaces the shared dialog; a dialog that is still open is closed first.
        /// </summary>
        internal static void _myInit(string _DialogTitle, string _Title, string _tabTitle)
        {
            _db = HostApplicationServices.WorkingDatabase;
            _doc = Application.DocumentManager.MdiActiveDocument;
            _ed = _doc.Editor;
            // Without closing first, the old window would stay open with no reference to it once
            // the static field is overwritten.
            SD_Close(true);
            _StatusDialog = new StatusDialog.StatusWindow(_DialogTitle, _Title, _tabTitle);
        }
        internal static void _myInit(List<string> _StatusEntries)
        {
            _db = HostApplicationServices.WorkingDatabase;
            _doc = Application.DocumentManager.MdiActiveDocument;
            _ed = _doc.Editor;
            SD_Close(true);
            _StatusDialog = new StatusDialog.StatusWindow(_ApplicationNameDisplayed);
            foreach (string _se in _StatusEntries)
            {
                _StatusDialog.AddItem(_se);
            }
        }
        /// <summary>
        /// Each key becomes an entry text, and its value is passed unchanged as the second AddItem
        /// argument.
        /// </summary>
        internal static void _myInit(Dictionary<string,int> _StatusEntries)
        {
            _db = HostApplicationServices.WorkingDatabase;
            _doc = Application.DocumentManager.MdiActiveDocument;
            _ed = _doc.Editor;
            SD_Close(true);
            _StatusDialog = new StatusDialog.StatusWindow(_ApplicationNameDisplayed);
            foreach (KeyValuePair<string, int> _se in _StatusEntries)
            {
                _StatusDialog.AddItem(_se.Key,_se.Value);
            }
        }
        internal static bool SD_Initialize(string _DialogTitle, string _Title, string _tabTitle)
        {
            try
            {
                _myInit(_DialogTitle,_Title,_tabTitle);
                // ShowModelessDialog returns immediately, so the calling command keeps running
                // while the window shows progress; any exception during set-up or display makes
                // the method return false.
                Application.ShowModelessDialog(_StatusDialog);

            }
            catch
            {
                return false;
            }
            return true;
        }
        internal static bool SD_Initialize(List<string> _Items)
        {
            try
            {
                _myInit(_Items);
                Application.ShowModelessDialog(_StatusDialog);

            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Stops at the first failure, keeping the items already added; with three items where the
        /// second fails, the first is shown, the third is not, and the result is false.
        /// </summary>
        internal static bool SD_AddItem(List<string> _Items)
        {
            foreach (string _s in _Items)
            {
                if (!SD_AddItem(_s)) return false;
            }
            return true;
        }
        internal static bool SD_AddItem(string _Item)
        {
            // A disposed window, for example after SD_Close(true), cannot be reused, so the else
            // branch builds a new one.
            if (_StatusDialog != null && !_StatusDialog.IsDisposed)
            {
                _StatusDialog.AddItem(_Item);
                return true;
            }
            else
            {
                try
                {
                    // The fallback replaces the whole dialog with one whose only entry is this
                    // item.
                    _myInit(new List<string>() { _Item });
                    Application.ShowModelessDialog(_StatusDialog);

                }
                catch
                {
                    return false;
                }
            }
            return true;
        }
        internal static bool SD_PerformStep(bool _EndWithError)
        {
            // Returns false and does nothing when no live window exists.
            if (_StatusDialog != null && !_StatusDialog.IsDisposed)
            {
                _StatusDialog.PerformStep(_EndWithError);
            }
            else return false;
            return true;
        }
        internal static bool SD_Close(bool _Closing)
        {
            if (_StatusDialog != null && !_StatusDialog.IsDisposed)
            {
                // True closes and disposes the window, so the next SD_ call builds a new one;
                // false calls Finish and leaves the window alive, so later SD_AddItem calls still
                // reach it.
                if (_Closing)
                {
                    _StatusDialog.Close();
                    _StatusDialog.Dispose();
                }
                else
                {
                    _StatusDialog.Finish();
                }
            }
            else return false;
            return true;
        }
        #endregion
    }
}
