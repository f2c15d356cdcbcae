// Stand-in for the platform's trace packet configuration that the device trace manager sends to the device.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ITraceMgrPacket2 : ITraceMgrPacket
    {
        string TriggerLevel { get; set; }
    }
}
