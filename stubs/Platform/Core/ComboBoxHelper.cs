// Stand-in for the platform's combo box helper: the drop-down list of a combo box is as wide as
// its widest item when it opens.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class ComboBoxHelper
    {
        /// <summary>
        /// Each time the list opens, its width follows the widest item (with the scroll bar); with
        /// dropDownWidthAsPreferredWidth exactly, else never narrower than the box.
        /// </summary>
        public static void SetDropdownWithAutoAdjustment(ComboBox combobox, bool dropDownWidthAsPreferredWidth)
        {
            combobox.DropDown += (sender, e) =>
            {
                int width = dropDownWidthAsPreferredWidth ? 1 : combobox.Width;
                foreach (object item in combobox.Items)
                    width = Math.Max(width, TextRenderer.MeasureText(combobox.GetItemText(item), combobox.Font).Width + SystemInformation.VerticalScrollBarWidth);
                combobox.DropDownWidth = width;
            };
        }
    }
}
