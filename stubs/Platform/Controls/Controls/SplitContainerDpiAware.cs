// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class SplitContainerDpiAware : Control
    {
        public SplitContainerDpiAware()
        {
        }
        public int SplitterDistance { get; set; }

        public IPanel2 Panel2 { get; set; }

        public IPanel1 Panel1 { get; set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }

        public FixedPanel FixedPanel { get; set; }

        public BorderStyle BorderStyle { get; set; }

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
