// Stand-in for the platform (declared from what its callers use).
using System.IO;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IRepositoryFileReference
    {
        string Name { get; }

        Stream OpenFileStream();
    }
}
