// Stand-in for the platform (declared from what its callers use).
using System.Collections;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IUnderlyingModel
    {
        ITreeTableNode Sentinel { get; }

        int ColumnCount { get; }

        void RemoveRootNode(object diagramNode);

        int AddRootNode(object diagramNode);

        int AddColumn(string diagrams_Title, HorizontalAlignment left, object renderer, object textBox, bool taskGroupsEditable);

        void Sort(object sentinel, bool ascending, IComparer comparer);

        void ClearRootNodes();

        void InsertRootNode(int newIndex, object node);

        void RaiseRemoved(TreeTableModelEventArgs arg0);

        void RaiseInserted(TreeTableModelEventArgs arg0);

        void RaiseStructureChanged(TreeTableModelEventArgs arg0);

        void RemoveColumn(int col);

        object GetColumnRenderer(int arg0);
    }
}
