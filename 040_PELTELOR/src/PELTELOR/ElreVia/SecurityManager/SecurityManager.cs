using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;

using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.SecurityManager.UI;

namespace PELTELOR.ElreVia.SecurityManager
{
    /// <summary>
    /// Implementing ISystemInstanceRequiresInitialization is what gives this class its
    /// OnAllSystemInstancesAvailable step, which holds all wiring that needs other services to
    /// exist.
    /// </summary>
    [TypeGuidAttribute("{FAC0F50B-1862-4039-BBAD-D6FB0DE10BE0}")]
    [SystemInterface("PELTELOR.ElreVia.Core.Security.ISecurityManager")]
    public class SecurityManager : ISecurityManager3, ISystemInstanceRequiresInitialization
    {
        #region construction

        /// <summary>
        /// Passed to ComponentManager.TryCreateInstance to look for a certificate provider
        /// registered under this GUID; when none is found, the constructor uses
        /// DefaultX509CertificateProvider instead.
        /// </summary>
        internal static readonly Guid X509_CERT_PROVIDER_GUID = new Guid("{90E12F78-11B3-4372-833B-7637B2162D9F}");

        /// <summary>
        /// Holds the most recently constructed instance. The static FuncSignBytes,
        /// ActionVerifyBytes and ActionCreateSignatureFile use it without a null check, so they
        /// depend on the constructor having run first.
        /// </summary>
        internal static SecurityManager Singleton = null;

        public SecurityManager()
        {
            // Assigned before the delegates are installed below, so a delegate that AuthFileStream
            // calls always resolves to this instance.
            Singleton = this;

            // A provider registered under the GUID takes precedence; the default provider is only
            // a fallback, so _certProvider is never null after this block.
            _certProvider = ComponentManager.Singleton.TryCreateInstance<IX509CertificateProvider>(X509_CERT_PROVIDER_GUID);
            if (_certProvider == null)
            {
                _certProvider = new DefaultX509CertificateProvider();
            }
            // Initialize receives this manager before any use-case query, so the provider can
            // already call back into it when IsUseCaseEnforced runs.
            _certProvider.Initialize(this);

            // The signing delegates are assigned only when the provider enforces Sign; otherwise
            // this constructor leaves them untouched.
            if (_certProvider.IsUseCaseEnforced(X509UseCase.Sign))
            {
                AuthFileStream.ActionCreateSignatureFile = ActionCreateSignatureFile;
                AuthFileStream.FuncSignBytes = FuncSignBytes;
            }

            // Verification is gated separately, so a provider can enforce Verify without Sign.
            // ActionCreateSignatureFile is still installed only under the Sign check above.
            if (_certProvider.IsUseCaseEnforced(X509UseCase.Verify))
            {
                AuthFileStream.ActionVerifyBytes = ActionVerifyBytes;
            }
        }

        /// <summary>
        /// Everything here relies on APEnvironment services, which the constructor cannot assume
        /// are available yet.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            try
            {
                // If this throws, _validators stays null, and GetTlsCommunicationValidator then
                // always returns DefaultTlsCommunicationValidator.Singleton.
                _validators = APEnvironment.TryCreateFirstCreateITlsCommunicationValidator().ToList();
            }
            catch { /* catch all; in multi-profile app some profiles might not support ITlsCommunicationValidator */ }

            // Falls back to a default UI provider, so X509UIProvider is non-null after this method
            // has run.
            _uiProvider = APEnvironment.X509UIProviderOrNull;
            if (_uiProvider == null)
            {
                _uiProvider = new DefaultX509UIProvider();
            }

            // UIReady and ConsoleReady both lead to Initialize, so the active user is loaded in
            // both GUI and console runs.
            APEnvironment.Engine.UIReady += Engine_UIReady;
            APEnvironment.Engine.ConsoleReady += Engine_ConsoleReady;

            // The save and download handlers below can cancel those operations by passing an
            // exception to e.Cancel.
            APEnvironment.ObjectMgr.ProjectSaving += ObjectMgr_ProjectSaving;

            APEnvironment.OnlineMgr.BeforeApplicationDownload += OnlineMgr_BeforeApplicationDownload;
        }

        /// <summary>
        /// Cancels an application download when boot application encryption is required but the
        /// target application object is not set to download encrypted with X.509 certificates.
        /// </summary>
        private void OnlineMgr_BeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
        {
            if (e.Exception != null)
            {
                return; // some other handler has cancelled
            }

            // The current X509User's own setting takes priority. Only when no such user is active
            // does the provider's BootApplicationEncryption enforcement decide.
            bool bOfflineBootAppEncryptionEnforced = false;
            if (CurrentUser is X509User)
            {
                bOfflineBootAppEncryptionEnforced = ((X509User)CurrentUser).IsBootAppEncryptionEnforced;
            }
            else if (X509CertificateProvider.IsUseCaseEnforced(X509UseCase.BootApplicationEncryption))
            {
                // This assignment runs only inside the matching condition, so it always sets the
                // flag to true.
                bOfflineBootAppEncryptionEnforced = X509CertificateProvider.IsUseCaseEnforced(X509UseCase.BootApplicationEncryption);
            }

            // The check needs a primary project that contains the object being downloaded; in any
            // other case the download goes ahead unchecked.
            if (bOfflineBootAppEncryptionEnforced && APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.ObjectGuid))
            {
                // The object is opened for reading only, to query its download settings.
                var obj = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.ObjectGuid).Object;
                var aoContainer = obj as IOnlineApplicationObject9;
                // Objects that do not implement IOnlineApplicationObject9 are never blocked,
                // because their encryption setting cannot be queried.
                if (aoContainer != null && aoContainer.EncryptedDownloadWithX509Certificates == false)
                {
                    // Setting e.Exception here makes later handlers that follow the same pattern
                    // as the top of this method return at once.
                    e.Cancel(
                        new X509UsageException(X509UseCase.BootApplicationEncryption, Resources.Error_DownloadEncryption_NoCertificate)
                        );
                }
            }

        }

        /// <summary>
        /// Before the primary project is saved, this handler checks whether any certificate in its
        /// circle of trust has a private key here. LoadEncryptedFile and LoadEncryptedStream
        /// require one to decrypt. If none has, the user is asked whether to continue.
        /// </summary>
        private void ObjectMgr_ProjectSaving(object sender, ProjectSavingEventArgs e)
        {
            if (e.Exception != null)
            {
                return; // some other handler has cancelled saving the project
            }

            var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            // Only the primary project is checked; saves of other project handles pass through.
            if (primaryProject != null && primaryProject.Handle == e.ProjectHandle)
            {
                var circleOfTrust = APEnvironment.ObjectMgr.GetX509CircleOfTrust(e.ProjectHandle);
                // A null or empty circle of trust skips the check entirely.
                if (circleOfTrust != null && circleOfTrust.Count > 0)
                {
                    bool bAnybodyHasPrivateKey = false;
                    // Stops at the first certificate with a private key, since a single one is
                    // enough to pass the check.
                    foreach (X509Certificate2 x509 in circleOfTrust)
                    {
                        if (x509.HasPrivateKey)
                        {
                            bAnybodyHasPrivateKey = true;
                            break;
                        }
                    }
                    // The prompt defaults to Cancel, and only an explicit Cancel stops the save;
                    // choosing OK saves anyway.
                    if (bAnybodyHasPrivateKey == false && APEnvironment.MessageService.Prompt(Resources.Warning_Prompt_NoCertWithPrivateKey, PromptChoice.OKCancel, PromptResult.Cancel, "Warning_Prompt_NoCertWithPrivateKey", new object[0]) == PromptResult.Cancel)
                    {
                        // The usage exception is wrapped in SilentOperationCancelledException
                        // before it is handed to e.Cancel.
                        e.Cancel(
                            new SilentOperationCancelledException(
                                new X509UsageException(X509UseCase.ProjectEncryption, Resources.Error_FileEncryption_NoCertificate)
                            )
                        );
                    }
                }
            }
        }

        private void Engine_ConsoleReady()
        {
            this.Initialize();
        }

        private void Engine_UIReady()
        {
            this.Initialize();
        }

        /// <summary>
        /// Loads the active user only when the built-in provider is in use, because
        /// LoadActiveUserFromOptions belongs to DefaultX509CertificateProvider. Any exception is
        /// swallowed, leaving CurrentUser as it was. Both ready events call this method, so it can
        /// run more than once, and each run overwrites CurrentUser.
        /// </summary>
        private void Initialize()
        {
            if (_certProvider is DefaultX509CertificateProvider)
            {
                try
                {
                    this.CurrentUser = ((DefaultX509CertificateProvider)_certProvider).LoadActiveUserFromOptions();
                }
                catch
                {
                }
            }
        }

        #endregion construction


        #region ISecurityManager

        /// <summary>
        /// Marks the one-time probe for TlsCommunicationSupport as done; it is set before the
        /// probe, so a failed probe is never retried.
        /// </summary>
        private bool _bInitialized = false;
        private TlsVersion _tlsVersion;
        /// <summary>
        /// Looks up SslProtocols by the member name "Tls12" on first access. If the lookup
        /// succeeds, the result is Version_1_2; if Enum.Parse throws, _tlsVersion keeps the default
        /// value of TlsVersion for the rest of the run.
        /// </summary>
        public TlsVersion TlsCommunicationSupport
        {
            get
            {
                if (_bInitialized == false)
                {
                    _bInitialized = true;
                    try
                    {
                        SslProtocols p = (SslProtocols)Enum.Parse(typeof(SslProtocols), "Tls12");
                        _tlsVersion = TlsVersion.Version_1_2;
                    }
                    catch { }
                }
                return _tlsVersion;
            }
        }

        /// <summary>
        /// Filled in OnAllSystemInstancesAvailable; stays null if that step failed or has not run
        /// yet.
        /// </summary>
        private IList<ITlsCommunicationValidator> _validators = null;
        /// <summary>
        /// Asks every validator how well it supports the node, device and object, and returns the
        /// one with the highest ValidationSupport. On a tie the earlier validator is kept. If
        /// nothing rises above NoSupport, the default validator is returned. For example, with A
        /// reporting NoSupport and B a higher value, B is returned. A second validator that reports
        /// CanSupportExclusively while the current best is already exclusive aborts with
        /// TlsCommunicationException.
        /// </summary>
        public ITlsCommunicationValidator GetTlsCommunicationValidator(string stNodeName, IDeviceIdentification ident, Guid objectGuid)
        {
            ValidationSupport bestSupport = ValidationSupport.NoSupport;
            ITlsCommunicationValidator bestValidator = DefaultTlsCommunicationValidator.Singleton;

            if (_validators != null && _validators.Count > 0)
            {
                foreach (ITlsCommunicationValidator validator in _validators)
                {
                    ValidationSupport currSupport = validator.CheckValidationSupport(stNodeName, ident, objectGuid);
                    // This is true only when an exclusive validator was already chosen and the
                    // current one also claims exclusivity.
                    if (currSupport == bestSupport && bestSupport == ValidationSupport.CanSupportExclusively)
                    {
                        throw new TlsCommunicationException("Aborting communication: Multiple exclusive TLS Validators found! Check your profile!");
                    }

                    // A strict comparison, so a later validator replaces the current best only if
                    // it reports a higher level.
                    if (currSupport > bestSupport)
                    {
                        bestSupport = currSupport;
                        bestValidator = validator;
                    }
                }
            }

            return bestValidator;
        }

        /// <summary>
        /// A plain backing field. Initialize sets it, and callers can set it through the property;
        /// CurrentUser2 and OnlineMgr_BeforeApplicationDownload read it.
        /// </summary>
        private IX509CurrentUser _currentUser = null;
        public IX509CurrentUser CurrentUser
        {
            get
            {
                return _currentUser;
            }
            set
            {
                _currentUser = value;
            }
        }

        private IX509UIProvider _uiProvider = null;
        public IX509UIProvider X509UIProvider
        {
            get
            {
                return _uiProvider;
            }
        }

        private IX509CertificateProvider _certProvider = null;
        public IX509CertificateProvider X509CertificateProvider
        {
            get
            {
                return _certProvider;
            }
        }

        /// <summary>
        /// Produces an enveloped XML-DSig signature over the whole document. It first removes
        /// earlier Signature and SignedBy elements, then appends a SignedBy block with the subject,
        /// a signing time in ticks and the base64 certificate. It formats and reloads the XML,
        /// signs it, and appends the Signature element last under the root. On failure it returns
        /// string.Empty unless a warning handler asks for an exception.
        /// </summary>
        public string SignXml(X509UseCase useCase, X509Certificate2 certWithPrivateKey, string stXmlToSign, string stSource)
        {
            string stRetVal = string.Empty;
            try
            {
                // The cast throws if the private key is not an RSACryptoServiceProvider; the catch
                // below then reports that exception as a signing failure.
                RSACryptoServiceProvider csp = (RSACryptoServiceProvider)certWithPrivateKey.PrivateKey;
                // A temporary default RSA provider supplies only the provider type and name. These
                // are combined with the certificate's key container name, so the signing key is
                // the same container opened through that provider type and name.
                using (RSACryptoServiceProvider export = new RSACryptoServiceProvider())
                {
                    CspKeyContainerInfo ci = export.CspKeyContainerInfo;
                    csp = new RSACryptoServiceProvider(
                        new CspParameters(ci.ProviderType, ci.ProviderName, csp.CspKeyContainerInfo.KeyContainerName)
                        );
                }

                XmlDocument xmldoc = new XmlDocument();
                // No resolver means DTDs and external references in the input are not fetched
                // while loading.
                xmldoc.XmlResolver = null;
                // Whitespace is kept because it is part of the signed content; reformatting the
                // returned text would invalidate the signature.
                xmldoc.PreserveWhitespace = true;
                xmldoc.LoadXml(stXmlToSign);

                // Removes signatures from earlier signing runs, so the new signature is not
                // computed over an old one and re-signing leaves only one Signature element.
                XmlNodeList nodelist = xmldoc.GetElementsByTagName("Signature");
                if (nodelist.Count > 0)
                {
                    // Iterates backwards because the list from GetElementsByTagName is live and
                    // shrinks as nodes are removed.
                    for (int i = nodelist.Count - 1; i >= 0; i--)
                    {
                        nodelist[i].ParentNode.RemoveChild(nodelist[i]);
                    }
                }
                
                // Earlier SignedBy blocks are removed for the same reason, so re-signing leaves
                // exactly one, which VerifySignedXml requires.
                nodelist = xmldoc.GetElementsByTagName("SignedBy");
                if (nodelist.Count > 0)
                {
                    for (int i = nodelist.Count - 1; i >= 0; i--)
                    {
                        nodelist[i].ParentNode.RemoveChild(nodelist[i]);
                    }
                }

                // Exports only the public certificate; X509ContentType.Cert carries no private key
                // into the XML.
                byte[] byCert = certWithPrivateKey.Export(X509ContentType.Cert);
                if (byCert != null)
                {
                    // The SignedBy block is created in the root element's namespace and appended
                    // inside the root, so it lies inside the signed content. VerifySignedXml looks
                    // for the child names Certificate and SigningTimeUtc.
                    XmlNode certInfoNode = xmldoc.CreateNode(XmlNodeType.Element, "SignedBy", xmldoc.DocumentElement.NamespaceURI);
                    XmlNode subjectNode = xmldoc.CreateNode(XmlNodeType.Element, "CommonName", xmldoc.DocumentElement.NamespaceURI);
                    // Despite the element name, this stores the full subject distinguished name
                    // from SubjectName.Name, not only the common name.
                    subjectNode.InnerText = certWithPrivateKey.SubjectName.Name;
                    certInfoNode.AppendChild(subjectNode);
                    XmlNode timestampNode = xmldoc.CreateNode(XmlNodeType.Element, "SigningTimeUtc", xmldoc.DocumentElement.NamespaceURI);
                    // Stored as raw ticks. VerifySignedXml rebuilds the value with new
                    // DateTime(ticks) and then treats it as UTC.
                    timestampNode.InnerText = X509CertificateProvider.GetUtcTimeStamp(X509UseCase.Sign).Ticks.ToString();
                    certInfoNode.AppendChild(timestampNode);
                    XmlNode certNode = xmldoc.CreateNode(XmlNodeType.Element, "Certificate", xmldoc.DocumentElement.NamespaceURI);
                    certNode.InnerText = Convert.ToBase64String(byCert);
                    certInfoNode.AppendChild(certNode);
                    xmldoc.DocumentElement.AppendChild(certInfoNode);

                    string stBeautifiedXmlToSign;
                    // The warning comment is inserted only if the input does not already contain
                    // it, so signing an already signed document again does not duplicate it.
                    if (stXmlToSign.Contains("THIS XML HAS BEEN DIGITALLY SIGNED. DO NOT CHANGE THE CONTENT!") == false)
                    {
                        XmlNode comment = xmldoc.CreateComment("THIS XML HAS BEEN DIGITALLY SIGNED. DO NOT CHANGE THE CONTENT!");
                        XmlElement xmlRoot = xmldoc.DocumentElement;
                        if (xmlRoot != null)
                        {
                            xmldoc.InsertBefore(comment, xmlRoot);
                        }

                        // Both branches format the text and reload it before signing, so the
                        // digest covers exactly the formatted text that is returned.
                        stBeautifiedXmlToSign = Helper.BeautifyXml(xmldoc.InnerXml.ToString());
                        xmldoc.LoadXml(stBeautifiedXmlToSign);

                    }
                    else
                    {
                        stBeautifiedXmlToSign = Helper.BeautifyXml(xmldoc.InnerXml.ToString());
                        xmldoc.LoadXml(stBeautifiedXmlToSign);
                    }
                }

                SignedXml signedXml = new SignedXml(xmldoc);
                signedXml.SigningKey = csp;

                Reference reference = new Reference();
                // An empty URI refers to the whole document; together with the enveloped
                // transform, only the Signature element itself is excluded from the digest.
                reference.Uri = "";

                XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
                reference.AddTransform(env);

                signedXml.AddReference(reference);

                KeyInfo keyInfo = new KeyInfo();
                // Embedding the certificate in KeyInfo lets VerifySignedXml find it even in
                // documents that have no SignedBy block.
                keyInfo.AddClause(new KeyInfoX509Data(certWithPrivateKey));
                signedXml.KeyInfo = keyInfo;

                signedXml.ComputeSignature();
                XmlElement xmlDigitalSignature = signedXml.GetXml();
                // The Signature element is added after SignedBy as the last child of the root, and
                // InnerXml is returned as the signed text.
                xmldoc.DocumentElement.AppendChild(xmldoc.ImportNode(xmlDigitalSignature, true));
                stRetVal = xmldoc.InnerXml;
            }
            catch (Exception ex)
            {
                // The failure message combines the formatted resource text for stSource with the
                // exception text, and it is also used for the thrown X509UsageException.
                string stMsg = string.Format(Resources.Error_CreatingSignatureFailed_Exception, stSource) + " " + ex.Message;
                X509InvalidSignatureEventArgs eArgs = new X509InvalidSignatureEventArgs(useCase, stSource, stMsg);
                RaiseX509InvalidSignatureWarning(this, eArgs);
                if (eArgs.ThrowException)
                {
                    throw new X509UsageException(useCase, stMsg);
                }
            }
            return stRetVal;
        }

        /// <summary>
        /// Verifies an enveloped XML signature along one of two paths. With exactly one SignedBy
        /// block, the certificate and signing time come from it. Otherwise the certificate comes
        /// from the signature's KeyInfo, and the time stays at the default DateTime. Both paths
        /// check only the signature value here (verifySignatureOnly is true) and leave certificate
        /// trust to the provider. All errors, including exceptions, end up in stError and are
        /// reported once at the end.
        /// </summary>
        public void VerifySignedXml(X509UseCase useCase, string stSignedXml, string stSource, out string stSigningInformation, out X509Certificate2Collection certs, out DateTime timeStampUtc)
        {
            stSigningInformation = string.Empty;
            timeStampUtc = new DateTime();
            certs = null;
            X509Certificate2 certX509 = null;
            string stError = string.Empty;
            try
            {
                // strip \uFEFF from string, because there are strange problems in calling StreamReader.ReadToEnd(), if no BOM can be split inside XML-header, e.g. "<?xml>", together after one call to encoding.GetPreamble()!
                stSignedXml = stSignedXml.TrimStart('\uFEFF');

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.PreserveWhitespace = true;
                // Loaded with the same resolver and whitespace settings as in SignXml, so the text
                // is read exactly as it was signed.
                xmldoc.LoadXml(stSignedXml);

                XmlNodeList signatureNodeList = xmldoc.GetElementsByTagName("Signature");
                // Zero or several Signature elements count as missing signature data, and no check
                // is attempted.
                if (signatureNodeList == null || signatureNodeList.Count != 1)
                {
                    stError = string.Format(Resources.Error_SignatureDataNotFound, stSource);
                }
                else
                {
                    // Exactly one SignedBy block selects the first path; zero or several select
                    // the KeyInfo path in the else branch.
                    XmlNodeList hashNodeList = xmldoc.GetElementsByTagName("SignedBy");
                    if (hashNodeList.Count == 1)
                    {
                        // Unknown child elements are ignored. If Certificate appears more than
                        // once, the last one wins. A non-numeric SigningTimeUtc makes long.Parse
                        // throw, which the outer catch turns into the error.
                        foreach (XmlNode childNode in hashNodeList[0])
                        {
                            if (childNode.Name == "Certificate")
                            {
                                byte[] byCert = Convert.FromBase64String(childNode.InnerText);
                                certX509 = new X509Certificate2();
                                certX509.Import(byCert);
                                
                                // The signer information and certificate collection are filled
                                // before the signature check, so they stay set even when the check
                                // below then fails.
                                stSigningInformation = certX509.Subject;
                                certs = new X509Certificate2Collection() { certX509 };
                            }
                            else if (childNode.Name == "SigningTimeUtc")
                            {
                                long nTicks = long.Parse(childNode.InnerText);
                                // The rebuilt DateTime has Kind Unspecified, which ToLocalTime
                                // treats as UTC; this matches the UTC ticks written by SignXml.
                                timeStampUtc = new DateTime(nTicks);
                            }
                        }

                        if (certs != null && certs.Count == 1)
                        {
                            // The certificates are validated at the signing time converted to
                            // local time; any exception from the provider becomes stError in the
                            // catch below.
                            X509CertificateProvider.ValidateCertificates(X509UseCase.Verify, certs, timeStampUtc.ToLocalTime());

                            SignedXml signedXml = new SignedXml(xmldoc);

                            signedXml.LoadXml((XmlElement)signatureNodeList[0]);
                            // Verifies the signature value with the embedded certificate only;
                            // chain checks were already left to ValidateCertificates above.
                            if (signedXml.CheckSignature(certX509, true) == false)
                            {
                                stError = string.Format(Resources.Error_InvalidXmlSignature, stSource);
                            }
                        }
                        else
                        {
                            stError = string.Format(Resources.Error_VerifySignature_NoCertificate, stSource);
                        }
                    }
                    else
                    {
                        SignedXml signedXml = new SignedXml(xmldoc);
                        signedXml.LoadXml((XmlElement)signatureNodeList[0]);

                        if (signedXml.KeyInfo != null)
                        {
                            // try to find certificate from KeyInfo element
                            foreach (KeyInfoClause keyInfoClause in signedXml.KeyInfo)
                            {
                                // Takes the first KeyInfoX509Data clause that holds at least one
                                // X509Certificate2 and uses the first certificate in it.
                                if (keyInfoClause is KeyInfoX509Data && ((KeyInfoX509Data)keyInfoClause).Certificates != null && ((KeyInfoX509Data)keyInfoClause).Certificates.Count > 0 && ((KeyInfoX509Data)keyInfoClause).Certificates[0] is X509Certificate2)
                                {
                                    certX509 = ((KeyInfoX509Data)keyInfoClause).Certificates[0] as X509Certificate2;
                                    break;
                                }
                            }
                        }

                        if (certX509 == null)
                        {
                            stError = string.Format(Resources.Error_VerifySignature_NoCertificate, stSource);
                        }
                        else if (signedXml.CheckSignature(certX509, true) == false)
                        {
                            stError = string.Format(Resources.Error_InvalidXmlSignature, stSource);
                        }
                        else
                        {
                            stSigningInformation = certX509.Subject;

                            // Providers that implement IX509CertificateProvider2 get a boolean
                            // VerifyCertificate call, and a false result counts as an invalid
                            // signature. Its warning flags are not used. certs is set only when
                            // that verification passes.
                            if (X509CertificateProvider is IX509CertificateProvider2)
                            {
                                bool bValidationWarning;
                                bool bTrustPartiallyChecked;

                                // timeStampUtc is still the default value on this path, because no
                                // SignedBy block supplied a signing time.
                                if (((IX509CertificateProvider2)X509CertificateProvider).VerifyCertificate(X509UseCase.ValidateCertificate, certX509, timeStampUtc.ToLocalTime(), out bValidationWarning, out bTrustPartiallyChecked) == false)
                                {
                                    stError = string.Format(Resources.Error_InvalidXmlSignature, stSource);
                                }
                                else
                                {
                                    certs = new X509Certificate2Collection(certX509);
                                }
                            }
                            else
                            {
                                // Older providers validate through ValidateCertificates, which
                                // reports problems by throwing rather than by a return value.
                                X509Certificate2Collection keyInfoCerts = new X509Certificate2Collection(certX509);
                                X509CertificateProvider.ValidateCertificates(X509UseCase.Verify, keyInfoCerts, timeStampUtc.ToLocalTime());
                                certs = keyInfoCerts;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                stError = ex.Message;
            }

            // The single reporting point: an empty stError means success. Otherwise the warning is
            // raised and an exception follows only if a handler asked for one.
            if (string.IsNullOrEmpty(stError) == false)
            {
                X509InvalidSignatureEventArgs eArgs = new X509InvalidSignatureEventArgs(useCase, stSource, stError);
                RaiseX509InvalidSignatureWarning(this, eArgs);
                if (eArgs.ThrowException)
                {
                    throw new X509UsageException(useCase, stError);
                }
            }
        }

        /// <summary>
        /// Creates a detached CMS signature, meaning the signed bytes are not embedded in the
        /// result. The signer is identified by issuer and serial number, and the provider supplies
        /// the digest algorithm and the signing time, which is added as a signed attribute. On
        /// unreported failure it returns null.
        /// </summary>
        public byte[] SignBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, byte[] bytesToSign, string stSource)
        {
            byte[] byRetVal = null;
            try
            {
                ContentInfo contentInfo = new ContentInfo(bytesToSign);
                SignedCms signedBytes = new SignedCms(contentInfo, true);
                CmsSigner signer = new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, certForSigning);
                signer.DigestAlgorithm = X509CertificateProvider.DigestAlgorithm;
                DateTime timestamp = X509CertificateProvider.GetUtcTimeStamp(useCase);
                signer.SignedAttributes.Add(new Pkcs9SigningTime(timestamp));

                signedBytes.ComputeSignature(signer);
                byRetVal = signedBytes.Encode();
            }
            catch (Exception ex)
            {
                string stMsg = string.Format(Resources.Error_CreatingSignatureFailed_Exception, stSource) + " " + ex.Message;
                X509InvalidSignatureEventArgs eArgs = new X509InvalidSignatureEventArgs(useCase, stSource, stMsg);
                RaiseX509InvalidSignatureWarning(this, eArgs);
                if (eArgs.ThrowException)
                {
                    throw new X509UsageException(useCase, stMsg);
                }
            }
            return byRetVal;
        }

        /// <summary>
        /// Signs and encrypts the same plaintext independently. A detached signature over the
        /// plaintext goes to the signature out parameter, but only when certForSigning is not null.
        /// The plaintext itself, not the signature, is encrypted in an EnvelopedCms readable by
        /// every certificate in certsForEncryption. On unreported failure the result is null, and
        /// signature may already be set.
        /// </summary>
        public byte[] SignAndEncryptBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, X509Certificate2Collection certsForEncryption, byte[] bytesToSignAndEncrypt, string stSource, out byte[] signature)
        {
            signature = null;
            byte[] byRetVal = null;
            try
            {
                if (certForSigning != null)
                {
                    var contentInfoForSigning = new ContentInfo(bytesToSignAndEncrypt);
                    // The true flag makes the signature detached, so the caller must keep the
                    // plaintext to verify it later.
                    SignedCms signedBytes = new SignedCms(contentInfoForSigning, true);
                    CmsSigner signer = new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, certForSigning);
                    signer.DigestAlgorithm = X509CertificateProvider.DigestAlgorithm;
                    DateTime timestamp = X509CertificateProvider.GetUtcTimeStamp(useCase);
                    signer.SignedAttributes.Add(new Pkcs9SigningTime(timestamp));

                    signedBytes.ComputeSignature(signer);
                    signature = signedBytes.Encode();
                }

                // A separate ContentInfo over the original bytes is used here, so the envelope
                // contains the plaintext, not the signed structure.
                var contentInfo = new ContentInfo(bytesToSignAndEncrypt);
                var algoIdentifier = new AlgorithmIdentifier(X509CertificateProvider.EncryptionAlgorithm);
                var envelopedCms = new EnvelopedCms(contentInfo, algoIdentifier);
                // One recipient entry per certificate, each identified by issuer and serial
                // number; any one of them can decrypt.
                CmsRecipientCollection collEncrypts = new CmsRecipientCollection(SubjectIdentifierType.IssuerAndSerialNumber, certsForEncryption);
                envelopedCms.Encrypt(collEncrypts);

                byRetVal = envelopedCms.Encode();
            }
            catch (Exception ex)
            {
                string stMsg = string.Format(Resources.Error_SigningAndEncryptingBytesFailed_Exception, stSource) + " " + ex.Message;
                X509InvalidSignatureEventArgs eArgs = new X509InvalidSignatureEventArgs(useCase, stSource, stMsg);
                RaiseX509InvalidSignatureWarning(this, eArgs);
                if (eArgs.ThrowException)
                {
                    throw new X509UsageException(useCase, stMsg);
                }
            }
            return byRetVal;
        }

        /// <summary>
        /// Encrypts input with AES-256 in a counter mode built from single ECB block encryptions,
        /// and returns the ciphertext along with the starting counter as IV and an HMAC-SHA256 over
        /// the ciphertext keyed with the AES key. Only 32-byte keys are processed. Any other key
        /// length returns a zero-filled array of the input's length and leaves IV and HMAC null.
        /// </summary>
        public byte[] EncryptBytesAES(X509UseCase useCase, byte[] key, byte[] input, string stSource, out byte[] IV, out byte[] HMAC)
        {
            IV = null;
            HMAC = null;
            byte[] output = new byte[input.Length];
            if (key.Length == 32)
            {
                // 256 bit AES
                using (var Aes = new AesCryptoServiceProvider())
                {                    
                    Aes.Padding = PaddingMode.None; // we do no padding! (need to make sure the plaintext length is a multiple of the AES block size!)
                    Aes.Mode = CipherMode.ECB;      // AES in electronic code book mode (ECB)
                    Aes.Key = key;

                    // The provider's random IV is the first counter value, and the caller needs it
                    // through IV to reproduce the keystream.
                    IV = Aes.IV;    // this is our counter begin
                    using (var AesEncryptor = Aes.CreateEncryptor())
                    {
                        // The block size is 16 bytes for AES.
                        int nBlockSize = AesEncryptor.InputBlockSize;
                        byte[] counterBlock = Aes.IV;   // counter state
                        byte[] transformedBlock = new byte[nBlockSize];
                        // The block count is rounded up for a partial tail. For example, 40 input
                        // bytes give 2 full blocks with 8 left over, so 3 blocks in total; 32
                        // bytes give exactly 2.
                        int nBlocks = input.Length / nBlockSize;
                        int residual = input.Length % nBlockSize;
                        int offset = 0;

                        if (residual > 0)
                        {
                            nBlocks++;
                        }

                        // All blocks except the last are handled in the loop. For 40 bytes, blocks
                        // start at offsets 0 and 16, and the last block, at offset 32, is handled
                        // after the loop.
                        for (int i = 0; i < nBlocks - 1; i++)
                        {
                            // Encrypting the counter, not the data, produces the keystream block;
                            // the data only enters through the XOR, so no padding of the input is
                            // needed.
                            AesEncryptor.TransformBlock(counterBlock, 0, nBlockSize, transformedBlock, 0);
                            XorBytes(transformedBlock, input, output, offset);
                            IncrementCounter(counterBlock);
                            offset += nBlockSize;
                        }

                        // The last block goes through TransformFinalBlock, which with padding
                        // disabled encrypts the counter as a full block. XorBytes then uses only
                        // as many bytes as remain, for example 8 of 16 in the 40-byte case. An
                        // empty input XORs nothing and returns an empty array.
                        transformedBlock = AesEncryptor.TransformFinalBlock(counterBlock, 0, nBlockSize);
                        XorBytes(transformedBlock, input, output, offset);
                    }
                }

                // calculate sha256 on ciphertext with aes key!
                // whole bootprojct buffer will be encrypted, if this changes, Offset and Length have to be written to xml for ESP decryption, then use VerifyHmac() with given byte[] IV and byte[] HMAC before decrypting
                var hmac = new HMACSHA256(key);
                // The tag covers only the ciphertext; the IV is returned separately and is not
                // part of the hashed data.
                HMAC = hmac.ComputeHash(output);
            }
            return output;
        }

        /// <summary>
        /// XORs one keystream block with input starting at nOffset and writes the result to the
        /// same positions in output. For a tail shorter than a block, the count is trimmed to what
        /// is left: offset 32 in a 40-byte input gives nCount 8.
        /// </summary>
        private void XorBytes(byte[] transformedBlock, byte[] input, byte[] output, int nOffset)
        {
            int nCount = transformedBlock.Length;
            if (input.Length < nOffset + nCount)    // should never happen for CTR, but just to be sure
            {
                nCount = input.Length - nOffset;
            }

            for (int i = 0; i < nCount; i++)
            {
                output[nOffset + i] = (byte)(transformedBlock[i] ^ input[nOffset + i]);
            }
        }

        /// <summary>
        /// Adds one to the counter as a big-endian number, carrying into earlier bytes. For
        /// example, a block ending in 0x00 0xFF becomes 0x01 0x00. A block of all 0xFF bytes wraps
        /// to all zeros, because the loop ends without finding a non-zero result.
        /// </summary>
        private void IncrementCounter(byte[] counter)
        {
            for (int i = counter.Length - 1; i >= 0; i--)
            {
                if (++counter[i] != 0)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Creates an attached PKCS#7 signature that embeds the data. If certForEncryption is
        /// given, it then wraps that whole signed structure in an EnvelopedCms for that single
        /// recipient. VerifyAndDecryptBytesPkcs7 reverses both layers and also accepts the
        /// signed-only form returned when certForEncryption is null.
        /// </summary>
        public byte[] SignAndEncryptBytesPkcs7(X509UseCase useCase, X509Certificate2 certForSigning, X509Certificate2 certForEncryption, byte[] bytesToSignAndEncrypt, string stSource)
        {
            try
            {
                var contentInfoToSign = new ContentInfo(bytesToSignAndEncrypt);
                // False means attached: the content travels inside the signature, which is what
                // lets the decrypting side recover the data from the signed structure.
                SignedCms signedBytes = new SignedCms(contentInfoToSign, false);
                CmsSigner signer = new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, certForSigning);
                signer.DigestAlgorithm = X509CertificateProvider.DigestAlgorithm;
                DateTime timestamp = X509CertificateProvider.GetUtcTimeStamp(useCase);
                signer.SignedAttributes.Add(new Pkcs9SigningTime(timestamp));
                signedBytes.ComputeSignature(signer);
                byte[] byRetVal = signedBytes.Encode();

                if (certForEncryption == null)
                {
                    return byRetVal;
                }

                // The envelope wraps the encoded signed structure, so decrypting yields a
                // SignedCms, not the raw data.
                var contentInfo = new ContentInfo(byRetVal);
                var algoIdentifier = new AlgorithmIdentifier(X509CertificateProvider.EncryptionAlgorithm);
                var envelopedCms = new EnvelopedCms(contentInfo, algoIdentifier);
                CmsRecipient recipient = new CmsRecipient(SubjectIdentifierType.IssuerAndSerialNumber, certForEncryption);
                envelopedCms.Encrypt(recipient);

                return envelopedCms.Encode();
            }
            catch (Exception ex)
            {
                string stMsg = string.Format(Resources.Error_SigningAndEncryptingBytesFailed_Exception, stSource) + " " + ex.Message;
                X509InvalidSignatureEventArgs eArgs = new X509InvalidSignatureEventArgs(useCase, stSource, stMsg);
                RaiseX509InvalidSignatureWarning(this, eArgs);
                if (eArgs.ThrowException)
                {
                    throw new X509UsageException(useCase, stMsg);
                }
            }
            return null;
        }

        /// <summary>
        /// Accepts either an enveloped signed structure or a signed-only one, checks the
        /// certificates at the embedded signing time, verifies the signature, and returns the
        /// embedded content. Null or empty input throws ArgumentNullException before the try, so it
        /// is not reported through the warning event. CryptographicException maps to a generic
        /// invalid-signature message, and other exceptions are rethrown unchanged when a handler
        /// requests it.
        /// </summary>
        public byte[] VerifyAndDecryptBytesPkcs7(X509UseCase useCase, byte[] bytesSignedAndEncrypted, string stSource)
        {
            byte[] byRetVal = null;
            if (bytesSignedAndEncrypted == null || bytesSignedAndEncrypted.Length == 0)
            {
                throw new ArgumentNullException();
            }
            try
            {
                SignedCms signedCms = new SignedCms();

                try
                {
                    EnvelopedCms envelopedCms = new EnvelopedCms();
                    envelopedCms.Decode(bytesSignedAndEncrypted);
                    // Only the first recipient entry is tried; if decrypting fails, the catch
                    // below treats the input as signed-only.
                    envelopedCms.Decrypt(envelopedCms.RecipientInfos[0]);
                    signedCms.Decode(envelopedCms.ContentInfo.Content);
                }
                catch
                {
                    signedCms.Decode(bytesSignedAndEncrypted);    // if bytesSignedAndEncrypted is not enveloped (i.e. it is only signed), decoding for the enveloped object will fail -> CryptographicException that signedcms should be used instead
                }

                Pkcs9SigningTime signingTime = null;

                // The signing time is searched for only when there is exactly one signer with
                // signed attributes; the first attribute whose OID matches
                // Constants.OID_SIGNING_TIME is used.
                if (signedCms.SignerInfos != null && signedCms.SignerInfos.Count == 1 && signedCms.SignerInfos[0].SignedAttributes != null)
                {
                    var signedAttrEnum = signedCms.SignerInfos[0].SignedAttributes.GetEnumerator();
                    while (signedAttrEnum.MoveNext())
                    {
                        var signedAttr = signedAttrEnum.Current;

                        if (signedAttr.Oid.Value == Constants.OID_SIGNING_TIME.Value)
                        {
                            signingTime = new Pkcs9SigningTime(signedAttr.Values[0].RawData);
                            break;
                        }
                    }
                }

                // The embedded certificates are validated for the given use case at the signing
                // time stored in the signature, not at the current time.
                X509CertificateProvider.ValidateCertificates(useCase, signedCms.Certificates, signingTime.SigningTime);

                // True checks only the signature value; trust decisions are left to
                // ValidateCertificates above.
                signedCms.CheckSignature(true);
                byRetVal = signedCms.ContentInfo.Content;

            }
            catch (CryptographicException)
            {
                string stMsg = string.Format(Resources.Error_InvalidByteSignature, stSource);
                X509InvalidSignatureEventArgs eArgs = new X509InvalidSignatureEventArgs(useCase, stSource, stMsg);
                RaiseX509InvalidSignatureWarning(this, eArgs);
                if (eArgs.ThrowException)
                {
                    throw new X509UsageException(useCase, stMsg);
                }
            }
            catch (Exception ex)
            {
                X509InvalidSignatureEventArgs eArgs = new X509InvalidSignatureEventArgs(useCase, stSource, ex.Message);
                RaiseX509InvalidSignatureWarning(this, eArgs);
                if (eArgs.ThrowException)
                {
                    throw;
                }
            }
            return byRetVal;
        }

        /// <summary>
        /// Creates a detached PKCS#7 signature and returns the provider's timestamp through the out
        /// parameter. The timestamp is assigned before the signature is computed, so a later
        /// failure can still leave it set while the method returns null. This is the signing path
        /// used by FuncSignBytes and ActionCreateSignatureFile.
        /// </summary>
        public byte[] SignBytesPkcs7(X509UseCase useCase, X509Certificate2 certWithPrivateKey, byte[] bytesToSign, string stSource, out DateTime timestamp)
        {
            timestamp = new DateTime();
            try
            {
                ContentInfo contentInfo = new ContentInfo(bytesToSign);
                SignedCms signedBytes = new SignedCms(contentInfo, true);
                CmsSigner signer = new CmsSigner(certWithPrivateKey);
                signer.DigestAlgorithm = X509CertificateProvider.DigestAlgorithm;
                timestamp = X509CertificateProvider.GetUtcTimeStamp(useCase);
                signer.SignedAttributes.Add(new Pkcs9SigningTime(timestamp));

                signedBytes.ComputeSignature(signer);
                return signedBytes.Encode();
            }
            catch (Exception ex)
            {
                string stMsg = string.Format(Resources.Error_CreatingSignatureFailed_Exception, stSource) + " " + ex.Message;
                X509InvalidSignatureEventArgs eArgs = new X509InvalidSignatureEventArgs(useCase, stSource, stMsg);
                RaiseX509InvalidSignatureWarning(this, eArgs);
                if (eArgs.ThrowException)
                {
                    throw new X509UsageException(useCase, stMsg);
                }
            }
            return null;
        }

        /// <summary>
        /// Verifies a detached PKCS#7 signature against the separately supplied content. Missing
        /// signature bytes are reported right away, then the method returns. On success the out
        /// parameters carry the common names of all embedded certificates, the certificates
        /// themselves and the signing time. On failure they keep their defaults, unless the
        /// reporting handler turns the failure into an exception.
        /// </summary>
        public void VerifySignedBytesPkcs7(X509UseCase useCase, string stSource, byte[] bytesToVerify, byte[] bytesSignature, out string stSigningInformation, out X509Certificate2Collection certs, out DateTime timeStampUtc)
        {
            stSigningInformation = string.Empty;
            certs = null;
            timeStampUtc = new DateTime();
            if (bytesSignature == null || bytesSignature.Length == 0)
            {
                string stErr = string.Format(Resources.Error_SignatureDataNotFound, stSource);
                X509InvalidSignatureEventArgs eArgs = new X509InvalidSignatureEventArgs(useCase, stSource, stErr);
                RaiseX509InvalidSignatureWarning(this, eArgs);
                if (eArgs.ThrowException)
                {
                    throw new X509UsageException(useCase, stErr);
                }
                return;
            }
            try
            {
                ContentInfo signedContent = new ContentInfo(bytesToVerify);
                // Passing the content together with detached set to true is required: Decode below
                // reads only the signature, and CheckSignature hashes this content.
                SignedCms signedCms = new SignedCms(signedContent, true);
                signedCms.Decode(bytesSignature);

                Pkcs9SigningTime signingTime = null;
                // Same signing-time lookup as in VerifyAndDecryptBytesPkcs7: one signer, first
                // attribute with the signing-time OID.
                if (signedCms.SignerInfos != null && signedCms.SignerInfos.Count == 1 && signedCms.SignerInfos[0].SignedAttributes != null)
                {
                    var signedAttrEnum = signedCms.SignerInfos[0].SignedAttributes.GetEnumerator();
                    while (signedAttrEnum.MoveNext())
                    {
                        var signedAttr = signedAttrEnum.Current;

                        if (signedAttr.Oid.Value == Constants.OID_SIGNING_TIME.Value)
                        {
                            signingTime = new Pkcs9SigningTime(signedAttr.Values[0].RawData);
                            break;
                        }
                    }
                }

                X509CertificateProvider.ValidateCertificates(useCase, signedCms.Certificates, signingTime.SigningTime);

                signedCms.CheckSignature(true);
                
                // Common names are taken from every certificate in the signature, not only from
                // the signer's certificate.
                stSigningInformation = stSigningInformation + Helper.GetCommonNamesFromCerts(signedCms.Certificates);
                certs = signedCms.Certificates;
                if (signingTime != null) { timeStampUtc = signingTime.SigningTime; }
            }
            catch (CryptographicException)
            {
                string stMsg = string.Format(Resources.Error_InvalidByteSignature, stSource);
                X509InvalidSignatureEventArgs eArgs = new X509InvalidSignatureEventArgs(useCase, stSource, stMsg);
                RaiseX509InvalidSignatureWarning(this, eArgs);
                if (eArgs.ThrowException)
                {
                    throw new X509UsageException(useCase, stMsg);
                }
            }
            catch (Exception ex)
            {
                X509InvalidSignatureEventArgs eArgs = new X509InvalidSignatureEventArgs(useCase, stSource, ex.Message);
                RaiseX509InvalidSignatureWarning(this, eArgs);
                if (eArgs.ThrowException)
                {
                    throw;
                }
            }
        }

        public void SignFilePkcs7(X509UseCase useCase, X509Certificate2 certWithPrivateKey, string stFileToSign, out DateTime timestamp)
        {
            // Signing files directly is not implemented; callers have to read the bytes and use
            // SignBytesPkcs7.
            throw new NotSupportedException();
        }

        public void VerifySignedFilePkcs7(X509UseCase useCase, string stFileToVerify, out string stSigningInformation, out X509Certificate2Collection certs, out DateTime timeStampUtc)
        {
            // Always throws; file contents have to be checked with VerifySignedBytesPkcs7.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes stNewFile as the version 1 encrypted format: the header and one wrapped key
        /// record per certificate in circleOfTrust, then the AES ciphertext of the input stream. A
        /// null input or an empty circle throws X509UsageException before the file is created. The
        /// input stream is closed in all cases once encryption has started.
        /// </summary>
        public void SaveEncryptedFile(Stream streamToEncrypt, IList<X509Certificate2> circleOfTrust, string stNewFile)
        {
            if (streamToEncrypt == null || circleOfTrust == null || circleOfTrust.Count == 0)
            {
                throw new X509UsageException(X509UseCase.CircleOfTrust, Resources.Error_FileEncryption_NoCertificate);
            }
            using (AesCryptoServiceProvider aesProvider = new AesCryptoServiceProvider())
            {
                using (AuthFileStream tempFile = new AuthFileStream(stNewFile, FileMode.Create))
                {
                    // Must run before CreateEncryptor: it sets the mode and padding and wraps the
                    // provider's IV and key for every certificate, and the encryptor then uses
                    // that same IV and key.
                    ImplantHeaderIvAndKey_Version1(aesProvider, tempFile, circleOfTrust);
                    using (ICryptoTransform aesEncryptor = aesProvider.CreateEncryptor())
                    {
                        try
                        {
                            using (CryptoStream cs = new CryptoStream(tempFile, aesEncryptor, CryptoStreamMode.Write))
                            {
                                streamToEncrypt.CopyTo(cs);
                                // FlushFinalBlock writes the final padded block; without it, the
                                // last partial block would be missing from the file.
                                cs.FlushFinalBlock();
                                tempFile.Flush();
                            }
                        }
                        finally
                        {
                            if (streamToEncrypt != null) { streamToEncrypt.Close(); }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same format as SaveEncryptedFile, but written to a caller-supplied stream. The
        /// missing-argument cases, including an empty circle of trust, throw ArgumentNullException
        /// instead. Disposing the CryptoStream at the end of its using block also closes
        /// outputStream.
        /// </summary>
        public void SaveEncryptedStream(Stream streamToEncrypt, IList<X509Certificate2> circleOfTrust, Stream outputStream)
        {
            if (streamToEncrypt == null || circleOfTrust == null || circleOfTrust.Count == 0 || outputStream == null)
            {
                throw new ArgumentNullException();
            }
            using (AesCryptoServiceProvider aesProvider = new AesCryptoServiceProvider())
            {
                ImplantHeaderIvAndKey_Version1(aesProvider, outputStream, circleOfTrust);
                using (ICryptoTransform aesEncryptor = aesProvider.CreateEncryptor())
                {
                    try
                    {
                        using (CryptoStream cs = new CryptoStream(outputStream, aesEncryptor, CryptoStreamMode.Write))
                        {
                            streamToEncrypt.CopyTo(cs);
                            cs.FlushFinalBlock();
                            outputStream.Flush();
                        }
                    }
                    finally
                    {
                        if (streamToEncrypt != null) { streamToEncrypt.Close(); }
                    }
                }
            }
        }

        /// <summary>
        /// Decrypts a version 1 file for the holder of certWithPrivateKey. It first reads the magic
        /// and the "version;count" header line, then reopens the file from the start for
        /// ExtractIvAndKey_Version1, which returns the IV and key wrapped for this certificate and
        /// lists the circle's known and unknown certificates. The remaining bytes are then
        /// decrypted with AES-CBC into a memory stream rewound to position 0. Missing certificates
        /// are reported through X509CertificateWarning in the finally block, even when decryption
        /// fails.
        /// </summary>
        public Stream LoadEncryptedFile(X509Certificate2 certWithPrivateKey, string stFileToDecrypt, out IList<X509Certificate2> x509CircleOfTrust, out IList<string> missingCertificates)
        {
            if (certWithPrivateKey == null || string.IsNullOrEmpty(stFileToDecrypt))
            {
                throw new ArgumentNullException();
            }
            if (certWithPrivateKey.HasPrivateKey == false)
            {
                throw new X509UsageException(X509UseCase.VisualizeSourceFile, Resources.Error_NoPrivateKey);
            }

            AuthFileStream encFileStream = null;
            ChunkedMemoryStream streamDecrypted = null;
            x509CircleOfTrust = null;
            // Starts as an empty list, so the warning in the finally block still fires with an
            // empty list if the failure happens before extraction; extraction replaces it with
            // null when every thumbprint was found.
            missingCertificates = new LList<string>();

            using (AesCryptoServiceProvider provider = new AesCryptoServiceProvider())
            {
                // The mode and padding must match what ImplantHeaderIvAndKey_Version1 used for
                // writing; the header does not store them.
                provider.Mode = CipherMode.CBC;     // look at header, information can be hard coded ...
                provider.Padding = PaddingMode.ISO10126;
                try
                {
                    int nEncCertMagicVers = 0;
                    int nX509CountNew = 0;
                    byte[] byIvNew = null, byKeyNew = null;

                    using (AuthFileStream encryptedFile = new AuthFileStream(stFileToDecrypt, FileMode.Open, FileAccess.Read, FileShare.None, true))
                    {
                        using (StreamReader reader = new StreamReader(encryptedFile, Encoding.UTF8))
                        {
                            byte[] byHeaderSyncStream = new byte[Constants.CERT_ENCRYPTION_MAGIC.Length];
                            // The magic is read directly from the base stream before the reader
                            // buffers anything, so ReadLine below starts right after the magic.
                            reader.BaseStream.Read(byHeaderSyncStream, 0, byHeaderSyncStream.Length);

                            if (StructuralComparisons.StructuralEqualityComparer.Equals(byHeaderSyncStream, Constants.CERT_ENCRYPTION_MAGIC) == false)
                            {
                                throw new X509UsageException(X509UseCase.VisualizeSourceFile, Resources.Error_EncryptedFileHeader_Inconsistent);
                            }

                            // The header line must have exactly two fields. Any other count leaves
                            // the version at 0, so no key is extracted and the file is rejected as
                            // inconsistent. For example, "1;3" gives version 1 with 3 certificate
                            // records.
                            string[] splitHeader = reader.ReadLine().Split(';');
                            if (splitHeader.Length == 2)
                            {
                                if (int.TryParse(splitHeader[0], out nEncCertMagicVers) == false || nEncCertMagicVers < 1)
                                {
                                    throw new X509UsageException(X509UseCase.VisualizeSourceFile, Resources.Error_EncryptedFileHeader_Inconsistent);
                                }

                                if (int.TryParse(splitHeader[1], out nX509CountNew) == false || nX509CountNew < 1)
                                {
                                    throw new X509UsageException(X509UseCase.VisualizeSourceFile, Resources.Error_EncryptedFileHeader_Inconsistent);
                                }
                            }
                        }
                    }

                    // A fresh stream is opened because the StreamReader has buffered past the
                    // header line, so the first stream's position no longer marks the start of the
                    // records.
                    encFileStream = new AuthFileStream(stFileToDecrypt, FileMode.Open, FileAccess.Read);

                    // Only version 1 is understood; a higher version number passes the header
                    // check but then fails as inconsistent.
                    if (nEncCertMagicVers == 1)
                    {
                        ExtractIvAndKey_Version1(certWithPrivateKey, nX509CountNew, encFileStream, out byIvNew, out byKeyNew, out x509CircleOfTrust, out missingCertificates);
                    }
                    if (byIvNew == null || byKeyNew == null)
                    {
                        if (x509CircleOfTrust != null) // no missing-certs exception -> certs of circle of trust found, but our public key is not included, so file was not meant for us      
                        {
                            throw new X509UsageException(X509UseCase.VisualizeSourceFile, string.Format(Resources.Error_NotPartOfCircleOfTrust, stFileToDecrypt, certWithPrivateKey.GetNameInfo(X509NameType.SimpleName, false)));
                        }

                        throw new X509UsageException(X509UseCase.VisualizeSourceFile, Resources.Error_EncryptedFileHeader_Inconsistent);
                    }

                    streamDecrypted = new ChunkedMemoryStream();

                    // ExtractIvAndKey_Version1 has read past every certificate record, so
                    // decryption starts at the first ciphertext byte.
                    using (ICryptoTransform aesDecryptor = provider.CreateDecryptor(byKeyNew, byIvNew))
                    {
                        using (CryptoStream cs = new CryptoStream(encFileStream, aesDecryptor, CryptoStreamMode.Read))
                        {
                            cs.CopyTo(streamDecrypted);
                            cs.Flush();
                        }
                    }

                    streamDecrypted.Position = 0;
                }
                finally
                {
                    if (encFileStream != null) { encFileStream.Close(); }
                    if (!string.IsNullOrEmpty(stFileToDecrypt) && missingCertificates != null)
                    {
                        X509CertificateWarningEventArgs eArgs = new X509CertificateWarningEventArgs(X509UseCase.VisualizeSourceFile, stFileToDecrypt, null, missingCertificates);
                        RaiseX509CertificateWarning(this, eArgs);
                    }
                }
            }
            return streamDecrypted;
        }

        /// <summary>
        /// Stream counterpart of LoadEncryptedFile. The input must be seekable, because it is read
        /// from position 0 twice: once for the header line and once for the records. The input is
        /// closed in all cases. If this certificate is not among the recipients, the error lists
        /// the circle's certificates by thumbprint and name.
        /// </summary>
        public Stream LoadEncryptedStream(X509Certificate2 certWithPrivateKey, Stream inputStream, string stStreamName, out IList<X509Certificate2> x509CircleOfTrust, out IList<string> missingCertificates)
        {
            if (certWithPrivateKey == null || inputStream == null)
            {
                throw new ArgumentNullException();
            }
            if (certWithPrivateKey.HasPrivateKey == false)
            {
                throw new X509UsageException(X509UseCase.VisualizeSourceFile, Resources.Error_NoPrivateKey);
            }
            ChunkedMemoryStream streamDecrypted = null;
            // Reading always starts from the beginning, whatever position the caller left the
            // stream at.
            inputStream.Position = 0;
            x509CircleOfTrust = null;
            missingCertificates = new LList<string>();

            using (AesCryptoServiceProvider provider = new AesCryptoServiceProvider())
            {
                provider.Mode = CipherMode.CBC;     // look at header, information can be hard coded ...
                provider.Padding = PaddingMode.ISO10126;
                try
                {
                    int nEncCertMagicVers = 0;
                    int nX509CountNew = 0;
                    byte[] byIvNew = null, byKeyNew = null;

                    using (StreamReader reader = new StreamReader(inputStream, Encoding.UTF8))
                    {
                        byte[] byHeaderSyncStream = new byte[Constants.CERT_ENCRYPTION_MAGIC.Length];
                        reader.BaseStream.Read(byHeaderSyncStream, 0, byHeaderSyncStream.Length);

                        if (StructuralComparisons.StructuralEqualityComparer.Equals(byHeaderSyncStream, Constants.CERT_ENCRYPTION_MAGIC) == false)
                        {
                            throw new X509UsageException(X509UseCase.VisualizeSourceFile, Resources.Error_EncryptedFileHeader_Inconsistent);
                        }

                        string[] splitHeader = reader.ReadLine().Split(';');
                        if (splitHeader.Length == 2)
                        {
                            if (int.TryParse(splitHeader[0], out nEncCertMagicVers) == false || nEncCertMagicVers < 1)
                            {
                                throw new X509UsageException(X509UseCase.VisualizeSourceFile, Resources.Error_EncryptedFileHeader_Inconsistent);
                            }

                            if (int.TryParse(splitHeader[1], out nX509CountNew) == false || nX509CountNew < 1)
                            {
                                throw new X509UsageException(X509UseCase.VisualizeSourceFile, Resources.Error_EncryptedFileHeader_Inconsistent);
                            }
                        }

                        // The reader has buffered ahead of the header line, so the position is
                        // reset to let ExtractIvAndKey_Version1 skip the fixed-size header block
                        // from the start.
                        inputStream.Position = 0;
                        if (nEncCertMagicVers == 1)
                        {
                            ExtractIvAndKey_Version1(certWithPrivateKey, nX509CountNew, inputStream, out byIvNew, out byKeyNew, out x509CircleOfTrust, out missingCertificates);
                        }
                        if (byIvNew == null || byKeyNew == null)
                        {
                            if (x509CircleOfTrust != null) // no missing-certs exception -> certs of circle of trust found, but our public key is not included, so file was not meant for us      
                            {
                                string stError = string.Format(Resources.Error_NotPartOfCircleOfTrust, stStreamName, certWithPrivateKey.GetNameInfo(X509NameType.SimpleName, false)) + Environment.NewLine;
                                // At most 101 entries are listed: the loop breaks after appending
                                // index 100, so a circle of 150 certificates shows entries 0 to
                                // 100.
                                for (int i = 0; i < x509CircleOfTrust.Count; i++)
                                {
                                    stError += Environment.NewLine + "[" + x509CircleOfTrust[i].Thumbprint + "] " + x509CircleOfTrust[i].GetNameInfo(X509NameType.SimpleName, false);
                                    if (i == 100) { break; } // because of very very slow message showing
                                }

                                throw new X509UsageException(X509UseCase.VisualizeSourceFile, stError);
                            }

                            throw new X509UsageException(X509UseCase.VisualizeSourceFile, Resources.Error_EncryptedFileHeader_Inconsistent);
                        }

                        streamDecrypted = new ChunkedMemoryStream();

                        using (ICryptoTransform aesDecryptor = provider.CreateDecryptor(byKeyNew, byIvNew))
                        {
                            using (CryptoStream cs = new CryptoStream(inputStream, aesDecryptor, CryptoStreamMode.Read))
                            {
                                cs.CopyTo(streamDecrypted);
                                cs.Flush();
                            }
                        }
                        // Rewound so callers read the plaintext from the start.
                        streamDecrypted.Position = 0;
                    }
                }
                finally
                {
                    if (inputStream != null) { inputStream.Close(); }
                    if (!string.IsNullOrEmpty(stStreamName) && missingCertificates != null)
                    {
                        X509CertificateWarningEventArgs eArgs = new X509CertificateWarningEventArgs(X509UseCase.VisualizeSourceFile, stStreamName, null, missingCertificates);
                        RaiseX509CertificateWarning(this, eArgs);
                    }
                }
            }
            return streamDecrypted;
        }

        /// <summary>
        /// Writes the version 1 header for a circle of trust. First comes the magic followed by a
        /// fixed-size block holding the text "1;" plus the certificate count and a line break,
        /// zero-padded. For each certificate it writes a fixed-size, zero-padded intro "wrapped
        /// length;thumbprint;common name", then the provider's IV and key, each RSA-wrapped with
        /// that certificate's public key. The mode and padding set here also configure the
        /// encryptor that callers create afterwards.
        /// </summary>
        private void ImplantHeaderIvAndKey_Version1(AesCryptoServiceProvider provider, Stream tempStream, IList<X509Certificate2> x509CircleOfTrust)
        {
            provider.Mode = CipherMode.CBC;     // every thing hard coded! :-)
            provider.Padding = PaddingMode.ISO10126;
            // write header
            //   - encryption magic followed by 12 byte block: "1;" + count of encryption certificates + line break
            //   - per encryption certificate
            //     - intro: key length;thumbprint;common name   302 byte
            //     - encrypted AES IV
            //     - encrypted AES Key

            byte[] byHeaderAndPubKeyBlock = new byte[Constants.V1_HEADER_LENGTH + Constants.CERT_ENCRYPTION_MAGIC.Length];
            // The block is sized for the magic plus V1_HEADER_LENGTH and is always written in
            // full, so the reader can skip it as a constant number of bytes.
            Constants.CERT_ENCRYPTION_MAGIC.CopyTo(byHeaderAndPubKeyBlock, 0);

            // For three certificates this encodes "1;3" plus Environment.NewLine; unused bytes of
            // the block stay zero.
            byte[] byHeader = Encoding.UTF8.GetBytes(1.ToString() + ";" + x509CircleOfTrust.Count.ToString() + Environment.NewLine);
            byHeader.CopyTo(byHeaderAndPubKeyBlock, Constants.CERT_ENCRYPTION_MAGIC.Length);

            tempStream.Write(byHeaderAndPubKeyBlock, 0, byHeaderAndPubKeyBlock.Length);

            foreach (X509Certificate2 x509 in x509CircleOfTrust)
            {
                // PKCS#1 key exchange: each wrapped value is as long as the certificate's RSA
                // modulus, for example 256 bytes for a 2048-bit key, whatever the AES key or IV
                // size.
                RSAPKCS1KeyExchangeFormatter riv = new RSAPKCS1KeyExchangeFormatter(x509.PublicKey.Key);

                byte[] byIntro = new byte[Constants.V1_SUBJECT_LENGTH];
                byte[] byIv = riv.CreateKeyExchange(provider.IV);
                byte[] byKey = riv.CreateKeyExchange(provider.Key);
                // The key length is recorded once per certificate and the reader uses it for both
                // the IV and the key. This works because both are wrapped with the same RSA key
                // and so have the same length.
                byHeader = Encoding.UTF8.GetBytes(byKey.Length.ToString() + ";" + x509.Thumbprint + ";" + Helper.ExtractCommonNameFromX509(x509));
                // Intros longer than V1_SUBJECT_LENGTH are cut off, and shorter ones keep zero
                // padding, which the reader strips out.
                Array.Copy(byHeader, byIntro, Math.Min(byHeader.Length, Constants.V1_SUBJECT_LENGTH));

                tempStream.Write(byIntro, 0, Constants.V1_SUBJECT_LENGTH);
                tempStream.Write(byIv, 0, byIv.Length);
                tempStream.Write(byKey, 0, byKey.Length);
            }
        }

        /// <summary>
        /// Reads the records written by ImplantHeaderIvAndKey_Version1. It skips the fixed header
        /// block, then goes through every certificate record, resolving each thumbprint through the
        /// provider. Found certificates go into x509CircleOfTrust, and the others go into
        /// missingCertificates as "[thumbprint] name". Only the record whose thumbprint equals that
        /// of certWithPrivateKey is unwrapped into byIv and byKey; the others are read and
        /// discarded, so the stream ends up at the ciphertext. If no record matches, byIv and byKey
        /// stay null.
        /// </summary>
        private void ExtractIvAndKey_Version1(X509Certificate2 certWithPrivateKey, int nUserCount, Stream stream, out byte[] byIv, out byte[] byKey, out IList<X509Certificate2> x509CircleOfTrust, out IList<string> missingCertificates)
        {
            byIv = null;
            byKey = null;
            byte[] byCurrBytes = new byte[Constants.V1_HEADER_LENGTH + Constants.CERT_ENCRYPTION_MAGIC.Length];

            // The header block is read only to move past it; its contents were already checked by
            // the caller.
            stream.Read(byCurrBytes, 0, byCurrBytes.Length);

            x509CircleOfTrust = new LList<X509Certificate2>();
            // Stays null when every thumbprint resolves, which callers then see as nothing
            // missing.
            missingCertificates = null;

            // One deformatter over this certificate's private key unwraps both the IV and the key
            // of the matching record.
            RSAPKCS1KeyExchangeDeformatter iivKey = new RSAPKCS1KeyExchangeDeformatter(certWithPrivateKey.PrivateKey);
            for (int i = 0; i < nUserCount; i++)
            {
                byCurrBytes = new byte[Constants.V1_SUBJECT_LENGTH];
                stream.Read(byCurrBytes, 0, byCurrBytes.Length);
                // Removing the zero padding before splitting leaves the fields "length",
                // "thumbprint" and "common name".
                string[] headerInfo = Encoding.UTF8.GetString(byCurrBytes).Replace("\0", "").Split(';');
                
                int nkeyLength = 0;
                try
                {
                    // If the length cannot be parsed, the catch records the thumbprint as missing
                    // and nkeyLength stays 0 for the skip below.
                    nkeyLength = int.Parse(headerInfo[0]);

                    X509Certificate2 x509 = X509CertificateProvider.GetCertForThumbprint(X509UseCase.CircleOfTrust, headerInfo[1]);
                    if (x509 != null)
                    {
                        x509CircleOfTrust.Add(x509);
                    }
                    else
                    {
                        if (missingCertificates == null)
                        {
                            missingCertificates = new LList<string>();
                        }
                        // The entry combines thumbprint and common name, so the warning can name a
                        // certificate that is not available here.
                        missingCertificates.Add("[" + headerInfo[1] + "] " + headerInfo[2]);
                    }
                }
                catch
                {
                    if (missingCertificates == null)
                    {
                        missingCertificates = new LList<string>();
                    }
                    missingCertificates.Add(headerInfo[1]);
                }
                // Thumbprints are compared as exact strings; they match because the writer took
                // them from the same Thumbprint property.
                if (headerInfo.Length >= 3 && headerInfo[1] == certWithPrivateKey.Thumbprint)
                {
                    // The wrapped IV comes first and the wrapped key second, in the same order as
                    // written, each nkeyLength bytes long.
                    byCurrBytes = new byte[nkeyLength];
                    stream.Read(byCurrBytes, 0, byCurrBytes.Length);
                    byIv = iivKey.DecryptKeyExchange(byCurrBytes);
                    byCurrBytes = new byte[nkeyLength];
                    stream.Read(byCurrBytes, 0, byCurrBytes.Length);
                    byKey = iivKey.DecryptKeyExchange(byCurrBytes);
                }
                else
                {
                    // Records for other certificates are skipped by reading two blocks of
                    // nkeyLength bytes into a scratch buffer that is enlarged only when it is too
                    // small.
                    if (byCurrBytes.Length < nkeyLength)
                    {
                        byCurrBytes = new byte[nkeyLength];
                    }
                    stream.Read(byCurrBytes, 0, nkeyLength);
                    if (byCurrBytes.Length < nkeyLength)
                    {
                        byCurrBytes = new byte[nkeyLength];
                    }
                    stream.Read(byCurrBytes, 0, nkeyLength);
                }
            }
        }

        #endregion ISecurityManager



        #region ISecurityManager2

        /// <summary>
        /// Raised when encrypted content lists certificates that cannot be resolved here; the load
        /// methods raise it from their finally blocks.
        /// </summary>
        public event EventHandler<X509CertificateWarningEventArgs> X509CertificateWarning;

        /// <summary>
        /// Raised on every signing, verifying or encrypting failure. Handlers decide whether the
        /// calling method throws by setting ThrowException on the arguments.
        /// </summary>
        public event EventHandler<X509InvalidSignatureEventArgs> X509InvalidSignatureWarning;


        /// <summary>
        /// Invoked synchronously, so callers can read any ThrowException or other flags set by
        /// handlers as soon as this returns.
        /// </summary>
        public void RaiseX509CertificateWarning(object sender, X509CertificateWarningEventArgs e)
        {
            if (X509CertificateWarning != null) { X509CertificateWarning(sender, e); }
        }

        /// <summary>
        /// Synchronous as well; the calling method checks eArgs.ThrowException immediately after
        /// this returns.
        /// </summary>
        public void RaiseX509InvalidSignatureWarning(object sender, X509InvalidSignatureEventArgs e)
        {
            if (X509InvalidSignatureWarning != null) { X509InvalidSignatureWarning(sender, e); }
        }

        #endregion ISecurityManager2



        #region ISecurityManager3

        /// <summary>
        /// Null when the current user does not implement IX509CurrentUser2; the static signing
        /// members then treat that as having no signing certificate.
        /// </summary>
        internal IX509CurrentUser2 CurrentUser2
        {
            get
            {
                return this.CurrentUser as IX509CurrentUser2;
            }
        }

        #endregion ISecurityManager3



        #region AuthFile

        // here for WE static functions

        public static byte[] FuncSignBytes(string stSource, byte[] bytesToSign)
        {
            // Returns null, meaning no signature, when signing is unsupported or merely supported
            // but not enforced. When it is enforced, the signing certificate comes from the
            // current user's SignatureThumbprint, and the bytes get a detached PKCS#7 signature
            // through SignBytesPkcs7.
            if (Singleton.X509CertificateProvider.IsUseCaseSupported(X509UseCase.Sign) == false)
            {
                return null;
            }
            if (Singleton.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.Sign))
            {
                X509Certificate2 certWithPrivateKey = null;

                if (Singleton.CurrentUser2 != null && string.IsNullOrEmpty(Singleton.CurrentUser2.SignatureThumbprint) == false)
                {
                    certWithPrivateKey = Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.Sign, Singleton.CurrentUser2.SignatureThumbprint);
                }

                // No user, no thumbprint or an unresolvable thumbprint all end here: the warning
                // is raised, then the method throws or returns null.
                if (certWithPrivateKey == null)
                {
                    string stMsg = string.Format(Resources.Error_CreateSignature_NoCertificate, stSource);
                    X509InvalidSignatureEventArgs eArgs = new X509InvalidSignatureEventArgs(X509UseCase.Sign, stSource, stMsg);
                    Singleton.RaiseX509InvalidSignatureWarning(Singleton, eArgs);
                    if (eArgs.ThrowException)
                    {
                        throw new X509UsageException(X509UseCase.Sign, stMsg);
                    }
                    return null;
                }

                DateTime timestamp;
                return Singleton.SignBytesPkcs7(X509UseCase.Sign, certWithPrivateKey, bytesToSign, stSource, out timestamp);
            }
            return null;
        }

        public static void ActionVerifyBytes(string stSource, byte[] bytesToVerify, byte[] bytesSignature)
        {
            // Does nothing unless verification is enforced. The verification results are
            // discarded, so the only effect is the warning or exception raised by
            // VerifySignedBytesPkcs7.
            if (Singleton.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.Verify) == false)
            {
                return;
            }

            string stSigningInformation = string.Empty;
            X509Certificate2Collection currCert = null;
            DateTime timestamp = new DateTime();

            Singleton.VerifySignedBytesPkcs7(X509UseCase.Verify, stSource, bytesToVerify, bytesSignature, out stSigningInformation, out currCert, out timestamp);
        }

        public static void ActionCreateSignatureFile(string stPath, byte[] bytesToSign)
        {
            // The signature file is written only when verification is enforced, because it is what
            // later verification reads.
            if (Singleton.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.Verify) == false) // sign for verfication :-)
            {
                return;
            }

            // The certificate is looked up the same way as in FuncSignBytes, through the current
            // user's SignatureThumbprint.
            X509Certificate2 certWithPrivateKey = null;

            if (Singleton.CurrentUser2 != null && string.IsNullOrEmpty(Singleton.CurrentUser2.SignatureThumbprint) == false)
            {
                certWithPrivateKey = Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.Sign, Singleton.CurrentUser2.SignatureThumbprint);
            }

            if (certWithPrivateKey == null)
            {
                string stMsg = string.Format(Resources.Error_CreateSignature_NoCertificate, stPath);
                X509InvalidSignatureEventArgs eArgs = new X509InvalidSignatureEventArgs(X509UseCase.Sign, stPath, stMsg);
                Singleton.RaiseX509InvalidSignatureWarning(Singleton, eArgs);
                if (eArgs.ThrowException)
                {
                    throw new X509UsageException(X509UseCase.Sign, stMsg);
                }
                return;
            }

            DateTime timestamp;
            byte[] bytesSignature = Singleton.SignBytesPkcs7(X509UseCase.Sign, certWithPrivateKey, bytesToSign, stPath, out timestamp);
            if (bytesSignature != null)
            {
                // The detached signature is written next to the data with ".p7s" appended, so
                // "data.bin" gets "data.bin.p7s"; nothing is written if SignBytesPkcs7 returned
                // null.
                AuthFile.WriteAllSignatureBytes(stPath + ".p7s", bytesSignature);
            }
        }

        /// <summary>
        /// Maps a signature algorithm OID to a new hash algorithm instance, which the caller must
        /// dispose. Any OID other than the two listed throws X509UsageException for the Sign use
        /// case, with the OID in the message.
        /// </summary>
        private HashAlgorithm GetSignatureAlgorithm(string stSignatureAlgorithmOid)
        {
            switch (stSignatureAlgorithmOid)
            {
                case "1.2.840.113549.1.1.5": // sha1RSA (SignatureAlgoSha1RSA)
                    return new SHA1CryptoServiceProvider();
                case "1.2.840.113549.1.1.11": // sha256RSA ("http://www.w3.org/2001/04/xmldsig-more#rsa-sha256")
                    return new SHA256CryptoServiceProvider();
            }
            throw new X509UsageException(X509UseCase.Sign, string.Format(Resources.Error_HashAlgoNotSupported, stSignatureAlgorithmOid));
        }
        
        #endregion AuthFile
    }
}
