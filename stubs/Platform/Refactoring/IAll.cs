// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public interface IAll
    {
        bool Any(System.Action<object> arg0);
    }
}
