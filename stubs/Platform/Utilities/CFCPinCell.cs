// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Utilities
{
    public class CFCPinCell
    {
        public CFCPinCell(ICFCViewModel adapter, object id)
        {
        }
        public bool PretendsToBeConnected { get; set; }

        public Pen Pen { get; set; }

        public object PadLockRectangle { get; set; }

        public long ItemId { get; set; }

        public GfxCell Parent { get; set; }

        public Point AbsoluteLocation { get; set; }

        public bool IsCollisionDetected { get; set; }

        public void DrawPadLock(PaintEventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
