using System;
using System.IO;

using PELTELOR.ElreVia.Core;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Messages;
using System.Security.Cryptography;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.SecurityManager
{
    /// <summary>
    /// Container class for all hte constants, used in this plugin.
    /// </summary>
    static class Constants
    {
        /// <summary>
        /// ASN.1 Object Identifier for signatures with SHA1.
        /// </summary>
        internal const string OID_SIGN_ALGORITHM_SHA1RSA = "1.2.840.113549.1.1.5";
        /// <summary>
        /// ASN.1 Object Identifier for signatures with SHA256.
        /// </summary>
        internal const string OID_SIGN_ALGORITHM_SHA256RSA = "1.2.840.113549.1.1.11";

        /// <summary>
        /// ASN.1 Object Identifier for attribut SigningTime.
        /// </summary>
		internal static readonly Oid OID_SIGNING_TIME = new Oid("1.2.840.113549.1.9.5");
        /// <summary>
        /// ASN.1 Object Identifier for SHA1 algorithm.
        /// </summary>
		internal static readonly Oid OID_DIGEST_ALGORITHM_SHA1 = new Oid("1.3.14.3.2.26");
        /// <summary>
        /// ASN.1 Object Identifier for SHA256 algorithm.
        /// </summary>
        internal static readonly Oid OID_DIGEST_ALGORITHM_SHA256 = new Oid("2.16.840.1.101.3.4.2.1");
        /// <summary>
        /// ASN.1 Object Identifier for AES 256 encryption algorithm.
        /// </summary>
        internal static readonly Oid OID_ENCRYPTION_ALGORITHM_AES256 = new Oid("2.16.840.1.101.3.4.1.42");

        /// <summary>
        /// Enhanced KeyUsage identifier for server authentication.
        /// </summary>
        internal static string KEY_USAGE_SERVER_AUTHENTICATION = "1.3.6.1.5.5.7.3.1";

        /// <summary>
        /// File extension for PKCS#7 files.
        /// </summary>
        internal const string FILE_EXTENSION_PKCS7 = ".p7s";

        /// <summary>
        /// File extension for SGN files (e.g. containing the signature of a bootapplication).
        /// </summary>
        internal const string FILE_EXTENSION_SGN = ".sgn";


        /// <summary>
        /// Maximum allowed length for the name used for a login (the profile's name).
        /// </summary>
        internal const int MAX_PROFILE_NAME_LENGTH = 100;

        /// <summary>
        /// V1 header length.
        /// </summary>
        internal const int V1_HEADER_LENGTH = 12;
        /// <summary>
        /// V1 subject length.
        /// </summary>
        internal const int V1_SUBJECT_LENGTH = 302;
        /// <summary>
        /// v1 subject version.
        /// </summary>
        internal const int V1_VERSION = 1;
        /// <summary>
        /// V1 subject thumbprint length.
        /// </summary>
        internal const int V1_THUMPRINT_LENGTH = 40;
        /// <summary>
        /// V1 signature length.
        /// </summary>
        internal const int V1_SIGNATURE_LENGTH = 256;
        /// <summary>
        /// V1 subject delimeter.
        /// </summary>
        internal const string V1_DELIMITER = ";";

        /// <summary>
        /// First comment in signed xml documents.
        /// </summary>
        internal const string XML_COMMENT_SIGNED_CONTENT = @"THIS XML HAS BEEN DIGITALLY SIGNED. DO NOT CHANGE THE CONTENT!";

		/// <summary>
		/// Ids of objects and commands in the host environment; they must match the host's
		/// registrations exactly.
		/// </summary>
		internal static readonly Guid GUID_WORKSPACE_OBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");
		internal static readonly Guid GUID_SECURITY_EDITOR = new Guid("{BDBDF071-4E81-48af-83FF-76DF2D5D7156}");

		internal static readonly Guid CMD_PROPERTIES = new Guid("{748E63E2-68E6-4364-B7DC-8C09A4891A15}");

		/// <summary>
		/// Name of the properties tab that shows encryption settings.
		/// </summary>
		internal static readonly String CMD_PROPERTIES_TAB_ENCRYPTION = "EncryptionProperties";


        /// <summary>
        /// Start tag for signed xml content.
        /// </summary>
        internal const string XML_TAG_SIGNED_BY = @"SignedBy";
        /// <summary>
        /// Start tag for common name in signed xml content.
        /// </summary>
        internal const string XML_TAG_COMMON_NAME = @"CommonName";
        /// <summary>
        /// Start tag for signing time in signed xml content.
        /// </summary>
        internal const string XML_TAG_SIGNING_TIME_UTC = @"SigningTimeUtc";
        /// <summary>
        /// Start tag for signing certificate in signed xml content.
        /// </summary>
        internal const string XML_TAG_SIGNING_CERTIFICATE = @"Certificate";
        /// <summary>
        /// Start tag for signature in signed xml content.
        /// </summary>
        internal const string XML_TAG_SIGNATURE = @"Signature";


        /// <summary>
        /// Internal name for store that contains the certificates imported (by the user) on the controller (key "CertificateStoreName")
        /// </summary>        
        internal const string STORE_CONTROLLER_CERTIFICATES = @"Controller Certificates";


        /// <summary>
        /// Magic first bytes for strings, that are encrypted via project encryption.
        /// To be able to decrypt even XMLs, where decrypted blobs are represented as strings, we need a magic first set of bytes for the encrypted blobs.
        /// By this, we can distinguish them from already decrypted and string-encoded blobs ourselves (and try to decrypt only the encrypted ones)
        /// This string is just a random GUID that it quite unlikekly to be part of ordinary strings created by ElreVia, e.g. in export (XML) files.
        /// </summary>
        internal static readonly byte[] CERT_ENCRYPTION_MAGIC = 
            new Guid("{101AA415-9A03-4F2D-8A39-5E1303921998}").ToByteArray();  
    }
}
