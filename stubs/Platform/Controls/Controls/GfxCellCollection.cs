// Stand-in for the platform's graphical editor control library: the sub-cells of a cell (or the
// cells of a control); a cell added gets the owner as its parent.
using System.Collections.ObjectModel;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class GfxCellCollection : Collection<GfxCell>
    {
        private readonly GfxCell _owner;
        private readonly GfxEdControl _control;

        public GfxCellCollection(GfxCell owner)
        {
            _owner = owner;
        }

        public GfxCellCollection(GfxEdControl control)
        {
            _control = control;
        }

        protected override void InsertItem(int index, GfxCell item)
        {
            base.InsertItem(index, item);
            item.Parent = _owner;
            if (_control != null)
                item.OwnerControl = _control;
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            this[index].OwnerControl = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (GfxCell cell in this)
            {
                cell.Parent = null;
                cell.OwnerControl = null;
            }
            base.ClearItems();
        }
    }
}
