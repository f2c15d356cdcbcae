/*
 * Input assistant category for sections whose item list is fixed at construction from the current
 * access text. With no access text it lists the top-level entries; otherwise it lists the entries
 * registered for the named section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Composer
{
    public class SectionsInputCategory : IInputAssistantCategory
    {
        private string m_Name;
        private IInputAssistantItem[] m_Items;

        public SectionsInputCategory(IList<IntelliSenseItem> toplevel, IDictionary<string, IList<Pair<IEntrySpec, IntelliSenseItem>>> sections, IList<IntelliSenseItem> keywords, string stAccess)
        {
            m_Name = Strings.Input_Cat_Sections;

            // Starts as an empty array, so an unknown section name yields no items rather than
            // null.
            m_Items = new List<IInputAssistantItem>().ToArray();

            // For the top level, entries also found in the keywords list are dropped. List
            // Contains makes that choice, so it depends on IntelliSenseItem equality.
            if (stAccess == null) // Toplevel
            {
                m_Items = Fun.ToArr(Fun.Map((IntelliSenseItem intelli1) => new ModuleAssistantItem(intelli1), Fun.Filter((IntelliSenseItem intelli2) => !keywords.Contains(intelli2), toplevel)));
            }
            else
            {
                // The access text is upper-cased with the invariant culture before lookup, so
                // "sec" looks up "SEC". Keys stored in another case are found only if the
                // dictionary's comparer ignores case.
                if (sections.ContainsKey(stAccess.ToUpperInvariant()))
                {
                    m_Items = Fun.ToArr(Fun.Map((Pair<IEntrySpec, IntelliSenseItem> p) => new ModuleAssistantItem(p.second), sections[stAccess.ToUpperInvariant()]));
                }
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public bool EnableStructuredView
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the array built in the constructor, so all callers share one instance.
        /// </summary>
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return m_Items;
        }
    }
}
