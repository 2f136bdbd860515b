using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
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
        public LicenseServiceClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        /// <summary>Client für <paramref name="address"/> mit BasicHttpBinding und kurzer Zeitgrenze.</summary>
        public LicenseServiceClient(string address, TimeSpan timeout)
            : this(CreateBinding(timeout), new EndpointAddress(address))
        {
        }

        /// <summary>BasicHttpBinding, dessen Zeitgrenzen (Öffnen, Senden, Empfangen, Schließen) alle <paramref name="timeout"/> sind.</summary>
        public static BasicHttpBinding CreateBinding(TimeSpan timeout)
        {
            return new BasicHttpBinding
            {
                OpenTimeout = timeout,
                SendTimeout = timeout,
                ReceiveTimeout = timeout,
                CloseTimeout = timeout,
            };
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
