using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Licensing
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="License.ILicenseService")]
    public interface ILicenseService
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicenseService/CheckLicense", ReplyAction="http://tempuri.org/ILicenseService/CheckLicenseResponse")]
        LicenseInfo CheckLicense(LicenseInfo _clientGeneratedLicenseInfo, bool _createTestLicense, int _testDuration);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicenseService/CheckLicense", ReplyAction="http://tempuri.org/ILicenseService/CheckLicenseResponse")]
        System.Threading.Tasks.Task<LicenseInfo> CheckLicenseAsync(LicenseInfo _clientGeneratedLicenseInfo, bool _createTestLicense, int _testDuration);
    }
}
