// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RuntimeStorage
{
    public interface IStorageSizeLimit : IFileLimit
    {
        StorageSizeUnit Unit { get; set; }

        ulong Size { get; set; }
    }
}
