// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface INetVarTargetSetting2 : INetVarTargetSetting
    {
        uint ScanDuration(string stMaxInterval);

        string GetMaxInterval(string stProtocol);

        string GetMinInterval(string stProtocol);

        int GetMaxGVLSize(string stProtocol);

        int GetMaxNumReceiver(string stProtocolName);

        int GetMaxNumSender(string stProtocolName);
    }
}
