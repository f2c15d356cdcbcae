// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPackage3 : PELTELOR.ElreVia.Utilities.IPackage2
    {
        PELTELOR.ElreVia.PackageManagement.IStoreInfo StoreInfo { get; set; }

        string OriginURL { get; }
    }
}
