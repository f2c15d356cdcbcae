// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class PerformSetSupportOPCUAOperation
    {
        public PerformSetSupportOPCUAOperation(UserControl arg0, bool newValue, bool oldValue)
        {
        }
        public void Redo()
        {
            throw new NotImplementedException();
        }
    }
}
