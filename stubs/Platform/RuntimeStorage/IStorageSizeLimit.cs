// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.RuntimeStorage
{
    public interface IStorageSizeLimit : PELTELOR.ElreVia.RuntimeStorage.IFileLimit
    {
        PELTELOR.ElreVia.Core.Components.StorageSizeUnit Unit { get; set; }

        ulong Size { get; set; }
    }
}
