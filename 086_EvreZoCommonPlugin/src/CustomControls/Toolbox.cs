/*
 * An ItemsControl that wraps any item that is not already a ToolboxItem in a new ToolboxItem, and
 * stores a default item size.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvreZo.Common.Plugin.CustomControls
{
    public class Toolbox : ItemsControl
    {
        private Size defaultItemSize = new Size(65, 65);
        public Size DefaultItemSize
        {
            get
            {
                return this.defaultItemSize;
            }

            set
            {
                this.defaultItemSize = value;
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ToolboxItem();
        }

        /// <summary>
        /// Returning true makes WPF show a ToolboxItem item directly instead of wrapping it in
        /// another container.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ToolboxItem;
        }
    }
}
