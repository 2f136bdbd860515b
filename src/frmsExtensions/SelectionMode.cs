/*
 * SelectedColorMode.Nothing is 0, so a default-initialized value means no color mode.
 */
namespace frmsExtensions
{
    public enum SelectedColorMode
    {
        ACI = 1,
        TrueColor = 2,
        Nothing = 0,
    }

    public enum ShowStyle
    {
        Normal = 0,
        ListOnly = 1,
    }
}
