// The translated texts that the elements of
// a profile use, copied from the text lists of their libraries when the profile is written
// (stored in the profile's "translatedtexts" file), by library.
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
        /// <summary>Library id (as the elements name it) to the texts of its text lists.</summary>
        [DefaultSerialization("Libraries")]
        private Hashtable _htLibraries = new Hashtable(StringComparer.OrdinalIgnoreCase);

        /// <summary>The text ids that the elements need, "library|text id" (lower case).</summary>
        [DefaultSerialization("Required")]
        private List<string> _required = new List<string>();

        private readonly List<KeyValuePair<string, KeyValuePair<int, Guid>>> _references = new List<KeyValuePair<string, KeyValuePair<int, Guid>>>();

        /// <summary>A text list of a library, whose texts FillTable copies.</summary>
        public void AddReference(string stLibrary, int nProjectHandle, Guid objectGuid)
        {
            _references.Add(new KeyValuePair<string, KeyValuePair<int, Guid>>(stLibrary, new KeyValuePair<int, Guid>(nProjectHandle, objectGuid)));
        }

        /// <summary>Notes a text id that an element of the library needs.</summary>
        public void AddRequired(string stLibrary, string stTextId)
        {
            string stKey = (stLibrary + "|" + stTextId).ToLowerInvariant();
            if (!_required.Contains(stKey))
                _required.Add(stKey);
        }

        public bool IsRequired(string stLibrary, string stTextId)
        {
            return _required.Contains((stLibrary + "|" + stTextId).ToLowerInvariant());
        }

        /// <summary>Copies the texts of the referenced text lists into the table.</summary>
        public void FillTable()
        {
            foreach (KeyValuePair<string, KeyValuePair<int, Guid>> reference in _references)
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(reference.Value.Key, reference.Value.Value);
                ITextListObject list = mo != null ? mo.Object as ITextListObject : null;
                if (list != null)
                    AddTexts(reference.Key, mo.Name, list);
            }
        }

        internal void AddTexts(string stLibrary, string stTextList, ITextListObject list)
        {
            PersistantTextListObjects texts;
            if (!TryGetValue(stLibrary, out texts))
            {
                texts = new PersistantTextListObjects();
                _htLibraries[stLibrary] = texts;
            }
            texts.AddTextList(stTextList, list);
        }

        public ICollection GetLibraryIDs()
        {
            return _htLibraries.Keys;
        }

        public bool TryGetValue(string stLibrary, out PersistantTextListObjects texts)
        {
            texts = stLibrary != null ? _htLibraries[stLibrary] as PersistantTextListObjects : null;
            return texts != null;
        }

        /// <summary>The translations (language to text) and the default text of a text id of a library.</summary>
        public bool TryGetAllLanguageTexts(string stLibrary, string stTextId, out Dictionary<string, string> localizedTexts, out string stDefault)
        {
            PersistantTextListObjects texts;
            if (TryGetValue(stLibrary, out texts))
                return texts.TryGetAllLanguageTexts(stTextId, out localizedTexts, out stDefault);
            localizedTexts = null;
            stDefault = null;
            return false;
        }
    }
}
