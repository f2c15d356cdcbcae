// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ExpandableGroupBox : System.Windows.Forms.Control
    {
        public ExpandableGroupBox()
        {
        }
        public bool Collapsed { get; set; }

        public string Name { get; set; }

        public object HeaderTooltip { get; set; }

        public int ExpandedHeight { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IControls Controls { get; set; }

        public System.Drawing.Color BackColor { get; set; }

        public bool Collapsible { get; set; }

        public System.Drawing.Font HeaderFont { get; set; }

        public bool Enabled { get; set; }

        public bool TabStop { get; set; }

        public void PerformLayout()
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
