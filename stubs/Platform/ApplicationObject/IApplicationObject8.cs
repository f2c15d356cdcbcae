// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ApplicationObject
{
    public interface IApplicationObject8 : IApplicationObject7
    {
    }
}
