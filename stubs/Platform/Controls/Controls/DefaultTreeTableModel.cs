// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class DefaultTreeTableModel : PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel
    {
        public DefaultTreeTableModel()
        {
        }
        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Sentinel { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IIconTextBoxTreeTableViewEditor IconTextBoxTreeTableViewEditor { get; set; }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IOptionsHelper OptionsHelper { get; set; }

        public int ColumnCount { get; set; }

        public void RaiseChanged(PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs ea)
        {
            throw new System.NotImplementedException();
        }

        public void AddRootNode(object node)
        {
            throw new System.NotImplementedException();
        }

        public void AddColumn(string operable, System.Windows.Forms.HorizontalAlignment left, object checkBox, object checkBox3, bool arg4)
        {
            throw new System.NotImplementedException();
        }

        public void ClearRootNodes()
        {
            throw new System.NotImplementedException();
        }

        public void RemoveRootNode(object node)
        {
            throw new System.NotImplementedException();
        }

        public void RemoveColumn(int arg0)
        {
            throw new System.NotImplementedException();
        }

        public void InsertRootNode(int nIndex, PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
        {
            throw new System.NotImplementedException();
        }
        public void Sort(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode sentinel, bool arg1, object arg2)
        {
            throw new System.NotImplementedException();
        }

        public void RaiseColumnsChanged()
        {
            throw new System.NotImplementedException();
        }
    }
}
