// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class PerformSetExportXmlCommentsOperation
    {
        public PerformSetExportXmlCommentsOperation(UserControl arg0, bool bNewValue, bool bOldValue)
        {
        }
        public void Redo()
        {
            throw new NotImplementedException();
        }
    }
}
