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

        IParameter this[int index] { get; }

        IParameter AddParameter(long lParameterId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType);

        void RemoveParameter(long lParameterId);

        IParameter GetParameter(long lParameterId);

        bool Contains(long lParameterId);
    }
}
