using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Xml;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Online;
using System.Security.Principal;
using PELTELOR.ElreVia.WorkspaceEditor;
using System.Text;
using PELTELOR.ElreVia.Utilities;
using System.IO;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.SecurityManager
{
	/// <summary>
	/// Helper class.
	/// </summary>
	internal static class Helper
    {
        /// <summary>
        /// Extracts a certificates common name from a X.509 certificate.
        /// </summary>
        /// <example>"CN=foo" -> "foo"
        /// </example>
        /// <param name="cert"></param>
        /// <exception cref="ArgumentException">If certificate does not have a Subject-Name that can be converted into a string.</exception>
        /// <returns></returns>
        internal static string ExtractCommonNameFromX509(X509Certificate2 cert)
        {
            // Null certificate, missing subject or empty subject name are all reported as the same
            // argument error.
            if (null == cert || null == cert.SubjectName || string.IsNullOrEmpty(cert.SubjectName.Name))
            {
                throw new ArgumentException("cert");
            }
            string stRet = cert.GetNameInfo(X509NameType.SimpleName, false);

            // Fall back to scanning the subject name when the simple name lookup yields nothing.
            if (string.IsNullOrEmpty(stRet))
            {
                //SimpleName not available -> retrieve CommonName on my own

                foreach (string stCurrent in cert.SubjectName.Name.Split(','))
                {
                    // Matching is case-insensitive after trimming, so " cn=foo" and "CN=foo" both
                    // match; the first CN wins.
                    if (stCurrent.Trim().ToLowerInvariant().StartsWith("cn="))
                    {
                        //found CN -> remove the leading CN=
                        stRet = stCurrent.Substring(3).Trim();
                        break;
                    }
                }

                // Only the fallback path is capped, e.g. a 300-character CN becomes its first 256
                // characters.
                if (stRet.Length > 256)
                {
                    //limit common name to 256 chars
                    stRet = stRet.Substring(0, 256);
                }
            }

            // Semicolons are replaced because ";" is used as a field delimiter elsewhere, e.g.
            // "a;b" becomes "a_b".
            return stRet.Replace(";", "_"); 
        }

        /// <summary>
        /// Returns a standard string with certificate's common names.
        /// </summary>
        /// <param name="certs">The certificates.</param>
        /// <returns>String containing the common names</returns>
        internal static string GetCommonNamesFromCerts(X509Certificate2Collection certs)
        {
            // A null collection yields "?"; an empty collection yields an empty string.
            string stOutput = @"?";
            if (certs != null)
            {
                if (1 == certs.Count)
                {
                    stOutput = certs[0].GetNameInfo(X509NameType.SimpleName, false);
                }
                else
                {
                    // Names are joined with ", ", e.g. three certificates give "A, B, C".
                    stOutput = string.Empty;
                    for (int i = 0; i < certs.Count; i++)
                    {
                        stOutput += certs[i].GetNameInfo(X509NameType.SimpleName, false);
                        if (i < certs.Count - 1)
                        {
                            stOutput += @", ";
                        }
                    }
                }
            }
            return stOutput;
        }

        /// <summary>
        /// Returns the given xml in a well-formatted variant, e.g. indents tags and uses new lines per tag.
        /// </summary>
        /// <param name="stXml">The xml to format.</param>
        /// <returns>The formatted xml.</returns>
        internal static string BeautifyXml(string stXml)
        {
            string stRet = stXml;

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // No resolver, so external entities and DTDs referenced by the input are not
                // fetched.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(stXml);
                var xmlSettings = new XmlWriterSettings()
                {
                    Indent = true,
                    IndentChars = "  ",
                    NewLineChars = Environment.NewLine,
                    NewLineHandling = NewLineHandling.Replace,
                    Encoding = new UTF8Encoding(false)
                };
                using (MemoryStream mem = new MemoryStream())
                using (var writer = XmlWriter.Create(mem, xmlSettings))
                {
                    xmlDoc.Save(writer);
                    // The writer is still open here; output is read after Save, which flushes the
                    // document into the stream.
                    stRet = Encoding.UTF8.GetString(mem.ToArray());
                }
            }
            catch
            {
                // Illegal xml. Do nothing
            }

            return stRet;

        }
    }
}
