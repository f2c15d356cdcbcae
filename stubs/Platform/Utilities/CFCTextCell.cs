// Stand-in for the platform (declared from what its callers use).
using System;
using System.ComponentModel;
using System.Drawing;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Utilities
{
    public class CFCTextCell : GfxCell
    {
        public int SelectionLength { get; set; }

        public int SelectionStart { get; set; }

        public long ItemId { get; set; }

        public bool Selected { get; set; }

        public GfxCell Parent { get; set; }

        public void BeginEdit(char keyChar)
        {
            throw new NotImplementedException();
        }

        public void DrawMessageIndication(Graphics g, object messages)
        {
            throw new NotImplementedException();
        }

        public void DoEdit(string stText)
        {
            throw new NotImplementedException();
        }
        public void BeginEdit(short index, int length)
        {
            throw new NotImplementedException();
        }
        public event EventHandler EditDone;

        public event EventHandler<CancelEventArgs> BeforeEdit;

        public event EventHandler<GfxCellTextChangedEventArgs> TextChanged;

        public event EventHandler<AfterEditCancelEventArgs> AfterEdit;

        public void EndEdit(bool arg0, bool arg1)
        {
            throw new NotImplementedException();
        }
    }
}
