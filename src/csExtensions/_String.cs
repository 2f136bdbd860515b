/*
 * Extension methods for strings and string lists: regex-based number, e-mail and date checks,
 * whole-word replacement, file-name cleanup, hashing pass-throughs and a routine that picks a
 * distinct marked letter per word. The number checks pass down through layered overloads: the
 * char- and bool-based dtIsDouble and dtIsInteger overloads resolve to the enum-based ones, which
 * pick one of the static pattern strings, substitute the length for X where one is given, and hand
 * it to dtMatchIt. The static delimiter, digit and invalid-file-name lists are shared tables for
 * the replacement, digit-filter and file-name methods. dtToKeywordList drives the private Keyword
 * class and the recursive GetKeyWords, which change the same Keyword objects and reorder the same
 * list in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace csExtensions {
    internal static class _String {

        /// <summary>
        /// Delimiters used by dtReplaceWholeWords; every pair of them is tried, so each entry added
        /// raises the number of replacements with the square of the list size.
        /// </summary>
        private static List<string> _Trennzeichen = new List<string> { " ", ".", ",", ";", "?", "!", "\"", "|", "'", "\n", "\f", "\r", "\t", @"\" };

        /// <summary>
        /// Digit set used by both dtRemoveAllCharacters overloads; only the ASCII digits '0' to '9'
        /// count, so other Unicode digits are dropped.
        /// </summary>
        private static List<char> _ZahlenChar = new List<char> { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

        private static List<string> _ZahlenString = new List<string> { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };

        /// <summary>
        /// Characters that make dtIsValidFileName return false as soon as one of them appears in
        /// the name.
        /// </summary>
        private static List<char> _ZeichenUngültigDateinameChar = new List<char> { '\\', '/', ':', '*', '?', '\"', '<', '>', '|' };

        /// <summary>
        /// The same nine characters as strings, so dtToValidFileName can hand them to
        /// string.Replace one at a time.
        /// </summary>
        private static List<string> _ZeichenUngültigDateinameString = new List<string> { @"\", "/", ":", "*", "?", "\"", "<", ">", "|" };

        #region Pattern

        /// <summary>
        /// Anchored at both ends, so the whole text must be an optional minus followed by at least
        /// one digit: "", "+5" and " 5" fail, "-007" passes.
        /// </summary>
        internal static string IsInteger = @"^[-]?[0-9]+$";

        internal static string IsInteger_positiv = @"^[0-9]+$";

        internal static string IsInteger_negativ = @"^[-][0-9]+$";


        /// <summary>
        /// The X in the _Xlang patterns is a placeholder that dtIsInteger and dtIsDouble replace
        /// with the requested length, giving an exact digit count: X=3 yields ^[-]?[0-9]{3}$, which
        /// accepts "123" and "-123" but not "12" or "1234".
        /// </summary>
        internal static string IsInteger_Xlang = @"^[-]?[0-9]{X}$";

        internal static string IsInteger_positiv_Xlang = @"^[0-9]{X}$";

        internal static string IsInteger_negativ_Xlang = @"^[-][0-9]{X}$";


        /// <summary>
        /// The integer part is required, and a fraction, if present, needs at least one digit after
        /// the separator, so "3,5" and "3.5" pass while ",5" and "3," fail.
        /// </summary>
        internal static string IsDouble_PunktOrKomma = @"^[-]?[0-9]+(?:[\.,]\d{1,})?$";

        internal static string IsDouble_Punkt = @"^[-]?[0-9]+(?:[\.]\d{1,})?$";

        internal static string IsDouble_Komma = @"^[-]?[0-9]+(?:[,]\d{1,})?$";


        /// <summary>
        /// Here X caps the decimal places instead of fixing a length: X=2 gives \d{1,2}, so "1,25"
        /// passes and "1,255" fails, while the integer part stays unbounded.
        /// </summary>
        internal static string IsDouble_PunktOrKomma_Xdecimals = @"^[-]?[0-9]+(?:[\.,]\d{1,X})?$";

        internal static string IsDouble_Punkt_Xdecimals = @"^[-]?[0-9]+(?:[\.]\d{1,X})?$";

        internal static string IsDouble_Komma_Xdecimals = @"^[-]?[0-9]+(?:[,]\d{1,X})?$";


        /// <summary>
        /// The negativ variants demand the leading minus, so "0,5" fails and "-0,5" passes; the
        /// positiv variants allow no sign at all.
        /// </summary>
        internal static string IsDouble_negativ_PunktOrKomma = @"^[-][0-9]+(?:[\.,]\d{1,})?$";

        internal static string IsDouble_negativ_Punkt = @"^[-][0-9]+(?:[\.]\d{1,})?$";

        internal static string IsDouble_negativ_Komma = @"^[-][0-9]+(?:[,]\d{1,})?$";


        internal static string IsDouble_negativ_PunktOrKomma_Xdecimals = @"^[-][0-9]+(?:[\.,]\d{1,X})?$";

        internal static string IsDouble_negativ_Punkt_Xdecimals = @"^[-][0-9]+(?:[\.]\d{1,X})?$";

        internal static string IsDouble_negativ_Komma_Xdecimals = @"^[-][0-9]+(?:[,]\d{1,X})?$";


        internal static string IsDouble_positiv_PunktOrKomma = @"^[0-9]+(?:[\.,]\d{1,})?$";

        internal static string IsDouble_positiv_Punkt = @"^[0-9]+(?:[\.]\d{1,})?$";

        internal static string IsDouble_positiv_Komma = @"^[0-9]+(?:[,]\d{1,})?$";


        internal static string IsDouble_positiv_PunktOrKomma_Xdecimals = @"^[0-9]+(?:[\.,]\d{1,X})?$";

        internal static string IsDouble_positiv_Punkt_Xdecimals = @"^[0-9]+(?:[\.]\d{1,X})?$";

        internal static string IsDouble_positiv_Komma_Xdecimals = @"^[0-9]+(?:[,]\d{1,X})?$";
    

        internal static string IsEmail = @"^(?("")("".+?""@)|(([0-9a-zA-Z]" +
            @"((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))" +
            @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))" +
            @"$";
        #endregion

        #region Methoden mit Regex-Pattern

        #region Suchen & ersetzen

        /// <summary>
        /// Ersetzt nur komplette Wörter
        /// Guckt sich rechts und links jeweils ein Trennzeichen an
        /// </summary>
        /// <param name="_inputString"></param>
        /// <param name="_searchAfter"></param>
        /// <param name="_replaceWith"></param>
        /// <returns></returns>
        internal static string dtReplaceWholeWords(this string _inputString, string _searchAfter, string _replaceWith) {
            // Replaces only where a delimiter from _Trennzeichen, or the start or end of the string,
            // stands on each side of the search text, so "cat" in "concat" or "cats" stays.
            string _s = _inputString;

            // With equal lengths the search text can only match as the entire input, so a plain
            // Replace covers the whole-string case: "cat" in "cat" is replaced and "dog" is left
            // unchanged.
            if (_inputString.Length == _searchAfter.Length) {
                _s = _inputString.Replace(_searchAfter, _replaceWith);
                return _s;
            }
            // Each delimiter is tried as the right-hand neighbour at the start of the string and
            // as the left-hand neighbour at its end, because the pair regex below needs a
            // delimiter on both sides. With "cat" to "cow", "cat, dog" starts with "cat," and
            // becomes "cow, dog".
            foreach (string _t in _Trennzeichen) {
                if (_s.StartsWith(_searchAfter + _t, StringComparison.Ordinal)) _s = _replaceWith + _s.Substring(_searchAfter.Length);
                if (_s.EndsWith(_t + _searchAfter, StringComparison.Ordinal)) _s = _s.Substring(0, _s.Length - _searchAfter.Length) + _replaceWith;
                // The search text and both delimiters are escaped so characters such as '.' or '?'
                // match literally, and each '$' in the replacement is doubled so it is inserted as
                // text rather than read as a group reference.
                foreach (string _ti in _Trennzeichen) {
                    // Covers a word enclosed on both sides by two delimiters, for example ".cat,";
                    // the delimiters are not consumed, so "cat cat" replaces both.
                    _s = Regex.Replace(_s, "(?<=" + Regex.Escape(_ti) + ")" + Regex.Escape(_searchAfter) + "(?=" + Regex.Escape(_t) + ")", _replaceWith.Replace("$", "$$"));
                }
            }
            return _s;
        }

        #endregion

        #region Textvalidierung

        #region Zahlenkram
        
        /// <summary>
        /// ist "0123456789" ein int?
        /// </summary>
        /// <param name="_text"></param>
        /// <param name="_EmptyStringIsFalse"></param>
        /// <returns></returns>
        internal static bool dtIsInteger(this string _text, bool _EmptyStringIsFalse) {

            // When the flag is set, blank or whitespace-only text returns false here before any
            // regex is built.
            if (_EmptyStringIsFalse && _text.Trim() == "") {
                return false;
            }

            // Falls through to the overload with no sign restriction and no length limit.
            return dtIsInteger(_text);
        }

        /// <summary>
        /// ist "0123456789,0123456789" ein double?
        /// </summary>
        /// <param name="_text"></param>
        /// <param name="_DezimalTrennzeichen"></param>
        /// <returns></returns>
        internal static bool dtIsDouble(this string _text, char _DezimalTrennzeichen) {
            // Uses the three-argument overload with the blank-text check turned off.
            return dtIsDouble(_text, _DezimalTrennzeichen, false);
        }

        /// <summary>
        /// Wie oft enthält der String das gleiche Zeichen?
        /// Bsp.: Den Punkt (chr(46)
        /// </summary>
        /// <param name="_str"></param>
        /// <param name="_DezimalTrennzeichen"></param>
        /// <returns></returns>
        internal static int dtGetCharCount(this string _str, char _DezimalTrennzeichen) {
            // Counts occurrences by deleting every copy and comparing lengths: "1.2.3" with '.'
            // leaves "123", so 5 − 3 = 2.
            string _decString = _str.Replace(_DezimalTrennzeichen.ToString(), "");
            return _str.Length - _decString.Length;
        }

        /// <summary>
        /// "0123ABCdef" -> "0123"
        /// </summary>
        /// <param name="_text"></param>
        /// <returns></returns>
        internal static string dtRemoveAllCharacters(this string _text) {
            // Keeps only ASCII digits in their original order: "0123ABCdef" gives "0123" and
            // "a1b2" gives "12"; text with no digits yields "".
            List<char> _Zahlen = _text.ToCharArray().Where(c => _ZahlenChar.Contains(c)).ToList();

            string _rchar = "";
            foreach (char _r in _Zahlen) {
                _rchar += _r.ToString();
            }
            return _rchar;
        }

        /// <summary>
        /// "0123, abcdef" -> "0123"
        /// </summary>
        /// <param name="_text"></param>
        /// <returns></returns>
        internal static string dtRemoveAllCharacters(this string _text, char _DezimalTrennzeichen) {
            // Same filter, but the separator survives too, so "0123, abcdef" with ',' yields
            // "0123," and "1,2,3" stays "1,2,3"; the result is not checked for being a number.
            List<char> _Zahlen = _text.ToCharArray().Where(c => _ZahlenChar.Contains(c) || c == _DezimalTrennzeichen).ToList();

            string _rchar = "";
            foreach (char _r in _Zahlen) {
                _rchar += _r.ToString();
            }
            return _rchar;
        }

        /// <summary>
        /// ist "0123456789,0123456789" ein double?
        /// </summary>
        /// <param name="_text"></param>
        /// <param name="_DezimalTrennzeichen"></param>
        /// <param name="_EmptyStringIsFalse"></param>
        /// <returns></returns>
        internal static bool dtIsDouble(this string _text, char _DezimalTrennzeichen, bool _EmptyStringIsFalse) {

            if (_EmptyStringIsFalse && _text.Trim() == "") {
                return false;
            }

            // More than one separator rejects the text at once, for example "1,2,3" with ',',
            // before any pattern runs.
            if (dtGetCharCount(_text, _DezimalTrennzeichen) > 1) {
                return false;
            }
            // '.' and ',' each pick their single-separator pattern; any other character falls to
            // DezimalTrennzeichen.Both, which accepts either '.' or ',', so with ';' both "1.5"
            // and "1,5" pass. Every branch allows either sign and any length.
            switch (_DezimalTrennzeichen) {
                case ('.'):
                    return dtIsDouble(_text, DezimalTrennzeichen.Punkt, Vorzeichenprüfung.Both);
                case (','):
                    return dtIsDouble(_text, DezimalTrennzeichen.Komma, Vorzeichenprüfung.Both);
                default:
                    return dtIsDouble(_text, DezimalTrennzeichen.Both, Vorzeichenprüfung.Both);
            }
        }


        #endregion

        #region Validierung

        /// <summary>
        /// Prüft die Eignung des Dateinamens (Pfad ist egal)
        /// </summary>
        /// <param name="_text"></param>
        /// <returns></returns>
        internal static bool dtIsValidFileName(this string _text) {
            // Starts out true, so an empty name counts as valid; the loop stops at the first
            // listed character, so "a:b.txt" is false and "a.b.txt" is true.
            bool _ValidFilename = true;

            foreach (char _zti in _text.ToCharArray()) {
                if (_ZeichenUngültigDateinameChar.Contains(_zti)) {
                    _ValidFilename = false;
                    break;
                }
            }
            return _ValidFilename;
        }

        /// <summary>
        /// Ersetzt die "bösen" Zeichen im angegebenen String
        /// </summary>
        /// <param name="_text"></param>
        /// <param name="_ReplaceWith"></param>
        /// <returns></returns>
        internal static string dtToValidFileName(this string _text, string _ReplaceWith) {

            // Each of the nine characters is replaced in list order: "a/b:c" with "_" gives
            // "a_b_c", and an empty _ReplaceWith simply deletes them.
            foreach (string s in _ZeichenUngültigDateinameString) {
                _text = _text.Replace(s, _ReplaceWith);
            }
            return _text;
        }

        /// <summary>
        /// Prüft per Regex eine mutmaßliche E-Mail-Adresse auf Plausibilität.
        /// 
        /// http://www.codeproject.com/KB/recipes/Valid_Email_Address.aspx
        /// </summary>
        /// <param name="_eMail"></param>
        /// <returns></returns>
        internal static bool dtIsValidEmailAdress(this string _eMail) {
            // The pattern is the receiver and the address the argument, because dtMatchIt extends
            // the pattern string.
            return IsEmail.dtMatchIt(_eMail);
        }

        /// <summary>
        /// Wandelt einen sinnvollen Datumsstring in DateTime um.
        /// Sinn: 8 Stellen & 2 Trennzeichen &
        /// Erste/Zweite Stelle == Jahr || Dritte/Vierte == Jahr
        /// </summary>
        /// <param name="_dateString"></param>
        /// <param name="_DateDelimmeter"></param>
        /// <param name="_date"></param>
        /// <returns></returns>
        internal static bool dtToDate(this string _dateString, char _DateDelimmeter, out DateTime _date) {

            bool _isdate = false;
            // Every false return leaves _date at today's date, so callers must check the return
            // value rather than the out value.
            _date = DateTime.Today;

            // RemoveEmptyEntries drops empty pieces, so doubled delimiters such as "2021..03.05"
            // still give three parts.
            string[] _datearr = _dateString.Split(new char[] { _DateDelimmeter }, StringSplitOptions.RemoveEmptyEntries);

            if (_datearr.Length == 3) {
                string _jahr = "";
                string _tag = "";
                // The month is always the middle part and its length is not checked, so
                // "2021.3.05" is accepted.
                string _monat = _datearr[1];
                
                // Year-first order needs four characters first and two last: "2021-03-05" with '-'
                // gives 5 March 2021.
                if (_datearr[0].Length == 4 && _datearr[2].Length == 2) {
                    _jahr = _datearr[0];
                    _tag = _datearr[2];

                    try {
                        // Convert.ToInt16 throws on non-numeric or out-of-range parts and the
                        // DateTime constructor throws on impossible dates such as month 13 or 30
                        // February; either case ends in false.
                        _date = new DateTime(Convert.ToInt16(_jahr), Convert.ToInt16(_monat), Convert.ToInt16(_tag));
                        _isdate = true;
                    }
                    catch { 
                        return false; 
                    }
                }
                else if (_datearr[0].Length == 2 && _datearr[2].Length == 4) {
                    _jahr = _datearr[2];
                    _tag = _datearr[0];

                    try {
                        _date = new DateTime(Convert.ToInt16(_jahr), Convert.ToInt16(_monat), Convert.ToInt16(_tag));
                        _isdate = true;
                    }
                    catch {
                        return false;
                    }
                }
            }
            return _isdate;
        }

        #endregion

        #region Crypto

        /// <summary>
        /// MD5-Verschlüsselungsalgorithmus für einen Value
        /// </summary>
        /// <param name="_value"></param>
        /// <returns></returns>
        internal static String dtMd5Encrypt(this String _value) {
            // Passes the value to Security.md5.ToMD5 with its second argument set to true; the
            // hashing happens there.
            return Security.md5.ToMD5(_value, true);
        }


        /// <summary>
        /// SHA1-Hashwert (Einweg, nicht umkehrbar; Validierung durch erneutes Hashen und Vergleichen). Base64_Encoding
        /// </summary>
        /// <param name="_value"></param>
        /// <returns></returns>
        internal static string dtSHA1Encrypt(this string _value) {
            // Passes the value straight to Security.SHA1.Encrypt.
            return Security.SHA1.Encrypt(_value);
        }

        /// <summary>
        /// Nicht möglich: ein SHA1-Hashwert lässt sich nicht entschlüsseln, löst immer NotSupportedException aus
        /// </summary>
        /// <param name="_value"></param>
        /// <returns></returns>
        internal static string dtSHA1Decrypt(this string _value) {
            // Passes the value straight to Security.SHA1.Decrypt.
            return Security.SHA1.Decrypt(_value);
        }

        #endregion
        #endregion

        #endregion

        #region IEnumerable<T>-Extension

        #region List<String>

        /// <summary>
        /// Setzt alle Strings in der List auf UpperCase
        /// </summary>
        /// <param name="_InputList"></param>
        /// <returns></returns>
        internal static List<string> dtToUpper(this List<string> _InputList) {

            // Builds a new list and leaves the input unchanged; ToUpper uses the current culture,
            // and a null entry throws.
            return _InputList.ConvertAll<string>(_t => { return _t.ToUpper(); });

        }

        /// <summary>
        /// Wandelt einen AsciiCode in das zugehörige Zeichen um
        /// </summary>
        /// <param name="_asciiNr"></param>
        /// <returns></returns>
        internal static char dtToChar(this int _asciiNr) {

            Encoding _enc = Encoding.ASCII;
            byte[] _bytes = new byte[1];
            // Convert.ToByte throws an OverflowException for values below 0 or above 255.
            _bytes[0] = Convert.ToByte(_asciiNr);
            // ASCII decoding turns bytes above 127 into '?', so 65 gives 'A' but 200 gives '?'.
            return _enc.GetChars(_bytes)[0];

        }

        /// <summary>
        /// Liste mit Strings auf "nur einmalige" Einträge überprüfen.
        /// Unterscheidet Groß- und Kleinbuchstaben
        /// </summary>
        /// <param name="_Strings"></param>
        /// <returns></returns>
        internal static List<string> dtGetKeyList(this List<string> _Strings) {

            // Every group has at least one member, so the filter keeps them all and the result is
            // each distinct string once, in order of first appearance; the comparison is
            // case-sensitive, so "A" and "a" both stay.
            return _Strings.GroupBy(i => i)
                .Where(g => g.Count() >= 1)
                .Select(g => g.Key).ToList();
        }

        /// <summary>
        /// Keeps the strings that occur more than once, each listed once: {"a","b","a"} gives
        /// {"a"}.
        /// </summary>
        internal static List<string> dtGetDuplicates(this List<string> _Strings) {

            return _Strings.GroupBy(i => i)
                .Where(g => g.Count() > 1)
                .Select(g => g.Key).ToList();
        }

        /// <summary>
        /// Keeps the strings that occur exactly once: {"a","b","a"} gives {"b"}.
        /// </summary>
        internal static List<string> dtGetKeys(this List<string> _Strings) {
            return _Strings.GroupBy(i => i)
                .Where(g => g.Count() == 1)
                .Select(g => g.Key).ToList();
        }

        #region Gridview/DataTable Keys

        /// <summary>
        /// Marks one letter of each word in capitals so that, as far as the letters allow, no two
        /// words share a marked letter. Longer words are lowercased and resolved together;
        /// single-character words skip that step and are uppercased. Example {"Datei","Drucken"}:
        /// both start on 'd', the clash moves "datei" to 'a', giving "dAtei" and "Drucken".
        /// </summary>
        internal static List<string> dtToKeywordList(this List<string> _Words) {

            List<Keyword> _kwords = new List<Keyword>();
            List<string> _upperwords = _Words.Where(to => to.Length == 1).ToList();
            _Words = _Words.Where(to => to.Length > 1).ToList();

            foreach (string _w in _Words.ConvertAll(to => to.ToLower())) {
                _kwords.Add(new Keyword(_w));
            }

            // The return value is not used: GetKeyWords changes the Keyword objects and, when
            // words run out of letters, reorders this same list in place, and the later steps read
            // both.
            GetKeyWords(_kwords);

            // Single letters are added after all longer words, so the output order differs from
            // the input when the two are mixed.
            _kwords.AddRange(_upperwords.ConvertAll(to => new Keyword(to.ToUpper())).ToList());

            return _kwords.ConvertAll(to => to._ToKeyWordString());

        }

        /// <summary>
        /// Holds a lowercased word and the index of the letter currently chosen as its marker;
        /// GetKeyWords advances the index to resolve clashes and _ToKeyWordString renders the
        /// result.
        /// </summary>
        private class Keyword {

            private int _cIndex;

            /// <summary>
            /// Letter codes as UTF-16 values; GetKeyWords compares these across keywords to find
            /// clashes.
            /// </summary>
            private List<Int16> _AsAsciiList;

            List<char> _AsCharList;

            private string _Word;

            public int cIndex {
                get { return _cIndex; }
                set { _cIndex = value; }
            }

            /// <summary>
            /// True while the index still points at a real letter, not whether a further one
            /// exists, so SetNextIndex can push the index to Count, after which this turns false.
            /// </summary>
            public bool CanUseNextIndex {
                get {
                    return _cIndex < _AsAsciiList.Count;
                }
            }

            /// <summary>
            /// Once the index is past the end, the last letter stands in, so a word that has run
            /// out of letters still competes for its final letter.
            /// </summary>
            public Int16 AsciiByIndex {
                get {
                    return
                    (CanUseNextIndex) ? _AsAsciiList[_cIndex] : _AsAsciiList.Last();
                }
            }

            public Keyword(string _s) {
                _Word = _s.ToLower();
                _AsCharList = new List<char>();
                foreach (char c in _Word.ToCharArray()) {
                    _AsCharList.Add(c);
                }

                _AsAsciiList = _AsCharList.ConvertAll(to =>
                            Convert.ToInt16(to));

            }

            /// <summary>
            /// Moves the index on by one and returns the new value; nothing bounds it.
            /// </summary>
            public int SetNextIndex() {
                this._cIndex = ++this._cIndex;
                return this._cIndex;
            }

            /// <summary>
            /// An index past the last letter renders the whole word in capitals; otherwise only the
            /// letter at the index is raised, so index 1 of "datei" gives "dAtei".
            /// </summary>
            public string _ToKeyWordString() {

                string _word = "";
                int _ind = 0;

                if (_cIndex >= _AsAsciiList.Count) {
                    _word = _Word.ToUpper();
                    return _word;
                }
                foreach (Int16 _as in _AsAsciiList) {
                    if (_ind == _cIndex) {
                        _word += Convert.ToChar(_as).ToString().ToUpper();
                    }
                    else {
                        _word += Convert.ToChar(_as).ToString();
                    }
                    _ind++;
                }
                return _word;
            }
        }

        /// <summary>
        /// Finds the first letter code shared by two or more keywords, moves one of them on and
        /// recurses until no clash remains. Three copies of "ab" clash on 'a', then on 'b', until
        /// the first two run past their letters; they are moved to the end, and the list ends as
        /// "Ab", "AB", "AB".
        /// </summary>
        private static List<Keyword> GetKeyWords(List<Keyword> _kwords) {

            List<Int16> _letters = _kwords.ConvertAll(to => to.AsciiByIndex);

            // GroupBy keeps the order of first appearance, so the clash handled first is the first
            // letter, in list order, that appears more than once.
            IEnumerable<Int16> _duplicates = _letters.GroupBy(i => i)
                .Where(g => g.Count() > 1)
                .Select(g => g.Key);

            if (_duplicates.Count() > 0) {
                short _clash = _duplicates.First();

                // Per pass, only the first clashing keyword that still points at a real letter is
                // advanced; the others keep the contested letter for now.
                if (_kwords.Where(to => to.AsciiByIndex == _clash && to.CanUseNextIndex).Count() > 0) {

                    _kwords.Where(to => to.AsciiByIndex == _clash && to.CanUseNextIndex).First().SetNextIndex();

                    // The same list object is passed down, so reorderings made deeper in the
                    // recursion stay visible to the caller.
                    _kwords = GetKeyWords(_kwords);
                }
                else {
                    // Here every keyword on the clashing letter is already past its end, so the
                    // extra step leaves them rendered fully in capitals.
                    List<Keyword> _exhausted = _kwords.Where(to => to.AsciiByIndex == _clash).ToList();
                    List<Keyword> _others = _kwords.Where(to => !(to.AsciiByIndex == _clash)).ToList();
                    _exhausted.ForEach(delegate(Keyword to) {
                        to.SetNextIndex();
                        return;
                    });
                    // The exhausted words are shown in capitals; the clashes left among the others
                    // are resolved without them.
                    GetKeyWords(_others);

                    // Clearing and refilling keeps the caller's list object while putting the
                    // remaining words first and the exhausted ones last.
                    _kwords.Clear();
                    //Geänderte Keywörter ans Ende schieben
                    _kwords.AddRange(_others);
                    _kwords.AddRange(_exhausted);
                }
            }
            return _kwords;
        }
        #endregion

        internal static string dtToWcmatchString(this List<string> _strings) {
            // Joins with commas: {"a","b"} builds ",a,b" and the leading comma is cut to give
            // "a,b"; an empty list returns "" and a single item returns just that item.
            string _result = "";
            foreach (string _s in _strings) {
                _result = _result + "," + _s;
            }

            if (_result.Contains(','))
                return _result.Substring(1);
            else
                return _result;
        }
        #endregion

        #endregion

        #region Regex-Methoden

        /// <summary>
        /// Basis String-Ersetzer mit Regex
        /// Ggf. will man den Case ignorieren
        /// </summary>
        /// <param name="_txt"></param>
        /// <param name="_replace"></param>
        /// <param name="_with"></param>
        /// <param name="_IgnoreCase"></param>
        /// <returns></returns>
        internal static string dtReplace(this String _txt, String _replace, String _with, Boolean _IgnoreCase) {
            // _replace is a regex pattern and _with may use $ references, so dtReplace("a.b", ".",
            // "-", false) gives "---" because '.' matches any character; literal text needs
            // Regex.Escape.
            if (_IgnoreCase)
                return Regex.Replace(_txt, _replace, _with, RegexOptions.IgnoreCase);
            else
                return Regex.Replace(_txt, _replace, _with);
        }

        /// <summary>
        /// Guckt, ob "_txt" durch das Pattern "_rx" matcht. Wenn ja,
        /// True, wenn nein, False
        /// 
        /// Dürfte also ziemlich universell einzusetzen sein.
        /// </summary>
        /// <param name="_rx"></param>
        /// <param name="_txt"></param>
        /// <returns></returns>
        internal static bool dtMatchIt(this String _rx, String _txt) {
            // The pattern is the receiver, as in IsInteger.dtMatchIt("12"); a new Regex is built
            // on each call and an invalid pattern throws ArgumentException. Unanchored patterns
            // match anywhere in the text, while the class's own patterns carry ^ and $ and so test
            // the whole text.
            return new Regex(_rx).IsMatch(_txt);
        }

        /// <summary>
        /// "123" ist ein int? Ja
        /// </summary>
        /// <param name="_text"></param>
        /// <returns></returns>
        internal static bool dtIsInteger(this String _text) {
            // No sign restriction and no length limit.
            return dtIsInteger(_text, Vorzeichenprüfung.Both);
        }

        /// <summary>
        /// "12874" ist ein Int der Länge 5
        /// </summary>
        /// <param name="_text"></param>
        /// <param name="_Length"></param>
        /// <returns></returns>
        internal static bool dtIsInteger(this String _text, int _Length) {
            // With Length 5, "12874" and "-12874" pass and "1287" fails.
            return dtIsInteger(_text, Vorzeichenprüfung.Both, _Length);
        }

        /// <summary>
        /// Ist "874641" ein Int mit entweder positiv oder negativ?
        /// </summary>
        /// <param name="_text"></param>
        /// <param name="_Wie"></param>
        /// <param name="_Length"></param>
        /// <returns></returns>
        internal static bool dtIsInteger(this String _text, Vorzeichenprüfung _Wie, int _Length = -1) {

            // A Length of zero or below, including the default -1, means no length limit.
            if (_Length > 0) {
                switch (_Wie) {
                    case (Vorzeichenprüfung.Both):
                        // Replace swaps X for the number, so 5 turns {X} into {5}.
                        return IsInteger_Xlang.Replace("X", _Length.ToString()).dtMatchIt(_text);
                    case (Vorzeichenprüfung.NegativeOnly):
                        return IsInteger_negativ_Xlang.Replace("X", _Length.ToString()).dtMatchIt(_text);
                    case (Vorzeichenprüfung.PositiveOnly):
                        return IsInteger_positiv_Xlang.Replace("X", _Length.ToString()).dtMatchIt(_text);
                    // Enum values outside the three listed behave like Both.
                    default:
                        return IsInteger_Xlang.Replace("X", _Length.ToString()).dtMatchIt(_text);
                }
            }
            else {
                switch (_Wie) {
                    case (Vorzeichenprüfung.Both):
                        return IsInteger.dtMatchIt(_text);
                    case (Vorzeichenprüfung.NegativeOnly):
                        return IsInteger_negativ.dtMatchIt(_text);
                    case (Vorzeichenprüfung.PositiveOnly):
                        return IsInteger_positiv.dtMatchIt(_text);
                    default:
                        return IsInteger.dtMatchIt(_text);

                }
            }
        }

        /// <summary>
        /// Ist "874018,78" ein Double [Vorzeichen egal]
        /// </summary>
        /// <param name="_text"></param>
        /// <param name="_delim"></param>
        /// <param name="_Wie"></param>
        /// <param name="_Length"></param>
        /// <returns></returns>
        internal static bool dtIsDouble(this String _text, DezimalTrennzeichen _delim, Vorzeichenprüfung _Wie, int _Length = -1) {

            // In this branch Length caps the decimal places, not the total digits. The integer
            // test alone needs exactly Length digits, but the double pattern's optional fraction
            // also accepts plain integers of any length, so with Length 2 both "12345" and "1,25"
            // pass while "1,255" fails.
            if (_Length > 0) {
                switch (_Wie) {
                    case (Vorzeichenprüfung.Both):

                        switch (_delim) {
                            case (DezimalTrennzeichen.Komma):
                                return IsInteger_Xlang.Replace("X", _Length.ToString()).dtMatchIt(_text)
                                    || IsDouble_Komma_Xdecimals.Replace("X", _Length.ToString()).dtMatchIt(_text);
                            case (DezimalTrennzeichen.Punkt):
                                return IsInteger_Xlang.Replace("X", _Length.ToString()).dtMatchIt(_text)
                                    || IsDouble_Punkt_Xdecimals.Replace("X", _Length.ToString()).dtMatchIt(_text);
                            default:
                                return IsInteger_Xlang.Replace("X", _Length.ToString()).dtMatchIt(_text)
                                    || IsDouble_PunktOrKomma_Xdecimals.Replace("X", _Length.ToString()).dtMatchIt(_text);
                        }

                    // Both alternatives need the leading minus: "-1,5" passes and "1,5" fails.
                    case (Vorzeichenprüfung.NegativeOnly):

                        switch (_delim) {
                            case (DezimalTrennzeichen.Komma):
                                return IsInteger_negativ_Xlang.Replace("X", _Length.ToString()).dtMatchIt(_text)
                                    || IsDouble_negativ_Komma_Xdecimals.Replace("X", _Length.ToString()).dtMatchIt(_text);
                            case (DezimalTrennzeichen.Punkt):
                                return IsInteger_negativ_Xlang.Replace("X", _Length.ToString()).dtMatchIt(_text)
                                    || IsDouble_negativ_Punkt_Xdecimals.Replace("X", _Length.ToString()).dtMatchIt(_text);
                            default:
                                return IsInteger_negativ_Xlang.Replace("X", _Length.ToString()).dtMatchIt(_text)
                                    || IsDouble_negativ_PunktOrKomma_Xdecimals.Replace("X", _Length.ToString()).dtMatchIt(_text);


                        }
                    // Both alternatives reject any sign, so "-1,5" fails.
                    case (Vorzeichenprüfung.PositiveOnly):

                        switch (_delim) {
                            case (DezimalTrennzeichen.Komma):
                                return IsInteger_positiv_Xlang.Replace("X", _Length.ToString()).dtMatchIt(_text)
                                    || IsDouble_positiv_Komma_Xdecimals.Replace("X", _Length.ToString()).dtMatchIt(_text);
                            case (DezimalTrennzeichen.Punkt):
                                return IsInteger_positiv_Xlang.Replace("X", _Length.ToString()).dtMatchIt(_text)
                                    || IsDouble_positiv_Punkt_Xdecimals.Replace("X", _Length.ToString()).dtMatchIt(_text);
                            default:
                                return IsInteger_positiv_Xlang.Replace("X", _Length.ToString()).dtMatchIt(_text)
                                    || IsDouble_positiv_PunktOrKomma_Xdecimals.Replace("X", _Length.ToString()).dtMatchIt(_text);
                        }

                    // Enum values outside the three listed behave like Both.
                    default:


                        switch (_delim) {
                            case (DezimalTrennzeichen.Komma):
                                return IsInteger_Xlang.Replace("X", _Length.ToString()).dtMatchIt(_text)
                                    || IsDouble_Komma_Xdecimals.Replace("X", _Length.ToString()).dtMatchIt(_text);
                            case (DezimalTrennzeichen.Punkt):
                                return IsInteger_Xlang.Replace("X", _Length.ToString()).dtMatchIt(_text)
                                    || IsDouble_Punkt_Xdecimals.Replace("X", _Length.ToString()).dtMatchIt(_text);
                            default:
                                return IsInteger_Xlang.Replace("X", _Length.ToString()).dtMatchIt(_text)
                                    || IsDouble_PunktOrKomma_Xdecimals.Replace("X", _Length.ToString()).dtMatchIt(_text);
                        }

                }
            }
            else {
                // Without a length the fraction may have any number of digits, and the integer
                // pattern accepts nothing that the double pattern does not, so the result equals
                // the double pattern alone: with Punkt, "-3" and "-3.25" pass and "3,25" fails.
                switch (_Wie) {
                    case (Vorzeichenprüfung.Both):

                        switch (_delim) {
                            case (DezimalTrennzeichen.Komma):
                                return IsInteger.dtMatchIt(_text)
                                    || IsDouble_Komma.dtMatchIt(_text);
                            case (DezimalTrennzeichen.Punkt):
                                return IsInteger.dtMatchIt(_text)
                                    || IsDouble_Punkt.dtMatchIt(_text);
                            default:
                                return IsInteger.dtMatchIt(_text)
                                    || IsDouble_PunktOrKomma.dtMatchIt(_text);
                        }

                    case (Vorzeichenprüfung.NegativeOnly):

                        switch (_delim) {
                            case (DezimalTrennzeichen.Komma):
                                return IsInteger_negativ.dtMatchIt(_text)
                                    || IsDouble_negativ_Komma.dtMatchIt(_text);
                            case (DezimalTrennzeichen.Punkt):
                                return IsInteger_negativ.dtMatchIt(_text)
                                    || IsDouble_negativ_Punkt.dtMatchIt(_text);
                            default:
                                return IsInteger_negativ.dtMatchIt(_text)
                                    || IsDouble_negativ_PunktOrKomma.dtMatchIt(_text);


                        }
                    case (Vorzeichenprüfung.PositiveOnly):

                        switch (_delim) {
                            case (DezimalTrennzeichen.Komma):
                                return IsInteger_positiv.dtMatchIt(_text)
                                    || IsDouble_positiv_Komma.dtMatchIt(_text);
                            case (DezimalTrennzeichen.Punkt):
                                return IsInteger_positiv.dtMatchIt(_text)
                                    || IsDouble_positiv_Punkt.dtMatchIt(_text);
                            default:
                                return IsInteger_positiv.dtMatchIt(_text)
                                    || IsDouble_positiv_PunktOrKomma.dtMatchIt(_text);
                        }

                    default:

                        switch (_delim) {
                            case (DezimalTrennzeichen.Komma):
                                return IsInteger.dtMatchIt(_text)
                                    || IsDouble_Komma.dtMatchIt(_text);
                            case (DezimalTrennzeichen.Punkt):
                                return IsInteger.dtMatchIt(_text)
                                    || IsDouble_Punkt.dtMatchIt(_text);
                            default:
                                return IsInteger.dtMatchIt(_text)
                                    || IsDouble_PunktOrKomma.dtMatchIt(_text);
                        }

                }
            }
        }

        #endregion

        #region Rückwärts

        /// <summary>
        /// "12354884683" querlesbar gemacht
        /// </summary>
        /// <param name="_this"></param>
        /// <returns></returns>
        internal static string dtReverse(this string _this) {
            // Reverses character by character: "123" gives "321" and an empty string stays empty.
            return new string(_this.ToCharArray().Reverse().ToArray());
        }
        #endregion
    }
}
