using System.Drawing;

namespace frmsExtensions
{
    //Enumeration für die Farbstruktur der AutoCAD-Color bzw. True-Color
    public enum SelectedColorMode
    {
        ACI = 1,
        TrueColor = 2,
        /// <summary>
        /// Nothing is 0, so an unset SelectedColorMode field reads as Nothing.
        /// </summary>
        Nothing = 0
    }

    //Enumeration für den Modus der Listenanzeige
    public enum ShowStyle
    {
        Normal = 0,
        ListOnly = 1
    }
}
