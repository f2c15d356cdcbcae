// Stand-in for the platform's CFC object plug-in: a list of items, owned by an implementation
// object or an element; an item put into it knows the list.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{CD57BA20-558B-4b98-96C1-73C6000C3087}")]
    public class CFCItemList : Collection<ICFCItem>, ICFCItemList
    {
        public CFCItemList()
        {
        }

        public CFCItemList(object owner, IEnumerable<ICFCItem> items)
        {
            Owner = owner;
            if (items != null)
            {
                foreach (ICFCItem item in items)
                    Add(item);
            }
        }

        public object Owner { get; private set; }

        public int IndexOf(long id)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Id == id)
                    return i;
            }
            return -1;
        }

        public bool Remove(long id)
        {
            int i = IndexOf(id);
            if (i >= 0)
                RemoveAt(i);
            return i >= 0;
        }

        protected override void InsertItem(int index, ICFCItem item)
        {
            base.InsertItem(index, item);
            item.OwningList = this;
        }

        protected override void SetItem(int index, ICFCItem item)
        {
            base.SetItem(index, item);
            item.OwningList = this;
        }
    }
}
