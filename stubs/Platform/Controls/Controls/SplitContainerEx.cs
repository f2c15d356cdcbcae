// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class SplitContainerEx : Control
    {
        public SplitContainerEx()
        {
        }
        public bool Panel1Minimized { get; set; }

        public double Height { get; set; }

        public int SplitterDistance { get; set; }

        public string RestoredSplitterRatio { get; set; }

        public bool Panel2Minimized { get; set; }

        public event SplitterEventHandler SplitterMoved;

        public IPanel1 Panel1 { get; set; }

        public string Name { get; set; }

        public IPanel2 Panel2 { get; set; }

        public void MinimizePanel1()
        {
            throw new NotImplementedException();
        }

        public void MinimizePanel2()
        {
            throw new NotImplementedException();
        }

        public void RestorePanels()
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
