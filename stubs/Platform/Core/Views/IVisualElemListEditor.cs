// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IVisualElemListEditor
    {
        System.Windows.Forms.Control Control { get; }

        void Initialize(PELTELOR.ElreVia.Core.IVisualEditor arg0, PELTELOR.ElreVia.Core.OnlineHelp.IVisualElemListProvider arg1);

        void ExecuteStandardCommand(System.Guid gd);

        bool CanExecuteStandardCommand(System.Guid gd);
    }
}
