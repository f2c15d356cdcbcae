// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IProjectStructure4 : PELTELOR.ElreVia.Core.IProjectStructure3
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.PSAbortEventArgs> TransactionAborted;

        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.PSChangedEventArgs> TransactionCompleted;
    }
}
