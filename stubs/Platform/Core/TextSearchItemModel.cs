// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class TextSearchItemModel : PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel
    {
        public TextSearchItemModel(object categories, object assistantScope, PELTELOR.ElreVia.Controls.Controls.TreeTableView textSearchView)
        {
        }
        public PELTELOR.ElreVia.Core.Breakpoints.ISentinel Sentinel { get; set; }

        public int Find(string text, object filterItem, out bool stopped)
        {
            throw new System.NotImplementedException();
        }

        public void Clear()
        {
            throw new System.NotImplementedException();
        }

        public void Initialize()
        {
            throw new System.NotImplementedException();
        }
    }
}
