// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Security
{
    public interface ITlsCommunicationValidator
    {
        bool IsTlsCommunicationEnforced(string stChannelString, PELTELOR.ElreVia.Core.Device.IDeviceIdentification devident, System.Guid guidDeviceObject);

        System.Security.Cryptography.X509Certificates.X509Certificate SelectCertForClientAuthentication(string stServerName, System.Security.Cryptography.X509Certificates.X509CertificateCollection localCertificates, System.Security.Cryptography.X509Certificates.X509Certificate remoteCertificate, string[] acceptableIssuers);

        bool ValidateServerCert(string stNodeName, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors);

        void CheckTlsStream(string stNodeName, System.Net.Security.SslStream sslStream);

        PELTELOR.ElreVia.Core.Device.ValidationSupport CheckValidationSupport(string stNodeName, PELTELOR.ElreVia.Core.Device.IDeviceIdentification ident, System.Guid objectGuid);
    }
}
