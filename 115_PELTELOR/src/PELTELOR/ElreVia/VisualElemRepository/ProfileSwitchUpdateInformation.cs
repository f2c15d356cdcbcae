// The updates a switch to a visualization
// profile needs, and the libraries (update providers) they come from.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{6cb222f3-ea5f-4bfa-bb76-004e8821fd55}")]
    public class ProfileSwitchUpdateInformation : GenericObject2
    {
        [DefaultSerialization("Updates"), DefaultDuplication(DuplicationMethod.Deep)]
        private List<object> _updates = new List<object>();

        /// <summary>"name|location|provider guid" of each library that provides updates.</summary>
        [DefaultSerialization("Providers"), DefaultDuplication(DuplicationMethod.Deep)]
        private List<string> _providers = new List<string>();

        public IEnumerable<ProfileSwitchChangeDescriptionBase> NecessaryUpdates
        {
            get
            {
                foreach (object update in _updates)
                {
                    ProfileSwitchChangeDescriptionBase description = update as ProfileSwitchChangeDescriptionBase;
                    if (description != null)
                        yield return description;
                }
            }
        }

        public void AddNecessaryUpdate(object update)
        {
            _updates.Add(update);
        }

        public void AddProvider(string stName, string stLocation, Guid updateProviderGuid)
        {
            _providers.Add(stName + "|" + stLocation + "|" + updateProviderGuid.ToString("B"));
        }

        /// <summary>The type guid of the update provider of the library with this title and company (empty when none).</summary>
        public Guid FindProvider(string stTitle, string stCompany)
        {
            foreach (string stProvider in _providers)
            {
                string[] parts = stProvider.Split('|');
                if (string.Equals(parts[0], stTitle, StringComparison.OrdinalIgnoreCase) && string.Equals(parts[1], stCompany, StringComparison.OrdinalIgnoreCase))
                    return new Guid(parts[2]);
            }
            return Guid.Empty;
        }

        /// <summary>An id of the providers and updates: equal for the same update information.</summary>
        public long CalculateId()
        {
            long lId = 17;
            foreach (string stProvider in _providers)
                lId = unchecked(lId * 31 + StableHash(stProvider.ToLowerInvariant()));
            return unchecked(lId * 31 + _updates.Count);
        }

        private static long StableHash(string st)
        {
            long lHash = 0;
            foreach (char c in st)
                lHash = unchecked(lHash * 131 + c);
            return lHash;
        }
    }
}
