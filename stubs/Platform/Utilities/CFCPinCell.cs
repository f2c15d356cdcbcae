// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class CFCPinCell
    {
        public CFCPinCell(PELTELOR.ElreVia.CFCEditor.ICFCViewModel adapter, object id)
        {
        }
        public bool PretendsToBeConnected { get; set; }

        public System.Drawing.Pen Pen { get; set; }

        public object PadLockRectangle { get; set; }

        public long ItemId { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.GfxCell Parent { get; set; }

        public System.Drawing.Point AbsoluteLocation { get; set; }

        public bool IsCollisionDetected { get; set; }

        public void DrawPadLock(System.Windows.Forms.PaintEventArgs e)
        {
            throw new System.NotImplementedException();
        }
    }
}
