// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ScanResultParser
    {
        public ScanResultParser(PELTELOR.ElreVia.Core.Online.IServiceReader reader)
        {
        }
        public System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.IScanConnector> ReadData(out ushort usError)
        {
            throw new System.NotImplementedException();
        }
    }
}
