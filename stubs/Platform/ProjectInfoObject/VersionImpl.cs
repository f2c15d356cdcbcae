// Stand-in for the platform's version value of the project information ("1.2.3.4").
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectInfoObject
{
    [TypeGuid("{78562ae7-5a2e-4542-9033-c5c093009235}")]
    public class VersionImpl : GenericObject2, IVersion
    {
        [DefaultSerialization("Version")]
        private string _stVersion = "0.0.0.0";

        public VersionImpl()
        {
        }

        public VersionImpl(Version version)
        {
            _stVersion = version.ToString();
        }

        public Version ToVersion()
        {
            return new Version(_stVersion);
        }

        /// <exception cref="FormatException">The text is no version.</exception>
        public void FromString(string stVersion)
        {
            _stVersion = Version.Parse(stVersion.Trim()).ToString();
        }

        public override string ToString()
        {
            return _stVersion;
        }
    }
}
