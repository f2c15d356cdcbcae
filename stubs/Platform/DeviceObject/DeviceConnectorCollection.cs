// Stand-in for the platform's device object: the connectors of a device, in the order of its
// description.
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceConnectorCollection : IConnectorCollection
    {
        private readonly List<DeviceConnector> _liConnectors;

        public DeviceConnectorCollection(List<DeviceConnector> liConnectors)
        {
            _liConnectors = liConnectors;
        }

        public IConnector this[int nIndex]
        {
            get { return _liConnectors[nIndex]; }
        }

        public int Count
        {
            get { return _liConnectors.Count; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return _liConnectors; }
        }

        public void CopyTo(Array array, int nIndex)
        {
            ((ICollection)_liConnectors).CopyTo(array, nIndex);
        }

        public IEnumerator GetEnumerator()
        {
            return _liConnectors.GetEnumerator();
        }
    }
}
