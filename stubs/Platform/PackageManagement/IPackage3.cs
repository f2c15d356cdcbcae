// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackage3 : IPackage2
    {
        IStoreInfo StoreInfo { get; set; }

        string OriginURL { get; }
    }
}
