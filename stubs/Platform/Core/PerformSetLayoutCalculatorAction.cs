// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class PerformSetLayoutCalculatorAction
    {
        public PerformSetLayoutCalculatorAction(UserControl arg0, Guid newGuid, Guid oldGuid)
        {
        }
        public void Redo()
        {
            throw new NotImplementedException();
        }
    }
}
