// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.ApplicationObject
{
    public interface IApplicationObject6 : IApplicationObject5
    {
    }
}
