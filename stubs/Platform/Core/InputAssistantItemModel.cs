// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.Core
{
    public class InputAssistantItemModel : AbstractTreeTableModel
    {
        public InputAssistantItemModel(int nProjectHandle, Guid objectGuid, object showAddressColumn, object showOriginColumn, object showTypeColumn, TreeTableView itemsView)
        {
        }
        public PELTELOR.ElreVia.Core.Breakpoints.ISentinel Sentinel { get; set; }

        public object bDisplayOrigin { get; set; }

        public object bDisplayAddress { get; set; }

        public object bDisplayType { get; set; }

        public int ColumnCount { get; set; }

        public void RestoreColumnWidths()
        {
            throw new NotImplementedException();
        }

        public void SaveColumnWidths()
        {
            throw new NotImplementedException();
        }

        public void Sort(int column)
        {
            throw new NotImplementedException();
        }

        public void SetCategory(IInputAssistantCategory category, bool force, object assistantScope)
        {
            throw new NotImplementedException();
        }

        public void SetRootNodes(object arg0)
        {
            throw new NotImplementedException();
        }

        public InputAssistantItemNode[] FindItemNodePath(string stItemToSelect)
        {
            throw new NotImplementedException();
        }
    }
}
