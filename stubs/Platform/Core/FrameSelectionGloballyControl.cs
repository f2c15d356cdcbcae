// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class FrameSelectionGloballyControl : Control
    {
        public FrameSelectionGloballyControl()
        {
        }
        public object AssignType { get; set; }

        public string AssignIndexValue { get; set; }

        public string AssignExpressionValue { get; set; }

        public string AssignDirectlyValue { get; set; }

        public Guid CallingObject { get; set; }

        public void Focus()
        {
            throw new NotImplementedException();
        }

        public void Scale(SizeF factor)
        {
            throw new NotImplementedException();
        }

        public void InitializeIntellisense(int nProjectHandle, Guid gdOwningObj)
        {
            throw new NotImplementedException();
        }
    }
}
