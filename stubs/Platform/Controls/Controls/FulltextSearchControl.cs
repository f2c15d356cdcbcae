// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class FulltextSearchControl : Control
    {
        public FulltextSearchControl()
        {
        }
        public string SelectedDisplayName { get; set; }

        public event EventHandler ListDoubleClick;

        public event EventHandler SelectionChanged;

        public AnchorStyles Anchor { get; set; }

        public Rectangle Bounds { get; set; }

        public void Cancel()
        {
            throw new NotImplementedException();
        }

        public void SetFulltextSearchString(string findWhat, string[] libraryFilter)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Hides Control.BringToFront and throws here, unlike the WinForms method, which moves the
        /// control to the front of its parent's z-order.
        /// </summary>
        public void BringToFront()
        {
            throw new NotImplementedException();
        }
    }
}
