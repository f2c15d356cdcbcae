// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProjectStructure2 : PELTELOR.ElreVia.Core.Objects.IProjectStructure
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.PSChangedEventArgs> TransactionCompleted;

        PELTELOR.ElreVia.Core.Objects.IPSNode FindNode(System.Guid parentObj, bool arg1);
    }
}
