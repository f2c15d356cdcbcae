using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Drawing = System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// A toolbar combo box that widens to fill the space the other items leave free.
    /// </summary>
    public class StretchingToolStripComboBox : ToolStripComboBox
    {
        [Browsable(true)]
        public bool StretchToParent { get; set; }

        /// <summary>
        /// Remaining width is shared equally between all stretching combo boxes, never going below
        /// the default width. For example, width 500, a 100-wide button and margins of 2 each leave
        /// 394, or 197 for each of two combo boxes.
        /// </summary>
        public override Size GetPreferredSize(Drawing.Size constrainingSize)
        {
            // Use default size if the item is on the overflow menu
            // or on a vertical ToolStrip- or MenuStrip.
            if (IsOnOverflow || Owner.Orientation == Orientation.Vertical)
                return DefaultSize;

            Size preferredSize;

            // Start with the width of the owner's display rectangle.
            int width = Owner.DisplayRectangle.Width;

            // If the parent of the host control is available and bigger than current width
            // set width of the parent.
            if (StretchToParent && Owner.Parent != null && width < Owner.Parent.Width)
            {
                width = Owner.Parent.Width;
            }

            // If the overflow button control (the arrows pointing down - symbol)
            // is visible reduce the width.
            if (Owner.OverflowButton.Visible)
            {
                width -= Owner.OverflowButton.Width + Owner.OverflowButton.Margin.Horizontal;
            }

            // Considering the size of the other items
            int stretchingComboboxes = 0;
            foreach (ToolStripItem item in Owner.Items)
            {
                if (item.IsOnOverflow)
                    continue;

                if (item is StretchingToolStripComboBox)
                {
                    ++stretchingComboboxes;
                    // Only margins are subtracted for stretching combo boxes, this one included,
                    // since their widths are what is being computed.
                    width -= item.Margin.Horizontal;
                }
                else
                {
                    width -= item.Width + item.Margin.Horizontal;
                }
            }

            // Divide available space by available StretchingToolStripComboBoxes
            if (stretchingComboboxes > 1)
            {
                width /= stretchingComboboxes;
            }

            // if available width is smaller than default width use default width
            // should address displaying issues with small widths
            if (width < DefaultSize.Width)
            {
                width = DefaultSize.Width;
            }
            
            // Only the width is overridden, so the height still comes from the base calculation.
            preferredSize = base.GetPreferredSize(constrainingSize);
            preferredSize.Width = width;
            return preferredSize;
        }
    }
}
