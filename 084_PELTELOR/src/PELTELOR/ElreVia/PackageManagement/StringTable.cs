/*
 * Holds a package's string table: for each id, one neutral text and any number of per-culture
 * texts, loaded from XML by Parse and edited afterwards through setters and deletions. Two
 * dictionaries keyed by id are kept side by side; Parse always fills both for an id, while the
 * editing methods can leave an id in only one of them. A read tries the requested culture, then
 * its parents, and ends at the neutral text. GetLocalizedString, GetNeutralString and
 * GetDefinedCultures throw XmlSchemaException for unknown ids. StringTableString objects created
 * by NeutralStrings and by AbstractLocalizedString.Create read from this table on demand.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// This class handles string tables.
    /// </summary>
    internal class StringTable : IModifiable, ITable, IPackageDesignEntity, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Per-id culture-to-text maps; after Parse, every id has a map here, possibly empty.
        /// GetLocalizedString and GetDefinedCultures throw for any id missing here, even when a
        /// neutral text exists.
        /// </summary>
        private Dictionary<string, Dictionary<CultureInfo, string>> _localizedStrings = new Dictionary<string, Dictionary<CultureInfo, string>>();
        /// <summary>
        /// Neutral text per id, used as the last step of every culture fallback.
        /// </summary>
        private Dictionary<string, string> _neutralStrings = new Dictionary<string, string>();

        /// <summary>
        /// Initializes the object with the data stored in the specified element.
        /// </summary>
        /// <param name="element">The element to be parsed.</param>	
        public void Parse(XmlElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            XmlHelper.CheckAllowedElementsNoAttributes(element, "String");

            // Only element children are handled; text, whitespace and comment nodes are skipped.
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    XmlElement childElement = (XmlElement)node;

                    string id = XmlHelper.GetRequiredStringAttribute(childElement, "Id");

                    // Both dictionaries are filled together below, so the assertion checks that
                    // they still agree on the id. Reusing an id throws, whether the repeat comes
                    // from this element or from an earlier Parse call on the same table.
                    bool check1 = _localizedStrings.ContainsKey(id);
                    bool check2 = _neutralStrings.ContainsKey(id);
                    Debug.Assert(check1 == check2);
                    if (check1)
                    {
                        throw new XmlSchemaException(
                            string.Format(
                                PackageManagement.Properties.Resources.DuplicateStringTableEntries, 
                                id));
                    }

                    XmlHelper.CheckAllowedElements(childElement, "Neutral", "Localized");
                    XmlHelper.CheckAllowedAttributes(childElement, "Id");

                    // Values are gathered into locals and stored only after the whole String
                    // element has been read, so an entry that fails validation adds nothing.
                    // Entries read before it stay in the table.
                    string neutralString = null;
                    Dictionary<CultureInfo, string> localizedStrings = new Dictionary<CultureInfo, string>();

                    foreach (XmlNode node2 in childElement.ChildNodes)
                    {
                        if (node2.NodeType == XmlNodeType.Element)
                        {
                            XmlElement textElement = (XmlElement)node2;

                            // Children are told apart by element name; this loop does not handle
                            // any other name.
                            if (textElement.Name == "Neutral")
                            {
                                // A second Neutral element for the same id throws. neutralString
                                // stays null until the first one is read, which is also how a
                                // missing one is detected below.
                                if (neutralString != null)
                                {
                                    throw new XmlSchemaException(
                                        string.Format(
                                            PackageManagement.Properties.Resources.DuplicateNeutralElement,
                                            id));
                                }

                                XmlHelper.CheckAllowedElementsNoAttributes(textElement);
                                // InnerText joins the text of any nested nodes. An empty Neutral
                                // element gives an empty string, which still counts as present.
                                neutralString = textElement.InnerText;

                            }
                            else if (textElement.Name == "Localized")
                            {
                                XmlHelper.CheckAllowedElements(textElement);
                                XmlHelper.CheckAllowedAttributes(textElement, "Culture");

                                CultureInfo culture = XmlHelper.GetRequiredCultureInfoAttribute(textElement, "Culture");
                                string localizedString = textElement.InnerText;

                                // Each culture may appear only once per id; a repeat, such as two
                                // de entries, throws.
                                if (localizedStrings.ContainsKey(culture))
                                {
                                    throw new XmlSchemaException(
                                        string.Format(
                                            PackageManagement.Properties.Resources.DuplicateLocalizedElement,
                                            id,
                                            culture));
                                }

                                localizedStrings[culture] = localizedString;
                            }
                        }
                    }

                    // An id with only Localized elements is rejected, so after a successful Parse
                    // every id has a neutral fallback.
                    if (neutralString == null)
                    {
                        throw new XmlSchemaException(
                            string.Format(
                                PackageManagement.Properties.Resources.MissingNeutralElement, 
                                id));
                    }

                    _localizedStrings[id] = localizedStrings;
                    _neutralStrings[id] = neutralString;
                }
            }
        }

        /// <summary>
        /// Returns an array containing all cultures for which localized strings are defined
        /// </summary>		
        /// <param name="stId">The stringtable-ID</param>
        /// <returns>the culture info array</returns>
        public CultureInfo[] GetDefinedCultures(string stId)
        {
            Dictionary<CultureInfo, string> localizedStrings;
            if (!_localizedStrings.TryGetValue(stId, out localizedStrings))
            {
                throw new XmlSchemaException(
                    string.Format(
                        PackageManagement.Properties.Resources.UnresolvedStringTableReference, 
                        stId));
            }
            // Returns a new array of the exact cultures in the id's map, without their parents.
            // The array is empty when the id has only a neutral text.
            var cultures = new List<CultureInfo>(localizedStrings.Keys);
            return cultures.ToArray();
        }

        /// <summary>
        /// Returns the localized string for the specified language. If there is no string defined for the
        /// exact culture, the culture's parent is tried next and so on until we reach the invariant culture
        /// language for which we return the neutral string.
        /// </summary>		
        /// <param name="stId">The stringtable-ID</param>
        /// <param name="culture">The language</param>
        public string GetLocalizedString(string stId, CultureInfo culture)
        {
            Dictionary<CultureInfo, string> localizedStrings;
            if (!_localizedStrings.TryGetValue(stId, out localizedStrings))
            {
                throw new XmlSchemaException(
                    string.Format(
                        PackageManagement.Properties.Resources.UnresolvedStringTableReference, 
                        stId));
            }

            // Example: for de-CH with only de defined, the loop tries de-CH, then de, and returns
            // the de text. With neither defined, the parent chain reaches the invariant culture
            // and the neutral text is returned. A null culture goes straight to the neutral text.
            while (culture != null && culture != CultureInfo.InvariantCulture)
            {
                string localizedString;
                localizedStrings.TryGetValue(culture, out localizedString);
                if (localizedString != null)
                    return localizedString;

                culture = culture.Parent;
            }
            return GetNeutralString(stId);
        }

        public string GetNeutralString(string stId)
        {
            string neutralString;
            if (!_neutralStrings.TryGetValue(stId, out neutralString))
            {
                throw new XmlSchemaException(
                    string.Format(
                        PackageManagement.Properties.Resources.UnresolvedStringTableReference, 
                        stId));
            }
            return neutralString;
        }

        public string GetLocalizedString(string stId)
        {
            // Uses the thread's UI culture, not its formatting culture.
            return GetLocalizedString(stId, System.Threading.Thread.CurrentThread.CurrentUICulture);
        }

        public Dictionary<string, string> GetStringByCulture(CultureInfo ci)
        {
            Dictionary<string, string> ret = new Dictionary<string, string>();

            if (ci == null)
                throw new ArgumentNullException("culture");

            // A culture displayed as "neutral" in any casing selects the neutral texts, and that
            // dictionary itself is returned, so changing it changes the table. Any other culture
            // gets a new dictionary holding exact matches only.
            if (ci.DisplayName.Equals("neutral", StringComparison.OrdinalIgnoreCase))
                ret = _neutralStrings;
            else
            {
                foreach (KeyValuePair<string, Dictionary<CultureInfo, string>> kvp in _localizedStrings.Where(p => p.Value.Keys.Contains(ci)))
                {
                    string s;
                    kvp.Value.TryGetValue(ci, out s);
                    ret[kvp.Key] = s;
                }
            }
            return ret;
        }

        /// <summary>
        /// Stores the value without checking the id, so a null id makes the dictionary throw
        /// ArgumentNullException. No culture map is created here.
        /// </summary>
        public void SetNeutralString(string stId, string stValue)
        {
            _neutralStrings[stId] = stValue;
            if (ItemChanged != null)
                ItemChanged(this, new EventArgs());
        }

        public void SetLocalizedString(string stId, CultureInfo culture, string stText)
        {
            var localizedStrings = default(Dictionary<CultureInfo, string>);

            // With an id and a culture, the text goes into a new or existing map. With an id and
            // no culture, an empty map is only ensured. A null or empty id does nothing.
            // ItemChanged is raised whenever the id is non-empty.
            if (!String.IsNullOrEmpty(stId) && culture != null)
            {
                _localizedStrings.TryGetValue(stId, out localizedStrings);
                if (localizedStrings != null)
                    localizedStrings[culture] = stText;
                else
                {
                    localizedStrings = new Dictionary<CultureInfo, string>();
                    localizedStrings[culture] = stText;
                }
            }
            else if (!String.IsNullOrEmpty(stId) && culture == null)
            {
                _localizedStrings.TryGetValue(stId, out localizedStrings);
                if (localizedStrings == null)
                    localizedStrings = new Dictionary<CultureInfo, string>();
            }

            if (localizedStrings != null)
            {
                _localizedStrings[stId] = localizedStrings;
                if (ItemChanged != null) ItemChanged(this, new EventArgs());
            }
        }

        public void DeleteString(string stId, CultureInfo culture)
        {
            // A null culture removes the whole entry from both dictionaries. A culture removes
            // just that translation and leaves the map, even when it becomes empty. No ItemChanged
            // is raised, and a null id throws from the dictionary.
            if (culture == null)
            {
                _neutralStrings.Remove(stId);
                if (_localizedStrings.ContainsKey(stId))
                    _localizedStrings.Remove(stId);
            }
            else
            {
                Dictionary<CultureInfo, string> localizedStrings;
                _localizedStrings.TryGetValue(stId, out localizedStrings);
                if (localizedStrings != null)
                {
                    localizedStrings.Remove(culture);
                    _localizedStrings[stId] = localizedStrings;
                }
            }
        }

        public string[] GetIdList()
        {
            var ids = new List<string>();
            // Lists only ids that have a neutral text, so ids created through SetLocalizedString
            // alone are not returned.
            ids.AddRange(_neutralStrings.Keys);
            return ids.Distinct().ToArray();
        }

        public List<ILocalizedString2> NeutralStrings
        {
            get
            {
                var retVal = new List<ILocalizedString2>();
                // Each call builds new StringTableString objects bound to this table, one per
                // neutral id; the list itself is not kept.
                _neutralStrings.ToList().ForEach(p => retVal.Add(new StringTableString(p.Key, this)));
                return retVal;
            }
        }

        public void DeleteLanguage(CultureInfo culture)
        {
            var removeKeys = default(List<string>);
            var addValues = new Dictionary<string, Dictionary<CultureInfo, string>>();
            // Removals are collected and applied after the loop, because changing the keys of
            // _localizedStrings during enumeration throws InvalidOperationException.
            foreach (KeyValuePair<string, Dictionary<CultureInfo, string>> kvp in _localizedStrings)
            {
                Dictionary<CultureInfo, string> dict = kvp.Value;
                if (dict.Keys.Contains(culture))
                {
                    dict.Remove(culture);
                    // An entry left with no translations and no neutral text has its key removed
                    // from _localizedStrings. No ItemChanged is raised
                    // here.
                    if (dict.Count == 0 && !_neutralStrings.ContainsKey(kvp.Key))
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
                removeKeys.ForEach(p => _localizedStrings.Remove(p));

            foreach (KeyValuePair<string, Dictionary<CultureInfo, string>> kvp in addValues)
                _localizedStrings[kvp.Key] = kvp.Value;
        }

        public CultureInfo[] GetDefinedLanguages()
        {
            // Example: ids A {de, fr} and B {de} give de, fr and one NeutralCulture. The neutral
            // entry is listed even when the table is empty.
            var lCultures = new List<CultureInfo>();
            foreach (KeyValuePair<string, Dictionary<CultureInfo, string>> kvp in _localizedStrings)
                lCultures.AddRange(kvp.Value.Keys);
            lCultures.Add(new NeutralCulture());
            return lCultures.Distinct().ToArray();
        }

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
        
        public Dictionary<CultureInfo, string> GetLocalizations(string stId)
        {
            Dictionary<CultureInfo, string> localizations;
            // Returns the stored map itself, so callers can change it. An unknown id gets a new
            // empty map that is not added to the table.
            if(_localizedStrings.TryGetValue(stId, out localizations))
            {
                return localizations;
            }
            else
            {
                return new Dictionary<CultureInfo, string>();
            }
        }
        
        public void DeleteEntry(string stId)
        {
            // Drops the id from both dictionaries at once without raising ItemChanged; an absent
            // id is ignored.
            _neutralStrings.Remove(stId);
            _localizedStrings.Remove(stId);
        }

        #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Fixed help topic inside a compiled HTML help file; no keyword is offered.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_StringTable.htm";
        }

        #endregion
    }
}
