// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IEditorView : PELTELOR.ElreVia.Core.Views.IView
    {
        PELTELOR.ElreVia.Core.Objects.IEditor Editor { get; }

        System.Windows.Forms.Control[] Panes { get; }

        string Caption { get; }

        System.Windows.Forms.Control Control { get; }

        void Select(long lPosition, int nLength);

        void ExecuteStandardCommand(System.Guid commandGuid);

        bool CanExecuteStandardCommand(System.Guid commandGuid);

        void GetSelection(out long pos, out int nLength);

        int ComparePositions(long posX, long posY);
    }
}
