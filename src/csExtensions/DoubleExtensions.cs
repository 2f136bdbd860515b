/*
 * Enums for sign checks, decimal separator choice and length units; each dtUnit value is that
 * unit's multiple of MM, e.g. M = 1000.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
namespace csExtensions
{
    enum Vorzeichenprüfung
    {
        PositiveOnly,
        NegativeOnly,
        Both
    }

    enum DezimalTrennzeichen
    {
        Komma,
        Punkt,
        Both,
    }

    enum dtUnit
    {
        MM = 1,
        CM = 10,
        DM = 100,
        M = 1000,
        KM = 1000000,
    }
}
