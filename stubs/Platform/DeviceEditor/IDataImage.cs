// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IDataImage
    {
        int Count { get; }

        IEnumerable<int> Keys { get; }

        byte[] this[int iUsrParamIndex] { get; }

        bool ContainsKey(int i);

        void Add(int nIndex, byte[] byConfigData);
    }
}
