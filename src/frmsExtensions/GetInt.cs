using System;
using System.Globalization;
using System.Windows.Forms;

namespace frmsExtensions
{
    /// <summary>
    /// Dialog für eine ganze Zahl mit denselben Regeln wie GetReal (Bereich, Vorzeichen, Null).
    /// Leerer Text ergibt Result = null, wenn leer erlaubt ist.
    /// </summary>
    public class GetInt : GetXXX
    {
        bool _CanEmpty = true;
        bool _CanZero = true;
        bool _CanNegative = true;
        /// <summary>
        /// -1 für beide Grenzen heißt: keine Bereichsprüfung (wie GetReal).
        /// </summary>
        int _MinValue = -1;
        int _MaxValue = -1;

        /// <summary>
        /// Abfrage einer ganzen Zahl mit Checkparametern
        /// </summary>
        /// <param name="_Titel">Formtitel</param>
        /// <param name="_Prompt">Prompt</param>
        /// <param name="_default">Standardwert</param>
        /// <param name="_cEmpty">leer ist gueltig?</param>
        /// <param name="_cZero">Null ist gueltig?</param>
        /// <param name="_cNegative">negative Werte sind gueltig?</param>
        /// <param name="_minValue">Minimum (-1,-1 = kein Bereich)</param>
        /// <param name="_maxValue">Maximum (-1,-1 = kein Bereich)</param>
        public GetInt(string _Titel, string _Prompt, string _default,
            bool _cEmpty, bool _cZero, bool _cNegative, int _minValue, int _maxValue)
            : base(_Titel, _Prompt, _default)
        {
            _CanEmpty = _cEmpty;
            _CanZero = _cZero;
            _CanNegative = _cNegative;
            _MinValue = _minValue;
            _MaxValue = _maxValue;
            checkInput(_default ?? "");
        }

        /// <summary>
        /// Prueft die Eingabe auf Gueltigkeit
        /// </summary>
        /// <param name="_cval">Eingabe</param>
        public override void checkInput(string _cval)
        {
            bool _noRange = _MinValue == -1 && _MaxValue == -1;
            string _verr = "Wert muss eine ganze Zahl";
            _verr += !_CanZero && !_CanNegative ? " größer 0" : "";
            _verr += (_CanZero && !_CanNegative) ? " größer/gleich 0" : "";
            _verr += !_CanZero && _CanNegative ? " ungleich 0" : "";
            if (!_noRange)
                _verr += " zwischen " + _MinValue + " und " + _MaxValue;
            _verr += " sein";

            string _t = (_cval ?? "").Trim();
            if (_t == "")
            {
                // Leer: gültig nur mit _CanEmpty, dann ohne Wert (null).
                if (_CanEmpty) Accept(null);
                else Reject("Wert darf nicht leer sein");
                return;
            }

            int _number;
            // Anders als GetReal: nicht lesbarer Text zählt nicht als 0, sondern ist ungültig.
            if (int.TryParse(_t, NumberStyles.Integer, CultureInfo.InvariantCulture, out _number) &&
                (_noRange || (_MinValue <= _number && _number <= _MaxValue)) &&
                (_CanNegative || _number >= 0) &&
                (_CanZero || _number != 0))
                Accept(_number.ToString()); // Aufrufer liest mit Convert.ToInt32 (aktuelle Kultur)
            else
                Reject(_verr);
        }

        void Accept(string _value)
        {
            ep.SetError(txt_Text, "");
            Result = _value;
            cmd_ok.Enabled = true;
        }

        void Reject(string _err)
        {
            ep.SetError(txt_Text, _err);
            cmd_ok.Enabled = false;
        }
    }
}
