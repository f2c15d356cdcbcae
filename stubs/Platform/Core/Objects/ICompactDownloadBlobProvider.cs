// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ICompactDownloadBlobProvider
    {
        byte[] ProvideBlob(PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject5 oapplobj, PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification, bool bMotorola, PELTELOR.ElreVia.Utilities.IDownloadInfo dli, uint nOffsetOnTarget, ref uint nVersion);
    }
}
