// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.ComponentModel
{
    public interface IMultipleInstancesProvider<T>
    {
        System.Collections.Generic.IEnumerable<T> Create();

        T CreateFirst();
    }
}
