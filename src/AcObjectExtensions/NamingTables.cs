/*
 * Holds fixed names and type codes shared across the extensions. AcTableNames groups upper-case
 * string constants, one for each symbol table kind. LispDataTypeXRecord gives each listed value
 * kind a short code. Neither type has behaviour; callers compare against these values or cast
 * them.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System.ComponentModel.Design;

namespace AcObjectExtensions
{
    /// <summary>
    /// Abkürzungen
    /// </summary>
    public struct AcTableNames
    {
        public const string Layer = "LAYER";
        public const string Block = "BLOCK";
        public const string Style = "STYLE";
        public const string LTyp = "LTYP";
        public const string Appid = "APPID";
        public const string DimStyle = "DIMSTYLE";
        public const string ViewPort = "VIEWPORT";
        public const string View = "VIEW";
        public const string Ucs = "UCS";
    }

    /// <summary>
    /// Backed by short, so each member casts straight to a 16-bit code. Members are not listed in
    /// numeric order, so rely on their values, not their position.
    /// </summary>
    public enum LispDataTypeXRecord : short
    {
        T_atom = 5021,
        Nil = 5019,
        ListBegin = 5016,
        ListEnd = 5017,
        DottedPair = 5018,
        Int16 = 5003,
        Text = 1000,
        Double = 1040,
        Int32 = 1070,
        ObjetcId = 1005,
        Point2D = 1010,
        Point3D = 1011,
        LayerName = 1003,
        String = 1,
    };
}
