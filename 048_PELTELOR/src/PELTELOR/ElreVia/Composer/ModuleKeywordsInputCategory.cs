/*
 * Input assistant category for module keywords: it wraps each given IntelliSenseItem in a
 * ModuleAssistantItem and hands them out as one flat list.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    public class ModuleKeywordsInputCategory : IInputAssistantCategory
    {
        private string m_Name;
        private IEnumerable<IInputAssistantItem> m_items;

        public ModuleKeywordsInputCategory(IEnumerable<IntelliSenseItem> items)
        {
            m_Name = Strings.Input_Cat_Keywords;
            m_items = Fun.Map((IntelliSenseItem intelli) => new ModuleAssistantItem(intelli), items);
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
        /// The arguments are ignored, and the mapped sequence is turned into a new array on every
        /// call. Structured view is never offered.
        /// </summary>
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return Fun.ToArr(m_items);
        }
    }
}
