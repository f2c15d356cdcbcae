// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface ICommunicationSettings2 : ICommunicationSettings
    {
        string Name { get; set; }

        bool SecureOnlineMode { get; set; }
    }
}
