using System;
using System.Runtime.Serialization;

namespace Licensing
{
    /// <summary>
    /// Lizenzdaten, die der Client mit CheckLicense an den Lizenzserver sendet und die der Server
    /// als Antwort zurückgibt. Nur die Angaben, die LicenseWorker liest oder schreibt.
    /// </summary>
    [DataContract]
    public class LicenseInfo
    {
        /// <summary>Kennung des Programms (z. B. "FlurBoundary").</summary>
        [DataMember]
        public string ToolName { get; set; }

        /// <summary>Version, die der Aufrufer übergibt (mInitialize: "R18.200").</summary>
        [DataMember]
        public string ToolVersion { get; set; }

        /// <summary>CAD-System (z. B. "AutoCAD").</summary>
        [DataMember]
        public string CADSystem { get; set; }

        /// <summary>Kennung des Autors.</summary>
        [DataMember]
        public string AuthorId { get; set; }

        /// <summary>Lizenz-Kennung des Programms, wie der Aufrufer sie übergibt (mInitialize: 0).</summary>
        [DataMember]
        public int LicenseId { get; set; }

        /// <summary>Rechner-Kennung (Tools.GenerateMachineId).</summary>
        [DataMember]
        public string MachineId { get; set; }

        /// <summary>Antwort des Servers: ist die Lizenz gültig?</summary>
        [DataMember]
        public bool IsValid { get; set; }

        /// <summary>Antwort des Servers: Meldung zur Lizenz.</summary>
        [DataMember]
        public string Message { get; set; }

        /// <summary>Antwort des Servers: Ablaufdatum der Lizenz, falls der Server eines nennt.</summary>
        [DataMember]
        public DateTime? ExpirationDate { get; set; }
    }
}
