// The plug-in's texts (Resources.resx beside this file) and pictures (Resources/*.bmp), in the
// form the resource designer writes.
namespace PELTELOR.ElreVia.SecurityManager.UI
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Typed access to the plug-in's texts: each string property looks its key up anew in
    /// ResourceManager with the culture in Culture, so only the manager itself is kept, never a
    /// text.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Created on the first read of ResourceManager and kept for the life of the process.
        /// </summary>
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager reads the embedded resources of this assembly under the given base
                // name; a lookup falls back through parent cultures to the neutral texts.
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new ResourceManager("PELTELOR.ElreVia.SecurityManager.UI.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture
        {
            // Null by default, which makes every lookup use the current thread's UI culture; a
            // value set here applies to all texts read afterwards, while controls keep the texts
            // they already took.
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static Bitmap BitmapCertStoreOpen
        {
            // Unlike the texts, this picture comes from UIHelper's cache of embedded images, so
            // every read returns the same Bitmap object.
            get { return UIHelper.BITMAP_CERT_STORE_OPEN; }
        }

        /// <summary>
        /// The column headings of the certificate lists; UIHelper.InitializeCertView reads them
        /// once per view, so a later culture change does not rename existing columns.
        /// </summary>
        internal static string CertColumn_IssuedBy
        {
            get { return ResourceManager.GetString("CertColumn_IssuedBy", resourceCulture); }
        }

        internal static string CertColumn_IssuedFor
        {
            get { return ResourceManager.GetString("CertColumn_IssuedFor", resourceCulture); }
        }

        internal static string CertColumn_Thumbprint
        {
            get { return ResourceManager.GetString("CertColumn_Thumbprint", resourceCulture); }
        }

        internal static string CertColumn_ValidFrom
        {
            get { return ResourceManager.GetString("CertColumn_ValidFrom", resourceCulture); }
        }

        internal static string CertColumn_ValidUntil
        {
            get { return ResourceManager.GetString("CertColumn_ValidUntil", resourceCulture); }
        }

        internal static string CertSelectionDialog_Caption
        {
            // Window title of CertSelectionDialog, read when the dialog is constructed.
            get { return ResourceManager.GetString("CertSelectionDialog_Caption", resourceCulture); }
        }

        internal static string Error_CertificateExpired
        {
            // GetString returns null for a key that no culture provides, so a missing entry
            // reaches the caller as a null text and not as an exception; this holds for every
            // property here.
            get { return ResourceManager.GetString("Error_CertificateExpired", resourceCulture); }
        }

        internal static string Error_CreateSignature_NoCertificate
        {
            get { return ResourceManager.GetString("Error_CreateSignature_NoCertificate", resourceCulture); }
        }

        internal static string Error_CreatingSignatureFailed_Exception
        {
            get { return ResourceManager.GetString("Error_CreatingSignatureFailed_Exception", resourceCulture); }
        }

        internal static string Error_DownloadEncryption_NoCertificate
        {
            get { return ResourceManager.GetString("Error_DownloadEncryption_NoCertificate", resourceCulture); }
        }

        internal static string Error_EncryptedFileHeader_Inconsistent
        {
            get { return ResourceManager.GetString("Error_EncryptedFileHeader_Inconsistent", resourceCulture); }
        }

        internal static string Error_FileEncryption_NoCertificate
        {
            // DefaultProjectEncryptionControl.Save reports this text when its certificate list is
            // empty.
            get { return ResourceManager.GetString("Error_FileEncryption_NoCertificate", resourceCulture); }
        }

        internal static string Error_HashAlgoNotSupported
        {
            get { return ResourceManager.GetString("Error_HashAlgoNotSupported", resourceCulture); }
        }

        internal static string Error_InvalidByteSignature
        {
            get { return ResourceManager.GetString("Error_InvalidByteSignature", resourceCulture); }
        }

        internal static string Error_InvalidFileSignature
        {
            get { return ResourceManager.GetString("Error_InvalidFileSignature", resourceCulture); }
        }

        internal static string Error_InvalidSslStream
        {
            get { return ResourceManager.GetString("Error_InvalidSslStream", resourceCulture); }
        }

        internal static string Error_InvalidXmlSignature
        {
            get { return ResourceManager.GetString("Error_InvalidXmlSignature", resourceCulture); }
        }

        internal static string Error_NoPrivateKey
        {
            get { return ResourceManager.GetString("Error_NoPrivateKey", resourceCulture); }
        }

        internal static string Error_NotPartOfCircleOfTrust
        {
            get { return ResourceManager.GetString("Error_NotPartOfCircleOfTrust", resourceCulture); }
        }

        internal static string Error_SignatureDataNotFound
        {
            get { return ResourceManager.GetString("Error_SignatureDataNotFound", resourceCulture); }
        }

        internal static string Error_SignatureNotInValidityPeriod
        {
            get { return ResourceManager.GetString("Error_SignatureNotInValidityPeriod", resourceCulture); }
        }

        internal static string Error_SigningAndEncryptingBytesFailed_Exception
        {
            get { return ResourceManager.GetString("Error_SigningAndEncryptingBytesFailed_Exception", resourceCulture); }
        }

        internal static string Error_TlsComm_CertWrongKeyUsage
        {
            get { return ResourceManager.GetString("Error_TlsComm_CertWrongKeyUsage", resourceCulture); }
        }

        internal static string Error_TlsComm_CertWrongPlcName
        {
            get { return ResourceManager.GetString("Error_TlsComm_CertWrongPlcName", resourceCulture); }
        }

        internal static string Error_TlsComm_PlcCertExpired
        {
            get { return ResourceManager.GetString("Error_TlsComm_PlcCertExpired", resourceCulture); }
        }

        internal static string Error_VerifySignature_NoCertificate
        {
            get { return ResourceManager.GetString("Error_VerifySignature_NoCertificate", resourceCulture); }
        }

        internal static string FriendlyName_EncryptedCommunication
        {
            get { return ResourceManager.GetString("FriendlyName_EncryptedCommunication", resourceCulture); }
        }

        internal static string FriendlyName_EncryptedDownload
        {
            get { return ResourceManager.GetString("FriendlyName_EncryptedDownload", resourceCulture); }
        }

        internal static string Generic_Cancel
        {
            // The Cancel and OK captions are shared by CertSelectionDialog and UserRemovalDialog.
            get { return ResourceManager.GetString("Generic_Cancel", resourceCulture); }
        }

        internal static string Generic_OK
        {
            get { return ResourceManager.GetString("Generic_OK", resourceCulture); }
        }

        internal static string Generic_Thumbprint
        {
            get { return ResourceManager.GetString("Generic_Thumbprint", resourceCulture); }
        }

        internal static string Info_Description_AddNewUserProfile
        {
            get { return ResourceManager.GetString("Info_Description_AddNewUserProfile", resourceCulture); }
        }

        internal static string Info_Title_UserProfile
        {
            get { return ResourceManager.GetString("Info_Title_UserProfile", resourceCulture); }
        }

        internal static string NAME
        {
            get { return ResourceManager.GetString("NAME", resourceCulture); }
        }

        internal static string OnlineUser_PasswordStrength_Better
        {
            // Each strength label is its own key, so another level needs both a resource entry and
            // a property here.
            get { return ResourceManager.GetString("OnlineUser_PasswordStrength_Better", resourceCulture); }
        }

        internal static string OnlineUser_PasswordStrength_Good
        {
            get { return ResourceManager.GetString("OnlineUser_PasswordStrength_Good", resourceCulture); }
        }

        internal static string OnlineUser_PasswordStrength_Medium
        {
            get { return ResourceManager.GetString("OnlineUser_PasswordStrength_Medium", resourceCulture); }
        }

        internal static string OnlineUser_PasswordStrength_VeryGood
        {
            get { return ResourceManager.GetString("OnlineUser_PasswordStrength_VeryGood", resourceCulture); }
        }

        internal static string OnlineUser_PasswordStrength_VeryWeak
        {
            get { return ResourceManager.GetString("OnlineUser_PasswordStrength_VeryWeak", resourceCulture); }
        }

        internal static string OnlineUser_PasswordStrength_Weak
        {
            get { return ResourceManager.GetString("OnlineUser_PasswordStrength_Weak", resourceCulture); }
        }

        internal static string Prompt_MissingCertificates_PrimaryProject
        {
            get { return ResourceManager.GetString("Prompt_MissingCertificates_PrimaryProject", resourceCulture); }
        }

        internal static string Prompt_PrimaryProjectSave_NoCertificates
        {
            get { return ResourceManager.GetString("Prompt_PrimaryProjectSave_NoCertificates", resourceCulture); }
        }

        internal static string Prompt_SignatureInvalid_OpenPrimaryProjectAnyway
        {
            get { return ResourceManager.GetString("Prompt_SignatureInvalid_OpenPrimaryProjectAnyway", resourceCulture); }
        }

        internal static string Prompt_UntrustedServerCert
        {
            get { return ResourceManager.GetString("Prompt_UntrustedServerCert", resourceCulture); }
        }

        internal static string Prompt_UntrustedServerCert_InstallDirectly
        {
            get { return ResourceManager.GetString("Prompt_UntrustedServerCert_InstallDirectly", resourceCulture); }
        }

        internal static string SecurityScreenDescription
        {
            // Description and caption returned by SecurityScreen's view members on every read.
            get { return ResourceManager.GetString("SecurityScreenDescription", resourceCulture); }
        }

        internal static string SecurityScreenName
        {
            get { return ResourceManager.GetString("SecurityScreenName", resourceCulture); }
        }

        internal static string SecurityScreen_TabUser
        {
            // Title of the only tab page SecurityScreen creates, read once in its constructor.
            get { return ResourceManager.GetString("SecurityScreen_TabUser", resourceCulture); }
        }

        internal static string SelectCertificate_DigitalSignature
        {
            get { return ResourceManager.GetString("SelectCertificate_DigitalSignature", resourceCulture); }
        }

        internal static string SelectCertificate_Encryption
        {
            get { return ResourceManager.GetString("SelectCertificate_Encryption", resourceCulture); }
        }

        internal static string Selectcertificate_EncryptedCommunication
        {
            get { return ResourceManager.GetString("Selectcertificate_EncryptedCommunication", resourceCulture); }
        }

        internal static string StatusField_CertificateSelected
        {
            get { return ResourceManager.GetString("StatusField_CertificateSelected", resourceCulture); }
        }

        internal static string StatusField_NoCertificate
        {
            get { return ResourceManager.GetString("StatusField_NoCertificate", resourceCulture); }
        }

        internal static string ToolTip_AddUserProfile
        {
            get { return ResourceManager.GetString("ToolTip_AddUserProfile", resourceCulture); }
        }

        internal static string ToolTip_DeleteUserProfile
        {
            get { return ResourceManager.GetString("ToolTip_DeleteUserProfile", resourceCulture); }
        }

        internal static string UserRemoval_Password
        {
            // UserRemovalDialog reads the password label when its fields are created, even if it
            // later hides that row.
            get { return ResourceManager.GetString("UserRemoval_Password", resourceCulture); }
        }

        internal static string UserRemoval_User
        {
            // Label above the user drop-down of UserRemovalDialog.
            get { return ResourceManager.GetString("UserRemoval_User", resourceCulture); }
        }

        internal static string Warning_Prompt_NoCertWithPrivateKey
        {
            get { return ResourceManager.GetString("Warning_Prompt_NoCertWithPrivateKey", resourceCulture); }
        }

        internal static string resx
        {
            get { return ResourceManager.GetString("resx", resourceCulture); }
        }
    }
}
