// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface IMaxTime
    {
        object Id { get; }

        object Value { get; }
    }
}
