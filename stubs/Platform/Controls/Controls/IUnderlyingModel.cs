// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IUnderlyingModel
    {
        PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Sentinel { get; }

        int ColumnCount { get; }

        void RemoveRootNode(object diagramNode);

        int AddRootNode(object diagramNode);

        int AddColumn(string diagrams_Title, System.Windows.Forms.HorizontalAlignment left, object renderer, object textBox, bool taskGroupsEditable);

        void Sort(object sentinel, bool ascending, System.Collections.IComparer comparer);

        void ClearRootNodes();

        void InsertRootNode(int newIndex, object node);

        void RaiseRemoved(PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs arg0);

        void RaiseInserted(PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs arg0);

        void RaiseStructureChanged(PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs arg0);

        void RemoveColumn(int col);

        object GetColumnRenderer(int arg0);
    }
}
