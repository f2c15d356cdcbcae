// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualEditor
    {
        void ExecuteStandardCommand(System.Guid gdCommand);

        bool CanExecuteStandardCommand(System.Guid gdCommand);
    }
}
