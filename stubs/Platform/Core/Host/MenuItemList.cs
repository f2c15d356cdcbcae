// Stand-in for the frame's list of menu items: the items of a popup or of the menu bar; an item
// put in the list gets the list's popup as its parent.
using System.Collections.ObjectModel;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core.Host
{
    public class MenuItemList : Collection<IMenuItemBase>
    {
        IMenuItemBase _owner;

        /// <summary>The popup that holds the items (null for the menu bar); set again on its items.</summary>
        internal IMenuItemBase Owner
        {
            get { return _owner; }
            set
            {
                _owner = value;
                foreach (IMenuItemBase item in this)
                    SetParent(item, value);
            }
        }

        static void SetParent(IMenuItemBase item, IMenuItemBase parent)
        {
            MenuItem menuItem = item as MenuItem;
            if (menuItem != null)
                menuItem.Parent = parent;
        }

        protected override void InsertItem(int index, IMenuItemBase item)
        {
            base.InsertItem(index, item);
            SetParent(item, _owner);
        }

        protected override void SetItem(int index, IMenuItemBase item)
        {
            SetParent(this[index], null);
            base.SetItem(index, item);
            SetParent(item, _owner);
        }

        protected override void RemoveItem(int index)
        {
            SetParent(this[index], null);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (IMenuItemBase item in this)
                SetParent(item, null);
            base.ClearItems();
        }
    }
}
