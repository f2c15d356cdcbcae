// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Security
{
    public interface ISecurityManager2 : ISecurityManager
    {
        IX509CertificateProvider X509CertificateProvider { get; }

        IX509UIProvider X509UIProvider { get; }

        IX509CurrentUser CurrentUser { get; set; }

        ITlsCommunicationValidator GetTlsCommunicationValidator(string stNodeName, IDeviceIdentification ident, Guid objectGuid);
    }
}
