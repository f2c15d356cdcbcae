// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class PerformSetAccessStateOperation
    {
        public PerformSetAccessStateOperation(UserControl symbolConfigEditor)
        {
        }
        public bool WasEffective { get; set; }

        public void Redo()
        {
            throw new NotImplementedException();
        }

        public void PerformAndRecord(object newCheckState, object toRemove)
        {
            throw new NotImplementedException();
        }
    }
}
