// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface ITreeTableModel
    {
        ITreeTableNode Sentinel { get; }

        void RaiseChanged(TreeTableModelEventArgs args);

        void RaiseInserted(TreeTableModelEventArgs args);

        void RaiseRemoved(TreeTableModelEventArgs eventArgs);
    }
}
