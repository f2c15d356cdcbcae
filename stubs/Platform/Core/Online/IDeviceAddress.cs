// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDeviceAddress
    {
        int Length { get; }

        void SetAddress(string oldAddress);

        bool IsAncestorOf(IDeviceAddress deviceAddress);

        object Clone();
    }
}
