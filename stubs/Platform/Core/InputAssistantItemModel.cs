// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class InputAssistantItemModel : PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel
    {
        public InputAssistantItemModel(int nProjectHandle, System.Guid objectGuid, object showAddressColumn, object showOriginColumn, object showTypeColumn, PELTELOR.ElreVia.Controls.Controls.TreeTableView itemsView)
        {
        }
        public PELTELOR.ElreVia.Core.Breakpoints.ISentinel Sentinel { get; set; }

        public object bDisplayOrigin { get; set; }

        public object bDisplayAddress { get; set; }

        public object bDisplayType { get; set; }

        public int ColumnCount { get; set; }

        public void RestoreColumnWidths()
        {
            throw new System.NotImplementedException();
        }

        public void SaveColumnWidths()
        {
            throw new System.NotImplementedException();
        }

        public void Sort(int column)
        {
            throw new System.NotImplementedException();
        }

        public void SetCategory(PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory category, bool force, object assistantScope)
        {
            throw new System.NotImplementedException();
        }

        public void SetRootNodes(object arg0)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.InputAssistantItemNode[] FindItemNodePath(string stItemToSelect)
        {
            throw new System.NotImplementedException();
        }
    }
}
