// Stand-in for AutoCAD's managed API (written from this project's call sites); this is not AutoCAD.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        public DBDictionary() { }

        /// <summary>
        /// Each of these throws NotSupportedException, where AutoCAD's DBDictionary reads and edits
        /// its entries.
        /// </summary>
        public bool Contains(string entryName) => throw new NotSupportedException();
        public ObjectId GetAt(string entryName) => throw new NotSupportedException();
        public ObjectId SetAt(string searchKey, DBObject newValue) => throw new NotSupportedException();
        public void Remove(ObjectId objId) => throw new NotSupportedException();
        public ObjectId Remove(string key) => throw new NotSupportedException();

        public IEnumerator<DBDictionaryEntry> GetEnumerator() => throw new NotSupportedException();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial struct DBDictionaryEntry
    {
        public DBDictionaryEntry(string key, ObjectId value) { Key = key; Value = value; }

        public string Key { get; }
        public ObjectId Value { get; }
    }

    public partial class Xrecord : DBObject
    {
        public Xrecord() { }

        public ResultBuffer Data { get; set; }
    }

    public partial class DrawOrderTable : DBObject
    {
        public void MoveToTop(ObjectIdCollection objectIds) => throw new NotSupportedException();
        public void MoveToBottom(ObjectIdCollection objectIds) => throw new NotSupportedException();
    }

    public abstract partial class UnderlayDefinition : DBObject
    {
        public static string GetDictionaryKey(Type underlayDefinitionType) => throw new NotSupportedException();
    }

    public partial class DgnDefinition : UnderlayDefinition { }

    public partial class DwfDefinition : UnderlayDefinition { }

    public partial class PdfDefinition : UnderlayDefinition { }

    public partial class RasterImageDef : DBObject { }

    public enum PlotPaperUnit { Inches = 0, Millimeters = 1, Pixels = 2 }

    public enum PlotRotation { Degrees000 = 0, Degrees090 = 1, Degrees180 = 2, Degrees270 = 3 }

    public enum PlotType { Display = 0, Extents = 1, Limits = 2, View = 3, Window = 4, Layout = 5 }

    public enum StdScaleType { ScaleToFit = 0, StdScale1To1 = 16 }

    public partial class CustomScale
    {
        public double Numerator { get; }
        public double Denominator { get; }
    }

    public partial class PlotSettings : DBObject
    {
        public PlotSettings(bool modelType) { }

        public string PlotSettingsName { get; set; }
        public string PlotConfigurationName { get; }
        public string CanonicalMediaName { get; }
        public string PlotViewName { get; }
        public string CurrentStyleSheet { get; }
        public Point2d PlotPaperSize { get; }
        public Extents2d PlotPaperMargins { get; }
        public Point2d PlotOrigin { get; }
        public Extents2d PlotWindowArea { get; }
        public PlotPaperUnit PlotPaperUnits { get; }
        public PlotRotation PlotRotation { get; }
        public PlotType PlotType { get; }
        public StdScaleType StdScaleType { get; }
        public CustomScale CustomPrintScale { get; }

        public void CopyFrom(PlotSettings source) => throw new NotSupportedException();
        public void AddToPlotSettingsDictionary(Database toWhichDatabase) => throw new NotSupportedException();
    }

    public partial class Layout : PlotSettings
    {
        public Layout() : base(false) { }

        public string LayoutName { get; set; }
        public Extents2d Limits { get; }

        public ObjectId AddToLayoutDictionary(Database towhichDb, ObjectId blockTableRecordId) => throw new NotSupportedException();
        public ObjectIdCollection GetViewports() => throw new NotSupportedException();
    }

    public partial class PlotSettingsValidator
    {
        private PlotSettingsValidator() { }

        public static PlotSettingsValidator Current { get; } = new PlotSettingsValidator();

        /// <summary>
        /// Every validator call throws NotSupportedException here, where AutoCAD applies or lists
        /// the plot settings.
        /// </summary>
        public void SetPlotConfigurationName(PlotSettings plotSet, string plotDeviceName, string mediaName) => throw new NotSupportedException();
        public void SetCanonicalMediaName(PlotSettings plotSet, string mediaName) => throw new NotSupportedException();
        public void SetPlotViewName(PlotSettings plotSet, string viewName) => throw new NotSupportedException();
        public void SetCurrentStyleSheet(PlotSettings plotSet, string styleSheetName) => throw new NotSupportedException();
        public void SetPlotOrigin(PlotSettings plotSet, Point2d origin) => throw new NotSupportedException();
        public void SetPlotWindowArea(PlotSettings plotSet, Extents2d window) => throw new NotSupportedException();
        public void SetPlotPaperUnits(PlotSettings plotSet, PlotPaperUnit paperUnits) => throw new NotSupportedException();
        public void SetPlotRotation(PlotSettings plotSet, PlotRotation rotation) => throw new NotSupportedException();
        public void SetPlotType(PlotSettings plotSet, PlotType plotType) => throw new NotSupportedException();
        public void SetStdScaleType(PlotSettings plotSet, StdScaleType scaleType) => throw new NotSupportedException();
        public void SetCustomPrintScale(PlotSettings plotSet, CustomScale scale) => throw new NotSupportedException();
        public void RefreshLists(PlotSettings plotSet) => throw new NotSupportedException();
        public StringCollection GetPlotDeviceList() => throw new NotSupportedException();
        public StringCollection GetPlotStyleSheetList() => throw new NotSupportedException();
        public StringCollection GetCanonicalMediaNameList(PlotSettings plotSet) => throw new NotSupportedException();
    }

    public partial class XrefGraph
    {
        public XrefGraphNode RootNode { get; }
    }

    public partial class XrefGraphNode
    {
        public ObjectId BlockTableRecordId { get; }
        public int NumOut { get; }

        /// <summary>
        /// Always throws here; AutoCAD returns the outgoing node at that index.
        /// </summary>
        public XrefGraphNode Out(int index) => throw new NotSupportedException();
    }
}
