using System.Configuration;

namespace FlurBoundary.Properties
{
    /// <summary>
    /// Einstellungen des Plug-ins. Einzige Einstellung: die Adresse des Lizenzdienstes
    /// (anwendungsbezogen, Vorgabe: dieser Rechner).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>Adresse des Lizenzdienstes (ILicenseService, BasicHttpBinding).</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:8733/LicenseService")]
        public string LicenseServiceAddress
        {
            get { return (string)this["LicenseServiceAddress"]; }
        }
    }
}
