/*
 * Stores a user's authentication and signing/encryption certificate thumbprints plus a name behind
 * the IX509CurrentUser properties, using plain get/set accessors.
 */
using PELTELOR.ElreVia.Core.Security;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.SecurityManager
{
    public class CurrentUser : IX509CurrentUser
    {
        private string _stUser = string.Empty;

        private string _stEncryption = string.Empty;

        private string _stName = string.Empty;

        /// <summary>
        /// Leaves all three values as empty strings.
        /// </summary>
        internal CurrentUser()
        {

        }

        /// <summary>
        /// Name is not set here, so it stays empty until assigned.
        /// </summary>
        internal CurrentUser(string stUserThumbprint, string stEncryptionThumbprint)
        {
            _stUser = stUserThumbprint;
            _stEncryption = stEncryptionThumbprint;
        }

        #region IX509CurrentUser Members  

        /// <summary>
        /// The setter stores any value, including null, without checking it.
        /// </summary>
        public string UserAuthenticationThumbprint
        {
            get { return _stUser; }
            set { _stUser = value; }
        }

        public string SigningAndEncryptionThumbprint
        {
            get { return _stEncryption; }
            set { _stEncryption = value; }
        }

        public string Name
        {
            get { return _stName; }
            set { _stName = value; }
        }
        #endregion
    }
}
