/*
 * Wraps a Version and derives from it the major.minor text and a 16-bit ID, the CRC of that text,
 * which is what license keys store. FindById reverses the ID by trying candidate versions until
 * one hashes to it.
 */
using System;
using System.Globalization;
using System.Text;

namespace Key
{
    public class SoftwareVersion
    {
        #region Private Fields
        private readonly Version _version;
        #endregion Private Fields

        #region Public Constructors
        public SoftwareVersion()
        {
        }

        public SoftwareVersion(Version version)
        {
            _version = version;
        }
        #endregion Public Constructors

        #region Public Properties

        public ushort Id
        {
            get { return VeltebexKeyIdMaker.GetId(this.Text); }
        }

        public string Text
        {
            get { return SoftwareInformation.ToVeltebexVersionString(Version); }
        }

        public Version Version { get { return _version; } }

        public DevelopmentStage Stage
        {
            get
            {
                // The hundreds of the build number select the stage; for example, build 205 gives
                // ReleaseCandidate.
                return (DevelopmentStage)(_version.Build / 100);
            }
        }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Tries 0 to 9999, padded to three digits with a dot before the last two: 5 becomes 0.05
        /// and 1234 becomes 12.34. The first candidate whose ID matches wins, so colliding IDs
        /// resolve to the lowest; no match returns null.
        /// </summary>
        public static SoftwareVersion FindById(ushort id)
        {
            for (var i = 0; i < 10000; i++)
            {
                var sb = new StringBuilder(i.ToString("000", CultureInfo.InvariantCulture));
                sb.Insert(sb.Length - 2, ".");

                if (id == VeltebexKeyIdMaker.GetId(sb.ToString()))
                {
                    string[] versionNumbers = sb.ToString().Split('.');
                    return new SoftwareVersion(
                        new Version(
                            Convert.ToInt32(versionNumbers[0], CultureInfo.InvariantCulture),
                            Convert.ToInt32(versionNumbers[1], CultureInfo.InvariantCulture)));
                }
            }

            return null;
        }

        public string ToLongVersionString()
        {
            return SoftwareInformation.ToLongVersionString(this.Version);
        }
        #endregion Public Methods
    }
}
