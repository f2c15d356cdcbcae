// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.CAMObject
{
    public interface ICAMObject2 : ICAMObject
    {
    }
}
