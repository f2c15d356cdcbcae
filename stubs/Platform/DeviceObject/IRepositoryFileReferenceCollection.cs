// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IRepositoryFileReferenceCollection
    {
        string[] FileRefKeys { get; }

        IRepositoryFileReference this[string stKey] { get; }
    }
}
