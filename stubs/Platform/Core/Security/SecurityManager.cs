// Stand-in for the platform's security manager (the security plug-in, 040, is not in the build):
// nothing of it is supported and nothing enforced. No channel is encrypted (no TLS validator), no
// certificate is trusted, and what would need a certificate (encrypting, signing) is refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Security
{
    [SystemInterface("PELTELOR.ElreVia.Core.Security.ISecurityManager")]
    public class SecurityManager : ISecurityManager4, IX509CertificateProvider
    {
        private const string NONE = "No security plug-in is loaded.";

        public IX509CertificateProvider X509CertificateProvider
        {
            get { return this; }
        }

        public IX509UIProvider X509UIProvider
        {
            get { return null; }
        }

        public IX509CurrentUser CurrentUser
        {
            get { return null; }
            set { throw new NotSupportedException(NONE); }
        }

        public ITlsCommunicationValidator GetTlsCommunicationValidator(string stChannelString, IDeviceIdentification devident, Guid guidDeviceObject)
        {
            return null;
        }

        public Stream LoadEncryptedStream(X509Certificate2 certWithPrivateKey, Stream inputStream, string stStreamName, out IList<X509Certificate2> x509CircleOfTrust, out IList<string> missingCertificates)
        {
            throw new X509UsageException(X509UseCase.EncryptProject, NONE);
        }

        public void SaveEncryptedStream(Stream streamToEncrypt, IList<X509Certificate2> circleOfTrust, Stream outputStream)
        {
            throw new X509UsageException(X509UseCase.EncryptProject, NONE);
        }

        public byte[] SignBytesPkcs7(X509UseCase useCase, X509Certificate2 certWithPrivateKey, byte[] bytesToSign, string stSource, out DateTime timestamp)
        {
            throw new X509UsageException(useCase, NONE);
        }

        /// <summary>Nobody hears the warning, so an enforced use case cannot be satisfied.</summary>
        public void RaiseX509CertificateWarning(object sender, X509CertificateWarningEventArgs e)
        {
            throw new X509UsageException(X509UseCase.EncryptProject, NONE);
        }

        public byte[] SignAndEncryptBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, X509Certificate2Collection certsForEncryption, byte[] encryptionConfig, string stAppName, out byte[] hmac)
        {
            throw new X509UsageException(useCase, NONE);
        }

        public byte[] EncryptBytesAES(X509UseCase useCase, byte[] key, byte[] data, string stAppName, out byte[] prefix, out byte[] hmac)
        {
            throw new X509UsageException(useCase, NONE);
        }

        public byte[] SignBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, byte[] data, string stAppName)
        {
            throw new X509UsageException(useCase, NONE);
        }

        public Oid DigestAlgorithm
        {
            get { return null; }
        }

        public Oid EncryptionAlgorithm
        {
            get { return null; }
        }

        /// <summary>No certificate is trusted.</summary>
        public IList<X509Certificate2> GetX509CircleOfTrust(X509UseCase useCase, object arg1)
        {
            return new List<X509Certificate2>();
        }

        public X509Certificate2 GetCertForThumbprint(X509UseCase useCase, string stThumbprint)
        {
            return null;
        }

        public bool IsUseCaseEnforced(X509UseCase useCase)
        {
            return false;
        }

        public bool IsUseCaseSupported(X509UseCase useCase)
        {
            return false;
        }

        public void ValidateCertificates(X509UseCase useCase, X509Certificate2Collection certificates, DateTime signingTime)
        {
            throw new X509UsageException(useCase, NONE);
        }

        public DateTime GetUtcTimeStamp(X509UseCase useCase)
        {
            return DateTime.UtcNow;
        }

        public void Initialize(ISecurityManager securityManager)
        {
        }
    }
}
