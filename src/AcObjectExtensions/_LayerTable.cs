/*
 * Extension methods for AutoCAD layer data. They read layer table records by name or as a
 * name-to-id map, with optional handling of xref layers. They also create, update, rename, search
 * and delete nodes in the database's layer filter tree. Most filter edits follow one pattern: read
 * Database.LayerFilters, locate nodes with the case-insensitive searches at the end, change the
 * tree, then assign it back to Database.LayerFilters. Name filters carry an expression of
 * NAME=="..." terms, while groups carry a set of layer ids. Several methods swallow exceptions and
 * report failure as null, false or ObjectId.Null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.LayerManager;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.AutoCAD.GraphicsInterface;

using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace AcObjectExtensions
{
  internal static class _LayerTable
  {

    #region LayerTableRecord

    #region GetLayerTableRecord

    /// <summary>
    /// Opens the named layer for write. The indexer throws for an unknown name, and the empty catch
    /// turns that into a null result, so callers must check for null.
    /// </summary>
    internal static LayerTableRecord dtGetLayerTableRecord(this LayerTable  _lt, Transaction _tr, string _Name)
    {
      LayerTableRecord _ltr = null;
      try
      {
        _ltr = ((LayerTableRecord)_tr.GetObject(_lt[_Name], OpenMode.ForWrite));
      }
      catch { }

      return _ltr;
    }

    /// <summary>
    /// Same lookup without opening the record, so an unknown name yields ObjectId.Null instead of
    /// an exception. The transaction is not used.
    /// </summary>
    internal static ObjectId dtGetLayerTableRecordId(this LayerTable _lt, Transaction _tr, string _Name)
    {
      ObjectId _id = ObjectId.Null;
      try
      {
        _id = _lt[_Name];
      }
      catch { }

      return _id;
    }

    internal static Dictionary<string, ObjectId> dtGetLayerTableRecord(this LayerTable _lt, Transaction _tr)
    {
      // Returns every layer, xref-dependent ones included.
      return dtGetLayerTableRecord(_lt, _tr, true, false);
    }

    internal static Dictionary<string, ObjectId> dtGetLayerTableRecord(this LayerTable _lt, Transaction _tr, bool _OhneXRefLayer)
    {
      // The flag is inverted: true excludes xref layers and false returns all layers.
      return dtGetLayerTableRecord(_lt, _tr, !_OhneXRefLayer, false);
    }


    /// <summary>
    /// Builds a name-to-id map, treating any name that contains '|' as an xref-dependent layer.
    /// </summary>
    internal static Dictionary<string, ObjectId> dtGetLayerTableRecord(this LayerTable _lt, Transaction _tr, bool _IncludeXRefLayers, bool _OnlyXRefLayers)
    {
      Dictionary<string, ObjectId> _names = new Dictionary<string, ObjectId>();

      LayerTableRecord _ltr;

      foreach (ObjectId _id in _lt)
      {

        _ltr = (LayerTableRecord)_tr.GetObject(_id, OpenMode.ForRead);

        try
        {

          // Three cases. Include and not only gives all layers. Not include gives only names
          // without '|', whatever _OnlyXRefLayers is. Include and only gives only names with '|'.
          // With layers "0" and "Base|Walls": (true,false) yields both, (false,any) yields "0",
          // and (true,true) yields "Base|Walls".
          if ((_IncludeXRefLayers == true && _OnlyXRefLayers == false)
              || (_IncludeXRefLayers == false && _ltr.Name.Contains("|") == false)
              || (_IncludeXRefLayers == true && _OnlyXRefLayers != false && _ltr.Name.Contains("|")))
          {
            _names.Add(_ltr.Name, _id);
          }

        }
        finally
        {
          // Each record opened in the loop is disposed after its name is read. An exception from
          // Add still propagates after this runs.
          if (_ltr != null) _ltr.Dispose();
        }

      }

      return _names;
    }

    #endregion

    #endregion

    #region LayerFilter

    #region add

    internal static bool dtLayerFilterByNameAdd(this Database _db, string _Name, string _ParentName, string _NameFilterString, Type _FilterType)
    {
      // The parent is found anywhere in the tree, but only with the exact given type, or as the
      // root by name. No match returns false without changing anything.
      LayerFilter _Nested = dtLayerFilterSearch(_db.LayerFilters.Root, _ParentName, _FilterType);

      if (_Nested == null) return false;

      return dtLayerFilterByNameAdd(_db, _Name, _Nested, _NameFilterString, _FilterType);
    }

    /// <summary>
    /// List variant of the same lookup. The found parent receives one filter whose terms are joined
    /// with OR.
    /// </summary>
    internal static bool dtLayerFilterByNameAdd(this Database _db, string _Name, string _ParentName, List<string> _NameFilterStrings, Type _FilterType)
    {
      LayerFilter _Nested = dtLayerFilterSearch(_db.LayerFilters.Root, _ParentName, _FilterType);

      if (_Nested == null) return false;

      return dtLayerFilterByNameAdd(_db, _Name, _Nested, _NameFilterStrings, _FilterType);
    }

    internal static void dtLayerFilterByNameAdd(this Database _db, string _Name, List<string> _ParentNames, List<string> _NameFilterStrings, Type _FilterType)
    {
      // With no overwrite and an empty attach string, an existing filter of that name is left
      // untouched, and only a missing one is created.
      dtLayerFilterByNameAdd(_db, _Name, _ParentNames, _NameFilterStrings, false, "", _FilterType);
    }

    internal static void dtLayerFilterByNameAdd(this Database _db, string _Name, List<string> _ParentNames, List<string> _NameFilterStrings, bool _Overwrite, string _Attach, Type _FilterType)
    {

      LayerFilterTree _lftree = _db.LayerFilters;
      LayerFilter _NestedRoot = _lftree.Root;

      // _ParentNames is a path from the root. Each name is looked up only among the direct
      // children of the previous level, so ["Site","Floors"] targets Root > Site > Floors.
      foreach (string _ParentName in _ParentNames)
      {
        _NestedRoot = dtLayerFilterSearch(_NestedRoot, _ParentName, false, typeof(LayerFilter));
      }

      // The existing filter is looked up only among the direct children of the target parent, and
      // may be of any type.
      LayerFilter _OldFoundedFilter = dtLayerFilterSearch(_NestedRoot, _Name, false, typeof(LayerFilter));
      if (_OldFoundedFilter == null)
      {
        // Goes through the LayerFilter overload, which adds directly under _NestedRoot without
        // searching again by name.
        dtLayerFilterByNameAdd(_NestedRoot, _Name, _NestedRoot, _NameFilterStrings, _FilterType);
      }
      else
      {
        if (_Overwrite)
        {
          // The old filter and its whole subtree are removed before the new one is created, so the
          // old filter's children are lost.
          dtLayerFilterDelete(_OldFoundedFilter, true);
          dtLayerFilterByNameAdd(_NestedRoot, _Name, _NestedRoot, _NameFilterStrings, _FilterType);
        }
        else
        {
          // Appends one term per string with the trimmed connector. An existing NAME=="A*" with
          // _Attach "OR" and strings ["B*"] gives NAME=="A*" OR NAME=="B*". An empty _Attach
          // leaves the filter unchanged.
          if (_Attach != "")
          {

            string _Filterstring = _OldFoundedFilter.FilterExpression;

            foreach (string _Filter in _NameFilterStrings)
            {
              _Filterstring = _Filterstring + " " + _Attach.Trim() + " " + "NAME==\"" + _Filter + "\"";
            }

            _OldFoundedFilter.FilterExpression = _Filterstring;
          }

        }

      }
      // Assigning the edited tree back to Database.LayerFilters is the step that stores the edits
      // in the database.
      _db.LayerFilters = _lftree;

    }


    /// <summary>
    /// Creates or updates a name filter with one NAME=="..." term and returns it. The parent is
    /// located again by name in the tree read here, so the new child is attached to the tree that
    /// is written back. An existing filter whose exact type is not LayerFilter gives null. Any
    /// exception, such as one from a parent name that is not in the tree, also gives null.
    /// </summary>
    internal static LayerFilter dtLayerFilterByNameAdd(this Database _db, string _Name, LayerFilter _Parent, string _NameFilterString, bool _ReturnAsLayerFilter)
    {
      try
      {

        Type _FilterType = typeof(LayerFilter);

        LayerFilterTree _lftree = _db.LayerFilters;

        // The existing filter is searched for in the whole tree. A same-named filter in another
        // branch is therefore updated instead of a new one being created under _Parent.
        LayerFilter _FoundedFilter = dtLayerFilterSearch(_lftree.Root, _Name, _FilterType);
        LayerFilter _ParentFilter = dtLayerFilterSearch(_lftree.Root, _Parent, _FilterType);

        if (_FoundedFilter == null)
        {
          LayerFilter _LF = new LayerFilter();
          _LF.Name = _Name;
          _LF.FilterExpression = "NAME==\"" + _NameFilterString + "\"";

          _ParentFilter.NestedFilters.Add(_LF);

          _db.LayerFilters = _lftree;
          return _LF;
        }
        else
        {
          if (_FoundedFilter.GetType() == typeof(LayerFilter))
          {
            _FoundedFilter.FilterExpression = "NAME==\"" + _NameFilterString + "\"";
            _db.LayerFilters = _lftree;
            return _FoundedFilter;
          }
          else return null;
        }

      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Bool variant of the single-string create-or-update. It returns true after writing the tree
    /// back. It returns false if the name belongs to a filter whose exact type is not LayerFilter,
    /// or if anything throws.
    /// </summary>
    internal static bool dtLayerFilterByNameAdd(this Database _db, string _Name, LayerFilter _Parent, string _NameFilterString, Type _FilterType)
    {
      try
      {

        LayerFilterTree _lftree = _db.LayerFilters;

        LayerFilter _FoundedFilter = dtLayerFilterSearch(_lftree.Root, _Name, _FilterType);
        LayerFilter _ParentFilter = dtLayerFilterSearch(_lftree.Root, _Parent, _FilterType);

        if (_FoundedFilter == null)
        {
          LayerFilter _LF = new LayerFilter();
          _LF.Name = _Name;
          _LF.FilterExpression = "NAME==\"" + _NameFilterString + "\"";

          _ParentFilter.NestedFilters.Add(_LF);
        }
        else
        {

          if (_FoundedFilter.GetType() == typeof(LayerFilter))
          {
            _FoundedFilter.FilterExpression = "NAME==\"" + _NameFilterString + "\"";
          }
          else return false; ;
        }

        _db.LayerFilters = _lftree;

        return true;

      }
      catch
      {
        return false;
      }
    }

    internal static bool dtLayerFilterByNameAdd(this Database _db, string _Name, LayerFilter _Parent, List<string> _NameFilterStrings, Type _FilterType)
    {
      try
      {

        LayerFilterTree _lftree = _db.LayerFilters;

        LayerFilter _FoundedFilter = dtLayerFilterSearch(_lftree.Root, _Name, _FilterType);
        LayerFilter _ParentFilter = dtLayerFilterSearch(_lftree.Root, _Parent, _FilterType);

        string _Filterstring = "";
        bool _firstString = true;
        // Joins the terms with OR, so ["A*","B*"] gives NAME=="A*" OR NAME=="B*". An empty list
        // gives an empty expression.
        foreach (string _Filter in _NameFilterStrings)
        {
          if (_firstString == false)
          {
            _Filterstring = _Filterstring + " OR ";
          }

          _Filterstring = _Filterstring + "NAME==\"" + _Filter + "\"";
          _firstString = false;
        }

        if (_FoundedFilter == null)
        {
          LayerFilter _LF = new LayerFilter();
          _LF.Name = _Name;


          _LF.FilterExpression = _Filterstring;

          _ParentFilter.NestedFilters.Add(_LF);
        }
        else
        {

          if (_FoundedFilter.GetType() == typeof(LayerFilter))
          {
            _FoundedFilter.FilterExpression = _Filterstring;
          }
          else return false; ;
        }

        _db.LayerFilters = _lftree;

        return true;

      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Works on the given parent node directly. The existing name is checked only among its direct
    /// children, and a new filter is added to that node without any search by name. It does not
    /// assign anything back to the database, so the caller must write the tree back.
    /// </summary>
    internal static LayerFilter dtLayerFilterByNameAdd(this LayerFilter _parentFilterFounded, string _Name, LayerFilter _Parent, List<string> _NameFilterStrings, Type _FilterType)
    {
      try
      {

        LayerFilter _FoundedFilter = dtLayerFilterSearch(_parentFilterFounded, _Name, false, _FilterType);


        #region Filterstring

        string _Filterstring = "";
        bool _firstString = true;
        foreach (string _Filter in _NameFilterStrings)
        {
          if (_firstString == false)
          {
            _Filterstring = _Filterstring + " OR ";
          }

          _Filterstring = _Filterstring + "NAME==\"" + _Filter + "\"";
          _firstString = false;
        }
        #endregion

        if (_FoundedFilter == null)
        {

          LayerFilter _LF = new LayerFilter();
          _LF.Name = _Name;

          _LF.FilterExpression = _Filterstring;

          _LF.GenerateNested();

          _parentFilterFounded.NestedFilters.Add(_LF);

          AndExpression[] _aex = _LF.GetFilterExpressionTree();

          foreach (AndExpression _aex1 in _aex)
          {
            RelationalExpression[] rx = _aex[0].GetRelationalExpressions();

            foreach (RelationalExpression _r in rx)
            {
              object _c = _r.Constant;
              object _v = _r.Variable;
            }


          }
          return _LF;
        }
        else
        {

          if (_FoundedFilter.GetType() == typeof(LayerFilter))
          {
            _FoundedFilter.FilterExpression = _Filterstring;
            return _FoundedFilter;
          }
          else return null; ;
        }

      }
      catch
      {
        return null;
      }
    }


    #endregion

    #region delete

    internal static void dtLayerFilterByNameDelete(this Database _db, string _Name, Type _FilterType)
    {
      // Defaults to deleting the filter together with all its nested filters.
      dtLayerFilterByNameDelete(_db, _Name, true, _FilterType);
    }
    internal static void dtLayerFilterByNameDelete(this Database _db, string _Name, bool _DeleteIfHasNestedFilters, Type _Filtertype)
    {

      LayerFilterTree _lftree = _db.LayerFilters;

      // Only the first match in depth-first order is deleted, and a missing name changes nothing.
      LayerFilter _FoundedFilter = dtLayerFilterSearch(_lftree.Root, _Name, _Filtertype);

      if (_FoundedFilter != null)
      {
        dtLayerFilterDelete(_FoundedFilter, _DeleteIfHasNestedFilters);
      }

      _db.LayerFilters = _lftree;
    }

    #endregion

    #region _rename

    /// <summary>
    /// Renames only the first match found in depth-first order. The new name is not checked against
    /// existing filters.
    /// </summary>
    internal static void dtLayerFilterReName(this Database _db, string _NameVon, string _NameNach, Type _FilterType)
    {
      LayerFilterTree _lftree = _db.LayerFilters;

      LayerFilter _FoundedFilter = dtLayerFilterSearch(_lftree.Root, _NameVon, _FilterType);

      if (_FoundedFilter != null)
      {
        _FoundedFilter.Name = _NameNach;
      }

      _db.LayerFilters = _lftree;
    }

    #endregion

    #region delete

    /// <summary>
    /// Deletes bottom-up. With the flag set, every descendant is removed first, so the node itself
    /// ends up childless and is then removed. With the flag cleared, the node is removed only if it
    /// has no children.
    /// </summary>
    internal static void dtLayerFilterDelete(this LayerFilter _lf, bool _DeleteIfHasNestedFilters)
    {
      if (_DeleteIfHasNestedFilters == true)
      {
        // A copy is iterated, since the recursive call removes children from NestedFilters.
        foreach (LayerFilter _LF in _lf.NestedFilters.Cast<LayerFilter>().ToList())
        {
          dtLayerFilterDelete(_LF, _DeleteIfHasNestedFilters);
        }
      }

      // Removal happens only once no nested filters remain, so this method never detaches a node
      // that still has children.
      if (_lf.NestedFilters.Count == 0)
      {
        _lf.Parent.NestedFilters.Remove(_lf);
      }
    }

    internal static bool dtLayerFilterGroupAdd(this Database _db, string _Name)
    {
      // Adds an empty group directly under the root.
      return dtLayerFilterGroupAdd(_db, _Name, _db.LayerFilters.Root);
    }

    internal static bool dtLayerFilterGroupAdd(this Database _db, string _Name, ObjectIdCollection _ToAddLayerIds)
    {
      return dtLayerFilterGroupAdd(_db, _Name, _db.LayerFilters.Root, _ToAddLayerIds);
    }

    internal static bool dtLayerFilterGroupAdd(this Database _db, string _Name, string _ParentName)
    {
      // The parent must be a LayerGroup, or the root, which the search matches by name alone.
      LayerFilter _Nested = dtLayerFilterSearch(_db.LayerFilters.Root, _ParentName, typeof(LayerGroup));

      if (_Nested == null) return false;

      return dtLayerFilterGroupAdd(_db, _Name, _Nested);
    }

    internal static bool dtLayerFilterGroupAdd(this Database _db, string _Name, string _ParentName, ObjectIdCollection _ToAddLayerIds)
    {
      LayerFilter _Nested = dtLayerFilterSearch(_db.LayerFilters.Root, _ParentName, typeof(LayerGroup));

      if (_Nested == null) return false;

      return dtLayerFilterGroupAdd(_db, _Name, _Nested, _ToAddLayerIds);
    }

    internal static bool dtLayerFilterGroupAdd(this Database _db, string _Name, LayerFilter _Parent)
    {
      // Delegates with an empty id collection, so an existing group keeps its layers unchanged.
      return dtLayerFilterGroupAdd(_db, _Name, _Parent, new ObjectIdCollection());
    }

    /// <summary>
    /// Creates the group with the given layer ids, or merges the ids into an existing group of that
    /// name while skipping ids it already holds. A name used by a filter of another exact type
    /// returns false, and so does any exception.
    /// </summary>
    internal static bool dtLayerFilterGroupAdd(this Database _db, string _Name, LayerFilter _Parent, ObjectIdCollection _ToAddLayerIds)
    {
      try
      {
        LayerFilterTree _lftree = _db.LayerFilters;

        LayerFilter _FoundedFilter = dtLayerFilterSearch(_lftree.Root, _Name, typeof(LayerGroup));
        // The parent is located again by name in this tree instance, as in the name-filter
        // overloads.
        LayerFilter _ParentFilter = dtLayerFilterSearch(_lftree.Root, _Parent, typeof(LayerGroup));

        if (_FoundedFilter == null)
        {
          LayerGroup _LF = new LayerGroup();
          _LF.Name = _Name;

          foreach (ObjectId _id in _ToAddLayerIds)
          {
            _LF.LayerIds.Add(_id);
          }

          _ParentFilter.NestedFilters.Add(_LF);
        }
        else
        {
          if (_FoundedFilter.GetType() == typeof(LayerGroup))
          {

            LayerGroup _LG = (LayerGroup)_FoundedFilter;

            foreach (ObjectId _id in _ToAddLayerIds)
            {
              if (!_LG.LayerIds.Contains(_id))
              {
                _LG.LayerIds.Add(_id);
              }
            }
          }
          else return false; ;
        }

        _db.LayerFilters = _lftree;

        return true;

      }
      catch
      {
        return false;
      }
    }

    #endregion

    #region search

    /// <summary>
    /// Recursive, depth-first search of the start node and the whole subtree below it.
    /// </summary>
    internal static LayerFilter dtLayerFilterSearch(this LayerFilter _lffilter, string _Name, Type _FilterType)
    {
      return RecurseSearchLayerFilter(_lffilter, _Name, _FilterType);
    }

    /// <summary>
    /// The non-recursive branch compares names case-insensitively among direct children only. It
    /// ignores _FilterType and returns the first match of any type.
    /// </summary>
    internal static LayerFilter dtLayerFilterSearch(this LayerFilter _parentFilter, string _Name, bool _Recursive, Type _FilterType)
    {
      if (_Recursive == true)
      {
        return dtLayerFilterSearch(_parentFilter, _Name, _FilterType);
      }
      else
      {
        LayerFilter _lf = null;
        LayerFilterCollection _nested = _parentFilter.NestedFilters;
        foreach (Object _obj in _nested)
        {
          LayerFilter _child = (LayerFilter)_obj;
          if (_child.Name.ToUpper() == _Name.ToUpper())
          {
            _lf = _child;
            break;
          }
        }
        return _lf;
      }
    }

    /// <summary>
    /// Searches by the given filter's name, so it finds the first same-named node of that type,
    /// which need not be the same object.
    /// </summary>
    internal static LayerFilter dtLayerFilterSearch(this LayerFilter _lffilter, LayerFilter _ToSearchFilter, Type _FilterType)
    {
      return RecurseSearchLayerFilter(_lffilter, _ToSearchFilter.Name, _FilterType);
    }

    /// <summary>
    /// Pre-order search. A node matches on case-insensitive name and exact runtime type, so a
    /// LayerGroup never matches a LayerFilter request. The root, which has no parent, matches by
    /// name alone. Children are scanned in collection order and the first hit wins.
    /// </summary>
    static private LayerFilter RecurseSearchLayerFilter(LayerFilter _LF, string _Name, Type _FilterType)
    {
      if ((_LF.Name.ToUpper() == _Name.ToUpper() && _LF.GetType() == _FilterType)
         || (_LF.Parent == null && _LF.Name.ToUpper() == _Name.ToUpper()))
      {
        return _LF;
      }

      LayerFilterCollection _nested = _LF.NestedFilters;
      foreach (Object _obj in _nested)
      {
        LayerFilter _lf = (LayerFilter)_obj;
        if (_lf.Name.ToUpper() == _Name.ToUpper() && _lf.GetType() == _FilterType)
        {
          return _lf;
        }
        else
        {
          LayerFilter _found = RecurseSearchLayerFilter(_lf, _Name, _FilterType);
          if (_found != null) return _found;
        }
      }
      return null;
    }

    #endregion

    #endregion

    #region quick delete

    internal static void dtLayerFilterDeleteAll(this Database _db)
    {
      // Replaces the whole tree with one built from two new LayerFilter objects, which drops every
      // filter and group.
      LayerFilterTree _lftree = _db.LayerFilters;

      _db.LayerFilters = new LayerFilterTree(new LayerFilter(), new LayerFilter());
    }

    internal static bool dtLayerFilterDelete(this Database _db, string _Name, Type _FilterType)
    {

      // An early search on the current tree returns false when no such filter exists.
      LayerFilter _FoundedFilter = dtLayerFilterSearch(_db.LayerFilters.Root, _Name, _FilterType);

      if (_FoundedFilter == null) return false;

      LayerFilterTree _lftree = _db.LayerFilters;

      try
      {
        // Searched again in _lftree, the instance that is assigned back, so the removal is applied
        // to that instance.
        _FoundedFilter = dtLayerFilterSearch(_lftree.Root, _Name, _FilterType);

        LayerFilter _Parent = _FoundedFilter.Parent;

        // Removes the node together with all its nested filters in one step. A match on the root
        // has no parent, so the exception is caught and false is returned.
        _Parent.NestedFilters.Remove(_FoundedFilter);
      }
      catch
      {
        return false;
      }

      _db.LayerFilters = _lftree;

      return true;
    }

    #endregion

  }
}
