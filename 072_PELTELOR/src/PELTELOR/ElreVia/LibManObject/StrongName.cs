/*
 * Signs a data stream with RSA and stores the result as two extra zip entries. It also reads those
 * entries back from an archive to get a public key token and to check the signature. Sign hashes
 * the stream with SHA1, then writes a PKCS#1 signature and a public key blob. GetInfo collects
 * those two entries and the signed content entry, hashes that content again, and checks the
 * signature with a key rebuilt from the blob. Keys are stored in a length-prefixed format shared
 * by the To/From blob methods, so writers and readers must keep the same field order.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using PELTELOR.ElreVia.Compression.Zip;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManObject
{
    internal static class StrongName
    {
        /// <summary>
        /// Entry names are matched case-insensitively when read back in GetInfo.
        /// </summary>
        private static readonly String AUX_SIGNATURE = "__rsa_signature";
        private static readonly String AUX_PUBLICKEY = "__rsa_publickey";
        /// <summary>
        /// SHA1 is used for content hashes, for the signature formatter and deformatter, and for
        /// the public key token, so changing it breaks verification of signatures and tokens
        /// written earlier.
        /// </summary>
        private static readonly String HASH_ALGORITHM = "SHA1";
        /// <summary>
        /// The tag is the first byte of every key blob. FromPublicKeyBlob and FromPrivateKeyBlob
        /// return null when it does not match.
        /// </summary>
        private static readonly byte BLOBFORMAT_RSAPUBLIC = 0x01;
        private static readonly byte BLOBFORMAT_RSAPRIVATE = 0x02;

        public static void Sign(ZipOutputStream outputStream, Stream lmmStream, RSA rsa)
        {
            // The stream is read from its current position to its end, so the caller must position
            // it before calling Sign.
            byte[] hash = Hash(lmmStream);

            RSAPKCS1SignatureFormatter signatureFormatter = new RSAPKCS1SignatureFormatter(rsa);
            signatureFormatter.SetHashAlgorithm(HASH_ALGORITHM);
            byte[] signature = signatureFormatter.CreateSignature(hash);
            // The signature entry is written before the public key entry. GetInfo scans every
            // entry, so it does not depend on this order.
            outputStream.PutNextEntry(new ZipEntry(AUX_SIGNATURE));
            outputStream.Write(signature, 0, signature.Length);

            byte[] publickey = ToPublicKeyBlob(rsa);
            outputStream.PutNextEntry(new ZipEntry(AUX_PUBLICKEY));
            outputStream.Write(publickey, 0, publickey.Length);
        }

        public static void GetInfo(ZipFile zipFile, out string publicKeyToken, out bool isVerified)
        {
            publicKeyToken = null;
            try
            {
                byte[] signature = null, hash = null, publickey = null;
                foreach (ZipEntry entry in zipFile)
                {
                    // If an archive holds an entry name twice, the later entry overwrites the
                    // earlier value.
                    if (String.Equals(entry.Name, AUX_SIGNATURE, StringComparison.OrdinalIgnoreCase))
                        signature = ToByteArray(zipFile, entry);
                    
                    else if (String.Equals(entry.Name, AUX_PUBLICKEY, StringComparison.OrdinalIgnoreCase))
                        publickey = ToByteArray(zipFile, entry);

                    else if (String.Equals(entry.Name, "__languagemodel.auxiliary", StringComparison.OrdinalIgnoreCase))
                        using (Stream stream = zipFile.GetInputStream(entry))
                            hash = Hash(stream);
                }
                // An archive that lacks either the signature or the key is treated as unsigned: it
                // is reported as verified with a null token.
                if (signature == null || publickey == null)
                {
                    publicKeyToken = null;
                    isVerified = true;
                    return;
                }
                // The token is set before verification, so a failure after this line reports a
                // token together with isVerified false.
                publicKeyToken = GetPublicKeyToken(publickey);
                RSAPKCS1SignatureDeformatter deformatter = new RSAPKCS1SignatureDeformatter(FromPublicKeyBlob(publickey));
                deformatter.SetHashAlgorithm(HASH_ALGORITHM);
                isVerified = deformatter.VerifySignature(hash, signature);
            }
            catch
            {
                // Any exception from reading entries, rebuilding the key or verifying is reported
                // only as a failed verification.
                isVerified = false;
            }
        }

        /// <summary>
        /// Layout: a tag byte, then for each of Exponent, Modulus, P, Q, DP, DQ, InverseQ and D a
        /// 4-byte little-endian length followed by its bytes. FromPrivateKeyBlob reads the fields
        /// in exactly this order.
        /// </summary>
        public static byte[] ToPrivateKeyBlob(RSA rsa)
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter w = new BinaryWriter(ms))
            {
                RSAParameters parms = rsa.ExportParameters(true);

                w.Write(BLOBFORMAT_RSAPRIVATE);
                w.Write(parms.Exponent.Length);
                w.Write(parms.Exponent);
                w.Write(parms.Modulus.Length);
                w.Write(parms.Modulus);
                w.Write(parms.P.Length);
                w.Write(parms.P);
                w.Write(parms.Q.Length);
                w.Write(parms.Q);
                w.Write(parms.DP.Length);
                w.Write(parms.DP);
                w.Write(parms.DQ.Length);
                w.Write(parms.DQ);
                w.Write(parms.InverseQ.Length);
                w.Write(parms.InverseQ);
                w.Write(parms.D.Length);
                w.Write(parms.D);
                w.Flush();

                return ms.ToArray();
            }
        }

        public static RSA FromPrivateKeyBlob(byte[] blob)
        {
            using (MemoryStream ms = new MemoryStream(blob))
            using (BinaryReader r = new BinaryReader(ms))
            {
                // A blob whose first byte is not the private tag falls through and returns null.
                if (r.ReadByte() == BLOBFORMAT_RSAPRIVATE)
                {
                    RSAParameters parms = new RSAParameters();
                    int c = r.ReadInt32();
                    parms.Exponent = r.ReadBytes(c);
                    c = r.ReadInt32();
                    parms.Modulus = r.ReadBytes(c);
                    c = r.ReadInt32();
                    parms.P = r.ReadBytes(c);
                    c = r.ReadInt32();
                    parms.Q = r.ReadBytes(c);
                    c = r.ReadInt32();
                    parms.DP = r.ReadBytes(c);
                    c = r.ReadInt32();
                    parms.DQ = r.ReadBytes(c);
                    c = r.ReadInt32();
                    parms.InverseQ = r.ReadBytes(c);
                    c = r.ReadInt32();
                    parms.D = r.ReadBytes(c);

                    RSA rsa = null;
                    try
                    {
                        // If RSA.Create cannot import the parameters, a CSP-backed key in the
                        // machine key store is tried next.
                        rsa = RSA.Create();
                        rsa.ImportParameters(parms);
                        return rsa;
                    }
                    catch (CryptographicException ex)
                    {
                        try
                        {
                            rsa = new RSACryptoServiceProvider(new CspParameters { Flags = CspProviderFlags.UseMachineKeyStore });
                            rsa.ImportParameters(parms);
                            return rsa;
                        }
                        catch (Exception)
                        {
                            // If the fallback also fails, the first CryptographicException is
                            // rethrown rather than the fallback's error.
                            throw ex;
                        }
                    }
                }
            }
            return null;
        }

        private static string GetPublicKeyToken(byte[] publicKey)
        {
            // The hash covers this file's own key blob format, not any other key encoding.
            byte[] hash = HashAlgorithm.Create(HASH_ALGORITHM).ComputeHash(publicKey);

            // The last 8 bytes of the SHA1 hash are the public key token
            byte[] publicKeyToken = new byte[8];
            // For a 20-byte SHA1 hash, bytes 12 to 19 are copied. BitConverter gives "0A-1B-…",
            // and removing the dashes leaves 16 uppercase hex characters.
            Buffer.BlockCopy(hash, hash.Length - 8, publicKeyToken, 0, 8);

            return BitConverter.ToString(publicKeyToken).Replace("-", "");
        }

        public static string GetPublicKeyToken(RSA rsa)
        {
            // The token is computed the same way GetInfo computes it from the stored blob, so the
            // two tokens can be compared directly.
            return GetPublicKeyToken(ToPublicKeyBlob(rsa));
        }
		
        /// <summary>
        /// Reads the whole entry into memory.
        /// </summary>
        private static byte[] ToByteArray(ZipFile file, ZipEntry entry)
        {
            using (Stream inputStream = file.GetInputStream(entry))
            using (ChunkedMemoryStream theStream = new ChunkedMemoryStream())
            {
                inputStream.CopyTo(theStream);
                return theStream.ToArray();
            }
        }
		
        private static byte[] Hash(Stream stream)
        {
            // corresponds with RSAPKCS1SignatureFormatter in signature
            HashAlgorithm hashAlgorithm = HashAlgorithm.Create(HASH_ALGORITHM);
            // Writing through a CryptoStream into Stream.Null feeds the hash without keeping the
            // data.
            CryptoStream theStream = new CryptoStream(Stream.Null, hashAlgorithm, CryptoStreamMode.Write);
            stream.CopyTo(theStream);
            // Closing the stream finishes the hash. Before this, hashAlgorithm.Hash is not
            // available.
            theStream.Close();
            return hashAlgorithm.Hash;
        }

        private static byte[] ToPublicKeyBlob(RSA rsa)
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter w = new BinaryWriter(ms))
            {
                // Example: a 3-byte exponent and a 256-byte modulus give a blob of 1 + 4 + 3 + 4 +
                // 256 = 268 bytes.
                RSAParameters parms = rsa.ExportParameters(false/*no private key*/);

                w.Write(BLOBFORMAT_RSAPUBLIC);
                w.Write(parms.Exponent.Length);
                w.Write(parms.Exponent);
                w.Write(parms.Modulus.Length);
                w.Write(parms.Modulus);
                w.Flush();

                return ms.ToArray();
            }
        }

        private static RSA FromPublicKeyBlob(byte[] blob)
        {
            using (MemoryStream ms = new MemoryStream(blob))
            using (BinaryReader r = new BinaryReader(ms))
            {
                // Only blobs tagged as public are accepted. A private blob returns null here even
                // though it also contains the exponent and modulus.
                if (r.ReadByte() == BLOBFORMAT_RSAPUBLIC)
                {
                    RSAParameters parms = new RSAParameters();
                    int c = r.ReadInt32();
                    parms.Exponent = r.ReadBytes(c);
                    c = r.ReadInt32();
                    parms.Modulus = r.ReadBytes(c);

                    RSA rsa = null;
                    try
                    {
                        rsa = RSA.Create();
                        rsa.ImportParameters(parms);
                        return rsa;
                    }
                    catch (CryptographicException ex)
                    {
                        try
                        {
                            rsa = new RSACryptoServiceProvider(new CspParameters { Flags = CspProviderFlags.UseMachineKeyStore });
                            rsa.ImportParameters(parms);
                            return rsa;
                        }
                        catch (Exception)
                        {
                            throw ex;
                        }
                    }
                }
            }
            return null;
        }
    }
}
