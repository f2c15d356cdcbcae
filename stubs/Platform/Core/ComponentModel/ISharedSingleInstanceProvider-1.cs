// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.ComponentModel
{
    public interface ISharedSingleInstanceProvider<T>
    {
        T Value { get; }
    }
}
