// Part 115's own class, missing from the first commit: the translated texts that the elements of
// a profile use, copied from the text lists of their libraries when the profile is written
// (stored in the profile's "translatedtexts" file), by library and text id.
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{c7e94a21-3b58-4d0f-a6e2-18f05b9d4c73}")]
    public class PersistantTextsTable : GenericObject2
    {
        /// <summary>"library|text id" (lower case) to a table of language to text; the default text under "".</summary>
        [DefaultSerialization("Texts")]
        private Hashtable _htTexts = new Hashtable();

        /// <summary>The text ids that the elements need, "library|text id" (lower case).</summary>
        [DefaultSerialization("Required")]
        private List<string> _required = new List<string>();

        private readonly List<KeyValuePair<string, KeyValuePair<int, Guid>>> _references = new List<KeyValuePair<string, KeyValuePair<int, Guid>>>();

        private static string Key(string stLibrary, string stTextId)
        {
            return ((stLibrary ?? string.Empty) + "|" + stTextId).ToLowerInvariant();
        }

        /// <summary>A text list of a library, whose texts FillTable copies.</summary>
        public void AddReference(string stLibrary, int nProjectHandle, Guid objectGuid)
        {
            _references.Add(new KeyValuePair<string, KeyValuePair<int, Guid>>(stLibrary, new KeyValuePair<int, Guid>(nProjectHandle, objectGuid)));
        }

        /// <summary>Notes a text id that an element of the library needs.</summary>
        public void AddRequired(string stLibrary, string stTextId)
        {
            string stKey = Key(stLibrary, stTextId);
            if (!_required.Contains(stKey))
                _required.Add(stKey);
        }

        public bool IsRequired(string stLibrary, string stTextId)
        {
            return _required.Contains(Key(stLibrary, stTextId));
        }

        /// <summary>Copies the texts of the referenced text lists into the table.</summary>
        public void FillTable()
        {
            foreach (KeyValuePair<string, KeyValuePair<int, Guid>> reference in _references)
            {
                ITextListObject list = APEnvironment.ObjectMgr.GetObjectToRead(reference.Value.Key, reference.Value.Value).Object as ITextListObject;
                if (list != null)
                    AddTexts(reference.Key, list);
            }
        }

        internal void AddTexts(string stLibrary, ITextListObject list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                ITextListRow row = list.GetTextListRowAt(i);
                if (string.IsNullOrEmpty(row.ID))
                    continue;
                Hashtable htLanguages = new Hashtable(StringComparer.OrdinalIgnoreCase);
                htLanguages[string.Empty] = row.Default;
                if (list.Languages != null && row.LanguageTexts != null)
                {
                    for (int n = 0; n < list.Languages.Count && n < row.LanguageTexts.Count; n++)
                    {
                        string stText = row.LanguageTexts[n] as string;
                        if (!string.IsNullOrEmpty(stText))
                            htLanguages[list.Languages[n].ToString()] = stText;
                    }
                }
                _htTexts[Key(stLibrary, row.ID)] = htLanguages;
            }
        }

        /// <summary>The translations (language to text) and the default text of a text id of a library.</summary>
        public bool TryGetAllLanguageTexts(string stLibrary, string stTextId, out Dictionary<string, string> localizedTexts, out string stDefault)
        {
            localizedTexts = null;
            stDefault = null;
            Hashtable htLanguages = stTextId != null ? _htTexts[Key(stLibrary, stTextId)] as Hashtable : null;
            if (htLanguages == null)
                return false;
            localizedTexts = new Dictionary<string, string>(LocalizationLanguages.LanguageComparer);
            foreach (DictionaryEntry entry in htLanguages)
            {
                if ((string)entry.Key == string.Empty)
                    stDefault = entry.Value as string;
                else
                    localizedTexts[(string)entry.Key] = entry.Value as string;
            }
            return true;
        }
    }
}
