// The texts of the text lists of one
// library: by text id, its text list, its default text and its translations.
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// One instance gathers any number of text lists through AddTextList. Ids are the outer key
    /// whatever the list, so a row from a later list with the same id replaces the earlier entry,
    /// list name included.
    /// </summary>
    [TypeGuid("{a18f3e6b-2d94-4c07-9b5a-e4c10d7f8a26}")]
    public class PersistantTextListObjects : GenericObject2
    {
        /// <summary>Text id to a table of language to text; the text list's name under "\0list", the default text under "".</summary>
        [DefaultSerialization("Texts")]
        private Hashtable _htTexts = new Hashtable(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The leading NUL character keeps this key apart from the default key.
        /// TryGetAllLanguageTexts and GetLanguages skip it, and GetAllTexts reads it only for the
        /// list name.
        /// </summary>
        private const string LIST = "\0list";

        internal void AddTextList(string stTextList, ITextListObject list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                ITextListRow row = list.GetTextListRowAt(i);
                // Rows without an id could never be looked up, so they are not stored.
                if (string.IsNullOrEmpty(row.ID))
                    continue;
                // This table is case-insensitive like the outer one, so language names that differ
                // only in case share one entry.
                Hashtable htLanguages = new Hashtable(StringComparer.OrdinalIgnoreCase);
                htLanguages[LIST] = stTextList;
                // The default text is stored even when null or empty, unlike the translations
                // below.
                htLanguages[string.Empty] = row.Default;
                if (list.Languages != null && row.LanguageTexts != null)
                {
                    // Languages and texts are matched by position, and the loop is bounded by both
                    // counts. For example, 3 languages with 2 texts store only the first two
                    // languages.
                    for (int n = 0; n < list.Languages.Count && n < row.LanguageTexts.Count; n++)
                    {
                        string stText = row.LanguageTexts[n] as string;
                        // Skipping empty translations means GetLanguages and GetAllTexts treat
                        // that language as untranslated for this row.
                        if (!string.IsNullOrEmpty(stText))
                            htLanguages[list.Languages[n].ToString()] = stText;
                    }
                }
                _htTexts[row.ID] = htLanguages;
            }
        }

        public bool TryGetAllLanguageTexts(string stTextId, out Dictionary<string, string> localizedTexts, out string stDefault)
        {
            localizedTexts = null;
            stDefault = null;
            // A null or unknown id returns false, and both out values stay null.
            Hashtable htLanguages = stTextId != null ? _htTexts[stTextId] as Hashtable : null;
            if (htLanguages == null)
                return false;
            // The result uses LocalizationLanguages.LanguageComparer, not this table's comparer,
            // so callers look languages up by that comparer's rules.
            localizedTexts = new Dictionary<string, string>(LocalizationLanguages.LanguageComparer);
            foreach (DictionaryEntry entry in htLanguages)
            {
                string stLanguage = (string)entry.Key;
                if (stLanguage == string.Empty)
                    stDefault = entry.Value as string;
                else if (stLanguage != LIST)
                    localizedTexts[stLanguage] = entry.Value as string;
            }
            return true;
        }

        /// <summary>The languages that any text has a translation in.</summary>
        public IEnumerable<string> GetLanguages()
        {
            // Sorted and case-insensitive, so a language spelled in different cases across rows is
            // listed once.
            SortedSet<string> languages = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Hashtable htLanguages in _htTexts.Values)
            {
                foreach (string stLanguage in htLanguages.Keys)
                {
                    if (stLanguage != string.Empty && stLanguage != LIST)
                        languages.Add(stLanguage);
                }
            }
            return languages;
        }

        /// <summary>Each text in the language (null: the default texts); texts without translation are left out.</summary>
        public ICollection<FullyQualifiedTextlistRow> GetAllTexts(string stLanguage)
        {
            List<FullyQualifiedTextlistRow> rows = new List<FullyQualifiedTextlistRow>();
            foreach (DictionaryEntry entry in _htTexts)
            {
                Hashtable htLanguages = (Hashtable)entry.Value;
                // A null language maps to the default key, so GetAllTexts(null) gives every row
                // with its default text. Rows whose default is null are left out.
                string stText = htLanguages[stLanguage ?? string.Empty] as string;
                if (stText != null)
                    rows.Add(new FullyQualifiedTextlistRow(htLanguages[LIST] as string, (string)entry.Key, stText));
            }
            // Rows are sorted by "TextList.Id" ignoring case, for example Alarms.T2 before
            // Buttons.T1, whatever the order of the hash table.
            rows.Sort((a, b) => string.Compare(a.TextList + "." + a.Id, b.TextList + "." + b.Id, StringComparison.OrdinalIgnoreCase));
            return rows;
        }
    }
}
