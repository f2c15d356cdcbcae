using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// The input assistant category of a list of strings (the toplevel editor's applications and
    /// tasks), each offered as it is. A structured view is never offered.
    /// </summary>
    public class StringsCategory : IInputAssistantCategory
    {
        private string m_Name;
        private IEnumerable<IInputAssistantItem> m_items;

        public StringsCategory(IEnumerable<string> strings, string stName)
        {
            m_Name = stName;
            m_items = Fun.ToArr(Fun.Map((string st) => (IInputAssistantItem)new ModuleAssistantItem(new IntelliSenseItem(null, st, st)), strings));
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public bool EnableStructuredView
        {
            get { return false; }
        }

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return Fun.ToArr(m_items);
        }
    }
}
