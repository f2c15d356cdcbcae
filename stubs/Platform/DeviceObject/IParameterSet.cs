// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// The parameters of a device or connector, by id.
    /// </summary>
    public interface IParameterSet : IEnumerable<IParameter>
    {
        int Count { get; }

        IParameter AddParameter(long lParameterId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType);

        void RemoveParameter(long parameterId);

        IParameter GetParameter(long lParameterId);

        bool Contains(long parameterId);

        new IEnumerator<IParameter> GetEnumerator();

        new IDataElement this[int nIndex] { get; }
    }
}
