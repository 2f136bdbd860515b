using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace FlurBoundary.ToolMain
{
    internal static class Tools
    {
        /// <summary>
        /// Rechner-Kennung: MD5 (16 Bytes) über rechnerfeste Angaben (Rechnername, Zahl der
        /// Prozessoren, Betriebssystem-Plattform und, wo vorhanden, /etc/machine-id), geschrieben
        /// wie BitConverter.ToString ("E9-F7-...").
        /// </summary>
        internal static string GenerateMachineId()
        {
            StringBuilder _data = new StringBuilder();
            _data.Append(Environment.MachineName).Append('|');
            _data.Append(Environment.ProcessorCount).Append('|');
            _data.Append(Environment.OSVersion.Platform).Append('|');
            try
            {
                if (File.Exists("/etc/machine-id"))
                {
                    _data.Append(File.ReadAllText("/etc/machine-id").Trim());
                }
            }
            catch (Exception)
            {
                // unreadable: the hash is built from the other values
            }
            using (MD5 _md5 = MD5.Create())
            {
                return BitConverter.ToString(_md5.ComputeHash(Encoding.UTF8.GetBytes(_data.ToString())));
            }
        }
    }
}
