// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class CFCTextCell : PELTELOR.ElreVia.Controls.Controls.GfxCell
    {
        public int SelectionLength { get; set; }

        public int SelectionStart { get; set; }

        public long ItemId { get; set; }

        public bool Selected { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.GfxCell Parent { get; set; }

        public void BeginEdit(char keyChar)
        {
            throw new System.NotImplementedException();
        }

        public void DrawMessageIndication(System.Drawing.Graphics g, object messages)
        {
            throw new System.NotImplementedException();
        }

        public void DoEdit(string stText)
        {
            throw new System.NotImplementedException();
        }
        public void BeginEdit(short index, int length)
        {
            throw new System.NotImplementedException();
        }
        public event System.EventHandler EditDone;

        public event System.EventHandler<System.ComponentModel.CancelEventArgs> BeforeEdit;

        public event System.EventHandler<PELTELOR.ElreVia.Core.GfxCellTextChangedEventArgs> TextChanged;

        public event System.EventHandler<PELTELOR.ElreVia.CFCEditor.AfterEditCancelEventArgs> AfterEdit;

        public void EndEdit(bool arg0, bool arg1)
        {
            throw new System.NotImplementedException();
        }
    }
}
