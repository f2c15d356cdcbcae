// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.ComponentModel
{
    public interface ISingleInstanceProvider<T>
    {
        System.Guid TypeGuid { get; }

        T Create();
    }
}
