// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ProjectStructure
    {
        public ProjectStructure(object arg0)
        {
        }
        public void HandleUndoMgrAfterEndCompoundAction2(System.EventArgs e)
        {
            throw new System.NotImplementedException();
        }

        public void HandleUndoMgrAfterEndCompoundAction(System.EventArgs e)
        {
            throw new System.NotImplementedException();
        }

        public void HandleUndoMgrActionRedone(PELTELOR.ElreVia.Core.UndoEventArgs e)
        {
            throw new System.NotImplementedException();
        }

        public void HandleUndoMgrActionUndone(PELTELOR.ElreVia.Core.UndoEventArgs e)
        {
            throw new System.NotImplementedException();
        }

        public System.Guid GetSVGuidForRootObject(object objectType)
        {
            throw new System.NotImplementedException();
        }
    }
}
