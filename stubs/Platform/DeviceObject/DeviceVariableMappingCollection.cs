// Stand-in for the platform's device object: the variables mapped to an IO channel, over the list
// its IO mapping archives. A new mapping gets the next id of the list.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceVariableMappingCollection : IVariableMappingCollection
    {
        private readonly List<DeviceVariableMapping> _mappings;

        public DeviceVariableMappingCollection(List<DeviceVariableMapping> mappings)
        {
            _mappings = mappings;
        }

        public int Count
        {
            get { return _mappings.Count; }
        }

        public IVariableMapping2 this[int nIndex]
        {
            get { return _mappings[nIndex]; }
        }

        public IAddMapping AddMapping(string stInstName, bool createVariable)
        {
            long lId = _mappings.Count == 0 ? 0 : _mappings.Max(m => m._lId) + 1;
            var mapping = new DeviceVariableMapping(lId, stInstName, createVariable);
            _mappings.Add(mapping);
            return mapping;
        }

        public void Remove(IVariableMapping vm)
        {
            _mappings.Remove(vm as DeviceVariableMapping);
        }

        public void RemoveAt(int nIndex)
        {
            _mappings.RemoveAt(nIndex);
        }

        public IEnumerator<IVariableMapping2> GetEnumerator()
        {
            return _mappings.Cast<IVariableMapping2>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
