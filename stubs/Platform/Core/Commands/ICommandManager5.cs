// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Commands
{
    public interface ICommandManager5 : PELTELOR.ElreVia.Core.Commands.ICommandManager4
    {
        System.Drawing.Icon GetCommandSmallIcon(System.Guid commandGuid);

        string GetCommandContextlessName(System.Guid commandGuid);
    }
}
