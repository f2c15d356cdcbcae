// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibManItem2 : PELTELOR.ElreVia.LibManObject.ILibManItem
    {
        System.Exception TryLoad();
    }
}
