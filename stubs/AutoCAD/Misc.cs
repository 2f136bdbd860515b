// Stand-in for AutoCAD's managed API (written from this project's call sites); this is not AutoCAD.
using System;
using System.Collections.ObjectModel;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod { ByLayer = 192, ByBlock = 193, ByAci = 195, None = 200 }

    public sealed partial class Color : IEquatable<Color>
    {
        private Color(ColorMethod colorMethod, short colorIndex)
        {
            ColorMethod = colorMethod;
            ColorIndex = colorIndex;
        }

        public ColorMethod ColorMethod { get; }
        public short ColorIndex { get; }

        public static Color FromColorIndex(ColorMethod colorMethod, short colorIndex) => new Color(colorMethod, colorIndex);

        public bool Equals(Color other) => !(other is null) && ColorMethod == other.ColorMethod && ColorIndex == other.ColorIndex;
        public override bool Equals(object obj) => Equals(obj as Color);
        public override int GetHashCode() => ((int)ColorMethod << 16) ^ ColorIndex;
        public static bool operator ==(Color a, Color b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Color a, Color b) => !(a == b);

        public override string ToString() => ColorMethod + ":" + ColorIndex;
    }

    public partial struct Transparency
    {
        public Transparency(byte alpha) { Alpha = alpha; }

        public byte Alpha { get; }
    }
}

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public partial struct FontDescriptor
    {
        public FontDescriptor(string typeFace, bool bold, bool italic, int characterSet, int pitchAndFamily)
        {
            TypeFace = typeFace;
            Bold = bold;
            Italic = italic;
            CharacterSet = characterSet;
            PitchAndFamily = pitchAndFamily;
        }

        public string TypeFace { get; }
        public bool Bold { get; }
        public bool Italic { get; }
        public int CharacterSet { get; }
        public int PitchAndFamily { get; }
    }
}

namespace Autodesk.AutoCAD.LayerManager
{
    public partial class AndExpression
    {
        public RelationalExpression[] GetRelationalExpressions() => throw new NotSupportedException();
    }

    public partial class RelationalExpression
    {
        public string Constant { get; }
        public string Variable { get; }
    }

    public partial class LayerFilter
    {
        public LayerFilter() { }

        public string Name { get; set; }
        public string FilterExpression { get; set; }
        public LayerFilterCollection NestedFilters { get; } = new LayerFilterCollection();
        public LayerFilter Parent { get; }

        public void GenerateNested() => throw new NotSupportedException();
        public AndExpression[] GetFilterExpressionTree() => throw new NotSupportedException();
    }

    public partial class LayerGroup : LayerFilter
    {
        public LayerGroup() { }

        public ObjectIdCollection LayerIds { get; } = new ObjectIdCollection();
    }

    public partial class LayerFilterCollection : Collection<LayerFilter> { }

    public partial class LayerFilterTree
    {
        public LayerFilterTree(LayerFilter root, LayerFilter current)
        {
            Root = root;
            Current = current;
        }

        public LayerFilter Root { get; }
        public LayerFilter Current { get; }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices.Filters
{
    public partial class SpatialFilter : DBObject
    {
        public SpatialFilter() { }

        public SpatialFilterDefinition Definition { get; set; }

        /// <summary>
        /// Throws in this stub, whereas AutoCAD tests the extents against the clip volume.
        /// </summary>
        public bool ClipVolumeIntersectsExtents(Extents3d extents) => throw new NotSupportedException();
    }

    public partial class SpatialFilterDefinition
    {
        /// <summary>
        /// Every argument is ignored in this stub, so Enabled stays false; AutoCAD keeps the
        /// boundary, clips and enabled flag.
        /// </summary>
        public SpatialFilterDefinition(Point2dCollection points, Vector3d normal, double elevation,
            double frontClip, double backClip, bool enabled) { }
    }
}

namespace Autodesk.AutoCAD.Internal.DatabaseServices
{
    public partial class Block1PointParameter : DBObject
    {
        public Collection<BlockParameterPropertyDescriptor> PropertyDescription { get; } = new Collection<BlockParameterPropertyDescriptor>();
    }

    public partial class BlockParameterPropertyDescriptor
    {
        public Array ValueSetValues { get; }
    }

    public partial class EvalGraph : DBObject
    {
        public int[] GetAllNodes() => throw new NotSupportedException();
        public DBObject GetNode(uint nodeId, OpenMode mode, Transaction transaction) => throw new NotSupportedException();
    }
}

namespace Autodesk.AutoCAD.GraphicsSystem
{
    public static partial class GraphicsSystemPlaceholder { }
}

namespace Autodesk.AutoCAD.PlottingServices
{
    public static partial class PlottingServicesPlaceholder { }
}

namespace Autodesk.AutoCAD.Windows
{
    public static partial class WindowsPlaceholder { }
}
