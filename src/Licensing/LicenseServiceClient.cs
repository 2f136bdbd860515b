using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Licensing
{
    /// <summary>
    /// WCF-Client des Lizenzdienstes (BasicHttpBinding), wie ihn die generierten Attribute von
    /// ILicenseService vorsehen. Die Adresse gibt der Aufrufer vor (FlurBoundary liest sie aus
    /// Properties.Settings.LicenseServiceAddress).
    /// </summary>
    public class LicenseServiceClient : ClientBase<ILicenseService>, ILicenseService
    {
        /// <summary>Client für <paramref name="address"/> mit BasicHttpBinding; alle Zeitgrenzen (Öffnen, Senden, Empfangen, Schließen) sind <paramref name="timeout"/>.</summary>
        public LicenseServiceClient(string address, TimeSpan timeout)
            : base(new BasicHttpBinding { OpenTimeout = timeout, SendTimeout = timeout, ReceiveTimeout = timeout, CloseTimeout = timeout },
                   new EndpointAddress(address))
        {
        }

        public LicenseInfo CheckLicense(LicenseInfo _clientGeneratedLicenseInfo, bool _createTestLicense, int _testDuration)
        {
            return Channel.CheckLicense(_clientGeneratedLicenseInfo, _createTestLicense, _testDuration);
        }

        /// <summary>
        /// Runs the synchronous CheckLicense on the thread pool. (Mono's WCF client sends the
        /// Task-based twin as a "CheckLicenseAsync" request, which a service rejects; the
        /// synchronous call sends the same message on every runtime.)
        /// </summary>
        public Task<LicenseInfo> CheckLicenseAsync(LicenseInfo _clientGeneratedLicenseInfo, bool _createTestLicense, int _testDuration)
        {
            return Task.Run(() => Channel.CheckLicense(_clientGeneratedLicenseInfo, _createTestLicense, _testDuration));
        }
    }
}
