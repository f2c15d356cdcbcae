// Stand-in for the platform's trace packet configuration, third version: the samples taken after the
// trigger.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ITraceMgrPacket3 : ITraceMgrPacket2
    {
        uint uiPostTriggerSamples { get; set; }
    }
}
