// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibManObject3 : PELTELOR.ElreVia.LibManObject.ILibManObject2
    {
        PELTELOR.ElreVia.LibManObject.ILibManItem CreatePlaceholderLibManItem(string stPlaceholderName, string stDefaultResolution, long nItemId);
    }
}
