// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ExpandableGroupBox : Control
    {
        public ExpandableGroupBox()
        {
        }
        public bool Collapsed { get; set; }

        public string Name { get; set; }

        public object HeaderTooltip { get; set; }

        public int ExpandedHeight { get; set; }

        public IControls Controls { get; set; }

        public Color BackColor { get; set; }

        public bool Collapsible { get; set; }

        public Font HeaderFont { get; set; }

        public bool Enabled { get; set; }

        public bool TabStop { get; set; }

        public void PerformLayout()
        {
            throw new NotImplementedException();
        }

        public void ResumeLayout(bool arg0)
        {
            throw new NotImplementedException();
        }

        public void SuspendLayout()
        {
            throw new NotImplementedException();
        }
    }
}
