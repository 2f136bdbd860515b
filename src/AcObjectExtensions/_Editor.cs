/*
 * Extension methods on the AutoCAD Editor that wrap user interaction: picking entities and nested
 * entities with class filters and German reject messages, command-line keyword, yes/no and number
 * prompts, reading a drawing file into a side database, zooming the view to a window, and modal
 * WinForms dialogs for menus, strings, numbers, previews, combo lists and property lists.
 * Overloads with the same name mostly chain into the most detailed one and fill in defaults. Each
 * dialog is shown through Application.ShowModalDialog, and its result is read only when it returns
 * DialogResult.OK. Otherwise the method returns null, NaN or the value the caller passed in. The
 * methods share no state beyond the Editor they are called on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;

using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;

using frmsExtensions;
using csExtensions;
using System.Reflection;
using frmsExtensions.PopupMenu;

namespace AcObjectExtensions
{
    /// <summary>
    /// AutoCAD - Editor Extensions
    /// </summary>
    internal static class _Editor
    {

        /// <summary>
        /// Win32 import that brings the window with the given handle to the foreground. It returns
        /// the Win32 success flag.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);

        #region Entity Selection

        /// <summary>
        /// Forces the user to select a BlockReference
        /// </summary>
        /// <param name="_ed"></param>
        /// <param name="_Message"></param>
        /// <returns></returns>
        internal static PromptEntityResult dtSelectInsert(this Editor _ed, string _Message)
        {
            // The message is shown as given, so callers add their own leading newline.
            PromptEntityOptions peo = new PromptEntityOptions(_Message);
            // The AutoCAD API needs the reject message set before AddAllowedClass is called.
            peo.SetRejectMessage("\nKeine Blockreferenz gewählt. Erneut versuchen!");
            // Exact match is on, so only BlockReference itself passes. On any other pick the
            // reject message is shown and GetEntity prompts again.
            peo.AddAllowedClass(typeof(BlockReference), true);
            return _ed.GetEntity(peo);
        }

        /// <summary>
        /// Enforces the user to select an entity (curve/area/entity)
        /// </summary>
        /// <param name="_ed"></param>
        /// <param name="_Message"></param>
        /// <returns></returns>
        internal static PromptEntityResult dtEntsel(this Editor _ed, string _Message)
        {
            // No class filter is set, so any entity is accepted. Callers check Status for OK,
            // Cancel and the other outcomes.
            PromptEntityOptions peo = new PromptEntityOptions(_Message);
            return _ed.GetEntity(peo);
        }

        internal static PromptEntityResult dtEntsel(this Editor _ed, string _Message, Type _AllowedClass)
        {
            PromptEntityOptions peo = new PromptEntityOptions(_Message);
            peo.SetRejectMessage("\nKeine " + _AllowedClass.Name + " gewählt. Erneut versuchen!");
            // Derived classes are matched only when the class is Curve, so passing typeof(Curve)
            // also accepts a Line, Arc or Polyline. Any other type must match exactly.
            peo.AddAllowedClass(_AllowedClass, _AllowedClass != typeof(Curve));
            return _ed.GetEntity(peo);
        }

        internal static PromptEntityResult dtEntsel(this Editor _ed, string _Message, Type _AllowedClass, List<string>_KeyWords)
        {
            PromptEntityOptions peo = new PromptEntityOptions(_Message);
            // If the user types one of these keywords, GetEntity returns with Status Keyword and
            // the word in StringResult instead of an entity.
            foreach (string keyword in _KeyWords)
            {
                peo.Keywords.Add(keyword);
            }
            peo.SetRejectMessage("\nKeine " + _AllowedClass.Name + " gewählt. Erneut versuchen!");
            peo.AddAllowedClass(_AllowedClass, _AllowedClass != typeof(Curve));
            return _ed.GetEntity(peo);
        }

        internal static PromptEntityResult dtEntsel(this Editor _ed, string _Message, List<Type> _AllowedClasses)
        {
            string _strAllowedClassName = "";
            foreach (Type _AllowedClass in _AllowedClasses)
            {
                // Joins the class names with ", ", for example [Line, Circle] gives "Line,
                // Circle". The first name gets no separator because the string is still empty at
                // that point.
                _strAllowedClassName += _strAllowedClassName == "" ? _AllowedClass.Name : ", " + _AllowedClass.Name;
            }
            PromptEntityOptions peo = new PromptEntityOptions(_Message);
            peo.SetRejectMessage("\nKein gültiges Element (" + _strAllowedClassName  + ")gewählt. Erneut versuchen!");
            foreach (Type _AllowedClass in _AllowedClasses)
            {
                // Curve and Entity are added with derived matching so their subclasses pass. Every
                // other listed type has to match exactly.
                peo.AddAllowedClass(_AllowedClass, !(_AllowedClass == typeof(Curve) ||_AllowedClass == typeof(Entity)));
            }

            return _ed.GetEntity(peo);
        }

        /// <summary>
        /// Forces the user to select an attribute like a annotation-text or a attribute inside a block
        /// </summary>
        /// <param name="_ed"></param>
        /// <param name="_Message"></param>
        /// <returns></returns>
        
        internal static PromptNestedEntityResult dtSelectAttribut(this Editor _ed, string _Message)
        {
            // Runs through the list overload, so the prompt repeats until an AttributeReference is
            // picked or the user cancels.
            return dtNentsel(_ed, _Message, typeof(AttributeReference));
        }

        internal static PromptNestedEntityResult dtNentsel(this Editor _ed, string _Message)
        {
            // No filtering or retry, so whatever nested object is picked comes back unchecked.
            PromptNestedEntityOptions pneo = new PromptNestedEntityOptions(_Message);
            return _ed.GetNestedEntity(pneo);
        }

        internal static PromptNestedEntityResult dtNentsel(this Editor _ed, string _Message, Type _AddAllowedClass)
        {
            // Wraps the single type in a list so both overloads share the retry loop.
            return dtNentsel(_ed, _Message, new List<Type>() { _AddAllowedClass });
        }

        internal static PromptNestedEntityResult dtNentsel(this Editor _ed, string _Message, List<Type> _AddAllowedClasses)
        {
            string _AllowedClasses = "";
            foreach (Type _AddAllowedClass in _AddAllowedClasses)
            {
                // Produces ", A, B". The Substring(2) below strips the leading ", ", and an empty
                // list leaves an empty string.
                _AllowedClasses += ", " + _AddAllowedClass.Name;
            }
            _AllowedClasses = _AllowedClasses != "" ? _AllowedClasses.Substring(2) : "";
            ObjectId oid = ObjectId.Null;
            PromptNestedEntityResult pneRes = null;
            // oid is the loop's exit flag. It stays Null while picks are rejected and for any
            // status other than OK or Cancel, so those prompt again.
            while (oid == ObjectId.Null)
            {
                PromptNestedEntityOptions pneo = new PromptNestedEntityOptions(_Message);

                string strRejectMsg = "\nKein " + _AllowedClasses + " gewählt. Erneut versuchen!";
                pneRes = _ed.GetNestedEntity(pneo);
                if (pneRes.Status == PromptStatus.OK)
                {
                    // The picked object is opened read-only only to check its runtime type.
                    using (Transaction Tx = _ed.Document.Database.TransactionManager.StartTransaction())
                    using (DBObject tgEnt = Tx.GetObject(pneRes.ObjectId, OpenMode.ForRead))
                    {
                        // Contains compares exact runtime types, so a subclass of a listed type is
                        // rejected. For example, listing Curve rejects a picked Line.
                        if (_AddAllowedClasses.Contains(tgEnt.GetType()))
                        {
                            oid = pneRes.ObjectId;
                        }
                        else
                        {
                            _ed.WriteMessage(strRejectMsg);
                        }
                    }
                }
                else if (pneRes.Status == PromptStatus.Cancel)
                {
                    // Cancel stores the current layer's id only because it is not Null, which ends
                    // the loop. The caller still sees Status Cancel in pneRes.
                    oid = _ed.Document.Database.Clayer;
                }
            }
            // The result is either an OK pick of an allowed type or the Cancel result.
            return pneRes;
        }


        #endregion


        #region Getuser

        #region Get Prompt User Inputs

        /// <summary>
        /// Displays a keyword request
        /// </summary>
        /// <param name="_ed"></param>
        /// <param name="_WordsDict"></param>
        /// <param name="_msg"></param>
        /// <returns></returns>
        internal static PromptResult dtGetKeyword(this Editor _ed, Dictionary<string, string> _WordsDict, string _msg)
        {
            PromptKeywordOptions pKeyOpts = new PromptKeywordOptions(_msg);
            foreach (KeyValuePair<string, string> wordDictPair in _WordsDict)
            {
                // The key becomes the global name, and the value serves as both the local and the
                // display name. Each keyword is visible and enabled.
                pKeyOpts.Keywords.Add(wordDictPair.Key, wordDictPair.Value, wordDictPair.Value, true, true);
            }
            // The first added entry becomes the default, so the dictionary needs at least one
            // entry.
            pKeyOpts.Keywords.Default = pKeyOpts.Keywords[0].GlobalName;
            pKeyOpts.AppendKeywordsToMessage = true;

            return _ed.GetKeywords(pKeyOpts);
        }

        internal static PromptResult dtGetKeyword(this Editor _ed, List<string> _Words, string _msg)
        {
            // A null preselect makes the main overload normalise the words and default to the
            // first one.
            return dtGetKeyword(_ed, _Words, _msg, null);
        }

        /// <summary>
        /// Displays a keyword request
        /// </summary>
        /// <param name="_ed"></param>
        /// <param name="_Words"></param>
        /// <param name="_msg"></param>
        /// <param name="_Preselect"></param>
        /// <returns></returns>
        internal static PromptResult dtGetKeyword(this Editor _ed, List<string> _Words, string _msg, string _Preselect)
        {
            // Words pass through dtToKeywordList only when there is no preselect. With a preselect
            // they are added unchanged, so the preselect can match them as given.
            if (_Preselect == null)
            {
                _Words = _Words.dtToKeywordList();
            }

            PromptKeywordOptions pKeyOpts = new PromptKeywordOptions(_msg);
            foreach (string word in _Words)
            {
                pKeyOpts.Keywords.Add(word);
            }
            if (_Preselect == null)
            {
                // Without a preselect, the first keyword's global name becomes the default shown
                // in the prompt.
                pKeyOpts.Keywords.Default = pKeyOpts.Keywords[0].GlobalName;
            }
            else
            {
                pKeyOpts.Keywords.Default = _Preselect;
            }
            pKeyOpts.AppendKeywordsToMessage = true;

            return _ed.GetKeywords(pKeyOpts);
        }

        /// <summary>
        /// Displays a YesNo keyword request
        /// </summary>
        /// <param name="_ed"></param>
        /// <param name="_Message"></param>
        /// <param name="_DefaultJA"></param>
        /// <returns></returns>
        internal static PromptResult dtGetYesNo(this Editor _ed, string _Message, bool _DefaultJA)
        {
            // Uses the German "Ja"/"Nein" pair. The flag picks which of the two is the default.
            return dtGetYesNo(_ed, _Message, "Ja", "Nein", _DefaultJA);
        }

        internal static PromptResult dtGetYesNo(this Editor _ed, string _Message, string _yes, string _no, bool _DefaultJA)
        {
            // A newline is prepended so the prompt starts on its own command-line line.
            PromptKeywordOptions pKeyOpts = new PromptKeywordOptions("\n" + _Message);
            pKeyOpts.AppendKeywordsToMessage = true;
            pKeyOpts.Keywords.Add(_yes);
            pKeyOpts.Keywords.Add(_no);
            // With AllowNone off, an empty reply is not returned as PromptStatus.None.
            pKeyOpts.AllowNone = false;
            if (_DefaultJA)
            {
                pKeyOpts.Keywords.Default = _yes;
            }
            else
            {
                pKeyOpts.Keywords.Default = _no;
            }
            return _ed.GetKeywords(pKeyOpts);
        }

        /// <summary>
        /// Standard WinForms message box, independent of the editor. It returns DialogResult.Yes or
        /// DialogResult.No.
        /// </summary>
        internal static DialogResult dtGetYesNoMessageBox(this Editor _ed, string _Message, string _Caption)
        {
            return  MessageBox.Show(_Message, _Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        ///  Displays a prompt for a floating-point value
        /// </summary>
        /// <param name="_Message"></param>
        /// <param name="_default"></param>
        /// <returns></returns>
        internal static PromptDoubleResult dtGetDouble(this Editor _ed, string _Message, double _default)
        {
            // Zero and negative values are both allowed here.
            return dtGetDouble(_ed, _Message, _default, true, true);
        }
        internal static PromptDoubleResult dtGetDouble(this Editor _ed, string _Message, double _default, bool _AllowZero, bool _AllowNegative)
        {
            PromptDoubleOptions pDoubelOpt = new PromptDoubleOptions("\n" + _Message);
            pDoubelOpt.AllowNegative = _AllowNegative;
            pDoubelOpt.AllowZero = _AllowZero;
            pDoubelOpt.DefaultValue = _default;
            // With UseDefaultValue on, pressing Enter accepts _default. Zero or negative input
            // that is not allowed is rejected by AutoCAD and prompted again.
            pDoubelOpt.UseDefaultValue = true;
            return _ed.GetDouble(pDoubelOpt);
        }

        /// <summary>
        /// Displays a prompt for an integer value
        /// </summary>
        /// <param name="_ed"></param>
        /// <param name="_Message"></param>
        /// <param name="_default"></param>
        /// <returns></returns>
        internal static PromptIntegerResult dtGetInteger(this Editor _ed, string _Message, int _default)
        {
            // Same defaults as dtGetDouble: zero and negative integers are accepted.
            return dtGetInteger(_ed, _Message, _default, true, true);
        }
        internal static PromptIntegerResult dtGetInteger(this Editor _ed, string _Message, int _default, bool _AllowZero, bool _AllowNegative)
        {
            PromptIntegerOptions pIntOpt = new PromptIntegerOptions("\n" + _Message);
            pIntOpt.AllowNegative = _AllowNegative;
            pIntOpt.AllowZero = _AllowZero;
            pIntOpt.DefaultValue = _default;
            // Enter returns _default. The AllowZero and AllowNegative flags make AutoCAD reprompt
            // on disallowed values.
            pIntOpt.UseDefaultValue = true;
            return _ed.GetInteger(pIntOpt);
        }

        internal static Database dtGetDatabase(this Editor _ed)
        {
            // An empty file name means the dialog produced no file, and the method returns null.
            string ofn = StandardDialogs.dtOpenFileDialog((Assembly)null, StandardFileExtensions.AutoCADDrawing);
            if (ofn != "")
            {
                return dtGetDatabase(_ed, ofn);
            }
            return null;
        }

        /// <summary>
        /// The caller owns the returned Database and must dispose it. A file that does not exist
        /// gives null without any attempt to read.
        /// </summary>
        internal static Database dtGetDatabase(this Editor _ed, string _FullFileName)
        {
            Database odb = null;
            if (File.Exists(_FullFileName))
            {
                try
                {
                    // Built with no default drawing and no document attached, so the database only
                    // holds what ReadDwgFile loads.
                    odb = new Database(false, true);
                    // A read failure disposes the partly read Database and gives null, as a
                    // missing file does.
                    odb.ReadDwgFile(_FullFileName, FileShare.None, true, "");
                }
                catch
                {
                    odb?.Dispose();
                    odb = null;
                }
            }
            return odb;
        }


        #endregion

        #region Navigation

        
        /// <summary>
        /// Zooms to the extents of a given window defined by the given pair of minimum and maximum points
        /// </summary>
        /// <param name="_ed"></param>
        /// <param name="_min"></param>
        /// <param name="_max"></param>
        internal static void dtZoomWindows(this Editor _ed, Point3d _min, Point3d _max)
        {
            // Zooms in model space with world-coordinate corners.
            _ed.dtZoomWindows(_min, _max, false);
        }
        internal static void dtZoomWindows(this Editor _ed, Point3d _min, Point3d _max, bool _ZoomOnLayout)
        {
            _ed.dtZoomWindows(_min, _max, _ZoomOnLayout, false);
        }
        internal static void dtZoomWindows(this Editor _ed, Point3d _min, Point3d _max, bool _ZoomOnLayout, bool _PointsInUCS)
        {
            // When the flag is set, both corners are converted from the current UCS to world
            // coordinates with the UCS matrix.
            if(_PointsInUCS)
            {
                _min = _min.TransformBy(_ed.CurrentUserCoordinateSystem);
                _max = _max.TransformBy(_ed.CurrentUserCoordinateSystem);
            }

            // Z is dropped because the view is defined by a 2D center, width and height.
            Point2d _minF2d = new Point2d(_min.X, _min.Y);
            Point2d _maxF2d = new Point2d(_max.X, _max.Y);

            ViewTableRecord view = new ViewTableRecord();
            view.IsPaperspaceView = _ZoomOnLayout;
            // For min (0,0) and max (100,50), the center is (50,25), the height 50 and the width
            // 100.
            view.CenterPoint = _minF2d + ((_maxF2d - _minF2d) / 2.0);
            view.Height = _maxF2d.Y - _minF2d.Y;
            view.Width = _maxF2d.X - _minF2d.X;
            // Applies the view to the current viewport, as model space or paper space according to
            // the flag.
            _ed.SetCurrentView(view);
        }


        #endregion




        /// <summary>
        /// Shows a custom ContextMenu with info items and checkboxes
        /// </summary>
        /// <param name="_Items">List with context items (string) and Value(int): 
        /// 0=Normal item
        /// 1=Normal item (disabled)
        /// 2=Normal item (checked)
        /// 3=Normal item (checked,disabled)
        /// if key is empty a horizontal line is shown
        /// </param>
        /// <returns>selected item or null</returns>
        internal static string dtShowContextMenu(this Editor _ed, List<KeyValuePair<string,int>> _Items)
        {
            // Stays null unless the popup closes with OK.
            string strResult = null;
            List<System.Windows.Forms.ToolStripItem> tsItems = new List<System.Windows.Forms.ToolStripItem>();
            foreach (KeyValuePair<string, int> kvp in _Items)
            {
                // An empty key adds a separator. It is disabled so it cannot be chosen.
                if (kvp.Key == "") //Horizontale Linie einfügen
                {
                    tsItems.Add(new ToolStripSeparator());
                    tsItems[tsItems.Count - 1].Enabled = false;
                }
                else
                {
                    ToolStripMenuItem _NormalMenuItem = new ToolStripMenuItem(kvp.Key);
                    switch (kvp.Value)
                    {
                        case 0: //Normale items - 0
                            break;
                        case 1: //Normale Items(disabled) - 1
                            _NormalMenuItem.Enabled = false;
                            break;
                        case 2: //Normale Items(checked) - 2
                            _NormalMenuItem.Checked = true;
                            break;
                        case 3: //Normale Items(checked, disabled) - 3
                            _NormalMenuItem.Checked = true;
                            _NormalMenuItem.Enabled = false;
                            break;
                        // Codes other than 0–3 fall through and behave like 0, giving a plain
                        // enabled item.
                        default:
                            break;
                    }
                    tsItems.Add(_NormalMenuItem);
                }
            }

            // The popup is given the built ToolStrip items and reports the text of the chosen
            // item.
            frmPopUp mPopUp = new frmPopUp(tsItems);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(mPopUp) == DialogResult.OK)
            {
                strResult = mPopUp.SelectedItem;
            }
            // The form is disposed only after SelectedItem has been read.
            mPopUp.Dispose();
            return strResult;
        }

        /// <summary>
        /// Shows a stringbox including an string-editbox
        /// </summary>
        /// <param name="_this"></param>
        /// <param name="_title"></param>
        /// <param name="_prompt"></param>
        /// <param name="_default">Default-String</param>
        /// <param name="_MaxStringLength">Max Editbox String-Länge</param>
        /// <returns></returns>
        internal static string dtGetStringEditBox(this Editor _this, string _title, string _prompt, string _default, int _MaxStringLength)
        {
            string _strResult = null;
            // Shows the dialog with a default text and a length limit. The entered text is
            // returned only on OK, otherwise null.
            GetString dlg = new GetString(_title, _prompt, _default, _MaxStringLength);

            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) == DialogResult.OK)
            {
                _strResult = dlg.Result;
            }
            dlg.Dispose();
            return _strResult;
        }

        /// <summary>
        /// Shows a stringbox, empty editbox and a possibility for pasting from clipboard
        /// </summary>
        /// <param name="_this"></param>
        /// <param name="_title"></param>
        /// <param name="_prompt"></param>
        /// <param name="_default">Default-String</param>
        /// <param name="_asPassword"></param>
        /// <returns></returns>
        internal static string dtGetStringEditBox(this Editor _this, string _title, string _prompt, string _default, bool _asPassword)
        {
            string _strResult = null;

            // Same flow as the length-limited overload, but the dialog can mask the input as a
            // password.
            Editbox dlg = new Editbox(_title, _prompt, _default, _asPassword);

            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) == DialogResult.OK)
            {
                _strResult = dlg.Result;
            }
            dlg.Dispose();
            return _strResult;

        }

        internal static string dtGetStringEditBox(this Editor _this, string _title, string _prompt, string _default)
        {
            // Plain, unmasked input.
            return _this.dtGetStringEditBox(_title, _prompt, _default, false);
        }

        /// <summary>
        /// Shows a stringbox and an entry for the GetReal-request 
        /// 
        /// </summary>
        /// <param name="_this"></param>
        /// <param name="_title"></param>
        /// <param name="_prompt"></param>
        /// <param name="_default"></param>
        /// <returns></returns>
        internal static double dtGetReal(this Editor _this, string _title, string _prompt, string _default, double _MinValue, double _MaxValue, bool _CanEmpty, bool _CanZero, bool _CanNegative)
        {
            // NaN stands for both cancel and an empty reply, so callers test double.IsNaN rather
            // than comparing the result.
            double _result = double.NaN;
            GetReal dlg = new GetReal(_title, _prompt, _default, _CanEmpty, _CanZero, _CanNegative, _MinValue, _MaxValue);

            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) == DialogResult.OK)
            {
                if (dlg.Result != null)
                {
                    // Result is converted here. Range, zero and sign limits are passed to the
                    // dialog in the constructor above.
                    _result = Convert.ToDouble(dlg.Result);
                }
                else
                {
                    _result = double.NaN;
                }
            }
            dlg.Dispose();
            return _result;
        }

        /// <summary>
        /// Shows a stringbox and an entry for the GetInt-request
        /// </summary>
        /// <param name="_this"></param>
        /// <param name="_title"></param>
        /// <param name="_prompt"></param>
        /// <param name="_default"></param>
        /// <returns></returns>
        internal static object dtGetInt(this Editor _this, string _title, string _prompt, string _default, int _MinValue, int _MaxValue, bool _CanEmpty, bool _CanZero, bool _CanNegative)
        {
            // Returns a boxed int on OK with a value, and null for cancel or an empty reply.
            object _result = null;
            GetInt dlg = new GetInt(_title, _prompt, _default, _CanEmpty, _CanZero, _CanNegative, _MinValue, _MaxValue);

            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) == DialogResult.OK)
            {
                if (dlg.Result != null)
                {
                    _result = Convert.ToInt32(dlg.Result);
                }
                else
                {
                    _result = null;
                }
            }
            dlg.Dispose();
            return _result;
        }

        internal static void dtShowPreviewDialog(this Editor _ed, string _title, string _path)
        {
            // Shows a single path and discards the selected value the list overload returns.
            _ed.dtShowPreviewDialog(_title, new List<string>() { _path });
        }

        internal static string dtShowPreviewDialog(this Editor _ed, string _title, List<string> _paths)
        {
            string _strResult = null;
            using DefaultDialog dlg = new DefaultDialog(_title, _paths);

            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) == DialogResult.OK)
            {
                // ResultValue is cast to string and returned only on OK, otherwise null.
                _strResult = (string)dlg.ResultValue;
            }
            return _strResult;
        }

        internal static object dtCombolist(this Editor _ed, string _title, string _prompt, List<object> _valuelist, string _default)
        {
            using DefaultDialog dlg = new DefaultDialog(_title, _prompt, _valuelist, _default);
            // On OK the chosen value is returned as the dialog gives it.
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) == DialogResult.OK)
            {
                return dlg.ResultValue;
            }
            else
            {
                // Cancel returns the default string, which may not be an element of _valuelist.
                return _default;
            }
        }

        internal static Dictionary<string,object> dtProplist(this Editor _ed, string _title, string _prompt, Dictionary<string,object> _keyvaluelist)
        {
            using DefaultDialog dlg = new DefaultDialog(_title, _prompt, _keyvaluelist);
            // On OK the dialog's ResultDic holds the edited key/value pairs.
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) == DialogResult.OK)
            {
                return dlg.ResultDic;
            }
            else
            {
                // Cancel hands back the dictionary the caller passed in.
                return _keyvaluelist;
            }
        }

        #endregion
    }
}
