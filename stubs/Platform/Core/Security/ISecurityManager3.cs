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

        /// <summary>Signs with one certificate (when given) and encrypts for several (CMS); the signature comes out apart.</summary>
        byte[] SignAndEncryptBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, X509Certificate2Collection certsForEncryption, byte[] bytesToSignAndEncrypt, string stSource, out byte[] signature);

        /// <summary>Encrypts with a 256 bit AES key in counter mode; the counter start and the HMAC of the result come out apart.</summary>
        byte[] EncryptBytesAES(X509UseCase useCase, byte[] key, byte[] input, string stSource, out byte[] IV, out byte[] HMAC);

        /// <summary>A detached CMS signature of the bytes.</summary>
        byte[] SignBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, byte[] bytesToSign, string stSource);
    }
}
