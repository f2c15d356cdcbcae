/*
 * Builds encrypted and optionally signed download services from X.509 certificates. The
 * constructor checks that the platform supports message protection and resolves the signing
 * certificate and the encryption certificates, throwing if a required one is missing.
 * AddEncryptionTags must run first: it creates a fresh AES key, writes a complex tag holding a
 * signature and the certificate-encrypted AES configuration, and records the size of every tag
 * part. EncryptAndUpdateTags then encrypts each service payload in place, keeps a running CRC, and
 * overwrites the signature and configuration at the recorded positions, so the new values must
 * have exactly the reserved lengths.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// Aggregate class to encapsulate all necessary objects for encrypted download
    /// </summary>
    public class X509EncryptionInfo
    {
        #region Fields
        private string _stAppName;
        private SymmetricEncryptionSettings _encryptionSettings;
        private X509Certificate2 _certForSigning;
        private X509Certificate2Collection _certsForEncryption;
        /// <summary>
        /// Set up in AddEncryptionTags and used both by serialization and by the CRC write, so
        /// AddEncryptionTags has to run before EncryptAndUpdateTags.
        /// </summary>
        private Swapper _swapper;
        #endregion

        /// <summary>
        /// Accumulates over every payload passed to EncryptAndUpdateTags and is never reset here,
        /// so services must arrive in download order.
        /// </summary>
        private CRCSum _crcSum = new CRCSum();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oao">Current online application object</param>
        /// <param name="stAppName">Name of application to use in protected messages</param>
        internal X509EncryptionInfo(IOnlineApplicationObject9 oao, String stAppName)
        {
            _stAppName = stAppName;

            ISecurityManager2 securityManager = APEnvironment.SecurityMgr as ISecurityManager2;

            // X509 support by target
            if (!securityManager.X509CertificateProvider.IsUseCaseSupported(X509UseCase.L7MessageProtection) || !(securityManager.X509CertificateProvider is IX509CertificateProvider2))
            {
                // IX509CertificateProvider2 is needed for CollectCertificates below, so a provider
                // without it aborts here just like one lacking message protection.
                throw new InvalidOperationException(Strings.X509OpAborted_MissingFeatureSupport);
            }

            // find thumbprint for signing
            if (oao.SignDownloadWithX509Certificate || securityManager.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.OperationSigning))
            {
                // Signing is needed when the application asks for it or the provider enforces it.
                // The certificate is looked up by the current user's signature thumbprint, and a
                // user without one leaves the certificate null and leads to the throw below.
                if (securityManager.CurrentUser is IX509CurrentUser2 && !String.IsNullOrEmpty((securityManager.CurrentUser as IX509CurrentUser2).SignatureThumbprint))
                {
                    _certForSigning = securityManager.X509CertificateProvider.GetCertForThumbprint(X509UseCase.OperationSigning, (securityManager.CurrentUser as IX509CurrentUser2).SignatureThumbprint);
                }

                if (_certForSigning == null)
                {
                    throw new InvalidOperationException(Strings.X509OpAborted_MissingCertificateForSigning);
                }
            }

            // Encryption Certificate Collection
            if (oao != null && oao.EncryptedDownloadX509Thumbprints != null && oao.EncryptedDownloadX509Thumbprints.Count > 0)
            {
                _certsForEncryption = (securityManager.X509CertificateProvider as IX509CertificateProvider2).CollectCertificates(X509UseCase.L7MessageProtection, oao.EncryptedDownloadX509Thumbprints);
            }

            // This covers both having no thumbprints configured and none of them resolving, so a
            // constructed instance always holds at least one encryption certificate.
            if (_certsForEncryption == null || _certsForEncryption.Count == 0)
            {
                throw new InvalidOperationException(Strings.X509OpAborted_MissingCertificateForEncryption);
            }

        }

        #region Properties
        /// <summary>
        /// Size of the signature
        /// </summary>
        internal int LengthSignature { get; private set; }

        /// <summary>
        /// Size of the signature tag in bytes (signature tag and complex tag included)
        /// </summary>
        internal int LengthTagSignature { get; private set; }

        /// <summary>
        /// Size of the encryption info
        /// </summary>
        internal int LengthEncryptionInfo { get; private set; }

        /// <summary>
        /// Size of the encryption info tag in bytes (encryption info tag and complex tag included)
        /// </summary>
        internal int LengthTagEncryptionInfo { get; private set; }

        /// <summary>
        /// Size of the header tag in bytes (header tag and complex tag included)
        /// </summary>
        internal int LengthTagHeader { get; private set; }

        /// <summary>
        /// Complete size of the complex tags in bytes (header tag and complex tag included)
        /// </summary>
        internal int LengthComplexTag { get; private set; }

        /// <summary>
        /// Certificate for signing
        /// </summary>
        internal X509Certificate2 CertForSigning
        {
            get { return _certForSigning; }
        }

        /// <summary>
        /// Certificate collection used for full/partial encryption 
        /// </summary>
        internal X509Certificate2Collection CertsForEncryption
        {
            get { return _certsForEncryption; }
        }

        /// <summary>
        /// Indicates a finished download process
        /// </summary>
        internal bool DownloadFinished { get; set; }
        #endregion

        #region Methods
        internal void AddEncryptionTags(ITaggedServiceWriter writer)
        {
            // The writer must also provide sizes and the target byte order. The complex tag it
            // creates is asked for its header size below.
            if (!(writer is ISizeProvider) || !(writer is IComplexNodeWriter2))
            {
                throw new InvalidOperationException("[AddEncryptionTags] " + Strings.X509OpAborted_MissingFeatureSupport);
            }
            //throws EndOfBufferException !!!

            byte[] encryptionConfig;
            byte[] signature;
            byte[] encryptedData;

            // The AES provider supplies the random key that encrypts every later payload. The IV
            // and the zeroed 32-byte HMAC only fill their slots so the serialized configuration
            // has its final size; EncryptAndUpdateTags replaces them with real values.
            using (AesCryptoServiceProvider _aesCryptoServiceProvider = new AesCryptoServiceProvider())
            {
                // V1: Initialize with known values, calculate encrypted key + hash later
                _encryptionSettings.Version = 1;
                _encryptionSettings.Key = _aesCryptoServiceProvider.Key;
                _encryptionSettings.IV = _aesCryptoServiceProvider.IV; // just random data
                _encryptionSettings.HMAC = new byte[32]; // Size in bytes of HMACSHA256
            }

            // SerializeEncryptionConfiguration needs the swapper for the version field, so it is
            // created before the call below.
            _swapper = new Swapper((writer as IComplexNodeWriter2).ByteOrder == TargetByteOrder.BigEndian);

            // The size of this first encrypted configuration fixes LengthEncryptionInfo, which
            // every later configuration must match.
            encryptionConfig = SerializeEncryptionConfiguration();
            signature = null;
            // encrypt the AES configuration with all configured encryption certificates
            encryptedData = APEnvironment.SecurityMgr.SignAndEncryptBytesCms(X509UseCase.L7MessageProtection, CertForSigning, CertsForEncryption, encryptionConfig, _stAppName, out signature);

            try
            {
                // Opens the complex tag and writes the signature data tag before the
                // encryption-info data tag, which is the layout that EncryptAndUpdateTags relies
                // on when it computes positions.
                IComplexNodeWriter cWriter = (writer as IComplexNodeWriter).AddComplexTag(138);
                IDataNodeWriter dWriter = null;

                // write signature
                if (signature != null)
                {
                    dWriter = cWriter.AddDataTag(2, ContentAlignment.Align40);
                    dWriter.Write(signature, 0, signature.Length);
                    dWriter.AlignWithFillByte(0x00);
                    LengthSignature = signature.Length;
                    // The tag size includes the tag header and the zero padding added by
                    // AlignWithFillByte, not just the signature bytes.
                    LengthTagSignature = dWriter.Size;
                }

                // write encryptionInfo
                dWriter = cWriter.AddDataTag(1, ContentAlignment.Align40);
                // Taken before any content is written, so this is the size of a bare data-tag
                // header. EncryptAndUpdateTags adds it to reach the content of either data tag,
                // which assumes both headers have the same size.
                LengthTagHeader = dWriter.Size;
                dWriter.Write(encryptedData, 0, encryptedData.Length);
                dWriter.AlignWithFillByte(0x00);

                LengthEncryptionInfo = encryptedData.Length;
                LengthTagEncryptionInfo = dWriter.Size;

                // Only the header of the complex tag; its child tags are counted separately by
                // LengthTagSignature and LengthTagEncryptionInfo.
                LengthComplexTag = (cWriter as ISizeProvider).ActualHeaderSize;

            }
            catch (EndOfBufferException)
            {
                // EndOfBufferException from any of the writes above means the service buffer
                // cannot hold the tags, and it is reported as an InvalidOperationException.
                throw new InvalidOperationException(Strings.X509OpAborted_ComBufferToSmall_EncryptedServices);
            }


        }


        /// <summary>
        /// The payload starts after the service header, the complex tag header, the signature tag
        /// and the encryption-info tag, and runs to the end of the array. For example, a 20-byte
        /// header, an 8-byte complex header, a 264-byte signature tag and a 520-byte info tag put
        /// the payload start at 812.
        /// </summary>
        internal void EncryptAndUpdateTags(byte[] service, int nLengthServiceHeader)
        {
            // calculate length preceding OB_DownloadAppData data
            int datapos = nLengthServiceHeader + LengthComplexTag + LengthTagSignature + LengthTagEncryptionInfo;
            // get length of OB_DownloadAppData data
            int datalen = service.Length - datapos;
            byte[] prefix, hmac;
            byte[] data = new byte[datalen];
            // copy data for encryption
            Array.Copy(service, datapos, data, 0, datalen);

            // Each call before the last one only feeds the CRC. The final call, marked by
            // DownloadFinished, completes it.
            if (DownloadFinished)
            {
                // finish crc calculation
                uint crc = _crcSum.CRC32Finish(data, datalen);
                // The finished CRC, converted for the target byte order, overwrites the last four
                // payload bytes before signing and encryption, so the final payload must reserve
                // at least four bytes for it.
                Array.Copy(BitConverter.GetBytes(_swapper.Swap(crc)), 0, data, datalen - 4, 4);
            }
            else
            {
                _crcSum.CRC32Update(data, datalen);
            }

            byte[] signature = null;

            // The signature covers the plaintext payload, including any CRC just written.
            if (CertForSigning != null)
            {
                // sign the payload
                signature = APEnvironment.SecurityMgr.SignBytesCms(X509UseCase.L7MessageProtection, CertForSigning, data, _stAppName);
            }
            // encrypt the payload
            byte[] encryptedData = APEnvironment.SecurityMgr.EncryptBytesAES(X509UseCase.L7MessageProtection, _encryptionSettings.Key, data, _stAppName, out prefix, out hmac);

            // check the length of the encrpted data
            if (encryptedData.Length != datalen)
            {
                // The ciphertext is copied back over the plaintext in place, so it must have
                // exactly the payload length.
                throw new InvalidOperationException("Mismatch size of encrypted L7 service data!");
            }

            // The settings now carry the real IV and HMAC from this encryption. The configuration
            // is serialized again and encrypted for the certificates without a signing
            // certificate.
            _encryptionSettings.IV = prefix;
            _encryptionSettings.HMAC = hmac;
            // The out argument rebinds only the local hmac variable; the settings keep the array
            // stored on the previous line.
            byte[] encryptionInfo = APEnvironment.SecurityMgr.SignAndEncryptBytesCms(X509UseCase.L7MessageProtection, null, CertsForEncryption, SerializeEncryptionConfiguration(), _stAppName, out hmac);

            // update signature if size is correct
            if (signature != null)
            {
                // The new signature overwrites the space reserved in AddEncryptionTags, so a
                // different length would shift or cut the following tags.
                if (signature.Length != LengthSignature)
                {
                    throw new InvalidOperationException("[EncryptAndUpdateTags] Signature lengths do not match!");
                }

                // The signature content begins right after the complex tag header and the
                // signature tag's own header.
                datapos = nLengthServiceHeader + LengthComplexTag + LengthTagHeader;
                Array.Copy(signature, 0, service, datapos, signature.Length);
            }

            // update encryptionInfo if size is correct
            if (encryptionInfo.Length != LengthEncryptionInfo)
            {
                throw new InvalidOperationException("[EncryptAndUpdateTags] Encryption info lengths do not match!");
            }

            // The configuration content follows the whole signature tag and the info tag's header.
            datapos = nLengthServiceHeader + LengthComplexTag + LengthTagSignature + LengthTagHeader;
            Array.Copy(encryptionInfo, 0, service, datapos, encryptionInfo.Length);

            datapos = nLengthServiceHeader + LengthComplexTag + LengthTagSignature + LengthTagEncryptionInfo;
            // The ciphertext replaces the payload at the same position that EncryptAndUpdateTags
            // first copied it from.
            Array.Copy(encryptedData, 0, service, datapos, datalen);
        }

        /// <summary>
        /// Version 1 layout: a 4-byte version at 0, a 32-byte key at 4, a 16-byte IV at 36 and a
        /// 32-byte HMAC at 52, which gives 84 bytes. A longer key, IV or HMAC makes CopyTo throw.
        /// </summary>
        private byte[] SerializeEncryptionConfiguration()
        {
            byte[] encryptionConfig = null;

            switch (_encryptionSettings.Version)
            {
                case 1:
                    encryptionConfig = new byte[SymmetricEncryptionSettings.SIZE_V1];

                    BitConverter.GetBytes(_swapper.Swap(_encryptionSettings.Version)).CopyTo(encryptionConfig, 0);
                    _encryptionSettings.Key.CopyTo(encryptionConfig, 4);
                    _encryptionSettings.IV.CopyTo(encryptionConfig, 36);
                    _encryptionSettings.HMAC.CopyTo(encryptionConfig, 36 + 16);

                    break;
                // Any version other than 1 gives null.
                default:
                    break;
            }
            return encryptionConfig;
        }
        #endregion
    }

    /// <summary>
    /// Held as a field of X509EncryptionInfo, so setting its properties changes the stored settings
    /// in place; doing the same on a local copy of the struct would not.
    /// </summary>
    internal struct SymmetricEncryptionSettings
    {
        /// <summary>
        /// 4 + 32 + 16 + 32 bytes for the version, key, IV and HMAC.
        /// </summary>
        internal const int SIZE_V1 = 84;

        internal UInt32 Version { get; set; } // 4
        // for symmetric AES encryption
        internal byte[] Key { get; set; } // 32
        internal byte[] IV { get; set; } // 16 
        internal byte[] HMAC { get; set; } // up to 32 for SHA256
    }

    /// <summary>
    /// Internal Class for encryption stuff
    /// </summary>
    internal class EncryptionInfo
    {
        internal UInt32 _FirmCode;
        internal UInt32 _ProductCode;
        internal UInt32 _CRC;
        internal UInt32 _EncryptionCode;

        internal byte[] _EncryptedKey;
        internal byte[] _Key;
        internal byte[] _InitVector;

        /// <summary>
        /// Stores the given values as they are; the arrays are kept by reference.
        /// </summary>
        internal EncryptionInfo(UInt32 FirmCode, UInt32 ProductCode, UInt32 CRC, UInt32 EncryptionCode, byte[] EncryptedKey, byte[] Key, byte[] InitVector)
        {
            _FirmCode = FirmCode;
            _ProductCode = ProductCode;
            _CRC = CRC;
            _EncryptionCode = EncryptionCode;

            _EncryptedKey = EncryptedKey;
            _Key = Key;
            _InitVector = InitVector;
        }
    }
}
