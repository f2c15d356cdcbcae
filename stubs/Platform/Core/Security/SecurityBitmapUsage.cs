// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Security
{
    public enum SecurityBitmapUsage
    {
        Add,
        App,
        ArrowUp,
        Cert,
        CertStore,
        CertUntrusted,
        CertWithPrivateKey,
        Delete,
        DeleteGrey,
        Device,
        Empty,
        OpenCertStore,
        Save
    }
}
