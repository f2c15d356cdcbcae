// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class SplitContainerDpiAware : System.Windows.Forms.Control
    {
        public SplitContainerDpiAware()
        {
        }
        public int SplitterDistance { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IPanel2 Panel2 { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IPanel1 Panel1 { get; set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }

        public System.Windows.Forms.FixedPanel FixedPanel { get; set; }

        public System.Windows.Forms.BorderStyle BorderStyle { get; set; }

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
