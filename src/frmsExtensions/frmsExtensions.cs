using System;
using System.Globalization;
using System.Windows.Forms;

namespace frmsExtensions
{
    /// <summary>
    /// Dialog that accepts a number; a value passes only if it meets the range, sign and zero
    /// rules, and the OK button stays disabled while it fails.
    /// </summary>
    public class GetReal : GetXXX
    {
        bool _CanEmpty = true;
        bool _CanZero = true;
        bool _CanNegative = true;
        /// <summary>
        /// -1 for both bounds means no range check; a real range of exactly -1 to -1 therefore
        /// cannot be expressed.
        /// </summary>
        double _MinValue = -1;
        double _MaxValue = -1;

        #region "Constructor"

        /// <summary>
        /// Abfrage einer Zahl
        /// ohne weitere Parameter
        /// </summary>
        /// <param name="_Titel">Formtitel</param>
        /// <param name="_Prompt">Promptbeschriftung</param>
        /// <param name="_default">Standardwert</param>
        public GetReal(string _Titel, string _Prompt, string _default)
            : base(_Titel, _Prompt, _default)
        {
            //sonst nichts
        }

        /// <summary>
        /// Abfrage mit zusaetzlichen Checkparametern
        /// Es ist nur _cEmpty = false oder true noetig.
        /// _cZero ist true, wenn der Wert null sein darf.
        /// _cNegative ist True, wenn auch negative Werte benutzbar sind.
        /// Die Werte _Min_Value...und..._Max_Value geben den Bereich an, 
        /// der gueltig sein soll.
        /// Werden die Werte nicht gewünscht, müssen sie -1,-1 enthalten!
        /// </summary>
        /// <param name="_Titel">Formtitel</param>
        /// <param name="_Prompt">Prompt</param>
        /// <param name="_default">Standardwert</param>
        /// <param name="_cZero">Null ist gueltig?</param>
        /// <param name="_cNegative">negative Werte sind gueltig?</param>
        /// <param name="_minValue">Minimum für Werteinstellung</param>
        /// <param name="_maxValue">Maximum für Werteinstellung</param>
        /// <param name="_cEmpty">nicht leer ist gueltig?</param>
        public GetReal(string _Titel, string _Prompt, string _default,
                       bool _cEmpty,
            bool _cZero, bool _cNegative, double _minValue, double _maxValue)
            : base(_Titel, _Prompt, _default)
        {
            _MinValue = _minValue;
            _MaxValue = _maxValue;
            _CanEmpty = _cEmpty;
            _CanNegative = _cNegative;
            _CanZero = _cZero;
            // Checks the default at once, so OK starts disabled when the default value is not
            // valid.
            checkInput(_default);
        }

        #endregion

        #region "Functions"

        /// <summary>
        /// Prueft die Eingabe auf Gueltigkeit
        /// </summary>
        /// <param name="_cval">Eingabe</param>
        public override void checkInput(string _cval)
        {
            // Both bounds must be -1 to switch the range off; a single -1 still takes part in the
            // comparison below.
            bool _noRange = _MinValue == -1 && _MaxValue == -1;
            string _verr = "Wert muss";
            // The message is built from the flags even though the empty flag is not tested; a
            // not-empty rule only shows up in the text.
            _verr += !_CanEmpty ? " nicht leer sein" : "";
            _verr += !_CanZero && !_CanNegative ? " größer 0" : "";
            _verr += (_CanZero && !_CanNegative) ? " größer/gleich 0" : "";

            double _number;
            if (!_noRange)
                _verr = _verr + " zwischen " + _MinValue.ToString() + " und " +
                    _MaxValue.ToString();
            _verr = _verr + " sein";


            // Accepts a comma as the decimal separator, so "1,5" and "1.5" both parse to 1.5 under
            // the invariant culture.
            _cval = _cval.Replace(",", ".");

            // A failed parse leaves _number at 0, so empty or non-numeric text is judged as zero: it
            // passes unless zero or the range rules exclude it.
            double.TryParse(_cval, NumberStyles.Float,
                CultureInfo.InvariantCulture, out _number);


            // All three rules must hold: range (skipped when off), sign (_number >= 0 unless negatives
            // are allowed) and zero (_number != 0 unless zero is allowed).
            if ((_noRange || (_MinValue <= _number && _number <= _MaxValue)) &&
                ((_CanNegative || (!_CanNegative && _number >= 0)) &&
                (_CanZero || (!_CanZero && _number != 0))))
            {
                ep.SetError(txt_Text, "");
                // Result holds the parsed number formatted in the current culture, not the text as
                // typed.
                Result = _number.ToString();
                cmd_ok.Enabled = true;
            }
            else
            {
                ep.SetError(txt_Text, _verr);
                cmd_ok.Enabled = false;
            }
        }

        #endregion
    }

    /// <summary>
    /// Dialog that accepts text, with an optional limit on its length.
    /// </summary>
    public class GetString : GetXXX
    {
        /// <summary>
        /// A negative value means no length limit.
        /// </summary>
        int _maxlength = -1;

        #region "Constructor"

        /// <summary>
        /// Abfrage eines Strings * Parameter
        /// </summary>
        /// <param name="_Titel">Formtitel</param>
        /// <param name="_Prompt">Promptbeschriftung</param>
        /// <param name="_default">Standardwert</param>
        public GetString(string _Titel, string _Prompt, string _default)
            : base(_Titel, _Prompt, _default)
        {

        }

        /// <summary>
        /// Abfrage eines Strings * Parameter
        /// </summary>
        /// <param name="_Titel">Formtitel</param>
        /// <param name="_Prompt">Promptbeschriftung</param>
        /// <param name="_default">Standardwert</param>
        /// <param name="_length">Längenprüfung</param>
        public GetString(string _Titel, string _Prompt, string _default,
            int _length)
            : base(_Titel, _Prompt, _default)
        {
            _maxlength = _length;
            // Checks the default at once, so an over-long default starts with OK disabled.
            checkInput(_default);
        }

        /// <summary>
        /// Abfrage eines Strings * Parameter
        /// </summary>
        /// <param name="_Titel">Formtitel</param>
        /// <param name="_Prompt">Promptbeschriftung</param>
        /// <param name="_default">Standardwert</param>
        /// <param name="_AsPasswort">Passworteingabe?</param>
        public GetString(string _Titel, string _Prompt, string _default,
            bool _AsPasswort)
            : base(_Titel, _Prompt, _default)
        {
            txt_Text.UseSystemPasswordChar = _AsPasswort;
            // The password variant never has a length limit.
            _maxlength = -1;
            checkInput(_default);
        }
        #endregion

        #region "Functions"

        /// <summary>
        /// Prueft die Eingabe auf Gueltigkeit
        /// </summary>
        /// <param name="_val">Eingabe</param>
        public override void checkInput(string _val)
        {
            if (_maxlength < 0)
            {
                ep.SetError(txt_Text, "");
                Result = _val;
                cmd_ok.Enabled = true;
                return;
            }
            // The limit is the longest text accepted, so a limit of 10 accepts 10 characters.
            if (_val.Length <= _maxlength)
            {
                ep.SetError(txt_Text, "");
                Result = _val;
                cmd_ok.Enabled = true;
                return;
            }
            else
            {
                // Result is cleared on failure so no over-long text is handed back.
                Result = "";
                ep.SetError(txt_Text, "Die Eingabe ist zu lang!");
                cmd_ok.Enabled = false;
            }
        }

        #endregion
    }

}
