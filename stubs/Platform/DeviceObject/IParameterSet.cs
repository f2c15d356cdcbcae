// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameterSet : IEnumerable<IParameter>, IDataElementCollection
    {
        int Count { get; }

        IParameter AddParameter(long parameterID, string stName, AccessRight readWrite, AccessRight readWrite3, ChannelType chtype, string stType);

        void RemoveParameter(int outputInfoParamID);

        IParameter GetParameter(long parameterId);

        bool Contains(int parameterId);
        IDataElement this[int j] { get; }
    }
}
