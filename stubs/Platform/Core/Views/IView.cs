// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IView
    {
        System.Windows.Forms.Control Control { get; }

        void ExecuteStandardCommand(System.Guid gd);

        bool CanExecuteStandardCommand(System.Guid gd);
    }
}
