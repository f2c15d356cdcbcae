// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Commands
{
    public interface ICommandManager4 : ICommandManager3
    {
        bool CheckPermission(object typeGuid, bool arg1);
    }
}
