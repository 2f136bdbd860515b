using System;
using System.Text;
using Crypto = System.Security.Cryptography;

namespace csExtensions.Security {
    /// <summary>
    /// MD5-Hashwerte von Zeichenfolgen
    /// </summary>
    internal static class md5 {

        /// <summary>
        /// liefert den MD5-Hashwert der UTF-8-Bytes des Values als Hex-Zeichenfolge (32 Zeichen)
        /// </summary>
        /// <param name="_value">Value</param>
        /// <param name="_UpperCase">true = Hex in Großbuchstaben, false = in Kleinbuchstaben</param>
        /// <returns>MD5-Hashwert als Hex</returns>
        internal static string ToMD5(string _value, bool _UpperCase) {
            byte[] _hash;
            using (Crypto.MD5 _md5 = Crypto.MD5.Create()) {
                _hash = _md5.ComputeHash(Encoding.UTF8.GetBytes(_value));
            }
            string _format = _UpperCase ? "X2" : "x2";
            StringBuilder _sb = new StringBuilder(_hash.Length * 2);
            foreach (byte _b in _hash) _sb.Append(_b.ToString(_format));
            return _sb.ToString();
        }
    }

    /// <summary>
    /// SHA1-Hashwerte von Zeichenfolgen (Einweg, nicht umkehrbar)
    /// </summary>
    internal static class SHA1 {

        /// <summary>
        /// liefert den SHA1-Hashwert der UTF-8-Bytes des Values, Base64-codiert
        /// </summary>
        /// <param name="_value">Value</param>
        /// <returns>SHA1-Hashwert als Base64</returns>
        internal static string Encrypt(string _value) {
            using (Crypto.SHA1 _sha1 = Crypto.SHA1.Create()) {
                return Convert.ToBase64String(_sha1.ComputeHash(Encoding.UTF8.GetBytes(_value)));
            }
        }

        /// <summary>
        /// nicht möglich: ein SHA1-Hashwert lässt sich nicht in den Klartext zurückwandeln.
        /// Löst immer eine NotSupportedException aus.
        /// </summary>
        /// <param name="_value">Base64-codierter SHA1-Hashwert</param>
        /// <returns>kehrt nie zurück</returns>
        internal static string Decrypt(string _value) {
            throw new NotSupportedException("Ein SHA1-Hashwert kann nicht entschlüsselt werden: SHA1 ist ein Einweg-Hash, aus dem sich der Klartext nicht zurückgewinnen lässt. Zur Prüfung den Klartext erneut mit Encrypt hashen und die Ergebnisse vergleichen.");
        }
    }
}
