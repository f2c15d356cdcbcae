// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Security
{
    public interface ISecurityManager2 : PELTELOR.ElreVia.Core.Security.ISecurityManager
    {
        PELTELOR.ElreVia.Core.IX509CertificateProvider X509CertificateProvider { get; }

        PELTELOR.ElreVia.Core.IX509UIProvider X509UIProvider { get; }

        PELTELOR.ElreVia.Core.Security.IX509CurrentUser CurrentUser { get; set; }

        PELTELOR.ElreVia.Core.Security.ITlsCommunicationValidator GetTlsCommunicationValidator(string stNodeName, PELTELOR.ElreVia.Core.Device.IDeviceIdentification ident, System.Guid objectGuid);
    }
}
