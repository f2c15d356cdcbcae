// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class DefaultTreeTableModel : AbstractTreeTableModel
    {
        public DefaultTreeTableModel()
        {
        }
        public ITreeTableNode Sentinel { get; set; }

        public IIconTextBoxTreeTableViewEditor IconTextBoxTreeTableViewEditor { get; set; }

        public IOptionsHelper OptionsHelper { get; set; }

        public int ColumnCount { get; set; }

        public void RaiseChanged(TreeTableModelEventArgs ea)
        {
            throw new NotImplementedException();
        }

        public void AddRootNode(object node)
        {
            throw new NotImplementedException();
        }

        public void AddColumn(string operable, HorizontalAlignment left, object checkBox, object checkBox3, bool arg4)
        {
            throw new NotImplementedException();
        }

        public void ClearRootNodes()
        {
            throw new NotImplementedException();
        }

        public void RemoveRootNode(object node)
        {
            throw new NotImplementedException();
        }

        public void RemoveColumn(int arg0)
        {
            throw new NotImplementedException();
        }

        public void InsertRootNode(int nIndex, ITreeTableNode node)
        {
            throw new NotImplementedException();
        }
        public void Sort(ITreeTableNode sentinel, bool arg1, object arg2)
        {
            throw new NotImplementedException();
        }

        public void RaiseColumnsChanged()
        {
            throw new NotImplementedException();
        }
    }
}
