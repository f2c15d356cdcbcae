/*
 * Holds the visual editor's toolbox items in insertion order and puts one pointer item per
 * category just before the first item of that category. AddItem is the only way items enter, and
 * it also invalidates the cached array exposed by Items. The other members map a toolbox view's
 * selection or a dragged data object back to items of this collection, or switch the view to the
 * pointer item of an item's category.
 */
namespace PELTELOR.ElreVia.VisualEditor
{
	using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.ToolBox;

    internal class ToolboxItems : IEnumerable<IToolBoxItem>
	{
        private List<IToolBoxItem> _lstItems = new List<IToolBoxItem>();
        private Dictionary<IToolBoxCategory, VisualPointerToolBoxItem> _dictCategories2Pointer = new Dictionary<IToolBoxCategory, VisualPointerToolBoxItem>();
        /// <summary>
        /// Array snapshot of _lstItems, built lazily by Items and reset to null by AddItem, so it
        /// is rebuilt after any addition.
        /// </summary>
        private IToolBoxItem[] _items;
        internal IToolBoxItem[] Items
        {
            get
            {
                if (this._items == null)
                {
                    this._items = _lstItems.ToArray();
                }
                return this._items;
            }
        }

        /// <summary>
        /// Returns the view's selection only if it belongs to this collection and is a
        /// VisualElemToolBoxItem; a selected pointer item or a foreign item gives null.
        /// </summary>
        internal VisualElemToolBoxItem SelectedItem(IToolBoxView view)
        {
            if (view != null)
            {
                IToolBoxItem selectedItem = view.SelectedItem;
                if (_lstItems.IndexOf(selectedItem) >= 0)
                {
                    return selectedItem as VisualElemToolBoxItem;
                }
            }
            return null;
        }

        internal void SelectPointerTool(IToolBoxView view, IToolBoxItem currentItem)
        {
            Debug.Assert(currentItem != null, "currentItem != null");
            // Nothing happens when the item's category has no pointer item, which is the case when
            // no item of that category was added here.
            if (view != null && _dictCategories2Pointer.ContainsKey(currentItem.Category))
            {
                view.SelectedItem = _dictCategories2Pointer[currentItem.Category];
            }
        }

        internal void AddItem(IToolBoxItem item)
        {
            Debug.Assert(item != null, "item != null");
            Debug.Assert(item.Category != null, "item.Category != null");
            _items = null;
            if (!_dictCategories2Pointer.ContainsKey(item.Category))
            {
                // E.g. adding A (category X), B (X), C (Y) in that order yields the list: pointer
                // X, A, B, pointer Y, C.
                VisualPointerToolBoxItem pointerItem = new VisualPointerToolBoxItem(item.Category);
                _dictCategories2Pointer.Add(item.Category, pointerItem);
                _lstItems.Add(pointerItem);
            }
            _lstItems.Add(item);
        }

        /// <summary>
        /// Asks the data object for data in each item's runtime type and matches by name, returning
        /// this collection's own instance rather than the object taken from the data; the first
        /// match in list order wins.
        /// </summary>
        internal IToolBoxItem ItemFromDataObject(IDataObject dataObject)
        {
            if (dataObject != null)
            {
                IToolBoxItem item;
                foreach (IToolBoxItem toolBoxItem in this._lstItems)
                {
                    item = (IToolBoxItem)dataObject.GetData(toolBoxItem.GetType());
                    if (item != null && toolBoxItem.Name == item.Name)
                        return toolBoxItem;
                }
            }
            return null;
        }


        #region IEnumerable<IToolBoxItem> Members

        public IEnumerator<IToolBoxItem> GetEnumerator()
        {
            return _lstItems.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
