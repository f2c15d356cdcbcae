// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class GfxEdControl
    {
        public PELTELOR.ElreVia.Utilities.GfxCellCollection Cells { get; set; }

        public float ZoomFactor { get; set; }

        public System.Drawing.Graphics CreateGraphics()
        {
            throw new System.NotImplementedException();
        }

        public void Refresh()
        {
            throw new System.NotImplementedException();
        }

        public void Print(System.Windows.Forms.PaintEventArgs pe)
        {
            throw new System.NotImplementedException();
        }

        public void Dispose()
        {
            throw new System.NotImplementedException();
        }
    }
}
