// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IAnyInstanceProvider<T>
    {
        T TryCreate(System.Guid typeGuid);

        T Create(System.Guid typeGuid);
    }
}
