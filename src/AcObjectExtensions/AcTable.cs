/*
 * Holds shared constant values only: short-typed codes for typing the entries of a LISP-style
 * record, and upper-case names of AutoCAD symbol tables; nothing here runs any logic.
 */
using Autodesk.AutoCAD.DatabaseServices;

using System;

namespace AcObjectExtensions
{
    /// <summary>
    /// Backed by short, so each member casts straight to a 16-bit type code. The values are
    /// explicit and not contiguous, so cast a member by name and never derive one from another by
    /// arithmetic or ordering.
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
    }

    /// <summary>
    /// Used only as a holder of const strings, which are reached through the type name and never
    /// through an instance.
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
}
