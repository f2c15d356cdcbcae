// An extension of visualization profiles
// (a folder extensions/company/name/version of a repository source), linked to the content of a
// profile.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// This type extends VisualizationProfile with a company, a version and a link path. The three
    /// fields carry the same StorageVersion as the class.
    /// </summary>
    [TypeGuid("{58b92f4e-6292-43ea-b01d-474912cbae3c}")]
    [StorageVersion("3.3.0.0")]
    public class VisualizationExtension : VisualizationProfile, IVisualizationExtension
    {
        [DefaultSerialization("Company"), DefaultDuplication(DuplicationMethod.Value), StorageVersion("3.3.0.0")]
        private string _stCompany;

        [DefaultSerialization("Version"), DefaultDuplication(DuplicationMethod.Value), StorageVersion("3.3.0.0")]
        private string _stVersion;

        [DefaultSerialization("ProfilePathToLink"), DefaultDuplication(DuplicationMethod.Value), StorageVersion("3.3.0.0")]
        private string _stProfilePathToLink;

        /// <summary>
        /// Both constructors set company and version but not ProfilePathToLink, which stays null
        /// until its setter is called. Only this overload passes profileInfo on to the base
        /// profile.
        /// </summary>
        public VisualizationExtension(string stCompanyName, string stExtensionName, string stVersion, GenericObject2 mySrc, ProfileInformation profileInfo)
            : base(stExtensionName, mySrc, profileInfo)
        {
            _stCompany = stCompanyName;
            _stVersion = stVersion;
        }

        public VisualizationExtension(string stCompany, string stName, string stVersion, GenericObject2 mySrc)
            : base(stName, mySrc)
        {
            _stCompany = stCompany;
            _stVersion = stVersion;
        }

        // Do not remove! (necessary for serialization)
        protected VisualizationExtension()
        {
        }

        public string Company
        {
            get { return _stCompany; }
        }

        public string Version
        {
            get { return _stVersion; }
        }

        /// <summary>"Name, Version (Company)".</summary>
        public string DisplayName
        {
            // Example: Name "Lamps", version "2.1" and company "X" give "Lamps, 2.1 (X)". A null
            // version or company concatenates as an empty string, giving "Lamps,  (X)".
            get { return Name + ", " + _stVersion + " (" + _stCompany + ")"; }
        }

        public string ProfilePathToLink
        {
            get { return _stProfilePathToLink; }
            set { _stProfilePathToLink = value; }
        }

        protected override string Key
        {
            // The key is the full display name, so the same extension name in two versions or from
            // two companies yields two different keys.
            get { return DisplayName; }
        }

        public override string ToString()
        {
            // ToString returns the same string as DisplayName and Key.
            return DisplayName;
        }
    }
}
