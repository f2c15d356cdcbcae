// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Commands
{
    public interface ICommandManager6 : PELTELOR.ElreVia.Core.Commands.ICommandManager5
    {
        bool GetCommandHidden(System.Guid commandGuid);
    }
}
