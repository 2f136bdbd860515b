using System;

namespace AcObjectExtensions
{
    /// <summary>
    /// Erweiterungen für double
    /// </summary>
    internal static class _Double
    {
        /// <summary>
        /// prüft, ob zwei Werte innerhalb der Toleranz gleich sind
        /// </summary>
        /// <param name="_value">Wert</param>
        /// <param name="_CompareValue">Vergleichswert</param>
        /// <param name="_Tolerance">erlaubte Abweichung (einschließlich)</param>
        /// <returns>true, wenn |Wert - Vergleichswert| &lt;= Toleranz</returns>
        internal static bool dtEqual(this double _value, double _CompareValue, double _Tolerance)
        {
            // The tolerance itself still counts as equal: 420 and 470 are equal within 50.
            return Math.Abs(_value - _CompareValue) <= Math.Abs(_Tolerance);
        }
    }
}
