// Stand-in for the platform (declared from what its callers use).
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Security
{
    public interface ITlsCommunicationValidator
    {
        bool IsTlsCommunicationEnforced(string stChannelString, IDeviceIdentification devident, Guid guidDeviceObject);

        X509Certificate SelectCertForClientAuthentication(string stServerName, X509CertificateCollection localCertificates, X509Certificate remoteCertificate, string[] acceptableIssuers);

        bool ValidateServerCert(string stNodeName, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors);

        void CheckTlsStream(string stNodeName, SslStream sslStream);

        ValidationSupport CheckValidationSupport(string stNodeName, IDeviceIdentification ident, Guid objectGuid);
    }
}
