/*
 * Keeps a table of path entries keyed by id, each holding one neutral path and any number of
 * per-culture paths, and lets callers read, edit and delete them. Two dictionaries share the id
 * keys: _neutralPaths holds the fallback value and _localizedPaths the per-culture values. A
 * lookup tries the requested culture, then each of its parents, and finally falls back to the
 * neutral value. Setters raise ItemChanged, while deletions change the data without raising it.
 * GetNeutralPaths returns StringTablePath objects, and those resolve through the package's
 * StringTable rather than through this table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.XPath;
using System.Xml.Schema;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PackageManagement
{

    /// <summary>
    /// This class handles file tables.
    /// </summary>
    internal class FileTable : IModifiable, ITable, IPackageDesignEntity, IHasAssociatedOnlineHelpTopic
    {
        #region Member Variables

        /// <summary>
        /// Per-id culture-to-path maps. An id may be present here with an empty map, or missing
        /// here while still present in _neutralPaths; lookups for such an id go straight to the
        /// neutral path.
        /// </summary>
        private Dictionary<string, Dictionary<CultureInfo, string>> _localizedPaths = new Dictionary<string, Dictionary<CultureInfo, string>>();
        /// <summary>
        /// Neutral path per id. GetNeutralString throws XmlSchemaException for any id missing here,
        /// so every successful lookup ends either in a culture match or in this dictionary.
        /// </summary>
        private Dictionary<string, string> _neutralPaths = new Dictionary<string, string>();

        #endregion

        #region public methods
        
        /// <summary>
        /// Returns a list containing all *neutral* paths defined in this filetable
        /// </summary>
        /// <returns>list with ILocalizedPath2 objects</returns>
        public List<ILocalizedPath2> GetNeutralPaths(IPackage3 package)
        {
            var retVal = new List<ILocalizedPath2>();
            // Creates one StringTablePath per neutral id, using the id as stored, without the "$"
            // prefix. The cast throws InvalidCastException unless package is a Package, and the
            // resulting objects read their text from package.StringTable, not from this table.
            _neutralPaths.ToList().ForEach(p => retVal.Add(new StringTablePath(p.Key, (Package)package)));
            return retVal;
        }

        /// <summary>
        /// deletes all entries for the passed culture
        /// </summary>
        /// <param name="culture">culture for which all entries should be deleted</param>
        public void DeleteLanguage(CultureInfo culture)
        {
            var removeKeys = default(List<string>);
            var addValues = new Dictionary<string, Dictionary<CultureInfo, string>>();
            // Entries whose only translation is the removed culture are queued in removeKeys and
            // dropped after the loop, because removing keys from _localizedPaths while enumerating
            // it would throw InvalidOperationException.
            foreach (KeyValuePair<string, Dictionary<CultureInfo, string>> kvp in _localizedPaths)
            {
                Dictionary<CultureInfo, string> dict = kvp.Value;
                if (dict.Keys.Contains(culture))
                {
                    dict.Remove(culture);
                    // The key is dropped even when a neutral path exists for it. The id still
                    // resolves afterwards, because GetLocalizedPath falls back to the neutral path
                    // when an id has no culture map.
                    if (dict.Count == 0)
                    {
                        if (removeKeys == null)
                            removeKeys = new List<string>();
                        removeKeys.Add(kvp.Key);
                    }
                    else
                        addValues[kvp.Key] = dict;
                }
            }
            if (removeKeys != null)
                removeKeys.ForEach(p => _localizedPaths.Remove(p));

            foreach (KeyValuePair<string, Dictionary<CultureInfo, string>> kvp in addValues)
                _localizedPaths[kvp.Key] = kvp.Value;
        }

        /// <summary>
        /// Adds or overwrites the neutral path and raises ItemChanged. The culture map is not
        /// touched, so an id set only here has no entry in _localizedPaths.
        /// </summary>
        public void SetNeutralString(string stId, string stValue)
        {
            _neutralPaths[stId] = stValue;
            if (ItemChanged != null)
                ItemChanged(this, new EventArgs());
        }
        
        public void SetLocalizedString(string stId, CultureInfo culture, string stText)
        {
            var localizedPaths = default(Dictionary<CultureInfo, string>);

            // There are three cases. With an id and a culture, the value goes into a new or
            // existing map. With an id and no culture, an empty map is only ensured for the id.
            // With a null or empty id, nothing is stored and no event is raised.
            if (!String.IsNullOrEmpty(stId) && culture != null)
            {
                _localizedPaths.TryGetValue(stId, out localizedPaths);
                if (localizedPaths != null)
                    localizedPaths[culture] = stText;
                else
                {
                    localizedPaths = new Dictionary<CultureInfo, string>();
                    localizedPaths[culture] = stText;
                }
            }
            else if (!String.IsNullOrEmpty(stId) && culture == null)
            {
                _localizedPaths.TryGetValue(stId, out localizedPaths);
                if (localizedPaths == null)
                    localizedPaths = new Dictionary<CultureInfo, string>();
            }

            // Writing the map back adds it for new ids; for existing ids it is the same instance.
            // ItemChanged is raised on every call with a non-empty id, even when nothing changed.
            if (localizedPaths != null)
            {
                _localizedPaths[stId] = localizedPaths;
                if (ItemChanged != null) ItemChanged(this, new EventArgs());
            }
        }
        
        /// <summary>
        /// A null culture removes the whole id from both dictionaries. A culture removes only that
        /// translation, leaving an empty map in place. A null or empty id is ignored, and no
        /// ItemChanged is raised in any case.
        /// </summary>
        public void DeleteString(string stId, CultureInfo culture)
        {
            if (!string.IsNullOrEmpty(stId))
            {
                if (culture == null)
                {
                    _neutralPaths.Remove(stId);
                    if (_localizedPaths.ContainsKey(stId))
                        _localizedPaths.Remove(stId);
                }
                else
                {
                    Dictionary<CultureInfo, string> localizedPaths;
                    _localizedPaths.TryGetValue(stId, out localizedPaths);
                    if (localizedPaths != null)
                    {
                        localizedPaths.Remove(culture);
                        _localizedPaths[stId] = localizedPaths;
                    }
                }
            }
        }

        public Dictionary<string, string> GetStringByCulture(CultureInfo ci)
        {
            Dictionary<string, string> ret = new Dictionary<string, string>();

            if (ci == null)
                throw new ArgumentNullException("culture");

            // A culture whose DisplayName is "neutral" in any casing selects the neutral
            // dictionary, and that dictionary itself is returned, so changes the caller makes to
            // it change this table. For any other culture, a new id-to-path dictionary is built
            // from entries with that exact culture; parent cultures are not consulted.
            if (ci.DisplayName.Equals("neutral", StringComparison.OrdinalIgnoreCase))
                ret = _neutralPaths;
            else
            {
                foreach (KeyValuePair<string, Dictionary<CultureInfo, string>> kvp in _localizedPaths.Where(p => p.Value.Keys.Contains(ci)))
                {
                    string s;
                    kvp.Value.TryGetValue(ci, out s);
                    ret[kvp.Key] = s;
                }
            }
            return ret;
        }

        /// <summary>
        /// Lists only ids that have a neutral path; an id that exists solely in _localizedPaths is
        /// left out.
        /// </summary>
        public string[] GetIdList()
        {
            return _neutralPaths.Keys.ToArray();
        }

        public CultureInfo[] GetDefinedLanguages()
        {
            // Collects every culture used by any entry, appends one NeutralCulture and removes
            // repeats. Example: ids A {de, fr} and B {de} give de, fr and the neutral culture.
            var lCultures = new List<CultureInfo>();
            foreach (KeyValuePair<string, Dictionary<CultureInfo, string>> kvp in _localizedPaths)
                lCultures.AddRange(kvp.Value.Keys);
            lCultures.Add(new NeutralCulture());
            return lCultures.Distinct().ToArray();
        }
        
        /// <summary>
        /// Uses the thread's CurrentCulture, whereas StringTable.GetLocalizedString(string) uses
        /// CurrentUICulture.
        /// </summary>
        public string GetLocalizedPath(string stId)
        {
            return GetLocalizedPath(stId, System.Threading.Thread.CurrentThread.CurrentCulture);
        }

        public string GetNeutralString(string stId)
        {
            string neutralString;
            if (!_neutralPaths.TryGetValue(stId, out neutralString))
            {
                throw new XmlSchemaException(
                    string.Format(
                        PackageManagement.Properties.Resources.UnresolvedStringTableReference,
                        stId));
            }
            return neutralString;
        }

        public string GetLocalizedPath(string stId, CultureInfo culture)
        {
            Dictionary<CultureInfo, string> localizedPaths;
            // An id with no culture map resolves straight to its neutral path.
            if (!_localizedPaths.TryGetValue(stId, out localizedPaths))
            {
                return GetNeutralString(stId);
            }

            // Walks the culture's parents up to the invariant culture, then falls back to the
            // neutral path. An unknown id throws in GetNeutralString.
            while (culture != null && culture != CultureInfo.InvariantCulture)
            {
                string localizedString;
                localizedPaths.TryGetValue(culture, out localizedString);
                if (localizedString != null)
                    return localizedString;

                // Example: a request for de-AT with only de defined tries de-AT, then de, and
                // returns the de path. With neither defined, the parent chain reaches the
                // invariant culture and the neutral path is returned.
                culture = culture.Parent;
            }
            return GetNeutralString(stId);
        }

        public string GetLocalizedString(string stId, CultureInfo culture)
        {
            return GetLocalizedPath(stId, culture);
        }


        #endregion

        /// <summary>Raises the modified event</summary>
        /// <param name="e">The event arguments.</param>
        protected virtual void OnItemChanged(EventArgs e)
        {
            if (ItemChanged != null)
                ItemChanged(this, new EventArgs());
        }

        public event ItemChangedEventHandler ItemChanged;

        public bool AcceptsChild(object child)
        {
            return false;
        }
        /// <summary>
        /// Returns the stored culture map itself, so the caller's edits affect the table. An
        /// unknown id yields a new empty map that is not stored.
        /// </summary>
        public Dictionary<CultureInfo, string> GetLocalizations(string stId)
        {
            Dictionary<CultureInfo, string> localizations;
            if (_localizedPaths.TryGetValue(stId, out localizations))
            {
                return localizations;
            }
            else
            {
                return new Dictionary<CultureInfo, string>();
            }
        }
        /// <summary>
        /// Removes the id from both dictionaries without raising ItemChanged. An absent id is
        /// ignored, while a null id makes Dictionary.Remove throw ArgumentNullException.
        /// </summary>
        public void DeleteEntry(string stId)
        {
            _neutralPaths.Remove(stId);
            _localizedPaths.Remove(stId);
        }

        #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Points to a fixed topic inside a compiled HTML help file. GetOnlineHelpKeyword returns
        /// null, so no keyword is offered.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_FileTable.htm";
        }

        #endregion
    }
}
