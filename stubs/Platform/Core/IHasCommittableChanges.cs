// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IHasCommittableChanges
    {
        bool CommitChanges(int projectHandle, bool duringProjectClose, bool allowCancel);
    }
}
