// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IXValues : System.Collections.Generic.IEnumerable<object>
    {
        System.TimeSpan First();

        System.TimeSpan Last();
    }
}
