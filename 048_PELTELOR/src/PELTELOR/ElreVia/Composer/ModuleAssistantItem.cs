/*
 * Adapts an IntelliSenseItem to the input assistant's item interface, taking the icon, text and
 * description from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.InputAssistant;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Composer
{
    public class ModuleAssistantItem : IInputAssistantItem
    {
        private IntelliSenseItem m_item;

        /// <summary>
        /// The item is not null-checked, and every property except Type and Selectable dereferences
        /// it.
        /// </summary>
        public ModuleAssistantItem(IntelliSenseItem item)
        {
            m_item = item;
        }

        public Icon Icon
        {
            get { return m_item.Icon; }
        }

        /// <summary>
        /// Name and QualifiedName both return the item's text, so the two give the same string.
        /// </summary>
        public string Name
        {
            get { return m_item.Text; }
        }

        public string QualifiedName
        {
            get { return m_item.Text; }
        }

        /// <summary>
        /// No type is shown; the item is always selectable and has no children.
        /// </summary>
        public string Type
        {
            get { return ""; }
        }

        public String HtmlDocumentation
        {
            get { return m_item.Description; }
        }

        public bool Selectable
        {
            get { return true; }
        }

        public IInputAssistantItem[] GetItems()
        {
            return new List<IInputAssistantItem>().ToArray();
        }
    }
}
