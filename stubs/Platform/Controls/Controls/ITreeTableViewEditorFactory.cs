// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface ITreeTableViewEditorFactory
    {
        PELTELOR.ElreVia.Controls.Controls.ITreeTableViewEditor CreateTreeTableViewEditor(System.Guid guid);
    }
}
