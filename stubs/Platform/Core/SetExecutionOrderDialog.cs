// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core
{
    public class SetExecutionOrderDialog
    {
        public SetExecutionOrderDialog()
        {
        }
        public int NewOrder { get; set; }

        /// <summary>
        /// In this stub, ShowDialog and Initialize both throw NotImplementedException, where the
        /// platform's dialog is shown and gives back the new order.
        /// </summary>
        public DialogResult ShowDialog(CFCGfxEdControl control)
        {
            throw new NotImplementedException();
        }

        public void Initialize(int nOldOrder, int nMin, int nMax)
        {
            throw new NotImplementedException();
        }
    }
}
