// Stand-in for the platform's device object: the custom items of a data element, each a small
// XML fragment (such as "<Real />") named by its root element.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceCustomItemList : ICustomItemList2, IEnumerable<ICustomItem>
    {
        private class CustomItem : ICustomItem
        {
            public string Name { get; set; }

            public string Data { get; set; }
        }

        private readonly List<string> _liItems;

        public DeviceCustomItemList(List<string> liItems)
        {
            _liItems = liItems;
        }

        private static string NameOf(string stXml)
        {
            try
            {
                return XElement.Parse(stXml).Name.LocalName;
            }
            catch (System.Xml.XmlException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Adds the item at the index, or at the end for -1.
        /// </summary>
        public void Add(string stXml, int nIndex)
        {
            if (nIndex < 0 || nIndex > _liItems.Count)
                _liItems.Add(stXml);
            else
                _liItems.Insert(nIndex, stXml);
        }

        public void RemoveAt(int nIndex)
        {
            _liItems.RemoveAt(nIndex);
        }

        public int[] FindCustomItems(string stName)
        {
            return Enumerable.Range(0, _liItems.Count).Where(i => NameOf(_liItems[i]) == stName).ToArray();
        }

        public void Clear()
        {
            _liItems.Clear();
        }

        public ICustomItem this[int nIndex]
        {
            get { return new CustomItem { Name = NameOf(_liItems[nIndex]), Data = _liItems[nIndex] }; }
        }

        object IList.this[int nIndex]
        {
            get { return this[nIndex]; }
            set { _liItems[nIndex] = XmlOf(value); }
        }

        /// <summary>
        /// The XML of an item given as a custom item or as its XML.
        /// </summary>
        private static string XmlOf(object item)
        {
            ICustomItem custom = item as ICustomItem;
            return custom != null ? custom.Data : item as string;
        }

        public int Count
        {
            get { return _liItems.Count; }
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return _liItems; }
        }

        public int Add(object item)
        {
            _liItems.Add(XmlOf(item));
            return _liItems.Count - 1;
        }

        public bool Contains(object item)
        {
            return IndexOf(item) >= 0;
        }

        public int IndexOf(object item)
        {
            return _liItems.IndexOf(XmlOf(item));
        }

        public void Insert(int nIndex, object item)
        {
            _liItems.Insert(nIndex, XmlOf(item));
        }

        public void Remove(object item)
        {
            int nIndex = IndexOf(item);
            if (nIndex >= 0)
                _liItems.RemoveAt(nIndex);
        }

        public void CopyTo(System.Array array, int nIndex)
        {
            for (int i = 0; i < _liItems.Count; i++)
                array.SetValue(this[i], nIndex + i);
        }

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable<ICustomItem>)this).GetEnumerator();
        }

        IEnumerator<ICustomItem> IEnumerable<ICustomItem>.GetEnumerator()
        {
            return Enumerable.Range(0, _liItems.Count).Select(i => this[i]).ToList().GetEnumerator();
        }
    }
}
