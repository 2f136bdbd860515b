namespace frmsExtensions
{
    /// <summary>
    /// Texteingabe, wahlweise als Passwort; dasselbe wie GetString mit _AsPasswort.
    /// Einfügen aus der Zwischenablage kann das Textfeld selbst (Strg+V).
    /// </summary>
    public class Editbox : GetString
    {
        /// <param name="_Titel">Formtitel</param>
        /// <param name="_Prompt">Promptbeschriftung</param>
        /// <param name="_default">Standardwert</param>
        /// <param name="_AsPasswort">Passworteingabe?</param>
        public Editbox(string _Titel, string _Prompt, string _default, bool _AsPasswort)
            : base(_Titel, _Prompt, _default, _AsPasswort)
        {
        }
    }
}
