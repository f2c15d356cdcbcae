using System;
using System.Resources;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Design;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Spring textbox which fills the available space and supports cue texts
    /// </summary>
    class ToolStripSpringTextBox : ToolStripTextBox
    {
		/// <summary>
		/// Sizes the box so all spring boxes share the owner's remaining width. Example: 400 wide,
		/// overflow button 20 plus margin 4, one 100-wide fixed item with 6 margin, two spring
		/// boxes with 2 margin each: (400-24-106-4)/2 = 133.
		/// </summary>
		public override System.Drawing.Size GetPreferredSize(System.Drawing.Size constrainingSize)
		{
			// On the overflow menu or a vertical strip there is no free width to share, so the
			// default size is kept.
			if (IsOnOverflow || Owner.Orientation == Orientation.Vertical)
				return DefaultSize;

			// Use all space given
			int width = Owner.DisplayRectangle.Width;
			if (Owner.OverflowButton.Visible)
				// Subtract overflow button
				width = width - Owner.OverflowButton.Width - Owner.OverflowButton.Margin.Horizontal;

			// Only items still on the strip count; overflowed items take no width here.
			int springBoxCount = 0;

			foreach (ToolStripItem item in Owner.Items)
				if (item.IsOnOverflow == false)
					if (item is ToolStripSpringTextBox)
					{
						// Count the springboxes, since they will divide the space
						springBoxCount++;

						// Remove marginspace from available space to ensure that the last springbox fits into the visible area
						width -= item.Margin.Horizontal;
					}
					else
						// Fixed width items shrinks the available space
						width -= item.Width + item.Margin.Horizontal;

			// Divide the space among the springboxes
			if (springBoxCount > 1)
				width /= springBoxCount;

			// If there is very little space, it should still fit the text as it would normally
			if (width < DefaultSize.Width)
				width = DefaultSize.Width;

			// Height and other dimensions come from the base; only the width is replaced.
			System.Drawing.Size springBoxSize = base.GetPreferredSize(constrainingSize);
			springBoxSize.Width = width;
			return springBoxSize;
		}

        private string _cueBannerText;
        /// <summary>
        /// The cue banner text
        /// </summary>
        public string CueBannerText
        {
            get
            {
                return _cueBannerText;
            }
            set
            {
                // Skip default altough code should work anyway
                if (value != _cueBannerText)
                {
                    _cueBannerText = value;
                    // EM_SETCUEBANNER needs the native edit handle, so reading TextBox.Handle
                    // creates it if it does not exist yet.
                    SendMessage(TextBox.Handle, EM_SETCUEBANNER, 0, _cueBannerText);
                }
            }
        }

        #region Win32
        /// <summary>
        /// Auto charset paired with an LPWStr lParam sends the cue text as a wide string, which the
        /// cue banner message expects.
        /// </summary>
        [DllImport("user32.dll", CharSet=CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);

        private const uint ECM_FIRST = 0x1500;
        /// <summary>
        /// The edit-control message range starts at ECM_FIRST; the cue banner message is the one
        /// after it.
        /// </summary>
        private const uint EM_SETCUEBANNER = (ECM_FIRST + 1);
        #endregion
    }
}
