// STAND-IN for the licence server, NOT the real licence server.
// It hosts the project's ILicenseService (BasicHttpBinding) and ALWAYS refuses: every answer is a
// LicenseInfo with IsValid = false. It grants no licence, test licences included.
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Licensing;

namespace LicenseServer
{
    /// <summary>Stand-in service: echoes the request's data and refuses.</summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class RefusingLicenseService : ILicenseService
    {
        public const string RefusalMessage =
            "Lizenz abgelehnt: Dies ist der Stand-in des Lizenzservers, er erteilt keine Lizenzen (auch keine Testlizenzen).";

        public LicenseInfo CheckLicense(LicenseInfo _clientGeneratedLicenseInfo, bool _createTestLicense, int _testDuration)
        {
            LicenseInfo _in = _clientGeneratedLicenseInfo ?? new LicenseInfo();
            Console.WriteLine("Anfrage: Programm={0}, Version={1}, CAD={2}, Rechner={3}, Testlizenz={4}, Testdauer={5} -> abgelehnt",
                _in.ToolName, _in.ToolVersion, _in.CADSystem, _in.MachineId, _createTestLicense, _testDuration);
            return new LicenseInfo
            {
                ToolName = _in.ToolName,
                ToolVersion = _in.ToolVersion,
                CADSystem = _in.CADSystem,
                AuthorId = _in.AuthorId,
                LicenseId = _in.LicenseId,
                MachineId = _in.MachineId,
                IsValid = false,
                Message = RefusalMessage,
                ExpirationDate = null,
            };
        }

        public Task<LicenseInfo> CheckLicenseAsync(LicenseInfo _clientGeneratedLicenseInfo, bool _createTestLicense, int _testDuration)
        {
            return Task.FromResult(CheckLicense(_clientGeneratedLicenseInfo, _createTestLicense, _testDuration));
        }
    }

    public static class Program
    {
        /// <summary>Same as the default of FlurBoundary.Properties.Settings.LicenseServiceAddress.</summary>
        public const string DefaultAddress = "http://127.0.0.1:8733/LicenseService";

        /// <summary>
        /// LicenseServer.exe [address]. Runs until the process is killed.
        /// </summary>
        public static int Main(string[] args)
        {
            string _address = args.Length > 0 ? args[0] : DefaultAddress;
            using (ServiceHost _host = new ServiceHost(new RefusingLicenseService()))
            {
                _host.AddServiceEndpoint(typeof(ILicenseService), new BasicHttpBinding(), new Uri(_address));
                _host.Open();
                Console.WriteLine("Lizenzserver (Stand-in) lauscht auf " + _address);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
