// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface ILibManEditorViewHasExtendedFunctions
    {
        void ExecuteStandardCommand(System.Guid commandGuid);

        bool CanExecuteStandardCommand(System.Guid commandGuid);
    }
}
