// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class PerformSetIncludeCallablesAction
    {
        public PerformSetIncludeCallablesAction(UserControl arg0, bool newIsChecked, bool oldIsChecked)
        {
        }
        public void Redo()
        {
            throw new NotImplementedException();
        }
    }
}
