// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Application
{
    public interface IAllParameters
    {
        System.Collections.Generic.IEnumerable<long> Select(System.Action<object> arg0);
    }
}
