// Stand-in for the platform's device object: the custom items of a data element, each a small
// XML fragment (such as "<Real />") named by its root element.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceCustomItemList : ICustomItemList2
    {
        private class Item : ICustomItem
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

        public IEnumerator<ICustomItem> GetEnumerator()
        {
            return _liItems.Select(xml => (ICustomItem)new Item { Name = NameOf(xml), Data = xml }).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
