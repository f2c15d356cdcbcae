// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IObjectMgr
    {
        PELTELOR.ElreVia.Core.Objects.IUndoManager GetUndoManager(int m_nProj);
    }
}
