// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariableMappingCollection : IEnumerable<IVariableMapping2>
    {
        int Count { get; }

        void Remove(IVariableMapping vm);

        IAddMapping AddMapping(string stInstName, bool createVariable);

        IVariableMapping2 this[int index] { get; }

        void RemoveAt(int index);
    }
}
