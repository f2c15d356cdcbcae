// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameterSet : IEnumerable<IParameter>, IDataElementCollection
    {
        int Count { get; }

        IParameter AddParameter(long parameterID, string stName, AccessRight readWrite, AccessRight readWrite3, ChannelType chtype, string stType);

        void RemoveParameter(long parameterId);

        IParameter GetParameter(long parameterId);

        bool Contains(long parameterId);

        new IEnumerator<IParameter> GetEnumerator();

        new IDataElement this[int nIndex] { get; }
    }
}
