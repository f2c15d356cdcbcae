// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.ComponentModel
{
    public interface ISharedMultipleInstancesProvider<T>
    {
        System.Collections.Generic.IEnumerable<T> Value { get; }
    }
}
