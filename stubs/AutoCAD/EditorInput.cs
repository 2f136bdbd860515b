// Stand-in for AutoCAD's managed API (written from this project's call sites); this is not AutoCAD.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { OK = 0, Cancel = 1, Error = 2, None = 3, Keyword = 4 }

    public partial class Editor
    {
        private const string DefaultSelectionPrompt = "\nObjekte wählen: ";

        internal Editor(Document document) { Document = document; }

        public Document Document { get; }

        // Stand-in only: the command line the prompts read from (default: end of input) and write to.
        public TextReader Input { get; set; } = TextReader.Null;
        public TextWriter Output { get; set; } = Console.Out;

        public Matrix3d CurrentUserCoordinateSystem { get; set; }

        public void WriteMessage(string message) => Output.Write(message);

        public PromptSelectionResult GetSelection(PromptSelectionOptions options) => GetSelection(options, null);

        // Entries: "ALL" adds every entity of the current space that passes the filter; an empty line ends the selection.
        public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter)
        {
            string prompt = string.IsNullOrEmpty(options?.MessageForAdding) ? DefaultSelectionPrompt : options.MessageForAdding;
            var selected = new List<ObjectId>();
            while (true)
            {
                Output.Write(prompt);
                string line = Input.ReadLine();
                if (line == null)
                {
                    Output.Write("\n*Abbruch*");
                    return new PromptSelectionResult(PromptStatus.Cancel, null);
                }
                Output.Write(line);
                string entry = line.Trim();
                if (entry.Length == 0) break;
                if (string.Equals(entry, "ALL", StringComparison.OrdinalIgnoreCase))
                {
                    int found = 0;
                    foreach (ObjectId id in CurrentSpaceEntities().Where(e => Passes(e, filter)).Select(e => e.ObjectId))
                    {
                        found++;
                        if (!selected.Contains(id)) selected.Add(id);
                    }
                    Output.Write("\n" + found + " gefunden");
                }
                else
                {
                    Output.Write("\n*Ungültige Auswahl*");
                }
            }
            return selected.Count == 0
                ? new PromptSelectionResult(PromptStatus.Error, null)
                : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(selected.ToArray()));
        }

        // The smallest closed Polyline of the current space whose outline holds the seed (XY plane), copied as a new object.
        public DBObjectCollection TraceBoundary(Point3d seedPoint, bool detectIslands)
        {
            // Only closed Polylines of the current space with at least three vertices count as
            // boundaries, bulges are treated as straight edges, and detectIslands is ignored,
            // unlike AutoCAD, which traces boundaries from all surrounding curves.
            Polyline best = null;
            double bestArea = double.MaxValue;
            foreach (Polyline pl in CurrentSpaceEntities().OfType<Polyline>())
            {
                if (!pl.Closed || pl.NumberOfVertices < 3 || !Contains(pl, seedPoint)) continue;
                double area = Area(pl);
                if (area < bestArea)
                {
                    best = pl;
                    bestArea = area;
                }
            }
            var result = new DBObjectCollection();
            if (best != null)
            {
                var copy = new Polyline { Closed = true, Elevation = best.Elevation };
                copy.Vertices.AddRange(best.Vertices);
                result.Add(copy);
            }
            return result;
        }

        /// <summary>
        /// These prompts, Drag and SetCurrentView throw NotSupportedException here, unlike AutoCAD,
        /// which asks the user or changes the view.
        /// </summary>
        public PromptEntityResult GetEntity(PromptEntityOptions options) => throw new NotSupportedException();
        public PromptNestedEntityResult GetNestedEntity(PromptNestedEntityOptions options) => throw new NotSupportedException();
        public PromptResult GetKeywords(PromptKeywordOptions options) => throw new NotSupportedException();
        public PromptDoubleResult GetDouble(PromptDoubleOptions options) => throw new NotSupportedException();
        public PromptIntegerResult GetInteger(PromptIntegerOptions options) => throw new NotSupportedException();
        public PromptResult Drag(object jig) => throw new NotSupportedException();
        public void SetCurrentView(ViewTableRecord value) => throw new NotSupportedException();

        private IEnumerable<Entity> CurrentSpaceEntities()
        {
            Database db = Document.Database;
            var space = (BlockTableRecord)db.CurrentSpaceId.Open(OpenMode.ForRead);
            foreach (ObjectId id in space)
            {
                if (id.Open(OpenMode.ForRead) is Entity entity) yield return entity;
            }
        }

        /// <summary>
        /// Selection filters are reduced to their DxfCode.Start entries, split on commas and
        /// compared case-insensitively, with "*" as the only wildcard, unlike AutoCAD, which
        /// applies every filter code and full wildcard patterns; filters on layer or color, for
        /// example, are ignored here.
        /// </summary>
        private static bool Passes(Entity entity, SelectionFilter filter)
        {
            if (filter == null) return true;
            string[] names = filter.GetFilter()
                .Where(v => v.TypeCode == (int)DxfCode.Start && v.Value != null)
                .SelectMany(v => v.Value.ToString().Split(','))
                .Select(n => n.Trim())
                .ToArray();
            if (names.Length == 0) return true;
            string dxfName = entity.GetRXClass().DxfName;
            return names.Any(n => n == "*" || string.Equals(n, dxfName, StringComparison.OrdinalIgnoreCase));
        }

        private static bool Contains(Polyline pl, Point3d p)
        {
            bool inside = false;
            int n = pl.NumberOfVertices;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                Point2d a = pl.GetPoint2dAt(i), b = pl.GetPoint2dAt(j);
                if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X)
                    inside = !inside;
            }
            return inside;
        }

        /// <summary>
        /// Area uses straight edges between vertices and ignores bulges, unlike AutoCAD's
        /// Polyline.Area, which counts arc segments.
        /// </summary>
        private static double Area(Polyline pl)
        {
            double sum = 0;
            int n = pl.NumberOfVertices;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                Point2d a = pl.GetPoint2dAt(j), b = pl.GetPoint2dAt(i);
                sum += a.X * b.Y - b.X * a.Y;
            }
            return Math.Abs(sum) / 2;
        }
    }

    public partial class SelectionFilter
    {
        private readonly TypedValue[] _values;

        public SelectionFilter(TypedValue[] value) { _values = value ?? new TypedValue[0]; }

        public TypedValue[] GetFilter() => (TypedValue[])_values.Clone();
    }

    public partial class SelectionSet
    {
        private readonly ObjectId[] _ids;

        internal SelectionSet(ObjectId[] ids) { _ids = ids; }

        public int Count => _ids.Length;

        public ObjectId[] GetObjectIds() => (ObjectId[])_ids.Clone();
    }

    public partial class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; }
    }

    public partial class PromptSelectionResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value)
        {
            Status = status;
            Value = value;
        }

        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
    }

    public partial class Keyword
    {
        internal Keyword(string globalName, string localName, string displayName, bool visible, bool enabled)
        {
            GlobalName = globalName;
            LocalName = localName;
            DisplayName = displayName;
            Visible = visible;
            Enabled = enabled;
        }

        public string GlobalName { get; }
        public string LocalName { get; }
        public string DisplayName { get; }
        public bool Visible { get; }
        public bool Enabled { get; }
    }

    public partial class KeywordCollection : Collection<Keyword>
    {
        public string Default { get; set; }

        public void Add(string globalName) => Add(globalName, globalName, globalName, true, true);

        public void Add(string globalName, string localName, string displayName, bool visible, bool enabled) =>
            Add(new Keyword(globalName, localName, displayName, visible, enabled));
    }

    public abstract partial class PromptOptions
    {
        protected PromptOptions(string message) { Message = message; }

        public string Message { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        public bool AppendKeywordsToMessage { get; set; }
    }

    public partial class PromptEntityOptions : PromptOptions
    {
        public PromptEntityOptions(string message) : base(message) { }

        public void SetRejectMessage(string message) => throw new NotSupportedException();
        public void AddAllowedClass(Type type, bool match) => throw new NotSupportedException();
    }

    public partial class PromptNestedEntityOptions : PromptOptions
    {
        public PromptNestedEntityOptions(string message) : base(message) { }
    }

    public partial class PromptKeywordOptions : PromptOptions
    {
        public PromptKeywordOptions(string message) : base(message) { }

        public bool AllowNone { get; set; }
    }

    public partial class PromptDoubleOptions : PromptOptions
    {
        public PromptDoubleOptions(string message) : base(message) { }

        public bool AllowNegative { get; set; }
        public bool AllowZero { get; set; }
        public double DefaultValue { get; set; }
        public bool UseDefaultValue { get; set; }
    }

    public partial class PromptIntegerOptions : PromptOptions
    {
        public PromptIntegerOptions(string message) : base(message) { }

        public bool AllowNegative { get; set; }
        public bool AllowZero { get; set; }
        public int DefaultValue { get; set; }
        public bool UseDefaultValue { get; set; }
    }

    public partial class PromptResult
    {
        public PromptStatus Status { get; }
        public string StringResult { get; }
    }

    public partial class PromptEntityResult : PromptResult
    {
        public ObjectId ObjectId { get; }
    }

    public partial class PromptNestedEntityResult : PromptEntityResult { }

    public partial class PromptDoubleResult : PromptResult
    {
        public double Value { get; }
    }

    public partial class PromptIntegerResult : PromptResult
    {
        public int Value { get; }
    }
}
