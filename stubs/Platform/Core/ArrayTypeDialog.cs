// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class ArrayTypeDialog
    {
        public ArrayTypeDialog()
        {
        }
        public string Result { get; set; }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            throw new NotImplementedException();
        }

        public void Initialize(string stType, object handle, Guid empty)
        {
            throw new NotImplementedException();
        }
    }
}
