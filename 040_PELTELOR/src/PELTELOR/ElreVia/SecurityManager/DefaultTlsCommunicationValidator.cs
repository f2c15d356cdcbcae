/*
 * Handles the certificate checks for TLS connections to a controller node. It decides whether TLS
 * is required for the current user, whether a server certificate is accepted, which client
 * certificate to present, and whether a finished stream may be used. Every decision reads shared
 * state from SecurityManager.Singleton: the current user, the certificate provider, the UI
 * provider and the configured TLS support. For a chain error the user may be prompted, either to
 * install the certificate into the "Controller Certificates" store or to view its details.
 * Rejections either return false, which fails the handshake, or throw TlsCommunicationException
 * with a readable reason.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Security;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Device;
using System.Net.Security;
using System.Windows.Forms;
using PELTELOR.ElreVia.SecurityManager.UI;

namespace PELTELOR.ElreVia.SecurityManager
{
    public class DefaultTlsCommunicationValidator : ITlsCommunicationValidator
    {
        /// <summary>
        /// One shared instance serves every connection, which works because the class has no
        /// instance fields.
        /// </summary>
        internal static DefaultTlsCommunicationValidator Singleton = new DefaultTlsCommunicationValidator();

        public ValidationSupport CheckValidationSupport(string stNodeName, IDeviceIdentification ident, Guid objectGuid)
        {
            // Reports ValueOnly for every node, identification and object.
            return ValidationSupport.ValueOnly;
        }

        public bool IsTlsCommunicationEnforced(string stNodeName, IDeviceIdentification ident, Guid objectGuid)
        {
            // Only an X509User carries the enforcement flag, so any other user type, or no user at
            // all, yields false.
            return (SecurityManager.Singleton.CurrentUser is X509User) ? ((X509User)SecurityManager.Singleton.CurrentUser).IsCommEncryptionEnforced : false;      
        }

        public bool ValidateServerCert(string stNodeName, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // A null certificate also fails this test, so it is rejected before any of the
            // X509Certificate2 members below are used.
            if (!(certificate is X509Certificate2))
                return false;
            X509Certificate2 serverCert = certificate as X509Certificate2;

            // Even without platform policy errors, a provider that offers the extended interface
            // must still accept the certificate for the controller use case; other providers
            // accept it directly.
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                if (SecurityManager.Singleton.X509CertificateProvider is IX509CertificateProvider2)
                {
                    bool bCertExpired, bWrongKeyUsage;
                    if (!((IX509CertificateProvider2)SecurityManager.Singleton.X509CertificateProvider)
                        .VerifyCertificate(X509UseCase.TLSClientPlcCert, serverCert, DateTime.Now, out bCertExpired, out bWrongKeyUsage))
                    {
                        // Expiry and wrong key usage throw with the subject name so the user sees
                        // a reason, while any other verification failure just fails the handshake.
                        if (bCertExpired)
                            throw new TlsCommunicationException(Resources.Error_TlsComm_PlcCertExpired + Environment.NewLine + Environment.NewLine + serverCert.SubjectName.Name);
                        else if (bWrongKeyUsage)
                            throw new TlsCommunicationException(Resources.Error_TlsComm_CertWrongKeyUsage + Environment.NewLine + Environment.NewLine + serverCert.SubjectName.Name);
                        else // not verified => TLS connect will fail because of trust on certificate
                            return false;
                    }
                }
                return true;
            }

            // The name mismatch is tested first, so a certificate with both a name mismatch and
            // chain errors throws instead of prompting.
            if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateNameMismatch) == SslPolicyErrors.RemoteCertificateNameMismatch)
            {
                throw new TlsCommunicationException(Resources.Error_TlsComm_CertWrongPlcName + Environment.NewLine + Environment.NewLine + serverCert.SubjectName.Name);
            }
            else if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateChainErrors) == SslPolicyErrors.RemoteCertificateChainErrors)
            {
                // Prompting needs both a UI service and a main window; without them, chain errors
                // fall through to return false.
                if (SecurityManager.Singleton.X509UIProvider is IX509UIService && APEnvironment.FrameForm != null)
                {
                    if (SecurityManager.Singleton.X509CertificateProvider is DefaultX509CertificateProvider)
                    {
                        // direct prompt for automatic fix (install certificate to "Controller Certificates" store) 
                        bool bCertExpired, bWrongKeyUsage;
                        // Expiry and wrong key usage still throw here, but other verification
                        // failures go on to the store lookup and the install prompt.
                        if (!((IX509CertificateProvider2)SecurityManager.Singleton.X509CertificateProvider)
                            .VerifyCertificate(X509UseCase.TLSClientPlcCert, serverCert, DateTime.Now, out bCertExpired, out bWrongKeyUsage))
                        {
                            string text = Resources.Generic_Thumbprint + " [" + serverCert.Thumbprint + "]" + Environment.NewLine + Environment.NewLine + serverCert.SubjectName.Name;
                            if (bCertExpired)
                                throw new TlsCommunicationException(Resources.Error_TlsComm_PlcCertExpired + Environment.NewLine + Environment.NewLine + text);
                            else if (bWrongKeyUsage)
                                throw new TlsCommunicationException(Resources.Error_TlsComm_CertWrongKeyUsage + Environment.NewLine + Environment.NewLine + text);
                        }

                        X509Certificate2 foundCertificate = null;
                        string certStoreName = String.Empty;
                        foundCertificate = ((IX509CertificateProvider2)SecurityManager.Singleton.X509CertificateProvider)
                            .GetCertForThumbprint(X509UseCase.TLSClientPlcCert, serverCert.Thumbprint, out certStoreName);
                        // A copy already installed in "Controller Certificates" that verifies is
                        // accepted without a prompt, for example on reconnecting after the user
                        // approved the install earlier.
                        if (foundCertificate != null && certStoreName == "Controller Certificates"
                            && ((IX509CertificateProvider2)SecurityManager.Singleton.X509CertificateProvider)
                            .VerifyCertificate(X509UseCase.TLSClientPlcCert, foundCertificate, DateTime.Now, out bCertExpired, out bWrongKeyUsage))
                        {
                            return true;
                        }

                        string prompt = String.Format(Resources.Prompt_UntrustedServerCert_InstallDirectly, stNodeName, Resources.Generic_Thumbprint + " [" + serverCert.Thumbprint + "]" + Environment.NewLine + Environment.NewLine + serverCert.SubjectName.Name, "Controller Certificates");
                        // Only OK installs the certificate; Cancel falls through to return false.
                        if (APEnvironment.MessageService.Prompt(prompt, PromptChoice.OkCancel, PromptResult.Cancel, "Prompt_UntrustedServerCert_InstallDirectly") == PromptResult.OK)
                        {
                            // After the certificate is added to the store, this connection is
                            // accepted at once, without verifying it again.
                            DefaultX509CertificateProvider.AddCertToStore(serverCert, X509UseCase.TLSClientPlcCert);
                            return true;
                        }
                    }
                    else
                    { 
                        // prompt to display certificate details (via IX509UIService)
                        string certStoreName = String.Empty;
                        // With a non-default provider the user may only view details, and the
                        // answer to the prompt does not decide acceptance.
                        string prompt = String.Format(Resources.Prompt_UntrustedServerCert, stNodeName);
                        if (APEnvironment.MessageService.Prompt(prompt, PromptChoice.OkCancel, PromptResult.Cancel, "Prompt_UntrustedServerCert") == PromptResult.OK)
                            ((IX509UIService)SecurityManager.Singleton.X509UIProvider).DisplayCertificateDetails(serverCert, APEnvironment.FrameForm.Handle);

                        X509Certificate2 foundCertificate = null;
                        if (SecurityManager.Singleton.X509CertificateProvider is IX509CertificateProvider2)
                            foundCertificate = ((IX509CertificateProvider2)SecurityManager.Singleton.X509CertificateProvider)
                                .GetCertForThumbprint(X509UseCase.TLSClientPlcCert, serverCert.Thumbprint, out certStoreName);
                        else
                            foundCertificate = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.TLSClientPlcCert, serverCert.Thumbprint);
                        // Acceptance rests on X509Certificate2.Verify of the stored copy; if no
                        // stored copy is found, the result is false.
                        if (foundCertificate != null)
                            return foundCertificate.Verify();
                    }
                }
            }
            // Any other outcome is rejected, including error flags other than name mismatch and
            // chain errors, and a missing UI.
            return false;
        }

        public X509Certificate SelectCertForClientAuthentication(string stNodeName, X509CertificateCollection localCertificates, X509Certificate remoteCertificate, string[] acceptableIssuers)
        {
            X509Certificate foundClientCert = null;
            // A client certificate is offered only when the logged-in user has an authentication
            // thumbprint; otherwise null is returned and no client certificate is presented.
            if (SecurityManager.Singleton.CurrentUser != null && !string.IsNullOrEmpty(SecurityManager.Singleton.CurrentUser.UserAuthenticationThumbprint))
                foundClientCert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.TLSClientUserCert, SecurityManager.Singleton.CurrentUser.UserAuthenticationThumbprint);
            return foundClientCert;
        }

        public void CheckTlsStream(string stNodeName, SslStream sslStream)
        {
            // The stream must be both encrypted and authenticated, and TLS support must not be
            // configured as None.
            if (!sslStream.IsEncrypted || !sslStream.IsAuthenticated || SecurityManager.Singleton.TlsCommunicationSupport == TlsVersion.None)
                throw new TlsCommunicationException(Resources.Error_InvalidSslStream);
        }

    }

}
