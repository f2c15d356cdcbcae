// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibManObject2 : PELTELOR.ElreVia.LibManObject.ILibManObject
    {
        PELTELOR.ElreVia.LibManObject.ILibManItem CreateConvertedLibManItem(string stPath, System.Guid projectConverterFactoryGuid, long nItemId);

        PELTELOR.ElreVia.LibManObject.ILibManItem CreateUnmanagedLibManItem(string stPath, long nItemId);

        PELTELOR.ElreVia.LibManObject.ILibManItem CreateManagedLibManItem(string stName, long nItemId);
    }
}
