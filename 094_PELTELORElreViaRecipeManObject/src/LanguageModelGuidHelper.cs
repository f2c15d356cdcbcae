using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.RecipeManObject;

namespace PELTELOR.ElreVia.RecipeManObject
{
	#region Helper classes - LanguageGuidHelpers

	[TypeGuid("{3BCE4913-F2C1-4B54-84E8-6D7EC1809176}")]
	[StorageVersion("3.3.0.0")]
	public class LanguageModelGuidHelper : GenericObject2
	{
		/// <summary>
		/// Only this table is serialized. _dictReadonlyGuids is not, so guids handed out for
		/// unknown names change between sessions.
		/// </summary>
		[DefaultSerialization("NamesAndGuids")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.UniqueGuid)]
		private System.Collections.Hashtable _htGuids = new System.Collections.Hashtable();

        [DefaultDuplication(DuplicationMethod.UniqueGuid)]
        private Dictionary<string, Guid> _dictReadonlyGuids = new Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Needed for deserialization; the table starts empty.
		/// </summary>
		public LanguageModelGuidHelper()
		{
		}

		public LanguageModelGuidHelper(ILanguageModelGuidEntryProvider prov)
		{
			if (prov == null)
			{
				throw new ArgumentNullException("prov");
			}

			string[] stGuidEntries = prov.EntryNames;
			if (stGuidEntries == null)
			{
				throw new ArgumentException("prov");
			}

            foreach (string stName in stGuidEntries)
            {
                // Keys are stored in upper case; every lookup must upper-case its name too.
                _htGuids[stName.ToUpperInvariant()] = Guid.NewGuid();
            }
		}

        /// <summary>
        /// Return Guid stored for a given name.
        /// </summary>
        public Guid this[string stName]
        {
            get 
            {
                // stName must not be null; ToUpperInvariant would throw.
                string stKey = stName.ToUpperInvariant();
                if (!_htGuids.Contains(stKey))
                {
                    Guid guid;
                    if (_dictReadonlyGuids.TryGetValue(stKey, out guid))
                        return guid;
                    else
                    {
                        // An unknown name gets a new guid that is cached but not added to the
                        // persisted table. A later AddGuid for that name reuses it, keeping
                        // identifiers stable.
                        guid = Guid.NewGuid();
                        _dictReadonlyGuids.Add(stKey, guid);
                        return guid;
                    }
                }
                else
                    return (Guid)_htGuids[stKey];
            }
        }

		/// <summary>
		/// Add a new name/guid pair
		/// </summary>
		public void AddGuid(string stName)
		{
			if (stName == null)
			{
				throw new ArgumentNullException("");
			}

            Guid guid;
            // This lookup uses the name as given. The read-only dictionary ignores case, so names
            // differing only in case still find the same guid.
            if (!_dictReadonlyGuids.TryGetValue(stName, out guid))
            {
                guid = Guid.NewGuid();
            }
            // Hashtable.Add throws if the name is already present in any case.
            _htGuids.Add(stName.ToUpperInvariant(), guid);
		}

        /// <summary>
        /// Gets if the specified name entry is available
        /// </summary>
        public bool Contains(string stName)
        {
            if (stName == null)
            {
                throw new ArgumentNullException("");
            }

            return _htGuids.Contains(stName.ToUpperInvariant());
        }

        /// <summary>
        /// Returns wether an entry that matches the given name prefix exists
        /// </summary>
        /// <param name="stPrefix"></param>
        /// <returns></returns>
        public bool ContainsByPrefix(string stPrefix)
        {
            bool bFound;
            this.GetEntryByPrefix(stPrefix, out bFound);
            return bFound;
        }

        /// <summary>
        /// Returns the guid of that entry that matches the given name prefix.
        /// If no entry was found an empty guid (see Guid::Empty) is returned.
        /// </summary>
        /// <param name="stPrefix"></param>
        /// <returns></returns>
        public Guid GetGuidByPrefix(string stPrefix)
        {
            bool bFound;
            DictionaryEntry de = this.GetEntryByPrefix(stPrefix, out bFound);
            if (!bFound)
                return Guid.Empty;

            return (Guid)de.Value;
        }

        /// <summary>
        /// Returns the name of that entry that matches the given name prefix.
        /// If no entry was found null is returned.
        /// </summary>
        /// <param name="stPrefix"></param>
        /// <returns></returns>
        public string GetNameByPrefix(string stPrefix)
        {
            bool bFound;
            DictionaryEntry de = this.GetEntryByPrefix(stPrefix, out bFound);
            if (!bFound)
                return null;

            return (string)de.Key;
        }

        private DictionaryEntry GetEntryByPrefix(string stPrefix, out bool bFound)
        {
            if (stPrefix == null)
            {
                throw new ArgumentNullException("");
            }

            foreach (DictionaryEntry de in _htGuids)
            {
                // Matching is case-insensitive because the prefix is upper-cased. Hashtable order
                // is undefined, so when several names share the prefix any one of them may be
                // returned.
                if (((string)de.Key).StartsWith(stPrefix.ToUpperInvariant()))
                {
                    bFound = true;
                    return de;
                }
            }
            bFound = false;
            return new DictionaryEntry();
        }
	}

	#endregion
}
