// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FrameSelectionLocallyControl : System.Windows.Forms.Control
    {
        public FrameSelectionLocallyControl()
        {
        }
        public PELTELOR.ElreVia.Core.ILocalFrameSelectionChange Selection { get; set; }

        public PELTELOR.ElreVia.VisualElem.IVisualElem[] FrameElements { get; set; }

        public void Scale(System.Drawing.SizeF factor)
        {
            throw new System.NotImplementedException();
        }
    }
}
