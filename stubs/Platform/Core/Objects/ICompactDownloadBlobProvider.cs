// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ICompactDownloadBlobProvider
    {
        byte[] ProvideBlob(IOnlineApplicationObject5 oapplobj, IDeviceIdentification deviceIdentification, bool bMotorola, IDownloadInfo dli, uint nOffsetOnTarget, ref uint nVersion);
    }
}
