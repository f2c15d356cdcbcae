/*
 * Holds the application-wide license state: static company and product names that build both the
 * registry path and the regproducts.exe arguments, and one shared instance whose License is loaded
 * from the registry on first read. Setting License saves it first, so a failed save leaves the old
 * license in place. Setup records the running version from an executable's file version, and the
 * version helpers format version numbers for display.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security.Permissions;

namespace Key
{
    public class SoftwareInformation
    {
        #region Private Fields
        private static SoftwareInformation _instance;

        private LicenseKey _license;
        #endregion Private Fields

        #region Private Constructors
        private SoftwareInformation()
        {
        }
        #endregion Private Constructors

        #region Public Properties

        public static string CompanyName { get; set; }

        public static string ProductName { get; set; }

        public static SoftwareVersion CurrentVersion { get; private set; }

        public static SoftwareInformation Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SoftwareInformation();
                }

                return _instance;
            }
        }

        private static string RegistryKeyName
        {
            get
            {
                // Gives Software\<company>\<product>\License from the current static names, so
                // both names must be set before License is first read.
                return string.Format(CultureInfo.InvariantCulture, @"Software\{0}\{1}\License", CompanyName, ProductName);
            }
        }

        public LicenseKey License
        {
            get
            {
                if (_license == null)
                {
                    _license = LicenseKey.FromRegistry(RegistryKeyName);
                }

                return _license;
            }

            [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
            set
            {
                if (value != null)
                {
                    value.SaveToRegistry();
                }

                _license = value;
            }
        }
        #endregion Public Properties

        #region Public Methods

        public static void Setup(string executablePath)
        {
            CurrentVersion = new SoftwareVersion(new Version(FileVersionInfo.GetVersionInfo(executablePath).FileVersion));
        }

        public static string ToVeltebexVersionString(string version)
        {
            return ToVeltebexVersionString(new Version(version));
        }

        public static string ToVeltebexVersionString(Version version)
        {
            // The minor number is padded to two digits: 3.5 gives 3.05 and 3.12 stays 3.12.
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1:00}", version.Major, version.Minor);
        }

        public static string ToLongVersionString(string version)
        {
            return ToLongVersionString(new Version(version));
        }

        /// <summary>
        /// The build number holds the stage in its hundreds and a counter below that. For example,
        /// 3.5 with build 205 gives stage 2, RC, and the text 3.05 RC 5; build 305 is a public
        /// release and gives just 3.05.
        /// </summary>
        public static string ToLongVersionString(Version version)
        {
            string stringVersion = SoftwareInformation.ToVeltebexVersionString(version);
            string stage = DevelopmentStageToString.ToString(version.Build / 100);
            if (string.IsNullOrEmpty(stage))
            {
                return stringVersion;
            }
            else
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", stringVersion, stage, version.Build % 100);
            }
        }

        /// <summary>
        /// A key is expired from its expiration day onward, since a today equal to the date already
        /// throws; keys without a date always pass.
        /// </summary>
        public static void ValidateKey(LicenseKey license)
        {
            if (!license.NeverExpires && DateTime.Today >= license.ExpirationDate)
            {
                throw new VeltebexInvalidLicenseKeyException(Strings.SoftwareInformation_KeyExpired);
            }
        }

        public void ValidateKey()
        {
            ValidateKey(this.License);
        }
        #endregion Public Methods
    }
}
