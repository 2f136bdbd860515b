/*
 * DezimalTrennzeichen.Both is implicitly 2, and each dtUnit value equals its size in MM.
 */
namespace csExtensions
{
    enum DezimalTrennzeichen { Komma = 0, Punkt = 1, Both }
    enum Vorzeichenprüfung { PositiveOnly, NegativeOnly, Both }
    enum dtUnit { MM = 1, CM = 10, DM = 100, M = 1000, KM = 1000000 };
}
