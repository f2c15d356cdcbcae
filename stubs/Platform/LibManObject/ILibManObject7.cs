// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibManObject7 : ILibManObject6
    {
    }
}
