/*
 * Picks the resource culture from the running AutoCAD product locale. Any culture name starting
 * with DE, case-insensitively, gets German resources; every other locale gets US English.
 */
using FlurBoundary.Resources;
using System.Globalization;

namespace FlurBoundary.ToolMain
{
    class LanguageHandling
    {
        internal static void SetCurrentLanguageRessources()
        {
            CultureInfo thisDynLinked = new CultureInfo(Autodesk.AutoCAD.Runtime.SystemObjects.DynamicLinker.ProductLcid);
            if (thisDynLinked.Name.ToUpper().StartsWith("DE"))
            {
                //German
                Res.Culture = CultureInfo.CreateSpecificCulture("de-DE");
            }
            else
            {
                //International Englisch en-US
                Res.Culture = CultureInfo.CreateSpecificCulture("en-US");
            }
        }
    }
}
