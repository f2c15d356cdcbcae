// Stand-in for the platform's security manager, the version that signs and encrypts the application
// code of a download and validates the TLS communication of a channel.
namespace PELTELOR.ElreVia.Core.Security
{
    public interface ISecurityManager4 : ISecurityManager3
    {
        PELTELOR.ElreVia.Core.Security.ITlsCommunicationValidator GetTlsCommunicationValidator(string stChannelString, PELTELOR.ElreVia.Core.Device.IDeviceIdentification devident, System.Guid guidDeviceObject);

        byte[] SignAndEncryptBytesCms(PELTELOR.ElreVia.Core.Security.X509UseCase l7MessageProtection, System.Security.Cryptography.X509Certificates.X509Certificate2 certForSigning, System.Security.Cryptography.X509Certificates.X509Certificate2Collection certsForEncryption, byte[] encryptionConfig, string stAppName, out byte[] hmac);

        byte[] EncryptBytesAES(PELTELOR.ElreVia.Core.Security.X509UseCase l7MessageProtection, byte[] key, byte[] data, string stAppName, out byte[] prefix, out byte[] hmac);

        byte[] SignBytesCms(PELTELOR.ElreVia.Core.Security.X509UseCase l7MessageProtection, System.Security.Cryptography.X509Certificates.X509Certificate2 certForSigning, byte[] data, string stAppName);
    }
}
