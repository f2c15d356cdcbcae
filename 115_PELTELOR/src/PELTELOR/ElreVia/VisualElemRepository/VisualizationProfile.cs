// A visualization profile of a repository
// source (a folder under "profiles" of the source). Stored in the options by its name and the
// name of its source; the source is found again among the repository's sources when read back.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{442d9535-b039-43da-b516-ee08402cb8df}")]
    [StorageVersion("3.3.0.0")]
    public class VisualizationProfile : GenericObject2, IVisualizationProfile3
    {
        [DefaultSerialization("Name"), DefaultDuplication(DuplicationMethod.Value), StorageVersion("3.3.0.0")]
        protected string _stName;

        [DefaultSerialization("Source"), DefaultDuplication(DuplicationMethod.Value), StorageVersion("3.3.0.0")]
        protected string _stSourceName;

        [DefaultSerialization("Compatibility"), DefaultDuplication(DuplicationMethod.Value), StorageVersion("3.3.0.0")]
        private bool _bCompatibility;

        [DefaultDuplication(DuplicationMethod.ByReference)]
        private RepositorySource _src;

        [DefaultDuplication(DuplicationMethod.ByReference)]
        private ProfileInformation _profileInfo;

        public VisualizationProfile(string stName, GenericObject2 mySrc, ProfileInformation profileInfo)
            : this(stName, mySrc)
        {
            _profileInfo = profileInfo;
            NewlyCreated = false;
        }

        /// <summary>A profile not yet installed in the source (its information is written when it is).</summary>
        public VisualizationProfile(string stName, GenericObject2 mySrc)
        {
            _stName = stName;
            _src = (RepositorySource)mySrc;
            _stSourceName = _src != null ? _src.Name : null;
            NewlyCreated = true;
        }

        // Do not remove! (necessary for serialization)
        protected VisualizationProfile()
        {
        }

        public string Name
        {
            get { return _stName; }
        }

        /// <summary>A copy that the profile manager uses for a project whose profile is not installed as it was stored.</summary>
        public bool CompatibilityProfile
        {
            get { return _bCompatibility; }
        }

        public bool NewlyCreated { get; set; }

        /// <summary>The source holding the profile; for a profile read back from the options, the source of that name.</summary>
        public RepositorySource ContainingSource
        {
            get
            {
                if (_src == null && _stSourceName != null)
                {
                    IRepositorySourceCollection sources = APEnvironment.VisualElementRepository.Sources;
                    if (sources != null)
                    {
                        foreach (IRepositorySource src in sources)
                        {
                            if (string.Equals(src.Name, _stSourceName, StringComparison.OrdinalIgnoreCase))
                                _src = src as RepositorySource;
                        }
                    }
                }
                return _src;
            }
        }

        public ProfileInformation ProfileInfo
        {
            get
            {
                if (_profileInfo == null && ContainingSource != null)
                    LoadVisuProfileInformation();
                return _profileInfo;
            }
            set { _profileInfo = value; }
        }

        public IProfileInfo2 ProfileInfo2
        {
            get { return ProfileInfo; }
        }

        public bool IsProfileLoaded
        {
            get { return _profileInfo != null; }
        }

        public RepositoryProfile RepositoryProfileInternal
        {
            get { return AssureProfileLoaded(false); }
        }

        public IRepositoryProfile RepositoryProfile
        {
            get { return RepositoryProfileInternal; }
        }

        public IEnumerable<IVisualizationLibrary> Libraries
        {
            get
            {
                ProfileInformation info = ProfileInfo;
                if (info == null)
                    yield break;
                foreach (SingleLibraryInformation lib in info.Libraries._Libraries)
                    yield return lib;
            }
        }

        public IEnumerable<SingleLibraryInformation> _Libraries
        {
            get { return ProfileInfo != null ? ProfileInfo.Libraries._Libraries : new SingleLibraryInformation[0]; }
        }

        /// <summary>The main element library's version, else null.</summary>
        public Version ProfileVersion
        {
            get
            {
                IVisualizationLibrary main = ProfileInfo != null ? Utilities.GetMainLibrary(ProfileInfo.Libraries._Libraries) : null;
                return main != null ? main.Version : null;
            }
        }

        public RepositoryProfile AssureProfileLoaded(bool bLoadVisuProfileInformation)
        {
            if (ContainingSource == null)
                throw new ProfileNotAvailableException(_stName, (IRepositorySource)null);
            return ContainingSource.AssureProfileLoaded(this, bLoadVisuProfileInformation);
        }

        public void LoadVisuProfileInformation()
        {
            if (ContainingSource == null)
                throw new ProfileNotAvailableException(_stName, (IRepositorySource)null);
            ContainingSource.LoadVisuProfileInformation(this);
        }

        /// <summary>An extension fits the profile when both were built for the same interface version major
        /// and the profile's interface is at least as new; profiles without interface version fit all.</summary>
        public bool IsInterfaceVersionCompatible(IVisualizationExtension extension)
        {
            VisualizationProfile ext = extension as VisualizationProfile;
            VersionInfo mine = ProfileInfo != null ? ProfileInfo.InterfaceVersionInfo : null;
            VersionInfo theirs = ext != null && ext.ProfileInfo != null ? ext.ProfileInfo.InterfaceVersionInfo : null;
            if (mine == null || theirs == null || mine.LegacyOnly || theirs.LegacyOnly)
                return true;
            return mine.MajorVersion == theirs.MajorVersion && mine.GE(theirs);
        }

        public bool IsEqual(IVisualizationProfile other)
        {
            return IsEqual(other, false);
        }

        /// <summary>The same kind of profile of the same name in the same source; the compatibility flag
        /// counts too unless bIgnoreCompatibility.</summary>
        public bool IsEqual(IVisualizationProfile other, bool bIgnoreCompatibility)
        {
            VisualizationProfile vp = other as VisualizationProfile;
            if (vp == null || vp.GetType() != GetType())
                return false;
            if (!bIgnoreCompatibility && vp._bCompatibility != _bCompatibility)
                return false;
            return string.Equals(vp.Key, Key, StringComparison.OrdinalIgnoreCase)
                && string.Equals(vp._stSourceName, _stSourceName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>What names the profile within its source.</summary>
        protected virtual string Key
        {
            get { return _stName; }
        }

        public VisualizationProfile DuplicateForCompatibility()
        {
            VisualizationProfile copy = (VisualizationProfile)Clone();
            copy._bCompatibility = true;
            return copy;
        }

        public override string ToString()
        {
            return _stName;
        }
    }
}
