// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class SplitContainerEx : System.Windows.Forms.Control
    {
        public SplitContainerEx()
        {
        }
        public bool Panel1Minimized { get; set; }

        public double Height { get; set; }

        public int SplitterDistance { get; set; }

        public string RestoredSplitterRatio { get; set; }

        public bool Panel2Minimized { get; set; }

        public event System.Windows.Forms.SplitterEventHandler SplitterMoved;

        public PELTELOR.ElreVia.Controls.Controls.IPanel1 Panel1 { get; set; }

        public string Name { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IPanel2 Panel2 { get; set; }

        public void MinimizePanel1()
        {
            throw new System.NotImplementedException();
        }

        public void MinimizePanel2()
        {
            throw new System.NotImplementedException();
        }

        public void RestorePanels()
        {
            throw new System.NotImplementedException();
        }

        public void ResumeLayout(bool arg0)
        {
            throw new System.NotImplementedException();
        }

        public void SuspendLayout()
        {
            throw new System.NotImplementedException();
        }
    }
}
