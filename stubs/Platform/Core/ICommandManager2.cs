// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICommandManager2 : PELTELOR.ElreVia.Core.Commands.ICommandManager
    {
        void ExecuteStandardCommand(System.Guid gdCmd, bool bContextMenu);

        object GetCommand(System.Guid gUID_GOTODEFINITIONCOMMAND);
        void ExecuteCommand(System.Guid gUID_FILEOPENCOMMAND, object stPath);

        void ExecuteCommand(System.Guid gUID_PROJECTINFOCOMMAND);
    }
}
