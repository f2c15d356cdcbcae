// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
    public delegate object EtcReaderCallback(PELTELOR.ElreVia.Core.Online.IServiceTagReader reader, DeviceEditorEthercat.IETCOnlineService etcService);
}
