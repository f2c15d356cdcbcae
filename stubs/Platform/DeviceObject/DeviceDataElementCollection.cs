// Stand-in for the platform's device object: the sub-elements of a data element, by position or
// by identifier.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceDataElementCollection : IDataElementCollection
    {
        private readonly List<DeviceDataElement> _liElements;

        public DeviceDataElementCollection(List<DeviceDataElement> liElements)
        {
            _liElements = liElements;
        }

        public int Count
        {
            get { return _liElements.Count; }
        }

        public IDataElement this[int index]
        {
            get { return _liElements[index]; }
        }

        public IDataElement this[string stIdentifier]
        {
            get { return _liElements.FirstOrDefault(e => e._stIdentifier == stIdentifier); }
        }

        public bool Contains(string stIdentifier)
        {
            return _liElements.Any(e => e._stIdentifier == stIdentifier);
        }

        public IEnumerator<IDataElement> GetEnumerator()
        {
            return _liElements.Cast<IDataElement>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
