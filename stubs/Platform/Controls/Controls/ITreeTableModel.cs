// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface ITreeTableModel
    {
        PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Sentinel { get; }

        void RaiseChanged(PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs args);

        void RaiseInserted(PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs args);

        void RaiseRemoved(PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs eventArgs);
    }
}
