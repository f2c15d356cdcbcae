// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibManObject5 : PELTELOR.ElreVia.LibManObject.ILibManObject4
    {
        PELTELOR.ElreVia.LibManObject.IPlaceholderRedirection PlaceholderRedirection { get; }

        PELTELOR.ElreVia.LibManObject.ILibManItem[] GetAllLibraries(bool arg0);

        PELTELOR.ElreVia.LibManObject.ILibManItem CreateManagedLibManItem(string stName, long nItemId);
    }
}
