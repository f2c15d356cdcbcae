// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Core.Security
{
    public interface ISecurityManager3 : ISecurityManager2
    {
        /// <summary>Decrypts a stream that SaveEncryptedStream wrote for a circle of trust.</summary>
        Stream LoadEncryptedStream(X509Certificate2 certWithPrivateKey, Stream inputStream, string stStreamName, out IList<X509Certificate2> x509CircleOfTrust, out IList<string> missingCertificates);

        void SaveEncryptedStream(Stream streamToEncrypt, IList<X509Certificate2> circleOfTrust, Stream outputStream);

        byte[] SignBytesPkcs7(X509UseCase useCase, X509Certificate2 certWithPrivateKey, byte[] bytesToSign, string stSource, out DateTime timestamp);

        void RaiseX509CertificateWarning(object sender, X509CertificateWarningEventArgs e);
    }
}
