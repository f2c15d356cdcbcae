/*
 * Gives access to the authoring plug-in and vets the signers it creates. Presence is checked by
 * looking up AUTHORING_GUID in the plug-in cache. CreateSigner asks the authoring service for an
 * ISigner and returns it only after IsValidAuthoringService has had it sign a random challenge.
 * That challenge's signature must then pass ValidateSignature against PUBLIC_KEY. Signatures are
 * hex strings, which UnHexify and FromHex turn into bytes. The signed data is compared as UTF-8
 * bytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ComposerAuthor;

namespace PELTELOR.ElreVia.Composer
{
    static class Licensing
    {
        /// <summary>
        /// Identifies the authoring plug-in, both for the plug-in cache lookup and for creating the
        /// service instance.
        /// </summary>
        private static readonly Guid AUTHORING_GUID = new Guid("{E107A733-170C-42E3-8126-2DBFED09AA2F}");

        // The public key (64 bytes) for validating signatures; supply the real key here.
        private static readonly byte[] PUBLIC_KEY = new byte[64];

        private static ComposerAuthor.IAuthoring GetAuthoringService ()
        {
            if (!IsAuthoringServicePresent())
                return null;
            return ObjHelper.CreateInstance<ComposerAuthor.IAuthoring>(AUTHORING_GUID);
        }

        /// <summary>
        /// Returns true iff IAuthoring is available.
        /// </summary>
        public static bool IsAuthoringServicePresent ()
        {
            // Only checks that type information is registered; nothing is instantiated.
            return null != ComponentManager.Singleton.PlugInCache.GetTypeInformation(AUTHORING_GUID, null);
        }

        /// <summary>
        /// Creates an <see cref="ISigner"/> instance.
        /// <paramref name="stErrorMsg"/> returns an error message if the null value
        /// is returned.
        /// NOTE: Returns null if <paramref name="stErrorMsg"/> is not "".
        /// </summary>
        public static ISigner CreateSigner (out string stErrorMsg)
        {
            stErrorMsg = "";

            if (!IsAuthoringServicePresent())
                stErrorMsg = Strings.Err_Authoring_PlugIn_Not_Loaded;
            else
            {
                ISigner s = null;
                try
                {
                    // IAuthoring is present (plug-in is loaded).
                    // Check the service actually provides a license.
                    IAuthoring authoring = GetAuthoringService();
                    // A null signer means the service provided none; a non-null one must still
                    // pass the challenge check before it is returned.
                    s = authoring.CreateSigner();
                    if (s == null)
                        // License missing or invalid
                        stErrorMsg = Strings.Err_No_Authoring_License;
                    else if (!IsValidAuthoringService(s))
                        // Signature validation failed. This is a faked signer.
                        stErrorMsg = Strings.Err_Invalid_Authoring_PlugIn;
                    else
                    {
                        // Everything is fine
                        stErrorMsg = "";
                        return s;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from creating the service or the signer becomes the error
                    // message, and null is returned.
                    stErrorMsg = ex.Message;
                }
                finally
                {
                    // A signer that was created but rejected is disposed here. On the success path
                    // stErrorMsg is empty, so the returned signer survives, and the caller owns
                    // it, as CmdSignAllModules does with its using block.
                    if (s != null && stErrorMsg != "")
                        s.Dispose();
                }
            }
            return null;
        }
        
        private static bool IsValidAuthoringService (ISigner s)
        {
            // Each check uses 32 fresh random bytes, decoded as UTF-32 and prefixed, so the signer
            // must sign data it could not see in advance.
            byte[] abData = new byte[32];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
                rng.GetBytes(abData);
            UTF32Encoding u32 = new UTF32Encoding();
            string stData = "Challenge: " + u32.GetString(abData);

            try
            {
                // Exceptions from signing or verifying, such as a malformed hex signature, are
                // shown through the message service and count as a failed check.
                string stSignature = s.Sign(stData);
                return ValidateSignature(stData, stSignature);
            }
            catch (Exception ex)
            {
                string stErrmsg = string.Format(Strings.Err_Validating_Authoring_PlugIn_1, ex.Message);
                SystemInstances.Engine.MessageService.Error(stErrmsg);
                return false;
            }
        }

        /// <summary>
        /// Returns true iff signature <paramref name="stSignature"/> belongs
        /// to data <paramref name="stData"/>.
        /// </summary>
        public static bool ValidateSignature (string stData, string stSignature)
        {
            if (stData == null)
                throw new ArgumentNullException("stData");
            if (stSignature == null)
                throw new ArgumentNullException("stSignature");

            // The signature arrives as hex text; the data is verified as its UTF-8 bytes against
            // PUBLIC_KEY.
            byte[] abSignature = UnHexify(stSignature);
            UTF8Encoding u8 = new UTF8Encoding();

            return CodeMeterProductItem.ValidateSignature(
                u8.GetBytes(stData), abSignature, PUBLIC_KEY);
        }

        private static byte[] UnHexify(string stSignature)
        {
            // Expect an even number of characters
            if (stSignature.Length % 2 != 0)
                throw new System.ArgumentException("Expected an even length");
            // Each character pair becomes one byte, high nibble first. For example, "0aF3" yields
            // (0 << 4) | 10 = 10 and (15 << 4) | 3 = 243. An odd length or a non-hex character
            // throws ArgumentException.
            int nBytes = stSignature.Length / 2;
            byte[] abRes = new byte[nBytes];
            for (int i = 0; i != nBytes; i++)
                abRes[i] = (byte)((FromHex(stSignature[2 * i]) << 4) |
                                  FromHex(stSignature[2 * i + 1]));
            return abRes;
        }

        private static int FromHex(char c)
        {
            // Upper-casing first makes a to f accepted just like A to F.
            switch (char.ToUpperInvariant(c))
            {
                case '0': return 0;
                case '1': return 1;
                case '2': return 2;
                case '3': return 3;
                case '4': return 4;
                case '5': return 5;
                case '6': return 6;
                case '7': return 7;
                case '8': return 8;
                case '9': return 9;
                case 'A': return 10;
                case 'B': return 11;
                case 'C': return 12;
                case 'D': return 13;
                case 'E': return 14;
                case 'F': return 15;
                default:
                    throw new System.ArgumentException("Not a hex digit");
            }
        }
    }
}
