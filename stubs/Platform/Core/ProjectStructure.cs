// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ProjectStructure
    {
        public ProjectStructure(object arg0)
        {
        }
        public void HandleUndoMgrAfterEndCompoundAction2(EventArgs e)
        {
            throw new NotImplementedException();
        }

        public void HandleUndoMgrAfterEndCompoundAction(EventArgs e)
        {
            throw new NotImplementedException();
        }

        public void HandleUndoMgrActionRedone(UndoEventArgs e)
        {
            throw new NotImplementedException();
        }

        public void HandleUndoMgrActionUndone(UndoEventArgs e)
        {
            throw new NotImplementedException();
        }

        public Guid GetSVGuidForRootObject(object objectType)
        {
            throw new NotImplementedException();
        }
    }
}
