// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
    public delegate bool EtcReaderCallback(IServiceTagReader reader, DeviceEditorEthercat.IETCOnlineService etcService);
}
