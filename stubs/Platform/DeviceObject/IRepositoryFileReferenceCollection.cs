// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IRepositoryFileReferenceCollection
    {
        string[] FileRefKeys { get; }

        PELTELOR.ElreVia.DeviceObject.IRepositoryFileReference this[string stKey] { get; }
    }
}
