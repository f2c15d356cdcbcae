using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CodeBase.Customization.Serializable;

namespace CodeBase.Customization
{
    /// <summary>
    /// Exposes the avaliable options in OEM file and some features related to Profiles.
    /// </summary>
    public class ProjectProfiles
    {
        private OemSerializable _oemDeserialized;
        private List<string> _machineProfiles;
        private Dictionary<string, string> _profiles;

        /// <summary>
        /// Nothing is read here; profile strings load lazily on first use of Profiles or
        /// MachineProfiles.
        /// </summary>
        internal ProjectProfiles(OemSerializable oemDeserialized)
        {
            _oemDeserialized = oemDeserialized;
        }

        /// <summary>
        /// Gets the default profile to be used on wizard.
        /// </summary>
        /// <value>The default profile.</value>
        public string DefaultWizardProfile
        {
            // Each of these reads triggers the OEM load through the deserialized object if it has
            // not happened yet.
            get { return _oemDeserialized.Profiles.DefaultWizardProfile; }
        }

        /// <summary>
        /// Gets the free profile name to exclude all tasks.
        /// </summary>
        /// <value>The free profile.</value>
        public string FreeProfile
        {
            get { return _oemDeserialized.Profiles.FreeProfile; }
        }

        /// <summary>
        /// Gets the redundant profile name to exclude nonredundant projects.
        /// </summary>
        /// <value>The redundant profile.</value>
        public string RedundantProfile
        {
            get { return _oemDeserialized.Profiles.RedundantProfile; }
        }

        /// <summary>
        /// Gets the profiles to be used in profile compobox on wizard.
        /// </summary>
        /// <value>The profiles.</value>
        public Dictionary<string, string> Profiles
        {
            get
            {
                // Both caches are filled together by LoadProfileStrings, so a null check on either
                // one is enough.
                if (_profiles == null)
                {
                    LoadProfileStrings();
                }

                return _profiles;
            }
        }

        /// <summary>
        /// Gets the profiles marked to be visible only on Machine mode.
        /// </summary>
        /// <value>The profiles.</value>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "It's better to be a property that a method.")]
        public string[] MachineProfiles
        {
            get
            {
                if (_machineProfiles == null)
                {
                    LoadProfileStrings();
                }

                // Returns a copy, so callers cannot change the cached list.
                return _machineProfiles.ToArray();
            }
        }

        /// <summary>
        /// Maps each profile's raw name to its localized label for display, keeping the raw name as
        /// the key for lookups.
        /// </summary>
        private void LoadProfileStrings()
        {
            _profiles = new Dictionary<string, string>();
            _machineProfiles = new List<string>();
            foreach (var profile in _oemDeserialized.Profiles.Profiles)
            {
                var renamedProfile = Oem.GetString(profile.Name);
                // A localized string that is missing or empty falls back to the raw profile name,
                // so every entry has a visible label.
                renamedProfile = string.IsNullOrEmpty(renamedProfile) ? profile.Name : renamedProfile;
                // Dictionary.Add throws if two profiles share a name, so profile names must be
                // unique in the file.
                _profiles.Add(profile.Name, renamedProfile);
                if (profile.MachineProfile)
                {
                    _machineProfiles.Add(profile.Name);
                }
            }
        }
    }
}
