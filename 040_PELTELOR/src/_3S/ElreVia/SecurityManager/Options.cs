using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SecurityManager
{
    /// <summary>
    /// Keys to the options.
    /// </summary>
    static class Options
    {
        /// <summary>
        /// Number of string entries (name and three thumbprints) a stored profile must contain to
        /// be accepted.
        /// </summary>
        private const int REQUIRED_PROFILE_VALUES = 4;
        /// <summary>
        /// Options subkey for this plug-in under the current user root; changing it loses access to
        /// stored profiles.
        /// </summary>
        private static readonly string SUB_KEY = @"{6B58B95A-BCC3-40A4-8C3A-BE8DAA60FFF1}";
        private static readonly string USER_PROFILES = @"SecurityUserProfiles";
        /// <summary>
        /// The tab.
        /// </summary>
        static readonly string TAB = @"    ";
        /// <summary>
        /// The new line.
        /// </summary>
        static readonly string NL = Environment.NewLine;

        #region Properties

        /// <summary>
        /// Returns the current user profile as string.
        /// </summary>
        public static string UserProfiles
        {
            get
            {
                if (OptionKeyUser.HasValue(USER_PROFILES, typeof(string)))
                {
                    return (string)OptionKeyUser[USER_PROFILES];
                }
                return string.Empty;
            }
            set
            {
                OptionKeyUser[USER_PROFILES] = value;
            }
        }
        #endregion

        #region Methods

        private static IOptionKey OptionKeyUser
        {
            get
            {
                // CreateSubKey is called on every access, so the key exists before any read or
                // write.
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentUser).CreateSubKey(SUB_KEY);
            }
        }

        /// <summary>
        /// Takes user profiles from stored options, works on the xml coding for the profiles.
        /// If UserProfiles option is null or empty, it creates a default profile for the current login user.
        /// Returns the corresponding user profiles.
        /// </summary>
        /// <returns>Returns the current known user profiles.</returns>
        internal static IList<X509User> ReadX509UsersFromOptionXml()
        {
            string stUserProfiles = Options.UserProfiles;
            IList<X509User> lUsers = new LList<X509User>();
            // Whitespace-only or missing options skip parsing and fall through to the default
            // user.
            if(!string.IsNullOrWhiteSpace(stUserProfiles))
            {
                try
                {
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.XmlResolver = null;
                    xDoc.LoadXml(stUserProfiles);
                    XmlNodeList userProfiles = xDoc.GetElementsByTagName("UserProfile");
                    foreach (XmlNode xProfile in userProfiles)
                    {
                        X509User newUser = CreateX509UserFromXmlNode(xProfile);
                        if(newUser != null)
                        {
                            lUsers.Add(newUser);
                        }
                    }
                }
                catch (Exception)
                {
                    //do nothing. just return empty users list
                }
            }
            // The result is never empty: a profile for the Windows login name with empty
            // thumbprints is added.
            if(lUsers.Count == 0)
            {
                X509User defaultLoginUser = new X509User(System.Environment.UserName, string.Empty, string.Empty,  string.Empty);//C1.2020.0016
                lUsers.Add(defaultLoginUser);
            }
            return lUsers;
        }
        
        /// <summary>
        /// Takes the given user profiles and stores them in the option file.
        /// It works on a xml basis, when writing to the options.
        /// </summary>
        /// <param name="users">The user profiles to store in options.</param>
        internal static void WriteX509ToOptionXml(IList<X509User> users)
        {
            //first the profiles from the gui will be written as a xml string:
            string stProfiles = "<SecurityUserProfiles>" + NL;
            // Null or empty input still writes an empty root element, replacing any stored
            // profiles.
            if(users != null && users.Count > 0)
            {
                foreach(X509User user in users)
                {
                    string stUser = CreateXmlStringFromX509User(user);
                    if(!string.IsNullOrWhiteSpace(stUser))
                    {
                        stProfiles += stUser + NL;
                    }
                }
            }            
            stProfiles += "</SecurityUserProfiles>";
            //finally write string to options:
            Options.UserProfiles = stProfiles;
        }
        
        /// <summary>
        /// Creates X509 user from a given xml node.
        /// </summary>
        /// <param name="xml">The xml node, where all the stuff is in.</param>
        /// <returns>The user, based on values in xml node, null if the node has no children.</returns>
        /// <exception cref="InvalidOperationException">When the x509 user was missing any properties.</exception>
        private static X509User CreateX509UserFromXmlNode(XmlNode xml)
        {
            // Elements without children are skipped rather than treated as errors.
            if (xml.ChildNodes == null || xml.ChildNodes.Count == 0)
            {
                return null;
            }
            X509User user = new X509User();
            int nMatchingProperties = 0;
            // Assumes all children are elements; a comment or text node here throws an invalid
            // cast, which the caller treats as bad XML.
            foreach (XmlElement xNode in xml.ChildNodes)
            {
                switch(xNode.Name)
                {
                    case "Name":
                        // An empty name does not count, so such a profile fails the count check
                        // below.
                        if (string.IsNullOrEmpty(xNode.InnerText))
                        {
                            continue;
                        }
                        user.Name = xNode.InnerText;                                                
                        nMatchingProperties++;
                        break;
                    case "CertDigitalSignature":
                        // Thumbprints may be empty strings; empty elements still count toward the
                        // required values.
                        if (xNode.InnerText == null)
                        {
                            continue;
                        }
                        user.SignatureThumbprint = xNode.InnerText;
                        nMatchingProperties++;
                        break;
                    case "CertProjectEncryption":
                        if (xNode.InnerText == null)
                        {
                            continue;
                        }
                        user.CryptoThumbprint = xNode.InnerText;
                        nMatchingProperties++;
                        break;    
                    case "CertCommunication":
                        if (xNode.InnerText == null)
                        {
                            continue;
                        }
                        user.UserAuthenticationThumbprint = xNode.InnerText;
                        nMatchingProperties++;
                        break;
                    case "EnforceEncryptedCommunication":
                        // Flags are optional and do not count; unparsable values keep the default.
                        bool bResult;
                        if (!bool.TryParse(xNode.InnerText, out bResult))
                        {
                            continue;
                        }
                        user.IsCommEncryptionEnforced = bResult;         
                        break;
                    case "EnforceEncryptedProjects":
                        bool bResult_2;
                        if (!bool.TryParse(xNode.InnerText, out bResult_2))
                        {
                            continue;
                        }
                        user.IsProjectEncryptionEnforced = bResult_2;
                        break;
                    case "EnforceSignedProjects":
                        bool bResult_3;
                        if (!bool.TryParse(xNode.InnerText, out bResult_3))
                        {
                            continue;
                        }
                        user.IsProjectSignatureEnforced = bResult_3;
                        break;
                    case "EnforceEncryptedBootApplications":
                        bool bResult_4;
                        if (!bool.TryParse(xNode.InnerText, out bResult_4))
                        {
                            continue;
                        }
                        user.IsBootAppEncryptionEnforced = bResult_4;
                        break;
                    case "EnforceSignedBootApplications":
                        bool bResult_5;
                        if (!bool.TryParse(xNode.InnerText, out bResult_5))
                        {
                            continue;
                        }
                        user.IsBootAppSignatureEnforced = bResult_5;
                        break;
                    default:
                        break;
                }
            }
            // Signed boot applications depend on boot application encryption, so the signature
            // flag is cleared without it.
            if(!user.IsBootAppEncryptionEnforced)
            {
                user.IsBootAppSignatureEnforced = false;
            }            
            // Exactly four string entries are required; a duplicated Name element also gives a
            // mismatch.
            if(nMatchingProperties != REQUIRED_PROFILE_VALUES)
            {
                throw new InvalidOperationException("Inconsistent X509 user configuration: " + System.Environment.NewLine + xml.InnerText);
            }
            return user;
        }

        /// <summary>
        /// Creates a xml string from the given x509 user.
        /// </summary>
        /// <param name="user">The user, that has to be serialized.</param>
        /// <returns>User's properties written in a xml string.</returns>
        private static string CreateXmlStringFromX509User(X509User user)
        {
            string stXmlUser = string.Empty;
            if(user != null)
            {
                stXmlUser = "<UserProfile>" + NL;
                // Only the name is escaped; thumbprints are written as they are.
                stXmlUser += TAB + "<Name>" + System.Security.SecurityElement.Escape(user.Name) + "</Name>" + NL;
                stXmlUser += TAB + "<CertDigitalSignature>" + user.SignatureThumbprint + "</CertDigitalSignature>" + NL;
                stXmlUser += TAB + "<CertProjectEncryption>" + user.CryptoThumbprint + "</CertProjectEncryption>" + NL;
                stXmlUser += TAB + "<CertCommunication>" + user.UserAuthenticationThumbprint + "</CertCommunication>" + NL;
                // bool.ToString gives "True"/"False", which bool.TryParse reads back.
                stXmlUser += TAB + "<EnforceEncryptedCommunication>" + user.IsCommEncryptionEnforced.ToString() + "</EnforceEncryptedCommunication>" + NL;
                stXmlUser += TAB + "<EnforceEncryptedProjects>" + user.IsProjectEncryptionEnforced.ToString() + "</EnforceEncryptedProjects>" + NL;
                stXmlUser += TAB + "<EnforceSignedProjects>" + user.IsProjectSignatureEnforced.ToString() + "</EnforceSignedProjects>" + NL;
                stXmlUser += TAB + "<EnforceEncryptedBootApplications>" + user.IsBootAppEncryptionEnforced.ToString() + "</EnforceEncryptedBootApplications>" + NL;
                stXmlUser += TAB + "<EnforceSignedBootApplications>" + user.IsBootAppSignatureEnforced.ToString() + "</EnforceSignedBootApplications>" + NL;
                stXmlUser += "</UserProfile>";
            }
            return stXmlUser;
        }

        #endregion
    }
}
